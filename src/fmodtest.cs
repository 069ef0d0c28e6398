/*
 * Creates one instance of the FMOD event chosen in the inspector when the component starts, and
 * starts it at once.
 */
using UnityEngine;

public class fmodtest : MonoBehaviour
{
    public float s;
    [FMODUnity.EventRef]
    public string FMODEvent_emb_forest_night;
    FMOD.Studio.EventInstance FMODEventInstance_emb_forest_night;

    void Start()
    {
        FMODEventInstance_emb_forest_night = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_emb_forest_night);
        FMODEventInstance_emb_forest_night.start();
    }
}
