/*
 * Slot tied to a hero button, with a star price that defaults to 500. A click compares the
 * profile's stars with that price, and BuyStarsOpen opens the bank window.
 */
using UnityEngine;

public class BuyableSlot : BaseBehaviour
{
    public HeroTowerScreenButton heroButton;
    public MouseEventReceiver mouseEventReceiver;
    public int price = 500;
    public string buyQuestion;
    public string buyQuestion1;

    private void Start()
    {
        this.mouseEventReceiver.onClick += this.ClickHandler;
    }

    private void ClickHandler(Vector3 pos)
    {
        if (ProfileService.instance.commonData.stars < this.price)
        {
        }
    }

    private void BuyHandler()
    {
    }

    private void BuyStarsOpen()
    {
        WindowManager.instance.OpenWindow(WindowTypes.Bank);
    }
}
