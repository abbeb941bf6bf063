using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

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
    private float topRightAngle;
    private float bottomLeftAngle;
    private float unitsInPoint;
    public tk2dButton button;
    public ShaderBarController bar;

    /// <summary>
    /// Setting the offset moves the marker at once, so markers sharing an edge can be spread along
    /// it.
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
        button.viewCamera = GameService.instance.worldScaling.scaleCamera;
        button.targetObject = GameService.instance.levelManager.waveManager.attackMarkerManager.cachedGameObject;
    }

    public void Init(BSpline _spline, EnemyType _enemyType)
    {
        spline = _spline;
        enemyType = _enemyType;
        // Slope of the line from the screen centre to a point 50 px in from the side and 97 px in
        // from the top; its angle is the boundary between hitting a side edge and hitting the top.
        // Example on 1024x768: (-384+97)/(-512+50) = 287/462, about 31.8 degrees.
        float slope = (0 - Screen.height / 2 + 97)/(float)(0 - Screen.width / 2 + 50);    
        topRightAngle = (float)Math.Atan(slope) * 180 / Mathf.PI;
        // Same for the bottom boundary with a 47 px inset, giving a different angle so the marker
        // clears differing top and bottom UI.
        slope = (0 - Screen.height / 2 + 47) / (float)(0 - Screen.width / 2 + 50);
        bottomLeftAngle = (float)Math.Atan(slope) * 180 / Mathf.PI;

        unitsInPoint = GameService.instance.worldScaling.defaultScale * 2 / Screen.height;

        // Repositions whenever the world is scaled or scrolled; Hide removes this subscription, so
        // every Init must be matched by a Hide or handlers pile up.
        EventDispatcher.instance.Subscribe(EventTypes.ScaleOrScrollWorld, SetPosition);
        SetPosition();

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

        isActive = true;
        cachedGameObject.SetActive(true);
        StartCoroutine(ShowCoroutine());
    }

    /// <summary>
    /// Restarting the coroutine stops every coroutine on this marker, not just the bar one.
    /// </summary>
    public void ResetTime()
    {
        StopAllCoroutines();
        StartCoroutine(ShowCoroutine());
    }

    /// <summary>
    /// Runs for as long as the marker is shown and only advances during the Fight screen state; the
    /// bar shows the time left before the last unit of the wave, as a fraction of barTime, clamped
    /// at zero.
    /// </summary>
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
            bar.Value = Mathf.Max((waveManager.lastUnitTime - waveManager.currentWaveTime) / waveManager.attackMarkerManager.barTime, 0);
            yield return null;
        }
    }

    private void SetPosition()
    {
        float scale = GameService.instance.worldScaling.curScale * GameService.instance.worldScaling.defaultScale;
        Vector3 pos = GameService.instance.worldScaling.scaleCamera.transform.position;
        // Visible screen rectangle in world units, shrunk by 100 units top and bottom and 60 at
        // the sides so the marker stays fully on screen.
        float topCorner = pos.y + Screen.height * GameService.instance.worldScaling.unitsInPoint / 2 - 100;
        float downCorner = pos.y - Screen.height * GameService.instance.worldScaling.unitsInPoint / 2 + 100;
        float leftCorner = pos.x - Screen.width * GameService.instance.worldScaling.unitsInPoint / 2 + 60;
        float rightCorner = pos.x + Screen.width * GameService.instance.worldScaling.unitsInPoint / 2 - 60;

        // Direction from the spline's first point to the camera centre; Atan alone only covers
        // -90..90, so the next step flips it by 180 when the camera is to the right of the spawn
        // point. Equal x values divide by zero and give an infinite tangent, which Atan maps to
        // ±90.
        float tg = (pos.y - spline.pts[0].y) / (pos.x - spline.pts[0].x);
        float angle = (float)Math.Atan(tg) * 180 / Mathf.PI;
        if(pos.x > spline.pts[0].x)
        {
            angle += 180;
        }
        Quaternion rotation = arrowTransform.localRotation;
        rotation.eulerAngles = new Vector3(0, 0, angle);
        arrowTransform.rotation = rotation;
        // The angle is tested against the corner diagonals found in Init to decide which screen
        // edge the marker sits on; the four branches below are left edge, right edge, bottom and
        // top, and each clamps to the neighbouring edge when the projected point runs past a
        // corner.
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
    /// Point on the line through the spawn point and the camera centre at a given x. Divides by
    /// zero when both share the same x.
    /// </summary>
    private float Y(float x, Vector3 cameraPos)
    {
        float x1 = spline.pts[0].x;
        float y1 = spline.pts[0].y;
        float x2 = cameraPos.x;
        float y2 = cameraPos.y;

        return ((y2 - y1) / (x2 - x1)) * (x - x1) + y1;
    }

    /// <summary>
    /// Point on the same line at a given y. Divides by zero when both share the same y.
    /// </summary>
    private float X(float y, Vector3 cameraPos)
    {
        float x1 = spline.pts[0].x;
        float y1 = spline.pts[0].y;
        float x2 = cameraPos.x;
        float y2 = cameraPos.y;

        return ((y - y1) / (y2 - y1)) * (x2 - x1) + x1;
    }

    public void SetAlpha(float alpha)
    {
        tk2dSpriteExtends.SetAlpha(sprite, alpha);
        tk2dSpriteExtends.SetAlpha(arrow, alpha);
    }

    /// <summary>
    /// Order matters: the marker is deactivated before the parent is told, so the parent sees it as
    /// inactive.
    /// </summary>
    public void Hide()
    {
        StopAllCoroutines();
        EventDispatcher.instance.Unsubscribe(EventTypes.ScaleOrScrollWorld, SetPosition);
        isActive = false;
        cachedGameObject.SetActive(false);
        parent.HideThis();
    }
}
internal class AttackMarkerManager : BaseBehaviour
{
    private NewWaveManager waveManager;
    private Dictionary<int, MultiAttackMarker> multiAttackMarkers = new Dictionary<int, MultiAttackMarker>();

