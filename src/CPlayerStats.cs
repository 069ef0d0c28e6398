/*
 * Tracks the player's health, food, water, armor, experience and base fuel, and runs the damage,
 * starvation, death and respawn flow. CPlayerStatsParameters holds the maxima and the current
 * values, and CPlayerStats changes them from three loops: RecalcStats drains food and water once a
 * second, Update bleeds queued damage into health each frame, and RecalcStatsFuel credits fuel for
 * elapsed real hours every few seconds. TakeDamage only queues damage, so health falls over the
 * following frames. Reaching zero health starts the Death coroutine, which drops loot and then
 * hands off to DeadsPart2 to restore stats and either relocate the player or send it to another
 * world. Scene-wide objects are reached through CGameManager.manager and the gameManager found in
 * Awake.
 */
using System;
using System.Collections;
using FMOD.Studio;
using FMODUnity;
using CyneVik.Utils;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Serializable, so the inspector and serializers can hold it. The fields without "Current" are
/// maxima and rates, and the "Current" ones are the live values that Init resets to those maxima.
/// </summary>
[Serializable]
public class CPlayerStatsParameters
{
    public float health = 100f;
    public float food = 100f;
    public float water = 100f;
    public float attackCritChancePercent = 10f;
    public float attackCritMultiplier = 2f;
    public float attackMultiplier = 1f;
    public float attackSpeed = 100f;
    public float walkSpeed = 100f;
    /// <summary>
    /// Food lost per minute. RecalcStats overwrites this and the dehydration rate every second from
    /// the day count and hardmode, so the values set here only last until the first tick.
    /// </summary>
    public float starvingSpeedPerMin = 60f;
    public float dehydrationSpeedPerMin = 30f;
    public int killedZombies;
    /// <summary>
    /// Armor as the percentage of damage blocked: TakeDamage scales hits by (100 - armorCurrent) /
    /// 100, so 25 lets 75% through.
    /// </summary>
    public float armorBasePercent;

    /// <summary>
    /// Its initializer of 100 does not survive, because the constructor's Init runs after field
    /// initializers and copies armorBasePercent into it. A new instance therefore starts at 0
    /// unless armorBasePercent is set.
    /// </summary>
    [HideInInspector] public float armorCurrent = 100f;
    public float healthCurrent = 100f;
    public float foodCurrent = 100f;
    public float waterCurrent = 100f;
    /// <summary>
    /// Lifetime total. Level-up progress is kept separately in experienceFromLastLevelUp, which
    /// AddExperience reduces by each level's threshold.
    /// </summary>
    public int experience = 1000;
    public int experienceFromLastLevelUp = 0;
    public int level = 0;
    public bool everUpdatedFuel = false;
    public int diamonds = 0;
    /// <summary>
    /// Respawn point on the home world. DeadsPart2 treats the zero vector as unset and falls back
    /// to the default safe point.
    /// </summary>
    public Vector3 homePosition = Vector3.zero;

    public CPlayerStatsParameters()
    {
        Init();
    }

    /// <summary>
    /// Refills every current value to its maximum. It is called from the constructor and again from
    /// CPlayerStats.Awake.
    /// </summary>
    public void Init()
    {
        armorCurrent = armorBasePercent;
        healthCurrent = health;
        foodCurrent = food;
        waterCurrent = water;
    }
}

public class CPlayerStats : MonoBehaviour
{
    public Renderer playerModelRenderer;

    /// <summary>
    /// Drawn at the full current-health width behind uiHealthBar, which is shortened by the queued
    /// damage, so the gap between the two bars shows damage still to be applied.
    /// </summary>
    public RectTransform uiHealthBarDamaged;
    public RectTransform uiHealthBar;
    public RectTransform uiFoodBar;
    public RectTransform uiWaterBar;
    public RectTransform uiXPBar;

    [SerializeField] public CPlayerStatsParameters parameters;

    [SerializeField] public Transform StatsTransform;
    [SerializeField] public Text StatsText;
    [SerializeField] public Text StatsNameText;

    [SerializeField] public GameObject deathObject;

    /// <summary>
    /// RecalcFuel sets fuelPerHour to fuelPerHourBase times fuelPerHourMultiplier. The multiplier
    /// equals fuelPerHourBooster, doubled while the fuel station has fuel.
    /// </summary>
    public int fuelMax = 100;
    public int fuelPerHourBase = 4;
    public int fuelPerHour = 4;
    public int fuelPerHourMultiplier = 1;
    public int fuelPerHourBooster = 1;

    private float step = 1;
    private Vector3 floatingTextShift = new Vector3(0, 3, 0);
    private Vector3 statsPos;
    private Transform MainCamera;

    private Vector2 sizer = new Vector2();

    public float noiseLevel = 0;

    [FMODUnity.EventRef] public string FMODEvent_player_damage;
    private EventInstance FMODEventInstance_player_damagee;

    [FMODUnity.EventRef] public string FMODEvent_playerState;
    private EventInstance FMODEventInstance_playerState;
    
    [FMODUnity.EventRef] public string FMODEvent_gameover;
    private EventInstance FMODEventInstance_gameover;

