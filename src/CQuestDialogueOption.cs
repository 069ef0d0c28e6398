/// <summary>
/// One dialogue choice: story text plus a command and its argument.
/// </summary>
public class CQuestDialogueOption
{
	public string story;

	public EQuestDialogueCommands command;

	public string argument;
}
