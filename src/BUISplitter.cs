using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Отдельный класс для системы сплиттера.
/// </summary>
public class BUISplitter : MonoBehaviour {

    public Text itemNameText;

    public Text valueAvailableText;
    public Text valueDropText;

    public Slider slider;

    public BITemContainer container;
    public BIItem item;

    /// <summary>
    /// Установка текущего итема и его контейнера (из которого будет взят итем по слайдеру).
    /// </summary>
    /// <param name="item_"></param>
    public void Setup(BIItem item_, BITemContainer container_) {
        // item_ must be non-null, and its full count becomes the slider's maximum.
        itemNameText.text = item_.name + " x ";
        valueAvailableText.text = item_.count.ToString();
        valueDropText.text = "0";

        item = item_;
        container = container_;

        slider.minValue = 0;
        slider.maxValue = item_.count;
        // The slider starts at half the stack. RoundToInt rounds halves to even, so 7 starts at 4
        // and 5 at 2.
        slider.value = Mathf.RoundToInt(slider.maxValue / 2f);
    }


    /// <summary>
    /// Происходит при смене значения в слайдере.
    /// </summary>
    public void SliderValueChanged() {
        valueDropText.text = slider.value.ToString();
        // Shows what stays in the slot: 12 held with 5 on the slider leaves 7.
        int val = Mathf.RoundToInt(item.count - slider.value);
        valueAvailableText.text = val.ToString();
    }

    /// <summary>
    /// Кнопка подтверждения.
    /// Берет заданное число итемов и создает из них новый итем размером со слайдер.
    /// Затем вставляет этот итем в обработчик ячейки.
    /// </summary>
    public void Accept() {
        //Проверка.
        if (container.uiContainer.currentSelection >= 0) {

            //Создаем итем с параметрами, что хотят перебросить.
            BIItem splitted = new BIItem();
            // Acts only while a cell is selected in the container's view.
            splitted.CopyValuesFrom(item);
            splitted.count = Mathf.RoundToInt(slider.value);

            //Забираем то же количество.
            container.TakeItem(splitted, container.uiContainer.currentSelectionAlt);

            //Вставляем в ячейку.
            container.PutItem(splitted, true);


            //Выкидываем обрез.
            if (splitted.count > 0 && splitted.worldRepresentationPrefab) {
                // Whatever count is left in splitted after PutItem is spawned as a pickup one unit
                // above the player.
                GameObject pick = Instantiate<GameObject>(splitted.worldRepresentationPrefab);
                CPickableItem pi = pick.GetComponent<CPickableItem>();
                if (pi) {
                    pi.itemCount = splitted.count;
                    pi.itemId = splitted.id;
                }
                pick.transform.position = CGameManager.manager.playerObjectTransform.position + Vector3.up * 1f;
            }
        }

        //Обновляем систему.
        container.UpdateUI();

        //Скрываем объект.
        gameObject.SetActive(false);
    }
}
