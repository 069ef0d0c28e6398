using UnityEngine;

/// <summary>
/// Окно именования флажков на карте. Only held by CGameManager; nothing calls it.
/// </summary>
public class CFlagPointNamer : MonoBehaviour {
}
