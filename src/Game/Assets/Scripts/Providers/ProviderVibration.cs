using UnityEngine;

public class ProviderVibration : MonoBehaviour
{
    public static void Vibrate()
    {
        ProviderStorage.GetBool(C.SETTING_VIBRATION_ENABLED);
    }
}
