/*
 * Base for window contents: Awake subscribes OnChangeStateHandler to the window controller's state
 * changes, so an override of Awake must call the base.
 */
using UnityEngine;

class MainWindowScript : BaseBehaviour
{
	public WindowPanelController windowController;
	
	protected virtual void Awake ()
	{
		if (windowController != null) 
			windowController.onChangeState += OnChangeStateHandler;
	}
	
	public virtual void Init()
	{
	
	}
	
	protected virtual void OnChangeStateHandler (bool _isOpened, bool _isShown)
	{
		
	}	
}
