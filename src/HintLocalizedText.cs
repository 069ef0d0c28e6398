/*
 * Fills a hint label from a localized template with the names of the keys currently bound to each
 * action, and refills it when the language changes. The text is built once in Start and again from
 * the language event. The handler stays subscribed while the object is disabled and is removed
 * only on destroy.
 */
using UnityEngine;
using TMPro;
using SmartLocalization;
using CyneVik.Utils;

public class HintLocalizedText : MonoBehaviour {
	public TextMeshProUGUI localizedText;

	public enum HintType {None, Movement, Attack0, Attack1, Attack2, Interact}

	public HintType hintType;

	void OnEnable () {

		// Removed first, so that enabling again does not add a second handler.
		LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
	}

	void OnDestroy () {
		if (LanguageManager.HasInstance) {
			// HasInstance is checked first, so teardown does not reach for a manager that does not
			// exist.
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;	
		}

	}

	void OnChangeLanguage(LanguageManager thislanguagemanager)
	{
		UpdateText();
	}

	void Start ()
	{
		UpdateText();
	}

	void UpdateText()
	{
		var atackButton = InputConfigure.Instance.GetHumanNameFormButton("Attack");

		// Templates take key names as format arguments. Movement fills four slots in Forward,
		// Left, Backward, Right order, and Attack1 and Attack2 repeat the attack key. None leaves
		// the text unchanged.
		switch (hintType) {
		case HintType.Movement:
			localizedText.text = string.Format(LanguageManager.Instance.GetTextValue("Hint/Movement"),InputConfigure.Instance.GetHumanNameFormButton("Forward"), InputConfigure.Instance.GetHumanNameFormButton("Left"), InputConfigure.Instance.GetHumanNameFormButton("Backward"), InputConfigure.Instance.GetHumanNameFormButton("Right"));
			break;		
		case HintType.Attack0:
			localizedText.text = string.Format(LanguageManager.Instance.GetTextValue("Hint/Attack0"), atackButton);
			break;
		case HintType.Attack1:
			localizedText.text = string.Format(LanguageManager.Instance.GetTextValue("Hint/Attack1"), atackButton, atackButton);
			break;
		case HintType.Attack2:
			localizedText.text = string.Format(LanguageManager.Instance.GetTextValue("Hint/Attack2"), atackButton, atackButton, atackButton);
			break;
		case HintType.Interact:
			localizedText.text = string.Format(LanguageManager.Instance.GetTextValue("Hint/Interact"), InputConfigure.Instance.GetHumanNameFormButton("Interact"));
			break;
		}
	}
}
