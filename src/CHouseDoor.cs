using UnityEngine;

/// <summary>
/// The house's door: a click (or Interact beside it) leaves the house it belongs to.
/// </summary>
public class CHouseDoor : MonoBehaviour
{
    void MouseClick()
    {
        GetComponentInParent<CInteriorsBase>().ExitHouse();
    }
}
