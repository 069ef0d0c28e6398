/*
 * A fuel-burning container: each burn cycle of fuelBurnTimer ends in BurnFuel, which cooks for a
 * lit fire through the overridable Cook, then takes one fuel item to keep burning or puts the fire
 * out. Its OnEnable waits a random 0.1 to 1 seconds, reloads the saved content, replays at once
 * the burns missed since parameters.time, and lets AfterEnable set the flames from
 * parameters.intVarible01 and start the cycle. Subclasses hook into Cook and BurnProgressChanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CCampFire : CChestContainer
{
    [HideInInspector] public float fuelBurn;
    [Header("CampFire:")]
    public GameObject particlesFire;

    public BIItem fuel;

    public bool burned;

    public float fuelBurnTimer = 0.1f;
    private bool firstEnable = true;

    public override void AfterEnable()
    {
        if (parameters.intVarible01 > 0)
        {
            particlesFire.SetActive(true);
            burned = false;
        }
        else
        {
            particlesFire.SetActive(false);
            burned = true;
        }
        StartCoroutine(FuelBurnerCycle());
    }
    void OnEnable()
    {
        StartCoroutine(DelayedEnable(Random.Range(0.1f, 1f)));
    }

    IEnumerator DelayedEnable(float delay)
    {
        yield return new WaitForSeconds(delay);
        ReloadContent();

        // Missed burns: 50 seconds since load, a saved time of 20 and a timer of 10 give 3 burns.
        int needBurns = Mathf.RoundToInt((Time.timeSinceLevelLoad - parameters.time) / fuelBurnTimer);
        for (int i = 0; i < needBurns; i++)
        {
            BurnFuel();
        }

        AfterEnable();
    }

    public virtual bool BurnFuel()
    {
        fuel.count = 1;
        // Cook runs for the period that just ended, and only if the fire was lit during it.
        if(!burned)
            Cook();
        burned = false;
        if (itemContainer.CheckIfHasItem(fuel))
        {
            itemContainer.TakeItem(fuel);
            itemContainer.UpdateUI();
            parameters.intVarible01 = 1;
            particlesFire.SetActive(true);
            itemContainer.isContainterFridge = true;

            return true;
        }
        else
        {
            parameters.intVarible01 = 0;
            particlesFire.SetActive(false);
            burned = true;
            itemContainer.isContainterFridge = false;

            return false;
        }
    }

    IEnumerator FuelBurnerCycle()
    {
        // An unlit fire retries every second, so added fuel relights it.
        if (burned)
        {
            yield return new WaitForSeconds(1f);
        }
        else
        {
            currentCycleValue = fuelBurnTimer;
            while (currentCycleValue > 0 )
            {
                // Progress rises from 0 to 100 over the cycle; with 2.5 of 10 left it reports 75.
                BurnProgressChanged(Mathf.RoundToInt(100 - ((100f / fuelBurnTimer) * currentCycleValue)));
                currentCycleValue -= 0.01f;
                yield return waitCycle;
            }
        }
        BurnFuel();
        StartCoroutine(FuelBurnerCycle());
    }

    public IEnumerator BurnProgress(float time)
    {
        var progress = 100;
        var totalTime = time;
        while (time > 0)
        {
            // Falls by the same share each tick, from 100 at the start to 0, and never below it.
            progress = Mathf.Max(0, Mathf.RoundToInt(100f / totalTime * (time - 0.2f)));
            BurnProgressChanged(progress);
            time -= 0.2f;
            yield return new WaitForSeconds(0.2f);
        }
    }

    public virtual void BurnProgressChanged(int progress)
    {

    }
    public virtual void Cook()
    {

    }

    public override float GetContainerProgressBarPercentValue()
    {
        return (100 / fuelBurnTimer) * currentCycleValue;
    }
}
