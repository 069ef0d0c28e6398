/*
 * Group button for one category. It creates entry buttons in its sub-item holder, resizes that
 * holder and shows the entry count, and toggles the holder's visibility when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CUIEncyclopediaGroupButton : MonoBehaviour
{
    public EEncyclopediaCategories category;
    public Text uiButtonText;
    public Text uiButtonCountText;

    public GameObject prefabSubItemButton;

    public Transform transformSubItemsHolder;
    public RectTransform rectTransformSubItemsHolder;

    public CUIEncyclopedia encyclopedia;
    public float width = 500;
    public float height = 50;

    List<CUIEncyclopediaSubitemButton> subButtons = new List<CUIEncyclopediaSubitemButton>();

    /// <summary>
    /// The holder grows by one row per entry. With the defaults, 3 entries give a 500 by 150 size,
    /// and the count text shows 3.
    /// </summary>
    public void AddSubButton(string translatedName, int id)
    {
        GameObject button = Instantiate(prefabSubItemButton, transformSubItemsHolder);

        CUIEncyclopediaSubitemButton subButton = button.GetComponent<CUIEncyclopediaSubitemButton>();
        subButton.uiButtonText.text = translatedName;
        subButtons.Add(subButton);
        subButton.id = id;
        subButton.encyclopedia = encyclopedia;

        rectTransformSubItemsHolder.sizeDelta = new Vector2(width, height * subButtons.Count);

        uiButtonCountText.text = subButtons.Count.ToString();
    }

    /// <summary>
    /// This reads activeInHierarchy, so a holder hidden by an inactive parent counts as hidden and
    /// is switched on.
    /// </summary>
    public void ShowHideGroup()
    {
        if(transformSubItemsHolder.gameObject.activeInHierarchy)
        {
            transformSubItemsHolder.gameObject.SetActive(false);
        } else
        {
            transformSubItemsHolder.gameObject.SetActive(true);
        }
    }
}
