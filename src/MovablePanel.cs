/*
 * Slides a panel transform between a closed and an opened local position over several frames.
 * Start picks which axis and direction mark the end of a move. Show and Hide each stop any running
 * move and start a coroutine that translates the panel by a fixed share of the distance per frame.
 * Once the panel passes its target on that axis, the coroutine snaps it to the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class MovablePanel : BaseBehaviour 
{
	public Transform panel;
	public Vector3 openedPosition;
	public Vector3 closedPosition;
	/// <summary>
	/// Number of 0.02-second frames a full move takes; for example, 25 gives about half a second at
	/// any frame rate.
	/// </summary>
	public int stepsCount;
	private EqualType equalType;

	private void Start()
	{
		// The x axis decides the end of a move when the positions differ in x; otherwise the y
		// axis does.
		if (openedPosition.x != closedPosition.x)
		{
			if (openedPosition.x > closedPosition.x)
			{
				equalType = EqualType.OpenedXMoreThanClosedX;
			}
			else
			{
				equalType = EqualType.OpenedXLessThanClosedX;
			}
		}
		else
		{
			if (openedPosition.y > closedPosition.y)
			{
				equalType = EqualType.OpenedYMoreThanClosedY;
			}
			else
			{
				equalType = EqualType.OpenedYLessThanClosedY;
			}
		}
	}
	
	public void Show () 
	{
		if (gameObject.activeSelf)
		{
			// Stopping first keeps a running Hide from fighting this move.
			StopAllCoroutines ();
			StartCoroutine (ShowCoroutine ());
		}
	}

	private IEnumerator ShowCoroutine()
	{
		while (panel.localPosition != openedPosition)
		{
			// Dividing deltaTime by 0.02 scales the step to frame time: a 0.04-second frame moves
			// the panel two steps.
			panel.Translate ((openedPosition - closedPosition) / stepsCount * Time.deltaTime / 0.02f);

			// The loop needs exact equality to end, so crossing the target on the watched axis
			// snaps the panel onto it.
			switch (equalType)
			{
				case EqualType.OpenedXMoreThanClosedX :
					if (panel.localPosition.x > openedPosition.x)
					{
						panel.localPosition = openedPosition;
					}
					break;
				case EqualType.OpenedXLessThanClosedX :
					if (panel.localPosition.x < openedPosition.x)
					{
						panel.localPosition = openedPosition;
					}
					break;
				case EqualType.OpenedYMoreThanClosedY :
					if (panel.localPosition.y > openedPosition.y)
					{
						panel.localPosition = openedPosition;
					}
					break;
				case EqualType.OpenedYLessThanClosedY :
					if (panel.localPosition.y < openedPosition.y)
					{
						panel.localPosition = openedPosition;
					}
					break;
			}

			yield return null;
		}
	}
	
	public void Hide() 
	{
		// This runs even when the object is inactive, so a running Show is always stopped.
		StopAllCoroutines ();

		if (cachedGameObject.activeSelf)
		{
			StartCoroutine (HideCoroutine());
		}
	}
	
	private IEnumerator HideCoroutine()
	{
		while (panel.localPosition != closedPosition)
		{
			panel.Translate ((closedPosition - openedPosition) / stepsCount * Time.deltaTime / 0.02f);

			switch (equalType)
			{
				case EqualType.OpenedXMoreThanClosedX :
					if (panel.localPosition.x < closedPosition.x)
					{
						panel.localPosition = closedPosition;
					}
					break;
				case EqualType.OpenedXLessThanClosedX :
					if (panel.localPosition.x > closedPosition.x)
					{
						panel.localPosition = closedPosition;
					}
					break;
				case EqualType.OpenedYMoreThanClosedY :
					if (panel.localPosition.y < closedPosition.y)
					{
						panel.localPosition = closedPosition;
					}
					break;
				case EqualType.OpenedYLessThanClosedY :
					if (panel.localPosition.y > closedPosition.y)
					{
						panel.localPosition = closedPosition;
					}
					break;
			}

			yield return null;
		}
	}

	private enum EqualType
	{
		OpenedXMoreThanClosedX,
		OpenedYMoreThanClosedY,
		OpenedXLessThanClosedX,
		OpenedYLessThanClosedY
	}
}
