/*
 * One carousel entry for a bonus type. Init sets its border from the owned item's level,
 * subscribes to count changes and shows the current count; a click forwards to the parent block,
 * which handles selection and calls SetColor during moves.
 */
using UnityEngine;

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
        // The level enum's int value plus 1 picks the border sprite's number.
        border.SetSprite("Spells_part" + ((int)bonusItem.levelType + 1).ToString());
        // Subscribes on each Init; the dispatcher ignores a repeat, so the handler is held once.
        EventDispatcher.instance.Subscribe(EventTypes.BonusItemCountChanged, BonusItemCountChangedHandler);
        BonusItemCountChangedHandler();
    }

    public void SetColor(float color)
    {
        // Only the red channel of the first sprite is compared, so sprites must be non-empty; an
        // unchanged grey skips reassigning every sprite.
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
