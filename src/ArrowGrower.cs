/*
 * Scales this object from growScaleFrom to growScaleTo on every enable, at growSpeed units per
 * second, or jumps straight there when growImmidiate is set; StartGrow replays the growth. A
 * finished growth flashes blinkColor for 0.05 seconds, then restores the colour read in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowGrower : MonoBehaviour
{
    public float growScaleFrom;
    public float growScaleTo;
    public float growSpeed;
    public bool growImmidiate;
    public Renderer growRenderer;

    [HideInInspector] public float growCurrent;
    Color defaultColor;
    public Color blinkColor;

    void Awake()
    {
        defaultColor = growRenderer.material.GetColor("_Color");
    }

    public void StartGrow()
    {
        transform.localScale = new Vector3(growScaleFrom, growScaleFrom, growScaleFrom);
        StartCoroutine(Grow());
    }

    public void OnEnable()
    {
        transform.localScale = new Vector3(growScaleFrom, growScaleFrom, growScaleFrom);
        if (!growImmidiate)
        {
            StartCoroutine(Grow());
        }
        else
        {
            transform.localScale = new Vector3(growScaleTo , growScaleTo, growScaleTo);
        }
    }

    IEnumerator Grow()
    {
        growCurrent = growScaleFrom;
        // Growth ends only once growCurrent passes growScaleTo, so the last frame can leave the
        // scale slightly above it.
        while(growCurrent < growScaleTo)
        {
            growCurrent += Time.deltaTime * growSpeed;
            transform.localScale = new Vector3(growCurrent, growCurrent, growCurrent);
            yield return null;
        }
        StartCoroutine(GrowBlink());
    }

    IEnumerator GrowBlink()
    {
        growRenderer.material.SetColor("_Color", blinkColor); 
        yield return new WaitForSeconds(0.05f);
        growRenderer.material.SetColor("_Color", defaultColor);
    }
}
