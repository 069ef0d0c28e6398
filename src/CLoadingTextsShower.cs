/*
 * While enabled, replaces textMesh's text every 0.2 seconds of real time with a random line. The
 * line comes from loadingTexts for Russian or from loadingTexts_EN for English; other languages
 * leave the text unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CLoadingTextsShower : MonoBehaviour
{
    [SerializeField] public TMPro.TextMeshProUGUI textMesh;
    [SerializeField] public List<string> loadingTexts;
    [SerializeField] public List<string> loadingTexts_EN;

    public void OnEnable()
    {
        StartCoroutine(LoadingTextUpdating());
    }

    public void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator LoadingTextUpdating()
    {
        // Waiting in real time ignores Time.timeScale, so the lines keep changing while the game
        // is paused.
        yield return new WaitForSecondsRealtime(0.2f);

        if(textMesh)
        {
            if(CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.RU)
            {
                textMesh.text = loadingTexts[UnityEngine.Random.Range(0, loadingTexts.Count)];
            }
            else if(CyneVik.Utils.Singleton<LocalizationManager>.Instance.CurrentTagLanguage == TextAutoTranslateLanguageTag.EN)
            {
                textMesh.text = loadingTexts_EN[UnityEngine.Random.Range(0, loadingTexts_EN.Count)];
            }
        }

        // Each run starts its successor and then ends, so one chain stays pending until OnDisable
        // stops it.
        StartCoroutine(LoadingTextUpdating());
    }
}
