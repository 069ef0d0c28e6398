// "ChristmasIslandScene", the side island: the same core and parts as the main world, but one island world that starts
// without a save (CGameLevelIsland) and no worlds manager; the player comes from the "quick" player save.
using UnityEngine;

namespace Start
{
	public partial class WorldScene
	{
		public const string IslandName = "ChristmasIslandScene";

		/// <summary>Set while the island scene is laid out.</summary>
		public bool island;
		public CGameLevelIsland islandLevel;

		public static void LoadIsland() => Build(new WorldScene { island = true });

		/// <summary>The island's world, the level start with its boat, and the player's save and leave buttons.</summary>
		void IslandCore()
		{
			GameObject w = Root("WorldChristmasIsland", typeof(CWorld));
			CWorld cw = gm.world = w.GetComponent<CWorld>();
			worldObject = w;
			cw.worldName = "ChristmasIsland";
			cw.worldSize = 32;
			cw.surfaceMap = IslandMap(cw.worldSize, 8);
			cw.surfaceMaterials = Materials();
			GameObject monument = Child(w, "Monument0");
			monument.transform.position = new Vector3(32, 0, 32);
			cw.monuments = new[] { monument.transform };
			GameObject level = Root("GameLevel", typeof(CGameLevelIsland));
			islandLevel = level.GetComponent<CGameLevelIsland>();
			islandLevel.vehicle = Engine.Prefab("Boat", typeof(BoxCollider));
			Button(controls, "SaveButton", islandLevel.SaveGameEvent);
			Button(controls, "LeaveButton", islandLevel.LeaveLocationEvent);
		}

		/// <summary>After the parts: the island's world keeps its monument and the map's markers, not the home world the parts
		/// laid into it, nor the home world's people, zones and props; a death ends at the death screen's game-over button.</summary>
		void IslandOnly()
		{
			foreach (Transform t in worldObject.transform)
				if (t.name != "Monument0" && t.gameObject != mapDrawer.mapCustomMarkerObject && t.gameObject != mapDrawer.mapCustomQuestMarkerObject)
					Object.DestroyImmediate(t.gameObject);
			foreach (string home in new[] { "Scientist", "ScientistCallZone", "BushesSpeechZone", "GreenhouseTerritory", "TutorialMoveTrigger",
				"TutorialPickUpTrigger", "TutorialAttackTrigger", "MedicsCamp", "GreenhouseGate", "RadioMast", "RadioPart", "MastSignal", "BunkerHatch",
				"Scarecrow", "FenceSlots" })
				Object.DestroyImmediate(Engine.FindPath(home));
			Button(gm.uiDeathScreen, "GameOver", islandLevel.GameOverEvent);
		}
	}
}
