using UnityEngine;
using UI;
using UnityEngine.UI;

public class CUIInventoryItem : MonoBehaviour {

	public Sprite spriteForegroundHover;
	public Sprite spriteSelectionForeground;
	public Sprite spriteForeground;
	public Sprite spriteBackground;
	public Sprite spriteMainDefault;
	public Image foregroundImage;
	public Image backgroundImage;
	public Image mainImage;
	public Text counterText;
	public CUIDraggableItem dragItem;
	public CInventoryItem item;
	public int itemPosition;
	public CInventoryContainer inventoryContainer;
	public CUIInventoryList uiInventoryList;

	void Awake () {
		foregroundImage.sprite = spriteForeground;
		backgroundImage.sprite = spriteBackground;
		mainImage.sprite = spriteMainDefault;
	}

	public void SetInventoryContainer(CInventoryContainer ic){
		inventoryContainer = ic;
	}

	/// <summary>
	/// Drop onto this slot. AddItem returns whatever did not fit. That leftover goes back to the
	/// source container without a slot position.
	/// </summary>
	public void Drop() {
		CInventoryItem remainedItem = inventoryContainer.AddItem(dragItem.draggedItem, itemPosition);

		if(remainedItem != null && remainedItem.itemCount > 0){
			dragItem.from.inventoryContainer.AddItem(remainedItem);
		}
			
		// Both containers are refreshed, because the drag changed both of them.
		dragItem.from.inventoryContainer.UpdateUI();
		inventoryContainer.UpdateUI();
		dragItem.underDrag = false;
		dragItem.gameObject.SetActive(false);
	}

	/// <summary>
	/// Drop comes first and clears underDrag. Still set, the item was let go where nothing took it,
	/// so it goes back into its slot.
	/// </summary>
	public void EndDrag(){
		if(dragItem.underDrag){
			inventoryContainer.items.Insert(itemPosition, dragItem.draggedItem);
			inventoryContainer.UpdateUI();
			dragItem.gameObject.SetActive(false);
		}
		dragItem.underDrag = false;
	}

	/// <summary>
	/// The sprite is taken from this slot's item before TakeItemFromSlot empties the slot. from is
	/// set before the UpdateUI that reads it.
	/// </summary>
	public void StartDrag(){
		dragItem.gameObject.transform.position = Input.mousePosition;
		dragItem.gameObject.SetActive(true);
		dragItem.underDrag = true;
		dragItem.DragThis(item);
		dragItem.from = this;
		dragItem.draggedItem = inventoryContainer.TakeItemFromSlot(itemPosition);
		dragItem.from.inventoryContainer.UpdateUI();
		// The redraw switches off the list's last cell. When that is this one it stays on, empty,
		// so that it still gets its end-drag.
		if(!gameObject.activeSelf){
			gameObject.SetActive(true);
			SetMainImage(spriteMainDefault);
			counterText.text = "";
		}
	}

	public void SetMainImage(Sprite s){
		mainImage.sprite = s;
	}

	public void Select(){
		foregroundImage.sprite = spriteSelectionForeground;
		// The list clears every other cell but keeps this one highlighted.
		uiInventoryList.Select(itemPosition);
	}

	public void Deselect(){
		foregroundImage.sprite = spriteForeground;
	}
}
