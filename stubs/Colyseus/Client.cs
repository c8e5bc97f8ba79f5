// Stand-in for the Colyseus client SDK: the client, its auth and its rooms, reaching the in-process Server at their endpoint.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Colyseus
{
	public class ColyseusManager
	{
		public static ColyseusManager Instance = new ColyseusManager();

		public Client CreateClient(string endpoint) => new Client(endpoint);
	}

	public class Client
	{
		string endpoint;
		public Auth Auth;

		public Client(string endpoint)
		{
			this.endpoint = endpoint;
			Auth = new Auth(this);
		}

		internal Server Reach() => Server.At(endpoint) ?? throw new Exception("No server at " + endpoint);

		/// <summary>
		/// Create and JoinById both ignore headers, unlike the Colyseus SDK, which sends them with
		/// the request.
		/// </summary>
		public Task<Room<T>> Create<T>(string roomName, Dictionary<string, object> options, Dictionary<string, string> headers) =>
			Server.Run(() => Join<T>(Reach().Create(roomName, options), options));

		public Task<Room<T>> JoinById<T>(string roomId, Dictionary<string, object> options, Dictionary<string, string> headers) =>
			Server.Run(() => Join<T>(Reach().Find(roomId), options));

		public Task<T[]> GetAvailableRooms<T>(string roomName) =>
			Server.Run(() => JsonSerializer.Deserialize<T[]>(Reach().List(roomName), Server.Json));

		Room<T> Join<T>(ServerRoom serverRoom, Dictionary<string, object> options)
		{
			// State is the server room's own object, so each side sees the other's writes at once,
			// unlike the Colyseus SDK, whose client holds a decoded copy.
			var room = new Room<T> { Id = serverRoom.RoomId, SessionId = Server.NewId(), State = (T)serverRoom.State, server = serverRoom };
			serverRoom.Join(room.SessionId, options, room.Deliver);
			return room;
		}
	}

	public class Auth
	{
		Client client;
		string id;
		public string Username;

		internal Auth(Client client) => this.client = client;

		public Task Login() => Server.Run(() =>
		{
			client.Reach();
			return id ??= Server.NewId();
		});

		public Task Save() => Server.Run(() => client.Reach().Users[id] = Username);
	}

	public class RoomAvailable
	{
		public string roomId;
		public uint clients, maxClients;
	}

	public class Room<T>
	{
		public string Id, SessionId;
		public T State;
		internal ServerRoom server;
		SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();

		public event Action<int> OnLeave;
		public event Action<string> OnError;
		public event Action<object> OnMessage;

		internal void Deliver(object message) => context.Post(_ =>
		{
			if (server != null)
				OnMessage?.Invoke(message);
		}, null);

		public Task Send(object message) => Server.Run(() =>
		{
			server?.OnMessage(SessionId, message);
			return message;
		});

		public Task Leave(bool consented)
		{
			server?.Leave(SessionId);
			server = null;
			OnLeave?.Invoke(consented ? 1000 : 4000);
			return Task.CompletedTask;
		}
	}
}
