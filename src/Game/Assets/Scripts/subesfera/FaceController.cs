/*
 * Shows one face object chosen from Value, refreshing at most Frequency times per second. A Value
 * of 0 or less shows a random face at each refresh.
 */
using UnityEngine;

public class FaceController : MonoBehaviour
{
    public int Value;
    public GameObject[] Faces;
    public float Frequency = 10;
    private float LastChangeAt;

    private void UpdateImages()
    {
        // Value is 1-based; for example, 3 activates Faces[2].
        var targetImage = Value - 1;
        if (targetImage < 0)
        {
            // Pick a random image
            targetImage = Random.Range(0, Faces.Length);
        }
        // Update
        for (var i = 0; i < Faces.Length; i++)
        {
            var isActive = i == targetImage;
            Faces[i].SetActive(isActive);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Uses fixedTime, so at a Frequency of 10 refreshes are at least 0.1 s apart.
        if (Time.fixedTime - LastChangeAt < (1f / Frequency))
        {
            return;
        }
        UpdateImages();
        LastChangeAt = Time.fixedTime;
    }
}
