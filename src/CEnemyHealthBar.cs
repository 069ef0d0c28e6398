using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Полоска здоровья врага, которого ударил игрок: имя и остаток здоровья, скрывается через showTime секунд
/// после последнего удара.
/// </summary>
public class CEnemyHealthBar : MonoBehaviour {

    public Text nameText;

    //Ширина полоски (localScale.x) - доля оставшегося здоровья.
    public Image healthBarImage;

    public float showTime = 3f;

    float hideTime;

    public void ShowEnemy(string enemyName, float health, float maxHealth) {
        gameObject.SetActive(true);
        nameText.text = enemyName;
        healthBarImage.rectTransform.localScale = new Vector3(Mathf.Max(health, 0f) / maxHealth, 1f, 1f);
        hideTime = Time.time + showTime;
    }

    void Update() {
        if (Time.time >= hideTime) {
            gameObject.SetActive(false);
        }
    }
}
