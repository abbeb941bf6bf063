/*
 * Slot button for a hero tower on the screen panel. Init and TempInit fill the slot from a tower
 * definition: the type of the root descriptor picks the hero sprite and the price label's x
 * offset, and the price shown is the root gamePrice times heroPriceCoef. Press-and-hold either
 * moves the slot's existing tower under the pointer or spawns one from a prefab named after its
 * type, then passes the hold to that tower after a short delay. Money changes switch the enabled
 * look by stepping between paired sprite names, and Reset empties the slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroTowerScreenButton : BaseBehaviour
{
    public tk2dSprite sprite;

    public GameObject heroBlock;
    public tk2dSprite heroSprite;
    public tk2dTextMesh heroPrice;
    public tk2dSprite strap;
    public tk2dSprite upgrSprite;

    public MouseEventReceiver mouseEventReceiver;
    public BuyableSlot buyableSlot;
    public BaseTower tower;
    public BaseTowerDefinition towerDefinition;

    public bool buyable = false;

    public string openedSlotSpriteName;
    public string closedSlotSpriteName;

    public tk2dFontData enableFont;
    public tk2dFontData disableFont;

    public BaseTower publicTower
    {
        get
        {
            return this.tower;
        }
    }

    /// <summary>
    /// Static, so it applies to every slot. A root price of 200 gives a hero price of about 140,
    /// and the same product is the money threshold in ChangeEnable.
    /// </summary>
    public static float heroPriceCoef = 0.7f;

    public void Init(BaseTowerDefinition _towerDef, int index)
    {
    }

    public void Init(BaseTowerDefinition _towerDef)
    {
        this.towerDefinition = _towerDef;
        
        if(this.towerDefinition != null)
        {
            this.TempInit(this.towerDefinition);
        }

        if (this.buyable)
        {
            
        }

        // Only non-buyable slots subscribe to hold, so a buyable slot cannot start a drag.
        if (!this.buyable)
        {
            this.mouseEventReceiver.onHoldingBegin += this.HoldingBeginHandler;
        }

        // The slot is hidden only when it has no definition and there is no level data or the
        // level is unfinished. A finished level keeps even an empty slot visible. Only visible
        // slots subscribe to money changes.
        if (this.towerDefinition == null && (ProfileService.instance.currentLevelData == null || !ProfileService.instance.currentLevelData.finished))
        {
            this.heroBlock.SetActive(false);
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            EventDispatcher.instance.Subscribe(EventTypes.LevelMoneyCountChanged, this.MoneyCountChangedHandler);
        }
    }

    public void ForceShow()
    {
        this.ChangeEnable(true);
    }

    public void TutorInit(BaseTower _tower)
    {
        // Skips the rebuild when the slot already shows this tower.
        if (this.tower != _tower)
        {
            TempInit(_tower);
        }
    }

    public void TempInit(BaseTower _tower)
    {
        this.tower = _tower;
        // The live tower is stored before the definition is built, so a later hold moves this
        // tower instead of spawning a new one.
        this.TempInit(new BaseTowerDefinition(_tower));
    }

    public void TempInit(BaseTowerDefinition _towerDef)
    {
        this.heroBlock.SetActive(true);
        this.sprite.enabled = false;

        this.towerDefinition = _towerDef;
        UpgradeDescriptor root = _towerDef.root;
        Vector3 position = this.heroPrice.transform.localPosition;
        // Each type starts on an even index of spriteNames (0, 2, 4, 6), which is the enabled
        // look; the next odd index is its disabled look. Any other type leaves the sprite and
        // label position unchanged.
        switch (root.type)
        {
            case UpgradeTypes.BulletsTower:
                this.heroSprite.SetSprite(spriteNames[0]);
                position.x = 6f;
                break;
            case UpgradeTypes.PoisonTower:
                this.heroSprite.SetSprite(spriteNames[2]);
                position.x = 11f;
                break;
            case UpgradeTypes.ElectricTower:
                this.heroSprite.SetSprite(spriteNames[4]);
                position.x = 14f;
                break;
            case UpgradeTypes.FireTower:
                this.heroSprite.SetSprite(spriteNames[6]);
                position.x = 16f;
                break;
            default:
                break;
        }
        this.heroPrice.transform.localPosition = position;
        this.heroPrice.text = (root.gamePrice * heroPriceCoef).ToString();
    }

    public void Reset()
    {
        this.heroBlock.SetActive(false);
        this.sprite.enabled = true;
        this.tower = null;
        this.towerDefinition = null;
    }

    public void HoldingBeginHandler(Vector3 pos)
    {
        if (this.tower != null)
        {  
            // The moved tower is placed with the same 100-unit upward offset used for spawned
            // towers.
            this.tower.cachedTransform.position = (pos + new Vector3(0f, 100f, -5f));
            base.StartCoroutine(this.ChangeReceiver(this.tower.mouseEventReceiver));
            GameService.instance.screenUIController.heroesMovablePanel.Hide();
            this.tower.draggableTower.content.SetActive(true);
            this.tower.draggableTower.enabled = true;
            this.tower.draggableTower.SetLayer(this.tower.cachedTransform, 29);
        }
        else
        {
            string prefabName = string.Empty;
            // The root type chooses the prefab loaded from Resources. A finished level makes the
            // new tower a Hero, otherwise it is BuyHero.
            switch (this.towerDefinition.root.type)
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
                default:
                    break;
            }

            GameObject towerObject = Instantiate(Resources.Load(prefabName)) as GameObject;
            towerObject.transform.position = (pos + new Vector3(0f, 100f, -5f));
            base.StartCoroutine(this.ChangeReceiver(towerObject.GetComponent<MouseEventReceiver>()));
            GameService.instance.screenUIController.purchasePanel.Hide();
            GameService.instance.screenUIController.heroesMovablePanel.Hide();

            BaseTower towerComponent = towerObject.GetComponent<BaseTower>();
            if (ProfileService.instance.currentLevelData.finished)
            {
                towerComponent.state = TowerStates.Hero;
            }
            else
            {
                towerComponent.state = TowerStates.BuyHero;
            }
            // Links the new tower back to this slot and keeps it, so the next hold moves it rather
            // than spawning another.
            towerComponent.draggableTower.currentSlot = this;
            this.tower = towerComponent;
        }
    }

    private IEnumerator ChangeReceiver(MouseEventReceiver mer)
    {
        // Waits 0.02 s before handing over the hold. Unlike the tower shop button, there is no
        // release check here.
        yield return new WaitForSeconds(0.02f);
        MouseDispatcher.instance.ChangeHoldingReceiver(mer);
    }

    private void MoneyCountChangedHandler()
    {
        this.ChangeEnable(false);
    }

    private void ChangeEnable(bool forceEnable)
    {
        // Runs only for an active slot that has a definition. The parity of the current sprite's
        // index gives its state: odd is disabled, so enabling steps back one (infobar_15 at index
        // 1 becomes infobar_14), and even is enabled, so disabling steps forward one.
        if (this.gameObject.activeSelf && this.towerDefinition != null)
        {
            if (ProfileService.instance.currentLevelData.money >= this.towerDefinition.root.gamePrice * heroPriceCoef || forceEnable)
            {
                if (this.spriteNames.IndexOf(this.heroSprite.CurrentSprite.name) % 2 != 0)
                {
                    this.cachedCollider.enabled = true;
                    this.heroSprite.SetSprite(this.spriteNames[this.spriteNames.IndexOf(this.heroSprite.CurrentSprite.name) - 1]);
                    this.heroPrice.font = this.enableFont;
                }
            }
            else if (this.spriteNames.IndexOf(this.heroSprite.CurrentSprite.name) % 2 == 0)
            {
                this.cachedCollider.enabled = false;
                this.heroSprite.SetSprite(this.spriteNames[this.spriteNames.IndexOf(this.heroSprite.CurrentSprite.name) + 1]);
                this.heroPrice.font = this.disableFont;
            }
        }

        // ForceShow turns the collider on even when the slot is inactive or has no definition.
        if (forceEnable)
        {
            cachedCollider.enabled = true;
        }
    }

    private List<string> spriteNames = new List<string>
    {
        "infobar_14",
        "infobar_15",
        "infobar_16",
        "infobar_17",
        "infobar_18",
        "infobar_19",
        "infobar_20",
        "infobar_21"
    };

}
