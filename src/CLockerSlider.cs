/*
 * Animates one lock pin. Once slideUP is set, the slider rises toward slideTo while the zip object
 * scales toward ZipScaleTo, then both fall back to rest at a pace set by slideSpeed while a tick
 * sound plays. TryLock succeeds when the slider is within lockDistance of slideToSucessfull and
 * freezes it there, and Reset returns it to rest instantly. CLocker reads and writes slideUP,
 * slideDown and locked directly to start pushes and decide when to try.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CLockerSlider : MonoBehaviour
{
    public Text debugText1;
    public GameObject sliderObject;
    public GameObject zipObject;
    public Vector3 slideFrom;
    public Vector3 slideTo;
    public Vector3 slideToSucessfull;
    public Vector3 ZipScaleFrom;
    public Vector3 ZipScaleTo;

    public Vector3 ZipScaleToSucessfull;
    public float slideSpeed;
    /// <summary>
    /// slideUP and slideDown are the two phases of a push, and both false means the pin is resting.
    /// </summary>
    public bool slideUP;
    public bool slideDown;
    float lerpTimer;
    public bool locked;
    /// <summary>
    /// Tolerance used by TryLock, overwritten by CLocker.SetupLock.
    /// </summary>
    public float lockDistance = 0.1f;

    [FMODUnity.EventRef]
    public string FMODEvent_tick;
    FMOD.Studio.EventInstance FMODEventInstance_tick;


    /// <summary>
    /// Only the y of each inspector vector is kept. x and z come from the current slider position
    /// or zip scale, so all motion is vertical.
    /// </summary>
    void Awake()
    {
        Vector3 tempV = sliderObject.transform.localPosition;
        tempV.y = slideFrom.y;
        slideFrom = tempV;

        tempV.y = slideTo.y;
        slideTo = tempV;

        tempV.y = slideToSucessfull.y;
        slideToSucessfull = tempV;

        tempV = zipObject.transform.localScale;
        tempV.y = ZipScaleFrom.y;
        ZipScaleFrom = tempV;

        tempV.y = ZipScaleTo.y;
        ZipScaleTo = tempV;

        tempV.y = ZipScaleToSucessfull.y;
        ZipScaleToSucessfull = tempV;
        
        FMODEventInstance_tick = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_tick);
    }

    void Update()
    {
        // A locked pin stops animating.
        if (!locked)
        {
            SliderMove();
        }
    }

    /// <summary>
    /// Stops the tick at once when the pin is disabled.
    /// </summary>
    void OnDisable()
    {
        if (FMODEventInstance_tick.isValid())
        {
            FMODEventInstance_tick.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    void SliderMove()
    {
        if (slideUP)
        {
            // Rise phase: lerpTimer grows by deltaTime alone and reaches 1 in one second whatever
            // slideSpeed is. Arriving within 0.01 of slideTo flips to the fall phase and starts
            // the tick.
            if (Vector3.Distance(slideTo, sliderObject.transform.localPosition) < 0.01f)
            {
                slideUP = false;
                slideDown = true;
                lerpTimer = 0f;
                if (FMODEventInstance_tick.isValid())
                {
                    FMODEventInstance_tick.start();
                }
            }
            else
            {
                lerpTimer += Time.deltaTime;
                sliderObject.transform.localPosition = Vector3.Lerp(sliderObject.transform.localPosition, slideTo, lerpTimer);
                zipObject.transform.localScale = Vector3.Lerp(zipObject.transform.localScale, ZipScaleTo, lerpTimer);
            }
        }
        else if (slideDown)
        {
            // Fall phase: with slideSpeed 0.05, lerpTimer reaches 1 only after 20 s, and
            // SmoothStep eases the start. Arriving within 0.01 of slideFrom ends the push and
            // fades out the tick.
            if (Vector3.Distance(slideFrom, sliderObject.transform.localPosition) < 0.01f)
            {
                slideUP = false;
                slideDown = false;
                lerpTimer = 0f;
                if (FMODEventInstance_tick.isValid())
                {
                    FMODEventInstance_tick.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                }
            }
            else
            {   // 0.05 is vanilla slide speed
                lerpTimer += Time.deltaTime * slideSpeed;
                sliderObject.transform.localPosition = Vector3.Lerp(sliderObject.transform.localPosition, slideFrom, Mathf.SmoothStep(0, 1, lerpTimer));
                zipObject.transform.localScale = Vector3.Lerp(zipObject.transform.localScale, ZipScaleFrom, Mathf.SmoothStep(0, 1, lerpTimer));
            }
        }
    }

    /// <summary>
    /// Example: with the set point at y 0.5 and the slider at y 0.4, same x and z, the distance is
    /// 0.1. That is under a lockDistance of 0.25, so the pin locks and snaps to the set point. A
    /// miss only stops the tick, and CLocker then resets all pins.
    /// </summary>
    public bool TryLock()
    {
        if (locked)
        {
            return true;
        }

        if (Vector3.Distance(slideToSucessfull, sliderObject.transform.localPosition) < lockDistance)
        {
            locked = true;
            slideUP = false;
            slideDown = false;
            sliderObject.transform.localPosition = slideToSucessfull;
            zipObject.transform.localScale = ZipScaleToSucessfull;
            if (FMODEventInstance_tick.isValid())
            {
                FMODEventInstance_tick.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            }

            return true;
        }
        if (FMODEventInstance_tick.isValid())
        {
            FMODEventInstance_tick.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        return false;
    }

    /// <summary>
    /// Snaps the pin and zip back to rest and clears the lock and both phases.
    /// </summary>
    public void Reset()
    {
        locked = false;
        slideUP = false;
        slideDown = false;
        sliderObject.transform.localPosition = slideFrom;
        zipObject.transform.localScale = ZipScaleFrom;
        lerpTimer = 0;
    }

    IEnumerator TickSound()
    {
        if (FMODEventInstance_tick.isValid())
        {
            FMODEventInstance_tick.start();
        }

        yield return new WaitForSeconds((1f - slideSpeed) / 5f);

        if (slideDown)
        {
            StartCoroutine(TickSound());
        }
    }
}
