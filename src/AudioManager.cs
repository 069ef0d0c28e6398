using CyneVik.Utils;
using FMODUnity;

/// <summary>
/// Общая громкость звука игры через мастер-шину FMOD.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    public void Mute()
    {
        RuntimeManager.Muted = true;
    }

    public void UnMute()
    {
        RuntimeManager.Muted = false;
    }

    /// <summary>
    /// volume от 0 до 1.
    /// </summary>
    public void SetMasterVolume(float volume)
    {
        RuntimeManager.MasterVolume = volume;
    }
}
