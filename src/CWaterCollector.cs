/*
 * Container that converts the items placed in it by cookPairs while the current weather equals
 * weatherToWork. On enable it waits a random moment, reloads its content and starts a countdown
 * coroutine that restarts itself. Each time the countdown reaches zero, every pair whose source
 * item the container holds is taken and its result put in. The pairs' item templates are built
 * from ids and counts in AfterAwake, and each conversion works on copies of them. The countdown
 * value also drives the container's progress bar percentage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CWaterCollector: CChestContainer
{
    [Header("WaterCollector:")]
    public GameObject particlesFire;
    [HideInInspector]
    public float collectTime;
    /// <summary>
    /// Start value of each countdown. The countdown drops by 0.01 per waitCycle, so 0.1 takes about
    /// ten waits.
    /// </summary>
    public float collectTimer = 0.1f;
    /// <summary>
    /// Only this weather state lets a collection convert items.
    /// </summary>
    public EWeatherStates weatherToWork;
    public ParticleSystem particlesSmoke;
    /// <summary>
    /// Each pair maps a source item and count to a result item and count.
    /// </summary>
    public List<CFurnaceCookPair> cookPairs;

    private bool firstEnable = true;

    public CWaterCollector()
    {
    }

    /// <summary>
    /// Called from DelayedEnable after the content reloads, so the cycle starts only on a reloaded
    /// container.
    /// </summary>
    public override void AfterEnable()
    {
        StartCoroutine(CollectCycle());
    }

    /// <summary>
    /// The templates copy the catalog item for each id and then take the configured counts.
    /// </summary>
    public override void AfterAwake()
    {
        foreach (CFurnaceCookPair pair in cookPairs)
        {
            pair.itemFrom = new BIItem();
            pair.itemFrom.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(pair.itemFromID));
            pair.itemFrom.count = pair.itemFromCOUNT;

            pair.itemTo = new BIItem();
            pair.itemTo.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(pair.itemToID));
            pair.itemTo.count = pair.itemToCOUNT;
        }
    }

    void OnEnable()
    {
        // Each enable waits a random 0.1 to 1 s, so collectors enabled together do not start their
        // cycles at the same moment.
        StartCoroutine(DelayedEnable(Random.Range(0.1f, 1f)));
    }

    IEnumerator DelayedEnable( float delay)
    {
        yield return new WaitForSeconds(delay);
        ReloadContent();
        AfterEnable();
    }

    /// <summary>
    /// The loop ends and CollectWater runs once the value reaches zero or below, and then a new
    /// cycle starts.
    /// </summary>
    IEnumerator CollectCycle()
    {
        currentCycleValue = collectTimer;
        while (currentCycleValue > 0.0f)
        {
            currentCycleValue -=  0.01f;
            yield return waitCycle;
        }
        CollectWater();
        StartCoroutine(CollectCycle());
    }

    void CollectWater()
    {
        if (CGameManager.manager.dayNightCycle.weatherCurrent == weatherToWork)
        {
            // Several pairs can convert in the same collection. Each works on new copies, so the
            // templates in cookPairs are never the objects passed to the container.
            foreach(CFurnaceCookPair pair in cookPairs)
            {
                if (itemContainer.CheckIfHasItem(pair.itemFrom))
                {
                    // Each conversion stamps the container's parameters.time with the time since
                    // the level loaded.
                    parameters.time = Time.timeSinceLevelLoad;
                    BIItem tempItemFrom = new BIItem();
                    BIItem tempItemTo = new BIItem();

                    tempItemFrom.CopyValuesFrom(pair.itemFrom);
                    tempItemTo.CopyValuesFrom(pair.itemTo);

                    itemContainer.TakeItem(tempItemFrom, 0);
                    itemContainer.PutItem(tempItemTo, false);

                    if (particlesSmoke)
                    {
                        // A new seed on each puff keeps successive smoke bursts from looking
                        // identical. The seed can only be set on a stopped system.
                        particlesSmoke.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                        particlesSmoke.randomSeed = (uint)Random.Range(0, 10000);
                        particlesSmoke.Play();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only if this container is the player's nearest one. It then updates the bar in five
    /// steps of time/5, checking the container, UI and bar again after each wait. With time 10, the
    /// values 0.1, 2, 4, 6 and 10 are set at 0, 2, 4, 6 and 8 seconds.
    /// </summary>
    public IEnumerator WaterCollectingProgressBar1(float time)
    {
        if (CGameManager.manager.playerInventory.nearestContainer == itemContainer)
        {
            CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
            if (CGameManager.manager.playerInventory.nearestContainer&& CGameManager.manager.playerInventory.nearestContainer.uiContainer&& CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 0.1f);
            }
            yield return new WaitForSeconds(time / 5);
            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, time / 5);
            }
            yield return new WaitForSeconds(time / 5);
            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 2 * time / 5);
            }
            yield return new WaitForSeconds(time / 5);
            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, 3 * time / 5);
            }
            yield return new WaitForSeconds(time / 5);
            if (CGameManager.manager.playerInventory.nearestContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer && CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar)
            {
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.ShowProgressBar();
                CGameManager.manager.playerInventory.nearestContainer.uiContainer.progressBar.SetProgress(time, time);
            }
        }
    }

    /// <summary>
    /// In working weather the percent follows the countdown down from 100. With collectTimer 0.1
    /// and 0.05 remaining, it returns 50. In any other weather it stays at 100.
    /// </summary>
    public override float GetContainerProgressBarPercentValue()
    {
        if (CGameManager.manager.dayNightCycle.weatherCurrent == weatherToWork)
        {
            return 100f / collectTimer * currentCycleValue;
        }
        else
        {
            return 100f;
        }
    }
}
