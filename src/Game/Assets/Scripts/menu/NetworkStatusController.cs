/*
 * Shows NetworkManager.Status as text each frame. The icon and the animator's IsShown flag are on
 * only while the status is CONNECTING.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkStatusController : MonoBehaviour
{
    public GameObject Icon;
    public Text Label;
    Animator AnimatorController;

    void Awake()
    {
        AnimatorController = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        var isActive = NetworkManager.Status == NetworkManager.STATUS.CONNECTING;
        Icon.SetActive(isActive);
        Label.text = string.Format("{0}", NetworkManager.Status);
        AnimatorController.SetBool("IsShown", isActive);
    }
}
