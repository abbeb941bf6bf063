using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// The Facebook wrapper the game talks to: AbstractFBWrapper's network calls made through the
/// Facebook SDK (FB) and its Graph API. Made on first use, on an object of its own that survives
/// scene loads.
/// </summary>
public class FBWrapper : AbstractFBWrapper
{
	static FBWrapper instance;

	const string permissions = "public_profile,user_friends,publish_actions";
	const string userFields = "id,first_name,name,picture";

	/// <summary>
	/// A friend's infinite-mode result is one Facebook score: the one-based level times this, plus
	/// the waves held (level 3 with 25 waves is 300025).
	/// </summary>
	public const long scoreLevelBase = 100000;

	public static FBWrapper Instance {
		get {
			if (instance == null) {
				GameObject go = new GameObject("FBWrapper");
				instance = go.AddComponent<FBWrapper>();
			}
			return instance;
		}
	}

	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	public override bool IsLoggedIn {
		get {
			return FB.IsLoggedIn;
		}
	}

	/// <summary>
	/// A session the SDK kept from an earlier run signs the player in again, so the login event
	/// can come from here (MainWorkflow subscribes before calling Init).
	/// </summary>
	public override void Init(Action<bool> callback = null) {
		FB.Init(() => {
			if (FB.IsLoggedIn) {
				LoadCurrentUser(null, callback);
			} else if (callback != null) {
				callback(true);
			}
		}, (bool isGameShown) => { FireHideUnityEvent(isGameShown); });
	}

	public override void Login(Action<bool> callback) {
		Login(null, callback);
	}

	public override void Login(string calledFromStr, Action<bool> callback) {
		FB.Login(permissions, (FBResult result) => {
			if (result.Error != null || !FB.IsLoggedIn) {
				FireLoginEvent(false, calledFromStr);
				callback(false);
				return;
			}
			LoadCurrentUser(calledFromStr, callback);
		});
	}

	/// <summary>
	/// The login counts once the player's own profile is loaded: CurrentUser is set first, as
	/// playing the game (as the friends are), so the player's own commander skills show.
	/// </summary>
	void LoadCurrentUser(string calledFromStr, Action<bool> callback) {
		LoadUserProfile("me", (bool status, IWFacebookUserEntity user) => {
			if (status) {
				user.isPlayingGame = true;
				_currentUser = user;
			}
			FireLoginEvent(status, calledFromStr);
			if (callback != null) {
				callback(status);
			}
		});
	}

	public override void Logout() {
		FB.Logout();
		_currentUser = new IWFacebookUserEntity();
		FireLogoutEvent();
	}

	public override void LoadUserProfile(string userId, Action<bool, IWFacebookUserEntity> callback) {
		FB.API("/" + userId + "?fields=" + userFields, HttpMethod.GET, (FBResult result) => {
			if (result.Error != null) {
				callback(false, new IWFacebookUserEntity());
				return;
			}
			callback(true, IWFacebookObjectParser.GetUserFromJson(result.Text));
		});
	}

	/// <summary>
	/// The friend bot is no Facebook user: its id answers the bot itself.
	/// </summary>
	public override void GetUser(string userId, Action<bool, IWFacebookUserEntity> handler) {
		if (userId == FriendBot.id) {
			handler(true, FriendBot);
			return;
		}
		LoadUserProfile(userId, handler);
	}

	/// <summary>
	/// The Graph answers only the friends who play the game, so each is marked as playing (the parser leaves them not
	/// playing; the commanders' list shows the bonuses only of friends who play).
	/// </summary>
	public override void GetFriends(Action<bool, List<IWFacebookUserEntity>> callback) {
		FB.API("/me/friends?fields=" + userFields, HttpMethod.GET, (FBResult result) => {
			if (result.Error != null) {
				callback(false, null);
				return;
			}
			List<IWFacebookUserEntity> friends = IWFacebookObjectParser.GetUsersFromJson(result.Text);
			for (int i = 0; i < friends.Count; i++) {
				IWFacebookUserEntity friend = friends[i];
				friend.isPlayingGame = true;
				friends[i] = friend;
			}
			callback(true, friends);
		});
	}

	/// <summary>
	/// The same list as GetFriends: the Graph's friends are the ones who play.
	/// </summary>
	public override void GetPlayingFriends(Action<bool, List<IWFacebookUserEntity>> callback) {
		GetFriends(callback);
	}

