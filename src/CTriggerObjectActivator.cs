/*
 * When an object tagged Player enters this trigger, waits timer seconds, then activates every
 * object in objectsToActivate and deactivates every object in objectsToDeactivate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CTriggerObjectActivator : MonoBehaviour {

	public List<GameObject> objectsToActivate;
	public List<GameObject> objectsToDeactivate;
	public float timer;

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.CompareTag("Player")) {
			// Each entry starts its own coroutine, so repeated entries apply both lists again
			// after each delay.
			StartCoroutine(StartTimer(timer));
		}
	}

	private IEnumerator StartTimer(float time) {
		yield return new WaitForSeconds(time);
		foreach (GameObject item in objectsToActivate) {
			item.SetActive(true);
		}
		foreach (GameObject item in objectsToDeactivate) {
			item.SetActive(false);
		}
	}
}
