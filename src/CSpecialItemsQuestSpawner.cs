/*
 * Allows spawning only while the quest is unfinished and the item is in neither the player's quest
 * inventory nor the target container.
 */
using UnityEngine;

public class CSpecialItemsQuestSpawner : CSpecialItemsSpawner {

	public int questToSearch;

	public override bool CouldSpawnItem(){
		if(CGameManager.manager.questDataBase.IsQuestDone(questToSearch)) return false;
		if(CGameManager.manager.playerInventory.inventoryQuest.CheckIfHasItem(item)) return false;
		if(container.CheckIfHasItem(item)) return false;
		return true;
	}
}
