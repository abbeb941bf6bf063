/*
 * Keeps a marker on the screen's edge that points from the camera's centre toward the first point
 * of an enemy path spline. SetPosition finds where the line through the camera position and that
 * point crosses the visible area, inset from each border, and shifts the marker along that edge by
 * delta. Init stores the spline and enemy type, works out the angle bounds that choose the edge,
 * and subscribes SetPosition to world zoom and scroll. It also picks the icon and starts a
 * coroutine that drains the bar until the wave's last unit. Hide undoes the subscription and the
 * coroutine and tells the owning MultiAttackMarker.
 */
using System;
using System.Collections;
using UnityEngine;

internal class AttackMarker : BaseBehaviour
{
    public tk2dSprite sprite;
    public tk2dSprite icon;
    public tk2dSprite arrow;
    public Transform arrowTransform;
    public BSpline spline;
    public EnemyType enemyType;
    public bool isActive;
    public MultiAttackMarker parent;
    private float _delta;
    /// <summary>
    /// Direction bounds in degrees, set in Init. On a 1024 x 768 screen topRightAngle is atan(287 /
    /// 462), about 31.8, and bottomLeftAngle is atan(337 / 462), about 36.1.
    /// </summary>
    private float topRightAngle;
    private float bottomLeftAngle;
    private float unitsInPoint;
    public tk2dButton button;
    public ShaderBarController bar;

    /// <summary>
    /// Offset added along whichever edge the marker sits on. The setter moves the marker at once,
    /// so it needs the spline that Init sets.
    /// </summary>
    public float delta
    {
        get {
            return _delta;
        }
        set {
            _delta = value;
            SetPosition();
        }
    }

    private void Start()
    {
        // The button hit-tests with the zoomed world camera and sends its message to the attack
        // marker manager's object.
        button.viewCamera = GameService.instance.worldScaling.scaleCamera;
        button.targetObject = GameService.instance.levelManager.waveManager.attackMarkerManager.cachedGameObject;
    }

    public void Init(BSpline _spline, EnemyType _enemyType)
    {
        spline = _spline;
        enemyType = _enemyType;
        float slope = (0 - Screen.height / 2 + 97)/(float)(0 - Screen.width / 2 + 50);    
        topRightAngle = (float)Math.Atan(slope) * 180 / Mathf.PI;
        slope = (0 - Screen.height / 2 + 47) / (float)(0 - Screen.width / 2 + 50);
        bottomLeftAngle = (float)Math.Atan(slope) * 180 / Mathf.PI;

        unitsInPoint = GameService.instance.worldScaling.defaultScale * 2 / Screen.height;

        // SetPosition runs on every world zoom or scroll until Hide unsubscribes it; the call
        // after this places the marker straight away.
        EventDispatcher.instance.Subscribe(EventTypes.ScaleOrScrollWorld, SetPosition);
        SetPosition();

        // An enemy type not listed here keeps the icon's current sprite.
        switch (enemyType)
        {
            case EnemyType.footman:
                icon.SetSprite("zombs_Icons9");
                break;
            case EnemyType.doubleman:
                icon.SetSprite("zombs_Icons1");
                break;
            case EnemyType.bomber:
                icon.SetSprite("zombs_Icons8");
                break;
            case EnemyType.lazy:
                icon.SetSprite("zombs_Icons4");
                break;
            case EnemyType.car:
                icon.SetSprite("zombs_Icons5");
                break;
            case EnemyType.armored:
                icon.SetSprite("zombs_Icons7");
                break;
            case EnemyType.rider:
                icon.SetSprite("zombs_Icons6");
                break;
            case EnemyType.zeppelin:
                icon.SetSprite("zombs_Icons3");
                break;
            case EnemyType.battleship:
                icon.SetSprite("zombs_Icons2");
                break;
        }

        // The object is activated before the coroutine starts, since Unity cannot start a
        // coroutine on an inactive object.
        isActive = true;
        cachedGameObject.SetActive(true);
        StartCoroutine(ShowCoroutine());
    }

    public void ResetTime()
    {
        // StopAllCoroutines stops every coroutine on this component; the shown code starts only
        // ShowCoroutine.
        StopAllCoroutines();
        StartCoroutine(ShowCoroutine());
    }

    private IEnumerator ShowCoroutine()
    {
        var waveManager = GameService.instance.levelManager.waveManager;
        while(true)
        {
            if (GameService.instance.mode != GameModes.Play)
            {
                yield return null;
                continue;
            }
            // The bar holds the time left until the wave's last unit, as a fraction of barTime,
            // floored at 0. For example, lastUnitTime 30, currentWaveTime 20 and barTime 20 give
            // 0.5. Outside Play mode the bar keeps its last value.
            bar.Value = Mathf.Max((waveManager.lastUnitTime - waveManager.currentWaveTime) / waveManager.attackMarkerManager.barTime, 0);
            yield return null;
        }
    }

