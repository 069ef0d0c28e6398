// The core of the main world scene: GAMEMANAGER, camera, player, CanvasPlayer with the loading/travel UI, the worlds
// (each a CWorld with its grid, surface map and monuments), the worlds manager, the level start, the clock and weather,
// QUEST_BASE and OBJECTS_COLLECTION. The other parts wire their own fields on these.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public partial class WorldScene
	{
		/// <summary>Worlds by id (= position in CWorldsManager.worlds): name, travel fuel, persistent.</summary>
		public static readonly (string name, int fuel, bool persistent)[] Worlds = { ("Home", 0, true), ("Swamp", 20, true), ("Ruins", 60, false) };

		/// <summary>
		/// Core leaves this and levelBase unset when island is true, because it returns before the
		/// worlds section; code that reads them after Core has to allow for that path.
		/// </summary>
		public CWorldsManager worldsManager;
		public CGameLevelBase levelBase;
		public GameObject quickbar, controls, loadingScreen;

		/// <summary>
		/// GAMEMANAGER comes first because nearly every later step stores what it makes on gm. The
		/// canvas comes before the player because the player section also fills
		/// cpm.playerInteraction and cpm.playerInventory.
		/// </summary>
		partial void Core()
		{
			gmObject = Root("GAMEMANAGER", typeof(CGameManager), typeof(CSavesManager), typeof(BIItemCollectionTranslations));
			gm = gmObject.GetComponent<CGameManager>();
			gm.savesManager = gmObject.GetComponent<CSavesManager>();
			gm.translations = gmObject.GetComponent<BIItemCollectionTranslations>();

			// Camera
			GameObject cam = Root("Main Camera", typeof(Camera), typeof(CameraSmoothFollow));
			cam.tag = "MainCamera";
			gm.playerCamera = cam.GetComponent<Camera>();
			// One CameraSmoothFollow instance is stored under both names, so setting a value
			// through either field changes the same component.
			gm.playerCameraSF = gm.smoothCamera = cam.GetComponent<CameraSmoothFollow>();

			// Catalogue and quests (the items and quests parts fill them)
			GameObject collection = Root("OBJECTS_COLLECTION", typeof(BIItemCollection));
			gm.objectsCollection = collection.GetComponent<BIItemCollection>();
			GameObject quests = Root("QUEST_BASE", typeof(CQuestDataBase));
			gm.questDataBase = quests.GetComponent<CQuestDataBase>();

			// Canvas
			canvas = Root("CanvasPlayer", typeof(RectTransform), typeof(Canvas), typeof(CanvasPlayerManager));
			gm.canvasPlayer = canvas;
			CanvasPlayerManager cpm = canvas.GetComponent<CanvasPlayerManager>();
			cpm.playerCamera = gm.playerCameraSF;
			// Quickbar and Controls start inactive. Whatever turns them on later finds their
			// children already built.
			quickbar = gm.uiQuickbarContainer = UI(canvas, "Quickbar");
			quickbar.SetActive(false);
			controls = gm.playerControlUI = UI(canvas, "Controls");
			controls.SetActive(false);
			gm.uiButtonsMenu = UI(canvas, "ButtonsMenu");
			GameObject stats = UI(canvas, "Stats");
			loadingScreen = gm.uiLoadingScreen = UI(canvas, "Loading");
			gm.uiLoadingMapTexts = UI(loadingScreen, "MapTexts");
			gm.uiLoadingMapNameText = Text(gm.uiLoadingMapTexts, "Name");
			gm.uiLoadingMapDescriptionText = Text(gm.uiLoadingMapTexts, "Description");
			// CAutoDeactivate gets a 2-second timer and the message is created inactive, so it is
			// hidden until something shows it.
			gm.uiSavingMessage = UI(canvas, "Saving", typeof(CAutoDeactivate));
			gm.uiSavingMessage.GetComponent<CAutoDeactivate>().timer = 2f;
			Text(gm.uiSavingMessage, "Text", "Saving...");
			gm.uiSavingMessage.SetActive(false);
			gm.uiOopsSavesAreDeleted = UI(canvas, "OopsSavesAreDeleted");
			Text(gm.uiOopsSavesAreDeleted, "Text", "Oops! The save could not be read.");
			GameObject oops = gm.uiOopsSavesAreDeleted;
			// The lambda captures the local oops, so OK hides exactly this window whatever
			// gm.uiOopsSavesAreDeleted holds later.
			Button(oops, "OK", () => oops.SetActive(false));
			oops.SetActive(false);
			GameObject map = UI(canvas, "Map");
			gm.uiMap = map;
			map.SetActive(false);
			// The drawer stays active while the map window is closed: its 0.05 s loop moves the screen-edge pointers.
			CMapDrawer drawer = gm.mapDrawer = UI(canvas, "MapDrawer", typeof(CMapDrawer)).GetComponent<CMapDrawer>();
			drawer.mapGraphicObject = UI(map, "MapGraphic", typeof(Image));
			// The two entries use cell types 1 and 2, the same numbers as sand and grass in
			// Materials; type 0, the sea, has no entry.
			drawer.colors = new[] { new CmapDrawerColor { cellType = 1 }, new CmapDrawerColor { cellType = 2 } };

			// Player
			player = Root("Player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(ZPlayerInteraction), typeof(CPlayerInventory), typeof(CPlayerStats));
			player.tag = "Player";
			player.layer = 11;
			gm.playerObject = player;
			gm.playerInteraction = cpm.playerInteraction = player.GetComponent<ZPlayerInteraction>();
			gm.playerInventory = cpm.playerInventory = player.GetComponent<CPlayerInventory>();
			gm.playerStats = player.GetComponent<CPlayerStats>();
			// The follow camera tracks the player's transform, so any move of the player root
			// carries the view with it.
			gm.playerCameraSF.target = player.transform;
			GameObject watch = Child(player, "PlayerWatch", typeof(SphereCollider));
			watch.tag = "PlayerWatch";
			watch.GetComponent<SphereCollider>().isTrigger = true;
			GameObject model = Child(player, "Model", typeof(MeshRenderer), typeof(Animator));
			gm.playerInteraction.graphicModel = model;
			gm.playerInteraction.animationController = model.GetComponent<Animator>();
			// Both cursor fields point to the same 32×32 texture until something assigns separate
			// ones.
			gm.playerInteraction.inGameCursor = gm.playerInteraction.inMenuCursor = new Texture2D(32, 32);

			CPlayerStats ps = gm.playerStats;
			ps.playerModelRenderer = model.GetComponent<MeshRenderer>();
			ps.uiHealthBarDamaged = UI(stats, "HealthDamaged").GetComponent<RectTransform>();
			ps.uiHealthBar = UI(stats, "Health").GetComponent<RectTransform>();
			ps.uiFoodBar = UI(stats, "Food").GetComponent<RectTransform>();
			ps.uiWaterBar = UI(stats, "Water").GetComponent<RectTransform>();
			ps.uiXPBar = UI(stats, "XP").GetComponent<RectTransform>();
			ps.StatsText = Text(stats, "StatsText");
			// The tick time is kept as a JSON string of the local time at build, a quoted ISO-8601
			// date, not as a DateTime.
			ps.lastTickTimeDate = Newtonsoft.Json.JsonConvert.SerializeObject(System.DateTime.Now);
			// With the travel costs in Worlds, 50 fuel is above Swamp's 20 and below Ruins' 60.
			ps.fuelCurrent = 50;

			CPlayerInventory inv = gm.playerInventory;
			inv.uiPlacement = UI(canvas, "Placement");
			inv.uiQuests = UI(canvas, "Quests");
			inv.uiPickButton = UI(canvas, "PickButton");
			inv.buildingMarkerObject = Child(player, "BuildMarker", typeof(CDraggableBuildMarker));
			inv.HeadTransform = Child(model, "Head");
			inv.VestTransform = Child(model, "Vest");
			inv.RHand = Child(model, "RHand");
			GameObject bags = Child(player, "Inventory");
			// Container gives each slot its own new empty BIItemShort, so Backpack starts with 20
			// separate empty slots.
			inv.inventoryBackpack = Container(bags, "Backpack", 20);
			inv.inventoryQuickbar = Container(bags, "Quickbar", 7);
			inv.inventoryQuickbarTool = Container(bags, "QuickbarTool", 1);
			inv.inventoryQuest = Container(bags, "Quest", 20);
			inv.inventoryHat = Container(bags, "Hat", 1);
			inv.inventoryVest = Container(bags, "Vest", 1);
			inv.inventoryClothes = Container(bags, "Clothes", 8);
			inv.inventoryRecepies = Container(bags, "Recipes", 60);
			inv.inventoryRecepiesAll = Container(bags, "RecipesAll", 60);
			inv.inventoryReward = Container(bags, "Reward", 10);
			inv.inventoryQuestCollectedItems = Container(bags, "QuestCollected", 10);
			// The hat and vest views are bound straight to their one-slot containers. They are UI
			// children of the Inventory object, not of the canvas.
			inv.uiHat = UI(bags, "HatView", typeof(BIUIItemContainer)).GetComponent<BIUIItemContainer>();
			inv.uiHat.itemContainer = inv.inventoryHat;
			inv.uiVest = UI(bags, "VestView", typeof(BIUIItemContainer)).GetComponent<BIUIItemContainer>();
			inv.uiVest.itemContainer = inv.inventoryVest;
			inv.collection = gm.objectsCollection;

			// Clock and weather
			GameObject sky = Root("DayNightCycle", typeof(CDayNightCycle));
			gm.dayNightCycle = sky.GetComponent<CDayNightCycle>();
			GameObject rain = Root("Weather", typeof(CWeather));
			CWeather weather = gm.weather = rain.GetComponent<CWeather>();
			weather.FMODEvent_weather = "event:/Ambience/Weather";
			// The rain object is the Weather root itself, so both particle systems below are
			// children of what rainObject names.
			weather.rainObject = rain;
			weather.rainParticleSystem = Child(rain, "Rain", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			weather.rainDropsParticleSystem = Child(rain, "RainDrops", typeof(ParticleSystem)).GetComponent<ParticleSystem>();

			// The island path hands over to IslandCore and skips everything below: worlds, travel
			// map and GameLevel.
			if (island)
			{
				IslandCore();
				return;
			}
			// Worlds and their manager: the manager's Start picks the world before the level's Start starts it.
			GameObject wm = Root("WorldsManager", typeof(CWorldsManager));
			worldsManager = gm.worldsManager = wm.GetComponent<CWorldsManager>();
			worldsManager.FMODEvent_SwimAway = "event:/Env/SwimAway";
			// The array has one entry per tuple in Worlds, so an index into it is the same as a
			// world's id.
			worldsManager.worlds = new CWorldsManagerItem[Worlds.Length];
			// A single Boat prefab is created once and later placed in every vehicles slot.
			GameObject boat = Engine.Prefab("Boat", typeof(BoxCollider));
			GameObject[] vehicles = new GameObject[Worlds.Length];
			GameObject worlds = Root("Worlds");
			for (int id = 0; id < Worlds.Length; id++)
			{
				// Every world object starts inactive.
				GameObject w = Child(worlds, "World" + Worlds[id].name, typeof(CWorld));
				w.SetActive(false);
				CWorld cw = w.GetComponent<CWorld>();
				cw.worldName = Worlds[id].name;
				cw.fuelNeededForTravel = Worlds[id].fuel;
				// The island radius grows by 4 per id: Home 12, Swamp 16, Ruins 20. The size comes
				// from the value cw.worldSize already holds.
				cw.surfaceMap = IslandMap(cw.worldSize, 12 + 4 * id);
				cw.surfaceMaterials = Materials();
				GameObject monument = Child(w, "Monument0");
				monument.transform.position = new Vector3(64, 0, 64);
				cw.monuments = new[] { monument.transform };
				cw.translationName = Child(w, "Name", typeof(TextAutoTranslate)).GetComponent<TextAutoTranslate>();
				cw.translationName.OnlyKeepTranslation = true;
				// Each text has a single EN pair, and currentTranslation is set to the same string
				// so the two agree from the start.
				cw.translationName.translations = new[] { new TextAutoTranslatePair { languageTag = TextAutoTranslateLanguageTag.EN, text = Worlds[id].name } };
				cw.translationName.currentTranslation = Worlds[id].name;
				cw.translationDescription = Child(w, "Description", typeof(TextAutoTranslate)).GetComponent<TextAutoTranslate>();
				cw.translationDescription.OnlyKeepTranslation = true;
				cw.translationDescription.translations = new[] { new TextAutoTranslatePair { languageTag = TextAutoTranslateLanguageTag.EN, text = "The island " + Worlds[id].name } };
				cw.translationDescription.currentTranslation = "The island " + Worlds[id].name;
				GameObject interiors = Child(w, "Interiors", typeof(CInteriorsBase));
				CInteriorsBase ib = interiors.GetComponent<CInteriorsBase>();
				ib.bunkerExitTransform = Child(interiors, "BunkerExit").transform;
				// The bunker exit at x 66, the door at x 60 and the safe point at x 62 all sit on
				// z 64, around the monument at (64, 0, 64).
				ib.bunkerExitTransform.position = new Vector3(66, 0, 64);
				// The house's door, beside the safe point: Interact there goes out to the current exit point.
				GameObject door = Child(interiors, "Door", typeof(BoxCollider), typeof(CHouseDoor));
				door.layer = LayerMask.NameToLayer("Clickable");
				door.GetComponent<BoxCollider>().isTrigger = true;
				door.transform.position = new Vector3(60, 0, 64);
				// Landing on a far island holds the player for a moment.
				if (id > 0)
					Child(w, "ArrivalLock", typeof(CTimedPlayerMovementLock)).GetComponent<CTimedPlayerMovementLock>().timer = 2;
				worldsManager.worlds[id] = new CWorldsManagerItem { id = id, world = cw, worldObject = w, interiorsObject = interiors, interiorsBase = ib, persistent = Worlds[id].persistent };
				vehicles[id] = boat;
				// worldObject ends up as Home's object, so Worlds must keep an entry 0 or the
				// SafePoint step below has no parent.
				if (id == 0)
					worldObject = w;
			}
			// The default safe point is a child of Home's world object, so it is active only while
			// that world is.
			worldsManager.defaultSafePointTransform = Child(worldObject, "SafePoint").transform;
			worldsManager.defaultSafePointTransform.position = new Vector3(62, 0, 64);
			// TravelMap runs after the manager and its worlds exist because it reads worldsManager
			// and builds one button per world.
			TravelMap(canvas);

			// The island button from TravelMap reads levelBase only when clicked, so assigning it
			// here, after TravelMap, is soon enough.
			GameObject level = Root("GameLevel", typeof(CGameLevelBase));
			levelBase = level.GetComponent<CGameLevelBase>();
			levelBase.vehicles = vehicles;
			// The Game+ chest (a prefab): the level's start puts it beside the player when a Game+ begins.
			levelBase.gamePlusChest = Station<CChestContainer>("GamePlusChest", 0, 0, 10).gameObject;
			// The chest object is registered as a resource under the same name it was built with.
			Engine.RegisterResource("GamePlusChest", levelBase.gamePlusChest);
		}

		/// <summary>Sand (cell type 1) and grass (2); the sea is 0.</summary>
		static CSurfaceMaterial[] Materials() => new[] {
			new CSurfaceMaterial { materialColor = 1, colors = new[] { new Color(0.9f, 0.8f, 0.5f) } },
			new CSurfaceMaterial { materialColor = 2, colors = new[] { new Color(0.2f, 0.6f, 0.2f) } } };

		/// <summary>One pixel a cell: grass inside radius r of the centre, a ring of sand, sea outside.</summary>
		public static Texture2D IslandMap(int size, int r)
		{
			Texture2D t = new Texture2D(size, size);
			for (int x = 0; x < size; x++)
				for (int y = 0; y < size; y++)
				{
					// size / 2 is integer division. For size 129 the centre is (64, 64), the same
					// as for size 128.
					float d = Vector2.Distance(new Vector2(x, y), new Vector2(size / 2, size / 2));
					// Example with r 12: distance 10 is grass (≤ r − 2), 11.5 is sand (≤ r), 13 is
					// sea. The sand ring is 2 cells wide.
					t.SetPixel(x, y, d <= r - 2 ? new Color(0.2f, 0.6f, 0.2f) : d <= r ? new Color(0.9f, 0.8f, 0.5f) : new Color(0.1f, 0.3f, 0.8f));
				}
			return t;
		}

		/// <summary>The travel map: fuel, a button a world, and the chosen world's name, cost and Travel/Buy fuel.</summary>
		void TravelMap(GameObject canvas)
		{
			CWorldsManager m = worldsManager;
			// The same object is stored as both uiMapObject and uiTravelObjectMap, and it starts
			// hidden.
			GameObject map = m.uiMapObject = UI(canvas, "TravelMap");
			map.SetActive(false);
			m.uiTravelObjectMap = map;
			m.uiTextMapFuelCurrent = Text(map, "Fuel");
			m.uiTextMapFuelPerHour = Text(map, "FuelPerHour");
			m.uiRectTFuelBar = UI(map, "FuelBar", typeof(Image)).GetComponent<RectTransform>();
			for (int id = 0; id < Worlds.Length; id++)
			{
				// A copy is needed because the for loop's id is one variable shared by all
				// iterations. Without it, every lambda would call TravelToWorld(3), the value id
				// holds when the loop ends.
				int target = id;
				Button(map, Worlds[id].name, () => m.TravelToWorld(target));
			}
			// The description panel starts hidden inside the map.
			GameObject d = m.uiTravelObjectDescription = UI(map, "Description");
			d.SetActive(false);
			m.uiTextTravelLocationName = Text(d, "Name");
			m.uiTextTravelLocationDescription = Text(d, "Text");
			m.uiTextTravelLocationFuel = Text(d, "Fuel");
			m.uiButtonTravel = Button(d, "Travel", m.TravelToSelectedWorld);
			m.uiButtonBuyFuel = Button(d, "BuyFuel", m.ShowEnergyShop);
			m.uiEnergyShop = UI(canvas, "EnergyShop");
			m.uiEnergyShop.SetActive(false);
			Button(map, "Close", () => map.SetActive(false));
			// The canvas manager gets the same map, description and shop objects, so it and the
			// worlds manager act on one set of windows.
			CanvasPlayerManager cpm = canvas.GetComponent<CanvasPlayerManager>();
			cpm.travelMap = map;
			cpm.travelMapObjectDescription = d;
			cpm.energyShopTravel = m.uiEnergyShop;
			Button(m.uiEnergyShop, "Close", cpm.CloseEnergyShop);

			// The player's buttons: travel map, island, save and menu.
			Button(controls, "TravelMapButton", () => m.ShowMap(true));
			Button(controls, "IslandButton", () => levelBase.LoadGeneratedIsland());
			Button(controls, "SaveAndMenuButton", m.QuickSaveAndMenu);
		}
	}
}
