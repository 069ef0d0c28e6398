/*
 * Shows one localized hint for the locker UI, picked by LockerHelp, as the translated text
 * followed by the bound key's name in brackets. UpdateText builds it at Start and again each time
 * LanguageManager raises OnChangeLanguage. The handler is subscribed in OnEnable and unsubscribed
 * in OnDestroy.
 */
using SmartLocalization;
using UnityEngine;
using CyneVik.Utils;
using UnityEngine.UI;

public class HelpLockerUIText : MonoBehaviour
{
    public enum LockerHelpType
    {
        None,
        MoveRight,
        MoveLeft,
        Turn,
        Lock
    }
    public Text text;
    public LockerHelpType LockerHelp;

    void OnDestroy()
    {
        if (LanguageManager.HasInstance)
        {
            // Before leaving the scene, unregister from the OnChangeLanguage event of the Language Manager.
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }

    void OnEnable()
    {
        LanguageManager languageManager = LanguageManager.Instance;
        // Removed first, so that enabling again does not add a second handler.
        languageManager.OnChangeLanguage -= OnChangeLanguage;
        languageManager.OnChangeLanguage += OnChangeLanguage;
    }

    void OnChangeLanguage(LanguageManager thislanguagemanager)
    {
		UpdateText();
    }

    void Start()
    {
        UpdateText();
    }

    void UpdateText()
    {
        // Each hint pairs a text key with an input action: MoveRight with "Right", MoveLeft with
        // "Left", Turn with "Forward" and Lock with "Attack", giving "<hint> (<key name>)". None
        // or any other value clears the text.
        switch (LockerHelp)
        {
            case LockerHelpType.MoveRight: text.text = string.Format("{0} ({1})", 
                LanguageManager.Instance.GetTextValue("Help/LockerUI/Right"), 
                InputConfigure.Instance.GetHumanNameFormButton("Right"));
                break;
            case LockerHelpType.MoveLeft:
                text.text = string.Format("{0} ({1})",
                LanguageManager.Instance.GetTextValue("Help/LockerUI/Left"),
                InputConfigure.Instance.GetHumanNameFormButton("Left"));
                break;
            case LockerHelpType.Turn:
                text.text = string.Format("{0} ({1})",
                LanguageManager.Instance.GetTextValue("Help/LockerUI/Turn"),
                InputConfigure.Instance.GetHumanNameFormButton("Forward"));
                break;
            case LockerHelpType.Lock:
                text.text = string.Format("{0} ({1})",
                LanguageManager.Instance.GetTextValue("Help/LockerUI/Lock"),
                InputConfigure.Instance.GetHumanNameFormButton("Attack"));
                break;
            default: text.text = string.Empty;
                break;
        }
    }
}
