using System;
using UnityEngine;

using SmartLocalization;
using UnityEngine.Purchasing;

using UnityEngine.Events;
using CyneVik;

/// <summary>
/// id is the numeric key for Buy and GetPrice. kProductID is the string key for BuyProductID and
/// for the saved purchased flag.
/// </summary>
[System.Serializable]
public class PurchaserProduct
{
	public int id = 0;

	public ProductType type;

	public string kProductID;

	public int priceDiamonds; // цена в алмазах

	public BIItem[] itemsToAddAlways; // эти элементы добавляются всегда при покупке

	public BIItem[] itemsToAddFirstTime; // эти элементы добавляются при первой покупке

	public int addFuel;
}

/// <summary>
/// Класс покупок в игре (покупки элементов из бонусного магазина и покупки элементов из бонусного магазина за алмазы)
/// Не используются покупки реальных денег в игре
/// </summary>
public class Purchaser : MonoBehaviour 
{

	// --- Константы на уже купленные продукты ---

	public static string kProductIDNonConsumable_WhiteWolf = "wolf_white"; 
	public static string kProductIDNonConsumable_TrickyFox = "tricky_fox";
	public static string kProductIDNonConsumable_DonaldHat = "donald_hat";
	public static string kProductIDNonConsumable_CowboyHat = "cowboy_hat";
	public static string kProductIDNonConsumable_RedBeret = "red_beret";
	public static string kProductIDNonConsumable_BoxHead = "box_head";
	public static string kProductIDNonConsumable_Ushanka = "ushanka ";


	/// <summary>
	/// BuyProductID matches kProductID by exact string comparison against the constants above. An
	/// id with no match shows the failed-purchase window.
	/// </summary>
	public PurchaserProduct[] products;

	public string priceOfWolfie;

	public BITemContainer petsContainer; // кошелек на котором питомцы

    


    private void OnEnable()
	{
		// Обновляем текст при смене языка
		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
	}



