/*
 * Fires a list of animator triggers in order, once, starting at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CAnimationSequence : MonoBehaviour
{
    public Animator animator;
    public CAnimationSequenceTrigger[] triggers;

    public float timer;

    void Start()
    {
        StartCoroutine(TriggersCycle());
    }

    IEnumerator TriggersCycle()
    {
        foreach(var trigger in triggers)
        {
            // Each wait counts from the previous trigger, so times 1 and 2 fire at 1 and 3
            // seconds.
            yield return new WaitForSeconds(trigger.triggerTime);
            animator.SetTrigger(trigger.triggerName);
        }
    }
}

[System.Serializable]
public class CAnimationSequenceTrigger
{
    public string triggerName;
    public float triggerTime;
}
