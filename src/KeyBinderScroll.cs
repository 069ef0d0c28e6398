using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Список настроек управления: строка на каждое действие InputManager с названием назначенной клавиши.
/// </summary>
public class KeyBinderScroll : MonoBehaviour
{
    //Контейнер строк в скролле.
    public Transform content;

    //Префаб строки.
    public Text rowPrefab;

    public void UpdateView()
    {
        Telralix.Utils.ClearChildTransforms(content);
        foreach (string action in InputManager.actions)
        {
            Text row = Instantiate(rowPrefab, content);
            row.text = action + ": " + InputConfigure.Instance.GetHumanNameFormButton(action);
        }
    }
}
