/*
 * Moves the player's rigidbody from the movement stick in fixed steps, turning input by a fixed 45
 * degree view angle and scaling it by a speed that depends on crouch, walk or run. The model is
 * turned to face the direction of travel, and the current speed is written to the world object's
 * floatVarible02 for Player_Animation. Start and end events fire when speed crosses 0.1, and
 * public lock methods let other components freeze movement or rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.CrossPlatformInput;
using EPlayer_MovementType = CPlayerMovementType;

namespace dalvinia
{
    public class Player_Movement : MonoBehaviour
    {
        public CWorldObjectBase worldObject;

        public GameObject modelObject; //transform helper for rotation it is rotating the model forward
        private float moveSpeed;
        [Space(10)]
        public float croachSpeed = 2f;
        public float walkSpeed = 4f;
        public float runSpeed = 8f;

        private bool isClickRaycastLocked;
        private bool isMovementLocked;
        private bool isRotationLocked;
        /// <summary>
        /// View yaw in degrees, applied to all stick input and to this object's rotation.
        /// </summary>
        private float rotY = 45;
        /// <summary>
        /// Either the full moveSpeed or 0, never a value in between.
        /// </summary>
        private float moveSpeedCurrent;


        private Vector3 playerMovement;
        public Rigidbody playerRigidBody;

        public bool isMovementStarted;

        private float h;
        private float hR;
        private float hA;

        private float v;
        private float vR;
        private float vA;
        private Vector2 moveSpeedVec;

        [Space(10)]
        [Header("[Events]")]
        public UnityEvent eventMoveStart;
        public UnityEvent eventMoveEnd;

        void Update()
        {
            // A mouse release is treated as a click only when all six stick axes read exactly 0,
            // so releases during stick input are ignored.
            if (Input.GetMouseButtonUp(0))
            {
                h = CrossPlatformInputManager.GetAxisRaw("Horizontal");
                v = CrossPlatformInputManager.GetAxisRaw("Vertical");
                //Rotation
                hR = CrossPlatformInputManager.GetAxisRaw("HorizontalView");
                vR = CrossPlatformInputManager.GetAxisRaw("VerticalView");
                hA = CrossPlatformInputManager.GetAxisRaw("HorizontalA");
                vA = CrossPlatformInputManager.GetAxisRaw("VerticalA");
                if (h == 0 && v == 0 && hR == 0 && vR == 0 && hA == 0 && vA == 0)
                {
                    if (RaycastMouseClick())
                    {
                        StartCoroutine(LockMovement(1.0f));
                    }
                }
            }
        }

        void FixedUpdate()
        {
            // Falling below y -2 puts the player back at height 0, keeping x and z.
            if (transform.position.y < -2)
            {
                Vector3 newPos = transform.position;
                newPos.y = 0;
                transform.position = newPos;
            }

            //Move Speed
            if (worldObject.parameters.movementType == EPlayer_MovementType.croach)
            {
                // Speeds by type are croachSpeed, walkSpeed and runSpeed; any other type keeps the
                // previous step's speed.
                moveSpeed = croachSpeed;
            }
            else if (worldObject.parameters.movementType == EPlayer_MovementType.run)
            {
                moveSpeed = runSpeed;
            }
            else if (worldObject.parameters.movementType == EPlayer_MovementType.walk)
            {
                moveSpeed = walkSpeed;
            }
            //Input
            h = CrossPlatformInputManager.GetAxisRaw("Horizontal");
            v = CrossPlatformInputManager.GetAxisRaw("Vertical");
            hR = CrossPlatformInputManager.GetAxisRaw("HorizontalView");
            vR = CrossPlatformInputManager.GetAxisRaw("VerticalView");

            // Movement runs before turning because PlayerTurn reads the playerMovement vector that
            // PlayerMove has just computed.
            PlayerMove(h, v);

            if (!isRotationLocked)
            {
                PlayerTurn(h, v);
            }

            // The 0.1 threshold and the isMovementStarted flag make each event fire once per
            // change rather than on every step.
            if (!isMovementStarted && moveSpeedCurrent > 0.1f)
            {
                isMovementStarted = true;
                eventMoveStart.Invoke();
            }
            else if (isMovementStarted && moveSpeedCurrent <= 0.1f)
            {
                isMovementStarted = false;
                eventMoveEnd.Invoke();
            }
        }

        private void PlayerMove(float h, float v)
        {
            playerMovement.Set(h, 0, v);
            // A movement lock holds the player still whatever the stick says.
            if (isMovementLocked)
            {
                playerMovement = Vector3.zero;
            }
            // Input is turned 45 degrees about the vertical axis: stick right (1, 0) becomes
            // (0.71, 0, -0.71).
            playerMovement = Quaternion.Euler(0, rotY, 0) * playerMovement;
            // Normalizing keeps diagonals as fast as straight moves; at walk speed 4 with a 0.02 s
            // fixed step this gives 0.08 units per step.
            playerMovement = playerMovement.normalized * moveSpeed * Time.deltaTime;
            if (playerMovement.magnitude > 0f)
            {
                moveSpeedCurrent = moveSpeed;
            }
            else
            {
                moveSpeedCurrent = 0;
            }

            if (worldObject)
            {
                worldObject.parameters.floatVarible02 = moveSpeedCurrent;
            }
            // MovePosition moves the rigidbody through physics rather than setting the transform
            // directly.
            playerRigidBody.MovePosition(transform.position + playerMovement);
        }

        private void PlayerTurn(float h, float v)
        {
            Quaternion newRotation = Quaternion.Euler(0, rotY, 0);
            // With no movement, including while movement is locked, the facing is left as it was.
            if (playerMovement.normalized.magnitude > 0f)
            {
                // Only the model faces the travel direction; this object itself is held at the
                // view yaw.
                modelObject.transform.rotation = Quaternion.LookRotation(playerMovement.normalized);
                transform.rotation = newRotation;
            }
        }

        public void CycleMoveSpeed()
        {
            // Cycles crouch, walk, run and back to crouch; any other type is left unchanged.
            if (worldObject.parameters.movementType == EPlayer_MovementType.croach)
            {
                worldObject.parameters.movementType = EPlayer_MovementType.walk;
            }
            else if (worldObject.parameters.movementType == EPlayer_MovementType.walk)
            {
                worldObject.parameters.movementType = EPlayer_MovementType.run;
            }
            else if (worldObject.parameters.movementType == EPlayer_MovementType.run)
            {
                worldObject.parameters.movementType = EPlayer_MovementType.croach;
            }
        }

        private bool RaycastMouseClick()
        {
            bool clickProcessed = false;

            return clickProcessed;
        }

        /// <summary>
        /// Locks for the given seconds and then clears the flag, which also clears any lock that
        /// LockMovement() set in the meantime.
        /// </summary>
        private IEnumerator LockMovement(float time)
        {
            isMovementLocked = true;
            yield return new WaitForSeconds(time);
            isMovementLocked = false;
        }

        public void LockRotation()
        {
            isRotationLocked = true;
        }

        public void UnlockRotation()
        {
            isRotationLocked = false;
        }

        public void LockMovement()
        {
            isMovementLocked = true;
        }

        public void UnlockMovement()
        {
            isMovementLocked = false;
        }

        public void LockClickRaycast()
        {
            isClickRaycastLocked = true;
        }

        public void UnlockClickRaycast()
        {
            isClickRaycastLocked = false;
        }
    }
}
