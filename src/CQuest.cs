using System;
using UnityEngine;



/// <summary>
/// базовый класс, описывающий данные о квестах игрока (выполнен или еще нет данный квест) и данные о квестах игровых, которые
/// можно загрузить из JSON. Некоторые поля существуют только в playerguids, и не заполняются в самой игре. НЕ наследовать!
/// </summary>
[System.Serializable]
public class CQuest
{
    public int id;
    public string name;
    public string description;
    public EQuestType type;
    /// <summary>
    /// The default repeat interval is 24 hours.
    /// </summary>
    public int hoursToRepeat = 24;
    public bool rewardOnGo;
    public bool locationTied;
    public int markerToReveal;
    public int markerToReturn;
    public int killedCounter;
    public BIItem[] neededItems;
    public CQuestBaseScript questScript;
    [HideInInspector]
    public CQuestBaseScript questScriptSpawnedObject;
    public CWorldObjectBase objectToKill;
    public bool isRepeatable;
    [HideInInspector]
    public int repeated;
    [HideInInspector]
    public string dateTimeCompletion;

    public bool isAutoSaveNeeded;
    public int expirienceForCompletion;
}

/// <summary>
/// Unity serialization cannot store DateTime, so the time is kept as a long UTC file time. Dates
/// before 1601 throw when converted, and values read back have DateTimeKind.Utc.
/// </summary>
[System.Serializable]
public struct JsonDateTime
{
    public long value;

    public static implicit operator DateTime(JsonDateTime jdt)
    {
        return DateTime.FromFileTimeUtc(jdt.value);
    }

    public static implicit operator JsonDateTime(DateTime dt)
    {
        return new JsonDateTime { value = dt.ToFileTimeUtc() };
    }
}
