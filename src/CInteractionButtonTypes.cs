/*
 * Names the five kinds of interaction a button can offer, such as pick or speak.
 */
using UnityEngine;

public enum CInteractionButtonTypes
{
    pick,
    use,
    open,
    speak,
    look
}
