using UnityEngine;

/// <summary>
/// Shows this object, or a separate target, from a world object's flag or a quest's completion. It
/// rechecks at start and whenever the player enters the trigger.
/// </summary>
public class CWorldObjectActivate : MonoBehaviour
{
    public CWorldObjectBase worldObject;
    public GameObject objectToActivate;
    public bool isActivateOnQuestComplete;
    public int questID;
    void Start()
    {
        TryActivate();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            TryActivate();
        }
    }

    public void TryActivate()
    {
        if (worldObject)
        {
            // Without the quest option, visibility follows the linked world object's
            // boolVarible01. The target is shown or hidden, or this object when there is none,
            // so the trigger stays to check again.
            if (!isActivateOnQuestComplete)
            {
                (objectToActivate ? objectToActivate : gameObject).SetActive(worldObject.parameters.boolVarible01);
            }
            else
            {
                (objectToActivate ? objectToActivate : gameObject).SetActive(CGameManager.manager.questDataBase.IsQuestDone(questID));
            }

        }
        else if (objectToActivate)
        {
            // With no world object linked, only the quest option changes objectToActivate.
            if(isActivateOnQuestComplete)
            {
                objectToActivate.SetActive(CGameManager.manager.questDataBase.IsQuestDone(questID));
            }
        }
    }
    public void Activate()
    {
        // With no linked world object this always hides.
        if(!worldObject || !worldObject.parameters.boolVarible01)
        {
            gameObject.SetActive(false);   
        }
        else
        {
            gameObject.SetActive(true);   
        }
    }
}
