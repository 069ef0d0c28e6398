/*
 * Switches the store between four category panels and passes purchases to the purchaser held by
 * CMainMenu.Instance. ShowCategory hides all panels and then enables only the chosen one, so at
 * most one panel is visible.
 */
using UnityEngine;

public class CUIStore : MonoBehaviour
{
	public CUIStore()
	{
	}

	public void HideCategories()
	{
		uiObjectCategoryPets.SetActive(false);
		uiObjectCategoryClothes.SetActive(false);
		uiObjectCategoryEnergy.SetActive(false);
		uiObjectCategoryResources.SetActive(false);
	}

	public void ShowPets()
	{
		ShowCategory(EUIStoreCategories.pets);
	}

	public void ShowClothes()
	{
		ShowCategory(EUIStoreCategories.clothes);
	}

	public void ShowEnergy()
	{
		ShowCategory(EUIStoreCategories.energy);
	}

	public void Showresources()
	{
		ShowCategory(EUIStoreCategories.resources);
	}

	public void ShowCategory(EUIStoreCategories cat)
	{
		HideCategories();

		if (cat == EUIStoreCategories.pets)
		{
			uiObjectCategoryPets.SetActive(true);
		}
		else if (cat == EUIStoreCategories.clothes)
		{
			uiObjectCategoryClothes.SetActive(true);
		}
		else if (cat == EUIStoreCategories.energy)
		{
			uiObjectCategoryEnergy.SetActive(true);
		}
		else if (cat == EUIStoreCategories.resources)
		{
			uiObjectCategoryResources.SetActive(true);
		}
	}

	/// <summary>
	/// Before buying, checks whether the pets container already holds an item with id 709; if it
	/// does, the already-done panel is shown and no purchase starts.
	/// </summary>
	public void Buy_DonaldHat()
	{
		BIItem item = new BIItem();
		item.id = 709;
		item.count = 1;

		if (CMainMenu.Instance.purchaser.petsContainer.CheckIfHasItem(item))
		{
			CGameManager.manager.uiSuccesfullPurchaseAlreadyDone.SetActive(true);
			return;
		}

		CMainMenu.Instance.purchaser.BuyNonConsumable_DonaldHat();
	}

	/// <summary>
	/// Ids 10 and 11 are checked against player stats first: id 10 is refused when
	/// fuelPerHourBooster is above 1, and id 11 when fuelCurrent is 100 or more. Other ids go
	/// straight to the purchaser, and nothing is bought when no CMainMenu instance exists.
	/// </summary>
	public void BuyItemByID(int id)
	{
		if (id == 10)
		{
			if (CGameManager.manager.playerStats.fuelPerHourBooster > 1)
			{
				CGameManager.manager.uiSuccesfullPurchaseAlreadyDone.SetActive(true);
				return;
			}
		}
		else
		if (id == 11)
		{
			if (CGameManager.manager.playerStats.fuelCurrent >= 100)
			{
				CGameManager.manager.uiSuccesfullPurchaseAlreadyDone.SetActive(true);
				return;
			}
		}

		if (CMainMenu.Instance)
			CMainMenu.Instance.purchaser.Buy(id);
	}

	/// <summary>
	/// Returns the purchaser's price as text, or string.Empty when no CMainMenu instance exists.
	/// </summary>
	public string GetPriceByID(int id)
	{
		if (CMainMenu.Instance)
			return CMainMenu.Instance.purchaser.GetPrice(id).ToString();
		return string.Empty;
	}

	public GameObject uiObjectCategoryPets;

	public GameObject uiObjectCategoryClothes;

	public GameObject uiObjectCategoryEnergy;

	public GameObject uiObjectCategoryResources;

}
