// The in-game interface of the main world: the pause menu with the settings and controls windows, the library's
// encyclopedia, the options buttons, unseen badges, pop-up texts, the loading screen's hints, the version text, FPS,
// control hints, the touch stick and the translations table. Every visible label is a TextAutoTranslate with its EN
// and RU texts.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Start
{
	public partial class WorldScene
	{
		public GameObject menu, settingsWindow, controlsWindow, encyclopediaWindow, stick;

		/// <summary>The encyclopedia's articles: category, EN name and text, RU name and text (ids from 100 on).</summary>
		public static readonly (EEncyclopediaCategories cat, string en, string enText, string ru, string ruText)[] Articles = {
			(EEncyclopediaCategories.recepies, "Campfire", "Five stones and two wood. Cooks food and keeps you warm.", "Костёр", "Пять камней и два дерева. Готовит еду и согревает."),
			(EEncyclopediaCategories.basic_tutorial, "Moving", "Walk with the movement keys or the touch stick.", "Ходьба", "Ходите клавишами движения или сенсорным стиком."),
			(EEncyclopediaCategories.basic_tutorial, "Gathering", "Hit trees and stones to gather wood and stone.", "Сбор", "Бейте деревья и камни, чтобы добыть дерево и камень."),
			(EEncyclopediaCategories.enemies, "Zombie", "Slow, but hits hard. Keep your distance.", "Зомби", "Медленный, но бьёт сильно. Держите дистанцию."),
			(EEncyclopediaCategories.enemies, "Wolf", "Fast and hunts in packs.", "Волк", "Быстрый и охотится стаей."),
		};
		/// <summary>Category names by EEncyclopediaCategories order.</summary>
		public static readonly (string en, string ru)[] Categories = {
			("Recipes", "Рецепты"), ("Basics", "Основы"), ("Enemies", "Враги"), ("Combat", "Бой"), ("Items", "Предметы"),
			("Characters", "Персонажи"), ("Travelling", "Путешествия") };

		partial void Interface()
		{
			CanvasPlayerManager cpm = canvas.GetComponent<CanvasPlayerManager>();
			canvas.AddComponent<MyUIHoverListener>();
			canvas.AddComponent<PauseGameSteamOverlay>();
			TranslationsTable();

			// The pause menu that Escape opens: continue, settings and the build version.
			menu = cpm.menu = gm.uiMenu = UI(canvas, "Menu");
			menu.SetActive(false);
			Label(Button(menu, "Continue", cpm.CloseSettings), "Continue", "Продолжить");
			Label(Button(menu, "Settings", () => cpm.settings.OpenWindow()), "Settings", "Настройки");
			Text version = Text(menu, "Version");
			version.gameObject.AddComponent<CBuildVersionToText>().versionToText = version;

			// The options buttons and the button that shows and hides them.
			GameObject options = cpm.optionsButtons = UI(canvas, "OptionsButtons");
			options.SetActive(false);
			Label(Button(options, "Map", cpm.OpenMap), "Map", "Карта");
			Label(Button(options, "Inventory", cpm.OpenInventory), "Inventory", "Инвентарь");
			Label(Button(options, "Menu", cpm.OpenSettings), "Menu", "Меню");
			GameObject buttonMenu = cpm.buttonMenu = UI(canvas, "ButtonMenu", typeof(Image), typeof(Button), typeof(UIHideShow));
			UIHideShow hideShow = buttonMenu.GetComponent<UIHideShow>();
			hideShow.hideShowObject = options;
			buttonMenu.GetComponent<Button>().onClick.AddListener(hideShow.HideShow);

			SettingsWindows(cpm);
			Encyclopedia();

			// Windows other parts may have laid out; Escape looks at each of them.
			if (cpm.lockerUI == null) { cpm.lockerUI = UI(canvas, "LockerUI"); cpm.lockerUI.SetActive(false); }
			if (cpm.lockerHelp == null) cpm.lockerHelp = gm.uiLockerHelp != null ? gm.uiLockerHelp : UI(canvas, "LockerHelp");
			if (gm.uiLockerHelp == null) gm.uiLockerHelp = cpm.lockerHelp;
			cpm.lockerHelp.SetActive(false);
			if (cpm.shopStore == null) { cpm.shopStore = UI(canvas, "ShopStore"); cpm.shopStore.SetActive(false); }

			// Unseen badges on the quests and map buttons (where no other part laid them); opening the quests or the map clears them.
			if (gm.unseenUpdatesQuests == null) gm.unseenUpdatesQuests = Badge("QuestsButton", gm.playerInventory.OpenQuests);
			if (gm.unseenUpdatesMap == null) gm.unseenUpdatesMap = Badge("MapButton", cpm.OpenMap);

			// Pop-up texts: FloatingTextController loads this prefab in GAMEMANAGER's Awake and puts copies on CanvasPlayer.
			if (Resources.Load<FloatingText>("PopupTextParent") == null)
				PopupPrefab();

			// The loading screen's hints (a new one every 0.2 s) and its tooltip.
			LoadingTexts(loadingScreen, gm.translations);

			// Control hints with the player's key names.
			GameObject hints = UI(canvas, "Hints");
			foreach (HintLocalizedText.HintType type in new[] { HintLocalizedText.HintType.Movement, HintLocalizedText.HintType.Attack0, HintLocalizedText.HintType.Interact })
			{
				GameObject h = UI(hints, type.ToString(), typeof(TextMeshProUGUI), typeof(HintLocalizedText));
				h.GetComponent<HintLocalizedText>().localizedText = h.GetComponent<TextMeshProUGUI>();
				h.GetComponent<HintLocalizedText>().hintType = type;
			}

			// A sign on the island: a world-space label.
			GameObject sign = Child(worldObject, "Sign", typeof(TextMesh), typeof(TextAutoTranslate));
			sign.transform.position = new Vector3(63, 1, 66);
			TextAutoTranslate signText = sign.GetComponent<TextAutoTranslate>();
			signText.textMesh = sign.GetComponent<TextMesh>();
			signText.translations = Pairs("Home island", "Родной остров");

			UI(canvas, "FPS", typeof(FPSDisplay));

			// The touch stick: it shows where the finger goes down and feeds the Horizontal and Vertical virtual axes.
			stick = UI(canvas, "Stick", typeof(NonDrawingGraphic), typeof(IOStick));
			stick.transform.position = new Vector3(300, 300, 0);
			((RectTransform)stick.transform).sizeDelta = new Vector2(200, 200);
			IOStick io = stick.GetComponent<IOStick>();
			io.stickBaseTransform = UI(stick, "Base", typeof(Image)).transform;
			((RectTransform)io.stickBaseTransform).sizeDelta = new Vector2(100, 100);
			io.stickTransform = UI(stick, "Knob", typeof(Image)).transform;
			((RectTransform)io.stickTransform).sizeDelta = new Vector2(40, 40);
			io.stickBaseTransform.gameObject.SetActive(false);
			io.stickTransform.gameObject.SetActive(false);
			io.holdAfterSwipe = true;
			io.holdTime = 0.5f;
			foreach ((string name, float x, float y) in new[] { ("Right", 500f, 300f), ("Left", 100f, 300f), ("Up", 300f, 500f), ("Down", 300f, 100f) })
				UI(stick, name).transform.position = new Vector3(x, y, 0);
			EventSystemObject();
		}

		public static void PopupPrefab()
		{
			GameObject popup = Engine.Prefab("PopupTextParent", typeof(RectTransform), typeof(FloatingText));
			GameObject popupText = UI(popup, "PopupText", typeof(Animator), typeof(TextMeshProUGUI));
			Animator animator = popup.GetComponent<FloatingText>().animator = popupText.GetComponent<Animator>();
			animator.SetState("PopupRise", null, new AnimationClip { name = "PopupRise", length = 1f });
			Engine.RegisterResource("PopupTextParent", popup);
		}

		/// <summary>The settings window (volume, graphics, filters, language, save and close) and the controls window.</summary>
		void SettingsWindows(CanvasPlayerManager cpm)
		{
			settingsWindow = UI(canvas, "Settings", typeof(SettingsWindow));
			settingsWindow.SetActive(false);
			SettingsWindow sw = cpm.settings = settingsWindow.GetComponent<SettingsWindow>();
			sw.sliderVolume = UI(settingsWindow, "Volume", typeof(Slider)).GetComponent<Slider>();
			sw.sliderVolume.maxValue = 100;
			sw.sliderVolume.wholeNumbers = true;
			sw.sliderVolume.onValueChanged.AddListener(sw.OnChangeVolume);
			sw.sliderGraphics = UI(settingsWindow, "Graphics", typeof(Slider)).GetComponent<Slider>();
			sw.sliderGraphics.maxValue = 5;
			sw.sliderGraphics.wholeNumbers = true;
			sw.toonFilter = UI(settingsWindow, "ToonFilter", typeof(Toggle)).GetComponent<Toggle>();
			sw.shadowsToggle = UI(settingsWindow, "Shadows", typeof(Toggle)).GetComponent<Toggle>();
			Label(Button(settingsWindow, "English", sw.Button_ChangeLanguageEN), "English", "English");
			Label(Button(settingsWindow, "Russian", sw.Button_ChangeLanguageRU), "Русский", "Русский");
			Label(Button(settingsWindow, "Save", sw.Button_SaveSettings), "Save", "Сохранить");
			Label(Button(settingsWindow, "Close", sw.Button_Close), "Close", "Закрыть");

			controlsWindow = UI(canvas, "ControlsWindow", typeof(SettingsControlWindow), typeof(KeyBinderScroll));
			controlsWindow.SetActive(false);
			SettingsControlWindow cw = cpm.settingsControlWindow = controlsWindow.GetComponent<SettingsControlWindow>();
			KeyBinderScroll keys = cw.keyBinderScroll = controlsWindow.GetComponent<KeyBinderScroll>();
			keys.content = UI(controlsWindow, "Content").transform;
			keys.rowPrefab = Engine.Prefab("KeyRow", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
			GameObject close = Button(controlsWindow, "Close", cw.Button_Close);
			close.GetComponent<Button>().onClick.AddListener(() => sw.OpenWindow());
			Label(close, "Close", "Закрыть");
			GameObject controls = Button(settingsWindow, "Controls", sw.CloseWindow);
			controls.GetComponent<Button>().onClick.AddListener(cw.OpenWindow);
			Label(controls, "Controls", "Управление");
		}

		/// <summary>The encyclopedia, the library's content (OpenLibrary shows it; the library's Close leaves it): its groups,
		/// their entries and the chosen entry's name and text.</summary>
		void Encyclopedia()
		{
			encyclopediaWindow = UI(gm.playerInventory.uiLibrary, "EncyclopediaWindow", typeof(CUIEncyclopedia), typeof(CEncyclopedia));
			CUIEncyclopedia ui = encyclopediaWindow.GetComponent<CUIEncyclopedia>();
			CEncyclopedia data = ui.encyclopedia = encyclopediaWindow.GetComponent<CEncyclopedia>();
			data.uiEncyclopedia = ui;
			ui.transformGroupsHolder = UI(encyclopediaWindow, "Groups").transform;
			ui.uiNameText = Text(encyclopediaWindow, "Name");
			ui.uiContentText = Text(encyclopediaWindow, "Content");

			GameObject sub = Engine.Prefab("EncyclopediaEntry", typeof(RectTransform), typeof(Image), typeof(Button), typeof(CUIEncyclopediaSubitemButton));
			CUIEncyclopediaSubitemButton sb = sub.GetComponent<CUIEncyclopediaSubitemButton>();
			sb.uiButtonText = Text(sub, "Text");
			sub.GetComponent<Button>().onClick.AddListener(sb.ShowContent);
			GameObject group = Engine.Prefab("EncyclopediaGroup", typeof(RectTransform), typeof(Image), typeof(Button), typeof(CUIEncyclopediaGroupButton));
			CUIEncyclopediaGroupButton gb = group.GetComponent<CUIEncyclopediaGroupButton>();
			gb.uiButtonText = Text(group, "Text");
			gb.uiButtonCountText = Text(group, "Count");
			gb.prefabSubItemButton = sub;
			group.GetComponent<Button>().onClick.AddListener(gb.ShowHideGroup);
			ui.prefabGroupButton = group;
			ui.prefabGroupButtonSubHolder = Engine.Prefab("EncyclopediaGroupEntries", typeof(RectTransform));

			data.setsOfTranslations = new List<BIItemCollectionTranslationsSet>();
			data.categoryNameIds = new int[Categories.Length];
			for (int i = 0; i < Categories.Length; i++)
			{
				data.categoryNameIds[i] = 200 + i;
				data.setsOfTranslations.Add(Set(200 + i, Categories[i].en, "", Categories[i].ru, ""));
			}
			data.entries = new List<CEncyclopediaEntry>();
			for (int i = 0; i < Articles.Length; i++)
			{
				data.entries.Add(new CEncyclopediaEntry { category = Articles[i].cat, id = 100 + i });
				data.setsOfTranslations.Add(Set(100 + i, Articles[i].en, Articles[i].enText, Articles[i].ru, Articles[i].ruText));
			}
		}

		/// <summary>The game's translations table (ids 1-31 and more) from src/Resources/translations.json: loaded by a
		/// CTranslationsDB, and the same rows in GAMEMANAGER's table, as its inspector holds them.</summary>
		void TranslationsTable()
		{
			Root("TranslationsDB", typeof(CTranslationsDB)).GetComponent<CTranslationsDB>().translationsJsonFile = "translations";
			FillTranslations(gm.translations);
		}

		/// <summary>Adds the rows of src/Resources/translations.json that the table lacks.</summary>
		public static void FillTranslations(BIItemCollectionTranslations table)
		{
			JSONTranslationsData rows = JsonUtility.FromJson<JSONTranslationsData>(Resources.Load<TextAsset>("translations").text);
			foreach (JSONTranslationDataItem row in rows.translations)
				if (!table.setsOfTranslations.Exists(s => s.id == row.id))
					table.setsOfTranslations.Add(Set(row.id, row.EN, "", row.RU, ""));
		}

		static BIItemCollectionTranslationsSet Set(int id, string en, string enText, string ru, string ruText)
		{
			return new BIItemCollectionTranslationsSet { id = id, translations = new[] {
				new TextAutoTranslateParameters { languageTag = TextAutoTranslateLanguageTag.EN, name = en, description = enText },
				new TextAutoTranslateParameters { languageTag = TextAutoTranslateLanguageTag.RU, name = ru, description = ruText } } };
		}

		/// <summary>The loading screen's changing hints and its tooltip, in EN and RU.</summary>
		public static void LoadingTexts(GameObject screen, BIItemCollectionTranslations translations)
		{
			GameObject hint = UI(screen, "Hint", typeof(TextMeshProUGUI), typeof(CLoadingTextsShower));
			CLoadingTextsShower shower = hint.GetComponent<CLoadingTextsShower>();
			shower.textMesh = hint.GetComponent<TextMeshProUGUI>();
			shower.loadingTexts_EN = new List<string> { "Build a shelter before the night.", "Cook meat at the fire to eat it safely.", "A torch keeps the dark away." };
			shower.loadingTexts = new List<string> { "Постройте укрытие до ночи.", "Жарьте мясо на костре, чтобы безопасно его съесть.", "Факел отгоняет тьму." };
			GameObject tip = UI(screen, "Tooltip", typeof(Text), typeof(CLoadingTooltipText));
			CLoadingTooltipText tooltip = tip.GetComponent<CLoadingTooltipText>();
			tooltip.textObject = tip.GetComponent<Text>();
			tooltip.translations = translations;
			tooltip.tooltips = new List<CLoadingTooltipTextAndModel> {
				new CLoadingTooltipTextAndModel { toolTipText = "Tip", translationID = 32 },
				new CLoadingTooltipTextAndModel { toolTipText = "Tip", translationID = 33 } };
		}

		/// <summary>A button on the canvas with its unseen badge (count text and background).</summary>
		CButtonUnseenUpdateManager Badge(string button, UnityEngine.Events.UnityAction open)
		{
			GameObject b = Button(canvas, button, open);
			GameObject badge = UI(b, "Unseen", typeof(CButtonUnseenUpdateManager));
			CButtonUnseenUpdateManager m = badge.GetComponent<CButtonUnseenUpdateManager>();
			m.text = Text(badge, "Count");
			m.background = UI(badge, "Background", typeof(Image));
			m.background.SetActive(false);
			return m;
		}

		/// <summary>The scene's EventSystem with the drag threshold set for the screen.</summary>
		void EventSystemObject()
		{
			Root("EventSystem", typeof(UnityEngine.EventSystems.EventSystem), typeof(CyneVik.Utils.DragThreshold));
		}

		public static TextAutoTranslatePair[] Pairs(string en, string ru)
		{
			return new[] { new TextAutoTranslatePair { languageTag = TextAutoTranslateLanguageTag.EN, text = en },
				new TextAutoTranslatePair { languageTag = TextAutoTranslateLanguageTag.RU, text = ru } };
		}

		/// <summary>A translated label ("Label") on a button.</summary>
		public static void Label(GameObject button, string en, string ru)
		{
			Text t = Text(button, "Label", en);
			TextAutoTranslate tr = t.gameObject.AddComponent<TextAutoTranslate>();
			tr.textComponent = t;
			tr.translations = Pairs(en, ru);
		}
	}
}
