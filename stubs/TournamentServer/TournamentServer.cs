// Stand-in for the game's tournament server (the players' game progress and tower commanders): a plain HTTP server on 127.0.0.1 answering from tournament.json beside this library.
//
// Start() listens on a free port once per run and sets the environment variable TOURNAMENT_SERVER to its base address
// (http://127.0.0.1:PORT/api/), the setting the game's TournamentServerManager sends its requests to. Answered:
//   GET players.json?ids=[...]           {"status": "OK", "players": [{facebook_id, name, game_progress}, ...]} of the ids it knows
//   GET towerCommanders.json?ids=[...]   {"status": "OK", "tower_commanders": [{facebook_id, firerate_bonus, damage_bonus, range_bonus}, ...]}
// Anything else answers 404 with {"status": "ERROR", "message": ...}.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public static class TournamentServer
{
	private static HttpListener listener;
	private static Hashtable data;

	public static string Url { get; private set; }

	// What the server was asked, in order (path and query).
	public static readonly System.Collections.Generic.List<string> Requests = new System.Collections.Generic.List<string>();

	public static string Start()
	{
		if (listener != null)
		{
			return Url;
		}
		string file = Path.Combine(Path.GetDirectoryName(typeof(TournamentServer).Assembly.Location), "TournamentServer", "tournament.json");
		data = (Hashtable)MiniJSON.jsonDecode(File.ReadAllText(file));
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

	private static void Answer(IAsyncResult result)
	{
		HttpListenerContext context = listener.EndGetContext(result);
		listener.BeginGetContext(Answer, null);
		string path = context.Request.Url.AbsolutePath.Substring("/api/".Length);
		lock (Requests)
		{
			Requests.Add(path + context.Request.Url.Query);
		}
		ArrayList ids = MiniJSON.jsonDecode(context.Request.QueryString["ids"] ?? "[]") as ArrayList ?? new ArrayList();
		Hashtable answer = new Hashtable();
		if (path == "players.json" || path == "towerCommanders.json")
		{
			string table = path == "players.json" ? "players" : "tower_commanders";
			answer["status"] = "OK";
			answer[table] = new ArrayList(((ArrayList)data[table]).Cast<Hashtable>().Where(p => ids.Contains(p["facebook_id"])).ToList());
		}
		else
		{
			context.Response.StatusCode = 404;
			answer["status"] = "ERROR";
			answer["message"] = "unknown request " + path;
		}
		byte[] bytes = Encoding.UTF8.GetBytes(MiniJSON.jsonEncode(answer));
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
