/*
 * Passes mouse points on to six separate events: click, down, up, and the start, repeat and
 * release of a hold. The caller of each Receive method supplies the point, and each event is
 * raised only when it has subscribers.
 */
using UnityEngine;

public class MouseEventReceiver : BaseBehaviour
{
	public delegate void MouseEventDelegate(Vector3 pos);

	public event MouseEventDelegate onClick;
	public event MouseEventDelegate onDown;
	public event MouseEventDelegate onUp;
	public event MouseEventDelegate onHoldingBegin;
	public event MouseEventDelegate onHolding;
	public event MouseEventDelegate onHoldingUp;

	public void ClickReceive(Vector3 point)
	{
		// Raising an event that has no subscribers would throw, so each method checks for null
		// first.
		if(onClick != null)
		{
			onClick(point);
		}
	}

	public void MouseDownReceive(Vector3 point)
	{
		if(onDown != null)
		{
			onDown(point);
		}
	}

	public void MouseUpReceive(Vector3 point)
	{
		if(onUp != null)
		{
			onUp(point);
		}
	}

	public void HoldingBeginReceive(Vector3 point)
	{
		if(onHoldingBegin != null)
		{
			onHoldingBegin(point);
		}
	}

	public void HoldingReceive(Vector3 point)
	{
		if(onHolding != null)
		{
			onHolding(point);
		}
	}

	public void HoldingUpReceive(Vector3 point)
	{
		if(onHoldingUp != null)
		{
			onHoldingUp(point);
		}
	}
}
