// The stations part of the main world: the shared open and pick-lock buttons, the lock-pick game (the CLocker rig, its
// window with key hints and the help), and, south and north of the landing point, a chest, a locked chest, a campfire,
// a campfire with a pot, a furnace, a water collector, a fishing net and a garden box; the chests' special item spawners.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public partial class WorldScene
	{
		/// <summary>Note translation id put into the locked chest's note.</summary>
		public const int NoteTranslation = 140;
		public CLocker locker;

		partial void Stations()
		{
			if (worldObject == null)
				return;
			CPlayerInventory inv = gm.playerInventory;
			gm.translations.setsOfTranslations.AddRange(Sets((NoteTranslation, "The key is under the old oak.", "Ключ под старым дубом.")));
			inv.FMODEvent_env_open_storage = inv.FMODEvent_env_open_storage ?? "event:/Env/OpenStorage";
			inv.FMODEvent_env_open_backpack = inv.FMODEvent_env_open_backpack ?? "event:/Env/OpenBackpack";
			inv.uiWalkButton = inv.uiWalkButton ?? Hidden(controls, "WalkButton");
			if (gm.mapDrawer.mapMarkerImage == null)
				gm.mapDrawer.mapMarkerImage = Hidden(canvas, "MapMarker").AddComponent<Image>();

			// The two world buttons every chest shares; the command is the object's name.
			gm.openLockReporterButton = gm.openLockReporterButton ?? Reporter("openChest");
			gm.pickLockReporterButton = gm.pickLockReporterButton ?? Reporter("picklockChest");

			LockPick(inv);

			// The storage's progress bar: a fill 100 wide and its percent counter.
			CProgressBar bar = inv.biUIInventoryContainer.progressBar;
			bar.progressRect = UI(bar.gameObject, "Fill", typeof(Image)).GetComponent<RectTransform>();
			bar.rectBaseWidth = 100f;
			bar.rectBaseHeight = 10f;
			bar.progressCounter = Text(bar.gameObject, "Counter");

			// South row (z 58) and north row (z 70), 4 apart so the watch meets one at a time.
			CChestContainer chest = Station<CChestContainer>("Chest", 64, 58, 10, (2, 5), (10, 3), (7, 3));
			CChestContainer locked = Station<CChestContainer>("LockedChest", 60, 58, 10, (801, 3));
			locked.locked = true;
			locked.lockerParameters = new CLokerParameters();
			Spawner<CSpecialItemsQuestSpawner>(chest, 500, 1, "").questToSearch = 18;
			Spawner<CSpecialItemsNoteSpawner>(locked, 26, 1, "").noteTranslation = NoteTranslation;

			CCampFire fire = Station<CCampFire>("Campfire", 68, 58, 6, (2, 3), (11, 2));
			Fire(fire, 3f);

			Pot(Station<CCampFireWithPot>("CampfirePot", 72, 58, 6, (2, 5), (11, 4)));

			CFurnace furnace = Station<CFurnace>("Furnace", 56, 58, 6, (2, 5), (4, 8));
			Fire(furnace, 3f);
			furnace.particlesSmoke = Child(furnace.gameObject, "Smoke", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			furnace.cookPairs = new System.Collections.Generic.List<CFurnaceCookPair> { new CFurnaceCookPair { itemFromID = 4, itemFromCOUNT = 1, itemToID = 5, itemToCOUNT = 1 } };

			CWaterCollector collector = Station<CWaterCollector>("WaterCollector", 64, 70, 4, (20, 3));
			collector.collectTimer = 3f;
			collector.weatherToWork = EWeatherStates.rain;
			collector.cookPairs = new System.Collections.Generic.List<CFurnaceCookPair> { new CFurnaceCookPair { itemFromID = 20, itemFromCOUNT = 1, itemToID = 21, itemToCOUNT = 1 } };

			CFishingGrid net = Station<CFishingGrid>("FishingNet", 68, 70, 6);
			net.fishItemId = 15;
			net.fishSpawnRate = 3f;
			net.fishEffect = Child(net.gameObject, "Splash", typeof(ParticleSystem)).GetComponent<ParticleSystem>();

			Garden(Station<CGardenBox>("GardenBox", 72, 70, 6, (13, 2), (21, 4)));
		}

		/// <summary>A world button under the canvas that reports its name to the player.</summary>
		CClickReporter Reporter(string command)
		{
			GameObject b = UI(canvas, command, typeof(Image), typeof(CClickReporter));
			b.GetComponent<CClickReporter>().reportTo = player;
			b.SetActive(false);
			return b.GetComponent<CClickReporter>();
		}

		/// <summary>A station in the home world at (x, z).</summary>
		T Station<T>(string name, float x, float z, int size, params (int id, int count)[] content) where T : CChestContainer
		{
			GameObject go = Child(worldObject, name);
			go.transform.position = new Vector3(x, 0, z);
			return Station<T>(go, size, content);
		}

		/// <summary>A station's parts on go: a trigger box, its container of size slots with the given content, the chest part.</summary>
		static T Station<T>(GameObject go, int size, params (int id, int count)[] content) where T : CChestContainer
		{
			BoxCollider c = go.AddComponent<BoxCollider>();
			go.AddComponent(typeof(T) == typeof(CFurnace) ? typeof(BIItemContainerFurnace) : typeof(BITemContainer));
			go.AddComponent<T>();
			c.isTrigger = true;
			c.size = new Vector3(2f, 2f, 2f);
			BITemContainer container = go.GetComponent<BITemContainer>();
			container.DefaultContentIDs = new BIITemShort[size];
			for (int i = 0; i < size; i++)
				container.DefaultContentIDs[i] = i < content.Length ? new BIITemShort { id = content[i].id, count = content[i].count } : new BIITemShort();
			container.eventContentUpdated = new UnityEngine.Events.UnityEvent();
			T station = go.GetComponent<T>();
			station.itemContainer = container;
			station.shiftButtonsPos = new Vector3(0f, 2f, 0f);
			station.selectionGraphicObjects = new[] { Child(go, "Selection") };
			station.selectionGraphicObjects[0].SetActive(false);
			return station;
		}

		/// <summary>A campfire's fuel (wood) and flames.</summary>
		static void Fire(CCampFire fire, float burnTimer)
		{
			fire.fuel = new BIItem { id = 2, count = 1 };
			fire.fuelBurnTimer = burnTimer;
			fire.particlesFire = Child(fire.gameObject, "Fire", typeof(ParticleSystem));
			fire.particlesFire.SetActive(false);
		}

		/// <summary>A campfire with a pot that cooks raw meat (11) into cooked meat (14) every second burn.</summary>
		static void Pot(CCampFireWithPot pot)
		{
			Fire(pot, 3f);
			pot.cookTimer = 2;
			pot.FMODEvent_cook = "event:/Env/Cook";
			pot.recipeIngridients = new System.Collections.Generic.List<CPotRecipe> {
				new CPotRecipe { recipeIngridients = new System.Collections.Generic.List<BIItem> { new BIItem { id = 11, count = 1 } }, result = new BIItem { id = 14, count = 1 } } };
		}

		/// <summary>A garden box's parts: soil, the small and big plant, the carrot, its water bottles and effects.</summary>
		static void Garden(CGardenBox garden)
		{
			garden.stateChangeSpeed = garden.ripteStateChangeSpeed = 10f;
			garden.FMODEvent_grow = "event:/Env/Grow";
			garden.groundRenderer = Child(garden.gameObject, "Ground", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
			garden.groundRenderer.sharedMaterial = new Material { name = "Soil" };
			garden.groundDryColor = new Color(0.6f, 0.5f, 0.3f);
			garden.groundWetColor = new Color(0.3f, 0.2f, 0.1f);
			garden.plantHealthyColor = Color.green;
			garden.plantRottenColor = new Color(0.4f, 0.3f, 0.1f);
			garden.plantSmallObject = Child(garden.gameObject, "PlantSmall");
			garden.plantBigObject = Child(garden.gameObject, "PlantBig");
			garden.plantSmallObject.SetActive(false);
			garden.plantBigObject.SetActive(false);
			GameObject carrot = Child(garden.gameObject, "Carrot", typeof(MeshRenderer));
			carrot.GetComponent<MeshRenderer>().sharedMaterial = new Material { name = "Carrot" };
			carrot.SetActive(false);
			garden.plants = new[] { new CGardenBoxPlant { id = 12, seedsID = 13, plantObject = carrot, plantRenderer = carrot.GetComponent<MeshRenderer>() } };
			garden.waterBottleItem = new BIItem { id = 21, count = 1 };
			garden.waterEmptyBottleItem = new BIItem { id = 20, count = 1 };
			garden.growEffect = Child(garden.gameObject, "Grow", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			garden.growHappeningEffect = Child(garden.gameObject, "Growing", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			garden.itemContainer.eventContentUpdated.AddListener(garden.ContainerUpdated);
		}

		/// <summary>A spawner on a chest; the chest's first visitor (any collider in its trigger) sets it off.</summary>
		static T Spawner<T>(CChestContainer chest, int id, int count, string note) where T : CSpecialItemsSpawner
		{
			T s = chest.gameObject.AddComponent<T>();
			s.item = new BIItem { id = id, count = count, textNote = note };
			s.container = chest.itemContainer;
			s.worldObject = chest;
			CTutorialTrigger trigger = chest.gameObject.AddComponent<CTutorialTrigger>();
			trigger.eventToDo = new UnityEngine.Events.UnityEvent();
			trigger.eventToDo.AddListener(s.SpawnItem);
			return s;
		}

		/// <summary>The lock-pick game: the rig (camera, lock, pick and four pins), its window with the pick counter, key hints,
		/// buttons, and the help shown until the player says it is not needed.</summary>
		void LockPick(CPlayerInventory inv)
		{
			GameObject rig = Child(gm.playerCamera.gameObject, "Locker", typeof(CLocker));
			rig.SetActive(false);
			locker = inv.locker = rig.GetComponent<CLocker>();
			locker.lickpickItemId = 7;
			locker.FMODEvent_sound_try = "event:/Locker/Try";
			locker.FMODEvent_sound_error = "event:/Locker/Error";
			locker.FMODEvent_sound_good = "event:/Locker/Good";
			locker.FMODEvent_sound_move = "event:/Locker/Move";
			locker.FMODEvent_sound_open = "event:/Locker/Open";
			locker.cameraAnimator = Child(rig, "LockerCamera", typeof(Camera), typeof(Animator)).GetComponent<Animator>();
			locker.lockerObject = Child(rig, "Lock");
			locker.lockerClosedPosition = Vector3.zero;
			locker.lockerOpenedPosition = new Vector3(0f, 0f, -1f);
			locker.lockpickObject = Child(rig, "Lockpick", typeof(Animator));
			locker.lockpickAnimator = locker.lockpickObject.GetComponent<Animator>();
			locker.positions = new System.Collections.Generic.List<Vector3>();
			locker.sliders = new System.Collections.Generic.List<CLockerSlider>();
			locker.eventUnlockedOne = new UnityEngine.Events.UnityEvent();
			for (int i = 0; i < 4; i++)
			{
				locker.positions.Add(new Vector3(0f, 0f, i));
				GameObject pin = Child(rig, "Pin" + (i + 1), typeof(CLockerSlider));
				pin.transform.localPosition = new Vector3(0f, 0f, i);
				CLockerSlider s = pin.GetComponent<CLockerSlider>();
				s.sliderObject = Child(pin, "Pin");
				s.zipObject = Child(pin, "Spring");
				s.slideFrom = Vector3.zero;
				s.slideTo = new Vector3(0f, 1f, 0f);
				s.slideToSucessfull = new Vector3(0f, 0.6f, 0f);
				s.ZipScaleFrom = Vector3.one;
				s.ZipScaleTo = new Vector3(1f, 0.5f, 1f);
				s.ZipScaleToSucessfull = new Vector3(1f, 0.7f, 1f);
				s.FMODEvent_tick = "event:/Locker/Tick";
				locker.sliders.Add(s);
			}

			GameObject ui = inv.uiLocker = UI(canvas, "LockerUI");
			ui.SetActive(false);
			canvas.GetComponent<CanvasPlayerManager>().lockerUI = ui;
			locker.lockpicksCounterText = Text(ui, "Lockpicks");
			foreach (HelpLockerUIText.LockerHelpType t in new[] { HelpLockerUIText.LockerHelpType.MoveLeft, HelpLockerUIText.LockerHelpType.MoveRight,
				HelpLockerUIText.LockerHelpType.Turn, HelpLockerUIText.LockerHelpType.Lock })
			{
				HelpLockerUIText h = UI(ui, "Hint" + t, typeof(Text), typeof(HelpLockerUIText)).GetComponent<HelpLockerUIText>();
				h.text = h.GetComponent<Text>();
				h.LockerHelp = t;
			}
			Button(ui, "Left", () => locker.MoveLocker(false));
			Button(ui, "Right", () => locker.MoveLocker(true));
			Button(ui, "Up", locker.MoveSliderUp);
			Button(ui, "Try", locker.TryLockButton);
			Button(ui, "Close", () => canvas.GetComponent<CanvasPlayerManager>().CloseLockerUI());

			GameObject help = gm.uiLockerHelp = UI(canvas, "LockerHelp");
			Text(help, "Text", "Move the pick to a pin, lift it and catch it at the mark.");
			Button(help, "OK", () => help.SetActive(false));
			Button(help, "DontShowAgain", () => { inv.LockerHelpNoNeed(); help.SetActive(false); });
			help.SetActive(false);
		}
	}
}
