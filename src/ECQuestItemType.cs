/// <summary>
/// What picking up a quest item does to its quest.
/// </summary>
public enum ECQuestItemType
{
    complete,
    add
}
