using System.Collections.Generic;

/// <summary>
/// Рецепт старой системы крафта (CRecipeBase): название, тексты и ингредиенты.
/// </summary>
[System.Serializable]
public class CCraftingRecipe
{
    public string recipeName;
    public string textName;
    public string textDescription;
    public List<CCraftingIngredient> ingredients;
}
