/*
 * On the first trigger entry by any collider, waits delay seconds, invokes eventToDo, then
 * destroys its own GameObject if destroySelf is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CTutorialTrigger : MonoBehaviour {

	public UnityEngine.Events.UnityEvent eventToDo;
	public bool destroySelf;
	public float delay;

	private bool triggered;

	void OnTriggerEnter(Collider other) {
		if(triggered) {
			return;
		}
		triggered = true;

		StartCoroutine(ActivateCor());
	}

	private IEnumerator ActivateCor() {
		yield return new WaitForSeconds(delay);
		eventToDo.Invoke();
		
		if(destroySelf) {
			Destroy(this.gameObject);
		}
	}
}
