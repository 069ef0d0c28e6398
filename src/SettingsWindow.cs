/*
 * Shows the settings panel and moves volume, graphics, edge-detection and shadow values between
 * its controls and saved player prefs. Opening loads the saved values into the controls. Volume
 * changes apply at once, and the main menu's ApplySettings is called after saving or closing.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneVik.Utils;


public class SettingsWindow : MonoBehaviour {
    public Slider sliderVolume;
    public Slider sliderGraphics;
    public Toggle toonFilter;
    public Toggle shadowsToggle;

    private bool isOpened;
    public bool IsOpened { get { return isOpened; } }

    public void OpenWindow(bool resetUI = true)
    {
        if (!isOpened)
        {
            isOpened = true;
            gameObject.SetActive(true);
            // Saved values are reloaded on every open, so edits closed without saving are not
            // shown next time.
            ResetUI();
        }
    }
    public void CloseWindow()
    {
        if (isOpened)
        {
            isOpened = false;
            gameObject.SetActive(false);
        }
    }

    public void OnChangeVolume(float newVolume)
    {
        // The slider value is divided by 100: 75 becomes a master volume of 0.75.
        AudioManager.Instance.SetMasterVolume(newVolume / 100.0f);
    }

    public void Button_ChangeLanguageEN()
    {
        LocalizationManager.Instance.ChangeLanguage_EN();

        if (CMainMenu.Instance != null)
        {
            CMainMenu.Instance.ClickSound();
        }

    }

    public void Button_ChangeLanguageRU()
    {
        LocalizationManager.Instance.ChangeLanguage_RU();

        if (CMainMenu.Instance != null)
        {
            CMainMenu.Instance.ClickSound();
        }
    }

    public void Button_Close()
    {
        CloseWindow();

        if (CMainMenu.Instance != null)
        {
            CMainMenu.Instance.ApplySettings();
            CMainMenu.Instance.ClickSound();
        }
    }

    public void Button_SaveSettings()
    {


        if (CMainMenu.Instance != null)
        {
            CMainMenu.Instance.ClickSound();
        }

        // Slider floats are rounded to whole numbers before saving; the two toggles are optional
        // and saved only when assigned.
        PlayerPrefsX.SetInt("Volume", Mathf.RoundToInt(sliderVolume.value));
        PlayerPrefsX.SetInt("Graphics", Mathf.RoundToInt(sliderGraphics.value));

        if (toonFilter != null)
        {

            PlayerPrefsX.SetBool("EdgeDetection", toonFilter.isOn);
        }

        if (shadowsToggle != null)
        {
            PlayerPrefsX.SetBool("Shadows", shadowsToggle.isOn);
        }

        if (CMainMenu.Instance != null)
        {
            // Called only after every value has been written.
            CMainMenu.Instance.ApplySettings();
        }      

        CloseWindow();
    }

    void ResetUI()
    {
        int volume = PlayerPrefsX.GetInt("Volume", 100);
        sliderVolume.value = volume;

        int graphics = PlayerPrefsX.GetInt("Graphics", -1);
        // With no saved value the sentinel -1 comes back and the slider is set to 5. Volume
        // defaults to 100, edge detection to off and shadows to on.
        if (graphics == -1)
        {
            graphics = 5;
        }
        //set the value of the slider
        sliderGraphics.value = graphics;

        if (toonFilter != null)
        {
            toonFilter.isOn = PlayerPrefsX.GetBool("EdgeDetection", false);
        }

        if (shadowsToggle != null)
        {
            shadowsToggle.isOn = PlayerPrefsX.GetBool("Shadows", true);
        }
    }
}
