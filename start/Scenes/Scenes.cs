// The scenes of the game, laid out in C# as Unity's scene files would hold them, registered by name.
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		/// <summary>The scene the game starts in.</summary>
		public const string First = "MainMenu";

		/// <summary>
		/// Pairs each scene name with the method that builds it; the starting name First is paired
		/// with MainMenu below.
		/// </summary>
		public static void Register()
		{
			Engine.RegisterScene(First, MainMenu);
			Engine.RegisterScene(WorldScene.Name, WorldScene.Load);
			Engine.RegisterScene(WorldScene.IslandName, WorldScene.LoadIsland);
			Engine.RegisterScene(LoadingScene.Name, LoadingScene.Load);
			Engine.RegisterScene(FmodTestScene.Name, FmodTestScene.Load);
			Engine.RegisterScene(OldSystemsScene.Name, OldSystemsScene.Load);
		}

		/// <summary>The menu: Continue, New game and Game+ (shown once the main line is done) open the five save slots on
		/// MAINMENU, which is kept into the game.</summary>
		static void MainMenu()
		{
			SceneBuilder b = new SceneBuilder();
			// One root carries the canvas, the menu, the saves manager and the purchaser, so they
			// can be linked to each other directly; the root stays inactive until Activate, so
			// none of them wakes yet.
			GameObject mm = b.Root("MAINMENU", typeof(RectTransform), typeof(Canvas), typeof(CMainMenu), typeof(CSavesManager), typeof(Purchaser));
			CMainMenu menu = mm.GetComponent<CMainMenu>();
			CSavesManager saves = menu.savesManager = mm.GetComponent<CSavesManager>();
			menu.purchaser = mm.GetComponent<Purchaser>();
			menu.purchaser.products = WorldScene.Products();
			WorldScene.MenuCatalogue(b);
			BITemContainer pets = menu.purchaser.petsContainer = SceneBuilder.Container(mm, "PetsContainer", 10);
			pets.noReload = true;   // Purchaser.Start restores the owned pets and recipes; the container's Start must not empty it
			menu.FMODEvent_click = "event:/UI/Click";
			// The names keep the order of WorldScene.Worlds, so an index into one array matches
			// the other.
			menu.worldNames = System.Array.ConvertAll(WorldScene.Worlds, w => w.name);
			GameObject slots = saves.savesMenu = SceneBuilder.UI(mm, "SavesMenu");
			slots.SetActive(false);
			// Each loop pass fills one entry of these arrays; the entries are then copied into the
			// saves manager's numbered fields, entry 0 going to the 01 fields.
			GameObject[] buttons = new GameObject[5], deletes = new GameObject[5];
			UnityEngine.UI.Text[] worlds = new UnityEngine.UI.Text[5], days = new UnityEngine.UI.Text[5];
			for (int i = 0; i < 5; i++)
			{
				// A fresh copy is taken on each pass because C# shares one loop variable across
				// for iterations; without it, every lambda would read i after the loop and pass 6
				// instead of 1 to 5.
				int slot = i + 1;
				buttons[i] = SceneBuilder.Button(slots, "Slot" + slot, () => menu.SaveLoadOrStartNew(slot));
				worlds[i] = SceneBuilder.Text(buttons[i], "World");
				days[i] = SceneBuilder.Text(buttons[i], "Days");
				deletes[i] = SceneBuilder.Button(slots, "Delete" + slot, () => menu.DeleteSave(slot));
			}
			(saves.saveButton01, saves.saveButton02, saves.saveButton03, saves.saveButton04, saves.saveButton05) = (buttons[0], buttons[1], buttons[2], buttons[3], buttons[4]);
			(saves.saveButtonDateText01, saves.saveButtonDateText02, saves.saveButtonDateText03, saves.saveButtonDateText04, saves.saveButtonDateText05) = (worlds[0], worlds[1], worlds[2], worlds[3], worlds[4]);
			(saves.saveButtonDaysText01, saves.saveButtonDaysText02, saves.saveButtonDaysText03, saves.saveButtonDaysText04, saves.saveButtonDaysText05) = (days[0], days[1], days[2], days[3], days[4]);
			(saves.saveButtonDelete01, saves.saveButtonDelete02, saves.saveButtonDelete03, saves.saveButtonDelete04, saves.saveButtonDelete05) = (deletes[0], deletes[1], deletes[2], deletes[3], deletes[4]);
			SceneBuilder.Button(slots, "Back", () => slots.SetActive(false));
			// The override prompt starts hidden; its Yes button starts a new game in the current
			// slot, and No only hides it again.
			GameObject sure = saves.sureToOverrideSave = SceneBuilder.UI(mm, "SureToOverride");
			sure.SetActive(false);
			SceneBuilder.Button(sure, "Yes", menu.StartNewFromCurrentSlot);
			SceneBuilder.Button(sure, "No", () => sure.SetActive(false));

			// CanvasMenu is made after MAINMENU, so Activate switches it on second.
			GameObject canvas = b.Root("CanvasMenu", typeof(RectTransform), typeof(Canvas));
			SceneBuilder.Button(canvas, "Continue", () => menu.ShowSavesMenu(false));
			SceneBuilder.Button(canvas, "NewGame", () => menu.ShowSavesMenu(true));
			menu.gamePlusButton = SceneBuilder.Button(canvas, "GamePlus", menu.ShowSavesMenuGamePlus);
			// Activate comes last so that every field and listener above is set before any Awake
			// runs.
			b.Activate();
		}
	}
}
