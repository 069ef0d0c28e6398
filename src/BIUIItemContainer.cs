using UnityEngine;
using UnityEngine.UI;

using SmartLocalization;

/// <summary>
/// Класс окна, где можно расположить ячейки и трактовать их содержимое, как необходимо.
///
/// Нужен перечень параметров:
///         1) контейнер который необходимо отображать.
///         2) префаб системы ячеек.
///         3) координаты в виде трансформа UI, в котором нужно создавать ячейки.
///         4) ссылка на компонент BIUIDrag необходимый для корректной работы.
/// </summary>
public class BIUIItemContainer : MonoBehaviour {


    /// <summary>
    /// Without any one of these four, Awake builds no cells and later loads do nothing.
    /// </summary>
    [Header("Обязательные параметры:")]

    [Tooltip("Контейнер с реальным содержимым.")]
    public BITemContainer itemContainer;

    [Tooltip("Префаб для ячеек.")]
    public BIUICell cellPrefab;

    [Tooltip("Объект для ячеек.")]
    public Transform viewportContent;

    [Tooltip("Объект для перемещения итемов между контейнерами.")]
    public BIUIDrag dragCell;


    [Header("Дополнительные параметры:")]

    [Tooltip("Объект для вывода инфы о выделенной ячейке.")]
    public GameObject SelectionInfoObject;

    //Альтернативный блок для инфы о выделенной ячейке.
    public GameObject SelectionInfoObjectAlter;

    //Для инфы без кнопок (перегружено).
    public GameObject SelectionInfoObjectNoButtons;

    public CProgressBar progressBar;


    [Tooltip("Список контейнеров которым нужно снимать выделение, если выделен текущий контейнер.")]
    public BIUIItemContainer[] containersForDeselection;

    public GameObject[] objectsToHideOnClick;

    [Tooltip("Объект которым нужно сообщить о выделении ячейки.")]
    public GameObject[] SelectionReportObjects;

    //Авто-выделение первого элемента при загрузке.
    public bool autoSelectFirst;

    //Флаг для разрешения перемещения квестовых итемов.
    public bool isQuestMoveAllowed;

    //Для случаем, когда нет необходимости в выводе информации.
    public bool isSmallInfoNeeded;

    //Игнорирует перемещение рецептов в узкий(фильтрованный) контейнер.
    public bool noBuildingRecepies;

    //Флаг типа предметов, которые будут отображаться (если таковые попали в основной контейнер).
    public EBIItemType itemTypeFilter;


    [Tooltip("Счетчик содержимого.")]
    public Text storageCounterText;

    //Включение счетчика.
    public bool showStorageCounter;


    //Список ячеек.
    private BIUICell[] cells;


    
    /// <summary>
    /// With CraftHighlighting set, learnHighlighting is ignored. Either one makes the type filter
    /// apply to the item named by idCraft instead of the slot's own item.
    /// </summary>
    public bool CraftHighlighting;
    public bool learnHighlighting;

    CGameManager gameManager;

    //Для информации без кнопок необходимо отображать во всю ширину? (для рюкзака и рельсовых способностей)
    public bool showInfoWithoutButtons;






    [Header("Ресайз")]

    //Показывать только доступные слоты, а не всё без доступных.
    public bool resizeToMinimal;

    //Минимум доступных.
    public int minimalCellsCount;






    //Обработчик события двойного щелчка мыши по ячейке.
    [Header("Обработка двойного клика")]

    public EBIUIItemContainerDoubleClickType doubleClickType;

    /// <summary>
    /// For clothes, index 0 receives head items and index 1 vests, always into slot 0. For moveto,
    /// index 0 is the target.
    /// </summary>
    public BITemContainer[] doubleClickContainers;





    //Запрет на перемещение.
    public bool isDragAllowed = true;
    //Запрет на выделение.
    public bool isSelectionAllowed = true;








