/*
 * A shop entry for one castle level. It shows localized texts and the price from priceValue, and
 * lets the player buy the level with stars or opens the bank to buy stars. Whenever
 * EnabledCastleLevelChanged fires, it switches between bought, purchasable and locked states.
 */
using UnityEngine;

class ShopCastleElement : BaseBehaviour
{
    public LevelTypes levelType;

    public tk2dTextMesh title;
    public tk2dTextMesh description;
	public tk2dTextMesh price;
    public tk2dSprite sprite;
	
	public GameObject button;
	public GameObject disabledText;
	
	/// <summary>
	/// Prices are indexed by (int)levelType, so levels 0 to 3 have prices, and level 0 costs
	/// nothing.
	/// </summary>
	public static int[] priceValue = new int[] {0, 3000, 6000, 9000};

    void Start() {
		Init();
    }
	
	public void Init() {
		// Text keys are one-based, so level 0 reads "c_t_1" and "c_d_1".
		title.text = LanguageDispatcher.instance.GetString("c_t_" + ((int)levelType + 1).ToString());
		description.text = LanguageDispatcher.instance.GetString("c_d_" + ((int)levelType + 1).ToString());
		price.text = priceValue[(int)levelType].ToString();
		
		// Each Init adds a subscription, and the direct call sets the initial state.
		EventDispatcher.instance.Subscribe(EventTypes.EnabledCastleLevelChanged, EnabledCastleLevelChangedHandler);
		EnabledCastleLevelChangedHandler();
	}
	
	public void Click() {
		if(ProfileService.instance.commonData.stars >= priceValue[(int)levelType]) {
			ProfileService.instance.purchasesData.enabledCastleLevel = levelType;
			ProfileService.instance.commonData.stars -= priceValue[(int)levelType];
			EventDispatcher.instance.FireEvent(EventTypes.UpgradeBastion);
			EventsService.Instance.LogEvent(FlurryLogs.SpendStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", priceValue[(int)levelType].ToString() }, { "target", "shop_castle_" + levelType.ToString() } });
		} else {
			WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.Bank);
			(wpc.mainWindowScript as ZombieBank).InitAsBuyStars();
		}
	}
	
	private void EnabledCastleLevelChangedHandler() {
		// With enabledCastleLevel 1, levels 0 and 1 show as bought, level 2 as purchasable and
		// level 3 as locked.
		if(levelType <= ProfileService.instance.purchasesData.enabledCastleLevel) {
			button.SetActive(false);
			disabledText.SetActive(false);
			price.text = LanguageDispatcher.instance.GetString("buyed");
			
			// A bought level stays bought, so the element stops listening.
			EventDispatcher.instance.Unsubscribe(EventTypes.EnabledCastleLevelChanged, EnabledCastleLevelChangedHandler);
		}
		else if(levelType > ProfileService.instance.purchasesData.enabledCastleLevel + 1) {
			button.SetActive(false);
			price.gameObject.SetActive(false);
			disabledText.SetActive(true);
		}
		else {
			button.SetActive(true);
			price.gameObject.SetActive(true);
			disabledText.SetActive(false);
			price.text = priceValue[(int)levelType].ToString();
		}
	}
}
