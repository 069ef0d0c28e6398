using UnityEngine;

/// <summary>
/// A world object on a CWorld cell. prefab is what it was made from and is saved by name; an object
/// laid out in the scene is its own prefab.
/// </summary>
public class CWorldCellObject
{
    public GameObject prefab;
    public GameObject instance;
}
