using UnityEngine;

/// <summary>
/// The inside of a world's houses: where the player comes out when leaving one.
/// </summary>
public class CInteriorsBase : MonoBehaviour
{
    public Transform bunkerExitTransform;
    [HideInInspector] public Vector3 currentExitPoint;

    /// <summary>
    /// Leaving the house puts the player outdoors at currentExitPoint, with the weather and the quest
    /// marker the house hid.
    /// </summary>
    public void ExitHouse()
    {
        if (!CGameManager.manager.dayNightCycle.isInHouse)
            return;
        CGameManager.manager.playerObjectTransform.position = currentExitPoint;
        CGameManager.manager.dayNightCycle.MoveOutHouse();
        CGameManager.manager.mapDrawer.ShowCustomQuestMarkerOnScreenIfWasActive();
    }
}
