/*
 * Forwards movement and attack state to the Animator as parameters. Update copies floatVarible02
 * from the world object into MoveSpeed each frame, and Player_Movement fills that field with its
 * current speed. Attack takes the same arguments as MyAttackEvent, so it can be the handler that
 * Player_Combat raises.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace dalvinia
{
    public class Player_Animation : MonoBehaviour
    {
        public CWorldObjectBase worldObject;

        public Animator animationController;

        public void Update()
        {
            if (worldObject)
            {
                animationController.SetFloat("MoveSpeed", worldObject.parameters.floatVarible02);
            }
        }

        public void MoveStart()
        {
            animationController.SetBool("IsMoving", true);
        }

        public void MoveStop()
        {
            animationController.SetBool("IsMoving", false);
        }

        public void Attack(EPlayer_WeaponType weaponType, EPlayer_AttackType attackType, float animationSpeed)
        {
            // Attack speed is set for every weapon, but only sword attacks fire the Attack
            // trigger; other weapon types change nothing else.
            animationController.SetFloat("AttackSpeed", animationSpeed);

            if (weaponType == EPlayer_WeaponType.sword)
            {
                // AttackType codes sent to the Animator are backstab 4, swing_fast 2, swing_medium
                // 1 and swing_high 5.
                if (attackType == EPlayer_AttackType.backstab)
                {
                    animationController.SetTrigger("Attack");
                    animationController.SetInteger("AttackType", 4);
                }
                else if (attackType == EPlayer_AttackType.swing_fast)
                {
                    animationController.SetTrigger("Attack");
                    animationController.SetInteger("AttackType", 2);
                }
                else if (attackType == EPlayer_AttackType.swing_medium)
                {
                    animationController.SetTrigger("Attack");
                    animationController.SetInteger("AttackType", 1);
                }
                else if (attackType == EPlayer_AttackType.swing_high)
                {
                    animationController.SetTrigger("Attack");
                    animationController.SetInteger("AttackType", 5);
                }
            }
        }
    }
}
