/*
 * Provides the open and close lifecycle shared by window panels. Open runs BeforeOpen, then Show,
 * marks the panel opened, notifies listeners and calls AfterOpen, which by default pauses the
 * game. Close mirrors this with Hide, a notification and AfterClose, which by default resumes
 * play, and then asks the window manager to close the window by name. onChangeState fires in Show
 * and Hide and again in Open and Close, so listeners receive two notifications per transition.
 */
using UnityEngine;


internal class WindowPanelController : BaseBehaviour
{
	public MainWindowScript mainWindowScript;
	
	public delegate void ChangeWindowStateDelegate(bool isOpened, bool isShown);
	public event ChangeWindowStateDelegate onChangeState;
	
	protected bool isOpened;
	public bool IsOpened
	{
		get
		{
			return isOpened;
		}
	}
	protected bool isShown;
	
	public virtual void BeforeOpen()
	{
	}
	
	public void Open()
	{
			// isOpened is set after Show, so opening notifies (false, true) and then (true, true).
			// Closing likewise notifies (true, false) and then (false, false).
			BeforeOpen();
			Show();
			isOpened = true;

			if (onChangeState != null)
			{
				onChangeState(isOpened, isShown);
			}
			AfterOpen();
	}
	
	public virtual void AfterOpen()
	{
		GameService.instance.WindowPause();
	}
	
	public void Close()
	{
		Hide();
		isOpened = false;
		
		if (onChangeState != null)
		{
			onChangeState(isOpened, isShown);
		}
		AfterClose();
		// Clone suffixes are removed so the name matches the registered window:
		// "VictoryWindow(Clone)" becomes "VictoryWindow".
		WindowManager.instance.CloseWindow(gameObject.name.Replace("(Clone)", string.Empty));
	}
	
	public virtual void AfterClose()
	{
		GameService.instance.Play();
	}
	
	public virtual void Show()
	{
		gameObject.SetActive(true);

		isShown = true;
		if (onChangeState != null)
		{
			onChangeState(isOpened, isShown);
		}
	}
	
	public virtual void Hide()
	{
		gameObject.SetActive(false);
		isShown = false;
		if (onChangeState != null)
		{
			onChangeState(isOpened, isShown);
		}
	}

	/// <summary>
	/// Adds the delegate only if an equal one, with the same target and method, is not already in
	/// the invocation list. This prevents duplicate notifications.
	/// </summary>
	public void Subscribe(ChangeWindowStateDelegate del)
	{
		if (onChangeState != null)
		{
			foreach (System.Delegate d in onChangeState.GetInvocationList())
			{
				if (d.Equals(del))
				{
					return;
				}
			}
			onChangeState = onChangeState + del;
		}
		else
		{
			onChangeState = onChangeState + del;
		}
	}
}
