// Stand-in for the Facebook SDK's FB: signs in one local player and answers Graph requests about the player, friends, scores, pages and requests from facebook.json beside this library, as JSON text in the SDK's shapes.
//
// Every call answers at once, through the callback. Graph paths answered (leading "/" and "?..." ignored; "me" is the player):
//   GET me, GET <user id>                the user: id, first_name, name, picture.data.url/is_silhouette
//   GET me/friends                       {"data": [friends who installed the game]};  GET me/invitable_friends: the others
//   GET <app or any id>/scores           {"data": [{"user": {id, name}, "score": N}, ...]} best first (friends and the player);
//   GET me/scores                        the player's own;  POST me/scores (form "score") sets it: {"success": true}
//   GET me/apprequests                   {"data": [requests]};  DELETE <request id> removes one: {"success": true}
//   GET me/likes/<page id>               {"data": [the page]} if the player likes it, else {"data": []}
//   GET <page id>                        {"id", "name", "likes"}
//   POST me/<feed or an action>          a post or published action: {"id": new id}
// Anything about the player before Login, or an unknown path, answers an error (FBResult.Error) in the Graph's error shape.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using Facebook.MiniJSON;
using UnityEngine;

public static class FB
{
	private static Dictionary<string, object> data;
	private static int lastId;

	public static bool IsInitialized { get; private set; }

	public static bool IsLoggedIn { get; private set; }

	// The signed-in player's id; "" before Login.
	public static string UserId { get; private set; } = "";

	public static string AccessToken { get; private set; } = "";

	// The player's posts other than scores (open graph actions such as "get"), each as "action {form}", for the run.
	public static readonly List<string> Posted = new List<string>();

