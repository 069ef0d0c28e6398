/*
 * Describes one inventory entry: its count against a stack limit, its type, icon and id, its
 * gathering and fight damage, its hand and world prefabs, and its texts; it is marked serializable
 * so Unity can save its fields.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CInventoryItem {
    public string itemName = "default";
    public int itemCount = 1;
    public int maxStackSize = 1;
    public EBIItemType itemType;
    public Sprite sprite;
    public int id;
    public float damageGathering = 1.0f;
    public float damageFight = 1.0f;
    public GameObject prefabHands;
    public GameObject prefabWorld;
    public string itemNameDescription = string.Empty;
    public string itemDescription = string.Empty;
    public EBIItemGatheringGroup itemGatheringType;

    /// <summary>
    /// Keeps the field defaults: the name "default", a count and stack size of 1, and both damages
    /// at 1.0.
    /// </summary>
    public CInventoryItem() { }

    /// <summary>
    /// Copies all fields, but the sprite and prefabs are copied by reference, so both items share
    /// those assets; a null item throws.
    /// </summary>
    public CInventoryItem(CInventoryItem item) {
        this.itemName = item.itemName;
        this.itemCount = item.itemCount;
        this.maxStackSize = item.maxStackSize;
        this.itemType = item.itemType;
        this.itemGatheringType = item.itemGatheringType;
        this.sprite = item.sprite;
        this.id = item.id;
        this.damageGathering = item.damageGathering;
        this.damageFight = item.damageFight;
        if (item.prefabHands != null) {
            this.prefabHands = item.prefabHands;
        }
        if (item.prefabWorld != null) {
            this.prefabWorld = item.prefabWorld;
        }
        itemNameDescription = item.itemNameDescription;
        itemDescription = item.itemDescription;
    }
}