    //анти-разыменовщик
    BIItem clearItem = new BIItem();

    //Текущее выделение
    public int currentSelection = -1;
    /// <summary>
    /// currentSelection is a display cell index and currentSelectionAlt the storage slot behind it;
    /// -1 means none.
    /// </summary>
    public int currentSelectionAlt = -1;


    /// <summary>
    /// Инициализация.
    /// </summary>
    void Awake() {
        // An object named GAMEMANAGER carrying CGameManager must exist when this awakes.
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();



        currentSelection = -1;
        currentSelectionAlt = -1;

        // Cells match the slot count one to one. If a reference is missing, cells stays null.
        if (itemContainer != null && cellPrefab != null && viewportContent != null && dragCell != null) {

            //Создаем ячейки по числу слотов в контейнере.
            cells = new BIUICell[itemContainer.Content.Length];

            CreateCells();

        }
    }

    private void OnEnable() {
		//Регистрируем слушателя смены языка.
        SmartLocalization.LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;

        // Awake runs before the first OnEnable, so cells already exist here. Every reopening
        // reloads the view.
        LoadContainerContents();
    }

    private void OnDisable() {
        // Checked first so that unsubscribing during teardown goes through Instance only while a
        // manager exists. OnEnable subscribes again and reloads the view.
        if (SmartLocalization.LanguageManager.HasInstance)
            SmartLocalization.LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
    }

    private void OnChangeLanguage(LanguageManager thislanguagemanager) {
        LoadContainerContents();
    }





    //Код для действий при двойном клике.
    public void DoubleClickedCell(int id) {

        //Для одежды.
        if (doubleClickType == EBIUIItemContainerDoubleClickType.clothes) {
            // Only head and vest items react. The item is swapped with slot 0 of the matching
            // equipment container.
            if (itemContainer.Content[id].clothesType == EBIItemClothesType.hat) {

                doubleClickContainers[0].Content[0].SwapParameters(itemContainer.Content[id]);
                doubleClickContainers[0].UpdateUI();
                doubleClickContainers[0].uiContainer.DeselectOther(0);
                itemContainer.UpdateUI();

            } else if (itemContainer.Content[id].clothesType == EBIItemClothesType.vest) {

                doubleClickContainers[1].Content[0].SwapParameters(itemContainer.Content[id]);
                doubleClickContainers[1].UpdateUI();
                doubleClickContainers[1].uiContainer.DeselectOther(0);
                itemContainer.UpdateUI();
            }
        } else if (doubleClickType == EBIUIItemContainerDoubleClickType.backpack) {
            CGameManager.manager.playerInventory.UseItemInBackpack(null);

        } else if (doubleClickType == EBIUIItemContainerDoubleClickType.moveto) {

            // Copied before Clear, since Clear empties the very object held in Content.
            BIItem tempItem = new BIItem(itemContainer.Content[id]);
            itemContainer.Content[id].Clear();
            doubleClickContainers[0].PutItem(tempItem, false);
            // What does not fit stays in its slot.
            if (tempItem.count > 0)
                itemContainer.PutItem(tempItem, id);
            itemContainer.UpdateUI();
            doubleClickContainers[0].UpdateUI();
        }
    }


    //Бредовый код, но нужный для обновления.
    public void RecreateCells() {


        // Children are unparented first because Destroy only takes effect at frame end. Otherwise
        // childCount never drops and the loop never ends.
        if (this.viewportContent.transform.childCount > 0) {
            while (viewportContent.transform.childCount > 0) {
                var temp = viewportContent.GetChild(0);
                temp.parent = null;
                Destroy(temp.gameObject);
            }
        }


        // The old indexes pointed at cells that are now destroyed.
        currentSelection = -1;
        currentSelectionAlt = -1;

        if (itemContainer != null && cellPrefab != null && viewportContent != null && dragCell != null) {

            //Создаем ячейки по числу слотов в контейнере.
            cells = new BIUICell[itemContainer.Content.Length];

            CreateCells();

        } else {
            Debug.LogError("BIUIItemContainer has null properties : " + name);
        }
    }

