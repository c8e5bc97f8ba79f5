/// <summary>
/// Holds the game server's WebSocket address and the game name as global settings.
/// </summary>
public static class S
{
	public static string ENDPOINT = "ws://game-server.example";
	public static string GAME_NAME = "demo";
}
