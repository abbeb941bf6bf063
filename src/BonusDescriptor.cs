using System.Collections.Generic;

/// <summary>
/// A supply (bonus) as the shop offers it (XML/shop). The lists are indexed by the supply's level
/// (LevelTypes: Level_1 is 0): time is its duration as a share of the bonus controller's minute,
/// coef its strength, upgrPrice the stars and upgrTime the research seconds to reach that level.
/// It unlocks after minLevels completed levels (giving unlockBonus of it) and is sold in packs.
/// </summary>
public class BonusDescriptor : IShopDescriptor
{
	public BonusTypes type;
	public string name;

	public List<float> time = new List<float>();
	public List<float> coef = new List<float>();
	public List<int> upgrPrice = new List<int>();
	public List<int> upgrTime = new List<int>();

	public int minLevels;
	public int unlockBonus;

	public int pack1_count;
	public int pack1_price;
	public int pack2_count;
	public int pack2_price;
	public int pack3_count;
	public int pack3_price;
}
