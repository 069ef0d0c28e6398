using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс ячейки для текущей системы. Обеспечивает необходимый уровень взаимодеействия с сущностью BIItem.
/// => Префаб ячейки.
/// </summary>
public class BIUICell : MonoBehaviour {


    //Ссылка на картинку выделения.
    public Image selectionImage;

    //Ссылка на картинку поверх выделения для изображения предмета.
    public Image contentsImage;

    // ссылка на картинку для отображения текущего состояния долговечности (здоровья)
    public Image healthBarImage;

    // если объект существует - значит предмет сломан - нужно это отобразить
    public GameObject brokenImageObject;

    //Ссылка на текст содержимого ячейки.
    public Text counterText;

    //Спрайты активного и неактивного состояния.
    public Sprite defaultContentSprite;
    public Sprite selectionOnSprite;
    public Sprite selectionOffSprite;

    //Перемещаемый элемент к которому можно привязать данную ячейку.
    public BIUIDrag dragCell;

    //Собственный предмет попадающий в ячейку.
    public BIItem cellItem;

    //Собственный номер ячейки, на который завязана система отображения.
    public int cellId;

    //Номер для альтернативного хранения (указывает номер в хранилище, если ячейка респредеяется только те, что отображаются + связывает массивы).
    public int cellIdAlt;

    //Ссылка на контейнер для перемещения итемов.
    public BIUIItemContainer container;

    //Флаг для разрешения перемещения квестовых итемов.
    public bool isQuestMoveAllowed;

    //Переменные для сравнения доп. цвета для подсветки доступности крафта.
    public Color normalColor;
    public Color highlightColor;

    //Запрет перемещения.
    public bool isDragAllowed = true;

    //Запрет выделения (нет никакой подсветки).
    public bool isSelectionAllowed = true;

    //Для отображения мелкой информации (для контроллера).
    public bool showSmallInfoOnHold = true;

    //Если необходимо дополнительно отображать окна без кнопок по всей ширине окна.
    public bool showInfoWithoutButtons;

    // хэндлер
    float lastSelectTime = 0f;
    bool doneDouble = false;

    /// <summary>
    /// Начальные параметры.
    /// </summary>
    void Start() {

        // Every cell, including a freshly instantiated one, starts with the unselected sprite.
        selectionImage.sprite = selectionOffSprite;

    }


    /// <summary>
    /// Изменяет подсветку в случае, если этого трубуют.
    /// </summary>
    public void Highlight(bool isH) {


        // Tints only the item image. The container uses this to mark craftable or learnable
        // entries and, in plain mode, every occupied slot.
        contentsImage.color = isH ? highlightColor : normalColor;


    }


    /// <summary>
    /// Обновление текста, который есть у итема.
    /// </summary>
    public void UpdateCounterText() {
        // The number shows only for stackable items whose stack limit is 2 to 999. A limit of 20
        // with 5 held shows "5"; a limit of 1 or 1000 shows nothing. Currency always shows its
        // count, even 0.
        if (cellItem.count > 0 && cellItem.stackMaxSize > 1 && cellItem.stackMaxSize < 1000) {
            counterText.text = cellItem.count.ToString();
        } else {
            if (cellItem.itemType == EBIItemType.Currency) {
                counterText.text = cellItem.count.ToString();
            } else {
              counterText.text = string.Empty;
            }
            
        }

        // The bar is refreshed here because callers run this right after assigning a new cellItem.
        UpdateHealthBar();
    }

    /// <summary>
    /// Установка картинки, отображения itemsprite для соответствующего предмета.
    /// </summary>
    public void SetContentSprite(Sprite content) {
        // A null sprite marks an empty cell: the default sprite is shown, and the bar is left for
        // UpdateCounterText, which callers run next.
        if (content == null) {
            contentsImage.sprite = defaultContentSprite;
            return;
        }

        UpdateHealthBar();

        contentsImage.sprite = content;

        
    }

