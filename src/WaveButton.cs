/*
 * Shows a pause-menu button labelled "W" plus the saved next wave index, hidden when there is no
 * save, and asks the controller to load that save on click.
 */
using UnityEngine;

internal class WaveButton : BaseBehaviour
{
	public PauseMenuController controller;
	public tk2dTextMesh title;
	private BeetweenWavesSave save;
	
	public void Init(BeetweenWavesSave _save)
	{
		if (_save == null)
		{
			cachedGameObject.SetActive(false);
		}
		else
		{
			cachedGameObject.SetActive(true);
			save = _save;
			title.text = "W" + save.nextWaveIndex;
		}
	}
	
	public void Click()
	{
		controller.LoadWave(save);
	}
}
