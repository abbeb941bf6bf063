/// <summary>
/// Bank tab that shows one supply: ShowBonus hands the bonus type and each element's index to that
/// element's Init.
/// </summary>
internal class BonusTabController : MainWindowScript
{
    public BankBonusChooseBlock chooseBlock;
    public BankBonusElement[] elements = new BankBonusElement[3];

    public override void Init()
    {
    }

    public void InitElements(BonusTypes bonusType)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            // Every slot of elements must be set, since a null one throws here.
            elements[i].Init(bonusType, i);
        }
    }

    public void ShowBonus(BonusTypes bonusType)
    {
        InitElements(bonusType);
    }
}
