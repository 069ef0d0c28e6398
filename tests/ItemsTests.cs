// Items and the inventory (J3): pick-up, the backpack window (info, filters, split, drag, use, drop, destroy), clothes,
// the quickbar keys, repair, spoilage, and the slips mended on those paths.
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class ItemsTests : GameTest
	{
		/// <summary>
		/// Bag nests under Panel, so Bag + "ItemInfo/Split" resolves to
		/// "CanvasPlayer/InventoryWindow/Panel/Inventory/ItemInfo/Split", while the backpack and
		/// storage views are reached from Panel itself.
		/// </summary>
		const string Panel = "CanvasPlayer/InventoryWindow/Panel/", Bag = Panel + "Inventory/";

		/// <summary>
		/// Inv is read afresh through the manager on each access, so it follows whichever scene the
		/// test has loaded; tests touch it only after Start.
		/// </summary>
		CPlayerInventory Inv => CGameManager.manager.playerInventory;

		/// <summary>
		/// Start loads the world scene and lets two seconds of game time pass before the test acts.
		/// Anything read at load, like the language in ItemNamesFollowTheChosenLanguage, has to be
		/// set before calling it.
		/// </summary>
		void Start() { Load(WorldScene.Name); Do("wait 2"); }

		/// <summary>
		/// Wraps the catalogue entry for id in a new BIItem and then sets the stack size, so the
		/// test gets catalogue values such as durability. Item(2, 7), for example, is seven of item
		/// 2.
		/// </summary>
		BIItem Item(int id, int count)
		{
			BIItem i = new BIItem(CGameManager.manager.objectsCollection.GetItemById(id));
			i.count = count;
			return i;
		}

		static string Text(string path) => Find(path).GetComponent<Text>().text;
		/// <summary>
		/// Cell takes the i-th child of a view's Viewport, which is the i-th cell as displayed.
		/// Under a filter this need not be the i-th slot of the container.
		/// </summary>
		static GameObject Cell(string view, int i) => Find(view + "/Viewport").transform.GetChild(i).gameObject;
		/// <summary>
		/// The probe BIItem carries only the id, so CountItems is asked for the total of that id
		/// across the whole container.
		/// </summary>
		int Count(BITemContainer c, int id) => c.CountItems(new BIItem { id = id });

		[Fact]
		public void InteractPicksUpItemsIntoBackpackAndQuickbarWithText()
		{
			Start();
			// Walking right for 1.75 seconds and stopping brings the player to a pickable, where
			// the interact button shows the "Pick" sprite.
			Do("axis Horizontal 1", "wait 1.75", "axis Horizontal 0", "wait 0.5");
			Assert.Equal("Pick", Find("CanvasPlayer/PickButton").GetComponent<Image>().sprite.name);
			int diamonds = CGameManager.manager.playerStats.parameters.diamonds;
			// One Interact gives several rewards at once. The floating "+ 5 Wood" text is checked
			// after half a second, and the counts after a further second.
			Do("button Interact", "wait 0.5");
			Assert.Contains(Engine.Roots.First(r => r.name == "CanvasPlayer").GetComponentsInChildren<TMPro.TextMeshProUGUI>(), t => t.text == "+ 5 Wood");
			Do("wait 1");
			Assert.Equal(5, Count(Inv.inventoryBackpack, 2));
			Assert.Equal(3, Count(Inv.inventoryBackpack, 10));
			Assert.Equal(1, Count(Inv.inventoryQuickbar, 200));
			Assert.Equal(diamonds + 5, CGameManager.manager.playerStats.parameters.diamonds);
			Assert.Equal("The key is under the old boat.", Text("CanvasPlayer/Note/Text"));
		}

		[Fact]
		public void CatalogueLoadsTheJsonAndRecipesTakeTheCraftedItemsName()
		{
			Start();
			BIItemCollection c = CGameManager.manager.objectsCollection;
			Assert.Equal("Stone axe", c.GetItemById(400).name);
			Assert.Equal(1000, c.GetItemById(400).stackMaxSize);
			Assert.Equal(EBIItemGatheringGroup.Axe, c.GetItemById(200).itemGatheringGroup);
			Assert.Equal(100f, c.GetItemById(200).durabilityCurrent);
			Assert.NotNull(c.GetItemById(28).worldRepresentationPrefab.GetComponent<CPickableItem>());
		}

		[Fact]
		public void ItemNamesFollowTheChosenLanguage()
		{
			// The language key is stored before Start, so the catalogue is built with Russian
			// names.
			PlayerPrefsX.SetString(LocalizationManager.LANG_KEY, "RU");
			Start();
			Assert.Equal("Дерево", CGameManager.manager.objectsCollection.GetItemById(2).name);
			Assert.Equal("Каменный топор", CGameManager.manager.objectsCollection.GetItemById(400).name);
		}

		[Fact]
		public void BackpackShowsCountsInfoAndFilters()
		{
			Start();
			Inv.Additem(Item(2, 7));
			Inv.Additem(Item(10, 2));
			Do("button Inventory", "wait 0.2");
			// The escaped backslash makes the expected text 2\20, with two stacks held after
			// adding items 2 and 10.
			Assert.Equal("2\\20", Text(Panel + "Counter"));
			Do("click " + Panel + "Backpack/Viewport/Cell(Clone)", "wait 0.2");
			Assert.Contains("Wood", Text(Bag + "ItemInfo/Text"));
			Assert.True(Find(Bag + "ItemInfo/Split").activeSelf);
			// With the Food filter on, item 10 moves to the first cell and the second cell holds
			// an empty item of count 0.
			Do("click " + Bag + "Filters/Food", "wait 0.2");
			Assert.Equal("Berries", Cell(Panel + "Backpack", 0).GetComponent<BIUICell>().cellItem.name);
			Assert.Equal(0, Cell(Panel + "Backpack", 1).GetComponent<BIUICell>().cellItem.count);
		}

		[Fact]
		public void RecipeInfoColoursIngredientsAndNeedsTheWorkbenchInEnglish()
		{
			Start();
			Inv.Additem(Item(2, 5));
			Do("button Inventory", "wait 0.2");
			// ItemInfo is switched on by hand and set to recipe mode, so SelectedCellWithItem lays
			// out item 401 as a recipe and not as a plain item.
			Find(Bag + "ItemInfo").SetActive(true);
			BISimpleSelectionInfo info = Find(Bag + "ItemInfo").GetComponent<BISimpleSelectionInfo>();
			info.itemType = ESelectionInfoType.recipe;
			info.SelectedCellWithItem(Item(401, 1));
			// Each ingredient is followed by the held count. It shows red 0 for iron ingots when 3
			// are needed, and yellow 5 for wood when 1 is needed.
			Assert.Contains("Iron ingot x 3 (<color=red>0</color>)", info.infoText.text);
			Assert.Contains("Wood x 1 (<color=yellow>5</color>)", info.infoText.text);
			Assert.Contains("Need <color=red>workbench</color>", info.infoText.text);
		}

		[Fact]
		public void SplitMakesTwoStacksAndDragMergesThemBack()
		{
			Start();
			Inv.Additem(Item(2, 10));
			Do("button Inventory", "wait 0.2", "click " + Panel + "Backpack/Viewport/Cell(Clone)", "wait 0.2",
				"click " + Bag + "ItemInfo/Split", "wait 0.2");
			// Setting the slider to 4 splits four off the stack of 10, leaving 6 in slot 0 and 4
			// in slot 1.
			Find(Bag + "Splitter/Slider").GetComponent<Slider>().value = 4;
			Do("click " + Bag + "Splitter/Accept", "wait 0.2");
			Assert.Equal(new[] { 6, 4 }, Inv.inventoryBackpack.Content.Take(2).Select(i => i.count));
			// Dragging the 4 onto the 6 of the same id merges them into 10 and leaves slot 1 with
			// count 0.
			Engine.Drag(Cell(Panel + "Backpack", 1), Cell(Panel + "Backpack", 0));
			Do("wait 0.2");
			Assert.Equal(10, Inv.inventoryBackpack.Content[0].count);
			Assert.Equal(0, Inv.inventoryBackpack.Content[1].count);
			Inv.inventoryBackpack.PutItem(Item(3, 2), 1);
			// Dragging item 3 onto item 2, which has another id, swaps the two slots, so the ids
			// read 3, 2.
			Engine.Drag(Cell(Panel + "Backpack", 1), Cell(Panel + "Backpack", 0));
			Do("wait 0.2");
			Assert.Equal(new[] { 3, 2 }, Inv.inventoryBackpack.Content.Take(2).Select(i => i.id));
			// Dragging onto the empty slot 5 moves the stack there. The ids then read 0, 2, 0, 0,
			// 0, 3, where 0 marks an empty slot.
			Engine.Drag(Cell(Panel + "Backpack", 0), Cell(Panel + "Backpack", 5));
			Do("wait 0.2");
			Assert.Equal(new[] { 0, 2, 0, 0, 0, 3 }, Inv.inventoryBackpack.Content.Take(6).Select(i => i.id));
		}

		[Fact]
		public void DoubleClickedFoodIsEatenAndTheBottleComesBack()
		{
			Start();
			Inv.Additem(Item(21, 2));
			float food = CGameManager.manager.playerStats.parameters.waterCurrent;
			// Two clicks on the same cell 0.2 seconds apart act as a use. One item 21 goes, water
			// rises, and one item 20 is added.
			Do("button Inventory", "wait 0.2", "click " + Panel + "Backpack/Viewport/Cell(Clone)", "wait 0.2",
				"click " + Panel + "Backpack/Viewport/Cell(Clone)", "wait 0.2");
			Assert.Equal(1, Count(Inv.inventoryBackpack, 21));
			Assert.Equal(1, Count(Inv.inventoryBackpack, 20));
			Assert.True(CGameManager.manager.playerStats.parameters.waterCurrent > food);
		}

		[Fact]
		public void TheEatButtonEatsTheSelectedQuickbarFood()
		{
			Start();
			Inv.inventoryQuickbar.PutItem(Item(10, 3), 0);
			// Food is set to 20 first, so reaching 30 after one item 10 shows a gain of exactly
			// 10.
			CGameManager.manager.playerStats.parameters.foodCurrent = 20;
			// QuickBar1 selects slot 0, where the food was put, and EatButton then uses that
			// selection.
			Do("button QuickBar1", "wait 0.2", "click CanvasPlayer/Controls/EatButton", "wait 0.2");
			Assert.Equal(2, Count(Inv.inventoryQuickbar, 10));
			Assert.Equal(30, CGameManager.manager.playerStats.parameters.foodCurrent);
			Assert.Contains("sound: event:/Player/Eat", output);
		}

		[Fact]
		public void DropWithAFilterOnDropsTheSelectedStackOnly()
		{
			Start();
			Inv.Additem(Item(2, 5));
			Inv.Additem(Item(10, 3));
			// Under the Food filter the first cell shows item 10, so Drop takes that whole stack
			// of 3 and leaves the 5 of item 2.
			Do("button Inventory", "wait 0.2", "click " + Bag + "Filters/Food", "wait 0.2",
				"click " + Panel + "Backpack/Viewport/Cell(Clone)", "wait 0.2", "click " + Bag + "ItemInfo/Drop", "wait 0.2");
			Assert.Equal(5, Count(Inv.inventoryBackpack, 2));
			Assert.Equal(0, Count(Inv.inventoryBackpack, 10));
			// The dropped stack appears as a scene root with a CPickableItem. Single also checks
			// that exactly one such object holds item 10.
			CPickableItem dropped = Engine.Roots.Select(r => r.GetComponent<CPickableItem>()).Single(p => p != null && p.itemId == 10);
			Assert.Equal(3, dropped.GetItem().count);
			Assert.Equal(10, dropped.GetItem().id);
			// Back under Any, the first cell is item 2 again, and Destroy removes all 5 of it.
			Do("click " + Bag + "Filters/Any", "wait 0.2", "click " + Panel + "Backpack/Viewport/Cell(Clone)", "wait 0.2",
				"click " + Bag + "ItemInfo/Destroy", "wait 0.2");
			Assert.Equal(0, Count(Inv.inventoryBackpack, 2));
		}

		[Fact]
		public void AFilteredBackpackEatsAndMovesFromTheStackACellShowsAndAnEmptyCellUsesNothing()
		{
			Start();
			Inv.inventoryBackpack.PutItem(Item(10, 3), 0);
			Inv.inventoryBackpack.PutItem(Item(2, 5), 1);
			Inv.inventoryBackpack.PutItem(Item(10, 2), 2);
			// Slots 0 to 2 hold 10×3, 2×5 and 10×2, so under Food only two cells are filled. Using
			// the third, empty cell must consume nothing and log no exception.
			Do("button Inventory", "wait 0.2", "click " + Bag + "Filters/Food", "wait 0.2",
				"click " + Panel + "Backpack/Viewport/Cell(Clone)#3", "wait 0.2", "click " + Panel + "Backpack/Viewport/Cell(Clone)#3", "wait 0.2");
			Assert.DoesNotContain(output, l => l.StartsWith("Exception"));
			// The second food cell shows slot 2: a berry is eaten from it, and dragged to the quickbar, that stack goes.
			Do("click " + Panel + "Backpack/Viewport/Cell(Clone)#2", "wait 0.2", "click " + Panel + "Backpack/Viewport/Cell(Clone)#2", "wait 0.2");
			Assert.Equal(new[] { 3, 5, 1 }, Inv.inventoryBackpack.Content.Take(3).Select(i => i.count));
			// Backpack cell 1 is the second food cell, slot 2, holding one berry. Dragging it to
			// quickbar cell 0 moves that stack out and leaves slot 2 at count 0.
			Engine.Drag(Cell(Panel + "Backpack", 1), Cell("CanvasPlayer/Quickbar/QuickbarView", 0));
			Do("wait 0.2");
			Assert.Equal(new[] { 3, 5, 0 }, Inv.inventoryBackpack.Content.Take(3).Select(i => i.count));
			Assert.Equal(1, Count(Inv.inventoryQuickbar, 10));
			// Split from the second food cell, now slot 3: one comes off that stack into the free slot 2.
			Inv.inventoryBackpack.PutItem(Item(10, 4), 3);
			Do("click " + Bag + "Filters/Food", "wait 0.2", "click " + Panel + "Backpack/Viewport/Cell(Clone)#2", "wait 0.2",
				"click " + Bag + "ItemInfo/Split", "wait 0.2");
			Find(Bag + "Splitter/Slider").GetComponent<Slider>().value = 1;
			Do("click " + Bag + "Splitter/Accept", "wait 0.2");
			// The four in slot 3 drop to 3, and slot 2, the first free slot, receives 1.
			Assert.Equal(new[] { 3, 5, 1, 3 }, Inv.inventoryBackpack.Content.Take(4).Select(i => i.count));
		}

		[Fact]
		public void AViewWithoutBuildingRecipesShowsTheOtherRecipesOnly()
		{
			Start();
			// Item 403 is in slot 0 and item 400 in slot 1.
			Inv.inventoryBackpack.PutItem(Item(403, 1), 0);
			Inv.inventoryBackpack.PutItem(Item(400, 1), 1);
			// With noBuildingRecepies set, item 403 is left out of the view, so item 400 shows in
			// the first cell and the second cell is empty.
			Inv.biUIInventoryBackpack.noBuildingRecepies = true;
			Do("button Inventory", "wait 0.2");
			Assert.Equal(400, Cell(Panel + "Backpack", 0).GetComponent<BIUICell>().cellItem.id);
			Assert.Equal(0, Cell(Panel + "Backpack", 1).GetComponent<BIUICell>().cellItem.count);
		}

		[Fact]
		public void AFullBackpackAndQuickbarLeaveThePickUpOnTheGround()
		{
			Start();
			// Twenty-seven Additem calls of 50 each leave no room, so the same walk and Interact
			// as the pick-up test must leave the 5 of item 2 lying as a CPickableItem.
			for (int i = 0; i < 27; i++)
				Inv.Additem(Item(3, 50));
			Do("axis Horizontal 1", "wait 1.75", "axis Horizontal 0", "button Interact", "wait 2");
			CPickableItem left = Engine.Roots.Select(r => r.GetComponent<CPickableItem>()).FirstOrDefault(p => p != null && p.itemId == 2);
			Assert.NotNull(left);
			Assert.Equal(5, left.GetItem().count);
		}

		[Fact]
		public void DoubleClickedHatIsWorn()
		{
			Start();
			Inv.Additem(Item(700, 1));
			Do("click CanvasPlayer/InventoryMenu/ClothesTab", "wait 0.2");
			// OpenClothes is called after the tab click so that the clothes view lists item 700
			// before the double click.
			Inv.OpenClothes();
			Do("wait 0.2", "click CanvasPlayer/Clothes/ClothesView/Viewport/Cell(Clone)", "wait 0.2",
				"click CanvasPlayer/Clothes/ClothesView/Viewport/Cell(Clone)", "wait 0.2");
			// Wearing the hat moves it into slot 0 of the hat container, adds one child under
			// HeadTransform, and removes it from the clothes container.
			Assert.Equal(700, Inv.inventoryHat.Content[0].id);
			Assert.Equal(1, Inv.HeadTransform.transform.childCount);
			Assert.Equal(0, Count(Inv.inventoryClothes, 700));
		}

		[Fact]
		public void QuickBarKeysSelectCellsAndTheToolShowsInTheHand()
		{
			Start();
			Inv.inventoryQuickbar.PutItem(Item(3, 5), 1);
			Inv.inventoryQuickbar.PutItem(Item(200, 1), 2);
			// QuickBar keys count from 1 and slots from 0, so QuickBar3 selects slot 2, the axe,
			// and its hand model is instantiated under RHand.
			Do("button QuickBar3", "wait 0.2");
			Assert.Equal(200, Inv.GetItemFromHands().id);
			Assert.Equal("Stone axe (hand)(Clone)", Inv.RHand.transform.GetChild(0).name);
			// One frame of scroll wheel at +1 moves the selection from slot 2 to slot 1, which
			// holds item 3.
			Engine.Axis("Mouse ScrollWheel", 1);
			Engine.Frame();
			Engine.Axis("Mouse ScrollWheel", 0);
			Assert.Equal(3, Inv.GetItemFromHands().id);
		}

		[Fact]
		public void RepairTakesTheRecipeIngredientsOrShowsTheFailedPanel()
		{
			Start();
			BIItem axe = Item(200, 1);
			axe.durabilityCurrent = 10;
			Inv.inventoryBackpack.PutItem(axe, 0);
			Inv.inventoryBackpack.PutItem(Item(2, 2), 1);
			// With only 2 of item 2 held, the repair fails. The failed panel shows and nothing is
			// taken.
			Do("button Inventory", "wait 0.2", "click " + Panel + "Backpack/Viewport/Cell(Clone)", "wait 0.2", "click " + Bag + "ItemInfo/Repair", "wait 0.2",
				"click " + Bag + "RepairDialogue/Repair", "wait 0.2");
			Assert.True(Find(Bag + "RepairFailed").activeSelf);
			Assert.Equal(2, Count(Inv.inventoryBackpack, 2));
			// After these additions, 4 of item 2 and 3 of item 3 are held. A successful repair
			// leaves 1 of each, taking 3 and 2, restores durability to its maximum, and counts one
			// repair.
			Inv.Additem(Item(2, 2));
			Inv.Additem(Item(3, 3));
			Do("click " + Panel + "Backpack/Viewport/Cell(Clone)", "wait 0.2", "click " + Bag + "ItemInfo/Repair", "wait 0.2",
				"click " + Bag + "RepairDialogue/Repair", "wait 0.2");
			Assert.Equal(1, Count(Inv.inventoryBackpack, 2));
			Assert.Equal(1, Count(Inv.inventoryBackpack, 3));
			Assert.Equal(1, Inv.inventoryBackpack.Content[0].repairsDone);
			Assert.Equal(Inv.inventoryBackpack.Content[0].durability, Inv.inventoryBackpack.Content[0].durabilityCurrent);
			// The catalogue entry of item 2 still has count 1 after the repair took from the
			// backpack stacks.
			Assert.Equal(1, CGameManager.manager.objectsCollection.GetItemById(2).count);
		}

		[Fact]
		public void FoodSpoilsIntoItem28ButNotInABuiltFridge()
		{
			Start();
			Inv.Additem(Item(305, 1));
			// Item 305 is placed through the build menu, and a short walk left brings the player
			// next to it.
			Do("click CanvasPlayer/Controls/BuildButton", "wait 0.1", "click CanvasPlayer/Placement/Building/Backpack/Viewport/Cell(Clone)", "wait 0.1",
				"click CanvasPlayer/Placement/Building/Place", "wait 0.1", "click CanvasPlayer/Placement/Close", "axis Horizontal -1", "wait 0.4", "axis Horizontal 0", "wait 0.2");
			Inv.Additem(Item(10, 2));
			// Opening the container and dragging the first backpack cell into the first storage
			// cell moves the 2 of item 10 into it.
			Do("click CanvasPlayer/openChest", "wait 0.2", "drag " + Panel + "Backpack/Viewport/Cell(Clone) " + Panel + "Storage/StorageView/Viewport/Cell(Clone)", "wait 0.2");
			BITemContainer fridge = Inv.nearestContainer;
			Assert.True(fridge.isContainterFridge);
			Assert.Equal(2, Count(fridge, 10));
			Inv.Additem(Item(10, 3));
			// Escape closes the window before 700 seconds of game time pass. UpdateFoodDurability
			// is then run on both containers before the counts are read.
			Do("key Escape", "wait 700");
			Inv.inventoryBackpack.UpdateFoodDurability();
			fridge.UpdateFoodDurability();
			// The 3 of item 10 in the backpack have become 3 of item 28, while the 2 in the fridge
			// container are unchanged.
			Assert.Equal(0, Count(Inv.inventoryBackpack, 10));
			Assert.Equal(3, Count(Inv.inventoryBackpack, 28));
			Assert.Equal(2, Count(fridge, 10));
		}

		[Fact]
		public void AWornOutToolIsRemovedWithTheBrokenRemark()
		{
			Start();
			CSpeech speech = CGameManager.manager.speechPlayer;
			// When the scene has no speech player, a bare CSpeech with its own Text is made, so
			// the broken remark has somewhere to be written.
			if (speech == null)
			{
				speech = CGameManager.manager.speechPlayer = new GameObject("Speech").AddComponent<CSpeech>();
				speech.speechController = speech.gameObject;
				speech.speechText = new GameObject("SpeechText").AddComponent<Text>();
			}
			BIItem torch = Item(1, 1);
			torch.durabilityCurrent = 0;
			Inv.inventoryQuickbar.PutItem(torch, 0);
			// The torch has durability 0, so UpdateUI removes it from the quickbar and the speech
			// text shows the remark.
			Inv.inventoryQuickbar.UpdateUI();
			Assert.Equal(0, Count(Inv.inventoryQuickbar, 1));
			Assert.Equal("My weapon broke.", speech.speechText.text);
		}

		[Fact]
		public void QuestItemsGoToTheirContainerAndShow()
		{
			Start();
			Inv.Additem(Item(500, 1));
			Assert.Equal(1, Count(Inv.inventoryQuest, 500));
			Assert.Contains("Old key", Text("CanvasPlayer/QuestItemCollected/Text"));
			// Even a direct PutItem on the backpack routes item 501 into the quest container.
			Inv.inventoryBackpack.PutItem(Item(501, 2), false);
			Assert.Equal(2, Count(Inv.inventoryQuest, 501));
			Assert.Equal(0, Count(Inv.inventoryBackpack, 501));
		}

		[Fact]
		public void AQuestItemFromAChestDropsIntoTheBackpackButNotBackIntoTheChest()
		{
			Start();
			const string Box = Panel + "Storage/StorageView";
			// Walking down for 1.5 seconds reaches the chest, and opening it makes it the nearest
			// container, with item 500 in slot 3.
			Do("axis Vertical -1", "wait 1.5", "axis Vertical 0", "wait 0.3", "click CanvasPlayer/openChest", "wait 0.2");
			BITemContainer chest = Inv.nearestContainer;
			Assert.Equal(500, chest.Content[3].id);
			// A drag within the chest to cell 6 leaves the quest item where it was.
			Engine.Drag(Cell(Box, 3), Cell(Box, 6));
			Do("wait 0.2");
			Assert.Equal(500, chest.Content[3].id);
			Assert.Equal(1, Count(chest, 500));
			Engine.Drag(Cell(Box, 3), Cell(Panel + "Backpack", 0));
			Do("wait 0.2");
			Assert.Equal(0, Count(chest, 500));
			Assert.Equal(1, Count(Inv.inventoryQuest, 500));
		}

		[Fact]
		public void MoveToKeepsWhatDoesNotFit()
		{
			Start();
			for (int i = 0; i < 20; i++)
				Inv.inventoryBackpack.PutItem(Item(3, 50), true);
			BIUIItemContainer storage = Inv.biUIInventoryContainer;
			BITemContainer chest = Inv.inventoryReward;
			chest.PutItem(Item(2, 4), 0);
			// The reward container is shown in the storage view, so double-clicking its cell 0
			// tries to move the 4 of item 2 to the full backpack, and all 4 stay behind.
			storage.itemContainer = chest;
			storage.DoubleClickedCell(0);
			Assert.Equal(4, chest.Content[0].count);
		}

		[Fact]
		public void TheOldInventoryTakesBackAnItemLetGoBesideItAndItsPanelHoldsEveryRow()
		{
			Load(OldSystemsScene.Name);
			const string List = "CanvasOld/Backpack/ScrollView/Panel";
			// The drop target is the canvas root, outside both lists, so the item returns, the
			// order stays Axe, Apple, and the drag image is hidden.
			Do("drag " + List + "/ItemCell(Clone) CanvasOld", "wait 0.1");
			Assert.Equal(new[] { "Axe", "Apple" }, Find("CanvasOld/Backpack").GetComponent<UI.CInventoryContainer>().items.Select(i => i.itemName));
			Assert.False(Find("CanvasOld/DragItem").activeSelf);
			// So does the list's last item, whose cell the drag's redraw would switch off.
			Do("drag " + List + "/ItemCell(Clone)#2 CanvasOld", "wait 0.1");
			Assert.Equal(new[] { "Axe", "Apple" }, Find("CanvasOld/Backpack").GetComponent<UI.CInventoryContainer>().items.Select(i => i.itemName));
			Assert.False(Find("CanvasOld/DragItem").activeSelf);
			// Three cells a row in a narrower view: the eight cells take three rows of 64 and the margin.
			((RectTransform)Find("CanvasOld/Backpack/ScrollView").transform).sizeDelta = new Vector2(240, 300);
			// Dragging into the chest list redraws both lists with the narrower width.
			Do("drag " + List + "/ItemCell(Clone) CanvasOld/Chest/ScrollView/Panel", "wait 0.1");
			// Three rows of 64 plus the 16 margin give 208.
			Assert.Equal(3 * 64 + 16, ((RectTransform)Find(List).transform).sizeDelta.y);
		}
	}
}
