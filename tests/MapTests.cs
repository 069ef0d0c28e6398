// The map: drawing the discovered cells, the player's and the custom marker, the edge pointer, "show on map" from the
// journal, markers of objects that go, marker names in the chosen language.
using System.Linq;
using SmartLocalization;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test calls World, which loads the world scene and lets half a second pass. The language
	/// test sets its key before that call.
	/// </summary>
	public class MapTests : GameTest
	{
		const string Graphic = "CanvasPlayer/Map/View/Content/MapGraphic";
		/// <summary>
		/// Drawer and Player are read through the manager on each access, so they belong to the
		/// scene the test has just loaded.
		/// </summary>
		static CMapDrawer Drawer => CGameManager.manager.mapDrawer;
		static GameObject Player => CGameManager.manager.playerObject;

		void World() { Load(WorldScene.Name); Do("wait 0.5"); }

		/// <summary>The map graphic's markers with this sprite.</summary>
		static GameObject[] Markers(string sprite) => Find(Graphic).transform.Cast<Transform>()
			.Where(t => t.GetComponent<Image>().sprite.name == "marker_" + sprite).Select(t => t.gameObject).ToArray();

		/// <summary>Where a world point lies on the map graphic (top-left origin, 8 units a cell, 250 cells of border).</summary>
		static Vector2 OnMap(Vector3 p) => new Vector2((p.x / 2 + 250) * 8, -(64 - p.z / 2 + 250) * 8);

		/// <summary>
		/// The map image's material texture. It is null once the map is closed.
		/// </summary>
		static Texture2D Texture => (Texture2D)Find(Graphic).GetComponent<Image>().material.mainTexture;

		[Fact]
		public void OpeningTheMapDrawsTheWalkedCellsAndThePlayersMarkerWhereHeIs()
		{
			World();
			Do("button Map", "wait 0.1");
			string shown = Show.Describe(Find(Graphic));
			// The number of drawn cells is the first word after " fog, " in the described graphic.
			int drawn = int.Parse(shown.Split(" fog, ")[1].Split(' ')[0]);
			Assert.StartsWith(": texture 564x564, ", shown);
			Assert.InRange(drawn, 150, 300); // about a circle of 8 cells around the player
			Vector3 p = Player.transform.position;
			// A world cell is 2 units, so the player's cell is its position halved and rounded.
			// The texture pixel sits 250 further on each axis.
			int cx = Mathf.RoundToInt(p.x / 2), cz = Mathf.RoundToInt(p.z / 2);
			Assert.NotEqual(Drawer.fowColor, Texture.GetPixel(cx + 250, cz + 250));
			Assert.True(Texture.GetPixel(cx + 250, cz + 250 + 20).b < 0.25f); // 20 cells north: fog
			Assert.Equal(OnMap(p), Markers("player").Single().GetComponent<RectTransform>().anchoredPosition);
			Assert.Equal(": \"You\"", Show.Describe(Markers("player")[0].transform.GetChild(0).gameObject));
			// Opened, the view is centred on the player.
			Vector3 onScreen = Markers("player")[0].transform.position;
			Assert.Equal(960f, onScreen.x, 1);
			Assert.Equal(540f, onScreen.y, 1);

			// Closing the map releases the texture, so Texture reads null.
			Do("button Map", "wait 0.1");
			Assert.True(Texture == null);
		}

		[Fact]
		public void ObjectsDarkenTheirCellAndAMonumentLightensIt()
		{
			World();
			CWorld w = CGameManager.manager.world;
			// With the player at (64, 0, 64) the player's cell is 32, 32. The wall, created at x
			// 60 on layer 13, falls in cell 30.
			Player.transform.position = new Vector3(64, 0, 64);
			GameObject wall = Engine.Prefab("Wall");
			wall.layer = 13;
			GameObject at = new GameObject("At");
			at.transform.position = new Vector3(60, 0, 64);
			w.CreateObject(wall, at.transform, false);
			Do("button Map", "wait 0.1");
			Color grass = Drawer.colors[2].color;
			// The wall's cell is 0.1 greener-darker than grass, the player's cell 32 is 0.02
			// lighter, and cell 31 between them keeps the plain grass value.
			Assert.Equal(grass.g - 0.1f, Texture.GetPixel(30 + 250, 32 + 250).g, 3);
			Assert.Equal(grass.g + 0.02f, Texture.GetPixel(32 + 250, 32 + 250).g, 3);
			Assert.Equal(grass.g, Texture.GetPixel(31 + 250, 32 + 250).g, 3);
		}

		[Fact]
		public void ClickingTheMapMovesTheCustomMarkerAndTheEdgePointerPointsToIt()
		{
			World();
			Do("button Map", "wait 0.1");
			Vector3 target = Player.transform.position + new Vector3(20, 0, 10);
			// The click point is the graphic's screen position plus the map offset of a target 20
			// east and 10 north. Placing the marker converts it back to world x and z.
			Vector3 screen = Find(Graphic).transform.position + (Vector3)OnMap(target);
			Do($"mouse {screen.x} {screen.y}", "click " + Graphic, "wait 0.1");
			Vector3 placed = Drawer.mapCustomMarkerObject.transform.position;
			Assert.Equal(target.x, placed.x, 2);
			Assert.Equal(target.z, placed.z, 2);
			Assert.Contains("sound: event:/UI/MapMarker", output);
			Assert.Equal(OnMap(target), Markers("custom").Single().GetComponent<RectTransform>().anchoredPosition);

			// With the map closed, the pointer sits on the right edge at x 1904, because the
			// marker is east of the player.
			Do("button Map", "wait 0.1");
			GameObject pointer = Find("CanvasPlayer/MarkerPointer");
			Assert.True(pointer.activeInHierarchy);
			// To the east and a little north: the right edge, above the middle.
			Assert.Equal(1904f, pointer.transform.position.x, 1);
			Assert.InRange(pointer.transform.position.y, 900f, 1064f);

			// RemoveMarker hides the pointer and puts the custom marker object back at the origin.
			Do("button Map", "wait 0.1", "click CanvasPlayer/Map/RemoveMarker", "wait 0.1");
			Assert.False(pointer.activeSelf);
			Assert.Equal(Vector3.zero, Drawer.mapCustomMarkerObject.transform.position);
		}

		[Fact]
		public void ShowOnMapFromTheJournalRevealsAndFocusesTheQuestsPlace()
		{
			World();
			GameObject place = Find("Worlds/WorldHome/GreenhousePlace");
			Do("wait 0.1");
			// Before quest 12 is taken, the place marker exists but is hidden.
			Assert.False(Markers("place").Single().activeSelf);
			// AddQuest with false does not reveal the place; only ShowOnMap from the journal
			// reveals it, sets the placer's flag, centres the view on it and highlights it.
			CGameManager.manager.questDataBase.AddQuest(12, false);
			Do("button Inventory", "wait 0.1", "click CanvasPlayer/InventoryMenu/QuestsTab", "wait 0.1",
				"click CanvasPlayer/Quests/Table/QuestButton(Clone)", "wait 0.1", "click CanvasPlayer/Quests/ShowOnMap", "wait 0.1");
			GameObject marker = Markers("place").Single();
			Assert.True(marker.activeInHierarchy);
			Assert.True(place.GetComponent<CPersistentMarkerPlacer>().parameters.boolVarible01);
			Assert.Equal(960f, marker.transform.position.x, 1);
			Assert.Equal(540f, marker.transform.position.y, 1);
			Assert.Contains("Highlight", marker.GetComponent<Animator>().Triggers);
			Assert.Equal(place.transform.position, Drawer.mapCustomQuestMarkerObject.transform.position);
			Assert.True(Find("CanvasPlayer/QuestMarkerPointer").activeSelf);
		}

		[Fact]
		public void ARevealedPlaceStaysOnTheMapInTheNextGame()
		{
			World();
			// AddQuest without the flag reveals the place marker at once. The revealed state is
			// saved and read back by the second World load.
			CGameManager.manager.questDataBase.AddQuest(12);
			Do("wait 0.1");
			Assert.True(Markers("place").Single().activeSelf);
			CGameManager.manager.world.SaveGame();
			Do("wait 0.5");
			World();
			Assert.True(Markers("place").Single().activeSelf);
		}

		[Fact]
		public void AMarkerWhoseObjectIsGoneLeavesTheMapWithItsLabel()
		{
			World();
			// The placer is added at runtime with the horde marker id, and half a frame-step later
			// its marker appears on the map.
			GameObject horde = new GameObject("Horde", typeof(CSimpleMarkerPlacer));
			horde.GetComponent<CSimpleMarkerPlacer>().markerId = WorldScene.HordeMarkerId;
			Do("wait 0.1");
			horde.GetComponent<CSimpleMarkerPlacer>().SetMarkerText("30");
			GameObject marker = Markers("horde").Single();
			Assert.Equal("30", marker.GetComponentInChildren<Text>(true).text);
			// Destroying the placer's object destroys its marker too, which Unity's overloaded
			// null check shows.
			Object.Destroy(horde);
			Do("wait 0.1");
			Assert.True(marker == null);
			Assert.Empty(Markers("horde"));
		}

		[Fact]
		public void MarkerNamesFollowTheChosenLanguage()
		{
			PlayerPrefsX.SetString(LocalizationManager.LANG_KEY, "RU");
			World();
			Assert.Equal("Вы", Markers("player").Single().GetComponentInChildren<Text>(true).text);
			// Switching to English in the settings relabels the markers already on the map, the
			// player's and the custom one.
			Do("key Escape", "wait 0.1", "click CanvasPlayer/Menu/Settings", "wait 0.1", "click CanvasPlayer/Settings/English", "wait 0.1");
			Assert.Equal("You", Markers("player").Single().GetComponentInChildren<Text>(true).text);
			Assert.Equal("Marker", Markers("custom").Single().GetComponentInChildren<Text>(true).text);
		}
	}
}
