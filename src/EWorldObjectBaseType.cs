/// <summary>
/// Two values: simple is 0 and the default, creature is 1.
/// </summary>
public enum EWorldObjectBaseType
{
    simple,
    creature
}
