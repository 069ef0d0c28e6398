using UnityEngine;
using CyneVik.Utils;

/// <summary>
/// Названия клавиш, назначенных действиям InputManager, для подсказок и настроек управления.
/// </summary>
public class InputConfigure : Singleton<InputConfigure>
{
    public string GetHumanNameFormButton(string action)
    {
        KeyCode key = InputManager.GetKey(action);
        switch (key)
        {
            case KeyCode.Mouse0: return "Left Mouse";
            case KeyCode.Mouse1: return "Right Mouse";
            case KeyCode.Mouse2: return "Middle Mouse";
            case KeyCode.LeftShift: return "Shift";
            case KeyCode.LeftControl: return "Ctrl";
            case KeyCode.None: return string.Empty;
        }
        // Alpha1 shows as "1".
        return key.ToString().Replace("Alpha", string.Empty);
    }
}
