/*
 * Shows a line of speech when an object tagged PlayerWatch enters this trigger, either in the
 * player's own speech bubble or through an NPC's CSpeech. The text follows the current language:
 * it is refreshed from the translation component at Start and on each language change. A triggered
 * flag blocks repeats until an optional timer clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

public class CSpeechZone : MonoBehaviour
{

    public string textToShow;
    public TextAutoTranslate textToShow_translations;
    public List<string> textsToShowList;
    public bool isNPC;
    public CSpeech npcSpeech;
    public bool shout = true;

    private bool triggered;

    private CGameManager gameManager;
    public float untriggerTimer;

    private void Awake()
    {
        gameManager = CGameManager.manager;
    }

    private void OnEnable()
    {
        // Removed first, so that enabling again does not add a second handler.
        LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
    }

    /// <summary>
    /// Checks HasInstance first, so teardown only unsubscribes from a manager that still exists.
    /// </summary>
    private void OnDestroy()
    {
        if (LanguageManager.HasInstance)
        {
            LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
        }
    }

    void OnChangeLanguage(LanguageManager thislanguagemanager)
    {
        UpdateTextShowing();
    }

    // Use this for initialization
    void Start()
    {
        UpdateTextShowing();
    }

    /// <summary>
    /// Without a translation component, the text set in the inspector stays as it is.
    /// </summary>
    void UpdateTextShowing()
    {
        if (textToShow_translations)
        {
            textToShow = textToShow_translations.currentTranslation;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("PlayerWatch") && triggered == false)
        {
            // The player branch always shows textToShow with shout false; textsToShowList and
            // shout apply only to NPC zones.
            if (!isNPC)
            {
                gameManager.speechPlayer.ShowText(textToShow, false);
                triggered = true;

                // With untriggerTimer at 0 or below, the zone speaks only once for the lifetime of
                // this component.
                if (untriggerTimer > 0)
                {
                    StartCoroutine(untrigger(untriggerTimer));
                }
            }
            else
            {

                // With no npcSpeech, nothing is shown and triggered stays false, so a later entry
                // tries again.
                if (npcSpeech != null)
                {
                    if (textsToShowList.Count > 0)
                    {
                        // Range with int bounds excludes the upper bound, so a list of 3 yields
                        // index 0, 1 or 2.
                        npcSpeech.ShowText(textsToShowList[UnityEngine.Random.Range(0, textsToShowList.Count)], shout);
                    }
                    else
                    {
                        npcSpeech.ShowText(textToShow, shout);
                    }
                    triggered = true;

                    if (untriggerTimer > 0)
                    {
                        StartCoroutine(untrigger(untriggerTimer));
                    }
                }
            }
        }
    }

    IEnumerator untrigger(float time)
    {
        yield return new WaitForSeconds(time);
        triggered = false;
    }


}
