/*
 * Shows a line of speech in a bubble for three seconds and restarts the timer when a new line
 * arrives. It can also keep the bubble turned toward the player camera while it is shown.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class CSpeech : MonoBehaviour
{
    public GameObject speechController;
    public Animator speechAnimator;
    public Text speechText;
    public TextMeshProUGUI speechTextPro;
    bool alreadyRunning;
    public bool lookAtCam;
    private CGameManager gameManager;

    /// <summary>
    /// gameManager stays null when no GAMEMANAGER object exists, yet Facing needs it whenever
    /// lookAtCam is set.
    /// </summary>
    private void Awake()
    {
        GameObject tmpObject = GameObject.Find("GAMEMANAGER");
        if (tmpObject)
        {
            gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
        }
    }

    public void ShowText(string text, bool shout = false)
    {
        TextScale(text.Length);

        if (speechText)
        {
            speechText.text = text;
        }

        if (speechTextPro)
        {
            speechTextPro.text = text;
        }

        speechController.SetActive(true);

        if (speechAnimator)
        {
            speechAnimator.SetBool("Shout", shout);
        }

        // StopAllCoroutines cancels the old AutoHide and Facing, so an earlier timer cannot hide
        // the new text. Both branches then start the same coroutines.
        if (alreadyRunning)
        {
            StopAllCoroutines();
            speechController.SetActive(true);

            if (lookAtCam)
            {
                StartCoroutine(Facing(0.01f));
            }

            StartCoroutine(AutoHide(3));
        }
        else
        {
            if (lookAtCam)
            {
                StartCoroutine(Facing(0.01f));
            }

            StartCoroutine(AutoHide(3));
        }
    }

    private void TextScale(int length)
    {
    }

    /// <summary>
    /// alreadyRunning marks a visible bubble; Facing stops rescheduling once this clears it.
    /// </summary>
    private IEnumerator AutoHide(float time)
    {
        alreadyRunning = true;
        yield return new WaitForSeconds(time);
        speechController.SetActive(false);
        alreadyRunning = false;
    }

    /// <summary>
    /// Aligns with the camera's forward and up vectors, then zeroes the x and z quaternion parts.
    /// It repeats every time seconds while alreadyRunning is true.
    /// </summary>
    private IEnumerator Facing(float time)
    {
        if (lookAtCam)
        {
            Quaternion rotation = Quaternion.LookRotation(
                gameManager.playerCamera.transform.rotation * Vector3.forward,
                gameManager.playerCamera.transform.rotation * Vector3.up);
            rotation.x = 0;
            rotation.z = 0;
            transform.rotation = rotation;
        }

        yield return new WaitForSeconds(time);
        if (alreadyRunning)
        {
            StartCoroutine(Facing(time));
        }
    }
}
