/// <summary>
/// Two values: EN is 0 and the default, RU is 1.
/// </summary>
public enum TextAutoTranslateLanguageTag
{
    EN,
    RU
}
