using System;
using UnityEngine;

/// <summary>
/// Turns the mouse into the game's input events. A press goes to the MouseEventReceiver under the
/// pointer (found through the cameras, CamerasManager.GetMouseEventReceiver), which gets MouseDown
/// and at once HoldingBegin; while the button is held that receiver (or the one ChangeHoldingReceiver
/// hands the drag to) gets Holding, and on release HoldingUp and MouseUp. A release over the pressed
/// receiver that still holds the drag is a click. Every press is also sent to onMouseDown with the
/// screen position (null receiver when none is hit), and a second press soon after the first to
/// onMouseDoubleClick. The first instance lives across scene loads; MainWorkflow clears the listeners
/// after each load.
/// </summary>
class MouseDispatcher : BaseBehaviour
{
	public delegate void MouseEvent(int button, Vector3 position, MouseEventReceiver receiver);

	private static MouseDispatcher _instance;

	public MouseEvent onMouseDown;
	public event MouseEvent onMouseDoubleClick;
	// Two-finger pinch scaling (koef above 1 zooms in): the fingers' distance now over the last frame's.
	public event Action<float> onScaling;

	// Whether a pinch may scale; a drag switches it off until the button is released.
	public bool enableMultitouch = true;

	// Seconds between two presses that make a double click.
	private const float doubleClickTime = 0.3f;

	private bool pressed;
	private MouseEventReceiver pressedReceiver;
	private MouseEventReceiver holdingReceiver;
	private float lastDownTime = float.MinValue;

	public static MouseDispatcher instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("MouseDispatcher");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<MouseDispatcher>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Only the first instance dispatches; a later copy stays idle.
	/// </summary>
	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	void Update()
	{
		if (_instance != this)
		{
			return;
		}
		if (Input.touchCount == 2 && enableMultitouch)
		{
			Touch first = Input.GetTouch(0);
			Touch second = Input.GetTouch(1);
			float before = Vector3.Distance(first.position - first.deltaPosition, second.position - second.deltaPosition);
			float now = Vector3.Distance(first.position, second.position);
			if (before > 0f && now != before && onScaling != null)
			{
				onScaling(now / before);
			}
			return;
		}
		Vector3 mousePosition = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 point;
			MouseEventReceiver receiver = CamerasManager.instance.GetMouseEventReceiver(mousePosition, out point);
			pressed = true;
			pressedReceiver = receiver;
			holdingReceiver = receiver;
			if (receiver != null)
			{
				receiver.MouseDownReceive(point);
				receiver.HoldingBeginReceive(point);
			}
			if (onMouseDown != null)
			{
				onMouseDown(0, mousePosition, receiver);
			}
			if (Time.time - lastDownTime <= doubleClickTime)
			{
				// A third press starts counting anew.
				lastDownTime = float.MinValue;
				if (onMouseDoubleClick != null)
				{
					onMouseDoubleClick(0, mousePosition, receiver);
				}
			}
			else
			{
				lastDownTime = Time.time;
			}
		}
		else if (pressed && Input.GetMouseButton(0))
		{
			// The drag follows the point under the pointer, whichever object is there.
			Vector3 point;
			CamerasManager.instance.GetMouseEventReceiver(mousePosition, out point);
			if (holdingReceiver != null)
			{
				holdingReceiver.HoldingReceive(point);
			}
		}
		else if (pressed)
		{
			pressed = false;
			Vector3 point;
			MouseEventReceiver receiver = CamerasManager.instance.GetMouseEventReceiver(mousePosition, out point);
			MouseEventReceiver holding = holdingReceiver;
			MouseEventReceiver pressedOne = pressedReceiver;
			holdingReceiver = null;
			pressedReceiver = null;
			enableMultitouch = true;
			if (holding != null)
			{
				holding.HoldingUpReceive(point);
				holding.MouseUpReceive(point);
			}
			if (receiver != null && receiver == pressedOne && holding == pressedOne)
			{
				receiver.ClickReceive(point);
			}
		}
	}

	/// <summary>
	/// Hands the drag in progress to another receiver (a tower just made from a button): it gets the
	/// following Holding events and the release.
	/// </summary>
	public void ChangeHoldingReceiver(MouseEventReceiver receiver)
	{
		holdingReceiver = receiver;
	}

	/// <summary>
	/// Drops every listener and the press in progress (after a scene load).
	/// </summary>
	public void Clear()
	{
		onMouseDown = null;
		onMouseDoubleClick = null;
		onScaling = null;
		pressed = false;
		pressedReceiver = null;
		holdingReceiver = null;
	}
}
