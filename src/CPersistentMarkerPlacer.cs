using UnityEngine;

/// <summary>
/// Puts a map marker on this world object. A marker with a reveal id stays hidden until
/// CMapDrawer.RevealMarker shows it; that is kept in parameters.boolVarible01, so it stays shown
/// after a load.
/// </summary>
public class CPersistentMarkerPlacer : CWorldObjectBase
{
    public int markerId;
    public int markerRevealId;

    void Start()
    {
        CGameManager.manager.mapDrawer.AddMarker(markerId, gameObject, markerRevealId == 0 || parameters.boolVarible01, markerRevealId);
    }
}
