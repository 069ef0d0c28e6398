/*
 * Runs a four-pin lockpicking minigame. The player steps a lockpick between four slots, pushes up
 * the pin under it, and presses the attack button while that pin is moving to try to set it.
 * Update reads input each frame and drives LockPickMove, SliderMove and TryLockButton, all of
 * which index sliders and positions by lockpickPosition. A failed try resets every pin, returns
 * the pick to slot 0 and takes one lockpick from the player's inventory. Setting the last pin
 * opens the locker and, a second later, tells the inventory the lock is unlocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CLocker : MonoBehaviour
{
    public Text lockpicksCounterText;
    public Animator cameraAnimator;
    public Animator lockpickAnimator;
    public GameObject lockpickObject;
    /// <summary>
    /// Slot the lockpick sits at. The movement code keeps it between 0 and 3, and it selects both
    /// the target in positions and the slider every action works on.
    /// </summary>
    public int lockpickPosition;
    /// <summary>
    /// Local positions of the lockpick slots. Awake keeps only each entry's z and takes x and y
    /// from the lockpick's starting position.
    /// </summary>
    public List<Vector3> positions;
    public List<CLockerSlider> sliders;
    public GameObject lockerObject;
    public Vector3 lockerClosedPosition;
    public Vector3 lockerOpenedPosition;
    /// <summary>
    /// Slot position the lockpick is currently lerping toward.
    /// </summary>
    Vector3 lockpickDestination;
    /// <summary>
    /// Set when a step starts and blocks further steps until it is cleared, so one push of the
    /// stick moves exactly one slot.
    /// </summary>
    bool lockpickMoveLock;
    /// <summary>
    /// Lerp parameter for lockpick travel, zeroed at the start of each step.
    /// </summary>
    float lerpTimer;
    float h;
    float hR;
    float vR;
    float v;
    /// <summary>
    /// Failed attempts since the last ResetLock.
    /// </summary>
    int tries;
    float positionShift = 1f;

    [FMODUnity.EventRef]
    public string FMODEvent_sound_try;
    FMOD.Studio.EventInstance FMODEventInstance_sound_try;

    [FMODUnity.EventRef]
    public string FMODEvent_sound_error;
    FMOD.Studio.EventInstance FMODEventInstance_sound_error;

    [FMODUnity.EventRef]
    public string FMODEvent_sound_good;
    FMOD.Studio.EventInstance FMODEventInstance_sound_good;

    [FMODUnity.EventRef]
    public string FMODEvent_sound_move;
    FMOD.Studio.EventInstance FMODEventInstance_sound_move;

    [FMODUnity.EventRef]
    public string FMODEvent_sound_open;
    FMOD.Studio.EventInstance FMODEventInstance_sound_open;

    [HideInInspector]
    public CGameManager gameManager;
    /// <summary>
    /// Item id looked up in the game manager's collection in Awake to build lickpickItem.
    /// </summary>
    public int lickpickItemId;
    [HideInInspector]
    public BIItem lickpickItem;
    /// <summary>
    /// Lockpicks in the backpack plus the quickbar. At zero or below, every input and movement
    /// method returns early.
    /// </summary>
    int availableLockpicks;
    /// <summary>
    /// True while a LockInteraction coroutine is waiting, and Update ignores all input meanwhile.
    /// </summary>
    bool interactionLocked;

    /// <summary>
    /// Invoked on every successful TryLock, including the one that opens the locker.
    /// </summary>
    public UnityEvent eventUnlockedOne;

    void Awake()
    {
        // The game manager is found by object name when none was assigned, because later code uses
        // it without null checks.
        if (gameManager == null)
        {
            gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
        }

        // Wraps the lockpick item in a new BIItem with count 1, which serves as the template for
        // counting and taking lockpicks.
        lickpickItem = new BIItem(gameManager.objectsCollection.GetItemById(lickpickItemId));
        lickpickItem.count = 1;

        Vector3 slotPosition = lockpickObject.transform.localPosition;

        // Example: a lockpick starting at (0.2, 0.1, 0) turns an entry of (5, 5, 0.3) into (0.2,
        // 0.1, 0.3), so the slots differ only along z.
        for (int i = 0; i < positions.Count; i++)
        {
            slotPosition.z = positions[i].z;
            positions[i] = slotPosition;
        }

        // Sound instances are created once here and released in OnDestroy. Every play site checks
        // isValid before calling start.
        FMODEventInstance_sound_good = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_sound_good);
        FMODEventInstance_sound_error = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_sound_error);
        FMODEventInstance_sound_try = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_sound_try);
        FMODEventInstance_sound_open = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_sound_open);
        FMODEventInstance_sound_move = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_sound_move);
        
        lockerObject.transform.localPosition = lockerClosedPosition;
        cameraAnimator.SetTrigger("FlyIn");
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        FMODEventInstance_sound_good.release();
        FMODEventInstance_sound_error.release();
        FMODEventInstance_sound_try.release();
        FMODEventInstance_sound_open.release();
        FMODEventInstance_sound_move.release();
    }

    /// <summary>
    /// Runs each time the minigame is shown. It blocks input for one second, returns the lock to
    /// its start state, and refreshes the lockpick count and its label.
    /// </summary>
    void OnEnable()
    {
        interactionLocked = false;
        StopCoroutine("LockInteraction");
        StartCoroutine(LockInteraction(1f));

        ResetLock();
        lockpickObject.SetActive(true);
        availableLockpicks = gameManager.playerInventory.inventoryBackpack.CountItems(lickpickItem) + gameManager.playerInventory.inventoryQuickbar.CountItems(lickpickItem);
        lockpicksCounterText.text = " " + availableLockpicks;
    }
    /// <summary>
    /// Sliders are addressed by the fixed indices 0 to 3, so the list needs at least four entries.
    /// Speed scales how fast a pin falls back, and distance is the tolerance TryLock allows around
    /// the set point.
    /// </summary>
    public void SetupLock(float speed_1, float speed_2, float speed_3, float speed_4, float distance_1, float distance_2, float distance_3, float distance_4)
    {
        sliders[0].slideSpeed = speed_1;
        sliders[0].lockDistance = distance_1;
        sliders[1].slideSpeed = speed_2;
        sliders[1].lockDistance = distance_2;
        sliders[2].slideSpeed = speed_3;
        sliders[2].lockDistance = distance_3;
        sliders[3].slideSpeed = speed_4;
        sliders[3].lockDistance = distance_4;
    }
    public void SetupLock(CLokerParameters parameters)
    {
        // The parameters' range fields become the sliders' lock distances.
        SetupLock(parameters.speed_1, parameters.speed_2, parameters.speed_3, parameters.speed_4, parameters.range_1, parameters.range_2, parameters.range_3, parameters.range_4);
    }
    public void TryLockButton()
    {
        // Acts only while the pin under the pick is rising or falling, so pressing with a resting
        // or already set pin does nothing.
        if (sliders[lockpickPosition].slideUP || sliders[lockpickPosition].slideDown)
        {
            // A miss resets every pin, sends the pick back to slot 0, plays the Break animation
            // and error sound, and counts a try.
            if (!sliders[lockpickPosition].TryLock())
            {
                foreach (CLockerSlider slider in sliders)
                {
                    slider.Reset();
                }
                lockpickPosition = 0;
                lockpickObject.transform.localPosition = positions[lockpickPosition];
                lockpickDestination = positions[lockpickPosition];
                lockpickMoveLock = false;
                lerpTimer = 0;
                tries++;
                lockpickAnimator.SetTrigger("Break");
                if (FMODEventInstance_sound_error.isValid())
                {
                    FMODEventInstance_sound_error.start();
                }
                // One lockpick is taken from the backpack if it holds any, otherwise from the
                // quickbar.
                if (gameManager.playerInventory.inventoryBackpack.CountItems(lickpickItem) > 0)
                {
                    gameManager.playerInventory.inventoryBackpack.TakeItem(lickpickItem, 0);
                }
                else
                {
                    gameManager.playerInventory.inventoryQuickbar.TakeItem(lickpickItem, 0);
                }
                // Restores the template's count to 1 before it is used again for counting and
                // taking.
                lickpickItem.count = 1;
                availableLockpicks = gameManager.playerInventory.inventoryBackpack.CountItems(lickpickItem) + gameManager.playerInventory.inventoryQuickbar.CountItems(lickpickItem);
                lockpicksCounterText.text = "" + availableLockpicks;
                // With none left, FailedLockNoLockpicks closes the minigame after a one-second
                // delay. Meanwhile Update hides the pick as soon as the count reaches zero.
                if (availableLockpicks <= 0)
                {
                    StartCoroutine(FailedLockNoLockpicks());
                }
            }
            else
            {
                // A set pin fires eventUnlockedOne, but the locker opens only once every slider
                // reports locked.
                eventUnlockedOne.Invoke();
                bool unlocked = true;
                foreach (CLockerSlider slider in sliders)
                {
                    if (!slider.locked)
                    {
                        unlocked = false;
                        break;
                    }
                }
                if (FMODEventInstance_sound_good.isValid())
                {
                    FMODEventInstance_sound_good.start();
                }
                if (unlocked)
                {
                    if (FMODEventInstance_sound_open.isValid())
                    {
                        FMODEventInstance_sound_open.start();
                    }
                    // Opening snaps the locker to its open position, flies the camera out and
                    // notifies the inventory a second later.
                    lockerObject.transform.localPosition = lockerOpenedPosition;
                    cameraAnimator.SetTrigger("FlyOut");
                    StartCoroutine(LockIsOpened());
                }
               
            }
        }
    }

    void Update()
    {
        // With no lockpicks the pick is hidden and all input is ignored.
        if (availableLockpicks <= 0)
        {
            lockpickObject.SetActive(false);
            return;
        }

        // Input is skipped while a push or OnEnable holds interactionLocked.
        if (interactionLocked)
        {
            return;
        }
        h = InputManager.GetAxisRaw("Horizontal");
        v = InputManager.GetAxisRaw("Vertical");
        
        LockPickMove();
        SliderMove();

        // The lock attempt fires on release of AttackShort, not on press.
        if (InputManager.GetButtonUp("AttackShort"))
        {
            TryLockButton();
        }
    }

    /// <summary>
    /// Waits one second, then hides the help UI and asks the inventory to close the minigame.
    /// </summary>
    IEnumerator FailedLockNoLockpicks()
    {
        yield return new WaitForSeconds(1f);
        gameManager.uiLockerHelp.SetActive(false);
        gameManager.playerInventory.CloseLockPick();
    }

    /// <summary>
    /// Returns every pin and the pick to the start, clears the try count, closes the locker, plays
    /// the error sound and flies the camera in. OnEnable calls it.
    /// </summary>
    public void ResetLock()
    {
        foreach (CLockerSlider slider in sliders)
        {
            slider.Reset();
        }

        lockpickPosition = 0;
        lockpickObject.transform.localPosition = positions[lockpickPosition];
        lockpickDestination = positions[lockpickPosition];
        lockpickMoveLock = false;
        lerpTimer = 0f;
        tries = 0;
        lockerObject.transform.localPosition = lockerClosedPosition;
        if (FMODEventInstance_sound_error.isValid())
        {
            FMODEventInstance_sound_error.start();
        }
        cameraAnimator.SetTrigger("FlyIn");
    }

    /// <summary>
    /// Button-driven counterpart of LockPickMove. Right steps toward slot 3 and left toward slot 0,
    /// and a step is refused while the previous one is still travelling or the current pin is
    /// moving. Unlike the stick path, arrival alone releases the move lock. LockPickMove in Update
    /// also keeps lerping the pick while the lock is held.
    /// </summary>
    public void MoveLocker(bool right)
    {
        if (availableLockpicks <= 0)
        {
            return;
        }

        if (!lockpickMoveLock && !sliders[lockpickPosition].slideUP && !sliders[lockpickPosition].slideDown)
        {
            if (right && lockpickPosition < 3)
            {
                lerpTimer = 0f;
                lockpickMoveLock = true;
                lockpickPosition += 1;
                lockpickDestination = positions[lockpickPosition];
                if (FMODEventInstance_sound_move.isValid())
                {
                    FMODEventInstance_sound_move.start();
                }
            }
            else if (!right && lockpickPosition > 0)
            {
                lerpTimer = 0f;
                lockpickMoveLock = true;
                lockpickPosition -= 1;
                lockpickDestination = positions[lockpickPosition];
                if (FMODEventInstance_sound_move.isValid())
                {
                    FMODEventInstance_sound_move.start();
                }
            }
        }
        else if (Vector3.Distance(lockpickDestination, lockpickObject.transform.localPosition) < 0.01f)
        {
            lockpickMoveLock = false;
        }
        else
        {
            // Same easing as LockPickMove.
            lerpTimer += Time.deltaTime * 10;
            lockpickObject.transform.localPosition = Vector3.Lerp(lockpickObject.transform.localPosition, lockpickDestination, lerpTimer);
        }
    }

    /// <summary>
    /// A stick push past plus or minus 0.5 steps one slot. The move lock then holds until the stick
    /// is back inside plus or minus 0.1 and the pick is within 0.01 of its destination, so holding
    /// the stick never repeats steps. At slot 3, for example, h = 0.8 does nothing.
    /// </summary>
    void LockPickMove()
    {
        if (availableLockpicks <= 0)
        {
            return;
        }

        // normal move
        if (!lockpickMoveLock && !sliders[lockpickPosition].slideUP && !sliders[lockpickPosition].slideDown)
        {
            if (h > 0.5f && lockpickPosition < 3)
            {
                lerpTimer = 0f;
                lockpickMoveLock = true;
                lockpickPosition += 1;
                lockpickDestination = positions[lockpickPosition];
                if (FMODEventInstance_sound_move.isValid())
                {
                    FMODEventInstance_sound_move.start();
                }
            }
            else if (h < -0.5f && lockpickPosition > 0)
            {
                lerpTimer = 0f;
                lockpickMoveLock = true;
                lockpickPosition -= 1;
                lockpickDestination = positions[lockpickPosition];
                if (FMODEventInstance_sound_move.isValid())
                {
                    FMODEventInstance_sound_move.start();
                }
            }
        }
        else if (h < 0.1f && h > -0.1f && Vector3.Distance(lockpickDestination, lockpickObject.transform.localPosition) < 0.01f)
        {
            lockpickMoveLock = false;
        }
        else
        {
            // lerpTimer grows by ten times deltaTime, so the Lerp parameter passes 1 after about
            // 0.1 s, roughly six frames at 60 fps. Because each frame lerps from the current
            // position, the pick eases in.
            lerpTimer += Time.deltaTime * 10;
            lockpickObject.transform.localPosition = Vector3.Lerp(lockpickObject.transform.localPosition, lockpickDestination, lerpTimer);
        }
    }

    /// <summary>
    /// Button counterpart of SliderMove. If the pin under the pick is resting and not set, it
    /// starts an upward push and blocks input for half a second.
    /// </summary>
    public void MoveSliderUp()
    {
        if (availableLockpicks <= 0)
        {
            return;
        }

        if (!sliders[lockpickPosition].slideUP && !sliders[lockpickPosition].slideDown && !sliders[lockpickPosition].locked)
        {
            sliders[lockpickPosition].slideUP = true;
            lockpickAnimator.SetTrigger("Jump");
            if (FMODEventInstance_sound_try.isValid())
            {
                FMODEventInstance_sound_try.start();
            }
            StartCoroutine(LockInteraction(0.5f));
        }
    }

    /// <summary>
    /// Vertical input above 0.5 starts the push. From there the slider runs its own rise and fall
    /// in CLockerSlider.Update, and TryLockButton must be pressed while the pin is moving.
    /// </summary>
    void SliderMove()
    {
        if (availableLockpicks <= 0)
        {
            return;
        }

        if (!sliders[lockpickPosition].slideUP && !sliders[lockpickPosition].slideDown && !sliders[lockpickPosition].locked)
        {
            if (vR > 0.5f || v > 0.5f)
            {
                sliders[lockpickPosition].slideUP = true;
                lockpickAnimator.SetTrigger("Jump");
                if (FMODEventInstance_sound_try.isValid())
                {
                    FMODEventInstance_sound_try.start();
                }
                StartCoroutine(LockInteraction(0.5f));
            }
        }
    }

    /// <summary>
    /// Gives the opening feedback one second before notifying the inventory.
    /// </summary>
    IEnumerator LockIsOpened()
    {
        yield return new WaitForSeconds(1f);
        gameManager.playerInventory.LockUnlocked();
    }

    /// <summary>
    /// Sets interactionLocked for the given number of seconds. Overlapping runs each clear the flag
    /// when they finish, so input unlocks as soon as the earliest one ends.
    /// </summary>
    IEnumerator LockInteraction(float timer)
    {
        interactionLocked = true;
        yield return new WaitForSeconds(timer);
        interactionLocked = false;
    }
}

/// <summary>
/// Serializable per-lock tuning passed to SetupLock, with a default fall speed of 0.05 and a
/// tolerance of 0.25 for each of the four pins.
/// </summary>
[System.Serializable]
public class CLokerParameters
{
    public float speed_1 = 0.05f;
    public float speed_2 = 0.05f;
    public float speed_3 = 0.05f;
    public float speed_4 = 0.05f;
    public float range_1 = 0.25f;
    public float range_2 = 0.25f;
    public float range_3 = 0.25f;
    public float range_4 = 0.25f;
}
