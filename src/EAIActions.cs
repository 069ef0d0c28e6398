/// <summary>
/// AI states; idle is 0 and so the start state. The last three are used by dalvinia's AI only,
/// which names this enum AI_Actions.
/// </summary>
public enum EAIActions
{
    idle,
    walk,
    attack,
    death,
    search,
    stagger,
    eat,
    speak,
    knockdown,
    alarmed,
    question
}
