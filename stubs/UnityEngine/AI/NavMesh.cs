// Stands in for UnityEngine.AI: there is no baked NavMesh. NavMesh.SamplePosition answers the point itself; a NavMeshAgent
// walks straight to its destination at its speed, turning toward its path at angularSpeed, and stops at stoppingDistance.
using UnityEngine;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public bool hit { get; set; }
        public float distance { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>Every point is on the mesh.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true, distance = 0 };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool isStopped;
        public bool updateRotation = true;
        Vector3 target;
        bool pathSet;
        Vector3 vel;

        public bool isOnNavMesh => isActiveAndEnabled;
        public bool hasPath => pathSet;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public Vector3 velocity { get => vel; set => vel = value; }
        public Vector3 destination { get => pathSet ? target : transform.position; set => SetDestination(value); }
        /// <summary>Straight-line distance to the destination; 0 without a path.</summary>
        public float remainingDistance => pathSet ? Vector3.Distance(transform.position, target) : 0f;

        /// <summary>False (nothing set) when the agent is not active, as Unity refuses it off the NavMesh.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            this.target = target; pathSet = true;
            return true;
        }
        public void ResetPath() { pathSet = false; vel = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }

        void Update()
        {
            float dt = Time.deltaTime;
            var pos = transform.position;
            var to = target - pos;
            float dist = to.magnitude;
            if (!pathSet || isStopped || dt <= 0 || dist <= stoppingDistance) { vel = Vector3.zero; return; }
            var next = Vector3.MoveTowards(pos, target, Mathf.Min(speed * dt, dist - stoppingDistance));
            vel = (next - pos) / dt;
            transform.position = next;
            var flat = new Vector3(to.x, 0, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
