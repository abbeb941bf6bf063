/*
 * Checks the level, map, prize, enemy and networking descriptors built from the game's data. A
 * helper reaches a level through a fresh world collection, and each test compares a few fixed
 * values or walks a built path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelDataTests
{
	/// <summary>
	/// A new collection is made on every call, so nothing is shared between tests.
	/// </summary>
	static MissionDescriptor Level(WorldTypes world, LevelTypes level)
	{
		// As NewLevelManager and StartLevelWindow reach a level.
		return new WorldsDescriptorCollection().GetWorldDescriptor(world).GetLevelDescriptor(level);
	}

	[Fact]
	public void FirstLevelHasItsStartPathAndFirstWave()
	{
		MissionDescriptor md = Level(WorldTypes.SimpleMode, LevelTypes.Level_1);

		Assert.Equal(20, md.livesCount);
		Assert.Equal(300, md.moneyStart);
		Assert.Single(md.bastions);
		Assert.Equal(10, md.towerPlaces.Count);
		WavePath path = Assert.Single(md.pathes);
		// Seven points in the file, plus one mirrored onto each end.
		Assert.Equal(9, path.points.Count);
		// Point 0 is one of the added end points, further out than the x of -1024 where the built
		// spline starts.
		Assert.Equal(new Vector2(-1348f, 320f), path.points[0]);
		SubWave first = Assert.Single(md.waves[0].subWaves);
		Assert.Equal(EnemyType.footman, first.type);
		Assert.Equal(6, first.count);
		Assert.Equal(2f, first.deltaTime);
		Assert.Equal(Teams.Team3, first.team);
		Assert.Equal(5, md.waves.Count);
		Assert.NotEmpty(md.infiniteWavesBlocks);
	}

	[Fact]
	public void PathLeadsFromTheMapEdgeToTheBastion()
	{
		MissionDescriptor md = Level(WorldTypes.SimpleMode, LevelTypes.Level_1);
		// As NewWaveManager builds it and EnemyUnit walks it.
		BSpline spline = new BSpline(md.pathes[0].points.ToArray());

		bool end;
		// The end flag stays false at distance 0 and turns true at allDistance.
		Vector3 start = spline.GetPointByDistance(0f, out end);
		Assert.False(end);
		Assert.Equal(-1024f, start.x, 0.5f);
		Vector3 last = spline.GetPointByDistance(spline.allDistance, out end);
		Assert.True(end);
		// A tolerance of 10 units: the path ends near the bastion, not exactly on its position.
		Assert.True(Vector3.Distance(last, md.bastions[0].pos) < 10f);
	}

	[Fact]
	public void MapCardsOpenTheSingleLevels()
	{
		MissionDescriptor map = LevelXMLReader.Read(WorldTypes.Map, LevelTypes.Level_1);
		// Map cards are stored as bastion entries and told apart by their sprite name.
		var cards = map.bastions.Where(a => a.spriteName.Contains("elements")).ToList();

		// There are twenty cards, needing levels 1 to 20 in that order.
		Assert.Equal(Enumerable.Range(1, 20), cards.Select(a => a.minLevel));
		foreach (var card in cards)
		{
			// ZombieMap opens level minLevel - 1 of SimpleMode.
			MissionDescriptor md = Level(WorldTypes.SimpleMode, (LevelTypes)(card.minLevel - 1));
			Assert.NotEmpty(md.waves);
			Assert.NotEmpty(md.infiniteWavesBlocks);
		}
	}

	[Fact]
	public void TournamentPlaysTheDefaultWorldsLevel()
	{
		MissionDescriptor md = Level(WorldTypes.Tournament, LevelTypes.Level_1);

		// There are no fixed waves: a tournament plays only its three infinite-wave blocks.
		Assert.Empty(md.waves);
		Assert.Equal(3, md.infiniteWavesBlocks.Count);
		Assert.Equal(EnemyType.footman, md.infiniteWavesBlocks[0].waves[0].subWaves[0].type);
	}

	[Fact]
	public void HardGoldPrizeComesFromCommonParams()
	{
		// As LoadingScreen fills GameService's collection.
		LevelPrizesCollection prizes = new LevelPrizesCollection();

		Assert.Equal(20, prizes.GetPrize(ComplexityLevelTypes.Hard, LevelResult.Gold));
		// Easy's prizes in medal order, one value per result.
		Assert.Equal(new[] { 30, 60, 100 }, prizes.GetPrizes(ComplexityLevelTypes.Easy));
	}

	[Fact]
	public void CarrierDescriptorDropsTroops()
	{
		EnemyUnitDescriptor doubleman = new EnemyUnitDescriptorCollection().GetDescriptor(EnemyType.doubleman);

		Assert.Equal(150f, doubleman.health);
		Assert.Equal(60f, doubleman.speed);
		Assert.Equal(EnemyType.outequip, doubleman.troopCarrier.type);
		Assert.Equal(2, doubleman.troopCarrier.count);
		Assert.Equal(1f, doubleman.shootPeriod);
	}

	[Fact]
	public void PvPLevelHasABetAndTwoSides()
	{
		NetworkingData data = NetworkingXMLReader.Read();
		NetworkPvPLevelDescriptor pvp = data.pvpLevels[1];

		Assert.Equal(WorldTypes.PvP, pvp.world);
		Assert.Equal(LevelTypes.Level_2, pvp.level);
		Assert.Equal(250, pvp.bet);
		Assert.Equal(WorldTypes.SimpleMode, data.coopLevels[0].world);
		Assert.Equal(2000, data.tournamentData[TournamentLeague.GOLD].firstPositionPrise);
		MissionDescriptor md = Level(pvp.world, pvp.level);
		// Two bastions, one per side, listed in team order; the check below needs some of the
		// first infinite wave's subwaves to go to Team2.
		Assert.Equal(new[] { Teams.Team1, Teams.Team2 }, md.bastions.Select(a => a.team));
		Assert.Contains(md.infiniteWavesBlocks[0].waves[0].subWaves, a => a.team == Teams.Team2);
	}
}
