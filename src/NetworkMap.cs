/*
 * Shows the level list for a network game type and starts matchmaking for the chosen level. Init
 * fills the scroll panel with one card per level, creating the cards on the first call and reusing
 * them afterwards. It scrolls to the last level the player can afford and keeps the stars label in
 * sync through the StarsCountChanged event. StartLevel disables the screen's buttons before
 * opening the matchmaking window, and FromMatchmakerToMap turns them back on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Карта прохождения для сетевого режима.
/// </summary>
class NetworkMap : BaseBehaviour
{
    private const string TAG = "Unity:Deadstand:NetworkMap: ";

    private string networkLevelElementPrefab = "ui.network.map.level.element";

    public ScrollPanel levelsPanel;
    public GameObject levelsRegion;
    public tk2dTextMesh gameTypeName;
    public tk2dButton backButton;
    public tk2dButton shopButton;
    public tk2dTextMesh starsBalance;

    /// <summary>
    /// After the first Init, cards are taken from levelsPanel.elements by index instead of being
    /// instantiated.
    /// </summary>
    private bool created = false;
    //Тип сетевой игры.
    private NetworkGameTypes gameType;
    //Панель выбора апгрейдов, открываемая из кнопки shop на нижней плашке.
    private WindowPanelController shopPanelController;

    /// <summary>
    /// Инициализация.
    /// </summary>
    public void Init(NetworkGameTypes gameType)
    {
        this.gameType = gameType;
        gameTypeName.text = gameType.ToString();
        levelsRegion.SetActive(true);

        // Any game type other than PvP uses the coop level list.
        var levels = gameType == NetworkGameTypes.PvP
                        ? NetworkManager.Instance.PvPLevels.OfType<NetworkLevelDescriptor>().ToList()
                        : NetworkManager.Instance.CoopLevels.OfType<NetworkLevelDescriptor>().ToList();

        int playerStars = ProfileService.instance.commonData.stars;
        int page = 0;
        int number = 0;
        foreach (var level in levels)
        {
            GameObject levelCard;
            if (!created)
            {
                levelCard = (GameObject)Instantiate(Resources.Load(networkLevelElementPrefab));
            }
            else
            {
                levelCard = levelsPanel.elements[number].gameObject;
            }
            if (levelCard != null)
            {
                //добавляем карточку уровня сетевой карты в список
                var levelCardScript = levelCard.GetComponent<NetworkLevelCard>();
                levelCardScript.Init(level);
                if (!created)
                {
                    levelsPanel.AddElement(levelCard.transform, new List<MouseEventReceiver>{
                    levelCardScript.mouseEventReceiver
                    });
                }
                levelCardScript.button.viewCamera = Camera.current;
                levelCardScript.map = this;
            }
            // page ends as the list index of the last level whose bet the player's stars cover;
            // e.g. bets 0, 50 and 200 with 120 stars give 1, and if no level qualifies it stays 0.
            if (level.bet <= playerStars)
            {
                page = number;
            }
            number++;
        }
        levelsPanel.UpdatePoints(0);

        created = true;
        // Called once directly so the label is correct before the first StarsCountChanged event
        // arrives.
        StarsCountChangedHandler();
        EventDispatcher.instance.Subscribe(EventTypes.StarsCountChanged, StarsCountChangedHandler);
        levelsPanel.MoveToPage(page);
    }

    /// <summary>
    /// Нажатие кнопки Back.
    /// </summary>
    public void FromMapToMainMenu()
    {
        GameService.instance.mainWorkflow.FromNetworkMapToMainMenu();
    }

    /// <summary>
    /// Возращение из сетевого меню ожидания.
    /// </summary>
    public void FromMatchmakerToMap()
    {
        SetButtonsActive(true);
    }

    /// <summary>
    /// Нажатие кнопки shop.
    /// </summary>
    public void ShopButtonClick()
    {
        shopPanelController = WindowManager.instance.OpenWindow(WindowTypes.UpgradesShop,
                                                                cachedTransform.position + new Vector3(0f, 0f, -1f));
        (shopPanelController.mainWindowScript as ZombieShop).Init();
    }

    /// <summary>
    /// Запуск сетевого уровня.
    /// </summary>
    public void StartLevel(NetworkLevelDescriptor level)
    {
        // Disables back, shop and level input while the matchmaker window is open;
        // FromMatchmakerToMap restores it.
        SetButtonsActive(false);
        NetworkManager.Instance.InitNetworkGame(gameType, level);

        var matchmakerWindowController = WindowManager.instance.OpenWindow(WindowTypes.Matchmaker, new Vector3(0f, 0f, -5f));
        (matchmakerWindowController.mainWindowScript as NetworkMatchmakingPanel).InitMatchmaking(this);
    }

    /// <summary>
    /// Сделать кнопки активными, или нет.
    /// </summary>
    private void SetButtonsActive(bool isActive)
    {
        backButton.enabled = isActive;
        shopButton.enabled = isActive;
        // Besides the two buttons, the panel's collider and every card button's collider are
        // switched as well.
        levelsPanel.collider.enabled = isActive;

        foreach (var item in levelsPanel.elements)
        {
            item.GetComponent<NetworkLevelCard>().button.collider.enabled = isActive;
        }
    }

    /// <summary>
    /// Обработчик обновления значения кол-ва звезд.
    /// </summary>
    private void StarsCountChangedHandler()
    {
        starsBalance.text = ProfileService.instance.commonData.stars.ToString();
    }
}
