// Stands in for SteamManager, the Steamworks.NET sample script the project used: there is no Steam
// client here, so Steam is never initialized.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized => false;
}
