/*
 * Passes damage sent to this object by SendMessage on to a CAIPigeon on resendTo, if it has one.
 */
using UnityEngine;

public class CDamageResender : MonoBehaviour
{
    public GameObject resendTo;

    private void TakeDamage(CDamage damage)
    {
        CAIPigeon ai = resendTo.GetComponent<CAIPigeon>();
        if (ai)
        {
            ai.TakeDamage(damage);
        }
    }
}
