// The in-game interface: windows and pause, settings, language, controls, encyclopedia, pop-ups, badges, the loading
// scene and the touch stick, played through the host's commands.
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The tests read CanvasPlayerManager's state, whether objects are active in the hierarchy, and
	/// Show.Describe strings. Those strings render text as `: "..."` and sliders as `: value N`.
	/// </summary>
	public class InterfaceTests : GameTest
	{
		/// <summary>
		/// Looked up anew on each use, so it always reads the canvas of the scene currently loaded.
		/// </summary>
		CanvasPlayerManager Cpm => Find("CanvasPlayer").GetComponent<CanvasPlayerManager>();
		string Shown(string path) => Show.Describe(Find(path));
		/// <summary>
		/// Uses activeInHierarchy, so a window under an inactive parent counts as closed.
		/// </summary>
		bool Open(string path) => Find(path).activeInHierarchy;

		/// <summary>
		/// Waits only half a second, unlike HostTests' two.
		/// </summary>
		void World() { Load(WorldScene.Name); Do("wait 0.5"); }

		[Fact]
		public void EscapeOpensTheMenuAndPausesThenClosesTheTopmostWindowAndResumes()
		{
			World();
			Do("key Escape", "wait 0.1");
			Assert.True(Open("CanvasPlayer/Menu"));
			Assert.Equal(CanvasPlayerManager.GameState.Options, Cpm.currentState);
			// A frozen Time.time across a one-second wait shows the menu paused the game.
			float t = Time.time;
			Do("wait 1");
			Assert.Equal(t, Time.time);

			// Controls replaces Settings. Each Escape then goes back one level: Controls to
			// Settings, Settings to Menu with time still stopped, then Menu to play. After that, a
			// one-second wait advances Time.time by more than 0.9.
			Do("click CanvasPlayer/Menu/Settings", "wait 0.1", "click CanvasPlayer/Settings/Controls", "wait 0.1");
			Assert.True(Open("CanvasPlayer/ControlsWindow") && !Open("CanvasPlayer/Settings"));
			Do("key Escape", "wait 0.1");
			Assert.True(Open("CanvasPlayer/Settings") && !Open("CanvasPlayer/ControlsWindow"));
			Do("key Escape", "wait 0.1");
			Assert.True(Open("CanvasPlayer/Menu") && !Open("CanvasPlayer/Settings"));
			Assert.Equal(0f, Time.timeScale);
			Do("key Escape", "wait 0.1");
			Assert.False(Open("CanvasPlayer/Menu"));
			Assert.Equal(CanvasPlayerManager.GameState.Game, Cpm.currentState);
			Do("wait 1");
			Assert.True(Time.time > t + 0.9f);
		}

		[Fact]
		public void MapAndInventoryKeysToggleOnlyFromTheGame()
		{
			World();
			// M and Tab act only from the Game state. With the map open Tab is ignored, and with
			// the inventory open M is ignored. The Map and Inventory buttons close their own
			// windows.
			Do("key M", "wait 0.1");
			Assert.Equal(CanvasPlayerManager.GameState.Map, Cpm.currentState);
			Do("key Tab", "wait 0.1");
			Assert.Equal(CanvasPlayerManager.GameState.Map, Cpm.currentState);
			Do("button Map", "wait 0.1");
			Assert.Equal(CanvasPlayerManager.GameState.Game, Cpm.currentState);
			Do("key Tab", "wait 0.1");
			Assert.Equal(CanvasPlayerManager.GameState.Inventory, Cpm.currentState);
			Do("key M", "wait 0.1");
			Assert.Equal(CanvasPlayerManager.GameState.Inventory, Cpm.currentState);
			Do("button Inventory", "wait 0.1");
			Assert.Equal(CanvasPlayerManager.GameState.Game, Cpm.currentState);
		}

		[Fact]
		public void LosingFocusClosesTheTravelMapAndPausesAndClosingTheMenuGoesBackToPlay()
		{
			World();
			Do("click CanvasPlayer/Controls/TravelMapButton", "wait 0.1");
			Assert.True(Open("CanvasPlayer/TravelMap"));
			// Focus is lost through Engine.Focus directly. The menu replaces the travel map,
			// timeScale drops to 0, and Continue restores the Game state and a timeScale of 1.
			Engine.Focus(false);
			Do("wait 0.1");
			Assert.True(Open("CanvasPlayer/Menu") && !Open("CanvasPlayer/TravelMap"));
			Assert.Equal(0f, Time.timeScale);
			Do("click CanvasPlayer/Menu/Continue", "wait 0.1");
			Assert.Equal(CanvasPlayerManager.GameState.Game, Cpm.currentState);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void LosingFocusWithTheMapOpenPausesIntoTheMenuThatEscapeCloses()
		{
			World();
			Do("key M", "wait 0.1");
			// Losing focus closes the map and leaves the Options state, so a single Escape returns
			// to play.
			Engine.Focus(false);
			Do("wait 0.1");
			Assert.True(Open("CanvasPlayer/Menu") && !Open("CanvasPlayer/Map"));
			Assert.Equal(CanvasPlayerManager.GameState.Options, Cpm.currentState);
			Do("key Escape", "wait 0.1");
			Assert.False(Open("CanvasPlayer/Menu"));
			Assert.Equal(CanvasPlayerManager.GameState.Game, Cpm.currentState);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void TheVolumeSliderSetsTheMasterVolumeAndOnlySavingKeepsIt()
		{
			Load("MainMenu");
			// The world is reached through the main menu and save slot 1, with three seconds to
			// load; the slider starts at 100.
			Do("click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 3");
			Do("key Escape", "wait 0.1", "click CanvasPlayer/Menu/Settings", "wait 0.1");
			Assert.Equal(": value 100", Shown("CanvasPlayer/Settings/Volume"));
			Slider volume = Find("CanvasPlayer/Settings/Volume").GetComponent<Slider>();
			// Setting the slider changes the master volume at once, as value / 100: 40 gives 0.4.
			// Only Save writes "Volume" to PlayerPrefs and closes the window.
			volume.value = 40;
			Assert.Equal(0.4f, FMODUnity.RuntimeManager.MasterVolume, 3);
			Do("click CanvasPlayer/Settings/Save", "wait 0.1");
			Assert.False(Open("CanvasPlayer/Settings"));
			Assert.Equal(40, PlayerPrefs.GetInt("Volume"));

			Do("click CanvasPlayer/Menu/Settings", "wait 0.1");
			Assert.Equal(": value 40", Shown("CanvasPlayer/Settings/Volume"));
			// Here 70 is set but closed without saving. The reopened slider shows the stored 40,
			// the master volume is back at 0.4, and the stored value is unchanged.
			volume.value = 70;
			Do("click CanvasPlayer/Settings/Close", "wait 0.1", "click CanvasPlayer/Menu/Settings", "wait 0.1");
			Assert.Equal(": value 40", Shown("CanvasPlayer/Settings/Volume"));
			Assert.Equal(0.4f, FMODUnity.RuntimeManager.MasterVolume, 3);
			Assert.Equal(40, PlayerPrefs.GetInt("Volume"));
		}

		[Fact]
		public void RussianTurnsLabelsHintsSignsAndTheTableIntoRussianAndBack()
		{
			World();
			// The menu label, a hint, the world sign and translation 30 all change, and "RU" is
			// stored as the language. The sign is checked with StartsWith because its text goes on
			// past the name.
			Do("key Escape", "wait 0.1", "click CanvasPlayer/Menu/Settings", "wait 0.1", "click CanvasPlayer/Settings/Russian", "wait 0.1");
			Assert.Equal(": \"Продолжить\"", Shown("CanvasPlayer/Menu/Continue/Label"));
			Assert.Equal(": \"Ходьба: W A S D\"", Shown("CanvasPlayer/Hints/Movement"));
			Assert.StartsWith(": \"Родной остров\"", Shown("Worlds/WorldHome/Sign"));
			Assert.Equal("Снова жив...", CGameManager.manager.translations.GetTranslationNameFor(30));
			Assert.Equal("RU", PlayerPrefs.GetString("Language"));

			Do("click CanvasPlayer/Settings/English", "wait 0.1");
			Assert.Equal(": \"Continue\"", Shown("CanvasPlayer/Menu/Continue/Label"));
			Assert.StartsWith(": \"Home island\"", Shown("Worlds/WorldHome/Sign"));
			Assert.Equal("Alive again...", CGameManager.manager.translations.GetTranslationNameFor(30));
		}

		[Fact]
		public void TheControlsWindowListsEachActionWithItsKey()
		{
			// The binding is stored before the world loads. The window must show one row per entry
			// of InputManager.actions, each as "Action: Key".
			PlayerPrefs.SetInt("InputKey_Forward", (int)KeyCode.Z);
			World();
			Do("key Escape", "wait 0.1", "click CanvasPlayer/Menu/Settings", "wait 0.1", "click CanvasPlayer/Settings/Controls", "wait 0.1");
			string[] rows = Find("CanvasPlayer/ControlsWindow/Content").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
			Assert.Equal(InputManager.actions.Length, rows.Length);
			Assert.Contains("Forward: Z", rows);
			Assert.Contains("Attack: Left Mouse", rows);
			Assert.Contains("QuickBar1: 1", rows);
		}

		[Fact]
		public void TheLibraryTabShowsTheEncyclopediasGroupsAndAnEntry()
		{
			World();
			Do("button Inventory", "wait 0.1", "click CanvasPlayer/InventoryMenu/LibraryTab", "wait 0.1");
			string win = "CanvasPlayer/Library/EncyclopediaWindow";
			// The group names must come in this order. Clicking the first group opens its entries;
			// its first entry is Campfire. Clicking the group again hides the entries.
			Text[] groups = Find(win + "/Groups").GetComponentsInChildren<CUIEncyclopediaGroupButton>().Select(g => g.uiButtonText).ToArray();
			Assert.Equal(new[] { "Recipes", "Basics", "Enemies", "Combat", "Items", "Characters", "Travelling" }, groups.Select(t => t.text));
			Do("click " + win + "/Groups/EncyclopediaGroup(Clone)", "wait 0.1");
			Do("click " + win + "/Groups/EncyclopediaGroupEntries(Clone)/EncyclopediaEntry(Clone)", "wait 0.1");
			Assert.Equal(": \"Campfire\"", Shown(win + "/Name"));
			Assert.Contains("Five stones and two wood", Shown(win + "/Content"));
			Do("click " + win + "/Groups/EncyclopediaGroup(Clone)", "wait 0.1");
			Assert.False(Open(win + "/Groups/EncyclopediaGroupEntries(Clone)"));
		}

		[Fact]
		public void TheOptionsButtonsAnswerTheirPath()
		{
			World();
			// ButtonMenu shows the options buttons, and their Map button switches the state to
			// Map.
			Do("click CanvasPlayer/ButtonMenu", "wait 0.1", "click CanvasPlayer/OptionsButtons/Map", "wait 0.1");
			Assert.Equal(CanvasPlayerManager.GameState.Map, Cpm.currentState);
		}

		[Fact]
		public void APopUpTextRisesOverThePlayerAndGoesAway()
		{
			World();
			// The pop-up is created under CanvasPlayer at the screen point of the player's
			// position plus two units up. After 1.2 s it is destroyed; == is used so Unity's
			// destroyed-object check counts.
			FloatingTextController.CreateFloatingText("+ 10 exp.", CGameManager.manager.playerObjectTransform, Vector3.up * 2, Color.yellow);
			GameObject popup = Find("CanvasPlayer/PopupTextParent(Clone)");
			Assert.Equal(": \"+ 10 exp.\"", Shown("CanvasPlayer/PopupTextParent(Clone)/PopupText"));
			Vector3 over = Camera.main.WorldToScreenPoint(CGameManager.manager.playerObjectTransform.position + Vector3.up * 2);
			Assert.Equal(new Vector2(over.x, over.y), (Vector2)popup.transform.position);
			Do("wait 1.2");
			Assert.True(popup == null);
		}

		[Fact]
		public void TheUnseenBadgeCountsNewEntriesAndClearsWhenSeen()
		{
			World();
			// Two UnseenAdded calls show "2" over a visible background. Clicking the map button
			// empties the count and hides the background.
			CGameManager.manager.unseenUpdatesMap.UnseenAdded();
			CGameManager.manager.unseenUpdatesMap.UnseenAdded();
			Assert.Equal(": \"2\"", Shown("CanvasPlayer/MapButton/Unseen/Count"));
			Assert.True(Open("CanvasPlayer/MapButton/Unseen/Background"));
			Do("click CanvasPlayer/MapButton", "wait 0.1");
			Assert.Equal(": \"\"", Shown("CanvasPlayer/MapButton/Unseen/Count"));
			Assert.False(Open("CanvasPlayer/MapButton/Unseen/Background"));
		}

		[Fact]
		public void TheLoadingSceneShowsHintsInTheLanguageAndAnyKeyGoesOnToTheMenu()
		{
			// The language is stored before the loading scene loads. The hint is checked only as a
			// member of the shower's loadingTexts. Space then leads on to the main menu within 1.1
			// s and removes the loading canvas.
			PlayerPrefs.SetString("Language", "RU");
			Load(LoadingScene.Name);
			Do("wait 0.3");
			Assert.Contains(Find("CanvasLoading/Hint").GetComponent<TMPro.TMP_Text>().text, Find("CanvasLoading/Hint").GetComponent<CLoadingTextsShower>().loadingTexts);
			Assert.Equal(": \"Ночью опасно: разожгите костёр.\"", Shown("CanvasLoading/Tooltip"));
			Assert.Equal(": \"Нажмите любую клавишу\"", Shown("CanvasLoading/PressAnyKey"));
			Do("key Space", "wait 1.1");
			Assert.NotNull(Find("MAINMENU"));
			Assert.Null(Find("CanvasLoading"));
		}

		[Fact]
		public void WithoutAKeyTheLoadingSceneGoesOnAfterFourSeconds()
		{
			// With no key pressed, the scene is still loading at 3.8 s and reaches the main menu
			// by 4.1 s.
			Load(LoadingScene.Name);
			Do("wait 3.8");
			Assert.NotNull(Find("CanvasLoading"));
			Do("wait 0.3");
			Assert.NotNull(Find("MAINMENU"));
		}

		[Fact]
		public void TheMenuShowsTheVersion()
		{
			World();
			Do("key Escape", "wait 0.1");
			// The version label reads "v." followed by Application.version.
			Assert.Equal(": \"v." + Application.version + "\"", Shown("CanvasPlayer/Menu/Version"));
		}

		[Fact]
		public void DraggingTheTouchStickMovesThePlayerLikeTheKeys()
		{
			World();
			Vector3 start = CGameManager.manager.playerObjectTransform.position;
			// Dragging from the stick to its Right child moves the player more than 0.3 along x in
			// 0.4 s, while z stays within 0.01. After a further second the player must stand still
			// over the next half second.
			Do("drag CanvasPlayer/Stick CanvasPlayer/Stick/Right", "wait 0.4");
			Vector3 moved = CGameManager.manager.playerObjectTransform.position - start;
			Assert.True(moved.x > 0.3f && Mathf.Abs(moved.z) < 0.01f, moved.ToString());
			Do("wait 1");
			Vector3 stopped = CGameManager.manager.playerObjectTransform.position;
			Do("wait 0.5");
			Assert.Equal(stopped, CGameManager.manager.playerObjectTransform.position);
		}
	}
}
