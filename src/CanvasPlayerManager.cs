/*
 * Tracks which full-screen UI the player is in and routes the Escape, map and inventory keys to
 * open or close it. Every open and close method shares the current and previous GameState. Opening
 * records the old state, and most closes restore it through a coroutine at the end of the frame.
 * Settings pauses by setting Time.timeScale to 0. Losing focus or opening the Steam overlay closes
 * everything and forces the settings menu open.
 */
using UnityEngine;
using System.Collections;
using CyneVik.Utils;
using Steamworks;

public class CanvasPlayerManager : Singleton<CanvasPlayerManager> {
	public GameObject menu;
	public SettingsWindow settings;
	public GameObject optionsButtons;

	public SettingsControlWindow settingsControlWindow;

	[Header ("Travel windows")]
	public GameObject travelMap;
	public GameObject travelMapObjectDescription;
	public GameObject energyShopTravel;

	[Header ("LockerUI")]
	public GameObject lockerUI;
	public GameObject lockerHelp;

	[Header ("Shop")]
	public GameObject shopStore;

    Callback<GameOverlayActivated_t> GameOverlayCallback;

    [Space]
	public GameObject buttonMenu;

	public enum GameState { None, Game, Options, Map, Inventory, BuildPlacement }
	public GameState currentState;
	public GameState prevState;

	[HideInInspector]
	public bool needClearNearestContainer;

	/// <summary>
	/// SaveState and CloseShopStore use this setter, while OpenSettings and OpenInventory write the
	/// fields directly and bypass its rule.
	/// </summary>
	public GameState State {
		get { return currentState; }
		set
		{
			// Opening the map from the inventory records Game, so closing the map returns to play
			// instead of reopening the inventory.
			if (value == GameState.Map && currentState == GameState.Inventory) {
				prevState = GameState.Game;
			} else {
				prevState = currentState;
			}
				
			currentState = value;
		}
	}

	public ZPlayerInteraction playerInteraction;
	public CPlayerInventory playerInventory;
	public CameraSmoothFollow playerCamera;

	void OnEnable () {
		currentState = GameState.Game;

        if (SteamManager.Initialized)
        {
            // The callback is registered only when Steam is running, and its handle is kept in a
            // field so it stays referenced while this component lives.
            GameOverlayCallback = Callback<GameOverlayActivated_t>.Create(OnGameOverlayToggle);
        }
    }

	protected override void Awake() {
		base.Awake();

		currentState = GameState.Game;
	}

	private void OnGameOverlayToggle(GameOverlayActivated_t param)
	{
		// Nonzero means the overlay just opened. Closing the overlay only unmutes, so the game
		// stays in the paused settings menu.
		if(param.m_bActive != 0)
		{
            AudioManager.Instance.Mute();
			CloseAllAndPause();
		}
		else
		{
            AudioManager.Instance.UnMute();
		}
	}

	bool focusLose;

	void OnApplicationFocus (bool hasFocus) {

		// Only records the loss; Update does the pausing on a later frame.
		if (!hasFocus) {
			focusLose = true;
		} else {
			focusLose = false;
		}
	}

