/*
 * Plays, pauses and stops Unity audio sources while following the music and sound-effect switches
 * stored in player preferences. Every play overload ends in the three-argument PlaySound. That
 * method ignores a null source, skips a disabled category unless forced, and never restarts a
 * source that is already playing.
 */
using UnityEngine;

public static class ProviderSound
{
    static void Log(string text)
    {
        Debug.Log("[ProviderSound] " + text);
    }

    public static void PlaySound(AudioSource sound, bool isMusic, bool force)
    {
        if (!sound)
        {
            return;
        }
        // Music and effects read separate stored flags. A flag that was never saved reads false,
        // so nothing plays unforced until the setting is saved as enabled.
        var isAllowed = isMusic
            ? ProviderStorage.GetBool(C.SETTINGS_MUSIC_ENABLED)
            : ProviderStorage.GetBool(C.SETTING_SOUND_EFFECTS_ENABLED);
        if (!(force || isAllowed))
        {
            Log("Sound is disabled. Playing omited.");
            return;
        }
        if (sound.isPlaying)
        {
            Log("Sound is already playing. Ignored.");
            return;
        }
        Log("Playing sound " + sound.name);
        sound.Play();
    }
    public static void PlaySound(AudioSource sound, bool isMusic)
    {
        PlaySound(sound, isMusic, false);
    }
    public static void PlayMusic(AudioSource sound)
    {
        PlaySound(sound, true);
    }
    public static void PlaySoundEffect(AudioSource sound)
    {
        PlaySoundEffect(sound, false);
    }
    public static void PlaySoundEffect(AudioSource sound, bool force)
    {
        PlaySound(sound, false, force);
    }

    /// <summary>
    /// Unlike Pause and Stop, resuming checks the music flag, so disabled music stays paused.
    /// </summary>
    public static void ResumeMusic(AudioSource sound)
    {
        if (!ProviderStorage.GetBool(C.SETTINGS_MUSIC_ENABLED))
        {
            // Resume only if the user want it
            return;
        }
        sound.UnPause();
    }

    public static void PauseMusic(AudioSource sound)
    {
        sound.Pause();
    }

    public static void StopMusic(AudioSource sound)
    {
        sound.Stop();
    }
}
