/*
 * Briefly swaps an icon for a text readout. Show fills statsText from the player's health, food or
 * water, hides imageObject if one is set and shows textObject. It then restarts a 1.5-second Delay
 * that swaps them back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CLoadStatsOnButton : MonoBehaviour
{
    public GameObject imageObject;
    public Text statsText;
    public GameObject textObject;

    public ELoadStatsOnButtonType type;

    private CGameManager gameManager;
    void Awake()
    {
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
    }

    public void Show()
    {
        if(type == ELoadStatsOnButtonType.health)
        {
            // Mathf.RoundToInt rounds to the nearest integer, with .5 going to the even one: 72.6
            // shows 73 and 72.5 shows 72.
            statsText.text = Mathf.RoundToInt(gameManager.playerStats.parameters.healthCurrent).ToString();
            if (imageObject)
                imageObject.SetActive(false);
            textObject.SetActive(true);
            // Running coroutines are stopped first, so repeated Show calls restart the 1.5 seconds
            // instead of letting an older Delay hide the text early.
            StopAllCoroutines();
            StartCoroutine(Delay(1.5f));
        }
        else if(type == ELoadStatsOnButtonType.food)
        {
            statsText.text = Mathf.RoundToInt(gameManager.playerStats.parameters.foodCurrent).ToString();
            if (imageObject)
                imageObject.SetActive(false);
            textObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(Delay(1.5f));
        }
        else if (type == ELoadStatsOnButtonType.water)
        {
            statsText.text = Mathf.RoundToInt(gameManager.playerStats.parameters.waterCurrent).ToString();
            if (imageObject)
                imageObject.SetActive(false);
            textObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(Delay(1.5f));
        }
        else if(type == ELoadStatsOnButtonType.clock)
        {
            // The clock branch leaves statsText as it is and only toggles visibility.
            if (imageObject)
                imageObject.SetActive(false);
            textObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(Delay(1.5f));
        }
    }

    IEnumerator Delay(float timer)
    {
        yield return new WaitForSeconds(timer);
        // imageObject is optional here, while textObject must be assigned.
        if (imageObject)
            imageObject.SetActive(true);
        textObject.SetActive(false);
    }
}
