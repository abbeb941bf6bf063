/// <summary>
/// A bank button that shows and buys either a lives package or, when livesPackage is None, a money
/// package, reading prices from the controller's package dictionaries. In PvP multiplayer the money
/// price label shows the package result instead of its price. Each click handler logs an analytics
/// event named by the button's index in controller.buttons (index + 1 for lives, index - 2 for
/// money, so index 3 logs as 1). In tournament worlds the event name gets a "tournament_" prefix,
/// and the purchase is then delegated to the controller.
/// </summary>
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
            EventsService.Instance.LogEvent("tournament_tap_money" + (controller.buttons.IndexOf(this) - 2) + "_convert");
        }
        else
        {
            EventsService.Instance.LogEvent("tap_money" + (controller.buttons.IndexOf(this) - 2) + "_convert");
        }
        controller.BuyMoneyButtonClick(moneyPackage);
    }
}
