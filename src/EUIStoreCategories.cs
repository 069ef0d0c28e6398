/// <summary>
/// Four values numbered 0 to 3; pets is 0 and the default.
/// </summary>
public enum EUIStoreCategories
{
    pets,
    clothes,
    energy,
    resources
}
