// Stand-in for the UniRate plug-in (the "rate this game" prompt), in the namespace the game keeps it in: counts the significant events and, once the settings allow, shows the prompt, which here is only logged and counted (PromptsShown); the player's answer is taken from answer (the environment variable GAME_RATE_ANSWER: rate, decline or remind; none leaves the prompt unanswered) and raises its event.
using System;
using UnityEngine;

namespace Com.SelmeTor.Game.Tower_Defense_Sniper_Strike
{
	public class UniRate
	{
		private static UniRate instance;

		public UniRateMarketType marketType;
		public bool promptAtLaunch;
		public int daysUntilPrompt;
		public int usesUntilPrompt;
		public int eventsUntilPrompt;
		public float remindPeriod;

		// This run is the one use counted; the days count from its start.
		private readonly DateTime firstUse = DateTime.Now;
		private int eventCount;

		public int PromptsShown { get; private set; }

		// What the player answers the prompt: "rate", "decline", "remind", or null for no answer.
		public string answer = Environment.GetEnvironmentVariable("GAME_RATE_ANSWER");

		public event Action OnUserAttemptToRate;
		public event Action OnUserDeclinedToRate;
		public event Action OnUserWantReminderToRate;

		public static UniRate Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new UniRate();
				}
				return instance;
			}
		}

		// A significant event; with canPromptForRating the prompt shows once enough days, uses and events have passed.
		public void LogEvent(bool canPromptForRating)
		{
			eventCount++;
			if (canPromptForRating && eventCount >= eventsUntilPrompt && 1 >= usesUntilPrompt && (DateTime.Now - firstUse).TotalDays >= daysUntilPrompt)
			{
				PromptsShown++;
				Debug.Log("UniRate: rate prompt shown (" + marketType + ")" + (answer != null ? ", answered " + answer : ""));
				Action answered = answer == "rate" ? OnUserAttemptToRate : answer == "decline" ? OnUserDeclinedToRate : answer == "remind" ? OnUserWantReminderToRate : null;
				if (answered != null)
				{
					answered();
				}
			}
		}
	}
}
