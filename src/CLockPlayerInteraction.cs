/*
 * While enabled, stops the player and locks mouse raycasting; on disable it restores the lock
 * state saved at enable time.
 */
using UnityEngine;

public class CLockPlayerInteraction : MonoBehaviour
{
	private bool wasBefore;

	void OnEnable()
	{
		CGameManager.manager.playerInteraction.ForceStopPlayer();
		wasBefore = CGameManager.manager.playerInteraction.GetMouseRaycastLockState();
		CGameManager.manager.playerInteraction.LockMouseRaycastNow(true);
	}

	void OnDisable()
	{
		CGameManager.manager.playerInteraction.LockMouseRaycastNow(wasBefore);
	}
}
