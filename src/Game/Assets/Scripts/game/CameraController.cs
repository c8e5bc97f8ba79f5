/*
 * Keeps the orthographic main camera framing every renderer in the scene. Once a second it
 * recomputes the combined bounds, sets the orthographic size to fit them plus padding, and picks a
 * target point above their center. Each LateUpdate then eases the camera toward that target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    float SMOOTHNESS = 10f;
    float PADDING = .5f;

    Bounds targetBounds;
    Vector3 targetPosition;

    void Start()
    {
        StartCoroutine(BoundsComputer());
    }

    IEnumerator BoundsComputer()
    {
        ComputeBounds();
        yield return new WaitForSeconds(1f);
        StartCoroutine(BoundsComputer());
    }

    void ComputeBounds()
    {
        // The bounds start as a zero-size box at the origin, so the origin always lies inside the
        // framed area.
        targetBounds = new Bounds(Vector3.zero, Vector3.zero);
        var renderers = FindObjectsOfType(typeof(Renderer));
        foreach (Renderer br in renderers)
        {
            targetBounds.Encapsulate(br.bounds);
        }
        var screenAspect = (float)Screen.width / Screen.height;
        var targetAspect = targetBounds.size.x / targetBounds.size.z;
        // When the screen is narrower than the content, the size grows by the ratio of the two
        // aspects. For example, content 20 by 10 (aspect 2) on a 16:9 screen (aspect 1.78) gives a
        // factor of 1.125 and a size of 10/2*1.125+0.5 = 6.125.
        var factorX = screenAspect >= targetAspect
            ? 1f
            : targetAspect / screenAspect;
        Camera.main.orthographicSize = (targetBounds.size.z / 2f * factorX) + PADDING;
        targetPosition = new Vector3(targetBounds.center.x, 5f, targetBounds.center.z);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Lerping by SMOOTHNESS*deltaTime closes about a sixth of the remaining gap per frame at
        // 60 fps.
        transform.position = Vector3.Lerp(transform.position, targetPosition, SMOOTHNESS * Time.deltaTime);
    }
}
