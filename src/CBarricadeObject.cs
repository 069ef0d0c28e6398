/*
 * Makes a barricade take hits. Each hit plays a damage sound. Only hits of at least 55 reduce
 * worldObject's health, play the fall sound and show red text; weaker hits show white text. At
 * zero health or below, the GameObject is destroyed; otherwise objectForShake jitters for 0.2
 * seconds. Awake creates both FMOD instances, each enable starts the fall sound, and destroy
 * releases both instances.
 */
using FMOD.Studio;
using FMODUnity;
using System;
using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class CBarricadeObject : MonoBehaviour
{
    [Tooltip("Parameters for barricade")]
    public CWorldObjectBase worldObject;
    [Tooltip("GameObject that will be moving while damage taken")]
    public GameObject objectForShake;

    //Save origin position
    private Vector3 savedPos;

    //Timer for shaking
    private float shakeTimer;

    //FMOD-sounds
    [EventRef] public string FMODEvent_BarricadeFall;
    FMOD.Studio.EventInstance FMODEventInstance_BarricadeFall;

    [EventRef] public string FMODEvent_BarricadeDamage;
    FMOD.Studio.EventInstance FMODEventInstance_BarricadeDamage;

    private void Awake()
    {
        FMODEventInstance_BarricadeFall = RuntimeManager.CreateInstance(FMODEvent_BarricadeFall);
        FMODEventInstance_BarricadeDamage = RuntimeManager.CreateInstance(FMODEvent_BarricadeDamage);
    }

    private void OnEnable()
    {
        // FMOD
        FMODEventInstance_BarricadeFall.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
        FMODEventInstance_BarricadeFall.start();
    }

    private void OnDestroy()
    {
        // Released, not stopped, so the fall sound of the breaking hit plays out.
        FMODEventInstance_BarricadeFall.release();
        FMODEventInstance_BarricadeDamage.release();
    }

    public void TakeDamage(CDamage damage)
    {
        FMODEventInstance_BarricadeDamage.start();
        
        // Example: a hit of 54.9 leaves health untouched, while a hit of 60 on health 100 leaves
        // 40.
        if (damage.damage < 55f)
        {
            FloatingTextController.CreateFloatingText(CGameManager.manager.translations.GetTranslationNameFor(34), transform, Vector3.up, Color.white);
        }
        else
        {
            FMODEventInstance_BarricadeFall.start();
            worldObject.parameters.health = worldObject.parameters.health - damage.damage;
            FloatingTextController.CreateFloatingText(CGameManager.manager.translations.GetTranslationNameFor(35), transform, Vector3.up, Color.red);
        }
        
        // Checked after either branch, so even a weak hit destroys a barricade whose health is
        // already at zero or below.
        if (worldObject.parameters.health <= 0)
        {
            Destroy(gameObject);
        }
        else
        {
            StartCoroutine(Shake(0.2f));
        }
    }

    //Barricade shakes when hit; a hit during a shake restarts its timer and keeps the resting position
    IEnumerator Shake(float time)
    {
        if (shakeTimer <= 0)
            savedPos = objectForShake.transform.position;
        shakeTimer = time;
        while(shakeTimer > 0)
        {
            // The timer falls by each frame's deltaTime rather than by the 0.02-second wait, so
            // how many steps a shake takes depends on frame time.
            shakeTimer = shakeTimer - Time.deltaTime;
            // The offset is at most 0.1 units, and zeroing y keeps the jitter horizontal.
            var rndshift = UnityEngine.Random.insideUnitSphere * 0.1f;
            rndshift.y = 0;
            // The last step waits at rest, so a hit during its wait saves the resting position.
            objectForShake.transform.position = shakeTimer > 0 ? savedPos + rndshift : savedPos;
            yield return new WaitForSeconds(0.02f);
        }
        objectForShake.transform.position = savedPos;
    }
}
