/*
 * Toggles the assigned object on and off; does nothing when none is assigned.
 */
using UnityEngine;

public class UIHideShow : MonoBehaviour
{
    public GameObject hideShowObject;

    public void HideShow()
    {
        if (hideShowObject)
        {
            // Reads activeInHierarchy, so an object hidden by an inactive parent is switched on
            // instead of off.
            if (hideShowObject.activeInHierarchy)
            {
                hideShowObject.SetActive(false);
            }
            else
            {
                hideShowObject.SetActive(true);
            }
        }
    }
}
