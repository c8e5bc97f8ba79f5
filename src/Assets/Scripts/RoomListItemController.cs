/*
 * Shows one room entry, refreshing its labels from the public fields every frame, and asks
 * NetworkManager to join the room by Id.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomListItemController : MonoBehaviour
{
	public string Name = "No name";
	public string Id = "";
	public string Password = "";
	public int MaxPlayers;
	public int Players;

	public Text TextName;
	public InputField InputPassword;
	public Text TextDescription;
	public Button ButtonJoin;

	void Update ()
	{
		TextName.text = Name;
		InputPassword.gameObject.SetActive (Password.Length > 0);
		TextDescription.text = $"{Players}/{MaxPlayers} players";
		// Join stays enabled when there is no password; otherwise it is enabled only while the
		// typed text matches Password exactly.
		ButtonJoin.interactable = Password.Length == 0 || Password == InputPassword.text;
	}

	public void OnJoinRequest ()
	{
		NetworkManager.Join (Id);
	}
}
