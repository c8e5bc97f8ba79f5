/*
 * Each test starts through Play.Menu or Play.Game and waits under time limits, since these paths
 * rely on connection retries, a countdown or random faces. Each rule is checked in the UI or the
 * captured log.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The rules and error paths that the features rest on.
public class RuleTests
{
	[Fact]
	public void AFailedLoginKeepsConnectingLeavesOtherScenesAndTheNextRetryConnects()
	{
		// No server is listening, so the client stays CONNECTING. The status icon and animator
		// show, and Create stays off even with a name typed.
		Play.Menu(server: false);
		var menu = Host.Find<MainMenuManager>();
		menu.InputName.text = "Room";
		Engine.Frame();
		var status = Host.Find<NetworkStatusController>();
		Assert.Equal(NetworkManager.STATUS.CONNECTING, NetworkManager.Status);
		Assert.Equal((true, true), (status.Icon.activeSelf, status.GetComponent<Animator>().GetBool("IsShown")));
		Assert.False(menu.ButtonCreate.interactable);
		// Opening PreGame without a connection is expected to return to Menu within a second.
		SceneManager.LoadScene("PreGame");
		Engine.Frame();
		Assert.True(Host.Until(() => Host.Scene == "Menu", 1));
		Host.StartServer();
		// A retry must reach the new server within 1.2 seconds. Menu is then looked up again
		// because the scene was reloaded.
		Assert.True(Host.Until(() => NetworkManager.Status == NetworkManager.STATUS.CONNECTED, 1.2f));
		menu = Host.Find<MainMenuManager>();
		menu.InputName.text = "R";
		Engine.Frame();
		// A one-letter name keeps Create off, while two letters turn it on.
		Assert.False(menu.ButtonCreate.interactable);
		menu.InputName.text = "Ro";
		Engine.Frame();
		Assert.True(menu.ButtonCreate.interactable);
	}

	[Fact]
	public void TheCountdownRestartsWhenTheRoomIsNoLongerFullAndStartsTheGameWhenItStaysFull()
	{
		Play.Menu();
		Play.Room();
		var pregame = Host.Find<PreGameManager>();
		var leaving = Host.Join("Leaving");
		// Reaching 4 shows that the countdown is running. Once a player leaves, the lobby waits
		// again, and a new join restarts the count at 5 and goes on into Game.
		Assert.True(Host.Until(() => pregame.TextRoomDescription.text == "STARTING IN 4..."));
		leaving.Leave(true);
		Host.Until(() => false, 1.5f);
		Assert.Equal("WAITING FOR PLAYERS...", pregame.TextRoomDescription.text);
		var received = Play.Received(Host.Join("Staying"));
		Assert.True(Host.Until(() => pregame.TextRoomDescription.text == "STARTING IN 5..."));
		Assert.True(Host.Until(() => Host.Scene == "Game"));
		Assert.Contains(received, message => message.key == "game/start");
	}

	[Fact]
	public void ScoreUpVibratesOnlyWhenVibrationIsOn()
	{
		var second = Play.Game();
		foreach (var isOn in new[] { false, true })
		{
			ProviderStorage.SetBool(C.SETTING_VIBRATION_ENABLED, isOn);
			// The log is cleared on each pass, so the check sees only that pass's score-up.
			Play.Log.GetStringBuilder().Clear();
			Host.Server.Find(second.Id).Broadcast(new Message { key = "score-up", value = NetworkManager.MainPlayer.id });
			Engine.Frame();
			Assert.Equal(isOn, Play.Log.ToString().Contains("[Handheld] Vibrate"));
		}
	}

	[Fact]
	public void AWrongPieceSendsNothingAndADieAtZeroShowsRandomFaces()
	{
		var second = Play.Game();
		var received = Play.Received(second);
		// Dice0 stays at 0 from PutDiceAndPieces, so 5-6 does not match and the touch is only
		// logged.
		second.State.dices[1].value = 2;
		var piece = Host.Find<PieceController>("5-6");
		Engine.Click(Camera.main.WorldToScreenPoint(piece.transform.position));
		Engine.Frame();
		Assert.Empty(received);
		Assert.Contains("wrong piece touched: 5-6", Play.Log.ToString());
		var faces = Host.Find<DiceController>("Dice0").Face.Faces;
		var shown = new HashSet<int>();
		// Each frame records the single face shown, or -1 when not exactly one face shows.
		// HashSet.Add returns false for a repeat, so the wait ends on the fourth distinct face, as
		// with 2, 2, 5, 0, 4, or after 5 seconds.
		Host.Until(() => shown.Add(faces.Count(face => face.activeSelf) == 1 ? System.Array.FindIndex(faces, face => face.activeSelf) : -1) && shown.Count > 3, 5);
		Assert.DoesNotContain(-1, shown);
		Assert.True(shown.Count > 3);
	}
}
