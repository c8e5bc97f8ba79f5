// The tests' shared set-up: a fresh start of the program with its log captured, a room, and the Game scene.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Colyseus;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests run one at a time (attribute above) since they share NetworkManager's static fields,
/// PlayerPrefs and the console.
/// </summary>
static class Play
{
	public static StringWriter Log;

	// A first run: nothing stored, no client, no room, no server.
	public static void Reset()
	{
		// The program's log lines go to the console, so replacing it gives each test an empty log
		// to assert on.
		System.Console.SetOut(Log = new StringWriter());
		Host.Server?.Stop();
		PlayerPrefs.DeleteAll();
		typeof(NetworkManager).GetField("client", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		NetworkManager.room = null;
		NetworkManager.MainPlayer = null;
		NetworkManager.Status = NetworkManager.STATUS.DISCONNECTED;
	}

	public static void Menu(bool server = true)
	{
		Reset();
		Host.Start();
		// The server is stopped after Host.Start, so the login fails.
		if (!server)
			Host.Server.Stop();
		Engine.Frame();
	}

	// A room for two created from the Menu, in PreGame with its creator.
	public static void Room()
	{
		var menu = Host.Find<MainMenuManager>();
		menu.InputName.text = "Room";
		menu.CreateRoom();
		Assert.True(Host.Until(() => Host.Scene == "PreGame" && NetworkManager.MainPlayer != null));
	}

	// The Game scene of a room full with a second player, who is returned.
	public static Room<State> Game()
	{
		Menu();
		Room();
		var second = Host.Join("Second");
		Host.PutDiceAndPieces(second.State);
		SceneManager.LoadScene("Game");
		Engine.Frame();
		Engine.Frame();
		return second;
	}

	/// <summary>
	/// Uses its own client, so the room holds one player, "Other", out of two.
	/// </summary>
	public static Room<State> Create(string name, string password) => ColyseusManager.Instance.CreateClient(S.ENDPOINT).Create<State>(S.GAME_NAME,
		new Dictionary<string, object> { ["name"] = "Other", ["avatar"] = 2, ["roomName"] = name, ["roomPassword"] = password, ["roomPlayers"] = 2 }, null).Result;

	public static List<Message> Received(Room<State> room)
	{
		var received = new List<Message>();
		// Only messages arriving after this call are collected.
		room.OnMessage += message => received.Add((Message)message);
		return received;
	}
}
