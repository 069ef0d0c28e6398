/// <summary>
/// An entry of a dialogue's story switchers. It carries no data yet.
/// </summary>
[System.Serializable]
public class CQuestStatusDialogue
{
}
