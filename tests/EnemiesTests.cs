// Enemies and world events: zombies and wolves that sense, chase, hit, stagger, die and drop loot; the horde and the
// bunker waves; day and night; the weather.
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class EnemiesTests : GameTest
	{
		static CGameManager GM => CGameManager.manager;
		static float Health => GM.playerStats.parameters.healthCurrent;
		static Vector3 At(string path) => Find(path).transform.position;
		static void Hit(GameObject enemy, float damage) => enemy.SendMessage("TakeDamage", new CDamage(damage, GM.playerObject));
		/// <summary>The clock at the given hour of the first day, as a save restores it.</summary>
		static void Hour(float h) => GM.dayNightCycle.timeFromGameStart = (h - GM.dayNightCycle.startHour) * GM.dayNightCycle.dayLength / 24f - Time.timeSinceLevelLoad;
		int Started(string path) => output.Count(l => l == "sound: " + path);

		[Fact]
		public void AQuietCrouchingPlayerIsNotNoticedButARunningOneIsHeardChasedAndHit()
		{
			Load(WorldScene.Name);
			Hour(22);
			Do("wait 1", "button Crouch", "axis Vertical 1", "wait 3", "axis Vertical 0", "wait 3");
			Assert.Equal(new Vector3(64, 0, 86), At("Worlds/WorldHome/Zombie"));
			Assert.Equal(100, Health);
			// Running at night 16 u away: heard. The zombie comes at 1.5 times its speed and hits.
			Do("button Crouch", "wait 0.1", "hold LeftShift", "axis Vertical 1", "wait 1.2", "axis Vertical 0", "release LeftShift", "wait 2");
			Assert.Equal(3f, Find("Worlds/WorldHome/Zombie").GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
			Assert.Equal(1, Started("event:/Music/Danger"));
			Do("wait 6");
			Assert.InRange(Vector3.Distance(At("Worlds/WorldHome/Zombie"), At("Player")), 0, 2.2f);
			Assert.True(Health < 100);
			Assert.True(Started("event:/Zombie/Attack") > 0);
		}

		[Fact]
		public void ByDayTheZombieIsSlowerAndAWalkingPlayerIsOnlyNoticedPointBlank()
		{
			Load(WorldScene.Name);
			Do("wait 1", "hold LeftShift", "axis Vertical 1", "wait 1.2", "axis Vertical 0", "release LeftShift", "wait 3");
			Assert.Equal(new Vector3(64, 0, 86), At("Worlds/WorldHome/Zombie"));
			Do("axis Vertical 1", "wait 2.9", "axis Vertical 0", "wait 3");
			Assert.Equal(2f, Find("Worlds/WorldHome/Zombie").GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
			Assert.True(Health < 100);
		}

		/// <summary>At night the field zombie 21 u off sees a player running across its view, unless the player holds a torch.</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AtNightALightHidesTheRunningPlayerFromTheZombiesSight(bool torch)
		{
			Load(WorldScene.Name);
			Do("wait 2");
			if (torch)
			{
				BIItem item = new BIItem(GM.objectsCollection.GetItemById(1)) { count = 1 };
				GM.playerInventory.inventoryQuickbar.PutItem(item, 0);
				Do("button QuickBar1", "wait 0.6");
			}
			Hour(23);
			// Far from the stations' burning fires (their light would hide the player too); the zombie looks north across the run.
			GameObject z = Find("Worlds/WorldHome/FieldZombie");
			GM.playerObjectTransform.position = new Vector3(50, 0, 70);
			Do("wait 0.5", "hold LeftShift", "axis Horizontal -1", "wait 1.2", "axis Horizontal 0", "release LeftShift", "wait 3");
			Assert.Equal(!torch, z.transform.position.z > 50);
		}

		[Fact]
		public void WithoutADayNightCycleTheZombieStillHearsTheRunningPlayerAndComes()
		{
			Load(WorldScene.Name);
			Do("wait 1");
			// A world without the day and night cycle: the zombie senses as at night.
			GM.dayNightCycle = null;
			Do("hold LeftShift", "axis Vertical 1", "wait 1.2", "axis Vertical 0", "release LeftShift", "wait 3");
			Assert.NotEqual(new Vector3(64, 0, 86), At("Worlds/WorldHome/Zombie"));
		}

		/// <summary>The horde's zombies come from the prefab, each rolling its model type on Awake: the model shown wears its own skin.</summary>
		[Fact]
		public void ASpawnedZombiesRolledModelWearsItsOwnSkin()
		{
			Load(WorldScene.Name);
			Do("wait 1");
			CAIZombie[] zombies = Enumerable.Range(0, 6).Select(_ => Object.Instantiate(Resources.Load<GameObject>("Enemies/Zombie")).GetComponent<CAIZombie>()).ToArray();
			Assert.Contains(zombies, z => z.parameters.type == 1);
			foreach (CAIZombie z in zombies)
				Assert.Equal("ZombieSkin" + z.parameters.type, z.graphicModels[z.parameters.type].GetComponent<Renderer>().material.mainTexture.name);
		}

		[Fact]
		public void AKilledZombieShowsItsBarDropsLootGivesExperienceAndCountsForTheHunterQuest()
		{
			Load(WorldScene.Name);
			Do("wait 2");
			GM.questDataBase.AddQuest(21, false);
			GameObject z = Find("Worlds/WorldHome/Zombie");
			Hit(z, 60);
			Assert.Equal("Zombie", Find("CanvasPlayer/EnemyHealthBar/Name").GetComponent<Text>().text);
			Assert.Equal(0.4f, Find("CanvasPlayer/EnemyHealthBar/Bar").transform.localScale.x, 3);
			int xp = GM.playerStats.parameters.experience;
			Hit(z, 60);
			Assert.Equal(xp + 10, GM.playerStats.parameters.experience);
			Assert.Equal(2, GM.questDataBase.questsActive.Single(q => q.id == 21).killedCounter);
			int[] drops = Engine.Roots.Select(r => r.GetComponent<CPickableItem>()).Where(p => p != null && p.transform.position.z > 80).Select(p => p.itemId).ToArray();
			Assert.Contains(11, drops);
			Assert.Contains(801, drops);
			Do("wait 4");
			Assert.False(Find("CanvasPlayer/EnemyHealthBar").activeSelf);
			Hit(z, 60);
			Assert.Equal(xp + 10, GM.playerStats.parameters.experience);
		}

		[Fact]
		public void AHardHitStaggersTheZombieForTheWholeStaggerTime()
		{
			Load(WorldScene.Name);
			Do("wait 2");
			Hit(Find("Worlds/WorldHome/Zombie"), 25);
			// The next tick comes within 1 s; then 15 points of stagger, one a 0.1 s tick (alarmed): about 1.7 s more.
			Do("wait 2.3");
			Assert.True(Find("Worlds/WorldHome/Zombie/Stun").activeSelf);
			Do("wait 0.6");
			Assert.False(Find("Worlds/WorldHome/Zombie/Stun").activeSelf);
		}

		[Fact]
		public void AWolfHearsTheRunningPlayerBitesItAndDiesIntoMeat()
		{
			Load(WorldScene.Name);
			Do("wait 1", "hold LeftShift", "axis Vertical -1", "wait 2", "axis Vertical 0", "release LeftShift", "wait 4");
			Assert.True(Health < 100);
			Assert.True(Started("event:/Wolf/Bite") > 0);
			int xp = GM.playerStats.parameters.experience;
			Hit(Find("Worlds/WorldHome/Wolf"), 100);
			Assert.Equal(xp + 10, GM.playerStats.parameters.experience);
			CPickableItem meat = Engine.Roots.Select(r => r.GetComponent<CPickableItem>()).Single(p => p != null && p.itemId == 11);
			Assert.Equal(2, meat.itemCount);
			Do("wait 8");
			Assert.Null(Find("Worlds/WorldHome/Wolf"));
		}

		[Fact]
		public void HittingAnUnawareWolfCountsItAsSpottedSoItsDeathLeavesTheOthersCounted()
		{
			Load(WorldScene.Name);
			Do("wait 1");
			GameObject wolf = Find("Worlds/WorldHome/Wolf");
			// The hit alarms the wolf and, within 30 u, the field zombie and the pigeon.
			Hit(wolf, 10);
			Assert.Equal(3, GM.dayNightCycle.spottedEnemies);
			Hit(wolf, 100);
			Assert.Equal(2, GM.dayNightCycle.spottedEnemies);
		}

		[Fact]
		public void DayTurnsToNightAndBackOnTheClockAndTheDayCountRises()
		{
			Load(WorldScene.Name);
			Do("wait 1");
			Assert.Equal("08:02", Find("CanvasPlayer/Clock/Time").GetComponent<Text>().text);
			Hour(20.9f);
			Do("wait 3");
			Assert.True(GM.dayNightCycle.IsNight());
			Hour(23.9f);
			Do("wait 3");
			Assert.Equal(2, GM.dayNightCycle.currentDay);
			Assert.StartsWith("00:0", Find("CanvasPlayer/Clock/Time").GetComponent<Text>().text);
			Hour(24 + 6);
			Do("wait 0.1");
			Assert.False(GM.dayNightCycle.IsNight());
		}

		[Fact]
		public void TheBunkerQuestsWavesComeOutsideWithTheirMessagesAndTheLastOneEndsTheQuest()
		{
			Load(WorldScene.Name);
			Do("wait 2");
			Find("QUEST_BASE").SendMessage("AddQuest", "20");
			string Message() => Find("CanvasPlayer/QuestInfoMessage/Text").GetComponent<Text>().text;
			bool skin1 = false;
			foreach ((string message, int count) in new[] { ("Zombies are coming! Hold the bunker!", 4), ("The first wave is beaten. More are coming!", 6), ("The second wave is beaten. The last one is coming!", 8) })
			{
				Do("wait 2.5");
				Assert.Equal(message, Message());
				CGameEventZombieHorde horde = GM.gameEventManager.GetComponentInChildren<CGameEventZombieHorde>();
				Vector3 from = horde.transform.position;
				Assert.True(Vector3.Distance(from, At("Player")) > 30);
				Do("wait 1.1");
				// The marker drifts toward the player; the map's custom marker follows it.
				Assert.True(Vector3.Distance(horde.transform.position, At("Player")) < Vector3.Distance(from, At("Player")) || count > 4);
				Assert.Equal(from, GM.mapDrawer.mapCustomMarkerObject.transform.position);
				// Where the wave starts is random, so how long it drifts before it lands: wait until its zombies come.
				for (int i = 0; i < 30 && !Engine.Roots.Any(r => r.name == "Zombie(Clone)"); i++)
					Do("wait 1");
				GameObject[] zombies = Engine.Roots.Where(r => r.name == "Zombie(Clone)").ToArray();
				Assert.Equal(count, zombies.Length);
				skin1 |= zombies.Any(z => z.transform.Find("Model/Skin1").gameObject.activeSelf);
				foreach (GameObject z in zombies)
					Hit(z, 500);
				Assert.True(GM.questDataBase.IsQuestActive(20));
				Do("wait 1.1");
				Assert.True(horde == null);
				foreach (GameObject z in zombies)
					Object.Destroy(z);
			}
			Do("wait 2.5");
			Assert.Equal("The bunker is safe!", Message());
			Assert.True(GM.questDataBase.IsQuestDone(20));
			Assert.True(skin1);
		}

		[Fact]
		public void TheBunkerQuestSoundsTheAlarmAndTheBunkersInsideCalmsIt()
		{
			Load(WorldScene.Name);
			Do("wait 2");
			Find("QUEST_BASE").SendMessage("AddQuest", "20");
			Do("wait 0.1");
			Assert.Equal(1, Started("event:/Music/Danger"));
			Do("wait 2.5", "click CanvasPlayer/NewQuest/Close", "wait 0.1");
			Assert.Equal(23, GM.dayNightCycle.spottedEnemies);
			// Down the hatch: a second later its light comes on, and the count winds down to nothing in two seconds.
			Do("axis Vertical -1", "wait 2", "axis Vertical 0", "wait 3.5");
			Assert.Equal(0, GM.dayNightCycle.spottedEnemies);
			GM.dayNightCycle.EnemySpotted();
			Assert.Equal(0, GM.dayNightCycle.spottedEnemies);
		}

		[Fact]
		public void CrossingTheQuietBunkerHatchSoundsNoAlarmAndLeavesTheWolfsAlarmToSound()
		{
			Load(WorldScene.Name);
			Do("wait 1", "axis Vertical -1", "wait 2.5", "axis Vertical 0", "wait 4");
			Assert.True(Find("BunkerHatch/BunkerLight").activeSelf);
			Assert.Equal(0, Started("event:/Music/Danger"));
			// On south to the wolf, away from the hatch: its lock no longer holds.
			Do("hold LeftShift", "axis Vertical -1", "wait 1.5", "axis Vertical 0", "release LeftShift", "wait 4");
			Assert.Equal(1, Started("event:/Music/Danger"));
		}

		[Fact]
		public void TheHordesMarkerCountsDownAndItsZombiesComeForThePlayerOnlyWhenNear()
		{
			Load(WorldScene.Name);
			Do("wait 2");
			CGameEventZombieHorde horde = Object.Instantiate(GM.gameEventManager.gameEventsBase[0], GM.gameEventManager.transform) as CGameEventZombieHorde;
			horde.transform.position = new Vector3(64, 0, 80);
			horde.countDown = 3;
			// The player is near, but nothing comes before the countdown ends; the map's custom marker sits on the horde.
			Do("wait 2.5");
			Assert.Equal(0, Engine.Roots.Count(r => r.name == "Zombie(Clone)"));
			Assert.Equal(new Vector3(64, 0, 80), GM.mapDrawer.mapCustomMarkerObject.transform.position);
			Do("wait 2");
			Assert.Equal(4, Engine.Roots.Count(r => r.name == "Zombie(Clone)"));
			Do("wait 10");
			Assert.True(Health < 100);
		}

		[Fact]
		public void RainStartsAndStopsWithTheWeather()
		{
			Load(WorldScene.Name);
			GM.dayNightCycle.rainChance = 1;
			Do("wait 121");
			Assert.Equal(EWeatherStates.rain, GM.dayNightCycle.weatherCurrent);
			Assert.True(GM.weather.rainParticleSystem.isPlaying && GM.weather.rainDropsParticleSystem.isPlaying);
			Assert.Equal(1, Started("event:/Ambience/Weather"));
			GM.dayNightCycle.rainChance = 0;
			Do("wait 120");
			Assert.Equal(EWeatherStates.none, GM.dayNightCycle.weatherCurrent);
			Assert.False(GM.weather.rainParticleSystem.isPlaying);
		}
	}
}
