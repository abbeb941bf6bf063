/*
 * Drives the campaign map screen, which has a world region and a level region, with one of them
 * active at a time. Init fills the world scroll panel with one card per world, creating the cards
 * on the first call and reusing the panel's cards afterwards. ToWorld either opens the tournament
 * window after a connection check or switches to the level region and builds level pages through
 * InitLevels. FromLevelsToWorlds clears those pages again. The shop handlers open the upgrades
 * shop, and the cheat handlers change profile data directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Карта прохождения игры.
/// </summary>
class Map : BaseBehaviour
{
    private string worldElementPrefab = "ui.map.world.panel.element";
    private string levelPagePrefab = "ui.map.level.page.element";
    private string levelElementPrefab = "ui.map.level.element";

    public ScrollPanel worldPanel;
    public ScrollPanel levelPanel;
    public GameObject worldsRegion;
    public GameObject levelsRegion;
    public Transform levelCardEffect;
    public tk2dTextMesh worldName;
    public tk2dTextMesh starsStat;

    /// <summary>
    /// Set after the first Init; later calls take cards from worldPanel.elements by index,
    /// expecting one card per world in the same order.
    /// </summary>
    private bool created = false;
    private bool[] camerasState = new bool[2];

    private WorldDefinition currentWorld;
    private WindowPanelController shopPanelController;

    /// <summary>
    /// Инициализация карты.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < GameService.instance.mainWorkflow.worlds.Count; i++)
        {
            var worldDefinition = GameService.instance.mainWorkflow.worlds[i];
            GameObject world;
            // On later calls the card at the same index in worldPanel.elements is reused instead
            // of a new one being instantiated.
            if (!created)
            {
                world = (GameObject)Instantiate(Resources.Load(worldElementPrefab));
            }
            else
            {
                world = worldPanel.elements[i].gameObject;
            }
            if (world != null)
            {
                var worldScript = world.GetComponent<WorldCard>();
                worldScript.Init();
                if (!created)
                {
                    worldPanel.AddElement(world.transform, new List<MouseEventReceiver>
                            {
                            worldScript.mouseEventReceiver
                            });
                }
                worldScript.worldDefinition = worldDefinition;
                worldScript.worldName.text = LanguageDispatcher.instance.GetString(worldDefinition.worldName);
                worldScript.sprite.SetSprite(worldDefinition.spriteName);
                //Если уровней нет, статистику звезд не показываем.
                if (worldDefinition.levelCount <= 0)
                {
                    worldScript.starsStat.text = string.Empty;
                }
                else
                {
                    // Example: 25 earned stars in a world of 20 levels at 3 stars per level shows
                    // "25/60©".
                    worldScript.starsStat.text = ProfileService.instance.worlds[worldDefinition.worldType].GetStars() + "/"
                    + worldDefinition.levelCount * worldDefinition.starsPerLevel + "©";
                }
                worldScript.starsStat.Commit();
                worldScript.map = this;
                // A coming-soon world shows its overlay and has its sprite collider disabled, so
                // input cannot hit the card through that collider.
                if (worldDefinition.comingSoon)
                {
                    worldScript.comingSoon.SetActive(true);
                    worldScript.sprite.collider.enabled = false;
                }
            }
        }
        worldPanel.UpdatePoints(0);

        levelsRegion.SetActive(false);
        worldsRegion.SetActive(true);
        created = true;
    }

    public void InitLevels(WorldDefinition worldDefinition)
    {
        currentWorld = worldDefinition;
        worldName.text = LanguageDispatcher.instance.GetString(currentWorld.worldName);
        worldName.Commit();

        int currentStars = ProfileService.instance.worlds[currentWorld.worldType].GetStars();
        starsStat.text = currentStars.ToString();
        // Example: with 25 stars, 20 levels and 3 stars per level, the label reads "25/ 60 ©".
        starsStat.text += "/ " + (currentWorld.levelCount * currentWorld.starsPerLevel);
        starsStat.text += " " + '©';
        starsStat.Commit();

        int levelsCount = worldDefinition.levelCount;

        //Создаем карточки уровней.
        GameObject level = null;
        // True when the previous page rejected the current card; that same card object is then
        // offered to the next page instead of a new one being created.
        bool needAdd = false;
        while (levelsCount > 0)
        {
            GameObject page = (GameObject)Instantiate(Resources.Load(levelPagePrefab));
            var levelsPage = page.GetComponent<LevelsPage>();

            // levelsCount counts down the levels still to place; the break below skips the
            // decrement, so the rejected level is retried on a new page.
            for (; levelsCount > 0; levelsCount--)
            {
                if (!needAdd)
                {
                    level = (GameObject)Instantiate(Resources.Load(levelElementPrefab));
                }
                // The level type is the zero-based position: with 30 levels, the first pass
                // (levelsCount 30) gives type 0 and the last (levelsCount 1) gives type 29.
                level.GetComponent<LevelCard>().Init(
                            worldDefinition, //данные о мире
                            null, //данные сохранения
                            (LevelTypes)(worldDefinition.levelCount - levelsCount), //тип уровня
                            levelCardEffect);

                //Если не смогли добавить...
                if (!levelsPage.AddLevelElement(level.transform))
                {
                    needAdd = true;
                    break;
                }
                needAdd = false;
            }
            // Every page is added to the panel, including the one that just rejected a card.
            levelPanel.AddElement(page.transform, null);
        }
        //Выбираем карточку уровня для текущей страницы.
        int index = worldDefinition.levelCount - 1;
        // Looks for the first level whose Easy result is 0; if there is none, index stays at the
        // last level.
        for (int i = 0; i < worldDefinition.levelCount; i++)
        {
            var worldData = ProfileService.instance.worlds.First(world => world.Key == worldDefinition.worldType).Value;
            // First throws InvalidOperationException if a level has no Easy entry among its
            // results.
            if ((int)worldData.levels[i].results.First(result => result.type == ComplexityLevelTypes.Easy).result == 0)
            {
                index = i;
                break;
            }
        }
        // Pages are counted as 12 levels each, so index 25 lands on page 2.
        levelPanel.UpdatePoints(index / 12, true);
        levelPanel.MoveToPage(index / 12);
    }

    /// <summary>
    /// Переход в галерею.
    /// </summary>
    /// <param name="worldDefinition">Данные мира.</param>
    public void ToWorld(WorldDefinition worldDefinition)
    {
        // The tournament world shows no level list; its window opens only when the connection
        // check reports success, and otherwise nothing happens.
        if (worldDefinition.worldType == WorldTypes.Tournament)
        {
            ConnectChecker.CheckAndDo(res =>
            {
                if (res)
                {
                    var windowController = WindowManager.instance.OpenWindow(WindowTypes.TournamentWindow, new Vector3(0, -1142, -150));
                    (windowController.mainWindowScript as TournamentWindow).Init();
                }
            });
        }
        else
        {
            levelsRegion.SetActive(true);
            worldsRegion.SetActive(false);
            InitLevels(worldDefinition);
        }
    }

#region Buttons handlers

    /// <summary>
    /// Нажатие кнопки Back.
    /// </summary>
    public void FromMapToMainMenu()
    {
        GameService.instance.mainWorkflow.FromMapToMainMenu();
    }


    /// <summary>
    /// Переход от галереи уровней к мирам.
    /// </summary>
    public void FromLevelsToWorlds()
    {
        // The effect transform that every LevelCard.Init received is moved back under levelsRegion
        // before levelPanel.Clear empties the panel.
        levelCardEffect.parent = levelsRegion.transform;
        levelsRegion.SetActive(false);
        worldsRegion.SetActive(true);
        levelPanel.Clear();
    }

    public void ShopButtonClick()
    {
        EventsService.Instance.LogEvent("tap_shop_in_worlds_list", null);
        shopPanelController = WindowManager.instance.OpenWindow(WindowTypes.UpgradesShop,
                                                                cachedTransform.position + new Vector3(0f, 0f, -1f));
        (shopPanelController.mainWindowScript as ZombieShop).Init();
        // Each opening of the shop subscribes the handler once, and ShopClosedHandler removes it
        // when the window reports it is no longer open.
        shopPanelController.onChangeState += ShopClosedHandler;
    }

    public void ShopButtonFromLevelsClick()
    {
        EventsService.Instance.LogEvent("tap_shop_in_missions_list", null);
        shopPanelController = WindowManager.instance.OpenWindow(WindowTypes.UpgradesShop);
        (shopPanelController.mainWindowScript as ZombieShop).Init();
        shopPanelController.onChangeState += ShopClosedHandler;
    }

    public void ShopClosedHandler(bool _isOpened, bool _isShown)
    {
        // The handler is removed only on close, so show or hide changes while the window stays
        // open keep it attached.
        if (!_isOpened)
        {
            shopPanelController.onChangeState -= ShopClosedHandler;
        }
    }

#endregion

#region Cheats

    /// <summary>
    /// Нажатие кнопки выдачи 10000 звезд.
    /// </summary>
    public void AddStars()
    {
        // Cheat: adds stars straight to the profile; the event records the same amount as the
        // string "10000".
        ProfileService.instance.commonData.stars += 10000;

        var eventParams = new Dictionary<string, object>
                            {
                                { "summ", "10000" },
                                { "target", "map" }
                            };
        EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, eventParams);
    }

    public void OpenLevels()
    {
        foreach (var world in ProfileService.instance.worlds.Keys)
        {
            foreach (var level in ProfileService.instance.worlds[world].levels)
            {
                // Marks every level of every world as opened in the profile data.
                level.opened = true;
            }
        }
    }

    public void ShowAchiev()
    {
        foreach (BaseAchievement achievement in ProfileService.instance.achievementsData.achievements)
        {
            if (!achievement.finished)
            {
                achievement.CompleteCheat();
                // Stops after the first unfinished achievement, so each press completes at most
                // one.
                break;
            }
        }
    }
#endregion
}
