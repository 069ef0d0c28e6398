/*
 * Provides a static event-sending call whose body is empty, so calls do nothing.
 */
using UnityEngine;

public class App2topTrackingSDK 
{

    public static void SendEvent(string name)
    {
    }
}
