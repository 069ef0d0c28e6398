/*
 * On Start, finds the game manager by object name and resets the day/night cycle's spotted-enemy
 * count to zero, then takes one of two paths. With despot set, it pins the spot lock to this
 * object's position and either counts the spotted enemies down in half-second steps or zeroes them
 * at once and deactivates the cycle object. Otherwise it reports one sighting immediately and a
 * burst of sightings after the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CEnemyAutoSpot : MonoBehaviour
{
    public float delay;
    [HideInInspector]
    public CGameManager gameManager;
    public bool despot;
    public bool smooth = true;

    /// <summary>
    /// Start sets this to 4 before despotting, so the smooth loop reports 3, 2, 1, 0.
    /// </summary>
    int despotter = 5;

    private void Start()
    {
        // Depends on an object named GAMEMANAGER existing in the scene; if Find returns null,
        // GetComponent throws.
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
        gameManager.dayNightCycle.spottedEnemies = 0;
        if (despot)
        {
            despotter = 4;
            StartCoroutine(SmoothDespot());
        }
        else
        {
            gameManager.dayNightCycle.EnemySpotted();
            StartCoroutine(DelayCoroutine(delay));
        }
    }

    IEnumerator SmoothDespot()
    {
        gameManager.dayNightCycle.spotLock = true;
        gameManager.dayNightCycle.spotLockPlace = transform.position;
        // Only the non-smooth branch stops the cycle's coroutines and deactivates its game object.
        if (smooth)
        {
            while(despotter > 0)
            {
                // From 4, the count reaches zero after four half-second steps, about two seconds.
                yield return new WaitForSeconds(0.5f);
                despotter -= 1;
                gameManager.dayNightCycle.spottedEnemies = despotter;
                gameManager.dayNightCycle.EnemyDespotted();
            }
        }
        else
        {
            gameManager.dayNightCycle.spottedEnemies = 0;
            gameManager.dayNightCycle.EnemyDespotted();
            gameManager.dayNightCycle.StopAllCoroutines();
            gameManager.dayNightCycle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// After timer seconds, calls EnemySpotted 22 times in a row, then turns off scene fog.
    /// </summary>
    IEnumerator DelayCoroutine(float timer)
    {
        yield return new WaitForSeconds(timer);
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        gameManager.dayNightCycle.EnemySpotted();
        RenderSettings.fog = false;
    }
}