    /// <summary>
    /// Requires cells already sized to the slot count. Display and storage indexes start equal. The
    /// container's flags are copied once, so later changes reach cells only after they are
    /// recreated.
    /// </summary>
    private void CreateCells()
    {

        if (itemContainer != null && cellPrefab != null && viewportContent != null) {

            //Создаем ячейки по числу слотов в контейнере.
            int cellCount = itemContainer.Content.Length;

            for (int i = 0; i < cellCount; i++) {

                //Создаем ячейку.
                cells[i] = Instantiate(cellPrefab, viewportContent);
                //Ставим основные параметры для ячейки.
                cells[i].dragCell = dragCell;
                // The cell holds the container's own item object, not a copy.
                cells[i].cellItem = itemContainer.Content[i];
                cells[i].container = this;
                cells[i].cellId = i;
                cells[i].cellIdAlt = i;
                cells[i].SetContentSprite(itemContainer.Content[i].cellSprite);
                cells[i].UpdateCounterText();
                cells[i].isDragAllowed = this.isDragAllowed;
                cells[i].isSelectionAllowed = this.isSelectionAllowed;
                cells[i].isQuestMoveAllowed = this.isQuestMoveAllowed;
                cells[i].showSmallInfoOnHold = this.isSmallInfoNeeded;
                cells[i].showInfoWithoutButtons = showInfoWithoutButtons;
            }
        }

        if (showStorageCounter) {
            UpdateStorageCounter();
        }

        ResizeToMinimal();


    }

    /// <summary>
    /// Shows as many leading cells as there are non-empty items matching itemTypeFilter (recipes by
    /// their crafted item's type), at least minimalCellsCount, and hides the rest. This relies on
    /// LoadContainerContents packing matches at the front: 3 matches, a minimum of 6 and 20 slots
    /// leave cells 0–5 visible.
    /// </summary>
    public void ResizeToMinimal() {
        if (!resizeToMinimal) {
            return;
        }

        int cellCount = itemContainer.Content.Length;

        // Nothing to resize until every slot has a cell.
        if (this.cells == null || this.cells.Length < cellCount) {
            return;
        }

        bool empty = true;
        int maxId = 0;
        BIItem tempItem = new BIItem();
        for (int i = 0; i < cellCount; i++) {
            tempItem.CopyValuesFrom(gameManager.objectsCollection.GetItemById(itemContainer.Content[i].idCraft));
            if (itemContainer.Content[i].count > 0) {
                if ((itemTypeFilter == itemContainer.Content[i].itemType) || (itemTypeFilter == tempItem.itemType && itemContainer.Content[i].itemType == EBIItemType.Recipe) ) {
                    empty = false;
                    maxId++;
                }
            }
        }

        if (maxId < minimalCellsCount) {
            maxId = minimalCellsCount;
        }

        for (int i = 0; i < cellCount; i++) {
            if (cells[i] != null) {
                if (i >= maxId) {
                    cells[i].gameObject.SetActive(false);
                } else {
                    cells[i].gameObject.SetActive(true);
                }

            }
        }



    }

    public void ShowProgressBar() {
        if (progressBar) {
            if (progressBar.progressValue >= 0f) {
                progressBar.gameObject.SetActive(true);
            } else {
                progressBar.gameObject.SetActive(true);
            }
        }
    }

    public void ShowProgressBar(bool show) {
        if (progressBar) {
            progressBar.gameObject.SetActive(show);
        }
    }

