/*
 * While a Player-tagged collider is inside this trigger, the manager's smooth camera is set high,
 * and leaving clears it.
 */
using UnityEngine;

public class CPlayerCameraLevelZone : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
           CGameManager.manager.smoothCamera.isHigh = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            CGameManager.manager.smoothCamera.isHigh = false;
        }
    }
}
