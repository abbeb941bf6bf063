/*
 * Drag-and-drop for a tower, driven by the begin, hold and release events of a mouse receiver.
 * New, hero and purchasable-hero towers follow the pointer, snap onto free build spots of the
 * local team, and are placed on release. Live towers can be lifted only after the level is
 * finished, then dropped onto a hero slot button; any tower already in that slot is swapped back
 * onto the map. The handlers share state through holding, currentTarget, currentSlot, overSlot and
 * the saved previous slot occupant. Opening a window ends the drag and removes an unplaced tower.
 */
using UnityEngine;
using System.Linq;

public class DraggableTower : BaseBehaviour
{
    public MouseEventReceiver mouseEventReceiver;
    public BaseTower tower;
    public tk2dSprite radius;

    /// <summary>
    /// Where a lifted live tower returns if it is released away from a hero slot.
    /// </summary>
    Vector3 startedPos;
    /// <summary>
    /// The last dragged position. Its z is reused so dragging never changes the tower's depth.
    /// </summary>
    Vector3 thisPos;
    /// <summary>
    /// True while the drag is previewing in a hero slot. HoldingHandler declares a local variable
    /// with the same name for the current frame.
    /// </summary>
    bool overSlot;

    public HeroTowerScreenButton currentSlot;
    public GameObject content;
    /// <summary>
    /// The radius is tinted with this reddish colour while the pointer is not over a valid build
    /// spot.
    /// </summary>
    Color disableColor = new Color(1, 0.5f, 0.5f, 1f);
    Color enableColor = new Color(1f, 1f, 1f, 1f);
    /// <summary>
    /// Tracks the current tint so the colour is changed only when the over-spot state flips.
    /// </summary>
    bool enabledColor = true;

    /// <summary>
    /// Set while a drag is in progress. OpenWindowHandler and UpHandler check it.
    /// </summary>
    bool holding;

    /// <summary>
    /// The build spot under the pointer, or the spot a placed tower stands on when given through
    /// SetTTP.
    /// </summary>
    TowerTargetPlace currentTarget;

    /// <summary>
    /// The tower or definition that was in a hero slot before this drag previewed there. It is
    /// restored if the drag leaves the slot, or placed on the map when the drag is released.
    /// </summary>
    BaseTowerDefinition tempLoseDefinition;
    BaseTower tempLoseTower;

    public void OnEnable()
    {
        mouseEventReceiver.onHolding += HoldingHandler;
        mouseEventReceiver.onHoldingBegin += HoldingBeginHandler;
        mouseEventReceiver.onUp += UpHandler;
        thisPos = cachedTransform.position;
        // The OpenWindow subscription is removed in OnDisable, or by the handler on its first call.
        EventDispatcher.instance.Subscribe(EventTypes.OpenWindow, OpenWindowHandler);
    }
    void OnDisable()
    {
        mouseEventReceiver.onHolding -= HoldingHandler;
        mouseEventReceiver.onHoldingBegin -= HoldingBeginHandler;
        mouseEventReceiver.onUp -= UpHandler;
        EventDispatcher.instance.Unsubscribe(EventTypes.OpenWindow, OpenWindowHandler);
    }

    void OpenWindowHandler(object windowType)
    {
        // The Unity null checks make the handler do nothing once this component or its object has
        // been destroyed.
        if (this != null && base.gameObject != null && base.enabled)
        {
            EventDispatcher.instance.Unsubscribe(EventTypes.OpenWindow, OpenWindowHandler);

            GameService.instance.screenUIController.heroesMovablePanel.Show();

            // While the level is unfinished, or during a drag, the dragged object is destroyed.
            // After the level ends, an idle tower is kept.
            if (!ProfileService.instance.currentLevelData.finished || holding)
            {
                GameService.instance.screenUIController.purchasePanel.Show();
                Destroy(base.gameObject);
            }
        }
    }

    void LivesCountChangedHandler()
    {
        // This handler destroys the object once lives reach zero or below.
        if (ProfileService.instance.currentLevelData.lives <= 0 && this != null && base.gameObject != null)
        {
            Destroy(base.gameObject);
        }
    }

