/// <summary>
/// Four stat kinds; health is 0 and so the default.
/// </summary>
public enum ELoadStatsOnButtonType
{
    health,
    food,
    water,
    clock
}
