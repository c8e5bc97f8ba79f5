// Stand-in for a Colyseus server, run in the same process: room types defined by name, rooms, joins, leaves and broadcasts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Colyseus
{
	/// <summary>
	/// Broadcast calls each client's delivery at once, on the caller's thread, unlike Colyseus,
	/// which sends each message over the network to every client.
	/// </summary>
	public class Server
	{
		static Dictionary<string, Server> running = new Dictionary<string, Server>();
		internal static JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
		Dictionary<string, Func<ServerRoom>> types = new Dictionary<string, Func<ServerRoom>>();
		List<ServerRoom> rooms = new List<ServerRoom>();
		string endpoint;
		// Usernames saved through Auth, by auth id
		public Dictionary<string, string> Users = new Dictionary<string, string>();

		public void Define(string roomName, Func<ServerRoom> create) => types[roomName] = create;

		public void Listen(string endpoint) => running[this.endpoint = endpoint] = this;

		public void Stop() => running.Remove(endpoint);

		public ServerRoom Find(string roomId) => rooms.FirstOrDefault(r => r.RoomId == roomId) ?? throw new Exception("Room " + roomId + " not found");

		internal static Server At(string endpoint) => running.GetValueOrDefault(endpoint);

		internal ServerRoom Create(string roomName, Dictionary<string, object> options)
		{
			var room = types[roomName]();
			room.RoomName = roomName;
			room.RoomId = NewId();
			room.OnCreate(options);
			rooms.Add(room);
			return room;
		}

		internal string List(string roomName) => JsonSerializer.Serialize(rooms
			.Where(r => r.RoomName == roomName && r.clients.Count < r.MaxClients)
			.Select(r => new { roomId = r.RoomId, clients = r.clients.Count, maxClients = r.MaxClients, metadata = r.Metadata }), Json);

		internal static string NewId() => Guid.NewGuid().ToString("N")[..9];

		internal static Task<T> Run<T>(Func<T> call)
		{
			try
			{
				return Task.FromResult(call());
			}
			catch (Exception e)
			{
				return Task.FromException<T>(e);
			}
		}
	}

	// A room type's server side: what a Colyseus room does on create, join, leave and message.
	public abstract class ServerRoom
	{
		public string RoomId, RoomName;
		public object State, Metadata;
		public int MaxClients = int.MaxValue;
		internal Dictionary<string, Action<object>> clients = new Dictionary<string, Action<object>>();

		public abstract void OnCreate(Dictionary<string, object> options);

		public abstract void OnJoin(string sessionId, Dictionary<string, object> options);

		public abstract void OnLeave(string sessionId);

		public abstract void OnMessage(string sessionId, object message);

		public void Broadcast(object message) => clients.Values.ToList().ForEach(deliver => deliver(message));

		// The join reaches the state on the next turn of the caller's loop, after Create/JoinById has returned.
		internal void Join(string sessionId, Dictionary<string, object> options, Action<object> deliver)
		{
			if (clients.Count >= MaxClients)
				throw new Exception("Room " + RoomId + " is full");
			clients[sessionId] = deliver;
			(SynchronizationContext.Current ?? new SynchronizationContext()).Post(_ => OnJoin(sessionId, options), null);
		}

		internal void Leave(string sessionId)
		{
			if (clients.Remove(sessionId))
				OnLeave(sessionId);
		}
	}
}
