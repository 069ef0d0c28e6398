/*
 * Calls FMOD's RuntimeManager.ReleaseAllInstances at each of Awake, Start and OnDestroy whose flag
 * is set. The flags are independent, so one component can release at all three.
 */
using UnityEngine;

public class FMODInstancesDestroyer : MonoBehaviour
{
    public bool isOnDestroy;
    public bool isOnStart;
    public bool isOnAwake;
    void OnDestroy()
    {
        if(isOnDestroy)
        {
            FMODUnity.RuntimeManager.ReleaseAllInstances();
        }
    }

    void Awake()
    {
        if (isOnAwake)
        {
            FMODUnity.RuntimeManager.ReleaseAllInstances();
        }
    }

    void Start()
    {
        if (isOnStart)
        {
            FMODUnity.RuntimeManager.ReleaseAllInstances();
        }
    }
}
