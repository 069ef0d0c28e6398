using UnityEngine;

/// <summary>
/// Вращает лежащий в мире предмет вокруг вертикальной оси, чтобы его было видно. Выключается, когда предмет
/// берут в руки.
/// </summary>
public class ItemShowcaseRotation : MonoBehaviour {

    //Градусов в секунду.
    public float rotationSpeed = 90f;

    void Update() {
        transform.Rotate(0f, rotationSpeed * Time.deltaTime, 0f, Space.World);
    }
}
