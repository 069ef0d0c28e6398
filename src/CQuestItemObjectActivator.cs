/*
 * When the player enters the trigger while holding itemToActivate in the quest inventory, this
 * activates the target world object and sets both of its bool parameters.
 */
using UnityEngine;

public class CQuestItemObjectActivator : MonoBehaviour {

	public CWorldObjectBase objectToActivate;
	public BIItem itemToActivate;

	void OnTriggerEnter(Collider other){
		if(other.CompareTag("Player") && objectToActivate && CGameManager.manager.playerInventory.inventoryQuest.CheckIfHasItem(itemToActivate)) {
			objectToActivate.gameObject.SetActive(true);
			objectToActivate.parameters.boolVarible01 = true;
			objectToActivate.parameters.boolVarible02 = true;
		}
	}
}
