// The host's input and show in the main world: the N-th of same-named cells, the wheel axis, a slider moved by the mouse,
// focus lost, a click on the zoomed-out map, a bar drawn by its scale.
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test starts in the main world after two seconds of game time. It then drives input
	/// through host command lines and checks game state, or the text that Show.Describe gives for
	/// an object.
	/// </summary>
	public class HostTests : GameTest
	{
		/// <summary>
		/// Bag is built on Panel, so both prefixes follow the inventory window's path together.
		/// </summary>
		const string Panel = "CanvasPlayer/InventoryWindow/Panel/", Bag = Panel + "Inventory/";
		const string Graphic = "CanvasPlayer/Map/View/Content/MapGraphic";
		static CGameManager GM => CGameManager.manager;

		void World() { Load(WorldScene.Name); Do("wait 2"); }

		/// <summary>
		/// Builds a stack of count items of the given id, taken from the objects collection.
		/// </summary>
		BIItem Item(int id, int count) => new BIItem(GM.objectsCollection.GetItemById(id)) { count = count };

		[Fact]
		public void TheThirdBackpackCellIsReachedByItsNumberAndItsItemUsed()
		{
			World();
			GM.playerInventory.Additem(Item(2, 5));
			GM.playerInventory.Additem(Item(3, 2));
			GM.playerInventory.Additem(Item(21, 2));
			float water = GM.playerStats.parameters.waterCurrent;
			// "#3" picks the third of the same-named Cell(Clone) objects. Content is zero-based,
			// so Content[2] is that cell; its stack of two drops to one when eaten.
			Do("button Inventory", "wait 0.2", "click " + Panel + "Backpack/Viewport/Cell(Clone)#3", "wait 0.2", "click " + Bag + "ItemInfo/Eat", "wait 0.2");
			Assert.Equal(1, GM.playerInventory.inventoryBackpack.Content[2].count);
			Assert.True(GM.playerStats.parameters.waterCurrent > water);
		}

		[Fact]
		public void TheMouseWheelAxisScrollsTheQuickbarSelection()
		{
			World();
			GM.playerInventory.inventoryQuickbar.PutItem(Item(2, 5), 0);
			GM.playerInventory.inventoryQuickbar.PutItem(Item(3, 2), 1);
			// Holding the wheel axis at -1 for 0.02 s and then 0 is one notch. Each notch moves
			// the hand one quickbar slot: first to item 2, then to item 3.
			Do("axis Mouse ScrollWheel -1", "wait 0.02", "axis Mouse ScrollWheel 0", "wait 0.1");
			Assert.Equal(2, GM.playerInventory.GetItemFromHands().id);
			Do("axis Mouse ScrollWheel -1", "wait 0.02", "axis Mouse ScrollWheel 0", "wait 0.1");
			Assert.Equal(3, GM.playerInventory.GetItemFromHands().id);
		}

		[Fact]
		public void AClickAlongTheVolumeSliderSetsTheMasterVolume()
		{
			World();
			Do("key Escape", "wait 0.1", "click CanvasPlayer/Menu/Settings", "wait 0.1");
			Vector3 p = Find("CanvasPlayer/Settings/Volume").transform.position;
			// The mouse sits 25 units right of the slider's centre when clicked. The slider lands
			// at 75, and the master volume follows as value / 100 = 0.75.
			Do($"mouse {p.x + 25} {p.y}", "click CanvasPlayer/Settings/Volume", "wait 0.1");
			Assert.Equal(": value 75", Show.Describe(Find("CanvasPlayer/Settings/Volume")));
			Assert.Equal(0.75f, FMODUnity.RuntimeManager.MasterVolume, 3);
		}

		[Fact]
		public void LosingFocusOpensTheMenuAndStopsTime()
		{
			World();
			Do("focus false", "wait 0.1");
			Assert.True(Find("CanvasPlayer/Menu").activeInHierarchy);
			float t = Time.time;
			Do("wait 1");
			Assert.Equal(t, Time.time);
		}

		[Fact]
		public void AClickOnTheZoomedOutMapPutsTheMarkerUnderTheMouse()
		{
			World();
			// After zooming out, the click lands at screen point (480, 810). The marker is found
			// among the graphic's children by its sprite name and must sit there to one decimal.
			Do("button Map", "wait 0.1", "click CanvasPlayer/Map/ZoomOut", "wait 0.1", "mouse 480 810", "click " + Graphic, "wait 0.1");
			GameObject marker = Find(Graphic).transform.Cast<Transform>().Single(t => t.GetComponent<Image>().sprite.name == "marker_custom").gameObject;
			Assert.Equal(480f, marker.transform.position.x, 1);
			Assert.Equal(810f, marker.transform.position.y, 1);
		}

		[Fact]
		public void HittingTheZombieShowsItsHealthBarFalling()
		{
			World();
			// The bar's x scale is the zombie's health share. One click-hit leaves 0.92 and a
			// second leaves 0.84, so each hit here takes 0.08.
			Do("axis Vertical 1", "wait 5.2", "axis Vertical 0", "click Worlds/WorldHome/Zombie", "wait 1.2");
			Assert.Equal(": size 100x100, scale 0.92x1", Show.Describe(Find("CanvasPlayer/EnemyHealthBar/Bar")));
			Do("click Worlds/WorldHome/Zombie", "wait 1.2");
			Assert.Equal(": size 100x100, scale 0.84x1", Show.Describe(Find("CanvasPlayer/EnemyHealthBar/Bar")));
		}
	}
}
