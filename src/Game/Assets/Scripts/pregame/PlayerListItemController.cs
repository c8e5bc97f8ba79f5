/*
 * Renders one player slot each frame. With no player set it shows a waiting label and avatar 0;
 * otherwise it shows the name, the optional color token and score, and the player's avatar or the
 * disconnected image. SetId is called only when the shown id differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerListItemController : MonoBehaviour
{
    public Player player;
    public Text TextPlayerName;
    public Text TextPlayerScore;
    public AvatarController Avatar;
    public Image ColorToken;

    // Update is called once per frame
    void Update()
    {
        if (player == null)
        {
            TextPlayerName.text = "Waiting...";
            Avatar.SetId(0);
            return;
        }
        var avatar = (int)player.avatar;
        if (ColorToken != null)
        {
            var color = ProviderColor.parseHex(player.color);
            ColorToken.color = color;
        }
        if (!player.isConnected)
        {
            // -1 makes AvatarController hide every avatar image and show the disconnected one.
            avatar = -1;
        }
        
        if (Avatar.Id != avatar)
        {
            Avatar.SetId(avatar);
        }
        
        TextPlayerName.text = player.name;
        if (TextPlayerScore != null)
        {
            TextPlayerScore.text = $"{player.score}";
        }
    }
}
