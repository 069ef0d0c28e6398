// Stands in for UnityEngine.Rigidbody: velocity, forces and MovePosition/MoveRotation, all applied
// at the next physics step (Physics.Step). No gravity and no collision response.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;

        Vector3 accel, dv;
        Vector3? movePos;
        Quaternion? moveRot;

        public void MovePosition(Vector3 position) => movePos = position;
        public void MoveRotation(Quaternion rotation) => moveRot = rotation;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) accel += force / mass;
            else if (mode == ForceMode.Acceleration) accel += force;
            else if (mode == ForceMode.Impulse) dv += force / mass;
            else dv += force;
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                // Gravity is never added here, even when useGravity is true. Unity accelerates
                // non-kinematic bodies that use gravity by Physics.gravity on each step.
                velocity = (velocity + dv + accel * dt) * Mathf.Max(0f, 1f - drag * dt);
            }
            accel = dv = Vector3.zero;
            if (movePos.HasValue) transform.position = movePos.Value;
            if (moveRot.HasValue) transform.rotation = moveRot.Value;
            movePos = null; moveRot = null;
            if (!isKinematic) transform.position += velocity * dt;
        }
    }
}
