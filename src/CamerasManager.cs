/*
 * Keeps a list of registered cameras sorted by depth, and finds the MouseEventReceiver under a
 * screen point. The first CamerasManager to run Awake becomes the static instance.
 * CameraInitializator adds and removes cameras, and the list is dropped when the ClearAll event
 * fires. Picking does not use that list: it walks every camera in Camera.allCameras, testing the
 * highest depth first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


class CamerasManager : BaseBehaviour
{
    public static CamerasManager instance;

    public Camera uiCamera;
    private List<Camera> _cameras;

    void Awake()
    {
        if (instance == null)
        {
            // Only the first manager to wake is stored; later ones never replace it.
            instance = this;
        }
    }

    void OnLevelWasLoaded()
    {
        // The ClearAll subscription is made on level load, not in Awake, so ClearAll is not
        // handled before the first OnLevelWasLoaded call.
        EventDispatcher.instance.Subscribe(EventTypes.ClearAll, ClearAllHandler);
    }

    /// <summary>
    /// Created on first use, so AddCamera still works after ClearAllHandler has set the backing
    /// field to null.
    /// </summary>
    private List<Camera> cameras
    {
        get
        {
            if (_cameras == null)
            {
                _cameras = new List<Camera>();
            }
            return _cameras;
        }
    }
    
    public void AddCamera(Camera camera)
    {
        cameras.Add(camera);
        // Re-sorts after each add so the list stays in ascending depth order. List.Sort is not
        // stable, so cameras with equal depth may swap places.
        cameras.Sort(delegate(Camera a, Camera b)
        {
            return a.depth.CompareTo(b.depth);
        });
    }
    
    public void DeleteCamera(Camera camera)
    {
        cameras.Remove(camera);
    }

    public MouseEventReceiver GetMouseEventReceiver(Vector3 pos, out Vector3 point)
    {
        Camera[] sortedCameras = new Camera[Camera.allCameras.Length];
        Array.Copy(Camera.allCameras, sortedCameras, sortedCameras.Length);
        System.Array.Sort(sortedCameras, delegate(Camera x, Camera y)
        {
            // The negated compare puts higher depth first, so the camera drawn on top is tested
            // first; for example, depth 2 comes before depth 0. Equal depths fall back to the
            // smaller z position first.
            int cmp = -x.depth.CompareTo(y.depth);
            if (cmp == 0)
            {
                float xz = x.transform.position.z;
                float yz = y.transform.position.z;
                cmp = xz.CompareTo(yz);
            }
            return cmp;
        });
        foreach (Camera camera in sortedCameras)
        {
            if (camera.enabled == false)
            {
                continue;
            }
            Ray ray = camera.ScreenPointToRay(pos);
            // RaycastAll gives hits in no set order, so they are sorted nearest first below.
            RaycastHit[] hits = Physics.RaycastAll(ray);
            System.Array.Sort(hits, delegate(RaycastHit a, RaycastHit b)
            {
                return a.distance.CompareTo(b.distance);
            });
            foreach (RaycastHit hit in hits)
            {
                // A hit counts only if this camera renders its layer; for example, layer 8 needs
                // bit 1<<8 = 256 in cullingMask. The first such hit ends the search even if it has
                // no MouseEventReceiver, so the result can be null while point is set.
                if (((1 << hit.collider.gameObject.layer) & camera.cullingMask) != 0)
                {
                    point = hit.point;
                    return hit.collider.gameObject.GetComponent<MouseEventReceiver>();
                }
            }
        }
        // No enabled camera had a hit on a layer it renders, so point is zeroed and null is
        // returned.
        point = Vector3.zero;
        return null;
    }
    
    private void ClearAllHandler()
    {
        _cameras = null;
    }
}