    void HoldingBeginHandler(Vector3 pos)
    {
        // Only live towers can be lifted, and only after the level is finished. They show their
        // radius and hide their bars while dragged.
        if (ProfileService.instance.currentLevelData.finished && tower.state == TowerStates.Live)
        {
            tower.radius.gameObject.SetActive(true);
            tower.expBar.gameObject.SetActive(false);
            tower.strap.gameObject.SetActive(false);
            startedPos = cachedTransform.position;
            thisPos = cachedTransform.position;
            // The tower is lifted 100 units, matching the offset HoldingHandler uses, and moved
            // with all its children to layer 29.
            cachedTransform.Translate(0, 100, 0);

            SetLayer(cachedTransform, 29);

            holding = true;
        }
        // Multitouch is switched off at the start of every hold, whether or not the tower was
        // lifted.
        MouseDispatcher.instance.enableMultitouch = false;
    }

    void HoldingHandler(Vector3 pos)
    {
        // Pointer coordinates are shifted as traced here: y below 1000 gains 2000, and x above
        // 3000 loses 5000. For example, (3200, 500) becomes (-1800, 2500).
        if (pos.y < 1000)
        {
            pos.y += 2000;
        }
        if (pos.x > 3000)
        {
            pos.x -= 5000;
        }
        // New or hero towers snap to free build spots of the local team; a placed tower follows
        // only once HoldingBeginHandler lifted it, in the branch that handles hero slots.
        if (tower.state == TowerStates.Pool || tower.state == TowerStates.Hero || tower.state == TowerStates.BuyHero)
        {
            holding = true;
            Vector3 posLocal = pos + new Vector3(0, 100, 0);
            posLocal.z = thisPos.z;
            cachedTransform.position = posLocal;
            thisPos = posLocal;

            bool overTarget = false;
            // The Where filter and the explicit check both require a free spot. The team check
            // limits snapping to the local player's spots.
            foreach (TowerTargetPlace place in GameService.instance.levelManager.towerPlaces.Where((a) => a.free == true))
            {
                if (place.free == false || place.team != NetworkManager.Team)
                {
                    continue;
                }

                // The pointer is mapped to the build spots' space by subtracting 1900 on y and
                // adding the scale camera's position. It must then fall strictly inside a 40-unit
                // box around the spot. For example, with a spot at (100, 200), the point (130,
                // 180) matches and (145, 180) does not.
                Vector3 currentPos = pos - new Vector3(0, 1900, 0) + GameService.instance.worldScaling.scaleCamera.transform.position;
                if (currentPos.x > place.cachedTransform.position.x - 40)
                {
                    if (currentPos.x < place.cachedTransform.position.x + 40)
                    {
                        if (currentPos.y < place.cachedTransform.position.y + 40)
                        {
                            if (currentPos.y > place.cachedTransform.position.y - 40)
                            {
                                if (!enabledColor)
                                {
                                    radius.color = enableColor;
                                }

                                enabledColor = true;
                                overTarget = true;
                                currentTarget = place;
                                break;
                            }
                        }
                    }
                }
            }

            // If no spot matched, the target is cleared so a release here will discard the tower,
            // and the radius turns reddish.
            if (!overTarget)
            {
                if (enabledColor)
                {
                    radius.color = disableColor;
                }

                enabledColor = false;
                currentTarget = null;
            }
        }
        else if (holding)
        {
            Vector3 posLocal = pos + new Vector3(0, 100, 0);
            posLocal.z = thisPos.z;
            cachedTransform.position = posLocal;
            thisPos = posLocal;
            RaycastHit hit;
            bool overSlot = false;
            // A ray from the UI camera through the mouse position, up to 1000 units long, finds
            // which hero slot the pointer is over.
            if (UnityEngine.Physics.Raycast(GameService.instance.screenUIController.uiCamera.ScreenPointToRay(Input.mousePosition), out hit, 1000))
            {
                if (hit.collider.name.Contains("HeroSlot"))
                {
                    var curSlot = hit.collider.GetComponent<HeroTowerScreenButton>();
                    // A disabled slot ends this frame's handling early. Any preview already shown
                    // stays as it was.
                    if (!curSlot.enabled)
                    {
                        return;
                    }

                    // Staying over the slot already previewed counts as still being over it, so
                    // the occupant is not captured again.
                    if (curSlot == currentSlot)
                    {
                        overSlot = true;
                    }
                    // An empty slot is previewed at once. Any other previewed slot is reset, and
                    // the tower's own visuals are hidden.
                    if (curSlot.towerDefinition == null)
                    {
                        if (currentSlot != null && currentSlot != curSlot)
                        {
                            currentSlot.Reset();
                        }
                        overSlot = true;
                        this.overSlot = true;
                        content.SetActive(false);
                        currentSlot = curSlot;
                        curSlot.TempInit(tower);
                    }
                    else
                    {
                        // An occupied slot is captured only on entering it. Its occupant is saved
                        // before the preview replaces it.
                        if (!overSlot)
                        {
                            tempLoseDefinition = curSlot.towerDefinition;
                            tempLoseTower = curSlot.publicTower;
                            if (currentSlot != null && currentSlot != curSlot)
                            {
                                currentSlot.Reset();
                            }
                            overSlot = true;
                            this.overSlot = true;
                            content.SetActive(false);
                            currentSlot = curSlot;
                            curSlot.TempInit(tower);
                        }
                    }
                }
            }

            // Leaving a previewed slot shows the tower again and resets the slot. The saved
            // occupant is restored, preferring the live tower object over its definition.
            if (!overSlot && this.overSlot)
            {
                this.overSlot = false;
                content.SetActive(true);
                currentSlot.Reset();
                if (tempLoseDefinition != null)
                {
                    if (tempLoseTower != null)
                    {
                        currentSlot.TempInit(tempLoseTower);
                    }
                    else
                    {
                        currentSlot.TempInit(tempLoseDefinition);
                    }
                    tempLoseDefinition = null;
                }
                currentSlot = null;
            }
        }
    }