    [FMODUnity.EventRef] public string FMODEvent_levelUP;
    private EventInstance FMODEventInstance_levelUP;

    /// <summary>
    /// Damage taken but not yet removed from health. Update drains this value and health together
    /// each frame.
    /// </summary>
    private float incomingDamage = 0f;
    private float dmgTimer = 0f;

    [HideInInspector] public CGameManager gameManager;
    /// <summary>
    /// Minimum seconds between hunger and thirst remarks in RecalcStats. Some remarks move the next
    /// deadline five seconds earlier or later.
    /// </summary>
    private float saySomethingDelay = 20;
    private float saySomethingDelayTimer;
    [HideInInspector] public bool death = false;

    public bool stopRecalc = false;

    public Color floatingTextColorHealth;
    public Color floatingTextColorHeal;

    public CDamageIndication damageIndication;

    [Header("Топливо")] public CFuelStation fuelStation;
    public int fuelCurrent = 0;

    public string lastTickTimeDate;
    public GameObject uiBadConnectionIcon;
    /// <summary>
    /// Static, so it is shared by every CPlayerStats. GetNistTime sets it true on each call.
    /// </summary>
    private static bool fuelTimeQuerySuccessful = false;
    /// <summary>
    /// Time read in Start. GetMinutesTillFuelUpdateTime uses it instead of a fresh read once a time
    /// query has succeeded.
    /// </summary>
    private DateTime StartupRealTime;
    /// <summary>
    /// Time.timeSinceLevelLoad at the last fuel credit. The fuel math adds the in-session seconds
    /// since then to the stored real-time gap.
    /// </summary>
    private float lastFuelUpdateTime = 0;

    [Header("Дроп лута:")]
    public GameObject lootDropContainerPrefab;

    [Header("События:")]
    public UnityEvent eventTookDamage;

    /// <summary>
    /// Scratch value: it holds the experience threshold while leveling, then is reused as the
    /// account-experience total in AddExperience.
    /// </summary>
    private int needExpBuffer = 0;

    [Header("Топливо")] public Text newLevelText;
    public GameObject newLevelGameObject;

    [Header("Бустеры")]
    public bool experienceBoosterEnabled = false;
    /// <summary>
    /// Bar width last written by UpdateExpProgressBar. Changes of one unit or less are not redrawn.
    /// </summary>
    private float expUpdateLastValue = 0;
    private float expUpdateNewValue = 0;