    public int timeToShowMarker = 1;
    public float barTime = 10;

    public void Init()
    {
        waveManager = GameService.instance.levelManager.waveManager;
        // Old markers are cleared before the dictionary is replaced, otherwise the previous
        // level's marker objects would stay in the scene.
        foreach(var key in multiAttackMarkers.Keys)
        {
            multiAttackMarkers[key].Clear();
        }
        multiAttackMarkers = new Dictionary<int, MultiAttackMarker>();
        // One multi-marker per spline, keyed by spline index; subwave pathId must be a valid index
        // here or the lookups below throw.
        for(int i = 0; i < waveManager.splines.Count; i++)
        {
            var go = Instantiate(Resources.Load("ui.multi.attack.marker")) as GameObject;
            multiAttackMarkers.Add(i, go.GetComponent<MultiAttackMarker>());
        } 
    }

    /// <summary>
    /// Markers come up timeToShowMarker seconds before a subwave starts and only while its manager
    /// is still spawning; PvP multiplayer and runs past the last wave show none.
    /// </summary>
    public void UpdateState(float time)
    {
        if(waveManager.waveIndex >= waveManager.waves.Count || NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            return;
        }
		foreach (var subwave in waveManager.waves[waveManager.waveIndex].subWaves) {
			if (subwave.startTime < time + timeToShowMarker) {
				var subwaveMan = waveManager.subwaveManagers.FirstOrDefault (a => a.subwave == subwave);
				if (subwaveMan != null && !subwaveMan.allCreated) {
					multiAttackMarkers [subwave.pathId].InitMarkerCurrentWave (subwave);
				}
			}
		}
    }

    public void IndicateSubwave(SubWave subwave)
    {
    }
    
