/*
 * Root room state decoded by the Colyseus client. It holds maps of players, pieces and actions,
 * the winner, the dice array, the room name and password, the size, a started flag and the round.
 * Client scripts poll these fields each frame, and the add and remove events of players feed
 * NetworkManager.
 */
using Colyseus.Schema;

public class State : Schema {
  [Type(0, "map", typeof(MapSchema<Player>))]
  public MapSchema<Player> players = new MapSchema<Player>();

  [Type(1, "map", typeof(MapSchema<Piece>))]
  public MapSchema<Piece> pieces = new MapSchema<Piece>();

  [Type(2, "map", typeof(MapSchema<Action>))]
  public MapSchema<Action> actions = new MapSchema<Action>();

  [Type(3, "ref", typeof(Player))]
  public Player winner = new Player();

  [Type(4, "array", typeof(ArraySchema<Dice>))]
  public ArraySchema<Dice> dices = new ArraySchema<Dice>();

  [Type(5, "string")]
  public string name = "";

  [Type(6, "string")]
  public string password = "";

  /// <summary>
  /// Room capacity: PlayerListController builds this many slots and compares the player count
  /// against it.
  /// </summary>
  [Type(7, "number")]
  public float size = default(float);

  [Type(8, "boolean")]
  public bool hasStarted;

  [Type(9, "number")]
  public float round = default(float);
}
