/*
 * Turns this object every frame so its forward axis points at lookAt.
 */
using UnityEngine;

public class SimpleLookAt : MonoBehaviour
{

    public Transform lookAt;

    void Update()
    {
        transform.LookAt(lookAt);
    }

}
