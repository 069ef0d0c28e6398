/// <summary>
/// count items of catalogue id, needed to craft a recipe.
/// </summary>
[System.Serializable]
public class BIItemIngridient
{
    public int id;
    public int count;
}
