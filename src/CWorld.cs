using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

/// <summary>
/// One world: a grid of worldSize × worldSize cells of cellSize (cell x, y covers world x, z around
/// x * cellSize, y * cellSize) with their surface types, discovery and placed objects; the player in
/// it; travel data; and the saves. A save is two zip archives in the selected slot's folder
/// Saves/Save_0{slot}: "quick_World" + worldName + ".zip" for this world (objects, map, the player's
/// place) and "quick_Player.zip" for the player, who goes with it from world to world.
/// </summary>
public class CWorld : MonoBehaviour
{
    [Header("Grid:")]
    public int worldSize = 64;
    public float cellSize = 2f;
    /// <summary>
    /// One pixel a cell. A pixel of one of a surface material's colors gives the cell that material's
    /// type; any other pixel gives 0, no walkable surface.
    /// </summary>
    public Texture2D surfaceMap;
    public CSurfaceMaterial[] surfaceMaterials = new CSurfaceMaterial[0];
    public Transform[] monuments = new Transform[0];
    /// <summary>
    /// In cells: how far around the player the map is uncovered, and how far a way back to land is looked for.
    /// </summary>
    public int discoverRadius = 8;
    public int surfaceSearchRadius = 3;
    [HideInInspector] public CWorldCell[][] cells;
    [HideInInspector] public MapCell[][] cellColorsMap;
    [HideInInspector] public GameObject player;

    [Header("Travel:")]
    public string worldName;
    public int fuelNeededForTravel;
    public TextAutoTranslate translationName;
    public TextAutoTranslate translationDescription;

    [Header("Saves:")]
    /// <summary>
    /// What CreateObject may place; a save finds them again by name (else through Resources).
    /// </summary>
    public GameObject[] prefabs = new GameObject[0];
    public string mainSceneName = "MainWorld";
    public string menuSceneName = "MainMenu";
    [HideInInspector] public bool saveFileLoaded;
    [HideInInspector] public string version = string.Empty;

    CWorldObjectBase[] sceneObjects = new CWorldObjectBase[0];
    List<CWorldCellObject> placed = new List<CWorldCellObject>();

    /// <summary>
    /// Loads this world's save and the player's from the selected slot when they exist, else the world
    /// starts new. An unreadable save shows uiOopsSavesAreDeleted and the game goes on from what was read.
    /// </summary>
    public void StartGame(Action cb)
    {
        BuildWorld();
        try
        {
            if (File.Exists(WorldSavePath()))
            {
                LoadWorld(JsonUtility.FromJson<CWorldSave>(ReadZip(WorldSavePath())));
                saveFileLoaded = true;
            }
            LoadOnlyPLayerFromFile("quick");
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            if (CGameManager.manager.uiOopsSavesAreDeleted)
            {
                CGameManager.manager.uiOopsSavesAreDeleted.SetActive(true);
            }
        }
        PutSceneObjectsOnCells();
        if (CGameManager.manager.uiLoadingScreen)
        {
            CGameManager.manager.uiLoadingScreen.SetActive(false);
        }
        cb();
    }

    public void StartNewGameWithoutSave(Action cb)
    {
        BuildWorld();
        PutSceneObjectsOnCells();
        cb();
    }

    public void SaveGame()
    {
        SaveGame(null);
    }

    /// <summary>
    /// Writes the world and the player, and the slot's info for the saves menu.
    /// </summary>
    public void SaveGame(Action cb)
    {
        WriteZip(WorldSavePath(), JsonUtility.ToJson(MakeWorldSave()));
        CGameManager gm = CGameManager.manager;
        if (gm.savesManager)
        {
            gm.savesManager.SaveBaseInfo(Slot(), PlayerPrefsX.GetInt("PlayerSkin", 0), gm.worldsManager ? gm.worldsManager.currentWorldID : 0, gm.dayNightCycle.currentDay);
        }
        QuickSaveOnlyPlayer(cb);
    }

    public void QuickSaveOnlyPlayer()
    {
        QuickSaveOnlyPlayer(null);
    }

