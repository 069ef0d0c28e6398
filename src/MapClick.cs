using UnityEngine;
using UnityEngine.EventSystems;

public class MapClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

    // Link here a GameObject that has a script with a function, like  
    // `gameObject.SendMessage("SetOrigin", localCursor);`
    // or
    // `UI_StaticData.instance.SendMessage("SetOrigin", localCursor);`
    public GameObject reportObject; 
    
    // Choose the name of the function.
    public string reportFunction;

    /// <summary>
    /// Left empty on purpose: Unity only sends pointer-up to an object that also handles
    /// pointer-down, so removing this stops OnPointerUp.
    /// </summary>
    void IPointerDownHandler.OnPointerDown(PointerEventData ped) { }

    public void OnPointerUp(PointerEventData eventData) {
        // A release that ends a drag is not treated as a click.
        if (eventData.dragging)
            return;

        Vector2 localCursor;
        // Fails when the ray misses the panel's plane, so nothing is reported.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out localCursor))
            return;

        reportObject.SendMessage(reportFunction, localCursor);
    }
}
