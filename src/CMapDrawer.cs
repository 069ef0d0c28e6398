/*
 * Builds an in-game world map: DrawMap paints one texture pixel per world cell inside a fixed
 * 250-pixel border, and markers laid over the map image follow objects in the world. AddMarker
 * creates markers from the markerTypes templates and keeps them in the markers list. A coroutine
 * started in Awake repositions them every 0.05 seconds and drops any whose watched object has been
 * destroyed. Awake adds the custom marker (id 0) and the custom quest marker (id 14) first, and
 * several methods reach them as markers[0] and markers[1]. The coroutine also uses markers[2] to
 * aim their on-screen indicators. Marker names are translated at Start and again whenever the
 * language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using SmartLocalization;
using CyneVik.Utils;

public class CMapDrawer : MonoBehaviour
{
    /// <summary>
    /// Colour given to every border pixel and to every world cell that is still undiscovered.
    /// </summary>
    public Color fowColor;
    /// <summary>
    /// Lookup from cell type to pixel colour used by GetColor; the first matching entry wins.
    /// </summary>
    public CmapDrawerColor[] colors;
    /// <summary>
    /// Templates that AddMarker copies from; TranslateMarkerNames overwrites their names so that
    /// later markers start out translated.
    /// </summary>
    public CmapMarker[] markerTypes;
    public List<BIItemCollectionTranslationsSet> setsOfTranslations;

    /// <summary>
    /// On-screen indicator for the custom marker; the coroutine positions it from markers[0].
    /// </summary>
    public Image mapMarkerImage;
    /// <summary>
    /// World-space object that the custom marker watches; MoveCustomMarker places it from a map
    /// position.
    /// </summary>
    public GameObject mapCustomMarkerObject;

    public Image mapMarkerQuestImage;
    public GameObject mapCustomQuestMarkerObject;

    [FMODUnity.EventRef]
	public string FMODEvent_marker_move;
	/// <summary>
	/// One instance, created in Awake and restarted on every marker move.
	/// </summary>
	FMOD.Studio.EventInstance FMODEventInstance_marker_move;

    /// <summary>
    /// When false, DrawMap colours every cell whether or not it has been discovered.
    /// </summary>
    public bool needToBeDiscovered = true;

    private CGameManager gameManager;
    /// <summary>
    /// Live markers. Awake adds ids 0 and 14 first, so they sit at index 0 and 1, which
    /// MoveCustomMarker, HideCustomMarker, their quest versions and the coroutine rely on.
    /// </summary>
    private List<CmapMarker> markers = new List<CmapMarker>();
    /// <summary>
    /// Replaced in Awake by the map image's rect; new markers are instantiated as its children.
    /// </summary>
    public RectTransform rectUI;
    public ScrollRect scrollRect;
    public RectTransform contentRect;	
    private Texture2D texture;
    private Image image;

    public GameObject mapGraphicObject;
    /// <summary>
    /// UI units per map pixel. With worldSize 1000 the texture is 1500x1500 and the map rect is
    /// 12000x12000.
    /// </summary>
    float scale = 8;

    Vector3 vec, vecQ;
    Vector3 markerPosition;
    Vector3 markerQuestPosition;
    public Vector2 scrollViewSize;
    /// <summary>
    /// Cached so the update loop does not allocate a new wait object on every pass.
    /// </summary>
    WaitForSeconds shortWait = new WaitForSeconds(0.05f);

    private void Awake()
    {
        // Looked up by object name, so a GAMEMANAGER object with a CGameManager component must
        // exist before this map wakes.
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
        
        image = mapGraphicObject.GetComponent<Image>();
        rectUI = image.rectTransform;
        FMODEventInstance_marker_move = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_marker_move);
        // These two are added before any other marker, which fixes their positions in the markers
        // list.
        AddMarker(0, mapCustomMarkerObject, true);
        AddMarker(14, mapCustomQuestMarkerObject, true);
        StartCoroutine(CoroutinedUpdate());
    }

    void OnEnable()
    {
        // Removed first, so that enabling again does not add a second handler.
        LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
    }

    void OnDestroy()
    {
        // Only unsubscribes when a manager still exists at destroy time.
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }

    private void OnChangeLanguage(LanguageManager thislanguagemanager)
    {
        TranslateMarkerNames();
    }

    void Start()
    {
        TranslateMarkerNames();
    }

    /// <summary>
    /// Updates the templates first, then the live markers. A live marker's name changes only when
    /// its prefab has a Text child, inactive ones included. A custom name passed to AddMarker is
    /// replaced whenever a translation exists for that id.
    /// </summary>
    private void TranslateMarkerNames()
    {
        foreach (var item in markerTypes)
        {
            var translation = GetTranslationFor(item.id);

            if (translation != null)
            {
                item.name = translation.name;
            }
        }

        foreach (var item in markers)
        {
            var translation = GetTranslationFor(item.id);

            if (translation != null)
            {
                Text markerText = item.worldObject.GetComponentInChildren<Text>(true);

                if (markerText)
                {
                    item.name = translation.name;
                    markerText.text = translation.name;
                }
            }
        }
    }

    /// <summary>
    /// Scans every set with a matching id in order and returns the first translation whose tag
    /// equals the current language. It returns null when none matches, and callers then keep the
    /// current name.
    /// </summary>
    public TextAutoTranslateParameters GetTranslationFor(int id)
    {
        foreach (var itemSetOfTranslations in setsOfTranslations)
        {
            if (itemSetOfTranslations.id == id)
            {
                foreach (var translation in itemSetOfTranslations.translations)
                {
                    if (translation.languageTag == Singleton<LocalizationManager>.Instance.CurrentTagLanguage)
                    {
                        return translation;
                    }
                }
            }
        }

        return null;
    }
    /// <summary>
    /// DrawMap allocates a new texture on each call, so this frees the one made by the last draw.
    /// </summary>
    public void CloseMap()
    {
        Destroy(texture);
    }

    int sizetex;
    public void DrawMap()
    {
        // Border width in pixels on each side; the marker placement code repeats the same 250.
        int waterBorders = 250;
        // Example: worldSize 1000 gives (500 + 1000) * 8 = 12000 UI units per side.
        rectUI.sizeDelta = new Vector2((waterBorders * 2 + gameManager.world.worldSize) * scale, (waterBorders * 2 + gameManager.world.worldSize) * scale);
        texture = new Texture2D(Mathf.RoundToInt(gameManager.world.worldSize + waterBorders * 2), Mathf.RoundToInt(gameManager.world.worldSize + waterBorders * 2), TextureFormat.RGB24, false);
        image.material.mainTexture = texture;
        sizetex = Mathf.RoundToInt(gameManager.world.worldSize + waterBorders * 2);
        // First pass paints every pixel, border included, with fowColor; the second pass
        // overwrites the world area.
        for (int i = 0; i < sizetex; i++)
        {
            for (int j = 0; j < sizetex; j++)
            {
                col = fowColor;
                col.r += UnityEngine.Random.Range(0.0f, 0.05f);
                col.g += UnityEngine.Random.Range(0.0f, 0.05f);
                col.b += UnityEngine.Random.Range(0.0f, 0.05f);

                texture.SetPixel(i, j, fowColor);
            }
        }

        // Cell (i, j) lands on pixel (i + 250, j + 250). An undiscovered cell keeps the fog colour
        // raised by a random 0 to 0.05 per channel.
        for (int i = 0; i < gameManager.world.worldSize; i++)
        {
            for (int j = 0; j < gameManager.world.worldSize; j++)
            {
                col = fowColor;
                col.r += UnityEngine.Random.Range(0.0f, 0.05f);
                col.g += UnityEngine.Random.Range(0.0f, 0.05f);
                col.b += UnityEngine.Random.Range(0.0f, 0.05f);
                if (gameManager.world.cells[i][j].discovered || !needToBeDiscovered)
                {
                    // The float cell type is matched exactly against the colors table.
                    float cl = gameManager.world.cellColorsMap[i][j].cellType;
                    col = GetColor(cl);
                    // If anything fails while the cell's objects are inspected, the colour keeps
                    // whatever adjustments were made before the failure.
                    try
                    { 
                        // Darkens by 0.1 when the cell's first object has a prefab on layer 13.
                        if (gameManager.world.cells[i][j].objects.Count > 0 && gameManager.world.cells[i][j].objects[0].prefab.layer == 13)
                        {
                            col.r = (col.r - 0.1f);
                            col.g = (col.g - 0.1f);
                            col.b = (col.b - 0.1f);
                        }
                        int lengItems = gameManager.world.cells[i][j].objects.Count;
                        // Each object whose prefab is on layer 11 darkens by a further 0.05, so
                        // three such objects darken by 0.15 in total.
                        for (int k = 0; k < lengItems; k++)
                        {
                            if (gameManager.world.cells[i][j].objects.Count > 0 && gameManager.world.cells[i][j].objects[k].prefab.layer == 11)
                            {
                                col.r = (col.r - 0.05f);
                                col.g = (col.g - 0.05f);
                                col.b = (col.b - 0.05f);
                            }
                        }

                        // Cells taken by a monument are brightened by 0.02.
                        if (gameManager.world.cells[i][j].monumentOccupied)
                        {
                            col.r = (col.r + 0.02f);
                            col.g = (col.g + 0.02f);
                            col.b = (col.b + 0.02f);
                        }
                    }
                    catch (System.Exception){}
                }

                texture.SetPixel(i + waterBorders, j + waterBorders, col);
            }
        }
        // Apply uploads the pixel edits. Point filtering keeps each cell a sharp square when the
        // rect stretches it by the scale factor.
        texture.Apply();
        texture.filterMode = FilterMode.Point;
    }

    Color col;
    /// <summary>
    /// Returns the colour of the first colors entry with this type, or black when no entry matches.
    /// </summary>
    private Color GetColor(float type)
    {
        for (int i = 0; i < colors.Length; i++)
        {
            if (colors[i].cellType == type)
                return colors[i].color;
        }

        return Color.black;
    }

    /// <summary>
    /// Normalises by worldSize alone, ignoring the border. Example: loc (500, 250) with worldSize
    /// 1000 gives horizontal 0.5 and vertical 0.25.
    /// </summary>
    public void SetViewLocation(Vector2 loc)
    {
        scrollRect.verticalNormalizedPosition = (1f / gameManager.world.worldSize) * loc.y;
        scrollRect.horizontalNormalizedPosition = (1f / gameManager.world.worldSize) * loc.x;
    }

    /// <summary>
    /// Only the first template with this id is used, and null is returned when none matches. Every
    /// existing marker with the same id is destroyed and removed first, so each id has at most one
    /// live marker. That removal shifts the indices of later markers.
    /// </summary>
    public GameObject AddMarker(int id, GameObject wathedObject, bool enabledMarker = true, int revealId = 0, string mName = "")
    {
        GameObject markerObject = null;
        for (int i = 0; i < markerTypes.Length; i++)
        {
            if (markerTypes[i].id == id)
            {
                if (markers != null && markers.Count > 0)
                {
                    // Walks backwards so RemoveAt does not skip the next entry.
                    for (int j = markers.Count - 1; j >= 0; j--)
                    {
                        if (markers[j].id == id)
                        {
                            Destroy(markers[j].worldObject);
                            markers.RemoveAt(j);

                        }
                    }
                }
                
                CmapMarker cmapMarker = new CmapMarker();
                cmapMarker.copyFrom(markerTypes[i]);
                

                var g = Instantiate(markerTypes[i].prefab, rectUI.gameObject.transform);
                var img = g.GetComponent<Image>();

                Text markerText = g.GetComponentInChildren<Text>(true);
                if (markerText)
                {
                    // An empty mName keeps the template name; otherwise the marker copy stores the
                    // custom name.
                    if (mName.Length == 0)
                    {
                        markerText.text = markerTypes[i].name;
                    }
                    else
                    {
                        cmapMarker.name = mName;
                        markerText.text = mName;
                    }
                        
                }

                img.sprite = markerTypes[i].sprite;
                if (wathedObject)
                {
                    int waterBorders;
                    waterBorders = 250;
                    // First position only; UpdateMarkers recomputes it within 0.05 seconds.
                    // Example: x = 400 with cellSize 2 gives (250 + 200) * 8 = 3600. The y value
                    // is negated and offset by 32.
                    img.rectTransform.localPosition = new Vector3((waterBorders + (wathedObject.transform.position.x / gameManager.world.cellSize)) * (scale), -(waterBorders + (wathedObject.transform.position.z / gameManager.world.cellSize)) * scale + 32, 0);
                }


                cmapMarker.worldObject = g;
                cmapMarker.image = img;
                cmapMarker.wathedObject = wathedObject;
                cmapMarker.revealId = revealId;
                cmapMarker.animator = g.GetComponent<Animator>();
                if (markers == null)
                {
                    markers = new List<CmapMarker>();
                }
                markers.Add(cmapMarker);
                markerObject = g;
                // A marker shown now counts as an unseen map update; a hidden one waits for
                // RevealMarker.
                cmapMarker.revealed = true;
                if (!enabledMarker)
                {
                    cmapMarker.revealed = false;
                    g.SetActive(false);
                }
                else if(gameManager.unseenUpdatesMap)
                {
                    gameManager.unseenUpdatesMap.UnseenAdded();
                }
                
                break;
            }
        }
       
        return markerObject;
    }

    public void HideCustomMarkerOnScreen()
    {
        // Remembers the current visibility so ShowCustomMarkerOnScreenIfWasActive can restore it
        // later.
        wasActiveBefore = mapMarkerImage.gameObject.activeInHierarchy;
        mapMarkerImage.gameObject.SetActive(false);
    }

    public void ShowCustomMarkerOnScreenIfWasActive()
    {
        if (wasActiveBefore)
        {
            mapMarkerImage.gameObject.SetActive(true);
        }
    }

    public void ShowCustomMarkerOnScreen()
    {
        mapMarkerImage.gameObject.SetActive(true);
    }

    public void HideCustomQuestMarkerOnScreen()
    {
        // Remembers the quest indicator's current visibility so
        // ShowCustomQuestMarkerOnScreenIfWasActive can restore it later.
        wasActiveQuestBefore = mapMarkerQuestImage.gameObject.activeInHierarchy;
        mapMarkerQuestImage.gameObject.SetActive(false);
    }

    public void ShowCustomQuestMarkerOnScreenIfWasActive()
    {
        if (wasActiveQuestBefore)
        {
            mapMarkerQuestImage.gameObject.SetActive(true);
        }
    }

    public void ShowCustomQuestMarkerOnScreen()
    {
        mapMarkerQuestImage.gameObject.SetActive(true);
    }

    public void RevealMarker(int id)
    {
        // Zero is skipped because every marker added without a revealId has revealId 0.
        if (id == 0) return;

        // Shows every marker with this revealId whose object is not active in the hierarchy. It
        // also sets the flag on the watched object's CPersistentMarkerPlacer, so the watched
        // object must still exist.
        foreach (CmapMarker m in markers)
        {
            if (m.revealId == id && !m.worldObject.activeInHierarchy)
            {
                if (gameManager.unseenUpdatesMap)
                {
                    gameManager.unseenUpdatesMap.UnseenAdded();
                }
                m.worldObject.SetActive(true);
                CPersistentMarkerPlacer mp = m.wathedObject.GetComponent<CPersistentMarkerPlacer>();
                if (mp)
                {
                    mp.parameters.boolVarible01 = true;
                }
            }
        }
    }

    public void FocusViewOnMarker(int markerId)
    {
        if (markerId == 0) return;

        // Acts on the first marker with this revealId, moving the content so that marker's
        // position falls inside the view. Below scale 1 the x offset is divided by 4 and the y
        // offset by 3.
        foreach (CmapMarker m in markers)
        {
            if (m.revealId == markerId)
            {

                if (savedScale >= 1)
                {
                    contentRect.transform.localPosition = new Vector3(-(m.wathedObject.transform.position.x / gameManager.world.cellSize) * (scale) + scrollViewSize.x - 250 * scale, gameManager.world.worldSize * scale - (m.wathedObject.transform.position.z / gameManager.world.cellSize) * scale + scrollViewSize.y + 250 * scale, 0);
                }
                else
                {
                    contentRect.transform.localPosition = new Vector3((-(m.wathedObject.transform.position.x / gameManager.world.cellSize) * (scale) + scrollViewSize.x - 250 * scale)/4f, (gameManager.world.worldSize * scale - (m.wathedObject.transform.position.z / gameManager.world.cellSize) * scale + scrollViewSize.y + 250 * scale)/3f, 0);
                }
                if (m.animator)
                {
                    m.animator.SetTrigger("Highlight");
                }
                break;
            }
        }
    }
    CmapMarker mark;

    /// <summary>
    /// Maps world x and z to map units. Example: worldSize 1000, cellSize 1, object at (100, 0,
    /// 300): x = 800 + 2000 = 2800, y = -(8000 - 2400 + 2000) = -7600. A marker whose watched
    /// object is gone is removed, walking backwards so removal is safe.
    /// </summary>
    public void UpdateMarkers()
    {
        for (int i = markers.Count - 1; i >= 0; i--)
        {
            
            mark = markers[i];
            if (mark.wathedObject)
            {
                mark.image.rectTransform.anchoredPosition = new Vector3((mark.wathedObject.transform.position.x / gameManager.world.cellSize) * scale + 250 * (scale), -(gameManager.world.worldSize * scale - (mark.wathedObject.transform.position.z / gameManager.world.cellSize) * scale + 250 * (scale)), 0);
            }
            else
            {
                markers.RemoveAt(i);
                Destroy(mark.worldObject);
            }
        }

    }

    public void MoveCustomMarkerObject(Vector3 position)
    {
        mapCustomMarkerObject.transform.position = position;
    }

    public void MoveCustomMarkerObjectToMarker(int id)
    {
        if (id == 0) return;

        foreach (CmapMarker m in markers)
        {
            if (m.revealId == id)
            {
                FMODEventInstance_marker_move.start();
                mapMarkerImage.gameObject.SetActive(true);
                mapCustomMarkerObject.transform.position = m.wathedObject.transform.position;
                break;
            }
        }
    }

    /// <summary>
    /// Inverts the UpdateMarkers mapping. Example: vec (2800, -7600) with cellSize 1 and worldSize
    /// 1000 gives x' = 800, y' = -5600, so world x = 100 and z = -700 + 1000 = 300. The anchored
    /// position set here is replaced on the next UpdateMarkers pass.
    /// </summary>
    public void MoveCustomMarker(Vector2 vec)
    {
        vec.x = vec.x - (250 * scale);
        vec.y = vec.y + (250 * scale);
        FMODEventInstance_marker_move.start();
        mapMarkerImage.gameObject.SetActive(true);
        markers[0].image.rectTransform.anchoredPosition = new Vector3(vec.x - 250 * scale, vec.y - 250 * scale, 0);
        mapCustomMarkerObject.transform.position = new Vector3(vec.x * gameManager.world.cellSize / scale, 0, (vec.y * gameManager.world.cellSize / scale) + gameManager.world.cellSize * gameManager.world.worldSize);
    }

    /// <summary>
    /// Parks the watched object at the origin and pushes the map image far off-screen at -9999.
    /// </summary>
    public void HideCustomMarker()
    {
        mapCustomMarkerObject.transform.position = new Vector3(0, 0, 0);
        markers[0].image.rectTransform.anchoredPosition = new Vector3(-9999, -9999, 0);
        mapMarkerImage.gameObject.SetActive(false);
    }

    public void MoveCustomQuestMarkerObject(Vector3 position)
    {
        mapCustomQuestMarkerObject.transform.position = position;
    }

    public void MoveCustomQuestMarkerObjectToMarker(int id)
    {
        if (id == 0) return;

        foreach (CmapMarker m in markers)
        {
            if (m.revealId == id)
            {
                FMODEventInstance_marker_move.start();
                mapMarkerQuestImage.gameObject.SetActive(true);
                mapCustomQuestMarkerObject.transform.position = m.wathedObject.transform.position;
                break;
            }
        }
    }

    /// <summary>
    /// Same mapping as MoveCustomMarker, applied to the quest marker at markers[1].
    /// </summary>
    public void MoveCustomQuestMarker(Vector2 vec)
    {
        vec.x = vec.x - (250 * scale);
        vec.y = vec.y + (250 * scale);
        FMODEventInstance_marker_move.start();
        mapMarkerQuestImage.gameObject.SetActive(true);
        markers[1].image.rectTransform.anchoredPosition = new Vector3(vec.x - 250 * scale, vec.y - 250 * scale, 0);
        mapCustomQuestMarkerObject.transform.position = new Vector3(vec.x * gameManager.world.cellSize / scale, 0, (vec.y * gameManager.world.cellSize / scale) + gameManager.world.cellSize * gameManager.world.worldSize);
    }

    /// <summary>
    /// Parks the quest marker's object at the origin and pushes its map image far off-screen at
    /// -9999.
    /// </summary>
    public void HideCustomQuestMarker()
    {
        mapCustomQuestMarkerObject.transform.position = new Vector3(0, 0, 0);
        markers[1].image.rectTransform.anchoredPosition = new Vector3(-9999, -9999, 0);
        mapMarkerQuestImage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs every 0.05 seconds and places the indicators only once at least three markers exist.
    /// </summary>
    private IEnumerator CoroutinedUpdate()
    {
        while (true)
        {
            yield return shortWait;

            UpdateMarkers();
            if (markers.Count >= 3)
            {
                // Within 14 units of the player, the indicator sits on the watched object's
                // projected screen point.
                if (markers[0].wathedObject && Vector3.Distance(markers[0].wathedObject.transform.position, gameManager.playerObjectTransform.position) < 14)
                {
                    markerPosition = gameManager.playerCamera.WorldToScreenPoint(markers[0].wathedObject.transform.position);
                }
                else
                {
                    // Otherwise it takes the normalised direction from markers[2]'s image to
                    // markers[0]'s image, spreads it over the screen around the centre, and clamps
                    // it 16 pixels inside the edge. Example: direction (1, 0) on 1920x1080 gives x
                    // = 2880, which clamps to 1904, and y = 540.
                    vec = Quaternion.Euler(0, 0, 0) * Vector3.Normalize(-markers[2].image.rectTransform.position + markers[0].image.rectTransform.position);
                    x = vec.x * Screen.width + Screen.width / 2f;
                    if (x > Screen.width)
                        x = Screen.width - 16;
                    if (x < 0)
                        x = 16;
                    y = vec.y * Screen.height + Screen.height / 2f;
                    
                    if (y > Screen.height)
                        y = Screen.height - 16;
                    if (y < 0)
                        y = 16;
                    markerPosition.Set(x, y, 0);
                }

                mapMarkerImage.rectTransform.position = markerPosition;


                // A visible quest indicator near the player is hidden the same way as
                // HideCustomQuestMarker, and markerQuestPosition keeps its last value.
                if (mapMarkerQuestImage.gameObject.activeInHierarchy && markers[1].wathedObject && Vector3.Distance(markers[1].wathedObject.transform.position, gameManager.playerObjectTransform.position) < 14)
                {
                    mapCustomQuestMarkerObject.transform.position = new Vector3(0, 0, 0);
                    markers[1].image.rectTransform.anchoredPosition = new Vector3(-9999, -9999, 0);
                    mapMarkerQuestImage.gameObject.SetActive(false);
                }
                else
                {
                    vecQ = Quaternion.Euler(0, 0, 0) * Vector3.Normalize(-markers[2].image.rectTransform.position + markers[1].image.rectTransform.position);
                    x = vecQ.x * Screen.width + Screen.width / 2f;
                    if (x > Screen.width)
                        x = Screen.width - 16;
                    if (x < 0)
                        x = 16;
                    y = vecQ.y * Screen.height + Screen.height / 2f;

                    if (y > Screen.height)
                        y = Screen.height - 16;
                    if (y < 0)
                        y = 16;
                    markerQuestPosition.Set(x, y, 0);
                }

                mapMarkerQuestImage.rectTransform.position = markerQuestPosition;
            }
        }
    }

    float x, y;
    bool wasActiveBefore;
    bool wasActiveQuestBefore;
    /// <summary>
    /// Read by FocusViewOnMarker to pick the offset divisors.
    /// </summary>
    float savedScale = 1f;

    /// <summary>
    /// Scales the content uniformly, then recentres on the marker whose revealId is 1.
    /// </summary>
    public void Scale(float scale)
    {
        savedScale = scale;
        contentRect.transform.localScale = new Vector3(scale, scale, scale);
        FocusViewOnMarker(1);
    }
}

[Serializable]
public class CmapDrawerColor
{
    public Color color;
    public float cellType;
}

[Serializable]
public class CmapMarker
{
    public int id;
    public int revealId;
    public bool revealed;
    public Sprite sprite;
    public string name;
    public GameObject prefab;
    [HideInInspector]
    public GameObject worldObject;
    [HideInInspector]
    public Animator animator;
    [HideInInspector]
    public Image image;
    [HideInInspector]
    public GameObject wathedObject;

    /// <summary>
    /// Copies only the template fields. AddMarker sets revealId, revealed and the runtime
    /// references afterwards.
    /// </summary>
    public void copyFrom(CmapMarker from)
    {
        this.id = from.id;
        this.sprite = from.sprite;
        this.prefab = from.prefab;
        this.name = from.name;
    }
}
