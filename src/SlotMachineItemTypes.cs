/// <summary>
/// What a slot-machine reel can give for the next level. The numbers count: SlotMachine draws
/// 0..27 (the prizes) and, moved up by 73, 101 and on (the handicaps, at most one a spin); a spin
/// holds at most one of each three-value group (a supply _1/_3/_5, Money, FreeSpins), one of
/// MaxTowers/MaxPoisonTowers and the tower limits 103..106, one of 107/108, and never
/// WithoutBonuses (100) together with a supply (0..11). The save files keep the numbers.
/// </summary>
public enum SlotMachineItemTypes
{
	Freezy_1 = 0,
	Freezy_3 = 1,
	Freezy_5 = 2,
	AutoRepair_1 = 3,
	AutoRepair_3 = 4,
	AutoRepair_5 = 5,
	FireStorm_1 = 6,
	FireStorm_3 = 7,
	FireStorm_5 = 8,
	Epidemic_1 = 9,
	Epidemic_3 = 10,
	Epidemic_5 = 11,
	Money_10 = 12,
	Money_100 = 13,
	Money_300 = 14,
	MoreDamage_5 = 15,
	TowerCost_5 = 16,
	ZombieSlow_5 = 17,
	ZombieShootSpeed_10 = 18,
	WinBonus_50 = 19,
	FreeSpins_1 = 20,
	FreeSpins_2 = 21,
	FreeSpins_3 = 22,
	MaxTowers = 23,
	MaxPoisonTowers = 24,
	WithAllLives_100 = 25,
	Less3Min_100 = 26,
	WithoutHeroes_100 = 27,

	WithoutBonuses = 100,
	FewLives_20 = 101,
	FewLives_40 = 102,
	TowersMaxLevel_2 = 103,
	TowersMaxLevel_3 = 104,
	OnlyPoison = 105,
	WithoutBullets = 106,
	BadShootSpeed_5 = 107,
	BadShootSpeed_10 = 108,
	BadBulletsRadius_10 = 109,
	BadPoisonRadius_10 = 110
}
