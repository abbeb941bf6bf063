using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The achievements window: one item per achievement, each showing its progress in the profile.
/// A window whose prefab brings no items makes one per achievement of the profile, in its order,
/// from the item prefab, each with its translated title.
/// </summary>
class AchievementWindow : MainWindowScript
{
	const string itemPrefab = "ui.achievement.item";

	public List<AchievementWindowItem> items;

	protected override void Awake()
	{
		base.Awake();
		if (items.Count == 0)
		{
			foreach (BaseAchievement achievement in ProfileService.instance.achievementsData.achievements)
			{
				AchievementTypes type = achievement.type;
				GameObject go = Instantiate(Resources.Load(itemPrefab)) as GameObject;
				go.name = itemPrefab + "." + type;
				go.transform.parent = cachedTransform;
				AchievementWindowItem item = go.GetComponent<AchievementWindowItem>();
				item.Init(type);
				item.title.text = LanguageDispatcher.instance.GetString(GameService.instance.achievementCollection.GetDescriptor(type).title);
				items.Add(item);
			}
		}
	}

	public override void Init()
	{
		foreach (AchievementWindowItem item in items)
		{
			item.Init();
		}
	}
}
