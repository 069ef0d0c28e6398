/*
 * After the object has been enabled for timer seconds, switches on each non-null object in
 * objectsToActivate, then switches off each non-null object in objectsToDeactivate, and by default
 * switches off its own GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CAutoDeactivate1 : MonoBehaviour {

    public float timer;
    public List<GameObject> objectsToActivate;
    public List<GameObject> objectsToDeactivate;

    public bool deactivateSelf = true;

	void OnEnable ()
    {
        StartCoroutine(TimerC(timer));
	}

    IEnumerator TimerC(float time)
    {
        yield return new WaitForSeconds(time);
        foreach(GameObject obj in objectsToActivate)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }
        // Runs after the activate loop, so an object in both lists ends inactive.
        foreach(GameObject obj in objectsToDeactivate)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
        if (deactivateSelf)
        {
            this.gameObject.SetActive(false);
        }
    }
}
