/*
 * Opens the linked NPC conversation when MouseClick runs while the player is within 5 units of
 * this object; Awake only caches the renderer, player and UI hover listener.
 */
using UnityEngine;

public class CQuestDialogueTrigger : MonoBehaviour {
	
	public CQuestDialogueDataBase questDialogue;

	public GameObject materialObject;
	public Color colorFrom;
	public Color colorTo;
	private Renderer rend;
	private GameObject player;
	private MyUIHoverListener uiListener;

	void Awake () {
		if (materialObject) {
			rend = materialObject.GetComponent<Renderer>();
		}
		player = GameObject.FindGameObjectWithTag("Player");
		uiListener = GameObject.Find("CanvasPlayer").GetComponent<MyUIHoverListener>();
	}
	
	void MouseClick() {
		if (Vector3.Distance(CGameManager.manager.playerObjectTransform.position, transform.position) < 5) {
			questDialogue.ShowDialogue();
		}
	}

	void OnMouseDown() {

	}
}
