/// <summary>
/// Names of the analytics events and of their shared parameters.
/// </summary>
public static class FlurryLogs {
	/// <summary>
	/// Event names passed to the analytics services as eventName; the string value is what is
	/// logged, not the constant's name, so changing a value logs a separate event.
	/// </summary>
	public const string SpendStars = "spend_stars";
	public const string ReceiveStars = "receive_stars";
	public const string AnyPurchase = "any_purchase";
	public const string PurchaseFirst = "purchase_first";
	public const string HackDetected = "hack_detected";

	/// <summary>
	/// Play and finish events for each of the game's modes: missions, the infinite mode and PvP
	/// games.
	/// </summary>
	public const string PlayMission = "play_mission";
	public const string FinishMission = "finish_mission";
	public const string EnterInfiniteMode = "enter_infinite_mode";
	public const string FinishInfiniteMode = "finish_infinite_mode";
	public const string FinishPvPGame = "finish_pvp_game";

	public const string ShowMainMenu = "show_mainmenu";
	public const string ShowShop = "show_shop";
	public const string ShowBank = "show_bank";

	public const string BuyUpgrade = "buy_upgrade";
	public const string UpgradesCount = "upgrades_count";
	public const string BuySupply = "buy_supply";
	/// <summary>
	/// A format: {0} is the supply's BonusTypes name.
	/// </summary>
	public const string UseSupply = "use_supply_{0}";

	public const string SpinSlotMachine = "spin_slot_machine";
	public const string TapViewAdsForStars = "tap_view_ads_for_stars";
	public const string TapPostTwitterResultMission = "tap_post_twitter_result_mission";
	public const string LoginFacebook = "login_facebook";

	// Parameter names
	public const string TabParam = "tab";
	/// <summary>
	/// Like TabParam, a key inside an event's parameters dictionary rather than an event name of
	/// its own.
	/// </summary>
	public const string FromParam = "from";
}
