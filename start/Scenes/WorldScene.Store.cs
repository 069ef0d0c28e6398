// The store part of the main world: the purchase panels on GAMEMANAGER's fields, the store window (CUIStore on the
// "Store" window with its four category tabs, buy buttons with their "Buy for N" labels and price texts), the shop the
// pets window opens when no pet is chosen, and the pets' names in the catalogue's translations. The products themselves
// sit on the main menu's Purchaser (Products() below), with the catalogue their items are filled from (MenuCatalogue()).
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Purchasing;

namespace Start
{
	public partial class WorldScene
	{
		public CUIStore store;

		/// <summary>Product ids (Purchaser.Buy / GetPrice): pets and hats 1-7, the energy goods 10-12 as CUIStore checks them.</summary>
		public const int WolfProduct = 1, FoxProduct = 2, DonaldHatProduct = 3, CowboyHatProduct = 4, RedBeretProduct = 5, BoxHeadProduct = 6,
			UshankaProduct = 7, FuelBoosterProduct = 10, FuelTankProduct = 11, ExpBoosterProduct = 12;

		partial void Store()
		{
			gm.uiSuccesfullPurchase = Panel("PurchaseDone", "Thank you! The purchase is yours.");
			gm.uiSuccesfullPurchaseAlreadyDone = Panel("PurchaseAlreadyDone", "You already have it.");
			gm.uiNotEnoughDiamondsPurchase = Panel("NotEnoughDiamonds", "Not enough diamonds.");
			gm.uiUnSuccesfullPurchase = Panel("PurchaseFailed", "The purchase failed.");

			GameObject window = gm.uiStore;
			store = window.AddComponent<CUIStore>();
			Button(window, "PetsTab", store.ShowPets);
			Button(window, "ClothesTab", store.ShowClothes);
			Button(window, "EnergyTab", store.ShowEnergy);
			Button(window, "ResourcesTab", store.Showresources);
			GameObject pets = store.uiObjectCategoryPets = UI(window, "Pets");
			GameObject clothes = store.uiObjectCategoryClothes = UI(window, "Clothes");
			GameObject energy = store.uiObjectCategoryEnergy = UI(window, "Energy");
			store.uiObjectCategoryResources = UI(window, "Resources");
			clothes.SetActive(false);
			energy.SetActive(false);
			store.uiObjectCategoryResources.SetActive(false);
			Good(pets, "WhiteWolf", petSystem.BuyWhiteWolf, WolfProduct);
			Good(pets, "TrickyFox", () => store.BuyItemByID(FoxProduct), FoxProduct);
			Good(clothes, "DonaldHat", store.Buy_DonaldHat, DonaldHatProduct);
			Good(clothes, "CowboyHat", () => store.BuyItemByID(CowboyHatProduct), CowboyHatProduct);
			Good(clothes, "RedBeret", () => store.BuyItemByID(RedBeretProduct), RedBeretProduct);
			Good(clothes, "BoxHead", () => store.BuyItemByID(BoxHeadProduct), BoxHeadProduct);
			Good(clothes, "Ushanka", () => store.BuyItemByID(UshankaProduct), UshankaProduct);
			Good(energy, "FuelBooster", () => store.BuyItemByID(FuelBoosterProduct), FuelBoosterProduct);
			Good(energy, "FuelTank", () => store.BuyItemByID(FuelTankProduct), FuelTankProduct);
			Good(energy, "ExpBooster", () => store.BuyItemByID(ExpBoosterProduct), ExpBoosterProduct);
			// The travel map's Buy fuel opens the fuel goods.
			if (worldsManager != null)
			{
				Good(worldsManager.uiEnergyShop, "FuelTank", () => store.BuyItemByID(FuelTankProduct), FuelTankProduct);
				Good(worldsManager.uiEnergyShop, "FuelBooster", () => store.BuyItemByID(FuelBoosterProduct), FuelBoosterProduct);
			}
			petSystem.uiShop = window;

			gm.objectsCollection.itemsTranslations.setsOfTranslations.Add(Set(601, "White wolf", "A loyal wolf companion.", "Белый волк", "Верный друг-волк."));
			gm.objectsCollection.itemsTranslations.setsOfTranslations.Add(Set(602, "Tricky fox", "A sly fox companion.", "Хитрый лис", "Хитрый друг-лис."));
		}

		/// <summary>A purchase message with an OK button, hidden until the purchaser shows it.</summary>
		GameObject Panel(string name, string text)
		{
			GameObject p = UI(canvas, name);
			Text(p, "Text", text);
			Button(p, "OK", () => p.SetActive(false));
			p.SetActive(false);
			return p;
		}

