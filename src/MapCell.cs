/// <summary>
/// One cell of a map grid. cellType 0 is empty; other values are surface colours.
/// </summary>
[System.Serializable]
public class MapCell
{
    public float cellType;

    public MapCell(int type)
    {
        cellType = type;
    }
}