	void Update() {

		// While loading, the flag stays set, so the pause happens on the first frame after loading
		// ends unless focus came back first.
		if (focusLose && !CGameManager.manager.IsLoadingNow) {
			focusLose = false;
			CloseAllAndPause();
		}

		// Each Escape closes one window, checked from the travel description popup down to the key
		// bindings. After that it falls back to the current state, and in Game it opens settings.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (travelMapObjectDescription.activeSelf) {
				CloseTravelDescription();
			} else if (shopStore.activeSelf) {
				CloseShopStore();
			} else if (energyShopTravel.activeSelf) {
				CloseEnergyShop();
			}  else if (travelMap.activeSelf) {
				CloseTravelMap();
			}  else if (settings.IsOpened) {
				settings.CloseWindow();
			}  else if (lockerUI.activeSelf) {
				CloseLockerUI();
			} else if (settingsControlWindow.IsOpened) {
				// Leaving the key bindings reopens the settings window.
				settingsControlWindow.Button_Close();
				settings.OpenWindow(false);
			} else {
				switch (currentState) {
				case GameState.Options:
					CloseSettings();
					break;
				case GameState.Game:
					OpenSettings();
					break;
				case GameState.Map:
					CloseMap();
					break;
				case GameState.Inventory:
					CloseInventory();
					break;
				case GameState.BuildPlacement:
					CloseBuildPlacement();
					break;

				}
			}
		}

		else if (InputManager.GetButtonDown("Map")) {
			// The map and inventory keys only toggle between Game and their own screen; in any
			// other state they do nothing.
			switch (currentState) {
			case GameState.Map:
				CloseMap();
				break;
			case GameState.Game:
				OpenMap();
				break;

			}
		}

		else if (InputManager.GetButtonDown("Inventory") || Input.GetKeyDown(KeyCode.Tab)) {
			switch (currentState) {
			case GameState.Inventory:
				CloseInventory();
				break;
			case GameState.Game:
				OpenInventory();
				break;
			
			}
		}
	}

	void CloseAllAndPause()
	{
		if (travelMapObjectDescription.activeSelf) {
			CloseTravelDescription();
		} 
		if (energyShopTravel.activeSelf) {
			CloseEnergyShop();
		}  
		if (travelMap.activeSelf) {
			CloseTravelMap();
		} 
		// With the key bindings open, only that window closes and the state-based closes below are
		// skipped.
		if(settingsControlWindow.IsOpened)
		{
			settingsControlWindow.Button_Close();
		}
		else
		{
			switch (currentState) {			
			case GameState.Map:
				CloseMap();
				break;
			case GameState.Inventory:
				CloseInventory();
				break;
			case GameState.BuildPlacement:
				CloseBuildPlacement();
				break;

			}
		}
		// The closes above queued BackPrevState, which would put the state back after the menu
		// opened. Forced to Game before OpenSettings, so prevState becomes Game and closing
		// settings returns straight to play.
		StopAllCoroutines();
		this.currentState = GameState.Game;

		this.OpenSettings();
	}

	public void OpenSettings() {
		// Written directly, so the map-from-inventory rule of State does not apply here.
		this.prevState = currentState; 
		this.currentState = GameState.Options;
		// At timeScale 0 scaled timers stop, but the WaitForEndOfFrame in BackPrevState still
		// resumes.
		this.PauseGame();

		menu.SetActive(true);
		optionsButtons.SetActive(false);

		playerInteraction.LockMouseRaycast(true);

		playerInteraction.LockMouseRaycast(true);
	}

	public void CloseSettings() {
		// The restore is deferred, so until the end of this frame State still reads Options.
		StartCoroutine(BackPrevState());
		UnpauseGame();

		menu.SetActive(false);

		playerInteraction.LockMouseRaycast(false);
		playerInteraction.LockMouse(false);
	}

	public void OpenMap() {
		SaveState(GameState.Map);
		playerInventory.OpenMap(true);
		optionsButtons.SetActive(false);
	}

	public void CloseMap() {
		StartCoroutine(BackPrevState());
		playerInventory.CloseMap();
		playerInventory.DefaultButtonClickSound_CloseMap();
	}

	public void OpenBuildPlacement() {
		SaveState(GameState.BuildPlacement);

		playerInventory.OpenPlacement();
		buttonMenu.SetActive(false);
		playerInventory.DefaultButtonClickSound();
	}

	public void CloseBuildPlacement() {
		// Set at once rather than deferred, and prevState is left as it was.
		currentState = GameState.Game;
		playerInventory.OpenPlacement();

		playerCamera.ClearShifting();
		playerInventory.DefaultButtonClickSound();
	}



	public void SaveState(GameState newState) {
		State = newState;
	}

	IEnumerator BackPrevState() {
		yield return new WaitForEndOfFrame();
		// BuildPlacement is never restored; a close that would return to it goes to Game instead.
		if (prevState == GameState.BuildPlacement) {
			prevState = GameState.Game;
		}
		// StopAllCoroutines in CloseAllAndPause cancels pending restores before they reach this
		// line.
		currentState = prevState;
	}

	public void OpenInventory() {
		this.prevState = currentState; 
		currentState = GameState.Inventory;
		playerInventory.OpenInventoryCraft();
        optionsButtons.SetActive(false);
    }

	public void CloseInventory() {
		StartCoroutine(BackPrevState());
		// One-shot flag that clears the nearest container and chest, hides both lock buttons, then
		// resets itself.
		if (needClearNearestContainer) {
			needClearNearestContainer = false;
			playerInventory.nearestContainer = null;
			playerInventory.chestToOpenWithLocker = null;
			CGameManager.manager.pickLockReporterButton.gameObject.SetActive(false);
			CGameManager.manager.openLockReporterButton.gameObject.SetActive(false);
		}
		playerInventory.CloseAll();
		playerInventory.DefaultButtonClickSound_CloseInventory();
		buttonMenu.SetActive(false);
	}

	public void CloseTravelMap() {
		travelMap.SetActive(false);
		playerInteraction.LockMouseRaycast(false);
		playerInventory.DefaultButtonClickSound_CloseMap();
	}

	public void CloseTravelDescription() {
		travelMapObjectDescription.SetActive(false);
		playerInventory.DefaultButtonClickSound();
	}

	public void CloseLockerUI() {
		playerInventory.CloseLockPick();
		lockerHelp.SetActive(false);
	}

	public void CloseEnergyShop() {
		energyShopTravel.SetActive(false);
		playerInventory.DefaultButtonClickSound();
	}

	public void ChangeMovementStyle() {
		playerInteraction.CycleMoveSpeed();
		playerInventory.DefaultButtonClickSound();
	}

	public void CloseShopStore() {
        shopStore.gameObject.SetActive(false);
		playerInteraction.LockMouseRaycast(false);
		playerInteraction.LockActions(false);
		playerInteraction.LockMouse(false);

        UnpauseGame ();
        // Goes through the State setter, so prevState takes whatever was current before the shop
        // closed.
        State = GameState.Game;
        menu.SetActive(false);
		buttonMenu.SetActive(false);
    }

	public void PauseGame() {
		Time.timeScale = 0;
	}

	public void UnpauseGame() {
		Time.timeScale = 1;
	}

	public void OnOpenedInventoryContainer() {
		// Goes through State, so from Game prevState becomes Game and a later CloseInventory
		// returns there.
		SaveState(GameState.Inventory);
	}
}
