using UnityEngine;
using UnityEngine.UI;

public class AvatarButtonController : MonoBehaviour
{
    public int Id;
    public AvatarController Avatar;
    public Color ActiveColor = Color.red;
    public Color InactiveColor = Color.white;

    // Start is called before the first frame update
    void Start()
    {
        Avatar.SetId(Id);
    }

    public void OnClick()
    {
        print("MOUSE DOWN");
        // The stored id is the avatar that CreateRoom and Join send.
        ProviderStorage.SetInt("avatar", Id);
    }

    // Update is called once per frame
    void Update()
    {
        var isActive = ProviderStorage.GetInt("avatar") == Id;
        GetComponent<Image>().color = (isActive) ? ActiveColor : InactiveColor;
        // Reapplied when the shared Avatar's id has been changed elsewhere.
        if (Avatar.Id != this.Id)
        {
            Avatar.SetId(Id);
        }
    }
}
