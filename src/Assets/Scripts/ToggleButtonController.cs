/*
 * Flips a stored boolean setting under SettingKey and labels a child Text ON or OFF.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButtonController : MonoBehaviour
{
	public string SettingKey = "";

	public void Toggle ()
	{
		var Value = ProviderStorage.GetBool(SettingKey);
		ProviderStorage.SetBool(SettingKey, !Value);
	}

	void Update ()
	{
		// Read every frame, so changes made elsewhere also show.
		var Value = ProviderStorage.GetBool(SettingKey);
		GetComponentInChildren<Text>().text = (Value ? "ON" : "OFF");
	}
}
