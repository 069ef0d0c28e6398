/*
 * Builds the encyclopedia's category list under one holder. Each category gets a group button plus
 * a hidden holder for its entries. Entries are routed to their category's group button, and
 * selecting one fills the name and content texts from the CEncyclopedia. ClearAll empties the
 * holder and the group list so categories can be added again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CUIEncyclopedia : MonoBehaviour
{
    public Text uiContentText;
    public Text uiNameText;

    public Transform transformGroupsHolder;
    public GameObject prefabGroupButton;
    public GameObject prefabGroupButtonSubHolder;

    public CEncyclopedia encyclopedia;

    List<CUIEncyclopediaGroupButton> groupButtons = new List<CUIEncyclopediaGroupButton>();


    /// <summary>
    /// The button and its sub-item holder are siblings under the same parent, so the holder sits
    /// right after its button. The holder starts hidden until the group is toggled.
    /// </summary>
    public void AddGroupButton(EEncyclopediaCategories category, string translatedName)
    {
        GameObject button = Instantiate(prefabGroupButton, transformGroupsHolder);
        GameObject buttonHolder = Instantiate(prefabGroupButtonSubHolder, transformGroupsHolder);

        CUIEncyclopediaGroupButton cgb = button.GetComponent<CUIEncyclopediaGroupButton>();
        cgb.encyclopedia = this;
        cgb.transformSubItemsHolder = buttonHolder.transform;
        cgb.rectTransformSubItemsHolder = buttonHolder.GetComponent<RectTransform>();
        cgb.uiButtonText.text = translatedName;
        cgb.category = category;
        groupButtons.Add(cgb);

        buttonHolder.SetActive(false);
    }

    /// <summary>
    /// The entry goes to the first group with a matching category. If no group exists for it yet,
    /// the entry is silently dropped, so AddGroupButton must come first.
    /// </summary>
    public void AddSubButton(EEncyclopediaCategories category, string translatedName, int id)
    {
        foreach (CUIEncyclopediaGroupButton gb in groupButtons)
        {
            if(gb.category == category)
            {
                gb.AddSubButton(translatedName, id);
                return;
            }
        }
    }

    public void ShowContent(int id)
    {
        uiContentText.text =  encyclopedia.GetContentText(id);
        uiNameText.text = encyclopedia.GetNameText(id);
        
    }
    /// <summary>
    /// Clearing the list along with the children keeps AddSubButton from routing to destroyed
    /// buttons.
    /// </summary>
    public void ClearAll()
    {
        Telralix.Utils.ClearChildTransforms(transformGroupsHolder,false);
        groupButtons.Clear();
    }
}
