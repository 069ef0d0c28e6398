/// <summary>
/// The tool group an item belongs to, or a gatherable needs. Stored as a number in the item
/// catalogue: Any 0, Axe 1, None 2.
/// </summary>
public enum EBIItemGatheringGroup
{
    Any,
    Axe,
    None
}
