/*
 * Entry button that asks its CUIEncyclopedia to show the content for its stored id.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIEncyclopediaSubitemButton : MonoBehaviour
{
    
    public Text uiButtonText;
    public int id;

    public CUIEncyclopedia encyclopedia;

    public void ShowContent()
    {
        encyclopedia.ShowContent(id);
    }
}
