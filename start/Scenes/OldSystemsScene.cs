// The scene that holds the older systems still in the code ("OldSystems"): the first inventory (two lists to drag
// items between, with an information panel), the first controllers (CPlayerMovement, ZPlayerMovement) and the
// dalvinia prototype (player, zombie, a gatherable and the quest list), each in its own place of the world.
using System;
using System.Collections.Generic;
using dalvinia;
using dalvinia.QuestSystem;
using UI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
	public class OldSystemsScene : SceneBuilder
	{
		public const string Name = "OldSystems";

		/// <summary>Where each controller stands, far enough apart that none sees another.</summary>
		public static readonly Vector3 CPlayerAt = new Vector3(0, 0, 0), ZPlayerAt = new Vector3(100, 0, 0), DalviniaAt = new Vector3(200, 0, 0);

		public const int WoodId = 1;

		GameObject gm;

		public static void Load()
		{
			OldSystemsScene s = new OldSystemsScene();
			s.World();
			s.Inventory();
			s.CPlayer();
			s.ZPlayer();
			s.Dalvinia();
			s.Quests();
			s.Activate();
		}

		/// <summary>Animator in a state with the given tag, as the controller's default state.</summary>
		static Animator Anim(GameObject go, string state, string tag)
		{
			Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
			a.SetState(state, tag);
			return a;
		}

		/// <summary>A persistent call of an inspector event: the target object and its method, so copies of a
		/// prefab call their own copy (as Unity remaps a persistent call's target).</summary>
		static UnityAction<BaseEventData> Call<T>(T target, Action<T, BaseEventData> method) where T : UnityEngine.Object
			=> (UnityAction<BaseEventData>)Delegate.CreateDelegate(typeof(UnityAction<BaseEventData>), target, method.Method);

		static void On(EventTrigger trigger, EventTriggerType id, UnityAction<BaseEventData> call)
		{
			EventTrigger.Entry e = new EventTrigger.Entry { eventID = id };
			e.callback.AddListener(call);
			trigger.triggers.Add(e);
		}

		static BIItem Item(int id, string name, EBIItemType type, int stack, GameObject prefab)
		{
			BIItem i = new BIItem();
			i.id = id; i.name = name; i.itemType = type; i.stackMaxSize = stack; i.count = 1;
			i.cellSprite = new Sprite { name = name.ToLower() };
			i.worldRepresentationPrefab = prefab;
			return i;
		}

		/// <summary>GAMEMANAGER with the item catalogue (OBJECTS_COLLECTION) the gatherable and pickables read.</summary>
		void World()
		{
			GameObject wood = Engine.Prefab("Wood", typeof(BoxCollider), typeof(CPickableItem));
			wood.tag = "PickableItem";
			wood.layer = LayerMask.NameToLayer("PickableItems");
			wood.GetComponent<CPickableItem>().itemId = WoodId;

			BIItemCollection c = Root("OBJECTS_COLLECTION", typeof(BIItemCollection)).GetComponent<BIItemCollection>();
			c.pickableCollection = new[] { Item(WoodId, "Wood", EBIItemType.Resource, 20, wood) };

			gm = Root("GAMEMANAGER", typeof(CGameManager), typeof(BIItemCollectionTranslations));
			CGameManager g = gm.GetComponent<CGameManager>();
			g.objectsCollection = c;
			// What a felled tree reads: the translations (its "exp." line), the main camera and the pop-up text prefab.
			g.translations = gm.GetComponent<BIItemCollectionTranslations>();
			WorldScene.FillTranslations(g.translations);
			GameObject cam = Root("Main Camera", typeof(Camera));
			cam.tag = "MainCamera";
			cam.transform.position = CPlayerAt + new Vector3(0, 10, -10);
			cam.transform.rotation = Quaternion.Euler(45, 0, 0);
			if (Resources.Load<FloatingText>("PopupTextParent") == null)
				WorldScene.PopupPrefab();
		}

		// ---- The first inventory ----

		static void CellSelect(CUIInventoryItem c, BaseEventData d) => c.Select();
		static void CellStartDrag(CUIInventoryItem c, BaseEventData d) => c.StartDrag();
		static void CellDrop(CUIInventoryItem c, BaseEventData d) => c.Drop();
		static void CellEndDrag(CUIInventoryItem c, BaseEventData d) => c.EndDrag();
		static void ListDrop(CUIInventoryList l, BaseEventData d) => l.Drop();

		/// <summary>The canvas "CanvasOld" with the lists "Backpack" and "Chest" (each a CUIInventoryList with its
		/// CInventoryContainer), the dragged image and the information panel; the item base "OLD_ITEMS".</summary>
		void Inventory()
		{
			GameObject bases = Root("OLD_ITEMS", typeof(CPickableObjectsBase), typeof(CRecipeBase));
			CPickableObjectsBase pickables = bases.GetComponent<CPickableObjectsBase>();
			pickables.defaultItemSprite = new Sprite { name = "item_default" };
			pickables.weapons.Add(new CInventoryItem { itemName = "Axe", id = 1, sprite = new Sprite { name = "axe" }, damageFight = 5, damageGathering = 10, itemDescription = "Chops trees." });
			pickables.food.Add(new CInventoryItem { itemName = "Apple", id = 2, sprite = new Sprite { name = "apple" }, maxStackSize = 10, itemCount = 3, itemDescription = "Fresh and red." });
			pickables.resources.Add(new CInventoryItem { itemName = "Stone", id = 3, maxStackSize = 20, itemCount = 5, itemDescription = "A grey stone." });
			bases.GetComponent<CRecipeBase>().recipes = new List<CCraftingRecipe> {
				new CCraftingRecipe { recipeName = "StoneAxe", textName = "Stone axe", textDescription = "A rough axe.",
					ingredients = new List<CCraftingIngredient> { new CCraftingIngredient { itemName = "Stone", count = 2 } } } };

			// The cell prefab: its own image, three layered images, the count, and the pointer events of its EventTrigger.
			GameObject cell = Engine.Prefab("ItemCell", typeof(RectTransform), typeof(Image), typeof(CUIInventoryItem), typeof(EventTrigger));
			CUIInventoryItem ci = cell.GetComponent<CUIInventoryItem>();
			ci.backgroundImage = UI(cell, "Background", typeof(Image)).GetComponent<Image>();
			ci.mainImage = UI(cell, "Main", typeof(Image)).GetComponent<Image>();
			ci.foregroundImage = UI(cell, "Foreground", typeof(Image)).GetComponent<Image>();
			ci.counterText = Text(cell, "Count");
			ci.spriteBackground = new Sprite { name = "cell_back" };
			ci.spriteForeground = new Sprite { name = "cell_frame" };
			ci.spriteForegroundHover = new Sprite { name = "cell_frame_hover" };
			ci.spriteSelectionForeground = new Sprite { name = "cell_frame_selected" };
			ci.spriteMainDefault = new Sprite { name = "cell_empty" };
			((RectTransform)cell.transform).sizeDelta = new Vector2(64, 64);
			EventTrigger et = cell.GetComponent<EventTrigger>();
			On(et, EventTriggerType.PointerClick, Call<CUIInventoryItem>(ci, CellSelect));
			On(et, EventTriggerType.BeginDrag, Call<CUIInventoryItem>(ci, CellStartDrag));
			On(et, EventTriggerType.Drop, Call<CUIInventoryItem>(ci, CellDrop));
			On(et, EventTriggerType.EndDrag, Call<CUIInventoryItem>(ci, CellEndDrag));
			GameObject cellBack = Engine.Prefab("CellBackground", typeof(RectTransform), typeof(Image));
			((RectTransform)cellBack.transform).sizeDelta = new Vector2(64, 64);

			GameObject canvas = Root("CanvasOld", typeof(RectTransform), typeof(Canvas));
			((RectTransform)canvas.transform).sizeDelta = new Vector2(1280, 720);
			GameObject drag = UI(canvas, "DragItem", typeof(CUIDraggableItem), typeof(Image));
			drag.GetComponent<CUIDraggableItem>().imageMain = drag.GetComponent<Image>();
			drag.SetActive(false);
			GameObject info = UI(canvas, "ItemInfo", typeof(Image), typeof(CUIInventoryInformation));
			info.GetComponent<CUIInventoryInformation>().uiItemDescriptionText = Text(info, "Text");
			info.SetActive(false);

			CUIInventoryList backpack = List(canvas, "Backpack", new Vector3(-300, 0, 0), cell, cellBack, drag, info);
			CUIInventoryList chest = List(canvas, "Chest", new Vector3(300, 0, 0), cell, cellBack, drag, info);
			backpack.inventoryListsForDeselection = new List<CUIInventoryList> { chest };
			chest.inventoryListsForDeselection = new List<CUIInventoryList> { backpack };
			List<CInventoryItem> b = backpack.GetComponent<CInventoryContainer>().items;
			b.Add(new CInventoryItem(pickables.GetItemByName("Axe")));
			b.Add(new CInventoryItem(pickables.GetItemByName("Apple")));
			chest.GetComponent<CInventoryContainer>().items.Add(new CInventoryItem(pickables.GetItemByName("Stone")));
		}

		CUIInventoryList List(GameObject canvas, string name, Vector3 at, GameObject cell, GameObject cellBack, GameObject drag, GameObject info)
		{
			GameObject go = UI(canvas, name, typeof(CUIInventoryList), typeof(CInventoryContainer));
			go.transform.localPosition = at;
			GameObject view = UI(go, "ScrollView", typeof(Image));
			((RectTransform)view.transform).sizeDelta = new Vector2(300, 300);
			GameObject panel = UI(view, "Panel", typeof(Image), typeof(EventTrigger));
			CUIInventoryList l = go.GetComponent<CUIInventoryList>();
			l.uiPanel = panel; l.uiScrollView = view; l.uiItemBack = cell; l.uiItemBackground = cellBack;
			l.cellsCount = 8;
			l.dragItem = drag.GetComponent<CUIDraggableItem>();
			l.inventoryInformation = info.GetComponent<CUIInventoryInformation>();
			On(panel.GetComponent<EventTrigger>(), EventTriggerType.Drop, Call<CUIInventoryList>(l, ListDrop));
			CInventoryContainer c = go.GetComponent<CInventoryContainer>();
			c.slotsCount = 8;
			c.uiInventoryList = l;
			return l;
		}

		// ---- CPlayerMovement ----

		/// <summary>"CPlayer" (tag Player): the first controller on the player's inventory (backpack, quickbar and
		/// tool bar), with QUEST_BASE, the ground, a tree ("CTree") beside it and the canvas "CanvasCPlayer" (backpack
		/// cells, the pick button that shows when something is near, the move-speed button).</summary>
		void CPlayer()
		{
			Root("QUEST_BASE", typeof(CQuestDataBase));

			GameObject ground = Root("Ground", typeof(BoxCollider));
			ground.layer = LayerMask.NameToLayer("Navigation");
			ground.transform.position = CPlayerAt + new Vector3(0, -0.6f, 0);
			ground.GetComponent<BoxCollider>().size = new Vector3(50, 1, 50);

			GameObject p = Root("CPlayer", typeof(Rigidbody), typeof(CapsuleCollider), typeof(ZPlayerInteraction), typeof(CPlayerInventory),
				typeof(CPlayerMovement), typeof(CPlayerStats));
			p.tag = "Player";
			p.layer = LayerMask.NameToLayer("Player");
			p.transform.position = CPlayerAt;
			p.GetComponent<CapsuleCollider>().radius = 0.4f;
			// The newer interaction sits switched off on the player; the inventory reads its pick radius.
			p.GetComponent<ZPlayerInteraction>().enabled = false;
			CGameManager g = gm.GetComponent<CGameManager>();
			g.playerObject = p;
			g.playerInteraction = p.GetComponent<ZPlayerInteraction>();
			g.playerInventory = p.GetComponent<CPlayerInventory>();
			g.playerStats = p.GetComponent<CPlayerStats>();

			CPlayerMovement m = p.GetComponent<CPlayerMovement>();
			m.graphicModel = Child(p, "Model", typeof(MeshRenderer));
			m.animController = Anim(m.graphicModel, "Idle", "idle");

			GameObject canvas = g.canvasPlayer = Root("CanvasCPlayer", typeof(RectTransform), typeof(Canvas));
			// The stats with their bars (experience from felled trees); no day and night here, so they don't run down.
			CPlayerStats ps = g.playerStats;
			ps.stopRecalc = true;
			ps.playerModelRenderer = m.graphicModel.GetComponent<MeshRenderer>();
			GameObject stats = UI(canvas, "Stats");
			ps.uiHealthBarDamaged = (RectTransform)UI(stats, "HealthDamaged").transform; ps.uiHealthBar = (RectTransform)UI(stats, "Health").transform;
			ps.uiFoodBar = (RectTransform)UI(stats, "Food").transform; ps.uiWaterBar = (RectTransform)UI(stats, "Water").transform;
			ps.uiXPBar = (RectTransform)UI(stats, "XP").transform;
			CPlayerInventory inv = p.GetComponent<CPlayerInventory>();
			inv.inventoryBackpack = Container(p, "Backpack", 8);
			inv.inventoryQuickbar = Container(p, "Quickbar", 4);
			inv.inventoryQuickbarTool = Container(p, "QuickbarTool", 1);
			inv.uiQuickbar = Bar(canvas, "Quickbar", inv.inventoryQuickbar);
			Bar(canvas, "QuickbarTool", inv.inventoryQuickbarTool);
			Bar(canvas, "Backpack", inv.inventoryBackpack);
			GameObject marker = Child(p, "BuildMarker", typeof(CDraggableBuildMarker));
			marker.GetComponent<CDraggableBuildMarker>().contentTransform = Child(marker, "Content").transform;
			inv.buildingMarkerObject = marker;
			inv.uiPlacement = UI(canvas, "Placement");
			inv.uiQuests = UI(canvas, "Quests");
			inv.uiPickButton = Button(canvas, "PickButton", m.PlayerCollectItems);
			inv.pickButton = inv.uiPickButton.AddComponent<CInteractionButton>();
			inv.pickButton.buttonImage = inv.uiPickButton.GetComponent<Image>();
			inv.pickButton.sprites = new[] { new Sprite { name = "btn_pick" }, new Sprite { name = "btn_use" }, new Sprite { name = "btn_open" },
				new Sprite { name = "btn_speak" }, new Sprite { name = "btn_look" } };
			inv.uiPickButton.SetActive(false);
			m.uiCroachText = Text(Button(canvas, "MoveSpeed", m.CycleMoveSpeed), "Text", "walk");

			// A tree within reach to the right: each hit breaks a chunk that drops a piece of wood.
			Tree("CTree", CPlayerAt + new Vector3(1.5f, 0, 0), 3, 1);
		}

		/// <summary>An item bar of the inventory: cells for each slot of the container.</summary>
		BIUIItemContainer Bar(GameObject canvas, string name, BITemContainer items)
		{
			GameObject go = UI(canvas, name, typeof(BIUIItemContainer));
			BIUIItemContainer c = go.GetComponent<BIUIItemContainer>();
			c.itemContainer = items;
			items.uiContainer = c;
			if (name != "Backpack")
				return c;
			GameObject cell = Engine.Prefab("Cell", typeof(RectTransform), typeof(BIUICell));
			BIUICell bc = cell.GetComponent<BIUICell>();
			bc.selectionImage = UI(cell, "Selection", typeof(Image)).GetComponent<Image>();
			bc.contentsImage = UI(cell, "Item", typeof(Image)).GetComponent<Image>();
			bc.counterText = Text(cell, "Count");
			bc.defaultContentSprite = new Sprite { name = "cell_empty" };
			c.cellPrefab = bc;
			c.viewportContent = UI(go, "Content").transform;
			GameObject drag = UI(go, "Drag", typeof(BIUIDrag));
			drag.SetActive(false);
			c.dragCell = drag.GetComponent<BIUIDrag>();
			return c;
		}

		// ---- ZPlayerMovement ----

		/// <summary>"ZPlayer": the twin-stick controller with its model and aiming arrow.</summary>
		void ZPlayer()
		{
			GameObject p = Root("ZPlayer", typeof(Rigidbody), typeof(CapsuleCollider), typeof(ZPlayerMovement));
			p.transform.position = ZPlayerAt;
			ZPlayerMovement m = p.GetComponent<ZPlayerMovement>();
			m.graphicModel = Child(p, "Model");
			m.animationController = Anim(m.graphicModel, "Idle", "idle");
			m.movementType = CPlayerMovementType.walk;
			m.currentWeaponType = ZPlayerWeaponType.swordfast;
			m.AttackArrowObject = Arrow(p);
		}

		static ArrowGrower Arrow(GameObject parent)
		{
			GameObject arrow = Child(parent, "Arrow", typeof(MeshRenderer), typeof(ArrowGrower));
			ArrowGrower g = arrow.GetComponent<ArrowGrower>();
			g.growRenderer = arrow.GetComponent<MeshRenderer>();
			g.growScaleFrom = 0.5f; g.growScaleTo = 2f; g.growSpeed = 2f;
			arrow.SetActive(false);
			return g;
		}

		// ---- dalvinia ----

		/// <summary>"DalviniaPlayer" (movement, combat, gathering, animation on one world object), the "Zombie"
		/// ahead of it and the "Tree" beside it.</summary>
		void Dalvinia()
		{
			int attackable = LayerMask.NameToLayer("Attackable");
			GameObject p = Root("DalviniaPlayer", typeof(Rigidbody), typeof(CapsuleCollider), typeof(CWorldObjectBase),
				typeof(Player_Movement), typeof(Player_Combat), typeof(Player_Gathering), typeof(Player_Animation));
			p.transform.position = DalviniaAt;
			p.layer = attackable;
			p.GetComponent<CapsuleCollider>().radius = 0.4f;
			CWorldObjectBase wo = p.GetComponent<CWorldObjectBase>();
			wo.parameters.health = 100;
			wo.parameters.creatureType = 1;
			wo.parameters.movementType = CPlayerMovementType.walk;
			wo.parameters.currentWeaponType = EPlayer_WeaponType.sword;
			GameObject model = Child(p, "Model");
			Player_Animation an = p.GetComponent<Player_Animation>();
			an.worldObject = wo;
			an.animationController = Anim(model, "Idle", "idle");

			Player_Movement mv = p.GetComponent<Player_Movement>();
			mv.worldObject = wo; mv.modelObject = model; mv.playerRigidBody = p.GetComponent<Rigidbody>();
			mv.eventMoveStart.AddListener(an.MoveStart);
			mv.eventMoveEnd.AddListener(an.MoveStop);

			Player_Gathering ga = p.GetComponent<Player_Gathering>();
			ga.modelObject = model;

			Player_Combat co = p.GetComponent<Player_Combat>();
			co.worldObject = wo; co.modelObject = model;
			co.attackTimes = new[] { new AttackTypeTime { attackType = EPlayer_AttackType.swing_fast, timeForAttack = 0.5f } };
			co.eventAttack.AddListener(an.Attack);
			co.eventAttackGathering.AddListener(ga.Gathering);

			GameObject ui = Root("CanvasDalvinia", typeof(RectTransform), typeof(Canvas));
			Button(ui, "MoveSpeed", mv.CycleMoveSpeed);

			// The zombie stands 6 ahead (+z) and looks back at the player.
			GameObject z = Root("Zombie", typeof(CapsuleCollider), typeof(NavMeshAgent), typeof(AI_Movement), typeof(CWorldObjectBase),
				typeof(Creature), typeof(AI_Zombie), typeof(AI_BaseAnimation));
			z.transform.position = DalviniaAt + new Vector3(0, 0, 6);
			z.transform.rotation = Quaternion.Euler(0, 180, 0);
			z.layer = attackable;
			CWorldObjectBase zwo = z.GetComponent<CWorldObjectBase>();
			zwo.parameters.health = 40;
			zwo.parameters.creatureType = 2;
			z.GetComponent<Creature>().health = 40;
			AI_Zombie ai = z.GetComponent<AI_Zombie>();
			ai.worldObject = zwo; ai.baseCollider = z.GetComponent<CapsuleCollider>(); ai.movement = z.GetComponent<AI_Movement>();
			ai.ViewConeSmall = new Vector3(4, 0, 0); ai.ViewConeWide = new Vector3(8, 0, 0);
			ai.attackDistance = 1.5f; ai.attackDamage = 20; ai.moveSpeed = 2; ai.attackTime = 2;
			ai.aiStaggerTicks = 2; ai.aiKnockdownTicks = 3; ai.aiStaggerChance = 0; ai.aiKnockdownChance = 0;
			AI_BaseAnimation za = z.GetComponent<AI_BaseAnimation>();
			za.animController = Anim(Child(z, "Model"), "Idle", "idle");
			za.graphicObject = za.animController.gameObject;
			za.movement = ai.movement;
			ai.eventAttack.AddListener(za.AnimateAttack);
			ai.eventDeath.AddListener(za.AnimateDeath);
			ai.eventEat.AddListener(za.AnimateEat);
			ai.eventStaggerShort.AddListener(za.AnimateStagger);
			ai.eventKnockdownDown.AddListener(za.AnimateKnockdownDown);
			ai.eventKnockdownUp.AddListener(za.AnimateKnockdownDownUp);
			zwo.eventHealthChanged.AddListener(ai.HealthChanged);

			// A tree to the player's left (-x): three chunks of wood, any tool.
			Tree("Tree", DalviniaAt + new Vector3(-3, 0, 0), 3, 10);
		}

		GameObject Tree(string name, Vector3 at, float chunks, float chunkHealth)
		{
			GameObject t = Root(name, typeof(BoxCollider), typeof(CGatherableObject));
			t.transform.position = at;
			t.layer = LayerMask.NameToLayer("Gatherable");
			CGatherableObject g = t.GetComponent<CGatherableObject>();
			g.parameters.health = chunks;
			g.resourceId = WoodId; g.resourceAmount = 1; g.resourceChunkHealth = chunkHealth; g.spawnRange = 0.5f;
			g.toolNeeded = EBIItemGatheringGroup.Any;
			g.objectForShake = Child(t, "Model");
			g.objectFullState = Child(g.objectForShake, "Full");
			g.objectHarvestedState = Child(g.objectForShake, "Stump");
			g.FMODEvent_gathering_sound = "event:/env/gathering"; g.FMODEvent_gathering_wrong_sound = "event:/env/gathering_wrong";
			g.FMODEvent_gathered_sound = "event:/env/gathered";
			return t;
		}

		// ---- dalvinia quests ----

		/// <summary>"QUESTS" (Player_Quests with its quest data) and the canvas "CanvasQuests": buttons to take and
		/// to hand in quest 1, and the line that tells the quest events.</summary>
		void Quests()
		{
			QuestDataBase db = ScriptableObject.CreateInstance<QuestDataBase>();
			db.name = "QuestDataBase";
			BIItem wood = new BIItem(); wood.id = WoodId; wood.count = 1;
			db.quests = new[] {
				new Quest { id = 1, name = "Wood for the fire", description = "Bring a piece of wood.", type = EQuestType.get,
					conditions = new[] { new QuestCondition { items = new[] { wood } } } } };

			GameObject q = Root("QUESTS", typeof(Player_Quests));
			Player_Quests pq = q.GetComponent<Player_Quests>();
			pq.dataBase = db;
			// The hand-in checks for the quest's items in CPlayer's backpack and takes them from it.
			BITemContainer backpack = gm.GetComponent<CGameManager>().playerInventory.inventoryBackpack;
			pq.delegateCheckIfHasItem = backpack.CheckIfHasItem;
			pq.delegateTakeItem = item => backpack.TakeItem(item);

			GameObject canvas = Root("CanvasQuests", typeof(RectTransform), typeof(Canvas));
			Text state = Text(canvas, "QuestEvent");
			pq.eventQuestInProgress.AddListener(id => state.text = "quest " + id + " in progress");
			pq.eventQuestDone.AddListener(id => state.text = "quest " + id + " done");
			Button(canvas, "TakeQuest", () => pq.AddQuest(1));
			Button(canvas, "HandInQuest", () => pq.TryToCompleteQuest(1));
		}
	}
}
