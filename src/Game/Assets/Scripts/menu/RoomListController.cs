/*
 * Fills its own transform with one item per available room, or with a single empty-list item when
 * there are none. Two seconds after Start it clears existing children, fetches rooms through
 * NetworkManager, and copies each room's id, name, password and player counts into an item.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

public class RoomListController : MonoBehaviour
{
    public GameObject ListItemPrefab, EmptyListItemPrefab;
    private CustomRoomAvailable[] rooms;

    void Start()
    {
        RemoveAll();
        RefreshAfterAWhile();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so old children still exist while new ones are
    /// being created.
    /// </summary>
    void RemoveAll()
    {
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    public async void RefreshAfterAWhile()
    {
        await Task.Delay(TimeSpan.FromSeconds(2));
        Refresh();
    }

    public async void Refresh()
    {
        try
        {
            // Children are cleared before the fetch. Any exception, such as a null result from
            // GetRooms, is swallowed and leaves the list empty.
            RemoveAll();
            rooms = await NetworkManager.GetRooms();
            if (rooms.Length == 0)
            {
                Instantiate(EmptyListItemPrefab, transform);
                return;
            }
            foreach (var room in rooms)
            {
                var go = Instantiate(ListItemPrefab, transform);
                var item = go.GetComponent<RoomListItemController>();
                item.Id = room.roomId;
                item.Name = room.metadata.name;
                item.Password = room.metadata.password;
                item.MaxPlayers = (int)room.maxClients;
                item.Players = (int)room.clients;
            }
        }
        catch (Exception)
        {
        }
    }
}
