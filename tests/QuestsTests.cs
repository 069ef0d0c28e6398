// Quests, dialogue, speech, tutorial and world triggers in the main world, played through the host.
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test loads the main world and drives it with scripted input strings through Do, then
	/// checks UI text, visibility, inventory counts and the quest database directly.
	/// </summary>
	public class QuestsTests : GameTest
	{
		/// <summary>
		/// An expression-bodied property, so each use reads CGameManager.manager anew and follows
		/// whichever manager the latest Load made current.
		/// </summary>
		CQuestDataBase Qdb => CGameManager.manager.questDataBase;
		/// <summary>
		/// Both helpers resolve a hierarchy path with Find on every call; Shown uses
		/// activeInHierarchy, so a child counts as hidden whenever any parent is inactive.
		/// </summary>
		static string Txt(string path) => Find(path).GetComponent<Text>().text;
		static bool Shown(string path) => Find(path).activeInHierarchy;
		const string Dlg = "CanvasPlayer/QuestDialogue";

		/// <summary>Walks north from the spawn (64,0,64) for s seconds.</summary>
		void Walk(float s) => Do("axis Vertical 1", "wait " + s, "axis Vertical 0", "wait 0.3");
		/// <summary>
		/// The three-second wait lets the dialogue open and its text settle before the caller reads
		/// it.
		/// </summary>
		void Talk() => Do("button Interact", "wait 3");
		void Opt(int n) => Do("click " + Dlg + "/Answers/Option" + n, "wait 3");
		/// <summary>
		/// Scans slots 1 to 6 in order and returns the texts of the shown ones only, so three shown
		/// slots give a three-element array whatever their slot numbers.
		/// </summary>
		string[] Options() => Enumerable.Range(1, 6).Where(n => Shown(Dlg + "/Answers/Option" + n))
			.Select(n => Txt(Dlg + "/Answers/Option" + n + "/Text")).ToArray();

		/// <summary>
		/// Builds a BIItem from the catalogue entry with its own count; the completion test checks
		/// afterwards that the catalogue entry's count has not moved.
		/// </summary>
		void Give(int id, int count) => CGameManager.manager.playerInventory.Additem(new BIItem(CGameManager.manager.objectsCollection.GetItemById(id)) { count = count });
		/// <summary>
		/// Counts only the backpack, matching on an item that carries nothing but the id.
		/// </summary>
		int Count(int id) => CGameManager.manager.playerInventory.inventoryBackpack.CountItems(new BIItem { id = id });

		/// <summary>Takes quest 12 from the scientist and closes the dialogue.</summary>
		void TakeSamplesQuest()
		{
			// 3.2 s north brings the player within talking reach; the first check of the next test
			// shows a talk at the spawn opens nothing.
			Walk(3.2f);
			Talk();
			// The first answer asks for work and the second accepts it, which raises the new-quest
			// panel; it must be closed before the dialogue can be answered again.
			Opt(1);
			Opt(1);
			Do("click CanvasPlayer/NewQuest/Close", "wait 0.1");
			// The first answer now ends the talk, and the closing wait outlasts the mute second so
			// a caller can Talk straight away.
			Opt(1);
			Do("wait 1.5");
		}

		[Fact]
		public void ScientistWithinReachTalksAndGivesQuest()
		{
			Load(WorldScene.Name);
			Talk();
			// At the spawn the scientist is out of reach, so Interact opens no dialogue.
			Assert.False(Shown(Dlg));

			Walk(3.2f);
			Talk();
			Assert.Equal("Scientist", Txt(Dlg + "/Name"));
			// Before any quest is taken the marker uses the attention material; after the hand-in
			// it switches to the daily-question one.
			Assert.Equal("MarkerUniqueAttention", Find("Scientist/Marker").GetComponent<Renderer>().sharedMaterial.name);
			Assert.StartsWith("Greetings, survivor!", Txt(Dlg + "/Story"));
			Assert.Equal(new[] { "Can I help you?", "Can we trade?", "Goodbye." }, Options());
			Opt(1);
			Assert.StartsWith("Bring me 5 wood", Txt(Dlg + "/Story"));
			Opt(1);
			Assert.True(Shown("CanvasPlayer/NewQuest"));
			Assert.Equal("Samples for the scientist", Txt("CanvasPlayer/NewQuest/Name"));
			// The quest sound is checked as a "sound:" line in output.
			Assert.Contains("sound: event:/UI/NewQuest", output);
			Assert.True(Qdb.IsQuestActive(12));
			Do("click CanvasPlayer/NewQuest/Close", "wait 0.1");
			Assert.False(Shown("CanvasPlayer/NewQuest"));

			Opt(1); // "Goodbye." exits; the NPC is mute for a second
			Assert.False(Shown(Dlg));
			Talk();
			Assert.True(Shown(Dlg));
			// With quest 12 active the first entry offers the hand-in instead of asking for work.
			Assert.Equal(new[] { "I brought the samples.", "Can we trade?", "Goodbye." }, Options());
		}

		[Fact]
		public void BringingTheItemsCompletesTheQuest()
		{
			Load(WorldScene.Name);
			TakeSamplesQuest();
			// One item of id 2 is short of what the story asks for, so the hand-in has to fail and
			// leave that item in the backpack.
			Give(2, 1);
			Talk();
			Opt(2); // "I brought the samples." without them: the "no" story, nothing taken
			Assert.StartsWith("You do not have everything yet", Txt(Dlg + "/Story"));
			Assert.Equal(1, Count(2));
			Opt(1);
			// Leaves the dialogue and waits out the mute second before the next talk.
			Do("wait 1.5");

			Give(2, 4);
			Give(3, 3);
			// Snapshots taken before the hand-in so the rewards are checked as differences:
			// experience must rise by 50 and fuel by 5.
			int xp = CGameManager.manager.playerStats.parameters.experience;
			float fuel = CGameManager.manager.playerStats.fuelCurrent;
			int berriesInCatalogue = CGameManager.manager.objectsCollection.GetItemById(10).count;
			Assert.False(Shown("Scientist/Seedlings"));
			Talk();
			Opt(2);
			Assert.StartsWith("Perfect", Txt(Dlg + "/Story"));
			// Both required stacks are taken at the "Perfect" story, before the closing answer is
			// clicked.
			Assert.Equal(0, Count(2));
			Assert.Equal(0, Count(3));
			Opt(1); // questcomplete, additem 3 berries, the next dialogue, exit
			Assert.False(Shown(Dlg));
			Assert.True(Shown("CanvasPlayer/QuestCompleted"));
			Assert.Equal("Quest completed", Txt("CanvasPlayer/QuestCompleted/Header"));
			Assert.Equal("Samples for the scientist", Txt("CanvasPlayer/QuestCompleted/Name"));
			Assert.Contains("sound: event:/UI/QuestDone", output);
			Assert.Equal(xp + 50, CGameManager.manager.playerStats.parameters.experience);
			Assert.Equal(3, Count(10));
			Assert.Equal(fuel + 5, CGameManager.manager.playerStats.fuelCurrent);
			Assert.True(Shown("Scientist/Seedlings"));
			// The reward must leave the catalogue entry for id 10 with the count it had before the
			// hand-in.
			Assert.Equal(berriesInCatalogue, CGameManager.manager.objectsCollection.GetItemById(10).count);
			// Done and active are separate states: a turned-in quest is done and no longer active.
			Assert.True(Qdb.IsQuestDone(12) && !Qdb.IsQuestActive(12));
			// The scientist has moved on to the next part of his story.
			Do("wait 1");
			Talk();
			Assert.StartsWith("Thanks again for the samples", Txt(Dlg + "/Story"));
			Assert.Equal("MarkerDailyQuestion", Find("Scientist/Marker").GetComponent<Renderer>().sharedMaterial.name);
			Opt(5);

			// The journal: no active quest left; the completed tab lists it and its row shows its text.
			Do("click CanvasPlayer/QuestsButton", "wait 0.5");
			// Rows reads the name of every CUIQuestButton under the journal table, so an empty
			// array means the active tab lists nothing.
			Assert.Empty(Rows());
			Do("click CanvasPlayer/Quests/CompletedTab", "wait 0.1");
			Assert.Equal(new[] { "Samples for the scientist" }, Rows());
			Do("click CanvasPlayer/Quests/Table/QuestButton(Clone)", "wait 0.1");
			Assert.StartsWith("The scientist needs 5 wood", Txt("CanvasPlayer/Quests/Info/Text"));
			Do("click CanvasPlayer/Quests/ShowOnMap", "wait 0.1");
			Assert.True(Shown("CanvasPlayer/Map"));
		}

		[Fact]
		public void AfterTheSamplesTheScientistGivesTheFightersQuestsAndTheHordeComes()
		{
			Load(WorldScene.Name);
			TakeSamplesQuest();
			Give(2, 5);
			Give(3, 3);
			Talk();
			Opt(2);
			Opt(1);
			Do("wait 1.5");
			Talk();
			foreach (int n in new[] { 1, 2, 3 })
			{
				// Slot 6 reopens the offer story each round; slot n then takes one quest and its
				// panel is closed, so after three rounds quests 20, 21 and 22 are all active.
				Opt(6);
				Assert.StartsWith("Zombies roam the island", Txt(Dlg + "/Story"));
				Opt(n);
				Do("click CanvasPlayer/NewQuest/Close", "wait 0.1");
			}
			Opt(6);
			// With every offer taken, only the refusal is left.
			Assert.Equal(new[] { "Maybe later." }, Options());
			Assert.True(Qdb.IsQuestActive(20) && Qdb.IsQuestActive(21) && Qdb.IsQuestActive(22));
			// Taking the fighters' quests also raises the horde warning in the info message.
			Assert.Equal("Zombies are coming! Hold the bunker!", Txt("CanvasPlayer/QuestInfoMessage/Text"));
		}

		string[] Rows() => Find("CanvasPlayer/Quests/Table").GetComponentsInChildren<CUIQuestButton>().Select(b => b.nameText.text).ToArray();

		[Fact]
		public void KillsPlacementsAndRepeatsAdvanceTheirQuests()
		{
			Load(WorldScene.Name);
			foreach (int id in new[] { 20, 21, 22, 23 })
				Qdb.AddQuest(id, false);
			// What a zombie's death, a horde's end and a placed building report.
			Qdb.InformKillZombie();
			Qdb.InformKillZombie();
			Qdb.InformItemPlaced(300);
			Do("click CanvasPlayer/QuestsButton", "wait 0.5");
			Assert.Equal(new[] { "Bunker defence", "Zombie hunter", "Fortify", "Daily berries" }, Rows());
			// Invokes the second row's button directly, which fills the info text for "Zombie
			// hunter".
			Find("CanvasPlayer/Quests/Table").GetComponentsInChildren<CUIQuestButton>()[1].GetComponent<Button>().onClick.Invoke();
			// Two kills leave one, and the third kill below completes quest 21, so it needs three.
			Assert.EndsWith("Zombies left: 1", Txt("CanvasPlayer/Quests/Info/Text"));
			Qdb.InformKillZombie();
			// IsQuestComplete checks the goal only; quest 21 is not turned in here.
			Assert.True(Qdb.IsQuestComplete(21));
			// One placement of item 300 has not finished quest 22; it is checked again only after
			// the second placement and the kills below.
			Assert.True(Qdb.IsQuestActive(22));
			Qdb.InformItemPlaced(300);
			Qdb.InformKill(101);
			// InformKill(101) alone leaves quest 20 active; only after InformKill(1001) do both 20
			// and 22 report done.
			Assert.True(Qdb.IsQuestActive(20));
			Qdb.InformKill(1001);
			Assert.True(Qdb.IsQuestDone(22) && Qdb.IsQuestDone(20));

			Give(10, 3);
			// Three of id 10 complete quest 23, and the items are already gone from the backpack
			// by then.
			Assert.True(Qdb.IsQuestComplete(23));
			Assert.Equal(0, Count(10));
			// Turning in a repeatable quest shows the daily variant of the completed header.
			Qdb.QuestComplete(23);
			Assert.Equal("Daily quest completed", Txt("CanvasPlayer/QuestCompleted/Header"));
			Do("click CanvasPlayer/Quests/RepeatableTab", "wait 0.1");
			Assert.Equal(new[] { "Daily berries" }, Rows());
			// Right after completion the repeatable row shows a 24 h wait and is locked, and the
			// day check reports that a day has not passed.
			Assert.Equal("24 h.", Txt("CanvasPlayer/Quests/Table/QuestButton(Clone)/Time"));
			Assert.True(Shown("CanvasPlayer/Quests/Table/QuestButton(Clone)/Locked"));
			Assert.False(Qdb.CheckIfCompletedQuestTimePassedDay(23));
		}

		[Fact]
		public void ExchangeTradesOnlyWithTheItems()
		{
			Load(WorldScene.Name);
			Walk(3.2f);
			Talk();
			Opt(3);
			Assert.StartsWith("I can give you an iron ingot", Txt(Dlg + "/Story"));
			Opt(1);
			Assert.StartsWith("You have no iron ore", Txt(Dlg + "/Story"));
			Assert.Equal(0, Count(5));
			Opt(1);
			Give(4, 3);
			Opt(3);
			Opt(1);
			Assert.StartsWith("Here is your ingot", Txt(Dlg + "/Story"));
			Assert.Equal(0, Count(4));
			Assert.Equal(1, Count(5));
			Opt(1); // the trade is locked for the rest of this talk
			Assert.Equal(new[] { "Can I help you?", "Goodbye." }, Options());
		}

		[Fact]
		public void ZonesTerritoryAndTutorial()
		{
			Load(WorldScene.Name);
			// The Animator keeps its fired triggers as a list, so Last is the newest and the whole
			// sequence can be compared.
			Animator tutorial = Find("CanvasPlayer/Tutorial").GetComponent<Animator>();
			// Skip is hidden on a first run; once TutorialDone is stored, the reload at the end
			// shows it.
			Assert.False(Shown("CanvasPlayer/Tutorial/Skip"));
			Do("wait 1");
			Assert.Equal("Movement", tutorial.Triggers.Last());
			Walk(1.2f);
			Do("wait 1");
			// Walking fires None before PickUp, closing the movement step.
			Assert.Equal(new[] { "Movement", "None", "PickUp" }, tutorial.Triggers);
			Do("button Interact", "wait 1.5"); // the medic's key lies beside the path
			Assert.Equal("None", tutorial.Triggers.Last());
			// Picking up the key beside the path completes quest 18.
			Assert.True(Qdb.IsQuestDone(18));

			Walk(0.6f);
			Do("wait 1");
			Assert.Equal("Attack", tutorial.Triggers.Last());
			Assert.Equal("Over here, survivor!", Txt("Scientist/Speech/Bubble/Text"));
			// A full swing of the axe in hand.
			CGameManager.manager.playerInventory.inventoryQuickbar.PutItem(new BIItem(CGameManager.manager.objectsCollection.GetItemById(200)) { count = 1 }, 0);
			// Alpha1 selects quickbar slot 0, where the item was put; the mouse is held two
			// seconds for a full swing.
			Do("key Alpha1", "wait 0.2", "hold Mouse0", "wait 2", "release Mouse0", "wait 1");
			Assert.Equal("None", tutorial.Triggers.Last());
			Assert.False(Shown("CanvasPlayer/Tutorial"));
			// The finished tutorial is stored as TutorialDone = 1, which the second Load below
			// reads.
			Assert.Equal(1, PlayerPrefsX.GetInt("TutorialDone", 0));

			Walk(2f);
			Assert.True(Shown("CanvasPlayer/Territory"));
			Assert.Equal("The Greenhouse", Txt("CanvasPlayer/Territory/Text"));

			Load(WorldScene.Name);
			Assert.True(Shown("CanvasPlayer/Tutorial/Skip"));
			// Two seconds west of the spawn reach the bushes trigger, which speaks through the
			// player's speech component.
			Do("axis Horizontal -1", "wait 2.2", "axis Horizontal 0", "wait 0.3");
			Assert.Equal("Something moved in the bushes...", CGameManager.manager.speechPlayer.speechText.text);
		}

		[Fact]
		public void WorldTriggersSwitchTheirTargets()
		{
			Load(WorldScene.Name);
			Assert.True(Shown("MastSignal"));
			Assert.False(Shown("MastSignal/Signal"));
			Do("axis Horizontal 1", "wait 1.5", "axis Horizontal 0", "wait 0.3");
			// Without item 501 in the quest inventory the mast trigger leaves the light off.
			Assert.False(Shown("RadioMast/MastLight")); // no radio part yet

			// The radio part lies in the grass north-east of the mast.
			Do("axis Horizontal 1", "axis Vertical 1", "wait 2.8", "axis Vertical 0", "wait 0.5", "axis Horizontal 0", "button Interact", "wait 1.5");
			// The part goes into the quest inventory, not the backpack.
			Assert.Equal(1, CGameManager.manager.playerInventory.inventoryQuest.CountItems(new BIItem { id = 501 }));
			Do("axis Horizontal -1", "wait 1", "axis Horizontal 0", "axis Vertical -1", "wait 2", "axis Vertical 0", "wait 0.3");
			// Coming back with the part now turns the mast light on.
			Assert.True(Shown("RadioMast/MastLight"));
			Do("axis Horizontal 1", "wait 1", "axis Horizontal -1", "wait 0.5", "axis Horizontal 0", "wait 0.3");
			Assert.True(Shown("MastSignal/Signal"));

			// The bunker hatch switches its lights a second after the player steps on it.
			Do("axis Horizontal -1", "wait 3.5", "axis Horizontal 0", "axis Vertical -1", "wait 1.5", "axis Vertical 0");
			// Checked right on arrival, before the one-second delay has run; 1.2 s later the light
			// is on and the dark object is off.
			Assert.False(Shown("BunkerHatch/BunkerLight"));
			Do("wait 1.2");
			Assert.True(Shown("BunkerHatch/BunkerLight"));
			Assert.False(Shown("BunkerHatch/BunkerDark"));
		}

		[Fact]
		public void NpcBubbleFacesTheWayTheCameraLooks()
		{
			Load(WorldScene.Name);
			Walk(2f);
			Assert.True(Shown("Scientist/Speech/Bubble"));
			// The bubble is turned about Y only: its yaw is the camera's, wherever the camera stands.
			Quaternion q = Find("Scientist/Speech").transform.rotation;
			Vector3 cam = Camera.main.transform.forward;
			// For a Y-only rotation q.y = sin(θ/2) and q.w = cos(θ/2), so 2·atan2(q.y, q.w) is its
			// yaw θ, and atan2(x, z) is the camera's forward yaw. Example: a camera looking along
			// +x gives atan2(1, 0) = π/2; a 90° Y rotation has q.y = q.w ≈ 0.707, giving 2·π/4 =
			// π/2. Compared to two decimals.
			Assert.Equal(System.Math.Atan2(cam.x, cam.z), 2 * System.Math.Atan2(q.y, q.w), 2);
		}

		[Fact]
		public void RussianDialogueAndQuestNames()
		{
			// The language key is written before Load, so the loaded scene already shows Russian
			// names and story.
			PlayerPrefsX.SetString(LocalizationManager.LANG_KEY, "RU");
			Load(WorldScene.Name);
			Walk(3.2f);
			Talk();
			Assert.Equal("Учёный", Txt(Dlg + "/Name"));
			Assert.StartsWith("Приветствую, выживший!", Txt(Dlg + "/Story"));
			Opt(1);
			Opt(1);
			Assert.Equal("Образцы для учёного", Txt("CanvasPlayer/NewQuest/Name"));
		}

		[Fact]
		public void QuestProgressIsSavedWithTheGame()
		{
			Load("MainMenu");
			// Continue and then slot 1 start a game in that slot before any quest is touched.
			Do("click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 3");
			Qdb.AddQuest(21, false);
			Qdb.InformKillZombie();
			Qdb.QuestComplete(12); // its autosave keeps the kill too
			// Save and menu, then reopen slot 1 so the quests come back from what was written.
			Do("click CanvasPlayer/Controls/SaveAndMenuButton", "wait 0.1", "click CanvasMenu/Continue", "wait 0.1");
			Do("click MAINMENU/SavesMenu/Slot1", "wait 3");
			Assert.True(Qdb.IsQuestDone(12));
			Assert.True(Qdb.IsQuestActive(21));
			// killedCounter counts down: one kill leaves 2, just as two kills leave "Zombies left:
			// 1" in the kill test.
			Assert.Equal(2, Qdb.questsActive.Find(q => q.id == 21).killedCounter);
		}
	}
}
