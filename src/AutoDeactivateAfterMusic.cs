/*
 * Waits for an FMOD emitter to stop playing, then activates and deactivates the listed objects
 * and, if deactivateSelf is set, disables itself. It polls every 0.01 seconds, each check starting
 * a fresh coroutine, and the first check comes one wait after enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDeactivateAfterMusic : MonoBehaviour
{
    public float timer;

    public FMODUnity.StudioEventEmitter emitterSound;

    public List<GameObject> objectsToActivate;
    public List<GameObject> objectsToDeactivate;

    public bool deactivateSelf = true;

    /// <summary>
    /// Cached once and reused by every poll.
    /// </summary>
    WaitForSeconds waitCheck = new WaitForSeconds(0.01f);

    void OnEnable()
    {
        Debug.Log("AutoDeactivateAfterMusic enabled " + gameObject.name, gameObject);
        StartCoroutine(TimerC());
    }

    IEnumerator TimerC()
    {
        yield return waitCheck;
        if (!emitterSound.IsPlaying())
        {
            foreach (GameObject obj in objectsToActivate)
            {
                obj.SetActive(true);
            }
            foreach (GameObject obj in objectsToDeactivate)
            {
                obj.SetActive(false);
            }
            if (deactivateSelf)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            StartCoroutine(TimerC());
        }

    }
}
