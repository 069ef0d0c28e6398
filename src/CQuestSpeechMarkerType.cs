/*
 * Names the nine kinds of quest and speech marker, with none as the last.
 */
using UnityEngine;

public enum CQuestSpeechMarkerType
{
    unique_question,
    unique_attention,
    daily_question,
    daily_attention,
    daily_timer,
    grayed,
    speech,
    trade,
    none
}