    void OnDestroy()
    {
		if (LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
    }



    /// <summary>
    /// Refreshes the name and description of pets and recipes held in petsContainer. Recipes are
    /// looked up by idCraft, pets by id, and slots with id 0 are skipped.
    /// </summary>
    void OnChangeLanguage(LanguageManager thislanguagemanager)
	{

		// Пробегаемся по всем питомцам в этом кошельке (для документой по именам для лора)
		foreach (BIItem item in this.petsContainer.Content)
		{
			if (item.id != 0)
			{
				if (item.itemType == EBIItemType.Recipe || item.itemType == EBIItemType.Pet)
				{



					TextAutoTranslateParameters translation = CGameManager.manager.objectsCollection.itemsTranslations.GetTranslationFor((item.itemType == EBIItemType.Recipe ? item.idCraft : item.id));
					item.name = translation.name;
					item.localizedDescription = translation.description;
				}
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		InitializePurchasing();
	}



	public void InitializePurchasing()
	{

		// ---

		int cnt = 0;

		// Each configured item is filled from the object collection by id. The inspector count is
		// kept and durability is reset to full. For example, count 3 stays 3 after the copy.
		foreach (var pr in this.products)
		{
			foreach (var item in pr.itemsToAddAlways)
			{
				cnt = item.count;
				item.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(item.id));
				item.durabilityCurrent = item.durability;
				item.count = cnt;
			}

			foreach (var item in pr.itemsToAddFirstTime)
			{
				cnt = item.count;
				item.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(item.id));
				item.durabilityCurrent = item.durability;
				item.count = cnt;
			}
		}

		// ---


		// Восстановить продукты которые уже купили (продукты без типа Счетчик)
		foreach(var pr in this.products)
		{
			// Non-consumables bought before are put back into petsContainer on start with count 1.
			// Only pets and recipes are restored, and only if not already held.
			if (this.IsAlreadyPurchase(pr))
			{
				foreach (var item in pr.itemsToAddAlways)
				{
					item.count = 1;

					if (item.itemType == EBIItemType.Recipe || item.itemType == EBIItemType.Pet)
					{
						if (!petsContainer.CheckIfHasItem(item))
						{
							petsContainer.PutItem (item, false);
						}
					}
				}
			}
		}

		// ---



	}

	// Проверить покупал ли игрок этот товар, например когда открываем магазин
	public bool IsAlreadyPurchase (PurchaserProduct product)
	{
		// The key is "IsAlreadyPurchase_" plus kProductID. A product never bought reads false.
		return PlayerPrefsX.GetBool (string.Format ("IsAlreadyPurchase_{0}", product.kProductID), false);
	}

	public void SetAlreadtPurchase (PurchaserProduct product, bool purchased)
	{
		PlayerPrefsX.SetBool (string.Format ("IsAlreadyPurchase_{0}", product.kProductID), purchased);
	}


		
	// ----------


	// Public
	public void Buy(int id)
	{
		// The first product with this id is bought. An unknown id does nothing.
		foreach(var p in this.products )
		{
			if (p.id == id)
			{
				BuyProductID(p.kProductID);
				return;
			}
		}

		return;
	}

	public PurchaserProduct GetProductWithID(string id)
	{
		foreach(var p in this.products )
		{
			if (p.kProductID == id)
			{
				return p;
			}
		}

		return null;
	}

	public int GetPrice(int id)
	{
		foreach (var p in this.products)
		{
			if (p.id == id)
			{
				return p.priceDiamonds;
			}
		}

		// An unknown id gives price 0.
		return 0;
	}



	public void BuyNonConsumable_WhiteWolf()
	{
		BuyProductID(kProductIDNonConsumable_WhiteWolf);
	}

	public void BuyNonConsumable_TrickyFox()
	{
		BuyProductID(kProductIDNonConsumable_TrickyFox);
	}

	public void BuyNonConsumable_DonaldHat()
	{
		BuyProductID(kProductIDNonConsumable_DonaldHat);
	}
	public void BuyNonConsumable_CowboyHat()
	{
		BuyProductID(kProductIDNonConsumable_CowboyHat);
	}

	public void BuyNonConsumable_RedBeret()
	{
		BuyProductID(kProductIDNonConsumable_RedBeret);
	}

	public void BuyNonConsumable_BoxHead()
	{
		BuyProductID(kProductIDNonConsumable_BoxHead);
	}

	public void BuyNonConsumable_Ushanka()
	{
		BuyProductID(kProductIDNonConsumable_Ushanka);
	}

	void BuyProductID (string productId)
	{
		var productClass = this.GetProductWithID(productId);

		if (productClass != null)
		{
			// A non-consumable bought before only shows the "already done" window and costs
			// nothing. Consumables can be bought again and again.
			if (this.IsAlreadyPurchase(productClass) && productClass.type == ProductType.NonConsumable)
			{
				CGameManager.manager.uiSuccesfullPurchaseAlreadyDone.SetActive (true);
			}
			else if (!CurrencyManager.Instance.HasDiamonds(productClass.priceDiamonds))
			{
				CGameManager.manager.uiNotEnoughDiamondsPurchase.SetActive (true);
			}
			else
			{

				// Отнимаем алмазы
				CurrencyManager.Instance.ClaimDiamonds(productClass.priceDiamonds);


				// Устанавливаем покупку, если она не расходуемая
				if (productClass.type == ProductType.NonConsumable)
				{
					// Diamonds are taken and the flag saved before any item is given. The
					// "FirstPurchase" value set next is read by SceneChanger to skip ads.
					this.SetAlreadtPurchase (productClass, true);
				}



				// Бонусы при первой покупке обнуляются (Праздничная распродажа)
				PlayerPrefsX.SetInt("FirstPurchase", 1);



				// --- Выдача на основе содержимого покупки (добавляются всегда) ---

				foreach (var item in productClass.itemsToAddAlways)
				{
					// The count is saved and put back because these item objects are the shared
					// product templates. Changes made while giving them must not stay in the
					// configuration.
					int cnt = item.count;

					// Питомец
					if (item.itemType == EBIItemType.Pet)
					{
						if (!petsContainer.CheckIfHasItem (item))
						{
							item.count = cnt;
							petsContainer.PutItem (item, false);
						}
					}

					// Рецепт
					if ( item.itemType == EBIItemType.Recipe )
					{
						if (!CGameManager.manager.playerInventory.inventoryRecepies.CheckIfHasItem(item) ) 
						{
							// A recipe is given with count 1, only if it is not known yet.
							item.count = 1;
							CGameManager.manager.playerInventory.inventoryRecepies.PutItem(item, false);
						}
					}

					item.count = cnt;
				}





				// --- Выдача на основе содержимого покупки (добавляются слчайно при первом взаимодействии с одеждой) ---

				foreach(var item in productClass.itemsToAddFirstTime)
				{
					int cnt = item.count;


					// Одежда
					if ( item.itemType == EBIItemType.Clothes )
					{
						// Clothes go to the clothes inventory. Every other type goes to the
						// backpack.
						CGameManager.manager.playerInventory.inventoryClothes.PutItem(item, false);
					}

					// Рюкзак
					else
					{
						CGameManager.manager.playerInventory.inventoryBackpack.PutItem(item, false);
					}

					item.count = cnt;
				}



				// Увеличить и обновить количество топлива для трактора
				if ( productClass.kProductID.Equals("full_fuel_tank") )
				{
					// The result is clamped to fuelMax. Current 80 with addFuel 50 and max 100
					// gives 100.
					CGameManager.manager.playerStats.fuelCurrent += productClass.addFuel;

					if (CGameManager.manager.playerStats.fuelCurrent > CGameManager.manager.playerStats.fuelMax)
						CGameManager.manager.playerStats.fuelCurrent = CGameManager.manager.playerStats.fuelMax;
				}

				// ---

				// Запускаем бустер, если покупка была на неделю
				else if ( productClass.kProductID.Equals("fuel_booster_week") )
				{
					// Запоминаем локальное время и дату
					string timeOfPurchase = DateTime.Now.ToString();
					// DateTime.Now.ToString() uses local time and the current culture's format, so
					// whatever reads this back must parse it the same way.
					PlayerPrefsX.SetString ("BoosterBoughtTime", timeOfPurchase);

					// Запускаем бустер
					CGameManager.manager.playerStats.StartBooster();
				}

				// Запускаем бустер, если покупка была на опыт
				else if (productClass.kProductID.Equals("exp_booster"))
				{
					// Запоминаем локальное время и дату
					string timeOfPurchase = DateTime.Now.ToString();
					PlayerPrefsX.SetString("BoosterExperienceBoughtTime", timeOfPurchase);

					// Запускаем бустер
					CGameManager.manager.playerStats.StartExperienceBooster();
				}



				



				// Вывести сообщение об успешной покупке
				if (CGameManager.manager.uiSuccesfullPurchase)
				{
					// The success window is only shown if one is assigned.
					CGameManager.manager.uiSuccesfullPurchase.SetActive (true);
				}
			}
		}
		else
		{
			// Ошибка покупки. Вывести окно об неудачной покупке.
			CGameManager.manager.uiUnSuccesfullPurchase.SetActive (true);
		}
	}

}