    public void UpdateStorageCounter() {


        // Containers of 100 or more slots show no counter. Otherwise it shows filled over total: 7
        // of 24 gives "7\24", since the literal is one backslash.
        if (itemContainer.Content.Length >= 100) {
            storageCounterText.text = string.Empty;
            return;
        }

        int contentCounter = 0;

        int len = itemContainer.Content.Length;
        for (int i = 0; i < len; i++) {
            if (itemContainer.Content[i].count > 0) {
                contentCounter++;
            }
        }

        storageCounterText.text = contentCounter.ToString() + "\\" + len.ToString();
    }

    /// <summary>
    /// Обновление всевозможных данных, когда контейнер всего целиком открывается заново.
    /// </summary>
    public void LoadContainerContents() {

        // No cells were built, so there is nothing to fill.
        if (this.cells == null) {
            ResizeToMinimal();
            return;
        }

        if (itemContainer != null && cellPrefab != null && viewportContent != null) {


            itemContainer.UpdateFoodDurability();


            //Отчищаем выделение и итемы.
            for (int i = 0; i < cells.Length; i++) {
                // Every cell is reset to the shared clearItem so none keeps a stale item.
                // cellIdAlt -1 marks a cell bound to no slot, and unfilled cells keep it.
                cells[i].cellItem = clearItem;
                cells[i].SetContentSprite(null);
                cells[i].UpdateCounterText();
                cells[i].cellIdAlt = -1;
                cells[i].Highlight(false);
            }



            // isLoadedCount is the next free cell, so matches are packed at the front in slot
            // order. Food in slots 2 and 5 lands in cells 0 and 1 with cellIdAlt 2 and 5.
            int isLoadedCount = 0;
            BIItem tempItem = new BIItem();

            //Поочереди вытаскиваем итемы из контейнера и ставим в ячейки.
            for (int i = 0; i < itemContainer.Content.Length; i++) {

                //Если стоит фильтр - оключающий доп. подсветку.
                if (!CraftHighlighting && !learnHighlighting) {

                    //Проверка на то, что контейнер отображает все возможные типы предметов, подход итема по типу.
                    if (itemTypeFilter == EBIItemType.ForcedAny || itemTypeFilter == EBIItemType.Any || itemContainer.Content[i].itemType == itemTypeFilter || (itemContainer.Content[i].recipeType == itemTypeFilter && itemContainer.Content[i].itemType == EBIItemType.Recipe)) {
                        //Провека на здание в рецепте (случай наличия рецепта у торговца).
                        if ((!noBuildingRecepies) || (noBuildingRecepies && itemContainer.Content[i].recipeType != EBIItemType.Building)) {
                            // ForcedAny or 0 shows everything, and a recipe also matches by its
                            // recipeType.
                            cells[isLoadedCount].cellIdAlt = i;
                            cells[isLoadedCount].cellItem = itemContainer.Content[i];
                            cells[isLoadedCount].SetContentSprite(itemContainer.Content[i].cellSprite);
                            cells[isLoadedCount].UpdateCounterText();
                            // In plain mode every occupied cell is tinted.
                            if (cells[isLoadedCount].cellItem.id > 0) {
                                cells[isLoadedCount].Highlight(true);
                            }
                            isLoadedCount++;
                        }
                    }
                 
                 //Для Крафта - подсветка возможности крафта.
                } else if (CraftHighlighting) {

                    // Here filtering uses the item looked up by idCraft rather than the slot's own
                    // type.
                    tempItem.CopyValuesFrom( gameManager.objectsCollection.GetItemById( itemContainer.Content[ i ].idCraft ) );

                    //Проверка на то, что контейнер отображает все возможные типы предметов, подход итема по типу.
                    if (itemTypeFilter == EBIItemType.ForcedAny || itemTypeFilter == EBIItemType.Any || tempItem.itemType == itemTypeFilter || (tempItem.recipeType == itemTypeFilter && tempItem.itemType == EBIItemType.Recipe)) {

                        //Провека на здание в рецепте (случай наличия рецепта у торговца).
                        if (!noBuildingRecepies || (noBuildingRecepies && itemContainer.Content[i].recipeType != EBIItemType.Building)) {
                            // The tint follows CheckIfCanCraft for this entry.
                            cells[isLoadedCount].Highlight(gameManager.playerInventory.CheckIfCanCraft(itemContainer.Content[i]));
                            cells[isLoadedCount].cellIdAlt = i;
                            cells[isLoadedCount].cellItem = itemContainer.Content[i];
                            cells[isLoadedCount].SetContentSprite(itemContainer.Content[i].cellSprite);
                            cells[isLoadedCount].UpdateCounterText();
                            isLoadedCount++;
                        }
                    }
                } else if (learnHighlighting) {

                    tempItem.CopyValuesFrom(gameManager.objectsCollection.GetItemById(itemContainer.Content[i].idCraft));

                    //Проверка на то, что контейнер отображает все возможные типы предметов, подход итема по типу.
                    if (itemTypeFilter == EBIItemType.ForcedAny || itemTypeFilter == EBIItemType.Any || tempItem.itemType == itemTypeFilter || (tempItem.recipeType == itemTypeFilter && tempItem.itemType == EBIItemType.Recipe)) {

                        //Провека на здание в рецепте (случай наличия рецепта у торговца).
                        if (!noBuildingRecepies || (noBuildingRecepies && itemContainer.Content[i].recipeType != EBIItemType.Building)) {

                            // The tint follows CheckIfCanLearn for this entry.
                            cells[isLoadedCount].Highlight(gameManager.playerInventory.CheckIfCanLearn(itemContainer.Content[i]));
                            cells[isLoadedCount].cellIdAlt = i;
                            cells[isLoadedCount].cellItem = itemContainer.Content[i];
                            cells[isLoadedCount].SetContentSprite(itemContainer.Content[i].cellSprite);
                            cells[isLoadedCount].UpdateCounterText();
                            isLoadedCount++;
                        }
                    }


                }
            }


        }

        if (showStorageCounter) {
            UpdateStorageCounter();
        }

        // Resize runs last because it counts on the packed order above.
        ResizeToMinimal();

    }





