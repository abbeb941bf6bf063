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

	/// <summary>
	/// The type's name and description as the shop and the tower menu show them (a text tag, or
	/// the text itself).
	/// </summary>
	public string name;
	public string description;

	/// <summary>
	/// The tower's sprite name before its two-character look suffix, and its icon in the hero slots.
	/// </summary>
	public string spriteName;
	public string iconSpriteName;
	public string shootSound;

	/// <summary>
	/// The tower's own radius, which enemies' and their bullets' reach adds to.
	/// </summary>
	public float self_radius;

	public float rotationSpeed;
	public float bulletSpeed;

	/// <summary>
	/// Splash radius of the bullet around the point it hits.
	/// </summary>
	public float bulletRange;

	/// <summary>
	/// A hit lowers the target's defence by this factor for defenseTime seconds (0: none).
	/// </summary>
	public float defense;
	public float defenseTime;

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

	/// <summary>
	/// The combat values of the last level this one leads to (along next[0]): the range the
	/// build menu shows as the tower's best.
	/// </summary>
	public EnemyCannonDescriptor max
	{
		get
		{
			UpgradeDescriptor target = this;
			while (target.next.Count > 0)
			{
				target = target.next[0];
			}
			return new EnemyCannonDescriptor
			{
				attackRadius = target.attackRadius,
				attackSpeed = target.attackSpeed,
				bulletName = target.bulletName,
				bulletPower = target.bulletPower,
				bulletSpeed = target.bulletSpeed,
				bulletRange = target.bulletRange,
				rotationSpeed = target.rotationSpeed
			};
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
