/*
 * On each enable, switches the immediate lists at once, waits timer seconds, then switches the
 * delayed lists and, if deactivateSelf is set, disables itself; null entries are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CAutoDeactivate : MonoBehaviour
{
    public float timer;

    public List<GameObject> objectsToActivate;
    public List<GameObject> objectsToDeactivate;

    public List<GameObject> objectOTActivateImidiatly;
    public List<GameObject> objectDeactivateImidiatly;

    public bool deactivateSelf = true;

    void OnEnable()
    {
        StartCoroutine(TimerC(timer));
    }

    IEnumerator TimerC(float time)
    {
        foreach (GameObject obj in objectOTActivateImidiatly)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }
        foreach (GameObject obj in objectDeactivateImidiatly)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
        // Real time, so the delay still runs when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(time);

        foreach (GameObject obj in objectsToActivate)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }
        foreach (GameObject obj in objectsToDeactivate)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
        // Disabling stops this coroutine, and the next enable runs the whole sequence again.
        if (deactivateSelf)
        {
            gameObject.SetActive(false);
        }
    }
}
