using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// GameService.instance is one for the whole run, so these tests share the "Game" collection.
[Collection("Game")]
public class ShopTests
{
	[Fact]
	public void ShopDataGivesEachTowerItsUpgradeChainPricesAndEachSupplyItsLevels()
	{
		ShopDescriptionCollection shop = GameService.instance.shopDescriptorCollection;

		foreach (UpgradeTypes type in Enum.GetValues(typeof(UpgradeTypes)))
		{
			foreach (UpgradeLevels level in Enum.GetValues(typeof(UpgradeLevels)))
			{
				Assert.NotNull(shop.GetUpgradeDescriptor(type, level));
			}
		}
		UpgradeDescriptor rocket1 = shop.GetUpgradeDescriptor(UpgradeTypes.BulletsTower, UpgradeLevels.Level_1);
		UpgradeDescriptor rocket2 = shop.GetUpgradeDescriptor(UpgradeTypes.BulletsTower, UpgradeLevels.Level_2);
		UpgradeDescriptor rocket5 = shop.GetUpgradeDescriptor(UpgradeTypes.BulletsTower, UpgradeLevels.Level_5);
		UpgradeDescriptor kaboom1 = shop.GetUpgradeDescriptor(UpgradeTypes.KaBOOM, UpgradeLevels.Level_1);
		UpgradeDescriptor kaboom3 = shop.GetUpgradeDescriptor(UpgradeTypes.KaBOOM, UpgradeLevels.Level_3);
		Assert.Null(rocket1.previous);
		Assert.Same(rocket2, rocket1.next[0]);
		Assert.Same(rocket1, rocket2.previous);
		Assert.Same(kaboom1, rocket5.next[0]);
		Assert.Same(rocket5, kaboom1.previous);
		Assert.Same(rocket1, kaboom3.root);
		Assert.Equal(7, kaboom3.generation);
		Assert.Equal(70, rocket1.gamePrice);
		Assert.Equal(120f, rocket2.fullGamePrice);
		Assert.Equal(0, rocket1.shopPrice);
		Assert.Equal(150, rocket2.shopPrice);
		Assert.Equal(60, rocket2.buyUpgrTime);
		Assert.Empty(shop.GetUpgradeDescriptor(UpgradeTypes.KaBOOM, UpgradeLevels.Level_5).next);
		// The fire tower branches: the tower menu follows the first branch.
		UpgradeDescriptor fire5 = shop.GetUpgradeDescriptor(UpgradeTypes.FireTower, UpgradeLevels.Level_5);
		Assert.Equal(new[] { UpgradeTypes.HillardAnnihilator, UpgradeTypes.Healing }, fire5.next.Select(a => a.type));
		// A tower with the experience of two full bars reaches two levels up.
		Assert.Same(shop.GetUpgradeDescriptor(UpgradeTypes.BulletsTower, UpgradeLevels.Level_3), rocket1.GetUpgradeTypeByExp(250f));

		// A new profile owns each tower's first level and has every other level still to buy.
		List<PurchaseItem> items = shop.InitUpgrades();
		Assert.True(items.Single(a => a.type == UpgradeTypes.PoisonTower && a.upgradeLevel == UpgradeLevels.Level_1).bought);
		Assert.False(items.Single(a => a.type == UpgradeTypes.PoisonTower && a.upgradeLevel == UpgradeLevels.Level_2).bought);
		Assert.False(items.Single(a => a.type == UpgradeTypes.Tower && a.upgradeLevel == UpgradeLevels.Level_1).bought);

		BonusDescriptor freezing = shop.GetBonusDescriptor(BonusTypes.Freezing);
		Assert.Equal(0.2f, freezing.time[(int)LevelTypes.Level_2]);
		Assert.Equal(0.2f, freezing.coef[(int)LevelTypes.Level_4]);
		Assert.Equal(700, freezing.upgrPrice[(int)LevelTypes.Level_3]);
		Assert.Equal(1800, freezing.upgrTime[(int)LevelTypes.Level_3]);
		Assert.Equal(2, freezing.minLevels);
		Assert.Equal(10, freezing.pack2_count);
		Assert.Equal(400, freezing.pack2_price);
		List<BonusItem> bonuses = shop.InitBonuses();
		Assert.Equal(Enum.GetValues(typeof(BonusTypes)).Length - 1, bonuses.Count);
		Assert.All(bonuses, a => Assert.Same(shop.GetBonusDescriptor(a.bonusType), a.GetDescriptor()));
		Assert.All(bonuses, a => Assert.False(a.bought));
	}

	[Fact]
	public void TowersHitAndSlowEachEnemyTypeByTheirOwnCoefficients()
	{
		ShopDescriptionCollection shop = GameService.instance.shopDescriptorCollection;
		UpgradeDescriptor acid = shop.GetUpgradeDescriptor(UpgradeTypes.PoisonTower, UpgradeLevels.Level_2);
		UpgradeDescriptor fire = shop.GetUpgradeDescriptor(UpgradeTypes.HillardAnnihilator, UpgradeLevels.Level_1);
		UpgradeDescriptor rocket = shop.GetUpgradeDescriptor(UpgradeTypes.BulletsTower, UpgradeLevels.Level_1);

		Assert.Equal(1.5f, acid.GetHitCoefficient(EnemyType.footman));
		Assert.Equal(0.5f, acid.GetHitCoefficient(EnemyType.armored));
		// Ground towers can't hit the air units: the cannons skip a coefficient of 0.
		Assert.Equal(0f, acid.GetHitCoefficient(EnemyType.zeppelin));
		Assert.Equal(0f, fire.GetHitCoefficient(EnemyType.battleship));
		Assert.Equal(1.2f, rocket.GetHitCoefficient(EnemyType.zeppelin));
		Assert.Equal(1, acid.GetSlowFlag(EnemyType.car));
		Assert.Equal(0, acid.GetSlowFlag(EnemyType.rider));
		Assert.Equal(0.7f, acid.slow);
		Assert.Equal(1f, acid.slow_probability);
		Assert.Equal(0, rocket.GetSlowFlag(EnemyType.footman));
	}

	[Fact]
	public void AClosedWindowResumesOnlyWhatItPaused()
	{
		GameService game = GameService.instance;
		game.ForcePlay();
		int changes = 0;
		EventDispatcher.EventDelegate handler = () => changes++;
		EventDispatcher.instance.Subscribe(EventTypes.GameModeChanged, handler);
		try
		{
			game.WindowPause();
			Assert.Equal(GameModes.WindowPause, game.mode);
			game.Play();
			Assert.Equal(GameModes.Play, game.mode);

			// A level starts paused; a window opened and closed before the player starts it
			// leaves it paused, and the player's play button runs it.
			game.Pause();
			game.WindowPause();
			game.Play();
			Assert.Equal(GameModes.Pause, game.mode);
			game.ForcePlay();
			Assert.Equal(GameModes.Play, game.mode);
			Assert.Equal(6, changes);

			// However pauses nest, each close gives back the mode from before its pause: a tip over the level's
			// start pause; a window, then a tip over it.
			game.Pause();
			game.Pause();
			game.Play();
			Assert.Equal(GameModes.Pause, game.mode);
			game.WindowPause();
			game.Pause();
			game.Play();
			Assert.Equal(GameModes.WindowPause, game.mode);
			game.Play();
			Assert.Equal(GameModes.Pause, game.mode);
			game.ForcePlay();
		}
		finally
		{
			EventDispatcher.instance.Unsubscribe(EventTypes.GameModeChanged, handler);
		}
	}
}
