using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the game time of day as hh:mm.
/// </summary>
public class CClock : MonoBehaviour
{
    public Text clockText;

    void Update()
    {
        int minutes = Mathf.FloorToInt(CGameManager.manager.dayNightCycle.currentHour * 60f);
        clockText.text = (minutes / 60).ToString("00") + ":" + (minutes % 60).ToString("00");
    }
}
