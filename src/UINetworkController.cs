/*
 * Configures the level HUD for network, bot, co-op, PvP and tournament games, and handles the
 * network-only menu, shop and options buttons. Start derives the game flags from NetworkManager
 * and turns objects on or off from them. In network games it also fills in both players' avatars
 * and names, and hooks the tower menus so the buy-units panel steps aside while one is open. The
 * static instance is whatever object ran Awake last.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;
using System;

class UINetworkController : MonoBehaviour
{
    private static UINetworkController _instance;
    public static UINetworkController instance
    {
        get
        {
            return _instance;
        }
    }
    
    public MovablePanel buyUnitsPanel;
	public GameObject opponentLives;
    public GameObject moneyCounter;
    public GameObject playerInfo;
    public GameObject opponentInfo;
    public Transform currencyBlock;
    public GameObject menu;
    public GameObject playerSprite;
    public GameObject opponentSprite;
    public tk2dTextMesh playerName;
    public tk2dTextMesh opponentName;
    public tk2dTextMesh opponentMoney;
    public List<GameObject> invisibleInNetworkGame;
    public List<GameObject> visibleInOfflineAndCoop;
	public List<GameObject> invisibleInTournament;
    
    void Awake()
    {
        _instance = this;
    }
    
    public void Start()
    {
        // Bot games count as network games for every visibility rule below.
        bool networkGame = NetworkManager.NetworkGame || NetworkManager.BotGame;
        bool pvpGame = NetworkManager.IsPvP;
        bool coopGame = NetworkManager.IsCoop;
        bool tournament = GameService.instance.mainWorkflow.loadedWorld == WorldTypes.Tournament;
        
        // The buy-units panel and the opponent's lives exist only in PvP network games;
        // ToggleBuyUnitsPanel later relies on the panel staying inactive otherwise.
        buyUnitsPanel.gameObject.SetActive(networkGame && pvpGame);
        opponentLives.SetActive(networkGame && pvpGame);
        menu.SetActive(networkGame);
        playerInfo.SetActive(networkGame);
        opponentInfo.SetActive(networkGame);
        
        foreach (GameObject item in visibleInOfflineAndCoop)
        {
            // This is true for offline games and for co-op network games, and false only for
            // non-co-op network games.
            item.SetActive(!networkGame || (networkGame && coopGame));
        }
		
		// The tournament and network lists are applied one after the other, so an object in both
		// ends up hidden if either rule applies.
		if (tournament)
		{
			foreach (GameObject item in invisibleInTournament)
			{
				item.SetActive(false);
			}
		}
        
        if (networkGame)
        {
            foreach (GameObject item in invisibleInNetworkGame)
            {
                item.SetActive(false);
            }
        }
        
        if (networkGame)
        {
            // The currency block is moved 90 units right in network games, presumably to make room
            // for the player info.
            currencyBlock.position += new Vector3(90, 0, 0);
            // The opponent's money label starts from the local player's current level money.
            opponentMoney.text = ProfileService.instance.currentLevelData.money.ToString();
            SetPlayerInfo(NetworkManager.Instance.PlayerAvatar, FBWrapper.Instance.CurrentUser.nickName, playerSprite, playerName);
            SetPlayerInfo(NetworkManager.Instance.OpponentAvatar, NetworkManager.Instance.Opponent.friend.nickName, opponentSprite, opponentName);
            if (NetworkManager.BotGame)
            {
                // Bot opponents reload their avatar by friend id, at scale 0.4 when the id is
                // "bot" and at 0.2 otherwise.
                if (NetworkManager.Instance.Opponent.friend.id.Equals("bot"))
                {
                    StartCoroutine(SpriteUtils.LoadAvatar(NetworkManager.Instance.Opponent.friend.id, opponentSprite, 0.4f, NetworkManager.Instance.Opponent.friend));
                }
                else
                {
                    StartCoroutine(SpriteUtils.LoadAvatar(NetworkManager.Instance.Opponent.friend.id, opponentSprite, 0.2f, NetworkManager.Instance.Opponent.friend));
                }
            }
            
            WindowPanelController towerMenuController = WindowManager.instance.GetWindowController(WindowTypes.TowerMenu);
            // Both tower menus report open and close changes here, so the buy-units panel hides
            // while either menu is open.
            towerMenuController.onChangeState += OnTowerMenusStateChanged;
            towerMenuController = WindowManager.instance.GetWindowController(WindowTypes.TowerSlotMenu);
            towerMenuController.onChangeState += OnTowerMenusStateChanged;
        }
    }
    
    public void OnNetworkMenuButtonClick()
    {
        // Quitting asks for confirmation first; only Yes runs CompleteMainMenu, and No has no
        // callback.
        WindowPanelController windowController = WindowManager.instance.OpenWindow(WindowTypes.Dialog, new Vector3(0, 2000, -10));
        (windowController.mainWindowScript as Dialog).Init(CompleteMainMenu, null, 
                                             DialogButtonTextTypes.Yes, DialogButtonTextTypes.No, DialogTextTypes.real_quit);
    }
    
    public void OnNetworkShopButtonClick()
    {
		EventsService.Instance.LogEvent("tap_shop_in_gamemenu", null);
		WindowPanelController controller = WindowManager.instance.OpenWindow(WindowTypes.UpgradesShop, new Vector3(0, 2000, -10));
		(controller.mainWindowScript as ZombieShop).Init();
    }
    
    public void OnNetworkOptionsButtonClick()
    {
        WindowPanelController windowController = WindowManager.instance.OpenWindow(WindowTypes.Options, new Vector3(0, 2000, -10));
        (windowController.mainWindowScript as OptionsController).InitFromLevel();
    }

    void OnTowerMenusStateChanged(bool isOpened, bool isShowed)
    {
        // Opening a tower menu hides the panel, and any other state change shows it again.
        if (isOpened)
        {
            ToggleBuyUnitsPanel(false);
        }
        else
        {
            ToggleBuyUnitsPanel(true);
        }
    }

    public void ToggleBuyUnitsPanel(bool show)
    {
        // An inactive panel is ignored, so in non-PvP games, where Start deactivated it, it is
        // never shown.
        if (!buyUnitsPanel.gameObject.activeSelf)
            return;
        if (show)
        {
            buyUnitsPanel.Show();
        }
        else
        {
            buyUnitsPanel.Hide();
        }
    }
    
    public void ToggleMenu(bool show)
    {
        menu.SetActive(show);
    }

    /// <summary>
    /// Ends the network game, opens the matchmaker in its game-lost state, and drops the
    /// between-waves save so no wave reload can follow. In PvP multiplayer the quit also counts as
    /// the player's bastion falling.
    /// </summary>
    void CompleteMainMenu()
    {
        NetworkManager.Instance.EndGame();
        WindowPanelController windowController = WindowManager.instance.OpenWindow(WindowTypes.Matchmaker, new Vector3(0, 0, -5));
        (windowController.mainWindowScript as NetworkMatchmakingPanel).InitGameLost();
        ProfileService.instance.beetweenWavesData = null;
        
        if (NetworkManager.MultiplayerMode && NetworkManager.IsPvP)
        {
            NetworkManager.Instance.OnBastionFall();
        }
    }
    
    void SetPlayerInfo(Texture avatar, string nickname, GameObject avatarSprite, tk2dTextMesh nameLabel)
    {
        // With no avatar texture, the default avatar is loaded asynchronously at the same 0.6
        // scale.
        if (avatar != null)
        {
            SpriteUtils.SetTexture(avatarSprite, avatar, 0.6f);
        }
        else
        {
            StartCoroutine(SpriteUtils.LoadAvatar("default_avatar", avatarSprite, 0.6f));
        }
        if (nameLabel != null)
        {
            // A null or empty nickname clears the label instead of leaving stale text.
            if(!String.IsNullOrEmpty(nickname))
            {
                nameLabel.text = nickname;
            }
            else
            {
                nameLabel.text = String.Empty;
            }
        }
    }
}
