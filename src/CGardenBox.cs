/*
 * Runs a garden box as a container that turns one seed item into a harvest item over time. A seed
 * found in the container is consumed, and the box then moves through the states empty, planted,
 * small, big, ripe and rotten. A one-second tick drives these states, and its growth timer runs at
 * full rate on wet ground and at 40 percent on dry ground. Each stage change also tries to water
 * the ground, either from rain or by swapping a water bottle for an empty one. The state, plant
 * id, growth count and timer live in the inherited parameters record: OnDisable writes them there,
 * and the delayed enable routine restores them and then replays ticks for the time that passed.
 * Container changes feed back through ContainerUpdated, which one tick later detects new seeds,
 * harvested items and removed rotten items.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CGardenBox : CChestContainer
{
    /// <summary>
    /// Plays while a seed waits in the planted state. It starts on planting or restore and stops at
    /// the first stage change.
    /// </summary>
    public ParticleSystem growHappeningEffect;
    public ParticleSystem growEffect;
    /// <summary>
    /// Tint for material 0 of groundRenderer, chosen by UpdateWetness from isGroundWet.
    /// </summary>
    public Color groundDryColor;
    public Color groundWetColor;

    public Renderer groundRenderer;

    /// <summary>
    /// Tints applied to material 0 of the current plant when it becomes ripe or rotten.
    /// </summary>
    public Color plantHealthyColor;
    public Color plantRottenColor;

    /// <summary>
    /// Stage models shared by every plant kind. Only the ripe and rotten states show a plant's own
    /// plantObject.
    /// </summary>
    public GameObject plantSmallObject;
    public GameObject plantBigObject;

    /// <summary>
    /// The plant kinds this box can grow. A seed is recognized by seedsID, and the saved plant is
    /// looked up by id, with the first match winning.
    /// </summary>
    public CGardenBoxPlant[] plants;

    /// <summary>
    /// Can still hold a previous plant, or be null when no entry's id matches the saved id.
    /// </summary>
    private CGardenBoxPlant currentPlant;

    /// <summary>
    /// One tick in seconds. It must agree with the one-second waits below, because DelayedEnable
    /// divides elapsed seconds by this value to count missed ticks.
    /// </summary>
    private float gardenTickTime = 1f;
    private WaitForSeconds gardenTickTimeWait = new WaitForSeconds(1f);
    private WaitForSeconds gardenPLantsCheckTickTimeWait = new WaitForSeconds(3f);

    /// <summary>
    /// Not stored in parameters. UseWater and rain set it, and a re-enabled instance keeps its last
    /// value.
    /// </summary>
    private bool isGroundWet;

    /// <summary>
    /// Counts only harvests that went through the big stage. Saved as intVarible03.
    /// </summary>
    private int plantsGrowed;

    /// <summary>
    /// Saved as intVarible02 using codes 0 to 5 in this order: empty, planted, small, big, ripe,
    /// rotten.
    /// </summary>
    private CGardenBoxStates currentState;

    /// <summary>
    /// Timer threshold for leaving the planted, small and big states. With the default 30 the timer
    /// must exceed 30, so wet ground needs 31 ticks per stage and dry ground roughly 2.5 times as
    /// many.
    /// </summary>
    public float stateChangeSpeed = 30f;
    /// <summary>
    /// Threshold the ripe state's timer must pass before the harvest rots. Time spent ripe ignores
    /// wetness.
    /// </summary>
    public float ripteStateChangeSpeed = 30f;

    /// <summary>
    /// Replaced from intVarible01 when DelayedEnable restores the box.
    /// </summary>
    private int currentPlantID = 12;

    /// <summary>
    /// UseWater sets this item's count to 1 before each check and take, which changes the assigned
    /// item itself.
    /// </summary>
    public BIItem waterBottleItem;
    public BIItem waterEmptyBottleItem;

    public int plantsGrowedMax = 10;

    [FMODUnity.EventRef]
    public string FMODEvent_grow;

    FMOD.Studio.EventInstance FMODEventInstance_grow;

    public override void AfterAwake2()
    {
        // Creates the grow sound instance only when an event path is set in the inspector.
        if (FMODEvent_grow.Length > 0)
        {
            FMODEventInstance_grow = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_grow);
        }
    }

    void OnEnable()
    {
        // Clears any routine left from an earlier enable before starting the restore again.
        StopAllCoroutines();

        FMODEventInstance_grow.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(this.gameObject));

        // Each enable waits a random 0.1 to 1 second before restoring, so boxes enabled in the
        // same frame restore at different times.
        StartCoroutine(DelayedEnable(UnityEngine.Random.Range(0.1f, 1f)));
    }

    System.Collections.IEnumerator DelayedEnable(float delay)
    {
        yield return new WaitForSeconds(delay);

        // Restores the counters and the plant id. All later steps depend on these values and on
        // the currentPlant found below.
        plantsGrowed = parameters.intVarible03;
        currentPlantID = parameters.intVarible01;

        foreach (CGardenBoxPlant cgbp in plants)
        {
            if (cgbp.id == currentPlantID)
            {
                currentPlant = cgbp;

                break;
            }
        }

        // Each saved code rebuilds the matching visuals. Codes 1 and 5 leave the small and big
        // models as they were, and any code outside 0 to 5 leaves currentState unchanged.
        if (parameters.intVarible02 == 0)
        {
            plantSmallObject.SetActive(false);
            plantBigObject.SetActive(false);

            currentState = CGardenBoxStates.empty;
        }
        else if (parameters.intVarible02 == 1)
        {
            if (growHappeningEffect && !growHappeningEffect.isPlaying)
            {
                growHappeningEffect.Play();
            }

            currentState = CGardenBoxStates.planted;
        }
        else if (parameters.intVarible02 == 2)
        {
            plantSmallObject.SetActive(true);
            plantBigObject.SetActive(false);

            currentState = CGardenBoxStates.small;
        }
        else if (parameters.intVarible02 == 3)
        {
            plantSmallObject.SetActive(false);
            plantBigObject.SetActive(true);

            currentState = CGardenBoxStates.big;
        }
        else if (parameters.intVarible02 == 4)
        {
            plantSmallObject.SetActive(false);
            plantBigObject.SetActive(false);

            // Restoring a ripe or rotten box needs currentPlant, so the saved id must match an
            // entry in plants.
            currentPlant.plantObject.SetActive(true);

            currentPlant.plantRenderer.materials[0].SetColor("_Color", plantHealthyColor);

            currentState = CGardenBoxStates.ripe;
        }
        else if (parameters.intVarible02 == 5)
        {
            currentPlant.plantObject.SetActive(true);

            currentPlant.plantRenderer.materials[0].SetColor("_Color", plantRottenColor);

            currentState = CGardenBoxStates.rotten;
        }

        // Applies the ground tint for the current isGroundWet before catching up.
        UpdateWetness();

        ReloadContent();

        // Counts the ticks missed since parameters.time, rounded. For example, saved at 100 and
        // now 145.4 gives 45 GardenTick calls in one go, while a negative gap gives none.
        int needTicks = Mathf.RoundToInt((Time.timeSinceLevelLoad - parameters.time) / gardenTickTime);

        for (int i = 0; i < needTicks; i++)
        {
            GardenTick();
        }

        // Runs the one-tick-delayed container checks, so seeds or harvested items changed while
        // the box was disabled are picked up.
        ContainerUpdated();
        AfterEnable();

        // Live ticking starts only after the restore and catch-up are done.
        StartCoroutine(GardenTickEnumerator());
    }

    /// <summary>
    /// Every call starts its own delayed check, so several calls within one second produce several
    /// checks.
    /// </summary>
    public void ContainerUpdated()
    {
        StartCoroutine(ContainerUpdatedEnumerator());
    }

    public IEnumerator ContainerUpdatedEnumerator()
    {
        // Waits one tick, then applies the watering, harvest, rot-removal and seed checks for the
        // current state and saves.
        yield return gardenTickTimeWait;

        // Dry ground tries to drink as soon as the container changes, for example right after a
        // bottle is added.
        if (!isGroundWet)
        {
            UseWater();
        }

        // The ripe and rotten checks can switch the box to empty, and the empty check runs after
        // them, so a freshly emptied box can accept a seed in the same pass.
        if (currentState == CGardenBoxStates.ripe)
        {
            CheckForPlantItem();
        }

        if (currentState == CGardenBoxStates.rotten)
        {
            CheckForRottenItem();
        }

        if (currentState == CGardenBoxStates.empty)
        {
            CheckForPlants();
        }

        UpdateParameters();

        CheckIfNeedToDestroyGarden();
    }

    private void CheckIfNeedToDestroyGarden()
    {
    }

    /// <summary>
    /// Mirrors the restore mapping in DelayedEnable. The two must stay in step for saved boxes to
    /// reload in the right state.
    /// </summary>
    public void UpdateParameters()
    {
        parameters.intVarible01 = currentPlantID;
        parameters.intVarible03 = plantsGrowed;

        if (currentState == CGardenBoxStates.empty)
        {
            parameters.intVarible02 = 0;
        }

        if (currentState == CGardenBoxStates.planted)
        {
            parameters.intVarible02 = 1;
        }

        if (currentState == CGardenBoxStates.small)
        {
            parameters.intVarible02 = 2;
        }

        if (currentState == CGardenBoxStates.big)
        {
            parameters.intVarible02 = 3;
        }

        if (currentState == CGardenBoxStates.ripe)
        {
            parameters.intVarible02 = 4;
        }

        if (currentState == CGardenBoxStates.rotten)
        {
            parameters.intVarible02 = 5;
        }
    }

    public void OnDisable()
    {
        // Stops the tick loop and any pending checks, then saves the container and garden state.
        StopAllCoroutines();

        UpdateParametersContainer();

        UpdateParameters();

        // Hides every plant kind's ripe model. The next enable shows it again from the saved
        // state.
        foreach (CGardenBoxPlant cgbp in plants)
        {
            if (cgbp.plantObject)
            {
                cgbp.plantObject.SetActive(false);
            }
        }

        // If the player was in range, releases the player inventory's reference to this container
        // and hides the lock buttons, so they do not point at a disabled box.
        if (inTrigger)
        {
            inTrigger = false;

            if (CGameManager.manager.playerInventory.nearestContainer == itemContainer)
            {
                CGameManager.manager.playerInventory.nearestContainer = null;
                CGameManager.manager.playerInventory.chestToOpenWithLocker = null;
                CGameManager.manager.pickLockReporterButton.gameObject.SetActive(false);
                CGameManager.manager.openLockReporterButton.gameObject.SetActive(false);
            }

            SelectGraphicObjects(false);
        }
    }

    public void CheckForPlants()
    {
        // Scans the content in order and plants the first item whose id matches any plant's
        // seedsID.
        foreach(BIItem item in itemContainer.Content)
        {
            foreach(CGardenBoxPlant cgbp in plants)
            {
                if (cgbp.seedsID == item.id)
                {
                    BIItem itemSeeds = new BIItem();
                    itemSeeds.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(cgbp.seedsID));
                    // Removes only one seed, using a fresh copy of the collection's item.
                    itemSeeds.count = 1;

                    itemContainer.TakeItem(itemSeeds, 0);

                    // The plant id doubles as the harvest's item id in SpawnPlantItem and
                    // CheckForPlantItem.
                    currentPlantID = cgbp.id;
                    currentPlant = cgbp;
                    currentState = CGardenBoxStates.planted;

                    itemContainer.eventContentUpdated.Invoke();



                    if (growHappeningEffect && !growHappeningEffect.isPlaying)
                    {
                        growHappeningEffect.Play();
                    }

                    // Returns right after changing the content, so one call plants at most one
                    // seed and the loop never continues over the changed collection.
                    return;
                }
            }
        }


    }

    /// <summary>
    /// Ticks once, waits a tick, then starts a fresh copy of itself. StopAllCoroutines ends the
    /// chain.
    /// </summary>
    public IEnumerator GardenTickEnumerator()
    {
        GardenTick();

        yield return gardenTickTimeWait;

        StartCoroutine(GardenTickEnumerator());
    }

    public void GardenTick()
    {
        // Empty and rotten boxes do not advance the timer (nor use water).
        if (currentState == CGardenBoxStates.empty || currentState == CGardenBoxStates.rotten)
        {
            return;
        }

        // Ripe time always runs at full rate. The other states gain 1 per tick on wet ground and
        // 0.4 on dry ground.
        if (currentState == CGardenBoxStates.ripe)
        {
            parameters.floatVarible02 += gardenTickTime;
        }
        else
        {
            if (isGroundWet)
            {
                parameters.floatVarible02 += gardenTickTime; 
            }
            else
            {
                parameters.floatVarible02 += gardenTickTime/2.5f;
            }
        }

        // Rain wets the ground during any growing tick, with no bottle used.
        if (!isGroundWet)
        {
            if (CGameManager.manager.dayNightCycle.weatherCurrent == EWeatherStates.rain)
            {
                isGroundWet = true;
                UpdateWetness();
            }
        }

        // && binds tighter than ||, so this reads: not ripe and past stateChangeSpeed, or ripe and
        // past ripteStateChangeSpeed.
        if (currentState != CGardenBoxStates.ripe && parameters.floatVarible02 > stateChangeSpeed ||
            currentState == CGardenBoxStates.ripe && parameters.floatVarible02 > ripteStateChangeSpeed )
        {
            // Resetting here starts the next stage from zero. Each stage change then consumes one
            // bottle unless it rains, and the ground turns dry if no bottle is left.
            parameters.floatVarible02 =0 ;

            UseWater();

            StateChange();
        }

        // Writes the state codes after every tick, including ticks that changed nothing.
        UpdateParameters();
    }

    /// <summary>
    /// Acts only when the player's nearest container is this box. It then shows the bar and sets it
    /// eight times, time/8 seconds apart, passing time with the values 0.1 and then 1 to 7 eighths
    /// of time. With time 8 the values are 0.1, 1, 2 and so on up to 7, spread over 7 seconds.
    /// </summary>
    public IEnumerator GrowProgressBar1(float time)
    {
        if (CGameManager.manager.playerInventory.nearestContainer == itemContainer)
        {
            // Each step checks the whole reference chain again, because the nearest container can
            // change or be destroyed during the waits.
            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            } 

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 0.1f);
            }

            yield return new WaitForSeconds(time / 8f);


            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            }

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 1f*time/8f);
            }

            yield return new WaitForSeconds(time / 8f);


            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            }

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 2f * time/ 8f);
            }

            yield return new WaitForSeconds(time / 8f);


            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            }

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 3f*time/ 8f);
            }

            yield return new WaitForSeconds(time / 8f);


            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            }

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 4f*time/ 8f);
            }

            yield return new WaitForSeconds(time / 8f);


            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            }

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 5f*time/ 8f);
            }

            yield return new WaitForSeconds(time / 8f);


            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            }

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 6f*time/ 8f);
            }

            yield return new WaitForSeconds(time / 8f);


            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            }

            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                // The last value set is seven eighths of time, and nothing here sets it further.
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 7f * time / 8f);
            }
        }
    }

    /// <summary>
    /// Advances one stage per call: planted to small, small to big or straight to ripe, big to
    /// ripe, and ripe to rotten.
    /// </summary>
    public void StateChange()
    {
        if (currentState == CGardenBoxStates.planted)
        {
            plantSmallObject.SetActive(true);

            if (growEffect)
            {
                growEffect.Play();
            }

            if (growHappeningEffect && growHappeningEffect.isPlaying)
                growHappeningEffect.Stop();


            currentState = CGardenBoxStates.small;
        }
        else if (currentState == CGardenBoxStates.small)
        {
            plantSmallObject.SetActive(false);

            if (growEffect)
            {
                growEffect.Play();
            }

            if (growHappeningEffect && growHappeningEffect.isPlaying)
                growHappeningEffect.Stop();

            // Leaving the small or big state plays the grow sound; leaving the planted state does
            // not.
            FMODEventInstance_grow.start();

            // With no currentPlant the small model is hidden but the state stays small, so the
            // next threshold runs this branch again.
            if (currentPlant != null)
            {
                if (currentPlant.isNeedBigState)
                {
                    plantBigObject.SetActive(true);

                    currentState = CGardenBoxStates.big;
                }
                else
                {
                    // Plants without a big stage ripen here and do not add to plantsGrowed.
                    SpawnPlantItem();
                    currentPlant.plantObject.SetActive(true);
                    currentPlant.plantRenderer.materials[0].SetColor("_Color", plantHealthyColor);

                    currentState = CGardenBoxStates.ripe;
                }
            }
		}
        else if (currentState == CGardenBoxStates.big)
        {
            if (growEffect)
            {
                growEffect.Play();
            }

            plantBigObject.SetActive(false);

            // The harvest item goes into the container before the ripe model is shown.
            SpawnPlantItem();
            currentPlant.plantObject.SetActive(true);

            currentPlant.plantRenderer.materials[0].SetColor("_Color", plantHealthyColor);

            plantsGrowed += 1;

            FMODEventInstance_grow.start();

            currentState = CGardenBoxStates.ripe;
        }
        else if (currentState == CGardenBoxStates.ripe)
        {
            // Swaps the harvest for the item with id 28 inside the container.
            ChangeItemToRottenItem();

            currentPlant.plantRenderer.materials[0].SetColor("_Color", plantRottenColor);

            currentState = CGardenBoxStates.rotten;
        }
    }

    /// <summary>
    /// Adds one copy of the item whose id equals currentPlantID, past any storage block, and
    /// notifies listeners.
    /// </summary>
    public void SpawnPlantItem()
    {
        BIItem plantItem = new BIItem();
        plantItem.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(currentPlantID));
        plantItem.count = 1;

        itemContainer.PutItemIgnoreStorageBlock(plantItem);

        itemContainer.eventContentUpdated.Invoke();
    }

    public void ChangeItemToRottenItem()
    {
        BIItem rottenItem = new BIItem();
        rottenItem.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(28));
        rottenItem.count = 1;

        // Adds item 28 first, then removes one harvest item, then notifies listeners once.
        itemContainer.PutItemIgnoreStorageBlock(rottenItem);

        BIItem plantItem = new BIItem();
        plantItem.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(currentPlantID));
        plantItem.count = 1;

        itemContainer.TakeItem(plantItem, 0);

        itemContainer.eventContentUpdated.Invoke();
    }

    /// <summary>
    /// Runs from the container check while the box is rotten. Once no item 28 is left, the box
    /// becomes empty and drops its plant id, while currentPlant keeps the old entry.
    /// </summary>
    public void CheckForRottenItem()
    {
        BIItem rottenItem = new BIItem();
        rottenItem.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(28));
        rottenItem.count = 1;

        if (!itemContainer.CheckIfHasItem(rottenItem))
        {
            currentState = CGardenBoxStates.empty;

            currentPlant.plantObject.SetActive(false);

            currentPlantID = 0;
        }
    }

    /// <summary>
    /// Works like CheckForRottenItem but for the harvest item, so taking the harvest out of a ripe
    /// box empties it before it can rot.
    /// </summary>
    public void CheckForPlantItem()
    {
        BIItem item = new BIItem();
        item.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(currentPlantID));
        item.count = 1;

        if (!itemContainer.CheckIfHasItem(item))
        {
            currentState = CGardenBoxStates.empty;

            currentPlant.plantObject.SetActive(false);

             currentPlantID = 0;
        }
    }

    /// <summary>
    /// Rain wets the ground for free. Otherwise one water bottle is swapped for an empty bottle,
    /// and without a bottle the ground turns dry.
    /// </summary>
    public void UseWater()
    {
        if (CGameManager.manager.dayNightCycle.weatherCurrent == EWeatherStates.rain)
        {
            isGroundWet = true;
        }
        else
        {
            waterBottleItem.count = 1;

            if (itemContainer.CheckIfHasItem(waterBottleItem))
            {
                itemContainer.TakeItem(waterBottleItem, 0);

                BIItem emptyBottle = new BIItem();
                // The empty bottle is copied from the collection by id rather than reused.
                emptyBottle.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(waterEmptyBottleItem.id));
                emptyBottle.count = 1;

                itemContainer.PutItemIgnoreStorageBlock(emptyBottle);

                isGroundWet = true;

                itemContainer.eventContentUpdated.Invoke();
            }
            else
            {
                isGroundWet = false;
            }
        }

        UpdateWetness();
    }

    public void UpdateWetness()
    {
        if (isGroundWet)
        {
            // Renderer.materials gives this renderer its own material copies, so the tint affects
            // only this box.
            groundRenderer.materials[0].SetColor("_Color", groundWetColor);
        }
        else
        {
            groundRenderer.materials[0].SetColor("_Color", groundDryColor);
        }
    }

    /// <summary>
    /// Scales the timer to a percentage of stateChangeSpeed: with 30 and a timer of 15 it returns
    /// 50. The same divisor is used in every state.
    /// </summary>
    public override float GetContainerProgressBarPercentValue()
    {
        return 100f / stateChangeSpeed * parameters.floatVarible02;
    }
}

/// <summary>
/// Inspector data for one plant kind. It holds the seed item id that starts the plant, its own id
/// (also the harvest item id), the model and renderer shown when ripe or rotten, and whether it
/// passes through the big stage.
/// </summary>
[System.Serializable]
public class CGardenBoxPlant
{
    public GameObject plantObject;
    public Renderer plantRenderer;
    public int id;
    public int seedsID;
    public bool isNeedBigState = true;
}
