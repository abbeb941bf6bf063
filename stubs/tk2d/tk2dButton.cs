// Stand-in for 2D Toolkit's tk2dButton: a mouse press over its collider sends messageName to targetObject.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public Camera viewCamera;
	public GameObject targetObject;
	public string messageName = "";

	private void Update()
	{
		if (!Input.GetMouseButtonDown(0))
		{
			return;
		}
		// Without a camera of its own the button looks through the first one there is.
		Camera cam = viewCamera;
		if (cam == null)
		{
			Camera[] cameras = Camera.allCameras;
			if (cameras.Length == 0)
			{
				return;
			}
			cam = cameras[0];
		}
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (collider != null && collider.Raycast(ray, out hit, 1.0e8f))
		{
			targetObject.SendMessage(messageName);
		}
	}
}
