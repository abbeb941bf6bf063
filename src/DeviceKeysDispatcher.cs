/*
 * Each frame, sends an Escape key press to the main workflow's escape handler.
 */
using UnityEngine;

class DeviceKeysDispatcher : BaseBehaviour
{
    void Update()
    {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GameService.instance.mainWorkflow.EscapeButtonClick();
		}
    }
}
