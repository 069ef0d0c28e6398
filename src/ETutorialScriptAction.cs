/// <summary>
/// Four values numbered 0 to 3; none is 0 and the default.
/// </summary>
public enum ETutorialScriptAction
{
    none,
    movement,
    attack,
    pickup
}
