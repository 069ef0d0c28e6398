using UnityEngine;

/// <summary>
/// A world object in a world save. sceneIndex is its place among the world's own objects, or -1 for
/// an object placed in play, which is made again from prefab. timeAgo is how long before the save
/// parameters.time was stamped, so catch-up timers go on after loading.
/// </summary>
[System.Serializable]
public class CWorldObjectSave
{
    public int sceneIndex = -1;
    public string prefab;
    public bool removed;
    public bool active;
    public Vector3 position;
    public Quaternion rotation;
    public float timeAgo;
    public CWorldObjectBaseParameters parameters;
}