    public void IndicateNextWave()
    {
        if(NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            return;
        }
        bool t = GameService.instance.levelManager.worldDescriptor.worldType == WorldTypes.Tournament;

        // After the last scripted wave the first block of the infinite wave list is announced
        // instead; that list must then be non-empty.
        int ind = waveManager.waveIndex + 1;
        List<SubWave> subwaves;
        if (waveManager.waves.Count > ind)
        {
            subwaves = waveManager.waves[ind].subWaves;
        }
        else
        {
            subwaves = waveManager.nextInfiniteWavesBlock[0].subWaves;
        }
        foreach (var subwave in subwaves)
        {
            multiAttackMarkers[subwave.pathId].InitMarkerNextWave(subwave);
        }
    }

    public void NextWaveClick()
    {
        int bonusMoney = 10;
        var waveManager = GameService.instance.levelManager.waveManager;
        // Bonus scales with the time left on the bar. Example: 6 s left with barTime 10 and
        // bonusMoney 10 gives (int)(0.6 * 10) = 6 money; time past the end clamps to 0.
        int money = (int)Mathf.Max((waveManager.lastUnitTime - waveManager.currentWaveTime) / barTime * bonusMoney, 0);
        if(money > 0)
        {
            ProfileService.instance.currentLevelData.money += money;
        }
        waveManager.StartNextWaveFromAttackMarker();
    }

    public void HideAll()
    {
        foreach (var marker in multiAttackMarkers.Values)
        {
            marker.HideAll();
        }
    }
}
/// <summary>
/// Endless carousel: elements sit beetweenDistance apart, and the leftmost is moved to the far
/// right (or the reverse) so the row wraps. Content x equals minus the x of the centred element.
/// </summary>
internal class BankBonusChooseBlock : BaseBehaviour
{
    public BonusTabController bonusTabController;
    public Transform content;
    private BankBonusChooseBlockElement currentElement;

    public List<BankBonusChooseBlockElement> elements = new List<BankBonusChooseBlockElement>();
    public float startSpeed;

    public Collider rightButton;
    public Collider leftButton;

    private float beetweenDistance = 250;

    public void Init()
    {
        foreach(var element in elements)
        {
            element.Init();
        }
        // Keeps the previous selection on re-init; the first element is used only the first time,
        // so the list must not be empty.
        if(currentElement == null)
        {
            currentElement = elements[0];
        }
        bonusTabController.InitElements(currentElement.bonusType);
    }

    public void ShowBonus(BonusTypes bonusType)
    {
        var element = elements.First(a => a.bonusType == bonusType);
        StartCoroutine(FastShowCoroutine(element));
    }

    private IEnumerator FastShowCoroutine(BankBonusChooseBlockElement futureElement)
    {
        // Always scrolls left: if the target is to the right of the current position, the goal is
        // moved one full loop further left so the row can wrap to it.
        var goalPos = -futureElement.cachedTransform.localPosition.x;
        if (content.localPosition.x < goalPos)
        {
            goalPos -= beetweenDistance * elements.Count;
        }
        float distance = Mathf.Abs(goalPos - content.localPosition.x);

        float moveDistance = 0;
        // Fixed fast speed for jumping straight to a bonus, independent of startSpeed.
        float curSpeed = 2000f;

        bool waitBreak = false;
        while (!waitBreak)
        {
            float delta = curSpeed * Time.deltaTime;
            if (content.localPosition.x - delta > goalPos)
            {
                content.Translate(-delta, 0, 0);
            }
            else
            {
                content.Translate(goalPos - content.localPosition.x, 0, 0);
                waitBreak = true;
            }

            // Each time a full element width has passed, the leftmost element is recycled to the
            // right end, keeping the loop closed during a long scroll.
            moveDistance += delta;
            if (moveDistance >= beetweenDistance)
            {
                moveDistance -= beetweenDistance;
                elements.OrderBy(a => a.cachedTransform.localPosition.x).First().cachedTransform.Translate(beetweenDistance * elements.Count, 0, 0);
            }

            // Scale and brightness grow from 0.7 within 100 units of centre to 1.0 at centre.
            // Example: 40 units away gives 0.7 + 0.6 * 0.3 = 0.88.
            var dist = Mathf.Abs(futureElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                futureElement.SetColor(0.7f);
            }
            else
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist) / 100f * 0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                futureElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }


