using System.Collections.Generic;

/// <summary>
/// One level of one shop upgrade (XML/shop). In the shop it costs shopPrice stars and buyUpgrTime
/// seconds of research; for a tower it is also what a built tower is at that level: its price in
/// level money, health and combat values. A tower's levels form a tree from its root (the type's
/// Level_1 with no previous): previous is the level below, next the levels above (the tower menu
/// upgrades to next[0]).
/// </summary>
public class UpgradeDescriptor : IShopDescriptor
{
	/// <summary>
	/// A full repair costs this share of fullGamePrice, in proportion to the health missing.
	/// </summary>
	public static float repairCoef = 0.5f;

	/// <summary>
	/// A sold tower returns this share of fullGamePrice, in proportion to the health left.
	/// </summary>
	public static float sellCoef = 0.6f;

	public UpgradeTypes type;
	public UpgradeLevels upgradeLevel;

	public UpgradeDescriptor previous;
	public List<UpgradeDescriptor> next = new List<UpgradeDescriptor>();

	/// <summary>
	/// Steps from the root: 0 for the root, 1 for the level above it, ...
	/// </summary>
	public int generation;

	public int shopPrice;
	public int buyUpgrTime;

	/// <summary>
	/// Level money to build (the root) or to upgrade to this level.
	/// </summary>
	public int gamePrice;

	/// <summary>
	/// Level money put into a tower of this level: the gamePrice of every level from the root up.
	/// </summary>
	public float fullGamePrice;

	public float health;

	/// <summary>
	/// Experience the tower needs at this level before it can be upgraded with level money.
	/// </summary>
	public float experience;

	public float attackRadius;
	public float attackSpeed;
	public float bulletPower;
	public string bulletName;

	/// <summary>
	/// Damage factor against each enemy type, indexed by (int)EnemyType; 0: the tower can't hit it.
	/// </summary>
	public List<float> hitCoefficients = new List<float>();

	/// <summary>
	/// Per enemy type, indexed by (int)EnemyType: 1 if a hit may slow it (to slow times its speed,
	/// for slowTime seconds, with slow_probability).
	/// </summary>
	public List<int> slowFlags = new List<int>();
	public float slow = 1f;
	public float slowTime;
	public float slow_probability;

	public UpgradeDescriptor root
	{
		get
		{
			UpgradeDescriptor target = this;
			while (target.previous != null)
			{
				target = target.previous;
			}
			return target;
		}
	}

	public float GetHitCoefficient(EnemyType enemyType)
	{
		return hitCoefficients[(int)enemyType];
	}

	public int GetSlowFlag(EnemyType enemyType)
	{
		return slowFlags[(int)enemyType];
	}

	/// <summary>
	/// The level a tower of this level reaches with the experience given: up along next[0] while the
	/// experience fills the bar of the level it is at.
	/// </summary>
	public UpgradeDescriptor GetUpgradeTypeByExp(float exp)
	{
		UpgradeDescriptor target = this;
		while (target.next.Count > 0 && exp >= target.experience)
		{
			target = target.next[0];
		}
		return target;
	}
}
