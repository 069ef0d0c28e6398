using UnityEngine;

/// <summary>
/// Висит на превью постройки. Пока его коллайдеры пересекают постройки, препятствия, ресурсы или контейнеры,
/// маркер строительства заблокирован. Colliders under the marker itself (the preview, the grid) are ignored.
/// </summary>
public class CBuildModeCollisionsChecker : MonoBehaviour {

    //Маркер, который блокируем.
    public CDraggableBuildMarker buildMarker;

    Collider[] colliders;
    int obstaclesMask;

    /// <summary>
    /// Вызывается сразу после создания превью внутри маркера.
    /// </summary>
    public void Init() {
        colliders = GetComponentsInChildren<Collider>();
        obstaclesMask = LayerMask.GetMask("Building", "Obstacle", "Gatherable", "InteractiveContainers");
        CheckCollisions();
    }

    void Update() {
        if (colliders != null) CheckCollisions();
    }

    void CheckCollisions() {
        bool blocked = false;
        foreach (Collider own in colliders) {
            Bounds b = own.bounds;
            foreach (Collider other in Physics.OverlapSphere(b.center, b.extents.magnitude, obstaclesMask)) {
                if (other.GetComponentInParent<CDraggableBuildMarker>() != buildMarker && other.bounds.Intersects(b)) {
                    blocked = true;
                }
            }
        }
        buildMarker.BuildIsBlocked(blocked);
    }
}
