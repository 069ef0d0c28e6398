// Crafting and building (J4): learning recipes, crafting (at the workbench too), placement from recipes and from the
// backpack (saved, counted by a quest, refused on a bad surface or a blocked marker), and the tab bar.
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class CraftingTests : GameTest
	{
		const string Learn = "CanvasPlayer/Learn/", Craft = "CanvasPlayer/InventoryWindow/Craft/", Placing = "CanvasPlayer/Placement/Placing/";

		/// <summary>
		/// These are properties, so each use reads the current manager, which changes when a test
		/// loads a scene again.
		/// </summary>
		CPlayerInventory Inv => CGameManager.manager.playerInventory;
		CPlayerStatsParameters Stats => CGameManager.manager.playerStats.parameters;

		/// <summary>
		/// Not a constructor: tests that begin at the main menu skip it and load their own save.
		/// </summary>
		void Start() { Load(WorldScene.Name); Do("wait 2"); }

		void Give(int id, int count)
		{
			// A new item from the collection's template for that id, with its count set before
			// Additem puts it in the inventory.
			BIItem i = new BIItem(CGameManager.manager.objectsCollection.GetItemById(id));
			i.count = count;
			Inv.Additem(i);
		}

		/// <summary>
		/// A probe item holding only the id, counted across the container.
		/// </summary>
		int Count(BITemContainer c, int id) => c.CountItems(new BIItem { id = id });
		/// <summary>
		/// Runs one frame after the click so the UI reacts before the next step.
		/// </summary>
		static void ClickCell(string view, int i) { Engine.Click(Find(view + "/Viewport").transform.GetChild(i).gameObject); Engine.Frame(); }
		static bool Popup(string text) => Engine.Roots.First(r => r.name == "CanvasPlayer").GetComponentsInChildren<TMPro.TextMeshProUGUI>().Any(t => t.text == text);
		bool Heard(string e) => output.Contains("sound: " + e);
		static string Said() => Find("Player/Speech/Bubble/Text").GetComponent<Text>().text;
		static GameObject[] Walls() => Find("Worlds/WorldHome").GetComponentsInChildren<CWorldObjectBase>().Where(o => o.name.StartsWith("Buildings/Craft/Woodenwall")).Select(o => o.gameObject).ToArray();

		[Fact]
		public void LearningSpendsExperienceAndMovesTheRecipeElseShowsTheInsufficientPanel()
		{
			Start();
			Do("button Inventory", "wait 0.1", "click CanvasPlayer/InventoryMenu/LearnTab", "wait 0.1");
			// Sorted by experience: the garden bed (10) first, then the chest (20, level 1).
			ClickCell(Learn + "Recipes", 0);
			Assert.StartsWith(" Garden bed", Find(Learn + "RecipeInfo/Text").GetComponent<Text>().text);
			Do("click " + Learn + "RecipeInfo/Learn", "wait 0.1");
			Assert.Equal(990, Stats.experience);
			Assert.Equal(1, Count(Inv.inventoryRecepies, 407));
			Assert.Equal(0, Count(Inv.inventoryRecepiesAll, 407));
			Assert.True(Popup("+ Garden bed"));
			Assert.True(Heard("event:/Player/Craft"));

			// The list closes up: the chest is now first, and needs level 1.
			ClickCell(Learn + "Recipes", 0);
			Assert.StartsWith(" Chest", Find(Learn + "RecipeInfo/Text").GetComponent<Text>().text);
			// The chest's level check fails, so the insufficient panel opens and neither the
			// experience nor the recipe lists change.
			Do("click " + Learn + "RecipeInfo/Learn", "wait 0.1");
			Assert.True(Find("CanvasPlayer/InsufficientResources").activeInHierarchy);
			Assert.Equal(990, Stats.experience);
			Assert.Equal(0, Count(Inv.inventoryRecepies, 405));
			Assert.True(Heard("event:/Player/CraftCannot"));
		}

		[Fact]
		public void CraftingTakesTheIngredientsAndMakesOneItemElseTakesNothing()
		{
			Start();
			Give(2, 5);
			Give(3, 2);
			// The first recipe, the stone axe (id 200), takes 3 of item 2 and both of item 3 (5 →
			// 2 and 2 → 0) and gives 10 experience.
			Do("button Inventory", "wait 0.1", "click CanvasPlayer/InventoryMenu/CraftTab", "wait 0.1");
			ClickCell(Craft + "Recipes", 0);
			Do("click " + Craft + "RecipeInfo/Craft", "wait 0.1");
			Assert.Equal(1, Count(Inv.inventoryBackpack, 200));
			Assert.Equal(2, Count(Inv.inventoryBackpack, 2));
			Assert.Equal(0, Count(Inv.inventoryBackpack, 3));
			Assert.Equal(1010, Stats.experience);
			Assert.True(Popup("+ 1 Stone axe"));
			Assert.True(Popup("+ 10 exp."));

			// Not enough any more: nothing is taken and the cannot sound plays (it was unreachable).
			Do("click " + Craft + "RecipeInfo/Craft", "wait 0.1");
			Assert.Equal(1, Count(Inv.inventoryBackpack, 200));
			Assert.Equal(2, Count(Inv.inventoryBackpack, 2));
			Assert.True(Heard("event:/Player/CraftCannot"));
		}

		[Fact]
		public void AWorkbenchRecipeCraftsOnlyAtTheWorkbenchWhichOpensCrafting()
		{
			Start();
			Do("button Interact", "wait 1");
			Give(409, 1);
			Give(5, 2);
			Do("button Inventory", "wait 0.1", "click CanvasPlayer/InventoryMenu/CraftTab", "wait 0.1");
			// Recipe cell 6, which makes item 7 using item 5, does nothing away from the
			// workbench: no item 7, and both of item 5 are kept.
			ClickCell(Craft + "Recipes", 6);
			Do("click " + Craft + "RecipeInfo/Craft", "wait 0.1");
			Assert.Equal(0, Count(Inv.inventoryBackpack, 7));
			Assert.Equal(2, Count(Inv.inventoryBackpack, 5));

			// Walk to the workbench and use it.
			Do("button Inventory", "wait 0.1", "axis Horizontal -1", "wait 1.2", "axis Horizontal 0", "axis Vertical 1", "wait 1.3", "axis Vertical 0", "wait 0.2");
			Assert.Equal(EBIItemTechType.workbench, CGameManager.manager.playerInteraction.techLevelAround);
			Do("button Interact", "wait 0.2");
			Assert.True(Find(Craft + "Recipes").activeInHierarchy);
			ClickCell(Craft + "Recipes", 6);
			Do("click " + Craft + "RecipeInfo/Craft", "wait 0.1");
			// At the workbench the same recipe makes one item 7 and uses one item 5.
			Assert.Equal(1, Count(Inv.inventoryBackpack, 7));
			Assert.Equal(1, Count(Inv.inventoryBackpack, 5));
		}

		[Fact]
		public void BuildingFromRecipesPlacesAtTheMarkerCountsForTheQuestAndStaysAfterSaveAndLoad()
		{
			Load("MainMenu");
			// Continues the game in save slot 1, then adds quest 22 and 12 of item 2 before
			// building.
			Do("click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 3");
			CGameManager.manager.questDataBase.AddQuest(22);
			Give(2, 12);
			Do("click CanvasPlayer/Controls/BuildButton", "wait 0.1", "click CanvasPlayer/Placement/PlacingTab", "wait 0.1");
			ClickCell(Placing + "Recipes", 0);
			// Choosing the wall recipe puts a model with a collision checker under the marker's
			// content.
			Assert.NotNull(Find("Player/BuildMarker/Content").GetComponentInChildren<CBuildModeCollisionsChecker>());
			Do("click " + Placing + "Build", "wait 0.1");
			// The wall stands exactly at the marker content's position, costs 5 of item 2 (12 → 7)
			// and gives 20 experience.
			Vector3 at = Find("Player/BuildMarker/Content").transform.position;
			Assert.Equal(at, Assert.Single(Walls()).transform.position);
			Assert.Equal(7, Count(Inv.inventoryBackpack, 2));
			Assert.Equal(1020, Stats.experience);

			// The same spot is blocked by the new wall; the sea is no surface to build on. Nothing is spent.
			Do("click " + Placing + "Build", "wait 0.1");
			Assert.Equal("I can't build here.", Said());
			Do("click Worlds/WorldHome/Raft", "wait 0.1", "click " + Placing + "Build", "wait 0.1");
			Assert.Single(Walls());
			Assert.Equal(7, Count(Inv.inventoryBackpack, 2));
			Assert.False(CGameManager.manager.questDataBase.IsQuestDone(22));

			// After a click on the bunker exit the second wall goes up, and only with it is quest
			// 22 done.
			Do("click Worlds/WorldHome/Interiors/BunkerExit", "wait 0.1", "click " + Placing + "Build", "wait 0.1");
			Assert.Equal(2, Walls().Length);
			Assert.True(CGameManager.manager.questDataBase.IsQuestDone(22));

			// Saving to the menu and continuing slot 1 brings both walls back at their positions,
			// sorted by x, the second at (66, 0, 64).
			Do("click CanvasPlayer/Placement/Close", "wait 0.1", "click CanvasPlayer/Controls/SaveAndMenuButton", "wait 0.1",
				"click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 3");
			Assert.Equal(new[] { at, new Vector3(66, 0, 64) }, Walls().Select(w => w.transform.position).OrderBy(p => p.x));
		}

		const string Bag = "CanvasPlayer/InventoryWindow/Panel/Backpack/Viewport/Cell(Clone)", Box = "CanvasPlayer/InventoryWindow/Panel/Storage/StorageView/Viewport/Cell(Clone)";

		/// <summary>Builds the structure from the backpack, steps beside it, puts the items given into it and waits.</summary>
		BITemContainer BuildAndFill(int id, float wait, params (int id, int count)[] items)
		{
			// Gives one building item, places it from the first backpack cell, closes placement
			// and walks 0.4 s west so the player ends beside it and the openChest button shows.
			Give(id, 1);
			Do("click CanvasPlayer/Controls/BuildButton", "wait 0.1", "click CanvasPlayer/Placement/Building/Backpack/Viewport/Cell(Clone)", "wait 0.1",
				"click CanvasPlayer/Placement/Building/Place", "wait 0.1", "click CanvasPlayer/Placement/Close", "axis Horizontal -1", "wait 0.4", "axis Horizontal 0", "wait 0.2");
			Assert.True(Find("CanvasPlayer/openChest").activeSelf);
			Do("click CanvasPlayer/openChest", "wait 0.2");
			for (int i = 0; i < items.Length; i++)
			{
				Give(items[i].id, items[i].count);
				Do("drag " + Bag + " " + Box + "#" + (i + 1), "wait 0.1");
			}
			Do("wait " + wait);
			return Inv.nearestContainer;
		}

		[Fact]
		public void ABuiltChestTakesWoodFromTheBackpackAndKeepsItAfterSaveAndContinue()
		{
			Load("MainMenu");
			Do("click CanvasMenu/NewGame", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 2");
			// A chest (id 302) filled with 4 of item 2 still holds 4 after saving and continuing
			// slot 1.
			Assert.Equal(4, Count(BuildAndFill(302, 0.1f, (2, 4)), 2));
			Do("key Escape", "wait 0.2", "click CanvasPlayer/Controls/SaveAndMenuButton", "wait 0.1", "click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 1",
				"click CanvasPlayer/openChest", "wait 0.2");
			Assert.Equal(4, Count(Inv.nearestContainer, 2));
		}

		[Fact]
		public void ABuiltCampfireBurnsWoodAndCooksRawMeat()
		{
			Start();
			// A campfire (id 301) given 2 of item 2 and 1 of item 11 has, after 8 s, used both and
			// holds one item 14.
			BITemContainer fire = BuildAndFill(301, 8, (2, 2), (11, 1));
			Assert.Equal(0, Count(fire, 2));
			Assert.Equal(0, Count(fire, 11));
			Assert.Equal(1, Count(fire, 14));
		}

		[Fact]
		public void ABuiltGardenBedGrowsTheSeedPlantedInIt()
		{
			Start();
			// A garden bed (id 304) given 1 of item 13 and 2 of item 21 holds one item 12 after 52
			// s.
			Assert.Equal(1, Count(BuildAndFill(304, 52, (13, 1), (21, 2)), 12));
		}

		[Fact]
		public void ABuildingInBackpackSlotZeroIsPlaced()
		{
			Start();
			Give(300, 1);
			// Item 300 must land in backpack slot 0, the case under test; placing it from cell 0
			// leaves one wall and none of item 300.
			Assert.Equal(300, Inv.inventoryBackpack.Content[0].id);
			Do("click CanvasPlayer/Controls/BuildButton", "wait 0.1");
			ClickCell("CanvasPlayer/Placement/Building/Backpack", 0);
			Do("click CanvasPlayer/Placement/Building/Place", "wait 0.1");
			Assert.Single(Walls());
			Assert.Equal(0, Count(Inv.inventoryBackpack, 300));
		}

		[Fact]
		public void EachTabOpensItsWindowRaisesItselfAndShowsItsCaption()
		{
			Start();
			Do("button Inventory", "wait 0.1");
			CUIInventoryMenu m = CGameManager.manager.uiInventoryMenu;
			// Each tuple names a tab, the window it must open and the caption it shows, or null
			// where the caption is left as it was.
			foreach (var (tab, window, caption) in new[] { ("CraftTab", "InventoryWindow/Craft", "Craft"), ("LearnTab", "Learn", "Learn"),
				("QuestsTab", "Quests", "Quests"), ("PetsTab", "Pets", "Pets"), ("ShopTab", "Store", "Shop"), ("Backpack", "InventoryWindow/Panel/Inventory", "Backpack"),
				("StatsTab", "StatsPanel", null), ("LibraryTab", "Library", null), ("ClothesTab", "Clothes", null) })
			{
				Do("click CanvasPlayer/InventoryMenu/" + tab, "wait 0.1");
				Assert.True(Find("CanvasPlayer/" + window).activeInHierarchy, window);
				// Only Button children count: the clicked tab sits raised at y 10, every other tab
				// at 0.
				foreach (Transform b in m.transform)
					if (b.GetComponent<Button>() != null)
						Assert.Equal(b.name == tab ? 10f : 0f, b.localPosition.y);
				// Stats, library and clothes have no caption of their own: the last one stays.
				if (caption != null)
					Assert.Equal(caption, m.descriptionText.text);
			}
		}
	}
}
