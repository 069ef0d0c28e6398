using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a world save holds: the player's place in this world, the house state, the discovered cells
/// (one '0' or '1' a cell, x by x) and the world objects.
/// </summary>
[System.Serializable]
public class CWorldSave
{
    public string version;
    public Vector3 playerPosition;
    public bool isInHouse;
    public Vector3 exitPoint;
    public string discovered = string.Empty;
    public List<CWorldObjectSave> objects = new List<CWorldObjectSave>();
}
