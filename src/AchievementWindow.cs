using System.Collections.Generic;

/// <summary>
/// The achievements window: one item per achievement, each showing its progress in the profile.
/// </summary>
class AchievementWindow : MainWindowScript
{
	public List<AchievementWindowItem> items;

	public override void Init()
	{
		foreach (AchievementWindowItem item in items)
		{
			item.Init();
		}
	}
}
