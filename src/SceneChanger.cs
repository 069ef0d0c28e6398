using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;



/// <summary>
/// Класс загружает сцену в которую необходимо перейти
/// Если задао UnityAd - все равно не будет загружать его после первой покупки (для этого есть PlayerPrefs)
/// </summary>
public class SceneChanger : MonoBehaviour
{
    public string SceneTO;
    public bool showAD;
    public int chanceAD = 50;


    /// <summary>
    /// The scene always loads after a one-second wait, whichever branch is taken.
    /// </summary>
    public void Awake()
    {

        if (!this.showAD)
        {
            StartCoroutine( this.Wait() );
        }
        else
        {
            // Random.Range with ints returns 0 to 99, so chanceAD is a percent: 0 never takes this
            // branch and 100 always does.
            if (Random.Range(0, 100) < this.chanceAD)
            {
                // Any diamond purchase sets "FirstPurchase", and after that this branch skips the
                // ad.
                if (PlayerPrefsX.GetInt("FirstPurchase", 0) == 0)
                {
                    this.ShowAD();
                }
                else
                {
                    StartCoroutine(this.Wait());
                }
            }
            else
            {
                StartCoroutine( this.Wait() );
            }
        }
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(1);

        // Загружаем сцену
        SceneManager.LoadScene(SceneTO);
    }

    public void ShowAD()
    {
        StartCoroutine(this.Wait());
    }
}
