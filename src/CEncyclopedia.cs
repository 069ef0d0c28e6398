using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Статьи библиотеки: название (name) и текст (description) каждой статьи по её id на языках игры, как их
/// хранит таблица переводов. При включении выводит в uiEncyclopedia категории и их статьи.
/// </summary>
public class CEncyclopedia : BIItemCollectionTranslations
{
    public CUIEncyclopedia uiEncyclopedia;

    //id названий категорий (в этой же таблице) по порядку EEncyclopediaCategories.
    public int[] categoryNameIds;

    //Статьи в порядке вывода.
    public List<CEncyclopediaEntry> entries;

    void OnEnable()
    {
        // Rebuilt on every opening, so the names follow the current language.
        uiEncyclopedia.ClearAll();
        for (int i = 0; i < categoryNameIds.Length; i++)
        {
            uiEncyclopedia.AddGroupButton((EEncyclopediaCategories)i, GetNameText(categoryNameIds[i]));
        }
        foreach (CEncyclopediaEntry entry in entries)
        {
            uiEncyclopedia.AddSubButton(entry.category, GetNameText(entry.id), entry.id);
        }
    }

    public string GetNameText(int id)
    {
        return GetTranslationNameFor(id);
    }

    public string GetContentText(int id)
    {
        TextAutoTranslateParameters text = GetTranslationFor(id);
        return text != null ? text.description : string.Empty;
    }
}
