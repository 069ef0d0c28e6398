/*
 * Keeps the player's quest state in three lists of CQuest objects: a catalogue (questsBase), the
 * active quests and the finished ones. AddQuest puts the catalogue object itself into
 * questsActive, so a change made through one list shows in the other. Quests enter through
 * AddQuest or ReloadActiveQuests and move to questsDone through QuestComplete. The IsQuest*
 * queries check progress, and IsQuestComplete also calls TakeItem on the player's inventories. New
 * quests wait in questsToShow and are shown one at a time by ShowQuestDialogue and
 * CloseQuestDialogue, which lock and unlock player input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;
using CyneVik.Utils;

public class CQuestDataBase : MonoBehaviour {
    // quest database - to serialize json
    public List<CQuest> questsBase;
    /// <summary>
    /// Entries added by AddQuest are the same objects as in questsBase, so edits such as the
    /// neededItems counts changed by InformItemPlaced also change the catalogue entry.
    /// </summary>
    public List<CQuest> questsActive; // active quests of player
    /// <summary>
    /// A repeatable quest keeps its entry here after being taken again, so one id can be in both
    /// questsActive and questsDone at once; dateTimeCompletion of these entries drives the repeat
    /// timers.
    /// </summary>
    public List<CQuest> questsDone; // done quests of player

    /// <summary>
    /// Reassigned in Awake from this GameObject's own component, so a value set in the inspector is
    /// replaced, with null if there is none.
    /// </summary>
    public BIItemCollectionTranslations translations;

    public GameObject uiQuestTable; // table with quest items - transform parent
    public GameObject prefabQuestItemButton; // prefab for item in the table

    public BISimpleSelectionInfo info;

    public GameObject uiNewQuestObject;
    public UnityEngine.UI.Text uiTextNewQuestName;
    public UnityEngine.UI.Text uiTextNewQuestDescription;

    // externals
    private GameObject player;
    private CPlayerInventory playerInventory;
    private CPlayerMovement playerMovement;
    [FMODUnity.EventRef]
    public string FMODEvent_new_quest_sound; // res/sounds/....
    FMOD.Studio.EventInstance FMODEventInstance_new_quest_sound;
    [FMODUnity.EventRef]
    public string FMODEvent_done_quest_sound; // res/sounds/....
    FMOD.Studio.EventInstance FMODEventInstance_done_quest_sound;

    private CGameManager gameManager;

    // internals
    private CQuest selectedQuest; // selected quest for marker
    /// <summary>
    /// First-in, first-out queue of quests waiting for the new-quest panel: ShowQuestDialogue shows
    /// and removes index 0, and CloseQuestDialogue schedules the next.
    /// </summary>
    private List<CQuest> questsToShow = new List<CQuest>();

    private void Awake() {
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
        player = GameObject.FindGameObjectWithTag("Player");
        playerInventory = player.GetComponent<CPlayerInventory>();
        playerMovement = player.GetComponent<CPlayerMovement>();

        // copy data from database to profile
        foreach (CQuest q in questsActive) {
            foreach (CQuest qq in questsBase) {
                // Only the first catalogue entry with a matching id is copied, and an active entry
                // with no match keeps its saved values. neededItems is an array, so afterwards the
                // active entry and the catalogue entry share one array, and counts changed through
                // either are seen by both.
                if (q.id == qq.id) {
                    q.name = qq.name;
                    q.neededItems = qq.neededItems;
                    q.rewardOnGo = qq.rewardOnGo;
                    q.type = qq.type;
                    q.description = qq.description;
                    break;
                }
            }
        }

        // sounds
        if (FMODEvent_new_quest_sound.Length > 0) {
            // The instance is created once here and reused by every later start() call. With an
            // empty path no instance exists, which is why QuestComplete checks isValid before
            // starting the done sound.
            FMODEventInstance_new_quest_sound = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_new_quest_sound);
        }
        if (FMODEvent_done_quest_sound.Length > 0) {
            FMODEventInstance_done_quest_sound = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_done_quest_sound);
        }

        // Assigned in Awake rather than Start because Start calls TranslateQuests, which returns
        // early when this component is missing.
        translations = GetComponent<BIItemCollectionTranslations>();
    }

    private void OnEnable() {
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
    }

    private void OnDestroy() {
        // Checked first so that teardown does not go through Instance once the localization
        // manager is gone.
        if (SmartLocalization.LanguageManager.HasInstance) {
            SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }

    /// <summary>
    /// Re-applies translated names and descriptions to all three lists whenever the language
    /// changes; the handler is subscribed in OnEnable.
    /// </summary>
    private void OnChangeLanguage(SmartLocalization.LanguageManager thislanguagemanager) {
        TranslateQuests();
    }

    private void Start() {
        TranslateQuests();
    }

    public void ClearLocationTiedQuests() {
        // Each list is walked backwards so RemoveAt does not shift entries that are still
        // unvisited. With [A tied, B tied], a forward walk would remove A at index 0, move B to
        // index 0 and then check index 1, skipping B.
        for (int i = questsBase.Count - 1; i >= 0; i--) {
            if (questsBase[i].locationTied)
                questsBase.RemoveAt(i);
        }

        for (int i = questsActive.Count - 1; i >= 0; i--) {
            if (questsActive[i].locationTied)
                questsActive.RemoveAt(i);
        }

        for (int i = questsDone.Count - 1; i >= 0; i--) {
            if (questsDone[i].locationTied)
                questsDone.RemoveAt(i);
        }
    }

    /// <summary>
    /// Overwrites name and description of every entry that has a translation for its id; entries
    /// without one keep their current text.
    /// </summary>
    public void TranslateQuests() {
        // from tables
        if (!translations)
            return;
        foreach (CQuest q in questsBase) {
            TextAutoTranslateParameters par = translations.GetTranslationFor(q.id);
            if (par != null) {
                q.name = par.name;
                q.description = par.description;
            }
        }

        foreach (CQuest q in questsActive) {
            TextAutoTranslateParameters par = translations.GetTranslationFor(q.id);
            if (par != null) {
                q.name = par.name;
                q.description = par.description;
            }
        }

        foreach (CQuest q in questsDone) {
            TextAutoTranslateParameters par = translations.GetTranslationFor(q.id);
            if (par != null) {
                q.name = par.name;
                q.description = par.description;
            }
        }
    }

    public void AddQuest(int id) {
        AddQuest(id, true);
    }

    /// <summary>
    /// Rejects the id if it is already active, or if it is done and not repeatable. A repeatable
    /// done quest can be taken again and also stays in questsDone. An id missing from questsBase
    /// does nothing. With showFlash false the quest is only added, with no marker and no dialogue.
    /// Unlike AddQuest(string) and ReloadActiveQuests, this path does not spawn questScript.
    /// </summary>
    public void AddQuest(int id, bool showFlash) {
        bool canBeAdded = true;
        foreach (CQuest q in questsActive) {
            if (q.id == id) {
                canBeAdded = false;
                break;
            }
        }

        foreach (CQuest q in questsDone) {
            if (q.id == id && !q.isRepeatable) {
                canBeAdded = false;
                break;
            }
        }

        if (canBeAdded) {
            CQuest quest = null;
            foreach (CQuest q in questsBase) {
                if (q.id == id) {
                    quest = q;
                    break;
                }
            }

            if (quest != null) {
                questsActive.Add(quest);
                if (gameManager.unseenUpdatesQuests) {
                    gameManager.unseenUpdatesQuests.UnseenAdded();
                }
                if (showFlash) {
                    gameManager.mapDrawer.RevealMarker(quest.markerToReveal);
                    gameManager.mapDrawer.MoveCustomQuestMarkerObjectToMarker(quest.markerToReveal);
                    // While the player is in a house, the custom quest marker that was just moved
                    // is hidden from the screen right away.
                    if (CGameManager.manager.dayNightCycle.isInHouse) {
                        CGameManager.manager.mapDrawer.HideCustomQuestMarkerOnScreen();
                    }

                    // Dialogues queue in questsToShow. Each coroutine shows the head of the queue
                    // unless one is shown, and CloseQuestDialogue chains the rest.
                    questsToShow.Add(quest);
                    StartCoroutine(ShowQuestDialogue(0.5f));
                }
            }
        }
    }

    /*
     *  load completed quests to table
     */
    public void LoadCompletedToTable() {
        // clear old quests from table
        foreach (Transform child in uiQuestTable.transform)
            GameObject.Destroy(child.gameObject);

        //load quests
        for (int i = 0; i < questsDone.Count; i++) {
            // Repeatable quests are left out here; LoadRepeatableToTable lists them together with
            // their remaining wait time.
            if (!questsDone[i].isRepeatable) {
                // Destroy only takes effect at the end of the frame, so the old rows still sit
                // under uiQuestTable while the new ones are created; the same holds in the other
                // two Load methods.
                GameObject g = Instantiate(prefabQuestItemButton, uiQuestTable.transform);
                CUIQuestButton b = g.GetComponent<CUIQuestButton>();
                if (b != null) {
                    b.questId = questsDone[i].id;
                    b.info = info;
                    b.infoText = questsDone[i].description;
                    b.SetName(questsDone[i].name);
                    b.quest = questsDone[i];
                    b.timeText.text = string.Empty;
                }
            }
        }
    }

    /*
     *  load active quests to table
     */
    public void LoadActiveToTable() {
        // clear old quests from table
        foreach (Transform child in uiQuestTable.transform)
            GameObject.Destroy(child.gameObject);

        // Lists every active quest in list order, including repeatable quests that were taken
        // again.
        for (int i = 0; i < questsActive.Count; i++) {
            GameObject g = Instantiate(prefabQuestItemButton, uiQuestTable.transform);
            CUIQuestButton b = g.GetComponent<CUIQuestButton>();
            if (b != null) {
                b.questId = questsActive[i].id;
                b.info = info;
                b.infoText = questsActive[i].description;
                b.SetName(questsActive[i].name);
                b.quest = questsActive[i];
                b.timeText.text = string.Empty;
            }
        }
    }

    /*
     *  load repeatable completed quests to table
     */
    public void LoadRepeatableToTable() {
        // clear old quests from table
        foreach (Transform child in uiQuestTable.transform)
            GameObject.Destroy(child.gameObject);

        //load quests
        for (int i = 0; i < questsDone.Count; i++) {
            if (questsDone[i].isRepeatable) {
                GameObject g = Instantiate(prefabQuestItemButton, uiQuestTable.transform);
                CUIQuestButton b = g.GetComponent<CUIQuestButton>();
                if (b != null) {
                    b.questId = questsDone[i].id;
                    b.info = info;
                    b.infoText = questsDone[i].description;
                    b.SetName(questsDone[i].name);
                    DateTime now = DateTime.Now;
                    // dateTimeCompletion holds a DateTime that QuestComplete encoded with
                    // JsonConvert.SerializeObject, so it is decoded the same way before the
                    // subtraction.
                    TimeSpan ts = now - JsonConvert.DeserializeObject<DateTime>(questsDone[i].dateTimeCompletion);
                    // Hours left until the quest can be repeated, clamped at zero. With
                    // hoursToRepeat 24 and completion 10.4 hours ago, the result is 13.6, shown by
                    // F0 as "14" followed by the text of translation entry 17. Completion 30 hours
                    // ago gives -6, which is clamped to 0.
                    double hoursLeft = questsDone[i].hoursToRepeat - ts.TotalHours;
                    if (hoursLeft <= 0) {
                        hoursLeft = 0;
                    }
                    b.timeText.text = hoursLeft.ToString("F0") + CGameManager.manager.translations.GetTranslationNameFor(17);
                    b.quest = questsDone[i];
                    // Each row is a fresh prefab instance, so only one of the two images is
                    // switched on here and neither is switched off.
                    if (hoursLeft > 0) {
                        b.lockedImage.SetActive(true);
                    } else {
                        b.unlockedImage.SetActive(true);
                    }
                }
            }
        }
    }

    /*
     *  this should be done only on loading game
     *  otherwise quest will be started again
     */
    public void ReloadActiveQuests() {
        // this will reload quest scripts for quests
        // done this way, because it is impossible to load component as json file on the fly
        foreach (CQuest q in questsActive) {
            // There is no break, so if several catalogue entries share an id, the last one's
            // questScript wins.
            foreach (CQuest qq in questsBase) {
                if (q.id == qq.id) {
                    q.questScript = qq.questScript;
                }
            }
        }

        // Every active quest reveals its marker and moves the custom marker, so the custom marker
        // ends up on the last active quest. Each questScript is spawned and started right away, so
        // calling this twice spawns and starts a second script object per quest.
        foreach (CQuest q in questsActive) {
            gameManager.mapDrawer.RevealMarker(q.markerToReveal);
            gameManager.mapDrawer.MoveCustomQuestMarkerObjectToMarker(q.markerToReveal);
            if (q.questScript) {
                q.questScriptSpawnedObject = Instantiate(q.questScript, transform);
                q.questScriptSpawnedObject.StartScript();
            }

            questsToShow.Add(q);
            // Each quest gets its own 2-second coroutine, and they all fire together. The first
            // one shows the head of questsToShow, and the others find the panel active and do
            // nothing. The remaining quests then appear one by one as the player closes the panel.
            StartCoroutine(ShowQuestDialogue(2.0f));
            if (gameManager.unseenUpdatesQuests) {
                gameManager.unseenUpdatesQuests.UnseenAdded();
            }
        }
    }

    /// <summary>
    /// Stricter than AddQuest(int): any id already in questsDone is rejected, repeatable or not,
    /// and a non-numeric string does nothing. When added, the quest reveals its marker, spawns and
    /// starts its questScript, and is queued for the panel with a 1-second delay.
    /// </summary>
    private void AddQuest(string questID) {
        int id = -1;
        if (Int32.TryParse(questID, out id)) {
            bool canBeAdded = true;
            foreach (CQuest q in questsActive) {
                if (q.id == id) {
                    canBeAdded = false;
                    break;
                }
            }

            foreach (CQuest q in questsDone) {
                if (q.id == id) {
                    canBeAdded = false;
                    break;
                }
            }

            if (canBeAdded) {
                foreach (CQuest q in questsBase) {
                    if (q.id == id && !IsQuestActive(id)) {
                        gameManager.mapDrawer.RevealMarker(q.markerToReveal);
                        gameManager.mapDrawer.MoveCustomQuestMarkerObjectToMarker(q.markerToReveal);
                        questsActive.Add(q);
                        if (q.questScript) {
                            q.questScriptSpawnedObject = Instantiate(q.questScript, transform);
                            q.questScriptSpawnedObject.StartScript();
                        }

                        questsToShow.Add(q);
                        StartCoroutine(ShowQuestDialogue(1.0f));
                        if (gameManager.unseenUpdatesQuests) {
                            gameManager.unseenUpdatesQuests.UnseenAdded();
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Active and done quests can be selected. An unknown id leaves the previous selection unchanged.
    /// </summary>
    public void SelectQuest(int id) {
        // The loop does not stop at a match, and done entries come after active ones. So for a
        // repeatable quest that is both active and done, the questsDone entry is the one selected.
        foreach (CQuest q in questsActive.Concat(questsDone)) {
            if (q.id == id)
                selectedQuest = q;
        }
    }

    /// <summary>
    /// pos must be a valid index into neededItems of every matching entry, or the write throws. All
    /// three lists are written because the same id may be held by different objects in each, for
    /// example saved active entries that Awake refreshed.
    /// </summary>
    public void UpdateQuestItemToGet(int questId, int pos, int resource, int count) {
        foreach (CQuest q in questsActive) {
            if (q.id == questId) {
                q.neededItems[pos].id = resource;
                q.neededItems[pos].count = count;
            }
        }
        foreach (CQuest q in questsBase) {
            if (q.id == questId) {
                q.neededItems[pos].id = resource;
                q.neededItems[pos].count = count;
            }
        }
        foreach (CQuest q in questsDone) {
            if (q.id == questId) {
                q.neededItems[pos].id = resource;
                q.neededItems[pos].count = count;
            }
        }
    }

    /// <summary>
    /// Adds the catalogue entry to questsDone without touching questsActive, rewards or timestamps.
    /// It does not check for an existing entry, so calling it twice for one id adds the id twice.
    /// An unknown id does nothing.
    /// </summary>
    public void QuestDone(int id) {
        foreach (CQuest q in questsBase) {
            if (q.id == id) {
                questsDone.Add(q);
                break;
            }
        }
    }

    public void QuestUndone(int id) {
        foreach (CQuest q in questsActive) {
            if (q.id == id) {
                // The break right after Remove matters, because continuing a foreach over a list
                // that was just changed throws InvalidOperationException.
                questsActive.Remove(q);
                break;
            }
        }

        foreach (CQuest q in questsDone) {
            if (q.id == id) {
                questsDone.Remove(q);
                break;
            }
        }
    }

    /// <summary>
    /// SelectQuest must have set selectedQuest first. If IsQuestCouldBeComplete reports the quest
    /// can be handed in, the map reveals and focuses markerToReturn and leaves the custom marker
    /// where it is. Otherwise it reveals markerToReveal, moves the custom marker there and focuses
    /// on it. Done quests take the first branch, because IsQuestCouldBeComplete returns true for
    /// ids that are not in questsActive.
    /// </summary>
    public void ShowSelectedQuestOnMap() {
        gameManager.playerInventory.OpenMap(true);
        if (CGameManager.manager.questDataBase.IsQuestCouldBeComplete(selectedQuest.id)) {
            gameManager.mapDrawer.RevealMarker(selectedQuest.markerToReturn);
            gameManager.mapDrawer.ShowCustomQuestMarkerOnScreen();
            gameManager.mapDrawer.FocusViewOnMarker(selectedQuest.markerToReturn);
        } else {
            gameManager.mapDrawer.RevealMarker(selectedQuest.markerToReveal);
            gameManager.mapDrawer.ShowCustomQuestMarkerOnScreen();
            gameManager.mapDrawer.MoveCustomQuestMarkerObjectToMarker(selectedQuest.markerToReveal);
            gameManager.mapDrawer.FocusViewOnMarker(selectedQuest.markerToReveal);
        }
    }

    public bool IsQuestActive(int id) {
        foreach (CQuest q in questsActive) {
            if (q.id == id)
                return true;
        }

        return false;
    }

    public bool IsQuestActiveOrComplete(int id) {
        // -1 stands for no quest and is never reported as active or done.
        if (id == -1)
            return false;

        foreach (CQuest q in questsActive) {
            if (q.id == id)
                return true;
        }

        foreach (CQuest q in questsDone) {
            if (q.id == id)
                return true;
        }

        return false;
    }

    public void PlayerInventoryUpdated() {

    }

    /// <summary>
    /// Returns true when the id has never been completed. Otherwise it compares the hours since
    /// completion with hoursToRepeat, strictly: with hoursToRepeat 24, 24.5 hours gives true and
    /// exactly 24 gives false. Only the first questsDone entry with the id is checked.
    /// </summary>
    public bool CheckIfCompletedQuestTimePassedDay(int id) {
        int count = questsDone.Count;
        for (int i = 0; i < count; i++) {
            if (questsDone[i].id == id) {
                DateTime now = DateTime.Now;
                TimeSpan ts = now - JsonConvert.DeserializeObject<DateTime>(questsDone[i].dateTimeCompletion);
                if (ts.TotalHours > questsDone[i].hoursToRepeat) { // day passed for steamroller
                    return true;
                }

                return false;
            }
        }

        return true;
    }

    public void QuestComplete(int id) {
        QuestComplete(id, true);
    }

    /// <summary>
    /// An active quest gets a completion timestamp and leaves questsActive. If it is not yet in
    /// questsDone, it is added and rewarded with the splash, experience and an optional save; if it
    /// already is, only the done entry's timestamp changes. A non-repeatable quest that is neither
    /// active nor done is added from the catalogue and rewarded. The done sound plays whenever
    /// showSplash is set, even if nothing changed.
    /// </summary>
    public void QuestComplete(int id, bool showSplash) {
        if (id == -1)
            return;

        bool repeatable = false;
        for (int i = 0; i < questsBase.Count; i++) {
            if (questsBase[i].id == id) {
                repeatable = questsBase[i].isRepeatable;
                break;
            }
        }

        bool questFoundInActive = false;

        for (int i = 0; i < questsActive.Count; i++) {
            if (questsActive[i].id == id) {
                questFoundInActive = true;
                questsActive[i].dateTimeCompletion = JsonConvert.SerializeObject(DateTime.Now);
                bool found = false;
                for (int j = 0; j < questsDone.Count; j++) {
                    if (questsDone[j].id == id) {
                        // Example: a repeatable quest completed once is in questsDone. If it is
                        // taken again through AddQuest and completed again, it reaches this line,
                        // so only its timestamp moves and no experience is granted a second time.
                        questsDone[j].dateTimeCompletion = questsActive[i].dateTimeCompletion;
                        found = true;
                        break;
                    }
                }

                if (!found) {
                    questsDone.Add(questsActive[i]);

                    // The splash is skipped for quest names of one character or less.
                    if (showSplash && CGameManager.manager.uiQuestCompletedObject && questsActive[i].name.Length > 1) {
                        CGameManager.manager.uiQuestCompletedObject.SetActive(true);
                        CGameManager.manager.uiQuestCompletedTextName.text = questsActive[i].name;
                        if (!questsActive[i].isRepeatable) {
                            CGameManager.manager.uiQuestCompletedTextHeader.text = CGameManager.manager.translations.GetTranslationNameFor(24);
                        } else {
                            CGameManager.manager.uiQuestCompletedTextHeader.text = CGameManager.manager.translations.GetTranslationNameFor(25);
                        }
                    }
                    // Experience comes from the active entry when it is positive, otherwise from
                    // the first catalogue entry with the same id, and only if that value is
                    // positive.
                    if (questsActive[i].expirienceForCompletion > 0) {
                        CGameManager.manager.playerInventory.AddExperienceReward(questsActive[i].expirienceForCompletion, true);
                    } else {
                        for (int j = 0; j < questsBase.Count; j++) {
                            if (questsBase[j].id == questsActive[i].id) {
                                if (questsBase[j].expirienceForCompletion > 0) {
                                    CGameManager.manager.playerInventory.AddExperienceReward(questsBase[j].expirienceForCompletion, true);
                                }
                                break;
                            }
                        }
                    }
                    if (questsActive[i].isAutoSaveNeeded)
                        CGameManager.manager.world.SaveGame();
                }

                // Removing by index works here because the loop breaks right after, so no shifted
                // index is visited.
                questsActive.RemoveAt(i);

                break;
            }
        }

        // A repeatable quest that is not active only has the timestamp of its done entry
        // refreshed, with no rewards. If it has never been done, nothing is recorded.
        if (repeatable && !questFoundInActive) {
            for (int i = 0; i < questsDone.Count; i++) {
                if (questsDone[i].id == id) {
                    questsDone[i].dateTimeCompletion = JsonConvert.SerializeObject(DateTime.Now);
                    break;
                }
            }
        } else {
            // Completing a quest that was never taken adds the catalogue entry directly and grants
            // its rewards; a quest already done is not completed again.
            if (!questFoundInActive && !IsQuestDone(id)) {
                foreach (CQuest q in questsBase) {
                    if (q.id == id) {
                        if (!questsDone.Contains(q))
                            questsDone.Add(q);

                        if (showSplash && CGameManager.manager.uiQuestCompletedObject && q.name.Length > 1) {
                            CGameManager.manager.uiQuestCompletedObject.SetActive(true);
                            CGameManager.manager.uiQuestCompletedTextName.text = q.name;
                            if (!q.isRepeatable) {
                                CGameManager.manager.uiQuestCompletedTextHeader.text = CGameManager.manager.translations.GetTranslationNameFor(24);
                            } else {
                                CGameManager.manager.uiQuestCompletedTextHeader.text = CGameManager.manager.translations.GetTranslationNameFor(25);
                            }
                        }
                        if (q.expirienceForCompletion > 0) {
                            CGameManager.manager.playerInventory.AddExperienceReward(q.expirienceForCompletion, true);
                        }
                        if (q.isAutoSaveNeeded)
                            CGameManager.manager.world.SaveGame();
                        break;
                    }
                }
            }
        }

        if (showSplash) {
            if (FMODEventInstance_done_quest_sound.isValid()) {
                FMODEventInstance_done_quest_sound.start();
            }
        }

        // Quest id 9 also sets a PlayerPrefsX integer flag, which is written again on every
        // completion call with that id.
        if (id == 9) {
            PlayerPrefsX.SetInt("QuesMaintLineDone", 1);
        }
    }

    public bool IsQuestDone(int id) {
        int count = questsDone.Count;
        for (int i = 0; i < count; i++) {
            if (questsDone[i].id == id) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Works like IsQuestCouldBeComplete, but for a get quest that has every needed item it also
    /// calls TakeItem for each item, so it is not a side-effect-free check. Ids that are neither
    /// active nor repeatable and done give false, and so does -1.
    /// </summary>
    public bool IsQuestComplete(int id) {
        if (id == -1)
            return false;

        CQuest quest = null;

        bool repeatable = false;

        int count = questsBase.Count;
        for (int i = 0; i < count; i++) {
            if (questsBase[i].id == id) {
                repeatable = questsBase[i].isRepeatable;
                break;
            }
        }

        bool questFoundInActive = false;

        count = questsActive.Count;
        for (int i = 0; i < count; i++) {
            if (questsActive[i].id == id) {
                questFoundInActive = true;
                quest = questsActive[i];

                bool hasAll = true;

                // For a get quest, an item counts as present if any of the three inventories
                // reports it. When all items are present, TakeItem is called on the first of
                // backpack, quickbar and quest inventory that has each one. A get quest with no
                // needed items, or any type not handled below, leaves hasAll true and returns
                // true.
                if (quest.type == EQuestType.get && quest.neededItems != null && quest.neededItems.Length > 0) {
                    for (int j = 0; j < quest.neededItems.Length; j++) {
                        if (playerInventory.inventoryBackpack.CheckIfHasItem(quest.neededItems[j]) ||
                        playerInventory.inventoryQuickbar.CheckIfHasItem(quest.neededItems[j]) ||
                        playerInventory.inventoryQuest.CheckIfHasItem(quest.neededItems[j])) {

                        } else {
                            hasAll = false;
                        }
                    }

                    if (hasAll) {
                        for (int j = 0; j < quest.neededItems.Length; j++) {
                            if (!playerInventory.inventoryBackpack.CheckIfHasItem(quest.neededItems[j])) {
                                if (!playerInventory.inventoryQuickbar.CheckIfHasItem(quest.neededItems[j])) {
                                    if (playerInventory.inventoryQuest.CheckIfHasItem(quest.neededItems[j])) {
                                        playerInventory.inventoryQuest.TakeItem(quest.neededItems[j], 0);
                                    }
                                } else {
                                    playerInventory.inventoryQuickbar.TakeItem(quest.neededItems[j], 0);
                                }
                            } else {
                                playerInventory.inventoryBackpack.TakeItem(quest.neededItems[j], 0);
                            }
                        }
                    }
                } else if (quest.type == EQuestType.kill) {
                    // A kill quest counts as complete when its target compares as null in Unity,
                    // as a destroyed object does, or when the target's health is 0 or less.
                    if (!quest.objectToKill || quest.objectToKill.parameters.health <= 0)
                        return true;
                    return false;
                } else if (quest.type == EQuestType.kill_zombies) {
                    if (quest.killedCounter <= 0)
                        return true;
                    return false;
                }

                return hasAll;
            }
        }

        // A repeatable quest that is not active is judged from its questsDone entry, with the same
        // rules and the same TakeItem calls.
        if (repeatable && !questFoundInActive) {
            count = questsDone.Count;
            for (int i = 0; i < count; i++) {
                if (questsDone[i].id == id) {
                    quest = questsDone[i];

                    bool hasAll = true;

                    if (quest.type == EQuestType.get && quest.neededItems != null && quest.neededItems.Length > 0) {
                        for (int j = 0; j < quest.neededItems.Length; j++) {
                            if (playerInventory.inventoryBackpack.CheckIfHasItem(quest.neededItems[j]) ||
                            playerInventory.inventoryQuickbar.CheckIfHasItem(quest.neededItems[j]) ||
                            playerInventory.inventoryQuest.CheckIfHasItem(quest.neededItems[j])) {

                            } else {
                                hasAll = false;
                            }
                        }

                        if (hasAll) {
                            for (int j = 0; j < quest.neededItems.Length; j++) {
                                if (!playerInventory.inventoryBackpack.CheckIfHasItem(quest.neededItems[j])) {
                                    if (!playerInventory.inventoryQuickbar.CheckIfHasItem(quest.neededItems[j])) {
                                        if (playerInventory.inventoryQuest.CheckIfHasItem(quest.neededItems[j])) {
                                            playerInventory.inventoryQuest.TakeItem(quest.neededItems[j], 0);
                                        }
                                    } else {
                                        playerInventory.inventoryQuickbar.TakeItem(quest.neededItems[j], 0);
                                    }
                                } else {
                                    playerInventory.inventoryBackpack.TakeItem(quest.neededItems[j], 0);
                                }
                            }
                        }
                    } else if (quest.type == EQuestType.kill) {
                        if (!quest.objectToKill || quest.objectToKill.parameters.health <= 0)
                            return true;
                        return false;
                    } else if (quest.type == EQuestType.kill_zombies) {
                        if (quest.killedCounter <= 0)
                            return true;
                        return false;
                    }

                    return hasAll;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Makes no TakeItem calls. Returns true for any id not in questsActive, whether done or
    /// unknown. For an active quest it returns true only in three cases: a get quest with all its
    /// items, a kill quest whose target is gone or dead, or a kill_zombies quest with killedCounter
    /// at 0 or below. A get quest without needed items, or any other type, gives false here but
    /// true in IsQuestComplete.
    /// </summary>
    public bool IsQuestCouldBeComplete(int id) {
        if (id == -1)
            return false;

        CQuest quest = null;
        int count = questsActive.Count;
        for (int i = 0; i < count; i++) {
            if (questsActive[i].id == id) {
                quest = questsActive[i];

                bool hasAll = true;

                if (quest.type == EQuestType.get && quest.neededItems != null && quest.neededItems.Length > 0) {
                    for (int j = 0; j < quest.neededItems.Length; j++) {
                        if (playerInventory.inventoryBackpack.CheckIfHasItem(quest.neededItems[j]) ||
                        playerInventory.inventoryQuickbar.CheckIfHasItem(quest.neededItems[j]) ||
                        playerInventory.inventoryQuest.CheckIfHasItem(quest.neededItems[j])) {

                        } else {
                            hasAll = false;
                        }
                    }

                    if (hasAll)
                        return true;
                } else if (quest.type == EQuestType.kill) {
                    if (!quest.objectToKill || quest.objectToKill.parameters.health <= 0)
                        return true;
                    return false;
                } else if (quest.type == EQuestType.kill_zombies) {
                    if (quest.killedCounter <= 0)
                        return true;
                    return false;
                }
                return false;
            }
        }

        return true;
    }

    /*
     * will not work, because one has to go look for the player to complete
     * the quest
     */
    public void CheckQuestCompletion() {
    }

    /// <summary>
    /// Shows the new-quest panel with the given text after the delay, without the queue or the
    /// input locks that ShowQuestDialogue uses.
    /// </summary>
    private IEnumerator ShowQuestAddedDialogue(float time, string name, string description) {
        yield return new WaitForSeconds(time);
        FMODEventInstance_new_quest_sound.start();
        uiNewQuestObject.SetActive(true);
        uiTextNewQuestName.text = name;
        uiTextNewQuestDescription.text = description;
    }

    /// <summary>
    /// Each coroutine shows at most one queued quest. If the queue was emptied in the meantime, it
    /// does nothing and locks nothing; while a quest is shown, the queue waits for CloseQuestDialogue.
    /// </summary>
    private IEnumerator ShowQuestDialogue(float time) {
        yield return new WaitForSeconds(time);

        // Example: two quests added in one frame start two coroutines. After 0.5 s the first shows
        // quest A and removes it, and the second finds the panel active and does nothing. B stays
        // in the queue until CloseQuestDialogue starts another coroutine.
        if (questsToShow.Count > 0 && !uiNewQuestObject.activeSelf) {
            gameManager.playerInteraction.LockMouseRaycast(true);
            gameManager.playerInteraction.LockActions(true);
            gameManager.playerInteraction.LockMouse(true);
            FMODEventInstance_new_quest_sound.start();
            uiNewQuestObject.SetActive(true);
            uiTextNewQuestName.text = questsToShow[0].name;
            uiTextNewQuestDescription.text = questsToShow[0].description;
            questsToShow.RemoveAt(0);
        }
    }

    public void CloseQuestDialogue() {
        uiNewQuestObject.SetActive(false);

        // Input stays locked between chained dialogues and is released only once the queue is
        // empty.
        if (questsToShow.Count > 0) {
            StartCoroutine(ShowQuestDialogue(1.0f));
        } else {
            gameManager.playerInteraction.LockMouseRaycast(false);
            gameManager.playerInteraction.LockActions(false);
            gameManager.playerInteraction.LockMouse(false);
        }
    }

    /// <summary>
    /// Only place-type quests whose first needed item matches are counted. A count of 1 completes
    /// the quest and higher counts are decremented, so a count of 3 takes three placements. A count
    /// of 0 drops to -1, is clamped back to 0 and never reaches 1, so that quest is not completed
    /// here. The count lives in the neededItems array, which the active entry shares with its
    /// catalogue entry.
    /// </summary>
    public void InformItemPlaced(int itemID) {
        for (int i = 0; i < questsActive.Count; i++) {
            if (questsActive[i].type == EQuestType.place &&
                questsActive[i].neededItems.Length > 0) {
                if (questsActive[i].neededItems[0].id == itemID && questsActive[i].neededItems[0].count == 1) {
                    QuestComplete(questsActive[i].id);
                    // Returns here because QuestComplete removed this entry from questsActive,
                    // which shifts later indices; quests after it get no decrement from this
                    // event.
                    return;
                } else if (questsActive[i].neededItems[0].id == itemID) {
                    questsActive[i].neededItems[0].count--;
                    if (questsActive[i].neededItems[0].count < 0) {
                        questsActive[i].neededItems[0].count = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts kills the same way InformItemPlaced counts placements, for kill-type quests, matching
    /// the killed id against neededItems[0].id. IsQuestComplete judges kill quests by objectToKill,
    /// not by these counts.
    /// </summary>
    public void InformKill(int id) {
        for (int i = 0; i < questsActive.Count; i++) {
            if (questsActive[i].type == EQuestType.kill &&
                questsActive[i].neededItems.Length > 0) {
                if (questsActive[i].neededItems[0].id == id && questsActive[i].neededItems[0].count == 1) {
                    QuestComplete(questsActive[i].id);
                    return;
                } else if (questsActive[i].neededItems[0].id == id) {
                    questsActive[i].neededItems[0].count--;
                    if (questsActive[i].neededItems[0].count < 0) {
                        questsActive[i].neededItems[0].count = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Decrements every active kill_zombies quest, clamped at 0. Nothing is completed here;
    /// IsQuestComplete treats a counter at 0 or below as done.
    /// </summary>
    public void InformKillZombie() {
        for (int i = 0; i < questsActive.Count; i++) {
            if (questsActive[i].type == EQuestType.kill_zombies) {
                questsActive[i].killedCounter--;
                if (questsActive[i].killedCounter < 0) {
                    questsActive[i].killedCounter = 0;
                }
            }
        }
    }

    /*
     *  usually after death we cannot end the dialogue normally all close navigation
     *  to avoid locked cursor or menu - we see if the quest dialogue is active
     *  and the script is NOT running - means it is ended - so we issue close command
     */
    public void TryEndCurrentDialogue() {
        if (CGameManager.manager.currentQuestDialogueBase && CGameManager.manager.uiQuestDialogue.activeInHierarchy) {
            CGameManager.manager.currentQuestDialogueBase.TryToCloseDialogue();
        }
    }

    /// <summary>
    /// Adds experience for every questsDone entry, using the catalogue value even when it is zero,
    /// through playerStats.AddExperience rather than the inventory reward used in QuestComplete.
    /// Each call adds all of it again, and a quest listed twice in questsDone counts twice.
    /// </summary>
    public void ReaddExperienceForCompletedQuests() {
        for (int i = 0; i < questsDone.Count; i++) {
            for (int j = 0; j < questsBase.Count; j++) {
                if (questsDone[i].id == questsBase[j].id) {
                    CGameManager.manager.playerStats.AddExperience(questsBase[j].expirienceForCompletion);
                    break;
                }
            }
        }
    }
}