            dist = Mathf.Abs(currentElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                currentElement.SetColor(0.7f);
            }
            else
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist) / 100f * 0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                currentElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }

            yield return null;
        }
        currentElement = futureElement;

        bonusTabController.InitElements(currentElement.bonusType);

        rightButton.enabled = true;
        leftButton.enabled = true;
    }

    /// <summary>
    /// Both arrows stay disabled until the slide ends, so a second click cannot start a second
    /// coroutine on the same content.
    /// </summary>
    public void RightClick()
    {
        StartCoroutine(RightCoroutine());
        rightButton.enabled = false;
        leftButton.enabled = false;
    }

    private IEnumerator RightCoroutine()
    {
        // Exact float equality finds the next element; it only holds while positions stay whole
        // multiples of beetweenDistance, which the snap to goalPos at the end of each slide keeps.
        // First throws if nothing matches.
        var futureElement = elements.First(a => a.cachedTransform.localPosition.x == -content.localPosition.x + beetweenDistance);
        float goalPos = content.localPosition.x - beetweenDistance;

        bool waitBreak = false;
        while(!waitBreak)
        {
            float delta = startSpeed * Time.deltaTime;
            if (content.localPosition.x - delta > goalPos)
            {
                content.Translate(-delta, 0, 0);
            }
            else
            {
                content.Translate(goalPos - content.localPosition.x, 0, 0);
                waitBreak = true;
            }

            var dist = Mathf.Abs(futureElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                futureElement.SetColor(0.7f);
            }
            else
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist)/100f*0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                futureElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }


            dist = Mathf.Abs(currentElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                currentElement.SetColor(0.7f);
            }
            else
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist)/100f*0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                currentElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }
            
            yield return null;
        }
        currentElement = futureElement;
        // Recycling happens after the slide to the right so the new right neighbour exists before
        // the next click.
        elements.OrderBy(a => a.cachedTransform.localPosition.x).First().cachedTransform.Translate(beetweenDistance * elements.Count, 0, 0);

        bonusTabController.InitElements(currentElement.bonusType);

        rightButton.enabled = true;
        leftButton.enabled = true;

    }
    
    public void LeftClick()
    {
        StartCoroutine(LeftCoroutine());
        rightButton.enabled = false;
        leftButton.enabled = false;
    }

    private IEnumerator LeftCoroutine()
    {
        var goalPos = content.localPosition.x + beetweenDistance;
        var futureElement = elements.First(a => a.cachedTransform.localPosition.x == -content.localPosition.x - beetweenDistance);
        // Recycling happens before the slide to the left, after the target is picked, so the
        // element that will enter from the left is already in place.
        elements.OrderByDescending(a => a.cachedTransform.localPosition.x).First().cachedTransform.Translate(-beetweenDistance * elements.Count, 0, 0);

        bool waitBreak = false;
        while (!waitBreak)
        {
            float delta = startSpeed*Time.deltaTime;
            if (content.localPosition.x + delta < goalPos)
            {
                content.Translate(delta, 0, 0);
            }
            else
            {
                content.Translate(goalPos - content.localPosition.x, 0, 0);
                waitBreak = true;
            }

            var dist = Mathf.Abs(futureElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                futureElement.SetColor(0.7f);
            }
            else
            {
                futureElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist) / 100f * 0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                futureElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }


            dist = Mathf.Abs(currentElement.cachedTransform.localPosition.x + content.localPosition.x);
            if (dist > 100)
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f, 0.7f, 1f);
                currentElement.SetColor(0.7f);
            }
            else
            {
                currentElement.cachedTransform.localScale = new Vector3(0.7f + (100f - dist) / 100f * 0.3f,
                    0.7f + (100f - dist) / 100f * 0.3f, 1f);
                currentElement.SetColor(0.7f + (100f - dist) / 100f * 0.3f);
            }

            yield return null;
        }
        currentElement = futureElement;

        bonusTabController.InitElements(currentElement.bonusType);

        rightButton.enabled = true;
        leftButton.enabled = true;
    }

    public void ClickItem(BankBonusChooseBlockElement item)
    {
        if (item == currentElement)
        {
            return;
        }

        var indexOfItem = elements.IndexOf(item);
        var indexOfCurrent = elements.IndexOf(currentElement);
        // Only direct neighbours, with wrap-around between the first and last, react to a click;
        // farther items are ignored.
        if (indexOfItem == indexOfCurrent + 1 || (indexOfItem == 0 && indexOfCurrent == elements.Count - 1))
        {
            RightClick();
        }
        else
        {
            if (indexOfItem == indexOfCurrent - 1 || (indexOfCurrent == 0 && indexOfItem == elements.Count - 1))
            {
                LeftClick();
            }
        }
    }
}
internal class BankBonusChooseBlockElement : BaseBehaviour
{
    public BankBonusChooseBlock parent;
    public BonusTypes bonusType;
    public tk2dTextMesh countLabel;
    public tk2dSprite border;
    public tk2dSprite[] sprites;

