/*
 * Shop button for a tower at Level_1. It shows the tower's price, and whenever level money falls
 * below that price it greys itself out and turns off its collider. On press-and-hold it spawns the
 * tower prefab above the pointer and hands the hold over to it. The hand-off waits one frame, and
 * if the pointer was released in that frame, the new tower gets a mouse-up at once instead.
 */
using System.Collections;
using UnityEngine;

internal class BuyTowerScreenButton : BaseBehaviour
{
    public UpgradeTypes towerType;
    public tk2dSprite sprite;
    public string enableName;
    public string disableName;
    public MouseEventReceiver mouseEventReceiver;
    public string prefabName;
    public tk2dTextMesh priceLabel;
    public tk2dFontData enableFont;
    public tk2dFontData disableFont;
    private UpgradeDescriptor descriptor;
    private bool showButton;
    public Transform uiCamera;
    public Transform overUICamera;
    private bool up;
    private GameObject tower;

    private void Start()
    {
        EventDispatcher.instance.Subscribe(EventTypes.LevelMoneyCountChanged, LevelMoneyCountChangedHandler);
        priceLabel.text = string.Empty;
        this.descriptor = GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(this.towerType, UpgradeLevels.Level_1);
        // The Level_1 gamePrice is both the shown price and the threshold the money handler
        // compares against.
        priceLabel.text = this.descriptor.gamePrice.ToString();
        priceLabel.font = this.enableFont;
        this.showButton = true;

        mouseEventReceiver.onHoldingBegin += HoldingBeginHandler;
        mouseEventReceiver.onUp += UpHandler;
    }

    private void LevelMoneyCountChangedHandler()
    {
        if (ProfileService.instance.currentLevelData.money >= this.descriptor.gamePrice)
        {
            // showButton records the current look, so sprite, collider and font change only when
            // money crosses the price. With a price of 100, money going from 120 to 90 disables
            // the button once, and a later drop to 80 changes nothing.
            if (!this.showButton)
            {
                this.sprite.SetSprite(this.enableName);
                cachedCollider.enabled = true;
                this.showButton = true;
                priceLabel.font = this.enableFont;
            }
        }
        else if (this.showButton)
        {
            this.sprite.SetSprite(this.disableName);
            cachedCollider.enabled = false;
            this.showButton = false;
            priceLabel.font = this.disableFont;
        }
    }

    public void HoldingBeginHandler(Vector3 pos)
    {
        this.tower = Instantiate(Resources.Load(this.prefabName)) as GameObject;
        // The spawned tower sits 100 units above the press point and 5 units lower on z.
        this.tower.transform.position = pos + new Vector3(0f, 100f, -5f);
        base.StartCoroutine(this.ChangeReceiver(this.tower.GetComponent<MouseEventReceiver>()));
        GameService.instance.screenUIController.purchasePanel.Hide();
        GameService.instance.screenUIController.heroesMovablePanel.Hide();
        // Cleared here so that only a release coming after this press counts in ChangeReceiver.
        this.up = false;
    }

    public void UpHandler(Vector3 pos)
    {
        up = true;
    }

    private IEnumerator ChangeReceiver(MouseEventReceiver mer)
    {
        // The one-frame wait lets an UpHandler call arrive and set up before the hold is passed
        // on.
        yield return null;
        if (this.up)
        {
            this.up = false;
            mer.MouseUpReceive(Vector3.zero);
            yield break;
        }
        MouseDispatcher.instance.ChangeHoldingReceiver(mer);
    }
}
