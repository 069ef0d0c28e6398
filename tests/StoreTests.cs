// The store (J11): the diamonds wallet, buying with diamonds from the store window (hats, the pet, fuel and boosters),
// owned goods restored at the next start, the price labels, the pet's spawn and call, and the unpaid billing store.
using Start;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class StoreTests : GameTest
	{
		/// <summary>
		/// Tabs sit at Store + tab + "Tab", and each good's button at Store + tab + "/" + good +
		/// "/Buy".
		/// </summary>
		const string Store = "CanvasPlayer/Store/";

		static CGameManager GM => CGameManager.manager;
		static string Text(string path) => Find(path).GetComponent<Text>().text;
		/// <summary>
		/// The check uses activeInHierarchy, so a panel counts as hidden whenever any parent is
		/// inactive.
		/// </summary>
		static bool Shown(string path) => Find(path).activeInHierarchy;
		/// <summary>
		/// The count is read from the stats parameters rather than the label, so the model and the
		/// text can each be asserted.
		/// </summary>
		static int Diamonds => GM.playerStats.parameters.diamonds;
		static int Count(BITemContainer c, int id) => c.CountItems(new BIItem { id = id });

		/// <summary>A new game from the menu's first slot, with the store window open on a tab (when given).</summary>
		void Play(int diamonds, string tab = null)
		{
			Load("MainMenu");
			Do("click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 3");
			// Diamonds are granted after the 3 s load. The arithmetic below assumes the slot
			// starts at 0: for example, Play(7) followed by the 5-diamond hat leaves 2.
			GM.playerInventory.AddDiamondReward(diamonds);
			if (tab != null)
				Do("button Inventory", "wait 0.2", "click CanvasPlayer/InventoryMenu/ShopTab", "wait 0.2", "click " + Store + tab + "Tab", "wait 0.1");
		}

		[Fact]
		public void TheDiamondsTextFollowsPickUpsAndRewards()
		{
			Play(0);
			// Walking right for 1.75 s and pressing Interact picks up diamonds worth 5. The reward
			// of 3 then shows as 8 with no wait.
			Do("axis Horizontal 1", "wait 1.75", "axis Horizontal 0", "wait 0.5", "button Interact", "wait 1.5");
			Assert.Equal("5", Text("CanvasPlayer/Stats/Diamonds"));
			GM.playerInventory.AddDiamondReward(3);
			Assert.Equal("8", Text("CanvasPlayer/Stats/Diamonds"));
		}

		[Fact]
		public void AHatTakesItsPriceGoesToTheClothesAndIsBoughtOnce()
		{
			Play(7, "Clothes");
			Do("click " + Store + "Clothes/DonaldHat/Buy", "wait 0.1");
			Assert.True(Shown("CanvasPlayer/PurchaseDone"));
			Assert.Equal("2", Text("CanvasPlayer/Stats/Diamonds"));
			Assert.Equal(1, Count(GM.playerInventory.inventoryClothes, 709));
			// GetInt returns 0 for a missing key, so both flags reading 1 means the purchase
			// stored them.
			Assert.True(PlayerPrefs.GetInt("IsAlreadyPurchase_donald_hat") == 1 && PlayerPrefs.GetInt("FirstPurchase") == 1);

			// OK closes the success panel. The second buy shows the already-owned panel and leaves
			// both the wallet and the clothes count alone.
			Do("click CanvasPlayer/PurchaseDone/OK", "click " + Store + "Clothes/DonaldHat/Buy", "wait 0.1");
			Assert.True(Shown("CanvasPlayer/PurchaseAlreadyDone"));
			Assert.False(Shown("CanvasPlayer/PurchaseDone"));
			Assert.Equal(2, Diamonds);
			Assert.Equal(1, Count(GM.playerInventory.inventoryClothes, 709));
		}

		[Fact]
		public void TooFewDiamondsShowTheNotEnoughPanelAndTakeNothing()
		{
			Play(4, "Clothes");
			Do("click " + Store + "Clothes/DonaldHat/Buy", "wait 0.1");
			Assert.True(Shown("CanvasPlayer/NotEnoughDiamonds"));
			Assert.False(Shown("CanvasPlayer/PurchaseDone"));
			Assert.Equal(4, Diamonds);
			Assert.Equal(0, Count(GM.playerInventory.inventoryClothes, 709));
			// Four diamonds are short of the hat's 5, so the wallet, the clothes and the owned
			// flag all stay as they were.
			Assert.Equal(0, PlayerPrefs.GetInt("IsAlreadyPurchase_donald_hat"));
		}

		[Fact]
		public void AnUnknownProductShowsTheFailedPanel()
		{
			Play(50);
			// cowboy_hat is removed from the product list before its buy method is called
			// directly. The failed lookup shows PurchaseFailed and keeps all 50 diamonds.
			CMainMenu.Instance.purchaser.products = System.Array.FindAll(CMainMenu.Instance.purchaser.products, p => p.kProductID != "cowboy_hat");
			CMainMenu.Instance.purchaser.BuyNonConsumable_CowboyHat();
			Assert.True(Shown("CanvasPlayer/PurchaseFailed"));
			Assert.Equal(50, Diamonds);
		}

		[Fact]
		public void AnOwnedPetIsRestoredAtTheNextStart()
		{
			Play(5, "Pets");
			Do("click " + Store + "Pets/WhiteWolf/Buy", "wait 0.1");
			Assert.Equal(0, Diamonds);
			// Resetting the engine and the host, then loading the menu again, stands in for the
			// next start. The pets container must come back holding the wolf (id 601) as a Pet.
			Engine.Reset();
			Host.Setup();
			Load("MainMenu");
			BITemContainer pets = CMainMenu.Instance.purchaser.petsContainer;
			Assert.Equal(1, Count(pets, 601));
			Assert.Equal(EBIItemType.Pet, pets.Content[0].itemType);

			Do("click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 3");
			GM.playerInventory.AddDiamondReward(5);
			// Buying through PetSystem after the restart is refused as already owned, so the 5
			// granted diamonds stay and the count stays 1.
			Find("PetSystem").GetComponent<PetSystem>().BuyWhiteWolf();
			Assert.True(Shown("CanvasPlayer/PurchaseAlreadyDone"));
			Assert.Equal(5, Diamonds);
			Assert.Equal(1, Count(pets, 601));
		}

		[Fact]
		public void TheFuelTankFillsUpAndIsRefusedWhenFull()
		{
			Play(12, "Energy");
			// The tank raises fuel from 50 to 100 for 5 diamonds (12 to 7). With the tank full,
			// the second buy is refused and costs nothing.
			Assert.Equal(50, GM.playerStats.fuelCurrent);
			Do("click " + Store + "Energy/FuelTank/Buy", "wait 0.1");
			Assert.Equal(100, GM.playerStats.fuelCurrent);
			Assert.Equal(7, Diamonds);
			Do("click CanvasPlayer/PurchaseDone/OK", "click " + Store + "Energy/FuelTank/Buy", "wait 0.1");
			Assert.True(Shown("CanvasPlayer/PurchaseAlreadyDone"));
			Assert.Equal(7, Diamonds);
		}

		[Fact]
		public void BoostersStartAndTheFuelBoosterIsRefusedWhileOn()
		{
			Play(25, "Energy");
			// The two boosters together cost 20 of the 25 diamonds. The fuel booster adds 5 per
			// hour and stamps BoosterBoughtTime.
			Do("click " + Store + "Energy/FuelBooster/Buy", "click " + Store + "Energy/ExpBooster/Buy", "wait 0.1");
			Assert.Equal(5, GM.playerStats.fuelPerHourBooster);
			Assert.True(GM.playerStats.experienceBoosterEnabled);
			Assert.NotEqual("", PlayerPrefs.GetString("BoosterBoughtTime"));
			Assert.Equal(5, Diamonds);
			Do("click " + Store + "Energy/FuelBooster/Buy", "wait 0.1");
			Assert.True(Shown("CanvasPlayer/PurchaseAlreadyDone"));
			Assert.Equal(5, Diamonds);
		}

		[Fact]
		public void PriceLabelsReadBuyForNInTheCurrentLanguage()
		{
			Play(5, "Energy");
			Assert.Equal("Buy for 10", Text(Store + "Energy/FuelBooster/Buy/Label"));
			Assert.Equal("10", Text(Store + "Energy/FuelBooster/Price"));   // not overwritten by the inherited Start
			// The wolf is bought directly so the pets container has an entry whose name can be
			// checked after the language switch.
			CMainMenu.Instance.purchaser.BuyNonConsumable_WhiteWolf();
			// Inventory is toggled shut, then Settings switches the language, and the price label
			// is rebuilt with the same 10.
			Do("button Inventory", "wait 0.1", "key Escape", "wait 0.1", "click CanvasPlayer/Menu/Settings", "wait 0.1", "click CanvasPlayer/Settings/Russian", "wait 0.1");
			Assert.Equal("Купить за 10", Text(Store + "Energy/FuelBooster/Buy/Label"));
			Assert.Equal("Белый волк", CMainMenu.Instance.purchaser.petsContainer.Content[0].name);   // the owned pet's name too
		}

		[Fact]
		public void ABoughtPetSpawnsBesideThePlayerAndFollowsTheCall()
		{
			Play(5, "Pets");
			Do("click " + Store + "Pets/WhiteWolf/Buy", "wait 0.1", "click CanvasPlayer/PurchaseDone/OK");
			// The pets tab lists the bought wolf. Selecting its cell and pressing Spawn places it
			// exactly 2 units to the player's left.
			Do("click CanvasPlayer/InventoryMenu/PetsTab", "wait 0.2", "click CanvasPlayer/Pets/PetsView/Viewport/Cell(Clone)", "wait 0.1",
				"click CanvasPlayer/Pets/Spawn", "wait 0.2");
			GameObject wolf = Find("White wolf(Clone)");
			Assert.Equal(GM.playerObjectTransform.position + Vector3.left * 2, wolf.transform.position);
			Assert.True(Shown("CanvasPlayer/PetCall"));

			// Closing the inventory lets the walk and the CallPet button reach the player. After 3
			// s the whistle has been logged and the wolf is within 0.1 of the player.
			Do("button Inventory", "wait 0.2", "axis Horizontal 1", "wait 1", "axis Horizontal 0", "button CallPet", "wait 3");
			Assert.Contains("sound: event:/Player/Whistle", output);
			Assert.True(Vector3.Distance(GM.playerObjectTransform.position, wolf.transform.position) < 0.1f);
		}

		[Fact]
		public void IndoorsThePetStaysAwayWithTheWarning()
		{
			Play(5, "Pets");
			Do("click " + Store + "Pets/WhiteWolf/Buy", "wait 0.1", "click CanvasPlayer/PurchaseDone/OK",
				"click CanvasPlayer/InventoryMenu/PetsTab", "wait 0.2", "click CanvasPlayer/Pets/PetsView/Viewport/Cell(Clone)", "wait 0.1");
			// isInHouse is set directly just before Spawn. No wolf is created, and the speech
			// bubble gives the indoor warning.
			GM.dayNightCycle.isInHouse = true;
			Do("click CanvasPlayer/Pets/Spawn", "wait 0.2");
			Assert.Null(Find("White wolf(Clone)"));
			Assert.Equal("You can't call a pet indoors.", GM.speechPlayer.speechText.text);
		}

		[Fact]
		public void TheBillingStoreAnswersUnpaidAndGrantsNothing()
		{
			Play(0);
			new MyIAPManager();
			// The purchase is reported Complete, yet no pet, owned flag or diamonds are granted.
			Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.TestCompletePurchase("wolf_white"));
			Assert.Equal(0, Count(CMainMenu.Instance.purchaser.petsContainer, 601));
			Assert.Equal(0, PlayerPrefs.GetInt("IsAlreadyPurchase_wolf_white"));
			Assert.Equal(0, Diamonds);
		}
	}
}
