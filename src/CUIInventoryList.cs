/*
 * Builds a grid of inventory slot cells inside a scroll view's panel and shows a
 * CInventoryContainer's items in them. Awake creates hidden background and foreground cell pairs
 * once; LoadItems shows backgrounds for the original slot count and a filled foreground per item,
 * then lays the grid out again. Cells call Select, which keeps one highlighted cell across the
 * linked lists and passes the index to the container.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using UnityEngine.UI;

public class CUIInventoryList : MonoBehaviour {

	public GameObject uiPanel;
	public GameObject uiScrollView;
	public GameObject uiItemBack;
	public GameObject uiItemBackground;
	public Sprite cellBackgroundSprite;
	public int scrollBarWidth = 4;
	public int cellsCount = 4;
	int cellsCountForBG = 4;
	public int cellsSize = 64;

	List<GameObject> uiCells = new List<GameObject>();
	List<GameObject> uiCellsBG = new List<GameObject>();
	public CUIDraggableItem dragItem;
	public List<CUIInventoryList> inventoryListsForDeselection;
	public CUIInventoryInformation inventoryInformation;
	List<CInventoryItem> items;
	CInventoryContainer inventoryContainer;
	int currentSelection;
	void Awake () {
		// Keeps the inspector's slot count: LoadItems later overwrites cellsCount, but
		// backgrounds, Select and Deselect use this value.
		cellsCountForBG = cellsCount;
		CreateCUI();

	}

	/// <summary>
	/// Cells exist only after Awake has run CreateCUI, so this reaches every cell only when called
	/// after Awake.
	/// </summary>
	public void SetInventoryContainer(CInventoryContainer ic){
		inventoryContainer = ic;

		foreach (var item in uiCells)
		{
			CUIInventoryItem inventoryItem = item.GetComponent<CUIInventoryItem>();
			inventoryItem.SetInventoryContainer(ic);
		}
	}

	void CreateCUI() {
		RectTransform uiRTForScrollView = uiScrollView.GetComponent<Image>().rectTransform;

		float spacingHorizontal = uiRTForScrollView.rect.xMin + 8;
		float spacingVertical = -8;

		RectTransform uiRTForPanel = uiPanel.GetComponent<Image>().rectTransform;

		// Example: xMin -150, xMax 150, scrollBarWidth 4, cellsSize 64 gives start -142 and
		// (150+142-4)/64 = 4.5, truncated to 4 columns.
		int columnCount =(int)((uiRTForScrollView.rect.xMax - spacingHorizontal - scrollBarWidth)/cellsSize);

		if(columnCount == 0){
			columnCount = 1;
		}

		// Both operands are int, so this divides with truncation before rounding: 10 cells over 4
		// columns give 2, and the height below adds one row for 3.
		int rowsCount = Mathf.RoundToInt(cellsCountForBG/columnCount);

		uiRTForPanel.sizeDelta = new Vector2((int)((uiRTForScrollView.rect.xMax - spacingHorizontal - scrollBarWidth)/cellsSize)*cellsSize, cellsSize * (rowsCount+1) + 16);

		for(int i=0; i<cellsCount; i++){
			// The background is instantiated first, so it comes earlier among the panel's children
			// and is drawn behind its cell.
			GameObject uiCellBG = GameObject.Instantiate(uiItemBackground, uiPanel.transform);
			GameObject uiCellGO = GameObject.Instantiate(uiItemBack, uiPanel.transform);
			uiCellGO.GetComponent<CUIInventoryItem>().dragItem = dragItem;
			uiCellGO.GetComponent<CUIInventoryItem>().uiInventoryList = this;

			uiCellsBG.Add(uiCellBG);
			uiCells.Add(uiCellGO);

			Image image = uiCellGO.GetComponent<Image>();
			Image imageBG = uiCellBG.GetComponent<Image>();
			if(cellBackgroundSprite != null){
				imageBG.sprite = cellBackgroundSprite;
			}

			RectTransform rtFront = image.rectTransform;
			RectTransform rtBack = imageBG.rectTransform;

			rtFront.localPosition = new Vector3(spacingHorizontal,spacingVertical,0);
			rtBack.localPosition = new Vector3(spacingHorizontal,spacingVertical,0);

			spacingHorizontal+= cellsSize;
			// With the example above, x runs -142, -78, -14, 50, then 114 exceeds 150-64-4 = 82
			// and wraps, giving 4 cells per row.
			if(spacingHorizontal > ((uiRTForScrollView.rect.xMax - cellsSize - scrollBarWidth))){
				spacingHorizontal = uiRTForScrollView.rect.xMin + 8;
				spacingVertical-= cellsSize;
			}

			uiCellGO.SetActive(false);
			uiCellBG.SetActive(false);
		}

	}

	/// <summary>
	/// Hides every foreground, shows the first cellsCountForBG backgrounds, then shows and fills
	/// one foreground per item; items beyond the created cells are not shown.
	/// </summary>
	void UpdateCUI(){
		foreach (var element in uiCells)
		{
			element.SetActive(false);
		}

		for(int i = 0 ; i < cellsCountForBG; i++){
			if(uiCellsBG != null && uiCellsBG.Count > i){
				uiCellsBG[i ].SetActive(true);
			}
		}


		for(int i = 0 ; i < items.Count; i++){
			if(items!= null && uiCells != null && uiCells.Count > i){
				uiCells[i].SetActive(true);
				CUIInventoryItem uiCell = uiCells[i].GetComponent<CUIInventoryItem>();
				uiCell.SetMainImage(items[i].sprite);
				uiCell.item = items[i];
				// The slot index the cell uses to take from or add into the container.
				uiCell.itemPosition = i;
				uiCell.counterText.text = items[i].itemCount.ToString();
			}
		}

		RectTransform uiRTForScrollView = uiScrollView.GetComponent<Image>().rectTransform;

		float spacingHorizontal = uiRTForScrollView.rect.xMin + 8;
		float spacingVertical = -8;

		RectTransform uiRTForPanel = uiPanel.GetComponent<Image>().rectTransform;

		int columnCount =(int)((uiRTForScrollView.rect.xMax - spacingHorizontal - scrollBarWidth)/cellsSize);

		if(columnCount == 0){
			columnCount = 1;
		}

		// A partial last row counts: 10 cells over 4 columns give 3 rows.
		int rowsCount = Mathf.CeilToInt((float)cellsCountForBG/columnCount);

		uiRTForPanel.sizeDelta = new Vector2((int)((uiRTForScrollView.rect.xMax - spacingHorizontal - scrollBarWidth)/cellsSize)*cellsSize, cellsSize * rowsCount + 16);


		for(int i = 0 ; i < uiCells.Count; i++){
			GameObject uiCellGO =uiCells[i];
			// uiCellsBG grows in step with uiCells in CreateCUI, so the same index is valid in
			// both.
			GameObject uiCellBG =uiCellsBG[i];
			Image image = uiCellGO.GetComponent<Image>();
			Image imageBG = uiCellBG.GetComponent<Image>();

			RectTransform rtFront = image.rectTransform;
			RectTransform rtBack = imageBG.rectTransform;

			rtFront.localPosition = new Vector3(spacingHorizontal,spacingVertical,0);
			rtBack.localPosition = new Vector3(spacingHorizontal,spacingVertical,0);

			spacingHorizontal+= cellsSize;
			if(spacingHorizontal > ((uiRTForScrollView.rect.xMax - cellsSize  - scrollBarWidth))){
				spacingHorizontal = uiRTForScrollView.rect.xMin + 8;
				spacingVertical-= cellsSize;
			}
		}
	}
	// show items
	public void LoadItems(List<CInventoryItem> items_loc)
	{
		// After Awake this class no longer reads cellsCount, so no cells are created here.
		cellsCount = items_loc.Count;
		items = items_loc;
		UpdateCUI();
	}

	public void Drop(){
		// No slot index is given, so the container picks where the item goes; anything that does
		// not fit returns to the source container.
		CInventoryItem remainedItem = inventoryContainer.AddItem(dragItem.draggedItem);

		if(remainedItem != null && remainedItem.itemCount > 0){
			dragItem.from.inventoryContainer.AddItem(remainedItem);
		}
		dragItem.from.inventoryContainer.UpdateUI();
		inventoryContainer.UpdateUI();
		dragItem.underDrag = false;
		dragItem.gameObject.SetActive(false);
	}

	public void Deselect(){
		for(int i = 0; i < cellsCountForBG; i++){
			CUIInventoryItem item = uiCells[i].GetComponent<CUIInventoryItem>();
			item.Deselect();
		}

	}
	public void Select(int id){
		for(int i = 0; i < cellsCountForBG; i++){
			// The chosen cell already set its selection sprite before calling here, so it is
			// skipped.
			if(i == id){
				continue;
			}
			CUIInventoryItem item = uiCells[i].GetComponent<CUIInventoryItem>();
			item.Deselect();
		}

		foreach (var inventoryList in inventoryListsForDeselection)
		{
			if(inventoryList != null){
				inventoryList.Deselect();
			}
		}

		if(inventoryInformation != null && uiCells!= null && uiCells.Count> id){
			inventoryInformation.gameObject.SetActive(true);
			inventoryInformation.LoadInfo(uiCells[id].GetComponent<CUIInventoryItem>().item);
		}

		currentSelection = id;
		// Set before InformSubscribers so subscribers see the new index.
		inventoryContainer.currentSelection = id;
		inventoryContainer.InformSubscribers();
	}

	public int GetCurrentSelection(){
		return currentSelection;
	}
}
