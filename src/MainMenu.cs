/*
 * Drives the main menu: buttons log an analytics event and then open a window or switch workflow,
 * and network features go through ConnectChecker.CheckAndDo. Awake syncs the Facebook, Twitter and
 * Google sign-in icons with their current state. It subscribes to Facebook and Google events,
 * which OnDestroy detaches, while a coroutine polls Twitter. A second coroutine started in Awake
 * offers a bonus pack based on time since the last save, then a one-time double-purchase dialog.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

class MainMenu : BaseBehaviour
{
  private Transform playButton;
  private Transform tournButton;
  public GameObject socialBlock;

  public tk2dSprite facebookStateSprite;
  public tk2dSprite twitterStateSprite;
  public tk2dSprite gameserviceStateSprite;

  void Awake()
  {
    // The icon is set from the current state here; the handlers subscribed below update it on
    // later login and logout events.
    FacebookLoginHandler(FBWrapper.Instance.IsLoggedIn);
    FBWrapper.Instance.OnLoginEvent += FacebookLoginHandler;
    FBWrapper.Instance.OnLogoutEvent += FacebookLoginHandler;

    StartCoroutine(TwitterLoginCheckCoroutine());
   
    GoogleGameServiceSignHandler(GoogleGameService.Instance.IsSignedIn());
    GoogleGameService.Instance.onSignEvent += GoogleGameServiceSignHandler;

    StartCoroutine(CheckBonusesCoroutine());
  }

  void OnDestroy()
  {
    // Handlers are removed so the shared Instance events no longer reference this menu or call
    // into its sprites after it is destroyed.
    FBWrapper.Instance.OnLoginEvent -= FacebookLoginHandler;
    FBWrapper.Instance.OnLogoutEvent -= FacebookLoginHandler;

    GoogleGameService.Instance.onSignEvent -= GoogleGameServiceSignHandler;
  }

  public void PlayButtonClick()
  {
    EventsService.Instance.LogEvent("tap_play_in_mainmenu", null);

    GameService.instance.mainWorkflow.FromMainMenuToMap();
  }



  public void TournamentButtonClick()
  {
    ConnectChecker.CheckAndDo(res => {
      // Each window opener casts mainWindowScript to the controller type it expects and calls Init
      // right after opening.
      WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.TournamentWindow);
      (wpc.mainWindowScript as TournamentWindow).Init();
    });
  }

  public void AchievButtonClick()
  {
    EventsService.Instance.LogEvent("tap_awards_in_mainmenu", null);

    WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.Achievements);
    (wpc.mainWindowScript as AchievementWindow).Init();
  }

  public void SettingsButtonClick()
  {
    EventsService.Instance.LogEvent("tap_options_in_mainmenu", null);

    WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.Options, new Vector3(0, 0, -5));
    (wpc.mainWindowScript as OptionsController).Init();
  }

  public void MoreGamesButtonClick()
  {
    SaveLoader.Save();
  }

  public void LoadButtonClick()
  {
    SaveLoader.Load(null);
  }

  public void RSSButtonClick()
  {
    EventsService.Instance.LogEvent("tap_subscribe_in_mainmenu", null);

    ConnectChecker.CheckAndDo(res => {
      MyEmail.SendNewsMessage();
    });
  }

  public void PvPButtonClick()
  {
    ConnectChecker.CheckAndDo(res => {
      GameService.instance.mainWorkflow.FromMainMenuToNetworkMap(NetworkGameTypes.PvP);
    });
  }

  public void CoopButtonClick()
  {
    ConnectChecker.CheckAndDo(res => {
      GameService.instance.mainWorkflow.FromMainMenuToNetworkMap(NetworkGameTypes.Cooperation);
    });
  }

  void OnEnable()
  {
    EventsService.Instance.LogEvent(FlurryLogs.ShowMainMenu, null);
  }

  public void SocialButtonClick()
  {
    if (socialBlock.activeSelf)
    {
      socialBlock.SetActive(false);
    }
    else
    {
      socialBlock.SetActive(true);
    }
  }

  void FacebookButtonClick()
  {
    // Acts only when the check reports ok as true, then logs in or out depending on the current
    // Facebook state.
    ConnectChecker.CheckAndDo(ok=> {
      if (ok)
      {
        if (!FBWrapper.Instance.IsLoggedIn)
        {
          FBWrapper.Instance.Login(this.GetType().Name, (resp) => { });
        } else
        {
          FBWrapper.Instance.Logout();
        }
      }
    });
  }

  void FacebookLoginHandler(bool isLoggedIn)
  {
    // Reads the live login state instead of the argument, so the same handler serves both the
    // login and logout events.
    if (FBWrapper.Instance.IsLoggedIn)
    {
      facebookStateSprite.SetSprite("logOut");
    } else
    {
      facebookStateSprite.SetSprite("logIn");
    }
  }

  void TwitterButtonClick()
  {
    ConnectChecker.CheckAndDo(ok=> {
      if(ok)
      {
        if(!IWTwitterApiManager.Instance.IsLoggedIn)
        {
          IWTwitterApiManager.Instance.Login();
        } else
        {
          IWTwitterApiManager.Instance.Logout();
        }
      }
    });
  }

  void TwitterLoginHandler(bool isLoggedIn)
  {
    if (!IWTwitterApiManager.Instance.IsLoggedIn)
    {
      twitterStateSprite.SetSprite("logIn");
    }
    else
    {
      twitterStateSprite.SetSprite("logOut");
    }
  }

  /// <summary>
  /// Sets the Twitter icon from the current state, then every three seconds refreshes it, only
  /// when the state changed since the last poll.
  /// </summary>
  IEnumerator TwitterLoginCheckCoroutine()
  {
    bool isTwitterLogin = IWTwitterApiManager.Instance.IsLoggedIn;
    TwitterLoginHandler(isTwitterLogin);

    while (true)
    {
      yield return new WaitForSeconds(3.0f);
      bool curIsTwitterLogin = IWTwitterApiManager.Instance.IsLoggedIn;

      if (isTwitterLogin != curIsTwitterLogin)
      {
        isTwitterLogin = curIsTwitterLogin;
        TwitterLoginHandler(isTwitterLogin);
      }
    }
  }

  void GameserviceButtonClick()
  {
    ConnectChecker.CheckAndDo(ok=> {
      if(ok)
      {
        // Toggles: a signed-in user is signed out; otherwise Init is called.
        if(GoogleGameService.Instance.IsSignedIn())
        {
          GoogleGameService.Instance.SignOut();
        } else
        { 
          GoogleGameService.Instance.Init();
        }
      }
    });
  }

  void GoogleGameServiceSignHandler(bool isSignedIn)
  {
    if (GoogleGameService.Instance.IsSignedIn())
    {
      gameserviceStateSprite.SetSprite("logOut");
    }
    else
    {
      gameserviceStateSprite.SetSprite("logIn");
    }
  }

  void QuitButtonClick()
  {
    GameService.instance.mainWorkflow.EscapeButtonClick();
  }

  void GoogleGameButtonClick()
  {
    GoogleGameService.Instance.Init();
  }

  void TwitterTestButtonClick()
  {
    SaveLoader.Save();
    Debug.Log("Save completed");

    IWTwitterApiManager.Instance.GetComponent<TwitterManager>().loginSucceeded("test");
  }

  IEnumerator CheckBonusesCoroutine()
  {
    // Waits 0.1 seconds before reading profile data and opening any window.
    yield return new WaitForSeconds(0.1f);

    // A lastSaveTime of 0 is treated as no earlier save, so no bonus pack is offered.
    if (ProfileService.instance.commonData.lastSaveTime != 0)
    {
      // DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds since the stored
      // tick count.
      long deltaTime = (DateTime.Now.Ticks - ProfileService.instance.commonData.lastSaveTime) / 10000000;

      // Sorted longest threshold first, so the loop opens only the largest pack whose seconds is
      // below the elapsed time: with packs of 3600 and 86400 and 7200 seconds elapsed, 86400 fails
      // and the 3600 pack opens.
      var list = BonusWindow.packs.OrderByDescending(a => a.seconds);

      foreach(var pack in list)
      {
        if(pack.seconds < deltaTime)
        {
          WindowPanelController wpc = WindowManager.instance.OpenWindow(WindowTypes.BonusPackWindow);
          (wpc.mainWindowScript as BonusWindow).Init(pack);
          break;
        }
      }
    }

    DateTime cur = DateTime.Now;
    // 600,000,000 ticks is 60 seconds, so the dialog appears only inside the double-purchase
    // window with more than a minute left, and only while doublePurchasesTime is still false.
    if (cur.Ticks > ProfileService.instance.purchasesData.doublePurchasesStartTime && cur.Ticks < ProfileService.instance.purchasesData.doublePurchasesEndTime - 600000000L &&
      !ProfileService.instance.purchasesData.doublePurchasesTime)
    {
      WindowPanelController wpc = WindowManager.instance.GetWindowController(WindowTypes.BonusPackWindow);
      // Waits frame by frame while a bonus pack window is open, so the dialog does not appear on
      // top of it.
      while (wpc != null && wpc.IsOpened)
      {
        yield return null;
      }

      wpc = WindowManager.instance.OpenWindow(WindowTypes.Dialog);
      (wpc.mainWindowScript as Dialog).InitAsOneButton(null, null, DialogButtonTextTypes.Ok, DialogTextTypes.double_bon);

      // The flag is set and saved right away so later runs of this check skip the dialog.
      ProfileService.instance.purchasesData.doublePurchasesTime = true;

      SaveLoader.Save();
    }
  }
}
