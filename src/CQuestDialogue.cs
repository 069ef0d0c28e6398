/*
 * Loads a quest's dialogue data from a JSON TextAsset under Resources into the quest field,
 * picking a language subfolder from the current localization tag. JSONQuestDataItem is one
 * serializable dialogue entry: an id, a story text and six options, each with a precommand, story
 * and command string. CopyOnlyValuesFrom overlays one such entry onto another.
 */
using System;
using UnityEngine;
using CyneVik.Utils;

public class CQuestDialogue {
    // internals
    public JSONQuestData quest; // all the quest structure

    /// <summary>
    /// The argument is a Resources path without extension. Any "Quests/" is stripped and the
    /// language folder added: "Quests/intro" becomes "Quests/EN/intro" under EN and
    /// "Quests/RU/intro" under RU, while any other language tag loads the bare "intro". If no asset
    /// is found, an error is logged and quest keeps its old value.
    /// </summary>
    public void LoadFromJson(string json) {
        if (json.Contains("Quests"))
            json = json.Replace("Quests/", string.Empty);

        if (LocalizationManager.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.EN) {
            json = "Quests/EN/" + json;
        } else if (LocalizationManager.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.RU) {
            json = "Quests/RU/" + json;
        }
        TextAsset textAsset = Resources.Load(json) as TextAsset;
        if (textAsset == null) {
            Debug.LogError("cannot load resource file:" + json);
            return;
        }

        string s = textAsset.ToString();
        // Only the first load is wrapped in try/catch, which logs a parse failure and leaves quest
        // null. When quest already holds data, a parse exception passes to the caller.
        if (quest == null) {
            try {
                quest = JsonUtility.FromJson<JSONQuestData>(s);
            } catch (Exception error) {
                Debug.LogError("PARSING JSON ERROR: " + json + "   E:" + error.ToString());
            }
        } else {
            quest = JsonUtility.FromJson<JSONQuestData>(s);
        }
    }
}

[Serializable]
public class JSONQuestDataItem {
    public int id = -1; // the whole thing must be filled with quest ids, like in basic db - it is done so quest script can just issue id and then the whole data can be found easy enough
    public string story = String.Empty; // dialog text (without or before options)
    public string questType = String.Empty;

    public string option1precommand = String.Empty;
    public string option1story = String.Empty;
    public string option1command = String.Empty;

    public string option2precommand = String.Empty;
    public string option2story = String.Empty;
    public string option2command = String.Empty;

    public string option3precommand = String.Empty;
    public string option3story = String.Empty;
    public string option3command = String.Empty;

    public string option4precommand = String.Empty;
    public string option4story = String.Empty;
    public string option4command = String.Empty;

    public string option5precommand = String.Empty;
    public string option5story = String.Empty;
    public string option5command = String.Empty;

    public string option6precommand = String.Empty;
    public string option6story = String.Empty;
    public string option6command = String.Empty;

    public JSONQuestDataItem() {

    }

    /// <summary>
    /// id is always copied, even -1. Every text field is copied only when the source string is
    /// non-empty, so empty fields leave the current text in place. questType is not copied.
    /// </summary>
    public void CopyOnlyValuesFrom(JSONQuestDataItem from) {
        id = from.id;

        if (from.story.Length > 0)
            story = from.story;

        if (from.option1story.Length > 0)
            option1story = from.option1story;
        if (from.option1command.Length > 0)
            option1command = from.option1command;

        if (from.option2story.Length > 0)
            option2story = from.option2story;
        if (from.option2command.Length > 0)
            option2command = from.option2command;

        if (from.option3story.Length > 0)
            option3story = from.option3story;
        if (from.option3command.Length > 0)
            option3command = from.option3command;

        if (from.option4story.Length > 0)
            option4story = from.option4story;
        if (from.option4command.Length > 0)
            option4command = from.option4command;

        if (from.option5story.Length > 0)
            option5story = from.option5story;
        if (from.option5command.Length > 0)
            option5command = from.option5command;

        if (from.option6story.Length > 0)
            option6story = from.option6story;
        if (from.option6command.Length > 0)
            option6command = from.option6command;

        if (from.option1precommand.Length > 0)
            option1precommand = from.option1precommand;
        if (from.option2precommand.Length > 0)
            option2precommand = from.option2precommand;
        if (from.option3precommand.Length > 0)
            option3precommand = from.option3precommand;
        if (from.option4precommand.Length > 0)
            option4precommand = from.option4precommand;
        if (from.option5precommand.Length > 0)
            option5precommand = from.option5precommand;
        if (from.option6precommand.Length > 0)
            option6precommand = from.option6precommand;
    }
}
