/*
 * Holds the Colyseus client and the current room as static state that every scene shares, and
 * drives the connection lifecycle. Awake calls Connect, which logs in and then calls itself again
 * one second later through a coroutine, so the login check repeats for as long as this component
 * lives. Creating or joining a room stores it, and OnRoomConnection then saves its ids, hooks the
 * leave, error, message and player add/remove events, saves the username and loads the pre-game
 * scene. Other scripts read room and Status each frame and send messages through the static
 * helpers here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Colyseus;
using UnityEngine;
using UnityEngine.SceneManagement;
using Colyseus.Schema;
using System.Threading.Tasks;

public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// CREATING is set while a room creation is awaited; a successful login in Connect only
    /// promotes DISCONNECTED or CONNECTING, so it leaves CREATING as it is.
    /// </summary>
    public enum STATUS { DISCONNECTED, CONNECTED, CONNECTING, CREATING };
    /// <summary>
    /// Built on the first Connect call and then reused by every later call.
    /// </summary>
    private static Client client;
    public static Room<State> room;
    public static STATUS Status = STATUS.DISCONNECTED;

    /// <summary>
    /// Set in OnPlayerAdd when a player's id equals the stored session id, and cleared in
    /// OnPlayerRemove.
    /// </summary>
    public static Player MainPlayer;

    static void Log(string text)
    {
        Debug.Log("[NetworkManager] " + text);
    }

    static void LogError(string text)
    {
        Debug.LogError("[NetworkManager] " + text);
    }

    static void LogWarning(string text)
    {
        Debug.LogWarning("[NetworkManager] " + text);
    }

    void Awake()
    {
        Connect();
    }

    public async void Connect()
    {
        // Only the first call builds the client and shows CONNECTING; later keep-alive calls reuse
        // the existing client.
        if (client == null)
        {
            Status = STATUS.CONNECTING;
            Log("Connecting to " + S.ENDPOINT + "...");
            client = ColyseusManager.Instance.CreateClient(S.ENDPOINT);
        }
        // Make sure we're authenticated
        try
        {
            // A login failure counts as unauthenticated: status drops to CONNECTING and the Menu
            // scene loads unless it is already active.
            await client.Auth.Login();
            // Make sure we aren't trying to create a room
            if (Status == STATUS.DISCONNECTED || Status == STATUS.CONNECTING)
            {
                Status = STATUS.CONNECTED;
            }
        }
        catch (Exception)
        {
            Status = STATUS.CONNECTING;
            // The user isn't authenticated, move to the menu
            if (SceneManager.GetActiveScene().name != "Menu")
            {
                SceneManager.LoadScene("Menu");
            }
        }
        // Schedules the next check, so Connect runs about once a second whether login succeeded or
        // failed.
        StartCoroutine(KeepConnected());
    }

    /// <summary>
    /// Waits one second and then calls Connect again; the two methods together form the repeating
    /// connection check.
    /// </summary>
    IEnumerator KeepConnected()
    {
        yield return new WaitForSeconds(1);
        Connect();
    }

    /// <summary>
    /// Options carry the stored username and avatar plus the room settings. Status stays CREATING
    /// until the server answers.
    /// </summary>
    public static async void CreateRoom(string name, string password, int players)
    {
        var options = new Dictionary<string, object>();
        options.Add("name", ProviderStorage.GetString("username"));
        options.Add("avatar", ProviderStorage.GetInt("avatar"));
        options.Add("roomName", name);
        options.Add("roomPassword", password);
        options.Add("roomPlayers", players);
        Log("Creating room '" + name + "' for " + players + " players");
        Status = STATUS.CREATING;
        room = await client.Create<State>(S.GAME_NAME, options, null);
        Status = STATUS.CONNECTED;
        Log("Room '" + name + "' created");
        OnRoomConnection();
    }

    /// <summary>
    /// Shared last step of CreateRoom and Join. It must run after room is assigned, because it
    /// reads the room's ids and state.
    /// </summary>
    public async static void OnRoomConnection()
    {
        // Store roomId in case this connection drops
        ProviderStorage.SetString("roomId", room.Id);
        // The session id is later compared with player ids to find MainPlayer, and with score-up
        // message values in the game scene.
        ProviderStorage.SetString("sessionId", room.SessionId);
        // Subscribe to events
        room.OnLeave += (code) => { ProviderStorage.SetString("roomId", ""); };
        room.OnError += (message) =>
        {
            LogError(message);
        };
        // This handler acts only on chat messages; GameManager adds its own handler to the same
        // event.
        room.OnMessage += OnMessage;
        // Other events
        room.State.players.OnAdd += OnPlayerAdd;
        room.State.players.OnRemove += OnPlayerRemove;
        // Save last USER NAME entered
        client.Auth.Username = PlayerPrefs.GetString("username");
        // The scene switches only after the auth profile save has completed.
        await client.Auth.Save();
        SceneManager.LoadScene("PreGame");
    }

    /// <summary>
    /// Runs for each player added to the synced map, including this client's own; the stored
    /// session id picks out the local one.
    /// </summary>
    private static void OnPlayerAdd(Player player, string key)
    {
        Log("Player '" + player.name + "' joined.");
        if (player.id == ProviderStorage.GetString("sessionId"))
        {
            MainPlayer = player;
        }
    }
    
    private static void OnPlayerRemove(Player player, string key)
    {
        Log("Player '" + player.name + "' leaved the room.");
        if (player.id == MainPlayer.id)
        {
            MainPlayer = null;
        }
    }

    /// <summary>
    /// Async void, so callers do not wait for the send and cannot catch its failure.
    /// </summary>
    public async static void SendMessage(string key, string value)
    {
        if (room == null)
        {
            LogError("Trying to send a message without room. Aborted.");
            return;
        }
        await room.Send(new Message { 
            key = key,
            value = value
        });
    }
    /// <summary>
    /// Sends an empty string as the value.
    /// </summary>
    public async static void SendMessage(string key)
    {
        SendMessage(key, "");
    }

    public static void SendChatMessage(string value)
    {
        SendMessage("chat-message", value);
    }

    /// <summary>
    /// Must be assigned before any chat message arrives, because OnMessage invokes it directly.
    /// </summary>
    public static Action<string, string> OnChatMessageReceived { get; internal set; }

    /// <summary>
    /// Returns null when no client exists yet; otherwise returns the rooms the server lists as
    /// available.
    /// </summary>
    public static async Task<CustomRoomAvailable[]> GetRooms()
    {
        if (client == null)
        {
            LogError("Trying to list rooms when not connected. Aborted.");
            return null;
        }
        return await client.GetAvailableRooms<CustomRoomAvailable>(S.GAME_NAME);
    }

    public async static void LeaveRoom()
    {
        if (room == null)
        {
            LogWarning("Trying to leave a room when not inside one. Aborted.");
            return;
        }
        // Passing true requests a consented leave; the OnLeave handler then blanks the stored
        // roomId.
        await room.Leave(true);
    }

    /// <summary>
    /// Expects room to be set; unlike SendMessage, it does not check.
    /// </summary>
    internal async static void SendPlayerLocation(PlayerLocation state)
    {
        await room.Send(state);
    }

    /// <summary>
    /// Sends the same player options as CreateRoom, without the room settings.
    /// </summary>
    public async static void Join(string roomId)
    {
        Log("Joining to room " + roomId);
        var options = new Dictionary<string, object>();
        options.Add("name", ProviderStorage.GetString("username"));
        options.Add("avatar", ProviderStorage.GetInt("avatar"));
        room = await client.JoinById<State>(roomId, options, null);
        OnRoomConnection();
    }

    /// <summary>
    /// The placeholder text lets UI show something before a room exists.
    /// </summary>
    public static string GetRoomName()
    {
        if (room == null)
        {
            return "NO ROOM";
        }
        return room.State.name;
    }

    /// <summary>
    /// Messages that did not decode to Message are logged and dropped. Of the rest, only the
    /// chat-message key is acted on here.
    /// </summary>
    private static void OnMessage(object msg)
    {
        if (!(msg is Message))
        {
            LogError("Message not following schema received. Ignored.");
            return;
        }
        var message = (Message)msg;
        Log("Message received from "+message.from+" :: ("+message.key+"): "+message.value);
        if (message.key == "chat-message")
        {
            OnChatMessageReceived(message.from, message.value);
        }
    }
}
