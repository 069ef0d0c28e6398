/*
 * Drives one zombie through the action-per-tick state machine inherited from CAIBase: each ActionX
 * override returns the next EAIActions state (idle, walk, attack, eat, stagger or death).
 * FindNewTarget scans an OverlapSphere for the player, buildings, NPCs or items and stores the
 * winner in currentTarget. The idle, walk and attack steps then chase and hit that target through
 * the NavMeshAgent and the animator. TakeDamage lowers parameters.health and either staggers and
 * alerts neighbours or ends in death, experience and loot. Raising isAlarmed is reported to the
 * day/night cycle with EnemySpotted, and losing the target, dying, disabling or destroying while
 * alarmed is reported with EnemyDespotted. InitAwake must run before the first tick, because it
 * creates the sound instances, resolves loot items and builds the layer mask the scans depend on.
 */
using UnityEngine;
using System.Collections;
using FMODUnity;

public class CAIZombie : CAIBase
{

    /// <summary>
    /// parameters.type indexes graphicModels; that model's renderer texture is cached in modelTex,
    /// blanked briefly on each hit and restored on enable.
    /// </summary>
    [Header("Связь параметров в объекте синхронизации CWorldObjectBaseParameters и параметров CAISimple")]
    [Header("parameters.health - жизни AI(aiHealth применяется только для скейла хелсбара)")]
    [Header("parameters.type - тип модельки из набора graphicModels")]
    public GameObject[] graphicModels;

    /// <summary>
    /// Straight-line reach used by CanAttackTarget, by the hit check in SendDamage and by the
    /// arrival test in ActionWalk.
    /// </summary>
    public float attackDistance = 1;

    public float attackDamage = 20f;
    /// <summary>
    /// Agent speed by day; every place that sets agent.speed multiplies it by 1.5 at night, so the
    /// default 2 becomes 3.
    /// </summary>
    public float moveSpeed = 2;
    /// <summary>
    /// Compared with eatTimer, which grows by Time.deltaTime * 100 per eat tick; at about 0.016 s
    /// per frame each tick adds 1.6, so the default 2 is passed on the second tick.
    /// </summary>
    public float eatTime = 2;
    /// <summary>
    /// Length of both view-cone triangles; AlertEveryoneAround uses twice this as its radius, 24 by
    /// default.
    /// </summary>
    public float viewDistance = 12;
    /// <summary>
    /// Interval, counted down by aiTickRate in ActionWalk, between forced re-issues of the path to
    /// the target.
    /// </summary>
    public float rebuildPathTime = 2;

    /// <summary>
    /// Reset value for _looseAfterChecksCount, which drops by one on each walk tick whose line to
    /// the target is blocked; the target is dropped when it goes below zero, so 10 means the 11th
    /// blocked tick. Zero disables the check.
    /// </summary>
    public int looseAfterChecksCount = 10;//время в течении которого зомби будет переставать видеть цель
    int _looseAfterChecksCount = 10;

	/// <summary>
	/// Minimum single-hit damage that plays the blood particles; the stagger threshold below also
	/// sets the stagger length as damage minus threshold, so a 25-point hit with 10 gives 15.
	/// </summary>
	public float aiBloodStartsAt = 10;
	public float aiStaggerStartsAt = 10;
	/// <summary>
	/// Offset above the zombie's transform where damage numbers appear.
	/// </summary>
	Vector3 floatingTextShift = new Vector3(0f, 3f, 0f);

	/// <summary>
	/// Eating progress; reset to zero each time an eat finishes.
	/// </summary>
	private float eatTimer = 0;
    private float rebuildPathTimer = 0;

    public Collider collisionObject;

    public LayerMask collideMask;

    public LayerMask targetBuildingsMask;

    /// <summary>
    /// Anchor for roaming: random roam points are picked within 8 units of it on x and z. Start,
    /// InitAwake and OnEnable each overwrite it with the current position.
    /// </summary>
    public Vector3 onEnablePosition = new Vector3(0, 0, 0);

    /// <summary>
    /// parameters.intVarible01 indexes this list; only that entry is left active when the index is
    /// in range.
    /// </summary>
    public System.Collections.Generic.List<GameObject> graphicModelVariations;

    /// <summary>
    /// Point the zombie last aimed at, stored when a target is picked or a roam point is drawn;
    /// used as the destination when currentTarget is null and for the arrival test in ActionWalk.
    /// </summary>
    private Vector3 currentTargetVec;

    /// <summary>
    /// Target shared by every action, by SendDamage and by TakeDamage; null means no target.
    /// </summary>
    private GameObject currentTarget = null;
    private bool isStaggered = false;
    /// <summary>
    /// Offsets rotated by the zombie's rotation and added to, or subtracted from, the point
    /// viewDistance ahead to give the far corners of the narrow and wide view triangles.
    /// </summary>
    public Vector3 ViewConeSmall;
    public Vector3 ViewConeWide;

    /// <summary>
    /// Entries whose item is filled in InitAwake from itemID; dropChance is a percentage rolled
    /// separately for each entry in DropLoot.
    /// </summary>
    public System.Collections.Generic.List<CAILootTable> lootTable;

    public bool randomSkinOnAwake = false;

    /// <summary>
    /// When set, the roam timer counts down in idle and the zombie wanders once it runs out;
    /// ForceTarget clears it.
    /// </summary>
    public bool canRoam = false;
    public float roamtimer = 20.0f;
    float _roamtimer = 0.0f;

    /// <summary>
    /// When set, ActionWalk never drops a target because of a blocked line of sight.
    /// </summary>
    public bool neverLooseTarget = false;

    /// <summary>
    /// Remaining stagger time, counted down by aiTickRate in ActionStagger.
    /// </summary>
    float actionTimer = 0;

    public ParticleSystem bloodParticleSystem;

    /// <summary>
    /// Set for two seconds by StaggerDelay after a stagger, so hits in that window cannot start
    /// another one.
    /// </summary>
    bool staggerDisabled = false;

    public Color floatingTextColorHealth;

    /// <summary>
    /// Records the spawn point; InitAwake and OnEnable overwrite it again.
    /// </summary>
    void Start()
    {
        onEnablePosition = transform.position;
    }

    /// <summary>
    /// Original texture of the active model, restored after the damage blink and on enable.
    /// </summary>
    Texture modelTex;
	/// <summary>
	/// Unit direction from the zombie to its target; destinations are placed 1.5 units short of the
	/// target along it.
	/// </summary>
	Vector3 targetVector;

    [EventRef]
    public string FMODEvent_Zombie_TakeDamage;
    /// <summary>
    /// Each sound instance is created once in InitAwake and released in OnDestroy.
    /// </summary>
    FMOD.Studio.EventInstance FMODEventInstance_Zombie_TakeDamage;

    [EventRef]
    public string FMODEvent_Zombie_Roam;
    FMOD.Studio.EventInstance FMODEventInstance_Zombie_Roam;

    [EventRef]
    public string FMODEvent_Zombie_Attack;
    FMOD.Studio.EventInstance FMODEventInstance_Zombie_Attack;

