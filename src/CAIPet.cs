using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The player's pet. Called back, it walks to the player on its NavMeshAgent.
/// </summary>
public class CAIPet : MonoBehaviour
{
    private NavMeshAgent agent;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    public void CallBackToPlayer()
    {
        agent.SetDestination(CGameManager.manager.playerObjectTransform.position);
    }
}
