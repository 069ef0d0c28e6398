/*
 * Counts unseen updates on a button: UnseenAdded raises the count, writes it to text and shows the
 * optional background; SeenAll zeroes the count, empties text and hides the background.
 */
using UnityEngine;
using UnityEngine.UI;

public class CButtonUnseenUpdateManager : MonoBehaviour
{
    private int unseen = 0;
    public Text text;
    public GameObject background;

    // Add new updates to button
    public void UnseenAdded()
    {
        unseen++;
        text.text = unseen.ToString();
        if (background)
        {
            background.SetActive(true);
        }
    }

    // Clear all updates on the button
    public void SeenAll()
    {
        unseen = 0;
        text.text = string.Empty;
        if (background)
        {
            background.SetActive(false);
        }
    }
}
