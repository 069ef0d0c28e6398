/// <summary>
/// Five values numbered 0 to 4; kill is 0 and the default.
/// </summary>
public enum EQuestType
{
    kill,
    get,
    craft,
    place,
    kill_zombies
}
