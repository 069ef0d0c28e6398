/// <summary>
/// The station an item needs nearby to be crafted; none is 0.
/// </summary>
public enum EBIItemTechType
{
    none,
    workbench
}
