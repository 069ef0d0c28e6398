using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Перемещаемая ячейка: несёт взятый из контейнера итем за указателем мыши, пока его не положат.
/// Shared by every BIUIItemContainer on the canvas; BIUICell shows and hides it.
/// </summary>
public class BIUIDrag : MonoBehaviour {

    //Картинка и счетчик переносимого итема.
    public Image contentsImage;
    public Text counterText;

    //Контейнер, из которого взят итем.
    public BIUIItemContainer containerFrom;

    //Переносимый итем (null - ничего не несем).
    BIItem item;

    void Update() {
        MoveToMouse();
    }

    /// <summary>
    /// Запоминает итем и контейнер, куда его вернуть.
    /// </summary>
    public void StoreItem(BIItem item_, BIUIItemContainer from) {
        item = item_;
        containerFrom = from;
        if (contentsImage) contentsImage.sprite = item.cellSprite;
        if (counterText) counterText.text = item.count > 1 ? item.count.ToString() : string.Empty;
    }

    public BIItem GetItem() {
        return item;
    }

    public void MoveToMouse() {
        transform.position = Input.mousePosition;
    }

    /// <summary>
    /// Возвращает итем в контейнер, из которого его взяли (в хранилище его слот уже пуст), и очищает ячейку,
    /// чтобы EndDrag исходной ячейки не нашёл, что класть обратно.
    /// </summary>
    public void MoveItemBack() {
        if (item != null && item.count > 0 && containerFrom && containerFrom.itemContainer) {
            containerFrom.itemContainer.PutItemIgnoreStorageBlock(item);
            containerFrom.itemContainer.UpdateUI();
        }
        Clear();
    }

    public void Clear() {
        item = null;
        if (contentsImage) contentsImage.sprite = null;
        if (counterText) counterText.text = string.Empty;
    }
}
