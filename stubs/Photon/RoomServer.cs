// Stand-in for Photon's game server (rooms of two players and the events they exchange): the rooms are held in memory in this process, so that two clients of one process can meet in a room and send each other events.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	/// <summary>
	/// The rooms, by name. A client joins the open room of that name, or opens one and waits there
	/// for a second player; a room with two players is closed to others.
	/// </summary>
	public static class RoomServer
	{
		private static readonly Dictionary<string, RoomClient> waiting = new Dictionary<string, RoomClient>();

		/// <summary>
		/// Joins the room: the first client of a room is its master; the second meets it at once.
		/// The properties are what the other player learns of this one (name, id, level).
		/// </summary>
		public static RoomClient Join(string room, Dictionary<string, string> properties)
		{
			lock (waiting)
			{
				RoomClient client = new RoomClient(room, properties);
				RoomClient first;
				if (waiting.TryGetValue(room, out first))
				{
					waiting.Remove(room);
					first.Peer = client;
					client.Peer = first;
				}
				else
				{
					client.IsMaster = true;
					waiting[room] = client;
				}
				return client;
			}
		}

		internal static void Leave(RoomClient client)
		{
			lock (waiting)
			{
				RoomClient first;
				if (waiting.TryGetValue(client.Room, out first) && first == client)
				{
					waiting.Remove(client.Room);
				}
				if (client.Peer != null)
				{
					client.Peer.PeerLeft = true;
				}
			}
		}

		/// <summary>
		/// Forgets every open room (for tests).
		/// </summary>
		public static void Reset()
		{
			lock (waiting)
			{
				waiting.Clear();
			}
		}
	}

	/// <summary>
	/// One player's connection to a room: the other player (once there), and the events each
	/// sends the other, received in the order sent.
	/// </summary>
	public class RoomClient
	{
		public readonly string Room;
		public readonly Dictionary<string, string> Properties;
		public bool IsMaster;
		public RoomClient Peer;
		public bool PeerLeft;
		public bool Left;

		private readonly Queue<string> received = new Queue<string>();

		internal RoomClient(string room, Dictionary<string, string> properties)
		{
			Room = room;
			Properties = properties;
		}

		public void Send(string message)
		{
			if (Peer == null || Left || PeerLeft)
			{
				return;
			}
			lock (Peer.received)
			{
				Peer.received.Enqueue(message);
			}
		}

		public bool TryReceive(out string message)
		{
			lock (received)
			{
				if (received.Count > 0)
				{
					message = received.Dequeue();
					return true;
				}
			}
			message = null;
			return false;
		}

		public void Leave()
		{
			if (!Left)
			{
				Left = true;
				RoomServer.Leave(this);
			}
		}
	}
}
