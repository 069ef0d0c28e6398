/*
 * Base for quest scripts: Awake caches the game manager found by object name, and StartScript runs
 * the overridable coroutine, which by default waits one frame.
 */
using UnityEngine;
using System.Collections;


public class CQuestBaseScript : MonoBehaviour
{
    [HideInInspector]
    public CGameManager gameManager;

    void Awake()
    {
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
    }

    public void StartScript()
    {
        StartCoroutine(StartScriptCoroutine());
    }

    public virtual IEnumerator StartScriptCoroutine()
    {
        yield return new WaitForEndOfFrame();
    }
}
