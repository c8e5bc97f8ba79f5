// The scenes "Menu", "PreGame" and "Game": their objects and scripts, wired as the Unity editor would.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Every pair a-b with 1 ≤ a ≤ b ≤ 6: for a given a, b runs from a to 6, so 6+5+4+3+2+1 = 21
	/// names, from 1-1 through 1-6, then 2-2, on to 6-6.
	/// </summary>
	public static string[] Pieces = (from a in Enumerable.Range(1, 6) from b in Enumerable.Range(a, 7 - a) select a + "-" + b).ToArray();

	/// <summary>
	/// The builders run only when Engine.Frame carries out a LoadScene, after the previous scene's
	/// objects are gone.
	/// </summary>
	public static void Register()
	{
		Engine.AddScene("Menu", Menu);
		Engine.AddScene("PreGame", PreGame);
		Engine.AddScene("Game", Game);
	}

	/// <summary>
	/// Each new GameObject registers itself with the engine; with no parent it becomes a root
	/// object.
	/// </summary>
	static GameObject Go(string name, Component parent = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent?.transform;
		return go;
	}

	static T Add<T>(string name, Component parent = null) where T : Component, new() => Go(name, parent).AddComponent<T>();

	// Prefabs are kept under an inactive object, so only their copies run.
	static Transform Prefabs()
	{
		var prefabs = Go("Prefabs");
		prefabs.SetActive(false);
		return prefabs.transform;
	}

	/// <summary>
	/// Fifteen images, Image0 to Image14, plus a separate one for a disconnected player.
	/// </summary>
	static AvatarController Avatar(Component parent)
	{
		var avatar = Add<AvatarController>("Avatar", parent);
		avatar.Images = Enumerable.Range(0, 15).Select(i => Go("Image" + i, avatar)).ToArray();
		avatar.ImageDisconnected = Go("Disconnected", avatar);
		return avatar;
	}

	/// <summary>
	/// The same card layout serves as the PreGame list prefab and as the winner panel's card.
	/// </summary>
	static PlayerListItemController Card(Component parent)
	{
		var card = Add<PlayerListItemController>("PlayerCard", parent);
		card.TextPlayerName = Add<Text>("Name", card);
		card.TextPlayerScore = Add<Text>("Score", card);
		card.Avatar = Avatar(card);
		card.ColorToken = Add<Image>("ColorToken", card);
		return card;
	}

	/// <summary>
	/// Face1 to Face6 sit at indices 0 to 5 of Faces.
	/// </summary>
	static FaceController Face(Component parent)
	{
		var face = Add<FaceController>("Face", parent);
		face.Faces = Enumerable.Range(1, 6).Select(i => Go("Face" + i, face)).ToArray();
		return face;
	}

	static void Menu()
	{
		Add<NetworkManager>("NetworkManager");
		var status = Add<NetworkStatusController>("NetworkStatus");
		status.gameObject.AddComponent<Animator>();
		status.Icon = Go("Icon", status);
		status.Label = Add<Text>("Label", status);
		var menu = Add<MainMenuManager>("MainMenu");
		menu.InputName = Add<InputField>("RoomName", menu);
		menu.InputPassword = Add<InputField>("RoomPassword", menu);
		menu.InputPlayers = Add<Dropdown>("RoomPlayers", menu);
		menu.ButtonCreate = Add<Button>("Create", menu);
		menu.SettingsPanel = Add<Animator>("Settings", menu);
		// One toggle for each settings key, each named after its key and placed under the settings
		// panel.
		foreach (var key in new[] { C.SETTINGS_MUSIC_ENABLED, C.SETTING_SOUND_EFFECTS_ENABLED, C.SETTING_VIBRATION_ENABLED })
		{
			var toggle = Add<ToggleButtonController>(key, menu.SettingsPanel);
			toggle.SettingKey = key;
			Add<Text>("Label", toggle);
		}
		Add<InputField>("Username").gameObject.AddComponent<StoredInputFieldController>().SettingKey = "username";
		// Avatar buttons carry ids 1 to 14, each with its own Avatar.
		for (var id = 1; id <= 14; id++)
		{
			var button = Add<AvatarButtonController>("AvatarButton" + id);
			button.gameObject.AddComponent<Image>();
			button.Id = id;
			button.Avatar = Avatar(button);
		}
		// Both prefabs sit under the inactive Prefabs object, so neither is found or woken; the
		// room list gets them to copy.
		var prefabs = Prefabs();
		var item = Add<RoomListItemController>("RoomListItem", prefabs);
		item.TextName = Add<Text>("Name", item);
		item.InputPassword = Add<InputField>("Password", item);
		item.TextDescription = Add<Text>("Description", item);
		item.ButtonJoin = Add<Button>("Join", item);
		var empty = Add<Text>("EmptyListItem", prefabs);
		empty.text = "No rooms yet";
		var list = Add<RoomListController>("RoomList");
		list.ListItemPrefab = item.gameObject;
		list.EmptyListItemPrefab = empty.gameObject;
		Add<RotationController>("Logo").SpeedZ = 30;
	}

	static void PreGame()
	{
		Add<NetworkManager>("NetworkManager");
		var list = Add<PlayerListController>("PlayerList");
		list.ListItemPrefab = Card(Prefabs()).gameObject;
		var pregame = Add<PreGameManager>("PreGame");
		pregame.TextRoomName = Add<Text>("RoomName", pregame);
		pregame.TextRoomDescription = Add<Text>("RoomDescription", pregame);
		pregame.PlayerList = list;
		var chat = Add<ChatController>("Chat");
		chat.InputMessage = Add<InputField>("Message", chat);
		chat.TextMessages = Add<Text>("Messages", chat);
	}

	static void Game()
	{
		Add<NetworkManager>("NetworkManager");
		var game = Add<GameManager>("Game");
		game.ScoreUpSound = Add<AudioSource>("ScoreUpSound", game);
		game.FailureSound = Add<AudioSource>("FailureSound", game);
		game.TextStatus = Add<Text>("Status", game);
		game.PanelWinner = Add<PanelWinnerController>("PanelWinner");
		game.PanelWinner.PlayerCard = Card(game.PanelWinner);
		for (var i = 0; i < 2; i++)
		{
			var dice = Add<DiceController>("Dice" + i);
			dice.DiceIndex = i;
			dice.Face = Face(dice);
		}
		// Seven pieces to a row, two units apart: piece i is at x = i % 7 * 2, z = i / 7 * 2, so
		// 1-1 is at (0, 0, 0) and 6-6, the 21st, at (12, 0, 4).
		for (var i = 0; i < Pieces.Length; i++)
		{
			var piece = Add<PieceController>(Pieces[i]);
			piece.transform.position = new Vector3(i % 7 * 2, 0, i / 7 * 2);
			piece.Border = piece.gameObject.AddComponent<Renderer>();
			// A 1.8 by 1.8 footprint leaves a 0.2 gap between neighbours two units apart, so a
			// click hits at most one piece.
			piece.Border.bounds = new Bounds(piece.transform.position, new Vector3(1.8f, .2f, 1.8f));
			// White emission at the start; Program prints this colour after the piece is taken.
			piece.Border.material.SetColor("_EmissionColor", Color.white);
			piece.Image0 = Face(piece);
			piece.Image1 = Face(piece);
		}
		var camera = Add<Camera>("Main Camera");
		// Five units above the board, looking down, as the engine's camera assumes.
		camera.transform.position = new Vector3(0, 5, 0);
		camera.gameObject.AddComponent<CameraController>();
	}
}
