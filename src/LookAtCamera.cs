/*
 * Turns this object every frame to face the main camera, caching the camera once found.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    Camera mainCamera;

    private void Update()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        transform.LookAt(mainCamera.transform);
    }
}
