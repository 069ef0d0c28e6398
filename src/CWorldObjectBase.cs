using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An object the world keeps and saves: its state lives in parameters. Subclasses set themselves up
/// in AfterAwake, which Awake calls (subclasses with their own Awake call it themselves).
/// </summary>
public class CWorldObjectBase : MonoBehaviour
{
    public CWorldObjectBaseParameters parameters = new CWorldObjectBaseParameters();
    public EWorldObjectBaseType objectType;

    /// <summary>
    /// Where attackers aim, as a local offset turned with the object.
    /// </summary>
    public Vector3 attackPoint;

    /// <summary>
    /// Surface colours (map cell types) this object may be built on.
    /// </summary>
    public float[] surfacesToBuildOn = new float[0];
    public bool noNeedToSaveOnMap;

    /// <summary>
    /// A stand-in filling an empty slot of a CWorldObjectBaseArray.
    /// </summary>
    [HideInInspector] public bool fake;

    /// <summary>
    /// Raised by AddHealth with the signed change and its source, after health has changed.
    /// </summary>
    public UnityEvent<float, GameObject> eventHealthChanged = new UnityEvent<float, GameObject>();

    void Awake()
    {
        AfterAwake();
    }

    public virtual void AfterAwake()
    {
    }

    public bool CheckIfCanBuildOnThisSurface(float surfaceColor)
    {
        return System.Array.IndexOf(surfacesToBuildOn, surfaceColor) >= 0;
    }

    /// <summary>
    /// A negative delta is damage dealt by from.
    /// </summary>
    public void AddHealth(float delta, GameObject from)
    {
        parameters.health += delta;
        eventHealthChanged.Invoke(delta, from);
    }
}
