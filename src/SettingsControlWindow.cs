/*
 * Opens and closes the key-binding window, tracking the open state itself so repeated calls do
 * nothing.
 */
using UnityEngine;

public class SettingsControlWindow : MonoBehaviour
{
    public KeyBinderScroll keyBinderScroll;

    private bool isOpened;
    public bool IsOpened { get { return isOpened; } }

    public void OpenWindow()
    {
        if (!isOpened)
        {
            isOpened = true;
            gameObject.SetActive(true);
            // The binding list is refreshed only on an actual open, after the object is active.
            keyBinderScroll.UpdateView();
        }
    }
    void CloseWindow()
    {
        if (isOpened)
        {
            isOpened = false;
            gameObject.SetActive(false);
        }
    }

    public void Button_Close()
    {
        CloseWindow();

        if (CMainMenu.Instance != null)
        {
            CMainMenu.Instance.ClickSound();
        }
    }
}
