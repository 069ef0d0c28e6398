/*
 * Plays rain particles and an optional FMOD weather sound. StartRain sets both emission rates from
 * a density value and ramps the sound's rain parameter up step by step. StopAll stops everything
 * and zeroes the wind and rain parameters. The sound instance is created in Awake only when an
 * event path is set, and it is stopped and released on destroy.
 */
using UnityEngine;

public class CWeather: MonoBehaviour
{
    public GameObject rainObject;
    public ParticleSystem rainParticleSystem;
    public ParticleSystem rainDropsParticleSystem;
    [FMODUnity.EventRef]
    public string FMODEvent_weather;
    FMOD.Studio.EventInstance FMODEventInstance_weather;

    void Awake()
    {
        // With an empty event path no instance is created, and the isValid check in StartRain
        // skips the sound.
        if (FMODEvent_weather.Length > 0)
        {
            FMODEventInstance_weather = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_weather);
        }
    }

    private void OnDestroy()
    {
        FMODEventInstance_weather.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        FMODEventInstance_weather.release();
    }

    public void StartRain(int density)
    {
        rainParticleSystem.Play();
        rainDropsParticleSystem.Play();

        ParticleSystem.EmissionModule emissionModule = rainParticleSystem.emission;
        // Both systems emit 35 particles per second per density unit. Density 2 gives 70.
        emissionModule.rateOverTime = density * 35;
        emissionModule = rainDropsParticleSystem.emission;
        emissionModule.rateOverTime = density * 35;

        if (FMODEventInstance_weather.isValid())
        {
            FMODEventInstance_weather.start();
            // The rain parameter climbs to density plus 2 only when the sound instance is valid.
            StartCoroutine(RainGrow(density + 2));
        }
    }

    /// <summary>
    /// Sets the parameter to 1, 2 and so on up to grow, waiting 0.4 s after each step. With grow 4,
    /// the last value is set after 1.2 s.
    /// </summary>
    System.Collections.IEnumerator RainGrow(int grow)
    {
        int start = 0;
        while(start<grow)
        {
            start++;
            FMODEventInstance_weather.setParameterValue("wt_RAIN", start);
            yield return new WaitForSeconds(0.4f);
        }
    }

    public void StopAll()
    {
        rainParticleSystem.Stop();
        rainDropsParticleSystem.Stop();

        FMODEventInstance_weather.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        FMODEventInstance_weather.setParameterValue("wt_WIND", 0f);
        FMODEventInstance_weather.setParameterValue("wt_RAIN", 0f);
    }
}
