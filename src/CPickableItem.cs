using UnityEngine;

/// <summary>
/// An item lying in the world, tagged "PickableItem". Spawners may set only itemId and itemCount;
/// the item is then built from the catalogue.
/// </summary>
public class CPickableItem : MonoBehaviour
{
    public BIItem item = new BIItem();
    public int itemId;
    /// <summary>
    /// When above 0 it overrides item.count.
    /// </summary>
    public int itemCount;
    /// <summary>
    /// When above 0, the translation shown instead of the item's note.
    /// </summary>
    public int translationId;
    [HideInInspector] public bool collected;
    public bool isDisabled;

    /// <summary>
    /// Fills the item before the player can reach it, so its name and count show on pickup.
    /// </summary>
    void Start()
    {
        GetItem();
    }

    /// <summary>
    /// Returns a copy, so the caller may change its count.
    /// </summary>
    public BIItem GetItem()
    {
        if (item.id == 0)
        {
            item.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(itemId));
        }
        if (itemCount > 0)
        {
            item.count = itemCount;
        }
        return new BIItem(item);
    }

    /// <summary>
    /// Tells the other components (CQuestItem) that the item is taken, then removes it.
    /// </summary>
    public void Collected(GameObject collector)
    {
        SendMessage("ItemCollected", SendMessageOptions.DontRequireReceiver);
        Destroy(gameObject);
    }
}
