/// <summary>
/// The player's progress on one quest; the rest comes from the quest catalogue.
/// </summary>
[System.Serializable]
public class CQuestSave
{
    public int id;
    public int killedCounter;
    public int repeated;
    public string dateTimeCompletion;
    public BIITemShort[] neededItems;
}
