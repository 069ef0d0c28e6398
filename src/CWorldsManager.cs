/*
 * Picks and activates the current world at start and handles travel between worlds. Start takes
 * the world id from the main menu or PlayerPrefs, gives that world and its interiors to
 * CGameManager, fills the loading texts and colors the map from the world's surface materials.
 * Travel goes in steps: TravelToWorld shows the destination and the travel or buy-fuel button,
 * TravelToSelectedWorld calls GoToWorld, and GoToWorld spends fuel after a short delay and saves
 * with ChangingWorld as the callback. ChangingWorld records the new id and reloads the game. The
 * other public methods pass menu, save and map actions on to CGameManager or CMainMenu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CWorldsManager : MonoBehaviour
{
    /// <summary>
    /// Entries are found by their id field, and the first match wins.
    /// </summary>
    public CWorldsManagerItem[] worlds;
    /// <summary>
    /// Id 0 counts as the home world.
    /// </summary>
    public int currentWorldID;
    /// <summary>
    /// Holds the destination across the save callback, from GoToWorldEnumerator to ChangingWorld.
    /// </summary>
    public int savedNewWorldID;
    /// <summary>
    /// Pixel width of the fuel bar when fuel is full.
    /// </summary>
    public int fuelRectWidth = 600;
    /// <summary>
    /// Set by ShowMap. When false, TravelToWorld does nothing.
    /// </summary>
    public bool bAllowTraveling;

    public Transform defaultSafePointTransform;

    [Header("UI")]
    public GameObject uiMapObject;
    public Text uiTextMapFuelCurrent;
    public Text uiTextMapFuelPerHour;
    public RectTransform uiRectTFuelBar;
    public GameObject uiTravelObjectMap;
    public GameObject uiTravelObjectDescription;
    public Text uiTextTravelLocationName;
    public Text uiTextTravelLocationDescription;
    public Text uiTextTravelLocationFuel;
    public GameObject uiButtonTravel;
    public GameObject uiButtonBuyFuel;
    public GameObject uiEnergyShop;

    /// <summary>
    /// Set by TravelToWorld and used by TravelToSelectedWorld.
    /// </summary>
    private int selectedTravelLocation;

    [FMODUnity.EventRef]
    public string FMODEvent_SwimAway;
    FMOD.Studio.EventInstance FMODEventInstance_SwimAway;

    public bool IsItAHomeWorld()
    {
        if(currentWorldID == 0)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// These three forward straight to the current CWorld.
    /// </summary>
    public void QuickSaveAndMenu()
    {
        CGameManager.manager.world.QuickSaveAndMenu();
    }

    public void MenuOnly()
    {
        CGameManager.manager.world.MenuOnly();
    }

    public void ReloadGameFromLastSave()
    {
        CGameManager.manager.world.ReloadGameFromLastSave();
    }

    void Start()
    {
        // The main menu's choice wins. Without a menu, the saved "worldID" is used, defaulting to
        // 0. Like travel, it matches each item's id field, not its position in the array.
        if (CMainMenu.Instance)
        {
            currentWorldID = CMainMenu.Instance.currentWorld;
        } else
        {
            currentWorldID = PlayerPrefsX.GetInt("worldID", 0);
        }
        // A world with the chosen id must exist. GetWorld returns null otherwise, and these
        // lookups throw.
        CGameManager.manager.world = GetWorld(currentWorldID).world;
        CGameManager.manager.interiorsBase = GetWorld(currentWorldID).interiorsBase;

        // The translations are refreshed before currentTranslation is read for the loading screen.
        CGameManager.manager.world.translationName.UpdateTexts();
        CGameManager.manager.world.translationDescription.UpdateTexts();

        CGameManager.manager.uiLoadingMapNameText.text = CGameManager.manager.world.translationName.currentTranslation;
        CGameManager.manager.uiLoadingMapDescriptionText.text = CGameManager.manager.world.translationDescription.currentTranslation;

        GetWorld(currentWorldID).worldObject.SetActive(true);
        // Each map color whose cellType equals a surface material's materialColor takes that
        // material's first color. With several matches, the last one wins.
        foreach(CmapDrawerColor md in CGameManager.manager.mapDrawer.colors)
        {
            foreach(CSurfaceMaterial ms in CGameManager.manager.world.surfaceMaterials)
            {
                if(md.cellType == ms.materialColor)
                {
                    md.color = ms.colors[0]; 
                }
            }
        }
        // This instance is the sound played when ChangingWorld starts the reload.
        FMODEventInstance_SwimAway = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_SwimAway);
    }

    /// <summary>
    /// Shows the destination's name, description and fuel cost, plus either the travel or the
    /// buy-fuel button. Fuel equal to the cost is enough, so 5 fuel for a cost of 5 shows travel.
    /// An id with no match leaves the panel and the selection unchanged.
    /// </summary>
    public void TravelToWorld(int id)
    {
        if(!bAllowTraveling)
        {
            return;
        }
        foreach (CWorldsManagerItem worldData in worlds)
        {
            if (worldData.id == id)
            {
                uiTravelObjectDescription.SetActive(true);
                uiTextTravelLocationName.text = worldData.world.translationName.currentTranslation;
                uiTextTravelLocationDescription.text = worldData.world.translationDescription.currentTranslation;
                if (CGameManager.manager.playerStats.fuelCurrent >= worldData.world.fuelNeededForTravel)
                {
                    uiButtonTravel.SetActive(true);
                    uiButtonBuyFuel.SetActive(false);
                    uiTextTravelLocationFuel.text = "<color=yellow>" +worldData.world.fuelNeededForTravel.ToString()+"</color>";
                }
                else
                {
                    uiButtonTravel.SetActive(false);
                    uiButtonBuyFuel.SetActive(true);
                    uiTextTravelLocationFuel.text = "<color=red>" + worldData.world.fuelNeededForTravel.ToString() + "</color>";
                }
                selectedTravelLocation = id;
            }
        }
    }

    public void TravelToSelectedWorld()
    {
        uiTravelObjectMap.SetActive(false);
        uiTravelObjectDescription.SetActive(false);
        GoToWorld(selectedTravelLocation);
    }

    /// <summary>
    /// Picking the world already loaded does nothing.
    /// </summary>
    public void GoToWorld(int id)
    {
        if (currentWorldID != id)
        {
            StartCoroutine(GoToWorldEnumerator(id));
        }
    }

    /// <summary>
    /// After a 0.7 s delay, the location-tied quests are cleared and the fuel is spent before
    /// SaveGame runs, with ChangingWorld passed as the callback.
    /// </summary>
    IEnumerator GoToWorldEnumerator(int id)
    {
        yield return new WaitForSeconds(0.7f);
        savedNewWorldID = id;
        CGameManager.manager.questDataBase.ClearLocationTiedQuests();
        CGameManager.manager.playerStats.fuelCurrent -= GetWorld(id).world.fuelNeededForTravel;
        CGameManager.manager.world.SaveGame(ChangingWorld);
    }

    /// <summary>
    /// Linear search by id. Returns null when no entry matches.
    /// </summary>
    CWorldsManagerItem GetWorld(int id)
    {
        foreach(CWorldsManagerItem world in worlds)
        {
            if(world.id == id)
            {
                return world;
            }
        }
        return null;
    }

    /// <summary>
    /// The main menu's slot info is written only when a menu exists, but the PlayerPrefs key is
    /// written always.
    /// </summary>
    public void ChangingWorld()
    {

        // The target world goes to the menu, the slot's info and PlayerPrefs, so Start (and a later
        // Continue) picks it up after the reload.
        if (CMainMenu.Instance)
        {
            CMainMenu.Instance.currentWorld = savedNewWorldID;
            CGameManager.manager.savesManager.SaveBaseInfo(CMainMenu.Instance.selectedSave, PlayerPrefsX.GetInt("PlayerSkin", 0), savedNewWorldID, CGameManager.manager.dayNightCycle.currentDay);
        }
        PlayerPrefsX.SetInt("worldID", savedNewWorldID);

        CWorldsManagerItem newWorld = GetWorld(savedNewWorldID);
        if(newWorld!=null)
        {
            // A world that is not persistent has its stored save in the selected slot deleted
            // before the reload. This happens only when a main menu exists.
            if(!newWorld.persistent)
            {
                if (CMainMenu.Instance)
                {
                    CGameManager.manager.savesManager.DeleteWorldSaveAtSlot(CMainMenu.Instance.selectedSave, newWorld.id);
                }
            }
        }

        FMODEventInstance_SwimAway.start();
        // The reload reads the new world id through Start.
        CGameManager.manager.world.ReloadGameFromLastSave();
    }

    /// <summary>
    /// Lets the target be set directly, skipping the delay, fuel cost and save of GoToWorld.
    /// </summary>
    public void ChangingWorld(int id)
    {
        savedNewWorldID = id;
        ChangingWorld();
    }
    
    public void SaveGame()
    {
        CGameManager.manager.world.SaveGame();
    }

    /// <summary>
    /// These menu actions need CMainMenu.Instance to exist.
    /// </summary>
    public void LoadGame()
    {
        CMainMenu.Instance.ShowSavesMenu(false);
    } 

    public void StartNewGame()
    {
        CMainMenu.Instance.ShowSavesMenu(true);
    }

    public void SaveLoadOrStartNew(int saveID)
    {
        CMainMenu.Instance.SaveLoadOrStartNew(saveID);
    }

    public void StartNewFromCurrentSlot()
    {
       CMainMenu.Instance.StartNewFromCurrentSlot();
    }

    public void DeleteSave(int saveID)
    {
        CMainMenu.Instance.DeleteSave(saveID);
    }

    /// <summary>
    /// Fuel stats are recalculated before the map UI reads them.
    /// </summary>
    public void ShowMap(bool allowTraveling)
    {
        bAllowTraveling = allowTraveling;
        CGameManager.manager.playerStats.RecalcStatsFuelEnumerator();
        uiMapObject.SetActive(true);
        UpdateMapUI();
    }

    public void ShowEnergyShop()
    {
        CGameManager.manager.playerStats.RecalcStatsFuelEnumerator();
        uiEnergyShop.SetActive(true);
    }

    public void UpdateMapUI()
    {
        uiTextMapFuelCurrent.text = CGameManager.manager.playerStats.fuelCurrent.ToString() + "/" + CGameManager.manager.playerStats.fuelMax.ToString();
        uiTextMapFuelPerHour.text = "+ " + CGameManager.manager.playerStats.fuelPerHour.ToString();

        // The bar is scaled to fuel. With width 600, a maximum of 100 and 25 current fuel, it is
        // 150 wide.
        uiRectTFuelBar.sizeDelta = new Vector2(fuelRectWidth / CGameManager.manager.playerStats.fuelMax * CGameManager.manager.playerStats.fuelCurrent, 20);
    }
}

/// <summary>
/// One travel destination: its id, world, scene objects and interiors.
/// </summary>
[System.Serializable]
public class CWorldsManagerItem
{
    public int id;
    public CWorld world;
    public GameObject worldObject;
    public GameObject interiorsObject;
    public CInteriorsBase interiorsBase;
    /// <summary>
    /// False makes ChangingWorld delete this world's stored save in the selected slot before
    /// loading it.
    /// </summary>
    public bool persistent = true;
}
