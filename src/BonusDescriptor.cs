using System;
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

	/// <summary>
	/// What the supply does (a text tag, or the text itself); {0} stands for its strength in
	/// percent and {1} for its duration in seconds at the level described.
	/// </summary>
	public string description;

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

	/// <summary>
	/// The description for the supply at a level: Level_1 is the supply as unlocked, each level up
	/// a research. The duration is the level's share of a minute.
	/// </summary>
	public string GetDescription(LevelTypes level)
	{
		int i = (int)level - (int)LevelTypes.Level_1;
		return string.Format(LanguageDispatcher.instance.GetString(description), (int)Math.Round(coef[i] * 100f), (int)Math.Round(time[i] * 60f));
	}
}
