/*
 * When Steam is initialized, listens for overlay activation and, while the overlay is open, sets
 * timeScale to 0 and mutes audio, restoring timeScale 1 and sound on close.
 */
using Steamworks;
using UnityEngine;
using CyneVik.Utils;

public class PauseGameSteamOverlay : MonoBehaviour
{

	Callback<GameOverlayActivated_t> GameOverlayActivated;
	
	void OnEnable()
	{
		if (!SteamManager.Initialized) return;
		
		GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameoverlayActivated);
	}

    void OnGameoverlayActivated(GameOverlayActivated_t param)
    {
		if(param.m_bActive != 0)
		{
			Time.timeScale = 0;
			Singleton<AudioManager>.Instance.Mute();
		}else{
			Time.timeScale = 1;
			Singleton<AudioManager>.Instance.UnMute();
		}
    }
}