    public GameObject stunStatusObject;

    /// <summary>
    /// Built in InitAwake from three layers. The player, buildings, NPCs and items can only be
    /// found by FindNewTarget and AlertEveryoneAround if their colliders are on one of them.
    /// </summary>
    int buildingLayerMask;

    public GameObject fakeShadow;

    private Vector3 attackBuildingPos;

    /// <summary>
    /// Snaps the zombie onto the navmesh, resolves the game manager, picks the skin and variation,
    /// creates the sound instances and fills the loot table.
    /// </summary>
    protected override void InitAwake()
    {
        base.InitAwake();
        translations = GetComponent<BIItemCollectionTranslations>();
        defaultHealth = parameters.health;
        onEnablePosition = transform.position;
        UnityEngine.AI.NavMeshHit hit;
        // Searches up to 500 units for the nearest navmesh point and only enables the agent when
        // one is found.
        if (UnityEngine.AI.NavMesh.SamplePosition(gameObject.transform.position, out hit, 500.0f, UnityEngine.AI.NavMesh.AllAreas))
        {
            gameObject.transform.position = hit.position;
            agent.enabled = true;
        }
        // GameObject.Find returns null when no object has that name, and the following
        // GetComponent call then throws.
        CGameManager.manager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
        isAlarmed = false;
        _roamtimer = roamtimer;

        if (randomSkinOnAwake)
        {
            // The integer Random.Range excludes its upper bound, so the type is always a valid
            // index into graphicModels.
            parameters.type = UnityEngine.Random.Range(0, graphicModels.Length);
        }
        // An out-of-range type leaves modelTex null, and the later texture swaps are skipped by
        // the same bound check.
        if (parameters.type < graphicModels.Length)
        {
            modelTex = graphicModels[parameters.type].GetComponent<Renderer>().material.mainTexture;
        }

        // Hides every variation and shows only the selected one; an index past the end leaves the
        // prefab's own setup untouched.
        if (graphicModelVariations.Count > parameters.intVarible01)
        {
            foreach (GameObject g in graphicModelVariations)
            {
                g.SetActive(false);
            }
            graphicModelVariations[parameters.intVarible01].SetActive(true);
        }

        agent.speed = moveSpeed;

        buildingLayerMask = LayerMask.GetMask(new string[] { "Building", "Attackable", "PickableItems" });

        FMODEventInstance_Zombie_TakeDamage = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_Zombie_TakeDamage);
        FMODEventInstance_Zombie_Roam = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_Zombie_Roam);
        FMODEventInstance_Zombie_Attack = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_Zombie_Attack);

        // Every entry gets its own BIItem copy of the catalogue item, so later changes to counts
        // do not touch the shared catalogue entry.
        foreach (CAILootTable item in lootTable)
        {
            BIItem _item = new BIItem();
            _item.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(item.itemID));
            item.item = _item;
        }

        // Appends one more entry with a 100 percent chance. InitAwake adds it each time it runs.
        if (canDropDiamonds)
        {
            BIItem _item = new BIItem();
            _item.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(801));
            lootTable.Add(new CAILootTable() { item = _item, count = UnityEngine.Random.Range(minDropDiamonds, maxDropDiamonds), dropChance = 100 });
        }
    }
    /// <summary>
    /// Death and stagger take precedence over all movement; after those checks the agent is
    /// re-enabled before any navmesh query.
    /// </summary>
    protected override EAIActions ActionIdle()
    {
        if (isDead)
        {
            return EAIActions.death;
        }
        if (isStaggered)
        {
            return EAIActions.stagger;
        }

        if (!agent.enabled)
            agent.enabled = true;

        // Off the navmesh within 30 units of the player, the zombie asks the world to rebuild
        // navigation and waits. Every branch below also needs isOnNavMesh to move.
        if (!agent.isOnNavMesh && Vector3.Distance(transform.position, player.transform.position) < 30)
        {
            CGameManager.manager.world.UpdateNavigation();
            return EAIActions.idle;
        }

        // An alarmed zombie that already has a target keeps chasing it without rescanning and
        // re-aims at its current position every idle tick.
        if (isAlarmed && currentTarget && agent.isOnNavMesh)
        {
            agent.isStopped = false;
            animController.SetBool("IsMoving", true);
            animController.SetFloat("MoveSpeed", 0.5f);
            currentTargetVec = currentTarget.transform.position;
            if (CGameManager.manager.dayNightCycle && CGameManager.manager.dayNightCycle.IsNight())
            {
                agent.speed = moveSpeed * 1.5f;
            }
            else
            {
                agent.speed = moveSpeed;
            }
            targetVector = currentTarget.transform.position - transform.position;
            targetVector.Normalize();

            // Aims 1.5 units short along the line to the target; a target 10 units due east puts
            // the destination 8.5 units east.
            agent.SetDestination(currentTarget.transform.position - targetVector * 1.5f);
            return EAIActions.walk;
		}

        if (canRoam)
        {
            // The roam countdown advances only while roaming is allowed and reaches this line only
            // when the zombie is not already chasing.
            _roamtimer -= aiTickRate;
        }

        // The 30-unit scan returns true only when it ends with a target different from the one
        // held on entry.
        if (FindNewTarget(30f) && agent.isOnNavMesh)
        {
            agent.isStopped = false;
            animController.SetBool("IsMoving", true);
            animController.SetFloat("MoveSpeed", 0.5f);
            currentTargetVec = currentTarget.transform.position;
            if (CGameManager.manager.dayNightCycle && CGameManager.manager.dayNightCycle.IsNight())
            {
                agent.speed = moveSpeed * 1.5f;
            }
            else
            {
                agent.speed = moveSpeed;
            }

            targetVector = currentTarget.transform.position - transform.position;
            targetVector.Normalize();

            agent.SetDestination(currentTarget.transform.position - targetVector * 1.5f);

            return EAIActions.walk;
        }
        else if (canRoam)
        {
            if (_roamtimer < 0.0f && agent.isOnNavMesh)//отправить зомби к случайной точке
            {
                // The 20-unit scan with anyTarget may also pick a pickable item or a creature,
                // each at a one-in-five chance.
                if (FindNewTarget(20f, false, true))
                {
                    agent.isStopped = false;
                    animController.SetBool("IsMoving", true);
                    animController.SetFloat("MoveSpeed", 0.5f);
                    currentTargetVec = currentTarget.transform.position;
                    if (CGameManager.manager.dayNightCycle && CGameManager.manager.dayNightCycle.IsNight())
                    {
                        agent.speed = moveSpeed * 1.5f;
                    }
                    else
                    {
                        agent.speed = moveSpeed;
                    }

                    targetVector = currentTarget.transform.position - transform.position;
                    targetVector.Normalize();

                    agent.SetDestination(currentTarget.transform.position - targetVector * 1.5f);

                    return EAIActions.walk;
                }
                else
                {
					// Nothing found: the timer restarts and the zombie walks to a random point up
					// to 8 units from its anchor on x and z, 1 unit higher, stopping 1.5 units
					// short.
					_roamtimer = roamtimer;

					agent.isStopped = false;
					animController.SetBool("IsMoving", true);
					animController.SetFloat("MoveSpeed", 0.5f);
					currentTargetVec = onEnablePosition + new Vector3(UnityEngine.Random.Range(-8f, 8f), 1, UnityEngine.Random.Range(-8f, 8f));
					if (CGameManager.manager.dayNightCycle && CGameManager.manager.dayNightCycle.IsNight())
					{
						agent.speed = moveSpeed * 1.5f;
					}
					else
					{
						agent.speed = moveSpeed;
					}
					targetVector = currentTargetVec - transform.position;
					targetVector.Normalize();

                    agent.SetDestination(currentTargetVec - targetVector * 1.5f);

                    return EAIActions.walk;
                }
			}
        }

        return EAIActions.idle;
    }

    /// <summary>
    /// Runs each tick while moving. It switches to a better target, begins eating or attacking in
    /// reach, drops a target that stays hidden, breaks through buildings when the path fails, and
    /// otherwise keeps the path fresh until arrival.
    /// </summary>
    protected override EAIActions ActionWalk()
    {
        // Decremented before any early return, so the periodic path rebuild keeps time even when
        // this tick leaves the walk state.
        rebuildPathTimer -= aiTickRate;
        animController.SetFloat("MoveSpeed", agent.velocity.magnitude);
        if (isDead)
        {
            return EAIActions.death;
        }
        if (isStaggered)
        {
            return EAIActions.stagger;
        }

        // Rescans every tick at 20 units so a higher-priority target found mid-walk replaces the
        // current one at once.
        if (FindNewTarget(20f))//активно ищем что переключиться на более приоритетную цель
        {
            agent.isStopped = false;
            animController.SetBool("IsMoving", true);
            animController.SetFloat("MoveSpeed", 0.5f);
            currentTargetVec = currentTarget.transform.position;
            if (CGameManager.manager.dayNightCycle && CGameManager.manager.dayNightCycle.IsNight())
            {
                agent.speed = moveSpeed * 1.5f;
            }
            else
            {
                agent.speed = moveSpeed;
            }
            targetVector = currentTarget.transform.position - transform.position;
            targetVector.Normalize();

            agent.SetDestination(currentTarget.transform.position - targetVector * 1.5f);

            return EAIActions.walk;
        }

        if (CanAttackTarget())
        {
            // Items are eaten rather than attacked; the zombie turns to face the item on the
            // horizontal plane only.
            if (currentTarget.CompareTag("PickableItem"))
            {
                animController.SetBool("IsMoving", false);
                animController.SetFloat("MoveSpeed", 0);
                Vector3 lookHere = currentTarget.transform.position;
                lookHere.y = transform.position.y;
                transform.LookAt(lookHere);
                animController.SetBool("Eat", true);
                return EAIActions.eat;
            }
            else
            {
                agent.isStopped = true;
                animController.SetBool("IsMoving", false);
                animController.SetFloat("MoveSpeed", 0);
                Vector3 lookHere = currentTarget.transform.position;
                lookHere.y = transform.position.y;
                transform.LookAt(lookHere);
                return EAIActions.attack;
            }
        }
        else// потеря цели по условиям
        {
            // checkLinecast is true only when the target is over 5 units away and something on
            // collideMask blocks the line, so close targets never count against the zombie.
            if (!neverLooseTarget && looseAfterChecksCount > 0 && currentTarget != null && checkLinecast(transform.position, currentTarget.transform.position))
            {
                _looseAfterChecksCount--;
                if (_looseAfterChecksCount < 0)
                {
                    // Clears the alarm, restores the counter and stops the agent before idling;
                    // isActiveAndEnabled guards the stop because setting isStopped on an inactive
                    // agent is an error.
                    if (isAlarmed && CGameManager.manager.dayNightCycle)
                    {
                        CGameManager.manager.dayNightCycle.EnemyDespotted();
                    }
                    isAlarmed = false;
                    _looseAfterChecksCount = looseAfterChecksCount;
                    currentTarget = null;
                    if (agent.isActiveAndEnabled)
                        agent.isStopped = true;
                    animController.SetBool("IsMoving", false);
                    animController.SetFloat("MoveSpeed", 0);
                    return EAIActions.idle;
                }
            }

            // With an invalid or partial path, or a disabled agent, it looks only for buildings
            // within 5 units, so a zombie blocked by walls attacks what is at hand.
            if (agent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathInvalid || agent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathPartial || !agent.enabled)
            {
                agent.enabled = true;
                if (FindNewTarget(5, true))//если куда-то не сможем дойти, то атакуем то что стоим у порога
                {
                    if (agent.isActiveAndEnabled)
                        agent.isStopped = false;
                    animController.SetBool("IsMoving", true);
                    animController.SetFloat("MoveSpeed", 0.5f);
                    if (CGameManager.manager.dayNightCycle && CGameManager.manager.dayNightCycle.IsNight())
                    {
                        agent.speed = moveSpeed * 1.5f;
                    }
                    else
                    {
                        agent.speed = moveSpeed;
                    }

                    if (agent.isActiveAndEnabled)
                    {
                        targetVector = currentTarget.transform.position - transform.position;
                        targetVector.Normalize();

                        agent.SetDestination(currentTarget.transform.position - targetVector * 1.5f);
                    }

                    return EAIActions.walk;
                }
                else
                {
                    return EAIActions.idle;
                }

            }
            else
            {
                // Above 0.02 the agent counts as moving and the animator gets the real speed;
                // below that the destination is re-issued.
                if (agent.velocity.magnitude > 0.02f)
                {
                    animController.SetFloat("MoveSpeed", agent.velocity.magnitude);
                    animController.SetBool("IsMoving", true);
                }
                else// когда свежесозданный зомби стоит на месте (актуально где-то внутри террейна)
                {
                    if (currentTarget == null)
                    {
                        Vector3 lookHere = currentTargetVec;
                        lookHere.y = transform.position.y;
                        agent.SetDestination(currentTargetVec);
                    }
                    else
                    {
                        Vector3 lookHere = currentTarget.transform.position;
                        lookHere.y = transform.position.y;

                        agent.SetDestination(currentTarget.transform.position);
                        // Zeroing the timer does not pass the strict below-zero test on this tick;
                        // the next tick subtracts aiTickRate and the rebuild runs then.
                        rebuildPathTimer = 0;//вынудительно вызываем пересчет пути
                    }
                }
                // Periodic rebuild: re-issues the destination 1.5 units short of the target, or of
                // currentTargetVec with no target, so a removed or moved goal is re-routed.
                if (rebuildPathTimer < 0)
                {
                    //перестроение пути до дома если он удален
                    rebuildPathTimer = rebuildPathTime;
                    if (currentTarget == null)
                    {
                        targetVector = currentTargetVec - transform.position;
                        targetVector.Normalize();

                        agent.SetDestination(currentTargetVec - targetVector * 1.5f);
                    }
                    else
                    {
                        targetVector = currentTarget.transform.position - transform.position;
                        targetVector.Normalize();

                        agent.SetDestination(currentTarget.transform.position - targetVector * 1.5f);
                    }
                }

                // Distance is measured to currentTargetVec, the point stored when the target was
                // chosen, not to the target's present position.
                if (Vector3.Distance(currentTargetVec, transform.position) < attackDistance)
                {
                    // Arrived next to the player with a complete path but a building in the line
                    // of sight: attack a building within 5 units, or stop.
                    if (currentTarget == player && CheckCollisionsBetweenPlayer() && agent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete)
                    {
                        if (FindNewTarget(5, true))//если куда-то не сможем дойти, то атакуем то что стоим у порога
                        {
                            if (agent.isActiveAndEnabled)
                                agent.isStopped = false;
                            animController.SetBool("IsMoving", true);
                            animController.SetFloat("MoveSpeed", 0.5f);
                            if (CGameManager.manager.dayNightCycle && CGameManager.manager.dayNightCycle.IsNight())
                            {
                                agent.speed = moveSpeed * 1.5f;
                            }
                            else
                            {
                                agent.speed = moveSpeed;
                            }

                            if (agent.isActiveAndEnabled)
                            {
                                targetVector = currentTarget.transform.position - transform.position;
                                targetVector.Normalize();

                                agent.SetDestination(currentTarget.transform.position - targetVector * 1.5f);
                            }

                            return EAIActions.walk;
                        }
                        else
                        {
                            agent.isStopped = true;
                            animController.SetBool("IsMoving", false);
                            animController.SetFloat("MoveSpeed", 0);
                            return EAIActions.idle;
                        }
                    }
                    else if (Vector3.Distance(currentTargetVec, transform.position) < attackDistance)
                    {
                        agent.isStopped = true;
                        animController.SetBool("IsMoving", false);
                        animController.SetFloat("MoveSpeed", 0);
                        return EAIActions.idle;
                    }
                }
                else if (agent.remainingDistance == 0)
                {
                    agent.isStopped = true;
                    animController.SetBool("IsMoving", false);
                    animController.SetFloat("MoveSpeed", 0);
                    return EAIActions.idle;
                }
                return EAIActions.walk;
            }
        }
    }
    /// <summary>
    /// Starts one attack when nothing is in progress and the target is in reach; the damage itself
    /// is delayed inside SendDamage.
    /// </summary>
    protected override EAIActions ActionAttack()
    {
        if (isDead)
        {
            return EAIActions.death;
        }
        if (isStaggered)
        {
            return EAIActions.stagger;
        }

        stunStatusObject.SetActive(false);

        // isAttacking stays true until SendDamage finishes, and while it is true this step only
        // reports the attack state.
        if (!isAttacking)
        {
            if (CanAttackTarget())
            {
                isAttacking = true;
                agent.isStopped = true;
                animController.SetTrigger("Attack");
                animController.SetBool("IsMoving", false);
                animController.SetFloat("MoveSpeed", 0f);

                CWorldObjectBase worldObject = currentTarget.GetComponent<CWorldObjectBase>();
                Vector3 lookHere;
                if (worldObject)
                {
                    // Faces the target's attack point, an offset rotated with the target, instead
                    // of its pivot when the target is a world object.
                    lookHere = currentTarget.transform.position + currentTarget.transform.rotation * worldObject.attackPoint;
                }
                else
                    lookHere = currentTarget.transform.position;

                lookHere.y = (transform.position.y);
                transform.LookAt(lookHere);
                // Returns idle right after starting the coroutine; SendDamage repeats the range
                // and stagger checks before the blow lands.
                StartCoroutine(SendDamage(attackDamage));
                return EAIActions.idle; 
            }
        }
        else
        {
            return EAIActions.attack;
        }
        return EAIActions.idle;
    }

    /// <summary>
    /// While health is zero or below, counts down ticksToAutoDestroyDone; at zero the body either
    /// sinks and is hidden or its models are hidden at once. Positive health sends the zombie back
    /// to idle.
    /// </summary>
    protected override EAIActions ActionDeath()
    {
        if (parameters.health <= 0)
        {
            ticksToAutoDestroyDone--;
            if (ticksToAutoDestroyDone <= 0)
            {
                ticksToAutoDestroyDone = -1;
                if (parameters.destroyNeeded)
                    StartCoroutine(DeathDestroyCoroutine(2f));
                else
                {
                    foreach (GameObject g in graphicModels)
                    {
                        g.SetActive(false);
                    }
                }
            }
            return EAIActions.death;
        }
        else
            return EAIActions.idle;
    }

    /// <summary>
    /// Moves the body down by Time.deltaTime on each of 200 frames, about 3.3 units at 60 frames
    /// per second, then waits timer seconds and hides every model; the GameObject itself stays.
    /// </summary>
    IEnumerator DeathDestroyCoroutine(float timer)
    {
        int move = 0;
        while (move < 200)
        {
            yield return new WaitForEndOfFrame();
            transform.position += Vector3.down * Time.deltaTime;
            move++;
        }
        yield return new WaitForSeconds(timer);
        foreach (GameObject g in graphicModels)
        {
            g.SetActive(false);
        }
    }

    /// <summary>
    /// Counts the stagger time down by aiTickRate per tick; the stun marker is hidden once it drops
    /// below zero.
    /// </summary>
    protected override EAIActions ActionStagger()
    {
        if (actionTimer < 0)
        {
            isStaggered = false;
            stunStatusObject.SetActive(false);
            return EAIActions.idle;
        }
        else
        {
            actionTimer -= aiTickRate;
            return EAIActions.stagger;
        }
    }

    protected override EAIActions ActionEat()
    {
        // Uses frame time rather than aiTickRate, so eating length depends on the frame rate seen
        // on the tick.
        eatTimer += (Time.deltaTime * 100f);
        if (eatTimer > eatTime)
        {
            eatTimer = 0;
            animController.SetBool("Eat", false);
            // Finishing a meal clears the target and sets the stored point to the current
            // position, so the walk arrival test is met immediately.
            currentTarget = null;
            currentTargetVec = transform.position;
            return EAIActions.idle;
        }
        else
        {
            return EAIActions.eat;
        }
    }

    /// <summary>
    /// True only when the target exists, is not a dead world object, has no blocking building in
    /// the line and is within attackDistance. A dead target is cleared here as a side effect.
    /// </summary>
    private bool CanAttackTarget()
    {
        if (currentTarget == null)
        {
            return false;
        }
        else
        {
            CWorldObjectBase worldObject = currentTarget.GetComponent<CWorldObjectBase>();

            if (worldObject && worldObject.parameters.health <= 0)
            {
                currentTarget = null;
                return false;
            }
            if (CheckCollisionsBetweenTarget())
            {
                return false;
            }
            else if (Vector3.Distance(currentTarget.transform.position, transform.position) < attackDistance)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Targets on one of the building-mask layers skip the check: if the target's layer is in the
    /// mask, OR-ing its bit leaves the mask unchanged and the test returns false.
    /// </summary>
    public bool CheckCollisionsBetweenTarget()//проверка что между целью и зомби не будет объекта с тегом building
    {
        if (buildingLayerMask == (buildingLayerMask | (1 << currentTarget.layer)))
        {
            return false;
        }

        RaycastHit hit;

        // The line runs 1 unit above both pivots against targetBuildingsMask, ignoring triggers;
        // hit.transform stays null when nothing is hit.
        Physics.Linecast(currentTarget.transform.position + Vector3.up*1, transform.position + Vector3.up * 1, out hit, targetBuildingsMask, QueryTriggerInteraction.Ignore);

        if (hit.transform)
        {
            return true;
        }
        else return false;
    }
    /// <summary>
    /// Tests the line from the player to the zombie, whatever the current target is, against the
    /// building mask; it only needs some target to be set.
    /// </summary>
    public bool CheckCollisionsBetweenPlayer()//проверка что между игроком и зомби не будет объекта с тегом building
    {
        if (!currentTarget)
            return false;

        RaycastHit hit;

        Physics.Linecast(player.transform.position + Vector3.up * 1, transform.position + Vector3.up * 1, out hit, buildingLayerMask, QueryTriggerInteraction.Ignore);

        if (hit.transform)
        {
            return true;
        }
        else return false;
    }
    /// <summary>
    /// Returns true only when currentTarget ends non-null and differs from the target held on
    /// entry; finding the same target again returns false. By day the multiplier doubles the noise
    /// thresholds below and halves the loud-noise radius, for example running needs noise over 6
    /// instead of 3.
    /// </summary>
    private bool FindNewTarget(float range, bool onlyBuildings = false, bool anyTarget = false)//анализ получаемой информации по радиусу обзора range,bool - активной атаки по цели,false - атаки по обстоятельствам
    {
        GameObject lastTarget = this.currentTarget;
        Collider[] nearbyConstructures = Physics.OverlapSphere(transform.position, range, buildingLayerMask);
        float nearestBuilding = 0;
        int timeOfDayMultiplier = 1;
        bool isNight = CGameManager.manager.dayNightCycle && CGameManager.manager.dayNightCycle.IsNight();
        if (CGameManager.manager.dayNightCycle && !isNight)
        {
            timeOfDayMultiplier = 2;
        }
        // Once the player is seen this drops to 0, after which a building can replace the target
        // only when none is held.
        float lastTargetLikeDistance = 9999;//приоритету цели определится через ее отдаленность
        for (int i = 0; i < nearbyConstructures.Length; i++)
        {
            if (!onlyBuildings && nearbyConstructures[i].CompareTag("Player"))
            {
                lastTargetLikeDistance = 0;

                // An alarmed zombie with a clear line locks onto the player unless it is night and
                // dayNightCycle.lightNearby is set.
                if (isAlarmed)
                {
                    if (!isNight || !CGameManager.manager.dayNightCycle.lightNearby)
                    {
                        if (!CheckCollisionsBetweenPlayer())
                        {
                            if (!isAlarmed && CGameManager.manager.dayNightCycle)
                            {
                                CGameManager.manager.dayNightCycle.EnemySpotted();
                            }
                            isAlarmed = true;
                            currentTarget = nearbyConstructures[i].gameObject;
                            if (lastTarget != currentTarget)
                            {
                                return true;
                            }
                            continue;
                        }
                    }
                }
                // Movement noise: clear line, noise above 3 × multiplier, player speed at least 5,
                // and inside the narrow cone.
                if (!CheckCollisionsBetweenPlayer() && playerInteraction.noiseLevel > (3 * timeOfDayMultiplier) && playerInteraction.moveSpeedCurrent >= 5.0f && CheckIfObjectIsInViewCone(false, nearbyConstructures[i].gameObject)) //шум движения
                {
                    if (!isNight || !CGameManager.manager.dayNightCycle.lightNearby)
                    {
                        if (!isAlarmed && CGameManager.manager.dayNightCycle)
                        {
                            CGameManager.manager.dayNightCycle.EnemySpotted();
                        }
                        isAlarmed = true;
                        currentTarget = nearbyConstructures[i].gameObject;
                        _looseAfterChecksCount = looseAfterChecksCount;
                        // The integer roll gives 0 to 9, so the roam sound starts on 6 to 9, four
                        // times in ten.
                        if (UnityEngine.Random.Range(0, 10) > 5)
                        {
                            FMODEventInstance_Zombie_Roam.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                            FMODEventInstance_Zombie_Roam.start();
                        }
                        if (lastTarget != currentTarget)
                        {
                            return true;
                        }
                        continue;
                    }
                }
                // Shouting: clear line, noise above 5 × multiplier, inside the wide cone.
                if (!CheckCollisionsBetweenPlayer() && playerInteraction.noiseLevel > (5 * timeOfDayMultiplier) && CheckIfObjectIsInViewCone(true, nearbyConstructures[i].gameObject)) //кричать
                {
                    if (!isNight || !CGameManager.manager.dayNightCycle.lightNearby)
                    {
                        if (!isAlarmed && CGameManager.manager.dayNightCycle)
                        {
                            CGameManager.manager.dayNightCycle.EnemySpotted();
                        }
                        isAlarmed = true;
                        currentTarget = nearbyConstructures[i].gameObject;
                        _looseAfterChecksCount = looseAfterChecksCount;
                        if (UnityEngine.Random.Range(0, 10) > 5)
                        {
                            FMODEventInstance_Zombie_Roam.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                            FMODEventInstance_Zombie_Roam.start();
                        }
                        if (lastTarget != currentTarget)
                        {
                            return true;
                        }
                        continue;
                    }
                }
                // Loud noise near by: at least 7 × multiplier within 20 / multiplier units, 10 by
                // day. This case and the two after it ignore line of sight and light.
                if (playerInteraction.noiseLevel >= (7 * timeOfDayMultiplier) && DistanceToPlayer() < (20f/timeOfDayMultiplier))
                {
                    if (!isAlarmed && CGameManager.manager.dayNightCycle)
                    {
                        CGameManager.manager.dayNightCycle.EnemySpotted();
                    }
                    isAlarmed = true;
                    currentTarget = nearbyConstructures[i].gameObject;
                    _looseAfterChecksCount = looseAfterChecksCount;
                    if (UnityEngine.Random.Range(0, 10) > 5)
                    {
                        FMODEventInstance_Zombie_Roam.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                        FMODEventInstance_Zombie_Roam.start();
                    }
                    if (lastTarget != currentTarget)
                    {
                        return true;
                    }
                }
                else
                if (playerInteraction.noiseLevel > (14 * timeOfDayMultiplier))
                {
                    if (!isAlarmed && CGameManager.manager.dayNightCycle)
                    {
                        CGameManager.manager.dayNightCycle.EnemySpotted();
                    }
                    isAlarmed = true;
                    currentTarget = nearbyConstructures[i].gameObject;
                    _looseAfterChecksCount = looseAfterChecksCount;
                    if (UnityEngine.Random.Range(0, 10) > 5)
                    {
                        FMODEventInstance_Zombie_Roam.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                        FMODEventInstance_Zombie_Roam.start();
                    }
                    if (lastTarget != currentTarget)
                    {
                        return true;
                    }
                }
                else
                if (DistanceToPlayer() < 1.5f)//близко к игроку - фоллбэк к предыдущему
                {
                    if (!isAlarmed && CGameManager.manager.dayNightCycle)
                    {
                        CGameManager.manager.dayNightCycle.EnemySpotted();
                    }
                    isAlarmed = true;

                    currentTarget = nearbyConstructures[i].gameObject;
                    _looseAfterChecksCount = looseAfterChecksCount;
                    if (UnityEngine.Random.Range(0, 10) > 5)
                    {
                        FMODEventInstance_Zombie_Roam.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                        FMODEventInstance_Zombie_Roam.start();
                    }
                    if (lastTarget != currentTarget)
                    {
                        return true;
                    }
                }
            }
            else
            if (
                (onlyBuildings && nearbyConstructures[i].gameObject.CompareTag("BuildableItem")) 
                || (CheckCollisionsBetweenPlayer() && isAlarmed && nearbyConstructures[i].gameObject.CompareTag("BuildableItem"))
                )
            {
                CWorldObjectBase wObject = nearbyConstructures[i].gameObject.GetComponent<CWorldObjectBase>();

                if (wObject)
                {
                    // Distance is judged to the building's attack point, rotated with the
                    // building, rather than to its pivot.
                    attackBuildingPos = nearbyConstructures[i].transform.position + nearbyConstructures[i].transform.rotation * wObject.attackPoint;
                }
                else
                    attackBuildingPos = nearbyConstructures[i].transform.position;

                if (!currentTarget || lastTargetLikeDistance > Vector3.Distance(transform.position, attackBuildingPos))
                {
                    lastTargetLikeDistance = Vector3.Distance(transform.position, attackBuildingPos);

                    if (wObject && wObject.parameters.health > 0)
                    
                    {
                        if (nearestBuilding == 0 || Vector3.Distance(attackBuildingPos, transform.position) < nearestBuilding)// ведет к ближайший объект
                        {
                            // A building replaces the target only when the zombie was chasing the
                            // player on entry, so it never pulls the zombie off another target.
                            if (lastTarget == player)// объект не приоритетнее игрока
                            {
                                currentTarget = nearbyConstructures[i].gameObject;
                                nearestBuilding = Vector3.Distance(nearbyConstructures[i].transform.position, transform.position);
                            }
                        }
                    }
                }
            }
            else if (nearbyConstructures[i].CompareTag("NPC"))
            {
                if (isAlarmed || CheckIfObjectIsInViewCone(true, nearbyConstructures[i].gameObject))
                {
                    CAIBase NPCObject = nearbyConstructures[i].gameObject.GetComponent<CAIBase>();

                    if (NPCObject && NPCObject.parameters.health > 0)
                    {
                        currentTarget = nearbyConstructures[i].gameObject;
                        _looseAfterChecksCount = looseAfterChecksCount;
                    }
                }
            }
        }

        if (currentTarget && lastTarget != currentTarget)
        {
            return true;
        }
        // With anyTarget, each pickable item and each creature rolls one in five separately; the
        // creature test rolls again after a failed item roll.
        if (anyTarget)
        {
            for (int i = 0; i < nearbyConstructures.Length; i++)
            {
                if (!onlyBuildings && UnityEngine.Random.Range(0, 5) == 0 && nearbyConstructures[i].CompareTag("PickableItem"))
                {
                    currentTarget = nearbyConstructures[i].gameObject;
                    if (lastTarget != currentTarget)
                    {
                        return true;
                    }
                }
                else
                if (!onlyBuildings && UnityEngine.Random.Range(0, 5) == 0 && nearbyConstructures[i].CompareTag("Creature"))
                {
                    currentTarget = nearbyConstructures[i].gameObject;
                    if (lastTarget != currentTarget)
                    {
                        return true;
                    }
                }
            }
        }
        // The final check also requires the target to be active in the hierarchy.
        if (currentTarget != null && currentTarget.activeInHierarchy && lastTarget != currentTarget)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same-side test: both cross products point the same way when p1 and p2 lie on the same side
    /// of line ab; zero counts as the same side, so points on the edge pass.
    /// </summary>
    bool TriangleSameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
    {
        Vector3 cp1 = Vector3.Cross(b - a, p1 - a);
        Vector3 cp2 = Vector3.Cross(b - a, p2 - a);
        if (Vector3.Dot(cp1, cp2) >= 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Inside when p lies on each vertex's side of the opposite edge, for all three edges.
    /// </summary>
    bool PointInTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
    {
        if (TriangleSameSide(p, a, b, c) && TriangleSameSide(p, b, a, c) && TriangleSameSide(p, c, a, b))
        {
            return true;
        }
        return false;
    }

    float DistanceToPlayer()
    {
        return Vector3.Distance(transform.position, player.transform.position);
    }

    /// <summary>
    /// Apex at the zombie, far corners viewDistance ahead plus or minus the rotated offset; with
    /// viewDistance 12 and an offset of 6 sideways the cone opens about 26.6 degrees to each side.
    /// </summary>
    bool CheckIfObjectIsInViewCone(bool isWide, GameObject obj)
    {
        if (isWide)
        {
            if (PointInTriangle
                (
                    obj.transform.position, 
                    transform.position, 
                    transform.position + ((transform.forward) * viewDistance) + transform.rotation * ViewConeWide, 
                    transform.position + ((transform.forward) * viewDistance) - transform.rotation * ViewConeWide
                )
            )
            {
                return true;
            }
        }
        else
        {
            if (PointInTriangle
                (
                    obj.transform.position,
                    transform.position,
                    transform.position + ((transform.forward) * viewDistance) + transform.rotation * ViewConeSmall,
                    transform.position + ((transform.forward) * viewDistance) - transform.rotation * ViewConeSmall
                )
            )
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Editor-only debug lines for the current target and both view triangles, drawn when the
    /// object is selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (currentTarget && parameters.health > 0)
        {
            Debug.DrawLine(transform.position + Vector3.up, currentTarget.transform.position + Vector3.up, Color.green);
        }
        Debug.DrawLine(transform.position, transform.position + ((transform.forward) * viewDistance) + transform.rotation * ViewConeSmall);
        Debug.DrawLine(transform.position, transform.position + ((transform.forward) * viewDistance) - transform.rotation * ViewConeSmall);
        Debug.DrawLine(transform.position + ((transform.forward) * viewDistance) + transform.rotation * ViewConeSmall, transform.position + ((transform.forward) * viewDistance) + transform.rotation * ViewConeSmall);

        Debug.DrawLine(transform.position, transform.position + ((transform.forward) * viewDistance) + transform.rotation * ViewConeWide);
        Debug.DrawLine(transform.position, transform.position + ((transform.forward) * viewDistance) - transform.rotation * ViewConeWide);
        Debug.DrawLine(transform.position + ((transform.forward) * viewDistance) + transform.rotation * ViewConeWide, transform.position + ((transform.forward) * viewDistance) + transform.rotation * ViewConeWide);
    }
    
    /// <summary>
    /// Timeline of one attack: 0.5 s wind-up, attack sound, 0.2 s more, then the hit if the target
    /// is still in reach, the zombie is not staggered and still alive, then attackDelayTime before
    /// another attack may start.
    /// </summary>
    IEnumerator SendDamage(float damage)//таймер атаки
    {
        isAttacking = true;

        yield return new WaitForSeconds(0.5f);

        FMODEventInstance_Zombie_Attack.set3DAttributes(RuntimeUtils.To3DAttributes(this.gameObject));
        FMODEventInstance_Zombie_Attack.start();

        yield return new WaitForSeconds(0.2f);

        if (currentTarget != null && !isStaggered && Vector3.Distance(currentTarget.transform.position, this.transform.position) < attackDistance && parameters.health > 0)
        {
            // SendMessage with default options reports an error when the target has no TakeDamage
            // receiver.
            currentTarget.SendMessage("TakeDamage", new CDamage(damage, gameObject));
        }

        yield return new WaitForSeconds(attackDelayTime);
        isAttacking = false;
    }

    /// <summary>
    /// True when something on collideMask lies between the points. Pairs under 5 units apart always
    /// pass, and the tested segment is trimmed by 1.5 at each end, so points 10 apart test the
    /// middle 7 units.
    /// </summary>
    private bool checkLinecast(Vector3 from, Vector3 to)
    {
        if (Vector3.Distance(from, to) < 5)
        {
            return false;
        }
        Vector3 direction = from - to;
        direction.Normalize();

        Debug.DrawLine(from - direction * 1.5f, to + direction * 1.5f, Color.red);

        RaycastHit hit;

        if (Physics.Linecast(from - direction * 1.5f, to + direction * 1.5f, out hit, collideMask, QueryTriggerInteraction.Ignore))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rolls each loot entry on its own and drops the prefab 1.5 units out in a random horizontal
    /// direction and 1.5 up, carrying the entry's count.
    /// </summary>
    public void DropLoot()
    {
        foreach (var item in lootTable)
        {
            if (UnityEngine.Random.Range(0f, 100f) < item.dropChance)
            {
                GameObject obj = Instantiate(item.item.worldRepresentationPrefab);
                Vector3 pos = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), 0, UnityEngine.Random.Range(-0.5f, 0.5f));
                pos.Normalize();
                obj.transform.position = transform.position + pos * 1.5f + Vector3.up * 1.5f;
                CPickableItem cp = obj.GetComponent<CPickableItem>();
                if (cp)
                {
                    cp.itemCount = item.count;
                    cp.item.count = item.count;
                }
            }
        }
    }

    /// <summary>
    /// Ignored once dead. Otherwise it subtracts health, shows feedback, retargets onto a player or
    /// NPC attacker, then branches on CheckHealth into blood, stagger and alerting, or into kill
    /// rewards and loot.
    /// </summary>
    public void TakeDamage(CDamage damage)
    {
		if (isDead) 
		{
			return;
		}
		parameters.health -= damage.damage;

        // The health bar and hit sound appear only for the player's hits and only when the bar
        // component exists.
        if (damage.sender && damage.sender == player && CGameManager.manager.enemyHealthBarShower)
        {
            if (FMODEventInstance_Zombie_TakeDamage.isValid())
            {
                FMODEventInstance_Zombie_TakeDamage.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                FMODEventInstance_Zombie_TakeDamage.start();
            }
            if (translations)
                CGameManager.manager.enemyHealthBarShower.ShowEnemy(translations.GetTranslationNameFor(1), parameters.health, defaultHealth);//имя зомби
            else
                CGameManager.manager.enemyHealthBarShower.ShowEnemy(enemyName, parameters.health, defaultHealth);
        }

        // Floating-text failures are swallowed so damage handling continues.
        try
        {
            FloatingTextController.CreateFloatingText("- " + damage.damage + " ", transform, floatingTextShift, floatingTextColorHealth);
        }
        catch (System.Exception)
        {
        }

        if (damage.sender)
        {
            if (damage.sender == player)
            {
                currentTarget = damage.sender;
                currentTargetVec = damage.sender.transform.position;
                if (!isAlarmed && CGameManager.manager.dayNightCycle)
                {
                    CGameManager.manager.dayNightCycle.EnemySpotted();
                }
                isAlarmed = true;
            }
            else if (damage.sender.CompareTag("NPC"))
            {
                currentTarget = damage.sender;
                currentTargetVec = damage.sender.transform.position;
                if (!isAlarmed && CGameManager.manager.dayNightCycle)
                {
                    CGameManager.manager.dayNightCycle.EnemySpotted();
                }
                isAlarmed = true;
            }
        }
        StartCoroutine(DamageColorBlink());
        // CheckHealth is true while alive; on death it has already switched the zombie to the
        // death state.
        if (CheckHealth())
        {
            if (damage.damage >= aiBloodStartsAt)
            {
                if (bloodParticleSystem)
                {
                    bloodParticleSystem.Play();
                }
            }
            if (damage.damage >= aiStaggerStartsAt && !staggerDisabled)
            {
                animController.SetTrigger("Stagger");
				// Stagger length is the excess over the threshold, counted down in ActionStagger;
				// StaggerDelay then blocks a new stagger for 2 s.
				actionTimer = damage.damage - aiStaggerStartsAt;
				agent.isStopped = true;
                isStaggered = true;
                stunStatusObject.SetActive(true);
                animController.SetBool("IsMoving", false);
                animController.SetFloat("MoveSpeed", 0f);
                StartCoroutine(StaggerDelay(2f));
                if (FMODEventInstance_Zombie_TakeDamage.isValid())
                {
                    FMODEventInstance_Zombie_TakeDamage.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
                    FMODEventInstance_Zombie_TakeDamage.start();
                }
            }
            AlertEveryoneAround();
        }
        else
        {
            // Experience, the quest kill and the kill counter are credited only when the player
            // dealt the final hit.
            if (damage.sender == player)
            {
                if (experienceForKill > 0)
                {
                    try
                    {
                        FloatingTextController.CreateFloatingText("+ " + experienceForKill + " " + CGameManager.manager.translations.GetTranslationNameFor(29)/*"exp."*/, CGameManager.manager.playerObjectTransform, floatingTextShift, CGameManager.manager.colorExperienceRecieved);
                    }
                    catch (System.Exception)
                    {
                    }
                    CGameManager.manager.playerStats.AddExperience(experienceForKill);
                }

                CGameManager.manager.questDataBase.InformKillZombie();
                CGameManager.manager.playerStats.parameters.killedZombies++;
            }

            if (isAlarmed && CGameManager.manager.dayNightCycle)
            {
                CGameManager.manager.dayNightCycle.EnemyDespotted();
            }
            isAlarmed = false;

            // Loot drops at the moment of death, from this zombie's position.
            DropLoot();
            if (fakeShadow)
            {
                fakeShadow.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Marks every AI in twice the view distance as alarmed, NPCs included, but reports
    /// EnemySpotted only for non-NPCs that were not already alarmed.
    /// </summary>
    public void AlertEveryoneAround()
    {
        Collider[] nearbyConstructures = Physics.OverlapSphere(transform.position, viewDistance * 2f, buildingLayerMask);
        for (int i = 0; i < nearbyConstructures.Length; i++)
        {
            CAIBase aiChar = nearbyConstructures[i].gameObject.GetComponent<CAIBase>();
            if (aiChar && !aiChar.CompareTag("NPC") && !aiChar.isAlarmed && CGameManager.manager.dayNightCycle)
            {
                CGameManager.manager.dayNightCycle.EnemySpotted();
            }
            if (aiChar)
            {
                aiChar.isAlarmed = true;
            }
        }
    }
    /// <summary>
    /// When health is zero or below, hides the stun marker, sets the death state and trigger, and
    /// disables the collider and agent so the body stops blocking and moving.
    /// </summary>
    private bool CheckHealth()
    {
        if (parameters.health <= 0)
        {
            stunStatusObject.SetActive(false);
            isDead = true;
            currentAction = EAIActions.death;
            animController.SetTrigger("Death");
            if (collisionObject)
            {
                collisionObject.enabled = false;
            }
            agent.enabled = false;

            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Only the player can be forced; roaming is switched off and both alarm flags are set.
    /// </summary>
    public void ForceTarget(GameObject obj)
    {
        if (obj.CompareTag("Player"))
        {
            canRoam = false;
            if (!isAlarmed && CGameManager.manager.dayNightCycle)
            {
                CGameManager.manager.dayNightCycle.EnemySpotted();
            }
            isAlarmed = true;
            isAlarmedAgainstPlayer = true;
            currentTarget = obj;
            currentTargetVec = obj.transform.position;
        }
    }

    /// <summary>
    /// An alarmed zombie destroyed while alive is reported as despotted; the three sound instances
    /// are released in every case.
    /// </summary>
    private void OnDestroy()
    {
        if (isAlarmed && parameters.health > 0)
        {
            if (CGameManager.manager.dayNightCycle)
            {
                CGameManager.manager.dayNightCycle.EnemyDespotted();
            }
        }
        FMODEventInstance_Zombie_TakeDamage.release();
        FMODEventInstance_Zombie_Roam.release();
        FMODEventInstance_Zombie_Attack.release();
    }

    /// <summary>
    /// Disables the agent and reports a live alarmed zombie as despotted before clearing the alarm.
    /// </summary>
    public override void OnDisable()
    {
        base.OnDisable();
        agent.enabled = false;
        if (isAlarmed && parameters.health > 0)
        {
            if (CGameManager.manager.dayNightCycle)
            {
                CGameManager.manager.dayNightCycle.EnemyDespotted();
            }
        }
        isAlarmed = false;
    }

    /// <summary>
    /// Re-enabling revives the zombie when health is positive or plays the fast death otherwise,
    /// snaps it back to the navmesh, re-rolls the variation, restores the texture and schedules
    /// EnableDelay.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        if (parameters.health > 0)
        {
            if (collisionObject)
            {
                collisionObject.enabled = true;
            }

            isDead = false;
            if (fakeShadow)
            {
                fakeShadow.SetActive(true);
            }
            animController.SetBool("IsMoving", false);
            animController.SetFloat("MoveSpeed", 0f);
        }
        else
        {
            isDead = true;
            currentAction = EAIActions.death;
            animController.SetTrigger("FastDeath");
            if (fakeShadow)
            {
                fakeShadow.SetActive(false);
            }
        }
        UnityEngine.AI.NavMeshHit hit;        
        if (UnityEngine.AI.NavMesh.SamplePosition(gameObject.transform.position, out hit, 500.0f, UnityEngine.AI.NavMesh.AllAreas))
        {
            gameObject.transform.position = hit.position;
        }
        else if (UnityEngine.AI.NavMesh.SamplePosition(gameObject.transform.position, out hit, 500.0f, UnityEngine.AI.NavMesh.AllAreas))
        {
            gameObject.transform.position = hit.position;
        }

        agent.enabled = true;

        if (randomSkinOnAwake)
        {
            // Picks a variation between 0 and Count - 1; an empty list gives 0, and the bound
            // check below then skips the swap.
            parameters.intVarible01 = UnityEngine.Random.Range(0, graphicModelVariations.Count);
        }

        if (graphicModelVariations.Count > parameters.intVarible01)
        {
            foreach (GameObject g in graphicModelVariations)
            {
                g.SetActive(false);
            }
            graphicModelVariations[parameters.intVarible01].SetActive(true);
        }
        stunStatusObject.SetActive(false);

        if (parameters.type < graphicModels.Length)
        { 
            graphicModels[parameters.type].GetComponent<Renderer>().material.mainTexture = modelTex;
        }

        StartCoroutine(EnableDelay(2f));

        onEnablePosition = transform.position;
        // A random start between 0 and roamtimer spreads out when zombies enabled together begin
        // roaming.
        _roamtimer = UnityEngine.Random.Range(0.0f, roamtimer);

        // Armed zombies start alarmed at once.
        if (parameters.armed)
        {
            if (!isAlarmed && CGameManager.manager.dayNightCycle)
            {
                CGameManager.manager.dayNightCycle.EnemySpotted();
            }
            isAlarmed = true;
        }
    }

    /// <summary>
    /// Clears the model's texture for 0.1 s as a hit flash, then restores the cached one.
    /// </summary>
    IEnumerator DamageColorBlink()
    {
        if (graphicModels.Length > parameters.type)
        {
            graphicModels[parameters.type].GetComponent<Renderer>().material.mainTexture = null;
        }
        yield return new WaitForSeconds(0.1f);
        if (graphicModels.Length > parameters.type)
        {
            graphicModels[parameters.type].GetComponent<Renderer>().material.mainTexture = modelTex;
        }
    }

    /// <summary>
    /// After the delay, a living zombie gets its collider and agent back; a dead one is put through
    /// CheckHealth's death handling again.
    /// </summary>
    IEnumerator EnableDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (CheckHealth())
        {
            isDead = false;

            if (collisionObject)
            {
                collisionObject.enabled = true;
            }
            agent.enabled = true;
        }
    }
    /// <summary>
    /// Holds staggerDisabled for the whole delay so hits in that window cannot stagger the zombie
    /// again.
    /// </summary>
    IEnumerator StaggerDelay(float delay)
    {
        staggerDisabled = true;
        yield return new WaitForSeconds(delay);
        staggerDisabled = false;
    }
}
