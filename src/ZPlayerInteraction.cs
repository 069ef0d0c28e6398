/*
 * Drives a player character each frame: it sets the cursor, switches between crouch, walk and run,
 * moves a Rigidbody along camera-independent axes, and turns the body toward the mouse point on a
 * horizontal plane. It also handles hold-and-release attacks, item pickup and interaction. Update
 * runs in a fixed order: PlayerAttacking, the movement-mode buttons, PlayerMoving, then Interact,
 * and it skips all of these while a CanvasPlayerManager exists and is not in its Game state. Four
 * shared fields gate and steer the rest. actionsLock and raftLock stop movement and attacks,
 * attackLock covers an attack coroutine's wind-up or cooldown, and a non-zero lookAtBuffer
 * replaces the mouse as the facing target. attackNoiseLevel is raised by actions, folded into
 * noiseLevel every moving frame, and zeroed later by DelayedNoise timers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using FMODUnity;
using UnityEngine.Events;
using CyneVik.Utils;

/// <summary>
/// Awake reads Rigidbody, CPlayerInventory and CPlayerStats from this same GameObject, so those
/// components are expected beside it.
/// </summary>
public class ZPlayerInteraction : MonoBehaviour
{
    [Header("Cursor")]
    public Texture2D inGameCursor;
    public Texture2D inMenuCursor;

    /// <summary>
    /// Picks the speed in PlayerMoving. The value none matches no speed branch, so the previous
    /// moveSpeed stays in use.
    /// </summary>
    public CPlayerMovementType movementType;
    /// <summary>
    /// Holds the mode to return to when crouch is toggled off. Run and its release also overwrite
    /// it.
    /// </summary>
    CPlayerMovementType prevMovementType;

    [Header("[Movement Settings]")]
    public float mouseSensitivity = 4f;

    public float croachSpeed = 2f;

    public float walkSpeed = 4f;
    public float runSpeed = 8f;

    /// <summary>
    /// Rewritten from movementType on every frame that PlayerMoving is not locked. It feeds the
    /// rigidbody velocity, moveSpeedCurrent and the animator's MoveSpeed.
    /// </summary>
    [HideInInspector]
    public float moveSpeed = 2f;


    public GameObject graphicModel;

    public Animator animationController;

    /// <summary>
    /// Only the Crouch button flips this flag. Run, its release and CycleMoveSpeed change
    /// movementType without touching it, so the flag and the mode can disagree.
    /// </summary>
    bool isCrouchedNow = false;

    Vector3 playerMovement;
    Rigidbody playerRigidBody;
    /// <summary>
    /// Yaw taken from the starting local rotation in Awake. PlayerMove uses it to turn the raw
    /// input axes into world directions; PlayerTurn sets the body's facing without changing it.
    /// </summary>
    private float rotY;
    private float rotX;

    bool mouseLock = false;
    /// <summary>
    /// Stops movement, attacks and Interact. It is set for a time by the LockActions coroutine and
    /// set directly by LockActions(bool), Death and Ressurect.
    /// </summary>
    bool actionsLock = false;
    /// <summary>
    /// While true, RaycastMouseClick returns false at once.
    /// </summary>
    bool mouseLockRaycast = false;

    /// <summary>
    /// While true, PlayerMoving zeroes the whole velocity, vertical part included, every frame, and
    /// both movement and attacks are skipped.
    /// </summary>
    [HideInInspector]
    public bool raftLock = false;

    /// <summary>
    /// Raw h and v from the last Animating call, stored as x and y.
    /// </summary>
    [HideInInspector]
    public Vector2 moveSpeedVec;

    /// <summary>
    /// Raw axis values. PlayerAttacking reads them on an attack release and PlayerMoving reads them
    /// every unlocked frame.
    /// </summary>
    private float h;
    private float v;

    /// <summary>
    /// Either 0 or the full moveSpeed, because the input vector is normalized before scaling. For
    /// example, h = 1 and v = 1 while running gives 1 × 8 = 8.
    /// </summary>
    [HideInInspector]
    public float moveSpeedCurrent;

    /// <summary>
    /// True from an AttackShort press until its release, and drives the charge phase in
    /// PlayerAttack.
    /// </summary>
    bool attackStarted = false;

    bool leftJoyRotationLock = false;
    /// <summary>
    /// Set when an attack is released while attackLock is held or the animator is still in an
    /// attack-tagged state. PlayerAttacking fires it once that state ends, and any movement input
    /// clears it in PlayerMove.
    /// </summary>
    bool delayedAttackState = false;
    Vector2 delayedAttackVector;
    bool delayedAttackDirectional;

    [Space(10.0f)]
    [Header("[Animation Settings]")]
    public ParticleSystem particleSystemSlash01;
    public ParticleSystem particleSystemSlash02;
    public ParticleSystem particleSystemSlash03;

    [Space(10.0f)]
    [Header("[Attack Settings]")]
    public ArrowGrower AttackArrowObject;
    public ZPlayerWeaponType currentWeaponType;
    /// <summary>
    /// Offset added to the player position, together with 2 units along the model's forward, to
    /// place every melee overlap sphere.
    /// </summary>
    public Vector3 attackHeight;
    /// <summary>
    /// These masks are built from layer names in Awake. They stay 0, matching no layer, if the try
    /// block throws before reaching them.
    /// </summary>
    int attackLayerMask;
    int gatherLayerMask;
    int buildingLayerMask;
    int pickableLayerMask;
    public GameObject defaultProjectile;

    /// <summary>
    /// Held by the attack coroutines during wind-up and cooldown. ExecuteAttack starts nothing
    /// while it is set, and PlayerTurn keeps a buffered facing target alive while it is set.
    /// </summary>
    [HideInInspector]
    public bool attackLock = false;

    CPlayerInventory c_inventory;
    CPlayerStats c_stats;

    /// <summary>
    /// Extra noise from actions, added to movement speed in noiseLevel. Values used are 4, 5, 10,
    /// 15 and 100; a DelayedNoise timer sets it back to 0.
    /// </summary>
    float attackNoiseLevel = 0f;
    CQuestDataBase questDataBase;

    /// <summary>
    /// Target of the pickup animation, kept 2 units above the player and refreshed every step so
    /// the item follows a moving player.
    /// </summary>
    Vector3 collectItemsPoint;

    [FMODUnity.EventRef]
    public string FMODEvent_env_pick_item;
    /// <summary>
    /// Both event instances are created once in Awake and started again for each pickup or broken
    /// tool, so those sounds reuse one instance each.
    /// </summary>
    FMOD.Studio.EventInstance FMODEventInstance_env_pick_item;

    [FMODUnity.EventRef]
    public string FMODEvent_env_break_item;
    FMOD.Studio.EventInstance FMODEventInstance_env_break_item;

    public Vector3 shiftCollectedItemMessage;
    public Color colorCollectedItemMessage;

    /// <summary>
    /// Awake overrides the inspector value with 1. After that, PlayerMoving sets it every frame to
    /// attackNoiseLevel plus moveSpeedCurrent, for example 15 + 8 = 23 while running just after an
    /// axe hit on an AI.
    /// </summary>
    public float noiseLevel = 10f;

    /// <summary>
    /// Every pickup and interaction search uses this radius plus 0.5, so the default 3 searches 3.5
    /// units.
    /// </summary>
    public float itemPickRadius = 3f;

    CGameManager gameManager;

    /// <summary>
    /// World point to face instead of the mouse. Vector3.zero means no target, and its y is set to
    /// the model's height so facing stays level.
    /// </summary>
    Vector3 lookAtBuffer;

    /// <summary>
    /// Awake first sets it to Clickable alone, then inside the try block replaces it with Clickable
    /// plus PickableItems.
    /// </summary>
    [HideInInspector]
    public int clickableLayerMask;
    int interactiveContainersMask;

    /// <summary>
    /// Shared between the melee coroutines, which set it with charge and item multiplier applied,
    /// and LookAtAnythingAroundToAttack, which reads it. It starts at 0, so a target search before
    /// the first melee swing uses a zero radius.
    /// </summary>
    float attackRadius;

    public Image croachButtonImage;
    public Sprite spriteCroach;
    public Sprite spriteWalk;
    public Sprite spriteRun;

    public EBIItemTechType techLevelAround;

    [Space(10.0f)]
    [Header("[Actions]")]
    public UnityEvent eventMovementStarted;
    public UnityEvent eventFullMeleeAttackStarted;
    public UnityEvent eventPickUpedStarted;

    void Awake()
    {
        // Cached for PlayerTurn, which casts the mouse ray from this camera every frame.
        mainCamera = Camera.main;

        pickableLayerMask = LayerMask.GetMask("PickableItems");

        clickableLayerMask = LayerMask.GetMask("Clickable");

        FMODEventInstance_env_pick_item = RuntimeManager.CreateInstance(FMODEvent_env_pick_item);
        FMODEventInstance_env_break_item = RuntimeManager.CreateInstance(FMODEvent_env_break_item);

        // Any exception in this block skips its remaining lines silently, and fields assigned
        // later in the block then keep their defaults. A missing GAMEMANAGER leaves only
        // gameManager null; a missing QUEST_BASE, looked up last, only questDataBase.
        try
        {
            gameManager = GameObject.Find("GAMEMANAGER")?.GetComponent<CGameManager>();

            // Only the yaw is kept; Start rebuilds the rotation from it with pitch and roll at
            // zero.
            var rot = transform.localRotation.eulerAngles;

            rotY = rot.y;

            playerRigidBody = GetComponent<Rigidbody>();

            attackLayerMask = LayerMask.GetMask("Attackable");
            gatherLayerMask = LayerMask.GetMask("Gatherable");
            buildingLayerMask = LayerMask.GetMask("Building");

            interactiveContainersMask = LayerMask.GetMask("InteractiveContainers");

            clickableLayerMask = LayerMask.GetMask("Clickable", "PickableItems");

            c_inventory = GetComponent<CPlayerInventory>();
            c_stats = GetComponent<CPlayerStats>();

            noiseLevel = 1f;

            // Looked up last, so a missing QUEST_BASE affects only questDataBase. CollectItem then
            // fails at its final quest update.
            questDataBase = GameObject.Find("QUEST_BASE").GetComponent<CQuestDataBase>();
        }
        catch (Exception e)
        {

        }
    }
    void Start()
    {
        // Applies the starting yaw with pitch and roll cleared.
        Quaternion newRotation = Quaternion.Euler(0, rotY, 0);

        // h and v are still zero here, so playerMovement ends as the zero vector; normalizing a
        // zero vector in Unity gives zero.
        playerMovement.Set(h, 0f, v);
        playerMovement = Quaternion.Euler(0f, rotY, 0f) * playerMovement;
        playerMovement = playerMovement.normalized;

        transform.rotation = newRotation;
    }

    void Update()
    {
        // Runs every frame with the hotspot at the texture centre, for example (16, 16) for a 32 ×
        // 32 cursor. It needs inGameCursor assigned, because its width and height are read before
        // any menu check.
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.SetCursor(inGameCursor, new Vector2(inGameCursor.width / 2f, inGameCursor.height / 2f), CursorMode.Auto);

        // Outside the Game state the menu cursor is shown with a top-left hotspot, and no attack,
        // movement or interact input is handled that frame.
        if (Singleton<CanvasPlayerManager>.InstanceWithoutCreating != null && Singleton<CanvasPlayerManager>.Instance.State != CanvasPlayerManager.GameState.Game)
        {
            Cursor.SetCursor(inMenuCursor, Vector2.zero, CursorMode.Auto);
            return;
        }

        ///
        /// КЛИКИ МЫШИ !!! И ПРОЧЕЕ ТАКОЕ ОЧЕНЬ ВАЖНОЕ
        /// ======================================================
        PlayerAttacking();

        // Crouch is checked first, so a Crouch press in the same frame as a Run press or release
        // hides the Run change until the next press or release.
        if (InputManager.GetButtonDown("Crouch"))
        {
            isCrouchedNow = !isCrouchedNow;

            if (isCrouchedNow)
            {
                // The current mode is saved so that toggling crouch off returns to it.
                prevMovementType = movementType;
                movementType = CPlayerMovementType.croach;
            }
            else
            {
                movementType = prevMovementType;
                prevMovementType = CPlayerMovementType.none;
            }

        }
        else if (InputManager.GetButtonDown("Run"))
        {
            // Releasing Run always ends in walk, whatever mode came before: crouch, then hold and
            // release Run, leaves the player walking.
            prevMovementType = movementType;
            movementType = CPlayerMovementType.run;
        }
        else if (InputManager.GetButtonUp("Run"))
        {
            prevMovementType = movementType;
            movementType = CPlayerMovementType.walk;
        }

        UpdateMovementTypeIcon();

        ///
        /// ДВИГАЦЦА
        /// =======================================
        PlayerMoving();

        // When the eat button is on screen, Interact uses the quickslot item that the button's
        // RectTransform points to. Otherwise it announces a pickup and runs PlayerCollectItems.
        if (!actionsLock && InputManager.GetButtonDown("Interact"))
        {
            if (CGameManager.manager.uiButtonEat != null && CGameManager.manager.uiButtonEat.activeSelf)
            { //Eat food
                CGameManager.manager.playerInventory.UseItemInQuickslot(
                    CGameManager.manager.uiButtonEat.GetComponent<RectTransform>());
            }
            else
            {
                if (eventPickUpedStarted != null)
                    eventPickUpedStarted.Invoke();

                PlayerCollectItems();
            }

        }
    }

    /// <summary>
    /// Mirrors movementType on the shared mode button. The value none leaves the current sprite as
    /// it is.
    /// </summary>
    private void UpdateMovementTypeIcon()
    {
        switch (movementType)
        {
            case CPlayerMovementType.croach:
                croachButtonImage.sprite = spriteCroach;
                break;
            case CPlayerMovementType.walk:
                croachButtonImage.sprite = spriteWalk;
                break;
            case CPlayerMovementType.run:
                croachButtonImage.sprite = spriteRun;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A release over a UI element is ignored, so clicks on on-screen buttons do not attack. This
    /// needs an active EventSystem.
    /// </summary>
    bool IsAttackButtonUp()
    {
        bool uiclick = EventSystem.current.IsPointerOverGameObject();
        return InputManager.GetButtonUp("AttackShort") && !uiclick;
    }

    bool IsAttackButtonDown()
    {
        bool uiclick = EventSystem.current.IsPointerOverGameObject();
        return InputManager.GetButtonDown("AttackShort") && !uiclick;
    }

    /// <summary>
    /// Runs before movement each frame, so a release and a queued attack are handled before
    /// PlayerMove can clear delayedAttackState.
    /// </summary>
    void PlayerAttacking()
    {
        if (IsAttackButtonUp())
        {
            h = InputManager.GetAxisRaw("Horizontal");
            v = InputManager.GetAxisRaw("Vertical");

            // A release with no movement keys held first offers the click to RaycastMouseClick. If
            // that reports a hit, noise is 4 for 2 s, actions are locked for 1 s and no attack is
            // made this frame.
            if (h == 0 && v == 0 && RaycastMouseClick())
            {
                attackNoiseLevel = 4f;
                StartCoroutine(DelayedNoise(2f));
                StartCoroutine(LockActions(1f));
                return;
            }
        }

        // Either lock skips both the normal attack handling and any queued attack. A queued attack
        // waits until the lock lifts.
        if (actionsLock || raftLock)
            return;

        if (!actionsLock)
        {
            PlayerAttack();
        }

        if (delayedAttackState)
        {
            // Layer 0 no longer being in an attack-tagged state is the signal to fire the queued
            // attack.
            if (!animationController.GetCurrentAnimatorStateInfo(0).IsTag("attack"))
            {
                delayedAttackState = false;
                ExecuteAttack();
            }
        }
    }

    /// <summary>
    /// Timers are not cancelled when a new one starts, so an earlier timer clears the lock while a
    /// later one still runs. A 1 s lock followed 0.8 s later by a 0.5 s lock ends at 1.0 s, not 1.3
    /// s.
    /// </summary>
    IEnumerator LockActions(float time)
    {
        actionsLock = true;
        yield return new WaitForSeconds(time);
        actionsLock = false;
    }

    void PlayerMoving()
    {
        // Runs before the lock check, so standing on the raft zeroes the velocity even though the
        // rest of movement is skipped.
        if (raftLock)
        {
            playerRigidBody.velocity = Vector3.zero;
        }

        if (actionsLock || raftLock)
            return;

        // A fall below y = -2 moves the player back to y = 2 with x, z and velocity unchanged.
        if (transform.position.y < -2f)
        {
            var position = transform.position;
            position.y = 2f;
            transform.position = position;
        }

        // The mode none matches no branch, so moveSpeed keeps its last value.
        if (movementType == CPlayerMovementType.croach)
        {
            moveSpeed = croachSpeed;
        }
        else if (movementType == CPlayerMovementType.run)
        {
            moveSpeed = runSpeed;

        }
        else if (movementType == CPlayerMovementType.walk)
        {
            moveSpeed = walkSpeed;
        }

        h = InputManager.GetAxisRaw("Horizontal");
        v = InputManager.GetAxisRaw("Vertical");

        //ПОВЕРНУТЬ СЕБЯ В НУЖНУЮ СТОРОНУ ========================
        PlayerTurn();

        // During the MeleeAttack state PlayerMove is not called, so the rigidbody velocity is not
        // rewritten this frame.
        if (!actionsLock)
            if (!animationController.GetCurrentAnimatorStateInfo(0).IsName("MeleeAttack"))
            {
                //ДЕЙСТВИЕ ======
                PlayerMove(h, v);
            }

        // The shadow is hidden while falling faster than 1 unit per second and shown again
        // otherwise.
        if (shadowObject)
        {
            if (playerRigidBody.velocity.y < -1.0f)
            {
                shadowObject.SetActive(false);
            }
            else if (!shadowObject.activeInHierarchy)
            {
                shadowObject.SetActive(true);
            }
        }

        //ШАГ Анимировать =============----
        Animating(h, v);

        if (moveSpeedCurrent > 0.1f)
            eventMovementStarted.Invoke();

        // Recomputed every unlocked frame, so the last value stays while actions or the raft are
        // locked.
        noiseLevel = attackNoiseLevel + moveSpeedCurrent;
    }

    /// <summary>
    /// Returns false while the raycast is locked or while the player is moving at all.
    /// PlayerAttacking treats true as a click already handled.
    /// </summary>
    bool RaycastMouseClick()
    {        
        if (mouseLockRaycast)
            return false;

        if (moveSpeedCurrent > 0)
            return false;

        bool attacked = false;

        return attacked;
    }

    /// <summary>
    /// The input is turned by the starting yaw and normalized so diagonals are not faster. Input
    /// (1, 1) at walk speed 4 gives about (2.83, 0, 2.83), still 4 long.
    /// </summary>
    void PlayerMove(float h, float v)
    {
        playerMovement.Set(h, 0f, v);
        playerMovement = Quaternion.Euler(0f, rotY, 0f) * playerMovement;
        playerMovement = playerMovement.normalized;

        // True for any non-zero input; a zero vector stays zero after normalizing.
        if (playerMovement.normalized.magnitude > 0)
        {
            // Moving cancels a queued attack.
            delayedAttackState = false;
            // Only the vertical velocity is carried over, so gravity keeps acting while the
            // horizontal part is replaced.
            velocitySave = playerRigidBody.velocity;

            velocitySave.x = 0;
            velocitySave.z = 0;

            // The velocity is read back each moving frame, so a fall speeds up by 1.2 per frame
            // while input is held: -5 becomes -6, then -7.2.
            if (velocitySave.y < 0f)
                velocitySave.y *= 1.2f;

            playerRigidBody.velocity = playerMovement * moveSpeed + velocitySave;

        }
        else
        {
            // With no input the horizontal velocity is zeroed at once and only the vertical part
            // is kept.
            playerMovement = playerRigidBody.velocity;
            playerMovement.x = 0;
            playerMovement.z = 0f;
            playerRigidBody.velocity = playerMovement;
            playerMovement = Vector3.zero;
        }
    }

    void PlayerTurn()
    {
        // The body keeps its facing while layer 0 is in the sleep state. The plane is horizontal
        // at 0.426 above the player's position.
        if (!animationController.GetCurrentAnimatorStateInfo(0).IsName("sleep"))
        {
            //turn according to the mouse 
            Plane plane = new Plane(Vector3.up, transform.position + Vector3.up * 0.426f);
            Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
            float distance;
            
            // The return value is ignored. For a ray parallel to the plane Unity sets distance to
            // 0, which makes the point the ray's origin at the camera, and for a ray pointing away
            // from the plane the distance is negative.
            plane.Raycast(ray, out distance);
            Vector3 hitPoint = ray.GetPoint(distance) - transform.position;
            // What Interact or an attack release picked out is faced instead, until that attack lands.
            if (lookAtBuffer != Vector3.zero)
            {
                hitPoint = lookAtBuffer - transform.position;
                if (!attackLock) lookAtBuffer = Vector3.zero;
            }
            // Flattening the offset makes LookRotation change only the yaw.
            hitPoint.y = 0;

            transform.rotation = Quaternion.LookRotation(hitPoint);
        }
    }

    /// <summary>
    /// Steps croach, walk, run, croach and sets the matching sprite itself. The mode none stays as
    /// it is, and neither isCrouchedNow nor prevMovementType changes.
    /// </summary>
    public void CycleMoveSpeed()
    {
        if (movementType == CPlayerMovementType.croach)
        {
            croachButtonImage.sprite = spriteWalk;
            movementType = CPlayerMovementType.walk;
        }
        else if (movementType == CPlayerMovementType.walk)
        {
            croachButtonImage.sprite = spriteRun;
            movementType = CPlayerMovementType.run;
        }
        else if (movementType == CPlayerMovementType.run)
        {
            croachButtonImage.sprite = spriteCroach;
            movementType = CPlayerMovementType.croach;
        }
    }

    /// <summary>
    /// Steps melee, gunsimple, gunauto and back to melee. Any other weapon type, gunshotgun
    /// included, stays as it is.
    /// </summary>
    public void CycleWeaponType()
    {
        if (currentWeaponType == ZPlayerWeaponType.melee)
        {
            currentWeaponType = ZPlayerWeaponType.gunsimple;
        }
        else if (currentWeaponType == ZPlayerWeaponType.gunsimple)
        {
            currentWeaponType = ZPlayerWeaponType.gunauto;
        }
        else if (currentWeaponType == ZPlayerWeaponType.gunauto)
        {
            currentWeaponType = ZPlayerWeaponType.melee;
        }

    }

    /// <summary>
    /// Sets at most one of the three weapon flags. Melee and every other type clear all three.
    /// </summary>
    void Animating(float h, float v)
    {
        if (currentWeaponType == ZPlayerWeaponType.gunauto)
        {
            animationController.SetBool("Weapon_AutoGun", true);
            animationController.SetBool("Weapon_HandGun", false);
            animationController.SetBool("Weapon_ShotGun", false);
        }
        else if (currentWeaponType == ZPlayerWeaponType.gunsimple)
        {
            animationController.SetBool("Weapon_HandGun", true);
            animationController.SetBool("Weapon_AutoGun", false);
            animationController.SetBool("Weapon_ShotGun", false);
        }
        else if (currentWeaponType == ZPlayerWeaponType.gunshotgun)
        {
            animationController.SetBool("Weapon_ShotGun", true);
            animationController.SetBool("Weapon_AutoGun", false);
            animationController.SetBool("Weapon_HandGun", false);
        }
        else
        {
            animationController.SetBool("Weapon_ShotGun", false);
            animationController.SetBool("Weapon_HandGun", false);
            animationController.SetBool("Weapon_AutoGun", false);
        }

        moveSpeedVec.x = h;
        moveSpeedVec.y = v;

        // Any non-zero input counts as full speed, because GetAxisRaw values are normalized before
        // scaling; there is no partial speed.
        moveSpeedCurrent = (moveSpeedVec.normalized.magnitude) * moveSpeed;

        animationController.SetFloat("MoveSpeed", moveSpeedVec.normalized.magnitude * moveSpeed);

        if (h != 0 || v != 0)
        {
            animationController.SetBool("IsMoving", true);
        }
        else
        {
            animationController.SetBool("IsMoving", false);
        }
    }

    /// <summary>
    /// The parameters shadow the h and v fields, so those fields and the next frame's input are
    /// untouched. This call only zeroes the horizontal velocity and the animator's motion once.
    /// </summary>
    public void ForceStopPlayer()
    {
        PlayerMove(0f, 0f);
        Animating(0f, 0f);
    }

    void AnimateAttack(BIItem item)
    {
        AnimateAttack(item, false);
    }

    void AnimateAttack(bool backstab = false) => AnimateAttack(null, backstab);

    /// <summary>
    /// Only melee and the three gun types change the animator. Other weapon types, such as
    /// swordfast or swordlong, start no animation here.
    /// </summary>
    void AnimateAttack(BIItem item, bool backstab)
    {
        if (currentWeaponType == ZPlayerWeaponType.melee)
        {
            animationController.SetTrigger("Attack");
            if (backstab)
            {
                animationController.SetInteger("AttackType", 4);//Fist
            }
            else
            {
                // The half band begins at half the span between growScaleFrom and growScaleTo, not
                // at their midpoint. With from 0.2 and to 1, the band starts at 0.4: growCurrent
                // 0.1 gives type 1, 0.5 gives type 3, and 1.0 gives type 5.
                if (AttackArrowObject.growCurrent < AttackArrowObject.growScaleTo && AttackArrowObject.growCurrent >= (AttackArrowObject.growScaleTo - AttackArrowObject.growScaleFrom) / 2)
                {
                    animationController.SetInteger("AttackType", 3); //half
                }
                else if (AttackArrowObject.growCurrent >= AttackArrowObject.growScaleTo)
                {
                    eventFullMeleeAttackStarted.Invoke();

                    animationController.SetInteger("AttackType", 5);//Full
                    // The slash particles play only for a weapon item in the Axe gathering group
                    // with a non-zero id.
                    if (item != null && item.id != 0 && item.itemGatheringGroup == EBIItemGatheringGroup.Axe && item.itemType == EBIItemType.Weapon)
                    {
                        particleSystemSlash02.Play();
                    }
                }
                else
                {
                    animationController.SetInteger("AttackType", 1); //Normal
                    if (item != null && item.id != 0 && item.itemGatheringGroup == EBIItemGatheringGroup.Axe && item.itemType == EBIItemType.Weapon)
                    {
                        particleSystemSlash01.Stop();
                        particleSystemSlash01.Play();
                    }
                }
            }
        }
        else if (currentWeaponType == ZPlayerWeaponType.gunsimple)
        {
            animationController.SetTrigger("Shoot");
            animationController.SetInteger("AttackType", 0);
        }
        else if (currentWeaponType == ZPlayerWeaponType.gunauto)
        {
            animationController.SetTrigger("Shoot");
            animationController.SetInteger("AttackType", 1);
        }
        else if (currentWeaponType == ZPlayerWeaponType.gunshotgun)
        {
            animationController.SetTrigger("Shoot");
            animationController.SetInteger("AttackType", 2);
        }
    }

    /// <summary>
    /// Three phases per frame, checked in order: release, hold and press. The release branch runs
    /// even without a matching press, for example after pressing over UI.
    /// </summary>
    void PlayerAttack()
    {
        if (IsAttackButtonUp())
        {
            AttackArrowObject.gameObject.SetActive(false);
            attackStarted = false;
            if (currentWeaponType == ZPlayerWeaponType.melee)
            {
                // Melee auto-aim: the nearest target becomes lookAtBuffer. The attackLock taken
                // next keeps the body facing it during the wind-up.
                LookAtAnythingAroundToAttack();
            }

            if (!attackLock && !animationController.GetCurrentAnimatorStateInfo(0).IsTag("attack"))
            {
                ExecuteAttack();
            }
            else
            {
                // When an attack is still running, the release is queued and PlayerAttacking fires
                // it later.
                delayedAttackState = true;
                delayedAttackDirectional = false;
            }
        }
        else if (attackStarted)
        {
            leftJoyRotationLock = true;
            delayedAttackState = false;
            delayedAttackDirectional = false;

            // Gun types short-circuit before the hands are checked. For melee, a non-weapon in
            // hand hides the arrow and sets it to grow immediately, so only a weapon shows a
            // visible charge.
            if (currentWeaponType == ZPlayerWeaponType.gunsimple || currentWeaponType == ZPlayerWeaponType.gunauto || currentWeaponType == ZPlayerWeaponType.gunshotgun || c_inventory.GetItemFromHands().itemType != EBIItemType.Weapon)
            {
                AttackArrowObject.growImmidiate = true;
                AttackArrowObject.gameObject.SetActive(false);
            }
            else
            {
                AttackArrowObject.growImmidiate = false;
                AttackArrowObject.gameObject.SetActive(true);
            }

            if (!attackLock)
                if (!animationController.GetCurrentAnimatorStateInfo(0).IsTag("attack"))
                {

                    // Only the auto gun fires while held, once each time attackLock is free and
                    // the attack state has ended.
                    if (currentWeaponType == ZPlayerWeaponType.gunauto)
                    {
                        ExecuteAttack();
                    }
                }
        }
        else if (!attackStarted && IsAttackButtonDown())
        {
            attackStarted = true;
            // A new press resets the charge to 0.
            AttackArrowObject.growCurrent = 0f;
        }
    }

    /// <summary>
    /// Every branch checks attackLock, so a call during a running attack does nothing. A crouching
    /// player gets the backstab instead of a normal swing.
    /// </summary>
    void ExecuteAttack()
    {
        if (c_inventory == null)
            return;
        if (currentWeaponType == ZPlayerWeaponType.melee || currentWeaponType == ZPlayerWeaponType.swordfast || currentWeaponType == ZPlayerWeaponType.swordlong)
        {
            if (!attackLock)
            {
                if (movementType == CPlayerMovementType.croach)
                {
                    StartCoroutine(ExecuteAttackMeleeBackstab());
                }
                else
                {
                    StartCoroutine(ExecuteAttackMelee());
                }
            }
        }
        else if (currentWeaponType == ZPlayerWeaponType.gunsimple || currentWeaponType == ZPlayerWeaponType.gunshotgun)
        {
            if (!attackLock)
                StartCoroutine(ExecuteAttackProjectile(0.2f, 0.5f));
        }
        else if (currentWeaponType == ZPlayerWeaponType.gunauto)
        {
            if (!attackLock)
                StartCoroutine(ExecuteAttackProjectile(0.05f, 0.01f));
        }
    }

    IEnumerator ExecuteAttackMelee()
    {
        BIItem item = c_inventory.GetItemFromHands();

        // Only an item with a positive id, a positive maximum durability and nothing left counts
        // as spent; durability 0 means no wear limit. This reads fields of item directly, so it
        // needs a non-null item from GetItemFromHands.
        bool hasAmmo = !(item.durabilityCurrent <= 0 && item.durability > 0 && item.id > 0);

        if (hasAmmo)
        {
            // The lock covers the 0.5 s wind-up only. It is released before the damage is worked
            // out, and the hit is resolved from the position and facing at that later moment.
            attackLock = true;
            AnimateAttack(item);

            yield return new WaitForSeconds(0.5f);
            attackLock = false;

            float attackDamage = 10;
            float gatherDamage = 20;

            if (currentWeaponType == ZPlayerWeaponType.melee)
            {
                attackRadius = 0.75f;
            }
            attackRadius = 0.75f;

            if (item != null)
            {
                // Charge scales the radius again later: base 0.75 × multiplier 1.5 = 1.125, and a
                // full charge of 1 doubles it to 2.25.
                attackRadius *= item.attackDistanceMultiplyer;
                attackDamage = item.damageFight;
                gatherDamage = item.damageGathering;
                if (item.FMODEvent_sound != null && item.FMODEvent_sound != string.Empty)
                {
                    FMODUnity.RuntimeManager.CreateInstance(item.FMODEvent_sound).start();
                }
            }

            // A zero damage value from the item falls back to 8 for attacks and 10 for gathering.
            if (attackDamage == 0)
            {
                attackDamage = 8;
            }

            if (gatherDamage == 0)
            {
                gatherDamage = 10;
            }

            attackRadius += (attackRadius * AttackArrowObject.growCurrent);

            bool damageproc = false;

            Collider[] hitColliders = Physics.OverlapSphere(transform.position + attackHeight + graphicModel.transform.forward * 2, attackRadius, attackLayerMask);
            foreach (Collider collider in hitColliders)
            {
                // Player-tagged colliders and targets with a Building-layer hit between them and
                // the player are skipped.
                if (!collider.CompareTag("Player") && !CheckCollisionsBetweenPlayerAndEnemy(collider.gameObject))
                {
                    CWorldObjectBase animal = collider.gameObject.GetComponent<CWorldObjectBase>();
                    // Health is read before the hit, so a killing hit counts too.
                    bool alive = animal && animal.parameters.health > 0f;

                    // Charge adds its fraction of the base: 10 damage at growCurrent 0.5 sends 15.
                    collider.SendMessage("TakeDamage", new CDamage(Mathf.RoundToInt(attackDamage + (attackDamage * AttackArrowObject.growCurrent)), this.gameObject));

                    // Only targets that carried CWorldObjectBase with health above 0 count as a
                    // hit. Others still receive the message but let the gather and building passes
                    // run.
                    if (alive)
                    {
                        damageproc = true;
                        var ai = collider.gameObject.GetComponent<CAIBase>();
                        if (ai != null && item != null && item.itemGatheringGroup == EBIItemGatheringGroup.Axe)
                        {
                            attackNoiseLevel = 15f;
                            ai.PlayImpactSoundSharp();
                        }

                    }
                }
            }

            //if not damage entity, look to plant
            if (damageproc == false)
            {
                // The gather pass uses twice the radius and picks the live CGatherableObject
                // nearest to the player, not to the sphere centre.
                hitColliders = Physics.OverlapSphere(transform.position + attackHeight + graphicModel.transform.forward * 2, attackRadius * 2, gatherLayerMask);

                GameObject nearestGameObj = null;
                float disShortest = 999f;
                foreach (Collider collider in hitColliders)
                {
                    CGatherableObject cgth = collider.gameObject.GetComponent<CGatherableObject>();
                    if (cgth != null)
                        if (Vector3.Distance(collider.transform.position, transform.position) < disShortest)
                            if (cgth.parameters.health > 0)
                            {
                                nearestGameObj = collider.gameObject;
                                disShortest = Vector3.Distance(collider.transform.position, transform.position);
                            }
                }

                if (nearestGameObj != null)
                {
                    CGatherableObject c_gatherable = nearestGameObj.GetComponent<CGatherableObject>();
                    if (c_gatherable != null && item != null && c_gatherable.parameters.health > 0)
                    {
                        // Right tool, or an item with no gathering group, deals full gathering
                        // damage with the normal impact sound.
                        if (item.id != 0 && (c_gatherable.toolNeeded == item.itemGatheringGroup || item.itemGatheringGroup == EBIItemGatheringGroup.None))
                        {
                            c_gatherable.PlayImpactSound();
                            c_gatherable.TakeDamage(new CDamage(Mathf.RoundToInt(gatherDamage)));
                            damageproc = true;
                        }
                        else if (item.id != 0 && c_gatherable.toolNeeded == EBIItemGatheringGroup.Axe)
                        {
                            c_gatherable.PlayWrongImpactSound();
                            c_gatherable.TakeDamage(new CDamage(Mathf.RoundToInt(gatherDamage)));
                            damageproc = true;
                        }
                        else
                        {
                            c_gatherable.PlayWrongImpactSound();
                            c_gatherable.TakeDamage(new CDamage(Mathf.RoundToInt(gatherDamage / 10f)));
                            damageproc = true;
                        }

                        attackNoiseLevel = 15f;
                    }
                    else // Gather not gatherable
                    {
                        nearestGameObj.SendMessage("TakeDamage", new CDamage(Mathf.RoundToInt(gatherDamage)));
                        damageproc = true;
                    }
                }
            }

            //if not damage entity,  nor a plant, look to rocks (stone - dynamite - 211)
            if (damageproc == false && item != null)
            {
                // Only the item with id 211 reaches the building pass. This pass needs
                // CWorldObjectBase on every BuildableItem-tagged collider in range.
                if (item.id == 211)
                {
                    hitColliders = Physics.OverlapSphere(transform.position + attackHeight + graphicModel.transform.forward * 2, attackRadius * 2, buildingLayerMask);
                    GameObject nearestGameObj = null;
                    float disShortest = 9999f;

                    foreach (Collider collider in hitColliders)
                    {
                        if (collider.gameObject.CompareTag("BuildableItem"))
                        {
                            CWorldObjectBase cgth = collider.gameObject.GetComponent<CWorldObjectBase>();

                            // Distance is measured to each building's attackPoint, turned into
                            // world space by the building's rotation.
                            if (Vector3.Distance((collider.gameObject.transform.position + collider.gameObject.transform.rotation * cgth.attackPoint), transform.position) < disShortest)
                            {
                                disShortest = Vector3.Distance((collider.gameObject.transform.position + collider.gameObject.transform.rotation * cgth.attackPoint), transform.position);
                                nearestGameObj = collider.gameObject;
                            }
                        }
                    }

                    if (nearestGameObj)
                    {
                        damageproc = true;
                        // Buildings take five times the attack damage with no charge bonus: 10
                        // becomes 50.
                        nearestGameObj.SendMessage("TakeDamage", new CDamage(Mathf.RoundToInt(attackDamage * 5), this.gameObject));
                        attackNoiseLevel = 15f;
                    }
                }
            }

            //Update weapon durability
            if (item != null && damageproc)
            {
                // Each swing that landed costs 10 durability.
                item.durabilityCurrent -= 10f;

                // A breaking tool is clamped to 0, plays the break sound and clears both quickbar
                // selections before the UI refresh below.
                if (item.durabilityCurrent <= 0 && item.id > 0 && item.durability > 0)
                {
                    FMODEventInstance_env_break_item.start();
                    item.durabilityCurrent = 0;
                    c_inventory.inventoryQuickbar.uiContainer.currentSelection = -1;
                    c_inventory.inventoryQuickbar.uiContainer.currentSelectionAlt = -1;
                }

                c_inventory.inventoryQuickbar.UpdateUI();
                c_inventory.SelectionChanged(c_inventory.inventoryQuickbar.uiContainer);
            }

            StartCoroutine(DelayedNoise(2f));
        }
        else
        {
            // A spent tool shows a translated line and plays the item's second sound, and no swing
            // happens.
            gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(15), false);
            attackLock = false;

            if (item != null)
            {
                if (item.FMODEvent_sound2 != null && item.FMODEvent_sound2.Length > 0)
                {
                    FMODUnity.RuntimeManager.CreateInstance(item.FMODEvent_sound2).start();
                }
            }
        }
    }

    /// <summary>
    /// Holds attackLock for the whole 1 s wind-up and starts from a smaller 0.5 base radius. It
    /// runs whatever the item's durability, with the same charge scaling as the normal swing.
    /// </summary>
    IEnumerator ExecuteAttackMeleeBackstab()
    {
        attackLock = true;
        BIItem item = c_inventory.GetItemFromHands();

        float attackDamage = 10;
        float gatherDamage = 10;

        if (currentWeaponType == ZPlayerWeaponType.melee)
        {
            attackRadius = 0.5f;
        }
        attackRadius = 0.5f;

        if (item != null)
        {
            attackRadius *= item.attackDistanceMultiplyer;
            attackDamage = item.damageFight;
            gatherDamage = item.damageGathering;
            if (item.FMODEvent_sound != null && item.FMODEvent_sound != string.Empty)
            {
                FMODUnity.RuntimeManager.CreateInstance(item.FMODEvent_sound).start();
            }
        }

        if (attackDamage == 0)
        {
            attackDamage = 10;
        }

        if (gatherDamage == 0)
        {
            gatherDamage = 10;
        }

        attackRadius += (attackRadius * AttackArrowObject.growCurrent);

        Collider[] hitColliders = Physics.OverlapSphere(transform.position + attackHeight + graphicModel.transform.forward * 2, attackRadius, attackLayerMask);

        // The bonus is lost if any AI in range is alarmed and not behind a wall.
        bool notAlarmed = true;

        foreach (Collider collider in hitColliders)
        {
            CAIBase ai = collider.gameObject.GetComponent<CAIBase>();
            if (ai != null && ai.isAlarmed && !CheckCollisionsBetweenPlayerAndEnemy(collider.gameObject))
            {
                notAlarmed = false;
            }
        }


        // AnimateAttack(bool) passes no item, so a backstab never plays slash particles.
        AnimateAttack(notAlarmed);

        yield return new WaitForSeconds(1f);

        attackLock = false;

        if (notAlarmed)
        {
            // An unnoticed hit does four times the damage before charge: 10 becomes 40, or 60 at
            // growCurrent 0.5.
            attackDamage *= 4;
        }

        bool damageproc = false;
        // The targets are searched again after the wait. Unlike the normal swing, this pass
        // applies no Player-tag or wall check and counts every collider as a hit.
        hitColliders = Physics.OverlapSphere(transform.position + attackHeight + graphicModel.transform.forward * 2, attackRadius, attackLayerMask);
        foreach (Collider collider in hitColliders)
        {

            collider.SendMessage("TakeDamage", new CDamage(Mathf.RoundToInt(attackDamage + (attackDamage * AttackArrowObject.growCurrent)), this.gameObject));
            damageproc = true;

            var ai = collider.gameObject.GetComponent<CAIBase>();
            if (ai != null && item != null && item.itemGatheringGroup == EBIItemGatheringGroup.Axe)
            {
                attackNoiseLevel = 15f;
                ai.PlayImpactSoundSharp();
            }
        }

        if (item != null && damageproc)
        {
            // There is no clamp or break handling here, so durabilityCurrent can drop below zero
            // after a backstab.
            item.durabilityCurrent -= 10f;
            c_inventory.inventoryQuickbar.UpdateUI();
            c_inventory.SelectionChanged(c_inventory.inventoryQuickbar.uiContainer);
        }
    }

    /// <summary>
    /// Returns true when a Building-layer collider lies between the player and the enemy. The ray
    /// starts 1.5 units out and stops at the enemy: an enemy 5 away gives a 3.5-long ray.
    /// </summary>
    public bool CheckCollisionsBetweenPlayerAndEnemy(GameObject enemy)
    {
        Vector3 direction = (enemy.transform.position - transform.position);

        return Physics.Raycast(transform.position + 1.5f * direction.normalized, direction.normalized, Vector3.Distance(enemy.transform.position, transform.position) - 1.5f, buildingLayerMask);
    }

    IEnumerator ExecuteAttackProjectile(float attacktime, float waitimer)
    {
        BIItem item = c_inventory.GetItemFromHands();

        Vector3 shootPos = new Vector3(0f, 0f, 0f);

        // Unlike melee, any item with durabilityCurrent at or below 0 counts as out of ammo,
        // whatever its maximum.
        bool hasAmmo = !(item.durabilityCurrent <= 0);

        // The lock lasts from here to the end of the cooldown. The shot comes after two waits of
        // attacktime, for example 0.4 s in total for the handgun.
        attackLock = true;

        yield return new WaitForSeconds(attacktime);

        AnimateAttack();

        yield return new WaitForSeconds(attacktime);

        if (hasAmmo)
        {
            // The gun is the first child of the right-hand slot. Without a CGun there, the shot
            // starts at the world origin.
            CGun c_gun = gameManager.playerInventory.RHand.transform.GetChild(0).GetComponent<CGun>();
            if (c_gun != null)
            {
                c_gun.Shoot();
                shootPos = c_gun.bulletPosition.position;
            }

            // FMODEvent_sound must be non-null here because its Length is read directly.
            if (item.FMODEvent_sound.Length > 0)
            {

                FMOD.Studio.EventInstance ev = FMODUnity.RuntimeManager.CreateInstance(item.FMODEvent_sound);
                if (ev.isValid())
                {
                    ev.start();
                }
            }
        }

        if (hasAmmo)
        {
            float attackDamage = 15;

            if (item != null)
            {
                attackDamage = item.damageFight;
            }

            // Single-shot guns fire one projectile along the model's forward, at speed 20 for the
            // handgun and 25 for the auto gun.
            if (currentWeaponType == ZPlayerWeaponType.gunsimple ||
                currentWeaponType == ZPlayerWeaponType.gunauto)
            {

                GameObject tempProjectile = Instantiate(defaultProjectile);
                CProjectile projectile = tempProjectile.GetComponent<CProjectile>();
                tempProjectile.transform.position = shootPos;
                tempProjectile.transform.rotation = Quaternion.LookRotation(graphicModel.transform.forward);
                projectile.speed = 20;
                if (currentWeaponType == ZPlayerWeaponType.gunauto)
                {
                    projectile.speed = 25;
                }
                projectile.damage = attackDamage;
                projectile.direction = graphicModel.transform.forward;
                projectile.damageSender = this.gameObject;
            }
            else if (currentWeaponType == ZPlayerWeaponType.gunshotgun)
            {
                for (int i = 0; i < 4; i++)
                {
                    GameObject tempProjectile = Instantiate(defaultProjectile);
                    CProjectile projectile = tempProjectile.GetComponent<CProjectile>();
                    tempProjectile.transform.position = shootPos;
                    projectile.speed = 25;
                    projectile.damage = attackDamage;
                    projectile.direction = graphicModel.transform.forward;
                    // Each pellet gets up to ±15° of offset. Up to sin(15°) ≈ 0.26 is added
                    // sideways and up, turned with the facing, before normalizing.
                    projectile.direction += graphicModel.transform.rotation * AddNoiseOnAngle(-15f, 15f);
                    // The rotation is built from the offset direction before normalizing;
                    // LookRotation does not need a unit vector.
                    tempProjectile.transform.rotation = Quaternion.LookRotation(projectile.direction);
                    projectile.direction.Normalize();
                    projectile.damageSender = this.gameObject;
                }
            }

            // A shot is the loudest action, 100, and its noise resets after 5 s.
            attackNoiseLevel = 100f;

            if (item != null)
            {
                item.durabilityCurrent -= 10f;

                if (item.durabilityCurrent <= 0)
                {
                    item.durabilityCurrent = 0;
                }

                c_inventory.inventoryQuickbar.UpdateUI();
                c_inventory.SelectionChanged(c_inventory.inventoryQuickbar.uiContainer);
            }

            StartCoroutine(DelayedNoise(5f));

            // The cooldown is the base divided by attackSpeed. At base 0.5 and attackSpeed 0.5 the
            // cooldown is 1 s, longer than the base, so the reloading animation shows; attackSpeed
            // 2 gives 0.25 s and no reloading.
            float attackspeed = waitimer / item.attackSpeed;
            if (attackspeed > waitimer)
            {
                animationController.SetBool("Reloading", true);
            }

            yield return new WaitForSeconds(waitimer / item.attackSpeed);
            animationController.SetBool("Reloading", false);

            attackLock = false;
        }
        else
        {
            // Out of ammo, the lock is freed right after the two wind-up waits and no projectile
            // is spawned.
            gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(15), false);
            attackLock = false;

            if (item != null)
            {
                if (item.FMODEvent_sound2.Length > 0)
                {
                    FMODUnity.RuntimeManager.CreateInstance(item.FMODEvent_sound2).start();
                }
            }
        }

        yield break;
    }

    Vector3 AddNoiseOnAngle(float min, float max)
    {
        // The two angles in degrees are independent. With z at 0 the offset lies in the model's
        // local sideways and up plane once it is rotated.
        float x = UnityEngine.Random.Range(min, max);
        float y = UnityEngine.Random.Range(min, max);

        //remap to sinus
        return new Vector3(Mathf.Sin(2f * Mathf.PI * x / 360), Mathf.Sin(2f * Mathf.PI * y / 360), 0f);
    }

    public void PlayerCollectItems()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, itemPickRadius + 0.5f, pickableLayerMask);

        // Any collider on the pickable layer in range takes this branch, even if none is tagged or
        // all are already collected. Clickables and containers are then not tried.
        if (hitColliders.Length > 0)
        {
            bool playSound = false;
            List<BIItem> PickedBiItems = new List<BIItem>();

            foreach (Collider collider in hitColliders)
            {
                if (collider.gameObject.CompareTag("PickableItem"))
                {
                    CPickableItem c_item = collider.gameObject.GetComponent<CPickableItem>();

                    // The collected flag is set before the coroutine starts, so a second Interact
                    // during the animation cannot pick the same item twice.
                    if (c_item != null && c_item.collected == false)
                    {
                        playSound = true;
                        c_item.collected = true;
                        StartCoroutine(CollectItem(c_item, c_item.transform.position, 1f));

                        bool changed = false;
                        foreach (BIItem biItem in PickedBiItems)
                        {
                            if (c_item.item.name == biItem.name)
                            {
                                changed = true;
                                biItem.count += c_item.item.count;
                            }
                        }

                        if (changed == false)
                        {
                            PickedBiItems.Add(new BIItem(c_item.item));
                        }
                    }
                }
            }

            // One sound plays no matter how many items were taken; noise is raised to 5 for 2 s
            // and actions are locked for 0.5 s.
            if (playSound)
            {
                FMODEventInstance_env_pick_item.start();
                attackNoiseLevel = 5f;
                StartCoroutine(DelayedNoise(2f));
                StartCoroutine(LockActions(0.5f));
            }

        }
        else
        {
            //Click Activate
            hitColliders = Physics.OverlapSphere(transform.position, itemPickRadius + 0.5f, clickableLayerMask);

            // After Awake this mask also covers PickableItems, but that layer was already empty in
            // range to reach this branch. The nearest object by pivot distance gets MouseClick.
            if (hitColliders.Length > 0)
            {
                GameObject nearestGameObj = null;
                float disShortest = 999f;

                foreach (Collider collider in hitColliders)
                {
                    if (Vector3.Distance(transform.position, collider.gameObject.transform.position) < disShortest)
                    {
                        nearestGameObj = collider.gameObject;
                        disShortest = Vector3.Distance(transform.position, collider.gameObject.transform.position);
                    }
                }

                if (nearestGameObj != null)
                {
                    nearestGameObj.SendMessage("MouseClick");
                }
            }
            else
            {
                // Containers are the last resort. The first BuildableItem in overlap order, not
                // the nearest, becomes a one-frame facing target, because PlayerTurn clears
                // lookAtBuffer when no attack holds attackLock.
                hitColliders = Physics.OverlapSphere(transform.position, itemPickRadius + 0.5f, interactiveContainersMask);
                if(hitColliders.Length > 0)
                {
                    foreach (Collider collider in hitColliders)
                    {
                        if (collider.gameObject.CompareTag("BuildableItem"))
                        {
                            lookAtBuffer = collider.gameObject.transform.position;
                            lookAtBuffer.y = graphicModel.transform.position.y;
                            animationController.SetBool("IsMoving", false);
                            break;
                        }

                    }
                }
            }
        }


    }

    /// <summary>
    /// Living NPC or AgressiveNPC targets within three times attackRadius come first; only if none
    /// is found are living gatherables within twice attackRadius tried. At attackRadius 0.75 that
    /// is 2.25 and 1.5 units, and nothing found leaves lookAtBuffer unchanged.
    /// </summary>
    public void LookAtAnythingAroundToAttack()
    {
        //Nearest ENEMY look
        GameObject nearestGameObj = null;
        float disShortest = 1000f;

        float currentDistance = 0f;

        Collider[] hitCollidersATK = Physics.OverlapSphere(transform.position, attackRadius * 3, attackLayerMask);
        foreach (Collider collider in hitCollidersATK)
        {
            currentDistance = Vector3.Distance(transform.position, collider.transform.position);
            if (
                collider.CompareTag("AgressiveNPC") ||
                collider.CompareTag("NPC")
                )
            {
                if (currentDistance < disShortest)
                {

                    // Tagged colliders without CAIBase or with no health left are skipped.
                    var ai = collider.GetComponent<CAIBase>();

                    if (ai && ai.parameters.health > 0)
                    {
                        nearestGameObj = collider.gameObject;
                        disShortest = currentDistance;
                    }
                }
            }
        }

        //Nearest !ENEMY ATTACK look -BUSH -TREE-MUSHROOM
        if (!nearestGameObj)
        {
            disShortest = 1000f;
            hitCollidersATK = Physics.OverlapSphere(transform.position, attackRadius * 2, gatherLayerMask);
            foreach (Collider collider in hitCollidersATK)
            {
                var gatherable = collider.gameObject.GetComponent<CGatherableObject>();
                if (gatherable && gatherable.parameters.health > 0)
                {
                    currentDistance = Vector3.Distance(transform.position, collider.transform.position);
                    if (currentDistance < disShortest)
                    {

                        nearestGameObj = collider.gameObject;
                        disShortest = currentDistance;
                    }
                }
            }
        }

        //Look to nearest enemy or gatherable
        if (nearestGameObj)
        {
            lookAtBuffer = nearestGameObj.transform.position;
            lookAtBuffer.y = graphicModel.transform.position.y;
        }
    }

    /// <summary>
    /// Single-item pickup for outside callers. With interruptActions false it adds no noise, no
    /// sound and no PickItem animation, but the item still flies in and is added.
    /// </summary>
    public void PlayerCollectItem(CPickableItem pickableItem, bool interruptActions = true)
    {
        if (pickableItem != null && pickableItem.collected == false)
        {
            pickableItem.collected = true;
            StartCoroutine(CollectItem(pickableItem, pickableItem.transform.position, 1f, interruptActions));

            if (interruptActions) attackNoiseLevel = 10f;
            if (interruptActions) StartCoroutine(DelayedNoise(1f));
            if (interruptActions) FMODEventInstance_env_pick_item.start();

        }
    }

    /// <summary>
    /// Returns at once for a missing or disabled item. Otherwise it animates the item into the
    /// player over time seconds, then routes it to the quickbar, currency or inventory.
    /// </summary>
    public IEnumerator CollectItem(CPickableItem item, Vector3 startpos, float time, bool interruptActions = true)
    {
        if (item && !item.isDisabled)
        {            
            // A random sideways offset at a fixed height of 3.5 keeps repeated pickup texts from
            // stacking.
            shiftCollectedItemMessage = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 3.5f, UnityEngine.Random.Range(-1.0f, 1.0f));
            FloatingTextController.CreateFloatingText("+ " + item.item.count + " " + item.item.name, transform, shiftCollectedItemMessage, CGameManager.manager.colorCollectedItem);


            if (interruptActions)
                animationController.SetTrigger("PickItem");

            var elapsedTime = 0f;

            ItemShowcaseRotation isr = item.GetComponent<ItemShowcaseRotation>();

            if (isr != null)
                isr.enabled = false;

            Vector3 scaleTo = new Vector3(0f, 0f, 0.0f);

            // The loop stops once elapsed time reaches time, so the last lerp fraction is below 1
            // and the item ends just short of the target point.
            while (elapsedTime < time)
            {
                collectItemsPoint = transform.position;
                collectItemsPoint.y += 2;

                item.transform.position = Vector3.Lerp(startpos, collectItemsPoint, elapsedTime / time);
                // Lerping from the current scale compounds each step, so the item shrinks faster
                // than linearly: a fraction of 0.5 halves whatever scale is left that frame.
                item.transform.localScale = Vector3.Lerp(item.transform.localScale, scaleTo, elapsedTime / time);
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            BIItem itemFromObject = item.GetItem();

            // Weapons go to the quickbar first. Whatever count is still above zero after that is
            // added to the inventory.
            if (itemFromObject.itemType == EBIItemType.Weapon)
            {
                gameManager.playerInventory.inventoryQuickbar.PutItem(itemFromObject);
                gameManager.playerInventory.inventoryQuickbar.uiContainer.DeselectOther(gameManager.playerInventory.inventoryQuickbar.uiContainer.currentSelection);
                if (itemFromObject.count > 0)
                {
                    c_inventory.Additem(itemFromObject);
                }
            }
            else if (itemFromObject.itemType == EBIItemType.Currency)
            {
                // Currency goes to the diamond balance only when a CurrencyManager exists, and its
                // count is zeroed either way so no copy is respawned.
                if (CurrencyManager.InstanceWithoutCreating != null)
                {
                    CurrencyManager.Instance.AddDiamonds(itemFromObject.count);
                }
                itemFromObject.count = 0;
            }
            else
            {
                c_inventory.Additem(itemFromObject);
            }

            // If count is still above zero after routing, a new pickable with the remaining values
            // is spawned at the player's feet.
            if (itemFromObject.count > 0)
            {
                if (itemFromObject.worldRepresentationPrefab)
                {
                    var newItem = Instantiate(itemFromObject.worldRepresentationPrefab);
                    newItem.transform.position = transform.position;
                    CPickableItem cpi = newItem.GetComponent<CPickableItem>();
                    if (cpi)
                    {
                        cpi.item.CopyValuesFrom(itemFromObject);
                        cpi.itemId = itemFromObject.id;
                        cpi.itemCount = itemFromObject.count;
                    }
                    else
                    {
                        Debug.LogError("And we spawned not pickable item");
                    }
                }
                else
                {
                    Debug.LogError("And no prefab to spawn item");
                }
            }


            // A note longer than one character is shown. A positive translationId replaces it with
            // the translated text.
            if (itemFromObject.textNote.Length > 1)
            {
                if (item.translationId > 0 && CGameManager.manager && CGameManager.manager.translations)
                {
                    gameManager.uiNoteText.text = CGameManager.manager.translations.GetTranslationNameFor(item.translationId);
                }
                else
                {
                    gameManager.uiNoteText.text = itemFromObject.textNote;
                }

                gameManager.uiNote.SetActive(true);
            }

            item.Collected(this.gameObject);

            // questDataBase must be set, so this depends on QUEST_BASE being found in Awake.
            questDataBase.PlayerInventoryUpdated();
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Sets the flag directly, but a running LockActions(float) timer will still clear it when it
    /// finishes.
    /// </summary>
    public void LockActions(bool b)
    {
        actionsLock = b;
    }
    public void LockMouse(bool b)
    {
        mouseLock = b;
    }

    public void LockMouseRaycastNow(bool b)
    {
        mouseLockRaycast = b;
    }

    public bool GetMouseRaycastLockState()
    {
        return mouseLockRaycast;
    }

    /// <summary>
    /// Locking takes effect at once, unlocking 0.2 s later. A lock made during that delay is still
    /// cleared by the pending timer: unlock at 0, lock at 0.1, false at 0.2.
    /// </summary>
    public void LockMouseRaycast(bool b)
    {
        if (!b)
        {
            StartCoroutine(DelayedUnlockMouseRaycast(0.2f));
        }
        else
        {
            mouseLockRaycast = true;
        }
    }

    IEnumerator DelayedUnlockMouseRaycast(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        mouseLockRaycast = false;
    }

    /// <summary>
    /// Sets the noise to 0 whatever was set in between, so an earlier timer can cut a later, louder
    /// noise short.
    /// </summary>
    IEnumerator DelayedNoise(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        attackNoiseLevel = 0f;
    }

    /// <summary>
    /// Locks actions and the mouse raycast at once. Ressurect unlocks actions at once but frees the
    /// raycast only after the 0.2 s delay.
    /// </summary>
    public void Death()
    {
        animationController.SetTrigger("Death");
        mouseLock = true;
        actionsLock = true;
        LockMouseRaycast(true);
    }

    public void Ressurect()
    {
        animationController.SetTrigger("Ressurect");
        mouseLock = false;
        actionsLock = false;
        LockMouseRaycast(false);
    }

    /// <summary>
    /// Player and camera are both moved to the marker's exact position, so any offset the camera
    /// had from the player is lost.
    /// </summary>
    public void TeleportToMarker()
    {
        CGameManager.manager.playerObjectTransform.position = CGameManager.manager.mapDrawer.mapCustomMarkerObject.transform.position;
        CGameManager.manager.playerCamera.transform.position = CGameManager.manager.mapDrawer.mapCustomMarkerObject.transform.position;
    }

    [HeaderAttribute("[Shadow]")]
    [SpaceAttribute(10f)]
    public GameObject shadowObject;

    /// <summary>
    /// Scratch value for PlayerMove, holding the vertical velocity carried into the new velocity.
    /// </summary>
    Vector3 velocitySave;

    float powerAttack;

    private Camera mainCamera;
}