    public void Init()
    {
        var bonusItem = ProfileService.instance.purchasesData.GetBonusItem(bonusType);
        // Border frame index is the bonus level plus one.
        border.SetSprite("Spells_part" + ((int)bonusItem.levelType + 1).ToString());
        // Subscribes on each Init; the dispatcher ignores a repeat, so the handler is held once.
        EventDispatcher.instance.Subscribe(EventTypes.BonusItemCountChanged, BonusItemCountChangedHandler);
        BonusItemCountChangedHandler();
    }

    /// <summary>
    /// Skips the update when the red channel already matches, since all channels get the same grey
    /// value.
    /// </summary>
    public void SetColor(float color)
    {
        if (color == sprites[0].color.r)
        {
            return;
        }
        foreach (var s in sprites)
        {
            s.color = new Color(color, color, color, 1f);
        }
    }

    void BonusItemCountChangedHandler()
    {
        countLabel.text = ProfileService.instance.purchasesData.GetBonusItem(bonusType).count.ToString();
    }

    public void Click()
    {
        parent.ClickItem(this);
    }
}
internal class BankBonusElement : BaseBehaviour
{
    public BonusTabController tab;
    public tk2dSprite icon;
    public tk2dSprite border;
    public BonusTypes bonusType;
    public tk2dTextMesh priceLabel;
    public tk2dTextMesh countLabel;
    public tk2dTextMesh titleLabel;
    public tk2dTextMesh descriptionLabel;

    private int count;
    private int price;

    private GameObject particleObject;
    public string particleName;
    public Vector3 particlePos;

    public void Init(BonusTypes _bonusType, int index)
    {
        bonusType = _bonusType;

        var bonusDesc = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(bonusType);
        switch (bonusType)
        {
            case BonusTypes.FireStorm:
                icon.SetSprite("Spells_part11");
                break;
            case BonusTypes.Epidemic:
                icon.SetSprite("Spells_part12");
                break;
            case BonusTypes.Freezing:
                icon.SetSprite("Spells_part10");
                break;
            case BonusTypes.Repair:
                icon.SetSprite("Spells_part9");
                break;
        }
        var bonusItem = ProfileService.instance.purchasesData.GetBonusItem(bonusType);
        border.SetSprite("Spells_part" + ((int)bonusItem.levelType + 1).ToString());

        // Index picks one of three packs; any other index leaves count and price at their previous
        // values.
        switch (index)
        {
            case 0:
                count = bonusDesc.pack1_count;
                price = bonusDesc.pack1_price;
                break;
            case 1:
                count = bonusDesc.pack2_count;
                price = bonusDesc.pack2_price;
                break;
            case 2:
                count = bonusDesc.pack3_count;
                price = bonusDesc.pack3_price;
                break;
        }
        countLabel.text = "+" + count;
        priceLabel.text = "©" + " " + price;
        titleLabel.text = GameService.instance.shopDescriptorCollection.GetBonusDescriptor(bonusType).name;
        descriptionLabel.text = string.Empty;
    }