	public override void InviteFriends(string messageText, string titleText, Action<bool> callback) {
		FB.AppRequest(messageText, null, "", titleText, (FBResult result) => {
			callback(IsRequestSent(result));
		});
	}

	public override void InviteFriends(string userid, string messageText, string titleText, Action<bool> callback) {
		FB.AppRequest(messageText, new string[] { userid }, "", titleText, (FBResult result) => {
			callback(IsRequestSent(result));
		});
	}

	/// <summary>
	/// A sent request's reply names the request; a cancelled dialog's does not.
	/// </summary>
	static bool IsRequestSent(FBResult result) {
		if (result.Error != null) {
			return false;
		}
		Dictionary<string, object> reply = Json.Deserialize(result.Text) as Dictionary<string, object>;
		return reply != null && reply.ContainsKey("request");
	}

	public override void CheckPageLike(string pageId, Action<bool> callback) {
		FB.API("/me/likes/" + pageId, HttpMethod.GET, (FBResult result) => {
			if (result.Error != null) {
				callback(false);
				return;
			}
			List<object> likes = (Json.Deserialize(result.Text) as Dictionary<string, object>)["data"] as List<object>;
			callback(likes.Count > 0);
		});
	}

	/// <summary>
	/// An item is a request carrying the item id as its data, to the ids given or, with none, to
	/// every friend but the excluded ones; the callback gets the ids it went to.
	/// </summary>
	public override void SendItem(string itemID, string message, Action<bool, string[]> callback, string[] ids = null, string[] excludeIds = null) {
		if (ids == null && excludeIds != null) {
			GetFriends((bool status, List<IWFacebookUserEntity> friends) => {
				if (!status) {
					callback(false, new string[0]);
					return;
				}
				List<string> to = new List<string>();
				foreach (IWFacebookUserEntity friend in friends) {
					if (Array.IndexOf(excludeIds, friend.id) < 0) {
						to.Add(friend.id);
					}
				}
				SendItem(itemID, message, callback, to.ToArray());
			});
			return;
		}
		FB.AppRequest(message, ids, itemID, "", (FBResult result) => {
			if (!IsRequestSent(result)) {
				callback(false, new string[0]);
				return;
			}
			List<object> to = (Json.Deserialize(result.Text) as Dictionary<string, object>)["to"] as List<object>;
			string[] sentTo = new string[to.Count];
			for (int i = 0; i < to.Count; i++) {
				sentTo[i] = to[i].ToString();
			}
			callback(true, sentTo);
		});
	}

	public override void DeleteItem(IWFacebookItemEntity item, Action<bool> callback) {
		FB.API("/" + item.id, HttpMethod.DELETE, (FBResult result) => {
			callback(result.Error == null);
		});
	}

	/// <summary>
	/// The items (gifts) sent to the player: the requests waiting for them.
	/// </summary>
	public override void GetItemsList(Action<bool, List<IWFacebookItemEntity>> callback) {
		FB.API("/me/apprequests", HttpMethod.GET, (FBResult result) => {
			List<IWFacebookItemEntity> items = new List<IWFacebookItemEntity>();
			if (result.Error != null) {
				callback(false, items);
				return;
			}
			List<object> requests = (Json.Deserialize(result.Text) as Dictionary<string, object>)["data"] as List<object>;
			foreach (object request in requests) {
				IWFacebookItemEntity item = new IWFacebookItemEntity();
				item.id = IWFacebookObjectParser.GetObjectFromJson("id", request).ToString();
				item.data = Convert.ToString((request as Dictionary<string, object>)["data"]);
				item.message = Convert.ToString((request as Dictionary<string, object>)["message"]);
				item.fromId = IWFacebookObjectParser.GetObjectFromJson("from.id", request).ToString();
				item.fromName = IWFacebookObjectParser.GetObjectFromJson("from.name", request).ToString();
				items.Add(item);
			}
			callback(true, items);
		});
	}

	/// <summary>
	/// A feed post: the message goes out as the link's caption.
	/// </summary>
	public override void PostMessage(string message, string link, string linkName, string imageURL, string imageDescription, Action<bool> callback = null) {
		FB.Feed(link, linkName, message, imageDescription, imageURL, (FBResult result) => {
			if (callback != null) {
				callback(result.Error == null && result.Text.Contains("\"id\""));
			}
		});
	}

