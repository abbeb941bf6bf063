/*
 * Fills one achievement entry from the player's saved progress: its icon, localized description
 * and, if a progress block is assigned, a progress bar. Awake caches the descriptor for the
 * inspector-set type, and Init rereads the profile data each time it runs.
 */
using UnityEngine;

public class AchievementWindowItem : BaseBehaviour
{
	public AchievementTypes type;
	public tk2dSprite sprite;
	public tk2dTextMesh title; // -- Design
	public GameObject descriptionBlock;
	public tk2dTextMesh description;
	public GameObject progressBlock;
	public tk2dClippedSprite progressFill;
	public tk2dTextMesh progressLabel;

	private Color enableColor;
	private AchievementDescriptor descriptor;

	public void Awake()
	{
		descriptor = GameService.instance.achievementCollection.GetDescriptor(type);
		enableColor = title.color;
	}
	// Set achievement design in current status
	public void Init()
	{
		BaseAchievement achiev = ProfileService.instance.achievementsData.GetAchievementData(type);
		bool completed = achiev.completed;
		// Unstarted achievements (counter 0, not completed) share sprite achive_79; all others use
		// the type's value plus one, so type value 4 shows achive_5.
		sprite.SetSprite(achiev.counter == 0 && !completed ? "achive_79" : "achive_" + ((int)type + 1).ToString());
		
		description.text = LanguageDispatcher.instance.GetString(descriptor.description);
		
		// Progress slider
		if (progressBlock != null)
		{
			// The bar shows only for unfinished multi-step achievements, and the description drops
			// 18 units to make room for it.
			if (!completed && achiev.count > 1)
			{
				progressBlock.SetActive(true);
				descriptionBlock.transform.localPosition = new Vector3(235f, -18f, 0f);
			}
			else
			{
				progressBlock.SetActive(false);
				descriptionBlock.transform.localPosition = new Vector3(235f, 0f, 0f);
			}
			progressBlock.SetActive(!completed && achiev.count > 1);
			
			progressLabel.text = achiev.counter.ToString() + "/" + achiev.count.ToString();
			// The clip width is the completed fraction: counter 3 of count 10 clips the fill to
			// 0.3 of its width.
			progressFill.ClipRect = new Rect(0f, 0f, (float)achiev.counter / achiev.count, 1f);
		}
	}
	public void Init(AchievementTypes _type)
	{
		type = _type;
		
		// The descriptor is refetched before Init because Awake cached it for the old type and
		// Init reads its description.
		descriptor = GameService.instance.achievementCollection.GetDescriptor(type);
		
		Init();
	}
	// Debug func
	public void ShowAchiev()
	{
		// Does nothing unless cheats are enabled. If no notification is showing it opens one;
		// otherwise it queues this type.
		if (!GameService.instance.mainWorkflow.parameters.withCheats)
		{
			return;
		}
		
		WindowPanelController w = WindowManager.instance.GetWindowController(WindowTypes.GetAchievement);
		if (w == null || w.IsOpened == false)
		{
			w = WindowManager.instance.OpenWindow(WindowTypes.GetAchievement);
			(w.mainWindowScript as GetAchievementWindow).Init(type);
		}
		else
		{
			(w.mainWindowScript as GetAchievementWindow).OpenAfterThis(type);
		}
	}
}
