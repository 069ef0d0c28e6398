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
		static float Width(string path) => ((RectTransform)Find(path).transform).sizeDelta.x;

		[Fact]
		public void TimeLowersFoodAndWaterAndEatingRaisesThem()
		{
			Load(WorldScene.Name);
			Do("wait 60");
			Assert.InRange(P.foodCurrent, 97.9f, 98.1f);   // day 1: 2 food and 3 water a minute
			Assert.InRange(P.waterCurrent, 96.9f, 97.1f);
			Assert.InRange(Width("CanvasPlayer/Stats/Food"), 97.9f, 98.1f);
			Stats.Eat(1);
			Stats.Water(50);
			Do("wait 1");
			Assert.InRange(Width("CanvasPlayer/Stats/Food"), 98.9f, 99.1f);
			Assert.InRange(Width("CanvasPlayer/Stats/Water"), 99.9f, 100f);
		}

		[Fact]
		public void HardModeDrainsTwiceAsFast()
		{
			Load("MainMenu");
			Do("click CanvasMenu/NewGame", "click MAINMENU/SavesMenu/Slot1", "wait 1");
			CMainMenu.Instance.isHardmode = true;
			float food = P.foodCurrent, water = P.waterCurrent;
			Do("wait 60");
			Assert.InRange(food - P.foodCurrent, 3.9f, 4.1f);
			Assert.InRange(water - P.waterCurrent, 5.9f, 6.1f);
		}

		[Fact]
		public void StarvingPlayerDiesDropsLootAndRespawnsAtTheSafePoint()
		{
			Load(WorldScene.Name);
			Do("wait 2");
			BITemContainer backpack = CGameManager.manager.playerInventory.inventoryBackpack;
			for (int i = 0; i < 10; i++)
			{
				backpack.Content[i].id = 3;
				backpack.Content[i].count = 1;
			}
			CGameManager.manager.playerObjectTransform.position = new Vector3(70, 0, 70);
			P.foodCurrent = P.waterCurrent = 0;
			Do("wait 11");
			Assert.True(Find("CanvasPlayer/DeathScreen").activeSelf);
			BITemContainer loot = Engine.Roots.First(g => g.name.StartsWith("LootDropContainer")).GetComponent<BITemContainer>();
			Assert.Equal(new Vector3(70, 0, 70), loot.transform.position);
			int dropped = Array.FindAll(loot.Content, s => s.id == 3).Length;
			Assert.Equal(10 - dropped, Array.FindAll(backpack.Content, s => s.id == 3).Length);
			Assert.InRange(dropped, 1, 9);
			Do("wait 7");
			Assert.False(Find("CanvasPlayer/DeathScreen").activeSelf);
			Assert.Equal(new Vector3(62, 0, 64), CGameManager.manager.playerObjectTransform.position);
			Assert.Equal(80, P.healthCurrent, 0);
			Assert.InRange(P.foodCurrent, 49, 50);
		}
	}
}
