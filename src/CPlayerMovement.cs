/*
 * Drives a Unity player character from input, moves its rigidbody, feeds its animator, and handles
 * item pickup and melee attacks. FixedUpdate reads the cross-platform axes, picks a speed from
 * movementType, turns the body by the accumulated yaw and then moves it. Update handles cursor
 * locking and the pick and attack buttons. An attack searches an overlap sphere for the closest
 * living zombie, gatherable or buildable, and sets attackLock; a delayed coroutine then applies
 * damage and clears the lock. Noise is the current move speed plus an attack noise that drops back
 * to zero after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Expects a Rigidbody, a Collider, CPlayerInventory and CPlayerStats on the same object, and a
/// scene object named QUEST_BASE.
/// </summary>
public class CPlayerMovement : MonoBehaviour
{
    public bool mouseControls = false;

    /// <summary>
    /// FixedUpdate copies one of these three speeds into moveSpeed each physics step, by
    /// movementType. PlayerMove scales it by Time.deltaTime, so the values are units per second.
    /// </summary>
    public float croachSpeed = 2.0f;
    public float walkSpeed = 4.0f;
    public float runSpeed = 8.0f;
    /// <summary>
    /// Used as the size of an upward impulse in PlayerJump, not as a height in units.
    /// </summary>
    public float jumpHeight = 5;
    /// <summary>
    /// FixedUpdate overwrites this on every step, so 2 only holds until the first physics step.
    /// </summary>
    private float moveSpeed = 2.0f;

    /// <summary>
    /// The normalized input magnitude times moveSpeed. It is 0 with no input and moveSpeed with any
    /// input, e.g. 4 while walking.
    /// </summary>
    [HideInInspector] public float moveSpeedCurrent;

    /// <summary>
    /// Recomputed each FixedUpdate as attackNoiseLevel + moveSpeedCurrent, e.g. walking (4) soon
    /// after a gathering hit (15) gives 19.
    /// </summary>
    public float noiseLevel;
    private float attackNoiseLevel;
    /// <summary>
    /// Holds the pending DelayedNoise so a new attack can stop it and restart the timer.
    /// </summary>
    private Coroutine noiseReset;

    public CPlayerMovementType movementType = CPlayerMovementType.walk;

    public Text uiCroachText;

    public Animator animController;
    public GameObject graphicModel;

    public AudioSource soundJump;

    private Vector3 playerMovement;
    private Rigidbody playerRigidBody;
    /// <summary>
    /// Only colliders on the "Navigation" layer count as ground.
    /// </summary>
    private int floorMask;
    private bool isGrounded;
    /// <summary>
    /// Accumulated yaw in degrees. PlayerMove uses it to rotate the input, and both PlayerTurn
    /// overloads use it to set the body rotation.
    /// </summary>
    private float rotY;
    /// <summary>
    /// Half the collider's world-space height. The ground ray reaches 0.6 beyond it.
    /// </summary>
    private float distToGround;

    /// <summary>
    /// When set, this blocks picking, attacking and moving. Turning and animator updates still run.
    /// </summary>
    private bool actionsLock = false;
    private bool needStopAttack = false;

    public float mouseSensitivity = 100.0f;

    public float attackLength = .36f;

    private CQuestDataBase questDataBase;

    /// <summary>
    /// Set when an attack starts and cleared by the delayed coroutine, so attacks cannot overlap.
    /// </summary>
    private bool attackLock = false;
    /// <summary>
    /// Only read when mouseControls is on.
    /// </summary>
    private bool mouseLock = true;

    private CPlayerInventory c_inventory;
    private CPlayerStats c_stats;

    /// <summary>
    /// Recomputed on every frame of CollectItem, 6 units above the player, so a flying item follows
    /// a moving player.
    /// </summary>
    private Vector3 collectItemsPoint;

    public float itemPickRadius = 3.0f;

    /// <summary>
    /// A base radius. PlayerAttack multiplies it by the held item's attackDistanceMultiplyer.
    /// </summary>
    public float gatherRadius = 3.0f;

    Vector2 moveSpeedVec;

    void Awake()
    {
        // The steps run in order. An exception from any of them ends the block silently and leaves
        // the later fields unset; noiseLevel then stays 0 until the first FixedUpdate.
        try
        {
            rotY = transform.localRotation.eulerAngles.y;
            // With a 2-unit-tall collider this is 1, so the ground ray in IsGroundedCheck is 1.6
            // long.
            distToGround = GetComponent<Collider>().bounds.extents.y;
            floorMask = LayerMask.GetMask("Navigation");
            playerRigidBody = GetComponent<Rigidbody>();
            c_inventory = GetComponent<CPlayerInventory>();
            c_stats = GetComponent<CPlayerStats>();
            questDataBase = GameObject.Find("QUEST_BASE").GetComponent<CQuestDataBase>();

            noiseLevel = 1;
        }
        catch (System.Exception)
        {
        }
    }

    public void LockActions(bool b)
    {
        actionsLock = b;
    }
    public void LockMouse(bool b)
    {
        mouseLock = b;
    }

    void Update()
    {
        // The cursor state is reapplied every frame, so LockMouse takes effect on the next frame.
        if (mouseControls)
        {
            if (mouseLock)
            {
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
            }
        }

        if (!actionsLock)
        {
            if (Input.GetButtonDown("PickItems"))
            {
                PlayerCollectItems();
            }

            // The attack fires when Fire1 is released, not when it is pressed.
            if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonUp("Fire1"))
            {
                PlayerAttack();
            }
        }
    }

    void FixedUpdate()
    {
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

        //get WASD keys
        float h = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Horizontal");
        float v = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("Vertical");

        float h2 = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("HorizontalView");
        float v2 = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw("VerticalView");

        // The view axes turn the body before moving, so PlayerMove uses this step's yaw.
        PlayerTurn(h2, v2);

        isGrounded = IsGroundedCheck();

        if (!actionsLock)
        {
            // Movement is suppressed while layer 0 of the animator is in the MeleeAttack state.
            if (!animController.GetCurrentAnimatorStateInfo(0).IsName("MeleeAttack"))
            {
                PlayerMove(h, v);
            }
        }

        // Runs even under actionsLock on the raw input, so the animator can show movement while
        // the position holds still.
        Animating(h, v);

        noiseLevel = attackNoiseLevel + moveSpeedCurrent;

        // Both turn overloads add to rotY and set transform.rotation. With mouse controls this
        // call runs last, so the body ends without the -45 degree offset.
        if (mouseControls)
            PlayerTurn();
    }

    void PlayerMove(float h, float v)
    {

        // Input is rotated by rotY and normalized, so a diagonal is not faster. For example, h=1
        // and v=1 at walk speed 4 with a 0.02 s step move 0.08 units. Zero input stays zero.
        playerMovement.Set(h, 0f, v);
        playerMovement = Quaternion.Euler(0f, rotY, 0f) * playerMovement;
        playerMovement = playerMovement.normalized * moveSpeed * Time.deltaTime;
        playerRigidBody.MovePosition(transform.position + playerMovement);
    }

    void PlayerTurn()
    {
        // Mouse X is scaled by sensitivity and deltaTime, e.g. 0.5 × 100 × 0.02 adds 1 degree of
        // yaw.
        float x = Input.GetAxis("Mouse X");
        float y = -Input.GetAxis("Mouse Y");

        rotY += x * mouseSensitivity * Time.deltaTime;

        Quaternion localRotation = Quaternion.Euler(0f, rotY, 0f);
        // The model faces the last movement step. PlayerMove does not run under actionsLock, so
        // the old direction is kept.
        if (playerMovement.normalized.magnitude > 0)
        {
            graphicModel.transform.rotation = Quaternion.LookRotation(playerMovement.normalized);
        }
        transform.rotation = localRotation;
    }
    /// <summary>
    /// Same as the mouse overload, except the body yaw is offset by -45 degrees. Movement still
    /// uses rotY without the offset.
    /// </summary>
    void PlayerTurn(float h,float v)
    {
        float x = h;
        float y = v;

        rotY += x * mouseSensitivity * Time.deltaTime;

        Quaternion localRotation = Quaternion.Euler(0f, rotY - 45f, 0f);
        if (playerMovement.normalized.magnitude > 0)
        {
            graphicModel.transform.rotation = Quaternion.LookRotation(playerMovement.normalized);
        }
        transform.rotation = localRotation;
    }

    void Animating(float h, float v)
    {
        moveSpeedVec.x = h;
        moveSpeedVec.y = v;
        // Normalizing makes any nonzero input count as full speed for both noise and the animator.
        moveSpeedCurrent = moveSpeedVec.normalized.magnitude * moveSpeed;
        animController.SetFloat("MoveSpeed", moveSpeedVec.normalized.magnitude * moveSpeed);
        if (isGrounded)
        {
            animController.SetBool("IsJumping", false);
            if (h != 0 || v != 0)
            {
                animController.SetBool("IsMoving", true);
            }
            else
            {
                animController.SetBool("IsMoving", false);
            }
        }
        else
        {
            // While airborne, the flags change only when vertical speed exceeds 0.2. Below that
            // they keep their earlier values.
            if (Mathf.Abs(playerRigidBody.velocity.y) > 0.2f)
            {
                animController.SetBool("IsMoving", true);
                animController.SetBool("IsJumping", true);
            }
        }
    }

    /// <summary>
    /// Cycles croach → walk → run → croach and shows the new mode's label. The speed takes effect
    /// at the next FixedUpdate.
    /// </summary>
    public void CycleMoveSpeed()
    {
        if (movementType == CPlayerMovementType.croach)
        {
            uiCroachText.text = "walk";
            movementType = CPlayerMovementType.walk;
        }
        else if (movementType == CPlayerMovementType.walk)
        {
            uiCroachText.text = "run";
            movementType = CPlayerMovementType.run;
        }
        else if (movementType == CPlayerMovementType.run)
        {
            uiCroachText.text = "croach";
            movementType = CPlayerMovementType.croach;
        }
    }

    void PlayerJump()
    {
        // GetButtonDown is true only on the press frame, and the impulse needs isGrounded from the
        // last physics step.
        if (Input.GetButtonDown("Jump") && isGrounded)
        {
            playerRigidBody.AddForce(Vector3.up * jumpHeight, ForceMode.Impulse);
            soundJump.Play();
        }
    }

    private bool IsGroundedCheck()
    {
        // Casts down from the transform position against floorMask only.
        return Physics.Raycast(transform.position, -Vector3.up, distToGround + 0.6f, floorMask);
    }

    public void PlayerCollectItems()
    {
        Collider[] items = Physics.OverlapSphere(transform.position, itemPickRadius);

        foreach (Collider item in items)
        {
            if (item.gameObject.CompareTag("PickableItem"))
            {
                CPickableItem pickableItemObj = item.gameObject.GetComponent<CPickableItem>();
                if (pickableItemObj != null && !pickableItemObj.collected)
                {
                    // Marking the item collected before the coroutine starts stops a second press
                    // from starting another flight for the same item.
                    pickableItemObj.collected = true;
                    StartCoroutine(CollectItem(pickableItemObj, pickableItemObj.transform.position, 1.0f));
                }
            }
        }
    }

    public void PlayerCollectItem(CPickableItem pickableItem)
    {
        // Applies the same collected guard as PlayerCollectItems to a single item.
        if (pickableItem != null && !pickableItem.collected)
        {
            pickableItem.collected = true;
            StartCoroutine(CollectItem(pickableItem, pickableItem.transform.position, 1.0f));
        }
    }

    public System.Collections.IEnumerator CollectItem(CPickableItem item, Vector3 startpos, float time)
    {
        // For a disabled item nothing happens, but it stays marked collected.
        if (!item.isDisabled)
        {
            animController.SetTrigger("PickItem");

            float elapsedTime = 0;
            ItemShowcaseRotation isr = item.GetComponent<ItemShowcaseRotation>();
            if (isr != null)
            {
                // Stops the showcase rotation so it does not act on the item while it flies.
                isr.enabled = false;
            }
            Vector3 scaleTo = new Vector3(0, 0, 0);

            // Position lerps linearly over time seconds. Scale lerps from the current scale each
            // frame, so it shrinks faster than linearly. The loop ends with elapsedTime >= time,
            // so the last frame uses t just below 1.
            while (elapsedTime < time)
            {
                collectItemsPoint = this.transform.position;
                collectItemsPoint.y += 6;
                item.transform.position = Vector3.Lerp(startpos, collectItemsPoint, (elapsedTime / time));
                item.transform.localScale = Vector3.Lerp(item.transform.localScale, scaleTo, (elapsedTime / time));
                elapsedTime += Time.deltaTime;

                yield return new WaitForEndOfFrame();
            }

            // Inventory and quest updates happen only after the flight finishes.
            BIItem itemFromObject = item.GetItem();

            c_inventory.Additem(itemFromObject);

            item.Collected(this.gameObject);

            questDataBase.PlayerInventoryUpdated();
        }
        else
        {
            yield return null;
        }
    }

    public void PlayerAttack()
    {
        // An attack starts only when layer 0 is in a state tagged idle and no earlier attack still
        // holds attackLock.
        if (!animController.GetCurrentAnimatorStateInfo(0).IsTag("idle"))
        {
            return;
        }

        if (attackLock)
        {
            return;
        }
        attackLock = true;
        // No item (GetItemFromHands failed) attacks as empty hands do, so the lock is still released.
        BIItem i = c_inventory.GetItemFromHands() ?? new BIItem();
        GameObject closestGameObject = this.gameObject;
        Collider closestCollider = null;

        CGatherableObject closestGatherCandidate = null;
        CGatherableObject gatherCandidate = null;

        CAIZombie closestAICandidate = null;
        CAIZombie AICandidate = null;

        CBuildableItem closestBuildCandidate = null;
        CBuildableItem buildCandidate = null;

        // The search radius grows with the held item, e.g. gatherRadius 3 with
        // attackDistanceMultiplyer 1.5 gives 4.5.
        Collider[] collidersArray = Physics.OverlapSphere(transform.position, gatherRadius * i.attackDistanceMultiplyer);

        foreach (Collider collider in collidersArray)
        {
            AICandidate = collider.GetComponent<CAIZombie>();
            gatherCandidate = collider.GetComponent<CGatherableObject>();
            buildCandidate = collider.GetComponent<CBuildableItem>();

            // && binds tighter than ||. The check passes for the first living-or-not zombie while
            // none is chosen, while nothing is chosen yet, or when the collider is nearer than the
            // current pick. Inside, a collider counts as a zombie first, then a gatherable, then a
            // buildable, and only with health above 0.
            if (closestAICandidate == null && AICandidate != null || closestGameObject == this.gameObject || Vector3.Distance(collider.bounds.center, transform.position) < Vector3.Distance(closestGameObject.transform.position, transform.position))
            {
                if (AICandidate != null && AICandidate.parameters.health > 0)
                {
                    closestAICandidate = AICandidate;
                    closestGameObject = collider.gameObject;
                    closestCollider = collider;
                }
                else if (gatherCandidate != null && gatherCandidate.parameters.health > 0)
                {
                    closestGatherCandidate = gatherCandidate;
                    closestGameObject = collider.gameObject;
                    closestCollider = collider;
                }
                else if (buildCandidate != null && buildCandidate.parameters.health > 0)
                {
                    closestBuildCandidate = buildCandidate;
                    closestGameObject = collider.gameObject;
                    closestCollider = collider;
                }
            }
        }

        // The item's animation picks AttackType 1–3. An unalarmed zombie target overrides it with
        // 4 below.
        if (i.itemAttackAnimation == EBIItemAttackAnimationType.HasNone)
        {
            animController.SetTrigger("Attack");
            animController.SetInteger("AttackType", 1);
        }
        else if (i.itemAttackAnimation == EBIItemAttackAnimationType.LowRightHandSwing)
        {
            animController.SetTrigger("Attack");
            animController.SetInteger("AttackType", 2);
        }
        else if (i.itemAttackAnimation == EBIItemAttackAnimationType.RightHandPuncture)
        {
            animController.SetTrigger("Attack");
            animController.SetInteger("AttackType", 3);
        }

        // Noise is 10 for a swing at nothing, 15 for gathering and 100 for hitting an enemy.
        // DelayedNoise drops it back to 0 2 s after the last attack.
        attackNoiseLevel = 10;

        if (closestGameObject != this.gameObject)
        {
            // The backstab multiplier is applied only to an unalarmed zombie, e.g. damageFight 10
            // with backstabMultiplyer 3 gives 30.
            if (i.backstabAllowed && closestAICandidate != null) // Big attack
            {
                if (!closestAICandidate.isAlarmed)
                {
                    animController.SetInteger("AttackType", 4);
                }

                Vector3 lookAtEnemyV3 = closestAICandidate.GetComponent<Collider>().bounds.center;
                lookAtEnemyV3.y = graphicModel.transform.position.y;
                graphicModel.transform.LookAt(lookAtEnemyV3);

                attackNoiseLevel = 100;

                StartCoroutine(DelayedAttack(0.6f, closestAICandidate.gameObject, true, !closestAICandidate.isAlarmed, i.backstabMultiplyer));
            }
            else if (closestAICandidate != null) // Small attack
            {
                if (!closestAICandidate.isAlarmed)
                {
                    animController.SetInteger("AttackType", 4);
                }

                Vector3 lookAtEnemyV3 = closestAICandidate.GetComponent<Collider>().bounds.center;
                lookAtEnemyV3.y = graphicModel.transform.position.y;
                graphicModel.transform.LookAt(lookAtEnemyV3);

                attackNoiseLevel = 100;

                StartCoroutine(DelayedAttack(0.6f, closestAICandidate.gameObject, true, false, 1));
            }
            else if (closestGatherCandidate != null && closestGatherCandidate.gameObject == closestGameObject)
            {
                Vector3 lookAtEnemyV3 = closestGatherCandidate.GetComponent<Collider>().bounds.center;
                lookAtEnemyV3.y = graphicModel.transform.position.y;
                graphicModel.transform.LookAt(lookAtEnemyV3);

                attackNoiseLevel = 15;
                StartCoroutine(DelayedAttack(0.6f, closestGameObject, false, false, 1));
            }
            else
            {
                Vector3 lookAtEnemyV3 = closestGameObject.GetComponent<Collider>().bounds.center;
                lookAtEnemyV3.y = graphicModel.transform.position.y;
                graphicModel.transform.LookAt(lookAtEnemyV3);

                StartCoroutine(DelayedAttack(0.6f, closestGameObject, true, false, 1));
            }
        }

        // Restarting the timer means the noise resets 2 s after the last attack, not the first.
        if (noiseReset != null)
            StopCoroutine(noiseReset);
        noiseReset = StartCoroutine(DelayedNoise(2.0f));

        // No target was found, so the lock is released after the swing time without dealing
        // damage.
        if (closestGameObject == null || closestGameObject == this.gameObject)
        {
            StartCoroutine(DelayedAirAttack(0.6f));
        }
    }

    /// <summary>
    /// Waits, then deals gathering damage (1 with empty hands) and takes 10 durability from the
    /// held item, refreshing the quickbar UI.
    /// </summary>
    IEnumerator DelayedGathering(float timeDelay, CGatherableObject gObj)
    {
        yield return new WaitForSeconds(timeDelay);
        float dmg = 1;


        BIItem item = c_inventory.GetItemFromHands();
        if (item != null)
            dmg = item.damageGathering;
        if (item != null) // Уменьшение показателя прочности предмета в руках
        {
            item.durabilityCurrent -= 10;
            c_inventory.inventoryQuickbar.UpdateUI();
            c_inventory.SelectionChanged(c_inventory.inventoryQuickbar.uiContainer);
        }
        gObj.TakeDamage(new CDamage(dmg));
    }

    /// <summary>
    /// The zombie overload deals full damageFight, or 1 with empty hands, and then releases
    /// attackLock.
    /// </summary>
    IEnumerator DelayedAttack(float timeDelay, CAIZombie aiObj)
    {
        yield return new WaitForSeconds(timeDelay);
        float dmg = 1;


        BIItem item = c_inventory.GetItemFromHands();
        if (item != null)
            dmg = item.damageFight;

        if (item != null) // Уменьшение показателя прочности предмета в руках
        {
            item.durabilityCurrent -= 10;
            c_inventory.inventoryQuickbar.UpdateUI();
            c_inventory.SelectionChanged(c_inventory.inventoryQuickbar.uiContainer);
        }
        aiObj.TakeDamage(new CDamage(dmg));
        attackLock = false;
    }

    /// <summary>
    /// Buildables take half the fight damage, e.g. 8 becomes 4.
    /// </summary>
    IEnumerator DelayedAttack(float timeDelay, CBuildableItem buildableObj)
    {
        yield return new WaitForSeconds(timeDelay);
        float dmg = 1;

        BIItem item = c_inventory.GetItemFromHands();
        if (item != null)
            dmg = item.damageFight;

        if (item != null) // Уменьшение показателя прочности предмета в руках
        {
            item.durabilityCurrent -= 10;
            c_inventory.inventoryQuickbar.UpdateUI();
            c_inventory.SelectionChanged(c_inventory.inventoryQuickbar.uiContainer);
        }
        buildableObj.TakeDamage(new CDamage(dmg / 2));
        attackLock = false;
    }

    /// <summary>
    /// Damage is worked out in order: the fight or gathering base, then the backstab multiplier,
    /// then a zero raised to 1. The item is read again after the delay, so a swap during the swing
    /// changes the damage.
    /// </summary>
    IEnumerator DelayedAttack(float timeDelay, GameObject obj, bool fight = true, bool backstab = false, float multiplier = 1)
    {
        yield return new WaitForSeconds(timeDelay);
        float dmg = 1;
        BIItem item = c_inventory.GetItemFromHands();
        if (item != null)
        {
            if (fight)
            {
                dmg = item.damageFight;
            }
            else
            {
                dmg = item.damageGathering;
            }
        }

        if (backstab)
        {
            dmg *= multiplier;
        }


        if (item != null) // Уменьшение показателя прочности предмета в руках
        {
            item.durabilityCurrent -= 10;
            c_inventory.inventoryQuickbar.UpdateUI();
            c_inventory.SelectionChanged(c_inventory.inventoryQuickbar.uiContainer);
        }

        // An item with zero damage, or a zero multiplier, still deals 1, e.g. an item with
        // damageGathering 0 against a tree.
        if (dmg == 0)
        {
            dmg = 1;
        }

        // The receiver's TakeDamage is called through SendMessage, with this player attached as
        // the source.
        obj.SendMessage("TakeDamage", new CDamage(dmg, this.gameObject));
        attackLock = false;
    }

    IEnumerator DelayedAirAttack(float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        attackLock = false;
    }

    /// <summary>
    /// PlayerAttack stops and restarts this coroutine each time, so only the newest one clears the
    /// attack noise.
    /// </summary>
    IEnumerator DelayedNoise(float timeDelay)
    {

        yield return new WaitForSeconds(timeDelay);
        attackNoiseLevel = 0;
    }
}
