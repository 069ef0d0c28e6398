/*
 * A fire that turns items into other items while lit: each lit burn, through the base BurnFuel and
 * Cook, converts every cook pair whose input is in the container, stamps parameters.time with the
 * current time and puffs smoke. Pairs are built in AfterAwake from inspector ids and counts.
 * Enabling replays missed burns at once; disabling calls UpdateParametersContainer and, if the
 * player stood at this furnace, clears it as the player's nearest container and hides the
 * pick-lock and open-lock buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class CFurnace : CCampFire
{
    public float cookTimer;
    [Header("Furnace:")]
    public float cookTime = 10;

    public ParticleSystem particlesSmoke;

    public List<CFurnaceCookPair> cookPairs;

    public override void AfterAwake()
    {
        foreach (var pair in cookPairs)
        {
            // Fresh items, filled from the collection by id, with the pair's counts applied after
            // the copy.
            pair.itemFrom = new BIItem();
            pair.itemFrom.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(pair.itemFromID));
            pair.itemFrom.count = pair.itemFromCOUNT;

            pair.itemTo = new BIItem();
            pair.itemTo.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(pair.itemToID));
            pair.itemTo.count = pair.itemToCOUNT;
        }
    }

    void OnDisable()
    {
        UpdateParametersContainer();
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
        }
    }


    /// <summary>
    /// Catch-up on enable, with no delay: the saved content is reloaded, then each lit burn
    /// converts through Cook, as while lit.
    /// </summary>
    void OnEnable()
    {
        ReloadContent();
        // Catch-up example: with a timer of 5 and 20 seconds since parameters.time, 4 burns are
        // replayed.
        var needBurns = Mathf.RoundToInt((Time.timeSinceLevelLoad - parameters.time) / fuelBurnTimer);
        var burnedFuel = 0;
        for (var i = 0; i < needBurns; i++)
        {
            if (BurnFuel())
                burnedFuel++;
        }
        AfterEnable();
    }

    public override void Cook()
    {
        // A fire that is out converts nothing.
        if (burned)
            return;
        CookEvent(true);
    }

    void CookEvent(bool needEffect = false)
    {
        // Pairs are not exclusive: every pair with its input present converts once per call, in
        // list order.
        foreach (var pair in cookPairs)
        {
            if (itemContainer.CheckIfHasItem(pair.itemFrom))
            {
                // Stamped on each conversion; the catch-up on enable measures missed burns from
                // this time.
                parameters.time = Time.timeSinceLevelLoad;

                var from = new BIItem();
                var to = new BIItem();
                from.CopyValuesFrom(pair.itemFrom);
                to.CopyValuesFrom(pair.itemTo);

                itemContainer.TakeItem(from, 0);
                itemContainer.PutItem(to);
                if (needEffect)
                {
                    // A fresh seed makes each smoke puff look different. The seed can only be
                    // set on a stopped system.
                    particlesSmoke.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                    particlesSmoke.randomSeed = (uint)Random.Range(0, 10000);
                    particlesSmoke.Play();
                }
            }
        }
    }
    public override float GetContainerProgressBarPercentValue()
    {
        // Remaining share of the burn cycle, computed the same way as in the base class.
        return (100 / fuelBurnTimer) * currentCycleValue;
    }

}
[System.Serializable]
public class CFurnaceCookPair
{
    public int itemFromID;
    public int itemFromCOUNT;
    public int itemToID;
    public int itemToCOUNT;
    [HideInInspector] public BIItem itemFrom;
    [HideInInspector] public BIItem itemTo;
}
