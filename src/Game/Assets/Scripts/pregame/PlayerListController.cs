/*
 * Keeps one list item per room slot, with the slot count taken from the state's size. Each frame
 * it assigns the room's players to those items in map key order and leaves the rest empty. It also
 * exposes IsReady, true once the player count reaches the size, which PreGameManager polls to
 * start its countdown.
 */
using System.Collections.Generic;
using UnityEngine;
using Colyseus.Schema;

public class PlayerListController : MonoBehaviour
{
    public GameObject ListItemPrefab;
    /// <summary>
    /// Items are only ever added, so the list keeps the largest size it has seen.
    /// </summary>
    List<GameObject> items = new List<GameObject>();
    public bool IsReady;

    void RemoveAll()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (NetworkManager.room == null)
        {
            return;
        }
        // Removes children already placed in the scene before items are built.
        RemoveAll();
        Refresh();
    }

    public void Refresh()
    {
        var expectedPlayers = NetworkManager.room.State.size;

        // Add extra items if missing
        for (var i = items.Count; i < expectedPlayers; i++)
        {
            // Adds items until the count reaches size; for example, 0 items and size 4 create
            // four.
            var go = Instantiate(ListItemPrefab, transform);
            items.Add(go);
        }
        // Clean items
        foreach (var go in items)
        {
            var item = go.GetComponent<PlayerListItemController>();
            // Clearing every slot first makes slots without a player show the waiting state.
            item.player = null;
        }

        var players = NetworkManager.room.State.players;
        var index = 0;
        foreach (var key in players.Keys)
        {
            var player = players[key];
            // Players fill items from index 0 upward, which requires no more players than slots.
            items[index].GetComponent<PlayerListItemController>().player = player;
            index++;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (NetworkManager.room == null)
        {
            return;
        }
        Refresh();
        IsReady = NetworkManager.room.State.players.Count >= NetworkManager.room.State.size;
    }
}
