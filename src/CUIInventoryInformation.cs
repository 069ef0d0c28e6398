/*
 * Fills a text panel with either a crafting recipe's name, description and one line per ingredient
 * with its count, or an inventory item's name, description, fight and gathering damage.
 */
using UnityEngine;
using UI;
using UnityEngine.UI;

public class CUIInventoryInformation : MonoBehaviour {
	CInventoryItem itemForInfo;
	public Text uiItemDescriptionText;

	public void LoadInfo(CCraftingRecipe item){
		uiItemDescriptionText.text = " \" " + item.textName + " \" \n" + item.textDescription + " \n";
		// A recipe with null ingredients shows only its name and description.
		if(item.ingredients != null){
			foreach (var ingredient in item.ingredients){
				uiItemDescriptionText.text +=  ingredient.itemName +" x "+ ingredient.count + " \n";
			}
		}
	}
	public void LoadInfo (CInventoryItem item) {
		itemForInfo = item;
		uiItemDescriptionText.text = " \" " + itemForInfo.itemName + " \" \n" 
		+ itemForInfo.itemDescription + " \n\n fight damage : " 
		+ itemForInfo.damageFight +" \n gathering damage : " 
		+ itemForInfo.damageGathering;
	}

	public void Hide(){
		gameObject.SetActive(false);
	}
}
