// The map part: the core's map window (CanvasPlayer/Map with CMapDrawer and MapGraphic) gets a scroll view whose content
// holds the map graphic, a click handler that moves the custom marker, zoom and close buttons; the marker types with
// their prefab and names in English and Russian; the custom and quest marker objects and their pointers at the screen
// edge; the player's marker (reveal id 666) and the place of quest 12 (a persistent marker revealed by the quest).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public partial class WorldScene
	{
		public CMapDrawer mapDrawer;

		partial void Map()
		{
			CMapDrawer d = mapDrawer = gm.mapDrawer;
			// The scene holds the home world in GM.world (the worlds manager's Start sets the chosen one): the drawer's
			// Awake places its first markers with its cell size.
			gm.world = worldObject.GetComponent<CWorld>();
			GameObject map = gm.uiMap;
			CanvasPlayerManager cpm = canvas.GetComponent<CanvasPlayerManager>();
			d.fowColor = new Color(0.12f, 0.14f, 0.18f);
			// The sea (0) is drawn blue; sand and grass as the surface materials of the core.
			d.colors = new[] {
				new CmapDrawerColor { cellType = 0, color = new Color(0.1f, 0.3f, 0.8f) },
				new CmapDrawerColor { cellType = 1, color = new Color(0.9f, 0.8f, 0.5f) },
				new CmapDrawerColor { cellType = 2, color = new Color(0.2f, 0.6f, 0.2f) } };
			d.FMODEvent_marker_move = "event:/UI/MapMarker";

			// The full-screen view (top-left pivot): the content scrolls, the map graphic's top-left is the content's.
			GameObject view = UI(map, "View", typeof(ScrollRect));
			RectTransform viewRect = (RectTransform)view.transform;
			(viewRect.pivot, viewRect.sizeDelta, viewRect.position) = (new Vector2(0, 1), new Vector2(Screen.width, Screen.height), new Vector3(0, Screen.height, 0));
			GameObject content = UI(view, "Content");
			d.contentRect = (RectTransform)content.transform;
			d.contentRect.pivot = new Vector2(0, 1);
			d.scrollRect = view.GetComponent<ScrollRect>();
			d.scrollRect.content = d.contentRect;
			d.scrollViewSize = new Vector2(Screen.width / 2f, -Screen.height / 2f);
			d.mapGraphicObject.transform.SetParent(content.transform, false);
			((RectTransform)d.mapGraphicObject.transform).pivot = new Vector2(0, 1);
			MapClick click = d.mapGraphicObject.AddComponent<MapClick>();
			(click.reportObject, click.reportFunction) = (d.gameObject, "MoveCustomMarker");
			Button(map, "ZoomIn", () => d.Scale(1f));
			Button(map, "ZoomOut", () => d.Scale(0.5f));
			Button(map, "RemoveMarker", d.HideCustomMarker);
			Button(map, "Close", cpm.CloseMap);

			// A marker: its icon, its name under it, an animator for "Highlight".
			GameObject marker = Engine.Prefab("MapMarker", typeof(RectTransform), typeof(Image), typeof(Animator));
			Text(marker, "Name");
			d.markerTypes = new[] {
				MarkerType(0, "custom", "Marker", marker),
				MarkerType(14, "quest", "Quest", marker),
				MarkerType(1, "player", "You", marker),
				MarkerType(HordeMarkerId, "horde", "Horde", marker),
				MarkerType(3, "place", "Place", marker) };
			d.setsOfTranslations = new List<BIItemCollectionTranslationsSet> {
				Tr(0, "Marker", "Метка"), Tr(14, "Quest", "Задание"), Tr(1, "You", "Вы"), Tr(HordeMarkerId, "Horde", "Орда"), Tr(3, "Place", "Место") };

			// The custom and quest markers follow these world objects (the enemies part may have laid the custom one);
			// their pointers sit at the screen edge.
			if (d.mapCustomMarkerObject == null)
				d.mapCustomMarkerObject = Child(worldObject, "CustomMarker");
			d.mapCustomQuestMarkerObject = Child(worldObject, "QuestMarker");
			if (d.mapMarkerImage == null)
			{
				d.mapMarkerImage = UI(canvas, "MarkerPointer", typeof(Image)).GetComponent<Image>();
				d.mapMarkerImage.gameObject.SetActive(false);
			}
			d.mapMarkerImage.sprite = new Sprite { name = "pointer_custom" };
			d.mapMarkerQuestImage = UI(canvas, "QuestMarkerPointer", typeof(Image)).GetComponent<Image>();
			d.mapMarkerQuestImage.sprite = new Sprite { name = "pointer_quest" };
			d.mapMarkerQuestImage.gameObject.SetActive(false);

			// The player's marker: the one the map focuses on when it opens.
			CSimpleMarkerPlacer you = player.AddComponent<CSimpleMarkerPlacer>();
			(you.markerId, you.markerRevealId) = (1, 666);

			// The scientist's greenhouse, revealed by quest 12 (markerToReveal 12); the home world saves that it was.
			GameObject greenhouse = Child(worldObject, "GreenhousePlace", typeof(CPersistentMarkerPlacer));
			greenhouse.transform.position = new Vector3(70, 0, 84);
			CPersistentMarkerPlacer gp = greenhouse.GetComponent<CPersistentMarkerPlacer>();
			(gp.markerId, gp.markerRevealId) = (3, 12);
		}

		static CmapMarker MarkerType(int id, string sprite, string name, GameObject prefab) =>
			new CmapMarker { id = id, sprite = new Sprite { name = "marker_" + sprite }, name = name, prefab = prefab };
	}
}
