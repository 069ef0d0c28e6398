/*
 * Tints the material damageColor on TakeDamage, restoring normalColor one second later through a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class ShootingTarget : MonoBehaviour
{
    public Color normalColor;
    public Color damageColor;

    public void Awake()
    {
        GetComponent<Renderer>().material.color = normalColor;
    }

    void TakeDamage(CDamage damage)
    {
        GetComponent<Renderer>().material.color = damageColor;
        // Each hit starts its own coroutine, so an earlier one may restore the color before the
        // latest second ends.
        StartCoroutine(colorBack());
    }

    IEnumerator colorBack()
    {
        yield return new WaitForSeconds(1);
        GetComponent<Renderer>().material.color = normalColor;
    }

}
