/*
 * Closing screen of a tournament, with one row for the current user and one for a friend. Avatars
 * are fetched by id and applied when they arrive. The share buttons first pass a connection check,
 * log in to Facebook or Twitter if needed, and then open an input dialog prefilled with a message
 * naming the friend. When the window closes fully, the game returns from the level to the map.
 */
using UnityEngine;
using System.Collections.Generic;


internal class TournLeadWindow : MainWindowScript 
{
   
    /// <summary>
    /// Row 0 is the current user and row 1 the friend, so at least two rows are required.
    /// </summary>
    public List<TournamentEndLine> lines = new List<TournamentEndLine>();
    
	private IWFacebookUserEntity me;
 
	private IWFacebookUserEntity friend;

    public string twitterMessage;

    public string tellString;
    public tk2dTextMesh tellLabel;

    
    
    /// <summary>
    /// friend must not be null. A null friend id hides the friend row and leaves tellLabel
    /// unchanged. Each call adds another state-change subscription.
    /// </summary>
    public void Init(IWFacebookUserEntity _friend, int mePlace, int friendPlace)
	{
        me = FBWrapper.Instance.CurrentUser;

        friend = _friend;


        // The user's place goes through the row's Init, while the friend's place is written
        // straight to the label.
        lines[0].Init(mePlace);
		lines[0].name.text = me.nickName;
		lines[0].score.text = me.score.ToString();

        SetAvatar(me.id, 0);

	
        lines[1].gameObject.SetActive(friend.id != null);
  
        if(friend.id != null)
        {
            lines[1].name.text = friend.nickName;
            lines[1].score.text = friend.score.ToString();
            lines[1].place.text = friendPlace.ToString();

            SetAvatar(friend.id, 1);

            // tellString is a format string with {0} filled by the friend's nickname.
            tellLabel.text = string.Format(tellString, friend.nickName);

            
        }

        windowController.onChangeState += OnChangeStateHandler;
	}

    /// <summary>
    /// The texture arrives through a callback. A null texture leaves the row's icon as it was.
    /// </summary>
    void SetAvatar(string userId, int current)
    {
        FBWrapper.Instance.GetAvatarById(userId, delegate(Texture2D tex) {
          
            if (tex != null)
            {
                lines[current].SetIcon(tex);
            }
        });
    }



    protected override void OnChangeStateHandler(bool _isOpened, bool _isShown)
    {
        // Only a fully closed window, neither opened nor shown, triggers the return to the map.
        if (!_isOpened && !_isShown)
        {

            GameService.instance.mainWorkflow.FromLevelToMap();
        }
    }
    
	public void FacebookClick()
    {
        
        ConnectChecker.CheckAndDo(delegate(bool connected)
        {

            // When not logged in, the dialog waits for the login callback; a failed login opens
            // nothing.
            if (!FBWrapper.Instance.IsLoggedIn)
            {
                FBWrapper.Instance.Login(GetType().Name, delegate(bool status) {
                    // As in TwitterClick, the dialog opens once the login succeeds.
                    if (status)
                    {
                        // Both share buttons use the twitterMessage key for the prefilled text,
                        // formatted with the friend's nickname.
                        WindowPanelController dialog = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new Vector3(0f, 2000f, -10f));
                        (dialog.mainWindowScript as InputDialog).Init(InputDialog.InputType.Facebook, string.Format(LanguageDispatcher.instance.GetString(twitterMessage), friend.nickName), SendFacebookMessage);
                    }
                });


            }
            else
            {
                WindowPanelController dialog = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new Vector3(0f, 2000f, -10f));
                (dialog.mainWindowScript as InputDialog).Init(InputDialog.InputType.Facebook, string.Format(LanguageDispatcher.instance.GetString(twitterMessage), friend.nickName), SendFacebookMessage);
            }


        });
    }

    void SendFacebookMessage(string s)
    {
        FBWrapper.Instance.PostMessageWithDefaultImageAndLink(s, null);
    }

    public void TwitterClick()
    {


        // Same flow as FacebookClick, using the Twitter login and TwitMessage as the send
        // callback.
        ConnectChecker.CheckAndDo(delegate(bool connected)
        {
            if (!IWTwitterApiManager.Instance.IsLoggedIn)
            {
                IWTwitterApiManager.Instance.Login(GetType().Name, delegate(bool res)
                {
                    if (res)
                    {
                        WindowPanelController dialog = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new Vector3(0f, 2000f, -10f));
                        (dialog.mainWindowScript as InputDialog).Init(InputDialog.InputType.Twitter, string.Format(LanguageDispatcher.instance.GetString(twitterMessage), friend.nickName), TwitMessage);
                    }
                });

            }
            else
            {
                WindowPanelController dialog = WindowManager.instance.OpenWindow(WindowTypes.InputDialog, new Vector3(0f, 2000f, -10f));
                (dialog.mainWindowScript as InputDialog).Init(InputDialog.InputType.Twitter, string.Format(LanguageDispatcher.instance.GetString(twitterMessage), friend.nickName), TwitMessage);
            }

        });
    }



    /// <summary>
    /// Receives the text the user confirmed in the input dialog and posts it as a status update.
    /// </summary>
    void TwitMessage(string s)
    {
        
        IWTwitterApiManager.Instance.PostUpdate(s, delegate(bool a)
        {
            if (a)
            {
               
            }
        });
    }

}
