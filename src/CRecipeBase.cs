/*
 * Returns the first recipe whose name matches exactly and case-sensitively, or null if none does.
 */
using UnityEngine;
using System.Collections.Generic;

public class CRecipeBase : MonoBehaviour {

	public List<CCraftingRecipe> recipes;

	public CCraftingRecipe GetItemByName(string name){
		foreach(CCraftingRecipe c in recipes){
			if(c.recipeName.Equals(name)){
				return c;
			}
		}
		return null;
	}
}
