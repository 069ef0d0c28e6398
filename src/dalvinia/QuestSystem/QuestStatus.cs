namespace dalvinia.QuestSystem
{
    /// <summary>
    /// notStarted is 0 and so the default.
    /// </summary>
    public enum QuestStatus
    {
        notStarted,
        inProgress,
        Complete
    }
}
