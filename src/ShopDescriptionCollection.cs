/*
 * Parses the shop XML resource once, in the constructor, into two lists: upgrade levels linked to
 * each other through previous and next, and bonus descriptors. Type-wide attributes and the hit
 * and slow tables are read from each upgrade element first and copied into every level it holds;
 * each level's own attributes then set its prices, health and combat values. The lookups return
 * the first match, and InitUpgrades and InitBonuses turn the lists into new purchase items in file
 * order. A missing resource, an unknown enum name or a malformed number throws from the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// The shop's offer, read from XML/shop: every level of every upgrade and every supply. A new
/// profile's purchase lists are made from it.
/// </summary>
class ShopDescriptionCollection
{
	/// <summary>
	/// Kept in file order; the Last lookup for a previous type and the chaining of levels below
	/// depend on that order.
	/// </summary>
	private readonly List<UpgradeDescriptor> upgrades = new List<UpgradeDescriptor>();
	private readonly List<BonusDescriptor> bonuses = new List<BonusDescriptor>();

	public ShopDescriptionCollection()
	{
		// Resources.Load gives null when the asset is missing or is not a TextAsset, and reading
		// its text on the next line then throws.
		TextAsset shopAsset = Resources.Load("XML/shop") as TextAsset;
		StringReader reader = new StringReader(shopAsset.text);
		string xml = reader.ReadToEnd();
		var doc = new XmlDocument();
		doc.LoadXml(xml);

		// <upgrade type="" [previous=""]> holds the type's <level> elements in order; its first level
		// follows the last level of the type named by previous, which comes earlier in the file.
		foreach (XmlNode upgradeNode in doc.GetElementsByTagName("upgrades")[0].ChildNodes)
		{
			// A comment node has no attributes, so it would fail at the type lookup if it were not
			// skipped here.
			if (upgradeNode.NodeType == XmlNodeType.Comment)
			{
				continue;
			}
			var type = (UpgradeTypes)Enum.Parse(typeof(UpgradeTypes), upgradeNode.Attributes["type"].Value);
			UpgradeDescriptor previous = null;
			if (upgradeNode.Attributes["previous"] != null)
			{
				var previousType = (UpgradeTypes)Enum.Parse(typeof(UpgradeTypes), upgradeNode.Attributes["previous"].Value);
				// If no earlier upgrade element has the named type, Last throws
				// InvalidOperationException.
				previous = upgrades.Last(a => a.type == previousType);
			}
			// Bullet, hits and slowing belong to the type and hold for each of its levels.
			string bulletName = null;
			// Defaults for a type without slow attributes: a factor of 1 with zero time and zero
			// probability.
			float slow = 1f;
			float slowTime = 0f;
			float slowProbability = 0f;
			// Names, sprites, sound and the flight of the bullet belong to the type as well.
			var typeDescriptor = new UpgradeDescriptor();
			foreach (XmlAttribute attribute in upgradeNode.Attributes)
			{
				// Attributes not named here, such as type and previous, fall through the switch
				// and are ignored.
				switch (attribute.Name)
				{
					case "name":
						typeDescriptor.name = attribute.Value;
						break;
					case "description":
						typeDescriptor.description = attribute.Value;
						break;
					case "sprite_name":
						typeDescriptor.spriteName = attribute.Value;
						break;
					case "icon_sprite_name":
						typeDescriptor.iconSpriteName = attribute.Value;
						break;
					case "shoot_sound":
						typeDescriptor.shootSound = attribute.Value;
						break;
					case "rotation_speed":
						typeDescriptor.rotationSpeed = FloatParser.Parse(attribute.Value);
						break;
					case "bullet_speed":
						typeDescriptor.bulletSpeed = FloatParser.Parse(attribute.Value);
						break;
					case "bullet_range":
						typeDescriptor.bulletRange = FloatParser.Parse(attribute.Value);
						break;
					case "self_radius":
						typeDescriptor.self_radius = FloatParser.Parse(attribute.Value);
						break;
					case "defense":
						typeDescriptor.defense = FloatParser.Parse(attribute.Value);
						break;
					case "defense_time":
						typeDescriptor.defenseTime = FloatParser.Parse(attribute.Value);
						break;
					case "bullet_name":
						bulletName = attribute.Value;
						break;
					case "slow":
						slow = FloatParser.Parse(attribute.Value);
						break;
					case "slow_time":
						slowTime = FloatParser.Parse(attribute.Value);
						break;
					case "slow_probability":
						slowProbability = FloatParser.Parse(attribute.Value);
						break;
				}
			}
			// Both tables have one slot per EnemyType value and start at 0, so an enemy type not
			// named in a hit element gets coefficient 0 and one not named in a slow element gets
			// flag 0; indexing by the enum's int value needs EnemyType values to run from 0
			// without gaps.
			var enemyTypes = Enum.GetValues(typeof(EnemyType));
			var hitCoefficients = new float[enemyTypes.Length];
			var slowFlags = new int[enemyTypes.Length];
			foreach (XmlNode node in upgradeNode.ChildNodes)
			{
				if (node.Name == "hit")
				{
					foreach (XmlAttribute attribute in node.Attributes)
					{
						// The attribute name is parsed as an EnemyType name; a later hit element
						// overwrites an earlier value for the same enemy type.
						hitCoefficients[(int)Enum.Parse(typeof(EnemyType), attribute.Name)] = FloatParser.Parse(attribute.Value);
					}
				}
				else if (node.Name == "slow")
				{
					foreach (XmlAttribute attribute in node.Attributes)
					{
						slowFlags[(int)Enum.Parse(typeof(EnemyType), attribute.Name)] = int.Parse(attribute.Value);
					}
				}
			}

			// A second pass over the same children, so the hit and slow tables are complete for
			// every level wherever those elements sit among the level elements.
			foreach (XmlNode levelNode in upgradeNode.ChildNodes)
			{
				if (levelNode.Name != "level")
				{
					continue;
				}
				var descriptor = new UpgradeDescriptor();
				descriptor.type = type;
				descriptor.upgradeLevel = (UpgradeLevels)Enum.Parse(typeof(UpgradeLevels), levelNode.Attributes["name"].Value);
				descriptor.bulletName = bulletName;
				descriptor.slow = slow;
				descriptor.slowTime = slowTime;
				descriptor.slow_probability = slowProbability;
				// AddRange copies the array's values, so each level gets its own lists rather than
				// sharing one table.
				descriptor.hitCoefficients.AddRange(hitCoefficients);
				descriptor.slowFlags.AddRange(slowFlags);
				descriptor.name = typeDescriptor.name;
				descriptor.description = typeDescriptor.description;
				descriptor.spriteName = typeDescriptor.spriteName;
				descriptor.iconSpriteName = typeDescriptor.iconSpriteName;
				descriptor.shootSound = typeDescriptor.shootSound;
				descriptor.rotationSpeed = typeDescriptor.rotationSpeed;
				descriptor.bulletSpeed = typeDescriptor.bulletSpeed;
				descriptor.bulletRange = typeDescriptor.bulletRange;
				descriptor.self_radius = typeDescriptor.self_radius;
				descriptor.defense = typeDescriptor.defense;
				descriptor.defenseTime = typeDescriptor.defenseTime;
				// A level attribute that is missing leaves its field at the default, 0 for prices,
				// health and combat values.
				foreach (XmlAttribute attribute in levelNode.Attributes)
				{
					switch (attribute.Name)
					{
						case "shop_price":
							descriptor.shopPrice = int.Parse(attribute.Value);
							break;
						case "buy_upgr_time":
							descriptor.buyUpgrTime = int.Parse(attribute.Value);
							break;
						case "game_price":
							descriptor.gamePrice = int.Parse(attribute.Value);
							break;
						case "health":
							descriptor.health = FloatParser.Parse(attribute.Value);
							break;
						case "experience":
							descriptor.experience = FloatParser.Parse(attribute.Value);
							break;
						case "attack_radius":
							descriptor.attackRadius = FloatParser.Parse(attribute.Value);
							break;
						case "attack_speed":
							descriptor.attackSpeed = FloatParser.Parse(attribute.Value);
							break;
						case "bullet_power":
							descriptor.bulletPower = FloatParser.Parse(attribute.Value);
							break;
					}
				}

				// Example: a root level with gamePrice 100 gets generation 0 and fullGamePrice
				// 100; the level after it with gamePrice 50 gets generation 1 and fullGamePrice
				// 150.
				descriptor.previous = previous;
				if (previous != null)
				{
					// When a type names another as previous, its first level is added to that
					// type's last level, so one level's next list can hold more than one entry.
					previous.next.Add(descriptor);
					descriptor.generation = previous.generation + 1;
					descriptor.fullGamePrice = previous.fullGamePrice + descriptor.gamePrice;
				}
				else
				{
					descriptor.fullGamePrice = descriptor.gamePrice;
				}
				upgrades.Add(descriptor);
				// The level just added becomes previous for the next level element of the same
				// upgrade, chaining them in file order.
				previous = descriptor;
			}
		}

		// <bonus type="" .../>: the per-level values are lists of numbers split by spaces.
		foreach (XmlNode bonusNode in doc.GetElementsByTagName("bonuses")[0].ChildNodes)
		{
			// Comment nodes inside the bonuses element are skipped as in the upgrades loop.
			if (bonusNode.NodeType == XmlNodeType.Comment)
			{
				continue;
			}
			var descriptor = new BonusDescriptor();
			foreach (XmlAttribute attribute in bonusNode.Attributes)
			{
				switch (attribute.Name)
				{
					case "type":
						descriptor.type = (BonusTypes)Enum.Parse(typeof(BonusTypes), attribute.Value);
						break;
					case "name":
						descriptor.name = attribute.Value;
						break;
					case "description":
						descriptor.description = attribute.Value;
						break;
					case "time":
						// Values split on single spaces, for example "5 10 15" gives a list of 5,
						// 10 and 15; each number is one entry per bonus level.
						descriptor.time = attribute.Value.Split(' ').Select(a => FloatParser.Parse(a)).ToList();
						break;
					case "coef":
						descriptor.coef = attribute.Value.Split(' ').Select(a => FloatParser.Parse(a)).ToList();
						break;
					case "upgr_price":
						descriptor.upgrPrice = attribute.Value.Split(' ').Select(a => int.Parse(a)).ToList();
						break;
					case "upgr_time":
						descriptor.upgrTime = attribute.Value.Split(' ').Select(a => int.Parse(a)).ToList();
						break;
					case "min_levels":
						descriptor.minLevels = int.Parse(attribute.Value);
						break;
					case "unlock_bonus":
						descriptor.unlockBonus = int.Parse(attribute.Value);
						break;
					case "pack1_count":
						descriptor.pack1_count = int.Parse(attribute.Value);
						break;
					case "pack1_price":
						descriptor.pack1_price = int.Parse(attribute.Value);
						break;
					case "pack2_count":
						descriptor.pack2_count = int.Parse(attribute.Value);
						break;
					case "pack2_price":
						descriptor.pack2_price = int.Parse(attribute.Value);
						break;
					case "pack3_count":
						descriptor.pack3_count = int.Parse(attribute.Value);
						break;
					case "pack3_price":
						descriptor.pack3_price = int.Parse(attribute.Value);
						break;
				}
			}
			bonuses.Add(descriptor);
		}
	}

	/// <summary>
	/// Null for a type and level the shop doesn't have.
	/// </summary>
	public UpgradeDescriptor GetUpgradeDescriptor(UpgradeTypes type, UpgradeLevels level)
	{
		// Linear scan in file order; if two levels share type and level, the first parsed wins.
		return upgrades.AsEnumerable().FirstOrDefault(a => a.type == type && a.upgradeLevel == level);
	}

	public BonusDescriptor GetBonusDescriptor(BonusTypes type)
	{
		// Null when no bonus element had this type.
		return bonuses.AsEnumerable().FirstOrDefault(a => a.type == type);
	}

	/// <summary>
	/// A new profile's upgrade list: an item for every level of every upgrade. The levels that cost
	/// nothing in the shop (each tower's first level, which can be built from the start) are owned;
	/// the others are still to buy.
	/// </summary>
	public List<PurchaseItem> InitUpgrades()
	{
		var items = new List<PurchaseItem>();
		foreach (var descriptor in upgrades)
		{
			// Example: a level with shop_price 0, or with no shop_price attribute at all, is
			// marked bought.
			items.Add(new PurchaseItem { type = descriptor.type, upgradeLevel = descriptor.upgradeLevel, bought = descriptor.shopPrice == 0 });
		}
		return items;
	}

	/// <summary>
	/// A new profile's supplies: one item of each, at Level_1, none in stock and not yet unlocked.
	/// </summary>
	public List<BonusItem> InitBonuses()
	{
		var items = new List<BonusItem>();
		foreach (var descriptor in bonuses)
		{
			// Only the type and bought are set here; any other field keeps BonusItem's own initial
			// value.
			items.Add(new BonusItem { bonusType = descriptor.type, bought = false });
		}
		return items;
	}
}
