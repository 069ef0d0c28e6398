/*
 * Keeps the diamond count in the player stats' parameters and copies it into diamondsText. Awake
 * takes the stats from CGameManager.manager, which must already be set up.
 */
using UnityEngine;
using UnityEngine.UI;
using CyneVik.Utils;

public class CurrencyManager : Singleton<CurrencyManager>
{
    protected override void Awake()
    {
        base.Awake();
        this.playerStats = CGameManager.manager.playerStats;
    }

    private void Start()
    {
        UpdateDiamondsCount();
    }

    public void AddDiamonds(int count)
    {
        if (playerStats != null)
        {
            playerStats.parameters.diamonds += count;
            UpdateDiamondsCount();
        }
    }

    public void ClaimDiamonds(int count)
    {
        // Spends diamonds by adding a negative amount: ClaimDiamonds(5) with 12 diamonds leaves 7.
        AddDiamonds(-count);
    }

    public void UpdateDiamondsCount()
    {
        if (playerStats != null) { diamondsText.text = playerStats.parameters.diamonds.ToString(); }
    }

    public bool HasDiamonds(int need)
    {
        if (playerStats != null)
        {
            int currentCount = playerStats.parameters.diamonds;
            return currentCount >= need;
        }
        // Returns false whatever the value of need when no stats were found.
        return false;
    }

    public Text diamondsText;

    CPlayerStats playerStats;
}
