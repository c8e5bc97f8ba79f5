/*
 * Shows the room name and a waiting or countdown message. Once the player list reports ready, it
 * runs a five-second countdown, then sends game/start and loads the Game scene. A Countdown above
 * COUNTDOWN_SECONDS means idle; Update sets it to COUNTDOWN_SECONDS, which starts the coroutine
 * once, and each coroutine step checks readiness again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PreGameManager : MonoBehaviour
{
    static int COUNTDOWN_SECONDS = 5;

    public Text TextRoomName, TextRoomDescription;
    public PlayerListController PlayerList;
    /// <summary>
    /// Starts at 6, one above the limit, which marks that no countdown is running.
    /// </summary>
    int Countdown = COUNTDOWN_SECONDS + 1;

    public void LeaveRoom()
    {
        NetworkManager.LeaveRoom();
        SceneManager.LoadScene("Menu");
    }

    void Update()
    {
        if (NetworkManager.room == null)
        {
            return;
        }
        TextRoomName.text = NetworkManager.room.State.name;
        TextRoomDescription.text = PlayerList.IsReady
            ? string.Format("STARTING IN {0}...", Countdown)
            : "WAITING FOR PLAYERS...";
        if (PlayerList.IsReady && Countdown > COUNTDOWN_SECONDS)
        {
            Countdown = COUNTDOWN_SECONDS;
            StartCoroutine(StartCountdown());
        }
    }

    IEnumerator StartCountdown()
    {
        // If readiness was lost, returns to the idle value so Update can start a new countdown
        // later.
        if (!PlayerList.IsReady)
        {
            Countdown = COUNTDOWN_SECONDS + 1;
            yield break;
        }
        yield return new WaitForSeconds(1f);
        Countdown--;
        // Starting from 5, the text shows 5, 4, 3, 2, 1 over about five seconds, and reaching 0
        // starts the game.
        if (Countdown == 0)
        {
            NetworkManager.SendMessage("game/start");
            SceneManager.LoadScene("Game");
        }
        else
        {
            StartCoroutine(StartCountdown());
        }
    }
}