    private void SetPosition()
    {
        float scale = GameService.instance.worldScaling.curScale * GameService.instance.worldScaling.defaultScale;
        Vector3 pos = GameService.instance.worldScaling.scaleCamera.transform.position;
        // Visible area in world units around the camera, inset by 100 at the top and bottom and by
        // 60 at the sides.
        float topCorner = pos.y + Screen.height * GameService.instance.worldScaling.unitsInPoint / 2 - 100;
        float downCorner = pos.y - Screen.height * GameService.instance.worldScaling.unitsInPoint / 2 + 100;
        float leftCorner = pos.x - Screen.width * GameService.instance.worldScaling.unitsInPoint / 2 + 60;
        float rightCorner = pos.x + Screen.width * GameService.instance.worldScaling.unitsInPoint / 2 - 60;

        // Atan alone gives -90 to 90 degrees. Adding 180 when the camera is right of the spline's
        // start makes angle the direction from the camera to that point, from -90 to 270, and the
        // arrow is turned to it.
        float tg = (pos.y - spline.pts[0].y) / (pos.x - spline.pts[0].x);
        float angle = (float)Math.Atan(tg) * 180 / Mathf.PI;
        if(pos.x > spline.pts[0].x)
        {
            angle += 180;
        }
        Quaternion rotation = arrowTransform.localRotation;
        rotation.eulerAngles = new Vector3(0, 0, angle);
        arrowTransform.rotation = rotation;
        // With the 1024 x 768 bounds, angles from 148.2 to 216.1 pick the left edge and -36.1 to
        // 31.8 the right edge. Angles above 216.1 or below -36.1 pick the bottom edge, and 31.8 to
        // 148.2 the top edge.
        if (angle >= 180 - topRightAngle && angle <= 180 + bottomLeftAngle)
        {
            // Попали в нижний левый угол.
            if (Y(leftCorner, pos) + delta > topCorner)
            {
                cachedTransform.position = new Vector3(X(topCorner, pos) + delta, topCorner, -5);
            }
            else
            {
                if (Y(leftCorner, pos) + delta < downCorner)
                {
                    cachedTransform.position = new Vector3(X(downCorner, pos) + delta, downCorner, -5);
                }
                else
                {
                    cachedTransform.position = new Vector3(leftCorner, Y(leftCorner, pos) + delta, -5);
                }
            }
        }
        else
        {
            if (angle >= -bottomLeftAngle && angle <= topRightAngle)
            {
                // Попали в верхний правый угол.
                if (Y(rightCorner, pos) + delta > topCorner)
                {
                    cachedTransform.position = new Vector3(X(topCorner, pos) + delta, topCorner, -5);
                }
                else
                {
                    if (Y(rightCorner, pos) + delta < downCorner)
                    {
                        cachedTransform.position = new Vector3(X(downCorner, pos) + delta, downCorner, -5);
                    }
                    else
                    {
                        cachedTransform.position = new Vector3(rightCorner, Y(rightCorner, pos) + delta, -5);
                    }
                }
            }
            else
            {
                if (angle > 180 + bottomLeftAngle || angle < -bottomLeftAngle)
                {
                    // Отсюда снизу.
                    if (X(downCorner, pos) + delta > rightCorner)
                    {
                        cachedTransform.position = new Vector3(rightCorner, Y(rightCorner, pos) + delta, -5);
                    }
                    else
                    {
                        if (X(downCorner, pos) + delta < leftCorner)
                        {
                            cachedTransform.position = new Vector3(leftCorner, Y(leftCorner, pos) + delta, -5);
                        }
                        else
                        {
                            cachedTransform.position = new Vector3(X(downCorner, pos) + delta, downCorner, -5);
                        }
                    }
                }
                else
                {
                    // Отсюда сверху.
                    if (X(topCorner, pos) + delta > rightCorner)
                    {
                        cachedTransform.position = new Vector3(rightCorner, Y(rightCorner, pos) + delta, -5);
                    }
                    else
                    {
                        if (X(topCorner, pos) + delta < leftCorner)
                        {
                            cachedTransform.position = new Vector3(leftCorner, Y(leftCorner, pos) + delta, -5);
                        }
                        else
                        {
                            cachedTransform.position = new Vector3(X(topCorner, pos) + delta, topCorner, -5);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives the y of the line through the spline's start and the camera position at the given x; X
    /// below is its inverse. Each divides by the difference of the two points' coordinates.
    /// </summary>
    private float Y(float x, Vector3 cameraPos)
    {
        float x1 = spline.pts[0].x;
        float y1 = spline.pts[0].y;
        float x2 = cameraPos.x;
        float y2 = cameraPos.y;

        return ((y2 - y1) / (x2 - x1)) * (x - x1) + y1;
    }

    private float X(float y, Vector3 cameraPos)
    {
        float x1 = spline.pts[0].x;
        float y1 = spline.pts[0].y;
        float x2 = cameraPos.x;
        float y2 = cameraPos.y;

        return ((y - y1) / (y2 - y1)) * (x2 - x1) + x1;
    }

    /// <summary>
    /// Fades only the background sprite and the arrow; the icon and the bar keep their alpha.
    /// </summary>
    public void SetAlpha(float alpha)
    {
        tk2dSpriteExtends.SetAlpha(sprite, alpha);
        tk2dSpriteExtends.SetAlpha(arrow, alpha);
    }

    public void Hide()
    {
        StopAllCoroutines();
        // This ends the subscription made in Init. HideThis then lets the owning MultiAttackMarker
        // react to this marker going away.
        EventDispatcher.instance.Unsubscribe(EventTypes.ScaleOrScrollWorld, SetPosition);
        isActive = false;
        cachedGameObject.SetActive(false);
        parent.HideThis();
    }
}