    /*
     * SELECTION SYSTEM
     */


    /// <summary>
    /// Снимает выделение с остальных контейнеров, 
    /// а также снимает указанное выделение и обновляет информацию в объекте захвата.
    /// </summary>
    /// <param name="id"></param>
    public void DeselectOther(int id) {


        // id is a display index. -1 deselects every cell but leaves currentSelectionAlt as it was.
        itemContainer.UpdateFoodDurability();


        int len = itemContainer.Content.Length;


        //Обновляем текущее выделение и ищем его в списке.
        if (id != -1) currentSelectionAlt = cells[id].cellIdAlt;
        currentSelection = id;

        len = itemContainer.Content.Length;
        for (int i = 0; i < len; i++) {
            if (i != id) {
                cells[i].Deselect();
            } else {
                // SelectVisual rather than Select, which would call back into this method.
                cells[i].SelectVisual();
            }
        }


        len = containersForDeselection.Length;
        for (int i = 0; i < len; i++) {
            // Other containers are cleared silently, without info updates or reports.
            containersForDeselection[i].DeselectOnly();
        }





        //Выключаем объекты.
        foreach (GameObject objectToHide in objectsToHideOnClick) {
            objectToHide.SetActive(false);
        }

        //Пробуем вывести информацию об выделенной ячейке.
        if (SelectionInfoObject != null && id >= 0) {
            SelectionInfoObject.SetActive(true);
            // Receivers lacking the method are skipped without error.
            SelectionInfoObject.SendMessage("SelectedCellWithItem", cells[id].cellItem, SendMessageOptions.DontRequireReceiver);

            //Альтернативный вариант
            if (SelectionInfoObjectAlter) SelectionInfoObjectAlter.SendMessage("SelectedCellWithItem", cells[id].cellItem, SendMessageOptions.DontRequireReceiver);
        }


        //Для объекта без кнопок.

        if (SelectionInfoObjectNoButtons != null && id >= 0) {
            SelectionInfoObjectNoButtons.SetActive(true);
            SelectionInfoObjectNoButtons.SendMessage("SelectedCellWithItem_NOButtons", cells[id].cellItem, SendMessageOptions.DontRequireReceiver);
        }

        //Выводим сообщения всем ожидающим объектам.
        SelectionReport();


    }


