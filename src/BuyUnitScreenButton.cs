/*
 * Button for buying an enemy unit, active only in network or bot games. It shows the unit price
 * and switches sprite, collider and price colour as level money crosses that price. ClickHandler
 * takes the price from level money and queues the unit. A queue count comes back through
 * UpdateCounter after the button registers with the network waves manager.
 */
using UnityEngine;

internal class BuyUnitScreenButton : BaseBehaviour
{
    public EnemyType unitType;
    public tk2dSprite sprite;
    public string enableName;
    public string disableName;
    public MouseEventReceiver mouseEventReceiver;
    public EnemyUnitDescriptor descriptor;
    public tk2dTextMesh priceLabel;
    public tk2dTextMesh queueCounterLabel;
    public Color enableColor;
    public Color disableColor;
    private bool showButton;

    private void Start()
    {
        // In any other game Start stops here: no money subscription, no price label and no counter
        // registration.
        if (!NetworkManager.NetworkGame && !NetworkManager.BotGame)
        {
            return;
        }
        EventDispatcher.instance.Subscribe(EventTypes.LevelMoneyCountChanged, LevelMoneyCountChangedHandler);
        priceLabel.text = string.Empty;
        this.descriptor = GameService.instance.enemyUnitDescriptorCollection.GetDescriptor(this.unitType);
        priceLabel.text = this.descriptor.price.ToString();
        priceLabel.color = this.enableColor;
        this.showButton = true;
        queueCounterLabel.gameObject.SetActive(false);
        NetworkManager.Instance.networkWavesManager.RegisterUICounter(unitType, this);
    }

    private void LevelMoneyCountChangedHandler()
    {
        // Same crossing rule as the tower button: the look changes only when showButton differs
        // from what the money now allows.
        if (ProfileService.instance.currentLevelData.money >= this.descriptor.price)
        {
            if (!this.showButton)
            {
                this.sprite.SetSprite(this.enableName);
                cachedCollider.enabled = true;
                this.showButton = true;
                priceLabel.color = this.enableColor;
            }
        }
        else if (this.showButton)
        {
            this.sprite.SetSprite(this.disableName);
            cachedCollider.enabled = false;
            this.showButton = false;
            priceLabel.color = this.disableColor;
        }
    }

    private void ClickHandler()
    {
        // Money is checked again and deducted before the unit is queued, so a click without enough
        // money does nothing.
        if (ProfileService.instance.currentLevelData.money >= this.descriptor.price)
        {
            ProfileService.instance.currentLevelData.money -= this.descriptor.price;
            NetworkManager.Instance.EnqueueUnit(this.descriptor);
        }
    }

    public void UpdateCounter(int newValue)
    {
        queueCounterLabel.text = "x" + newValue.ToString();
        // The label is hidden when the count is zero or less; a count of 3 shows "x3".
        queueCounterLabel.gameObject.SetActive(newValue > 0);
    }
}
