using UnityEngine;

/// <summary>
/// Маркер места постройки. Превью постройки лежит в contentTransform, и постройка встаёт в его позицию.
/// A click on the ground while building (ZPlayerClickableHandler sends MouseClick with the hit point) moves it there.
/// </summary>
public class CDraggableBuildMarker : MonoBehaviour {

    //Родитель превью; его позиция - место постройки.
    public Transform contentTransform;

    //Показывается, когда строить нельзя.
    public GameObject blockedObject;

    public bool isBlocked;

    public void BuildIsBlocked(bool blocked) {
        isBlocked = blocked;
        blockedObject.SetActive(blocked);
    }

    void MouseClick(Vector3 point) {
        contentTransform.position = new Vector3(point.x, contentTransform.position.y, point.z);
    }
}