		/// <summary>A good of the store: its buy button, labelled "Buy for N", and its price beside it.</summary>
		void Good(GameObject category, string name, UnityEngine.Events.UnityAction buy, int product)
		{
			GameObject good = UI(category, name);
			GameObject button = Button(good, "Buy", buy);
			Text(button, "Label").gameObject.AddComponent<BuyButtonWithPrice>().idProduct = product;
			UnityEngine.UI.Text priceText = Text(good, "Price");
			TextAutoTranslateWithPrice price = priceText.gameObject.AddComponent<TextAutoTranslateWithPrice>();
			price.textComponent = priceText;
			price.translations = new TextAutoTranslatePair[0];
			price.priceItemID = product;
			price.store = store;
		}

		/// <summary>The products of the main menu's Purchaser, paid in diamonds: the pets given always, the hats the first time.</summary>
		public static PurchaserProduct[] Products()
		{
			PurchaserProduct P(int id, string key, ProductType type, int price, int fuel = 0, BIItem always = null, BIItem firstTime = null) => new PurchaserProduct {
				id = id, kProductID = key, type = type, priceDiamonds = price, addFuel = fuel,
				itemsToAddAlways = always == null ? new BIItem[0] : new[] { always },
				itemsToAddFirstTime = firstTime == null ? new BIItem[0] : new[] { firstTime } };
			return new[] {
				P(WolfProduct, Purchaser.kProductIDNonConsumable_WhiteWolf, ProductType.NonConsumable, 5, always: new BIItem { id = 601, count = 1 }),
				P(FoxProduct, Purchaser.kProductIDNonConsumable_TrickyFox, ProductType.NonConsumable, 5, always: new BIItem { id = 602, count = 1 }),
				P(DonaldHatProduct, Purchaser.kProductIDNonConsumable_DonaldHat, ProductType.NonConsumable, 5, firstTime: new BIItem { id = 709, count = 1 }),
				P(CowboyHatProduct, Purchaser.kProductIDNonConsumable_CowboyHat, ProductType.NonConsumable, 5, firstTime: new BIItem { id = 710, count = 1 }),
				P(RedBeretProduct, Purchaser.kProductIDNonConsumable_RedBeret, ProductType.NonConsumable, 5, firstTime: new BIItem { id = 711, count = 1 }),
				P(BoxHeadProduct, Purchaser.kProductIDNonConsumable_BoxHead, ProductType.NonConsumable, 5, firstTime: new BIItem { id = 712, count = 1 }),
				P(UshankaProduct, Purchaser.kProductIDNonConsumable_Ushanka, ProductType.NonConsumable, 5, firstTime: new BIItem { id = 713, count = 1 }),
				P(FuelBoosterProduct, "fuel_booster_week", ProductType.Consumable, 10),
				P(FuelTankProduct, "full_fuel_tank", ProductType.Consumable, 5, fuel: 100),
				P(ExpBoosterProduct, "exp_booster", ProductType.Consumable, 10) };
		}

		/// <summary>The menu's GAMEMANAGER: the catalogue (with the pet's name) that Purchaser.Start fills its products from and
		/// its language change re-reads; the pet prefabs the catalogue's white wolf and tricky fox name.</summary>
		public static void MenuCatalogue(SceneBuilder b)
		{
			Engine.RegisterResource("Items/World/Whitewolf", Engine.Prefab("White wolf", typeof(NavMeshAgent), typeof(CAIPet)));
			Engine.RegisterResource("Items/World/Trickyfox", Engine.Prefab("Tricky fox", typeof(NavMeshAgent), typeof(CAIPet)));
			GameObject go = b.Root("GAMEMANAGER", typeof(CGameManager), typeof(BIItemCollection), typeof(BIItemCollectionTranslations));
			BIItemCollection items = go.GetComponent<CGameManager>().objectsCollection = go.GetComponent<BIItemCollection>();
			items.loadFromJsonFile = true;
			items.gameDataFileName = ItemsFile;
			items.itemsTranslations = go.GetComponent<BIItemCollectionTranslations>();
			items.itemsTranslations.setsOfTranslations = new System.Collections.Generic.List<BIItemCollectionTranslationsSet> {
				Set(601, "White wolf", "A loyal wolf companion.", "Белый волк", "Верный друг-волк."),
				Set(602, "Tricky fox", "A sly fox companion.", "Хитрый лис", "Хитрый друг-лис.") };
		}
	}
}
