using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Кнопка в мире: при нажатии сообщает reportTo свою команду, которой служит имя объекта
/// (reportTo.ClickReporter(name), так её принимают CRaftBase и CPlayerInventory).
/// </summary>
public class CClickReporter : MonoBehaviour, IPointerClickHandler {

    //Объект, которому сообщаем о нажатии.
    public GameObject reportTo;

    public void OnPointerClick(PointerEventData eventData) {
        Report();
    }

    //Нажатие клавишей взаимодействия (ZPlayerInteraction) или кликом по коллайдеру.
    void MouseClick() {
        Report();
    }

    void Report() {
        reportTo.SendMessage("ClickReporter", name);
    }
}
