/// <summary>
/// Ten values numbered 0 to 9; craft is 0 and the default.
/// </summary>
public enum EUIInventoryMenuButtonTypes
{
    craft,
    build,
    backpack,
    pets,
    quests,
    shop,
    clothes,
    stats,
    library,
    learn
}
