using UnityEngine;
using UnityEngine.AI;

namespace dalvinia
{
    /// <summary>
    /// Обёртка над NavMeshAgent того же объекта: включение, остановка и движение к точке с заданной скоростью.
    /// </summary>
    public class AI_Movement : MonoBehaviour
    {
        private NavMeshAgent agent;

        private void Awake()
        {
            agent = GetComponent<NavMeshAgent>();
        }

        /// <summary>
        /// Скорость агента; ноль, пока агент выключен.
        /// </summary>
        public Vector3 GetVelocity()
        {
            return agent.isActiveAndEnabled ? agent.velocity : Vector3.zero;
        }

        public void EnableAgent()
        {
            agent.enabled = true;
        }

        public void DisableAgent()
        {
            agent.enabled = false;
        }

        /// <summary>
        /// Останавливает или запускает агента; выключенный агент не трогаем (вне NavMesh Unity этого не позволяет).
        /// </summary>
        public void IsStopped(bool stopped)
        {
            if (agent.isOnNavMesh)
            {
                agent.isStopped = stopped;
            }
        }

        public void SetDestination(Vector3 target, float speed)
        {
            agent.speed = speed;
            agent.SetDestination(target);
        }
    }
}
