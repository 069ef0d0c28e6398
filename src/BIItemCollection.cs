/*
 * Holds the game's item definitions in eight category arrays and answers lookups by id. On Awake
 * the arrays can be replaced by copies of records parsed from a JSON text resource; each recipe
 * then takes its name and texts from the item it crafts. Start and every language change rewrite
 * names and descriptions from the translations component, keyed by id, or by idCraft for recipes.
 * Lookups scan the categories in a fixed order, pickable first and currency last, and stop at the
 * first match, so an id repeated across categories resolves to the earlier category. A list of
 * researched ids is kept alongside.
 */
using UnityEngine;
using SmartLocalization;
using System.Collections.Generic;

public class BIItemCollection : MonoBehaviour
{
    /// <summary>
    /// Source of per-id texts; when it is unset, TranslateItems and UpdateLocalization change
    /// nothing.
    /// </summary>
    public BIItemCollectionTranslations itemsTranslations;

    /// <summary>
    /// When true, Awake tries to replace the inspector arrays with data from the resource named by
    /// gameDataFileName.
    /// </summary>
    public bool loadFromJsonFile;

    /// <summary>
    /// Passed to Resources.Load, so it is a path under a Resources folder, given without the file
    /// extension.
    /// </summary>
    public string gameDataFileName;

    [Header("Коллекции итемов:")]
    public string jsonFileForUpdate;
    public BIItem[] pickableCollection;
    public BIItem[] weaponsCollection;
    public BIItem[] structuresCollection;
    public BIItem[] recipesCollection;
    public BIItem[] questItemsCollection;
    public BIItem[] petItemsCollection;
    public BIItem[] clothesItemsCollection;
    public BIItem[] currencyItemsCollection;

    /// <summary>
    /// Last parsed JSON data, written by LoadFromJSON and UpdateDataFromJSON; Awake copies from it
    /// only right after LoadFromJSON reports success.
    /// </summary>
    JItemsData loadedData;
    /// <summary>
    /// Scratch loop bound shared by several methods; it holds the length of whichever array was
    /// scanned last and carries no meaning between calls.
    /// </summary>
    int CollectionLength = 0;

    /// <summary>
    /// Ids marked as researched; ResearchID appends an id only when it is not already present.
    /// </summary>
    public List<int> researchedIDs;

    /// <summary>
    /// Unity calls this after Awake, so the handler is attached only once the collections have been
    /// built.
    /// </summary>
    private void OnEnable()
    {
        // Removed first, so that enabling again does not add a second handler.
        LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
    }

    /// <summary>
    /// HasInstance is checked first so teardown does not go through Instance when no language
    /// manager exists.
    /// </summary>
    private void OnDestroy()
    {
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }

    /// <summary>
    /// Re-runs the full translation so the stored items follow the new language; items already
    /// copied out through FillItemParameters are separate objects and need UpdateLocalization.
    /// </summary>
    void OnChangeLanguage(LanguageManager thislanguagemanager)
    {
        TranslateItems();
    }

    /// <summary>
    /// Runs after Awake, so it sees the final arrays and overwrites the recipe texts Awake copied
    /// wherever a translation exists.
    /// </summary>
    void Start()
    {
        TranslateItems();
    }

