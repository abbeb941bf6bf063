/*
 * Shows a sliding achievement notification and keeps a first-in-first-out queue of achievements
 * waiting their turn. Init starts a coroutine that slides the content down, holds it, slides it
 * back and closes the window. The close callback then calls CheckNext, which reopens the window
 * for the oldest queued type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class GetAchievementWindow : MainWindowScript
{
	public AchievementWindowItem item;
	public Transform content;

	private float speed = 100f;
	private float startPos = 550f;
	private float endPos = 390f;

	private List<AchievementTypes> list = new List<AchievementTypes>();

	// Open achievement window and set on all nessesary settings
	public void Init(AchievementTypes type)
	{
		Debug.Log("Opened achievement");
		item.Init(type);
		StartCoroutine(ShowCoroutine());

		GameService.instance.soundManager.PlaySound(SoundNames.AchievementNotification);
	}
	// windows's moving animation 
	private IEnumerator ShowCoroutine()
	{
		// At 100 units per second, the 160-unit slide between 550 and 390 takes about 1.6 seconds
		// each way.
		do
		{
			content.Translate(0f, -speed * Time.deltaTime, 0f);
			yield return null;
		}
		while (content.localPosition.y > endPos);
		content.Translate(0f, endPos - content.localPosition.y, 0f);
		yield return new WaitForSeconds(2f);
		do
		{
			content.Translate(0f, speed * Time.deltaTime, 0f);
			yield return null;
		}
		while (content.localPosition.y < startPos);
		content.Translate(0f, startPos - content.localPosition.y, 0f);
		
		windowController.Close();
	}
	// Queue achievement to show after the current one
	public void OpenAfterThis(AchievementTypes type)
	{
		list.Add(type);
	}
	public void CheckNext()
	{
		if (list.Count > 0)
		{
			WindowManager.instance.OpenWindow(WindowTypes.GetAchievement);
			Init(list[0]);
			
			list.RemoveAt(0);
		}
	}
}
