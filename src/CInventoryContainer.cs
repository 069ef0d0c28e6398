using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace UI
{
    /// <summary>
    /// Хранилище старой системы инвентаря (CInventoryItem). Предметы лежат подряд: номер слота - индекс в списке,
    /// как их показывает CUIInventoryList. Стопки одного предмета узнаются по itemName.
    /// </summary>
    public class CInventoryContainer : MonoBehaviour
    {
        public List<CInventoryItem> items = new List<CInventoryItem>();
        public int slotsCount = 16;

        //Отображение содержимого.
        public CUIInventoryList uiInventoryList;

        //Выбранный слот (ставит список) и те, кому о нём сообщить.
        public int currentSelection = -1;
        public UnityEvent eventSelectionChanged = new UnityEvent();

        void Start()
        {
            if (uiInventoryList)
            {
                uiInventoryList.SetInventoryContainer(this);
                UpdateUI();
            }
        }

        /// <summary>
        /// Кладёт в слот: за последним предметом - как AddItem(item); к такому же - докладывает; занятый другим
        /// предметом слот получает новый, а прежний возвращается как остаток (так перетаскивание меняет их местами).
        /// </summary>
        public CInventoryItem AddItem(CInventoryItem item, int slot)
        {
            if (slot >= items.Count)
            {
                return AddItem(item);
            }
            CInventoryItem inSlot = items[slot];
            if (inSlot.itemName.Equals(item.itemName))
            {
                return Merge(inSlot, item);
            }
            items[slot] = item;
            return inSlot;
        }

        /// <summary>
        /// Докладывает в неполные стопки, остальное - новыми стопками в свободные слоты. Возвращает остаток или null.
        /// </summary>
        public CInventoryItem AddItem(CInventoryItem item)
        {
            foreach (CInventoryItem stack in items)
            {
                if (item.itemCount > 0 && stack.itemName.Equals(item.itemName))
                {
                    Merge(stack, item);
                }
            }
            while (item.itemCount > 0 && items.Count < slotsCount)
            {
                CInventoryItem stack = new CInventoryItem(item);
                stack.itemCount = Mathf.Min(item.itemCount, Mathf.Max(item.maxStackSize, 1));
                item.itemCount -= stack.itemCount;
                items.Add(stack);
            }
            return item.itemCount > 0 ? item : null;
        }

        CInventoryItem Merge(CInventoryItem stack, CInventoryItem item)
        {
            int moved = Mathf.Min(item.itemCount, Mathf.Max(stack.maxStackSize - stack.itemCount, 0));
            stack.itemCount += moved;
            item.itemCount -= moved;
            return item.itemCount > 0 ? item : null;
        }

        /// <summary>
        /// Забирает предмет слота целиком; следующие предметы сдвигаются.
        /// </summary>
        public CInventoryItem TakeItemFromSlot(int slot)
        {
            CInventoryItem taken = items[slot];
            items.RemoveAt(slot);
            return taken;
        }

        public void UpdateUI()
        {
            if (uiInventoryList)
            {
                uiInventoryList.LoadItems(items);
            }
        }

        public void InformSubscribers()
        {
            eventSelectionChanged.Invoke();
        }
    }
}
