/*
 * A quest list entry. Its ShowInfo selects the quest in the database and fills the shared info
 * panel with infoText plus progress: owned counts for collection quests and the kill counter for
 * kill quests. It also decides whether the show-on-map button is visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIQuestButton : MonoBehaviour {
	
	public int questId;
	
	public string infoText;
	
	public Text nameText;
	public Text timeText;
	
	public BISimpleSelectionInfo info;
	
	public GameObject lockedImage;
	public GameObject unlockedImage;
	private CGameManager gameManager;

	public CQuest quest;
	
	void Awake () {
		gameManager = GameObject.Find ("GAMEMANAGER").GetComponent<CGameManager>();
	}
	
	
	public void SetName(string s) {
		nameText.text = s;
	}
	
	private int countBuffer;
	
	
	
	
	
	
	
	
	
	
	
	//Показать информацию о квесте
	public void ShowInfo() {
		if (info != null) {
			
			gameManager.questDataBase.SelectQuest(questId);
			
			
			info.gameObject.SetActive(true);
			
			string t = infoText +"\n\n"; 
			
			//Коллекционировние квесты
			if (quest.type == EQuestType.get) {
				t += CGameManager.manager.translations.GetTranslationNameFor(14) + " ";
				foreach (BIItem item in quest.neededItems) {
					// The owned count sums backpack, quest inventory and quickbar and is shown as
					// name x needed (owned). The check mark appears when any single inventory
					// passes CheckIfHasItem, and entries follow each other without a separator.
					countBuffer = CGameManager.manager.playerInventory.inventoryBackpack.CountItems(item) +
						CGameManager.manager.playerInventory.inventoryQuest.CountItems(item) +
						CGameManager.manager.playerInventory.inventoryQuickbar.CountItems(item);
					t += CGameManager.manager.objectsCollection.GetItemById(item.id).name + " x " + item.count + " (" + countBuffer + ")";
					
					if (CGameManager.manager.playerInventory.inventoryBackpack.CheckIfHasItem(item) || CGameManager.manager.playerInventory.inventoryQuest.CheckIfHasItem(item) || CGameManager.manager.playerInventory.inventoryQuickbar.CheckIfHasItem(item)) {
						t += "<color=yellow> ✓ </color>";
					}
				}
			} else if (quest.type == EQuestType.kill_zombies) {
				t += CGameManager.manager.translations.GetTranslationNameFor(23) + " " + quest.killedCounter;
				// The check mark appears once killedCounter is zero or below.
				if (quest.killedCounter <= 0) {
					t += "<color=yellow> ✓ </color>";
				}
			} else if (quest.type == EQuestType.place) {
				
			}
			
			//показ кнопки промерки квеста
			if (CGameManager.manager.questDataBase.IsQuestCouldBeComplete(quest.id) && quest.markerToReturn > 0) {
				CGameManager.manager.uiShowQuestOnMapButtonObject.SetActive(true);
			} else {
				if (quest.markerToReveal > 0) {
					CGameManager.manager.uiShowQuestOnMapButtonObject.SetActive(true);
				} else {
					CGameManager.manager.uiShowQuestOnMapButtonObject.SetActive(false);
				}
			}
			
			info.ShowText(t);
		}
	}
}
