/*
 * Singleton MonoBehaviour that talks to the tournament server: each public method builds a query
 * or JSON body, starts a coroutine through one of three transport helpers, parses the JSON reply
 * and passes a result to the caller's callback. Plain reads go through Request. Writes go through
 * EncodedRequest, which appends a UTC timestamp, encrypts the body with a fresh AES key and wraps
 * that key with RSA. Position lookups use RequestWithEncodedResponse, which reverses that scheme
 * and rejects replies whose timestamp is too far off. Each parsing callback checks the reply's
 * status field for OK and still calls back with a default result when the request or status fails,
 * and the friend bot commander is read and upgraded locally through ProfileService.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class TournamentServerManager : MonoBehaviour
{
    /// <summary>
    /// Prefixed to the log lines written here so their origin is easy to filter.
    /// </summary>
    public const string TAG = "Unity:Deadstand:TournamentServerManager: ";
    /// <summary>
    /// Base URL that every request path is appended to; the environment variable overrides the
    /// built-in default.
    /// </summary>
    private static string host { get { return Environment.GetEnvironmentVariable("TOURNAMENT_SERVER") ?? "http://203.0.113.10:5001/api/"; } }

    /// <summary>
    /// Base64 IV used by both the AES encrypt and decrypt helpers; decryption only succeeds with
    /// the same IV the data was encrypted with.
    /// </summary>
    private static string aesSalt { get { return Environment.GetEnvironmentVariable("TOURNAMENT_AES_IV") ?? "AES_IV_BASE64_PLACEHOLDER"; } }

    /// <summary>
    /// RSA public key in .NET XML form, used only to wrap the per-request AES key in
    /// EncodedRequest.
    /// </summary>
    private static string rsaPublicKey { get { return Environment.GetEnvironmentVariable("TOURNAMENT_RSA_PUBLIC") ??
    @"<RSAKeyValue>
    <Modulus>RSA_PUBLIC_MODULUS_PLACEHOLDER</Modulus>
    <Exponent>AQAB</Exponent>
</RSAKeyValue>"; } }

    /// <summary>
    /// RSA private key in .NET XML form, used only to unwrap the AES key that arrives with encoded
    /// replies.
    /// </summary>
    private static string rsaPrivateKey { get { return Environment.GetEnvironmentVariable("TOURNAMENT_RSA_PRIVATE") ??
    @"<RSAKeyValue>   <Modulus>RSA_PRIVATE_MODULUS_PLACEHOLDER</Modulus>	<Exponent>AQAB</Exponent>	<P>RSA_P_PLACEHOLDER</P>	<Q>RSA_Q_PLACEHOLDER</Q>	<DP>RSA_DP_PLACEHOLDER</DP>	<DQ>RSA_DQ_PLACEHOLDER</DQ>	<InverseQ>RSA_INVERSEQ_PLACEHOLDER</InverseQ>	<D>RSA_D_PLACEHOLDER</D></RSAKeyValue>"; } }

    private static TournamentServerManager instance;

    /// <summary>
    /// Lazily created: the first access builds a new GameObject and attaches this component, so
    /// callers never need one placed in a scene.
    /// </summary>
    public static TournamentServerManager Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject{name="TournamentManager"};
                instance = go.AddComponent<TournamentServerManager>();
            }
            return instance;
        }
    }

	void Awake()
	{
		// Keeps the manager alive across scene loads, so pending request coroutines are not
		// stopped by a scene change.
		DontDestroyOnLoad(gameObject);
   }

    /// <summary>
    /// Fetches the current tournament and its top players; limit caps the rows asked for and last
    /// is sent as True or False by bool.ToString. The callback always gets a TournamentInfo with a
    /// non-null topPlayers list, left empty when the request or status fails.
    /// </summary>
    public void GetTournamentInfo(Action<TournamentInfo> callback, bool last = false, int limit = 4)
    {
        var uid = GetCurrentUserId();

        var query = "?player_fb_id=" + uid + "&limit=" + limit + "&last=" + last;
		StartCoroutine(Request("top.json" + query, (bool status, string response) =>
        {
            var tournament = new TournamentInfo();
            tournament.topPlayers = new List<IWFacebookUserEntity>();

            if (status)
            {                
                var data = MiniJSON.jsonDecode(response);
                // A reply that arrives but lacks status OK is logged through its message field and
                // reported as the empty tournament.
                if (!IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK"))
                {
                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                    callback(tournament);
                    return;
                }
                var topArray = IWFacebookObjectParser.GetObjectFromJson("top", data) as ArrayList;
                foreach (var item in topArray)
                {
                    var player = new IWFacebookUserEntity();
                    player.nickName = IWFacebookObjectParser.GetObjectFromJson("player.name", item).ToString();
                    player.id = IWFacebookObjectParser.GetObjectFromJson("player.facebook_id", item).ToString();
                    player.score = long.Parse(IWFacebookObjectParser.GetObjectFromJson("score", item).ToString());
                    // The avatar URL is the graph base, overridable through FACEBOOK_GRAPH,
                    // followed by the player's id and a square picture suffix.
                    player.avatarURL = (Environment.GetEnvironmentVariable("FACEBOOK_GRAPH") ?? "http://graph.facebook.com/") + player.id + "/picture?type=square";

                    tournament.topPlayers.Add(player);
                }
                tournament.id = int.Parse(IWFacebookObjectParser.GetObjectFromJson("tournament.id", data).ToString());
                // The league text is upper-cased before Enum.Parse, so it must then match a
                // TournamentLeague member name; an unknown name throws.
                tournament.league = (TournamentLeague)Enum.Parse(typeof(TournamentLeague), IWFacebookObjectParser.GetObjectFromJson("tournament.league", data).ToString().ToUpper());
                // map_index is 1-based in the reply: a map_index of 1 becomes LevelTypes value 0.
                tournament.level = (LevelTypes)(int.Parse(IWFacebookObjectParser.GetObjectFromJson("tournament.map_index", data).ToString()) - 1);

                // The fixed +00:00 suffix marks dates as UTC, which is why differences are taken
                // against DateTime.UtcNow.
                string pattern = "dd-MM-yyyy HH:mm:ss +00:00";
                string finishTime = IWFacebookObjectParser.GetObjectFromJson("tournament.finish_date", data).ToString();
                DateTime finishDate = DateTime.ParseExact(finishTime, pattern, null);

                // Whole seconds left: a finish 90 seconds ahead gives 90, and a tournament that
                // has already ended gives a negative count.
                tournament.secondsToFinish = Convert.ToInt32((finishDate - DateTime.UtcNow).TotalSeconds);

            }

            callback(tournament);
        }));
    }

    /// <summary>
    /// Submits a score through the encrypted channel; the callback reports only whether the HTTP
    /// request succeeded, not the server's status field.
    /// </summary>
    public void UpdateScore(long score, Action<bool> callback)
    {
        string uid = GetCurrentUserId();
        var parameters = new Dictionary<string, string> { { "player_fb_id", uid }, { "score", score.ToString() } };
        StartCoroutine(EncodedRequest("registerScore", MiniJSON.jsonEncode(parameters), (bool status, string content) =>
        {
            callback(status);
        }));
    }

    /// <summary>
    /// Reports the player's place in a tournament that has ended, at most once per tournament id;
    /// -1 means no position to show.
    /// </summary>
    public void GetLastTournamentPosition(Action<int> callback)
    {
        var uid = GetCurrentUserId();
        StartCoroutine(RequestWithEncodedResponse("playerPosition.json?player_fb_id=" + uid, (bool status, string response) =>
        {
            int position = -1;

            if (status)
            {
                var data = MiniJSON.jsonDecode(response);
                if (!IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK"))
                {
                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                    callback(position);
                    return;
                }
                position = int.Parse(IWFacebookObjectParser.GetObjectFromJson("position", data).ToString());
                var tournamentId = int.Parse(IWFacebookObjectParser.GetObjectFromJson("tournament.id", data).ToString());

                string pattern = "dd-MM-yyyy HH:mm:ss +00:00";
                string finishTime = IWFacebookObjectParser.GetObjectFromJson("tournament.finish_date", data).ToString();
                DateTime finishDate = DateTime.ParseExact(finishTime, pattern, null);
                // Both conditions are needed: after tournament 7 ends the first call passes on the
                // position and stores 7, and later calls see the stored 7 and give -1.
                if ((finishDate - DateTime.UtcNow).TotalSeconds < 0 && ProfileService.instance.tournInfo.lastTournId != tournamentId)
                {
                    ProfileService.instance.tournInfo.lastTournId = tournamentId;
                }
                else
                {
                    // Still-running or already-reported tournaments give -1, the same value used
                    // for failed requests.
                    position = -1;
                }
            }

            callback(position);
        }));
    }

    /// <summary>
    /// Same encrypted endpoint as GetLastTournamentPosition, but the position is passed on whatever
    /// the tournament's state, with -1 on failure.
    /// </summary>
    public void GetPlayerPosition(Action<int> callback)
    {
        var uid = GetCurrentUserId();
		StartCoroutine(RequestWithEncodedResponse("playerPosition.json?player_fb_id=" + uid, (bool status, string response) =>
        {
            int position = -1;

            if (status)
            {
                var data = MiniJSON.jsonDecode(response);
                if (!IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK"))
                {
                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                    callback(position);
                    return;
                }
                position = int.Parse(IWFacebookObjectParser.GetObjectFromJson("position", data).ToString());
            }

            callback(position);
        }));
    }

    /// <summary>
    /// Looks up whichever player holds the given position; on failure the callback gets the blank
    /// entity built from null and false arguments.
    /// </summary>
    public void GetPlayerAtPosition(int position, Action<IWFacebookUserEntity> callback)
    {
        var uid = GetCurrentUserId();
        var query = "?player_fb_id=" + uid + "&position=" + position;
        StartCoroutine(Request("playerAtPosition.json" + query, (bool status, string response) =>
        {
            var player = new IWFacebookUserEntity(null, null, null, false);

            if (status)
            {
                var data = MiniJSON.jsonDecode(response);
                if (!IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK"))
                {
                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                    callback(player);
                    return;
                }
                // Fields sit under a nested score object here, unlike the flat items of the top
                // list in GetTournamentInfo.
                player.score = long.Parse(IWFacebookObjectParser.GetObjectFromJson("score.score", data).ToString());
                player.nickName = IWFacebookObjectParser.GetObjectFromJson("score.player.name", data).ToString();
                player.id = IWFacebookObjectParser.GetObjectFromJson("score.player.facebook_id", data).ToString();
                player.avatarURL = (Environment.GetEnvironmentVariable("FACEBOOK_GRAPH") ?? "http://graph.facebook.com/") + player.id + "/picture?type=square";
            }

            callback(player);
        }));
    }

    /// <summary>
    /// Like GetTournamentInfo without the top list, but also fills secondsToStart, which is
    /// negative once the tournament has started.
    /// </summary>
    public void GetNearestTournament(Action<TournamentInfo> callback)
    {
        var uid = GetCurrentUserId();

        var query = "?player_fb_id=" + uid;
		StartCoroutine(Request("nearestTournament.json" + query, (bool status, string response) =>
        {
            TournamentInfo tournament = new TournamentInfo();
            tournament.topPlayers = new List<IWFacebookUserEntity>();
            if (status)
            {
                var data = MiniJSON.jsonDecode(response);
                if (!IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK"))
                {
                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                    callback(tournament);
                    return;
                }
                tournament.id = int.Parse(IWFacebookObjectParser.GetObjectFromJson("tournament.id", data).ToString());
                tournament.league = (TournamentLeague)Enum.Parse(typeof(TournamentLeague), IWFacebookObjectParser.GetObjectFromJson("tournament.league", data).ToString().ToUpper());
                tournament.level = (LevelTypes)(int.Parse(IWFacebookObjectParser.GetObjectFromJson("tournament.map_index", data).ToString()) - 1);

                string pattern = "dd-MM-yyyy HH:mm:ss +00:00";
                string finishTime = IWFacebookObjectParser.GetObjectFromJson("tournament.finish_date", data).ToString();
                DateTime finishDate = DateTime.ParseExact(finishTime, pattern, null);
                tournament.secondsToFinish = Convert.ToInt32((finishDate - DateTime.UtcNow).TotalSeconds);

                string startTime = IWFacebookObjectParser.GetObjectFromJson("tournament.start_date", data).ToString();
                DateTime startDate = DateTime.ParseExact(startTime, pattern, null);
                tournament.secondsToStart = Convert.ToInt32((startDate - DateTime.UtcNow).TotalSeconds);
            }

            callback(tournament);
        }));
    }

    /// <summary>
    /// Registers the player under their current nickname, sending NoName when it is null; success
    /// needs both a completed request and status OK.
    /// </summary>
    public void RegisterPlayerInGroup(Action<bool> callback)
    {
        var uid = GetCurrentUserId();
        string nickName = FBWrapper.Instance.CurrentUser.nickName ?? "NoName";
        var parameters = new Dictionary<string, string> { { "player_fb_id", uid }, { "name", nickName } };
        StartCoroutine(EncodedRequest("registerPlayerInGroup", MiniJSON.jsonEncode(parameters), (bool status, string content) =>
        {
            if (status)
            {
                var data = MiniJSON.jsonDecode(content);
                bool ok = IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK");
                if (!ok)
                {

                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                }
                // Turns a transport success into failure when the status is not OK, so the caller
                // gets one combined flag.
                status = ok;
            }
            callback(status);
        }));
    }

    /// <summary>
    /// Builds TowerCommanders for the given friends: those in the reply get their three bonus
    /// levels from it, the rest keep default levels, and the id bot is replaced by the locally
    /// stored friend bot commander at the head of the list.
    /// </summary>
    public void LoadTowerCommanders(List<IWFacebookUserEntity> friends, Action<List<TowerCommander>> callback)
    {
        var friendsMap = new Dictionary<string, IWFacebookUserEntity>();
        // Ids not yet matched by a reply item; whatever remains after parsing gets a fallback
        // commander, so a failed request still yields one commander per friend.
        var notLoadedCommandersIds = new HashSet<string>();
        var ids = new StringBuilder("[");
        foreach (var friend in friends)
        {
            ids.Append("\"" + friend.id + "\",");
            // Dictionary.Add throws on a repeated id, so the friends list must not contain
            // duplicates.
            friendsMap.Add(friend.id, friend);
            notLoadedCommandersIds.Add(friend.id);
        }
        // Overwrites the trailing comma with a closing bracket: ids a and b give ["a","b"]; with
        // no friends the lone [ is overwritten and only ] is sent.
        ids[ids.Length - 1] = ']';

        var query = "?ids=" + ids.ToString();
        StartCoroutine(Request("towerCommanders.json" + query, (bool status, string response) =>
        {
            var commanders = new List<TowerCommander>();
            if (status)
            {                
                var data = MiniJSON.jsonDecode(response);
                if (!IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK"))
                {
                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                }
                else
                {
                    var items = IWFacebookObjectParser.GetObjectFromJson("tower_commanders", data) as ArrayList;
                    foreach (var item in items)
                    {
                        var id = IWFacebookObjectParser.GetObjectFromJson("facebook_id", item).ToString();
                        // Each returned facebook_id must be one of the ids sent, or this lookup
                        // throws KeyNotFoundException.
                        var commander = new TowerCommander(friendsMap[id]);
                        commander.fireRateBonusLevel = int.Parse(IWFacebookObjectParser.GetObjectFromJson("firerate_bonus", item).ToString());
                        commander.damageBonusLevel = int.Parse(IWFacebookObjectParser.GetObjectFromJson("damage_bonus", item).ToString());
                        commander.rangeBonusLevel = int.Parse(IWFacebookObjectParser.GetObjectFromJson("range_bonus", item).ToString());
                        notLoadedCommandersIds.Remove(id);
                        commanders.Add(commander);
                    }
                }
            }

            foreach (var notLoadedId in notLoadedCommandersIds){
				if("bot".Equals(notLoadedId)){
					// The bot's levels come from ProfileService rather than the reply, and it is
					// inserted at index 0 so it leads the list.
					commanders.Insert(0, GetFriendBotCommander());
					continue;
				}
                commanders.Add(new TowerCommander(friendsMap[notLoadedId]));
            }

            callback(commanders);
        }));
    }

    /// <summary>
    /// Fetches name and game_progress for the given friends, sending ids as the same JSON array as
    /// LoadTowerCommanders; failures give an empty list and only players in the reply are returned.
    /// </summary>
    public void LoadPlayers(List<IWFacebookUserEntity> friends, Action<List<IWFacebookUserEntity>> callback)
    {
        var ids = new StringBuilder("[");
        foreach (var friend in friends)
        {
            ids.Append("\""+friend.id+"\",");
        }
        ids[ids.Length - 1] = ']';

        var query = "?ids=" + ids.ToString();
        StartCoroutine(Request("players.json" + query, (bool status, string response) =>
        {
            var players = new List<IWFacebookUserEntity>();
            if (status)
            {
                var data = MiniJSON.jsonDecode(response);
                if (!IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK"))
                {
                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                }
                else
                {
                    var items = IWFacebookObjectParser.GetObjectFromJson("players", data) as ArrayList;
                    foreach (var item in items)
                    {
                        var player = new IWFacebookUserEntity();
                        player.id = IWFacebookObjectParser.GetObjectFromJson("facebook_id", item).ToString();
                        player.nickName = IWFacebookObjectParser.GetObjectFromJson("name", item).ToString();
                        player.gameProgress = int.Parse(IWFacebookObjectParser.GetObjectFromJson("game_progress", item).ToString());
                        players.Add(player);
                    }
                }
            }

            callback(players);
        }));
    }

    public void UpgradeTowerCommander(string facebookId, string attributeName, int newValue, Action<bool> callback)
    {
		// For the bot the change is applied and saved locally, and the callback fires at once with
		// true without any request.
		if ("bot".Equals(facebookId))
		{
			UpgradeFriendBotCommander(attributeName, newValue);
			callback(true);
			return;
		}		
        var parameters = new Dictionary<string, string> { { "facebook_id", facebookId }, { "attribute_name", attributeName }, { "new_value", newValue.ToString() } };
        StartCoroutine(EncodedRequest("upgradeTowerCommander", MiniJSON.jsonEncode(parameters), (bool status, string content) =>
        {
            if (status)
            {
                var data = MiniJSON.jsonDecode(content);
                bool ok = IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK");
                if (!ok)
                {
                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                }
                status = ok;
            }
            callback(status);
        }));
    }

	static Dictionary<string, int> rp;

	public TowerCommander GetFriendBotCommander()
	{
		var commander = new TowerCommander(FBWrapper.Instance.FriendBot);
		commander.fireRateBonusLevel = ProfileService.instance.friendBotInfo.firerateBonusLevel;
		commander.damageBonusLevel = ProfileService.instance.friendBotInfo.damageBonusLevel;
		commander.rangeBonusLevel = ProfileService.instance.friendBotInfo.rangeBonusLevel;
		return commander;
	}

	public void UpgradeFriendBotCommander(string attributeName, int newValue)
	{
		// An unrecognised attribute name changes nothing, but the profile is still saved.
		switch(attributeName)
		{
		case "firerate_bonus":
			ProfileService.instance.friendBotInfo.firerateBonusLevel = newValue;
			break;
		case "damage_bonus":
			ProfileService.instance.friendBotInfo.damageBonusLevel = newValue;
			break;
		case "range_bonus":
			ProfileService.instance.friendBotInfo.rangeBonusLevel = newValue;
			break;
		}
		SaveLoader.Save();
	}

    /// <summary>
    /// Sends levelIndex as game_progress with the user's id and nickname; when not logged in the
    /// callback gets false at once and no request is made.
    /// </summary>
    public void RegisterGameProgress(int levelIndex, Action<bool> callback)
    {
        if (!FBWrapper.Instance.IsLoggedIn)
        {
            callback(false);
            return;
        }

        var parameters = new Dictionary<string, string> { { "player_fb_id", FBWrapper.Instance.CurrentUser.id }, { "name", FBWrapper.Instance.CurrentUser.nickName }, { "game_progress", levelIndex.ToString() } };

        StartCoroutine(EncodedRequest("registerPlayerProgress", MiniJSON.jsonEncode(parameters), (bool status, string content) =>
        {
            if (status)
            {
                var data = MiniJSON.jsonDecode(content);
                bool ok = IWFacebookObjectParser.GetObjectFromJson("status", data).ToString().Equals("OK");
                if (!ok)
                {
                    Debug.Log(TAG + IWFacebookObjectParser.GetObjectFromJson("message", data).ToString());
                }
                status = ok;
            }
            callback(status);
        }));
    }

    private string GetCurrentUserId()
    {
        // Read on every call, so each request carries whoever is logged in when it is made.
        return FBWrapper.Instance.CurrentUser.id;
    }

    /// <summary>
    /// GETs a URL whose reply uses the same layout as EncodedRequest's body: base64 AES ciphertext,
    /// the ---AES--- separator, then the base64 RSA-wrapped AES key. The key is unwrapped with the
    /// private key, the content decrypted as UTF-8, and the embedded timestamp checked before the
    /// plaintext is passed on.
    /// </summary>
    private IEnumerator RequestWithEncodedResponse(string url, Action<bool, string> completionHandler)
    {
        var requestUrl = host + url;
        // EscapeUriString percent-encodes characters such as quotes and spaces in the query while
        // leaving ?, & and = as they are.
        var request = new WWW(Uri.EscapeUriString(requestUrl));
        yield return request;

        if (request.error != null)
        {
            Debug.Log(TAG + request.error);
            completionHandler(false, request.error);
            yield break;
        }

        // After the split, the first part is the ciphertext and the second the wrapped AES key.
        string[] res = request.text.Split(new string[] { "---AES---" }, StringSplitOptions.None);

        // decrypt

        var encryptedContent = Convert.FromBase64String(res[0]);
        var encryptedAesKey = Convert.FromBase64String(res[1]);

        var rsa = new RSACryptoServiceProvider();
        rsa.FromXmlString(rsaPrivateKey);

        // true selects OAEP padding, matching the Encrypt call in EncodedRequest.
        var aesKey = rsa.Decrypt(encryptedAesKey, true);

        byte[] rgbIV = Convert.FromBase64String(aesSalt);

        // AesManaged defaults to CBC mode with PKCS7 padding, and the unwrapped key's length picks
        // the AES variant.
        var aes = new AesManaged().CreateDecryptor(aesKey, rgbIV);
        
        var contentBytes = aes.TransformFinalBlock(encryptedContent, 0, encryptedContent.Length);
        string content = Encoding.UTF8.GetString(contentBytes);

        // check timestamp - prevent replay attacks

        string pattern = "dd-MM-yyyy HH:mm:ss +00:00";
        int timestampIndex = content.IndexOf("timestamp");
        // Assumes the value starts 13 characters after the word timestamp begins, which fits the
        // key, a closing quote, a colon, one space and an opening quote, and reads exactly
        // pattern.Length, 26 characters.
        string timestampStr = content.Substring(timestampIndex + 13, pattern.Length);
        DateTime timestamp = DateTime.ParseExact(timestampStr, pattern, null);
        // A reply stamped 12 minutes ago gives a delta of 12 and is rejected; one stamped 3
        // minutes ahead gives -3 and passes.
        double delta = (DateTime.UtcNow - timestamp).TotalMinutes;
        // Within 10 minutes either way: the device clock may be a little behind the server's.
        if (Math.Abs(delta) > 10)
        {
            Debug.Log(TAG + "Invalid timestamp");
            completionHandler(false, "Invalid timestamp");
            yield break;
        }

        Debug.Log(TAG + content);
        completionHandler(true, content);
    }

    /// <summary>
    /// Encrypts a JSON object and POSTs it: a timestamp field is appended, the UTF-8 bytes are
    /// AES-encrypted with a random 16-byte key, and that key is RSA-encrypted with the public key.
    /// The reply comes back as plain text.
    /// </summary>
    private IEnumerator EncodedRequest(string url, string jsonData, Action<bool, string> completionHandler)
    {
        Debug.Log("EncodedRequest: " + url + " " + jsonData);
        string timestamp = DateTime.UtcNow.ToString("dd-MM-yyyy HH:mm:ss +00:00");
        // Drops the closing brace and re-closes after the timestamp: {"score":"5"} becomes
        // {"score":"5", "timestamp":"..."}, so jsonData must be a JSON object ending in }.
        jsonData = jsonData.Substring(0, jsonData.Length - 1) + ", \"timestamp\":\"" + timestamp + "\"}";

        var content = Encoding.UTF8.GetBytes(jsonData);

        var aesKey = new Byte[16];
        var random = new RNGCryptoServiceProvider();
        // A new random key for each request, so no two requests share an AES key; 16 bytes gives
        // AES-128.
        random.GetBytes(aesKey);

        var rsa = new RSACryptoServiceProvider();
        rsa.FromXmlString(rsaPublicKey);

        // true selects OAEP padding, the same mode RequestWithEncodedResponse decrypts with.
        var encryptedAesKey = rsa.Encrypt(aesKey, true);

        byte[] rgbIV = Convert.FromBase64String(aesSalt);

        var aes = new AesManaged().CreateEncryptor(aesKey, rgbIV);

        var encryptedContent = aes.TransformFinalBlock(content, 0, content.Length);
        var contentStr = System.Convert.ToBase64String(encryptedContent);
        var aesStr = Convert.ToBase64String(encryptedAesKey);

        // Same layout that RequestWithEncodedResponse splits: ciphertext, separator, wrapped key.
        var data = contentStr + "---AES---" + aesStr;

        var requestUrl = host + url;

        // Passing a body makes WWW send a POST instead of a GET.
        var request = new WWW(Uri.EscapeUriString(requestUrl), Encoding.UTF8.GetBytes(data));

        yield return request;
        bool error = request.error != null;
        Debug.Log(TAG + (error ? request.error : request.text));
        // Only transport errors count as failure here; callers check the status field themselves.
        completionHandler(!error, error ? request.error : request.text);
    }

    /// <summary>
    /// Plain GET: the callback gets true and the body, or false and the error text, and errors are
    /// logged with the full URL.
    /// </summary>
    private IEnumerator Request(string url, Action<bool, string> completionHandler)
    {
        var requestUrl = host + url;
        var request = new WWW(Uri.EscapeUriString(requestUrl));
        yield return request;
        bool error = request.error != null;
        Debug.Log(TAG + (error ? request.error + " (" + host + url + ")" : request.text));
        completionHandler(!error, error ? request.error : request.text);
    }
}
