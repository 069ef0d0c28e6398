// Survival: hunger and thirst, damage, death and respawn, experience, fuel, boosters and the stats buttons.
using System;
using System.Linq;
using Newtonsoft.Json;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class SurvivalTests : GameTest
	{
		static CPlayerStats Stats => CGameManager.manager.playerStats;
		static CPlayerStatsParameters P => Stats.parameters;
		static string Speech() => Find("Player/Speech/Bubble/Text").GetComponent<Text>().text;
		/// <summary>
		/// This is the bar's sizeDelta.x. Bars track their stat one to one, so food 98 gives a
		/// width of 98.
		/// </summary>
		static float Width(string path) => ((RectTransform)Find(path).transform).sizeDelta.x;

		[Fact]
		public void TimeLowersFoodAndWaterAndEatingRaisesThem()
		{
			Load(WorldScene.Name);
			Do("wait 60");
			Assert.InRange(P.foodCurrent, 97.9f, 98.1f);   // day 1: 2 food and 3 water a minute
			Assert.InRange(P.waterCurrent, 96.9f, 97.1f);
			Assert.InRange(Width("CanvasPlayer/Stats/Food"), 97.9f, 98.1f);
			// Eat(1) takes food from 98 to 99. Water(50) would take water from 97 to 147, but the
			// bar stops at 100.
			Stats.Eat(1);
			Stats.Water(50);
			Do("wait 1");
			Assert.InRange(Width("CanvasPlayer/Stats/Food"), 98.9f, 99.1f);
			Assert.InRange(Width("CanvasPlayer/Stats/Water"), 99.9f, 100f);
			// Setting food to 15 and waiting 20 s brings out the hunger line.
			P.foodCurrent = 15;
			Do("wait 20");
			Assert.Equal("I'm hungry.", Speech());
		}

		[Fact]
		public void HardModeDrainsAndHurtsTwiceAsFast()
		{
			Load("MainMenu");
			Do("click CanvasMenu/NewGame", "click MAINMENU/SavesMenu/Slot1", "wait 1");
			// Hard mode is switched on after the slot has loaded. Over 60 s it drains 4 food and 6
			// water, twice the base 2 and 3, and a 10 hit shows as 20.
			CMainMenu.Instance.isHardmode = true;
			float food = P.foodCurrent, water = P.waterCurrent;
			Do("wait 60");
			Assert.InRange(food - P.foodCurrent, 3.9f, 4.1f);
			Assert.InRange(water - P.waterCurrent, 5.9f, 6.1f);
			Stats.TakeDamage(new CDamage(10, new GameObject("Zombie")));
			Assert.Equal("- 20 ", Find("CanvasPlayer/Stats/StatsText").GetComponent<Text>().text);
		}

		[Fact]
		public void AVestTakenWhereItLiesAndWornByDoubleClickDividesAHit()
		{
			Load(WorldScene.Name);
			Do("wait 1");
			// The player is moved onto the vest's spot and Interact picks it up. Clicking the
			// first clothes cell twice counts as a double click and wears it.
			CGameManager.manager.playerObjectTransform.position = new Vector3(50, 0, 67);
			Do("wait 1", "button Interact", "wait 2", "key I", "wait 0.2", "click CanvasPlayer/InventoryMenu/ClothesTab", "wait 0.2");
			Do("click CanvasPlayer/Clothes/ClothesView/Viewport/Cell(Clone)", "wait 0.2", "click CanvasPlayer/Clothes/ClothesView/Viewport/Cell(Clone)", "wait 0.2");
			Assert.Equal(701, CGameManager.manager.playerInventory.inventoryVest.Content[0].id);
			Stats.TakeDamage(new CDamage(15, new GameObject("Zombie")));
			Assert.Equal("- 10 ", Find("CanvasPlayer/Stats/StatsText").GetComponent<Text>().text);   // 15 / 1.5
		}

		[Fact]
		public void StarvingPlayerDiesDropsLootAndRespawnsAtTheSafePoint()
		{
			Load(WorldScene.Name);
			Do("wait 2");
			BITemContainer backpack = CGameManager.manager.playerInventory.inventoryBackpack;
			// The first ten backpack slots become single id 3 items, so the split between backpack
			// and loot can be counted.
			for (int i = 0; i < 10; i++)
			{
				backpack.Content[i].id = 3;
				backpack.Content[i].count = 1;
			}
			CGameManager.manager.playerObjectTransform.position = new Vector3(70, 0, 70);
			P.foodCurrent = P.waterCurrent = 0;
			Do("wait 11");
			Assert.True(Find("CanvasPlayer/DeathScreen").activeSelf);
			// The loot container is found among scene roots by its name prefix, and it sits where
			// the player died.
			BITemContainer loot = Engine.Roots.First(g => g.name.StartsWith("LootDropContainer")).GetComponent<BITemContainer>();
			Assert.Equal(new Vector3(70, 0, 70), loot.transform.position);
			int dropped = Array.FindAll(loot.Content, s => s.id == 3).Length;
			Assert.Equal(10 - dropped, Array.FindAll(backpack.Content, s => s.id == 3).Length);
			// Between 1 and 9 of the 10 items drop: some, never all, never none. The two sides
			// always add up to 10.
			Assert.InRange(dropped, 1, 9);
			// Seven more seconds end the death screen. The player is back at (62, 0, 64) with 80
			// health and about 50 food, and quest 2 is done.
			Do("wait 7");
			Assert.False(Find("CanvasPlayer/DeathScreen").activeSelf);
			Assert.Equal(new Vector3(62, 0, 64), CGameManager.manager.playerObjectTransform.position);
			Assert.Equal(80, P.healthCurrent, 0);
			Assert.InRange(P.foodCurrent, 49, 50);
			Assert.Equal("Alive again...", Speech());
			Assert.True(CGameManager.manager.questDataBase.IsQuestDone(2));
		}

		[Fact]
		public void AfterADeathTheHouseDoorLeadsOutToTheBunkerExitWhereTheRainFalls()
		{
			Load(WorldScene.Name);
			// A rain chance of 1 makes rain certain. The 200 hit kills, and after 5 s the player
			// is indoors at the safe point.
			CGameManager.manager.dayNightCycle.rainChance = 1;
			Stats.TakeDamage(new CDamage(200, new GameObject("Zombie")));
			Do("wait 5");
			Assert.Equal(new Vector3(62, 0, 64), CGameManager.manager.playerObjectTransform.position);
			Do("wait 120");
			// Two minutes later no rain particles play while the player is inside.
			Assert.False(CGameManager.manager.weather.rainParticleSystem.isPlaying);
			// A short step left and Interact go through the door to (66, 0, 64). There the player
			// is outdoors and the rain plays.
			Do("axis Horizontal -1", "wait 0.5", "axis Horizontal 0", "button Interact", "wait 0.5");
			Assert.Equal(new Vector3(66, 0, 64), CGameManager.manager.playerObjectTransform.position);
			Assert.False(CGameManager.manager.dayNightCycle.isInHouse);
			Assert.True(CGameManager.manager.weather.rainParticleSystem.isPlaying);
		}

		[Fact]
		public void AfterQuest18TheKilledPlayerRespawnsAtHomeWithFullerStats()
		{
			Load(WorldScene.Name);
			CQuestDataBase quests = CGameManager.manager.questDataBase;
			// With quest 18 added and completed, death sends the player to homePosition with 95
			// health and about 95 food, instead of 80 and 50.
			quests.AddQuest(18, false);
			quests.QuestComplete(18, false);
			P.homePosition = new Vector3(50, 0, 52);
			Stats.TakeDamage(new CDamage(200, new GameObject("Zombie")));
			Do("wait 5");
			Assert.Equal(new Vector3(50, 0, 52), CGameManager.manager.playerObjectTransform.position);
			Assert.Equal(95, P.healthCurrent, 0);
			Assert.InRange(P.foodCurrent, 94, 95);
		}

		[Fact]
		public void DeathAwayFromHomeTakesThePlayerHomeToTheSafePoint()
		{
			Load("MainMenu");
			Do("click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 3");
			// The travel map moves the player to the Swamp. Starving there brings the player back
			// to the Home world's safe point within 15 s, with the death flag cleared.
			Do("click CanvasPlayer/Controls/TravelMapButton", "wait 0.1", "click CanvasPlayer/TravelMap/Swamp", "wait 0.1",
				"click CanvasPlayer/TravelMap/Description/Travel", "wait 3");
			Assert.Equal("Swamp", CGameManager.manager.world.worldName);
			P.foodCurrent = P.waterCurrent = 0;
			Do("wait 15");
			Assert.Equal("Home", CGameManager.manager.world.worldName);
			Assert.Equal(new Vector3(62, 0, 64), CGameManager.manager.playerObjectTransform.position);
			Assert.False(Stats.death);
		}

		[Fact]
		public void AHitLowersHealthAndWornClothesSoftenItAndWear()
		{
			Load(WorldScene.Name);
			GameObject zombie = new GameObject("Zombie");
			Stats.TakeDamage(new CDamage(30, zombie));
			// With nothing worn, a 30 hit shows "- 30 ", and after 3 s both health and the bar
			// read 70.
			Assert.Equal("- 30 ", Find("CanvasPlayer/Stats/StatsText").GetComponent<Text>().text);
			Do("wait 3");
			Assert.Equal(70, P.healthCurrent, 0);
			Assert.Equal(70, Width("CanvasPlayer/Stats/Health"), 0);

			CPlayerInventory inventory = CGameManager.manager.playerInventory;
			CGameManager.manager.objectsCollection.FillItemParameters(700, inventory.inventoryHat.Content[0]);    // 1.2
			BIItem vest = inventory.inventoryVest.Content[0];
			CGameManager.manager.objectsCollection.FillItemParameters(701, vest);   // 1.5
			// The vest's durability is set to 50 so its wear can be read.
			vest.durability = vest.durabilityCurrent = 50;
			Stats.TakeDamage(new CDamage(36, zombie));
			Do("wait 3");
			Assert.Equal(50, P.healthCurrent, 0);   // 36 / 1.8
			// The vest loses 36 (50 to 14), the full raw hit, even though health loses only 20.
			Assert.Equal(14, vest.durabilityCurrent, 0);
			Stats.TakeDamage(new CDamage(80, zombie));   // 44 after the clothes
			// At 50 health, the softened 44 is not fatal, and the bubble shows the pain line.
			Assert.Equal("Ouch! That hurt!", Speech());
		}

		[Fact]
		public void ExperienceRaisesTheLevelPaysDiamondsAndFillsTheBar()
		{
			Load(WorldScene.Name);
			Stats.AddExperience(1000);
			// An award of 1000 reaches level 1, shows it on the NewLevel panel and pays 2
			// diamonds.
			Assert.Equal(1, P.level);
			Assert.Equal("1", Find("CanvasPlayer/NewLevel/Level").GetComponent<Text>().text);
			Assert.Equal("2", Find("CanvasPlayer/Stats/Diamonds").GetComponent<Text>().text);
			Do("wait 0.1");
			Assert.Contains("sound: event:/UI/LevelUp", output);
			Stats.AddExperience(400);   // half of level 1's 800
			// A width of 345 for half the level means the full XP bar is 690 wide.
			Assert.Equal(345, Width("CanvasPlayer/Stats/XP"), 1);
			// AccountExp keeps the running total of both awards, 1000 + 400.
			Assert.Equal(1400, PlayerPrefs.GetInt("AccountExp"));
		}

		[Fact]
		public void LeftoverExperienceIsMeasuredAgainstTheNewLevel()
		{
			Load(WorldScene.Name);
			Stats.AddExperience(1000);
			Stats.AddExperience(1700);   // 800 for level 2, 900 of level 2's 1600 left
			Assert.Equal(2, P.level);
			Assert.Equal(900, P.experienceFromLastLevelUp);
		}

		/// <summary>The world with its last fuel count hoursAgo hours ago, after the first fuel pass (3 s).</summary>
		void FuelAfter(double hoursAgo, int fuel, int wood)
		{
			Load(WorldScene.Name);
			// The last tick is stored as a JSON-serialized date, backdated by hoursAgo. Wood
			// stacks up to 10, so the 5 used below fit in one slot.
			Stats.lastTickTimeDate = JsonConvert.SerializeObject(DateTime.Now.AddHours(-hoursAgo));
			Stats.fuelCurrent = fuel;
			if (wood > 0)
				Stats.fuelStation.itemContainer.PutItem(new BIItem { id = 2, count = wood, stackMaxSize = 10 });
			Do("wait 3.5");
		}

		int Wood() => Stats.fuelStation.itemContainer.CountItems(new BIItem { id = 2 });

		[Fact]
		public void FuelAccruesForTheRealTimePassed()
		{
			FuelAfter(2, 50, 0);
			Do("click CanvasPlayer/Controls/TravelMapButton", "wait 0.1");
			// Two hours at 4 per hour add 8 to 50, which gives "58/100".
			Assert.Equal("58/100", Find("CanvasPlayer/TravelMap/Fuel").GetComponent<Text>().text);
			Assert.Equal("+ 4", Find("CanvasPlayer/TravelMap/FuelPerHour").GetComponent<Text>().text);
			// The countdown reads 60 right after a pass. Backdating the tick 45 minutes leaves 14
			// to 15.
			Assert.Equal(60, Stats.GetMinutesTillFuelUpdateTime());   // just counted
			Stats.lastTickTimeDate = JsonConvert.SerializeObject(DateTime.Now.AddMinutes(-45));
			Assert.InRange(Stats.GetMinutesTillFuelUpdateTime(), 14, 15);
		}

		[Fact]
		public void WithNoStoredTickTheFirstFuelPassStoresTheCurrentTime()
		{
			Load(WorldScene.Name);
			// A default date counts as no stored tick. The pass adds nothing and writes today's
			// date, and the expected prefix includes the JSON opening quote.
			Stats.lastTickTimeDate = JsonConvert.SerializeObject(default(DateTime));
			Stats.fuelCurrent = 50;
			Do("wait 3.5");
			Assert.Equal(50, Stats.fuelCurrent);
			Assert.StartsWith("\"" + DateTime.Now.ToString("yyyy-MM-dd"), Stats.lastTickTimeDate);
		}

		[Fact]
		public void WoodPutIntoTheStationGivesFourTimesTheRateAndAFuelledStationDoublesIt()
		{
			Load(WorldScene.Name);
			CPlayerInventory inventory = CGameManager.manager.playerInventory;
			// Three of id 2 go in quickbar slot 0. A 2 s diagonal down and left reaches the
			// station, and the first quickbar cell is dragged onto its first storage cell.
			inventory.inventoryQuickbar.PutItem(new BIItem(CGameManager.manager.objectsCollection.GetItemById(2)) { count = 3 }, 0);
			inventory.inventoryQuickbar.UpdateUI();
			Do("axis Horizontal -1", "axis Vertical -1", "wait 2", "axis Horizontal 0", "axis Vertical 0", "wait 0.5",
				"click CanvasPlayer/openChest", "wait 0.5");
			Engine.Drag(Find("CanvasPlayer/Quickbar/QuickbarView/Viewport").transform.GetChild(0).gameObject,
				Find("CanvasPlayer/InventoryWindow/Panel/Storage/StorageView/Viewport").transform.GetChild(0).gameObject);
			Do("wait 0.5");
			Assert.Equal(3, Wood());
			Stats.lastTickTimeDate = JsonConvert.SerializeObject(DateTime.Now.AddHours(-2));
			Stats.fuelCurrent = 10;
			Do("wait 11");
			// Two fuelled hours at 16, four times the base 4, take 10 to 42 and burn one wood
			// each, 3 to 1. The rate label shows 8 while the station is fuelled.
			Assert.Equal(10 + 2 * 16, Stats.fuelCurrent);
			Assert.Equal(1, Wood());
			Assert.Equal(8, Stats.fuelPerHour);
		}

		[Fact]
		public void NearTheCapTheStationStillCoversTheHoursThatFit()
		{
			FuelAfter(5, 60, 5);
			Assert.Equal(100, Stats.fuelCurrent);
			Assert.Equal(3, Wood());   // 40 free: two station hours of 16
		}

		[Fact]
		public void BoostersBoughtUnderEightDaysAgoAreOnAtStart()
		{
			// The dates are written before each reload so the boosters are checked at start.
			// Bought 7.5 and 1 days ago, they give a rate of 20, and 500 experience reaches level
			// 1, where the other tests need 1000.
			PlayerPrefs.SetString("BoosterBoughtTime", DateTime.Now.AddDays(-7.5).ToString());
			PlayerPrefs.SetString("BoosterExperienceBoughtTime", DateTime.Now.AddDays(-1).ToString());
			FuelAfter(0, 0, 0);
			Assert.Equal(20, Stats.fuelPerHour);
			Stats.AddExperience(500);
			Assert.Equal(1, P.level);

			// At 8.5 and 9 days both boosters have lapsed. The rate falls back to 4 and 500
			// experience leaves level 0.
			PlayerPrefs.SetString("BoosterBoughtTime", DateTime.Now.AddDays(-8.5).ToString());
			PlayerPrefs.SetString("BoosterExperienceBoughtTime", DateTime.Now.AddDays(-9).ToString());
			FuelAfter(0, 0, 0);
			Assert.Equal(4, Stats.fuelPerHour);
			Stats.AddExperience(500);
			Assert.Equal(0, P.level);
		}

		[Fact]
		public void StatsButtonShowsTheRoundedValueForOneAndAHalfSeconds()
		{
			Load(WorldScene.Name);
			P.healthCurrent = 63.6f;
			// 63.6 rounds to "64". The value replaces the icon for 1.5 s, and then the icon
			// returns.
			Do("click CanvasPlayer/Stats/healthButton", "wait 0.1");
			Assert.Equal("64", Find("CanvasPlayer/Stats/healthButton/Value").GetComponent<Text>().text);
			Assert.True(Find("CanvasPlayer/Stats/healthButton/Value").activeSelf);
			Assert.False(Find("CanvasPlayer/Stats/healthButton/Icon").activeSelf);
			Do("wait 1.5");
			Assert.False(Find("CanvasPlayer/Stats/healthButton/Value").activeSelf);
			Assert.True(Find("CanvasPlayer/Stats/healthButton/Icon").activeSelf);
		}
	}
}
