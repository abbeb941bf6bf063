/*
 * Builds a level scene from the world and mission descriptors, then reacts when lives run out.
 * Start pauses the game and calls Init. Init fills the profile's current level data and picks a
 * network descriptor for network or bot games. It then lays out background sprites, bastions and
 * tower places, starts the weather, restores towers from a between-waves save, and finally hands
 * the mission to the wave manager. AddTower and RemoveTower keep the towers list that
 * GetNearestTower searches, and the lives event handler ends the game when lives reach zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class NewLevelManager : MonoBehaviour
{
    public Transform levelObjects;
    public Transform backgroundParent;
    public GameObject backgroundElementPrefab;
    public tk2dSprite boxSprite;
    public tk2dSprite boxOverlaySprite;
    public NewWaveManager waveManager;
    public WorldDescriptor worldDescriptor;
    public MissionDescriptor missionDescriptor;
    public NetworkLevelDescriptor networkLevelDescriptor;
    public Transform towerTargetsParent;
    public GameObject towerTargetPrefab;
    public Transform towersParent;
    public List<TowerTargetPlace> towerPlaces = new List<TowerTargetPlace>();

    public List<BaseTower> towers = new List<BaseTower>();

    private Vector2 nullPoint = new Vector2(-520f, -400f);

    /// <summary>
    /// Runs before Start, so the registration is in place when Init later reads
    /// GameService.instance.levelManager while restoring towers, and when the wave manager's Init
    /// reads its worldDescriptor.
    /// </summary>
    private void Awake()
    {
        GameService.instance.levelManager = this;
        GameService.instance.soundManager.StopMusic();
        GameService.instance.bastions.Clear();
    }

    private void Start()
    {
        // The game is paused before the level is built, and the network manager is told only after
        // Init has finished.
        GameService.instance.Pause();
        Init(GameService.instance.mainWorkflow.loadedWorld, GameService.instance.mainWorkflow.loadedLevel);
        NetworkManager.Instance.OnLevelLoaded();
    }

    public void Init(WorldTypes worldType, LevelTypes levelType)
    {
        worldDescriptor = GameService.instance.worldDescriptorCollection.GetWorldDescriptor(worldType);
        missionDescriptor = worldDescriptor.GetLevelDescriptor(levelType);
        // Level data is created only when the profile has none. A between-waves save is copied and
        // its events regenerated; otherwise a fresh record is made for this world and level.
        if (ProfileService.instance.currentLevelData == null)
        {
            if (ProfileService.instance.beetweenWavesData.currentLevelData == null)
            {
                ProfileService.instance.currentLevelData = new CurrentLevelData(worldType, levelType);
            }
            else
            {
                ProfileService.instance.currentLevelData = new CurrentLevelData(ProfileService.instance.beetweenWavesData.currentLevelData);
                ProfileService.instance.currentLevelData.GenerateEvents();
            }
        }

        networkLevelDescriptor = null;
        if (NetworkManager.NetworkGame || NetworkManager.BotGame)
        {
            var currentLevel = ProfileService.instance.currentLevelData;
            if (NetworkManager.IsCoop)
            {
                networkLevelDescriptor = NetworkManager.Instance.GetCooperationLevelDescriptor(currentLevel.levelType);
                // In co-op the descriptor is cast to the co-op type, and its start money and lives
                // overwrite the level data. LivesCountChangedHandler later uses those start lives
                // as its reference count.
                var coop = networkLevelDescriptor as NetworkCoopLevelDescriptor;
                currentLevel.money = coop.startMoney;
                currentLevel.lives = coop.startLives;
            }
            else
            {
                networkLevelDescriptor = NetworkManager.Instance.GetPvPLevelDescriptor(currentLevel.levelType);
            }
        }

        EventDispatcher.instance.Subscribe(EventTypes.LivesCountChanged, LivesCountChangedHandler);
        foreach (LevelBackObject backObject in missionDescriptor.backObjects)
        {
            GameObject obj = (GameObject) Instantiate(backgroundElementPrefab);
            obj.transform.parent = backgroundParent;
            obj.transform.position = backObject.pos;
            obj.GetComponent<tk2dSprite>().SetSprite(backObject.spriteName);
        }

        // The first bastion reuses the sprite already in the scene. Each later one is cloned from
        // that sprite after it has been set up, then given its own sprite, position and team. In
        // PvP and co-op multiplayer every bastion shows the zombie sprite and is moved one unit
        // closer on z.
        for (int i = 0; i < missionDescriptor.bastions.Count; i++)
        {
            LevelBackObject bast = missionDescriptor.bastions[i];
            if (i == 0)
            {
                if (NetworkManager.MultiplayerMode && (NetworkManager.IsPvP || NetworkManager.IsCoop))
                {
                    boxSprite.SetSprite(Bastion.zombieBastionSprite);
                    boxOverlaySprite.SetSprite(Bastion.zombieBastionSprite);
                    boxSprite.transform.position = bast.pos + new Vector3(0f, 0f, -1f);
                }
                else
                {
                    // The castle sprite name ends in the purchased castle level plus one, so an
                    // enabled level of 0 selects the suffix 1.
                    boxSprite.SetSprite("road_grassHuman_city_lvl_" + ((int) ProfileService.instance.purchasesData.enabledCastleLevel + 1));
                    boxOverlaySprite.SetSprite("road_grassHuman_city_lvl_" + ((int) ProfileService.instance.purchasesData.enabledCastleLevel + 1));
                    boxSprite.transform.position = bast.pos;
                }
                boxSprite.GetComponent<Bastion>().SetTeam(bast.team);
            }
            else
            {
                var go = (GameObject) Instantiate(boxSprite.gameObject);
                if (NetworkManager.MultiplayerMode && (NetworkManager.IsPvP || NetworkManager.IsCoop))
                {
                    go.GetComponent<tk2dSprite>().SetSprite(Bastion.zombieBastionSprite);
                    go.transform.FindChild("BoxOverlay").GetComponent<tk2dSprite>().SetSprite(Bastion.zombieBastionSprite);
                    go.transform.position = bast.pos + new Vector3(0f, 0f, -1f);
                }
                else
                {
                    go.GetComponent<tk2dSprite>().SetSprite(bast.spriteName);
                    go.transform.FindChild("BoxOverlay").GetComponent<tk2dSprite>().SetSprite(bast.spriteName);
                    go.transform.position = bast.pos;
                }
                go.GetComponent<Bastion>().SetTeam(bast.team);
            }
        }

        foreach (LevelBackObject towerPlace in missionDescriptor.towerPlaces)
        {
            GameObject go = (GameObject) Instantiate(towerTargetPrefab);
            // Tower places get team-coloured platform sprites only in PvP multiplayer; everywhere
            // else the descriptor's sprite is used.
            if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
            {
                if (towerPlace.team == Teams.Team1)
                {
                    go.GetComponent<tk2dSprite>().SetSprite("platform_zombie_blue");
                    go.transform.FindChild("top").GetComponent<tk2dSprite>().SetSprite("platform_zombie_top_layer_blue");
                }
                else
                {
                    go.GetComponent<tk2dSprite>().SetSprite("platform_zombie_red");
                    go.transform.FindChild("top").GetComponent<tk2dSprite>().SetSprite("platform_zombie_top_layer_red");
                }
            }
            else
            {
                go.GetComponent<tk2dSprite>().SetSprite(towerPlace.spriteName);
            }
            go.transform.parent = towerTargetsParent;
            go.transform.position = towerPlace.pos;
            var t = go.GetComponent<TowerTargetPlace>();
            // The id is taken before the Add, so ids run 0, 1, 2 and equal each place's index in
            // towerPlaces. Outside network and bot games every place belongs to Team1.
            t.id = towerPlaces.Count;
            var networkGame = NetworkManager.NetworkGame || NetworkManager.BotGame;
            t.team = networkGame ? towerPlace.team : Teams.Team1;
            towerPlaces.Add(t);
        }

        if (worldType != WorldTypes.Tournament)
        {
            // The weather effect comes from the first world definition with this world type, and
            // none plays if no definition matches.
            var worldDefinition = GameService.instance.mainWorkflow.worlds.AsEnumerable().FirstOrDefault(a => a.worldType == worldType);
            if (worldDefinition != null) GameService.instance.effectManager.PlayEffect(worldDefinition.weatherName);
        }
        else
        {
            // Tournament weather is chosen by level: levels 1 to 4, 5 to 7 and 8 to 9 each share
            // an effect, and any other level type plays none.
            switch (levelType)
            {
                case LevelTypes.Level_1:
                case LevelTypes.Level_2:
                case LevelTypes.Level_3:
                case LevelTypes.Level_4:
                    GameService.instance.effectManager.PlayEffect("weather_world_0");
                    break;
                case LevelTypes.Level_5:
                case LevelTypes.Level_6:
                case LevelTypes.Level_7:
                    GameService.instance.effectManager.PlayEffect("weather_world_1");
                    break;
                case LevelTypes.Level_8:
                case LevelTypes.Level_9:
                    GameService.instance.effectManager.PlayEffect("weather_world_2");
                    break;
            }
            
        }

        // Saved towers are rebuilt before the wave manager starts. Each is matched to a tower
        // place by exact x and y equality of positions, and only the first match is used. That
        // place is marked taken, and the tower is attached, locked against dragging and upgraded
        // to its saved type and level.
        if (ProfileService.instance.beetweenWavesData.currentLevelData != null)
        {
            foreach (var item in ProfileService.instance.beetweenWavesData.towers)
            {
                var towerGo = (GameObject) Instantiate(Resources.Load(item.prefabName));
                towerGo.transform.position = item.position.ToVector3();
                towerGo.GetComponent<DraggableTower>().SetLayer(towerGo.transform, 0);
                var tower = towerGo.GetComponent<BaseTower>();
                foreach (var towerPlace in GameService.instance.levelManager.towerPlaces)
                {
                    if (towerPlace.cachedTransform.position.x == item.position.x && towerPlace.cachedTransform.position.y == item.position.y)
                    {
                        towerPlace.free = false;
                        tower.Set(towerPlace, true);
                        tower.draggableTower.enabled = false;
                        tower.additParameters = item.additParameters;
                        tower.Upgrade(GameService.instance.shopDescriptorCollection.GetUpgradeDescriptor(item.type, item.level), true);
                        // Health is restored by dealing the difference between the descriptor's
                        // health, read after the upgrade, and the saved health; for example 100
                        // and 70 gives 30 damage.
                        tower.GetDamage(tower.descriptor.health - item.health);
                        tower.experience = item.experience;
                        tower.reachedDefinition = new BaseTowerDefinition(tower.descriptor.GetUpgradeTypeByExp(item.reachedExperience), item.reachedExperience);
                        if (item.commanderFbId != null)
                        {
                            tower.commander = new TowerCommander(new IWFacebookUserEntity(null, item.commanderFbId, null, false));
                        }
                        break;
                    }
                }
            }
        }

        // The wave manager receives the between-waves save only when one exists, so its Init can
        // take the saved wave indices and fortification level.
        if (ProfileService.instance.beetweenWavesData.currentLevelData != null)
        {
            waveManager.Init(missionDescriptor, ProfileService.instance.beetweenWavesData);
        }
        else
        {
            waveManager.Init(missionDescriptor);
        }
        EventDispatcher.instance.FireEvent(EventTypes.LevelWasLoaded);
        ProfileService.instance.tutorialData.Reinit();
        // The atmosphere loop is started from a coroutine that plays it and ends one frame later.
        StartCoroutine(PlayAtmospereSound());
    }

    private System.Collections.IEnumerator PlayAtmospereSound()
    {
        GameService.instance.soundManager.PlaySoundLoop(SoundNames.AtmospereSound);
        yield return null;
    }

    /// <summary>
    /// Returns the closest live tower not on allyTeam within reach, and its offset from pos in d,
    /// which is zero when none is found. Distance uses only x and y. A tower counts if its distance
    /// is below the current best plus its own radius, and the best then shrinks to that distance.
    /// For example, with radius 100 a tower at 103 with self radius 5 is accepted, and later towers
    /// must beat 103 plus their own radius.
    /// </summary>
    public BaseTower GetNearestTower(Vector3 pos, float attackRadius, Teams allyTeam, out Vector3 d)
    {
        BaseTower nearestTower = null;
        var minDistance = attackRadius;
        Vector3 dir = new Vector3(0f, 0f, 0f);
        foreach (var tower in towers)
        {
            if (tower.state != TowerStates.Live || tower.team == allyTeam) continue;
            float dx = tower.cachedTransform.position.x - pos.x;
            float dy = tower.cachedTransform.position.y - pos.y;
            float d1 = (float)System.Math.Sqrt(System.Math.Pow(dx, 2) + System.Math.Pow(dy, 2));
            if (d1 < minDistance + tower.GetSelfRadius)
            {
                minDistance = d1;
                dir = tower.cachedTransform.position - pos;
                nearestTower = tower;
            }
        }
        d = dir;
        return nearestTower;
    }

    /// <summary>
    /// Registers a tower for GetNearestTower searches and moves it under towersParent; RemoveTower
    /// only drops it from the list and leaves its parent as is.
    /// </summary>
    public void AddTower(BaseTower tower)
    {
        towers.Add(tower);
        tower.cachedTransform.parent = towersParent;
    }

    public void RemoveTower(BaseTower tower)
    {
        towers.Remove(tower);
    }

    /// <summary>
    /// Shifts x by -512 and y by -384, flipping y; for example (512, 384) maps to (0, 0, 0) and (0,
    /// 0) maps to (-512, 384, 0).
    /// </summary>
    public static Vector3 XmlPosToWorldPos(Vector2 xmlPos)
    {
        return new Vector3(xmlPos.x - 512f, -(xmlPos.y - 384f), 0f);
    }

    /// <summary>
    /// Called on each lives change. The reference count is the co-op start lives when a co-op
    /// descriptor is set, and the mission's lives count otherwise.
    /// </summary>
    private void LivesCountChangedHandler()
    {
        var coopDescriptor = networkLevelDescriptor as NetworkCoopLevelDescriptor;
        var startLives = coopDescriptor == null ? missionDescriptor.livesCount : coopDescriptor.startLives;
        // The float cast avoids integer division. With 20 start lives, 4 remaining gives 0.2 and
        // sets the bastion on fire, whereas integer division would already give 0 at 19.
        if ((float)ProfileService.instance.currentLevelData.lives / startLives <= 0.2f)
        {
            GameService.instance.bastion.PutBastionOnFire();
        }

        if (ProfileService.instance.currentLevelData.lives <= 0)
        {
            // At zero lives, coroutines on this object stop, the game over window depends on the
            // mode, and the between-waves save is cleared.
            StopAllCoroutines();
            if (worldDescriptor.worldType != WorldTypes.Tournament)
            {
                if (!NetworkManager.NetworkGame && !NetworkManager.BotGame)
                {
                    var window = WindowManager.instance.OpenWindow(WindowTypes.GameOverWindow);
                    (window.mainWindowScript as GameOverWindow).Init();
                }
                else
                {
                    NetworkManager.Instance.EndGame();
                    var window = WindowManager.instance.OpenWindow(WindowTypes.Matchmaker, new Vector3(0f, 0f, -5f));
                    (window.mainWindowScript as NetworkMatchmakingPanel).InitGameLost();
                }
                ProfileService.instance.beetweenWavesData.Clear();
                if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
                {
                    NetworkManager.Instance.OnBastionFall();
                }
            }
            else
            {
                // Tournament score excludes the starting money: a score of 1500 with moneyStart
                // 500 gives 1000, which replaces the best score only if it is higher.
                int score = ProfileService.instance.currentLevelData.score - GameService.instance.levelManager.missionDescriptor.moneyStart;
                if (ProfileService.instance.tournInfo.bestScore < score)
                    ProfileService.instance.tournInfo.bestScore = score;
                var window = WindowManager.instance.OpenWindow(WindowTypes.TournGameOver, new Vector3(0, 2000, -18f));
                (window.mainWindowScript as TournLoseWindow).Init(score);
                ProfileService.instance.beetweenWavesData.Clear();
            }
            GameService.instance.soundManager.PlaySound(SoundNames.GameOver);
            // The explosion effect is moved by the centre of the bastion sprite's bounds, and only
            // if the effect manager returned one.
            GameObject effect = GameService.instance.effectManager.PlayEffect("box_exploding");
            if (effect != null)
            {
                var bounds = GameService.instance.bastion.sprite.GetUntrimmedBounds();
                effect.transform.Translate(bounds.center);
            }
        }
    }
}
