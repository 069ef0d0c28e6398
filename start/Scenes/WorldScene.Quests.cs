// The quests part of the main world: the quest catalogue on QUEST_BASE, the new-quest popup, the completed splash, the
// journal (rows, tabs, info, show on map), the NPC dialogue panel on GAMEMANAGER, the scientist NPC with its dialogue,
// speech marker and speech bubble, the player's speech bubble, a speech zone, a territory, the tutorial and the world
// triggers (object activators, quest item pickups).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public partial class WorldScene
	{
		public GameObject scientist;
		public CQuestDialogueDataBase scientistDialogue;
		public CTutorialScript tutorial;

		/// <summary>Catalogue ids: 2 first death, 9 main line, 12 the scientist's samples, 18 the medic's key, 20 bunker
		/// defence (kill horde 1001), 21 zombie hunter, 22 place walls, 23 the daily berries (repeatable).</summary>
		partial void Quests()
		{
			CQuestDataBase qdb = gm.questDataBase;
			CPlayerInventory inv = gm.playerInventory;
			qdb.FMODEvent_new_quest_sound = "event:/UI/NewQuest";
			qdb.FMODEvent_done_quest_sound = "event:/UI/QuestDone";
			GameObject bunkerScript = Engine.Prefab("QBSZombieAttackBunker", typeof(CQBSZombieAttackBunker));
			// The waves sound the alarm: one enemy spotted at once, the rest as the first wave comes.
			Child(bunkerScript, "AutoSpot", typeof(CEnemyAutoSpot)).GetComponent<CEnemyAutoSpot>().delay = 2;
			qdb.questsBase.AddRange(new[] {
				Quest(2, "Second chance", "You died and came back. Be careful out there.", EQuestType.get, 0),
				Quest(9, "Fuel for the boat", "Bring 5 iron ingots to the fuel station.", EQuestType.get, 100, Need(5, 5)),
				Quest(12, "Samples for the scientist", "The scientist needs 5 wood and 3 stone for his greenhouse.", EQuestType.get, 50, Need(2, 5), Need(3, 3)),
				Quest(18, "The medic's key", "Find the medic's old key.", EQuestType.get, 30, Need(500, 1)),
				Quest(20, "Bunker defence", "Hold the bunker against three waves of zombies.", EQuestType.kill, 100, Need(1001, 1)),
				Quest(21, "Zombie hunter", "Kill 3 zombies.", EQuestType.kill_zombies, 30),
				Quest(22, "Fortify", "Place 2 wooden walls.", EQuestType.place, 20, Need(300, 2)),
				Quest(23, "Daily berries", "Bring the scientist 3 berries.", EQuestType.get, 10, Need(10, 3)),
			});
			Find(qdb, 12).markerToReveal = 12;
			Find(qdb, 20).questScript = bunkerScript.GetComponent<CQBSZombieAttackBunker>();
			Find(qdb, 21).killedCounter = 3;
			Find(qdb, 23).isRepeatable = true;
			Find(qdb, 12).isAutoSaveNeeded = true;
			// The Russian names come from QUEST_BASE's own table (TranslateQuests).
			BIItemCollectionTranslations qtr = qdb.gameObject.AddComponent<BIItemCollectionTranslations>();
			qtr.setsOfTranslations = new List<BIItemCollectionTranslationsSet>();
			foreach (var (id, ru, rud) in new[] {
				(2, "Второй шанс", "Ты умер и вернулся. Будь осторожнее."),
				(9, "Топливо для лодки", "Принеси 5 железных слитков на заправку."),
				(12, "Образцы для учёного", "Учёному нужно 5 дерева и 3 камня для теплицы."),
				(18, "Ключ медика", "Найди старый ключ медика."),
				(20, "Оборона бункера", "Отбей три волны зомби у бункера."),
				(21, "Охотник на зомби", "Убей 3 зомби."),
				(22, "Укрепление", "Поставь 2 деревянные стены."),
				(23, "Ежедневные ягоды", "Принеси учёному 3 ягоды.") })
			{
				CQuest q = Find(qdb, id);
				qtr.setsOfTranslations.Add(Tr(id, q.name, ru, q.description, rud));
			}
			foreach (var (id, en, ru) in new[] { (14, "Collect:", "Собрать:"), (17, " h.", " ч."), (23, "Zombies left:", "Осталось зомби:"),
				(24, "Quest completed", "Задание выполнено"), (25, "Daily quest completed", "Ежедневное задание выполнено") })
				if (!gm.translations.setsOfTranslations.Exists(s => s.id == id))
					gm.translations.setsOfTranslations.Add(Tr(id, en, ru));

			// The new-quest popup and the completed splash.
			GameObject popup = qdb.uiNewQuestObject = UI(canvas, "NewQuest");
			qdb.uiTextNewQuestName = Text(popup, "Name");
			qdb.uiTextNewQuestDescription = Text(popup, "Description");
			Button(popup, "Close", qdb.CloseQuestDialogue);
			popup.SetActive(false);
			GameObject done = gm.uiQuestCompletedObject = UI(canvas, "QuestCompleted");
			gm.uiQuestCompletedTextHeader = Text(done, "Header");
			gm.uiQuestCompletedTextName = Text(done, "Name");
			Button(done, "Close", () => done.SetActive(false));
			done.SetActive(false);
			if (gm.questInfoMessageObject == null)
			{
				gm.questInfoMessageObject = UI(canvas, "QuestInfoMessage");
				gm.questInfoMessageText = Text(gm.questInfoMessageObject, "Text");
				gm.questInfoMessageObject.SetActive(false);
			}

			// The journal inside the quests window: tabs, the rows, the info and the show-on-map button.
			GameObject journal = inv.uiQuests;
			Button(journal, "ActiveTab", qdb.LoadActiveToTable);
			Button(journal, "CompletedTab", qdb.LoadCompletedToTable);
			Button(journal, "RepeatableTab", qdb.LoadRepeatableToTable);
			qdb.uiQuestTable = UI(journal, "Table");
			GameObject info = UI(journal, "Info", typeof(BISimpleSelectionInfo));
			qdb.info = info.GetComponent<BISimpleSelectionInfo>();
			qdb.info.infoText = Text(info, "Text");
			qdb.info.translations = gm.translations;
			info.SetActive(false);
			gm.uiShowQuestOnMapButtonObject = Button(journal, "ShowOnMap", qdb.ShowSelectedQuestOnMap);
			gm.uiShowQuestOnMapButtonObject.SetActive(false);
			Button(journal, "Close", canvas.GetComponent<CanvasPlayerManager>().CloseInventory);
			GameObject row = Engine.Prefab("QuestButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(CUIQuestButton));
			CUIQuestButton qb = row.GetComponent<CUIQuestButton>();
			qb.nameText = Text(row, "Name");
			qb.timeText = Text(row, "Time");
			qb.lockedImage = UI(row, "Locked", typeof(Image));
			qb.lockedImage.SetActive(false);
			qb.unlockedImage = UI(row, "Unlocked", typeof(Image));
			qb.unlockedImage.SetActive(false);
			row.GetComponent<Button>().onClick.AddListener(qb.ShowInfo);
			qdb.prefabQuestItemButton = row;

			// The NPC dialogue panel: name, typed story, and six options in the answers container.
			GameObject dlg = gm.uiQuestDialogue = UI(canvas, "QuestDialogue", typeof(Animator));
			gm.uiQuestDialogueAnimator = dlg.GetComponent<Animator>();
			gm.uiQuestDialogueNameText = Text(dlg, "Name");
			gm.uiQuestDialogueStoryText = Text(dlg, "Story");
			GameObject answers = gm.uiQuestDialogueAnswersContainer = UI(dlg, "Answers");
			var opts = new GameObject[6];
			var texts = new Text[6];
			var ctrls = new CUIQuestDialogueControls[6];
			for (int i = 0; i < 6; i++)
			{
				int n = i + 1;
				opts[i] = UI(answers, "Option" + n, typeof(Image), typeof(Button), typeof(CUIQuestDialogueControls));
				ctrls[i] = opts[i].GetComponent<CUIQuestDialogueControls>();
				CUIQuestDialogueControls c = ctrls[i];
				opts[i].GetComponent<Button>().onClick.AddListener(() => c.OptionClick(n));
				texts[i] = Text(opts[i], "Text");
			}
			(gm.uiQuestDialogueOption1, gm.uiQuestDialogueOption2, gm.uiQuestDialogueOption3) = (opts[0], opts[1], opts[2]);
			(gm.uiQuestDialogueOption4, gm.uiQuestDialogueOption5, gm.uiQuestDialogueOption6) = (opts[3], opts[4], opts[5]);
			(gm.uiQuestDialogueOption1Text, gm.uiQuestDialogueOption2Text, gm.uiQuestDialogueOption3Text) = (texts[0], texts[1], texts[2]);
			(gm.uiQuestDialogueOption4Text, gm.uiQuestDialogueOption5Text, gm.uiQuestDialogueOption6Text) = (texts[3], texts[4], texts[5]);
			(gm.uiQuestDialogueControls1, gm.uiQuestDialogueControls2, gm.uiQuestDialogueControls3) = (ctrls[0], ctrls[1], ctrls[2]);
			(gm.uiQuestDialogueControls4, gm.uiQuestDialogueControls5, gm.uiQuestDialogueControls6) = (ctrls[3], ctrls[4], ctrls[5]);
			Button(dlg, "Close", ctrls[0].DropCurrentDialogueToStart);
			// The panel's animation clip "ShowAnswers" shows the answers.
			ClipShows clip = dlg.AddComponent<ClipShows>();
			(clip.animator, clip.trigger, clip.target) = (gm.uiQuestDialogueAnimator, "ShowAnswers", answers);

			if (inv.uiBuilding == null)
			{
				inv.uiBuilding = UI(canvas, "Building");
				inv.uiBuilding.SetActive(false);
			}

			// The player's speech bubble (when the survival part has not put one on the canvas).
			if (gm.speechPlayer == null)
				gm.speechPlayer = Bubble(player);

			// The scientist: click within 5 u to talk; his marker, bubble, a zone where he calls out, his territory.
			scientist = Root("Scientist", typeof(BoxCollider), typeof(CWorldObjectBase), typeof(CQuestDialogueDataBase), typeof(CQuestDialogueTrigger));
			scientist.transform.position = new Vector3(64, 0, 80);
			scientist.layer = 10;
			CQuestDialogueDataBase sd = scientistDialogue = scientist.GetComponent<CQuestDialogueDataBase>();
			sd.worldObject = scientist.GetComponent<CWorldObjectBase>();
			sd.defaultQuestJson = "Science03/Science03_quest01_part1";
			sd.FMODEvent_speech_sound = "event:/UI/Speech";
			sd.npcName = Translated(scientist, "Name", "Scientist", "Учёный");
			scientist.GetComponent<CQuestDialogueTrigger>().questDialogue = sd;
			GameObject marker = Child(scientist, "Marker", typeof(MeshRenderer), typeof(CQuestSpeechMarker));
			marker.transform.localPosition = new Vector3(0, 2.5f, 0);
			CQuestSpeechMarker sm = sd.speechMarker = marker.GetComponent<CQuestSpeechMarker>();
			sm.questDialogue = sd;
			(sm.questDailyQuestion, sm.questDailyAttention, sm.questDailyWait, sm.questUniqueQuestion) = (Mat("DailyQuestion"), Mat("DailyAttention"), Mat("DailyWait"), Mat("UniqueQuestion"));
			(sm.questUniqueAttention, sm.questGrayedQuestion, sm.questSpeech, sm.questTrade) = (Mat("UniqueAttention"), Mat("Grayed"), Mat("Speech"), Mat("Trade"));
			CSpeech npcBubble = Bubble(scientist);
			// His seedlings come out when the samples are brought (showObject:1).
			GameObject seedlings = Child(scientist, "Seedlings", typeof(CWorldObjectBase));
			seedlings.transform.localPosition = new Vector3(-2, 0, 2);
			seedlings.SetActive(false);
			sd.questObjects = new List<CQuestDialogueInteractiveObject> { new CQuestDialogueInteractiveObject { objectID = 1, description = "Seedlings", worldObject = seedlings } };
			if (levelBase != null)
				levelBase.scientistNearPlantsQuest = sd;

			GameObject call = Zone("ScientistCallZone", new Vector3(64, 0, 73), 3, typeof(CSpeechZone));
			CSpeechZone cz = call.GetComponent<CSpeechZone>();
			(cz.isNPC, cz.npcSpeech, cz.untriggerTimer) = (true, npcBubble, 30);
			cz.textToShow_translations = Translated(call, "Text", "Over here, survivor!", "Сюда, выживший!");
			GameObject mutter = Zone("BushesSpeechZone", new Vector3(56, 0, 64), 2, typeof(CSpeechZone));
			mutter.GetComponent<CSpeechZone>().textToShow_translations = Translated(mutter, "Text", "Something moved in the bushes...", "Что-то шевельнулось в кустах...");
			GameObject greenhouse = Zone("GreenhouseTerritory", new Vector3(64, 0, 82), 5, typeof(CTerritoryTrigger), typeof(TextAutoTranslate));
			TextAutoTranslate gt = greenhouse.GetComponent<TextAutoTranslate>();
			(gt.OnlyKeepTranslation, gt.translations) = (true, Pairs("The Greenhouse", "Теплица"));
			if (gm.territoryTextObject == null)
			{
				gm.territoryTextObject = UI(canvas, "Territory");
				gm.territoryTextText = Text(gm.territoryTextObject, "Text");
				gm.territoryTextObject.SetActive(false);
			}

			// The tutorial: steps started by zones along the path north, ended by the player's own events.
			GameObject tut = UI(canvas, "Tutorial", typeof(Animator), typeof(CTutorialScript));
			tutorial = tut.GetComponent<CTutorialScript>();
			tutorial.tutorialAnimator = tut.GetComponent<Animator>();
			tutorial.skipButton = Button(tut, "Skip", () => tut.SetActive(false));
			tutorial.objectsToActivateOnAttack = new List<GameObject>();
			tutorial.objectsToDeactivateOnAttack = new List<GameObject> { tut };
			gm.playerInteraction.eventMovementStarted.AddListener(tutorial.MovementStarted);
			gm.playerInteraction.eventPickUpedStarted.AddListener(tutorial.PickUped);
			gm.playerInteraction.eventFullMeleeAttackStarted.AddListener(tutorial.FullMeleeAttackStarted);
			if (gm.playerInteraction.AttackArrowObject == null)
			{
				// The charge arrow of the attack step (when the combat part has not laid one out).
				GameObject arrow = Child(player, "AttackArrow", typeof(MeshRenderer), typeof(ArrowGrower));
				ArrowGrower g = gm.playerInteraction.AttackArrowObject = arrow.GetComponent<ArrowGrower>();
				(g.growRenderer, g.growScaleFrom, g.growScaleTo, g.growSpeed) = (arrow.GetComponent<MeshRenderer>(), 0.5f, 2f, 2f);
				arrow.SetActive(false);
			}
			TutorialStep("TutorialMoveTrigger", new Vector3(64, 0, 64), tutorial.TutorialMovement);
			TutorialStep("TutorialPickUpTrigger", new Vector3(64, 0, 68), tutorial.TutorialPickUp);
			TutorialStep("TutorialAttackTrigger", new Vector3(64, 0, 71), tutorial.TutorialAttack);

			// The medic's key: picking it up completes quest 18.
			GameObject key = Child(Root("MedicsCamp"), "OldKey", typeof(BoxCollider), typeof(CPickableItem), typeof(CQuestItem));
			(key.tag, key.layer) = ("PickableItem", 9);
			key.transform.position = new Vector3(63.5f, 0, 67.8f);
			key.GetComponent<CPickableItem>().itemId = 500;
			key.GetComponent<CPickableItem>().itemCount = 1;
			(key.GetComponent<CQuestItem>().questID, key.GetComponent<CQuestItem>().actionType) = (18, ECQuestItemType.complete);

			// The greenhouse flowers bloom once quest 12 is done (checked at start and when the player enters the gate).
			GameObject gate = Zone("GreenhouseGate", new Vector3(64, 0, 77), 2, typeof(CWorldObjectActivate));
			CWorldObjectActivate wa = gate.GetComponent<CWorldObjectActivate>();
			(wa.isActivateOnQuestComplete, wa.questID) = (true, 12);
			wa.objectToActivate = Child(gate, "Flowers", typeof(MeshRenderer));
			// The radio mast lights up for a player carrying the radio part.
			GameObject mast = Zone("RadioMast", new Vector3(76, 0, 64), 2, typeof(CQuestItemObjectActivator));
			GameObject light = Child(mast, "MastLight", typeof(CWorldObjectBase));
			light.SetActive(false);
			CQuestItemObjectActivator qa = mast.GetComponent<CQuestItemObjectActivator>();
			qa.objectToActivate = light.GetComponent<CWorldObjectBase>();
			qa.itemToActivate = new BIItem { id = 501, count = 1 };
			// The radio part lies in the grass north-east of the mast.
			GameObject part = Root("RadioPart", typeof(BoxCollider), typeof(CPickableItem));
			(part.tag, part.layer) = ("PickableItem", 9);
			part.transform.position = new Vector3(80, 0, 72);
			(part.GetComponent<CPickableItem>().itemId, part.GetComponent<CPickableItem>().itemCount) = (501, 1);
			// Past the mast, its signal shows while the mast's light is on.
			CWorldObjectActivate signal = Zone("MastSignal", new Vector3(80, 0, 64), 2, typeof(CWorldObjectActivate)).GetComponent<CWorldObjectActivate>();
			signal.worldObject = qa.objectToActivate;
			signal.objectToActivate = Child(signal.gameObject, "Signal");
			// The bunker hatch: its light comes on and the dark goes 1 s after the player steps on it.
			GameObject hatch = Zone("BunkerHatch", new Vector3(64, 0, 56), 2, typeof(CTriggerObjectActivator));
			CTriggerObjectActivator ta = hatch.GetComponent<CTriggerObjectActivator>();
			GameObject lamp = Child(hatch, "BunkerLight");
			lamp.SetActive(false);
			// Inside the bunker the alarm winds down, and no enemy spots the player there.
			Child(lamp, "AutoDespot", typeof(CEnemyAutoSpot)).GetComponent<CEnemyAutoSpot>().despot = true;
			ta.objectsToActivate = new List<GameObject> { lamp };
			ta.objectsToDeactivate = new List<GameObject> { Child(hatch, "BunkerDark") };
			ta.timer = 1;
		}

		static CQuest Find(CQuestDataBase qdb, int id) => qdb.questsBase.Find(q => q.id == id);

		static BIItem Need(int id, int count) => new BIItem { id = id, count = count };

		static CQuest Quest(int id, string name, string description, EQuestType type, int xp, params BIItem[] needed) =>
			new CQuest { id = id, name = name, description = description, type = type, expirienceForCompletion = xp, neededItems = needed,
				questScript = null, objectToKill = null, dateTimeCompletion = "" };

		static BIItemCollectionTranslationsSet Tr(int id, string en, string ru, string enDesc = "", string ruDesc = "") =>
			new BIItemCollectionTranslationsSet { id = id, translations = new[] {
				new TextAutoTranslateParameters { languageTag = TextAutoTranslateLanguageTag.EN, name = en, description = enDesc },
				new TextAutoTranslateParameters { languageTag = TextAutoTranslateLanguageTag.RU, name = ru, description = ruDesc } } };

		static TextAutoTranslate Translated(GameObject parent, string name, string en, string ru)
		{
			TextAutoTranslate t = Child(parent, name, typeof(TextAutoTranslate)).GetComponent<TextAutoTranslate>();
			(t.OnlyKeepTranslation, t.translations) = (true, Pairs(en, ru));
			return t;
		}

		static Material Mat(string name) => new Material(Shader.Find("Standard")) { name = "Marker" + name };

		/// <summary>A speech bubble over the object: the bubble (hidden), its text, facing the camera.</summary>
		static CSpeech Bubble(GameObject owner)
		{
			CSpeech s = Child(owner, "Speech", typeof(CSpeech), typeof(Animator)).GetComponent<CSpeech>();
			s.transform.localPosition = new Vector3(0, 2, 0);
			s.speechAnimator = s.GetComponent<Animator>();
			s.speechController = UI(s.gameObject, "Bubble");
			s.speechText = Text(s.speechController, "Text");
			s.speechController.SetActive(false);
			s.lookAtCam = true;
			return s;
		}

		/// <summary>A trigger box of half-size r at a point.</summary>
		GameObject Zone(string name, Vector3 at, float r, params Type[] types)
		{
			GameObject z = Root(name, typeof(BoxCollider));
			foreach (Type t in types)
				z.AddComponent(t);
			z.transform.position = at;
			BoxCollider box = z.GetComponent<BoxCollider>();
			(box.isTrigger, box.size) = (true, new Vector3(2 * r, 4, 2 * r));
			return z;
		}

		void TutorialStep(string name, Vector3 at, UnityEngine.Events.UnityAction step)
		{
			CTutorialTrigger t = Zone(name, at, 1, typeof(CTutorialTrigger)).GetComponent<CTutorialTrigger>();
			t.eventToDo.AddListener(step);
			(t.delay, t.destroySelf) = (0.5f, true);
		}
	}

	/// <summary>Stands in for an animation clip of the scene: when the animator's trigger is set, the target is shown.</summary>
	public class ClipShows : MonoBehaviour
	{
		public Animator animator;
		public string trigger;
		public GameObject target;
		int seen;

		void Update()
		{
			for (; seen < animator.Triggers.Count; seen++)
				if (animator.Triggers[seen] == trigger)
					target.SetActive(true);
		}
	}
}
