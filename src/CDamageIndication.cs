using UnityEngine;

/// <summary>
/// Вспышка на экране при получении урона: объект показывается на flashTime секунд.
/// </summary>
public class CDamageIndication : MonoBehaviour {

    public float flashTime = 0.3f;

    float hideTime;

    public void TakeDamage() {
        gameObject.SetActive(true);
        hideTime = Time.time + flashTime;
    }

    void Update() {
        if (Time.time >= hideTime) {
            gameObject.SetActive(false);
        }
    }
}
