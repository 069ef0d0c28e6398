using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The main menu on the object "MAINMENU", kept across scene loads so the game scene can read which
/// save slot and world to start and the run's flags. Instance is null when play did not start from
/// the menu. When the menu scene loads again, its new menu replaces the kept one.
/// </summary>
public class CMainMenu : MonoBehaviour
{
    public static CMainMenu Instance;

    public bool isLoadSaveNeeded;
    public bool isAutoSaveNeeded;
    public bool isPlayerWasDead;
    public bool isGamePlusEnabled;
    public bool isHardmode;
    public Purchaser purchaser;
    public int currentWorld;
    public int selectedSave = 1;
    /// <summary>
    /// Shown once the main line is done (the pref "QuesMaintLineDone" is 1).
    /// </summary>
    public GameObject gamePlusButton;

    [Header("Saves:")]
    public CSavesManager savesManager;
    /// <summary>
    /// The world names the save buttons show, by world id.
    /// </summary>
    public string[] worldNames = new string[0];
    public string gameSceneName = "MainWorld";

    [Header("Ads:")]
    public string rewardedPlacementId = "rewardedVideo";

    [FMODUnity.EventRef]
    public string FMODEvent_click;
    FMOD.Studio.EventInstance FMODEventInstance_click;

    bool savesMenuForNewGame;

    void Awake()
    {
        if (Instance && Instance != this)
        {
            Destroy(Instance.gameObject);
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (!string.IsNullOrEmpty(FMODEvent_click))
        {
            FMODEventInstance_click = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_click);
        }
        ApplySettings();
        gamePlusButton.SetActive(PlayerPrefsX.GetInt("QuesMaintLineDone", 0) == 1);
    }

    /// <summary>
    /// Opens the five save slots. For a new game a taken slot asks before it is overwritten.
    /// </summary>
    public void ShowSavesMenu(bool newGame)
    {
        ClickSound();
        savesMenuForNewGame = newGame;
        isGamePlusEnabled = false;
        savesManager.sureToOverrideSave.SetActive(false);
        savesManager.savesMenu.SetActive(true);
        UpdateSaveButtons();
    }

    /// <summary>
    /// Opens the slots for a new game as Game+ (the level's start gives its bonus and hard mode).
    /// </summary>
    public void ShowSavesMenuGamePlus()
    {
        ShowSavesMenu(true);
        isGamePlusEnabled = true;
    }

    /// <summary>
    /// An empty slot shows "empty"; a taken one its world and the days survived.
    /// </summary>
    void UpdateSaveButtons()
    {
        savesManager.LoadSaves();
        SaveBaseInfoJSON[] saves = { savesManager.save01, savesManager.save02, savesManager.save03, savesManager.save04, savesManager.save05 };
        Text[] worldTexts = { savesManager.saveButtonDateText01, savesManager.saveButtonDateText02, savesManager.saveButtonDateText03, savesManager.saveButtonDateText04, savesManager.saveButtonDateText05 };
        Text[] daysTexts = { savesManager.saveButtonDaysText01, savesManager.saveButtonDaysText02, savesManager.saveButtonDaysText03, savesManager.saveButtonDaysText04, savesManager.saveButtonDaysText05 };
        GameObject[] deleteButtons = { savesManager.saveButtonDelete01, savesManager.saveButtonDelete02, savesManager.saveButtonDelete03, savesManager.saveButtonDelete04, savesManager.saveButtonDelete05 };
        for (int i = 0; i < saves.Length; i++)
        {
            bool empty = saves[i] == null;
            worldTexts[i].text = empty ? "empty" : (saves[i].worldID < worldNames.Length ? worldNames[saves[i].worldID] : saves[i].worldID.ToString());
            daysTexts[i].text = empty ? string.Empty : saves[i].daysSurvived.ToString();
            if (deleteButtons[i])
            {
                deleteButtons[i].SetActive(!empty);
            }
        }
    }

    /// <summary>
    /// A taken slot is loaded in its world (or, from the new-game menu, asks to be overwritten); an
    /// empty one starts a new game.
    /// </summary>
    public void SaveLoadOrStartNew(int slot)
    {
        ClickSound();
        selectedSave = slot;
        SaveBaseInfoJSON save = savesManager.LoadSaveInfo(slot);
        if (save == null)
        {
            StartNewFromCurrentSlot();
        }
        else if (savesMenuForNewGame)
        {
            savesManager.sureToOverrideSave.SetActive(true);
        }
        else
        {
            currentWorld = save.worldID;
            isLoadSaveNeeded = true;
            isAutoSaveNeeded = false;
            isPlayerWasDead = false;
            LoadGameScene();
        }
    }

    /// <summary>
    /// The selected slot is emptied and a new game starts in the home world, saved once it is set up.
    /// </summary>
    public void StartNewFromCurrentSlot()
    {
        DeleteSlot(selectedSave);
        currentWorld = 0;
        isLoadSaveNeeded = true;
        isAutoSaveNeeded = true;
        isPlayerWasDead = false;
        isHardmode = false;
        LoadGameScene();
    }

    public void DeleteSave(int slot)
    {
        ClickSound();
        DeleteSlot(slot);
        UpdateSaveButtons();
    }

    static void DeleteSlot(int slot)
    {
        string folder = CSavesManager.SavePath + "/Save_0" + slot;
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
    }

    void LoadGameScene()
    {
        savesManager.savesMenu.SetActive(false);
        savesManager.sureToOverrideSave.SetActive(false);
        Time.timeScale = 1f;
        SceneManager.LoadScene(gameSceneName);
    }

    public void ClickSound()
    {
        if (FMODEventInstance_click.isValid())
        {
            FMODEventInstance_click.start();
        }
    }

    /// <summary>
    /// Applies the saved settings: volume 0..100, graphics level (5 when never saved), shadows and the
    /// edge detection filter of the main camera.
    /// </summary>
    public void ApplySettings()
    {
        AudioManager.Instance.SetMasterVolume(PlayerPrefsX.GetInt("Volume", 100) / 100f);
        int graphics = PlayerPrefsX.GetInt("Graphics", -1);
        QualitySettings.SetQualityLevel(graphics == -1 ? 5 : graphics, true);
        QualitySettings.shadows = PlayerPrefsX.GetBool("Shadows", true) ? ShadowQuality.All : ShadowQuality.Disable;
        if (Camera.main)
        {
            EdgeDetection edgeDetection = Camera.main.GetComponent<EdgeDetection>();
            if (edgeDetection)
            {
                edgeDetection.enabled = PlayerPrefsX.GetBool("EdgeDetection", false);
            }
        }
    }

    /// <summary>
    /// A watched rewarded ad gives count of item itemId; when no ad can be shown, the game says so.
    /// </summary>
    public void ShowRewardedAD(int itemId, int count)
    {
        if (Advertisement.IsReady(rewardedPlacementId))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = result =>
            {
                if (result == ShowResult.Finished)
                {
                    BIItem item = CGameManager.manager.objectsCollection.GetItemById(itemId);
                    item.count = count;
                    item.durabilityCurrent = item.durability;
                    CGameManager.manager.playerInventory.Additem(item);
                }
            };
            Advertisement.Show(rewardedPlacementId, options);
        }
        else
        {
            CGameManager.manager.uiCannotShowAD.SetActive(true);
        }
    }
}