    public void Awake()
    {
        // If the flag is off or loading fails, the arrays set in the inspector stay in use.
        if (loadFromJsonFile)
        {
            if (LoadFromJSON())
            {
                // Each category is rebuilt from fresh BIItem objects filled from the parsed
                // records, so array lengths follow the JSON, not the inspector; the same pattern
                // repeats for all eight categories.
                pickableCollection = new BIItem[loadedData.pickableCollection.Length];
                for (int i = 0; i < loadedData.pickableCollection.Length; i++)
                {
                    pickableCollection[i] = new BIItem();
                    pickableCollection[i].CopyValuesFrom(loadedData.pickableCollection[i]);
                }

                weaponsCollection = new BIItem[loadedData.weaponsCollection.Length];
                for (int i = 0; i < loadedData.weaponsCollection.Length; i++)
                {
                    weaponsCollection[i] = new BIItem();
                    weaponsCollection[i].CopyValuesFrom(loadedData.weaponsCollection[i]);
                }

                structuresCollection = new BIItem[loadedData.structuresCollection.Length];
                for (int i = 0; i < loadedData.structuresCollection.Length; i++)
                {
                    structuresCollection[i] = new BIItem();
                    structuresCollection[i].CopyValuesFrom(loadedData.structuresCollection[i]);
                }

                recipesCollection = new BIItem[loadedData.recipesCollection.Length];
                for (int i = 0; i < loadedData.recipesCollection.Length; i++)
                {
                    recipesCollection[i] = new BIItem();
                    recipesCollection[i].CopyValuesFrom(loadedData.recipesCollection[i]);
                }

                questItemsCollection = new BIItem[loadedData.questItemsCollection.Length];
                for (int i = 0; i < loadedData.questItemsCollection.Length; i++)
                {
                    questItemsCollection[i] = new BIItem();
                    questItemsCollection[i].CopyValuesFrom(loadedData.questItemsCollection[i]);
                }

                petItemsCollection = new BIItem[loadedData.petItemsCollection.Length];
                for (int i = 0; i < loadedData.petItemsCollection.Length; i++)
                {
                    petItemsCollection[i] = new BIItem();
                    petItemsCollection[i].CopyValuesFrom(loadedData.petItemsCollection[i]);
                }
                
                clothesItemsCollection = new BIItem[loadedData.clothesItemsCollection.Length];
                for (int i = 0; i < loadedData.clothesItemsCollection.Length; i++)
                {
                    clothesItemsCollection[i] = new BIItem();
                    clothesItemsCollection[i].CopyValuesFrom(loadedData.clothesItemsCollection[i]);
                }

                currencyItemsCollection = new BIItem[loadedData.currencyItemsCollection.Length];
                for (int i = 0; i < loadedData.currencyItemsCollection.Length; i++)
                {
                    currencyItemsCollection[i] = new BIItem();
                    currencyItemsCollection[i].CopyValuesFrom(loadedData.currencyItemsCollection[i]);
                }
            }
        }

        // Runs for both JSON and inspector data. Each recipe looks up the item whose id equals its
        // idCraft across all categories and takes that item's name and texts. Example: a recipe
        // with idCraft 12 copies the texts of the first item with id 12 met in the search order.
        foreach (BIItem rec in recipesCollection)
        {
            BIItem it = GetItemById(rec.idCraft);
            rec.name = it.name;
            rec.localizedName = it.localizedName;
            rec.localizedDescription = it.localizedDescription;
            // Every recipe gets a stack limit of 1000, whatever value was loaded or set.
            rec.stackMaxSize = 1000;
        }
    }

    /// <summary>
    /// For each element of all eight arrays that has a translation in the current language, sets
    /// name and localizedName both to the translated name and the description to the translated
    /// text. Elements without a translation keep their current texts, so switching to a language
    /// with gaps leaves the previous language's text in place.
    /// </summary>
    public void TranslateItems()
    {
        if (itemsTranslations)
        {
            for (int i = 0; i < pickableCollection.Length; i++)
            {
                var translation = itemsTranslations.GetTranslationFor(pickableCollection[i].id);
                if (translation != null)
                {
                    pickableCollection[i].name = translation.name;
                    pickableCollection[i].localizedName = translation.name;
                    pickableCollection[i].localizedDescription = translation.description;
                }
            }
            for (int i = 0; i < weaponsCollection.Length; i++)
            {
                var translation = itemsTranslations.GetTranslationFor(weaponsCollection[i].id);
                if (translation != null)
                {
                    weaponsCollection[i].name = translation.name;
                    weaponsCollection[i].localizedName = translation.name;
                    weaponsCollection[i].localizedDescription = translation.description;
                }
            }
            for (int i = 0; i < structuresCollection.Length; i++)
            {
                var translation = itemsTranslations.GetTranslationFor(structuresCollection[i].id);
                if (translation != null)
                {
                    structuresCollection[i].name = translation.name;
                    structuresCollection[i].localizedName = translation.name;
                    structuresCollection[i].localizedDescription = translation.description;
                }
            }
            for (int i = 0; i < recipesCollection.Length; i++)
            {
                // Recipes are keyed by idCraft, the produced item's id, so a recipe shows the same
                // text as the item it yields.
                var translation = itemsTranslations.GetTranslationFor(recipesCollection[i].idCraft);
                if (translation != null)
                {
                    recipesCollection[i].name = translation.name;
                    recipesCollection[i].localizedName = translation.name;
                    recipesCollection[i].localizedDescription = translation.description;
                }
            }
            for (int i = 0; i < questItemsCollection.Length; i++)
            {
                var translation = itemsTranslations.GetTranslationFor(questItemsCollection[i].id);
                if (translation != null)
                {
                    questItemsCollection[i].name = translation.name;
                    questItemsCollection[i].localizedName = translation.name;
                    questItemsCollection[i].localizedDescription = translation.description;
                }
            }
            for (int i = 0; i < petItemsCollection.Length; i++)
            {
                var translation = itemsTranslations.GetTranslationFor(petItemsCollection[i].id);
                if (translation != null)
                {
                    petItemsCollection[i].name = translation.name;
                    petItemsCollection[i].localizedName = translation.name;
                    petItemsCollection[i].localizedDescription = translation.description;
                }
            }
            CollectionLength = clothesItemsCollection.Length;
            for (int i = 0; i < CollectionLength; i++)
            {
                var translation = itemsTranslations.GetTranslationFor(clothesItemsCollection[i].id);
                if (translation != null)
                {
                    clothesItemsCollection[i].name = translation.name;
                    clothesItemsCollection[i].localizedName = translation.name;
                    clothesItemsCollection[i].localizedDescription = translation.description;
                }
            }
            CollectionLength = currencyItemsCollection.Length;
            for (int i = 0; i < CollectionLength; i++)
            {
                var translation = itemsTranslations.GetTranslationFor(currencyItemsCollection[i].id);
                if (translation != null)
                {
                    currencyItemsCollection[i].name = translation.name;
                    currencyItemsCollection[i].localizedName = translation.name;
                    currencyItemsCollection[i].localizedDescription = translation.description;
                }
            }
        }
    }

