/*
 * Creates popup text under the player canvas through static helpers. Initialize must run first: it
 * stores the game manager and canvas, and loads the popup prefab from Resources only if none is
 * loaded yet. Overloads that take a Transform project its world position through the main camera
 * to screen coordinates. Overloads that take a Vector2 use it as the screen position directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingTextController : MonoBehaviour
{
    static FloatingText popupText;
    static GameObject canvas;
    static CGameManager gameManager;

    public static void Initialize(CGameManager gm)
    {
        gameManager = gm;
        canvas = gameManager.canvasPlayer;
        if (!popupText) {
            popupText = Resources.Load<FloatingText>("PopupTextParent");
        }
    }

    public static void CreateFloatingText(string text, Transform location, Vector3 shift, Color col) {
        FloatingText instance = Instantiate(popupText, canvas.transform, false);
        // The shift is added in world space before projection, so it moves the popup by scene
        // units rather than pixels.
        Vector2 screenPosition = Camera.main.WorldToScreenPoint(location.position + shift);
        instance.transform.position = screenPosition;
        instance.SetText(text, col);
    }
    public static void CreateFloatingText(string text, Transform location, Color col)//Same as CreateFloatingText(text, loaction, Vector3.zero, col);
    {
        FloatingText instance = Instantiate(popupText, canvas.transform, false);
        Vector2 screenPosition = Camera.main.WorldToScreenPoint(location.position);
        instance.transform.position = screenPosition;
        instance.SetText(text, col);
    }
    public static void CreateFloatingText(string text, Transform location) {
        CreateFloatingText(text, location, Color.white);
    }
    public static void CreateFloatingText(string text, Vector2 location)
    {
        FloatingText instance = Instantiate(popupText, canvas.transform, false);
        instance.transform.position = location;
        // Unlike the other overloads, this one calls SetText without a colour.
        instance.SetText(text);
    }
    public static void CreateFloatingText(string text, Vector2 location, Color col) {
        FloatingText instance = Instantiate(popupText, canvas.transform, false);
        instance.transform.position = location;
        instance.SetText(text, col);
    }
}
