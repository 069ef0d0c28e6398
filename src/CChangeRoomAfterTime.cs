/*
 * Once the object wakes, waits timer seconds, 4 by default, then loads sceneName, replacing all
 * loaded scenes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CChangeRoomAfterTime : MonoBehaviour
{
    public string sceneName;
    public float timer = 4f;

    void Awake()
    {
        StartCoroutine(LevelStartScript());
    }

    IEnumerator LevelStartScript()
    {
        yield return new WaitForSeconds(timer);
        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);

    }
}
