/*
 * Shows and carries out the repair of the item selected in a container. OnEnable reads the
 * selection and looks up its recipe by the item's id. It then lists each ingredient with the count
 * needed and the count in the backpack, and sets couldRepair. TryRepairItem relies on that flag
 * and recipe: it takes the ingredients from the backpack and lowers the item's durability. The
 * dialogue must therefore be enabled before TryRepairItem is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIItemRepairDialogue : MonoBehaviour
{

	public CUIItemRepairDialogue()
	{
	}

	private void OnEnable()
	{
		if (!container)
		{
			return;
		}


		item = container.GetSelectedItem();

		if (item == null)
		{
			return;
		}


		itemRecipe = CGameManager.manager.objectsCollection.GetItemRecipeById(item.id);
		if (itemRecipe == null)
		{

			return;
		}
		header.text = item.name;

		description.text = string.Empty;
		couldRepair = true;
		if (itemRecipe.craftingIngridients != null)
		{
			for (int i = 0, l = itemRecipe.craftingIngridients.Length; i < l; i++)
			{
				BIItem recipeItem = CGameManager.manager.objectsCollection.GetItemById(itemRecipe.craftingIngridients[i].id);
				if (recipeItem != null)
				{
					int itemCount = CGameManager.manager.playerInventory.inventoryBackpack.CountItems(recipeItem);
					// The needed count shows in yellow when the backpack holds enough and in red
					// otherwise, through rich-text tags; a single short ingredient clears
					// couldRepair for the whole repair.
					if (itemCount >= itemRecipe.craftingIngridients[i].count)
					{
						description.text += "\n" + recipeItem.name + " x <color=yellow>" + itemRecipe.craftingIngridients[i].count + "</color> (" + itemCount + ") ";
					}
					else
					{
						description.text += "\n" + recipeItem.name + " x <color=red>" + itemRecipe.craftingIngridients[i].count + "</color> (" + itemCount + ") ";
						couldRepair = false;
					}
				}
			}
		}
	}

	public void TryRepairItem()
	{
		if (!couldRepair)
		{
			uiRepairProcessFailed.SetActive(true);
			gameObject.SetActive(false);
			return;
		}

		if (itemRecipe == null)
		{
			uiRepairProcessFailed.SetActive(true);
			gameObject.SetActive(false);
			return;
		}



		if (itemRecipe.craftingIngridients != null)
		{
			for (int i = 0, l = itemRecipe.craftingIngridients.Length; i < l; i++)
			{
				BIItem recipeItem = CGameManager.manager.objectsCollection.GetItemById(itemRecipe.craftingIngridients[i].id);
				if (recipeItem != null)
				{
					// A copy with the ingredient's count, so the catalogue entry stays as it is.
					BIItem take = new BIItem(recipeItem);
					take.count = itemRecipe.craftingIngridients[i].count;
					CGameManager.manager.playerInventory.inventoryBackpack.TakeItem(take, 0);
				}
			}
			item.repairsDone++;

			

			// Durability is divided by 1.5 once for each repair done so far, this one included: 90
			// becomes 60 on the first repair, and on the second repair 60 becomes 60 / 1.5 / 1.5 ≈
			// 26.7. durabilityCurrent is then set to the new maximum.
			for (int i = 0; i < item.repairsDone; i++)
			{
				item.durability = item.durability / 1.5f;
			}
			item.durabilityCurrent = item.durability;

			container.UpdateUI();
			container.UpdateSelection();

			container.uiContainer.SelectionInfoUpdate();
			gameObject.SetActive(false);
			CGameManager.manager.playerInventory.CraftSound();
		}
	}



	public BITemContainer container;

	public Text description;

	public Text header;

	public GameObject uiRepairProcessFailed;

	bool couldRepair;

	BIItem itemRecipe;

	BIItem item;
}
