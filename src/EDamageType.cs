/// <summary>
/// The only damage type, normal, is 0 and so the default.
/// </summary>
public enum EDamageType
{
    normal
}
