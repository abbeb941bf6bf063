/*
 * Controls the zoom and panning of the world camera, keeping its view inside a worldWidth by
 * worldHeight area centred on the origin. Zoom is a factor on defaultScale that sets scaleCamera's
 * orthographic size, which the two extra cameras copy. unitsInPoint converts screen pixels to
 * world units for the border checks. Handlers registered one frame after Start turn drags into
 * panning, double clicks into a toggle between the two zoom limits, and pinches into zoom. The
 * zoom handlers write curScaleForEditor and call Update to apply it. A screen resize re-runs Init,
 * which resets zoom to minScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using UnityEngine;

class WorldScaling : BaseBehaviour
{
    public Camera scaleCamera;
    private Transform cameraTransform;
    public Camera additCamera;
    public Camera additCamera1;
    public float defaultScale;
    /// <summary>
    /// curScale stays between maxScale, the lower bound, and minScale, the upper bound; a larger
    /// value shows more of the world.
    /// </summary>
    public float minScale;
    public float maxScale;
    public float curScale;
    public float worldWidth;
    public float worldHeight;
    public MouseEventReceiver mouseReceiver;

    /// <summary>
    /// The requested scale, set by the handlers or in the inspector. Update applies it when it is
    /// nonzero and differs from curScale.
    /// </summary>
    public float curScaleForEditor;

    /// <summary>
    /// World units per screen pixel at the current scale; for example, defaultScale 5, curScale 2
    /// and Screen.height 800 give 0.025.
    /// </summary>
    public float unitsInPoint;

    private Vector3 prevPos;
    private bool holding;

    /// <summary>
    /// Game modes in which dragging, double-click zoom and pinch zoom are all ignored.
    /// </summary>
    public List<GameModes> disableHoldingModes = new List<GameModes>();
    private bool isMap;

    void Awake()
    {
        // Any scene other than "Level" is treated as the map.
        if( Application.loadedLevelName == "Level" )
        {
            isMap = false;
        }
        else
        {
            isMap = true;
        }
        GameService.instance.worldScaling = this;

        // A temporary per-pixel value at scale 1, used only to derive minScale below.
        unitsInPoint = defaultScale * 2f / Screen.height;
        if( isMap == false)
        {
            minScale = 1f;
        }
        else
        {
            // This equals worldHeight / (2 * defaultScale), the scale at which the view height
            // matches worldHeight; for example, worldHeight 20 and defaultScale 5 give 2.
            minScale = worldHeight / Screen.height / unitsInPoint;
        }
        curScale = minScale;
        // Recomputed at the chosen scale so the later border math matches the camera.
        unitsInPoint = defaultScale * curScale * 2f / Screen.height;
        scaleCamera.orthographicSize = minScale * defaultScale;
        additCamera.orthographicSize = scaleCamera.orthographicSize;
        additCamera1.orthographicSize = scaleCamera.orthographicSize;
        cameraTransform = scaleCamera.transform;

    }

    void Start()
    {
        EventDispatcher.instance.Subscribe(EventTypes.ScreenResized, UpdateBorders);
        StartCoroutine(InitHandlers());
    }

    /// <summary>
    /// Repeats the scale setup from Awake for the current screen size, discarding any zoom the
    /// player chose.
    /// </summary>
    public void Init()
	{
		unitsInPoint = defaultScale * 2f / Screen.height;
		if( isMap == false )
		{
			minScale = 1f;
		}
		else
		{
			minScale = worldHeight / Screen.height / unitsInPoint;
		}
		curScale = minScale;
		unitsInPoint = defaultScale * curScale * 2f / Screen.height;
		scaleCamera.orthographicSize = minScale * defaultScale;
		additCamera.orthographicSize = scaleCamera.orthographicSize;
		additCamera1.orthographicSize = scaleCamera.orthographicSize;
	}


    IEnumerator InitHandlers()
    {
        // Waits one frame before subscribing to the receiver and MouseDispatcher, so input in the
        // first frame is not handled.
        yield return null;

        mouseReceiver.onHoldingBegin += HoldingBeginHandler;
        mouseReceiver.onHolding += HoldingHandler;
        mouseReceiver.onUp += MouseUpHandler;
        MouseDispatcher.instance.onMouseDoubleClick += OnDoubleClickHandler;
        MouseDispatcher.instance.onScaling += OnScalingHandler;
    }

    void Update()
    {
        // The handlers also call this directly, so a requested scale takes effect without waiting
        // for the next frame.
        if (curScaleForEditor != curScale && curScaleForEditor != 0)
        {
            // Requests at or above minScale snap to minScale, and those at or below maxScale snap
            // to maxScale; for example, with limits 0.5 and 2, a request of 3 gives 2.
            if (curScaleForEditor >= minScale)
            {
                curScale = minScale;
                scaleCamera.orthographicSize = defaultScale * minScale;
            }
            else if (curScaleForEditor <= maxScale)
            {
                curScale = maxScale;
                scaleCamera.orthographicSize = defaultScale * maxScale;
            }
            else
            {
                curScale = curScaleForEditor;
                scaleCamera.orthographicSize = defaultScale * curScale;
            }
            additCamera.orthographicSize = scaleCamera.orthographicSize;
            additCamera1.orthographicSize = scaleCamera.orthographicSize;
            // unitsInPoint must follow the new size before any border check uses it.
            unitsInPoint = defaultScale * curScale * 2f / Screen.height;
            EventDispatcher.instance.FireEvent(EventTypes.ScaleOrScrollWorld);
        }
    }

    void HoldingBeginHandler(Vector3 pos)
    {
        prevPos = pos;
        holding = true;
    }

    void HoldingHandler(Vector3 pos)
    {
        if (disableHoldingModes.Contains(GameService.instance.mode))
        {
            return;
        }
        // On the level, holds with pos.x under 3000 do not pan; on the map, holds with negative
        // pos.z do not.
        if (pos.x < 3000f && !isMap)
        {
            return;
        }
        if (isMap && pos.z < 0f)
        {
            return;
        }
        if (holding && prevPos != pos)
        {
            // The visible world width and height at the current zoom.
            float worldW = Screen.width * unitsInPoint;
            float worldH = Screen.height * unitsInPoint;
            Vector3 v = pos - prevPos;
            // The camera moves by -v, so a positive v.x moves it left. If that would put the left
            // edge of the view past -worldWidth/2, v.x is cut so the edge lands exactly on it. For
            // example, with worldWidth 40, view width 20, camera x -8 and v.x 5, -8-5-10 = -23
            // passes -20, so v.x becomes 2 and the camera stops at -10.
            if (v.x > 0)
            {
                if (cameraTransform.localPosition.x - v.x - worldW / 2 <= -worldWidth / 2f)
                {
                    v.x = -(-worldWidth / 2f + worldW / 2f - cameraTransform.localPosition.x);
                }
            }
            // Mirror of the case above for the right edge.
            if (v.x < 0)
            {
                if (cameraTransform.localPosition.x - v.x + worldW / 2 >= worldWidth / 2f)
                {
                    v.x = -(worldWidth / 2f - worldW / 2f - cameraTransform.localPosition.x);
                }
            }
            // The same clamping on y against the bottom and top edges.
            if (v.y > 0)
            {
                if (cameraTransform.localPosition.y - v.y - worldH / 2 <= -worldHeight / 2f)
                {
                    v.y = -(-worldHeight / 2f + worldH / 2f - cameraTransform.localPosition.y);
                }
            }
            if (v.y < 0)
            {
                if (cameraTransform.localPosition.y - v.y + worldH / 2 >= worldHeight / 2f)
                {
                    v.y = -(worldHeight / 2f - worldH / 2f - cameraTransform.localPosition.y);
                }
            }
            v.z = 0f;
            // On the map prevPos stays where holding began, so each call applies the whole offset
            // since then, not the step since the last call.
            if( isMap == false )
            {
                prevPos = pos;
            }
            cameraTransform.Translate(-v);
            EventDispatcher.instance.FireEvent(EventTypes.ScaleOrScrollWorld);
        }
    }

    void MouseUpHandler(Vector3 pos)
    {
        holding = false;
    }

    void OnDoubleClickHandler(int i, Vector3 pos, MouseEventReceiver rec)
    {
        if (disableHoldingModes.Contains(GameService.instance.mode))
        {
            return;
        }
        WindowPanelController towerMenu = WindowManager.instance.GetWindowController(WindowTypes.TowerMenu);
        WindowPanelController slotMenu = WindowManager.instance.GetWindowController(WindowTypes.TowerSlotMenu);
        // The menu check runs only when both window controllers exist; then either menu being open
        // blocks the zoom.
        if (towerMenu != null && slotMenu != null)
        {
            if (towerMenu.IsOpened || slotMenu.IsOpened)
            {
                return;
            }
        }
        // Toggles: any scale above maxScale zooms fully in to maxScale, and otherwise it zooms out
        // to minScale.
        if (curScale > maxScale)
        {
            curScaleForEditor = maxScale;
        }
        else
        {
            curScaleForEditor = minScale;
        }
        Update();
        // The wider view after zooming out may cross an edge, so the camera is pulled back inside.
        CheckBorders();
        EventDispatcher.instance.FireEvent(EventTypes.ScaleOrScrollWorld);
    }

    /// <summary>
    /// Shifts the camera so no edge of the view lies outside the world. For example, with
    /// worldWidth 40, view width 20 and camera x 14, the right edge at 24 passes 20, so v.x = 4 and
    /// the camera moves to 10. When the view is wider than the world both x checks hit and the
    /// second one wins.
    /// </summary>
    public void CheckBorders()
    {        
        float worldW = Screen.width * unitsInPoint;
        float worldH = Screen.height * unitsInPoint;
        Vector3 v;
        v = new Vector3();
        if (cameraTransform.localPosition.x - worldW / 2 <= -worldWidth / 2f)
        {
            v.x = -(-worldWidth / 2f + worldW / 2f - cameraTransform.localPosition.x);
        }
        if (cameraTransform.localPosition.x + worldW / 2 >= worldWidth / 2f)
        {
            v.x = -(worldWidth / 2f - worldW / 2f - cameraTransform.localPosition.x);
        }
        if (cameraTransform.localPosition.y - worldH / 2 <= -worldHeight / 2f)
        {
            v.y = -(-worldHeight / 2f + worldH / 2f - cameraTransform.localPosition.y);
        }
        if (cameraTransform.localPosition.y + worldH / 2 >= worldHeight / 2f)
        {
            v.y = -(worldHeight / 2f - worldH / 2f - cameraTransform.localPosition.y);
        }
        cameraTransform.Translate(-v);
    }

    void OnScalingHandler(float koef)
    {
        if (disableHoldingModes.Contains(GameService.instance.mode))
        {
            return;
        }
        // A factor above 1 lowers the scale and shows less of the world; for example, curScale 2
        // with koef 1.25 gives 1.6. A koef of 0 gives infinity, which the second clamp turns into
        // minScale.
        float tmp = curScale / koef;
        if (tmp < maxScale)
        {
            tmp = maxScale;
        }
        if (tmp > minScale)
        {
            tmp = minScale;
        }
        curScaleForEditor = tmp;
        Update();
        CheckBorders();
        EventDispatcher.instance.FireEvent(EventTypes.ScaleOrScrollWorld);
    }

    /// <summary>
    /// On resize, Init resets the scale and the camera is pulled back inside the borders for the
    /// new view size.
    /// </summary>
    private void UpdateBorders()
    {
        Init();
        CheckBorders();
    }
}
