using UnityEngine;

/// <summary>
/// The game clock: game time is timeFromGameStart (what the save restores) plus the time since the
/// level loaded, and a day lasts dayLength seconds, starting at startHour. It also keeps the house
/// flag, the count of enemies that spotted the player (the danger music plays while it is above
/// zero), whether a light is near the player, and the weather, rolled every weatherCheckInterval
/// seconds and shown through CWeather.
/// </summary>
public class CDayNightCycle : MonoBehaviour
{
    [Header("Time:")]
    public float dayLength = 600f;
    public float startHour = 8f;
    public float nightStartHour = 21f;
    public float nightEndHour = 6f;

    [Header("Weather:")]
    public float weatherCheckInterval = 120f;
    public float rainChance = 0.3f;
    public int rainDensityMax = 3;

    [Header("Light and enemies:")]
    public float lightCheckRadius = 8f;
    [FMODUnity.EventRef]
    public string FMODEvent_danger;
    FMOD.Studio.EventInstance FMODEventInstance_danger;

    [HideInInspector] public float timeFromGameStart;
    [HideInInspector] public int currentDay = 1;
    [HideInInspector] public float currentHour;
    [HideInInspector] public bool isInHouse;
    [HideInInspector] public int spottedEnemies;
    /// <summary>
    /// While set, EnemySpotted counts nothing as long as the player is within spotLockRadius of spotLockPlace, where it was set.
    /// </summary>
    [HideInInspector] public bool spotLock;
    [HideInInspector] public Vector3 spotLockPlace;
    public float spotLockRadius = 3f;
    /// <summary>
    /// Set when a light near the player changed; lightNearby is checked again at once.
    /// </summary>
    [HideInInspector] public bool lightChanged;
    [HideInInspector] public bool lightNearby;
    [HideInInspector] public EWeatherStates weatherCurrent;

    float weatherTimer;
    float lightTimer;
    bool dangerPlaying;

    void Awake()
    {
        if (!string.IsNullOrEmpty(FMODEvent_danger))
        {
            FMODEventInstance_danger = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_danger);
        }
        weatherTimer = weatherCheckInterval;
        UpdateClock();
    }

    void OnDestroy()
    {
        FMODEventInstance_danger.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        FMODEventInstance_danger.release();
    }

    void Update()
    {
        UpdateClock();

        weatherTimer -= Time.deltaTime;
        if (weatherTimer <= 0f)
        {
            weatherTimer = weatherCheckInterval;
            RollWeather();
        }

        lightTimer -= Time.deltaTime;
        if (lightTimer <= 0f || lightChanged)
        {
            lightTimer = 0.5f;
            CheckLight();
        }
    }

    /// <summary>
    /// Days change at midnight: with startHour 8, day 2 begins 16 game hours after the start.
    /// </summary>
    void UpdateClock()
    {
        float hours = startHour + (timeFromGameStart + Time.timeSinceLevelLoad) / dayLength * 24f;
        currentDay = 1 + Mathf.FloorToInt(hours / 24f);
        currentHour = hours % 24f;
    }

    public bool IsNight()
    {
        UpdateClock();
        return currentHour >= nightStartHour || currentHour < nightEndHour;
    }

    /// <summary>
    /// Rain starts with rainChance at each check and otherwise stops. Indoors it is not shown.
    /// </summary>
    void RollWeather()
    {
        CWeather weather = CGameManager.manager.weather;
        if (Random.Range(0f, 1f) < rainChance)
        {
            if (weatherCurrent != EWeatherStates.rain)
            {
                weatherCurrent = EWeatherStates.rain;
                if (!isInHouse && weather)
                {
                    weather.StartRain(Random.Range(1, rainDensityMax + 1));
                }
            }
        }
        else if (weatherCurrent == EWeatherStates.rain)
        {
            weatherCurrent = EWeatherStates.none;
            if (weather)
            {
                weather.StopAll();
            }
        }
    }

    /// <summary>
    /// A torch in the player's hands or a burning camp fire within lightCheckRadius lights the player.
    /// </summary>
    void CheckLight()
    {
        lightChanged = false;
        GameObject player = CGameManager.manager.playerObject;
        lightNearby = player.GetComponentInChildren<CItemTorch>() != null;
        foreach (Collider c in Physics.OverlapSphere(player.transform.position, lightCheckRadius))
        {
            CCampFire fire = c.GetComponentInParent<CCampFire>();
            if (fire && !fire.burned)
            {
                lightNearby = true;
            }
        }
    }

    /// <summary>
    /// Going indoors hides the weather; weatherCurrent goes on outside.
    /// </summary>
    public void MoveInHouse()
    {
        isInHouse = true;
        if (CGameManager.manager.weather)
        {
            CGameManager.manager.weather.StopAll();
        }
    }

    /// <summary>
    /// Going out shows the weather that went on outside.
    /// </summary>
    public void MoveOutHouse()
    {
        isInHouse = false;
        if (weatherCurrent == EWeatherStates.rain && CGameManager.manager.weather)
        {
            CGameManager.manager.weather.StartRain(Random.Range(1, rainDensityMax + 1));
        }
    }

    public void EnemySpotted()
    {
        if (spotLock && Vector3.Distance(CGameManager.manager.playerObjectTransform.position, spotLockPlace) <= spotLockRadius)
            return;

        spottedEnemies++;
        UpdateDanger();
    }

    public void EnemyDespotted()
    {
        if (spottedEnemies > 0)
        {
            spottedEnemies--;
        }
        // Losing sight of the player only winds a sounding alarm down; it never starts one.
        if (dangerPlaying)
            UpdateDanger();
    }

    void UpdateDanger()
    {
        if (!FMODEventInstance_danger.isValid())
            return;

        if (spottedEnemies > 0 && !dangerPlaying)
        {
            FMODEventInstance_danger.start();
        }
        else if (spottedEnemies == 0 && dangerPlaying)
        {
            FMODEventInstance_danger.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
        dangerPlaying = spottedEnemies > 0;
    }
}
