/// <summary>
/// Dialogue commands. The dialogue reads them from strings, so no value is used yet.
/// </summary>
public enum EQuestDialogueCommands
{
}
