/*
 * Drives a menu of ten tab buttons. Awake caches each button's RectTransform and Image. Activate
 * puts every tab in the "down" position and colour, raises and recolours the chosen tab, moves the
 * whole menu panel and sets the caption. The per-tab Activate methods take no argument and each
 * passes one fixed enum value on. ShowButtons and HideButtons only toggle whether the button
 * objects are active and leave the highlighted tab as it was, and Awake must run before Activate,
 * which reads the cached references.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIInventoryMenu : MonoBehaviour
{
	/// <summary>
	/// Cached once in Awake from the objButton fields below, so Activate does not call GetComponent
	/// on each click.
	/// </summary>
	private RectTransform rectButtonCraft;
	private RectTransform rectButtonBuild;
	private RectTransform rectButtonLearn;
	private RectTransform rectButtonBackpack;
	private RectTransform rectButtonPets;
	private RectTransform rectButtonQuests;
	private RectTransform rectButtonShop;
	private RectTransform rectButtonLibrary;
	private RectTransform rectButtonStats;
	private RectTransform rectButtonClothes;
	/// <summary>
	/// Cached Image of each button, which Activate recolours; every button object needs an Image,
	/// or Activate fails when it sets the colour.
	/// </summary>
	private Image imgButtonCraft;
	private Image imgButtonBuild;
	private Image imgButtonLearn;
	private Image imgButtonBackpack;
	private Image imgButtonPets;
	private Image imgButtonQuests;
	private Image imgButtonShop;
	private Image imgButtonStats;
	private Image imgButtonClothes;
	private Image imgButtonLibrary;

	/// <summary>
	/// Caption that UpdateDescriptionText rewrites each time Activate runs.
	/// </summary>
	public Text descriptionText;

	/// <summary>
	/// Button objects wired in the inspector; all ten must be assigned before Awake, which reads
	/// each of them without a null check.
	/// </summary>
	public GameObject objButtonBackpack;

	public GameObject objButtonCraft;

	public GameObject objButtonBuild;

	public GameObject objButtonLearn;

	public GameObject objButtonPets;

	public GameObject objButtonQuests;

	public GameObject objButtonShop;

	public GameObject objButtonStats;

	public GameObject objButtonClothes;

	public GameObject objButtonLibrary;

	/// <summary>
	/// Local y given to the highlighted tab, while buttonDownPosY goes to every other tab; only y
	/// is changed, so the horizontal layout is kept.
	/// </summary>
	public float buttonUpPosY;

	public float buttonDownPosY;

	/// <summary>
	/// Tint of the highlighted tab, against buttonDownColor for all the others.
	/// </summary>
	public Color buttonUpColor;

	public Color buttonDownColor;

	/// <summary>
	/// Anchored y of the menu panel for every tab except build; -55 is only the default, because a
	/// value saved in the inspector replaces it.
	/// </summary>
	public float barPosY = -55f;

	/// <summary>
	/// Caches the twenty component references and then selects build, so the menu opens with the
	/// build tab raised and the panel placed for it.
	/// </summary>
	private void Awake()
	{
		rectButtonCraft = objButtonCraft.GetComponent<RectTransform>();
		rectButtonBuild = objButtonBuild.GetComponent<RectTransform>();
		rectButtonLearn = objButtonLearn.GetComponent<RectTransform>();
		rectButtonBackpack = objButtonBackpack.GetComponent<RectTransform>();
		rectButtonPets = objButtonPets.GetComponent<RectTransform>();
		rectButtonQuests = objButtonQuests.GetComponent<RectTransform>();
		rectButtonShop = objButtonShop.GetComponent<RectTransform>();
		rectButtonStats = objButtonStats.GetComponent<RectTransform>();
		rectButtonClothes = objButtonClothes.GetComponent<RectTransform>();
		rectButtonLibrary = objButtonLibrary.GetComponent<RectTransform>();

		imgButtonCraft = objButtonCraft.GetComponent<Image>();
		imgButtonBuild = objButtonBuild.GetComponent<Image>();
		imgButtonLearn = objButtonLearn.GetComponent<Image>();
		imgButtonBackpack = objButtonBackpack.GetComponent<Image>();
		imgButtonPets = objButtonPets.GetComponent<Image>();
		imgButtonQuests = objButtonQuests.GetComponent<Image>();
		imgButtonShop = objButtonShop.GetComponent<Image>();
		imgButtonStats = objButtonStats.GetComponent<Image>();
		imgButtonClothes = objButtonClothes.GetComponent<Image>();
		imgButtonLibrary = objButtonLibrary.GetComponent<Image>();

		Activate(EUIInventoryMenuButtonTypes.build);
	}

	public CUIInventoryMenu()
	{
	}

	/// <summary>
	/// Only enables the objects; positions and colours from the last Activate remain, so the same
	/// tab is highlighted when the buttons reappear.
	/// </summary>
	public void ShowButtons()
	{
		objButtonCraft.SetActive(true);
		objButtonBuild.SetActive(true);
		objButtonLearn.SetActive(true);
		objButtonBackpack.SetActive(true);
		objButtonPets.SetActive(true);
		objButtonQuests.SetActive(true);
		objButtonShop.SetActive(true);
		objButtonStats.SetActive(true);
		objButtonClothes.SetActive(true);
		objButtonLibrary.SetActive(true);
	}

	/// <summary>
	/// Disabled objects keep their cached components, so Activate still works while they are hidden
	/// and its result shows once ShowButtons runs.
	/// </summary>
	public void HideButtons()
	{
		objButtonCraft.SetActive(false);
		objButtonBuild.SetActive(false);
		objButtonLearn.SetActive(false);
		objButtonBackpack.SetActive(false);
		objButtonPets.SetActive(false);
		objButtonQuests.SetActive(false);
		objButtonShop.SetActive(false);
		objButtonStats.SetActive(false);
		objButtonClothes.SetActive(false);
		objButtonLibrary.SetActive(false);
	}

	/// <summary>
	/// Unity's inspector event bindings cannot pass this enum, so each of these wrappers forwards
	/// one fixed value to Activate.
	/// </summary>
	public void ActivateCraft()
	{
		Activate(EUIInventoryMenuButtonTypes.craft);
	}

	public void ActivateBuild()
	{
		Activate(EUIInventoryMenuButtonTypes.build);
	}

	public void ActivateLearn()
	{
		Activate(EUIInventoryMenuButtonTypes.learn);
	}

	public void ActivateBackpack()
	{
		Activate(EUIInventoryMenuButtonTypes.backpack);
	}

	public void ActivatePets()
	{
		Activate(EUIInventoryMenuButtonTypes.pets);
	}

	public void ActivateQuests()
	{
		Activate(EUIInventoryMenuButtonTypes.quests);
	}

	public void ActivateShop()
	{
		Activate(EUIInventoryMenuButtonTypes.shop);
	}

	public void ActivateStats()
	{
		Activate(EUIInventoryMenuButtonTypes.stats);
	}

	public void ActivateClothes()
	{
		Activate(EUIInventoryMenuButtonTypes.clothes);
	}

	public void ActivateLibrary()
	{
		Activate(EUIInventoryMenuButtonTypes.library);
	}

	/// <summary>
	/// Resets first and then highlights: all ten tabs get the down y and colour, and only the tab
	/// matching type is lifted and recoloured, so at most one tab is raised afterwards whatever was
	/// active before.
	/// </summary>
	public void Activate(EUIInventoryMenuButtonTypes type)
	{
		// pos is a Vector3 reused for each button, and only its y is overwritten, so x and z come
		// from that button's own current position.
		var pos = rectButtonCraft.localPosition;
		pos.y = buttonDownPosY;
		rectButtonCraft.localPosition = pos;

		pos = rectButtonBuild.localPosition;
		pos.y = buttonDownPosY;
		rectButtonBuild.localPosition = pos;

		pos = rectButtonBackpack.localPosition;
		pos.y = buttonDownPosY;
		rectButtonBackpack.localPosition = pos;

		pos = rectButtonPets.localPosition;
		pos.y = buttonDownPosY;
		rectButtonPets.localPosition = pos;

		pos = rectButtonQuests.localPosition;
		pos.y = buttonDownPosY;
		rectButtonQuests.localPosition = pos;

		pos = rectButtonShop.localPosition;
		pos.y = buttonDownPosY;
		rectButtonShop.localPosition = pos;

		pos = rectButtonStats.localPosition;
		pos.y = buttonDownPosY;
		rectButtonStats.localPosition = pos;

		pos = rectButtonClothes.localPosition;
		pos.y = buttonDownPosY;
		rectButtonClothes.localPosition = pos;

		pos = rectButtonLibrary.localPosition;
		pos.y = buttonDownPosY;
		rectButtonLibrary.localPosition = pos;

		pos = rectButtonLearn.localPosition;
		pos.y = buttonDownPosY;
		rectButtonLearn.localPosition = pos;

		imgButtonCraft.color = buttonDownColor;
		imgButtonBuild.color = buttonDownColor;
		imgButtonBackpack.color = buttonDownColor;
		imgButtonPets.color = buttonDownColor;
		imgButtonQuests.color = buttonDownColor;
		imgButtonShop.color = buttonDownColor;
		imgButtonLearn.color = buttonDownColor;
		imgButtonStats.color = buttonDownColor;
		imgButtonClothes.color = buttonDownColor;
		imgButtonLibrary.color = buttonDownColor;

		// The panel itself is moved as well; when pos is used with anchoredPosition, Unity
		// converts it between Vector3 and Vector2, and z is dropped on the way back.
		var menuRect = gameObject.GetComponent<RectTransform>();
		if (type == EUIInventoryMenuButtonTypes.build)
		{
			pos = rectButtonBuild.localPosition;
			pos.y = buttonUpPosY;
			rectButtonBuild.localPosition = pos;

			imgButtonBuild.color = buttonUpColor;

			pos = menuRect.anchoredPosition;
			// Build places the panel relative to the display height, not at barPosY: on a
			// 1920x1080 display y becomes -1080 + 315 = -765. Screen.currentResolution is the
			// monitor's resolution, which in windowed mode can differ from the size of the game
			// view.
			pos.y = -Screen.currentResolution.height + 315;

			menuRect.anchoredPosition = pos;
		}
		else
			if (type == EUIInventoryMenuButtonTypes.craft)
		{
			pos = rectButtonCraft.localPosition;
			pos.y = buttonUpPosY;
			rectButtonCraft.localPosition = pos;

			imgButtonCraft.color = buttonUpColor;

			pos = menuRect.anchoredPosition;

			// Every other tab uses the fixed barPosY, so switching from build to craft moves the
			// panel from the height-based y (for example -765) to -55 by default.
			pos.y = barPosY;


			menuRect.anchoredPosition = pos;
		}
		else
				if (type == EUIInventoryMenuButtonTypes.learn)
		{
			pos = rectButtonLearn.localPosition;
			pos.y = buttonUpPosY;
			rectButtonLearn.localPosition = pos;

			imgButtonLearn.color = buttonUpColor;

			pos = menuRect.anchoredPosition;

			pos.y = barPosY;


			menuRect.anchoredPosition = pos;
		}
		else
					if (type == EUIInventoryMenuButtonTypes.backpack)
		{
			pos = rectButtonBackpack.localPosition;
			pos.y = buttonUpPosY;
			rectButtonBackpack.localPosition = pos;

			imgButtonBackpack.color = buttonUpColor;

			pos = menuRect.anchoredPosition;

			pos.y = barPosY;


			menuRect.anchoredPosition = pos;
		}
		else
						if (type == EUIInventoryMenuButtonTypes.pets)
		{
			pos = rectButtonPets.localPosition;
			pos.y = buttonUpPosY;
			rectButtonPets.localPosition = pos;

			imgButtonPets.color = buttonUpColor;

			pos = menuRect.anchoredPosition;

			pos.y = barPosY;


			menuRect.anchoredPosition = pos;
		}
		else
							if (type == EUIInventoryMenuButtonTypes.quests)
		{
			pos = rectButtonQuests.localPosition;
			pos.y = buttonUpPosY;
			rectButtonQuests.localPosition = pos;

			imgButtonQuests.color = buttonUpColor;

			pos = menuRect.anchoredPosition;

			pos.y = barPosY;


			menuRect.anchoredPosition = pos;
		}
		else
								if (type == EUIInventoryMenuButtonTypes.shop)
		{
			pos = rectButtonShop.localPosition;
			pos.y = buttonUpPosY;
			rectButtonShop.localPosition = pos;

			imgButtonShop.color = buttonUpColor;

			pos = menuRect.anchoredPosition;

			pos.y = barPosY;


			menuRect.anchoredPosition = pos;
		}
		else
								if (type == EUIInventoryMenuButtonTypes.stats)
		{
			pos = rectButtonStats.localPosition;
			pos.y = buttonUpPosY;
			rectButtonStats.localPosition = pos;

			imgButtonStats.color = buttonUpColor;

			pos = menuRect.anchoredPosition;

			pos.y = barPosY;


			menuRect.anchoredPosition = pos;
		}
		else
								if (type == EUIInventoryMenuButtonTypes.clothes)
		{
			pos = rectButtonClothes.localPosition;
			pos.y = buttonUpPosY;
			rectButtonClothes.localPosition = pos;

			imgButtonClothes.color = buttonUpColor;

			pos = menuRect.anchoredPosition;

			pos.y = barPosY;


			menuRect.anchoredPosition = pos;
		}
		else
								if (type == EUIInventoryMenuButtonTypes.library)
		{
			pos = rectButtonLibrary.localPosition;
			pos.y = buttonUpPosY;
			rectButtonLibrary.localPosition = pos;

			imgButtonLibrary.color = buttonUpColor;

			pos = menuRect.anchoredPosition;

			pos.y = barPosY;


			menuRect.anchoredPosition = pos;
		}

		// Runs after the layout has changed, once per Activate call, including the call made from
		// Awake.
		UpdateDescriptionText(type);
	}

	/// <summary>
	/// Chooses the caption for the tab from the current language of the LocalizationManager
	/// singleton, checking RU and then EN. That singleton must already exist when this runs,
	/// including during Awake.
	/// </summary>
	private void UpdateDescriptionText(EUIInventoryMenuButtonTypes type)
	{
		if (type == EUIInventoryMenuButtonTypes.build)
		{
			if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.RU)
			{
				descriptionText.text = "Строительство";
			}
			else
				if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.EN)
			{
				descriptionText.text = "Building";
			}
		}
		else
					if (type == EUIInventoryMenuButtonTypes.craft)
		{
			if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.RU)
			{
				descriptionText.text = "Крафт";
			}
			else
							if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.EN)
			{
				descriptionText.text = "Craft";
			}
		}
		else
					if (type == EUIInventoryMenuButtonTypes.backpack)
		{
			if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.RU)
			{
				descriptionText.text = "Рюкзак";
			}
			else
							if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.EN)
			{
				descriptionText.text = "Backpack";
			}
		}
		else
					if (type == EUIInventoryMenuButtonTypes.pets)
		{
			if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.RU)
			{
				descriptionText.text = "Питомцы";
			}
			else
							if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.EN)
			{
				descriptionText.text = "Pets";
			}
		}
		else
					if (type == EUIInventoryMenuButtonTypes.quests)
		{
			if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.RU)
			{
				descriptionText.text = "Квесты";
			}
			else
							if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.EN)
			{
				descriptionText.text = "Quests";
			}
		}
		else
					if (type == EUIInventoryMenuButtonTypes.shop)
		{
			if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.RU)
			{
				descriptionText.text = "Магазин";
			}
			else
							if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.EN)
			{
				descriptionText.text = "Shop";
			}
		}
		else
					if (type == EUIInventoryMenuButtonTypes.learn)
		{
			if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.RU)
			{
				descriptionText.text = "Изучить";
			}
			else
							if (CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.EN)
			{
				descriptionText.text = "Learn";
			}
		}
	}
}
