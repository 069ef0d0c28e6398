/// <summary>
/// Two int constants: hat is 0 and the default, vest is 1.
/// </summary>
public enum EBIItemClothesType
{
    hat,
    vest
}
