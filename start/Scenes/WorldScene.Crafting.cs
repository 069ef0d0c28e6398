// The crafting part of the main world: the starting recipes, the craft panel (known recipes, their info and Craft), the
// learn panel (recipes to learn, Learn, the insufficient panel), the placement window (finished buildings from the
// backpack, or building straight from recipes) with the build marker on its grid plane, the structures' preview and
// built prefabs, a workbench on the island, and the tab bar's tabs.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public partial class WorldScene
	{
		public BIUIItemContainer craftView, learnView, placementBackpackView, placementRecipesView;
		public GameObject workbench;

		/// <summary>The structures of the catalogue: id and the name of their prefabs (Buildings/Build|Craft/name).</summary>
		public static readonly (int id, string name)[] Structures = {
			(300, "Woodenwall"), (301, "Campfire"), (302, "Chest"), (303, "Workbench"), (304, "Gardenbed"), (305, "Fridge") };

		partial void Crafting()
		{
			CPlayerInventory inv = gm.playerInventory;
			CanvasPlayerManager cpm = canvas.GetComponent<CanvasPlayerManager>();
			inv.FMODEvent_pl_craft = "event:/Player/Craft";
			inv.FMODEvent_pl_craft_cannot = "event:/Player/CraftCannot";
			inv.FMODEvent_pl_build = "event:/Player/Build";
			inv.FMODEvent_button_click = "event:/UI/Click";
			gm.translations.setsOfTranslations.AddRange(Sets((20, "I can't build here.", "Здесь нельзя строить."), (22, "Not enough resources.", "Не хватает ресурсов.")));
			StructurePrefabs();

			// The free recipes (no experience needed) are known from the start; InitInventory lists the others to learn.
			int[] known = { 400, 402, 403, 404, 406, 410 };
			for (int i = 0; i < known.Length; i++)
				inv.inventoryRecepies.DefaultContentIDs[i] = new BIITemShort { id = known[i], count = 1 };

			// Craft: inside the inventory window beside the backpack panel (OpenCraft hides the panel, shows the window).
			inv.uiCraft.transform.SetParent(inventoryWindow.transform, false);
			craftView = View(inv.uiCraft, "Recipes", inv.inventoryRecepies);
			craftView.CraftHighlighting = true;
			BISimpleSelectionInfo craftInfo = Info(inv.uiCraft, "RecipeInfo", ESelectionInfoType.recipe, itemInfo.translations);
			craftView.SelectionInfoObject = craftInfo.gameObject;
			Button(craftInfo.gameObject, "Craft", () => inv.CraftItem(craftInfo.rectTransform));
			Button(inv.uiCraft, "Close", () => Singleton().CloseInventory());

			// Learn, stats and library are windows of their own (OpenLearn/OpenStats/OpenLibrary hide the inventory window).
			foreach (GameObject w in new[] { inv.uiLearn, inv.uiStats, inv.uiLibrary })
			{
				w.transform.SetParent(canvas.transform, false);
				w.SetActive(false);
			}
			learnView = View(inv.uiLearn, "Recipes", inv.inventoryRecepiesAll);
			inv.inventoryRecepiesAll.autoSortGaps = true;   // a learned recipe's slot closes up (LearnSelectedRecipe's UpdateUI)
			learnView.learnHighlighting = true;
			BIItemCollectionTranslations learnTable = inv.uiLearn.AddComponent<BIItemCollectionTranslations>();
			learnTable.setsOfTranslations = Sets((5, "Recipe", "Рецепт"), (15, "Item", "Предмет"), (17, "Free", "Бесплатно"), (18, "Experience", "Опыт"), (19, "Level", "Уровень"));
			BISimpleSelectionInfo learnInfo = Info(inv.uiLearn, "RecipeInfo", ESelectionInfoType.buyrecipe, learnTable);
			learnView.SelectionInfoObject = learnInfo.gameObject;
			Button(learnInfo.gameObject, "Learn", () => inv.LearnSelectedRecipe(learnInfo.rectTransform));
			Button(inv.uiLearn, "Close", () => Singleton().CloseInventory());
			GameObject insufficient = gm.uiInsufficentResources = UI(canvas, "InsufficientResources");
			Text(insufficient, "Text", "Not enough experience or level.");
			Button(insufficient, "Close", () => insufficient.SetActive(false));
			insufficient.SetActive(false);
			foreach (GameObject w in new[] { inv.uiStats, inv.uiLibrary })
				Button(w, "Close", () => Singleton().CloseInventory());

			// Placement: the Building tab shows the finished buildings in the backpack, the Placing tab the building recipes.
			GameObject placement = inv.uiPlacement;
			placement.SetActive(false);
			Button(placement, "BuildingTab", inv.SwitchToBuildingInPlacementMenu);
			Button(placement, "PlacingTab", inv.SwitchToPlacingInPlacementMenu);
			Button(placement, "Close", cpm.CloseBuildPlacement);
			inv.uiBuilding = UI(placement, "Building");
			placementBackpackView = inv.uiBuildingInventoryBackpackUI = View(inv.uiBuilding, "Backpack", null);
			placementBackpackView.itemContainer = inv.inventoryBackpack;
			placementBackpackView.itemTypeFilter = EBIItemType.Building;
			Button(inv.uiBuilding, "Place", inv.PlaceObjectFromInventoryToWorld);
			inv.uiPlacing = UI(placement, "Placing");
			inv.uiPlacing.SetActive(false);
			placementRecipesView = inv.uiPlacementRecepies = View(inv.uiPlacing, "Recipes", null);
			placementRecipesView.itemContainer = inv.inventoryRecepies;
			placementRecipesView.CraftHighlighting = true;
			placementRecipesView.itemTypeFilter = EBIItemType.Building;
			BISimpleSelectionInfo placeInfo = Info(inv.uiPlacing, "RecipeInfo", ESelectionInfoType.shortrecipe, itemInfo.translations);
			placementRecipesView.SelectionInfoObject = placeInfo.gameObject;
			Button(inv.uiPlacing, "Build", inv.CraftAndPlaceObjectFromInventoryToWorld);
			inv.inventoryBackpack.uiContainerAlts = new[] { placementBackpackView };
			inv.inventoryRecepies.uiContainerAlts = new[] { placementRecipesView };
			Button(controls, "BuildButton", cpm.OpenBuildPlacement);

			// The marker: a grid plane on the Clickable layer (a click on it moves the preview there), the preview's
			// holder 3 units ahead, and the mark shown while the place is blocked.
			GameObject marker = inv.buildingMarkerObject;
			marker.layer = LayerMask.NameToLayer("Clickable");
			BoxCollider plane = marker.AddComponent<BoxCollider>();
			plane.size = new Vector3(80f, 0.1f, 80f);
			plane.center = new Vector3(0f, -0.05f, 0f);
			CDraggableBuildMarker bm = marker.GetComponent<CDraggableBuildMarker>();
			bm.contentTransform = Child(marker, "Content").transform;
			bm.contentTransform.localPosition = new Vector3(0f, 0f, 3f);
			bm.blockedObject = Child(marker, "Blocked", typeof(MeshRenderer));
			bm.blockedObject.SetActive(false);
			gm.playerCameraBuild.transform.rotation = gm.playerCamera.transform.rotation;

			// A workbench on the island, north-west of the landing point.
			workbench = Workbench(Child(worldObject, "Workbench"));
			workbench.transform.position = new Vector3(58f, 0f, 70f);

			// The tab bar: the chosen tab is raised and lit; its listeners follow the window's own.
			CUIInventoryMenu m = gm.uiInventoryMenu;
			m.buttonUpPosY = 10f;
			m.buttonDownPosY = 0f;
			m.buttonUpColor = Color.white;
			m.buttonDownColor = Color.gray;
			Tab(m.objButtonBackpack, m.ActivateBackpack);
			Tab(m.objButtonClothes, m.ActivateClothes);
			Tab(m.objButtonCraft, m.ActivateCraft);
			Tab(m.objButtonBuild, m.ActivateBuild);
			Tab(m.objButtonLearn, m.ActivateLearn);
			Tab(m.objButtonPets, m.ActivatePets);
			Tab(m.objButtonQuests, m.ActivateQuests);
			Tab(m.objButtonShop, m.ActivateShop);
			Tab(m.objButtonStats, m.ActivateStats);
			Tab(m.objButtonLibrary, m.ActivateLibrary);
		}

		static void Tab(GameObject button, UnityEngine.Events.UnityAction activate) => button.GetComponent<Button>().onClick.AddListener(activate);

		/// <summary>A recipe info panel (name, ingredients with the backpack's counts, workbench need).</summary>
		static BISimpleSelectionInfo Info(GameObject parent, string name, ESelectionInfoType type, BIItemCollectionTranslations table)
		{
			BISimpleSelectionInfo info = UI(parent, name, typeof(BISimpleSelectionInfo)).GetComponent<BISimpleSelectionInfo>();
			info.itemType = type;
			info.translations = table;
			info.typeText = Text(info.gameObject, "Type");
			info.infoText = Text(info.gameObject, "Text");
			info.gameObject.SetActive(false);
			return info;
		}

		/// <summary>Each structure's preview (Buildings/Build/name: a box that the collisions checker tests) and its built
		/// object (Buildings/Craft/name: a world object, built on sand or grass, on the Building layer; the workbench also
		/// opens crafting and makes a workbench zone; the chest, fridge, campfire and garden bed are stations). The built
		/// prefab is named by its path, so a save finds it again.</summary>
		static void StructurePrefabs()
		{
			foreach (var (id, name) in Structures)
			{
				GameObject preview = Engine.Prefab("Buildings/Build/" + name, typeof(BoxCollider), typeof(CBuildModeCollisionsChecker));
				preview.GetComponent<BoxCollider>().isTrigger = true;
				Engine.RegisterResource("Buildings/Build/" + name, preview);
				GameObject built = Engine.Prefab("Buildings/Craft/" + name);
				if (id == 303)
					Workbench(built);
				else if (id == 305)
					Built<CChestContainer>(built, 6).itemContainer.isContainterFridge = true;
				else if (id == 302)
					Built<CChestContainer>(built, 10);
				else if (id == 301)
					Pot(Built<CCampFireWithPot>(built, 6));
				else if (id == 304)
					Garden(Built<CGardenBox>(built, 6));
				else
					Building(built);
				Engine.RegisterResource("Buildings/Craft/" + name, built);
			}
		}

		/// <summary>A built object: saved, built on sand (1) or grass (2), its body on the Building layer.</summary>
		static GameObject Building(GameObject go)
		{
			go.AddComponent<CWorldObjectBase>().surfacesToBuildOn = new[] { 1f, 2f };
			go.AddComponent<BoxCollider>();
			go.layer = LayerMask.NameToLayer("Building");
			return go;
		}

		/// <summary>A built station (chest, fridge, campfire, garden bed): the station's parts, built on sand (1) or grass (2);
		/// the player's watch meets its trigger and opens it with the open button; its body blocks building.</summary>
		static T Built<T>(GameObject go, int size) where T : CChestContainer
		{
			T station = Station<T>(go, size);
			station.surfacesToBuildOn = new[] { 1f, 2f };
			Child(go, "Body", typeof(BoxCollider)).layer = LayerMask.NameToLayer("Building");
			return station;
		}

		/// <summary>A workbench: clicked (Clickable) it opens crafting; its body blocks building; standing in its zone
		/// gives the workbench tech level.</summary>
		static GameObject Workbench(GameObject go)
		{
			go.AddComponent<CWorldObjectBase>().surfacesToBuildOn = new[] { 1f, 2f };
			go.AddComponent<BoxCollider>();
			go.AddComponent<CWorkBench>();
			go.layer = LayerMask.NameToLayer("Clickable");
			Child(go, "Body", typeof(BoxCollider)).layer = LayerMask.NameToLayer("Building");
			GameObject zone = Child(go, "TechZone", typeof(SphereCollider), typeof(CTechTrigger));
			zone.GetComponent<SphereCollider>().isTrigger = true;
			zone.GetComponent<SphereCollider>().radius = 3f;
			zone.GetComponent<CTechTrigger>().techType = EBIItemTechType.workbench;
			return go;
		}
	}
}
