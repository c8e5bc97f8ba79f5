/*
 * Keeps an InputField's text in ProviderStorage under SettingKey, loading it on Start and saving
 * it on each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoredInputFieldController : MonoBehaviour
{
	public string SettingKey = "";

	void Start ()
	{
		GetComponent<InputField> ().text = ProviderStorage.GetString (SettingKey);
	}


	public void OnChange ()
	{
		var Value = GetComponent<InputField>().text;
		ProviderStorage.SetString(SettingKey, Value);
	}

}
