/*
 * Adds the assigned camera to the shared CamerasManager on Awake and removes it on destroy. Both
 * steps are skipped when no manager instance exists.
 */
using UnityEngine;

class CameraInitializator : MonoBehaviour
{
    public Camera camera;

    void Awake()
    {
        // If this Awake runs before the manager's own Awake, instance is still null and the camera
        // is never added.
        if (CamerasManager.instance != null)
        {
            CamerasManager.instance.AddCamera(camera);
        }
    }

    void OnDestroy()
    {
        if (CamerasManager.instance != null)
        {
            CamerasManager.instance.DeleteCamera(camera);
        }
    }
}
