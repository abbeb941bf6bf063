/*
 * Base MonoBehaviour for Facebook wrappers. Subclasses implement the abstract members for login,
 * friends, items, posting, payments and analytics, and raise the four public events through the
 * protected Fire helpers. The concrete code here loads profile pictures with a two-request
 * coroutine and builds a lazily created bot friend. It also sends a default share post through the
 * subclass's PostMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Facebook;
using UnityEngine;

public abstract class AbstractFBWrapper : MonoBehaviour, IFacebookWrapper
{
    public event Action<bool> OnLoginEvent;
	public event Action<bool> OnLogoutEvent;
	public event Action<bool> ScoresWasGotEvent;
	public event HideUnityDelegate HideUnityEvent;

	/// <summary>
	/// Subscribers are notified first; the analytics login event is logged only when calledFrom is
	/// given, so callers passing null notify listeners without logging.
	/// </summary>
	protected void FireLoginEvent(bool status, string calledFrom = null) {
        if (OnLoginEvent != null) {
            OnLoginEvent(status);
        }

		if(calledFrom != null) {
			EventsService.Instance.LogEvent(FlurryLogs.LoginFacebook, new Dictionary<string, object>() {
                { FlurryLogs.FromParam, calledFrom }
            });
		}
    }

    /// <summary>
    /// Logout listeners always receive true, because no failure status is passed in.
    /// </summary>
    protected void FireLogoutEvent() {
        if (OnLogoutEvent != null) {
            OnLogoutEvent(true);
        }
    }

	protected void FireScoresWasGotEvent(bool status, string calledFrom = null) {
		if (ScoresWasGotEvent != null) {
			ScoresWasGotEvent(status);
		}
	}

	protected void FireHideUnityEvent(bool status, string calledFrom = null) {
		if (HideUnityEvent != null) {
			HideUnityEvent(status);
		}
	}

    public const string TAG = "Unity:Deadstand:FBWrapper: ";

	/// <summary>
	/// Read-only view of _currentUser, which only subclasses assign; it stays null until they do.
	/// </summary>
	public IWFacebookUserEntity CurrentUser {
		get {
			return _currentUser;
		}
	}

	protected IWFacebookUserEntity _currentUser;

    /// <summary>
    /// The bot is rebuilt whenever its id is null or empty. Its level is copied from NetworkManager
    /// at that moment, so later player level changes show only after a rebuild.
    /// </summary>
    public IWFacebookUserEntity FriendBot {
		get {
			if (String.IsNullOrEmpty(_friendBot.id)) {
				_friendBot = new IWFacebookUserEntity("Emily", "bot", null, false);
				_friendBot.level = NetworkManager.Instance.GetPlayerLevel();
			}
			return _friendBot;
		}
	}

	public void GetAvatarById(string userId, Action<Texture2D> callback) {
		// The base URL comes from the FACEBOOK_GRAPH environment variable when set, else the
		// default. {1} is the base and {0} the user id, so id 42 gives base +
		// "42/picture?type=square&redirect=false". With redirect=false the reply is JSON holding
		// the image URL rather than the image itself.
		var avatarURL = String.Format("{1}{0}/picture?type=square&redirect=false", userId, Environment.GetEnvironmentVariable("FACEBOOK_GRAPH") ?? "http://graph.facebook.com/");
		StartCoroutine(FetchImageAtUrl(avatarURL, callback));
	}

	/// <summary>
	/// The link and image are fixed, while the title and description are looked up in the current
	/// language on each call.
	/// </summary>
	public void PostMessageWithDefaultImageAndLink(string message, Action<bool> callback = null) {
		PostMessage(
			message,
			"https://community.example/pages/dead-lands-reclaim-community",
			LanguageDispatcher.instance.GetString ("fb_share_title"),
			"https://awards.example/facebookawards/share.png",
			LanguageDispatcher.instance.GetString ("fb_share_description"),
			callback);
	}

	/// <summary>
	/// The first request fetches the picture metadata JSON and the second downloads the image at
	/// data.url. The callback gets null on a network error in either request or when the picture is
	/// the default silhouette. With a null callback nothing is fetched.
	/// </summary>
	IEnumerator FetchImageAtUrl(string url, Action<Texture2D> callback) {
		if (callback == null) {
			yield break;
		}
		WWW www = new WWW(url);
		yield return www;

		if (www.error != null) {
			Debug.Log("Error attempting to load profile image: " + www.error);
			callback(null);
			yield break;
		}

		var jsonData = MiniJSON.jsonDecode(www.text);	
		bool isSilhouette = (bool)IWFacebookObjectParser.GetObjectFromJson("data.is_silhouette", jsonData);
		// A silhouette means the user has no custom picture, so it is reported as null, the same
		// as a failure.
		if (isSilhouette) {
			callback(null);
			yield break;
		}
		url = IWFacebookObjectParser.GetObjectFromJson("data.url", jsonData).ToString();

		// The second request reuses url, now pointing at the actual image.
		www = new WWW(url);
		yield return www;

		if (www.error != null) {
			Debug.Log("Error attempting to load profile image: " + www.error);
			callback(null);
			yield break;
		}

		callback(www.texture);
	}

    public abstract bool IsLoggedIn {
        get;
    }

    public abstract void Init(Action<bool> callback);

    public abstract void Login(Action<bool> callback);

	public abstract void Login(string calledFromStr, Action<bool> callback);

    public abstract void Logout();

    public abstract void LoadUserProfile(string userId, Action<bool, IWFacebookUserEntity> callback);

    public abstract void GetFriends(Action<bool, List<IWFacebookUserEntity>> callback);

    public abstract void GetPlayingFriends(Action<bool, List<IWFacebookUserEntity>> callback);

    public abstract void InviteFriends(string messageText, string titleText, Action<bool> callback);

	public abstract void InviteFriends(string userid, string messageText, string titleText, Action<bool> callback);

	public abstract void CheckPageLike(string pageId, Action<bool> callback);

    public abstract void SendItem(string itemID, string message, Action<bool, string[]> callback, string[] ids = null, string[] excludeIds = null);

    /// <summary>
    /// Backing field for FriendBot; subclasses can also set it directly.
    /// </summary>
    protected IWFacebookUserEntity _friendBot;

    public abstract void DeleteItem(IWFacebookItemEntity item, Action<bool> callback);

    public abstract void GetItemsList(Action<bool, List<IWFacebookItemEntity>> callback);

    public abstract void PostMessage(string message, string link, string linkName, string imageURL, string imageDescription, Action<bool> callback = null);

	public abstract void GetPageLikesCount(string pageId, Action<long> callback);

	public abstract void PublishAction(string actionName, string objectName, string objectUrl, Action<bool> callback);

	public abstract void FireEvent(string eventName, Dictionary<string, object> parameters = null, float valueToSum = 1.0f);

    public abstract void LogPurchase(float price, string currency = "USD", Dictionary<string, object> parameters = null);

    public abstract void CheckAndUpdateScore(int level, int complType, int wavesCount, Action<bool> callBack);

	public abstract void GetUser(string userId, Action<bool, IWFacebookUserEntity> handler);

    public abstract void GetScores();

	public abstract void PurchaseProduct(string productId, int quantity, string testCurrency, Action<bool, FBDeferredPayment> callback);

	public abstract void GetProductsInfo(string[] productIds, Action<List<IWIAPProduct>> callback);

	public abstract void GetProductInfo(string productId, Action<bool, IWIAPProduct> callback);

	public abstract void GetUserCurrency(Action<bool> callback);

	public abstract void GetPaymentInfo(string paymentId, Action<bool, FBPaymentStatus> callback);
}
