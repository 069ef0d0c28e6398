using System.Collections.Generic;

/// <summary>
/// One cell of a CWorld grid: whether the player has seen it (the map draws only seen cells), whether
/// a monument stands on it, and the world objects placed on it.
/// </summary>
public class CWorldCell
{
    public bool discovered;
    public bool monumentOccupied;
    public List<CWorldCellObject> objects = new List<CWorldCellObject>();
}