    public void QuickSaveOnlyPlayer(Action cb)
    {
        WriteZip(PlayerSavePath("quick"), JsonUtility.ToJson(MakePlayerSave()));
        if (CGameManager.manager.uiSavingMessage)
        {
            CGameManager.manager.uiSavingMessage.SetActive(true);
        }
        if (cb != null)
        {
            cb();
        }
    }

    /// <summary>
    /// name is the archive's prefix: "quick" reads quick_Player.zip. Nothing happens without it.
    /// </summary>
    public void LoadOnlyPLayerFromFile(string name)
    {
        if (File.Exists(PlayerSavePath(name)))
        {
            LoadPlayer(JsonUtility.FromJson<CPlayerSave>(ReadZip(PlayerSavePath(name))));
        }
    }

    /// <summary>
    /// Back from a side island, which hid the main menu object.
    /// </summary>
    public void LoadMainIsland()
    {
        if (CMainMenu.Instance)
        {
            CMainMenu.Instance.gameObject.SetActive(true);
        }
        LoadScene(mainSceneName);
    }

    public void QuickSaveAndMenu()
    {
        SaveGame(MenuOnly);
    }

    public void MenuOnly()
    {
        LoadScene(menuSceneName);
    }

    /// <summary>
    /// Loading the scene again starts the world from its save (the menu's currentWorld picks which).
    /// </summary>
    public void ReloadGameFromLastSave()
    {
        LoadScene(mainSceneName);
    }

