/*
 * Each chat message from the network is appended to the log under the sender's name, and Send
 * sends the typed text, then clears the input.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatController : MonoBehaviour
{
    public InputField InputMessage;
    public Text TextMessages;

    void Awake()
    {
        // The handler is assigned, not added, so only the latest ChatController to wake receives
        // messages.
        NetworkManager.OnChatMessageReceived = OnChatMessageReceived;
    }

    void OnChatMessageReceived(string from, string text)
    {
        var player = NetworkManager.room.State.players[from];
        TextMessages.text += string.Format("{0}: {1}\n", player.name, text);
    }

    public void Send()
    {
        NetworkManager.SendChatMessage(InputMessage.text);
        InputMessage.text = "";
    }
}