    public void Click()
    {
        // Stars are spent first and the pack is granted only on success.
        if (ProfileService.instance.commonData.TrySpendStars(price, true))
        {
            ProfileService.instance.purchasesData.GetBonusItem(bonusType).count += count;
            EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", price.ToString() }, { "target", "bank_bonus_element" } });
        }
    }
}
internal class BankButton : BaseBankButton
{
    public BuyStarsController controller;
    public BuyLivesPackages livesPackage;
    public BuyMoneyPackages moneyPackage;
    public tk2dTextMesh priceLabel;
    public tk2dTextMesh resultLabel;

    public override void Init()
    {
        if(livesPackage != BuyLivesPackages.None)
        {
            priceLabel.text = "©" + " " + controller.livesPackages[livesPackage].price;
            resultLabel.text = controller.livesPackages[livesPackage].result.ToString();
        }
        else
        {
            if(NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
            {
                // In PvP the price label shows the package result instead of its price.
                priceLabel.text = "©"+controller.moneyPackages[moneyPackage].result;
            }
            else
            {
                priceLabel.text = "©" + controller.moneyPackages[moneyPackage].price;
            }
            resultLabel.text = "®" + controller.moneyPackages[moneyPackage].result;
        }
    }

    public void BuyLivesButtonClick()
    {
        if (GameService.instance.levelManager.worldDescriptor.worldType == WorldTypes.Tournament)
        {
            // Analytics names count lives buttons from 1 by their position in the controller's
            // button list.
            EventsService.Instance.LogEvent("tournament_tap_live" + (controller.buttons.IndexOf(this) + 1) + "_convert");
        }
        else
        {
            EventsService.Instance.LogEvent("tap_live" + (controller.buttons.IndexOf(this) + 1) + "_convert");
        }
        controller.BuyLivesButtonClick(livesPackage);
    }

    public void BuyMoneyButtonClick()
    {
        if (GameService.instance.levelManager.worldDescriptor.worldType == WorldTypes.Tournament)
        {
            // Money buttons are expected after three lives buttons, so list position 3 is logged
            // as money1.
            EventsService.Instance.LogEvent("tournament_tap_money" + (controller.buttons.IndexOf(this) - 2) + "_convert");
        }
        else
        {
            EventsService.Instance.LogEvent("tap_money" + (controller.buttons.IndexOf(this) - 2) + "_convert");
        }
        controller.BuyMoneyButtonClick(moneyPackage);
    }
}
internal class BankController : MainWindowScript
{
    public CounterLabel livesLabel;
    public CounterLabel starsLabel;
    public CounterLabel moneyLabel;
    public List<BaseBankButton> buttons;

    /// <summary>
    /// Package values are price in stars then amount received; lives 25 stars give 1 life, money 5
    /// stars give 50.
    /// </summary>
    [HideInInspector]
    public Dictionary<BuyLivesPackages, PurchasePackage> livesPackages =
        new Dictionary<BuyLivesPackages, PurchasePackage>
        {
            {
                BuyLivesPackages.LivesPackage1, new PurchasePackage(25, 1)
            },
            {
                BuyLivesPackages.LivesPackage2, new PurchasePackage(50, 10)
            },
            {
                BuyLivesPackages.LivesPackage3, new PurchasePackage(250, 100)
            },
        };
    [HideInInspector]
    public Dictionary<BuyMoneyPackages, PurchasePackage> moneyPackages =
        new Dictionary<BuyMoneyPackages, PurchasePackage>
    {
        {
            BuyMoneyPackages.MoneyPackage1, new PurchasePackage(5, 50)
        },
        {
            BuyMoneyPackages.MoneyPackage2, new PurchasePackage(20, 250)
        },
        {
            BuyMoneyPackages.MoneyPackage3, new PurchasePackage(50, 650)
        },
    };

