/*
 * Sets the player's interaction tech type while the Player-tagged object stands inside this
 * trigger, and sets it to none on leaving; leaving any such zone clears it, even when the player
 * is still inside another.
 */
using UnityEngine;

public class CTechTrigger : MonoBehaviour
{

    public EBIItemTechType techType;

    private CGameManager gameManager;

    void Awake()
    {
        GameObject sceneMaster = GameObject.Find("GAMEMANAGER");
        if (sceneMaster)
        {
            gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            gameManager.playerInteraction.techLevelAround = techType;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            gameManager.playerInteraction.techLevelAround = EBIItemTechType.none;
        }
    }
}
