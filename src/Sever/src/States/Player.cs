using Colyseus.Schema;

/// <summary>
/// Synced player with an id, name, color string, numeric avatar, score and a connection flag; the
/// flag decides whether the disconnected avatar is shown.
/// </summary>
public class Player : Schema
{
  [Type(0, "string")]
  public string id = "";
  [Type(1, "string")]
  public string name = "";
  [Type(2, "string")]
  public string color = "";
  
  [Type(3, "number")]
  public float avatar = default(float);
  [Type(4, "number")]
  public float score = default(float);
  [Type(5, "boolean")]
  public bool isConnected;
}
