/*
 * When clicked, opens the crafting UI unless the building marker is active. The canvas player
 * manager is notified only if it already has an instance.
 */
using UnityEngine;
using CyneVik.Utils;

public class CWorkBench : MonoBehaviour
{
    private void MouseClick()
    {
        if (!CGameManager.manager.playerInventory.buildingMarkerObject.activeInHierarchy)
        {
            if (Singleton<CanvasPlayerManager>.InstanceWithoutCreating != null)
            {
                Singleton<CanvasPlayerManager>.Instance.OnOpenedInventoryContainer();
            }

            CGameManager.manager.playerInventory.OpenCraft();
        }
    }
}
