/// <summary>
/// Kinds of game events. No code tells them apart yet.
/// </summary>
public enum EGameEventType
{
}
