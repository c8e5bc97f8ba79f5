using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuManager : MonoBehaviour
{
    public InputField InputName, InputPassword;
    public Dropdown InputPlayers;
    public Button ButtonCreate;
    public Animator SettingsPanel;

    void Awake()
    {
        InitUser();
    }

    void InitUser()
    {
        // Prepare name
        var currentName = ProviderStorage.GetString("username");
        // Prepare avatar
        var avatar = ProviderStorage.GetInt("avatar");
        // 0 is what an unset key reads as, so it counts as no avatar chosen. The integer Range
        // excludes its maximum, which gives 1 to 14.
        if (avatar == 0)
        {
            // Set initial avatar
            avatar = Random.Range(1, 15);
            ProviderStorage.SetInt("avatar", avatar);
        }
        // Set if empty
        if (currentName.Length == 0)
        {
            // Gives 1000 to 9998, since the maximum is excluded.
            ProviderStorage.SetString("username", string.Format("USER-{0}", Random.Range(1000, 9999)));
        }
    }

    
    // Update is called once per frame
    void Update()
    {
        var text = InputName.text;
        // Names need at least two characters.
        ButtonCreate.interactable = text.Length > 1
            // Make the player wait for a stable connection
            && NetworkManager.Status == NetworkManager.STATUS.CONNECTED;
    }

    public void CreateRoom()
    {
        var name = InputName.text;
        var password = InputPassword.text;
        var players = InputPlayers.value + 2; // Current index + Minimum value
        NetworkManager.CreateRoom(name, password, players);
    }
}
