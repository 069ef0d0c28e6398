/*
 * Looks up per-language item texts: each set pairs an item id with entries tagged by language, and
 * the entry matching the localization manager's current tag is chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using CyneVik.Utils;

public class BIItemCollectionTranslations : MonoBehaviour
{
    public List<BIItemCollectionTranslationsSet> setsOfTranslations;

    /// <summary>
    /// Checks sets in list order and returns the first entry whose tag matches; a set with the id
    /// but no matching tag is passed over, so a later set with the same id can still answer. Null
    /// when nothing matches.
    /// </summary>
    public TextAutoTranslateParameters GetTranslationFor(int id)
    {
        foreach (var set in setsOfTranslations) if (set.id == id)
        {
            foreach (var translation in set.translations) if (translation.languageTag == LocalizationManager.Instance.CurrentTagLanguage)
                {
                    return translation;
                }
        }
        return null;
    }
    public string GetTranslationNameFor(int id)
    {
        foreach (var set in setsOfTranslations) if (set.id == id)
            {
                foreach (var translation in set.translations) if (translation.languageTag == LocalizationManager.Instance.CurrentTagLanguage)
                    {
                        return translation.name;
                    }
            }
        return string.Empty;
    }
}

[System.Serializable]
public class BIItemCollectionTranslationsSet
{
    public int id;
    public TextAutoTranslateParameters[] translations;
}

[System.Serializable]
public class TextAutoTranslateParameters
{
    public TextAutoTranslateLanguageTag languageTag;

    public string name;
    public string description;
}
