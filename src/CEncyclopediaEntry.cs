/// <summary>
/// Статья библиотеки: категория и id её текстов в CEncyclopedia.
/// </summary>
[System.Serializable]
public class CEncyclopediaEntry
{
    public EEncyclopediaCategories category;
    public int id;
}
