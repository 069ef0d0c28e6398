/// <summary>
/// One entry of a gatherable's loot table: count items of catalogue id, dropped with chance
/// percent. itemToSpawn is built from the catalogue in Awake.
/// </summary>
[System.Serializable]
public class CGatherableObjectLoot
{
    public int id;
    public int count;
    public int chance;
    [UnityEngine.HideInInspector] public BIItem itemToSpawn;
}