    void LoadScene(string sceneName)
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(sceneName);
    }

    public void MovePlayerToMonument(int id)
    {
        CGameManager.manager.playerObjectTransform.position = monuments[id].position;
        CGameManager.manager.playerCamera.transform.position = monuments[id].position;
    }

    /// <summary>
    /// The player, off any walkable surface, goes to the nearest land cell within surfaceSearchRadius.
    /// </summary>
    public void MovePlayerBackToSurface()
    {
        bool found;
        Vector3 p = FindColorCellAround(player.transform.position, 0, true, surfaceSearchRadius, out found);
        if (found)
        {
            player.transform.position = p;
        }
    }

    /// <summary>
    /// The surface type of the cell at a world point; 0 outside the grid.
    /// </summary>
    public float GetSurfaceColorAt(Vector3 position)
    {
        int x, y;
        return CellOf(position, out x, out y) ? cellColorsMap[x][y].cellType : 0f;
    }

    /// <summary>
    /// The nearest cell, ring by ring up to radius cells, whose type is color (or, with notColor, any
    /// other type). Returns its centre at the height of position, or position when none is found.
    /// </summary>
    public Vector3 FindColorCellAround(Vector3 position, int color, bool notColor, int radius, out bool found)
    {
        int cx, cy;
        CellOf(position, out cx, out cy);
        for (int r = 0; r <= radius; r++)
        {
            for (int x = cx - r; x <= cx + r; x++)
            {
                for (int y = cy - r; y <= cy + r; y++)
                {
                    if (Math.Max(Math.Abs(x - cx), Math.Abs(y - cy)) != r || x < 0 || y < 0 || x >= worldSize || y >= worldSize)
                        continue;

                    if ((cellColorsMap[x][y].cellType != color) == notColor)
                    {
                        found = true;
                        return new Vector3(x * cellSize, position.y, y * cellSize);
                    }
                }
            }
        }
        found = false;
        return position;
    }

    /// <summary>
    /// Places prefab at at's position (and rotation, with useRotation) as a world object that is saved.
    /// </summary>
    public GameObject CreateObject(GameObject prefab, Transform at, bool useRotation)
    {
        GameObject created = Instantiate(prefab, transform);
        created.transform.position = at.position;
        if (useRotation)
        {
            created.transform.rotation = at.rotation;
        }
        Place(prefab, created);
        return created;
    }

    /// <summary>
    /// After the world changed, the walking agents in it look for their way again.
    /// </summary>
    public void UpdateNavigation()
    {
        foreach (NavMeshAgent agent in GetComponentsInChildren<NavMeshAgent>())
        {
            if (agent.isOnNavMesh && agent.hasPath)
            {
                agent.SetDestination(agent.destination);
            }
        }
    }

    public void UpdateNavigation(float delay)
    {
        StartCoroutine(UpdateNavigationDelayed(delay));
    }

    IEnumerator UpdateNavigationDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        UpdateNavigation();
    }

    /// <summary>
    /// Uncovers the cells around the player and draws the map.
    /// </summary>
    public void UpdateMap()
    {
        Discover();
        CGameManager.manager.mapDrawer.DrawMap();
    }

    IEnumerator DiscoverCycle()
    {
        while (true)
        {
            Discover();
            yield return new WaitForSeconds(1f);
        }
    }

    void Discover()
    {
        int cx, cy;
        CellOf(player.transform.position, out cx, out cy);
        for (int x = Math.Max(cx - discoverRadius, 0); x <= cx + discoverRadius && x < worldSize; x++)
        {
            for (int y = Math.Max(cy - discoverRadius, 0); y <= cy + discoverRadius && y < worldSize; y++)
            {
                if ((x - cx) * (x - cx) + (y - cy) * (y - cy) <= discoverRadius * discoverRadius)
                {
                    cells[x][y].discovered = true;
                }
            }
        }
    }

    /// <summary>
    /// A new grid from surfaceMap, monuments marked on their cells, and the world's own objects listed
    /// (those not flagged noNeedToSaveOnMap), in hierarchy order, which saves refer to.
    /// </summary>
    void BuildWorld()
    {
        player = CGameManager.manager.playerObject;
        saveFileLoaded = false;
        version = Application.version;
        cells = new CWorldCell[worldSize][];
        cellColorsMap = new MapCell[worldSize][];
        for (int x = 0; x < worldSize; x++)
        {
            cells[x] = new CWorldCell[worldSize];
            cellColorsMap[x] = new MapCell[worldSize];
            for (int y = 0; y < worldSize; y++)
            {
                cells[x][y] = new CWorldCell();
                cellColorsMap[x][y] = new MapCell(0);
                cellColorsMap[x][y].cellType = SurfaceOfPixel(x, y);
            }
        }

        foreach (CMonumentPartItem part in GetComponentsInChildren<CMonumentPartItem>(true))
        {
            MarkMonument(part.transform.position);
        }
        foreach (Transform monument in monuments)
        {
            MarkMonument(monument.position);
        }

        sceneObjects = Array.FindAll(GetComponentsInChildren<CWorldObjectBase>(true), o => !o.noNeedToSaveOnMap);
        placed.Clear();
        StopAllCoroutines();
        StartCoroutine(DiscoverCycle());
    }

    float SurfaceOfPixel(int x, int y)
    {
        if (!surfaceMap || x >= surfaceMap.width || y >= surfaceMap.height)
            return 0f;

        Color pixel = surfaceMap.GetPixel(x, y);
        foreach (CSurfaceMaterial material in surfaceMaterials)
        {
            foreach (Color color in material.colors)
            {
                if (Mathf.Abs(color.r - pixel.r) + Mathf.Abs(color.g - pixel.g) + Mathf.Abs(color.b - pixel.b) < 0.02f)
                    return material.materialColor;
            }
        }
        return 0f;
    }

    void MarkMonument(Vector3 position)
    {
        int x, y;
        if (CellOf(position, out x, out y))
        {
            cells[x][y].monumentOccupied = true;
        }
    }

    /// <summary>
    /// The cell index is the world x and z over cellSize, rounded, as ZPlayerFootsteps reads it.
    /// </summary>
    bool CellOf(Vector3 position, out int x, out int y)
    {
        x = Mathf.RoundToInt(position.x / cellSize);
        y = Mathf.RoundToInt(position.z / cellSize);
        return x >= 0 && y >= 0 && x < worldSize && y < worldSize;
    }

    void Place(GameObject prefab, GameObject created)
    {
        CWorldCellObject placedObject = new CWorldCellObject { prefab = prefab, instance = created };
        placed.Add(placedObject);
        PutOnCell(placedObject);
    }

    void PutSceneObjectsOnCells()
    {
        foreach (CWorldObjectBase o in sceneObjects)
        {
            if (o)
            {
                PutOnCell(new CWorldCellObject { prefab = o.gameObject, instance = o.gameObject });
            }
        }
    }

    void PutOnCell(CWorldCellObject cellObject)
    {
        int x, y;
        if (CellOf(cellObject.instance.transform.position, out x, out y))
        {
            cells[x][y].objects.Add(cellObject);
        }
    }

    GameObject FindPrefab(string prefabName)
    {
        foreach (GameObject prefab in prefabs)
        {
            if (prefab && prefab.name == prefabName)
                return prefab;
        }
        return Resources.Load<GameObject>(prefabName);
    }

    static int Slot()
    {
        return CMainMenu.Instance ? CMainMenu.Instance.selectedSave : 1;
    }

    string WorldSavePath()
    {
        return CSavesManager.SavePath + "/Save_0" + Slot() + "/quick_World" + worldName + ".zip";
    }

    static string PlayerSavePath(string name)
    {
        return CSavesManager.SavePath + "/Save_0" + Slot() + "/" + name + "_Player.zip";
    }

    /// <summary>
    /// The archive holds one entry, save.json.
    /// </summary>
    static void WriteZip(string path, string json)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using (ZipArchive zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
        using (StreamWriter writer = new StreamWriter(zip.CreateEntry("save.json").Open()))
        {
            writer.Write(json);
        }
    }

    static string ReadZip(string path)
    {
        using (ZipArchive zip = ZipFile.OpenRead(path))
        using (StreamReader reader = new StreamReader(zip.GetEntry("save.json").Open()))
        {
            return reader.ReadToEnd();
        }
    }

    CWorldSave MakeWorldSave()
    {
        CGameManager gm = CGameManager.manager;
        CWorldSave save = new CWorldSave();
        save.version = Application.version;
        save.playerPosition = player.transform.position;
        save.isInHouse = gm.dayNightCycle.isInHouse;
        if (gm.interiorsBase)
        {
            save.exitPoint = gm.interiorsBase.currentExitPoint;
        }

        StringBuilder discovered = new StringBuilder(worldSize * worldSize);
        for (int x = 0; x < worldSize; x++)
        {
            for (int y = 0; y < worldSize; y++)
            {
                discovered.Append(cells[x][y].discovered ? '1' : '0');
            }
        }
        save.discovered = discovered.ToString();

        for (int i = 0; i < sceneObjects.Length; i++)
        {
            save.objects.Add(SaveObject(i, sceneObjects[i] ? sceneObjects[i].gameObject : null, null));
        }
        // Placed objects that are gone are simply left out.
        foreach (CWorldCellObject o in placed)
        {
            CWorldObjectSave objectSave = SaveObject(-1, o.instance, o.prefab.name);
            if (!objectSave.removed)
            {
                save.objects.Add(objectSave);
            }
        }
        return save;
    }

    /// <summary>
    /// An active chest first copies its content into its parameters.
    /// </summary>
    static CWorldObjectSave SaveObject(int sceneIndex, GameObject go, string prefabName)
    {
        CWorldObjectSave save = new CWorldObjectSave();
        save.sceneIndex = sceneIndex;
        save.prefab = prefabName;
        CWorldObjectBase worldObject = go ? go.GetComponent<CWorldObjectBase>() : null;
        save.removed = !go || (worldObject && worldObject.parameters.destroyNeeded);
        if (save.removed)
            return save;

        save.active = go.activeSelf;
        save.position = go.transform.position;
        save.rotation = go.transform.rotation;
        if (worldObject)
        {
            CChestContainer chest = worldObject as CChestContainer;
            if (chest && chest.gameObject.activeInHierarchy)
            {
                chest.UpdateParametersContainer();
            }
            save.parameters = worldObject.parameters;
            save.timeAgo = Time.timeSinceLevelLoad - worldObject.parameters.time;
        }
        return save;
    }

    void LoadWorld(CWorldSave save)
    {
        CGameManager gm = CGameManager.manager;
        version = save.version;
        player.transform.position = save.playerPosition;
        gm.playerCamera.transform.position = save.playerPosition;
        gm.dayNightCycle.isInHouse = save.isInHouse;
        if (gm.interiorsBase)
        {
            gm.interiorsBase.currentExitPoint = save.exitPoint;
        }

        for (int i = 0; i < save.discovered.Length && i < worldSize * worldSize; i++)
        {
            cells[i / worldSize][i % worldSize].discovered = save.discovered[i] == '1';
        }

        foreach (CWorldObjectSave objectSave in save.objects)
        {
            if (objectSave.sceneIndex >= 0)
            {
                if (objectSave.sceneIndex < sceneObjects.Length && sceneObjects[objectSave.sceneIndex] &&
                    !RestoreObject(sceneObjects[objectSave.sceneIndex].gameObject, objectSave))
                {
                    sceneObjects[objectSave.sceneIndex] = null;
                }
            }
            else
            {
                GameObject prefab = FindPrefab(objectSave.prefab);
                if (prefab)
                {
                    GameObject created = Instantiate(prefab, transform);
                    RestoreObject(created, objectSave);
                    Place(prefab, created);
                }
            }
        }
    }

    /// <summary>
    /// The object is switched off while its state is put back, so its OnEnable works from the loaded
    /// parameters. Returns false for an object the save says is gone, which is destroyed.
    /// </summary>
    static bool RestoreObject(GameObject go, CWorldObjectSave save)
    {
        if (save.removed)
        {
            Destroy(go);
            return false;
        }

        go.SetActive(false);
        go.transform.position = save.position;
        go.transform.rotation = save.rotation;
        CWorldObjectBase worldObject = go.GetComponent<CWorldObjectBase>();
        if (worldObject && save.parameters != null)
        {
            worldObject.parameters = save.parameters;
            worldObject.parameters.time = Time.timeSinceLevelLoad - save.timeAgo;
        }
        go.SetActive(save.active);
        return true;
    }

    static CPlayerSave MakePlayerSave()
    {
        CGameManager gm = CGameManager.manager;
        CPlayerInventory inventory = gm.playerInventory;
        CPlayerSave save = new CPlayerSave();
        save.version = Application.version;
        save.gameTime = gm.dayNightCycle.timeFromGameStart + Time.timeSinceLevelLoad;
        save.hardmode = CMainMenu.Instance && CMainMenu.Instance.isHardmode;
        save.stats = gm.playerStats.parameters;
        save.fuelCurrent = gm.playerStats.fuelCurrent;
        save.fuelPerHourBase = gm.playerStats.fuelPerHourBase;
        save.lastTickTimeDate = gm.playerStats.lastTickTimeDate;
        save.backpack = ContentOf(inventory.inventoryBackpack);
        save.quickbar = ContentOf(inventory.inventoryQuickbar);
        save.quickbarTool = ContentOf(inventory.inventoryQuickbarTool);
        save.quest = ContentOf(inventory.inventoryQuest);
        save.hat = ContentOf(inventory.inventoryHat);
        save.vest = ContentOf(inventory.inventoryVest);
        save.clothes = ContentOf(inventory.inventoryClothes);
        save.recipes = ContentOf(inventory.inventoryRecepies);
        save.researchedIDs = gm.objectsCollection.researchedIDs;
        foreach (CQuest quest in gm.questDataBase.questsActive)
        {
            save.questsActive.Add(SaveQuest(quest));
        }
        foreach (CQuest quest in gm.questDataBase.questsDone)
        {
            save.questsDone.Add(SaveQuest(quest));
        }
        return save;
    }

    /// <summary>
    /// Quests come back as the catalogue's own entries, as AddQuest adds them, and the active ones are
    /// started again.
    /// </summary>
    static void LoadPlayer(CPlayerSave save)
    {
        CGameManager gm = CGameManager.manager;
        CPlayerInventory inventory = gm.playerInventory;
        gm.dayNightCycle.timeFromGameStart = save.gameTime - Time.timeSinceLevelLoad;
        if (CMainMenu.Instance)
        {
            CMainMenu.Instance.isHardmode = save.hardmode;
        }
        gm.playerStats.parameters = save.stats;
        gm.playerStats.fuelCurrent = save.fuelCurrent;
        gm.playerStats.fuelPerHourBase = save.fuelPerHourBase;
        gm.playerStats.lastTickTimeDate = save.lastTickTimeDate;
        FillContainer(inventory.inventoryBackpack, save.backpack);
        FillContainer(inventory.inventoryQuickbar, save.quickbar);
        FillContainer(inventory.inventoryQuickbarTool, save.quickbarTool);
        FillContainer(inventory.inventoryQuest, save.quest);
        FillContainer(inventory.inventoryHat, save.hat);
        FillContainer(inventory.inventoryVest, save.vest);
        FillContainer(inventory.inventoryClothes, save.clothes);
        FillContainer(inventory.inventoryRecepies, save.recipes);
        gm.objectsCollection.researchedIDs = save.researchedIDs;

        CQuestDataBase quests = gm.questDataBase;
        quests.questsActive.Clear();
        quests.questsDone.Clear();
        foreach (CQuestSave questSave in save.questsDone)
        {
            quests.questsDone.Add(LoadQuest(quests, questSave));
        }
        foreach (CQuestSave questSave in save.questsActive)
        {
            quests.questsActive.Add(LoadQuest(quests, questSave));
        }
        quests.ReloadActiveQuests();
    }

    static BIITemShort[] ContentOf(BITemContainer container)
    {
        if (!container)
            return null;

        BIITemShort[] content = new BIITemShort[container.Content.Length];
        for (int i = 0; i < content.Length; i++)
        {
            BIItem item = container.Content[i];
            content[i] = new BIITemShort { id = item.id, count = item.count, durability = item.durabilityCurrent, repairsDone = item.repairsDone };
        }
        return content;
    }

    /// <summary>
    /// The saved content becomes the container's default content, so its own reload in Start keeps it.
    /// </summary>
    static void FillContainer(BITemContainer container, BIITemShort[] content)
    {
        if (!container || content == null)
            return;

        container.DefaultContentIDs = content;
        container.Content = new BIItem[content.Length];
        container.reloadItemsDefaultFromCollection();
    }

    static CQuestSave SaveQuest(CQuest quest)
    {
        CQuestSave save = new CQuestSave();
        save.id = quest.id;
        save.killedCounter = quest.killedCounter;
        save.repeated = quest.repeated;
        save.dateTimeCompletion = quest.dateTimeCompletion;
        save.neededItems = new BIITemShort[quest.neededItems == null ? 0 : quest.neededItems.Length];
        for (int i = 0; i < save.neededItems.Length; i++)
        {
            save.neededItems[i] = new BIITemShort { id = quest.neededItems[i].id, count = quest.neededItems[i].count };
        }
        return save;
    }

    static CQuest LoadQuest(CQuestDataBase quests, CQuestSave save)
    {
        CQuest quest = quests.questsBase.Find(q => q.id == save.id);
        if (quest == null)
        {
            quest = new CQuest { id = save.id, name = string.Empty, description = string.Empty };
        }
        quest.killedCounter = save.killedCounter;
        quest.repeated = save.repeated;
        quest.dateTimeCompletion = save.dateTimeCompletion;
        for (int i = 0; quest.neededItems != null && i < quest.neededItems.Length && i < save.neededItems.Length; i++)
        {
            quest.neededItems[i].id = save.neededItems[i].id;
            quest.neededItems[i].count = save.neededItems[i].count;
        }
        return quest;
    }
}
