/// <summary>
/// Ингредиент рецепта старой системы: имя предмета и количество.
/// </summary>
[System.Serializable]
public class CCraftingIngredient
{
    public string itemName;
    public int count;
}
