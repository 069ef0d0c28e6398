/*
 * Holds three inspector-filled lists of inventory items and finds items by name across them. Start
 * runs once and gives each item that has no sprite the default sprite, changing those item objects
 * in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPickableObjectsBase : MonoBehaviour 
{
	public Sprite defaultItemSprite;	// Рисунок которы появится у предмета если при его настройке в спрайт не был присвоен рисунок.
	public List<CInventoryItem> weapons = new List<CInventoryItem>();
	public List<CInventoryItem> food = new List<CInventoryItem>();
	public List<CInventoryItem> resources = new List<CInventoryItem>();

	/// <summary>
	/// Checks weapons, then food, then resources and returns the first exact, case-sensitive name
	/// match, so a name found in two lists resolves to the earlier list; null means none matched.
	/// </summary>
	public CInventoryItem GetItemByName(string name)
	{
		foreach (CInventoryItem oneWeaponItem in weapons)
		{
			if (oneWeaponItem.itemName.Equals (name))
			{
				return oneWeaponItem;
			}
		}
		foreach (CInventoryItem oneFoodItem in food) 
		{
			if (oneFoodItem.itemName.Equals (name)) 
			{
				return oneFoodItem;
			}
		}
		foreach (CInventoryItem oneResourceItem in resources) 
		{
			if (oneResourceItem.itemName.Equals (name)) 
			{
				return oneResourceItem;
			}
		}
		return null;
	}

	/// <summary>
	/// Unity calls this once before the first Update, so code that reads items before then can
	/// still see a null sprite.
	/// </summary>
	void Start()
	{
		foreach (CInventoryItem oneWeaponItem in weapons)
		{
			if (oneWeaponItem.sprite == null) 
			{
				oneWeaponItem.sprite = defaultItemSprite;
			}
		}
		foreach (CInventoryItem oneFoodItem in food) 
		{
			if (oneFoodItem.sprite == null) 
			{
				oneFoodItem.sprite = defaultItemSprite;
			}
		}
		foreach (CInventoryItem oneResourceItem in resources) 
		{
			if (oneResourceItem.sprite == null) 
			{
				oneResourceItem.sprite = defaultItemSprite;
			}
		}
	}

	void Update ()
	{
	
	}
}
