/// <summary>
/// State of a tower: Live on its place, Died (destroyed, waiting for repair or resurrection), Pool
/// (not yet placed), Hero (a hero tower being placed) and BuyHero (a hero tower bought in a level).
/// </summary>
public enum TowerStates
{
	Live,
	Died,
	Pool,
	Hero,
	BuyHero
}
