/*
 * Turns stealth on for any object with a CAIBase that enters this trigger, and off again when it
 * leaves.
 */
using UnityEngine;

public class CAIStealthTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        CAIBase ai = other.GetComponent<CAIBase>();
        if (ai)
        {
            ai.TriggerStealth(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        CAIBase ai = other.GetComponent<CAIBase>();
        if (ai)
        {
            ai.TriggerStealth(false);
        }
    }
}
