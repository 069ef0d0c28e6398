/*
 * Player-side MonoBehaviour that owns the item containers (backpack, quickbar, quest, recipes,
 * clothes, rewards). It routes new items to the right container and swaps which UI panel is
 * visible while locking or unlocking player input. It also runs learning, crafting and build
 * placement, handles eating, dropping and equipping items, polls for nearby interactive objects,
 * and computes how much damage the worn hat and vest absorb. Awake must run first: it resolves the
 * scene's game manager and quest base and creates the FMOD sound instances that nearly every other
 * method uses. The panel openers share one sequence: save the canvas state, call CloseAll, then
 * lock input and enable one panel. nearestContainer and chestToOpenWithLocker are read here but
 * assigned elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using CyneVik.Utils;

/// <summary>
/// Most panel-opening methods follow the same order: save the CanvasPlayerManager state if it
/// differs, call CloseAll (which unlocks input and hides every panel), then re-lock input and
/// enable the chosen panel. Locking before CloseAll would be undone by CloseAll's unlock calls.
/// </summary>
public class CPlayerInventory : MonoBehaviour
{
	public GameObject uiQuests;
	public GameObject uiInventoryCraft;
	public GameObject uiCraft;
	public GameObject uiInventory;
	/// <summary>
	/// Parent object of the inventory grids; shown together with uiInventory or
	/// uiInventoryContainer and hidden by CloseAll.
	/// </summary>
	public GameObject uiInventoryUIObject;
	public GameObject uiMap;
	public GameObject uiLearn;
	public GameObject uiClothes;
	public GameObject uiStats;
	public GameObject uiLibrary;
	public GameObject uiPlacement;
	public GameObject uiQuestRewards;
	public GameObject uiQuestCollectedItems;
	public Text uiQuestCollectedItemsText;
	public GameObject uiPickButton;
	public CInteractionButton pickButton;
	public GameObject uiWalkButton;

	public GameObject uiLocker;
	/// <summary>
	/// Lock-picking minigame component, switched on by OpenLockPick and off by CloseLockPick or
	/// LockUnlocked.
	/// </summary>
	public CLocker locker;
	/// <summary>
	/// When set and locked, OpenInventoryContainer hides the container grid instead of showing its
	/// contents; LockUnlocked unlocks it.
	/// </summary>
	public CChestContainer chestToOpenWithLocker;

	public GameObject uiInventoryContainer;
	/// <summary>
	/// One grid view that is rebound between inventoryBackpack (ShowBackpackItems) and
	/// inventoryQuest (ShowQuestItems).
	/// </summary>
	public BIUIItemContainer biUIInventoryBackpack;
	/// <summary>
	/// Grid view bound to nearestContainer by OpenInventoryContainer.
	/// </summary>
	public BIUIItemContainer biUIInventoryContainer;
	public GameObject buttonContainerObject;
	public Text buttonContainerText;
	public GameObject buttonContainerInfo;
	public GameObject uiContainerInfo;
	public Text uiContainerInfoText;

	/// <summary>
	/// Parent transform for the model of the selected quickbar item; its children are destroyed and
	/// rebuilt in SelectionChanged.
	/// </summary>
	public GameObject RHand;
	/// <summary>
	/// Parents for hat and vest models, rebuilt by ReloadClothes and by SelectionChanged for uiHat
	/// and uiVest.
	/// </summary>
	public GameObject HeadTransform;
	public GameObject VestTransform;

	/// <summary>
	/// Item lookup used by the crafting checks: each ingredient id is resolved here and given the
	/// required count before the backpack is asked whether it holds that many.
	/// </summary>
	public BIItemCollection collection;
	public BITemContainer inventoryBackpack;

	public BITemContainer inventoryQuickbar;
	public BITemContainer inventoryQuickbarTool;
	public BITemContainer inventoryQuest;

	public BITemContainer inventoryHat;
	public BITemContainer inventoryVest;

	public BITemContainer inventoryFuelStation;
	public BITemContainer inventoryReward;
	public BITemContainer inventoryRecepies;
	/// <summary>
	/// Recipes the player can still learn; filled by InitInventory. Learning clears the entry here
	/// and copies it into inventoryRecepies.
	/// </summary>
	public BITemContainer inventoryRecepiesAll;
	/// <summary>
	/// Single-slot container used only to show the last collected quest item in QuestItemShow.
	/// </summary>
	public BITemContainer inventoryQuestCollectedItems;
	public BITemContainer inventoryClothes;

	public BUISplitter splitter;
	public GameObject splitterUIButton;

	private ZPlayerInteraction c_interaction;
	/// <summary>
	/// The container currently in reach. Opening storage, the container button, container info and
	/// TakeAllFromContainer all read it; null means nothing is in reach.
	/// </summary>
	public BITemContainer nearestContainer;
	CGameManager gameManager;
	CQuestDataBase questsDataBase;

	public GameObject veslo = null;

	public GameObject buildingMarkerObject;
	/// <summary>
	/// Cached from buildingMarkerObject in Awake; its contentTransform holds the preview model and
	/// gives the placement position.
	/// </summary>
	[HideInInspector] public CDraggableBuildMarker buildingMarker;
	/// <summary>
	/// Building grid in the placement menu. Its selection index is used directly as an index into
	/// inventoryBackpack.Content, so the two must share slot order.
	/// </summary>
	public BIUIItemContainer uiBuildingInventoryBackpackUI;
	/// <summary>
	/// Recipe grid in the placement menu. Its selection index is used as an index into
	/// inventoryRecepies.Content.
	/// </summary>
	public BIUIItemContainer uiPlacementRecepies;

	public BIUIItemContainer uiQuickbar;
	public BIUIItemContainer uiBackpack;
	public BIUIItemContainer uiHat;
	public BIUIItemContainer uiVest;

	public GameObject uiBuilding;
	public GameObject uiPlacing;

	[Header("FMOD")] [FMODUnity.EventRef] public string FMODEvent_env_open_map;

	/// <summary>
	/// Every FMOD instance below is created once in Awake from the matching event path and then
	/// started again on each use.
	/// </summary>
	private FMOD.Studio.EventInstance FMODEventInstance_env_open_map;

	[FMODUnity.EventRef] public string FMODEvent_env_close_map;
	private FMOD.Studio.EventInstance FMODEventInstance_env_close_map;

	[FMODUnity.EventRef] public string FMODEvent_env_open_storage;

	private FMOD.Studio.EventInstance FMODEventInstance_env_open_storage;

	[FMODUnity.EventRef] public string FMODEvent_env_close_storage;
	private FMOD.Studio.EventInstance FMODEventInstance_env_close_storage;

	[FMODUnity.EventRef] public string FMODEvent_env_open_backpack;

	private FMOD.Studio.EventInstance FMODEventInstance_env_open_backpack;

	[FMODUnity.EventRef] public string FMODEvent_env_close_backpack;
	private FMOD.Studio.EventInstance FMODEventInstance_env_close_backpack;

	[FMODUnity.EventRef] public string FMODEvent_whistle;

	private FMOD.Studio.EventInstance FMODEventInstance_whistle;

	[FMODUnity.EventRef] public string FMODEvent_pl_eat;

	private FMOD.Studio.EventInstance FMODEventInstance_pl_eat;

	[FMODUnity.EventRef] public string FMODEvent_pl_drink;
	private FMOD.Studio.EventInstance FMODEventInstance_pl_drink;

	[FMODUnity.EventRef] public string FMODEvent_pl_build;

	private FMOD.Studio.EventInstance FMODEventInstance_pl_build;

	[FMODUnity.EventRef] public string FMODEvent_pl_craft;

	private FMOD.Studio.EventInstance FMODEventInstance_pl_craft;

	[FMODUnity.EventRef] public string FMODEvent_pl_craft_cannot;
	private FMOD.Studio.EventInstance FMODEventInstance_pl_craft_cannot;

	[FMODUnity.EventRef] public string FMODEvent_button_click;

	private FMOD.Studio.EventInstance FMODEventInstance_button_click;

	[FMODUnity.EventRef] public string FMODEvent_drop_item;

	private FMOD.Studio.EventInstance FMODEventInstance_drop_item;

	[FMODUnity.EventRef] public string FMODEvent_destroy_item;

	private FMOD.Studio.EventInstance FMODEventInstance_destroy_item;

	[FMODUnity.EventRef] public string FMODEvent_action_cancelled;

	private FMOD.Studio.EventInstance FMODEventInstance_action_cancelled;

	/// <summary>
	/// Combined mask of the PickableItems and Clickable layers, built in Awake and used by the
	/// proximity check.
	/// </summary>
	private int interactiveLayerMask;
	/// <summary>
	/// Id of the quickbar item last put in the hand; SelectionChanged skips the rebuild when the
	/// new selection has the same id.
	/// </summary>
	private int prevSelectedId;

	[Header("Quest EXP Reward")] public GameObject uiQuestExpRewardObject;

	public Text uiQuestExpRewardText;

	[Header("Quest Diamond Reward")] public GameObject uiQuestDiamondRewardObject;

	public Text uiQuestDiamondRewardText;

	void Awake()
	{
		// Looks up scene objects by their exact names, so the scene must contain objects called
		// GAMEMANAGER and QUEST_BASE with these components, or later calls fail with null
		// references.
		gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
		buildingMarker = buildingMarkerObject.GetComponent<CDraggableBuildMarker>();
		c_interaction = GetComponent<ZPlayerInteraction>();
		// Placement UI, build marker and quest panel start hidden, so the first OpenPlacement call
		// takes its "open" branch.
		uiPlacement.SetActive(false);
		buildingMarker.gameObject.SetActive(false);
		questsDataBase = GameObject.Find("QUEST_BASE").GetComponent<CQuestDataBase>();
		uiQuests.SetActive(false);
		FMODEventInstance_env_open_map = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_env_open_map);
		FMODEventInstance_env_close_map = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_env_close_map);
		FMODEventInstance_env_open_storage = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_env_open_storage);
		FMODEventInstance_pl_eat = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_pl_eat);
		FMODEventInstance_pl_drink = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_pl_drink);
		FMODEventInstance_pl_build = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_pl_build);
		FMODEventInstance_pl_craft = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_pl_craft);
		FMODEventInstance_pl_craft_cannot = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_pl_craft_cannot);
		FMODEventInstance_env_close_storage = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_env_close_storage);
		FMODEventInstance_env_open_backpack = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_env_open_backpack);
		FMODEventInstance_env_close_backpack = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_env_close_backpack);
		FMODEventInstance_button_click = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_button_click);
		FMODEventInstance_drop_item = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_drop_item);
		FMODEventInstance_destroy_item = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_destroy_item);
		FMODEventInstance_whistle = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_whistle);
		FMODEventInstance_action_cancelled = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_action_cancelled);
		// GetMask combines both named layers into one bit mask for Physics.OverlapSphere.
		interactiveLayerMask = (LayerMask.GetMask("PickableItems", "Clickable"));
		// Starts the proximity poll: the first check runs after 1 second and each check then
		// schedules the next one 0.3 seconds later.
		StartCoroutine(CheckForInteractiveObjectsAround(1.0f));
	}

	/// <summary>
	/// Fills inventoryRecepiesAll with every recipe in the manager's collection that has
	/// experienceNeeded of 0 or more and whose id is not already in inventoryRecepies. Each copy
	/// gets count 1, and the recipe with id 454 is skipped. The list is then sorted and clothes are
	/// moved out of the backpack and quickbar.
	/// </summary>
	public void InitInventory()
	{
		foreach (BIItem item in CGameManager.manager.objectsCollection.recipesCollection)
		{
			if (item.experienceNeeded >= 0)
			{
				bool found = false;
				foreach (BIItem inventoryItem in inventoryRecepies.Content)
				{
					// Matching is by id only, so a learned recipe never shows again in the
					// learnable list.
					if (inventoryItem.id == item.id)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					// A new BIItem is built from the collection entry so the count change and
					// PutItem do not act on the collection's own object.
					BIItem i = new BIItem(item);
					i.count = 1;
					if (i.id != 454)
					{
						inventoryRecepiesAll.PutItem(i, false);
					}
				}
			}
		}

		// Сортировка
		int sizeofThis = inventoryRecepiesAll.Content.Length;

		// Bubble sort by swapping slot contents with SwapParameters. Entries with positive
		// experienceNeeded go in ascending order, and an entry with 0 moves behind a positive
		// neighbour. For example, [0, 30, 10] becomes [30, 0, 10], then [30, 10, 0] in the first
		// pass, and [10, 30, 0] in the second.
		for (int j = 0; j < sizeofThis - 1; j++)
		{
			for (int k = 0; k < sizeofThis - 1; k++)
			{
				if ((inventoryRecepiesAll.Content[k].experienceNeeded > 0 &&
				     inventoryRecepiesAll.Content[k + 1].experienceNeeded > 0 &&
				     inventoryRecepiesAll.Content[k].experienceNeeded > inventoryRecepiesAll.Content[k + 1].experienceNeeded)
				    || (inventoryRecepiesAll.Content[k].experienceNeeded == 0
				        && inventoryRecepiesAll.Content[k + 1].experienceNeeded > 0))
				{
					inventoryRecepiesAll.Content[k].SwapParameters(inventoryRecepiesAll.Content[k + 1]);
				}
			}
		}

		// Second pass, ordered by levelNeeded. It swaps only when both neighbours have a positive
		// level, so an entry with level 0 never moves and splits the list into runs: [3, 0, 1]
		// stays as it is. This pass runs after the experience pass, so where levels differ the
		// level order decides.
		for (int j = 0; j < sizeofThis - 1; j++)
		{
			for (int k = 0; k < sizeofThis - 1; k++)
			{
				if (inventoryRecepiesAll.Content[k].levelNeeded > 0 && inventoryRecepiesAll.Content[k + 1].levelNeeded > 0
				                                                    && inventoryRecepiesAll.Content[k].levelNeeded >
				                                                    inventoryRecepiesAll.Content[k + 1].levelNeeded)
				{
					inventoryRecepiesAll.Content[k].SwapParameters(inventoryRecepiesAll.Content[k + 1]);
				}
			}
		}

		MoveClothesToClothesContainer();
	}

	/// <summary>
	/// Rebuilds the head and vest models from the first slot of the hat and vest grids. A slot
	/// whose count is 0 is skipped entirely, so any model already attached for it stays. Otherwise
	/// old children are destroyed and a new model is made only if the item's clothesType matches
	/// the slot, it has a prefab, and it either has no durability (0) or some remains.
	/// </summary>
	public void ReloadClothes()
	{
		// The new BIItem is replaced on the next line by a reference to the slot's own item, so
		// later reads see the live slot data.
		BIItem hatContainer = new BIItem();
		hatContainer = uiHat.itemContainer.Content[0];
		if (hatContainer.count > 0)
		{
			foreach (Transform child in HeadTransform.transform)
			{
				Destroy(child.gameObject);
			}
			
			if (hatContainer.clothesType == EBIItemClothesType.hat)
			{
				if (hatContainer.handsRepresentationPrefab != null)
				{
					// A durability of 0 marks an item that does not wear out; otherwise the model
					// is shown only while durabilityCurrent is above 0. Example: durability 50 and
					// durabilityCurrent 0 shows nothing.
					if (hatContainer.durability == 0 || hatContainer.durabilityCurrent > 0)
					{
						GameObject hatItem = Instantiate(hatContainer.handsRepresentationPrefab, HeadTransform.transform);
					}
				}
			}
		}
		
		BIItem vestContainer = new BIItem();
		vestContainer = uiVest.itemContainer.Content[0];
		if (vestContainer.count > 0)
		{
			foreach (Transform child in VestTransform.transform)
			{
				Destroy(child.gameObject);
			}
			
			if (vestContainer.clothesType == EBIItemClothesType.vest)
			{
				if (vestContainer.handsRepresentationPrefab != null)
				{
					if (vestContainer.durability == 0 || vestContainer.durabilityCurrent > 0)
					{
						GameObject vestItem = Instantiate(vestContainer.handsRepresentationPrefab, VestTransform.transform);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Moves every Clothes item found in the backpack and quickbar into the first clothes slot
	/// whose id is 0. SwapParameters exchanges the two slots' data, so the source slot receives
	/// what the empty clothes slot held. When no clothes slot has id 0, the item stays where it is.
	/// </summary>
	public void MoveClothesToClothesContainer()
	{
		// A clothes container with no slots is first filled with its defaults, so the loops below
		// have slots to search.
		if (inventoryClothes.Content == null || inventoryClothes.Content.Length == 0)
		{
			inventoryClothes.reloadItemsDefaultFromCollection();
		}
	
		foreach (BIItem currentItem in inventoryBackpack.Content)
		{
			if (currentItem.itemType == EBIItemType.Clothes)
			{
				foreach (BIItem innerItem in inventoryClothes.Content)
				{
					if (innerItem.id == 0)
					{
						currentItem.SwapParameters(innerItem);
						break;
					}
				}
			}
		}
		
		foreach (BIItem currentItem in inventoryQuickbar.Content)
		{
			if (currentItem.itemType == EBIItemType.Clothes)
			{
				foreach (BIItem innerItem in inventoryClothes.Content)
				{
					if (innerItem.id == 0)
					{
						currentItem.SwapParameters(innerItem);
						break;
					}
				}
			}
		}
	}

	public void WhistleSound()
	{
		FMODEventInstance_whistle.start();
	}

	public void CraftSound()
	{
		FMODEventInstance_pl_craft.start();
	}

	public void DefaultButtonClickSound()
	{
		FMODEventInstance_button_click.start();
	}

	public void DefaultButtonClickSound_CloseInventory()
	{
		FMODEventInstance_env_close_backpack.start();
	}

	public void DefaultButtonClickSound_CloseStorage()
	{
		FMODEventInstance_env_close_storage.start();
	}

	public void DefaultButtonClickSound_CloseMap()
	{
		FMODEventInstance_env_close_map.start();
	}

	/// <summary>
	/// Unlike the other sound helpers, this one checks that the instance is valid before starting
	/// it.
	/// </summary>
	public void ActionCancelledSound()
	{
		if (FMODEventInstance_action_cancelled.isValid())
		{
			FMODEventInstance_action_cancelled.start();
		}
	}

	/// <summary>
	/// Sends a picked-up item to a container chosen by its type. Quest items also show the
	/// collected-item popup. Recipes and auto-recipes go to the learned recipes, and clothes go to
	/// the clothes container. Currency becomes diamonds and its count is set to 0, so callers see
	/// the item as fully taken. Anything else goes to the backpack, and whatever count is left
	/// after that goes to the quickbar.
	/// </summary>
	public void Additem(BIItem item)
	{
		switch (item.itemType)
		{
			case EBIItemType.Quest:
				{
					inventoryQuest.PutItem(item, false);
					CGameManager.manager.playerInventory.QuestItemShow(item);
					break;
				}
			case EBIItemType.Recipe:
			case EBIItemType.AutoRecipe:
				{
					inventoryRecepies.PutItem(item, false);
					break;
				}
			case EBIItemType.Clothes:
				{
					inventoryClothes.PutItem(item, false);
					break;
				}
			case EBIItemType.Currency:
				{
					Singleton<CurrencyManager>.Instance.AddDiamonds(item.count);
					item.count = 0;
					break;
				}
			default:
				{
					inventoryBackpack.PutItem(item, false);
					// The code treats a count still above 0 after PutItem as the part that did not
					// fit; only that remainder is offered to the quickbar.
					if (item.count > 0)
					{
						inventoryQuickbar.PutItem(item, false);
					}

					break;
				}
		}
	}

	public void HideSplitter()
	{
		splitter.gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the stack splitter only for a real backpack selection (id above 0) holding at least
	/// two items, since a single item cannot be split.
	/// </summary>
	public void ShowSplitter()
	{
		BIItem selectedItem = inventoryBackpack.GetSelectedItem();
		if (selectedItem != null && selectedItem.id > 0 && selectedItem.count > 1)
		{
			splitter.gameObject.SetActive(true);
			splitter.Setup(selectedItem, inventoryBackpack);
		}
	}

	public void QuestDialogClosed()
	{
		c_interaction.LockActions(false);
		c_interaction.LockMouse(false);
		c_interaction.LockMouseRaycast(false);
	}

	/// <summary>
	/// Opens the full-screen map. It hides every inventory panel and the inventory menu, locks
	/// actions, mouse and raycasts, and leaves build mode. It refreshes the map, centres it on
	/// marker 666 and marks map updates as seen. The forced parameter is not read.
	/// </summary>
	public void OpenMap(bool forced = false)
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Map)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Map);
		}

		CloseAll();
		gameManager.uiInventoryMenu.gameObject.SetActive(false);
		gameManager.playerInteraction.LockMouseRaycast(true);
		uiMap.SetActive(true);
		uiInventoryCraft.SetActive(false);
		uiCraft.SetActive(false);
		uiInventory.SetActive(false);
		uiInventoryContainer.SetActive(false);
		uiInventoryUIObject.SetActive(false);
		uiPlacement.SetActive(false);
		uiQuests.SetActive(false);
		c_interaction.LockActions(true);
		c_interaction.LockMouse(true);
		c_interaction.LockMouseRaycastNow(true);
		gameManager.world.UpdateMap();

		uiClothes.SetActive(false);

		gameManager.playerInteraction.attackLock = false;
		uiPlacement.SetActive(false);
		buildingMarker.gameObject.SetActive(false);
		SwitchToBuilderMode(false);

		// Centres the map view on marker 666.
		gameManager.mapDrawer.FocusViewOnMarker(666);

		if (gameManager.unseenUpdatesMap)
		{
			gameManager.unseenUpdatesMap.SeenAll();
		}

		FMODEventInstance_env_open_map.start();
	}

	/// <summary>
	/// Reverses the locks OpenMap set and hides the map; the close sound is played separately by
	/// DefaultButtonClickSound_CloseMap.
	/// </summary>
	public void CloseMap()
	{
		c_interaction.LockActions(false);
		c_interaction.LockMouse(false);
		uiMap.SetActive(false);
		gameManager.playerInteraction.LockMouseRaycast(false);

		gameManager.mapDrawer.CloseMap();
	}

	// Инвентарь

	public void OpenLearn()
	{
		// Shows the learn panel on its own, with the inventory menu switched to its learn tab.
		// Input locks come after CloseAll so they stay in effect.
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		CGameManager.manager.uiPets.SetActive(false);
		CGameManager.manager.uiStore.SetActive(false);
		CloseAll();
		c_interaction.LockActions(true);
		c_interaction.LockMouseRaycastNow(true);
		SwitchToBuilderMode(false);
		uiInventoryCraft.SetActive(false);
		uiInventory.SetActive(false);
		uiInventoryContainer.SetActive(false);
		uiInventoryUIObject.SetActive(false);
		uiMap.SetActive(false);
		uiPlacement.SetActive(false);
		uiQuests.SetActive(false);
		uiClothes.SetActive(false);
		CGameManager.manager.uiInventoryMenu.gameObject.SetActive(true);
		CGameManager.manager.uiInventoryMenu.Activate(EUIInventoryMenuButtonTypes.learn);
		uiLearn.SetActive(true);
	}

	/// <summary>
	/// Shows the craft panel inside the shared inventory/craft frame and switches the menu to the
	/// craft tab.
	/// </summary>
	public void OpenCraft()
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		CGameManager.manager.uiPets.SetActive(false);
		CGameManager.manager.uiStore.SetActive(false);
		CloseAll();
		c_interaction.LockActions(true);
		c_interaction.LockMouseRaycastNow(true);
		SwitchToBuilderMode(false);
		uiInventoryCraft.SetActive(true);
		uiCraft.SetActive(true);
		uiInventory.SetActive(false);
		uiInventoryContainer.SetActive(false);
		uiInventoryUIObject.SetActive(false);
		uiMap.SetActive(false);
		uiPlacement.SetActive(false);
		uiQuests.SetActive(false);
		uiClothes.SetActive(false);
		CGameManager.manager.uiInventoryMenu.gameObject.SetActive(true);
		CGameManager.manager.uiInventoryMenu.Activate(EUIInventoryMenuButtonTypes.craft);
	}

	/// <summary>
	/// Rebinds the shared grid to the backpack, allows dragging, and rebuilds its cells before
	/// loading contents so the cell count matches the new container. The itemTypeFilter set by
	/// ShowQuestItems is left as it is.
	/// </summary>
	public void ShowBackpackItems()
	{
		biUIInventoryBackpack.itemContainer = inventoryBackpack;
		biUIInventoryBackpack.isDragAllowed = true;
		biUIInventoryBackpack.RecreateCells();
		biUIInventoryBackpack.LoadContainerContents();
	}

	/// <summary>
	/// Rebinds the shared grid to the quest container with no type filter and dragging disabled, so
	/// quest items can be viewed but not moved.
	/// </summary>
	public void ShowQuestItems()
	{
		biUIInventoryBackpack.itemContainer = inventoryQuest;
		biUIInventoryBackpack.itemTypeFilter = EBIItemType.Any;
		biUIInventoryBackpack.isDragAllowed = false;
		biUIInventoryBackpack.RecreateCells();
		biUIInventoryBackpack.LoadContainerContents();
	}

	/// <summary>
	/// Opens the backpack view with the container grid reloaded and the menu on its backpack tab.
	/// </summary>
	public void OpenInventory()
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		CGameManager.manager.uiPets.SetActive(false);
		CGameManager.manager.uiStore.SetActive(false);
		CloseAll();
		bool needToReload = true;
		// This is checked after CloseAll has run. If the backpack grid is still active in the
		// hierarchy, only its selection info is refreshed; otherwise ShowBackpackItems rebinds and
		// reloads it.
		if (biUIInventoryBackpack.gameObject.activeInHierarchy)
		{
			needToReload = false;
		}

		c_interaction.LockActions(true);
		c_interaction.LockMouseRaycastNow(true);
		SwitchToBuilderMode(false);
		uiInventoryCraft.SetActive(true);
		uiCraft.SetActive(false);
		uiInventory.SetActive(true);
		uiInventoryContainer.SetActive(false);
		uiInventoryUIObject.SetActive(true);
		uiMap.SetActive(false);
		uiPlacement.SetActive(false);
		uiQuests.SetActive(false);
		biUIInventoryContainer.LoadContainerContents();

		uiClothes.SetActive(false);

		if (needToReload)
		{
			ShowBackpackItems();
		}
		else
		{
			biUIInventoryBackpack.SelectionInfoUpdate();
		}

		UpdateCOntainerButton();
		FMODEventInstance_env_open_backpack.start();
		CGameManager.manager.uiInventoryMenu.gameObject.SetActive(true);
		CGameManager.manager.uiInventoryMenu.Activate(EUIInventoryMenuButtonTypes.backpack);
	}

	/// <summary>
	/// Opens the backpack view like OpenInventory but never rebinds or reloads the backpack grid.
	/// TakeAllFromContainer calls it after a container has been emptied.
	/// </summary>
	public void OpenInventoryCraft()
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		gameManager.playerInteraction.attackLock = false;
		SwitchToBuilderMode(false);

		uiClothes.SetActive(false);

		CloseAll();
		c_interaction.LockActions(true);
		c_interaction.LockMouseRaycastNow(true);
		uiInventory.SetActive(true);
		uiInventoryContainer.SetActive(false);
		uiInventoryCraft.SetActive(true);
		uiInventoryUIObject.SetActive(true);
		uiMap.SetActive(false);
		uiPlacement.SetActive(false);
		uiQuests.SetActive(false);
		FMODEventInstance_env_open_backpack.start();
		SwitchToBuilderMode(false);
		uiCraft.SetActive(false);
		CGameManager.manager.uiInventoryMenu.gameObject.SetActive(true);
		CGameManager.manager.uiInventoryMenu.Activate(EUIInventoryMenuButtonTypes.backpack);
		uiPlacement.SetActive(false);
		buildingMarker.gameObject.SetActive(false);
		SwitchToBuilderMode(false);
		UpdateCOntainerButton();
	}

	/// <summary>
	/// Opens the storage view next to the backpack. It does not call CloseAll or lock actions; it
	/// only locks mouse raycasts. The CanvasPlayerManager is notified only if an instance already
	/// exists, so this call does not create one.
	/// </summary>
	public void OpenInventoryContainer()
	{
		if (Singleton<CanvasPlayerManager>.InstanceWithoutCreating != null)
		{
			Singleton<CanvasPlayerManager>.Instance.OnOpenedInventoryContainer();
		}

		CGameManager.manager.uiPets.SetActive(false);
		CGameManager.manager.uiStore.SetActive(false);

		uiClothes.SetActive(false);

		c_interaction.LockMouseRaycastNow(true);
		gameManager.playerInteraction.attackLock = false;
		FMODEventInstance_env_open_storage.start();

		uiPlacement.SetActive(false);
		buildingMarker.gameObject.SetActive(false);
		SwitchToBuilderMode(false);
		uiInventoryCraft.SetActive(true);
		uiCraft.SetActive(false);
		uiInventory.SetActive(false);
		uiInventoryContainer.SetActive(true);
		uiInventoryUIObject.SetActive(true);
		uiMap.SetActive(false);
		uiPlacement.SetActive(false);
		uiQuests.SetActive(false);
		SwitchToBuilderMode(false);
		// The container grid stays hidden when nothing is in reach or when the chest tied to the
		// lock is still locked; the backpack grid is loaded in either case.
		if (nearestContainer == null || (chestToOpenWithLocker != null && chestToOpenWithLocker.locked))
		{
			biUIInventoryContainer.gameObject.SetActive(false);
		}
		else
		{
			biUIInventoryContainer.gameObject.SetActive(true);
			// Sets the back-reference from the container to this grid before binding the grid to
			// it; UpdateCOntainerButton reads that back-reference.
			nearestContainer.uiContainer = biUIInventoryContainer;
			biUIInventoryContainer.itemContainer = nearestContainer;
			biUIInventoryContainer.RecreateCells();
			biUIInventoryContainer.LoadContainerContents();
			CGameManager.manager.uiInventoryMenu.gameObject.SetActive(true);
			CGameManager.manager.uiInventoryMenu.Activate(EUIInventoryMenuButtonTypes.backpack);
			if (CGameManager.manager.uiInventoryInfoText)
			{
				CGameManager.manager.uiInventoryInfoText.SetActive(false);
			}
		}

		ShowBackpackItems();
		UpdateCOntainerButton();
	}

	/// <summary>
	/// Shows the container button only when nearestContainer exists and has a grid bound to it. The
	/// label is the container's own translated name, or translation 21 when it has none. The info
	/// button is shown only for a containerItemId above 0, which ShowContainerInfo then looks up.
	/// </summary>
	public void UpdateCOntainerButton()
	{
		// Both checks use Unity's object truthiness, so a destroyed container counts as absent.
		if (nearestContainer && nearestContainer.uiContainer)
		{
			buttonContainerObject.SetActive(true);
			if (nearestContainer.nameContainer)
			{
				buttonContainerText.text = nearestContainer.nameContainer.currentTranslation;
			}
			else
			{
				buttonContainerText.text = CGameManager.manager.translations.GetTranslationNameFor(21);
			}

			nearestContainer.uiContainer.progressBar.gameObject.SetActive(false);

			// The info button is shown only when it is assigned, but it is hidden without that
			// check, so a null buttonContainerInfo with id 0 fails here.
			if (nearestContainer.containerItemId > 0 && buttonContainerInfo)
			{
				buttonContainerInfo.SetActive(true);
			}
			else
			{
				buttonContainerInfo.SetActive(false);
			}
		}
		else
		{
			buttonContainerObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the description of the collection item whose id is nearestContainer.containerItemId;
	/// this expects a container in reach with a valid id.
	/// </summary>
	public void ShowContainerInfo()
	{
		DefaultButtonClickSound();
		uiContainerInfo.SetActive(true);
		uiContainerInfoText.text = CGameManager.manager.objectsCollection.GetItemById(nearestContainer.containerItemId)
			.localizedDescription;
	}

	// placement

	public void SwitchToBuildingInPlacementMenu()
	{
		// Switches the placement menu to the building tab and runs SelectionChanged on the
		// building grid, so the marker preview matches its current selection.
		uiBuilding.SetActive(true);
		uiPlacing.SetActive(false);
		uiBuildingInventoryBackpackUI.LoadContainerContents();
		uiBuildingInventoryBackpackUI.itemContainer.UpdateUI();
		SelectionChanged(uiBuildingInventoryBackpackUI);
	}

	/// <summary>
	/// Switches the placement menu to the recipes tab. Selection index 0 is passed to DeselectOther
	/// on both grids, and mouse raycasts are unlocked so the marker can be dragged.
	/// </summary>
	public void SwitchToPlacingInPlacementMenu()
	{
		c_interaction.LockMouseRaycastNow(false);
		uiBuilding.SetActive(false);
		uiPlacing.SetActive(true);
		uiPlacementRecepies.LoadContainerContents();
		uiPlacementRecepies.DeselectOther(0);
		uiPlacementRecepies.itemContainer.UpdateUI();
		uiBuildingInventoryBackpackUI.LoadContainerContents();
		uiBuildingInventoryBackpackUI.DeselectOther(0);
		uiBuildingInventoryBackpackUI.itemContainer.UpdateUI();
	}

	/// <summary>
	/// Works as a toggle. If the placement UI is already visible, it closes build mode and unlocks
	/// actions. Otherwise it saves the BuildPlacement state, enters builder mode, builds the marker
	/// preview from the building grid's selection and shows the marker. In both cases both
	/// placement grids are reloaded and the building tab is shown.
	/// </summary>
	public void OpenPlacement()
	{
		CGameManager.manager.uiPets.SetActive(false);
		CGameManager.manager.uiStore.SetActive(false);
		CGameManager.manager.uiInventoryMenu.gameObject.SetActive(false);
		uiClothes.SetActive(false);

		// attackLock is set here before the toggle check, and the "close" branch clears it again.
		gameManager.playerInteraction.attackLock = true;
		gameManager.playerInteraction.LockMouseRaycastNow(false);

		uiInventoryCraft.SetActive(false);
		uiCraft.SetActive(false);
		uiLearn.SetActive(false);
		uiInventory.SetActive(false);
		uiInventoryContainer.SetActive(false);
		uiInventoryUIObject.SetActive(false);
		uiMap.SetActive(false);
		uiQuests.SetActive(false);

		if (uiPlacement.activeInHierarchy)
		{
			gameManager.playerInteraction.attackLock = false;
			uiPlacement.SetActive(false);
			buildingMarker.gameObject.SetActive(false);
			SwitchToBuilderMode(false);
			c_interaction.LockActions(false);
		}
		else
		{
			if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.BuildPlacement)
			{
				Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.BuildPlacement);
			}

			uiPlacement.SetActive(true);
			// This copy of the player position is adjusted but not used afterwards.
			Vector3 playerPos = gameManager.world.player.gameObject.transform.position;
			playerPos.x += 10f;
			playerPos.y = 0f;
			SwitchToBuilderMode(true);
			SelectionChanged(uiBuildingInventoryBackpackUI);
			buildingMarker.gameObject.SetActive(true);
		}

		uiBuildingInventoryBackpackUI.LoadContainerContents();
		uiPlacementRecepies.LoadContainerContents();
		uiBuilding.SetActive(true);
		uiPlacing.SetActive(false);
	}

	/// <summary>
	/// Shows the pets panel; the menu tab is set before CloseAll because CloseAll hides uiPets and
	/// uiStore but not the menu itself.
	/// </summary>
	public void OpenPets()
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		CGameManager.manager.uiInventoryMenu.gameObject.SetActive(true);
		CGameManager.manager.uiInventoryMenu.Activate(EUIInventoryMenuButtonTypes.pets);

		CloseAll();
		c_interaction.LockActions(true);
		c_interaction.LockMouse(true);
		c_interaction.LockMouseRaycastNow(true);
		CGameManager.manager.uiPets.SetActive(true);
		gameManager.playerInteraction.attackLock = false;
		// Refreshes the active-quest table when this panel opens, as OpenStore and OpenQuests also
		// do.
		questsDataBase.LoadActiveToTable();
	}

	public void OpenStore()
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		CGameManager.manager.uiInventoryMenu.gameObject.SetActive(true);
		CGameManager.manager.uiInventoryMenu.Activate(EUIInventoryMenuButtonTypes.shop);

		CloseAll();
		c_interaction.LockActions(true);
		c_interaction.LockMouse(true);
		c_interaction.LockMouseRaycastNow(true);
		CGameManager.manager.uiStore.SetActive(true);
		gameManager.playerInteraction.attackLock = false;
		questsDataBase.LoadActiveToTable();
	}

	/// <summary>
	/// Unlocks actions, mouse and raycasts at once, hides every panel this class manages plus the
	/// pets, store and clothes-camera light, and leaves build mode. It does not hide the map's own
	/// drawer or the inventory menu.
	/// </summary>
	public void CloseAll()
	{
		c_interaction.LockActions(false);
		c_interaction.LockMouse(false);
		c_interaction.LockMouseRaycastNow(false);

		CGameManager.manager.cameraClothesLight.SetActive(false);
		uiStats.SetActive(false);
		uiLibrary.SetActive(false);
		uiClothes.SetActive(false);
		uiPlacement.SetActive(false);
		buildingMarker.gameObject.SetActive(false);
		uiQuests.SetActive(false);
		uiInventoryCraft.SetActive(false);
		uiCraft.SetActive(false);
		uiInventory.SetActive(false);
		uiInventoryContainer.SetActive(false);
		uiInventoryUIObject.SetActive(false);
		uiMap.SetActive(false);
		CGameManager.manager.uiPets.SetActive(false);
		CGameManager.manager.uiStore.SetActive(false);
		SwitchToBuilderMode(false);
		uiLearn.SetActive(false);
	}

	public void OpenStats()
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		CloseAll();
		c_interaction.LockActions(true);
		c_interaction.LockMouse(true);
		c_interaction.LockMouseRaycastNow(true);
		uiStats.SetActive(true);
	}

	public void OpenLibrary()
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		CloseAll();
		c_interaction.LockActions(true);
		c_interaction.LockMouse(true);
		c_interaction.LockMouseRaycastNow(true);
		uiLibrary.SetActive(true);
	}

	public void OpenClothes()
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		// CloseAll runs before the clothes light is switched on, so the light is not turned off
		// again.
		CloseAll();
		CGameManager.manager.cameraClothesLight.SetActive(true);
		// Moves clothes out of the backpack and quickbar first, so the clothes panel lists every
		// clothing item.
		MoveClothesToClothesContainer();
		c_interaction.LockActions(true);
		c_interaction.LockMouse(true);
		c_interaction.LockMouseRaycastNow(true);
		uiClothes.SetActive(true);
	}

	public void OpenQuests()
	{
		if (Singleton<CanvasPlayerManager>.Instance.currentState != CanvasPlayerManager.GameState.Inventory)
		{
			Singleton<CanvasPlayerManager>.Instance.SaveState(CanvasPlayerManager.GameState.Inventory);
		}

		CloseAll();
		CGameManager.manager.uiInventoryMenu.gameObject.SetActive(true);
		CGameManager.manager.uiInventoryMenu.Activate(EUIInventoryMenuButtonTypes.quests);
		c_interaction.LockActions(true);
		c_interaction.LockMouse(true);
		c_interaction.LockMouseRaycastNow(true);
		uiClothes.SetActive(false);
		CGameManager.manager.uiPets.SetActive(false);
		CGameManager.manager.uiStore.SetActive(false);
		gameManager.playerInteraction.attackLock = false;
		uiQuests.SetActive(true);
		uiInventoryCraft.SetActive(false);
		uiCraft.SetActive(false);
		uiInventory.SetActive(false);
		uiInventoryContainer.SetActive(false);
		uiInventoryUIObject.SetActive(false);
		uiMap.SetActive(false);
		SwitchToBuilderMode(false);
		questsDataBase.LoadActiveToTable();
		uiPlacement.SetActive(false);
		buildingMarker.gameObject.SetActive(false);
		SwitchToBuilderMode(false);

		// Unity null check: if no unseen-updates tracker is assigned, nothing is marked as seen.
		if (gameManager.unseenUpdatesQuests)
		{
			gameManager.unseenUpdatesQuests.SeenAll();
		}
	}

	/// <summary>
	/// Runs CloseAll and then also releases the deferred raycast lock, which CloseAll does not
	/// touch.
	/// </summary>
	public void CloseQuests()
	{
		CloseAll();
		c_interaction.LockMouseRaycast(false);
		c_interaction.LockActions(false);
		c_interaction.LockMouse(false);
		uiQuests.SetActive(false);
	}

	/// <summary>
	/// Reacts to a selection change in one of the grids. Placement grids rebuild the build-marker
	/// preview, the quickbar rebuilds the hand model and weapon type, the backpack toggles the
	/// split button, and the hat and vest grids rebuild the worn models. Grids with no selection
	/// are ignored, except for the quickbar, hat and vest, which then work with a newly constructed
	/// BIItem so their models are still refreshed.
	/// </summary>
	public void SelectionChanged(BIUIItemContainer container)
	{
		if (container.currentSelectionAlt < 0 && container != uiQuickbar && container != uiHat && container != uiVest)
		{
			return;
		}

		BIItem selectedItem = new BIItem();
		if (container.currentSelectionAlt >= 0)
		{
			// The selected entry is read by reference from the container, not copied.
			selectedItem = container.itemContainer.Content[container.currentSelectionAlt];
		}

		if (container == uiPlacementRecepies)
		{
			// Recipe previews need a building prefab and a count above 0; the backpack building
			// branch below does not check the count.
			if (buildingMarkerObject != null && selectedItem.buildingRepresentationPrefab != null &&
			    selectedItem.count > 0)
			{
				// The old preview is destroyed before the new one is created, so the marker holds
				// exactly one model.
				foreach (Transform child in buildingMarker.contentTransform.transform)
				{
					Destroy(child.gameObject);
				}

				GameObject actualItem = Instantiate(selectedItem.buildingRepresentationPrefab, buildingMarker.contentTransform);
				// The preview's collision checker, if it has one, is tied to the marker and
				// initialised so it can report blocked placement.
				CBuildModeCollisionsChecker checker = actualItem.GetComponent<CBuildModeCollisionsChecker>();
				if (checker)
				{
					checker.buildMarker = buildingMarkerObject.GetComponent<CDraggableBuildMarker>();
					checker.Init();
				}
			}
		}
		else if (container == uiBuildingInventoryBackpackUI)
		{
			if (buildingMarkerObject != null && selectedItem.buildingRepresentationPrefab != null)
			{
				foreach (Transform child in buildingMarker.contentTransform.transform)
				{
					Destroy(child.gameObject);
				}

				GameObject actualItem = Instantiate(selectedItem.buildingRepresentationPrefab, buildingMarker.contentTransform);
				CBuildModeCollisionsChecker checker = actualItem.GetComponent<CBuildModeCollisionsChecker>();
				if (checker)
				{
					checker.buildMarker = buildingMarkerObject.GetComponent<CDraggableBuildMarker>();
					checker.Init();
				}
			}
		}
		else if (container == uiQuickbar)
		{
			// Only a change of item id triggers a rebuild. Reselecting a slot with the same id, or
			// switching between two stacks of the same item, keeps the current hand model.
			if (selectedItem != null && prevSelectedId != selectedItem.id && RHand != null)
			{
				CGameManager.manager.playerInteraction.LockActions(false);
				prevSelectedId = selectedItem.id;
				foreach (Transform child in RHand.transform)
				{
					Destroy(child.gameObject);
				}

				if (selectedItem.handsRepresentationPrefab != null)
				{
					// A worn-out tool (durability above 0 and durabilityCurrent at 0) is not shown
					// in the hand, and the weapon type falls back to melee, as it does for items
					// with no hand prefab.
					if (selectedItem.durability == 0 || selectedItem.durabilityCurrent > 0)
					{
						GameObject actualItem = Instantiate(selectedItem.handsRepresentationPrefab, RHand.transform);

						gameManager.playerInteraction.currentWeaponType = selectedItem.weaponType;
					}
					else
					{
						gameManager.playerInteraction.currentWeaponType = ZPlayerWeaponType.melee;
					}
				}
				else
				{
					gameManager.playerInteraction.currentWeaponType = ZPlayerWeaponType.melee;
				}

				// Selecting the item with id 1 sets the player object's tag to Untagged; any other
				// item restores the Player tag.
				if (selectedItem.id == 1)
				{
					gameManager.playerObject.tag = "Untagged";
				}
				else
				{
					gameManager.playerObject.tag = "Player";
				}

				if (gameManager.uiButtonEat)
				{
					if (selectedItem.itemType == EBIItemType.Food)
					{
						gameManager.uiButtonEat.SetActive(true);
					}
					else
					{
						gameManager.uiButtonEat.SetActive(false);
					}
				}
			}
		}
		else if (container == uiBackpack)
		{
			if (splitterUIButton)
			{
				if (selectedItem.count > 1)
				{
					splitterUIButton.SetActive(true);
				}
				else
				{
					splitterUIButton.SetActive(false);
				}
			}
		}
		else if (container == uiHat)
		{
			// For hat and vest, existing models are removed first, so an item that fails the
			// checks below leaves the slot without a model.
			foreach (Transform child in HeadTransform.transform)
			{
				Destroy(child.gameObject);
			}
			
			if (selectedItem.clothesType == EBIItemClothesType.hat)
			{
				if (selectedItem.handsRepresentationPrefab != null)
				{
					if (selectedItem.durability == 0 || selectedItem.durabilityCurrent > 0)
					{
						GameObject actualItem = Instantiate(selectedItem.handsRepresentationPrefab, HeadTransform.transform);
					}
				}
			}
		}
		else if (container == uiVest)
		{
			foreach (Transform child in VestTransform.transform)
			{
				Destroy(child.gameObject);
			}
			
			if (selectedItem.clothesType == EBIItemClothesType.vest)
			{
				if (selectedItem.handsRepresentationPrefab != null)
				{
					if (selectedItem.durability == 0 || selectedItem.durabilityCurrent > 0)
					{
						GameObject actualItem = Instantiate(selectedItem.handsRepresentationPrefab, VestTransform.transform);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the selected quickbar item if it holds anything, else the selected tool-slot item.
	/// If both are empty it returns a newly constructed BIItem, and it returns null if either
	/// lookup throws.
	/// </summary>
	public BIItem GetItemFromHands()
	{
		try
		{
			BIItem item = inventoryQuickbar.GetSelectedItem();
			if (item == null || item.count == 0)
			{
				item = inventoryQuickbarTool.GetSelectedItem();
				if (item == null || item.count == 0)
				{
					return new BIItem();
				}
			}

			return item;
		}
		catch (System.Exception)
		{
			return null;
		}
	}

	public void SelectQuickSlot(int id)
	{
	}

	/// <summary>
	/// Learns the recipe selected in the learnable list when it is real (id above 0), costs
	/// experience (above 0), and the player has enough experience and level. The cost is
	/// subtracted, for example 50 experience minus a cost of 30 leaves 20. A count-1 copy is added
	/// to learned recipes and the list entry is cleared. Otherwise the cannot-craft sound plays and
	/// the insufficient-resources panel opens.
	/// </summary>
	public void LearnSelectedRecipe(RectTransform re)
	{
		BIItem selectedRecipe = inventoryRecepiesAll.GetSelectedItem();

		if (selectedRecipe != null && selectedRecipe.id > 0 && selectedRecipe.experienceNeeded > 0 &&
		    selectedRecipe.experienceNeeded <= CGameManager.manager.playerStats.parameters.experience &&
		    selectedRecipe.levelNeeded <= CGameManager.manager.playerStats.parameters.level)
		{
			CGameManager.manager.playerStats.parameters.experience -= selectedRecipe.experienceNeeded;
			// The list entry gets count 1 before it is copied, so the learned copy and the
			// floating text use a single item.
			selectedRecipe.count = 1;
			BIItem newItem = new BIItem(selectedRecipe);
			newItem.count = 1;
			inventoryRecepies.PutItem(newItem, false);
			FloatingTextController.CreateFloatingText("+ " + selectedRecipe.name, new Vector2(re.transform.position.x - 100, re.transform.position.y),
				CGameManager.manager.colorRecipeUsed);
			selectedRecipe.Clear();
			inventoryRecepiesAll.UpdateUI();
			FMODEventInstance_pl_craft.start();
		}
		else
		{
			FMODEventInstance_pl_craft_cannot.start();
			CGameManager.manager.uiInsufficentResources.SetActive(true);
		}
	}

	/// <summary>
	/// Applies the same conditions as LearnSelectedRecipe without changing anything, so the UI can
	/// show whether learning is possible.
	/// </summary>
	public bool CheckIfCanLearn(BIItem selectedRecipe)
	{
		if (selectedRecipe == null)
		{
			return false;
		}

		if (selectedRecipe.id <= 0)
		{
			return false;
		}

		if (selectedRecipe.experienceNeeded <= 0)
		{
			return false;
		}

		if (selectedRecipe.experienceNeeded <= CGameManager.manager.playerStats.parameters.experience &&
		    selectedRecipe.levelNeeded <= CGameManager.manager.playerStats.parameters.level)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns true only when the recipe has at least one ingredient, its techType is none or
	/// equals the tech level around the player, and the backpack holds every ingredient in the
	/// required count. When the tech check fails, ingredients are not checked.
	/// </summary>
	public bool CheckIfCanCraft(BIItem selectedRecipe)
	{
		if (selectedRecipe == null)
		{
			return false;
		}

		BIItemIngridient[] ingridients = selectedRecipe.craftingIngridients;
		if (ingridients == null || ingridients.Length == 0)
		{
			return false;
		}

		bool recipeGood = true;
		if (selectedRecipe.techType != EBIItemTechType.none && selectedRecipe.techType != gameManager.playerInteraction.techLevelAround)
		{
			recipeGood = false;
		}
		else
		{
			for (int i = 0; i < ingridients.Length; i++)
			{
				BIItem recipeItem = collection.GetItemById(ingridients[i].id);
				// The count set here is the amount the backpack must contain for this ingredient.
				recipeItem.count = ingridients[i].count;
				if (!inventoryBackpack.CheckIfHasItem(recipeItem))
				{
					recipeGood = false;
				}
			}
		}

		return recipeGood;
	}

	/// <summary>
	/// Nothing is consumed unless every ingredient is present and techType is 0 or matches the tech
	/// level around the player. Otherwise only the cannot-craft sound plays.
	/// </summary>
	public void CraftItem(RectTransform re)
	{
		// The product goes to the clothes container or the backpack, any remainder goes to the
		// quickbar, and anything still left is dropped at the player's feet. Each craft adds 10
		// experience.
		BIItem selectedRecipe = inventoryRecepies.GetSelectedItem();
		if (selectedRecipe == null)
		{
			return;
		}

		BIItemIngridient[] ingridients = selectedRecipe.craftingIngridients;
		if (ingridients == null || ingridients.Length == 0)
		{
			return;
		}

		bool recipeGood = true;
		// Every ingredient is checked before any is taken, so a failed craft removes nothing.
		for (int i = 0; i < ingridients.Length; i++)
		{
			BIItem recipeItem = collection.GetItemById(ingridients[i].id);
			recipeItem.count = ingridients[i].count;
			if (!inventoryBackpack.CheckIfHasItem(recipeItem))
			{
				recipeGood = false;
			}
		}

		if (recipeGood && (selectedRecipe.techType == EBIItemTechType.none || selectedRecipe.techType == gameManager.playerInteraction.techLevelAround))
		{
			if (selectedRecipe.techType == EBIItemTechType.none || selectedRecipe.techType == gameManager.playerInteraction.techLevelAround)
			{
				if (recipeGood)
				{
					for (int i = 0; i < ingridients.Length; i++)
					{
						BIItem recipeItem = collection.GetItemById(ingridients[i].id);
						recipeItem.count = ingridients[i].count;
						// Ingredients are removed before the product is created, so a product that
						// uses the same slots has room.
						inventoryBackpack.TakeItem(recipeItem);
					}

					BIItem itemToCraft = collection.GetItemById(selectedRecipe.idCraft);
					itemToCraft.count = 1;
                    // A fresh product starts with full durability; for an item with durability 0
                    // this stays 0, meaning it does not wear.
                    itemToCraft.durabilityCurrent = itemToCraft.durability;
					if (itemToCraft.itemType == EBIItemType.Clothes)
					{
						inventoryClothes.PutItem(itemToCraft, false);
					}
					else
					{
						inventoryBackpack.PutItem(itemToCraft, false);
					}

					if (itemToCraft.count > 0)
					{
						inventoryQuickbar.PutItem(itemToCraft, false);
					}

					FloatingTextController.CreateFloatingText("+ 1 " + selectedRecipe.name,
						new Vector2(re.transform.position.x - 100, re.transform.position.y), CGameManager.manager.colorCraftedItem);

					// Runs after the quickbar attempt and drops whatever count neither container
					// took.
					SpawnItemIfNoSpace(itemToCraft);
					FMODEventInstance_pl_craft.start();
					inventoryRecepies.UpdateUI();
					CGameManager.manager.playerStats.AddExperience(10);
					FloatingTextController.CreateFloatingText("+ 10 " + CGameManager.manager.translations.GetTranslationNameFor(29),
						CGameManager.manager.playerObjectTransform, Vector3.zero, CGameManager.manager.colorExperienceRecieved);
				}
			}
		}
		else
		{
			FMODEventInstance_pl_craft_cannot.start();
		}
	}

	public void StoreOpened()
	{
	}

	/// <summary>
	/// Drops the unplaced part of a stack into the world at this object's position. The world
	/// prefab's CPickableItem receives the item data and the remaining count, and the caller's item
	/// count is set to 0 to mark it as handed over. Nothing happens when count is 0; a missing
	/// prefab or a prefab without CPickableItem only logs an error and leaves the count unchanged.
	/// </summary>
	public void SpawnItemIfNoSpace(BIItem item)
	{
		if (item.count > 0)
		{
			if (item.worldRepresentationPrefab)
			{
				GameObject o = Instantiate(item.worldRepresentationPrefab);
				o.transform.position = transform.position;
				CPickableItem pi = o.GetComponent<CPickableItem>();

				if (pi)
				{
					pi.item.CopyValuesFrom(item);
					pi.itemId = item.id;
					pi.itemCount = item.count;
					item.count = 0;
				}
				else
				{
					Debug.LogError("And we spawned not pickable item");
				}
			}
			else
			{
				Debug.LogError("And no prefab to spawn item");
			}
		}
	}

	/// <summary>
	/// Places one Building item from the backpack slot selected in the building grid at the
	/// marker's position. The prefab must carry a CWorldObjectBase that accepts the surface colour
	/// under the marker; without that component, nothing is placed. On success it registers the
	/// object with the world, rebuilds navigation, takes one item and tells the quest database
	/// which id was placed.
	/// </summary>
	public void PlaceObjectFromInventoryToWorld()
	{
		if (uiBuildingInventoryBackpackUI == null)
		{
			return;
		}

		if (uiBuildingInventoryBackpackUI.currentSelectionAlt >= 0 &&
		    inventoryBackpack.Content[uiBuildingInventoryBackpackUI.currentSelectionAlt].count > 0 &&
		    inventoryBackpack.Content[uiBuildingInventoryBackpackUI.currentSelectionAlt].itemType == EBIItemType.Building)
		{
			// The id is read before the copy is changed, so the quest report uses the placed
			// item's id.
			int item_id = inventoryBackpack.Content[uiBuildingInventoryBackpackUI.currentSelectionAlt].id;
			BIItem item = new BIItem(inventoryBackpack.Content[uiBuildingInventoryBackpackUI.currentSelectionAlt]);

			bool canPlaceIt = false;
			CWorldObjectBase worldObj = item.craftRepresentationPrefab.GetComponent<CWorldObjectBase>();
			if (worldObj)
			{
				canPlaceIt = worldObj.CheckIfCanBuildOnThisSurface(gameManager.world.GetSurfaceColorAt(buildingMarker.contentTransform.position));
			}

			if (canPlaceIt)
			{
				gameManager.world.CreateObject(inventoryBackpack.Content[uiBuildingInventoryBackpackUI.currentSelectionAlt].craftRepresentationPrefab,
					buildingMarker.contentTransform, true);
				gameManager.world.UpdateNavigation();
				item.count = 1;
				inventoryBackpack.TakeItem(item);
				uiBuildingInventoryBackpackUI.itemContainer.UpdateUI();
				FMODEventInstance_pl_craft.start();
				gameManager.playerInteraction.LockActions(false);
				gameManager.questDataBase.InformItemPlaced(item_id);
			}
		}
	}

	/// <summary>
	/// Builds straight from a selected recipe at the marker. When the recipe grid is hidden it
	/// falls back to placing from the backpack. The recipe must be a Building, Recipe or AutoRecipe
	/// type, every ingredient must be present, the surface must allow it and the marker must not be
	/// blocked. Ingredients are consumed only after the object is created, and the player gains 20
	/// experience.
	/// </summary>
	public void CraftAndPlaceObjectFromInventoryToWorld()
	{
		if (!uiPlacementRecepies.gameObject.activeInHierarchy)
		{
			PlaceObjectFromInventoryToWorld();
			return;
		}

		if (uiPlacementRecepies == null)
		{
			return;
		}

		if (uiPlacementRecepies.currentSelectionAlt >= 0)
		{
			if (inventoryRecepies.Content[uiPlacementRecepies.currentSelectionAlt].itemType == EBIItemType.Building ||
			    inventoryRecepies.Content[uiPlacementRecepies.currentSelectionAlt].itemType == EBIItemType.Recipe ||
			    inventoryRecepies.Content[uiPlacementRecepies.currentSelectionAlt].itemType == EBIItemType.AutoRecipe)
			{
				BIItem selectedRecipe = inventoryRecepies.Content[uiPlacementRecepies.currentSelectionAlt];
				if (selectedRecipe == null)
				{
					return;
				}

				BIItemIngridient[] ingridients = selectedRecipe.craftingIngridients;
				if (ingridients == null || ingridients.Length == 0)
				{
					return;
				}

				bool recipeGood = true;
				for (int i = 0; i < ingridients.Length; i++)
				{
					BIItem recipeItem = collection.GetItemById(ingridients[i].id);
					recipeItem.count = ingridients[i].count;
					if (!inventoryBackpack.CheckIfHasItem(recipeItem))
					{
						recipeGood = false;
					}
				}

				if (recipeGood)
				{
					BIItem itemToCraft = collection.GetItemById(selectedRecipe.idCraft);
					itemToCraft.count = 1;
					// Placement is allowed by default here, so a product without CWorldObjectBase
					// skips the surface check; this differs from PlaceObjectFromInventoryToWorld.
					bool canPlaceIt = true;
					bool noNeedToSaveOnMap = false;
					int itemToCraftId = itemToCraft.id;
					CWorldObjectBase worldObj = itemToCraft.craftRepresentationPrefab.GetComponent<CWorldObjectBase>();
					if (worldObj)
					{
						canPlaceIt = worldObj.CheckIfCanBuildOnThisSurface(gameManager.world.GetSurfaceColorAt(buildingMarker.contentTransform.position));
						noNeedToSaveOnMap = worldObj.noNeedToSaveOnMap;
					}

					if (canPlaceIt && !buildingMarker.isBlocked)
					{
						// Objects flagged noNeedToSaveOnMap are instantiated directly and are not
						// registered through world.CreateObject.
						if (noNeedToSaveOnMap)
						{
							GameObject o = Instantiate(itemToCraft.craftRepresentationPrefab);
							o.transform.position = buildingMarker.contentTransform.position;
						}
						else
						{
							gameManager.world.CreateObject(itemToCraft.craftRepresentationPrefab, buildingMarker.contentTransform, true);
						}

						gameManager.world.UpdateNavigation();
						gameManager.questDataBase.InformItemPlaced(itemToCraftId);
						FMODEventInstance_pl_build.start();
						for (int i = 0; i < ingridients.Length; i++)
						{
							BIItem recipeItem = collection.GetItemById(ingridients[i].id);
							recipeItem.count = ingridients[i].count;
							inventoryBackpack.TakeItem(recipeItem);
						}

						// Blocks the marker right after building, so a repeated tap cannot place a
						// second object at the same spot.
						buildingMarker.BuildIsBlocked(true);
						CGameManager.manager.playerStats.AddExperience(20);
						FloatingTextController.CreateFloatingText("+ 20 " + CGameManager.manager.translations.GetTranslationNameFor(29),
							CGameManager.manager.playerObjectTransform, Vector3.zero, CGameManager.manager.colorExperienceRecieved);
					}
					else
					{
						// Speech text 20 is shown when the surface or marker forbids building, and
						// 22 when ingredients are missing.
						gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(20), false);
					}
				}
				else
				{
					gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(22), false);
				}

				// Both outcomes refresh the recipe grid, since ingredient counts and availability
				// may have changed.
				uiPlacementRecepies.SelectionInfoUpdate();
				uiPlacementRecepies.itemContainer.UpdateUI();
			}
		}
	}

	/// <summary>
	/// Enters or leaves build mode. It toggles the colour-correction effect on the main camera,
	/// swaps to the build camera at the main camera's current position (or back), and tells every
	/// object tagged BuildableItem which mode is active. Passing false when not in build mode still
	/// runs the full switch and reactivates the main camera.
	/// </summary>
	private void SwitchToBuilderMode(bool isInBm)
	{
		UnityStandardAssets.ImageEffects.ColorCorrectionCurves ccc = gameManager.playerCamera
			.GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>();
		if (ccc != null)
		{
			ccc.enabled = isInBm;
		}

		if (isInBm)
		{
			gameManager.playerCameraBuild.transform.position = gameManager.playerCamera.transform.position;
			gameManager.playerCameraBuild.gameObject.SetActive(true);
			gameManager.playerCamera.gameObject.SetActive(false);
		}
		else
		{
			gameManager.playerCameraBuild.gameObject.SetActive(false);
			gameManager.playerCamera.gameObject.SetActive(true);
		}

		GameObject[] items = GameObject.FindGameObjectsWithTag("BuildableItem");

		for (int i = 0; i < items.Length; i++)
		{
			CBuildableItem item = items[i].GetComponent<CBuildableItem>();
			if (item)
			{
				item.InBuilderMode(isInBm);
			}
		}
	}

	/// <summary>
	/// Takes a click message string: "openChest" opens the storage view and "picklockChest" starts
	/// the lock-pick minigame. Both are ignored while the placement UI is visible, so build-mode
	/// taps do not open chests.
	/// </summary>
	private void ClickReporter(string s)
	{
		if (uiPlacement.activeInHierarchy == false)
		{
			if (s.Equals("openChest"))
			{
				OpenInventoryContainer();
			}
			else if (s.Equals("picklockChest"))
			{
				OpenLockPick();
			}
		}
	}

	/// <summary>
	/// Starts the lock-pick minigame. It hides the on-screen map marker, movement and pick buttons,
	/// quickbar and control UI, and sets raftLock. The help panel is shown while the stored
	/// LockerHelp value is 0.
	/// </summary>
	public void OpenLockPick()
	{
		CGameManager.manager.mapDrawer.HideCustomMarkerOnScreen();
		uiWalkButton.gameObject.SetActive(false);
		uiPickButton.gameObject.SetActive(false);
		locker.gameObject.SetActive(true);
		gameManager.uiQuickbarContainer.SetActive(false);
		gameManager.playerControlUI.SetActive(false);
		uiLocker.gameObject.SetActive(true);
		gameManager.playerInteraction.raftLock = true;

		if (PlayerPrefsX.GetInt("LockerHelp", 0) == 0)
		{
			CGameManager.manager.uiLockerHelp.SetActive(true);
		}
	}

	public void LockerHelpNoNeed()
	{
		PlayerPrefs.SetInt("LockerHelp", 1);
	}

	/// <summary>
	/// Leaves the minigame without unlocking and restores the hidden UI. The pick button is not
	/// re-enabled here; the proximity poll shows it again when something is in range.
	/// </summary>
	public void CloseLockPick()
	{
		gameManager.uiQuickbarContainer.SetActive(true);
		gameManager.playerControlUI.SetActive(true);
		uiWalkButton.gameObject.SetActive(true);
		locker.gameObject.SetActive(false);
		uiLocker.gameObject.SetActive(false);
		gameManager.playerInteraction.raftLock = false;
		CGameManager.manager.mapDrawer.ShowCustomMarkerOnScreenIfWasActive();
	}

	/// <summary>
	/// Same restore as CloseLockPick, plus it unlocks actions and the chest tied to the lock, if
	/// any.
	/// </summary>
	public void LockUnlocked()
	{
		gameManager.uiQuickbarContainer.SetActive(true);
		gameManager.playerControlUI.SetActive(true);
		uiWalkButton.gameObject.SetActive(true);
		locker.gameObject.SetActive(false);
		uiLocker.gameObject.SetActive(false);
		gameManager.playerInteraction.LockActions(false);

		if (chestToOpenWithLocker)
		{
			chestToOpenWithLocker.UnlockChest();
		}

		gameManager.playerInteraction.raftLock = false;
		CGameManager.manager.mapDrawer.ShowCustomMarkerOnScreenIfWasActive();
	}

	/// <summary>
	/// Uses the selected quickbar item through a copy, so count changes on the copy only say how
	/// much TakeItem and PutItem should move. Quest items are ignored. A note text longer than one
	/// character is shown. Buildings open placement on the recipes tab, food restores stats and is
	/// consumed one at a time, and recipes are moved one at a time into the learned recipes.
	/// </summary>
	public void UseItemInQuickslot(RectTransform re)
	{
		BIItem item = new BIItem();
		item.CopyValuesFrom(inventoryQuickbar.GetSelectedItem());

		if (item == null || item.itemType == EBIItemType.Quest)
		{
			return;
		}

		if (item.textNote.Length > 1)
		{
			gameManager.uiNoteText.text = item.textNote;
			gameManager.uiNote.SetActive(true);
		}

		if (item.itemType == EBIItemType.Building)
		{
			OpenPlacement();
			SwitchToPlacingInPlacementMenu();
		}
		else if (item.itemType == EBIItemType.Food && item.count > 0)
		{
			CGameManager.manager.objectsCollection.ResearchID(item.id);
			item.count = 1;
			gameManager.playerStats.Heal(item.healAmount);
			gameManager.playerStats.Eat(item.foodAmount);
			gameManager.playerStats.Water(item.waterAmount);
			// The quickbar removes from its currentSelection index, while the backpack version
			// removes from currentSelectionAlt.
			inventoryQuickbar.TakeItem(item, inventoryQuickbar.uiContainer.currentSelection);
			// A positive foodAmount plays the eating sound; anything else, such as water-only
			// items, plays the drinking sound.
			if (item.foodAmount > 0)
			{
				FMODEventInstance_pl_eat.start();
			}
			else
			{
				FMODEventInstance_pl_drink.start();
			}
			
			// Random.Range with ints returns 0 to 99, so a chance of 30 spawns on rolls 0 to 29,
			// which is 30 percent. The spawned item goes to the backpack, and any count that does
			// not fit is dropped at the player.
			if (item.itemSpawnAfterEat > 0 && Random.Range(0, 100) < item.itemSpawnAfterEatChance)
			{
				BIItem itemAfterEat = new BIItem();
				itemAfterEat.CopyValuesFrom(gameManager.objectsCollection.GetItemById(item.itemSpawnAfterEat));
				itemAfterEat.count = 1;
				inventoryBackpack.PutItem(itemAfterEat, false);
				if (itemAfterEat.count > 0)
				{
					GameObject o = Instantiate(itemAfterEat.worldRepresentationPrefab);
					o.transform.position = gameManager.playerObjectTransform.position;
					CPickableItem pi = o.GetComponent<CPickableItem>();
					if (pi)
					{
						pi.itemCount = itemAfterEat.count;
						pi.itemId = itemAfterEat.id;
					}
				}
			}
		}
		else if (item.itemType == EBIItemType.Recipe || item.itemType == EBIItemType.AutoRecipe)
		{
			item.count = 1;
			inventoryQuickbar.TakeItem(item, inventoryQuickbar.uiContainer.currentSelection);
			inventoryRecepies.PutItem(item, false);
			FloatingTextController.CreateFloatingText("+ " + CGameManager.manager.translations.GetTranslationNameFor(31) + " " + item.name,
				new Vector2(re.transform.position.x - 100, re.transform.position.y), CGameManager.manager.colorRecipeUsed);
		}
	}

	/// <summary>
	/// Uses the selected backpack item through a copy, like UseItemInQuickslot. It also equips
	/// weapons, or any item with damageFight above 0, into the quickbar. The floating text is
	/// skipped when no RectTransform is given.
	/// </summary>
	public void UseItemInBackpack(RectTransform re)
	{
		BIItem item = new BIItem();
		item.CopyValuesFrom(inventoryBackpack.GetSelectedItem());

		if (item == null || item.itemType == EBIItemType.Quest)
		{
			return;
		}

		if (item.textNote.Length > 1)
		{
			gameManager.uiNoteText.text = item.textNote;
			gameManager.uiNote.SetActive(true);
		}

		if (item.itemType == EBIItemType.Building)
		{
			OpenPlacement();
			SwitchToPlacingInPlacementMenu();
			// Refreshes the building grid's selection after placement is opened, so the marker
			// preview matches the backpack selection.
			uiBuildingInventoryBackpackUI.itemContainer.UpdateSelection();
		}
		else if (item.itemType == EBIItemType.Food && item.count > 0)
		{
			CGameManager.manager.objectsCollection.ResearchID(item.id);
			item.count = 1;
			gameManager.playerStats.Heal(item.healAmount);
			gameManager.playerStats.Eat(item.foodAmount);
			gameManager.playerStats.Water(item.waterAmount);
			inventoryBackpack.TakeItem(item, inventoryBackpack.uiContainer.currentSelectionAlt);
			if (item.foodAmount > 0)
			{
				FMODEventInstance_pl_eat.start();
			}
			else
			{
				FMODEventInstance_pl_drink.start();
			}
			if (item.itemSpawnAfterEat > 0 && Random.Range(0, 100) < item.itemSpawnAfterEatChance)
			{
				BIItem itemAfterEat = new BIItem();
				itemAfterEat.CopyValuesFrom(gameManager.objectsCollection.GetItemById(item.itemSpawnAfterEat));
				itemAfterEat.count = 1;
				inventoryBackpack.PutItem(itemAfterEat, false);
				if (itemAfterEat.count > 0)
				{
					GameObject o = Instantiate(itemAfterEat.worldRepresentationPrefab);
					o.transform.position = gameManager.playerObjectTransform.position;
					CPickableItem pi = o.GetComponent<CPickableItem>();
					if (pi)
					{
						pi.itemCount = itemAfterEat.count;
						pi.itemId = itemAfterEat.id;
					}
				}
			}
		}
		else if (item.itemType == EBIItemType.Recipe || item.itemType == EBIItemType.AutoRecipe)
		{
			item.count = 1;
			inventoryBackpack.TakeItem(item, inventoryBackpack.uiContainer.currentSelectionAlt);
			inventoryRecepies.PutItem(item, false);
			if (re != null)
			{
				FloatingTextController.CreateFloatingText("+ " + CGameManager.manager.translations.GetTranslationNameFor(31) + " " + item.name,
					new Vector2(re.transform.position.x - 100, re.transform.position.y), CGameManager.manager.colorRecipeUsed);
			}
		}
		else if (item.itemType == EBIItemType.Weapon || item.damageFight > 0)
		{
			int putItTo = -1;
			// The weapon is taken out of the backpack first. The ref overload reports the quickbar
			// slot it was put into, and that slot then becomes the selection.
			inventoryBackpack.TakeItem(item, inventoryBackpack.uiContainer.currentSelectionAlt);
			inventoryQuickbar.PutItem(item, ref putItTo, false, false);
			if (putItTo >= 0)
			{
				inventoryQuickbar.uiContainer.DeselectOther(putItTo);
				inventoryQuickbar.UpdateUI();
				inventoryQuickbar.UpdateSelection();
			}

			// A remaining count means the quickbar had no room. The weapon then swaps with the
			// selected quickbar item: that item goes back to the backpack and the weapon takes its
			// slot. With nothing selected, the weapon returns to the backpack.
			if (item.count > 0)
			{
				BIItem previousitem = new BIItem();
				previousitem.CopyValuesFrom(inventoryQuickbar.GetSelectedItem());
				if (previousitem.count > 0 && inventoryQuickbar.uiContainer.currentSelectionAlt > -1)
				{
					inventoryQuickbar.TakeItem(previousitem, inventoryQuickbar.uiContainer.currentSelectionAlt);
					inventoryQuickbar.PutItem(item, inventoryQuickbar.uiContainer.currentSelectionAlt);
					inventoryBackpack.PutItem(previousitem, false);
					inventoryQuickbar.uiContainer.DeselectOther(inventoryQuickbar.uiContainer.currentSelectionAlt);
					inventoryQuickbar.UpdateUI();
					inventoryQuickbar.UpdateSelection();
				}
				else
				{
					inventoryBackpack.PutItem(item, false);
				}
			}
		}
	}

	public void CloseStorageContainer()
	{
		FMODEventInstance_env_close_storage.start();
	}

	public void CloseInventory()
	{
		c_interaction.LockActions(false);
		c_interaction.LockMouse(false);
		c_interaction.LockMouseRaycast(false);
		FMODEventInstance_env_close_backpack.start();
	}

	/// <summary>
	/// Drops the whole selected backpack stack as one world pickup at this object's position; quest
	/// items and items without a world prefab are not dropped.
	/// </summary>
	public void DropItemFromBackpack()
	{
		BIItem item = new BIItem();
		item.CopyValuesFrom(inventoryBackpack.GetSelectedItem());

		if (item == null || item.itemType == EBIItemType.Quest)
		{
			return;
		}

		if (inventoryBackpack.uiContainer.currentSelection >= 0 && item.count > 0 && item.worldRepresentationPrefab != null)
		{
			inventoryBackpack.ClearItem(inventoryBackpack.uiContainer.currentSelectionAlt);
			inventoryBackpack.UpdateUI();
			GameObject o = Instantiate(item.worldRepresentationPrefab);
			o.transform.position = transform.position;
			CPickableItem pi = o.GetComponent<CPickableItem>();

			if (pi != null)
			{
				pi.itemCount = item.count;
				pi.item.CopyValuesFrom(item);
				pi.item.count = pi.itemCount;
			}

			FMODEventInstance_drop_item.start();
		}
	}

	/// <summary>
	/// Deletes the whole selected backpack stack, not a single unit; quest items are kept.
	/// </summary>
	public void DestroyItemFromBackpack()
	{
		BIItem item = new BIItem();
		item.CopyValuesFrom(inventoryBackpack.GetSelectedItem());

		if (item == null || item.itemType == EBIItemType.Quest)
		{
			return;
		}

		if (inventoryBackpack.uiContainer.currentSelectionAlt >= 0 && item.count > 0)
		{
			inventoryBackpack.ClearItem(inventoryBackpack.uiContainer.currentSelectionAlt);
			inventoryBackpack.UpdateUI();
			FMODEventInstance_destroy_item.start();
		}
	}

	/// <summary>
	/// Deletes the whole selected clothes stack, with the same quest-item rule as the backpack.
	/// </summary>
	public void DestroyItemFromClothes()
	{
		BIItem item = new BIItem();
		item.CopyValuesFrom(inventoryClothes.GetSelectedItem());

		if (item == null || item.itemType == EBIItemType.Quest)
		{
			return;
		}

		if (inventoryClothes.uiContainer.currentSelectionAlt >= 0 && item.count > 0)
		{
			inventoryClothes.ClearItem(inventoryClothes.uiContainer.currentSelectionAlt);
			inventoryClothes.UpdateUI();
			FMODEventInstance_destroy_item.start();
		}
		
	}
	
	/// <summary>
	/// Moves container slots in order, first into the backpack and then into the quickbar. Each
	/// fully moved slot is cleared, and each loop stops at the first slot that is left with items.
	/// The backpack view is reopened only when everything was moved. Otherwise the storage view
	/// stays open with what remains.
	/// </summary>
	public void TakeAllFromContainer()
	{
		if (nearestContainer != null)
		{
			// The open sound plays only when the first slot holds items.
			if (nearestContainer.Content[0].count > 0)
			{
				FMODEventInstance_env_open_backpack.start();
			}

			bool needToCloseInventory = false;
			for (int j = 0; j < nearestContainer.Content.Length; j++)
			{
				inventoryBackpack.PutItem(nearestContainer.Content[j], false);
				if (nearestContainer.Content[j].count == 0)
				{
					nearestContainer.ClearItem(j);
				}
				else
				{
					needToCloseInventory = true;
					break;
				}
			}
			
			// The second pass starts again from slot 0, offering the quickbar what the backpack
			// could not take.
			for (int j = 0; j < nearestContainer.Content.Length; j++)
			{
				inventoryQuickbar.PutItem(nearestContainer.Content[j], false);
				if (nearestContainer.Content[j].count == 0)
				{
					nearestContainer.ClearItem(j);
				}
				else
				{
					needToCloseInventory = true;
					break;
				}
			}
			
			nearestContainer.UpdateUI();
			inventoryBackpack.UpdateUI();

			if (!needToCloseInventory)
			{
				OpenInventoryCraft();
			}
		}
	}

	/// <summary>
	/// Proximity poll. After the given delay, it finds colliders on the interactive layers within
	/// itemPickRadius minus 0.2 of this object and ignores objects named GridPlaneGraphic. It picks
	/// the closest one and shows the pick button with an icon chosen by the first match: dialogue,
	/// pickable, click reporter, BuildableItem tag, else pick. The button is hidden when nothing
	/// qualifies.
	/// </summary>
	IEnumerator CheckForInteractiveObjectsAround(float timer)
	{
		yield return new WaitForSeconds(timer);

		Collider[] allOverlappingColliders = Physics.OverlapSphere(transform.position,
			gameManager.playerInteraction.itemPickRadius - 0.2f, interactiveLayerMask);

		if (allOverlappingColliders.Length > 0)
		{
		    uiPickButton.SetActive(true);

		    // Start value for the nearest-distance search; a collider counts only if it is closer
		    // than this.
		    float minDistance = 999f;
		    float actualDistance;
		    GameObject closestObject = null;
		    foreach (Collider item in allOverlappingColliders)
		    {
		        if (item.name.Equals("GridPlaneGraphic"))
		        {
		            continue;
		        }

		        actualDistance = Vector3.Distance(item.transform.position, transform.position);
		        if (actualDistance < minDistance)
		        {
		            closestObject = item.gameObject;
		            minDistance = actualDistance;
		        }
		    }

		    if (closestObject)
		    {
		        if (closestObject.GetComponent<CQuestDialogueDataBase>())
		        {
		            pickButton.ChangeSpriteTo(CInteractionButtonTypes.speak);
		        }
		        else if (closestObject.GetComponent<CPickableItem>())
		        {
		            pickButton.ChangeSpriteTo(CInteractionButtonTypes.pick);
		        }
		        else if (closestObject.GetComponent<CClickReporter>())
		        {
		            pickButton.ChangeSpriteTo(CInteractionButtonTypes.open);
		        }
		        else if (closestObject.CompareTag("BuildableItem"))
		        {
		            pickButton.ChangeSpriteTo(CInteractionButtonTypes.look);
		        }
		        else
		        {
		            pickButton.ChangeSpriteTo(CInteractionButtonTypes.pick);
		        }
		    }
		    else
		    {
		        uiPickButton.SetActive(false);
		    }
		}
		else
		{
			uiPickButton.SetActive(false);
		}
		
		// Instead of looping, each run starts a new coroutine after 0.3 seconds, so the poll
		// continues while this component runs coroutines.
		StartCoroutine(CheckForInteractiveObjectsAround(0.3f));
	}

	/// <summary>
	/// Fills the reward panel with the given items. If the panel is already showing, rewards are
	/// appended after the slots that already hold items; otherwise they overwrite from slot 0. Free
	/// slots past the last reward are cleared, and rewards beyond the free slots are dropped.
	/// Example: 6 slots, panel open with 2 filled and 3 rewards, gives slots 2 to 4 filled and slot
	/// 5 cleared.
	/// </summary>
	public void AddRewardAndShow(List<BIItem> rewards)
	{
		int questItemCount_rewards = 0;
		if (uiQuestRewards.activeInHierarchy)
		{
			foreach (BIItem item in inventoryReward.Content)
			{
				if (item.count > 0)
				{
					// Counts filled slots anywhere in the container but writes after the first
					// that many, so it expects the filled slots to be at the front.
					questItemCount_rewards++;
				}
			}
		}

		int rewardsCount = rewards.Count;
		for (int i = 0; i < inventoryReward.Content.Length - questItemCount_rewards; i++)
		{
			if (rewardsCount > i)
			{
				inventoryReward.Content[i + questItemCount_rewards].CopyValuesFrom(rewards[i]);
			}
			else
			{
				inventoryReward.Content[i + questItemCount_rewards].Clear();
			}
		}

		inventoryReward.UpdateUI();
		uiQuestRewards.SetActive(true);
	}

	public void QuestItemShow(BIItem questItem)
	{
		// The slot is cleared before copying, so no field from the previous quest item remains;
		// count is forced to 1 for display.
		inventoryQuestCollectedItems.Content[0].Clear();
		inventoryQuestCollectedItems.Content[0].CopyValuesFrom(questItem);
		inventoryQuestCollectedItems.Content[0].count = 1;
		uiQuestCollectedItemsText.text = "- " + questItem.name + " \n " + questItem.localizedDescription;

		inventoryQuestCollectedItems.UpdateUI();
		uiQuestCollectedItems.SetActive(true);
	}

	/// <summary>
	/// Adds experience and, when show is true, fills and shows the reward popup text.
	/// </summary>
	public void AddExperienceReward(int reward, bool show = true)
	{
		CGameManager.manager.playerStats.AddExperience(reward);

		if (show)
		{
			uiQuestExpRewardText.text = "+" + reward.ToString() + " " + CGameManager.manager.translations.GetTranslationNameFor(29);
			uiQuestExpRewardObject.SetActive(true);
		}
	}

	public void AddDiamondReward(int reward, bool show = true)
	{
		Singleton<CurrencyManager>.Instance.AddDiamonds(reward);
	}
	
	/// <summary>
	/// Returns the damage multiplier from the worn hat and vest and wears them down. An item with
	/// durability 0 or less always applies its reduction. A wearing item applies it only while
	/// durabilityCurrent is above 0, after losing the incoming damage. Example: hat reduction 0.8,
	/// vest 0.5, hat at 5 durability and damage 3 gives hat 2 and multiplier 0.4. With either
	/// container missing the result is 1.
	/// </summary>
	public float GetClothesDamageReduction(float damage)
	{
		float damageModificator = 1.0f;

		if (inventoryHat && inventoryVest)
		{
			if (inventoryHat.Content[0].durability <= 0)
			{
				damageModificator *= inventoryHat.Content[0].clothesDamageReduction;
			}
			else
			{
				if (inventoryHat.Content[0].durabilityCurrent > 0)
				{
					// Durability is reduced before the check on the next hit, so a hit can take it
					// below 0; it stops applying from the following hit on.
					inventoryHat.Content[0].durabilityCurrent -= damage;
					inventoryHat.UpdateUI();
					damageModificator *= inventoryHat.Content[0].clothesDamageReduction;
				}
			}
			
			if (inventoryVest.Content[0].durability <= 0)
			{
				damageModificator *= inventoryVest.Content[0].clothesDamageReduction;
			}
			else
			{
				if (inventoryVest.Content[0].durabilityCurrent > 0)
				{
					inventoryVest.Content[0].durabilityCurrent -= damage;
					inventoryVest.UpdateUI();
					damageModificator *= inventoryVest.Content[0].clothesDamageReduction;
				}
			}

			// Reruns the hat and vest selection logic so a piece that has just worn out loses its
			// model.
			SelectionChanged(inventoryHat.uiContainer);
			SelectionChanged(inventoryVest.uiContainer);
		}

		return damageModificator;
	}

	/// <summary>
	/// Returns the product of the hat and vest reductions without checking or reducing durability,
	/// so a worn-out piece still counts; returns 1 if either container is missing.
	/// </summary>
	public float GetClothesDamageReductionSimple()
	{
		float damageModificator = 1.0f;
		if (inventoryHat && inventoryVest)
		{
			return inventoryHat.Content[0].clothesDamageReduction * inventoryVest.Content[0].clothesDamageReduction;
		}

		return damageModificator;
	}
}
