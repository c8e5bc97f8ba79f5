/*
 * Once the room state has a winner, shows that player on a card each frame, and lets the user
 * request a restart or leave to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelWinnerController : MonoBehaviour
{
    public PlayerListItemController PlayerCard;

    // Update is called once per frame
    void Update()
    {
        if (NetworkManager.room == null)
        {
            return;
        }
        var winner = NetworkManager.room.State.winner;
        if (winner == null)
        {
            return;
        }
        PlayerCard.player = winner;
    }

    public void RestartGame()
    {
        // Only sends game/restart; nothing changes locally here.
        NetworkManager.SendMessage("game/restart");
    }

    public void LeaveRoom()
    {
        NetworkManager.LeaveRoom();
        SceneManager.LoadScene("Menu");
    }
}
