using UnityEngine;

/// <summary>
/// A world object holding a BITemContainer. When the player's watch zone enters its trigger it
/// becomes the player's nearest container and shows the open button, or the lock pick button while
/// locked. Its content is kept in parameters while it is disabled.
/// </summary>
public class CChestContainer : CWorldObjectBase
{
    [Header("Chest:")]
    public BITemContainer itemContainer;
    public bool locked;
    public CLokerParameters lockerParameters = new CLokerParameters();
    /// <summary>
    /// Where the open or lock pick button stands, relative to the chest.
    /// </summary>
    public Vector3 shiftButtonsPos;
    /// <summary>
    /// Shown while the player is near.
    /// </summary>
    public GameObject[] selectionGraphicObjects = new GameObject[0];

    [HideInInspector] public bool inTrigger;
    /// <summary>
    /// What is left of the current work cycle of a station, counted down by 0.01 per waitCycle.
    /// </summary>
    [HideInInspector] public float currentCycleValue;
    protected WaitForSeconds waitCycle = new WaitForSeconds(0.01f);

    void Awake()
    {
        AfterAwake();
        AfterAwake2();
    }

    public virtual void AfterAwake2()
    {
    }

    void OnEnable()
    {
        ReloadContent();
        AfterEnable();
    }

    public virtual void AfterEnable()
    {
    }

    void OnDisable()
    {
        UpdateParametersContainer();
        AfterOnDisable();
        if (inTrigger)
        {
            inTrigger = false;
            SelectGraphicObjects(false);
            if (CGameManager.manager.playerInventory.nearestContainer == itemContainer)
            {
                ClearNearestContainer();
            }
        }
    }

    public virtual void AfterOnDisable()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerWatch"))
        {
            inTrigger = true;
            CGameManager.manager.playerInventory.nearestContainer = itemContainer;
            CGameManager.manager.playerInventory.chestToOpenWithLocker = this;
            if (locked)
            {
                CGameManager.manager.playerInventory.locker.SetupLock(lockerParameters);
            }
            ShowReporterButton();
            SelectGraphicObjects(true);
        }
    }

    /// <summary>
    /// Leaving while the container window is open only flags the links, and
    /// CanvasPlayerManager.CloseInventory drops them.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerWatch") && inTrigger)
        {
            inTrigger = false;
            SelectGraphicObjects(false);
            if (CGameManager.manager.playerInventory.nearestContainer == itemContainer)
            {
                if (CanvasPlayerManager.InstanceWithoutCreating != null && CanvasPlayerManager.Instance.State == CanvasPlayerManager.GameState.Inventory)
                {
                    CanvasPlayerManager.Instance.needClearNearestContainer = true;
                }
                else
                {
                    ClearNearestContainer();
                }
            }
        }
    }

    void ClearNearestContainer()
    {
        CGameManager.manager.playerInventory.nearestContainer = null;
        CGameManager.manager.playerInventory.chestToOpenWithLocker = null;
        CGameManager.manager.pickLockReporterButton.gameObject.SetActive(false);
        CGameManager.manager.openLockReporterButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Both buttons are shared by every chest; they report to the player inventory.
    /// </summary>
    void ShowReporterButton()
    {
        CClickReporter button = locked ? CGameManager.manager.pickLockReporterButton : CGameManager.manager.openLockReporterButton;
        CClickReporter other = locked ? CGameManager.manager.openLockReporterButton : CGameManager.manager.pickLockReporterButton;
        other.gameObject.SetActive(false);
        button.transform.position = transform.position + shiftButtonsPos;
        button.gameObject.SetActive(true);
    }

    /// <summary>
    /// Called when the lock pick succeeds; the player nearby gets the open button.
    /// </summary>
    public void UnlockChest()
    {
        locked = false;
        if (inTrigger)
        {
            ShowReporterButton();
        }
    }

    public virtual float GetContainerProgressBarPercentValue()
    {
        return 0f;
    }

    /// <summary>
    /// The saved content becomes the container's default content, so BITemContainer's own reloads
    /// (Awake, Start) keep it too. Nothing is saved before the first disable.
    /// </summary>
    public void ReloadContent()
    {
        if (parameters.containerContent != null && parameters.containerContent.Length == itemContainer.DefaultContentIDs.Length)
        {
            itemContainer.DefaultContentIDs = parameters.containerContent;
            itemContainer.reloadItemsDefaultFromCollection();
        }
    }

    /// <summary>
    /// Saves the content and stamps parameters.time, from which the stations catch up on enable.
    /// </summary>
    public void UpdateParametersContainer()
    {
        parameters.time = Time.timeSinceLevelLoad;
        BIItem[] content = itemContainer.Content;
        parameters.containerContent = new BIITemShort[content.Length];
        for (int i = 0; i < content.Length; i++)
        {
            parameters.containerContent[i] = new BIITemShort { id = content[i].id, count = content[i].count, durability = content[i].durabilityCurrent, repairsDone = content[i].repairsDone };
        }
    }

    public void SelectGraphicObjects(bool select)
    {
        foreach (GameObject graphicObject in selectionGraphicObjects)
        {
            graphicObject.SetActive(select);
        }
    }
}
