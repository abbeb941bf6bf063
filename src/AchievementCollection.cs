using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The achievements' titles, descriptions and Google Play ids, read from Resources by
/// AchievementsXMLReader the first time GameService is asked for them.
/// </summary>
class AchievementCollection
{
	private List<AchievementDescriptor> descriptors;

	public AchievementCollection()
	{
		descriptors = AchievementsXMLReader.Read();
	}

	public AchievementDescriptor GetDescriptor(AchievementTypes type)
	{
		return descriptors.FirstOrDefault(a => a.type == type);
	}
}
