/*
 * Fires the assigned event on every frame in which any key or mouse button goes down.
 */
using UnityEngine;
using UnityEngine.Events;

public class PressAnyKey : MonoBehaviour
{
    public UnityEvent pressEvents;

    public void Update()
    {
        if (Input.anyKeyDown)
        {
            pressEvents?.Invoke();
        }     
    }
}
