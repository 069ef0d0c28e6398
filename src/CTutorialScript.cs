/*
 * Shows tutorial hints through an animator and tracks the current one in action; each Tutorial
 * method sets a hint, and the matching player event clears it to none only if that hint is
 * current.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTutorialScript : MonoBehaviour {
	public ETutorialScriptAction action;
	public GameObject skipButton;
	public Animator tutorialAnimator;
	public List<GameObject> objectsToActivateOnAttack;
	public List<GameObject> objectsToDeactivateOnAttack;

	public void OnEnable() {
		// Defaults to 0, so the skip button stays hidden until the attack step has been completed
		// and saved.
		int tutorialDone = PlayerPrefsX.GetInt("TutorialDone", 0);

		if (tutorialDone == 0) {
			skipButton.SetActive(false);
		}
		else {
			skipButton.SetActive(true);
		}
	}

	public void TutorialMovement() {
		tutorialAnimator.SetTrigger("Movement");
		action = ETutorialScriptAction.movement;
	}

	public void TutorialAttack() {
		tutorialAnimator.SetTrigger("Attack");
		action = ETutorialScriptAction.attack;
	}

	public void TutorialPickUp() {
		tutorialAnimator.SetTrigger("PickUp");
		action = ETutorialScriptAction.pickup;
	}

	public void PickUped() {
		if (action == ETutorialScriptAction.pickup) {
			tutorialAnimator.SetTrigger("None");
			action = ETutorialScriptAction.none;
		}
	}

	public void MovementStarted() {
		if (action == ETutorialScriptAction.movement) {
			tutorialAnimator.SetTrigger("None");
			action = ETutorialScriptAction.none;
		}
	}

	public void FullMeleeAttackStarted() {
		if (action == ETutorialScriptAction.attack) {
			tutorialAnimator.SetTrigger("None");
			action = ETutorialScriptAction.none;

			// Finishing the attack step also swaps the listed objects and saves TutorialDone as 1,
			// which shows the skip button on the next OnEnable.
			foreach (GameObject item in objectsToActivateOnAttack) {
				item.SetActive(true);
			}
			foreach (GameObject item in objectsToDeactivateOnAttack) {
				item.SetActive(false);
			}

			PlayerPrefsX.SetInt("TutorialDone", 1);
		}
	}
}
