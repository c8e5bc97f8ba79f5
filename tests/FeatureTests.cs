/*
 * Every test begins with Play.Reset, either directly or through Play.Menu or Play.Game, so no
 * stored values, client, room or status carry over between tests. Each test then drives the scenes
 * by calling their controllers or by setting fields of the shared state. It moves time with
 * Engine.Frame, or with Host.Until where a join, a scene load or a countdown takes more than one
 * frame. Finally it reads UI components, ProviderStorage, the log that Play captured, or the
 * server's rooms.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One test for each thing the game does, through the scenes that the example builds.
public class FeatureTests
{
	[Fact]
	public void ConnectsAndShowsTheStatus()
	{
		Play.Menu();
		Engine.Frame();
		// Two frames have run by now: the one inside Play.Menu and this one. A connected client is
		// expected to show the label but hide the icon and the animator's IsShown flag.
		var status = Host.Find<NetworkStatusController>();
		Assert.Equal(NetworkManager.STATUS.CONNECTED, NetworkManager.Status);
		Assert.Equal("CONNECTED", status.Label.text);
		Assert.False(status.Icon.activeSelf);
		Assert.False(status.GetComponent<Animator>().GetBool("IsShown"));
	}

	[Fact]
	public void AFirstRunGetsAProfileAndAStoredOneIsKept()
	{
		Play.Menu();
		// Play.Reset deleted every stored value, so a profile is drawn here: an avatar from 1 to
		// 14, and USER- followed by a number from 1000 to 9999. USER-0420 or USER-99 would fail
		// the pattern.
		Assert.InRange(ProviderStorage.GetInt("avatar"), 1, 14);
		Assert.Matches("^USER-[1-9][0-9]{3}$", ProviderStorage.GetString("username"));
		ProviderStorage.SetString("username", "Ana");
		ProviderStorage.SetInt("avatar", 7);
		// Reloading Menu when values are already stored must keep them rather than draw a new
		// profile.
		SceneManager.LoadScene("Menu");
		Engine.Frame();
		Assert.Equal(("Ana", 7), (ProviderStorage.GetString("username"), ProviderStorage.GetInt("avatar")));
	}

	[Fact]
	public void CreatesARoom()
	{
		Play.Menu();
		var menu = Host.Find<MainMenuManager>();
		menu.InputName.text = "Big room";
		menu.InputPassword.text = "pw";
		// Dropdown index 2 is expected to become a room size of 4, which the state holds as a
		// float.
		menu.InputPlayers.value = 2;
		Engine.Frame();
		Assert.True(menu.ButtonCreate.interactable);
		menu.CreateRoom();
		Assert.True(Host.Until(() => Host.Scene == "PreGame" && NetworkManager.MainPlayer != null));
		var room = NetworkManager.room;
		Assert.Equal(("Big room", "pw", 4f), (room.State.name, room.State.password, room.State.size));
		Assert.Equal((room.Id, room.SessionId), (ProviderStorage.GetString("roomId"), ProviderStorage.GetString("sessionId")));
		// MainPlayer must be the very player object in the state, not an equal copy. The stored
		// username must also have reached the server's Users through Auth.
		Assert.Same(room.State.players[room.SessionId], NetworkManager.MainPlayer);
		Assert.Equal(ProviderStorage.GetString("username"), NetworkManager.MainPlayer.name);
		Assert.Contains(ProviderStorage.GetString("username"), Host.Server.Users.Values);
	}

	[Fact]
	public void ListsTheRooms()
	{
		Play.Menu();
		// With no rooms the list shows its EmptyListItem placeholder, and the last assertion
		// expects it gone once rooms are listed.
		Assert.True(Host.Until(() => Host.Find<Text>("EmptyListItem") != null));
		// Each Create uses its own client named Other in a room of two, so each room has one of
		// its two places taken, which is what 1/2 players means.
		Play.Create("Open", "");
		Play.Create("Locked", "pw");
		// Menu is reloaded so that the list is fetched again with both rooms in it.
		SceneManager.LoadScene("Menu");
		Assert.True(Host.Until(() => Host.All<RoomListItemController>().Length == 2));
		Engine.Frame();
		// Items are keyed by room name; the two names differ, so ToDictionary meets no duplicate
		// key.
		var items = Host.All<RoomListItemController>().ToDictionary(item => item.TextName.text);
		Assert.Equal("1/2 players", items["Open"].TextDescription.text);
		// An open room hides the password field and can be joined at once. A locked room shows the
		// field and keeps Join off until the typed text matches.
		Assert.Equal((false, true), (items["Open"].InputPassword.gameObject.activeSelf, items["Open"].ButtonJoin.interactable));
		Assert.Equal((true, false), (items["Locked"].InputPassword.gameObject.activeSelf, items["Locked"].ButtonJoin.interactable));
		Assert.Null(Host.Find<Text>("EmptyListItem"));
	}

	[Fact]
	public void JoinsARoomWithItsPassword()
	{
		Play.Menu();
		// Play.Menu replaced the server, so the locked room is the only one listed and Find
		// returns its item.
		var room = Play.Create("Locked", "pw");
		Assert.True(Host.Until(() => Host.Find<RoomListItemController>() != null));
		var item = Host.Find<RoomListItemController>();
		item.InputPassword.text = "wrong";
		Engine.Frame();
		// The button follows the typed text one frame later: wrong keeps it off, and the room's pw
		// turns it on.
		Assert.False(item.ButtonJoin.interactable);
		item.InputPassword.text = "pw";
		Engine.Frame();
		Assert.True(item.ButtonJoin.interactable);
		item.OnJoinRequest();
		Assert.True(Host.Until(() => Host.Scene == "PreGame" && NetworkManager.MainPlayer != null));
		// The joiner is looked up in the creator's Room<State> and must be the same object as
		// MainPlayer.
		Assert.Same(room.State.players[NetworkManager.room.SessionId], NetworkManager.MainPlayer);
	}

	[Fact]
	public void ShowsTheLobbyAndLeavesIt()
	{
		Play.Menu();
		Play.Room();
		Engine.Frame();
		Engine.Frame();
		var pregame = Host.Find<PreGameManager>();
		// With one of two places taken, the lobby waits. Its cards show the creator's stored name
		// and a Waiting... card for the free place.
		Assert.Equal(("Room", "WAITING FOR PLAYERS..."), (pregame.TextRoomName.text, pregame.TextRoomDescription.text));
		Assert.Equal(new[] { ProviderStorage.GetString("username"), "Waiting..." }, Host.All<PlayerListItemController>().Select(card => card.TextPlayerName.text));
		var second = Host.Join("Second");
		// The second player fills the room, and the countdown starts at 5.
		Assert.True(Host.Until(() => pregame.TextRoomDescription.text == "STARTING IN 5..."));
		var player = second.State.players[second.SessionId];
		// The player is marked as disconnected directly in the state, and 0.2 seconds of frames
		// give the card time to follow.
		player.isConnected = false;
		Host.Until(() => false, .2f);
		// Cards follow join order, so index 1 is Second. Its colour is parsed from the state's hex
		// string, and its disconnected image is shown.
		var card = Host.All<PlayerListItemController>()[1];
		Assert.Equal(("Second", ProviderColor.parseHex(player.color)), (card.TextPlayerName.text, card.ColorToken.color));
		Assert.True(card.Avatar.ImageDisconnected.activeSelf);
		pregame.LeaveRoom();
		Assert.True(Host.Until(() => Host.Scene == "Menu"));
		// Leaving removes the creator through OnLeave, so only Second's session is left in the
		// state.
		Assert.Equal(new[] { second.SessionId }, second.State.players.Keys);
	}

	[Fact]
	public void ShowsTheRoomsChatAndIgnoresWhatIsNotAMessage()
	{
		Play.Menu();
		Play.Room();
		var second = Host.Join("Second");
		var chat = Host.Find<ChatController>();
		// Second's message goes through the server, which stamps the sender and broadcasts it.
		// Both lines reach the chat, with Second's first.
		second.Send(new Message { key = "chat-message", value = "hello" });
		chat.InputMessage.text = "hi";
		chat.Send();
		// A plain string is broadcast directly to the clients, bypassing OnMessage. The client is
		// expected to log it and add nothing to the chat.
		Host.Server.Find(second.Id).Broadcast("not a message");
		Engine.Frame();
		// Each chat line is the sender's name, a colon, the text and a newline.
		Assert.Equal("Second: hello\n" + ProviderStorage.GetString("username") + ": hi\n", chat.TextMessages.text);
		Assert.Contains("Message not following schema received. Ignored.", Play.Log.ToString());
	}

	[Fact]
	public void ShowsTheRoundTheScoreSoundsAndTheWinner()
	{
		var second = Play.Game();
		var game = Host.Find<GameManager>();
		var room = Host.Server.Find(second.Id);
		// Play.Reset cleared every setting; sound effects are turned on here so the score sounds
		// can be checked.
		ProviderStorage.SetBool(C.SETTING_SOUND_EFFECTS_ENABLED, true);
		second.State.round = 2;
		// A point for Second is expected to play the failure sound on this client, not the
		// score-up sound. The state's round shows as Round 2.
		room.Broadcast(new Message { key = "score-up", value = second.SessionId });
		Engine.Frame();
		Assert.Equal("Round 2", game.TextStatus.text);
		Assert.Equal((true, false), (game.FailureSound.isPlaying, game.ScoreUpSound.isPlaying));
		Assert.False(game.PanelWinner.gameObject.activeSelf);
		room.Broadcast(new Message { key = "score-up", value = NetworkManager.MainPlayer.id });
		// A point for this client's player plays the score-up sound, and setting a winner opens
		// the winner panel with that player's card.
		second.State.winner = second.State.players[second.SessionId];
		Assert.True(Host.Until(() => game.PanelWinner.PlayerCard.TextPlayerName.text == "Second"));
		Assert.True(game.ScoreUpSound.isPlaying);
		// Collecting starts only here, so the list holds the restart message and whatever follows
		// it.
		var received = Play.Received(second);
		game.PanelWinner.RestartGame();
		game.PanelWinner.LeaveRoom();
		Assert.True(Host.Until(() => Host.Scene == "Menu"));
		// RestartGame's message comes back to Second through the server's broadcast, and LeaveRoom
		// then leaves Second alone in the room.
		Assert.Contains(received, message => message.key == "game/restart");
		Assert.Equal(1, second.State.players.Count);
	}

	[Fact]
	public void DiceFollowTheStateAndTheMatchingPieceIsTaken()
	{
		var second = Play.Game();
		var received = Play.Received(second);
		var state = second.State;
		state.dices[0].value = 4;
		state.dices[1].value = 3;
		Host.Until(() => false, .2f);
		// Dice0 at 4 must show only face index 3, because faces are counted from 0.
		Assert.Equal(new[] { 3 }, Enumerable.Range(0, 6).Where(i => Host.Find<DiceController>("Dice0").Face.Faces[i].activeSelf));
		var piece = Host.Find<PieceController>("3-4");
		// The piece named 3-4 matches the rolled pair, with 3 on Image0 and 4 on Image1. While
		// untaken it glows white.
		Assert.Equal((3, 4), (piece.Image0.Value, piece.Image1.Value));
		Assert.Equal(Color.white, piece.Border.material.GetColor("_EmissionColor"));
		// The click hits the piece through the camera. Its name goes to the server and comes back
		// to Second as exactly one message.
		Engine.Click(Camera.main.WorldToScreenPoint(piece.transform.position));
		Engine.Frame();
		Assert.Equal("3-4", Assert.Single(received).value);
		// Once the piece has a player, its border takes that player's colour.
		state.pieces["3-4"].player = state.players[second.SessionId];
		Engine.Frame();
		Assert.Equal(ProviderColor.parseHex(state.players[second.SessionId].color), piece.Border.material.GetColor("_EmissionColor"));
	}

	[Fact]
	public void TheCameraFramesEveryRenderer()
	{
		Play.Game();
		Host.Until(() => false, 2);
		// After two seconds of frames, the min and max corners of every renderer's bounds must
		// project inside the screen rectangle.
		foreach (var renderer in Host.All<Renderer>())
			foreach (var corner in new[] { renderer.bounds.min, renderer.bounds.max })
			{
				var point = Camera.main.WorldToScreenPoint(corner);
				Assert.InRange(point.x, 0, Screen.width);
				Assert.InRange(point.y, 0, Screen.height);
			}
	}

	[Fact]
	public void RotatesBySpeedTimesDeltaTime()
	{
		Play.Menu();
		var logo = Host.Find<RotationController>();
		logo.SpeedX = 10;
		logo.SpeedY = 20;
		// SpeedZ is left as it is. One frame must turn the logo by speed times deltaTime on each
		// axis, so a deltaTime of 0.1 would add 1 degree on X and 2 on Y.
		var before = logo.transform.eulerAngles;
		Engine.Frame();
		Assert.Equal(before + new Vector3(10, 20, logo.SpeedZ) * Time.deltaTime, logo.transform.eulerAngles);
	}

	[Fact]
	public void TheChosenAvatarIsShownAndCarriedIntoRooms()
	{
		Play.Menu();
		var buttons = Host.All<AvatarButtonController>();
		buttons[4].OnClick();
		Engine.Frame();
		// After the fifth button found is clicked, the button whose Id is 5 must take the active
		// colour and every other button the inactive one.
		Assert.All(buttons, button => Assert.Equal(button.Id == 5 ? button.ActiveColor : button.InactiveColor, button.GetComponent<Image>().color));
		// The preview shows only image 5 of the 15 checked, and a room created afterwards carries
		// avatar 5 for MainPlayer.
		Assert.Equal(new[] { 5 }, Enumerable.Range(0, 15).Where(i => buttons[4].Avatar.Images[i].activeSelf));
		Play.Room();
		Assert.Equal(5, NetworkManager.MainPlayer.avatar);
	}

	[Fact]
	public void SettingsToggleAndTheUsernameIsStored()
	{
		Play.Menu();
		Engine.Frame();
		var toggle = Host.Find<ToggleButtonController>(C.SETTING_VIBRATION_ENABLED);
		var label = toggle.GetComponentInChildren<Text>();
		// The toggle is found by its setting's name. After Play.Reset it reads OFF, and one toggle
		// must both show ON and store true.
		Assert.Equal("OFF", label.text);
		toggle.Toggle();
		Engine.Frame();
		Assert.Equal(("ON", true), (label.text, ProviderStorage.GetBool(C.SETTING_VIBRATION_ENABLED)));
		var username = Host.Find<StoredInputFieldController>();
		var field = username.GetComponent<InputField>();
		// The field starts with the stored name, and OnChange writes the field's text back to
		// storage.
		Assert.Equal(ProviderStorage.GetString("username"), field.text);
		field.text = "Bea";
		username.OnChange();
		Assert.Equal("Bea", ProviderStorage.GetString("username"));
	}

	[Fact]
	public void SoundObeysItsSettingsForceAndWhatIsPlaying()
	{
		Play.Menu();
		var sound = new GameObject("Sound").AddComponent<AudioSource>();
		// A null source must not throw. With music off after Play.Reset, PlayMusic leaves the
		// source silent.
		ProviderSound.PlayMusic(null);
		ProviderSound.PlayMusic(sound);
		Assert.False(sound.isPlaying);
		// Passing true plays the effect whatever the settings say; a second call while it plays is
		// logged and ignored.
		ProviderSound.PlaySoundEffect(sound, true);
		ProviderSound.PlaySoundEffect(sound, true);
		Assert.True(sound.isPlaying);
		Assert.Contains("Sound is already playing. Ignored.", Play.Log.ToString());
		// ResumeMusic does nothing while music is off, and it plays once the music setting is on.
		ProviderSound.PauseMusic(sound);
		ProviderSound.ResumeMusic(sound);
		Assert.False(sound.isPlaying);
		ProviderStorage.SetBool(C.SETTINGS_MUSIC_ENABLED, true);
		ProviderSound.ResumeMusic(sound);
		Assert.True(sound.isPlaying);
		ProviderSound.StopMusic(sound);
		ProviderSound.PlayMusic(sound);
		Assert.True(sound.isPlaying);
	}

	[Fact]
	public void StorageKeepsValuesAndHashBoolsAndColoursParse()
	{
		// Only Play.Reset runs here, since storage and colour parsing need no scene and no server.
		Play.Reset();
		ProviderStorage.SetHashBool("taken", "a", true);
		ProviderStorage.SetHashBool("taken", "b", true);
		// Hash bools are kept per field under one key, so clearing a leaves b true.
		ProviderStorage.SetHashBool("taken", "a", false);
		Assert.Equal((false, true), (ProviderStorage.GetHashBool("taken", "a"), ProviderStorage.GetHashBool("taken", "b")));
		ProviderStorage.SetInt("n", 3);
		ProviderStorage.SetBool("b", true);
		ProviderStorage.SetString("s", "x");
		ProviderStorage.Remove("s");
		// A removed string reads back as empty.
		Assert.Equal((3, true, ""), (ProviderStorage.GetInt("n"), ProviderStorage.GetBool("b"), ProviderStorage.GetString("s")));
		// Six hex digits give full alpha, as Color.red has. Eight digits add an alpha value, so
		// #00FF0000 is green with alpha 0. Text that is not hex gives the default colour.
		Assert.Equal((Color.red, new Color(0, 1, 0, 0)), (ProviderColor.parseHex("#FF0000"), ProviderColor.parseHex("#00FF0000")));
		Assert.Equal(default, ProviderColor.parseHex("red"));
	}

	[Fact]
	public async Task CallsWithoutAClientOrARoomAreLoggedAndAborted()
	{
		Play.Reset();
		// After Play.Reset there is no client and no room, so each call takes its abort path.
		// GetRooms gives null, GetRoomName gives NO ROOM, and the other two calls only log.
		Assert.Null(await NetworkManager.GetRooms());
		Assert.Equal("NO ROOM", NetworkManager.GetRoomName());
		NetworkManager.LeaveRoom();
		NetworkManager.SendMessage("key");
		var log = Play.Log.ToString();
		Assert.Contains("Trying to list rooms when not connected. Aborted.", log);
		Assert.Contains("Trying to leave a room when not inside one. Aborted.", log);
		Assert.Contains("Trying to send a message without room. Aborted.", log);
	}
}
