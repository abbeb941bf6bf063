/*
 * Runs the free-stars window. While the window is open it keeps a star balance label current, and
 * it grants a one-time 150-star reward for a Twitter post, a Facebook page like, telling a friend
 * or subscribing. Each reward is guarded by its own freeStarsData flag, which is set before the
 * stars are added and followed by an event and an Init call. Every button handler runs through
 * ConnectChecker.CheckAndDo first. The Facebook like is checked with CheckPageLike, either right
 * after login or when the app resumes from pause.
 */
using System;
using UnityEngine;

class GetStarsController : MainWindowScript 
{
	public tk2dTextMesh balanse;
	
	public tk2dSprite tournButton;
	
	public tk2dSprite twitterButton;
	public string twitterMessage;
	
	public tk2dSprite facebookButton;
	public tk2dSprite friendButton;
	public tk2dSprite subscribeButton;

    private static Action<bool> vk;

	/// <summary>
	/// Subscribing on open and unsubscribing on close stops the handler from running for a closed
	/// window. The direct call fills the label without waiting for a change event.
	/// </summary>
	protected override void OnChangeStateHandler(bool _isOpened, bool _isShown)
	{
		if (_isOpened)
		{
			EventDispatcher.instance.Subscribe(EventTypes.StarsCountChanged, StarsCountChanedHandler);
			StarsCountChanedHandler();
		}
		else
			EventDispatcher.instance.Unsubscribe(EventTypes.StarsCountChanged, StarsCountChanedHandler);
	}
	
	void StarsCountChanedHandler()
	{
		// Adding a char to a string concatenates them, giving the prefix, a space, then the count.
		balanse.text = '©' + " " + ProfileService.instance.commonData.stars.ToString();
	}

	public override void Init ()
	{
	}

	public void MoreGamesButtonClick()
	{
    }

	public void TournamentButtonClick()
	{
		ConnectChecker.CheckAndDo(delegate(bool res)
		{
			GameService.instance.mainWorkflow.FromLevelToTourn();
		});
	}
	
	public void TwitterButtonClick()
	{
        EventsService.Instance.LogEvent("tap_twitter_post_in_getstars");

        ConnectChecker.CheckAndDo(delegate(bool res1)
        {
			if(!IWTwitterApiManager.Instance.IsLoggedIn)
			{
				// When the user is logged out, the input dialog opens only after a successful
				// login, and a failed login ends the flow. Both paths pass TwitMessage as the
				// callback that receives the typed text.
				IWTwitterApiManager.Instance.Login(this.GetType().Name ,delegate(bool res) {
					if(res)
					{
						WindowPanelController inputDialogWindow = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new Vector3(0, 2000, -10));
						(inputDialogWindow.mainWindowScript as InputDialog).Init(InputDialog.InputType.Twitter, LanguageDispatcher.instance.GetString(twitterMessage), TwitMessage);
					}
				});
			}
			else
			{
				WindowPanelController inputDialogWindow = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new Vector3(0, 2000, -10));
				(inputDialogWindow.mainWindowScript as InputDialog).Init(InputDialog.InputType.Twitter, LanguageDispatcher.instance.GetString(twitterMessage), TwitMessage);

			}
        });
	}

	void TwitMessage(string s)
	{
        // Stars are granted only when the post succeeds and byTwitter is still false.
        IWTwitterApiManager.Instance.PostUpdate(s, delegate(bool a) {
        	// The tweet pays once, as the Facebook like does.
        	if(a && !ProfileService.instance.freeStarsData.byTwitter)
        	{
           		ProfileService.instance.freeStarsData.byTwitter = true;
           		ProfileService.instance.commonData.stars += 150;
        
          		EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new System.Collections.Generic.Dictionary<string, object>{{"summ", "150"}, {"target", "twit_in_getstars"}});
        
           	 	Init();
        	}
        
		});
		
	}
	
	public void FacebookButtonClick()
	{
		EventsService.Instance.LogEvent("tap_facebook_like_in_getstars");

        ConnectChecker.CheckAndDo(delegate(bool res1)
        {
            // A logged-in user is sent straight to the page, and OnApplicationPause then checks
            // the like when the app resumes. A logged-out user logs in first: an existing like
            // runs that check at once, otherwise the page opens.
            if (FBWrapper.Instance.IsLoggedIn)
            {
                Application.OpenURL("https://www.facebook.com/example.game.page");
			}
            else
			{
				FBWrapper.Instance.Login(this.GetType().Name ,delegate(bool resp) {
					if(resp)
					{
						FBWrapper.Instance.CheckPageLike("FACEBOOK_PAGE_ID", delegate(bool b) {
							if(b)
							{
								OnApplicationPause(false);
							}
							else
							{
								Application.OpenURL("https://www.facebook.com/example.game.page");
							}
						});
					}
				});
			}
        });
	}

	public void FriendButtonClick()
	{
		EventsService.Instance.LogEvent("tap_tellafriend_in_getstars");

        ConnectChecker.CheckAndDo(delegate(bool res1)
        {
            // The message is sent on every tap; only the reward is limited to once.
            MyEmail.SendFriendMessage();

            // Paid once, as the Facebook like is.
            if (ProfileService.instance.freeStarsData.byFriend)
                return;
            ProfileService.instance.freeStarsData.byFriend = true;
            ProfileService.instance.commonData.stars += 150;

            EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", "150" }, { "target", "tellafriend_in_getstars" } });

            Init();
        });
	}
	
	public void SubscribeButtonClick()
	{
		EventsService.Instance.LogEvent("tap_subscribe_in_getstars");


        ConnectChecker.CheckAndDo(delegate(bool res1)
        {
            MyEmail.SendNewsMessage();

            // Paid once, as the Facebook like is.
            if (ProfileService.instance.freeStarsData.bySubscribe)
                return;
            ProfileService.instance.freeStarsData.bySubscribe = true;
            ProfileService.instance.commonData.stars += 150;

            EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new System.Collections.Generic.Dictionary<string, object> { { "summ", "150" }, { "target", "subscribe_in_getstars" } });

            Init();
        });
	}
	
	/// <summary>
	/// Unity passes false on resume. While byFacebook is unset, a confirmed like sets the flag,
	/// adds 150 stars and refreshes the window. FacebookButtonClick also calls this directly.
	/// </summary>
	void OnApplicationPause(bool val)
	{
		if (!val && !ProfileService.instance.freeStarsData.byFacebook)
		{
			FBWrapper.Instance.CheckPageLike("FACEBOOK_PAGE_ID", delegate (bool b) {
				if (b) {
					ProfileService.instance.freeStarsData.byFacebook = true;
					
					ProfileService.instance.commonData.stars += 150;
					
					EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new System.Collections.Generic.Dictionary<string, object>{{"summ", "150"}, {"target", "facebook_like_in_getstars"}});
					
					Init ();
				}
			});
		}
	}
}