    /// <summary>
    /// Copies the first definition with the given id into the caller's item, searching in the same
    /// category order as GetItemById; returns false and leaves the item untouched when no id
    /// matches. Recipes are matched here by their own id, not idCraft.
    /// </summary>
    public bool FillItemParameters(int id, BIItem item)
    {
        int i;
        CollectionLength = pickableCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (pickableCollection[i].id == id)
            {
                item.CopyValuesFrom(pickableCollection[i]);
                return true;
            }
        }

        CollectionLength = weaponsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (weaponsCollection[i].id == id)
            {
                item.CopyValuesFrom(weaponsCollection[i]);
                // Only weapons get this step: a weapon filled this way starts with
                // durabilityCurrent equal to its durability.
                item.durabilityCurrent = item.durability;
                return true;
            }
        }

        CollectionLength = structuresCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (structuresCollection[i].id == id)
            {
                item.CopyValuesFrom(structuresCollection[i]);
                return true;
            }
        }

        CollectionLength = recipesCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (recipesCollection[i].id == id)
            {
                item.CopyValuesFrom(recipesCollection[i]);
                return true;
            }
        }

        CollectionLength = questItemsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (questItemsCollection[i].id == id)
            {
                item.CopyValuesFrom(questItemsCollection[i]);
                return true;
            }
        }

        CollectionLength = petItemsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (petItemsCollection[i].id == id)
            {
                item.CopyValuesFrom(petItemsCollection[i]);
                return true;
            }
        }

        CollectionLength = clothesItemsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (clothesItemsCollection[i].id == id)
            {
                item.CopyValuesFrom(clothesItemsCollection[i]);
                return true;
            }
        }
        
        CollectionLength = currencyItemsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (currencyItemsCollection[i].id == id)
            {
                item.CopyValuesFrom(currencyItemsCollection[i]);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Refreshes a single item's texts. If an id matches but has no translation, the search goes on
    /// through the later collections. The item is left unchanged when nothing matches or no
    /// translations are set.
    /// </summary>
    public void UpdateLocalization(BIItem item)
    {
        if (!itemsTranslations)
            return;
        for (int i = 0; i < pickableCollection.Length; i++)
        {
            if (item.id == pickableCollection[i].id)
            {
                var translation = itemsTranslations.GetTranslationFor(pickableCollection[i].id);
                if (translation != null)
                {
                    item.name = translation.name;
                    item.localizedName = translation.name;
                    item.localizedDescription = translation.description;
                    return;
                }
            }
        }
        for (int i = 0; i < weaponsCollection.Length; i++)
        {
            if (item.id == weaponsCollection[i].id)
            {
                var translation = itemsTranslations.GetTranslationFor(weaponsCollection[i].id);
                if (translation != null)
                {
                    item.name = translation.name;
                    item.localizedName = translation.name;
                    item.localizedDescription = translation.description;
                    return;
                }
            }
        }
        for (int i = 0; i < structuresCollection.Length; i++)
        {
            if (item.id == structuresCollection[i].id)
            {
                var translation = itemsTranslations.GetTranslationFor(structuresCollection[i].id);
                if (translation != null)
                {
                    item.name = translation.name;
                    item.localizedName = translation.name;
                    item.localizedDescription = translation.description;
                    return;
                }
            }
        }
        for (int i = 0; i < recipesCollection.Length; i++)
        {
            // Recipe items match on idCraft rather than id, the same key TranslateItems uses for
            // recipes.
            if (item.idCraft == recipesCollection[i].idCraft)
            {
                var translation = itemsTranslations.GetTranslationFor(recipesCollection[i].idCraft);
                if (translation != null)
                {
                    item.name = translation.name;
                    item.localizedName = translation.name;
                    item.localizedDescription = translation.description;
                    return;
                }
            }
        }
        for (int i = 0; i < questItemsCollection.Length; i++)
        {
            if (item.id == questItemsCollection[i].id)
            {
                var translation = itemsTranslations.GetTranslationFor(questItemsCollection[i].id);
                if (translation != null)
                {
                    item.name = translation.name;
                    item.localizedName = translation.name;
                    item.localizedDescription = translation.description;
                    return;
                }
            }
        }
        for (int i = 0; i < petItemsCollection.Length; i++)
        {
            if (item.id == petItemsCollection[i].id)
            {
                var translation = itemsTranslations.GetTranslationFor(petItemsCollection[i].id);
                if (translation != null)
                {
                    item.name = translation.name;
                    item.localizedName = translation.name;
                    item.localizedDescription = translation.description;
                    return;
                }
            }
        }
        for (int i = 0; i < clothesItemsCollection.Length; i++)
        {
            if (item.id == clothesItemsCollection[i].id)
            {
                var translation = itemsTranslations.GetTranslationFor(clothesItemsCollection[i].id);
                if (translation != null)
                {
                    item.name = translation.name;
                    item.localizedName = translation.name;
                    item.localizedDescription = translation.description;
                    return;
                }
            }
        }
        for (int i = 0; i < currencyItemsCollection.Length; i++)
        {
            if (item.id == currencyItemsCollection[i].id)
            {
                var translation = itemsTranslations.GetTranslationFor(currencyItemsCollection[i].id);
                if (translation != null)
                {
                    item.name = translation.name;
                    item.localizedName = translation.name;
                    item.localizedDescription = translation.description;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Parses the text resource named by gameDataFileName into loadedData and reports whether it
    /// can be used.
    /// </summary>
    public bool LoadFromJSON()
    {
        TextAsset jsonString = Resources.Load(gameDataFileName) as TextAsset;

        var str = jsonString.ToString();

        loadedData = JsonUtility.FromJson<JItemsData>(str);

        // Success needs a parsed object with at least one pickable item; an empty pickable list
        // counts as failure even when other categories hold data, and an error is logged.
        if ((loadedData != null) && (loadedData.pickableCollection.Length > 0))
        {
            return true;
        }
        Debug.LogError("Cannot load game data!");
        return false;
    }

    /// <summary>
    /// Returns the stored instance itself, not a copy, so changes the caller makes alter the
    /// collection; returns null when no category holds the id. Awake reads recipe texts through
    /// this method.
    /// </summary>
    public BIItem GetItemById(int id)
    {
        int i;
        CollectionLength = pickableCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (pickableCollection[i].id == id)
            {
                return pickableCollection[i];
            }
        }

        CollectionLength = weaponsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (weaponsCollection[i].id == id)
            {
                return weaponsCollection[i];
            }
        }

        CollectionLength = structuresCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (structuresCollection[i].id == id)
            {
                return structuresCollection[i];
            }
        }

        // Recipes are matched by their own id here; GetItemRecipeById searches by idCraft instead.
        CollectionLength = recipesCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (recipesCollection[i].id == id)
            {
                return recipesCollection[i];
            }
        }

        CollectionLength = questItemsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (questItemsCollection[i].id == id)
            {
                return questItemsCollection[i];
            }
        }

        CollectionLength = petItemsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (petItemsCollection[i].id == id)
            {
                return petItemsCollection[i];
            }
        }

        CollectionLength = clothesItemsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (clothesItemsCollection[i].id == id)
            {
                return clothesItemsCollection[i];
            }
        }

        CollectionLength = currencyItemsCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (currencyItemsCollection[i].id == id)
            {
                return currencyItemsCollection[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the recipe that produces the given item id: the first entry in recipesCollection whose
    /// idCraft matches, or null. Other categories are not searched.
    /// </summary>
    public BIItem GetItemRecipeById(int id)
    {
        int i;

        CollectionLength = recipesCollection.Length;
        for (i = 0; i < CollectionLength; i++)
        {
            if (recipesCollection[i].idCraft == id)
            {
                return recipesCollection[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Parses the resource named by jsonFileForUpdate into loadedData when that name has more than
    /// two characters; the item arrays are not rebuilt by this method.
    /// </summary>
    public void UpdateDataFromJSON()
    {
        if (jsonFileForUpdate.Length > 2)
        {
            TextAsset jsonString = Resources.Load(jsonFileForUpdate) as TextAsset;
            var str = jsonString.ToString();

            loadedData = JsonUtility.FromJson<JItemsData>(str);

            if ((loadedData != null) && (loadedData.pickableCollection.Length > 0))
            {
            }
        }
    }

   
    /// <summary>
    /// Linear scan of researchedIDs, so the cost grows with the list length.
    /// </summary>
    public bool isIDResearched(int id)
    {
        int count = researchedIDs.Count;
        for (int i = 0; i < count; i++)
        {
            if (researchedIDs[i] == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the id only if absent. Example: with [3, 7], ResearchID(7) leaves the list unchanged
    /// and ResearchID(9) makes it [3, 7, 9].
    /// </summary>
    public void ResearchID(int id)
    {
        int count = researchedIDs.Count;
        for (int i = 0; i < count; i++)
        {
            if (researchedIDs[i] == id)
            {
                return;
            }
        }
        researchedIDs.Add(id);
    }
}

/// <summary>
/// Root shape for JsonUtility: each public array field name must match the key used in the JSON
/// text, one array per category.
/// </summary>
[System.Serializable]
public class JItemsData
{
    public JItemData[] pickableCollection;
    public JItemData[] weaponsCollection;
    public JItemData[] structuresCollection;
    public JItemData[] recipesCollection;
    public JItemData[] questItemsCollection;
    public JItemData[] petItemsCollection;
    public JItemData[] clothesItemsCollection;
    public JItemData[] currencyItemsCollection;
}

/// <summary>
/// One item record as stored in JSON; Awake hands each one to BIItem.CopyValuesFrom. The
/// Serializable attribute lets JsonUtility fill arrays of this type.
/// </summary>
[System.Serializable]
public class JItemData
{
    // Common
    public int id;
    /// <summary>
    /// For recipes, the id of the item the recipe produces; recipe lookups by GetItemRecipeById and
    /// recipe translations key on this.
    /// </summary>
    public int idCraft;
    public string name = string.Empty;
    public int count;
    public int stackMaxSize;
    public string cellSprite = string.Empty;
    public string localizedName = string.Empty;
    public string localizedDescription = string.Empty;

    //Pickable
    public float healAmount;

    //Weapons
    public float damageGathering;
    public float damageFight;

    //Structures and weapons
    public EBIItemType itemType;

    //Structures
    public EBIItemGatheringGroup itemGatheringGroup;

    //Recipes
    public BIItemIngridient[] craftingIngridients;

    public string worldRepresentationPrefab = string.Empty;
    public string handsRepresentationPrefab = string.Empty;

    // The other BIItem values the game reads (durability, food, clothes, notes, recipes, buildings).
    public float durability;
    public float foodAmount;
    public float waterAmount;
    public string textNote = string.Empty;
    public ZPlayerWeaponType weaponType;
    public EBIItemAttackAnimationType itemAttackAnimation;
    public int ammoID;
    public EBIItemClothesType clothesType;
    public float clothesDamageReduction = 1;
    public int itemSpawnAfterEat = -1;
    public bool couldBeRepaired;
    public EBIItemType recipeType;
    public EBIItemTechType techType;
    public int experienceNeeded;
    public int levelNeeded;
    public string buildingRepresentationPrefab = string.Empty;
    public string craftRepresentationPrefab = string.Empty;
}