    public override void Init()
    {
        foreach(var button in buttons)
        {
            button.Init();
        }
        UpdateLabels();
    }

    void UpdateLabels()
    {
        livesLabel.Count(ProfileService.instance.currentLevelData.lives);
        starsLabel.Count(ProfileService.instance.commonData.stars);
        moneyLabel.Count(ProfileService.instance.currentLevelData.money);
    }

    /// <summary>
    /// Labels refresh only on stars changes and only while the window is open.
    /// </summary>
    protected override void OnChangeStateHandler(bool _isOpened, bool _isShown)
    {
        if (_isOpened)
        {
            EventDispatcher.instance.Subscribe(EventTypes.StarsCountChanged, UpdateLabels);
        }
        else
        {
            EventDispatcher.instance.Unsubscribe(EventTypes.StarsCountChanged, UpdateLabels);
        }
    }

    public void BuyLivesButtonClick(BuyLivesPackages package)
    {
        // Stars are checked before both grants; when short, the bank's buy-stars tab is shown
        // instead.
        if (ProfileService.instance.commonData.stars >= livesPackages[package].price)
        {
            // Result and price are floats and are truncated to int here.
            ProfileService.instance.currentLevelData.lives += (int)livesPackages[package].result;
            ProfileService.instance.commonData.stars -= (int)livesPackages[package].price;
            EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", livesPackages[package].price.ToString() }, { "target", "convert_to_life_id" } });
        }
        else
        {
            var bankController = WindowManager.instance.GetWindowController(WindowTypes.Bank);
            (bankController.mainWindowScript as ZombieBank).tabsController.ShowBuyStars();
        }
    }

    public void BuyMoneyButtonClick(BuyMoneyPackages package)
    {
		if (ProfileService.instance.commonData.stars >= moneyPackages [package].price) {
			ProfileService.instance.currentLevelData.money += (int)moneyPackages [package].result;
			ProfileService.instance.commonData.stars -= (int)moneyPackages [package].price;
			EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new Dictionary<string, object> { { "summ", moneyPackages[package].price.ToString() }, { "target", "convert_to_money_id" } });
		} else {
			var bankController = WindowManager.instance.GetWindowController (WindowTypes.Bank);
			(bankController.mainWindowScript as ZombieBank).tabsController.ShowBuyStars ();
		}
    }

    public void BuyStarsButtonClick()
    {
        var bankController = WindowManager.instance.OpenWindow(WindowTypes.Bank, this.cachedTransform.position + new Vector3(0, 0, -2));
        var bankScript = bankController.mainWindowScript as ZombieBank;
        bankScript.InitAsBuyStars();
    }

    public void GetStarsButtonClick()
    {
        var bankController = WindowManager.instance.OpenWindow(WindowTypes.Bank, this.cachedTransform.position + new Vector3(0, 0, -2));
        var bankScript = bankController.mainWindowScript as ZombieBank;
        bankScript.InitAsBuyStars();
    }

    public void Close()
    {
        
    }
}
internal class PurchasePackage
{
    public float price;
    public float result;

    public PurchasePackage(float _price, float _result)
    {
        price = _price;
        result = _result;
    }
}
public class BaseBankButton : BaseBehaviour
{
    public virtual void Init()
    {
        
    }
}
internal class BonusTabController : MainWindowScript
{
    public BankBonusChooseBlock chooseBlock;
    /// <summary>
    /// Three pack slots, matching the three pack indices in BankBonusElement.Init.
    /// </summary>
    public BankBonusElement[] elements = new BankBonusElement[3];

    public override void Init()
    {
    }

    public void InitElements(BonusTypes bonusType)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].Init(bonusType, i);
        }
    }

    public void ShowBonus(BonusTypes bonusType)
    {
        InitElements(bonusType);
    }
}
