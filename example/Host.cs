// The host's part, shared by the start and the tests: the game server stand-in at S.ENDPOINT, the scenes, a second client, and frames until a step comes.
using System.Collections.Generic;
using System.Linq;
using Colyseus;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host
{
	public static Server Server;

	public static void Start()
	{
		Scenes.Register();
		S.ENDPOINT = "ws://localhost:2567";
		StartServer();
		SceneManager.LoadScene("Menu");
	}

	public static void StartServer()
	{
		Server = new Server();
		Server.Define(S.GAME_NAME, () => new DemoRoom());
		Server.Listen(S.ENDPOINT);
	}

	public static bool Until(System.Func<bool> step, float seconds = 10)
	{
		for (var time = 0f; time < seconds && !step(); time += Engine.Step)
			Engine.Frame();
		return step();
	}

	public static string Scene => SceneManager.GetActiveScene().name;

	public static T[] All<T>() where T : Object => Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

	public static T Find<T>(string name = null) where T : Object => All<T>().FirstOrDefault(found => name == null || found.name == name);

	public static Room<State> Join(string name) => ColyseusManager.Instance.CreateClient(S.ENDPOINT)
		.JoinById<State>(NetworkManager.room.Id, new Dictionary<string, object> { ["name"] = name, ["avatar"] = 3 }, null).Result;

	// The game server's rules are not in its stand-in: the host puts the dice and the pieces into the state as it would.
	public static void PutDiceAndPieces(State state)
	{
		state.dices.Add(new Dice { faces = 6 });
		state.dices.Add(new Dice { faces = 6 });
		foreach (var name in Scenes.Pieces)
			state.pieces[name] = new Piece { id = name, player = null };
	}
}
