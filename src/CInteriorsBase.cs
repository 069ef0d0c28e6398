using UnityEngine;

/// <summary>
/// The inside of a world's houses: where the player comes out when leaving one.
/// </summary>
public class CInteriorsBase : MonoBehaviour
{
    public Transform bunkerExitTransform;
    [HideInInspector] public Vector3 currentExitPoint;
}
