/*
 * Moves the player's transform to pointTo's position whenever MouseClick runs.
 */
using UnityEngine;

public class CLadderTeleport : MonoBehaviour
{
    public Transform pointTo;

    void MouseClick()
    {
        CGameManager.manager.playerObjectTransform.position = pointTo.position;
    }
}
