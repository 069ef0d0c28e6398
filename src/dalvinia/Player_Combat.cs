/*
 * Drives the player's attacks from a second analog stick and an attack button. Pushing the stick
 * past 0.6 starts aiming, during which the model turns toward the stick and an arrow grows;
 * releasing the stick or the button fires an attack once the cooldown has run out, and automatic
 * guns keep firing while aimed. An attack takes its strength from the arrow's growth and raises
 * eventAttack for animation; a melee attack also damages attackable objects in a sphere ahead of
 * the model after half the attack time. A melee swing that hits nothing raises
 * eventAttackGathering with the current weapon, which Player_Gathering.Gathering can take.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyneVik.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityStandardAssets.CrossPlatformInput;
using EPlayer_MovementType = CPlayerMovementType;

namespace dalvinia
{
    /// <summary>
    /// Carries weapon type, attack type and animation speed; Player_Animation.Attack takes the same
    /// arguments.
    /// </summary>
    [Serializable]
    public class MyAttackEvent : UnityEvent<EPlayer_WeaponType, EPlayer_AttackType, float>
    {
    }

    /// <summary>
    /// Carries the weapon item so that a missed swing can be used for gathering.
    /// </summary>
    [Serializable]
    public class MyGatheringEvent : UnityEvent<BIItem>
    {
    }

    /// <summary>
    /// Cooldown for one attack type; a melee hit lands halfway through it.
    /// </summary>
    [Serializable]
    public class AttackTypeTime
    {
        public EPlayer_AttackType attackType;
        public float timeForAttack;
    }

    public class Player_Combat : MonoBehaviour
    {
        public CWorldObjectBase worldObject;
        public ArrowGrower attackArrowObject;
        public GameObject modelObject;
        public bool isCombatLocked;
        /// <summary>
        /// Searched in order; the first entry for the current attack type wins.
        /// </summary>
        public AttackTypeTime[] attackTimes;

        /// <summary>
        /// Counts down in Update; an attack can start only when it reaches 0 or below, and it is
        /// then reset from GetCurrentAttackTime.
        /// </summary>
        private float TimerAttackTime;
        public float TimerAttack = 1f;
        public string horizontalAttackAxisName = "HorizontalA";
        public string verticalAttackAxisName = "VerticalA";
        public string buttonAttackName = "AttackShort";
        private bool attackStarted;
        private float h;
        private float hR;
        private float hA;
        private float v;
        private float vR;
        private float vA;
        private Vector2 attackDir2D;

        private BIItem weaponItem;
        private float attackRadius;
        private int attackLayerMask;
        public bool isOnlyFastAttacks;

        private bool isAttackJoysitckStart;
        [Space(10)]
        [Header("[Events]")]
        public UnityEvent eventAttackJoystickStart;
        public UnityEvent eventAttackJoystickEnd;

        [Space(10)] public MyAttackEvent eventAttack;
        public MyGatheringEvent eventAttackGathering;
        public UnityEvent eventAttackImpact;

        private void Awake()
        {
            // Default weapon used until SetWeapon is called, with animation speed 4.
            weaponItem = new BIItem();
            weaponItem.animationSpeed = 4;
            attackLayerMask = LayerMask.GetMask("Attackable");
            if (attackArrowObject)
            {
                attackArrowObject.growImmidiate = isOnlyFastAttacks;
            }
        }

        void Update()
        {
            hA = CrossPlatformInputManager.GetAxisRaw(horizontalAttackAxisName);
            vA = CrossPlatformInputManager.GetAxisRaw(verticalAttackAxisName);

            // Start and end events fire only on changes. Start needs either axis at 0.2 or more and
            // end needs both below 0.2.
            if (Mathf.Abs(vA) < 0.2f && Mathf.Abs(hA) < 0.2f && isAttackJoysitckStart)
            {
                isAttackJoysitckStart = false;
                eventAttackJoystickEnd.Invoke();
            }
            else if ((Mathf.Abs(vA) >= 0.2f || Mathf.Abs(hA) >= 0.2f) && !isAttackJoysitckStart)
            {
                isAttackJoysitckStart = true;
                eventAttackJoystickStart.Invoke();
            }

            if (TimerAttackTime > 0)
            {
                TimerAttackTime -= Time.deltaTime;
            }
            // Releasing the button hides the arrow and resets its growth before attacking, so
            // button attacks are judged from zero growth and come out as fast swings whenever
            // growScaleTo is positive.
            if (CrossPlatformInputManager.GetButtonUp("AttackShort"))
            {
                if (attackArrowObject)
                {
                    attackArrowObject.gameObject.SetActive(false);
                }

                attackStarted = false;
                if (attackArrowObject)
                {
                    attackArrowObject.growCurrent = 0f;
                }

                if (TimerAttackTime <= 0)
                {
                    ExecuteAttack();
                    // GetCurrentAttackTime runs after ExecuteAttack, so the cooldown matches the
                    // attack type just chosen.
                    TimerAttackTime = GetCurrentAttackTime();
                }
            }
            else if (attackStarted)
            {
                // Letting the stick fall back below 0.2 fires the aimed attack; readings between
                // 0.2 and 0.6 keep an aim going but cannot start one.
                if (Mathf.Abs(vA) < 0.2f && Mathf.Abs(hA) < 0.2f)
                {
                    attackStarted = false;
                    if (TimerAttackTime <= 0)
                    {
                        ExecuteAttack();
                        TimerAttackTime = GetCurrentAttackTime();
                    }

                    if (attackArrowObject)
                    {
                        attackArrowObject.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // The look target is built from (-vA, 0, hA) and the model then turns a
                    // further 135 degrees about the vertical axis; both steps set the final
                    // facing, so changing only one of them changes where attacks point.
                    attackDir2D.x = vA;
                    attackDir2D.y = hA;
                    modelObject.transform.LookAt(transform.position + new Vector3(-attackDir2D.x, 0, attackDir2D.y));
                    modelObject.transform.RotateAround(modelObject.transform.position, Vector3.up, 135);
                    if (attackArrowObject)
                    {
                        attackArrowObject.gameObject.SetActive(true);
                    }

                    // Automatic guns fire on every expired cooldown while aiming, without waiting
                    // for a release.
                    if (TimerAttackTime <= 0 && worldObject.parameters.currentWeaponType == EPlayer_WeaponType.gun_automatic)
                    {
                        ExecuteAttack();
                        TimerAttackTime = GetCurrentAttackTime();
                    }
                }
            }
            else if (!attackStarted)
            {
                if (Mathf.Abs(vA) > 0.6f || Mathf.Abs(hA) > 0.6f)
                {
                    attackDir2D.x = vA;
                    attackDir2D.y = hA;
                    attackStarted = true;
                }
            }
        }

        public void ExecuteAttack()
        {
            // Combat lock drops the attack entirely, before any attack type is chosen.
            if (isCombatLocked)
            {
                return;
            }

            if (attackArrowObject)
            {
                // Strength comes from arrow growth: with growScaleTo 1, growth 0.3 gives
                // swing_fast, 0.7 gives swing_medium, and 1.0 or more gives swing_high.
                if (attackArrowObject.growCurrent < attackArrowObject.growScaleTo / 2)
                {
                    worldObject.parameters.currentAttackType = EPlayer_AttackType.swing_fast;
                }
                else if (attackArrowObject.growCurrent < attackArrowObject.growScaleTo)
                {
                    worldObject.parameters.currentAttackType = EPlayer_AttackType.swing_medium;
                }
                else if (attackArrowObject.growCurrent >= attackArrowObject.growScaleTo)
                {
                    worldObject.parameters.currentAttackType = EPlayer_AttackType.swing_high;
                }
            }
            else
            {
                worldObject.parameters.currentAttackType = EPlayer_AttackType.swing_fast;
            }


            // Bare hands (melee) use the melee path too. Crouching turns a melee attack into a
            // backstab.
            if (worldObject.parameters.currentWeaponType == EPlayer_WeaponType.sword ||
                worldObject.parameters.currentWeaponType == EPlayer_WeaponType.melee)
            {
                if (worldObject.parameters.movementType == EPlayer_MovementType.croach)
                {
                    worldObject.parameters.currentAttackType = EPlayer_AttackType.backstab;
                    StartCoroutine(ExecuteAttackMelee(true));
                }
                else
                {
                    StartCoroutine(ExecuteAttackMelee());
                }
            }
            else if (worldObject.parameters.currentWeaponType == EPlayer_WeaponType.gun_manual)
            {
                // Both gun types only raise eventAttack; no hit test happens in this class.
                StartCoroutine(ExecuteAttackProjectile());
            }
            else if (worldObject.parameters.currentWeaponType == EPlayer_WeaponType.gun_automatic)
            {
                StartCoroutine(ExecuteAttackProjectile());
            }
        }

        float GetCurrentAttackTime()
        {
            // Without a world object, or with no matching entry, the default TimerAttack is used.
            if (!worldObject)
            {
                return TimerAttack;
            }
            foreach (var attackTime in attackTimes)
            {
                if (attackTime.attackType == worldObject.parameters.currentAttackType)
                {
                    return attackTime.timeForAttack;
                }
            }

            return TimerAttack;
        }

        IEnumerator ExecuteAttackMelee(bool backstab = false)
        {
            eventAttack.Invoke(worldObject.parameters.currentWeaponType, worldObject.parameters.currentAttackType, weaponItem.animationSpeed);
            // eventAttack fires at once and damage waits half the attack time, so with
            // timeForAttack 0.8 the hit lands after 0.4 s.
            yield return new WaitForSeconds(GetCurrentAttackTime() / 2f);
            float attackDamage = 10;
            attackRadius = 0.75f;

            // The radius is 0.75 times the weapon's distance multiplier, then grown by the arrow
            // to radius × (1 + growCurrent), or doubled without an arrow; multiplier 1 and growth
            // 1 give 1.5.
            attackRadius *= weaponItem.attackDistanceMultiplyer;
            attackDamage = weaponItem.damageFight;

            // A weapon with no fight damage still deals 8.
            if (attackDamage == 0)
                attackDamage = 8;

            if (attackArrowObject)
            {
                attackRadius += attackRadius * attackArrowObject.growCurrent;
            }
            else
            {
                attackRadius += attackRadius;
            }


            bool damageproc = false;

            // The sphere sits 1 unit up and 2 units along the model's forward from this object,
            // and only the Attackable layer is tested.
            Collider[] allOverlappingColliders = Physics.OverlapSphere(transform.position + Vector3.up * 1 + modelObject.transform.forward * 2, attackRadius, attackLayerMask);
            foreach (var col in allOverlappingColliders)
            {
                CWorldObjectBase hitObject = col.GetComponent<CWorldObjectBase>();
                // Every overlapping collider with a CWorldObjectBase takes the damage, with this
                // object as the source, and eventAttackImpact fires once per such collider.
                if (hitObject)
                {
                    hitObject.AddHealth(-attackDamage, gameObject);
                    eventAttackImpact.Invoke();
                    damageproc = true;
                }
            }

            // Backstabs never fall back to gathering, even when they miss.
            if (!backstab && damageproc == false)
            {
                eventAttackGathering.Invoke(weaponItem);
            }
            yield return null;
        }

        IEnumerator ExecuteAttackProjectile()
        {
            eventAttack.Invoke(worldObject.parameters.currentWeaponType, worldObject.parameters.currentAttackType, weaponItem.animationSpeed);
            yield return null;

        }

        /// <summary>
        /// Locking blocks only ExecuteAttack; aiming, model turning and the arrow keep updating.
        /// </summary>
        public void LockCombat()
        {
            isCombatLocked = true;
        }

        public void UnlockCombat()
        {
            isCombatLocked = false;
        }

        public void SetWeapon(BIItem item)
        {
            if (item == null)
            {
                return;
            }
            // Later attacks read damage, range and animation speed from weaponItem, not from item.
            weaponItem.CopyValuesFrom(item);

            if (item.itemType == EBIItemType.Weapon)
            {
                // melee, swordfast and swordlong use only fast attacks, so the arrow grows at once.
                // Items that are not weapons leave this setting unchanged.
                if (item.weaponType == ZPlayerWeaponType.melee ||
                    item.weaponType == ZPlayerWeaponType.swordfast ||
                    item.weaponType == ZPlayerWeaponType.swordlong)
                {
                    isOnlyFastAttacks = true;
                }
                else
                {
                    isOnlyFastAttacks = false;
                }

                if (attackArrowObject)
                {
                    attackArrowObject.growImmidiate = isOnlyFastAttacks;
                }
            }
        }
    }

}
