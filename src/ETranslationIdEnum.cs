/// <summary>
/// Named ids of the translation table (BIItemCollectionTranslations).
/// </summary>
public enum ETranslationIdEnum
{
    tid_experience = 29
}