    /// <summary>
    /// Does nothing without a health bar. When one is assigned, brokenImageObject must be assigned
    /// too.
    /// </summary>
    private void UpdateHealthBar() {
        if (healthBarImage != null) {
            // The bar needs a real item with nonzero maximum and current durability. Its x scale
            // is the remaining share, so 30 of 120 gives 0.25.
            if (cellItem != null && cellItem.id != 0 && cellItem.durability != 0f && cellItem.durabilityCurrent != 0f) {
                healthBarImage.gameObject.SetActive(true);
                healthBarImage.rectTransform.localScale = new Vector3(cellItem.durabilityCurrent / cellItem.durability, 1f, 1f);
            } else {
                healthBarImage.gameObject.SetActive(false);
            }

            // A worn-out item (current at or below zero) shows the broken marker. At exactly zero
            // the bar is hidden as well.
            if (cellItem != null && cellItem.id > 0 && cellItem.durability > 0f && cellItem.durabilityCurrent <= 0f) {
                brokenImageObject.SetActive(true);
            } else {
                brokenImageObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Если перемещение предмета данной ячейки разрешено - копируем итем в объект, в котором итем будет перемещаться.
    /// Сам объект перемешается в эту же игровую координу, что и итем - визуально подменяя ячейку.
    /// </summary>
    public void BeginDrag() {
        //Проверка на возможность перемещения.
        if (!isDragAllowed) return;

        //Проверка на занятость для перемещения.
        if (dragCell.isActiveAndEnabled) return;



        //Выводим объект и устанавливаем его на место указателя мыши (на этой же ячейке).
        dragCell.gameObject.SetActive(true);
        // The holder is shown before the empty check, so an empty cell hides it again just below.
        dragCell.MoveToMouse();


        //Копируем с этой ячейки в мини-хранилище.
        BIItem catched = new BIItem(cellItem);


        //проверим не idle ли предмет
        if (catched.count == 0) {
            // Nothing to carry: the holder is hidden and the container is left untouched.
            dragCell.gameObject.SetActive(false);
            return;
        }



        //Взять предмет из контейнера.
        container.itemContainer.TakeItem(catched, cellIdAlt);

        //Сохраняем его и ссылку на контейнер.
        dragCell.StoreItem(catched, container);


        //Если итем вызывает подсказки - скрываем их.
        if (showSmallInfoOnHold) {
            // Stopping by name works only because PointerDown starts the coroutine by name. This
            // keeps the hold popup from opening mid-drag.
            base.StopCoroutine("ShowInfoAboutItem");
            if (CGameManager.manager && CGameManager.manager.uiSmallSelectionItemInfo) {
                CGameManager.manager.uiSmallSelectionItemInfo.gameObject.SetActive(false);
            }
        }

    }


    /// <summary>
    /// При завершении перемещения кладем итем в текущую ячейку, если предмет в ней отсуствует.
    /// Очищаем итем в хранилище и устанавливаем объект на старое место - выкдючаем его.
    /// </summary>
    public void EndDrag() {
        //Проверка на возможность перемещения объекта.
        if (!isDragAllowed) return;



        //Вытаскиваем счетчик.
        BIItem dragItem = dragCell.GetItem();



        //Если переносили вообще что-то и в этом есть смысл - кладем предмет в ячейку с которой перемещали.
        if (dragItem != null && dragItem.count > 0 && container && container.itemContainer) {


            //кладем себе назад его и выделяем её
            container.itemContainer.PutItem(dragItem, cellIdAlt);
            // Whatever the holder still carries goes back into this cell's storage slot
            // (cellIdAlt), not its display index.
            Select();
        }



        //Выключаем объект.
        dragCell.gameObject.SetActive(false);

        UpdateHealthBar();

        //Обновляем всю систему в целом (воизбежании ошибок).
        container.itemContainer.UpdateUI();
        // Redrawn even when nothing was returned, so the emptied slot and the selection match the
        // container.
        container.itemContainer.UpdateSelection();
    }



    /// <summary>
    /// Если это возможно, то при перекладывании в ячейку передачи передаем все (должны будем иметь возможность делить в бедующем).
    /// 
    /// А) В контейнере хранящим данную ячейку должно быть то, что мы возьмем! Если его нет - то ничего не получится.
    /// В) Итем в контейнере должен отличаться от итема, что в данной ситуации лежит в объекте.
    /// С) Итем в контейнере должен иметь количество < 0.
    /// D) Прочие параметры позволяют сказать что нельзя положить (квестовый предмет опускается когда перемещение квестовых разрешено).
    /// 
    /// </summary>
    public void Drop() {
        //Проверка на возможность перемещения.
        if (!isDragAllowed) return;

        //Проверка на факт переноса.
        if (!dragCell.isActiveAndEnabled)
            return;



        //Проверка на возможность хранения.
        if (!container.itemContainer.isStorageOfItemsAllowed) {
            // Refused drop: only a cancel sound plays, and the holder keeps its item.
            CGameManager.manager.playerInventory.ActionCancelledSound();
            return;
        }


        //Получаем итем.
        BIItem dragItem = dragCell.GetItem();


        //Удаляем квестовый итем на число + проверка на возможность такого перемещения.
        if (dragItem.itemType == EBIItemType.Quest && !isQuestMoveAllowed) {
            // Refused: the item goes back to its container, and nothing is placed here.
            dragCell.MoveItemBack();
            return;
        }


        //Если второй контейнер не пустой и совпадает с перемещаемым итемом - считаем сколько можно положить и докладываем (если предмет стакующийся)

        if (cellItem.count > 0 && cellItem.id == dragItem.id && cellItem.count + dragItem.count <= cellItem.stackMaxSize) {

            // Same item and the sum fits the stack, so the stacks merge. With a limit of 10, 4 + 5
            // merges, while 4 + 7 falls through to the swap below.
            container.itemContainer.PutItem(dragItem, false);

            // A count left on dragItem means not all of it was placed, so the rest returns to its
            // source.
            if (dragItem.count == 0) {
                dragCell.Clear();
            } else {
                dragCell.MoveItemBack();
            }

        } else if (cellItem.count > 0) {

            //Создаем копию итема для квадратурного обмена.
            BIItem catched = new BIItem();
            // A separate copy is swapped so the container and the holder do not share one item
            // object. Afterwards catched carries the target's former item back to the source
            // container.
            catched.CopyValuesFrom(dragItem);

            //Меняем местами итемы в контейнере и на объекте перемещения.
            container.itemContainer.SwapItem(catched, cellIdAlt);


            //Ищем контейнер, с которого взяли итем и кладем предмет с объекта обратно в него (в старую ячейку).
            BIUIItemContainer oldContainer = dragCell.containerFrom;
            dragCell.StoreItem(catched, oldContainer);
            dragCell.MoveItemBack();

            // Cells are rebuilt because both slots now hold different items.
            container.LoadContainerContents();

        }
        else
        {//Старый вариант рабочий.
            // Empty target: the item goes into this cell's storage slot.
            container.itemContainer.PutItem(dragItem, cellIdAlt);

            if (dragItem.count == 0) {
                dragCell.Clear();
            } else {
                dragCell.MoveItemBack();
            }
        }


        //Выключаем объект перемещения.
        dragCell.gameObject.SetActive(false);

        UpdateHealthBar();

        //Обновляем всю систему в целом.
        container.itemContainer.UpdateUI();
        container.itemContainer.UpdateSelection();


        // Selecting after a drop also stamps the double-click timer. A drop 0.1–0.5 s after a
        // select of this cell therefore counts as a double click.
        Select();
    }


    /// <summary>
    /// Выделение ячейки.
    /// </summary>
    public void Select() {
        //Провека на возможность выделения.
        if (!isSelectionAllowed) return;

        if (!doneDouble) {
            // Two selects of this cell between 0.1 and 0.5 seconds apart count as a double click:
            // 0.3 s fires, 0.05 s or 0.7 s does not. The container gets the storage index because
            // it reads Content directly.
            if (Time.timeSinceLevelLoad - lastSelectTime < 0.5f && Time.timeSinceLevelLoad - lastSelectTime > 0.1f) {
                container.DoubleClickedCell(cellIdAlt);
            }
        }

        // Stamped on every select, so a third click 0.3 s after the second fires again.
        lastSelectTime = Time.timeSinceLevelLoad;

        //Выделяем ячейку визуально.
        selectionImage.sprite = selectionOnSprite;

        //Убираем выделение с других ячеек.
        container.DeselectOther(cellId);
    }


    /// <summary>
    /// Запуск отображения информации с небольшой задержкой.
    /// </summary>
    public void PointerDown() {
        // Started by name so that PointerUp and BeginDrag can stop it with StopCoroutine(string).
        if (showSmallInfoOnHold && cellItem.count > 0) {
            base.StartCoroutine("ShowInfoAboutItem");
        }
    }

    IEnumerator ShowInfoAboutItem() {
        // Releasing within 0.8 seconds cancels the popup before it shows.
        yield return new WaitForSeconds(0.8f);
        if (CGameManager.manager && CGameManager.manager.uiSmallSelectionItemInfo) {
            CGameManager.manager.uiSmallSelectionItemInfo.gameObject.SetActive(true);
            RectTransform p = GetComponent<RectTransform>();
            // The popup is placed 80 units above the cell's position.
            CGameManager.manager.uiSmallSelectionItemInfo.rectTransform.SetPositionAndRotation(p.position + Vector3.up * 80f, Quaternion.identity);
            if (!showInfoWithoutButtons) {
                CGameManager.manager.uiSmallSelectionItemInfo.SelectedCellWithItem(cellItem);
            } else {
                CGameManager.manager.uiSmallSelectionItemInfo.SelectedCellWithItem_NOButtons(cellItem);
            }
        }
    }

    public void PointerUp() {
        if (showSmallInfoOnHold) {

            base.StopCoroutine("ShowInfoAboutItem");
            if (CGameManager.manager && CGameManager.manager.uiSmallSelectionItemInfo) {
                CGameManager.manager.uiSmallSelectionItemInfo.gameObject.SetActive(false);
            }

        }
    }

    //Проверка на возможность выделения.
    public void SelectVisual() {
        // Only the sprite changes: there is no double-click timing and no DeselectOther call.
        if (!isSelectionAllowed) return;

        selectionImage.sprite = selectionOnSprite;
    }


    /// <summary>
    /// Снять выделение ячейки.
    /// </summary>
	public void Deselect() {
        // Clears the highlight even where selection is not allowed.
        selectionImage.sprite = selectionOffSprite;
    }

}
