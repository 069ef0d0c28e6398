// The items part of the main world: the catalogue (OBJECTS_COLLECTION reads src/Resources/GameItems.json), the item
// prefabs its paths name, and the inventory UI on CanvasPlayer (quickbar, backpack window with filters, info panel,
// splitter, repair dialogue, clothes, storage view, drag ghost, note, eat and pick buttons, quest item popups).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
	public partial class WorldScene
	{
		public const string ItemsFile = "GameItems";
		public BIUIItemContainer quickbarView, backpackView, clothesView, storageView;
		public BISimpleSelectionInfo itemInfo;
		public CUIItemRepairDialogue repairDialogue;
		public GameObject inventoryWindow;

		BIUICell cellPrefab;
		BIUIDrag dragCell;

		partial void Items()
		{
			CPlayerInventory inv = gm.playerInventory;
			BIItemCollection items = gm.objectsCollection;
			// With loadFromJsonFile set, the catalogue reads its items from the "GameItems"
			// resource named here; ItemPrefabs below parses the same resource to build the prefabs
			// that the catalogue's paths name.
			items.loadFromJsonFile = true;
			items.gameDataFileName = ItemsFile;
			items.itemsTranslations = items.gameObject.AddComponent<BIItemCollectionTranslations>();
			// Sets gives every row an empty description; the loop below fills them in, relying on
			// the sets keeping the order of these four rows.
			items.itemsTranslations.setsOfTranslations = Sets((2, "Wood", "Дерево"), (3, "Stone", "Камень"), (10, "Berries", "Ягоды"), (200, "Stone axe", "Каменный топор"));
			string[] about = { "Logs for building.", "Бревна для строительства.", "A rough stone.", "Грубый камень.", "Sweet forest berries.", "Сладкие лесные ягоды.", "Chops trees.", "Рубит деревья." };
			// The strings alternate EN and RU per item: i / 2 picks the set and i % 2 picks the
			// language (0 for EN, 1 for RU). For example, i = 5 gives set 2 (id 10, Berries) and
			// its RU description.
			for (int i = 0; i < about.Length; i++)
				items.itemsTranslations.setsOfTranslations[i / 2].translations[i % 2].description = about[i];
			ItemPrefabs();
			// The colour that a collected item's pop-up is shown in.
			gm.colorCollectedItem = Color.white;
			// The "+n name" pop-up of a pick-up (the interface part lays out the same prefab).
			GameObject popup = Engine.Prefab("PopupTextParent", typeof(RectTransform), typeof(FloatingText));
			Animator animator = popup.GetComponent<FloatingText>().animator = UI(popup, "PopupText", typeof(Animator), typeof(TMPro.TextMeshProUGUI)).GetComponent<Animator>();
			// A one-second "PopupRise" state on the text's Animator plays the rise of each pop-up.
			animator.SetState("PopupRise", null, new AnimationClip { name = "PopupRise", length = 1f });
			Engine.RegisterResource("PopupTextParent", popup);

			// FMOD Studio event paths that the inventory plays for eating, drinking, crafting,
			// dropping, destroying, the backpack opening and closing, and a cancelled action.
			inv.FMODEvent_pl_eat = "event:/Player/Eat";
			inv.FMODEvent_pl_drink = "event:/Player/Drink";
			inv.FMODEvent_pl_craft = "event:/Player/Craft";
			inv.FMODEvent_drop_item = "event:/UI/DropItem";
			inv.FMODEvent_destroy_item = "event:/UI/DestroyItem";
			inv.FMODEvent_env_open_backpack = "event:/UI/OpenBackpack";
			inv.FMODEvent_env_close_backpack = "event:/UI/CloseBackpack";
			inv.FMODEvent_action_cancelled = "event:/UI/Cancel";
			// Played by the quickbar container when a tool loses durability.
			inv.inventoryQuickbar.FMODEvent_durability_lost = "event:/Player/ToolBroke";
			// Backpack food spoils against this stamp (BITemContainer.UpdateFoodDurability).
			inv.inventoryBackpack.gameObject.AddComponent<CWorldObjectBase>();
			// The quickbar gets the same CWorldObjectBase as the backpack.
			inv.inventoryQuickbar.gameObject.AddComponent<CWorldObjectBase>();

			// The cell prefab: selection, item image, counter, durability bar and broken mark; an EventTrigger calls the cell.
			GameObject cell = Engine.Prefab("Cell", typeof(RectTransform), typeof(BIUICell), typeof(EventTrigger));
			// Every container view makes its cells from this one prefab, so each part added here
			// appears in all the views.
			cellPrefab = cell.GetComponent<BIUICell>();
			cellPrefab.selectionImage = UI(cell, "Selection", typeof(Image)).GetComponent<Image>();
			cellPrefab.contentsImage = UI(cell, "Contents", typeof(Image)).GetComponent<Image>();
			cellPrefab.counterText = Text(cell, "Counter");
			cellPrefab.healthBarImage = UI(cell, "HealthBar", typeof(Image)).GetComponent<Image>();
			cellPrefab.brokenImageObject = UI(cell, "Broken");
			// These sprites are known only by name: one for a selected cell, one for an unselected
			// cell, and one for an empty cell.
			cellPrefab.selectionOnSprite = new Sprite { name = "CellSelected" };
			cellPrefab.selectionOffSprite = new Sprite { name = "Cell" };
			cellPrefab.defaultContentSprite = new Sprite { name = "Empty" };
			cellPrefab.normalColor = Color.gray;
			cellPrefab.highlightColor = Color.white;
			EventTrigger trigger = cell.GetComponent<EventTrigger>();
			// The six pointer and drag events each go to the matching Cell* handler at the end of
			// the file, bound to this cell's BIUICell.
			On(trigger, EventTriggerType.PointerDown, nameof(CellPointerDown));
			On(trigger, EventTriggerType.PointerUp, nameof(CellPointerUp));
			On(trigger, EventTriggerType.PointerClick, nameof(CellSelect));
			On(trigger, EventTriggerType.BeginDrag, nameof(CellBeginDrag));
			On(trigger, EventTriggerType.EndDrag, nameof(CellEndDrag));
			On(trigger, EventTriggerType.Drop, nameof(CellDrop));

			// A single drag ghost that View hands to every container view; it stays hidden until a
			// drag shows it.
			GameObject drag = UI(canvas, "DragCell", typeof(BIUIDrag));
			dragCell = drag.GetComponent<BIUIDrag>();
			dragCell.contentsImage = UI(drag, "Contents", typeof(Image)).GetComponent<Image>();
			dragCell.counterText = Text(drag, "Counter");
			drag.SetActive(false);

			// Quickbar (the core holds it hidden until the level starts): cells 0-6, keys QuickBar1..7 and the wheel.
			quickbarView = View(gm.uiQuickbarContainer, "QuickbarView", inv.inventoryQuickbar, typeof(QuickBarKeyboardAccess));
			// The keyboard access component points back at its own view, so the number keys select
			// cells in the quickbar.
			quickbarView.GetComponent<QuickBarKeyboardAccess>().cellContainer = quickbarView;
			inv.uiQuickbar = quickbarView;
			// The eat button uses the quickbar's selected item through UseItemInQuickslot(null)
			// and starts hidden.
			GameObject eat = gm.uiButtonEat = Button(controls, "EatButton", () => inv.UseItemInQuickslot(null));
			eat.SetActive(false);
			CInteractionButton pick = inv.pickButton = inv.uiPickButton.AddComponent<CInteractionButton>();
			pick.buttonImage = inv.uiPickButton.AddComponent<Image>();
			// Five sprites for the pick button's kinds of interaction (pick, use, open, speak,
			// look), in this order.
			pick.sprites = new[] { new Sprite { name = "Pick" }, new Sprite { name = "Use" }, new Sprite { name = "Open" }, new Sprite { name = "Speak" }, new Sprite { name = "Look" } };
			inv.uiPickButton.SetActive(false);

			// The window: backpack (Inventory), storage, clothes and the other parts' panels (craft, learn, stats, library).
			inventoryWindow = inv.uiInventoryCraft = UI(canvas, "InventoryWindow");
			inventoryWindow.SetActive(false);
			GameObject panel = inv.uiInventoryUIObject = UI(inventoryWindow, "Panel");
			GameObject inventory = inv.uiInventory = UI(panel, "Inventory");
			// The backpack, its counter and Close sit beside uiInventory, so they show while a container is open too.
			backpackView = inv.uiBackpack = inv.biUIInventoryBackpack = View(panel, "Backpack", inv.inventoryBackpack);
			backpackView.doubleClickType = EBIUIItemContainerDoubleClickType.backpack;
			// A quest item (a chest's key) may be dropped into the backpack, which passes it on to the quest items.
			backpackView.isQuestMoveAllowed = true;
			backpackView.showStorageCounter = true;
			// The counter text is a child of the panel, not of Inventory, so it shows together
			// with the backpack.
			backpackView.storageCounterText = Text(panel, "Counter");
			GameObject filters = UI(inventory, "Filters");
			// Each filter button calls the backpack view's matching filter setter. These buttons
			// get no translated label.
			Button(filters, "Any", backpackView.SetFilterAny);
			Button(filters, "Weapons", backpackView.SetFilterWeapons);
			Button(filters, "Building", backpackView.SetFilterBuilding);
			Button(filters, "Resources", backpackView.SetFilterResource);
			Button(filters, "Food", backpackView.SetFilterFood);
			Button(filters, "Quests", backpackView.SetFilterQuests);
			Button(filters, "Clothes", backpackView.SetFilterClothes);
			// Singleton() is looked up on each click, so the Close button uses whichever
			// CanvasPlayerManager is current at that time.
			Button(panel, "Close", () => Singleton().CloseInventory());

			BIItemCollectionTranslations infoTable = inventory.AddComponent<BIItemCollectionTranslations>();
			// Ids 1-21 are the words of the item info panel. This table sits on Inventory and is
			// shared with the small item info created below.
			infoTable.setsOfTranslations = Sets((1, "max", "макс"), (2, "Health", "Здоровье"), (3, "Food", "Еда"), (4, "Water", "Вода"), (5, "Food", "Еда"),
				(6, "Damage", "Урон"), (7, "Gathering", "Добыча"), (8, "Weapon", "Оружие"), (9, "Building", "Постройка"), (10, "Quest item", "Квестовый предмет"),
				(11, "Resource", "Ресурс"), (12, "Recipe", "Рецепт"), (13, "workbench", "верстак"), (14, "Recipe", "Рецепт"), (15, "Item", "Предмет"),
				(16, "Durability", "Прочность"), (17, "Repairs", "Ремонтов"), (18, "Cannot be repaired", "Нельзя починить"), (19, "Freshness", "Свежесть"), (20, "left", "осталось"), (21, "Need", "Нужен"));
			GameObject info = UI(inventory, "ItemInfo", typeof(BISimpleSelectionInfo));
			itemInfo = info.GetComponent<BISimpleSelectionInfo>();
			itemInfo.translations = infoTable;
			itemInfo.typeText = Text(info, "Type");
			itemInfo.infoText = Text(info, "Text");
			// The lambda reads repairDialogue when the button is clicked, so it is fine that the
			// field is assigned further down.
			itemInfo.uiRepairButton = Button(info, "Repair", () => repairDialogue.gameObject.SetActive(true));
			// Use and Eat both call UseItemInBackpack with the info panel's rectTransform.
			itemInfo.uiUseButton = Button(info, "Use", () => inv.UseItemInBackpack(itemInfo.rectTransform));
			itemInfo.uiEatButton = Button(info, "Eat", () => inv.UseItemInBackpack(itemInfo.rectTransform));
			itemInfo.uiDropButton = Button(info, "Drop", inv.DropItemFromBackpack);
			itemInfo.uiDestroyButton = Button(info, "Destroy", inv.DestroyItemFromBackpack);
			itemInfo.uiSplitButton = inv.splitterUIButton = Button(info, "Split", inv.ShowSplitter);
			info.SetActive(false);
			// Selecting a cell in the backpack shows this panel.
			backpackView.SelectionInfoObject = info;

			GameObject split = UI(inventory, "Splitter", typeof(BUISplitter));
			BUISplitter splitter = inv.splitter = split.GetComponent<BUISplitter>();
			splitter.itemNameText = Text(split, "Name");
			splitter.valueAvailableText = Text(split, "Available");
			splitter.valueDropText = Text(split, "Drop");
			splitter.slider = UI(split, "Slider", typeof(Slider)).GetComponent<Slider>();
			// The listener ignores the new value and calls SliderValueChanged, which reads the
			// slider itself.
			splitter.slider.onValueChanged.AddListener(v => splitter.SliderValueChanged());
			// Splitting, repairing and the info buttons all act on the backpack container.
			splitter.container = inv.inventoryBackpack;
			Button(split, "Accept", splitter.Accept);
			Button(split, "Cancel", inv.HideSplitter);
			split.SetActive(false);

			GameObject repair = UI(inventory, "RepairDialogue", typeof(CUIItemRepairDialogue));
			repairDialogue = repair.GetComponent<CUIItemRepairDialogue>();
			repairDialogue.container = inv.inventoryBackpack;
			repairDialogue.header = Text(repair, "Header");
			repairDialogue.description = Text(repair, "Description");
			Button(repair, "Repair", repairDialogue.TryRepairItem);
			Button(repair, "Close", () => repair.SetActive(false));
			repair.SetActive(false);
			// The failed-repair panel is a sibling of the dialogue under Inventory, so it can show
			// after the dialogue has been closed.
			GameObject failed = repairDialogue.uiRepairProcessFailed = UI(inventory, "RepairFailed");
			Text(failed, "Text", "Not enough materials to repair");
			Button(failed, "Close", () => failed.SetActive(false));
			failed.SetActive(false);

			// A smaller info panel directly on the canvas, using the same words table as the full
			// one.
			GameObject small = UI(canvas, "SmallItemInfo", typeof(BISimpleSelectionInfo));
			gm.uiSmallSelectionItemInfo = small.GetComponent<BISimpleSelectionInfo>();
			gm.uiSmallSelectionItemInfo.translations = infoTable;
			gm.uiSmallSelectionItemInfo.typeText = Text(small, "Type");
			gm.uiSmallSelectionItemInfo.infoText = Text(small, "Text");
			small.SetActive(false);

			// Storage (a chest's contents: OpenInventoryContainer binds the container) with its name button.
			GameObject storage = inv.uiInventoryContainer = UI(panel, "Storage");
			// The container is null here, so View does not set any container's uiContainer; the
			// chest that is opened gets bound later.
			storageView = inv.biUIInventoryContainer = View(storage, "StorageView", null);
			storageView.doubleClickType = EBIUIItemContainerDoubleClickType.moveto;
			// Double-clicking a cell in the storage view moves its item into the backpack.
			storageView.doubleClickContainers = new[] { inv.inventoryBackpack };
			storageView.progressBar = UI(storage, "Progress", typeof(CProgressBar)).GetComponent<CProgressBar>();
			inv.buttonContainerObject = Button(storage, "TakeAll", inv.TakeAllFromContainer);
			// The TakeAll button's "Name" text holds the container's name.
			inv.buttonContainerText = Text(inv.buttonContainerObject, "Name");
			inv.buttonContainerInfo = Button(storage, "Info", inv.ShowContainerInfo);
			inv.uiContainerInfo = UI(storage, "ContainerInfo");
			inv.uiContainerInfoText = Text(inv.uiContainerInfo, "Text");
			inv.uiContainerInfo.SetActive(false);

			// Clothes: double-click wears a hat or vest (the core's hat and vest views show what is worn).
			GameObject clothes = inv.uiClothes = UI(canvas, "Clothes");
			clothes.SetActive(false);
			clothesView = View(clothes, "ClothesView", inv.inventoryClothes);
			clothesView.doubleClickType = EBIUIItemContainerDoubleClickType.clothes;
			// Double-clicking clothes offers them to the hat and vest containers.
			clothesView.doubleClickContainers = new[] { inv.inventoryHat, inv.inventoryVest };
			// The hat and vest views exist already, so they get the same wiring that View gives a
			// new view. Each one must have an itemContainer, because it is linked back to its
			// view.
			foreach (BIUIItemContainer worn in new[] { inv.uiHat, inv.uiVest })
			{
				worn.cellPrefab = cellPrefab;
				worn.viewportContent = UI(worn.gameObject, "Viewport").transform;
				worn.dragCell = dragCell;
				worn.SelectionReportObjects = new[] { player };
				worn.itemContainer.uiContainer = worn;
			}
			// Empty panels that other parts fill in.
			inv.uiCraft = UI(panel, "Craft");
			inv.uiLearn = UI(panel, "Learn");
			inv.uiStats = UI(panel, "StatsPanel");
			inv.uiLibrary = UI(panel, "Library");
			// The map is set from the game manager's map only when no map is set yet.
			if (inv.uiMap == null)
				inv.uiMap = gm.uiMap;
			// The pets window is on at load, so its view wakes before PetSystem.Start rebuilds its cells; the level's start hides it.
			gm.uiPets = gm.uiPets ?? UI(canvas, "Pets");
			(island ? islandLevel.objectsToDeactivate : levelBase.objectsToDeactivate).Add(gm.uiPets);
			// The store and the clothes light are created hidden, only where they are missing.
			gm.uiStore = gm.uiStore ?? Hidden(canvas, "Store");
			gm.cameraClothesLight = gm.cameraClothesLight ?? Hidden(canvas, "ClothesLight");
			if (gm.playerCameraBuild == null)
			{
				// The build camera, when missing, is created under the game manager's object and
				// starts off.
				gm.playerCameraBuild = Child(gmObject, "BuildCamera", typeof(Camera)).GetComponent<Camera>();
				gm.playerCameraBuild.gameObject.SetActive(false);
			}

			// The window's tab bar (the craft part wires its own tabs on these buttons).
			GameObject menu = UI(canvas, "InventoryMenu", typeof(CUIInventoryMenu));
			// Each tab button calls the matching inventory opener, and the tab bar keeps it so the
			// active tab can be shown.
			CUIInventoryMenu m = gm.uiInventoryMenu = menu.GetComponent<CUIInventoryMenu>();
			m.descriptionText = Text(menu, "Description");
			m.objButtonBackpack = Button(menu, "Backpack", inv.OpenInventory);
			m.objButtonClothes = Button(menu, "ClothesTab", inv.OpenClothes);
			m.objButtonCraft = Button(menu, "CraftTab", inv.OpenCraft);
			m.objButtonBuild = Button(menu, "BuildTab", inv.OpenPlacement);
			m.objButtonLearn = Button(menu, "LearnTab", inv.OpenLearn);
			m.objButtonPets = Button(menu, "PetsTab", inv.OpenPets);
			m.objButtonQuests = Button(menu, "QuestsTab", inv.OpenQuests);
			m.objButtonShop = Button(menu, "ShopTab", inv.OpenStore);
			m.objButtonStats = Button(menu, "StatsTab", inv.OpenStats);
			m.objButtonLibrary = Button(menu, "LibraryTab", inv.OpenLibrary);
			menu.SetActive(false);

			// A note's text, and the quest item and reward popups.
			gm.uiNote = UI(canvas, "Note");
			// A note is shown by filling uiNoteText and turning uiNote on; its Close button turns
			// it off again.
			gm.uiNoteText = Text(gm.uiNote, "Text");
			Button(gm.uiNote, "Close", () => gm.uiNote.SetActive(false));
			gm.uiNote.SetActive(false);
			inv.uiQuestCollectedItems = UI(canvas, "QuestItemCollected");
			inv.uiQuestCollectedItemsText = Text(inv.uiQuestCollectedItems, "Text");
			// The quest item and reward views only display items; selection is turned off in them.
			View(inv.uiQuestCollectedItems, "Item", inv.inventoryQuestCollectedItems).isSelectionAllowed = false;
			Button(inv.uiQuestCollectedItems, "Close", () => inv.uiQuestCollectedItems.SetActive(false));
			inv.uiQuestCollectedItems.SetActive(false);
			inv.uiQuestRewards = UI(canvas, "QuestRewards");
			View(inv.uiQuestRewards, "Items", inv.inventoryReward).isSelectionAllowed = false;
			Button(inv.uiQuestRewards, "Close", () => inv.uiQuestRewards.SetActive(false));
			inv.uiQuestRewards.SetActive(false);
			// The experience and diamond rewards are plain texts, each shown through its own
			// object.
			inv.uiQuestExpRewardObject = UI(canvas, "QuestExpReward");
			inv.uiQuestExpRewardText = Text(inv.uiQuestExpRewardObject, "Text");
			inv.uiQuestExpRewardObject.SetActive(false);
			inv.uiQuestDiamondRewardObject = UI(canvas, "QuestDiamondReward");
			inv.uiQuestDiamondRewardText = Text(inv.uiQuestDiamondRewardObject, "Text");
			inv.uiQuestDiamondRewardObject.SetActive(false);
			// Together with isQuestMoveAllowed, this lets the backpack pass a dropped quest item
			// on to the quest container.
			inv.inventoryBackpack.questItemsContainer = inv.inventoryQuest;

			// Loot lying 8 u east of the home world's landing point; the straw hat and the leather vest north-west of it.
			if (worldObject != null)
				foreach (var (id, count, x, z) in new[] { (2, 5, 73f, 63f), (10, 3, 71f, 63f), (801, 5, 73f, 65f), (200, 1, 71f, 65f), (26, 1, 74f, 64f), (21, 2, 70f, 64f),
					(700, 1, 44f, 68f), (701, 1, 50f, 68f) })
				{
					GameObject p = Child(worldObject, "Pickup" + id, typeof(CPickableItem), typeof(SphereCollider), typeof(CWorldObjectBase));
					// The same tag, layer and trigger collider as the world prefabs in
					// ItemPrefabs. These pickups also carry a CWorldObjectBase.
					p.tag = "PickableItem";
					p.layer = LayerMask.NameToLayer("PickableItems");
					p.GetComponent<SphereCollider>().isTrigger = true;
					p.GetComponent<CPickableItem>().itemId = id;
					p.GetComponent<CPickableItem>().itemCount = count;
					p.transform.position = new Vector3(x, 0, z);
				}
		}

		static CanvasPlayerManager Singleton() => CyneVik.Utils.Singleton<CanvasPlayerManager>.Instance;

		static GameObject Hidden(GameObject parent, string name)
		{
			// A UI child that starts inactive.
			GameObject go = UI(parent, name);
			go.SetActive(false);
			return go;
		}

		/// <summary>A view of a container: cells of the cell prefab under "Viewport", the drag ghost, selection reported to the player.</summary>
		BIUIItemContainer View(GameObject parent, string name, BITemContainer container, params Type[] more)
		{
			GameObject go = UI(parent, name, typeof(BIUIItemContainer));
			// The extra component types are added before the view is read, as the quickbar does
			// with QuickBarKeyboardAccess.
			foreach (Type t in more)
				go.AddComponent(t);
			BIUIItemContainer v = go.GetComponent<BIUIItemContainer>();
			v.itemContainer = container;
			v.cellPrefab = cellPrefab;
			v.viewportContent = UI(go, "Viewport").transform;
			v.dragCell = dragCell;
			// Selection in every view is reported to the player object.
			v.SelectionReportObjects = new[] { player };
			// A view with no container is left unlinked, and the caller binds it later.
			if (container != null)
				container.uiContainer = v;
			return v;
		}

		/// <summary>Translation sets (EN, RU) as the inspector holds them.</summary>
		static List<BIItemCollectionTranslationsSet> Sets(params (int id, string en, string ru)[] rows)
		{
			List<BIItemCollectionTranslationsSet> sets = new List<BIItemCollectionTranslationsSet>();
			foreach (var r in rows)
				sets.Add(new BIItemCollectionTranslationsSet { id = r.id, translations = new[] {
					new TextAutoTranslateParameters { languageTag = TextAutoTranslateLanguageTag.EN, name = r.en, description = "" },
					new TextAutoTranslateParameters { languageTag = TextAutoTranslateLanguageTag.RU, name = r.ru, description = "" } } });
			return sets;
		}

		/// <summary>The world and hands prefabs the catalogue names: a world item is a pickup (CPickableItem, tag PickableItem,
		/// layer PickableItems, a trigger collider); a torch in the hand burns down (CItemTorch).</summary>
		static void ItemPrefabs()
		{
			// Each of the seven item lists of the catalogue is scanned. An empty prefab path means
			// that item has no prefab of that kind.
			JItemsData data = JsonUtility.FromJson<JItemsData>(((TextAsset)Resources.Load(ItemsFile)).text);
			foreach (JItemData[] list in new[] { data.pickableCollection, data.weaponsCollection, data.structuresCollection, data.questItemsCollection,
				data.petItemsCollection, data.clothesItemsCollection, data.currencyItemsCollection })
				foreach (JItemData d in list)
				{
					if (d.worldRepresentationPrefab.Length > 0)
					{
						GameObject w = Engine.Prefab(d.name, typeof(CPickableItem), typeof(SphereCollider));
						w.tag = "PickableItem";
						w.layer = LayerMask.NameToLayer("PickableItems");
						w.GetComponent<SphereCollider>().isTrigger = true;
						w.GetComponent<CPickableItem>().itemId = d.id;
						// The prefab is registered under the catalogue's path, so loading that
						// path yields this pickup for the item's id.
						Engine.RegisterResource(d.worldRepresentationPrefab, w);
					}
					if (d.handsRepresentationPrefab.Length > 0)
					{
						GameObject h = Engine.Prefab(d.name + " (hand)");
						// Only item id 1 gets CItemTorch, which ticks once per second.
						if (d.id == 1)
							h.AddComponent<CItemTorch>().tickrate = 1f;
						Engine.RegisterResource(d.handsRepresentationPrefab, h);
					}
				}
		}

		static void On(EventTrigger t, EventTriggerType id, string handler)
		{
			EventTrigger.Entry e = new EventTrigger.Entry { eventID = id };
			// Bound to the cell itself, so an instantiated cell calls its own copy (as a persistent listener does).
			MethodInfo m = typeof(WorldScene).GetMethod(handler, BindingFlags.Static | BindingFlags.NonPublic);
			e.callback.AddListener((UnityAction<BaseEventData>)Delegate.CreateDelegate(typeof(UnityAction<BaseEventData>), t.GetComponent<BIUICell>(), m));
			t.triggers.Add(e);
		}
		/// <summary>
		/// Each handler ignores the event data and forwards the event to its cell's own method.
		/// </summary>
		static void CellPointerDown(BIUICell c, BaseEventData d) => c.PointerDown();
		static void CellPointerUp(BIUICell c, BaseEventData d) => c.PointerUp();
		static void CellSelect(BIUICell c, BaseEventData d) => c.Select();
		static void CellBeginDrag(BIUICell c, BaseEventData d) => c.BeginDrag();
		static void CellEndDrag(BIUICell c, BaseEventData d) => c.EndDrag();
		static void CellDrop(BIUICell c, BaseEventData d) => c.Drop();
	}
}
