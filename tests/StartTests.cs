// J1: the main menu's save slots, new game, save and menu, load, delete, travel between worlds with fuel, the island.
using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests start from the main menu, play through save slots and the travel map, and check the
	/// game manager, save files on disk and slot labels.
	/// </summary>
	public class StartTests : GameTest
	{
		static CGameManager GM => CGameManager.manager;
		/// <summary>
		/// Read through GM on each use, so it follows the current player object.
		/// </summary>
		static Vector3 PlayerAt => GM.playerObject.transform.position;
		/// <summary>
		/// Builds the slot folder path, e.g. Slot(1) gives dataDir/Saves/Save_01.
		/// </summary>
		string Slot(int n) => Path.Combine(dataDir, "Saves", "Save_0" + n);
		static string SlotText(int n, string text) => Find("MAINMENU/SavesMenu/Slot" + n + "/" + text).GetComponent<Text>().text;

		/// <summary>From the menu's Continue, a click on the slot (an empty one starts a new game).</summary>
		void PlaySlot(int n)
		{
			// The menu is loaded only when no CMainMenu exists, which is the case after
			// Engine.Reset; otherwise the existing one is used.
			if (CMainMenu.Instance == null)
				Load("MainMenu");
			Do("click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot" + n, "wait 3");
		}

		/// <summary>
		/// Ends with the slot list open, so callers click a slot directly afterwards.
		/// </summary>
		void SaveAndMenu() => Do("click CanvasPlayer/Controls/SaveAndMenuButton", "wait 0.1", "click CanvasMenu/Continue", "wait 0.1");

		/// <summary>
		/// Opens the map and selects the world without travelling, so the description can be
		/// checked before the Travel button is clicked.
		/// </summary>
		void Travel(string world) => Do("click CanvasPlayer/Controls/TravelMapButton", "wait 0.1", "click CanvasPlayer/TravelMap/" + world, "wait 0.1");

		/// <summary>
		/// Three of id 2, used as a marker stack that should survive or vanish with the save.
		/// </summary>
		static BIItem Wood() => new BIItem(GM.objectsCollection.GetItemById(2)) { count = 3 };

		[Fact]
		public void NewGameInAnEmptySlotStartsTheMainWorldAndSavesIt()
		{
			Load("MainMenu");
			Do("click CanvasMenu/Continue", "wait 0.1");
			// All five slots read "empty" before any game has been played.
			Assert.All(Enumerable.Range(1, 5), n => Assert.Equal("empty", SlotText(n, "World")));

			Do("click MAINMENU/SavesMenu/Slot1", "wait 3");
			Assert.NotNull(GM);
			Assert.False(GM.uiLoadingScreen.activeSelf);
			Assert.True(GM.uiQuickbarContainer.activeSelf && GM.playerControlUI.activeSelf);
			Assert.True(GM.world.GetSurfaceColorAt(PlayerAt) > 0);
			// The main world is saved with worldID 0 and its own quick_WorldHome.zip.
			Assert.Contains("\"worldID\":0", File.ReadAllText(Path.Combine(Slot(1), "info.json")));
			Assert.True(File.Exists(Path.Combine(Slot(1), "quick_WorldHome.zip")));
		}

		[Fact]
		public void ANewGameKeepsItsFuelTickWithTheDate()
		{
			PlaySlot(1);
			// lastTickTimeDate starts with a double quote followed by today's date in yyyy-MM-dd
			// form.
			Assert.StartsWith("\"" + System.DateTime.Now.ToString("yyyy-MM-dd"), GM.playerStats.lastTickTimeDate);
		}

		[Fact]
		public void SaveAndMenuThenLoadingTheSlotGivesTheGameBack()
		{
			PlaySlot(1);
			Do("axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "wait 0.1");
			Vector3 stood = PlayerAt;
			GM.playerInventory.Additem(Wood());
			SaveAndMenu();
			Assert.Equal("Home", SlotText(1, "World"));
			Assert.Equal("1", SlotText(1, "Days"));

			Do("click MAINMENU/SavesMenu/Slot1", "wait 3");
			// The loaded position equals the saved one exactly, and the stack of three is back in
			// the backpack.
			Assert.Equal(stood, PlayerAt);
			Assert.Contains(GM.playerInventory.inventoryBackpack.Content, i => i.id == 2 && i.count == 3);
		}

		[Fact]
		public void TakenLootStaysGoneAfterLoadingTheSlot()
		{
			PlaySlot(1);
			// 1.75 s east and Interact take Pickup2; after the reload it stays gone while
			// Pickup201 remains.
			Do("axis Horizontal 1", "wait 1.75", "axis Horizontal 0", "button Interact", "wait 3");
			SaveAndMenu();
			Do("click MAINMENU/SavesMenu/Slot1", "wait 3");
			Assert.Null(Find("Worlds/WorldHome/Pickup2"));
			Assert.NotNull(Find("Worlds/WorldHome/Pickup201"));
		}

		[Fact]
		public void DeletingASlotEmptiesItAndKeepsTheOthers()
		{
			PlaySlot(1);
			SaveAndMenu();
			Do("click MAINMENU/SavesMenu/Slot2", "wait 3");
			SaveAndMenu();

			// Deleting slot 1 removes its folder and hides its Delete button; slot 2's label and
			// save file are untouched.
			Do("click MAINMENU/SavesMenu/Delete1", "wait 0.1");
			Assert.Equal("empty", SlotText(1, "World"));
			Assert.False(Directory.Exists(Slot(1)));
			Assert.False(Find("MAINMENU/SavesMenu/Delete1").activeSelf);
			Assert.Equal("Home", SlotText(2, "World"));
			Assert.True(File.Exists(Path.Combine(Slot(2), "quick_WorldHome.zip")));
		}

		[Fact]
		public void NewGameOnATakenSlotAsksFirstThenStartsAfresh()
		{
			PlaySlot(1);
			GM.playerInventory.Additem(Wood());
			SaveAndMenu();
			// New Game on a taken slot opens SureToOverride and keeps the menu instead of
			// starting.
			Do("click MAINMENU/SavesMenu/Back", "click CanvasMenu/NewGame", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 0.1");
			Assert.True(Find("MAINMENU/SureToOverride").activeSelf);
			Assert.NotNull(Find("CanvasMenu"));

			Do("click MAINMENU/SureToOverride/Yes", "wait 3");
			// After Yes the game is new, so the saved stack is not in the backpack.
			Assert.DoesNotContain(GM.playerInventory.inventoryBackpack.Content, i => i.id == 2);
		}

		[Fact]
		public void TravelPaysFuelLoadsTheWorldAndHomeIsFoundAsLeft()
		{
			PlaySlot(1);
			Vector3 home = PlayerAt;
			Travel("Ruins");
			// Ruins costs 60 and shows red with BuyFuel and no Travel button; Swamp's 20 is yellow
			// with the tank at 50/100.
			Assert.Equal("<color=red>60</color>", Find("CanvasPlayer/TravelMap/Description/Fuel").GetComponent<Text>().text);
			Assert.True(Find("CanvasPlayer/TravelMap/Description/BuyFuel").activeSelf);
			Assert.False(Find("CanvasPlayer/TravelMap/Description/Travel").activeSelf);

			Travel("Swamp");
			Assert.Equal("50/100", Find("CanvasPlayer/TravelMap/Fuel").GetComponent<Text>().text);
			Assert.Equal(": size 300x20", Show.Describe(Find("CanvasPlayer/TravelMap/FuelBar")));
			Assert.Equal("<color=yellow>20</color>", Find("CanvasPlayer/TravelMap/Description/Fuel").GetComponent<Text>().text);
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			Assert.Equal("Swamp", GM.world.worldName);
			// 50 − 20 leaves 30 after the Swamp trip, and the player lands 3 units along z from
			// the boat.
			Assert.Equal(30, GM.playerStats.fuelCurrent);
			GameObject boat = Find("GameLevel/Boat(Clone)");
			Assert.Equal(boat.transform.position + new Vector3(0, 0, 3), PlayerAt);
			Assert.True(File.Exists(Path.Combine(Slot(1), "quick_WorldSwamp.zip")));

			Travel("Home");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			Assert.Equal("Home", GM.world.worldName);
			// Back home the player stands exactly where they left.
			Assert.Equal(home, PlayerAt);
		}

		[Fact]
		public void AfterATripAndAQuitTheSlotLoadsTheWorldArrivedIn()
		{
			PlaySlot(1);
			Travel("Swamp");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			Travel("Home");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			// Reset and Setup stand for quitting and restarting, so the slot has to be read from
			// disk.
			Engine.Reset();
			Host.Setup();
			PlaySlot(1);
			Assert.Equal("Home", SlotText(1, "World"));
			Assert.Equal("Home", GM.world.worldName);
			// Fuel is still 30: the Swamp leg cost 20 and the Home leg left it unchanged.
			Assert.Equal(30, GM.playerStats.fuelCurrent);
		}

		[Fact]
		public void TravelFindsTheChosenWorldByItsIdWhereverTheManagerListsIt()
		{
			// A scene whose manager lists Swamp (id 1) last and Ruins (id 2) second.
			Engine.RegisterScene(WorldScene.Name, () =>
			{
				WorldScene.Load();
				CWorldsManagerItem[] worlds = Find("WorldsManager").GetComponent<CWorldsManager>().worlds;
				(worlds[1], worlds[2]) = (worlds[2], worlds[1]);
			});
			PlaySlot(1);
			Travel("Swamp");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			Assert.Equal("Swamp", GM.world.worldName);
			// Swamp's world object is active and 20 fuel was charged, so the world was found by id
			// despite the swapped order.
			Assert.True(Find("Worlds/WorldSwamp").activeSelf);
			Assert.Equal(30, GM.playerStats.fuelCurrent);
		}

		[Fact]
		public void BuyFuelOnTheTravelMapBuysAFullTankAndCloses()
		{
			PlaySlot(1);
			// Five diamonds are given so the full tank can be bought, after which fuel reads 100.
			GM.playerInventory.AddDiamondReward(5);
			Travel("Ruins");
			Do("click CanvasPlayer/TravelMap/Description/BuyFuel", "wait 0.1", "click CanvasPlayer/EnergyShop/FuelTank/Buy", "wait 0.1");
			Assert.Equal(100, GM.playerStats.fuelCurrent);
			Do("click CanvasPlayer/EnergyShop/Close", "wait 0.1");
			Assert.False(GM.worldsManager.uiEnergyShop.activeSelf);
		}

		[Fact]
		public void ANonPersistentWorldIsEnteredAfreshEachTime()
		{
			PlaySlot(1);
			// Fuel is set to 100 before each Ruins trip so the cost of 60 is covered twice.
			GM.playerStats.fuelCurrent = 100;
			Travel("Ruins");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			Vector3 landed = PlayerAt;
			// The player is moved 4 units in x and z before leaving; landing again on the first
			// spot shows nothing of the visit was kept.
			GM.playerObject.transform.position = landed + new Vector3(4, 0, 4);
			Travel("Home");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			GM.playerStats.fuelCurrent = 100;
			Travel("Ruins");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			Assert.Equal("Ruins", GM.world.worldName);
			Assert.Equal(landed, PlayerAt);
		}

		[Fact]
		public void AfterADeathAbroadThePlayerWakesAtTheSafePointOnceOnly()
		{
			PlaySlot(1);
			Travel("Swamp");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			CMainMenu.Instance.isPlayerWasDead = true;   // as CPlayerStats' death outside the home world does
			GM.worldsManager.ChangingWorld(0);
			Do("wait 3");
			// The flag puts the player at the safe point inside the house; the next Swamp trip
			// lands elsewhere, so it acts once.
			Assert.Equal(GM.worldsManager.defaultSafePointTransform.position, PlayerAt);
			Assert.True(GM.dayNightCycle.isInHouse);

			Travel("Swamp");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			Assert.Equal("Swamp", GM.world.worldName);
			Assert.NotEqual(GM.worldsManager.defaultSafePointTransform.position, PlayerAt);
		}

		[Fact]
		public void AWorldWithoutAVehicleStillFinishesLoading()
		{
			PlaySlot(1);
			Travel("Swamp");
			Do("click CanvasPlayer/TravelMap/Description/Travel");
			CGameLevelBase old = Find("GameLevel")?.GetComponent<CGameLevelBase>();
			// Steps single frames until the GameLevel component differs from the old one, so the
			// new level exists before its vehicles are replaced.
			while (Find("GameLevel")?.GetComponent<CGameLevelBase>() == old)
				Engine.Frame();
			// A one-element array holds a single null entry; loading must still finish with the
			// map texts hidden.
			Find("GameLevel")?.GetComponent<CGameLevelBase>().vehicles = new GameObject[1];
			Do("wait 3");
			Assert.Equal("Swamp", GM.world.worldName);
			Assert.False(GM.uiLoadingMapTexts.activeSelf);
		}

		[Fact]
		public void TheIslandKeepsTheInventoryAndLeavingReturnsToTheMainWorld()
		{
			PlaySlot(1);
			Vector3 stood = PlayerAt;
			GM.playerInventory.Additem(Wood());
			Do("click CanvasPlayer/Controls/IslandButton", "wait 3");
			Assert.NotNull(Find("GameLevel").GetComponent<CGameLevelIsland>());
			// On the island the main menu object is inactive, and leaving reactivates it.
			Assert.False(CMainMenu.Instance.gameObject.activeSelf);
			// The same landing rule as travel: 3 units along z from the boat.
			Assert.Equal(Find("GameLevel/Boat(Clone)").transform.position + new Vector3(0, 0, 3), PlayerAt);
			Assert.True(GM.world.GetSurfaceColorAt(PlayerAt) > 0);
			Assert.Contains(GM.playerInventory.inventoryBackpack.Content, i => i.id == 2 && i.count == 3);

			Do("click CanvasPlayer/Controls/LeaveButton", "wait 3");
			Assert.NotNull(Find("GameLevel")?.GetComponent<CGameLevelBase>());
			Assert.True(CMainMenu.Instance.gameObject.activeSelf);
			Assert.Equal(stood, PlayerAt);
			Assert.Contains(GM.playerInventory.inventoryBackpack.Content, i => i.id == 2 && i.count == 3);
		}

		[Fact]
		public void GameOverOnTheIslandEmptiesTheBackpackInThePlayersSave()
		{
			PlaySlot(1);
			GM.playerInventory.Additem(Wood());
			Do("click CanvasPlayer/Controls/IslandButton", "wait 3");
			// Calls the game-over event directly instead of dying; leaving then shows the backpack
			// emptied.
			Find("GameLevel").GetComponent<CGameLevelIsland>().GameOverEvent();
			Do("click CanvasPlayer/Controls/LeaveButton", "wait 3");
			Assert.DoesNotContain(GM.playerInventory.inventoryBackpack.Content, i => i.id == 2);
		}

		[Fact]
		public void ADeathOnTheIslandEndsInItsGameOver()
		{
			PlaySlot(1);
			GM.playerInventory.Additem(Wood());
			Do("click CanvasPlayer/Controls/IslandButton", "wait 3");
			// No workbench and no scientist show the island level replaced the home world.
			Assert.Null(Find("WorldChristmasIsland/Workbench"));
			Assert.Null(Find("Scientist"));
			// 200 damage, then 5 s for the death screen before GameOver and Leave; no logged line
			// may mention Exception.
			GM.playerStats.TakeDamage(new CDamage(200, new GameObject("Zombie")));
			Do("wait 5", "click CanvasPlayer/DeathScreen/GameOver", "click CanvasPlayer/Controls/LeaveButton", "wait 3");
			Assert.DoesNotContain(output, l => l.Contains("Exception"));
			Assert.DoesNotContain(GM.playerInventory.inventoryBackpack.Content, i => i.id == 2);
		}

		[Fact]
		public void AnUnreadableSaveSaysSoAndTheGameGoesOn()
		{
			PlaySlot(1);
			SaveAndMenu();
			// Overwrites the home save with text that is not a zip before loading it.
			File.WriteAllText(Path.Combine(Slot(1), "quick_WorldHome.zip"), "not a zip");
			Do("click MAINMENU/SavesMenu/Slot1", "wait 3");
			// The oops panel shows, the loading screen is gone and the controls stay active.
			Assert.True(GM.uiOopsSavesAreDeleted.activeSelf);
			Assert.False(GM.uiLoadingScreen.activeSelf);
			Assert.True(GM.playerControlUI.activeSelf);
		}

		[Fact]
		public void OnceTheMainLineIsDoneTheMenuStartsAGamePlusInHardMode()
		{
			PlaySlot(1);
			GM.questDataBase.QuestComplete(9, false);   // the main line's last quest writes "QuesMaintLineDone"
			SaveAndMenu();
			// GamePlus starts in the empty slot 2, which gets a GamePlusChest.
			Do("click MAINMENU/SavesMenu/Back", "click CanvasMenu/GamePlus", "wait 0.1", "click MAINMENU/SavesMenu/Slot2", "wait 3");
			Assert.NotNull(Find("GamePlusChest(Clone)"));
			GM.playerStats.TakeDamage(new CDamage(10, new GameObject("Zombie")));
			// 10 damage shows as "- 20 ", twice the hit, in hard mode.
			Assert.Equal("- 20 ", Find("CanvasPlayer/Stats/StatsText").GetComponent<Text>().text);
		}
	}
}
