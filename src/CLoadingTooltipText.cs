/*
 * On Start, picks one random tooltip and shows its text on whichever of textObject and textMesh
 * are assigned. When both objectPlace and the tooltip's model exist, it spawns that model as a
 * child of objectPlace.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CLoadingTooltipText : MonoBehaviour
{
    public Text textObject;
    public TextMesh textMesh;

    public Transform objectPlace;

    public BIItemCollectionTranslations translations;

    public List<CLoadingTooltipTextAndModel> tooltips;

    void Awake()
    {
    }

    void Start()
    {
        // Translating before the pick means the chosen text has already been replaced by its
        // translation.
        TranslateTooltips();

        int number = Random.Range(0, tooltips.Count);

        if (textMesh)
        {
            textMesh.text = tooltips[number].toolTipText;
        }
        if (textObject)
        {
            textObject.text = tooltips[number].toolTipText;
        }
        if (objectPlace && tooltips[number].obj)
        {
            Instantiate(tooltips[number].obj, objectPlace);
        }
    }

    void TranslateTooltips()
    {
        if (!translations)
            return;
        foreach (CLoadingTooltipTextAndModel tooltip in tooltips)
        {
            // IDs of zero or below, including the default -1, keep the text set in the Inspector.
            if(tooltip.translationID<=0)
                continue;
            tooltip.toolTipText = translations.GetTranslationNameFor(tooltip.translationID);
        }
    }
}

[System.Serializable]
public class CLoadingTooltipTextAndModel
{
    [TextArea(3, 10)]
    public string toolTipText;
    public GameObject obj;
    public int translationID = -1;
}
