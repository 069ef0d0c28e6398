using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CAutoDeactivate1 : MonoBehaviour {

    public float timer;
    public List<GameObject> objectsToActivate;
    public List<GameObject> objectsToDeactivate;

    public bool deactivateSelf = true;

	/// <summary>
	/// Restarts the countdown on every enable.
	/// </summary>
	void OnEnable ()
    {
        StartCoroutine(TimerC(timer));
	}

    IEnumerator TimerC(float time)
    {
        yield return new WaitForSeconds(time);
        foreach(GameObject goA in objectsToActivate)
        {
            // Destroyed or empty entries are skipped.
            if (goA != null)
            {
                goA.SetActive(true);
            }
        }
        // This runs after activation, so an object in both lists ends inactive.
        foreach(GameObject goD in objectsToDeactivate)
        {
            if (goD != null)
            {
                goD.SetActive(false);
            }
        }
        if (deactivateSelf)
        {
            this.gameObject.SetActive(false);
        }
    }
}
