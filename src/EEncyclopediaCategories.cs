/// <summary>
/// Seven values numbered 0 to 6; recepies is 0 and the default.
/// </summary>
public enum EEncyclopediaCategories
{
    recepies,
    basic_tutorial,
    enemies,
    combat,
    items,
    characters,
    travelling
}
