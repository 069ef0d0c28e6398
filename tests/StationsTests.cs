// Chests, the lock-pick game and the stations (J8): open and take all, picking a lock, campfire, pot, furnace, water
// collector, fishing net, garden box, the special item spawners, and the slips mended on those paths.
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class StationsTests : GameTest
	{
		/// <summary>
		/// This is the viewport of the open container's storage view. Its GetChild(0) is the first
		/// shown slot, and drags aim at its Cell(Clone).
		/// </summary>
		const string Storage = "CanvasPlayer/InventoryWindow/Panel/Storage/StorageView/Viewport";

		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts from a freshly loaded
		/// world scene with a 0.3 s settle before any input is sent.
		/// </summary>
		public StationsTests() { Load(WorldScene.Name); Do("wait 0.3"); }

		CPlayerInventory Inv => CGameManager.manager.playerInventory;
		/// <summary>
		/// Each call looks the station up again by name under Worlds/WorldHome, so a component that
		/// was switched off and on is still found.
		/// </summary>
		static BITemContainer Box(string name) => Find("Worlds/WorldHome/" + name).GetComponent<BITemContainer>();
		/// <summary>
		/// The probe item carries only an id, so the counts below are keyed on item ids alone.
		/// </summary>
		static int Count(BITemContainer c, int id) => c.CountItems(new BIItem { id = id });
		static string Text(string path) => Find(path).GetComponent<Text>().text;

		/// <summary>Walks along the axes from where the player stands (4 units a second).</summary>
		void Walk(float vertical, float horizontal)
		{
			// Each axis is held at the sign of the distance for distance/4 seconds and then
			// released. For example, Walk(-6, 0) holds Vertical at -1 for 1.5 s. Vertical runs
			// before horizontal, so Walk(-6, 4) traces an L rather than a diagonal.
			if (vertical != 0)
				Do("axis Vertical " + System.Math.Sign(vertical), "wait " + System.Math.Abs(vertical) / 4f, "axis Vertical 0");
			if (horizontal != 0)
				Do("axis Horizontal " + System.Math.Sign(horizontal), "wait " + System.Math.Abs(horizontal) / 4f, "axis Horizontal 0");
			// The closing wait lets buttons that depend on the player's position, such as
			// openChest, update before the next step reads them.
			Do("wait 0.3");
		}

		/// <summary>Lifts the pin under the pick and tries it after the given seconds.</summary>
		void Pin(float tryAfter) => Do("axis Vertical 1", "wait 0.1", "axis Vertical 0", "wait " + tryAfter, "button AttackShort", "wait 0.1");

		/// <summary>
		/// This is the shared start of the lock tests. It walks 6 down to the plain chest, opens
		/// it, takes everything and closes it with Escape. That leaves the backpack holding the
		/// chest's items, including the three of id 7 the lock game counts, before the player steps
		/// over to the locked chest.
		/// </summary>
		void TakeAllFromChest()
		{
			Walk(-6, 0);
			Do("click CanvasPlayer/openChest", "wait 0.2", "click CanvasPlayer/InventoryWindow/Panel/Storage/TakeAll", "wait 0.2", "key Escape", "wait 0.2");
		}

		[Fact]
		public void NearAChestTheOpenButtonShowsItsItemsAndTakeAllMovesThemToTheBackpack()
		{
			// The player spawns out of range, so the open button starts hidden.
			Assert.False(Find("CanvasPlayer/openChest").activeSelf);
			Walk(-6, 0);
			Assert.True(Find("CanvasPlayer/openChest").activeSelf);
			Do("click CanvasPlayer/openChest", "wait 0.2");
			// The first storage slot mirrors the chest's first stack: its sprite and its counter
			// text.
			Assert.Equal("Wood", Find(Storage).transform.GetChild(0).Find("Contents").GetComponent<Image>().sprite.name);
			Assert.Equal("5", Find(Storage).transform.GetChild(0).Find("Counter").GetComponent<Text>().text);
			Do("click CanvasPlayer/InventoryWindow/Panel/Storage/TakeAll", "wait 0.2");
			Assert.Equal(5, Count(Inv.inventoryBackpack, 2));
			Assert.Equal(3, Count(Inv.inventoryBackpack, 7));
			// Id 500 is counted in the quest inventory, not the backpack, so Take All routes that
			// item separately.
			Assert.Equal(1, Count(Inv.inventoryQuest, 500));
			Assert.Equal(0, Count(Box("Chest"), 2));
			// Leaving hides the button.
			Do("key Escape", "wait 0.2");
			// Escape closes the window before the walk 4 back up, which takes the player out of
			// the chest's range.
			Walk(4, 0);
			Assert.False(Find("CanvasPlayer/openChest").activeSelf);
		}

		[Fact]
		public void BesideAnOpenCampfireTheBackpackFeedsItWoodAndCloseLeavesIt()
		{
			// The backpack gets 5 of id 2 first, so its first cell has a stack to drag. Walk(-6,
			// 4) then goes down and right to the campfire.
			Inv.Additem(new BIItem(CGameManager.manager.objectsCollection.GetItemById(2)) { count = 5 });
			Walk(-6, 4);
			Do("click CanvasPlayer/openChest", "wait 0.2", "drag CanvasPlayer/InventoryWindow/Panel/Backpack/Viewport/Cell(Clone) " + Storage + "/Cell(Clone)", "wait 0.2");
			Assert.Equal(0, Count(Inv.inventoryBackpack, 2));
			// The campfire starts with 2 of id 2 and may burn one while this runs. That gives 2 +
			// 5 - 1 = 6 at least, so the count is bounded rather than pinned.
			Assert.True(Count(Box("Campfire"), 2) >= 6);
			Do("click CanvasPlayer/InventoryWindow/Panel/Close", "wait 0.2");
			// Close hides the whole InventoryWindow, not just the storage panel.
			Assert.False(Find("CanvasPlayer/InventoryWindow").activeSelf);
		}

		[Fact]
		public void APickedLockOpensTheChestAndAMissCostsAPick()
		{
			TakeAllFromChest();
			// Four units left of the plain chest is the locked chest, where only the pick button
			// is offered.
			Walk(0, -4);
			Assert.True(Find("CanvasPlayer/picklockChest").activeSelf);
			Assert.False(Find("CanvasPlayer/openChest").activeSelf);
			// The 1.2 s wait gives the lock UI and its help panel time to appear.
			Do("click CanvasPlayer/picklockChest", "wait 1.2");
			Assert.True(Find("CanvasPlayer/LockerHelp").activeSelf);
			Assert.Equal("Move left (A)", Text("CanvasPlayer/LockerUI/HintMoveLeft"));
			Assert.Equal("Open the lock (Left Mouse)", Text("CanvasPlayer/LockerUI/HintLock"));
			// Dismissing the help stores LockerHelp = 1, the same value the next two tests preset
			// to skip the panel.
			Do("click CanvasPlayer/LockerHelp/DontShowAgain", "wait 0.1");
			Assert.Equal(1, PlayerPrefs.GetInt("LockerHelp"));
			// The counter shows a leading space before the first miss (" 3") and none after ("2").
			Assert.Equal(" 3", Text("CanvasPlayer/LockerUI/Lockpicks"));
			// Tried while still high: a miss drops the pin and takes a pick.
			Pin(0.6f);
			Assert.Equal("2", Text("CanvasPlayer/LockerUI/Lockpicks"));
			// The backpack's id 7 count falls in step with the on-screen counter, 3 to 2.
			Assert.Equal(2, Count(Inv.inventoryBackpack, 7));
			CLocker locker = Inv.locker;
			// Waiting 1.8 s before the try is the timing that sets the pin under the pick (slider
			// 0).
			Pin(1.8f);
			Assert.True(locker.sliders[0].locked);
			// Each pass moves the pick one slot right with a 0.2 s tap, so lockpickPosition reads
			// 1, 2 and 3, and that slot's pin is set. Four pins in all, counting slot 0.
			for (int i = 1; i < 4; i++)
			{
				Do("axis Horizontal 1", "wait 0.2", "axis Horizontal 0", "wait 0.2");
				Assert.Equal(i, locker.lockpickPosition);
				Pin(1.8f);
			}
			// After the last pin, 1.2 s lets the lock UI close itself and the chest's open button
			// take its place.
			Do("wait 1.2");
			Assert.False(Find("CanvasPlayer/LockerUI").activeSelf);
			Assert.True(Find("CanvasPlayer/openChest").activeSelf);
			Do("click CanvasPlayer/openChest", "wait 0.2");
			Assert.Equal(3, Count(Box("LockedChest"), 801));
			// The note spawner put in a translated note.
			BIItem note = System.Array.Find(Box("LockedChest").Content, i => i.id == 26);
			Assert.Equal("The key is under the old oak.", note.textNote);
		}

		[Fact]
		public void WithNoPicksLeftTheGameClosesAndTheHelpStaysAwayOnceDismissed()
		{
			PlayerPrefs.SetInt("LockerHelp", 1);
			TakeAllFromChest();
			Walk(0, -4);
			Do("click CanvasPlayer/picklockChest", "wait 1.2");
			Assert.False(Find("CanvasPlayer/LockerHelp").activeSelf);
			// Three misses at 0.6 s spend all three picks, which the backpack's id 7 count
			// reaching 0 confirms.
			for (int i = 0; i < 3; i++)
				Pin(0.6f);
			Assert.Equal(0, Count(Inv.inventoryBackpack, 7));
			// With no picks left, the game shuts itself after 1.2 s and the chest stays locked.
			Do("wait 1.2");
			Assert.False(Find("CanvasPlayer/LockerUI").activeSelf);
			Assert.True(Find("Worlds/WorldHome/LockedChest").GetComponent<CChestContainer>().locked);
		}

		[Fact]
		public void WithoutAnOpenSoundAPickedLockStillOpens()
		{
			PlayerPrefs.SetInt("LockerHelp", 1);
			// The open sound event is blanked before the lock game starts. The same four-pin run
			// must still unlock the chest.
			Inv.locker.FMODEvent_sound_open = "";
			TakeAllFromChest();
			Walk(0, -4);
			Do("click CanvasPlayer/picklockChest", "wait 1.2");
			Pin(1.8f);
			for (int i = 1; i < 4; i++)
			{
				Do("axis Horizontal 1", "wait 0.2", "axis Horizontal 0", "wait 0.2");
				Pin(1.8f);
			}
			Do("wait 1.2");
			Assert.False(Find("CanvasPlayer/LockerUI").activeSelf);
			Assert.False(Find("Worlds/WorldHome/LockedChest").GetComponent<CChestContainer>().locked);
		}

		[Fact]
		public void TheQuestSpawnerGivesNothingOnceTheQuestIsDone()
		{
			// Quest 18 is marked done before the player walks up. The chest then holds no id 500,
			// unlike the first test, where one lands in the quest inventory.
			CGameManager.manager.questDataBase.QuestDone(18);
			Walk(-6, 0);
			Assert.Equal(0, Count(Box("Chest"), 500));
		}

		[Fact]
		public void ACampfireBurnsOneFuelACycleKeepsFoodWhileLitAndGoesOut()
		{
			Walk(-6, 4);
			Do("click CanvasPlayer/openChest", "wait 1");
			// At first the campfire holds 2 of id 2 and its Fire child is active.
			Assert.Equal(2, Count(Box("Campfire"), 2));
			Assert.True(Find("Worlds/WorldHome/Campfire/Fire").activeSelf);
			// After 5 s one unit is gone, which is one fuel per burn cycle.
			Do("wait 5");
			Assert.Equal(1, Count(Box("Campfire"), 2));
			// Lit, it is a fridge: the meat keeps its freshness while the chest's berries spoil.
			Do("key Escape", "wait 0.2", "click CanvasPlayer/openChest", "wait 0.2");
			// While lit, the meat's durability is still exactly 300.
			Assert.Equal(300f, System.Array.Find(Box("Campfire").Content, i => i.id == 11).durabilityCurrent);
			// The chest's food update is called directly, so its berries age now, in contrast to
			// the lit campfire.
			Box("Chest").UpdateFoodDurability();
			Assert.True(System.Array.Find(Box("Chest").Content, i => i.id == 10).durabilityCurrent < 595f);
			// Twelve more seconds burn the last unit. The fire object goes inactive and the
			// container stops acting as a fridge.
			Do("wait 12");
			Assert.Equal(0, Count(Box("Campfire"), 2));
			Assert.False(Find("Worlds/WorldHome/Campfire/Fire").activeSelf);
			Assert.False(Box("Campfire").isContainterFridge);
		}

		[Fact]
		public void ThePotCooksTheFurnaceSmeltsTheNetFishesAndTheCollectorFillsOnlyInRain()
		{
			Do("wait 12");
			// After 12 s with no input, the pot has made one id 14 and has 3 of id 11 left. The
			// new item starts at durability 600.
			Assert.Equal(1, Count(Box("CampfirePot"), 14));
			Assert.Equal(3, Count(Box("CampfirePot"), 11));
			Assert.Equal(600f, System.Array.Find(Box("CampfirePot").Content, i => i.id == 14).durabilityCurrent);
			Assert.Equal(2, Count(Box("Furnace"), 5));
			Assert.Equal(6, Count(Box("Furnace"), 4));
			Assert.Equal(2, Count(Box("FishingNet"), 15));
			// The collector's 3 of id 20 are still unconverted in dry weather.
			Assert.Equal(3, Count(Box("WaterCollector"), 20));
			// Forcing rain for 6 s turns one id 20 into one id 21, so 3 becomes 2 + 1.
			CGameManager.manager.dayNightCycle.weatherCurrent = EWeatherStates.rain;
			Do("wait 6");
			Assert.Equal(1, Count(Box("WaterCollector"), 21));
			Assert.Equal(2, Count(Box("WaterCollector"), 20));
		}

		[Fact]
		public void SwitchedOffAndOnThePotAndFurnaceCatchUpOnceABurn()
		{
			// Both stations are off for 20 s. The counts are read straight after SetActive(true)
			// with no wait, so the missed burns must be settled by the time activation returns.
			GameObject pot = Find("Worlds/WorldHome/CampfirePot"), furnace = Find("Worlds/WorldHome/Furnace");
			pot.SetActive(false);
			furnace.SetActive(false);
			Do("wait 20");
			pot.SetActive(true);
			furnace.SetActive(true);
			// Five lit burns: the pot cooks every second one (2), the furnace converts on each (5).
			Assert.Equal(0, Count(Box("CampfirePot"), 2));
			Assert.Equal(2, Count(Box("CampfirePot"), 14));
			Assert.Equal(2, Count(Box("CampfirePot"), 11));
			Assert.Equal(5, Count(Box("Furnace"), 5));
			Assert.Equal(3, Count(Box("Furnace"), 4));
		}

		/// <summary>
		/// The net's case walks 6 up and 4 right, and the collector's case walks 6 up only.
		/// </summary>
		[Theory]
		[InlineData("FishingNet", 4)]
		[InlineData("WaterCollector", 0)]
		public void TheNetsAndCollectorsProgressBarGoesOnAfterThePlayerStepsAwayAndBack(string station, float east)
		{
			GameObject box = Find("Worlds/WorldHome/" + station);
			Walk(6, east);
			Do("click CanvasPlayer/openChest", "wait 0.2", "key Escape", "wait 0.2");
			// A station carries one of these two components. Unity's null test on the net picks
			// the net's bar, or otherwise the collector's. The coroutine runs on the station's
			// CChestContainer with a 10 s length.
			CFishingGrid net = box.GetComponent<CFishingGrid>();
			CWaterCollector collector = box.GetComponent<CWaterCollector>();
			box.GetComponent<CChestContainer>().StartCoroutine(net ? net.FishingProgressBar1(10f) : collector.WaterCollectingProgressBar1(10f));
			Text counter = Inv.biUIInventoryContainer.progressBar.progressCounter;
			// The first step reads 1.0 %.
			Assert.Equal("1.0 %", counter.text);
			// Away from the station while the bar waits, then back before its last step.
			Walk(-4, 0);
			Do("wait 1");
			Walk(4, 0);
			Do("wait 5");
			// The bar still ends at exactly 100.0 %, although the player left range while it was
			// running.
			Assert.Equal("100.0 %", counter.text);
		}

		[Fact]
		public void ANetAndAFurnaceKeepTheirContentsThroughSaveAndContinue()
		{
			Load("MainMenu");
			// The 12 s wait lets the net and the furnace produce before the counts are taken. The
			// check on the next line keeps the save comparison from passing on zeros.
			Do("click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 12");
			int fish = Count(Box("FishingNet"), 15), ore = Count(Box("Furnace"), 4), ingots = Count(Box("Furnace"), 5);
			Assert.True(fish > 0 && ingots > 0);
			// Save and Menu, then Continue into the same slot. After only 0.5 s the loaded counts
			// must match the ones taken before saving.
			Do("click CanvasPlayer/Controls/SaveAndMenuButton", "wait 0.1", "click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 0.5");
			Assert.Equal(fish, Count(Box("FishingNet"), 15));
			Assert.Equal(ore, Count(Box("Furnace"), 4));
			Assert.Equal(ingots, Count(Box("Furnace"), 5));
		}

		[Fact]
		public void AGardenGrowsASeedWithWaterToACropWhichRotsAndTakingItResetsTheBox()
		{
			CGardenBox garden = Find("Worlds/WorldHome/GardenBox").GetComponent<CGardenBox>();
			Do("wait 2");
			// At 2 s the box holds one seed (id 13) and one water (id 20).
			Assert.Equal(1, Count(Box("GardenBox"), 13));
			Assert.Equal(1, Count(Box("GardenBox"), 20));
			Do("wait 10");
			// At 12 s the small plant model is shown.
			Assert.True(Find("Worlds/WorldHome/GardenBox/PlantSmall").activeSelf);
			Do("wait 24");
			// At 36 s the ripe crop (id 12) is in the box, the Carrot model is shown and the plant
			// is tinted healthy.
			Assert.Equal(1, Count(Box("GardenBox"), 12));
			Assert.True(Find("Worlds/WorldHome/GardenBox/Carrot").activeSelf);
			Assert.Equal(garden.plantHealthyColor, garden.plants[0].plantRenderer.sharedMaterial.GetColor("_Color"));
			Do("wait 12");
			// Twelve seconds later, id 12 is replaced by one id 28 and the tint turns rotten.
			Assert.Equal(0, Count(Box("GardenBox"), 12));
			Assert.Equal(1, Count(Box("GardenBox"), 28));
			Assert.Equal(garden.plantRottenColor, garden.plants[0].plantRenderer.sharedMaterial.GetColor("_Color"));
			// Taking the rotten crop out empties the box, which plants the next seed.
			Walk(6, 8);
			// The 2 s wait after Take All gives the box time to reset.
			Do("click CanvasPlayer/openChest", "wait 0.2", "click CanvasPlayer/InventoryWindow/Panel/Storage/TakeAll", "wait 2");
			Assert.Equal(1, Count(Inv.inventoryBackpack, 28));
			Assert.Equal(0, Count(Box("GardenBox"), 13));
			Assert.False(Find("Worlds/WorldHome/GardenBox/Carrot").activeSelf);
		}

		[Fact]
		public void ARottenBoxKeepsItsWaterAndASmallToRipeCropIsTintedHealthy()
		{
			CGardenBox garden = Find("Worlds/WorldHome/GardenBox").GetComponent<CGardenBox>();
			// A 3 s state step, an 8 s ripe step and skipping the big stage speed up the cycle.
			// Four of id 21 are added so the water count can be watched.
			garden.stateChangeSpeed = 3f;
			garden.ripteStateChangeSpeed = 8f;
			garden.plants[0].isNeedBigState = false;
			Box("GardenBox").PutItem(new BIItem(CGameManager.manager.objectsCollection.GetItemById(21)) { count = 4 });
			Do("wait 22");
			Assert.Equal(1, Count(Box("GardenBox"), 28));
			// The id 21 count is read once the crop has rotted and again 10 s later, and it must
			// not change.
			int water = Count(Box("GardenBox"), 21);
			Do("wait 10");
			Assert.Equal(water, Count(Box("GardenBox"), 21));
			// The rotten food taken away, the second seed grows small → ripe, tinted healthy again.
			Box("GardenBox").TakeItem(new BIItem { id = 28, count = 1 });
			Box("GardenBox").UpdateUI();
			Do("wait 12");
			// Twelve seconds after the rotten crop is taken, a ripe id 12 is back and the tint is
			// healthy again.
			Assert.Equal(1, Count(Box("GardenBox"), 12));
			Assert.Equal(garden.plantHealthyColor, garden.plants[0].plantRenderer.sharedMaterial.GetColor("_Color"));
		}
	}
}
