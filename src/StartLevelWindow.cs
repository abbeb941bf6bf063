/*
 * Fills the level start window for one world and level: the title, enemy counts summed over all
 * waves, the scroll length, and difficulty buttons that unlock in sequence. Init also creates the
 * profile's current level data, which the difficulty click handlers then change. Play closes the
 * window and then, depending on mode and difficulty, starts co-op matchmaking, opens the slot
 * machine, or logs the mission and loads the Level scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

internal class StartLevelWindow : MainWindowScript
{
    #region Unity properties

    public tk2dTextMesh title;
    //lists
    public List<EnemyElementInStartLevelWindow> elements = new List<EnemyElementInStartLevelWindow>();                
    public List<StartLevelWindowButton> buttons = new List<StartLevelWindowButton>();
    //for quantity of enemyes
    public Table elementsTable;
    public tk2dUIScrollableArea scrollArea;
    //pointer for indicating what difficulty has been already chosen
    public Transform pointer;

    #endregion
    #region Private fields

    private bool isCoop;
    private LevelTypes levelType;
    private MissionDescriptor missionDescriptor;

    #endregion
    #region Init

    public void Init(WorldTypes worldType, LevelTypes _levelType)
    {
        levelType = _levelType;
        WorldDescriptor worldDescriptor = GameService.instance.worldDescriptorCollection.GetWorldDescriptor(worldType);
        missionDescriptor = worldDescriptor.GetLevelDescriptor(levelType);
        ProfileService.instance.currentLevelData = new CurrentLevelData(worldType, levelType);

        // Shows the level number counting from one, so levelType 0 reads as level 1.
        title.text = LanguageDispatcher.instance.GetString("lev") + " " + ((int)levelType + 1);

        // Every enemy type starts at zero, so types missing from the waves still get an entry. A
        // subwave type not listed here makes the += throw KeyNotFoundException.
        Dictionary<EnemyType, int> enemyes = new Dictionary<EnemyType, int>
        {
            { EnemyType.footman, 0},
            { EnemyType.doubleman, 0},
            { EnemyType.bomber, 0},
            { EnemyType.lazy, 0},
            { EnemyType.car, 0},
            { EnemyType.armored, 0},
            { EnemyType.rider, 0},
            { EnemyType.zeppelin, 0},
            { EnemyType.battleship, 0},
        };

        for (int i = 0; i < missionDescriptor.waves.Count; i++)
        {
            foreach (var subWave in missionDescriptor.waves[i].subWaves)
            {
                enemyes[subWave.type] += subWave.count;
            }
        }

        // Keys are paired by index with elements, so elements needs at least nine entries in the
        // same order as the keys.
        List<EnemyType> types = enemyes.Keys.ToList();

        for (int i = 0; i < enemyes.Count; i++)
        {
            elements[i].Init(enemyes[types[i]]);
        }

        elementsTable.Reposition();
        int enemyesCount = enemyes.Count(a => a.Value > 0);
        // Only types with a nonzero count take up space. Example: three such types give a length
        // of 645.
        scrollArea.ContentLength = enemyesCount * 215;

        bool enable = true;
        var lvlData = ProfileService.instance.worlds[worldType].levels.First(a => a.levelType == levelType);
        // Each button unlocked by the one before it sets the difficulty and the pointer, so the
        // last unlocked button wins, and Init returns whether the next one unlocks. Example: Easy
        // at gold and Middle at silver leave Middle selected and Hard locked.
        foreach (var button in buttons)
        {
            if (enable)
            {
                ProfileService.instance.currentLevelData.complexityType = button.type;
                pointer.position = button.cachedTransform.position;
            }
            enable = (button.Init(lvlData, enable));
        }
    }

    #endregion
    #region Buttons events

    public void EasyButtonClick()
    {
        isCoop = false;
        ProfileService.instance.currentLevelData.complexityType = ComplexityLevelTypes.Easy;
        pointer.position = buttons[1].cachedTransform.position;
    }

    public void MiddleButtonClick()
    {
        isCoop = false;
        ProfileService.instance.currentLevelData.complexityType = ComplexityLevelTypes.Middle;
        pointer.position = buttons[2].cachedTransform.position;
    }

    public void HardButtonClick()
    {
        isCoop = false;
        ProfileService.instance.currentLevelData.complexityType = ComplexityLevelTypes.Hard;
        pointer.position = buttons[3].cachedTransform.position;
    }

    /// <summary>
    /// Leaves complexityType unchanged, because CustomClose sets Middle for co-op.
    /// </summary>
    public void CoopButtonClick()
    {
        isCoop = true;
        pointer.position = buttons[0].cachedTransform.position;
    }

    public void PlayButtonClick()
    {
        CustomClose();
    }
    #endregion

    /// <summary>
    /// The window is closed before the next step starts.
    /// </summary>
    private void CustomClose()
    {
        windowController.Close();

        if (isCoop)
        {
            //launch coop version
            ProfileService.instance.currentLevelData.complexityType = ComplexityLevelTypes.Middle;

            NetworkManager.Instance.InitNetworkGame(NetworkGameTypes.Cooperation,
                NetworkManager.Instance.GetCooperationLevelDescriptor(levelType));

            var obj = WindowManager.instance.OpenWindow(WindowTypes.Matchmaker, new Vector3(0, 0, -5));
            (obj.mainWindowScript as NetworkMatchmakingPanel).InitMatchmaking();
        }
        else
        {
            //launch slot machine
            if (ProfileService.instance.tutorialData.CheckTutorial(TutorialType.SlotMachine) || (int)levelType >= 2)
            {
                // Reached when the slot machine tutorial check passes or the level index is at
                // least 2. Hard difficulty still skips the slot machine and starts the level
                // directly.
                if (ProfileService.instance.currentLevelData.complexityType != ComplexityLevelTypes.Hard)
                {
                    var obj = WindowManager.instance.OpenWindow(WindowTypes.SlotMachine, cachedTransform.position);
                    (obj.mainWindowScript as SlotMachine).Init();
                }
                else
                {
                    EventsService.Instance.LogEvent(FlurryLogs.PlayMission, new Dictionary<string, object>() { { "mission", levelType.ToString() }, { "reason", "game" } });
                    LoadingScreen.instance.LoadLevel("Level");
                }

            }
            else
            {
                // Levels below index 2 also start directly while the tutorial check fails.
                EventsService.Instance.LogEvent(FlurryLogs.PlayMission, new Dictionary<string, object>() { { "mission", levelType.ToString() }, { "reason", "game" } });
                LoadingScreen.instance.LoadLevel("Level");
            }
        }
    }
}
