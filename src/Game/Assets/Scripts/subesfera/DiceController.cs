/*
 * Copies the synced value of the die at DiceIndex into its face display every frame.
 */
using UnityEngine;

public class DiceController : MonoBehaviour
{
    public int DiceIndex;
    public FaceController Face;

    private void Update()
    {
        if (NetworkManager.room == null)
        {
            return;
        }
        Face.Value = (int)NetworkManager.room.State.dices[DiceIndex].value;
    }
}
