using System.Collections.Generic;

/// <summary>
/// What a player save holds. It goes with the player from world to world: stats, fuel, the
/// inventory containers, researched items, quests, the game time and hard mode.
/// </summary>
[System.Serializable]
public class CPlayerSave
{
    public string version;
    public float gameTime;
    public bool hardmode;
    public CPlayerStatsParameters stats;
    public int fuelCurrent;
    public int fuelPerHourBase;
    public string lastTickTimeDate;
    public BIITemShort[] backpack;
    public BIITemShort[] quickbar;
    public BIITemShort[] quickbarTool;
    public BIITemShort[] quest;
    public BIITemShort[] hat;
    public BIITemShort[] vest;
    public BIITemShort[] clothes;
    public BIITemShort[] recipes;
    public List<int> researchedIDs = new List<int>();
    public List<CQuestSave> questsActive = new List<CQuestSave>();
    public List<CQuestSave> questsDone = new List<CQuestSave>();
}
