/*
 * Shows the image whose index equals Id and hides the rest. An Id of -1 matches no image and turns
 * on the disconnected image instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarController : MonoBehaviour
{
    public GameObject[] Images;
    public GameObject ImageDisconnected;
    public int Id;

    public void SetId(int id)
    {
        Id = id;
        for (var i = 0; i < Images.Length; i++)
        {
            Images[i].SetActive(i == Id);
        }
    }

    void Update()
    {
        ImageDisconnected.SetActive(Id == -1);
    }
}
