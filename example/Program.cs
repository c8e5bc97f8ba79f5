// The start: plays the Unity player's part and walks the game's main path as a user would, printing the log and the screens.
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Host.Until runs frames until the check holds, up to 10 seconds of game time (200 frames at a
	/// Step of 0.05); if it never holds, the run ends with exit code 1.
	/// </summary>
	static void Step(string name, System.Func<bool> done)
	{
		if (!Host.Until(done))
		{
			Debug.LogError("This step never came: " + name);
			System.Environment.Exit(1);
		}
		Debug.Log("== " + name);
	}

	static void Show(string screen) => Debug.Log("[Screen] " + screen);

	static string Card(PlayerListItemController card) =>
		$"{card.TextPlayerName.text}, avatar {card.Avatar.Id}, colour {card.ColorToken.color}, score {card.TextPlayerScore.text}";

	public static int Main()
	{
		Host.Start();
		Step("Menu", () => Host.Scene == "Menu" && Host.Find<NetworkStatusController>().Label.text == "CONNECTED");
		Show("Menu: " + Host.Find<NetworkStatusController>().Label.text);
		foreach (var toggle in Host.All<ToggleButtonController>())
			toggle.Toggle();
		var menu = Host.Find<MainMenuManager>();
		menu.InputName.text = "Example room";
		Step("Create can be clicked", () => menu.ButtonCreate.interactable);
		menu.CreateRoom();
		Step("PreGame", () => Host.Scene == "PreGame" && NetworkManager.MainPlayer != null);
		// The second client's State is the server room's own state object, so what the host puts
		// into it is what the first player's scripts see.
		var second = Host.Join("Second player");
		Host.PutDiceAndPieces(second.State);
		var pregame = Host.Find<PreGameManager>();
		Step("both players in the lobby", () => pregame.TextRoomDescription.text.StartsWith("STARTING"));
		Show("PreGame: " + pregame.TextRoomName.text);
		foreach (var card in Host.All<PlayerListItemController>())
			Show("PreGame: " + Card(card));
		// shown keeps the last description printed, so each change of the text during the
		// countdown is printed once.
		var shown = "";
		Step("Game", () =>
		{
			if (pregame.TextRoomDescription.text != shown)
				Show("PreGame: " + (shown = pregame.TextRoomDescription.text));
			return Host.Scene == "Game";
		});
		var state = second.State;
		state.round = 1;
		state.dices[0].value = 2;
		state.dices[1].value = 5;
		var game = Host.Find<GameManager>();
		var dice = Host.Find<DiceController>();
		Step("Round 1", () => game.TextStatus.text == "Round 1" && dice.Face.Value == 2);
		Show("Game: " + game.TextStatus.text + ", dice " + state.dices[0].value + " and " + state.dices[1].value);
		var taken = "";
		// Messages are posted to the engine's context and handled during a frame; only a
		// move/take-piece message changes taken, and any other key keeps it.
		second.OnMessage += message => taken = ((Message)message).key == "move/take-piece" ? ((Message)message).value : taken;
		var piece = Host.Find<PieceController>("2-5");
		// The piece 2-5 has index 9 in Scenes.Pieces and stands at (4, 0, 2); with the camera at
		// (0, 5, 0) and 60 pixels a unit, it lands on screen point (640, 420).
		Engine.Click(Camera.main.WorldToScreenPoint(piece.transform.position));
		Step("the piece 2-5 taken", () => taken == "2-5");
		var own = state.players[NetworkManager.MainPlayer.id];
		state.pieces["2-5"].player = own;
		own.score++;
		Host.Server.Find(NetworkManager.room.Id).Broadcast(new Message { key = "score-up", value = own.id });
		state.winner = own;
		Step("the winner", () => game.PanelWinner.PlayerCard.TextPlayerName.text == own.name);
		Show("Game: piece 2-5 border " + piece.Border.material.GetColor("_EmissionColor"));
		Show("Game: winner " + Card(game.PanelWinner.PlayerCard));
		game.PanelWinner.LeaveRoom();
		// Find gives null until a copy of the list item prefab exists, since the prefab itself
		// sits under an inactive object.
		Step("the room listed in the Menu", () => Host.Scene == "Menu" && Host.Find<RoomListItemController>()?.TextDescription.text == "1/2 players");
		var item = Host.Find<RoomListItemController>();
		Show("Menu: " + item.TextName.text + ", " + item.TextDescription.text);
		return 0;
	}
}