    void UpHandler(Vector3 pos)
    {        
        // For new or hero towers, any release ends the drag by disabling this component.
        if (tower.state == TowerStates.Pool || tower.state == TowerStates.Hero || tower.state == TowerStates.BuyHero)
        {
            base.enabled = false;
            // With no build spot, a tower dropped in a slot stays there hidden; otherwise the
            // dragged object is destroyed.
            if (currentTarget == null)
            {
                if (currentSlot != null)
                {
                    content.SetActive(false);
                    if (!ProfileService.instance.currentLevelData.finished)
                    {
                        GameService.instance.screenUIController.purchasePanel.Show();
                    }
                    GameService.instance.screenUIController.heroesMovablePanel.Show();
                }
                else
                {
                    if (!ProfileService.instance.currentLevelData.finished)
                    {
                        GameService.instance.screenUIController.purchasePanel.Show();
                    }
                    GameService.instance.screenUIController.heroesMovablePanel.Show();
                    Destroy(base.gameObject);
                }
            }
            else
            {
                SetLayer(this.transform, 0);

                // The tower snaps to the spot with a small -0.01 z offset, and its collider is set
                // to a 40 by 40 footprint.
                cachedTransform.position = currentTarget.cachedTransform.position + new Vector3(0, 0, -0.01f);
                (cachedCollider as BoxCollider).size = new Vector3(40, 40, 1);
                // Hero towers re-enable their own drag component and bars, so they can be moved to
                // a slot later.
                if (tower.state == TowerStates.Hero)
                {
                    tower.draggableTower.enabled = true;
                    tower.expBar.gameObject.SetActive(true);
                    tower.strap.gameObject.SetActive(true);
                }
                tower.Set(currentTarget, false);
                string _prefab = GetTowerPrefabName(tower);
                // The spot id and tower type are sent to the network manager, then the spot is
                // marked taken.
                NetworkManager.Instance.OnTowerPlaced(currentTarget.id, tower.type);
                currentTarget.free = false;
                if (!ProfileService.instance.currentLevelData.finished)
                {
                    GameService.instance.screenUIController.purchasePanel.Show();
                }
                GameService.instance.screenUIController.heroesMovablePanel.Show();
                // A tower placed from a slot records the slot's definition, then empties the slot.
                if (currentSlot != null)
                {
                    tower.reachedDefinition = currentSlot.towerDefinition;
                    overSlot = false;
                    currentSlot.Reset();
                    currentSlot.Init(null);
                    if (!ProfileService.instance.currentLevelData.finished)
                    {
                        GameService.instance.screenUIController.heroesPanel.UpdatePanel();
                    }
                    currentSlot = null;
                    tower.collider.enabled = true;
                }

                // The built counter grows only while the level is unfinished.
                if (!ProfileService.instance.currentLevelData.finished)
                {
                    ProfileService.instance.currentLevelData.built++;    
                }
            }
        }
        else if (currentSlot != null)
        {
            tower.cachedCollider.enabled = false;
            currentTarget.Reset();
            if (tempLoseDefinition == null)
            {
                currentTarget.free = true;
            }
            else
            {

                if (tempLoseTower == null)
                {
                    string prefabName = string.Empty;
                    // When only a definition was saved, a tower is created from the resource
                    // prefab chosen by the definition's root upgrade type.
                    switch (tempLoseDefinition.root.type)
                    {
                        case UpgradeTypes.BulletsTower:
                            prefabName = "Z_BulletsTower";
                            break;
                        case UpgradeTypes.PoisonTower:
                            prefabName = "Z_PoisonTower";
                            break;
                        case UpgradeTypes.ElectricTower:
                            prefabName = "Z_ElectricTower";
                            break;
                        case UpgradeTypes.FireTower:
                            prefabName = "Z_FireTower";
                            break;
                    }
                    GameObject t = Instantiate(Resources.Load(prefabName)) as GameObject;
                    tempLoseTower = t.GetComponent<BaseTower>();
                }
                tempLoseTower.draggableTower.content.SetActive(true);
                tempLoseTower.draggableTower.overSlot = false;
                tempLoseTower.draggableTower.currentSlot = null;
                tempLoseTower.expBar.gameObject.SetActive(true);
                tempLoseTower.strap.gameObject.SetActive(true);
                tempLoseTower.collider.enabled = true;

                SetLayer(tempLoseTower.transform, 0);

                // The swapped-out tower is placed on the spot, shifted by (20, -20) and -0.9 on z,
                // and becomes a hero tower on that spot.
                tempLoseTower.cachedTransform.position = currentTarget.cachedTransform.position + new Vector3(20, -20, -0.9f);
                (tempLoseTower.cachedCollider as BoxCollider).size = new Vector3(40, 40, 1);
                tower.draggableTower.enabled = true;
                tempLoseTower.state = TowerStates.Hero;
                tempLoseTower.Set(currentTarget, false);
                currentTarget.free = false;
            }
            currentTarget = null;
            // The dragged tower is now treated as a hero tower in the slot, and a SaveTower event
            // is fired.
            tower.state = TowerStates.Hero;
            EventDispatcher.instance.FireEvent(EventTypes.SaveTower);           
        } 
        else
        {
            // A release without a lift, such as on a live tower before the level ends, changes
            // nothing.
            if (!holding)
            {
                return;
            }
            // A lifted tower that missed every slot goes back to its start, with its radius hidden
            // and bars restored.
            tower.cachedTransform.position = startedPos;
            tower.radius.gameObject.SetActive(false);
            tower.expBar.gameObject.SetActive(true);
            tower.strap.gameObject.SetActive(true);
            SetLayer(tower.cachedTransform, 0);
        }

        // Every path that gets this far ends the drag.
        holding = false;
    }

    /// <summary>
    /// Sets the layer on the transform and, recursively, on all of its descendants.
    /// </summary>
    public void SetLayer(Transform tr, int layer)
    {
        tr.gameObject.layer = layer;
        for (int i = 0; i < tr.childCount; i++)
        {
            SetLayer(tr.GetChild(i), layer);
        }
    }

    /// <summary>
    /// Sets the build spot this tower counts as standing on; UpHandler reads it when moving the
    /// tower into a slot.
    /// </summary>
    public void SetTTP(TowerTargetPlace ttp)
    {
        currentTarget = ttp;
    }

    /// <summary>
    /// Returns this object's own name with "(Clone)" removed, whatever tower is passed; for
    /// example, "Z_FireTower(Clone)" becomes "Z_FireTower".
    /// </summary>
    string GetTowerPrefabName(BaseTower tower)
    {
        return base.name.Replace("(Clone)", string.Empty);
    }
}
