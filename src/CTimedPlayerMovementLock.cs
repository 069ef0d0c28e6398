/*
 * Locks the player's actions, mouse raycasts and mouse when this starts, then unlocks all three
 * after timer seconds. If the object is disabled or destroyed before then, the coroutine stops and
 * the locks remain.
 */
using UnityEngine;
using System.Collections;

public class CTimedPlayerMovementLock : MonoBehaviour {

	public float timer = 0;

	// Use this for initialization
	public void Start () {
		CGameManager.manager.playerInteraction.LockActions(true);
		CGameManager.manager.playerInteraction.LockMouseRaycast(true);
		CGameManager.manager.playerInteraction.LockMouse(true);

		StartCoroutine(Wait());
	}
	
	IEnumerator Wait(){
		yield return new WaitForSeconds(timer);

		CGameManager.manager.playerInteraction.LockActions(false);
		CGameManager.manager.playerInteraction.LockMouseRaycast(false);
		CGameManager.manager.playerInteraction.LockMouse(false);
	}
}
