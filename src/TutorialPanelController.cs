/*
 * Pauses the game each time the tutorial panel finishes opening.
 */
using UnityEngine;

class TutorialPanelController : WindowPanelController
{
	#region Callbacks

	public override void AfterOpen()
	{
		GameService.instance.Pause();
	}
	#endregion
}
