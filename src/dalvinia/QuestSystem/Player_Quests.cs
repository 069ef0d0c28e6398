/*
 * Keeps the player's quest progress as a list of id and status pairs, while the quest definitions
 * live in a QuestDataBase asset. AddQuest and CompleteQuest move entries forward, and
 * TryToCompleteQuest checks a quest's conditions through delegates that other components assign.
 * Both announce changes through the two int events. The remaining classes are serializable data:
 * full quest definitions with rewards and conditions, each with a CopyFrom that builds new nested
 * arrays and items instead of sharing them.
 */
using System.Collections.Generic;
using UnityEngine;
using CyneVik;


namespace dalvinia.QuestSystem
{
    public class Player_Quests : MonoBehaviour
    {

        /// <summary>
        /// Signatures for the checks and the item removal that quest completion relies on. This
        /// class holds only the delegates and leaves the game logic to whoever assigns them.
        /// </summary>
        public delegate bool CheckIfHasItem(BIItem item);
        public delegate bool CheckIfHasKarma(int karma);
        public delegate bool CheckIfMapMarkerRevealed(int marker);
        public delegate void TakeItem(BIItem item);

        public QuestDataBase dataBase;

        /// <summary>
        /// Entries are matched by id, and the first match wins. AddQuest adds at most one entry per
        /// call, and only for ids found in dataBase.
        /// </summary>
        public List<QuestShort> quests;

        /// <summary>
        /// Raised with the quest id when a quest becomes Complete, from either AddQuest or
        /// TryToCompleteQuest.
        /// </summary>
        [Header("СОБЫТИЯ:  ")]
        [Space(10)]
        public MyIntEvent eventQuestDone;
        /// <summary>
        /// Raised with the quest id when a quest becomes inProgress, including when it is first
        /// added with that status.
        /// </summary>
        public MyIntEvent eventQuestInProgress;

        /// <summary>
        /// A null delegate skips its check in TryToCompleteQuest, so that part of the condition
        /// counts as met. A null delegateTakeItem completes the quest without taking any items.
        /// </summary>
        public CheckIfHasItem delegateCheckIfHasItem;
        public CheckIfMapMarkerRevealed delegateCheckIfMarkerRevealed;
        public CheckIfHasKarma delegateCheckIfHasKarma;
        public TakeItem delegateTakeItem;

        /// <summary>
        /// Функция возвращает true если квест добавлен (или его стадия обновлена). Если не найден квест по такому id, то возвращает false.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public bool AddQuest(int id, QuestStatus status = QuestStatus.inProgress)
        {
            // For an existing entry, notStarted goes to inProgress, and notStarted or inProgress
            // goes to Complete. Any other case leaves the entry as it is and returns false.
            for(int i = 0, length = quests.Count; i< length; i++)
            {
                if (quests[i].id == id)
                {
                    if (quests[i].status == QuestStatus.notStarted && status == QuestStatus.inProgress)
                    {
                        quests[i].status = QuestStatus.inProgress;
                        eventQuestInProgress.Invoke(id);
                        return true;
                    }
               
                    if (quests[i].status == QuestStatus.notStarted || quests[i].status == QuestStatus.inProgress)
                    {
                        if (status == QuestStatus.Complete)
                        {
                            quests[i].status = QuestStatus.Complete;
                            eventQuestDone.Invoke(id);
                            return true;
                        }
                    }
                    return false;
                }
            }

            // New ids are added only if dataBase defines them, and they take the requested status.
            // Adding a quest as notStarted raises no event; for example, AddQuest(5, Complete) for
            // a quest 5 the player has no entry for adds it as Complete and raises eventQuestDone.
            foreach (Quest q in dataBase.quests)
            {
                if(q.id == id)
                {
                    QuestShort qShort = new QuestShort();
                    qShort.id = id;
                    qShort.status = status;
                    quests.Add( qShort );

                    if (status == QuestStatus.inProgress)
                    {
                        eventQuestInProgress.Invoke(id);
                    }
                    else if (status == QuestStatus.Complete)
                    {
                        eventQuestDone.Invoke(id);
                    }
                    
                    return true;
                }
            }

            return false; 
        }

        /// <summary>
        /// If the player has no entry for the quest but dataBase has it, this also adds the quest
        /// straight as Complete.
        /// </summary>
        public bool CompleteQuest(int id)
        {
            return AddQuest(id, QuestStatus.Complete);
        }

