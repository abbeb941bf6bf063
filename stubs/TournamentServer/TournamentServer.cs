// Stand-in for the game's tournament server (tournaments, their groups and scores, the players' game progress and tower commanders): a plain HTTP server on 127.0.0.1 that keeps them in memory, seeded from tournament.json beside this library.
//
// Start() listens on a free port once per run and sets the settings TournamentServerManager reads: TOURNAMENT_SERVER, its
// base address (http://127.0.0.1:PORT/api/), and the keys of the game's protocol, made for the stand-in at start:
// TOURNAMENT_RSA_PUBLIC (the server's public key: the game encrypts a request's AES key with it), TOURNAMENT_RSA_PRIVATE
// (the game's private key: it decrypts the AES key of an encrypted response) and TOURNAMENT_AES_IV (the AES IV, base64).
// A request body or an encrypted response is "base64(AES-CBC(json))---AES---base64(RSA-OAEP(AES key))"; an encrypted
// response starts with "timestamp": "dd-MM-yyyy HH:mm:ss +00:00", the server's time (shifted by TimestampShift).
//
// tournament.json: players {facebook_id, name, game_progress}, tower_commanders {facebook_id, firerate_bonus, damage_bonus,
// range_bonus}, and tournaments {id, league, map_index, start_hours, finish_hours (hours from Reset), groups: lists of
// {facebook_id, score}}. The current tournament has started and not finished; a player's last one is the latest he is in.
// Answered (each answer has "status": "OK", or "ERROR" with a "message"):
//   GET top.json?player_fb_id&limit&last     top [{player {name, facebook_id}, score}] of the player's group, best first, and
//                                             tournament {id, league, map_index, start_date, finish_date}: the current
//                                             tournament, or with last=True the player's last one
//   GET playerPosition.json?player_fb_id     (encrypted) position in the group of the player's last tournament, tournament
//   GET playerAtPosition.json?player_fb_id&position   score {score, player {name, facebook_id}} in the current group
//   GET nearestTournament.json               tournament: the current one, else the next to start
//   POST registerPlayerInGroup {player_fb_id, name}   puts the player in a group (of 10 at most) of the current tournament
//   POST registerScore {player_fb_id, score}          keeps the player's best score in the current tournament
//   POST registerPlayerProgress {player_fb_id, name, game_progress}
//   POST upgradeTowerCommander {facebook_id, attribute_name, new_value}
//   GET players.json?ids=[...]               players [{facebook_id, name, game_progress}] of the ids it knows
//   GET towerCommanders.json?ids=[...]       tower_commanders [{facebook_id, firerate_bonus, damage_bonus, range_bonus}]
// Anything else answers 404.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class TournamentServer
{
	private const string DatePattern = "dd-MM-yyyy HH:mm:ss +00:00";
	private const int GroupSize = 10;

	private static HttpListener listener;
	private static RSA serverKey;
	private static RSA gameKey;
	private static byte[] iv;
	private static DateTime startTime;

	public static string Url { get; private set; }

	// What the server keeps (tournament.json as read, changed by the requests); Reset reads the file again.
	public static Hashtable Data { get; private set; }

	// Added to the server's clock in the timestamp of encrypted responses (a stale or future answer).
	public static TimeSpan TimestampShift;

	// What the server was asked, in order (path and query).
	public static readonly System.Collections.Generic.List<string> Requests = new System.Collections.Generic.List<string>();

	public static string Start()
	{
		if (listener != null)
		{
			return Url;
		}
		Reset();
		serverKey = RSA.Create(2048);
		gameKey = RSA.Create(2048);
		iv = RandomNumberGenerator.GetBytes(16);
		Environment.SetEnvironmentVariable("TOURNAMENT_RSA_PUBLIC", serverKey.ToXmlString(false));
		Environment.SetEnvironmentVariable("TOURNAMENT_RSA_PRIVATE", gameKey.ToXmlString(true));
		Environment.SetEnvironmentVariable("TOURNAMENT_AES_IV", Convert.ToBase64String(iv));
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/api/";
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		listener.BeginGetContext(Answer, null);
		Environment.SetEnvironmentVariable("TOURNAMENT_SERVER", Url);
		return Url;
	}

	// Back to tournament.json, with its hours counted from now.
	public static void Reset()
	{
		string file = Path.Combine(Path.GetDirectoryName(typeof(TournamentServer).Assembly.Location), "TournamentServer", "tournament.json");
		lock (Requests)
		{
			Data = (Hashtable)MiniJSON.jsonDecode(File.ReadAllText(file));
			startTime = DateTime.UtcNow;
			TimestampShift = TimeSpan.Zero;
			Requests.Clear();
		}
	}

	private static void Answer(IAsyncResult result)
	{
		HttpListenerContext context = listener.EndGetContext(result);
		listener.BeginGetContext(Answer, null);
		string path = context.Request.Url.AbsolutePath.Substring("/api/".Length);
		Hashtable query = new Hashtable();
		foreach (string key in context.Request.QueryString.AllKeys)
		{
			query[key] = context.Request.QueryString[key];
		}
		if (context.Request.HttpMethod == "POST")
		{
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			query = (Hashtable)MiniJSON.jsonDecode(Decrypt(body));
		}
		Hashtable answer;
		string text;
		lock (Requests)
		{
			Requests.Add(path + context.Request.Url.Query);
			answer = Reply(path, query);
			text = MiniJSON.jsonEncode(answer);
			if (path == "playerPosition.json")
			{
				string timestamp = (DateTime.UtcNow + TimestampShift).ToString(DatePattern);
				text = Encrypt("{\"timestamp\": \"" + timestamp + "\", " + text.Substring(1));
			}
		}
		if (answer == null)
		{
			context.Response.StatusCode = 404;
			text = "unknown request " + path;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	private static Hashtable Reply(string path, Hashtable query)
	{
		string uid = query["player_fb_id"] as string;
		Hashtable tournament;
		ArrayList group;
		switch (path)
		{
			case "top.json":
				tournament = "True".Equals(query["last"]) ? LastTournament(uid) : Current();
				group = tournament == null ? null : GroupOf(tournament, uid);
				if (group == null)
				{
					return Error("the player is not in a tournament");
				}
				ArrayList top = new ArrayList();
				foreach (Hashtable entry in Ranked(group).Take(int.Parse((string)query["limit"])))
				{
					top.Add(new Hashtable { { "player", PlayerOf(entry) }, { "score", Score(entry) } });
				}
				return Ok("top", top, tournament);
			case "playerPosition.json":
				tournament = LastTournament(uid);
				if (tournament == null)
				{
					return Error("the player is not in a tournament");
				}
				Hashtable answer = Ok("position", Ranked(GroupOf(tournament, uid)).FindIndex(e => uid.Equals(e["facebook_id"])) + 1, tournament);
				return answer;
			case "playerAtPosition.json":
				tournament = Current();
				group = tournament == null ? null : GroupOf(tournament, uid);
				int position = int.Parse((string)query["position"]);
				if (group == null || position < 1 || position > group.Count)
				{
					return Error("no player at this position");
				}
				Hashtable at = Ranked(group)[position - 1];
				return Ok("score", new Hashtable { { "score", Score(at) }, { "player", PlayerOf(at) } }, null);
			case "nearestTournament.json":
				tournament = Current() ?? Tournaments().Where(t => Hours(t, "start_hours") > DateTime.UtcNow).OrderBy(t => Hours(t, "start_hours")).FirstOrDefault();
				if (tournament == null)
				{
					return Error("no tournament to come");
				}
				return Ok(null, null, tournament);
			case "registerPlayerInGroup":
				tournament = Current();
				if (tournament == null)
				{
					return Error("no tournament now");
				}
				KeepPlayer(uid, (string)query["name"], null);
				if (GroupOf(tournament, uid) == null)
				{
					ArrayList groups = (ArrayList)tournament["groups"];
					group = groups.Cast<ArrayList>().FirstOrDefault(g => g.Count < GroupSize);
					if (group == null)
					{
						group = new ArrayList();
						groups.Add(group);
					}
					group.Add(new Hashtable { { "facebook_id", uid }, { "score", 0 } });
				}
				return Ok(null, null, null);
			case "registerScore":
				tournament = Current();
				group = tournament == null ? null : GroupOf(tournament, uid);
				if (group == null)
				{
					return Error("the player is not in a tournament");
				}
				Hashtable mine = group.Cast<Hashtable>().First(e => uid.Equals(e["facebook_id"]));
				mine["score"] = Math.Max(Score(mine), long.Parse((string)query["score"]));
				return Ok(null, null, null);
			case "registerPlayerProgress":
				KeepPlayer(uid, (string)query["name"], int.Parse((string)query["game_progress"]));
				return Ok(null, null, null);
			case "upgradeTowerCommander":
				string id = (string)query["facebook_id"];
				ArrayList commanders = (ArrayList)Data["tower_commanders"];
				Hashtable commander = commanders.Cast<Hashtable>().FirstOrDefault(c => id.Equals(c["facebook_id"]));
				if (commander == null)
				{
					commander = new Hashtable { { "facebook_id", id }, { "firerate_bonus", 0 }, { "damage_bonus", 0 }, { "range_bonus", 0 } };
					commanders.Add(commander);
				}
				commander[(string)query["attribute_name"]] = int.Parse((string)query["new_value"]);
				return Ok(null, null, null);
			case "players.json":
			case "towerCommanders.json":
				ArrayList ids = MiniJSON.jsonDecode((string)query["ids"] ?? "[]") as ArrayList ?? new ArrayList();
				string table = path == "players.json" ? "players" : "tower_commanders";
				return Ok(table, new ArrayList(((ArrayList)Data[table]).Cast<Hashtable>().Where(p => ids.Contains(p["facebook_id"])).ToList()), null);
		}
		return null;
	}

	private static Hashtable Ok(string key, object value, Hashtable tournament)
	{
		Hashtable answer = new Hashtable { { "status", "OK" } };
		if (key != null)
		{
			answer[key] = value;
		}
		if (tournament != null)
		{
			answer["tournament"] = new Hashtable
			{
				{ "id", tournament["id"] },
				{ "league", tournament["league"] },
				{ "map_index", tournament["map_index"] },
				{ "start_date", Hours(tournament, "start_hours").ToString(DatePattern) },
				{ "finish_date", Hours(tournament, "finish_hours").ToString(DatePattern) }
			};
		}
		return answer;
	}

	private static Hashtable Error(string message)
	{
		return new Hashtable { { "status", "ERROR" }, { "message", message } };
	}

	private static System.Collections.Generic.IEnumerable<Hashtable> Tournaments()
	{
		return ((ArrayList)Data["tournaments"]).Cast<Hashtable>();
	}

	private static DateTime Hours(Hashtable tournament, string key)
	{
		return startTime.AddHours(Convert.ToDouble(tournament[key]));
	}

	private static Hashtable Current()
	{
		return Tournaments().FirstOrDefault(t => Hours(t, "start_hours") <= DateTime.UtcNow && Hours(t, "finish_hours") > DateTime.UtcNow);
	}

	private static Hashtable LastTournament(string uid)
	{
		return Tournaments().Where(t => GroupOf(t, uid) != null).OrderBy(t => Hours(t, "start_hours")).LastOrDefault();
	}

	private static ArrayList GroupOf(Hashtable tournament, string uid)
	{
		return ((ArrayList)tournament["groups"]).Cast<ArrayList>().FirstOrDefault(g => g.Cast<Hashtable>().Any(e => uid != null && uid.Equals(e["facebook_id"])));
	}

	private static System.Collections.Generic.List<Hashtable> Ranked(ArrayList group)
	{
		return group.Cast<Hashtable>().OrderByDescending(Score).ToList();
	}

	private static long Score(Hashtable entry)
	{
		return Convert.ToInt64(entry["score"]);
	}

	private static Hashtable PlayerOf(Hashtable entry)
	{
		string id = (string)entry["facebook_id"];
		Hashtable player = ((ArrayList)Data["players"]).Cast<Hashtable>().FirstOrDefault(p => id.Equals(p["facebook_id"]));
		return new Hashtable { { "name", player == null ? "NoName" : player["name"] }, { "facebook_id", id } };
	}

	private static void KeepPlayer(string uid, string name, object progress)
	{
		ArrayList players = (ArrayList)Data["players"];
		Hashtable player = players.Cast<Hashtable>().FirstOrDefault(p => uid.Equals(p["facebook_id"]));
		if (player == null)
		{
			player = new Hashtable { { "facebook_id", uid }, { "game_progress", 0 } };
			players.Add(player);
		}
		player["name"] = name;
		if (progress != null)
		{
			player["game_progress"] = progress;
		}
	}

	// A request body: the AES key under the server's private key, the JSON under the AES key.
	private static string Decrypt(string body)
	{
		string[] parts = body.Split(new string[] { "---AES---" }, StringSplitOptions.None);
		byte[] key = serverKey.Decrypt(Convert.FromBase64String(parts[1]), RSAEncryptionPadding.OaepSHA1);
		using (Aes aes = Aes.Create())
		{
			byte[] content = Convert.FromBase64String(parts[0]);
			return Encoding.UTF8.GetString(aes.CreateDecryptor(key, iv).TransformFinalBlock(content, 0, content.Length));
		}
	}

	// A response: a new AES key under the game's public key, the JSON under the AES key.
	private static string Encrypt(string json)
	{
		byte[] key = RandomNumberGenerator.GetBytes(16);
		using (Aes aes = Aes.Create())
		{
			byte[] content = Encoding.UTF8.GetBytes(json);
			byte[] encrypted = aes.CreateEncryptor(key, iv).TransformFinalBlock(content, 0, content.Length);
			return Convert.ToBase64String(encrypted) + "---AES---" + Convert.ToBase64String(gameKey.Encrypt(key, RSAEncryptionPadding.OaepSHA1));
		}
	}
}
