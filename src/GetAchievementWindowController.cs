using UnityEngine;

/// <summary>
/// Controlls achievement information window.
/// </summary>
class GetAchievementWindowController : WindowPanelController
{
	#region Callbacks

	public override void AfterOpen()
	{
	}
	/// <summary>
	/// Closing the notification starts the next queued achievement, if any.
	/// </summary>
	public override void AfterClose()
	{
		(mainWindowScript as GetAchievementWindow).CheckNext();
	}
	#endregion
}
