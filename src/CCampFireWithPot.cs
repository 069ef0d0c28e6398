/*
 * A campfire that cooks recipes in its container: on every cookTimer-th lit burn, Cook looks for
 * the first recipe whose ingredients are all present, takes them and puts in its result.
 * BurnProgressChanged, fed by the base burn cycle, drives an FMOD cooking sound, starting it when
 * a lit cycle finds a makeable recipe and setting its craftProgress parameter from the cycle's
 * progress. Recipe items are filled in from the game's item collection in AfterAwake, before any
 * cooking.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CCampFireWithPot : CCampFire
{
    public List<CPotRecipe> recipeIngridients;

    public int cookTimer;

    private int cookTimerCurrent = 1;

    public bool needCookSound = true;
    bool probablyCouldCook = false;

    [FMODUnity.EventRef]
    public string FMODEvent_cook;
    private FMOD.Studio.EventInstance FMODEventInstance_cook;

    public override void AfterAwake()
    {
        int savedCount;
        foreach (var recipe in recipeIngridients)
        {
            foreach (var ingridient in recipe.recipeIngridients)
            {
                // Each item's fields come from the collection entry with its id, and the count is
                // restored afterwards so the recipe keeps the count set in the inspector.
                savedCount = ingridient.count;
                ingridient.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(ingridient.id));
                ingridient.count = savedCount;
            }

            savedCount = recipe.result.count;
            recipe.result.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(recipe.result.id));
            recipe.result.count = savedCount;
        }

        // Cook counts from zero, so the first attempt comes on the cookTimer-th lit burn.
        cookTimerCurrent = 0;
        FMODEventInstance_cook = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_cook);
    }

    /// <summary>
    /// Same as the base burn, except the container's fridge flag is left untouched.
    /// </summary>
    public override bool BurnFuel()
    {
        var fuelTaken = false;
        fuel.count = 1;
        if (!burned)
            Cook();
        burned = false;
        if (itemContainer.CheckIfHasItem(fuel))
        {
            itemContainer.TakeItem(fuel);
            itemContainer.UpdateUI();
            parameters.intVarible01 = 1;
            particlesFire.SetActive(true);

            fuelTaken = true;
        }
        else
        {
            parameters.intVarible01 = 0;
            particlesFire.SetActive(false);
            burned = true;
        }

        return fuelTaken;
    }


    public override void AfterOnDisable()
    {
        FMODEventInstance_cook.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }



    /// <summary>
    /// Unlike the base class, this reloads at once with no random delay. Cooks are caught up by the
    /// burns themselves (BurnFuel calls Cook), as while lit.
    /// </summary>
    void OnEnable()
    {
        ReloadContent();

        var needBurns = Mathf.RoundToInt((Time.timeSinceLevelLoad - parameters.time) / fuelBurnTimer);
        var burnedFuel = 0;
        for (var i = 0; i < needBurns; i++)
        {
            if (BurnFuel())
                burnedFuel++;
        }
        AfterEnable();

        // The sound is placed at this object before it starts, for 3D positioning.
        FMODEventInstance_cook.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));
        FMODEventInstance_cook.start();
        FMODEventInstance_cook.setParameterValue("craftProgress", 0.0f);
    }

    /// <summary>
    /// Runs the same recipe search and swap as Cook, but at once, with no counter and no durability
    /// reset.
    /// </summary>
    void CookEvent(bool needEffect = false)
    {
        var allIngridients = true;

        CPotRecipe currentRecipe = null;
        foreach (var recipe in recipeIngridients)
        {
            foreach (var ingridient in recipe.recipeIngridients)
            {
                if (!itemContainer.CheckIfHasItem(ingridient))
                {
                    allIngridients = false;
                }
            }

            if (allIngridients == true)
            {
                currentRecipe = recipe;
                break;
            }

            // Reset so a miss in one recipe does not carry into the next.
            allIngridients = true;
        }

        if (allIngridients && currentRecipe != null)
        {
            foreach (var ingridient in currentRecipe.recipeIngridients)
            {
                var forTake = new BIItem();
                forTake.CopyValuesFrom(ingridient);
                itemContainer.TakeItem(forTake);
            }


            var resultItem = new BIItem();
            resultItem.CopyValuesFrom(currentRecipe.result);
            itemContainer.PutItem(resultItem);

        }
    }


    /// <summary>
    /// Runs the same recipe search without changing the container, to decide whether the cooking
    /// sound should play.
    /// </summary>
    bool CheckIfCanCook()
    {
        var allIngridients = true;

        CPotRecipe currentRecipe = null;
        foreach (var recipe in recipeIngridients)
        {
            foreach (var ingridient in recipe.recipeIngridients)
            {
                if (itemContainer.CheckIfHasItem(ingridient) == false)
                {
                    allIngridients = false;
                }
            }

            if (allIngridients == true)
            {
                currentRecipe = recipe;
                break;
            }

            allIngridients = true;
        }

        if (allIngridients == true && currentRecipe != null)
        {
            return true;
        }
        return false;
    }

    public override void Cook()
    {
        cookTimerCurrent++;
        // With cookTimer 3, calls one and two only count, the third tries a recipe, and the
        // counter resets whether or not one matched; a cookTimer of 1 or less tries on every call.
        if (cookTimerCurrent >= cookTimer)
        {
            var allIngridients = true;

            CPotRecipe currentRecipe = null;
            // Recipes are tried in list order and the first with every ingredient present wins; a
            // recipe with no ingredients always matches.
            foreach (var recipe in recipeIngridients)
            {
                foreach (var ingridient in recipe.recipeIngridients)
                {
                    if (!itemContainer.CheckIfHasItem(ingridient))
                    {
                        allIngridients = false;
                    }
                }

                if (allIngridients == true)
                {
                    currentRecipe = recipe;
                    break;
                }

                allIngridients = true;
            }

            if (allIngridients == true && currentRecipe != null)
            {
                foreach (var ingridient in currentRecipe.recipeIngridients)
                {
                    var forTake = new BIItem();
                    forTake.CopyValuesFrom(ingridient);
                    itemContainer.TakeItem(forTake);
                }

                var resultItem = new BIItem();
                resultItem.CopyValuesFrom(currentRecipe.result);
                // Food made while the fire runs starts at full durability.
                resultItem.durabilityCurrent = resultItem.durability;
                itemContainer.PutItem(resultItem);

            }
            cookTimerCurrent = 0;
        }
    }

    /// <summary>
    /// Receives the burn cycle's progress, which is 0 at the cycle's start.
    /// </summary>
    public override void BurnProgressChanged(int progress)
    {
        if (!needCookSound)
            return;
        if (burned == false)
        {
            // At each cycle's start the recipe check is redone, so the sound follows what the
            // container holds now.
            if (progress == 0)
            {
                probablyCouldCook = CheckIfCanCook();
                FMOD.Studio.PLAYBACK_STATE fmodPlaybackState;
                FMODEventInstance_cook.getPlaybackState(out fmodPlaybackState);
                if (probablyCouldCook && fmodPlaybackState != FMOD.Studio.PLAYBACK_STATE.PLAYING)
                {
                    FMODEventInstance_cook.start();
                }
            }
            // Below 90 the sound is restarted if it stopped, but only for a cycle found cookable
            // at its start.
            if (progress < 90)
            {
                FMOD.Studio.PLAYBACK_STATE fmodPlaybackState;
                FMODEventInstance_cook.getPlaybackState(out fmodPlaybackState);

                if (probablyCouldCook && fmodPlaybackState != FMOD.Studio.PLAYBACK_STATE.PLAYING)
                {
                    FMODEventInstance_cook.start();
                }
            }
            if (probablyCouldCook)
            {
                FMODEventInstance_cook.setParameterValue("craftProgress", progress);
            }
        }
        else
        {
            // When the fire is out, the sound stops at once.
            FMODEventInstance_cook.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

}

/// <summary>
/// Inspector-set ingredients and the result of one cook; ids and counts are set here and the rest
/// is filled in by AfterAwake.
/// </summary>
[Serializable]
public class CPotRecipe
{
    public List<BIItem> recipeIngridients;
    public BIItem result;
}
