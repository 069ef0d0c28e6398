/*
 * Fills each empty slot of worldObjects with a new instance of the game manager's default
 * world-object prefab, marked fake. Slots stay empty when no default prefab is set.
 */
using UnityEngine;

public class CWorldObjectBaseArray : MonoBehaviour
{
    public CWorldObjectBase[]worldObjects;

    public void FillEmptyItems()
    {
        for(int i =0;i<worldObjects.Length;i++)
        {
            if (worldObjects[i] == null && CGameManager.manager.defaultCWOBPrefab)
            {
                worldObjects[i] = Instantiate(CGameManager.manager.defaultCWOBPrefab);
                worldObjects[i].fake = true;
            }
        }
    }
}
