using UnityEngine;

/// <summary>
/// A world's look of one surface: materialColor is the map cell type, colors[0] its map colour.
/// </summary>
[System.Serializable]
public class CSurfaceMaterial
{
    public float materialColor;
    public Color[] colors;
}
