using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Playing a level: waves, enemies and lives, speed and pause, the early next wave, enemies shooting towers.
// The first level (XML/Missions/SimpleMode.1): 20 lives, 300 money, one path; wave 1 is 6 footmen 2 s apart, wave 2 is
// 8 + 4 footmen, wave 3 adds 2 doublemen (carriers of 2 troops each) from its sixth second.
[Collection("Game")]
public class WavesTests : GameRun
{
	// The player opens the map, picks the first level and plays it from its start window (at the difficulty given, if one
	// is), having seen the level's tutorial tips (the slot machine's tip comes before the start window); the level opens
	// paused and the play button starts it.
	static void PlayFirstLevel(string difficultyButton = null)
	{
		StartWithTipsSeen();
		OpenFirstLevel(difficultyButton);
		PlayerLoop.Send(PlayerLoop.FindActive("ScreenUIController"), "PlayButtonClick", null);
	}

	static NewWaveManager Waves
	{
		get { return GameService.instance.levelManager.waveManager; }
	}

	static CurrentLevelData Level
	{
		get { return ProfileService.instance.currentLevelData; }
	}

	// Runs frames until the condition holds (at most the given number).
	static void RunUntil(Func<bool> condition, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !condition(); i++)
		{
			PlayerLoop.RunFrame();
		}
		Assert.True(condition());
	}

	[Fact]
	public void AWaveShowsItsPathThenSendsItsEnemiesDeltaTimeApartAndTheNextWaveStartsWhenItIsCleared()
	{
		PlayFirstLevel();
		PlayerLoop.RunFrame();

		// The wave's path is traced first; no enemy comes while it is.
		Assert.NotNull(PlayerLoop.FindActive("ui.path.point(Clone)"));
		Assert.Empty(Waves.attackers);
		RunUntil(() => Waves.attackers.Count == 1, 150);
		EnemyUnit first = Waves.attackers[0];
		Assert.IsType<FootmanUnit>(first);
		Assert.Equal("1/5", GameService.instance.screenUIController.wavesCounterLabel.text);
		PlayerLoop.RunFrames(55);
		Assert.Single(Waves.attackers);
		PlayerLoop.RunFrames(10);
		Assert.Equal(2, Waves.attackers.Count);
		// The first walks its path's spline.
		Assert.True(first.distance > 0f);
		Vector3 onPath = Waves.splines[0].GetPointByDistance(first.distance, out bool end);
		Assert.True(Math.Abs(onPath.x - first.cachedTransform.position.x) < 8f && Math.Abs(onPath.y - first.cachedTransform.position.y) < 8f);

		// No tower stops them: each of the six costs a life at the bastion, and the last one gone starts wave 2.
		RunUntil(() => Waves.waveIndex == 1, 2000);
		Assert.Equal(14, Level.lives);
		Assert.Equal("2/5", GameService.instance.screenUIController.wavesCounterLabel.text);
		Assert.DoesNotContain(PlayerLoop.Exceptions, e => e.StackTrace.Contains("EnemyUnit") || e.StackTrace.Contains("WaveManager"));
	}

	// A tower's shot, as the towers deal it (EnemyUnit.GetDamage), enough to kill.
	static void Kill(EnemyUnit unit)
	{
		unit.GetDamage(unit.health);
	}

	[Fact]
	public void ClearingTheLastWaveWinsTheLevel()
	{
		PlayFirstLevel();
		PlayerLoop.Send(PlayerLoop.FindActive("ScreenUIController"), "SpeedButtonClick", null);

		// Every enemy is shot down as it comes, the troops its carrier drops too.
		for (int i = 0; i < 6000 && !Level.finished; i++)
		{
			foreach (EnemyUnit unit in Waves.attackers.Where(a => a.state != EnemyUnitState.Lost).ToList())
			{
				Kill(unit);
			}
			PlayerLoop.RunFrame();
		}

		Assert.True(Level.finished);
		Assert.Equal(20, Level.lives);
		Assert.Equal(5, Waves.waveIndex);
		// 6 + 12 + 8 + 12 + 15 enemies of the waves and 2 troops from each of their 11 carriers.
		Assert.Equal(53 + 22, Level.killed);
	}

	[Fact]
	public void AnEnemysHealthFollowsTheDifficultyAndItsDeathPaysItsMoneyAndKillCredit()
	{
		PlayFirstLevel("HardButtonClick");
		RunUntil(() => Waves.attackers.Count == 1, 150);
		EnemyUnit footman = Waves.attackers[0];
		WaveAttackersBlockItem item = GameService.instance.screenUIController.waveAttackersBlock.items[0];

		// 60 health on Hard: x1.2.
		Assert.Equal(72f, footman.health, 3);
		footman.GetDamage(30f);
		Assert.Equal(42f, footman.health, 3);
		Kill(footman);

		Assert.Equal(EnemyUnitState.Lost, footman.state);
		Assert.Equal(308, Level.money);
		Assert.Equal(1, Level.killed);
		Assert.Equal("5", item.countLabel.text);
		Assert.StartsWith("death.", footman.spriteAnimator.CurrentClip.name);
		Assert.DoesNotContain(footman, Waves.attackers);
		// The death clip plays out, then the body goes.
		PlayerLoop.RunFrames(30);
		Assert.True(footman == null);
	}

	[Fact]
	public void ACarrierDropsItsTroopsWhereItDiesAndTheWaveWaitsForThem()
	{
		PlayFirstLevel();
		// The next wave called twice at once: wave 3.
		PlayerLoop.Send(PlayerLoop.FindActive("NewWaveManager"), "NextWaveClick", null);
		PlayerLoop.Send(PlayerLoop.FindActive("NewWaveManager"), "NextWaveClick", null);
		Assert.Equal(2, Waves.waveIndex);
		RunUntil(() => Waves.attackers.Any(a => a is DoubleUnit), 600);
		EnemyUnit carrier = Waves.attackers.First(a => a is DoubleUnit);
		Vector3 where = carrier.cachedTransform.position;

		Kill(carrier);
		Assert.Equal(2, Waves.waitingUnitsAfterDeath);
		RunUntil(() => Waves.waitingUnitsAfterDeath == 0, 60);

		EnemyUnit[] troops = Waves.attackers.Where(a => a.descriptor.type == EnemyType.outequip).ToArray();
		Assert.Equal(2, troops.Length);
		Assert.All(troops, t => Assert.True(Math.Abs(t.cachedTransform.position.x - where.x) < 40f && Math.Abs(t.cachedTransform.position.y - where.y) < 40f));
		Assert.All(troops, t => Assert.Equal(carrier.distance, t.distance, 1));
	}

	[Fact]
	public void ASlowHoldsAnEnemyBackUntilItWearsOff()
	{
		PlayFirstLevel();
		RunUntil(() => Waves.attackers.Count == 1, 150);
		EnemyUnit footman = Waves.attackers[0];
		float d0 = footman.distance;
		PlayerLoop.RunFrames(15);
		float pace = footman.distance - d0;

		// A tower's slowing shot (as TowerBullet gives it): half speed for 1 s; a second one from the same tower only
		// renews the time.
		footman.Slow(null, 0.5f, 1f);
		footman.Slow(null, 0.25f, 1f);
		float d1 = footman.distance;
		PlayerLoop.RunFrames(15);
		Assert.Equal(pace / 2f, footman.distance - d1, 1);

		PlayerLoop.RunFrames(30);
		Assert.Empty(footman.speedCoefs);
		float d2 = footman.distance;
		PlayerLoop.RunFrames(15);
		Assert.Equal(pace, footman.distance - d2, 1);
	}

	[Fact]
	public void LosingTheLastLifeLosesTheLevel()
	{
		PlayFirstLevel();
		PlayerLoop.Send(PlayerLoop.FindActive("ScreenUIController"), "SpeedButtonClick", null);

		RunUntil(() => Level.lives == 0, 6000);
		PlayerLoop.RunFrames(2);

		Assert.Equal(2, Waves.waveIndex);
		Assert.NotNull(PlayerLoop.FindActive("ui.game.over(Clone)"));
		// The enemies left stand still.
		EnemyUnit unit = Waves.attackers[0];
		float distance = unit.distance;
		PlayerLoop.RunFrames(30);
		Assert.Equal(distance, unit.distance);
	}

	[Fact]
	public void SpeedFiveMovesTheSameWaveFiveTimesFasterAndPauseStopsIt()
	{
		PlayFirstLevel();
		RunUntil(() => Waves.attackers.Count == 1, 150);
		EnemyUnit footman = Waves.attackers[0];
		float d0 = footman.distance;
		PlayerLoop.RunFrames(30);
		float d1 = footman.distance;
		float t1 = Waves.currentWaveTime;

		PlayerLoop.Send(PlayerLoop.FindActive("ScreenUIController"), "SpeedButtonClick", null);
		PlayerLoop.RunFrames(30);

		Assert.Equal(5f, GameService.instance.timeManager.timeScale);
		Assert.Equal(5f * (d1 - d0), footman.distance - d1, 1);
		Assert.Equal(5f, Waves.currentWaveTime - t1, 2);
		// Wave 1 sends one footman every 2 s: 1 s at x1 and 5 s at x5 make three in all.
		Assert.Equal(3, Waves.attackers.Count);

		PlayerLoop.Send(PlayerLoop.FindActive("ScreenUIController"), "PlayButtonClick", null);
		float paused = footman.distance;
		PlayerLoop.RunFrames(90);

		Assert.Equal(GameModes.Pause, GameService.instance.mode);
		Assert.Equal(1f, GameService.instance.timeManager.timeScale);
		Assert.Equal(paused, footman.distance);
		Assert.Equal(3, Waves.attackers.Count);
	}

	[Fact]
	public void CallingTheNextWaveEarlyStartsItAtOncePaysForTheTimeLeftAndKeepsTheRestComing()
	{
		PlayFirstLevel();
		RunUntil(() => Waves.attackers.Count == 1, 150);
		PlayerLoop.RunFrames(30);
		// The next wave's marker shows once the bar's 10 s before the wave's last enemy (at 11 s) are running.
		GameObject marker = PlayerLoop.FindActive("marker");
		Assert.NotNull(marker);
		float timeLeft = Waves.lastUnitTime - Waves.currentWaveTime;
		NewSubwaveManager firstWave = Waves.subwaveManagers.Single();

		// The player taps the marker.
		PlayerLoop.Click(marker.transform.position.x, marker.transform.position.y);

		Assert.Equal(1, Waves.waveIndex);
		Assert.Equal(300 + (int)(timeLeft / 10f * 10f), Level.money);
		Assert.False(marker.activeSelf);
		// Wave 2 starts (its path first), and the four footmen wave 1 had still to send keep coming.
		Assert.Contains(firstWave, Waves.subwaveManagers);
		RunUntil(() => firstWave.allCreated, 600);
		Assert.Equal("2/5", GameService.instance.screenUIController.wavesCounterLabel.text);
	}

	[Fact]
	public void AShootingEnemyTurnsToTheNearestTowerAndItsShotDamagesIt()
	{
		PlayFirstLevel();
		// A rifleman tower on the place above the path's first bend, as the player builds it.
		TowerTargetPlace place = GameService.instance.levelManager.towerPlaces.First(p => p.cachedTransform.position.x == -860f);
		PlayerLoop.Click(-860f, 405f);
		PlayerLoop.RunFrames(2);
		PlayerLoop.Send(PlayerLoop.FindActive("BulletsTowerButton"), "Click", null);
		PlayerLoop.Send(PlayerLoop.FindActive("TowerSlotMenuPanelController"), "OkButtonClick", null);
		BaseTower tower = place.tower;
		Assert.NotNull(tower);
		float full = tower.health;

		// The first footman of a wave is armed (one in every shoot_period = 3): once the tower is within its cannon's 120 +
		// the tower's radius, it stops, plays the attack clip facing it, and fires on the clip's "Shoot" frame.
		RunUntil(() => PlayerLoop.FindActive("EnemyBullet(Clone)") != null, 900);
		EnemyUnit footman = Waves.attackers[0];
		Assert.Equal(EnemyUnitState.Attack, footman.state);
		Assert.StartsWith("attack.", footman.spriteAnimator.CurrentClip.name);
		Assert.Equal(full, tower.health);

		// The shell lands by the tower: at most its bullet_power of 5, less with the distance from the tower.
		RunUntil(() => tower.health < full, 60);
		Assert.InRange(full - tower.health, 0.01f, 5f);

		// The attack clip played out: it walks on, and its cannon reloads for 1 / attack_speed = 2 s.
		RunUntil(() => footman.state != EnemyUnitState.Attack, 30);
		Assert.InRange(footman.cannons[0].attackTimer, 1.5f, 2f);
		float stoppedAt = footman.distance;
		PlayerLoop.RunFrames(3);
		Assert.True(footman.distance > stoppedAt);
		Assert.DoesNotContain(PlayerLoop.Exceptions, e => e.StackTrace.Contains("EnemyUnit") || e.StackTrace.Contains("EnemyBullet"));
	}

	[Fact]
	public void AnEnemyFacingRightFiresFromItsMuzzleMirroredToThatSide()
	{
		PlayFirstLevel();
		// A rifleman tower on the place right of the path's first stretch: the armed footman turns right to it, the
		// attack.90 clip mirrored.
		PlayerLoop.Click(-500f, 295f);
		PlayerLoop.RunFrames(2);
		PlayerLoop.Send(PlayerLoop.FindActive("BulletsTowerButton"), "Click", null);
		PlayerLoop.Send(PlayerLoop.FindActive("TowerSlotMenuPanelController"), "OkButtonClick", null);
		RunUntil(() => Waves.attackers.Count == 1, 150);
		EnemyUnit footman = Waves.attackers[0];
		// Muzzle points as the unmirrored art draws them, facing left: 60 in front of the cannon.
		EnemyCannon cannon = footman.cannons[0];
		for (int i = 0; i < cannon.bulletStartPoses.Count; i++)
		{
			cannon.bulletStartPoses[i] = new Vector3(-60f, 0f, 0f);
		}

		RunUntil(() => PlayerLoop.FindActive("EnemyBullet(Clone)") != null, 900);
		Assert.Equal("attack.90", footman.spriteAnimator.CurrentClip.name);
		Assert.Equal(1f, footman.spriteTransform.rotation.y);
		// The shell leaves on the tower's side (give or take its spread about the tower).
		Assert.True(PlayerLoop.FindActive("EnemyBullet(Clone)").transform.position.x - cannon.cachedTransform.position.x > 20f);
	}

	[Fact]
	public void AnEnemysAnimationRunsForwardAtItsPaceAndAGoneEnemyNoLongerFollowsThePause()
	{
		PlayFirstLevel();
		RunUntil(() => Waves.attackers.Count == 1, 150);
		EnemyUnit footman = Waves.attackers[0];
		// Its controller drives its sprite's animator, as the enemy's prefab lists it.
		tk2dSpriteAnimator animator = footman.spriteAnimator;
		footman.animController.animators.Add(animator);

		PlayerLoop.RunFrame();
		Assert.Equal(15f, animator.ClipFps, 3);
		PlayerLoop.RunFrames(5);
		Assert.Equal(15f, animator.ClipFps, 3);

		Kill(footman);
		PlayerLoop.RunFrames(30);
		Assert.True(footman == null);
		// The player pauses the game: only the enemies still there stop.
		PlayerLoop.Send(PlayerLoop.FindActive("ScreenUIController"), "PlayButtonClick", null);
		Assert.Equal(GameModes.Pause, GameService.instance.mode);
		Assert.False(animator.Paused);
	}
}
