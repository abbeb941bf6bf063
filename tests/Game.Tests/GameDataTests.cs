/*
 * Checks the values the game's data readers return and the texts the language dispatcher picks.
 * Each GameDataTests test calls a reader directly and compares a few fixed entries, one of them
 * under a culture with a decimal comma, and one checks StartNextWeek at three times in one week.
 * LanguageTests builds a dispatcher through a helper that sets the language environment variable
 * only around the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

public class GameDataTests
{
	[Fact]
	public void AchievementsTakeTheirGoogleIdsInEnumOrder()
	{
		List<AchievementDescriptor> achievements = AchievementsXMLReader.Read();

		// There is one descriptor per AchievementTypes value, which lets the lines below index the
		// list by casting an enum value to int.
		Assert.Equal(Enum.GetValues(typeof(AchievementTypes)).Length, achievements.Count);
		AchievementDescriptor first = achievements[(int)AchievementTypes.UpgradeBattleTower];
		Assert.Equal("CgkIzd7T0e8FEAIQ1", first.googleServiceID);
		Assert.Equal("a_ubt_t", first.title);
		AchievementDescriptor last = achievements[(int)AchievementTypes.Complete100Pvp];
		// The type stored in the entry matches the enum value used as its index, so the list order
		// follows the enum order.
		Assert.Equal(AchievementTypes.Complete100Pvp, last.type);
		Assert.Equal("CgkIzd7T0e8FEAIQ78", last.googleServiceID);
		Assert.Equal("a_p_100_d", last.description);
	}

	[Fact]
	public void CommanderBonusesHaveAnInitialValueAndFivePricedLevels()
	{
		CommanderData data = CommanderXMLReader.Read();

		Assert.Equal(0.05f, data.damageBonusInitialValue);
		// Level 0 adds nothing and costs nothing, and the priced levels run from 1 to 5, so index
		// 5 is the last level read here.
		Assert.Equal(0f, data.damageBonusValues[0]);
		Assert.Equal(0, data.damageBonusPrices[0]);
		Assert.Equal(15, data.damageBonusPrices[1]);
		Assert.Equal(0.15f, data.damageBonusValues[5]);
		Assert.Equal(150, data.fireRateBonusPrices[5]);
		Assert.Equal(0.03f, data.rangeBonusInitialValue);
	}

	[Fact]
	public void InfiniteWavesMultipliersAreReadForEachMode()
	{
		InfiniteWavesData data = InfiniteWavesParamsXMLReader.Read();

		Assert.Equal(0.2f, data.singlePlayer.healthMultiplier);
		Assert.Equal(0.04f, data.singlePlayer.speedMultiplier);
		Assert.Equal(0.4f, data.singlePlayer.maxSpeedMultiplier);
		Assert.Equal(0.15f, data.pvp.healthMultiplier);
		Assert.Equal(0.5f, data.tournament.maxSpeedMultiplier);
	}

	[Fact]
	public void InfiniteWavesMultipliersReadTheSameOnADeviceWithADecimalComma()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// This culture uses a comma as its decimal separator, so a reader that parsed with the
		// current culture would read these multipliers differently.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		InfiniteWavesData data;
		try
		{
			data = InfiniteWavesParamsXMLReader.Read();
		}
		finally
		{
			// The culture is restored in finally, so the change cannot leak into other tests even
			// when Read throws.
			CultureInfo.CurrentCulture = culture;
		}

		Assert.Equal(0.2f, data.singlePlayer.healthMultiplier);
		Assert.Equal(0.03f, data.pvp.speedMultiplier);
		Assert.Equal(0.5f, data.tournament.maxSpeedMultiplier);
	}

	[Fact]
	public void DoublePurchasesWeekEndsOnTheNextMonday()
	{
		// ZombieMap opens double purchases from two days before StartNextWeek until it.
		Assert.Equal(new DateTime(2026, 12, 21), new DateTime(2026, 12, 16, 14, 30, 0).StartNextWeek());
		// A late Sunday evening still gives the very next day.
		Assert.Equal(new DateTime(2026, 12, 21), new DateTime(2026, 12, 20, 23, 0, 0).StartNextWeek());
		// A Monday morning gives the following Monday, not the same day.
		Assert.Equal(new DateTime(2026, 12, 21), new DateTime(2026, 12, 14, 9, 0, 0).StartNextWeek());
	}
}

// Application.systemLanguage reads the environment variable GAME_LANGUAGE, so the language tests
// stay in this one class and do not run alongside each other.
public class LanguageTests
{
	static LanguageDispatcher Dispatcher(string language)
	{
		// The old value is kept for the finally block; the tests rely on the constructor reading
		// the setting, because the variable is reset before the dispatcher is used.
		string old = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
		try
		{
			// As LanguageDispatcher.instance creates it.
			return new LanguageDispatcher();
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_LANGUAGE", old);
		}
	}

	[Fact]
	public void EnglishTextsAreShownByDefault()
	{
		LanguageDispatcher dispatcher = Dispatcher(null);

		Assert.Equal(UnityEngine.SystemLanguage.English, dispatcher.currentLanguage);
		Assert.Equal("Level", dispatcher.GetString("lev"));
		// The sm_m text holds a format placeholder that the caller fills, here with 100.
		Assert.Equal("+100 money at the start", string.Format(dispatcher.GetString("sm_m"), "100"));
		// An unknown tag is shown as it is.
		Assert.Equal("no_such_tag", dispatcher.GetString("no_such_tag"));
	}

	[Fact]
	public void RussianTextsAreShownForRussian()
	{
		LanguageDispatcher dispatcher = Dispatcher("Russian");
		AchievementDescriptor kills = AchievementsXMLReader.Read()[(int)AchievementTypes.Kill50Zombies];

		Assert.Equal(UnityEngine.SystemLanguage.Russian, dispatcher.currentLanguage);
		Assert.Equal("Уровень", dispatcher.GetString("lev"));
		// Achievement descriptions are text tags, turned into the shown sentence through the
		// dispatcher.
		Assert.Equal("Убейте 50 зомби.", dispatcher.GetString(kills.description));
	}
}
