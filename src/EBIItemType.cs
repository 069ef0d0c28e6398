/// <summary>
/// Thirteen values numbered 0 to 12 in order; default(EBIItemType) is Any.
/// </summary>
public enum EBIItemType
{
    Any,
    Resource,
    Food,
    Weapon,
    Building,
    Clothes,
    Recipe,
    AutoRecipe,
    ExceptAutoRecipe,
    Quest,
    ForcedAny,
    Pet,
    Currency
}