	// Facebook asks the game to hide while its dialogs are up; the stand-in shows no dialog, so it never calls this.
	private static HideUnityDelegate onHideUnity;

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		FB.onHideUnity = onHideUnity;
		Load();
		GraphPictures.Start();
		IsInitialized = true;
		Debug.Log("FB: initialised");
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	public static void Login(string scope, FacebookDelegate callback = null)
	{
		Load();
		IsLoggedIn = true;
		UserId = Convert.ToString(Me()["id"]);
		AccessToken = "local-access-token";
		Debug.Log("FB: logged in as " + UserId + " (" + scope + ")");
		Answer(callback, new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", UserId }, { "access_token", AccessToken } });
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = "";
		AccessToken = "";
		Debug.Log("FB: logged out");
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Load();
		string path = query.Split('?')[0].Trim('/');
		string[] parts = path.Split('/');
		if (parts[0] == "me" && !IsLoggedIn)
		{
			Error(callback, "OAuthException", "An active access token must be used to query information about the current user.");
			return;
		}
		object answer = method == HttpMethod.GET ? Get(parts) : method == HttpMethod.POST ? Post(parts, formData) : Delete(parts);
		if (answer == null)
		{
			Error(callback, "GraphMethodException", "Unsupported " + method + " request: " + query);
			return;
		}
		Answer(callback, answer);
	}

	// The requests sent, in order: "title: message (data) to id,id,...".
	public static readonly List<string> AppRequests = new List<string>();

	// The request dialog: sends to the ids given, or, with none, to every friend. Answers {"request": id, "to": [ids]}.
	public static void AppRequest(string message, string[] to = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Load();
		if (!IsLoggedIn)
		{
			Error(callback, "OAuthException", "An active access token must be used.");
			return;
		}
		List<object> ids = to != null ? to.Cast<object>().ToList() : Friends().Select(f => f["id"]).ToList();
		string request = NewId();
		AppRequests.Add(title + ": " + message + " (" + data + ") to " + string.Join(",", ids));
		Debug.Log("FB: app request " + request + " '" + title + "': '" + message + "' (" + data + ") to " + string.Join(",", ids));
		Answer(callback, new Dictionary<string, object> { { "request", request }, { "to", ids } });
	}

	// The share dialog: posts to the player's wall. Answers {"id": post id}.
	public static void Feed(string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", FacebookDelegate callback = null)
	{
		if (!IsLoggedIn)
		{
			Error(callback, "OAuthException", "An active access token must be used.");
			return;
		}
		string id = UserId + "_" + NewId();
		Debug.Log("FB: feed post " + id + ": " + linkName + " " + link + " '" + linkDescription + "'");
		Answer(callback, new Dictionary<string, object> { { "id", id } });
	}

	// App events: nothing is sent; each is logged and kept in Logged (as the line logged, without "FB: ").
	public static class AppEvents
	{
		public static readonly List<string> Logged = new List<string>();

		public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Keep("app event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + (parameters != null ? " " + Json.Serialize(parameters) : ""));
		}

		public static void LogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null)
		{
			Keep("app purchase " + logPurchase + " " + currency + (parameters != null ? " " + Json.Serialize(parameters) : ""));
		}

		private static void Keep(string line)
		{
			Logged.Add(line);
			Debug.Log("FB: " + line);
		}
	}

	private static object Get(string[] parts)
	{
		if (parts.Length == 1)
		{
			Dictionary<string, object> user = User(parts[0]);
			if (user != null)
			{
				return user;
			}
			object page;
			if (!Table("pages").TryGetValue(parts[0], out page))
			{
				return null;
			}
			Dictionary<string, object> answer = new Dictionary<string, object>((Dictionary<string, object>)page);
			answer["id"] = parts[0];
			return answer;
		}
		if (parts[0] == "me" && parts[1] == "friends")
		{
			return List(Friends().Where(f => Installed(f)).Select(Public));
		}
		if (parts[0] == "me" && parts[1] == "invitable_friends")
		{
			return List(Friends().Where(f => !Installed(f)).Select(Public));
		}
		if (parts[1] == "scores")
		{
			Dictionary<string, object> scores = Table("scores");
			IEnumerable<Dictionary<string, object>> players = parts[0] == "me" ? new List<Dictionary<string, object>> { Me() } : new[] { Me() }.Concat(Friends());
			return List(players
				.Where(p => scores.ContainsKey(Convert.ToString(p["id"])))
				.Select(p => new Dictionary<string, object> {
					{ "user", new Dictionary<string, object> { { "id", p["id"] }, { "name", p["name"] } } },
					{ "score", Convert.ToInt64(scores[Convert.ToString(p["id"])]) } })
				.OrderByDescending(s => (long)s["score"]));
		}
		if (parts[0] == "me" && parts[1] == "apprequests")
		{
			return List(Array("apprequests").Cast<Dictionary<string, object>>());
		}
		if (parts[0] == "me" && parts[1] == "likes" && parts.Length == 3)
		{
			bool liked = Array("likes").Contains(parts[2]);
			Dictionary<string, object> page = Get(new[] { parts[2] }) as Dictionary<string, object>;
			return List(liked && page != null ? new[] { page } : new Dictionary<string, object>[0]);
		}
		return null;
	}

	private static object Post(string[] parts, Dictionary<string, string> formData)
	{
		if (parts[0] == "me" && parts.Length == 2 && parts[1] == "scores")
		{
			string score;
			if (formData == null || !formData.TryGetValue("score", out score))
			{
				return null;
			}
			Table("scores")[UserId] = long.Parse(score);
			Debug.Log("FB: score of " + UserId + " set to " + score);
			return new Dictionary<string, object> { { "success", true } };
		}
		if (parts[0] == "me" && parts.Length == 2)
		{
			string id = NewId();
			Posted.Add(parts[1] + (formData != null ? " " + Json.Serialize(formData) : ""));
			Debug.Log("FB: posted " + parts[1] + " " + id + (formData != null ? " " + Json.Serialize(formData) : ""));
			return new Dictionary<string, object> { { "id", id } };
		}
		return null;
	}

	private static object Delete(string[] parts)
	{
		List<object> requests = Array("apprequests");
		object request = requests.FirstOrDefault(r => Convert.ToString(((Dictionary<string, object>)r)["id"]) == parts[0]);
		if (parts.Length != 1 || request == null)
		{
			return null;
		}
		requests.Remove(request);
		Debug.Log("FB: deleted request " + parts[0]);
		return new Dictionary<string, object> { { "success", true } };
	}

	private static Dictionary<string, object> User(string id)
	{
		if (id == "me")
		{
			return Me();
		}
		return new[] { Me() }.Concat(Friends()).Where(u => Convert.ToString(u["id"]) == id).Select(Public).FirstOrDefault();
	}

	private static Dictionary<string, object> Me()
	{
		return (Dictionary<string, object>)data["me"];
	}

	private static IEnumerable<Dictionary<string, object>> Friends()
	{
		return Array("friends").Cast<Dictionary<string, object>>();
	}

	private static bool Installed(Dictionary<string, object> user)
	{
		object installed;
		return user.TryGetValue("installed", out installed) && true.Equals(installed);
	}

	// A user as the Graph shows it to others: without the data file's own "installed" mark.
	private static Dictionary<string, object> Public(Dictionary<string, object> user)
	{
		return user.Where(p => p.Key != "installed").ToDictionary(p => p.Key, p => p.Value);
	}

	private static Dictionary<string, object> List(IEnumerable<Dictionary<string, object>> items)
	{
		return new Dictionary<string, object> { { "data", items.Cast<object>().ToList() } };
	}

	private static Dictionary<string, object> Table(string name)
	{
		return (Dictionary<string, object>)data[name];
	}

	private static List<object> Array(string name)
	{
		return (List<object>)data[name];
	}

	private static string NewId()
	{
		lastId++;
		return "1000" + lastId.ToString("D8");
	}

	private static void Answer(FacebookDelegate callback, object answer)
	{
		if (callback != null)
		{
			callback(new FBResult(Json.Serialize(answer), null));
		}
	}

	private static void Error(FacebookDelegate callback, string type, string message)
	{
		Debug.Log("FB: " + type + ": " + message);
		if (callback != null)
		{
			Dictionary<string, object> error = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message }, { "type", type } } } };
			callback(new FBResult(Json.Serialize(error), type + ": " + message));
		}
	}

	// The data file is read once per run: the player, friends, scores, pages, liked pages and received requests.
	private static void Load()
	{
		if (data != null)
		{
			return;
		}
		string file = Path.Combine(Path.GetDirectoryName(typeof(FB).Assembly.Location), "Facebook", "facebook.json");
		data = (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(file));
	}
}
