/*
 * A container that adds fish over time: AfterAwake loads the fish item by fishItemId, and each
 * enable reloads the saved content and starts a single spawn loop. Each round counts
 * currentCycleValue down from fishSpawnRate in 0.01 steps, then on a 1 in spawnChance roll puts
 * one fish in and plays the effect, and starts the next round. GetContainerProgressBarPercentValue
 * reports the share of the round still left, and FishingProgressBar1 drives the nearest
 * container's progress bar in five steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CFishingGrid : CChestContainer
{
    public ParticleSystem fishEffect;

    private BIItem fish = new BIItem();

    public int fishItemId;
    public float fishSpawnRate = 5;
    public int spawnChance = 1;

    public override void AfterAwake()
    {
        fish.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(fishItemId));
    }

    void OnEnable()
    {
        // This OnEnable hides CChestContainer's, so the saved content is reloaded here.
        ReloadContent();
        // Clears any loop left from an earlier enable so only one spawn loop runs.
        StopAllCoroutines();
        StartCoroutine(FishSpawn(fishSpawnRate));
    }

    IEnumerator FishSpawn(float timer)
    {
        currentCycleValue = fishSpawnRate;
        while (currentCycleValue > 0)
        {
            currentCycleValue -= 0.01f;
            yield return waitCycle;
        }
        // The int range excludes its top, so spawnChance 4 rolls 0 to 3 and succeeds one time in
        // four.
        if (Random.Range(0, spawnChance) == 0)
        {
            // Count reset to 1 so each success adds one fish.
            fish.count = 1;
            itemContainer.PutItem(fish);
            fishEffect.Play();
            StartCoroutine(FishSpawn(timer * 2f));
        }
        else
        {
            StartCoroutine(FishSpawn(fishSpawnRate));
        }
    }


    public IEnumerator FishingProgressBar1(float time)
    {
        // Runs only while the player's nearest container is this one.
        if (CGameManager.manager.playerInventory.nearestContainer == itemContainer)
        {
            CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                // With time 10 the bar is set to 0.1, 2, 4, 6 and 10, two seconds apart.
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 0.1f);
            }
            yield return new WaitForSeconds(time / 5f);

            // Later steps update whichever container is nearest at that moment, provided it has a
            // UI and a progress bar.
            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, time / 5f);
            }
            yield return new WaitForSeconds(time / 5f);

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 2 * time / 5f);
            }
            yield return new WaitForSeconds(time / 5f);

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 3 * time / 5f);
            }
            yield return new WaitForSeconds(time / 5f);

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, time);
            }



        }
    }

    public override float GetContainerProgressBarPercentValue()
    {
        // Share of the round left: a rate of 5 with 1 left gives 20.
        return (100 / fishSpawnRate) * currentCycleValue;
    }
}
