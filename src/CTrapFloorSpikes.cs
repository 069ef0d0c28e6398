/*
 * A floor spike trap run as a cycle in Update: the spikes ease to armedPosition, wait
 * beforeAttackTime, check for a target once a second, then rise to attackPosition and hit
 * everything on the Attackable layer within checkAttackRadius. After each hit the spikes return
 * and the cycle repeats. Each hit also damages the trap by the same amount, so it disables itself
 * once its health runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CTrapFloorSpikes : CWorldObjectBase
{
    public GameObject trapBase;
    public GameObject trapSpikes;

    public Vector3 armedPosition;
    public Vector3 attackPosition;

    public float damage;
    public float checkAttackRadius;
    public Vector3 checkAttackPosition;

    private int enemyMask;

    public float activationTime;
    public float beforeAttackTime;
    public float attackTime;

    private Vector3 spikesPos;

    private float lerpTimer;
    private float checkTimerMax = 1f;
    private float checkTimer = 0f;

    private bool attackStarted = false;
    private bool locked;

    [FMODUnity.EventRef]
    public string FMODEvent_attack_sound;
    private FMOD.Studio.EventInstance FMODEventInstance_attack_sound;

    public override void AfterAwake()
    {
        // Fixed heights replace the inspector's y values: 0 armed, 0.655 raised.
        armedPosition.y = 0f;
        attackPosition.y = 0.655f;

        trapSpikes.transform.localPosition = attackPosition;
        parameters.armed = false;
        enemyMask = LayerMask.GetMask("Attackable");
        // The spikes start at the armed height but unarmed, so the first Update arms them at once.
        trapSpikes.transform.localPosition = armedPosition;

        // The attack sound is created only when an event is set; Attack checks that the instance
        // is valid before playing.
        if (FMODEvent_attack_sound.Length > 0)
        {
            FMODEventInstance_attack_sound = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_attack_sound);
        }
    }

    IEnumerator LockedTrap(float time)
    {
        locked = true;
        yield return new WaitForSeconds(time);
        locked = false;
    }

    void Update()
    {
        if (locked)
            return;
        if (!parameters.armed)
        {
            if(Vector3.Distance(armedPosition, trapSpikes.transform.localPosition) < 0.01f)
            {
                parameters.armed = true;
                lerpTimer = 0f;
                StartCoroutine(LockedTrap(beforeAttackTime));
            }
            else
            {
                // lerpTimer grows by activationTime per second and is eased by SmoothStep; from 1
                // on, the spikes snap to the target.
                lerpTimer += Time.deltaTime * activationTime;
                trapSpikes.transform.localPosition = Vector3.Lerp(trapSpikes.transform.localPosition, armedPosition, Mathf.SmoothStep(0.0f, 1.0f, lerpTimer));
            }
        }
        else
        {
            if (attackStarted)
            {
                if (Vector3.Distance(attackPosition, trapSpikes.transform.localPosition) < 0.01f)
                {
                    parameters.armed = false;
                    lerpTimer = 0f;
                    attackStarted = false;
                    // Locked for beforeAttackTime before the spikes begin moving back.
                    StartCoroutine(LockedTrap(beforeAttackTime));
                    Attack();

                }
                else
                {
                    // Unlike arming, the rise uses lerpTimer directly, with no easing.
                    lerpTimer += Time.deltaTime * attackTime;
                    trapSpikes.transform.localPosition = Vector3.Lerp(trapSpikes.transform.localPosition, attackPosition, lerpTimer);
                }
            }
            else
            {
                // While armed, targets are searched at most once per second.
                if (checkTimer <= 0)
                {
                    checkTimer = checkTimerMax;
                    if (CheckForTarget())
                    {
                        attackStarted = true;
                    }
                }else{
                    checkTimer -= Time.deltaTime;
                }
            }
        }
    }

    public bool CheckForTarget()
    {
        var attackTargets = Physics.OverlapSphere(transform.position + checkAttackPosition, checkAttackRadius, enemyMask);
        if (attackTargets.Length > 0)
        {
            // A lone collider tagged Player does not trigger the trap; any other collider does, as
            // does the player with anything else in range.
            if (!attackTargets[0].CompareTag("Player") || attackTargets.Length > 1)
            {
                return true;
            }
        }
        return false;
    }

    public void Attack()
    {
        if (FMODEventInstance_attack_sound.isValid())
        {
            FMODEventInstance_attack_sound.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
            FMODEventInstance_attack_sound.start();
        }

        // The sphere is searched again, so damage hits whatever is in range now, not what
        // triggered the attack.
        var attackTargets = Physics.OverlapSphere(transform.position + checkAttackPosition, checkAttackRadius, enemyMask);

        var damageS = new CDamage(damage);
        damageS.sender = gameObject;

        foreach (var target in attackTargets)
        {
            target.gameObject.SendMessage("TakeDamage", damageS);
        }
        TakeDamage(damageS);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position + checkAttackPosition, checkAttackRadius);
    }

    public virtual void TakeDamage(CDamage damage)
    {
        // At zero health or below the trap is flagged destroyNeeded and disabled, navigation is
        // updated before and after, and the shared destroy effect plays at its position.
        parameters.health -= damage.damage;
        if (parameters.health <= 0)
        {
            CGameManager.manager.world.UpdateNavigation();
            if (parameters != null)
            {
                parameters.destroyNeeded = true;
            }
            gameObject.SetActive(false);
            CGameManager.manager.world.UpdateNavigation();
            if (CGameManager.manager.particlesDestroy)
            {
                CGameManager.manager.particlesDestroy.gameObject.transform.position = transform.position;
                CGameManager.manager.particlesDestroy.Play();
            }

        }
    }
}
