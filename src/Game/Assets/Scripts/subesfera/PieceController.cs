/*
 * Drives one board piece whose GameObject name encodes its two numbers as "a-b". On a click it
 * raycasts from the mouse, and if this piece was hit and its numbers match the two synced dice in
 * either order, it sends move/take-piece with its name. Each frame it tints the border emission
 * with the owning player's color, or with the default color when there is no owner.
 */
using UnityEngine;

public class PieceController : MonoBehaviour
{
    static float INTENSITY = 1f;

    public Renderer Border;
    public FaceController Image0, Image1;

    /// <summary>
    /// Static, so all pieces share the emission color read by whichever Awake ran last.
    /// </summary>
    static Color DEFAULT_COLOR;

    void Awake()
    {
        DEFAULT_COLOR = Border.material.GetColor("_EmissionColor");
        // For example, name "3-5" sets Image0 to 3 and Image1 to 5; a name that is not two
        // integers joined by a dash throws here.
        var values = this.gameObject.name.Split('-');
        Image0.Value = int.Parse(values[0]);
        Image1.Value = int.Parse(values[1]);
    }
    
    void HandleSelection()
    {
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            var go = hit.transform.gameObject;
            if (go == this.gameObject)
            {
                var expectedPiece0 = NetworkManager.room.State.dices[0].value;
                var expectedPiece1 = NetworkManager.room.State.dices[1].value;
                // Dice values are floats, and whole values format as "3" and "5", so they compare
                // directly with names such as "3-5" or "5-3".
                if (this.gameObject.name == string.Format("{0}-{1}", expectedPiece0, expectedPiece1)
                    || this.gameObject.name == string.Format("{0}-{1}", expectedPiece1, expectedPiece0))
                {
                    // Ok!
                    NetworkManager.SendMessage("move/take-piece", this.gameObject.name);
                }
                else
                {
                    print("wrong piece touched: " + this.gameObject.name + ". Expected: " + expectedPiece0 + ", " + expectedPiece1);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (NetworkManager.room == null)
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {
            HandleSelection();
        }
        // Apply the player's color if it has been taken
        var piece = NetworkManager.room.State.pieces[this.gameObject.name];
        // The piece is looked up by this object's name, so names must match the keys of the
        // state's pieces map.
        var player = piece.player;
        var color = DEFAULT_COLOR;
        if (player != null)
        {
            color = ProviderColor.parseHex(player.color);
        }
        // INTENSITY scales the emission; at 1 the color is used unchanged.
        Border.material.SetColor("_EmissionColor", color * INTENSITY);
    }
}
