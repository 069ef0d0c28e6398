// The survival part of the main world scene: the player's stats (bars, damage flash, death screen, death-drop loot
// container, level popup, fuel with its station and connection icon), the stats buttons (CLoadStatsOnButton) and the
// diamonds wallet that level-ups pay into. The player's speech bubble, where the remarks show, is the quests part's.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public partial class WorldScene
	{
		public CFuelStation fuelStation;
		public GameObject deathScreen, newLevel;
		public CurrencyManager currency;

		partial void Survival()
		{
			CPlayerStats ps = gm.playerStats;
			ps.FMODEvent_player_damage = "event:/Player/Damage";
			ps.FMODEvent_playerState = "event:/Player/State";
			ps.FMODEvent_gameover = "event:/Player/GameOver";
			ps.FMODEvent_levelUP = "event:/UI/LevelUp";
			ps.floatingTextColorHealth = Color.red;
			ps.floatingTextColorHeal = Color.green;

			// The bars: 100 stat points are 100 units wide, 20 high.
			GameObject stats = ps.uiHealthBar.transform.parent.gameObject;
			foreach (RectTransform bar in new[] { ps.uiHealthBarDamaged, ps.uiHealthBar, ps.uiFoodBar, ps.uiWaterBar, ps.uiXPBar })
			{
				bar.gameObject.AddComponent<Image>();
				bar.sizeDelta = new Vector2(100, 20);
			}

			// The red flash on a hit.
			GameObject flash = UI(canvas, "DamageIndication", typeof(Image), typeof(CDamageIndication));
			flash.SetActive(false);
			ps.damageIndication = flash.GetComponent<CDamageIndication>();

			// The death screen and the container the dropped half of the backpack goes into.
			deathScreen = gm.uiDeathScreen = UI(canvas, "DeathScreen");
			deathScreen.SetActive(false);
			Text(deathScreen, "Title", "You died");
			gm.uiDeathScreenCount = Text(deathScreen, "Count");
			GameObject loot = Engine.Prefab("LootDropContainer", typeof(BoxCollider), typeof(BITemContainer));
			BITemContainer lootItems = loot.GetComponent<BITemContainer>();
			lootItems.DefaultContentIDs = Slots(20);
			ps.lootDropContainerPrefab = loot;

			// The level-up popup and the wallet the level-ups pay diamonds into.
			newLevel = ps.newLevelGameObject = UI(canvas, "NewLevel");
			newLevel.SetActive(false);
			ps.newLevelText = Text(newLevel, "Level");
			Button(newLevel, "Close", () => newLevel.SetActive(false));
			GameObject wallet = Root("CurrencyManager", typeof(CurrencyManager));
			currency = wallet.GetComponent<CurrencyManager>();
			currency.diamondsText = Text(stats, "Diamonds");

			// Fuel: the station by the house, a chest the player puts wood into, and the bad-connection icon.
			ps.uiBadConnectionIcon = UI(canvas, "BadConnection", typeof(Image));
			ps.uiBadConnectionIcon.SetActive(false);
			GameObject station = Child(worldObject, "FuelStation", typeof(BoxCollider), typeof(BITemContainer), typeof(CChestContainer), typeof(CFuelStation));
			station.transform.position = new Vector3(58, 0, 58);
			station.GetComponent<BoxCollider>().isTrigger = true;
			fuelStation = ps.fuelStation = station.GetComponent<CFuelStation>();
			fuelStation.itemContainer = station.GetComponent<CChestContainer>().itemContainer = station.GetComponent<BITemContainer>();
			fuelStation.itemContainer.DefaultContentIDs = Slots(4);
			fuelStation.itemContainer.noReload = true;
			fuelStation.fuelItemId = 2;
			if (gm.openLockReporterButton == null)   // the chests' open and lock pick buttons, shown by the nearest chest
			{
				gm.openLockReporterButton = UI(canvas, "openChest", typeof(Image), typeof(CClickReporter)).GetComponent<CClickReporter>();
				gm.pickLockReporterButton = UI(canvas, "picklockChest", typeof(Image), typeof(CClickReporter)).GetComponent<CClickReporter>();
				foreach (CClickReporter r in new[] { gm.openLockReporterButton, gm.pickLockReporterButton })
				{
					r.reportTo = player;
					r.gameObject.SetActive(false);
				}
			}

			// The stats buttons: a press shows the rounded value for 1.5 s in place of the icon.
			foreach (ELoadStatsOnButtonType type in Enum.GetValues(typeof(ELoadStatsOnButtonType)))
			{
				GameObject button = UI(stats, type + "Button", typeof(CLoadStatsOnButton));
				CLoadStatsOnButton show = button.GetComponent<CLoadStatsOnButton>();
				button.AddComponent<Image>();
				button.AddComponent<Button>().onClick.AddListener(show.Show);
				show.type = type;
				show.imageObject = UI(button, "Icon", typeof(Image));
				show.statsText = Text(button, "Value");
				show.textObject = show.statsText.gameObject;
				show.textObject.SetActive(false);
			}
		}
	}
}
