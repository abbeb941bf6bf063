/*
 * Icon for one bonus type on the level screen. Init reads the profile's bonus item, picks a sprite
 * from its level type and shows its count plus any extra granted by the level slot. It redraws
 * whenever bonus counts change. Clicks go to the parent controller unless the level is set to run
 * without bonuses. Gray mode and the progress bar are set from outside through SwitchToGray,
 * SwitchToNormal and BonusUpdate.
 */
using System;
using UnityEngine;

[Serializable]
internal class ScreenBonusIcon : BaseBehaviour
{
    public BonusController parent;
    public BonusTypes bonusType;
    public tk2dSprite sprite;
    public tk2dTextMesh countLabel;
    public GameObject lockObject;
    public GameObject plusObject;
    public tk2dUIProgressBar progressBar;
    public GameObject grayIcon;
    private BonusItem bonusItem;
    private bool locked;

    public void Init()
    {
        this.bonusItem = ProfileService.instance.purchasesData.GetBonusItem(bonusType);
        // The sprite name is the level type's enum value plus one: a value of 0 gives
        // "Spells_part1".
        this.sprite.SetSprite("Spells_part" + ((int)this.bonusItem.levelType + 1));
        this.SetIconAndCount();
        EventDispatcher.instance.Subscribe(EventTypes.BonusItemCountChanged, this.BonusItemCountChangedHandler);
    }

    private void BonusItemCountChangedHandler()
    {
        this.sprite.SetSprite("Spells_part" + ((int)this.bonusItem.levelType + 1));
        this.SetIconAndCount();
    }

    public void Click()
    {
        if (!ProfileService.instance.currentLevelData.curLevelSlotBonuses.withoutBonuses)
        {
            this.parent.BonusClick(this.bonusItem);
        }
    }

    public void SwitchToGray()
    {
        this.grayIcon.SetActive(true);
        cachedCollider.enabled = false;
        if (progressBar != null)
        {
            // Gray mode fills the bar to 1 when there is one.
            progressBar.Value = 1f;
        }
    }

    public void SwitchToNormal()
    {
        this.grayIcon.SetActive(false);
        cachedCollider.enabled = true;
    }

    public void BonusUpdate(float _value)
    {
        this.progressBar.Value = _value;
    }

    public void SetIconAndCount()
    {
        int levelBonus = 0;
        // Bonus types other than these four add no level extra.
        switch (bonusType) {
        case BonusTypes.Epidemic:
            levelBonus = ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalEpidemic;
            break;
        case BonusTypes.Freezing:
            levelBonus = ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalFreezy;
            break;
        case BonusTypes.FireStorm:
            levelBonus = ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalFireStorm;
            break;
        case BonusTypes.Repair:
            levelBonus = ProfileService.instance.currentLevelData.curLevelSlotBonuses.additionalRepair;
            break;
        }

        this.countLabel.text = (this.bonusItem.count + levelBonus).ToString();
        // The icon unlocks when completed levels reach the descriptor's minLevels, when the bonus
        // was bought, or when the level grants extras. The plus icon shows only when the combined
        // count is zero, for example a count of 0 with no extra.
        if (ProfileService.instance.commonData.completedLevels >= GameService.instance.shopDescriptorCollection.GetBonusDescriptor(bonusType).minLevels || this.bonusItem.bought || levelBonus > 0)
        {
            this.lockObject.SetActive(false);
            if ((this.bonusItem.count + levelBonus) == 0)
            {
                this.plusObject.SetActive(true);
            }
            else
            {
                this.plusObject.SetActive(false);
            }
        }
        else
        {
            this.locked = true;
            this.lockObject.SetActive(true);
            this.plusObject.SetActive(false);
        }
    }
}
