using UnityEngine.UI;

/// <summary>
/// Невидимая цель для лучей UI: ловит нажатия (IOStick), ничего не рисуя.
/// </summary>
public class NonDrawingGraphic : Graphic
{
}
