/*
 * Runs a level's startup once the world has started. Start finds the GAMEMANAGER and MAINMENU
 * objects and passes Save to world.StartGame as its callback. Save may move the player and, if the
 * main menu asks for it, saves before calling StartLevel, which turns on the gameplay UI and
 * starts the LevelStartScript coroutine. That coroutine spawns this world's vehicle at a shore
 * point from FindShorePoint, then, between timed waits, saves, toggles scene objects, adjusts old
 * saves, handles respawn after death and game-plus setup, grants pet-container items and checks
 * that the player is inside the world. The flags isLoadSaveNeeded, isAutoSaveNeeded,
 * isPlayerWasDead and isGamePlusEnabled on CMainMenu.Instance are each cleared here when acted on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CGameLevelBase : MonoBehaviour {
	
	/// <summary>
	/// LevelStartScript enables each object in objectsToActivate, then disables each in
	/// objectsToDeactivate, after its 0.1, 0.5 and 1 second waits. An object in both lists ends up
	/// inactive.
	/// </summary>
	public List<GameObject> objectsToActivate;
	public List<GameObject> objectsToDeactivate;

	CGameManager gameManager;
	CMainMenu mainMenu;
	/// <summary>
	/// Indexed by worldsManager.currentWorldID. A missing or null entry means no vehicle is spawned
	/// for that world.
	/// </summary>
	public GameObject[] vehicles;
	GameObject spawnedVehicle;

	public GameObject gamePlusChest;
	public CQuestDialogueDataBase scientistNearPlantsQuest;

	void Start () {
		GameObject manager = GameObject.Find("GAMEMANAGER");
		if(manager)
		gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();

		mainMenu = null;
		GameObject mainMenuObject = GameObject.Find ("MAINMENU");
		if (mainMenuObject){
			mainMenu = mainMenuObject.GetComponent<CMainMenu>();
		}
		// Save is passed as the callback, so the rest of the startup chain waits on StartGame.
		gameManager.world.StartGame (Save);
	}

    public void LoadGeneratedIsland() {
        StartCoroutine(LoadGeneratedIslandEnumerated());
    }

    /// <summary>
    /// Shows the loading screen and waits 0.1 s, then saves with LoadIsland as the callback, so the
    /// scene switch happens only after the save.
    /// </summary>
    IEnumerator LoadGeneratedIslandEnumerated() {
        gameManager.uiLoadingScreen.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        gameManager.world.SaveGame(LoadIsland);
    }

    public void LoadIsland()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("ChristmasIslandScene");
	}

	void Save() {
        // A player within 10 units of the world origin, e.g. at (3, 0, 4) with magnitude 5, is
        // moved to monument 0.
        if (gameManager.playerObjectTransform.position.magnitude <= 10) {
            gameManager.world.MovePlayerToMonument(0);
        }

        // Both flags must be set. They are cleared before saving, so a later call does not save
        // again, and StartLevel runs as the save's callback.
        if (CMainMenu.Instance && CMainMenu.Instance.isLoadSaveNeeded && CMainMenu.Instance.isAutoSaveNeeded)
        {
            CMainMenu.Instance.isLoadSaveNeeded = false;
            CMainMenu.Instance.isAutoSaveNeeded = false;
            gameManager.world.SaveGame(StartLevel);
        }
        else
        {
            StartLevel();
        }
    }

    private void StartLevel()
    {
        gameManager.uiQuickbarContainer.SetActive(true);
        gameManager.playerControlUI.SetActive(true);
        StartCoroutine(LevelStartScript());
    }
	
	IEnumerator LevelStartScript() {
        yield return new WaitForSeconds(0.1f);

		// The length check guards the index: with 2 entries and world ID 2 nothing is spawned and
		// spawnedVehicle stays null, which also skips both later moves next to the vehicle.
		if(vehicles.Length > CGameManager.manager.worldsManager.currentWorldID	&& vehicles[CGameManager.manager.worldsManager.currentWorldID] != null){
			spawnedVehicle = Instantiate(vehicles[CGameManager.manager.worldsManager.currentWorldID], gameObject.transform);
			Vector3 spawnPoint = FindShorePoint();
			spawnedVehicle.transform.position = spawnPoint;
			spawnPoint.z += 3;
		}
		
		CGameManager.manager.playerInventory.inventoryQuickbar.UpdateUI();
		if(gameManager.unseenUpdatesMap){
			gameManager.unseenUpdatesMap.SeenAll();
		}

		// Only when a vehicle was spawned above for this world. The player goes 3 units
		// along +z from it, and the camera also goes 3 units up.
		if(CMainMenu.Instance && !gameManager.world.saveFileLoaded && CGameManager.manager.worldsManager.currentWorldID > 0 && spawnedVehicle){
			CGameManager.manager.playerObjectTransform.position = spawnedVehicle.transform.position + new Vector3(0, 0, 3);
			CGameManager.manager.playerCamera.transform.position = spawnedVehicle.transform.position + new Vector3(0, 3, 3);
		}

		yield return new WaitForSeconds(0.5f);

		// Only a game not loaded from a save file is saved here, after the vehicle and player are
		// placed.
		if(CMainMenu.Instance && !gameManager.world.saveFileLoaded)
			CGameManager.manager.world.SaveGame();
			
		yield return new WaitForSeconds(1f);
		
		foreach(GameObject objectToActivate in objectsToActivate){
			objectToActivate.SetActive(true);
		}

		foreach(GameObject objectToDeactivate in objectsToDeactivate){
			objectToDeactivate.SetActive(false);
		}

		
		if(CGameManager.manager.dayNightCycle.isInHouse) {
			CGameManager.manager.dayNightCycle.MoveInHouse();
		}

		// An empty version string or "0.13" marks quest 12 as not done and, when
		// scientistNearPlantsQuest is set, reloads its dialogue.
		if(CGameManager.manager.world.version.Length == 0 || CGameManager.manager.world.version.Equals("0.13")) {
			CGameManager.manager.questDataBase.QuestUndone(12);

			if(scientistNearPlantsQuest)
				scientistNearPlantsQuest.LoadQuestDialogue("Quests/Science03/Science03_quest01_part1");
		}

		CGameManager.manager.playerInventory.ReloadClothes();
		CGameManager.manager.playerStats.RecalcStatsFuelEnumerator();

		// One-shot: after a death, the player respawns at the home position if one is set (non-zero).
		// Otherwise the player goes to the default safe point inside the house with the bunker as
		// the exit. The result is saved.
		if(CMainMenu.Instance && CMainMenu.Instance.isPlayerWasDead){
			CMainMenu.Instance.isPlayerWasDead = false;
			if(CGameManager.manager.playerStats.parameters.homePosition.magnitude != 0){
				CGameManager.manager.playerCamera.transform.position = CGameManager.manager.playerStats.parameters.homePosition;
				CGameManager.manager.playerObjectTransform.position = CGameManager.manager.playerStats.parameters.homePosition;
			}
			else{
				CGameManager.manager.playerCamera.transform.position = CGameManager.manager.worldsManager.defaultSafePointTransform.position;
				CGameManager.manager.playerObjectTransform.position = CGameManager.manager.worldsManager.defaultSafePointTransform.position;
				CGameManager.manager.dayNightCycle.MoveInHouse();
				CGameManager.manager.interiorsBase.currentExitPoint = CGameManager.manager.interiorsBase.bunkerExitTransform.position;
			}
			gameManager.world.SaveGame();
		}
		
		if(CMainMenu.Instance && CMainMenu.Instance.isGamePlusEnabled){
			CMainMenu.Instance.isGamePlusEnabled = false;
			CMainMenu.Instance.isHardmode = true;
			// Game plus also switches on hard mode, sets current fuel to 30 and both fuel-per-hour
			// values to 2.
			CGameManager.manager.playerStats.AddExperience(60000);
			CGameManager.manager.playerStats.fuelCurrent = 30;
			CGameManager.manager.playerStats.fuelPerHourBase = 2;
			CGameManager.manager.playerStats.fuelPerHour= 2;
			GameObject chest =  Instantiate(gamePlusChest);
			// Vector3.left is (-1, 0, 0), so the chest lands 2 units along +x and 1 unit below the
			// player: a player at (10, 5, 10) gets it at (12, 4, 10).
			chest.transform.position = CGameManager.manager.playerObjectTransform.position - Vector3.left *2 - Vector3.up;
		}

		CGameManager.manager.playerInventory.InitInventory();

		// At level 0 the quest database re-adds the experience of quests already completed.
		if(CGameManager.manager.playerStats.parameters.level == 0){
			CGameManager.manager.questDataBase.ReaddExperienceForCompletedQuests();
		}

		// в версии 1.2 появилось обучение для нового карьерного/ядерного поезда
		// нужно для того, чтобы не перезаписывать старые сохранения - они его уже прошли
		if(CGameManager.manager.questDataBase.IsQuestDone(9)){
			PlayerPrefsX.SetInt("QuesMaintLineDone", 1);
		}

		// The loading flags are cleared here, before the pet items and the final bounds check
		// below.
		CGameManager.manager.IsLoadingNow = false;
		CGameManager.manager.uiLoadingMapTexts.SetActive(false);
		if(CGameManager.manager.uiReportErrorButton)
			CGameManager.manager.uiReportErrorButton.SetActive(false);

		//modules
		if(CMainMenu.Instance && CMainMenu.Instance.purchaser.petsContainer) {
			// A recipe entry with a positive id has its own count set to 1 before it goes into the
			// recipe inventory. A resource entry with a positive count instead adds a new BIItem
			// built by id from the objects collection, with count 1, so the container's count is
			// not used as an amount.
			foreach(BIItem item in CMainMenu.Instance.purchaser.petsContainer.Content){
				if(item.id > 0 && item.itemType == EBIItemType.Recipe) {
					item.count = 1;
					CGameManager.manager.playerInventory.inventoryRecepies.PutItem(item);
				}else if(item.count > 0 && item.itemType == EBIItemType.Resource){
					BIItem biItemTemp = new BIItem(CGameManager.manager.objectsCollection.GetItemById(item.id));
					biItemTemp.count = 1;
					CGameManager.manager.playerInventory.Additem(biItemTemp);
				}
			}
		}
		
		if (CGameManager.manager.worldsManager.currentWorldID != 0 && spawnedVehicle) {
			// в случае когда игрок не первый раз перешел в локацию или вылетел
			// при загрузке плеер телепортируется в странное место из-за пустого вектора
			// возможно следует переделать этот блок, но это быстрый способ
			if (CGameManager.manager.playerObjectTransform.position.x > (CGameManager.manager.world.cellSize * CGameManager.manager.world.worldSize) ||
				CGameManager.manager.playerObjectTransform.position.z > (CGameManager.manager.world.cellSize * CGameManager.manager.world.worldSize) ||
				(CGameManager.manager.playerObjectTransform.position.x < 0f || CGameManager.manager.playerObjectTransform.position.z < 0f)) {
				CGameManager.manager.playerObjectTransform.position = spawnedVehicle.transform.position + new Vector3(0, 0, 3);
				CGameManager.manager.playerCamera.transform.position = spawnedVehicle.transform.position + new Vector3(0, 3, 3);
			}
		}
	}
	
	/// <summary>
	/// Scans a line at x = (worldSize / 2) * cellSize, y = 0, stepping z by cellSize from 0, and
	/// returns the first point whose surface color is above 0. With worldSize 256 and cellSize 2 it
	/// tries x = 256 at z = 0, 2, 4 and so on. If no cell qualifies, it returns the last point
	/// tried, z = 510.
	/// </summary>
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
}