        /// <summary>
        /// A linear scan by id. An id the player has no entry for reads as neither complete nor in
        /// progress.
        /// </summary>
        public bool IsQuestComplete(int id)
        {

            for (int i = 0, length = quests.Count; i < length; i++)
            {
                if (quests[i].id == id && quests[i].status == QuestStatus.Complete)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsQuestInProgress(int id)
        {

            for (int i = 0, length = quests.Count; i < length; i++)
            {
                if (quests[i].id == id && quests[i].status == QuestStatus.inProgress)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Only quests already in the list and not yet Complete can be completed here. Their
        /// conditions are tried in order, and the first one that passes completes the quest.
        /// </summary>
        public bool TryToCompleteQuest(int id)
        {
            for (int i = 0, length = quests.Count; i < length; i++)
            {
                if (quests[i].id == id && quests[i].status != QuestStatus.Complete)
                {
                    // Ищем квест в базе данных
                    foreach( Quest q in dataBase.quests)
                    {
                        if (q.id == id)
                        {
                            //---

                            foreach ( QuestCondition qCond in q.conditions)
                            {

                                // Each condition is judged on its own and starts as met. A failed
                                // check skips the later checks of that condition only.
                                bool readyForCompleting = true;


                                // Есть ли у игрока нужные предметы
                                if (delegateCheckIfHasItem != null && qCond.items.Length > 0 )
                                {
                                    // Items are checked in order until the first one the player
                                    // lacks; items after it are not checked.
                                    foreach (BIItem it in qCond.items)
                                    {
                                        // Устанавливаем результат только если он первый - в дальнейшем итерации он не изменяют
                                        if (readyForCompleting)
                                        {
                                            readyForCompleting = delegateCheckIfHasItem(it);
                                        }
                                    }
                                }

                                // ---

                                // Требуется получить что-то с определенной вотчки карты
                                if (delegateCheckIfMarkerRevealed != null && qCond.markerToBeRevealed > 0 && readyForCompleting)
                                {
                                    // A marker of 0 or below means no marker is needed. A
                                    // karmaNeeded of exactly 0 skips the karma check, so negative
                                    // values are still checked.
                                    readyForCompleting = delegateCheckIfMarkerRevealed(qCond.markerToBeRevealed);
                                }

                                // ---

                                // Требуется достаточно карма
                                if (delegateCheckIfHasKarma != null && qCond.karmaNeeded != 0 && readyForCompleting)
                                {
                                    readyForCompleting = delegateCheckIfHasKarma(qCond.karmaNeeded);
                                }

                                // ---

                                // Выполнить квест, если все условия для этого выполнены
                                if (readyForCompleting)
                                {

                                    // Items are taken only for the condition that passed. For
                                    // example, with conditions [needs A and B, needs karma 10] and
                                    // a player holding only A, the first condition fails at B and
                                    // the second checks karma; if that passes, the quest completes
                                    // with nothing taken.
                                    if(delegateTakeItem!=null && qCond.items.Length > 0)
                                    {
                                        foreach (BIItem item in qCond.items)
                                        {
                                            delegateTakeItem(item);
                                        }
                                    }

                                    quests[i].status = QuestStatus.Complete;
                                    eventQuestDone.Invoke(quests[i].id);

                                    return true;
                                }


                            }

                            //---
                        }
                    }

                }
            }

            // Also returned when the id is not in the list, already Complete or not in dataBase.
            return false;
        }
    }

    // --- Структуры ---

    [System.Serializable]
    public class Quest
    {
        public int id = 0;
        public QuestStatus status = QuestStatus.notStarted;

        public string name;
        public string description;

        public EQuestType type;

        public bool autoComplete = false;

        public QuestReward rewardStart;
        public QuestReward rewardComplete;

        public QuestCondition[] conditions;

        /// <summary>
        /// this.rewardStart and this.rewardComplete must already exist, because their own CopyFrom
        /// fills them in place. The conditions, by contrast, are rebuilt as new QuestCondition
        /// objects instead of sharing q's.
        /// </summary>
        public void CopyFrom(Quest q)
        {
            this.id = q.id;
            this.status = q.status;
            this.name = q.name;
            this.description = q.description;
            this.type = q.type;
            this.autoComplete = q.autoComplete;
            this.rewardStart.CopyFrom(q.rewardStart);
            this.rewardComplete.CopyFrom(q.rewardComplete);

            this.conditions = new QuestCondition[q.conditions.Length];

            for (int i = 0; i< q.conditions.Length; i++)
            {
                this.conditions[i] = new QuestCondition();
                this.conditions[i].CopyFrom(q.conditions[i]);
            }
        }

        /// <summary>
        /// Applies a saved status only; id and every other field stay as they were.
        /// </summary>
        public void CopyFrom(QuestShort q)
        {
            this.status = q.status;
        }


    }


    [System.Serializable]
    public class QuestShort
    {
        public int id = 0;
        public QuestStatus status = QuestStatus.notStarted;
    }


    [System.Serializable]
    public class QuestReward
    {
        public int experience = 0;
        public int karma = 0;

        public int markerToReveal = 0;

        /// <summary>
        /// Выдать предметы в руки (или выбросить команду в инвентарь)
        /// </summary>
        public BIItem[] items;


        /// <summary>
        /// Each item becomes a new BIItem filled by CopyValuesFrom, so the copy's array is never
        /// the source's. r.items must not be null.
        /// </summary>
        public void CopyFrom(QuestReward r)
        {
            this.experience = r.experience;
            this.karma = r.karma;
            this.markerToReveal = r.markerToReveal;
            this.items = new BIItem[r.items.Length];

            for (int i = 0; i < r.items.Length; i++)
            {
                this.items[i] = new BIItem();
                this.items[i].CopyValuesFrom(r.items[i]);
            }
        }
    }



    [System.Serializable]
    public class QuestCondition
    {
        public bool isDone = false;

        public int markerToBeRevealed = 0;
        public int karmaNeeded = 0;


        public BIItem[] items;

        /// <summary>
        /// The same per-item copy as QuestReward.CopyFrom, applied to the condition's required
        /// items; c.items must not be null.
        /// </summary>
        public void CopyFrom(QuestCondition c)
        {
            this.isDone = c.isDone;
            this.markerToBeRevealed = c.markerToBeRevealed;
            this.karmaNeeded = c.karmaNeeded;
            this.items = new BIItem[c.items.Length];

            for (int i = 0; i < c.items.Length; i++)
            {
                this.items[i] = new BIItem();
                this.items[i].CopyValuesFrom(c.items[i]);
            }
        }
    }



    /// <summary>
    /// Created from the Assets create menu under Quests/DataBase. Player_Quests looks up its quests
    /// array by id.
    /// </summary>
    [CreateAssetMenu(menuName = "Quests/DataBase", fileName = "QuestDataBase", order = 1)]
    public class QuestDataBase : ScriptableObject
    {
        public Quest[] quests;
    }
}
