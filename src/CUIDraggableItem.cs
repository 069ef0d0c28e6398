/*
 * Drag visual for inventory slots: shows the dragged item's sprite and follows the mouse each
 * frame while underDrag is true; the slot starting a drag fills from and draggedItem.
 */
using UnityEngine;
using UI;
using UnityEngine.UI;

public class CUIDraggableItem : MonoBehaviour {
	public Image imageMain;
	public CUIInventoryItem from;
	public CUIInventoryItem to;
	public CInventoryItem draggedItem;
	public bool underDrag;
	// Use this for initialization
	void Start () {
		
	}

	public void DragThis(CInventoryItem item){
		imageMain.sprite = item.sprite;
	}

	public void Hide(){
		imageMain.sprite = null;
		// Moves it far down instead of deactivating the GameObject.
		transform.position = new Vector3(0,-10000,0);
	}

	public void MoveToMouse(){
		transform.position = Input.mousePosition;
	}

	// Update is called once per frame
	void Update () {
		if(underDrag){
			transform.position = Input.mousePosition;

		}
	}
}
