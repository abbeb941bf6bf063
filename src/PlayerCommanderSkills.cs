/*
 * A commander for the current user whose bonus getters read the per-level tables directly, without
 * the initial value and the level cap that TowerCommander applies. The copy constructor takes
 * another commander's friend and its three levels.
 */
using UnityEngine;

public class PlayerCommanderSkills : TowerCommander
{
	public PlayerCommanderSkills()
		: base(FBWrapper.Instance.CurrentUser)
	{
	
	}

	public PlayerCommanderSkills(TowerCommander commander)
		: base(commander.friend)
	{
		fireRateBonusLevel = commander.fireRateBonusLevel;
		damageBonusLevel = commander.damageBonusLevel;
		rangeBonusLevel = commander.rangeBonusLevel;
	}

	public override float fireRateBonus
	{
		get { return data.fireRateBonusValues[fireRateBonusLevel]; }
	}
	public override float rangeBonus
	{
		get { return data.rangeBonusValues[rangeBonusLevel]; }
	}
	public override float damageBonus
	{
		get { return data.damageBonusValues[damageBonusLevel]; }
	}
}
