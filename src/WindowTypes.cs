/// <summary>
/// Windows the WindowManager opens by type (each has a prefab name). None: no window.
/// </summary>
public enum WindowTypes
{
	None,
	Dialog,
	InputDialog,
	Options,
	PauseMenu,
	RateMe,
	ReceiveGift,
	StartLevel,
	VictoryWindow,
	GameOverWindow,
	TowerMenu,
	TowerSlotMenu,
	UpgradesShop,
	Bank,
	BuyStars,
	BuyCrystalls,
	GetFreeStars,
	BonusPackWindow,
	BeginnerPackWindow,
	NewPossibilities,
	SlotMachine,
	Achievements,
	GetAchievement,
	HighscoresWindow,
	Matchmaker,
	TournamentWindow,
	TournCompleted,
	TournGameOver,
	TournWin,
	Tutorial
}
