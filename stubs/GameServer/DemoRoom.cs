// Stand-in for the game's Colyseus server: the lobby part of its "demo" room. The game's rules are not here.
using System.Collections.Generic;
using Colyseus;

public class DemoRoom : ServerRoom
{
	static string[] Colors = { "#E53935", "#1E88E5", "#43A047", "#FDD835", "#8E24AA", "#FB8C00" };
	int joins;

	State RoomState => (State)State;

	public override void OnCreate(Dictionary<string, object> options)
	{
		var name = (string)options["roomName"];
		var password = (string)options["roomPassword"];
		var size = (int)options["roomPlayers"];
		State = new State { name = name, password = password, size = size, winner = null };
		Metadata = new Metadata { name = name, password = password, size = size };
		MaxClients = size;
	}

	public override void OnJoin(string sessionId, Dictionary<string, object> options)
	{
		RoomState.players[sessionId] = new Player
		{
			id = sessionId,
			name = (string)options["name"],
			avatar = (int)options["avatar"],
			color = Colors[joins++ % Colors.Length],
			isConnected = true
		};
	}

	public override void OnLeave(string sessionId) => RoomState.players.Remove(sessionId);

	public override void OnMessage(string sessionId, object message)
	{
		if (message is Message stamped)
		{
			stamped.from = sessionId;
			Broadcast(stamped);
		}
	}
}