    /// <summary>
    /// Init runs before the first UpdateUIStats so the bars start at full width. The damage and
    /// player-state FMOD instances are always created, while the game-over and level-up instances
    /// are created only when their event paths are non-empty, which Death checks with isValid.
    /// </summary>
    public void Awake()
    {
        if (Camera.main)
        {
            MainCamera = Camera.main.transform;
        }

        if (StatsTransform != null)
        {
            statsPos = StatsTransform.localPosition;
        }

        if (uiHealthBar == null || uiFoodBar == null || uiWaterBar == null)
        {
            Debug.LogError("CPlayerStats has no ui connection");
        }

        parameters.Init();
        UpdateUIStats();

        StartDynamicStatsUpdate();

        FMODEventInstance_playerState = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_playerState);
        FMODEventInstance_player_damagee = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_player_damage);
        FMODEventInstance_playerState.setParameterValue("pl_Health", parameters.healthCurrent);

        FMODEventInstance_playerState.start();

        if (FMODEvent_gameover.Length > 0)
        {
            FMODEventInstance_gameover = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_gameover);
        }

        if (FMODEvent_levelUP.Length > 0)
        {
            FMODEventInstance_levelUP = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_levelUP);
        }

        // Requires an object named GAMEMANAGER that carries a CGameManager. TakeDamage and
        // RecalcStats rely on this reference.
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
    }

    /// <summary>
    /// Turns on double experience when the stored purchase time parses and fewer than 8 whole days
    /// have passed. TimeSpan.Days truncates, so 7 days and 23 hours still counts. A missing or
    /// unparseable value leaves the booster off.
    /// </summary>
    public void CheckExperienceBooster()
    {
        string boughtTime = PlayerPrefs.GetString("BoosterExperienceBoughtTime", string.Empty);

        if (boughtTime.Length > 0)
        {
            DateTime boughtTimeFormatted = new DateTime();
            if (DateTime.TryParse(boughtTime, out boughtTimeFormatted))
            {
                DateTime currentTime = DateTime.Now;

                if ((currentTime - boughtTimeFormatted).Days < 8)
                {
                    StartExperienceBooster();
                }
            }
        }
    }

    public void StartExperienceBooster()
    {
        experienceBoosterEnabled = true;
    }

    /// <summary>
    /// Same eight-day check for the fuel booster, under its own PlayerPrefs key.
    /// </summary>
    public void CheckBooster()
    {
        string boughtTime = PlayerPrefs.GetString("BoosterBoughtTime", string.Empty);

        if (boughtTime.Length > 0)
        {
            DateTime boughtTimeFormatted = new DateTime();
            if (DateTime.TryParse(boughtTime, out boughtTimeFormatted))
            {
                DateTime currentTime = DateTime.Now;

                if ((currentTime - boughtTimeFormatted).Days < 8)
                {
                    StartBooster();
                }
            }
        }
    }

    /// <summary>
    /// The multiplier becomes 5 on the next RecalcFuel, or 10 while the station has fuel. With a
    /// base of 4 that gives 20 or 40 per hour.
    /// </summary>
    public void StartBooster()
    {
        fuelPerHourBooster = 5;
    }

    /// <summary>
    /// Caches the model texture for DamageColorBlink, records the startup time, starts the fuel
    /// loop and applies any stored boosters before drawing the experience bar.
    /// </summary>
    private void Start()
    {
        playerTexture = playerModelRenderer.material.mainTexture;
        StartupRealTime = GetNistTime(lastTickTimeDate, uiBadConnectionIcon);

        RecalcStatsFuelEnumerator();
        CheckBooster();
        CheckExperienceBooster();
        UpdateExpProgressBar();
    }

    /// <summary>
    /// Adds the amount and clamps to the maximum: 90 health plus 25 with a maximum of 100 gives
    /// 100. Eat and Water follow the same pattern, and none of the three applies a lower bound.
    /// </summary>
    public void Heal(float amount)
    {
        parameters.healthCurrent += amount;
        if (parameters.healthCurrent > parameters.health)
        {
            parameters.healthCurrent = parameters.health;
        }
    }

    public void Eat(float amount)
    {
        parameters.foodCurrent += amount;
        if (parameters.foodCurrent > parameters.food)
        {
            parameters.foodCurrent = parameters.food;
        }
    }

    public void Water(float amount)
    {
        parameters.waterCurrent += amount;
        if (parameters.waterCurrent > parameters.water)
        {
            parameters.waterCurrent = parameters.water;
        }
    }

    public void TakeDamage(CDamage damage)
    {
        // Hardmode doubles the raw hit before clothing reduction, so 30 becomes 60.
        if (CMainMenu.Instance && CMainMenu.Instance.isHardmode)
        {
            damage.damage *= 2;
        }

        // Divides by the factor the inventory returns for this damage. The result is what the
        // speech, the floating text and the queued damage below use.
        damage.damage /= CGameManager.manager.playerInventory.GetClothesDamageReduction(damage.damage);

        // Hits sent by the player object itself stop here, after the scaling above but before any
        // feedback or damage.
        if (damage.sender && damage.sender == gameManager.playerObject)
        {
            return;
        }

        eventTookDamage.Invoke();

        if (damageIndication)
        {
            damageIndication.TakeDamage();
        }

        // Hits of 40 or more after reduction, or low health, close the inventory and button menu
        // and show a translated remark. The health check sees the value before this hit lands,
        // because the damage is only queued.
        if (damage.damage >= 40)
        {
            CGameManager.manager.playerInventory.CloseAll();
            CGameManager.manager.uiButtonsMenu.SetActive(false);
            gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(27));
        }
        else if (parameters.healthCurrent < 20)
        {
            CGameManager.manager.playerInventory.CloseAll();
            CGameManager.manager.uiButtonsMenu.SetActive(false);
            gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(28));
        }

        StartCoroutine(DamageColorBlink());
        FloatingTextController.CreateFloatingText("- " + damage.damage.ToString("F0") + " ", transform,
            floatingTextShift, floatingTextColorHealth);

        // Each hit starts its own ClearStats, so an earlier hit's timer can blank the text of a
        // later one.
        StatsText.text = "- " + (damage.damage) + " ";
        StartCoroutine(ClearStats());

        // Queues armor-reduced damage instead of subtracting it at once: 30 damage at 20 armor
        // adds 24.
        incomingDamage += damage.damage * ((100 - parameters.armorCurrent) / 100);

        // When the queue exceeds the remaining health it is set to health plus 10, so draining it
        // in Update reaches zero. For example, 18 health with 24 queued becomes 28.
        if (incomingDamage > parameters.healthCurrent)
        {
            incomingDamage = parameters.healthCurrent + 10;
        }
        
        FMODEventInstance_player_damagee.start();
        gameManager.playerInteraction.movementType = CPlayerMovementType.run;
    }

    private Texture playerTexture;

    /// <summary>
    /// Nulls the texture for 0.1 seconds as a hit flash, then restores the texture cached in Start.
    /// </summary>
    private IEnumerator DamageColorBlink()
    {
        playerModelRenderer.material.mainTexture = null;
        yield return new WaitForSeconds(0.1f);
        playerModelRenderer.material.mainTexture = playerTexture;
    }

    public void StartDynamicStatsUpdate()
    {
        StartCoroutine(RecalcStats());
    }

    /// <summary>
    /// Only the player-state loop is stopped and released here.
    /// </summary>
    private void OnDestroy()
    {
        FMODEventInstance_playerState.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        FMODEventInstance_playerState.release();
    }

    /// <summary>
    /// Pushes current health into the FMOD pl_Health parameter, then redraws the bars.
    /// </summary>
    public void UpdateStats()
    {
        FMODEventInstance_playerState.setParameterValue("pl_Health", parameters.healthCurrent);
        UpdateUIStats();
    }

    /// <summary>
    /// Bar widths equal the raw values in UI units, so 75 health draws a bar 75 wide. Each bar
    /// keeps its current height.
    /// </summary>
    public void UpdateUIStats()
    {
        sizer.x = parameters.healthCurrent;
        sizer.y = uiHealthBar.sizeDelta.y;
        uiHealthBarDamaged.sizeDelta = sizer;

        // This bar is narrower than the damaged bar while damage is queued.
        sizer.x = parameters.healthCurrent - incomingDamage;
        sizer.y = uiHealthBar.sizeDelta.y;
        uiHealthBar.sizeDelta = sizer;

        sizer.x = parameters.foodCurrent;
        sizer.y = uiFoodBar.sizeDelta.y;
        uiFoodBar.sizeDelta = sizer;

        sizer.x = parameters.waterCurrent;
        sizer.y = uiWaterBar.sizeDelta.y;
        uiWaterBar.sizeDelta = sizer;

        if (StatsTransform != null)
        {
            // Turns the hit-number label toward the camera and restores its local position saved
            // in Awake.
            StatsTransform.LookAt(MainCamera);
            StatsTransform.localPosition = statsPos;
        }
    }

    /// <summary>
    /// Runs once per second until stopRecalc is set. Per-minute rates are divided by 60 on each
    /// tick, and food rates are halved by the 0.5 multiplier.
    /// </summary>
    private IEnumerator RecalcStats()
    {
        float starvingSpeedPerMinMultiplayer = 0.5f;

        while (!stopRecalc)
        {
            // Day 1 or earlier: food 2 and water 3 per minute (hardmode 4 and 6), so 100 food
            // lasts 50 minutes. Days 2 to 3: 4 and 6 (hardmode 7 and 11). Later days: 5 and 8
            // (hardmode 8.5 and 16).
            if (CGameManager.manager.dayNightCycle.currentDay <= 1)
            {
                parameters.starvingSpeedPerMin = 4 * starvingSpeedPerMinMultiplayer;
                parameters.dehydrationSpeedPerMin = 3;

                if (CMainMenu.Instance && CMainMenu.Instance.isHardmode)
                {
                    parameters.starvingSpeedPerMin = 8 * starvingSpeedPerMinMultiplayer;
                    parameters.dehydrationSpeedPerMin = 6;
                }
            }
            else if (CGameManager.manager.dayNightCycle.currentDay <= 3)
            {
                parameters.starvingSpeedPerMin = 8 * starvingSpeedPerMinMultiplayer;
                parameters.dehydrationSpeedPerMin = 6;

                if (CMainMenu.Instance && CMainMenu.Instance.isHardmode)
                {
                    parameters.starvingSpeedPerMin = 14 * starvingSpeedPerMinMultiplayer;
                    parameters.dehydrationSpeedPerMin = 11;
                }
            }
            else
            {
                parameters.starvingSpeedPerMin = 10 * starvingSpeedPerMinMultiplayer;
                parameters.dehydrationSpeedPerMin = 8;

                if (CMainMenu.Instance && CMainMenu.Instance.isHardmode)
                {
                    parameters.starvingSpeedPerMin = 17 * starvingSpeedPerMinMultiplayer;
                    parameters.dehydrationSpeedPerMin = 16;
                }
            }

            // A tick can carry the value slightly below zero, which is why the starvation checks
            // below use <= 0.
            if (parameters.foodCurrent > 0)
            {
                parameters.foodCurrent -= parameters.starvingSpeedPerMin / 60;
            }

            if (parameters.waterCurrent > 0)
            {
                parameters.waterCurrent -= parameters.dehydrationSpeedPerMin / 60;
            }

            // Outside hardmode, and only when CMainMenu.Instance exists, health below 25 regrows 2
            // per second while food is above 60.
            if (CMainMenu.Instance && !CMainMenu.Instance.isHardmode && parameters.foodCurrent > 60)
            {
                if (parameters.healthCurrent < 25)
                {
                    parameters.healthCurrent += 2;
                }
            }

            // Both empty costs 10 health per second; one empty costs 2.
            if (parameters.foodCurrent <= 0 && parameters.waterCurrent <= 0)
            {
                parameters.healthCurrent -= 10;
            }
            else if (parameters.foodCurrent <= 0 || parameters.waterCurrent <= 0)
            {
                parameters.healthCurrent -= 2;
            }

            if (parameters.healthCurrent <= 0)
            {
                Death();
            }

            // Remarks are rate-limited by saySomethingDelayTimer. The branches are checked in
            // order, so only the first match speaks, and some shift the next remark five seconds
            // earlier or later.
            if (Time.timeSinceLevelLoad > saySomethingDelayTimer)
            {
                saySomethingDelayTimer = Time.timeSinceLevelLoad + saySomethingDelay;

                if ((parameters.foodCurrent <= 0 || parameters.waterCurrent <= 0) &&
                    parameters.foodCurrent <= 10 && parameters.waterCurrent < 10 && parameters.healthCurrent < 20)
                {
                    gameManager.speechPlayer.ShowText(
                        CGameManager.manager.translations.GetTranslationNameFor(26));
                    saySomethingDelayTimer -= 5;
                }
                else if (parameters.foodCurrent <= 0 || parameters.waterCurrent < 0)
                {
                    gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(4));
                }
                else if (parameters.foodCurrent < 20 && parameters.waterCurrent < 20)
                {
                    gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(5));
                }
                else if (parameters.foodCurrent < 20)
                {
                    gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(6));
                    saySomethingDelayTimer += 5;
                }
                else if (parameters.waterCurrent < 20)
                {
                    gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(7));
                    saySomethingDelayTimer += 5;
                }
            }

            UpdateStats();

            // Clamps health at zero, clears queued damage and starts the Death coroutine. Death's
            // own flag keeps repeated starts from running it twice.
            if (parameters.healthCurrent <= 0)
            {
                parameters.healthCurrent = 0;
                incomingDamage = 0;
                StartCoroutine(Death());
            }

            yield return new WaitForSeconds(1);
        }
    }


    private IEnumerator ClearStats()
    {
        yield return new WaitForSeconds(1.5f);
        StatsText.text = "";
    }

    private float incDmgWas;

    /// <summary>
    /// Frozen while dead. Queued damage drains at 1.5 times its current size per second when both
    /// it and health exceed 15, otherwise at 15 per second, and health drops by the same amount.
    /// For example, 40 queued at 80 health drains 60 per second at first, slowing as the queue
    /// shrinks.
    /// </summary>
    public void Update()
    {
        if (!death)
        {
            if (incomingDamage > 0)
            {
                if (incomingDamage > 15 && parameters.healthCurrent > 15)
                {
                    incDmgWas = incomingDamage * 1.5f;
                }
                else
                {
                    incDmgWas = 15;
                }

                incomingDamage -= (incDmgWas) * Time.deltaTime;
                parameters.healthCurrent -= (incDmgWas) * Time.deltaTime;

                // Reaching zero here starts Death the same way RecalcStats does.
                if (parameters.healthCurrent <= 0)
                {
                    parameters.healthCurrent = 0;
                    incomingDamage = 0;
                    StartCoroutine(Death());
                }
            }

            UpdateUIStats();
        }
    }

    /// <summary>
    /// Moves each backpack item with a positive id, each with a 50% chance since Random.Range(0,
    /// 10) returns 0 to 9, into a new container at the player's position. Each item is copied
    /// before its slot is cleared, so the container gets the values the slot held.
    /// </summary>
    private void DropHalfOfLoot()
    {
        GameObject container = Instantiate(lootDropContainerPrefab);
        container.transform.position = CGameManager.manager.playerObjectTransform.position;
        BITemContainer itc = container.GetComponent<BITemContainer>();
        itc.noReload = true;

        foreach (var item in CGameManager.manager.playerInventory.inventoryBackpack.Content)
        {
            if (item.id > 0 && UnityEngine.Random.Range(0, 10) < 5)
            {
                BIItem tmpItem = new BIItem();
                tmpItem.CopyValuesFrom(item);
                item.Clear();
                itc.PutItem(tmpItem, false);
            }
        }

        CGameManager.manager.playerInventory.inventoryBackpack.UpdateUI();
    }

    /// <summary>
    /// The death flag limits this to one run per death. It stays true until DeadsPart2 clears it,
    /// which also pauses Update. The canvas is forced back to the Game state, loot is dropped,
    /// menus close, enemy spotting is reset and the camera is lowered.
    /// </summary>
    private IEnumerator Death()
    {
        if (!death)
        {
            if (CanvasPlayerManager.InstanceWithoutCreating != null &&
                CanvasPlayerManager.Instance.State != CanvasPlayerManager.GameState.Game)
            {
                CanvasPlayerManager.Instance.State = CanvasPlayerManager.GameState.Game;
            }

            death = true;
            if (FMODEventInstance_gameover.isValid())
            {
                FMODEventInstance_gameover.start();
            }

            DropHalfOfLoot();

            CGameManager.manager.playerInventory.CloseAll();
            CGameManager.manager.uiButtonsMenu.SetActive(false);

            CGameManager.manager.dayNightCycle.spottedEnemies = 0;
            CGameManager.manager.dayNightCycle.EnemyDespotted();
            CGameManager.manager.playerCameraSF.isLow = true;
            CGameManager.manager.playerInteraction.Death();

            // Quest 2 is added and completed only if it is not already done.
            if (!CGameManager.manager.questDataBase.IsQuestDone(2))
            {
                CGameManager.manager.questDataBase.AddQuest(2, false);
                CGameManager.manager.questDataBase.QuestComplete(2, false);
            }

            CGameManager.manager.uiDeathScreen.SetActive(true);

            yield return new WaitForSeconds(1.3f);

            // Both branches lead to DeadsPart2: with FirstPurchase at 0 it goes through ShowAD,
            // which starts it at once; otherwise it starts after another 0.3 seconds.
            if (PlayerPrefs.GetInt("FirstPurchase", 0) == 0)
            {
                ShowAD();
            }
            else
            {
                yield return new WaitForSeconds(0.3f);
                StartCoroutine(DeadsPart2());
            }
        }
    }

    private IEnumerator DeadsPart2()
    {
        // A side island has no worlds manager: the player stays dead and its death screen's
        // game-over button (CGameLevelIsland.GameOverEvent) ends the game there.
        if (!CGameManager.manager.worldsManager)
        {
            yield break;
        }

        // On the home world the player is moved to homePosition when it is non-zero. Otherwise the
        // player goes to the default safe point inside the house, and the bunker exit becomes the
        // exit point.
        if (CGameManager.manager.worldsManager.IsItAHomeWorld())
        {
            if (parameters.homePosition.magnitude != 0)
            {
                CGameManager.manager.playerObjectTransform.position = parameters.homePosition;
                CGameManager.manager.playerCamera.transform.position = parameters.homePosition;
            }
            else
            {
                CGameManager.manager.playerCamera.transform.position =
                    CGameManager.manager.worldsManager.defaultSafePointTransform.position;
                CGameManager.manager.playerObjectTransform.position =
                    CGameManager.manager.worldsManager.defaultSafePointTransform.position;
                CGameManager.manager.dayNightCycle.MoveInHouse();
                CGameManager.manager.interiorsBase.currentExitPoint =
                    CGameManager.manager.interiorsBase.bunkerExitTransform.position;
            }

            yield return new WaitForSeconds(0.3f);

            // With quest 18 done, each stat is set to its maximum minus 5. Otherwise health is the
            // maximum minus 20 and food and water are halved, so 100/100/100 becomes 80/50/50.
            if (CGameManager.manager.questDataBase.IsQuestDone(18))
            {
                parameters.healthCurrent = parameters.health - 5;
                parameters.foodCurrent = parameters.food - 5;
                parameters.waterCurrent = parameters.water - 5;
            }
            else
            {
                parameters.healthCurrent = parameters.health - 20;
                parameters.foodCurrent = parameters.food / 2;
                parameters.waterCurrent = parameters.water / 2;
            }

            CGameManager.manager.playerInteraction.Ressurect();

            // The death screen stays up for five seconds after resurrection. Death is cleared only
            // at the end, so Update and new deaths stay blocked until then.
            yield return new WaitForSeconds(5f);
            CGameManager.manager.uiDeathScreen.SetActive(false);

            yield return new WaitForSeconds(0.3f);
            CGameManager.manager.playerCameraSF.isLow = false;
            yield return new WaitForSeconds(0.1f);
            CGameManager.manager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(30));
            death = false;
            if (FMODEventInstance_gameover.isValid())
            {
                FMODEventInstance_gameover.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }
        }
        else
        {
            // Away from the home world the same stats are restored and the death screen is hidden.
            // After one frame, when CMainMenu.Instance exists, isPlayerWasDead is flagged and the
            // player is sent to world 0.
            if (CGameManager.manager.questDataBase.IsQuestDone(18))
            {
                parameters.healthCurrent = parameters.health - 5;
                parameters.foodCurrent = parameters.food - 5;
                parameters.waterCurrent = parameters.water - 5;
            }
            else
            {
                parameters.healthCurrent = parameters.health - 20;
                parameters.foodCurrent = parameters.food / 2;
                parameters.waterCurrent = parameters.water / 2;
            }

            CGameManager.manager.playerInteraction.Ressurect();
            CGameManager.manager.uiDeathScreen.SetActive(false);

            yield return new WaitForEndOfFrame();
            death = false;

            if (CMainMenu.Instance)
            {
                CMainMenu.Instance.isPlayerWasDead = true;
                CGameManager.manager.worldsManager.ChangingWorld(0);
            }
        }
    }

    /// <summary>
    /// Starts DeadsPart2 directly; Death calls this when FirstPurchase is 0.
    /// </summary>
    public void ShowAD()
    {
        StartCoroutine(DeadsPart2());
    }

    public void RecalcStatsFuelEnumerator()
    {
        StartCoroutine(RecalcStatsFuel());
    }

    /// <summary>
    /// Loops forever: wait 3 seconds, credit fuel, wait 8 seconds, hide the connection icon, then
    /// start a fresh copy of itself, so one cycle takes about 11 seconds. Each call to
    /// RecalcStatsFuelEnumerator adds another independent loop.
    /// </summary>
    private IEnumerator RecalcStatsFuel()
    {
        yield return new WaitForSeconds(3);
        RecalcFuel();

        yield return new WaitForSeconds(8);

        if (uiBadConnectionIcon)
        {
            uiBadConnectionIcon.SetActive(false);
        }

        StartCoroutine(RecalcStatsFuel());
    }

    /// <summary>
    /// Minutes left in the current fuel hour: the minutes since the stored tick, plus in-session
    /// minutes since lastFuelUpdateTime, subtracted from 60. Twenty-five minutes elapsed gives 35.
    /// A result of zero or less, such as 75 elapsed, gives 60, and a negative elapsed value also
    /// resets lastFuelUpdateTime.
    /// </summary>
    public int GetMinutesTillFuelUpdateTime()
    {
        DateTime currentTime;
        if (fuelTimeQuerySuccessful)
        {
            currentTime = StartupRealTime;
        }
        else
        {
            currentTime = GetNistTime(lastTickTimeDate, uiBadConnectionIcon);
        }

        // lastTickTimeDate must hold a JSON-serialized DateTime, the form RecalcFuel writes.
        TimeSpan timePassed = currentTime - JsonConvert.DeserializeObject<DateTime>(lastTickTimeDate);

        int minutesTillFuelUpdate = Mathf.RoundToInt((float) timePassed.TotalMinutes +
                                                     (Time.timeSinceLevelLoad - lastFuelUpdateTime) / 60f);

        if (minutesTillFuelUpdate >= 0)
        {
            minutesTillFuelUpdate = 60 - minutesTillFuelUpdate;
        }
        else
        {
            lastFuelUpdateTime = Time.timeSinceLevelLoad;
        }


        if (minutesTillFuelUpdate <= 0)
        {
            minutesTillFuelUpdate = 60;
        }

        return minutesTillFuelUpdate;
    }

    /// <summary>
    /// Credits fuel for the whole hours elapsed since the stored tick and refreshes the hourly
    /// rate. Any exception is logged and swallowed, so the RecalcStatsFuel loop keeps running. Does
    /// nothing without a fuel station.
    /// </summary>
    public void RecalcFuel()
    {
        try
        {
            if (!fuelStation)
            {
                return;
            }

            // Quest 9 raises the base rate to at least 3. These rate fields are read and written
            // through CGameManager.manager.playerStats rather than this instance.
            if (CGameManager.manager.questDataBase.IsQuestDone(9))
            {
                if (CGameManager.manager.playerStats.fuelPerHourBase < 3)
                {
                    CGameManager.manager.playerStats.fuelPerHourBase = 3;
                }
            }

            // A rate below 3 is rebuilt from base times multiplier before the hourly credit.
            if (CGameManager.manager.playerStats.fuelPerHour < 3)
            {
                CGameManager.manager.playerStats.fuelPerHour =
                    CGameManager.manager.playerStats.fuelPerHourBase *
                    CGameManager.manager.playerStats.fuelPerHourMultiplier;
            }

            DateTime currentTime = GetNistTime(lastTickTimeDate, uiBadConnectionIcon);
            DateTime lastTickTime = JsonConvert.DeserializeObject<DateTime>(lastTickTimeDate);

            // Without a successful time read, the icon is shown and no fuel is added.
            if (!fuelTimeQuerySuccessful)
            {
                if (uiBadConnectionIcon)
                {
                    uiBadConnectionIcon.SetActive(true);
                }

                return;
            }

            // A tick year before 2017 counts as no stored tick: the current time is stored, and the
            // pass returns without adding fuel.
            if (lastTickTime.Year < 2017)
            {
                lastTickTimeDate = JsonConvert.SerializeObject(currentTime);
                return;
            }

            TimeSpan timePassed = currentTime - lastTickTime;

            if (currentTime.Year < 2017 && uiBadConnectionIcon)
            {
                uiBadConnectionIcon.SetActive(true);
            }

            uiBadConnectionIcon.SetActive(false);

            // Fuel is credited once real hours since the tick plus in-session hours since the last
            // credit reach 1; the sum is truncated to whole hours.
            if (timePassed.TotalHours + (Time.timeSinceLevelLoad - lastFuelUpdateTime) / 60 / 60 >= 1)
            {
                int hoursToRecalc = (int) (timePassed.TotalHours + (Time.timeSinceLevelLoad - lastFuelUpdateTime) / 60 / 60);

                int currentHourStep = hoursToRecalc;

                // Caps the hours offered to the station so boosted hours cannot overfill. With
                // fuelMax 100, fuelCurrent 60, fuelPerHour 4 and 5 hours, 5*16+60 = 140 exceeds
                // 100, so only (100-60)/16 = 2 hours are offered, by integer division.
                if (currentHourStep * fuelPerHour * 4 + fuelCurrent > fuelMax)
                {
                    currentHourStep = (fuelMax - fuelCurrent) / (fuelPerHour * 4);
                }

                // The station returns how many hours it burned fuel for. Each burned hour adds
                // four times the rate and the rest add the plain rate: with 2 burned of 5, 60 + 32
                // + 12 = 104, which is clamped to 100.
                int bounusHours = fuelStation.BurnFuel(currentHourStep);
                hoursToRecalc -= bounusHours;

                for (int i = 0; i < bounusHours; i++)
                {
                    fuelCurrent += fuelPerHour * 4;
                }

                for (int i = 0; i < hoursToRecalc; i++)
                {
                    fuelCurrent += fuelPerHour;
                }

                if (fuelCurrent > fuelMax)
                {
                    fuelCurrent = fuelMax;
                }

                // The date and time are stored, as a JSON-serialized DateTime.
                lastTickTimeDate = JsonConvert.SerializeObject(currentTime);
                // Resetting both the tick and lastFuelUpdateTime restarts the hour count from this
                // moment.
                lastFuelUpdateTime = Time.timeSinceLevelLoad;

                if (!parameters.everUpdatedFuel)
                {
                    parameters.everUpdatedFuel = true;
                }

                if (CGameManager.manager.worldsManager)
                {
                    CGameManager.manager.worldsManager.UpdateMapUI();
                }
            }

            // A station with fuel doubles the booster multiplier: base 4 with booster 1 gives 8
            // per hour with fuel and 4 without.
            if (fuelStation.HasFuel())
            {
                fuelPerHourMultiplier = 2 * fuelPerHourBooster;
            }
            else
            {
                fuelPerHourMultiplier = fuelPerHourBooster;
            }

            fuelPerHour = fuelPerHourBase * fuelPerHourMultiplier;
            UpdateExpProgressBar();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Returns the local clock from DateTime.Now and does not read lttd. It hides uiBC when given
    /// and marks the time query as successful.
    /// </summary>
    public DateTime GetNistTime(string lttd, GameObject uiBC)
    {
        DateTime currentTime = DateTime.Now;

        if (uiBC)
        {
            uiBC.SetActive(false);
        }

        fuelTimeQuerySuccessful = true;

        return currentTime;
    }

    /// <summary>
    /// The experience booster doubles the gain before it is added to both the total and the level
    /// progress.
    /// </summary>
    public void AddExperience(int exp)
    {
        if (experienceBoosterEnabled)
        {
            exp *= 2;
        }

        parameters.experience += exp;
        parameters.experienceFromLastLevelUp += exp;

        bool levelUp = false;

        // The threshold is round(1000 * level * 0.8), or 1000 at level 0, giving 1000, 800, 1600
        // and 2400 for levels 0 to 3. The level-up sound plays once per call, however many levels
        // are gained.
        needExpBuffer = Mathf.RoundToInt(1000f * parameters.level * 0.8f);

        if (needExpBuffer == 0)
        {
            needExpBuffer = 1000;
        }

        if (parameters.experienceFromLastLevelUp >= needExpBuffer)
        {
            levelUp = true;
            FMODEventInstance_levelUP.start();
        }

        // Each pass pays the current level's threshold, then raises the level. Trace: level 0 with
        // 900 progress plus 1500 gives 2400; pay 1000 to reach level 1 with 1400 left; pay 800 to
        // reach level 2 with 600 left; 600 < 1600 ends the loop.
        while (levelUp)
        {
            needExpBuffer = Mathf.RoundToInt(1000f * parameters.level * 0.8f);

            if (needExpBuffer == 0)
            {
                needExpBuffer = 1000;
            }

            parameters.experienceFromLastLevelUp -= needExpBuffer;
            parameters.level++;

            // Every fifth level pays (level/5+1)*5 diamonds, so 10 at level 5 and 15 at level 10.
            // Other levels pay 2 plus level/5, so 3 at level 7.
            if (parameters.level % 5 == 0)
            {
                CurrencyManager.Instance.AddDiamonds((parameters.level / 5 + 1) * 5);
            }
            else
            {
                int startSum = 2;
                CurrencyManager.Instance.AddDiamonds(startSum + Mathf.FloorToInt(parameters.level / 5));
            }

            if (newLevelGameObject)
            {
                newLevelGameObject.SetActive(true);
                newLevelText.text = parameters.level.ToString() + "";
            }

            if (parameters.experienceFromLastLevelUp < Mathf.RoundToInt(1000f * parameters.level * 0.8f))
            {
                levelUp = false;
            }
        }

        // Account experience in PlayerPrefs grows by the possibly doubled gain, whether or not a
        // level was gained.
        needExpBuffer = PlayerPrefs.GetInt("AccountExp", 0);

        needExpBuffer += exp;

        PlayerPrefs.SetInt("AccountExp", needExpBuffer);
        UpdateExpProgressBar();
    }

    /// <summary>
    /// The width is 6.9 per percent of the current level's threshold, so a full level draws 690
    /// wide; level 2 with 800 of 1600 draws 345. Level 0 with no progress zeroes the bar.
    /// </summary>
    private void UpdateExpProgressBar()
    {
        if (parameters.experienceFromLastLevelUp == 0 && parameters.level == 0)
        {
            expUpdateLastValue = 0;
            sizer.x = 0;
            sizer.y = uiXPBar.sizeDelta.y;
            uiXPBar.sizeDelta = sizer;

            return;
        }
        else
        {
            if (parameters.level == 0)
            {
                expUpdateNewValue = 6.9f * (parameters.experienceFromLastLevelUp * 100f / (1000f));
            }
            else
            {
                expUpdateNewValue = 6.9f * (parameters.experienceFromLastLevelUp * 100f /
                                          (1000f * parameters.level * 0.8f));
            }

            // Redraws only when the new width differs from the last drawn width by more than 1.
            if (Mathf.Abs(expUpdateNewValue - expUpdateLastValue) > 1)
            {
                expUpdateLastValue = expUpdateNewValue;
                sizer.x = expUpdateLastValue;
                sizer.y = uiXPBar.sizeDelta.y;
                uiXPBar.sizeDelta = sizer;
            }
        }
    }

    public bool timeCheckDisabled = false;
}
