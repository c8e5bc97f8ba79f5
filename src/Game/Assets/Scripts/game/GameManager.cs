/*
 * Runs the in-game HUD. It listens to room messages to play a score or failure sound, and each
 * frame shows the winner panel and the current round from the synced state. Leaving goes through
 * NetworkManager and returns to the Menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public PanelWinnerController PanelWinner;
    public AudioSource ScoreUpSound, FailureSound;

    public Text TextStatus;

    // Start is called before the first frame update
    void Start()
    {
        if (NetworkManager.room == null)
        {
            return;
        }
        // Added alongside NetworkManager's own handler, so both receive every message.
        NetworkManager.room.OnMessage += OnMessage;
    }

    private void OnMessage(object msg)
    {
        var message = (Message)msg;
        if (message.key == "score-up")
        {
            // A score-up message carries the scoring player's session id. When it matches the
            // stored id, this client scored and also vibrates; any other id plays the failure
            // sound.
            var isYou = message.value == ProviderStorage.GetString("sessionId");
            if (isYou)
            {
                ProviderSound.PlaySoundEffect(ScoreUpSound);
                ProviderVibration.Vibrate();
            }
            else
            {
                ProviderSound.PlaySoundEffect(FailureSound);
            }
        }
    }

    public void LeaveRoom()
    {
        NetworkManager.LeaveRoom();
        SceneManager.LoadScene("Menu");
    }

    // Update is called once per frame
    void Update()
    {
        if (NetworkManager.room == null)
        {
            return;
        }
        // The panel is visible exactly while the state's winner field is non-null.
        PanelWinner.gameObject.SetActive(NetworkManager.room.State.winner != null);

        TextStatus.text = string.Format("Round {0}", NetworkManager.room.State.round);
    }
}