	public override void GetPageLikesCount(string pageId, Action<long> callback) {
		FB.API("/" + pageId + "?fields=likes", HttpMethod.GET, (FBResult result) => {
			if (result.Error != null) {
				callback(0);
				return;
			}
			callback(Convert.ToInt64((Json.Deserialize(result.Text) as Dictionary<string, object>)["likes"]));
		});
	}

	public override void PublishAction(string actionName, string objectName, string objectUrl, Action<bool> callback) {
		Dictionary<string, string> form = new Dictionary<string, string>() {
			{ objectName, objectUrl }
		};
		FB.API("/me/" + actionName, HttpMethod.POST, (FBResult result) => {
			callback(result.Error == null);
		}, form);
	}

	public override void FireEvent(string eventName, Dictionary<string, object> parameters = null, float valueToSum = 1.0f) {
		FB.AppEvents.LogEvent(eventName, valueToSum, parameters);
	}

	public override void LogPurchase(float price, string currency = "USD", Dictionary<string, object> parameters = null) {
		FB.AppEvents.LogPurchase(price, currency, parameters);
	}

	/// <summary>
	/// Posts the result as the player's score when it beats the one Facebook keeps (see
	/// scoreLevelBase). complType is not part of the score: the level already names it.
	/// </summary>
	public override void CheckAndUpdateScore(int level, int complType, int wavesCount, Action<bool> callBack = null) {
		long score = level * scoreLevelBase + wavesCount;
		FB.API("/me/scores", HttpMethod.GET, (FBResult result) => {
			if (result.Error != null) {
				if (callBack != null) {
					callBack(false);
				}
				return;
			}
			List<object> scores = (Json.Deserialize(result.Text) as Dictionary<string, object>)["data"] as List<object>;
			if (scores.Count > 0 && Convert.ToInt64((scores[0] as Dictionary<string, object>)["score"]) >= score) {
				if (callBack != null) {
					callBack(false);
				}
				return;
			}
			Dictionary<string, string> form = new Dictionary<string, string>() {
				{ "score", score.ToString() }
			};
			FB.API("/me/scores", HttpMethod.POST, (FBResult postResult) => {
				if (callBack != null) {
					callBack(postResult.Error == null);
				}
			}, form);
		});
	}

	/// <summary>
	/// Fills the profile's friends' results from the app's scores (the player's own score is not
	/// a friend's), then raises ScoresWasGotEvent.
	/// </summary>
	public override void GetScores() {
		FB.API("/app/scores?fields=score,user", HttpMethod.GET, (FBResult result) => {
			if (result.Error != null) {
				FireScoresWasGotEvent(false);
				return;
			}
			List<object> scores = (Json.Deserialize(result.Text) as Dictionary<string, object>)["data"] as List<object>;
			List<FriendsFacebookResultsElement> results = ProfileService.instance.friendFacebookResults.list;
			results.Clear();
			foreach (object entry in scores) {
				string userId = IWFacebookObjectParser.GetObjectFromJson("user.id", entry).ToString();
				if (userId == _currentUser.id) {
					continue;
				}
				long score = Convert.ToInt64((entry as Dictionary<string, object>)["score"]);
				FriendsFacebookResultsElement element = new FriendsFacebookResultsElement();
				element.userId = userId;
				element.level = (int)(score / scoreLevelBase);
				element.wavesCount = (int)(score % scoreLevelBase);
				results.Add(element);
			}
			FireScoresWasGotEvent(true);
		});
	}

	// Payments go through the store (IWIAPManager); Facebook's own payments answer "not paid".

	public override void PurchaseProduct(string productId, int quantity, string testCurrency, Action<bool, FBDeferredPayment> callback) {
		callback(false, null);
	}

	public override void GetProductsInfo(string[] productIds, Action<List<IWIAPProduct>> callback) {
		callback(new List<IWIAPProduct>());
	}

	public override void GetProductInfo(string productId, Action<bool, IWIAPProduct> callback) {
		callback(false, null);
	}

	public override void GetUserCurrency(Action<bool> callback) {
		callback(false);
	}

	public override void GetPaymentInfo(string paymentId, Action<bool, FBPaymentStatus> callback) {
		callback(false, null);
	}
}
