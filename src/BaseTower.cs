using System.Collections.Generic;

/// <summary>
/// A tower on the level: its upgrade (type, level and descriptor), health, experience, extra
/// parameters and commander, as the profile's snapshots read them.
/// </summary>
public class BaseTower : BaseBehaviour
{
	public UpgradeTypes type;
	public UpgradeLevels level;
	public UpgradeDescriptor descriptor;
	public float health;
	public float experience;
	public float reachedExperience;
	public Dictionary<AdditUpgradeParameters, AdditTowerParameterDescriptor> additParameters = new Dictionary<AdditUpgradeParameters, AdditTowerParameterDescriptor>();
	public TowerCommander commander;
}
