/*
 * Holds a commander's friend entity and three upgrade levels, and turns them into bonuses, upgrade
 * prices and increases using the shared CommanderData tables. Each bonus getter caps its level at
 * 5 and adds the table's initial value. The price and increase getters look one level ahead and
 * return 0 once the price table has no next entry. GetTitle and GetDetails supply the nickname and
 * a localized three-line summary in whole percents.
 */
using UnityEngine;

public class TowerCommander : InfoProvider
{
	protected CommanderData data;
	
	public TowerCommander(IWFacebookUserEntity friend)
	{
		this.friend = friend;
		// The data comes from the game service at construction and is shared by reference.
		data = GameService.instance.commanderData;
	}

	public IWFacebookUserEntity friend { get; set; }
	public int fireRateBonusLevel { get; set; }
	public int rangeBonusLevel { get; set; }
	public int damageBonusLevel { get; set; }
	
	public virtual float fireRateBonus
	{
		get 
		{
			// The cap is applied inside the getter and writes back to the level, so reading a
			// bonus can lower a stored level above 5.
			if (fireRateBonusLevel > 5)
				fireRateBonusLevel = 5;
			// Example: an initial value of 0.1 plus a level-2 value of 0.05 gives 0.15.
			return data.fireRateBonusInitialValue + data.fireRateBonusValues[fireRateBonusLevel];
		}
	}
	public virtual float rangeBonus
	{
		get 
		{
			if (rangeBonusLevel > 5)
				rangeBonusLevel = 5;
			return data.rangeBonusInitialValue + data.rangeBonusValues[rangeBonusLevel];
		}
	}
	public virtual float damageBonus
	{
		get 
		{ 
			if (damageBonusLevel > 5)
				damageBonusLevel = 5;
			return data.damageBonusInitialValue + data.damageBonusValues[damageBonusLevel];
		}
	}

	public int upgradeFireRatePrice
	{
		// The price for the next level is returned. With a 4-entry table, level 2 returns
		// price[3], and level 3 returns 0.
		get { return fireRateBonusLevel + 1 < data.fireRateBonusPrices.Length ? data.fireRateBonusPrices[fireRateBonusLevel + 1] : 0; } 
	}
	public int upgradeDamagePrice
	{
		get { return damageBonusLevel + 1 < data.damageBonusPrices.Length ? data.damageBonusPrices[damageBonusLevel + 1]: 0; } 
	}
	public int upgradeRangePrice
	{
		get { return rangeBonusLevel + 1 < data.rangeBonusPrices.Length ? data.rangeBonusPrices[rangeBonusLevel + 1] : 0; } 
	}

	public virtual float upgradeFireRateIncrease
	{
		// The bound is checked against the prices table, so the values table needs at least as
		// many entries.
		get { return fireRateBonusLevel + 1 < data.fireRateBonusPrices.Length ? data.fireRateBonusValues[fireRateBonusLevel + 1] - data.fireRateBonusValues[fireRateBonusLevel] : 0; } 
	}
	public virtual float upgradeDamageIncrease
	{
		get { return damageBonusLevel + 1 < data.damageBonusPrices.Length ? data.damageBonusValues[damageBonusLevel + 1] - data.damageBonusValues[damageBonusLevel] : 0; } 
	}
	public virtual float upgradeRangeIncrease
	{
		get { return rangeBonusLevel + 1 < data.rangeBonusPrices.Length ? data.rangeBonusValues[rangeBonusLevel + 1] - data.rangeBonusValues[rangeBonusLevel] : 0; } 
	}

	public string GetTitle()
	{
		return friend.nickName;
	}

	public string GetDetails()
	{
		// The int cast truncates, so a bonus of 0.157 shows as 15%.
		return LanguageDispatcher.instance.GetString("att_sp") + ": " + (int)(fireRateBonus * 100f) + "%\n" 
				+ LanguageDispatcher.instance.GetString("range") + ": " + (int)(rangeBonus * 100f) + "%\n" 
				+ LanguageDispatcher.instance.GetString("att") + ": " + (int)(damageBonus * 100f) + "%\n";
	}
}
