/*
 * Sets up a separate island scene that starts a fresh world without saving and carries over only
 * the player's data. Start hides the MAINMENU object and passes StartLevel to
 * StartNewGameWithoutSave. StartLevel loads the player from the "quick" save and runs
 * LevelStartScript, which places the vehicle on the shore with the player beside it, toggles scene
 * objects and hides the loading screen. The public event methods save only the player, and
 * LeaveLocationEvent then returns to the main island.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CGameLevelIsland : MonoBehaviour {
	
	public List<GameObject> objectsToActivate;
	public List<GameObject> objectsToDeactivate;

	CGameManager gameManager;
	CMainMenu mainMenu;
	public GameObject vehicle;
	GameObject spawnedVehicle;

	void Start () {
		gameManager = CGameManager.manager;
	
	
		mainMenu = null;
		GameObject mainMenuObject = GameObject.Find ("MAINMENU");
		if (mainMenuObject){
			mainMenuObject.SetActive(false);
		}

		gameManager.world.StartNewGameWithoutSave (StartLevel);
	}

	void AfterSave(){
		gameManager.world.MovePlayerToMonument(0);
	}
	
	void StartLevel() {
		gameManager.uiQuickbarContainer.SetActive(true);
		gameManager.playerControlUI.SetActive(true);
		gameManager.world.LoadOnlyPLayerFromFile("quick");
		StartCoroutine(LevelStartScript());
	}
	
	IEnumerator LevelStartScript() {
		
		// Unlike the main level, the vehicle is always spawned here, and the player and camera
		// share the point 3 units along +z from it.
		spawnedVehicle = Instantiate(vehicle, gameObject.transform);
		Vector3 spawnPoint = FindShorePoint();
		spawnedVehicle.transform.position = spawnPoint;
		spawnPoint.z += 3;
		gameManager.playerObject.transform.position = spawnPoint;
		gameManager.playerCamera.transform.position = spawnPoint;

		yield return new WaitForSeconds(0.1f);

		if(gameManager.unseenUpdatesMap){
			gameManager.unseenUpdatesMap.SeenAll();
		}

		yield return new WaitForSeconds(1f);
		
		foreach(GameObject objectToActivate in objectsToActivate){
			// Null entries in either list are skipped.
			if(objectToActivate)
				objectToActivate.SetActive(true);
		}
		
		foreach(GameObject objectToDeactivate in objectsToDeactivate){
			if(objectToDeactivate)
				objectToDeactivate.SetActive(false);
		}

		
		yield return new WaitForSeconds(0.1f);

		CGameManager.manager.uiLoadingScreen.SetActive(false);
		CGameManager.manager.IsLoadingNow = false;
	}
	
	Vector3 FindShorePoint(){
		Vector3 spawnPoint = Vector3.zero;
		float spawnAdd = (CGameManager.manager.world.worldSize/ 2) * CGameManager.manager.world.cellSize;
		spawnPoint.x = spawnAdd;
		float colorSurface = 0f;
		for(int i = 0; i < CGameManager.manager.world.worldSize; i ++){
			spawnPoint.z = i * CGameManager.manager.world.cellSize ;
			colorSurface = CGameManager.manager.world.GetSurfaceColorAt(spawnPoint);
			if(colorSurface > 0f){
				return spawnPoint;
			}
		}
		return spawnPoint;
	}

	public void SaveGameEvent(){
		gameManager.world.QuickSaveOnlyPlayer();
	}

	public void LeaveLocationEvent(){
		// LoadMainLocation is the save callback, so the main island loads only after the player
		// data is written.
		gameManager.world.QuickSaveOnlyPlayer(LoadMainLocation);
	}

	public void LoadMainLocation(){
		gameManager.world.LoadMainIsland();
	}

	/// <summary>
	/// Every backpack and quickbar slot is emptied in place by zeroing its id and count, and the
	/// player-only save then stores the empty inventory.
	/// </summary>
	public void GameOverEvent(){
		foreach(BIItem item in CGameManager.manager.playerInventory.inventoryBackpack.Content){
			item.id = 0;
			item.count = 0;
		}

		foreach(BIItem item in CGameManager.manager.playerInventory.inventoryQuickbar.Content){
			item.id = 0;
			item.count = 0;
		}
		SaveGameEvent();
	}
}