    /// <summary>
    /// Выбор следующего элемента.
    /// </summary>
    public void SelectNext() {
        // Clamped to the last cell; from -1 it moves to 0.
        currentSelection = Mathf.Min(currentSelection + 1, cells.Length - 1);
        DeselectOther(currentSelection);
    }
    /// <summary>
    /// Выбор предыдущего элемента.
    /// </summary>
    public void SelectPrev() {
        // Clamped at 0, also when nothing was selected.
        currentSelection = Mathf.Max(currentSelection - 1, 0);
        DeselectOther(currentSelection);
    }

    /// <summary>
    /// Вывод отчета о выделенном итеме.
    /// </summary>
    public void SelectionReport() {
        if (SelectionReportObjects != null && SelectionReportObjects.Length > 0) {
            int len = SelectionReportObjects.Length;
            for (int i = 0; i < len; i++) {
                // No options are given, so each report object must define SelectionChanged or
                // Unity logs an error.
                SelectionReportObjects[i].SendMessage("SelectionChanged", this);
            }
        }
    }


    /// <summary>
    /// Обновление счетов выделенной ячейки в окнах внешнего отображения.
    /// </summary>
    public void SelectionInfoUpdate() {
        // Refreshes the info objects only; cell visuals and reports stay as they are.
        if (currentSelection != -1 && currentSelection < cells.Length) {

            //Пробуем вывести информацию об выделенной ячейке.
            if (SelectionInfoObject) {
                SelectionInfoObject.SetActive(true);
                SelectionInfoObject.SendMessage("SelectedCellWithItem", cells[currentSelection].cellItem, SendMessageOptions.DontRequireReceiver);

                //Альтернативный вариант
                if (SelectionInfoObjectAlter) SelectionInfoObjectAlter.SendMessage("SelectedCellWithItem", cells[currentSelection].cellItem, SendMessageOptions.DontRequireReceiver);
            }


            //Для объекта без кнопок.

            if (SelectionInfoObjectNoButtons) {
                SelectionInfoObjectNoButtons.SetActive(true);
                SelectionInfoObjectNoButtons.SendMessage("SelectedCellWithItem_NOButtons", cells[currentSelection].cellItem, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Снять выделение без особых действий.
    /// </summary>
    public void DeselectOnly() {
        // Resets the selection without hiding info objects or sending reports.
        int len = itemContainer.Content.Length;

        if (this.cells == null) {
            return;
        }


        for (int i = 0; i < len; i++) {
            cells[i].Deselect();
        }

        currentSelection = -1;
        currentSelectionAlt = -1;
    }











    //Вызовы для кнопки фильтра.
    public void SetFilterWeapons() {
        SetFilter(EBIItemType.Weapon);
    }
    public void SetFilterAny() {
        SetFilter(EBIItemType.Any);
    }
    public void SetFilterBuilding() {
        SetFilter(EBIItemType.Building);
    }
    public void SetFilterResource() {
        SetFilter(EBIItemType.Resource);
    }
    public void SetFilterFood() {
        SetFilter(EBIItemType.Food);
    }
    public void SetFilterQuests() {
        SetFilter(EBIItemType.Quest);
    }
    public void SetFilterClothes() {
        SetFilter(EBIItemType.Clothes);
    }

    /// <summary>
    /// Changing the filter rebuilds the view at once.
    /// </summary>
    public void SetFilter(EBIItemType filter) {
        itemTypeFilter = filter;
        LoadContainerContents();
    }

}
