/*
 * Room listing entry extended with metadata, whose name and password fill the room list.
 */
using System;
using Colyseus;

[Serializable]
public class CustomRoomAvailable : RoomAvailable
{
    public Metadata metadata;
}
