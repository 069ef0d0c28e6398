/*
 * Applies a quest effect when ItemCollected is called: complete marks quest questID complete, add
 * starts it, and any other actionType does nothing.
 */
using UnityEngine;

public class CQuestItem : MonoBehaviour {

	public int questID;
	public ECQuestItemType actionType;
	private CGameManager gameManager;

	void Awake () {
		gameManager = GameObject.Find ("GAMEMANAGER").GetComponent<CGameManager>();
	}

	public void ItemCollected() {
		switch (actionType) {
			case ECQuestItemType.complete : {
				gameManager.questDataBase.QuestComplete(questID);
				break;
			}

			case ECQuestItemType.add : {
				gameManager.questDataBase.AddQuest(questID);
				break;
			}
		}
	}
}
