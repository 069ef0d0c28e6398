/// <summary>
/// Six values numbered 0 to 5; simple is 0 and the default.
/// </summary>
public enum ESelectionInfoType
{
    simple,
    recipe,
    shortrecipe,
    pets,
    onlyname,
    buyrecipe
}
