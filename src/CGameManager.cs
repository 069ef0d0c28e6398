/*
 * Serves as one scene-wide hub of inspector-assigned references: cameras, the player object and
 * its inventory, stats and interaction components, world, weather and save systems, and many UI
 * panels, texts and buttons. Awake publishes the instance through a static field, so other scripts
 * reach these references as CGameManager.manager. Beyond this wiring, the class only caches the
 * player transform, passes itself to the floating text controller, and forwards a leave-raft
 * request to whatever raft is stored as nearest.
 */
using UnityEngine;
using UnityEngine.UI;

public class CGameManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this without checking for an existing instance, so a later manager replaces an
    /// earlier one. Scripts such as CGardenBox read inventory, weather and the item collection
    /// through this field, so it must be set before they run.
    /// </summary>
    public static CGameManager manager;

    public Camera playerCamera;
    public CameraSmoothFollow playerCameraSF;
    public Camera playerCameraBuild;
    public Camera playerCameraClothes;
    public GameObject cameraClothesLight;
    public GameObject playerObject;
    /// <summary>
    /// Not set in the inspector. Awake fills it from playerObject, and it stays null when
    /// playerObject is unassigned.
    /// </summary>
    [HideInInspector]
    public Transform playerObjectTransform;
    public GameObject canvasPlayer;
    public GameObject playerControlUI;
    public CPlayerInventory playerInventory;
    public CPlayerStats playerStats;
    public ZPlayerInteraction playerInteraction;
    public CDayNightCycle dayNightCycle;
    public CClock clock;
    public BIItemCollection objectsCollection;
    public CQuestDataBase questDataBase ;
    public CWorld world;
    public CMapDrawer mapDrawer;

    public GameObject uiPanelStats;
    public GameObject uiContainerQuickbar;
    public GameObject uiMap;
    public GameObject uiBuildContainer;
    public GameObject uiCraftInventoryContainer;
    public GameObject uiQuestsContainer;
    public GameObject uiQuickbarContainer;
    public GameObject uiButtonEat;
    public GameObject uiButtonsMenu;

    public CQuestDialogueDataBase currentQuestDialogueBase;
    public GameObject uiQuestDialogue;
    public Animator uiQuestDialogueAnimator;
    /// <summary>
    /// The six dialogue answer slots are separate numbered fields. Each number also appears in an
    /// option Text and a controls component below.
    /// </summary>
    public GameObject uiQuestDialogueOption1;
    public GameObject uiQuestDialogueOption2;
    public GameObject uiQuestDialogueOption3;
    public GameObject uiQuestDialogueOption4;
    public GameObject uiQuestDialogueOption5;
    public GameObject uiQuestDialogueOption6;
    public GameObject uiQuestDialogueAnswersContainer;

    public Text uiQuestDialogueStoryText;
    public Text uiQuestDialogueNameText;
    public Text uiQuestDialogueOption1Text;
    public Text uiQuestDialogueOption2Text;
    public Text uiQuestDialogueOption3Text;
    public Text uiQuestDialogueOption4Text;
    public Text uiQuestDialogueOption5Text;
    public Text uiQuestDialogueOption6Text;

    public CUIQuestDialogueControls uiQuestDialogueControls1;
    public CUIQuestDialogueControls uiQuestDialogueControls2;
    public CUIQuestDialogueControls uiQuestDialogueControls3;
    public CUIQuestDialogueControls uiQuestDialogueControls4;
    public CUIQuestDialogueControls uiQuestDialogueControls5;
    public CUIQuestDialogueControls uiQuestDialogueControls6;

    public CClickReporter pickLockReporterButton;
    public CClickReporter openLockReporterButton;
    public CClickReporter useReporterButton;

    public CRaftBase nearestRaft;
    public GameObject uiRaftLeaveButton;

    public CSpeech speechPlayer;

    public CameraSmoothFollow smoothCamera;

    public GameObject uiNote;
    public Text uiNoteText;
    public GameObject territoryTextObject;
    public Text territoryTextText;

    public CButtonUnseenUpdateManager unseenUpdatesQuests;
    public CButtonUnseenUpdateManager unseenUpdatesMap;
    public CButtonUnseenUpdateManager unseenUpdatesBlueprints;

    public GameObject questInfoMessageObject;
    public Text questInfoMessageText;
    public CGameEventManager gameEventManager;

    public CEnemyHealthBar enemyHealthBarShower;

    public GameObject uiDeathScreen;
    public Text uiDeathScreenCount;

    public GameObject uiLoadingScreen;
    public GameObject uiSavingMessage;
    public GameObject uiLoadingMapTexts;
    public GameObject uiMenu;

    public GameObject uiLockerHelp;

    public GameObject uiLeaveMap;

    public CWeather weather;


    public CInteriorsBase interiorsBase;
    public CUIInventoryMenu uiInventoryMenu;

    [Header("Shops")]
    public GameObject uiStore;
    public GameObject uiPets;
    public GameObject uiSuccesfullPurchase;
    public GameObject uiSuccesfullPurchaseAlreadyDone;
    public GameObject uiUnSuccesfullPurchase;
    public GameObject uiNotEnoughDiamondsPurchase;
    [Space]
    public GameObject uiOopsSavesAreDeleted;

    public BISimpleSelectionInfo uiSmallSelectionItemInfo;
    public BIItemCollectionTranslations translations;

    public GameObject uiUserMarker;

    public GameObject uiQuestCompletedObject;
    public Text uiQuestCompletedTextName;
    public Text uiQuestCompletedTextHeader;

    public GameObject uiShowQuestOnMapButtonObject;

    public CWorldObjectBase defaultCWOBPrefab;


    public ParticleSystem particlesImpact;
    public ParticleSystem particlesDestroy;

    public GameObject uiLampIcon;

    public GameObject uiCannotShowAD;

    public CWorldsManager worldsManager;

    public GameObject uiInventoryInfoText;
    public GameObject uiGatheringBoosted;
    public Text uiGatheringBoostedText;
    public GameObject uiInsufficentResources;

    public CFlagPointNamer flagPointNamer;

    /// <summary>
    /// Unity does not serialize an auto-property, so this starts false on every run and changes
    /// only through its setter.
    /// </summary>
    public bool IsLoadingNow { get; set; }

    [Header("Сoхранения")]
    public CSavesManager savesManager;


    public CPlayerSkinSelector playerSkinSelector;

    public void Awake()
    {
        // Assigned before the other steps, so the static field is already set when Initialize
        // runs.
        manager = this;

        // Unity's overloaded bool test is false for an unassigned or destroyed object, which
        // leaves playerObjectTransform null.
        if (playerObject)
        {
            playerObjectTransform = playerObject.transform;
        }

        // Passes this manager directly rather than going through the static field.
        FloatingTextController.Initialize(this);
    }

    /// <summary>
    /// Forwards to the raft in nearestRaft. It must be assigned when this runs, because it is
    /// dereferenced without a check.
    /// </summary>
    public void LeaveRaft()
    {
        nearestRaft.LeaveRaft();
    }

    /// <summary>
    /// This class only stores these colors and never reads them itself.
    /// </summary>
    public Color colorExperienceRecieved;
    public Color colorRecipeUsed;
    public Color colorCraftedItem;
    public Color colorCollectedItem;

    public UnityEngine.UI.Text uiLoadingMapNameText;
    public UnityEngine.UI.Text uiLoadingMapDescriptionText;

    public GameObject uiReportErrorButton;
}
