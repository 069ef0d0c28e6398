/*
 * Loads translations from a JSON text asset in Resources at Start and answers lookups by id in the
 * current language. JsonUtility parses the file into an array of entries, each with an id and one
 * string per language. Only RU and EN are kept, in a two-slot array per id with RU in slot 0 and
 * EN in slot 1; an empty string leaves its slot null. Both lookups scan the sets in order and
 * compare each entry's tag with LocalizationManager's current tag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable so JsonUtility can fill it; one entry per id with a string field per language.
/// </summary>
[System.Serializable]
public class JSONTranslationDataItem
{
    public int id = 0;
    public string EN = string.Empty;
    public string RU = string.Empty;
    public string ES = string.Empty;
    public string FR = string.Empty;
    public string DE = string.Empty;
}

[System.Serializable]
public class JSONTranslationsData
{
    /// <summary>
    /// JsonUtility fills this only when the JSON's top-level key matches the field name; otherwise
    /// it stays null, which Start reports as an error.
    /// </summary>
    public JSONTranslationDataItem[] translations;
}

public class CTranslationsDB : MonoBehaviour {
    
    public string translationsJsonFile;
    public List<BIItemCollectionTranslationsSet> setsOfTranslations;

    void Start () {
        // The path is relative to a Resources folder and given without the file extension.
        TextAsset textAssetToLoad = Resources.Load(translationsJsonFile) as TextAsset;
        if (textAssetToLoad == null)
        {
            Debug.LogError("cannot load resource file:" + translationsJsonFile);
            return;
        }

        string s = textAssetToLoad.ToString();

        JSONTranslationsData translationsData = null;
        translationsData = JsonUtility.FromJson<JSONTranslationsData>(s);

        if (translationsData.translations != null)
        {
            foreach (JSONTranslationDataItem item in translationsData.translations)
            {
                BIItemCollectionTranslationsSet newSetOfTranslations = new BIItemCollectionTranslationsSet();
                newSetOfTranslations.id = item.id;
             
                // Two slots: RU in index 0 and EN in index 1; languages with empty text stay null.
                newSetOfTranslations.translations = new TextAutoTranslateParameters[2];

                if (item.RU.Length > 0)
                {
                    TextAutoTranslateParameters newTranslation = new TextAutoTranslateParameters();
                    newTranslation.languageTag = TextAutoTranslateLanguageTag.RU;
                    newTranslation.name = item.RU;
                    newSetOfTranslations.translations[0] = newTranslation;
                }

                if (item.EN.Length > 0)
                {
                    TextAutoTranslateParameters newTranslation = new TextAutoTranslateParameters();
                    newTranslation.languageTag = TextAutoTranslateLanguageTag.EN;
                    newTranslation.name = item.EN;
                    newSetOfTranslations.translations[1] = newTranslation;
                }

                // Appended in file order, so lookups see earlier ids first.
                setsOfTranslations.Add(newSetOfTranslations);
            }
        }
        else
        {
            Debug.LogError("cannot load any translations from file:" + translationsJsonFile);
        }
    }
  
    /// <summary>
    /// Returns the first entry, across all sets with this id in list order, whose tag equals the
    /// current language; null if there is none.
    /// </summary>
    public TextAutoTranslateParameters GetTranslationFor(int id)
    {
        foreach (BIItemCollectionTranslationsSet translationSet in setsOfTranslations)
        {
            if (translationSet.id == id)
            {
                foreach (TextAutoTranslateParameters par in translationSet.translations)
                {
                    if (par != null && par.languageTag == CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage)
                    {
                        return par;
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Same search as GetTranslationFor, returning only the text, or an empty string when nothing
    /// matches.
    /// </summary>
    public string GetTranslationNameFor(int id)
    {
        foreach (BIItemCollectionTranslationsSet translationSet in setsOfTranslations)
        {
            if (translationSet.id == id)
            {
                foreach (TextAutoTranslateParameters par in translationSet.translations)
                {
                    if (par != null && par.languageTag == CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage)
                    {
                        return par.name;
                    }
                }
            }
        }
        return string.Empty;
    }
}
