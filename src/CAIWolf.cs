/*
 * Drives a navmesh enemy through a tick-based state machine: each Action method handles the
 * current state and returns the next one, for idle, walk, attack, eat, stagger and death.
 * ActionIdle and ActionWalk call FindNewTarget, which scans an overlap sphere and weighs the
 * player's noise level, line of sight and two triangular view cones. The chosen target goes into
 * currentTarget, or only the point currentTargetVec while roaming, and the other states read those
 * fields. TakeDamage, also reached through SendMessage from SendDamage, lowers health and can
 * trigger stagger, death, loot and alarm. Changes to isAlarmed are reported to the day-night cycle
 * as EnemySpotted/EnemyDespotted pairs, so every path that clears the flag also reports it.
 */
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;


public class CAIWolf : CAIBase
{
	public float attackDistance = 1.0f;
	public float attackDamage = 20;
	public float moveSpeed = 2.0f;
	public float eatTime = 2.0f;
	public float viewDistance = 12.0f;
	public float rebuildPathTime = 2.0f;
	/// <summary>
	/// Inspector limit for lost-sight checks; zero or below turns the check off in ActionWalk.
	/// </summary>
	public int looseAfterChecksCount = 10;
	/// <summary>
	/// Running counter that ActionWalk decrements each tick the view is blocked. The target is
	/// dropped once it goes below zero, so a limit of 10 takes 11 blocked ticks. Finding a target
	/// resets it.
	/// </summary>
	int _looseAfterChecksCount = 10;

	/// <summary>
	/// Compared with the damage of a single hit in TakeDamage, not with total damage taken.
	/// </summary>
	public float aiBloodStartsAt = 10;
	public float aiStaggerStartsAt = 10;

	/// <summary>
	/// Offset above the transform where floating damage and experience text appear.
	/// </summary>
	private Vector3 floatingTextShift = new Vector3(0, 3.0f, 0);
	
	/// <summary>
	/// Counts up in ActionEat and resets to zero when eating ends.
	/// </summary>
	private float eatTimer;
	/// <summary>
	/// Counts down by aiTickRate in ActionWalk; the path is rebuilt each time it drops below zero.
	/// </summary>
	private float rebuildPathTimer;
	
	public Collider collisionObject;

	/// <summary>
	/// Used only by checkLinecast to decide whether sight of the target is blocked.
	/// </summary>
	public LayerMask collideMask;
	/// <summary>
	/// Used only by CheckCollisionsBetweenTarget to test for obstacles between wolf and target.
	/// </summary>
	public LayerMask targetBuildingsMask;


	/// <summary>
	/// parameters.intVarible01 selects which entry is active and whose texture is cached and
	/// flashed.
	/// </summary>
	public List<GameObject> graphicModelVariations = new List<GameObject>();
	
	/// <summary>
	/// Center for roaming; random roam points fall within ±8 units of it on x and z.
	/// </summary>
	private Vector3 onEnablePosition = new Vector3(0,0,0);
	/// <summary>
	/// Last destination point, used when there is no currentTarget, as when roaming or after
	/// eating.
	/// </summary>
	private Vector3 currentTargetVec = new Vector3(0, 0, 0);
	private GameObject currentTarget;
	
	
	/// <summary>
	/// Set by TakeDamage on a heavy hit and cleared by ActionStagger; idle, walk and attack check
	/// it right after isDead.
	/// </summary>
	bool isStaggered = false;
	
	
	[Header("Связь параметров в объекте синхронизации CWorldObjectBaseParameters и параметров CAISimple")]
	[Header("parameters.health - жизни AI(aiHealth применяется только для скейла хелсбара)")]
	[Header("parameters.type - тип модельки из набора graphicModels")]
	public GameObject[] graphicModels;

	/// <summary>
	/// Half-width offset, rotated by the wolf's rotation and added and subtracted at the far end of
	/// the cone to form the narrow triangle.
	/// </summary>
	public Vector3 ViewConeSmall;
	/// <summary>
	/// Same use as ViewConeSmall, for the wider triangle.
	/// </summary>
	public Vector3 ViewConeWide;
	
	/// <summary>
	/// Each entry gets its item filled in InitAwake from itemID and is rolled on its own in
	/// DropLoot.
	/// </summary>
	public List<CAILootTable> lootTable = new List<CAILootTable>();
	

	public bool randomSkinOnAwake = false;
	
	public bool canRoam = false;
	/// <summary>
	/// Interval between roam attempts, counted down by aiTickRate in ActionIdle.
	/// </summary>
	public float roamtimer = 0;
	private float _roamtimer = 0;

	/// <summary>
	/// When true, ActionWalk skips the lost-sight check entirely.
	/// </summary>
	public bool neverLooseTarget = false;

	/// <summary>
	/// Remaining stagger time, set to damage/70 in TakeDamage.
	/// </summary>
	private float actionTimer;

	public ParticleSystem bloodParticleSystem;

	public Color floatingTextColorHealth;
	
	
	
	/// <summary>
	/// Snaps the wolf onto the navmesh, caches shared references and the base texture, creates the
	/// sound instances and resolves the loot table.
	/// </summary>
	protected override void InitAwake()
	{
		base.InitAwake();
		
		onEnablePosition = transform.position;
		
		NavMeshHit hit;
		// Searches up to 500 units for the nearest navmesh point; the agent is enabled only if one
		// is found.
		if (NavMesh.SamplePosition(gameObject.transform.position, out hit, 500.0f, -1))
		{
			gameObject.transform.position = hit.position;
			agent.enabled = true;
		}

		CGameManager.manager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
		
		// This texture is restored after each hit flash and on re-enable.
		modelTex = graphicModelVariations[parameters.intVarible01].GetComponent<Renderer>().material.mainTexture;

		isAlarmed = false;

		_roamtimer = roamtimer;
		agent.speed = moveSpeed;

		// Bitmask used for the overlap-sphere searches and the player obstruction linecast.
		buildingLayerMask = LayerMask.GetMask("Building", "Attackable", "PickableItems");
		
		FMODEventInstance_Zombie_TakeDamage = RuntimeManager.CreateInstance(FMODEvent_Zombie_TakeDamage);
		FMODEventInstance_Zombie_Roam = RuntimeManager.CreateInstance(FMODEvent_Zombie_Roam);
		FMODEventInstance_Zombie_Attack = RuntimeManager.CreateInstance(FMODEvent_Zombie_Attack);
			
		


		// Copies catalogue values into a fresh BIItem per entry, so later count changes don't
		// touch the catalogue item.
		foreach (CAILootTable lootItem in lootTable)
		{
			BIItem item = new BIItem();
			item.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(lootItem.itemID));
			lootItem.item = item;
		}

		// Adds an extra entry at 100 percent chance, so it passes the roll in DropLoot.
		if (canDropDiamonds)
		{
			BIItem diamond = new BIItem();
			diamond.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(801));
			lootTable.Add(new CAILootTable()
			{
				item = diamond,
				count = Random.Range(minDropDiamonds,maxDropDiamonds),
				dropChance = 100
			});			
		}
	}

	/// <summary>
	/// Tries three things in order: keep chasing an alarmed target, search a 30-unit radius, then
	/// roam once the roam timer runs out. Any success returns walk; otherwise it stays idle.
	/// </summary>
	protected override EAIActions ActionIdle()
	{
		
		if (isDead) return EAIActions.death;
		if (isStaggered) return EAIActions.stagger;
		if (!agent.enabled) agent.enabled = true;
		if (!agent.isOnNavMesh) return EAIActions.idle;
		
		if (isAlarmed&& currentTarget && agent.isOnNavMesh)
		{
			agent.isStopped = false;
			animController.SetBool("IsMoving", true);
			animController.SetFloat("MoveSpeed", 0.5f);
			currentTargetVec = currentTarget.transform.position;
			// Night speeds the agent up by half: moveSpeed 2 becomes 3.
			if (CGameManager.manager.dayNightCycle && CGameManager.manager.dayNightCycle.IsNight())
			{
				agent.speed = moveSpeed * 1.5f;
			}
			else
			{
				agent.speed = moveSpeed;
			}

			// The unit direction to the target is used to stop short of it. With the wolf at
			// (0,0,0) and target at (10,0,0), the destination below is (8.5,0,0).
			targetVector = currentTarget.transform.position - transform.position;
			targetVector.Normalize();
			
			agent.SetDestination(currentTarget.transform.position - targetVector * 1.5f);
			return EAIActions.walk;
		}
		
		{
			
			// если не тревожный - ищем цели поблизости
			if (canRoam) _roamtimer-=aiTickRate;
			// A true result can also mean an earlier target that is still active, since
			// FindNewTarget falls back to currentTarget.
			if (FindNewTarget(30.0f, false))
			{
				agent.isStopped = false;
				animController.SetBool("IsMoving", true);
				animController.SetFloat("MoveSpeed", 0.5f);
				currentTargetVec = currentTarget.transform.position;
				if (CGameManager.manager.dayNightCycle.IsNight())
				{
					agent.speed = moveSpeed * 1.5f;
				}
				else
				{
					agent.speed = moveSpeed;
				}

				targetVector = currentTarget.transform.position - transform.position;
				targetVector.Normalize();
			
				agent.SetDestination(currentTarget.transform.position - targetVector * 2.5f);
				return EAIActions.walk;
			}
			else
			{
				if (canRoam && _roamtimer < 0)
				{
					// The anyTarget pass lets a roaming wolf also pick a pickable item or creature
					// at random.
					if (FindNewTarget(20.0f, false, true))
					{
						agent.isStopped = false;
						animController.SetBool("IsMoving", true);
						animController.SetFloat("MoveSpeed", 0.5f);
						currentTargetVec = currentTarget.transform.position;
						if (CGameManager.manager.dayNightCycle.IsNight())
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
					
					// Reset only once roaming is actually chosen, so the next attempt waits a full
					// interval.
					_roamtimer = roamtimer;
					if (!isAlarmed)
					{
						FMODEventInstance_Zombie_Roam.set3DAttributes(gameObject.To3DAttributes(null));
						FMODEventInstance_Zombie_Roam.start();
					}
					
					agent.isStopped = false;
					animController.SetBool("IsMoving", true);
					animController.SetFloat("MoveSpeed", 0.5f);
					// Roam point is random around the spawn point, not around the current
					// position, so roaming stays near where the wolf was enabled.
					currentTargetVec = onEnablePosition + new Vector3(Random.Range(-8.0f,8.0f), 1.0f, Random.Range(-8.0f,8.0f));
					
					if (CGameManager.manager.dayNightCycle.IsNight())
					{
						agent.speed = moveSpeed * 1.5f;
					}
					else
					{
						agent.speed = moveSpeed;
					}

					targetVector = currentTargetVec - transform.position;
					targetVector.Normalize();
					
					// Stops 2.5 units short of the roam point, along the current approach
					// direction.
					agent.SetDestination(currentTargetVec - targetVector * 2.5f);
					return EAIActions.walk;
				}
			}
			
		}
		
   
		return EAIActions.idle;
	}

	/// <summary>
	/// Each tick, in order: advance the rebuild timer, leave for death or stagger, switch to eat or
	/// attack when in reach, drop a long-unseen target, recover from a bad path, keep the agent
	/// moving, rebuild the path, handle a player behind buildings, then stop on arrival.
	/// </summary>
	protected override EAIActions ActionWalk()
	{	

		rebuildPathTimer -= aiTickRate;

        if (isDead) return EAIActions.death;
        if (isStaggered) return EAIActions.stagger;
        



		animController.SetFloat("MoveSpeed", agent.velocity.magnitude);

		if (CanAttackTarget())
		{
			// Pickable items are eaten instead of attacked; the agent is not stopped here.
			if (currentTarget.CompareTag("PickableItem"))
			{
				animController.SetBool("IsMoving", false);
				animController.SetFloat("MoveSpeed", 0);
				
				Vector3 lookPoint = currentTarget.transform.position;
				// Flattening the look point keeps the wolf upright when the target is higher or
				// lower.
				lookPoint.y = transform.position.y;
				transform.LookAt(lookPoint);
				animController.SetBool("Eat", true);
				return EAIActions.eat;
			}
			else
			{
				agent.isStopped = true;


				animController.SetBool("IsMoving", false);
				animController.SetFloat("MoveSpeed", 0);

				Vector3 lookPoint = currentTarget.transform.position;
				lookPoint.y = transform.position.y;
				transform.LookAt(lookPoint);
				return EAIActions.attack;
			}

		}


		if (!neverLooseTarget && looseAfterChecksCount > 0)
		{
			// checkLinecast is true only when the target is 5 or more units away and something in
			// collideMask lies between.
			if (currentTarget != null && checkLinecast(transform.position, currentTarget.transform.position))
			{
				_looseAfterChecksCount--;
				if (_looseAfterChecksCount < 0)
				{
					if (isAlarmed)
					{
						// Despotting only when alarmed keeps the spotted count paired with the
						// earlier EnemySpotted.
						CGameManager.manager.dayNightCycle.EnemyDespotted();
					}
					isAlarmed = false;
					_looseAfterChecksCount = looseAfterChecksCount;
					currentTarget = null;

					if (agent.isActiveAndEnabled) agent.isStopped = true;
					animController.SetBool("IsMoving", false);
					animController.SetFloat("MoveSpeed", 0);
					return EAIActions.idle;
				}
			}
		}

		// On a partial or invalid path the wolf switches to the nearest buildable within 5 units,
		// other than the one it had, for example a wall in the way.
		if ((agent.pathStatus == NavMeshPathStatus.PathPartial || agent.pathStatus == NavMeshPathStatus.PathInvalid) ||
		    !agent.enabled)
		{
			agent.enabled = true;
			if (FindNewTarget(5.0f, true))
			{
				if (agent.isActiveAndEnabled) agent.isStopped = false;
				animController.SetBool("IsMoving", true);
				animController.SetFloat("MoveSpeed", 0.5f);
				if (CGameManager.manager.dayNightCycle.IsNight())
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
					
					agent.SetDestination(currentTarget.transform.position - targetVector * 2.5f);
				}
				
				return EAIActions.walk;
			}

			return EAIActions.idle;
		}



		// Below 0.02 units per second the agent is treated as stuck and its destination is
		// reissued.
		if (agent.velocity.magnitude > 0.02f) {
			animController.SetFloat("MoveSpeed", agent.velocity.magnitude);
			animController.SetBool("IsMoving", true);
			
		} else if (currentTarget == null){
			Vector3 position = currentTargetVec;
			position.y = transform.position.y;
			agent.SetDestination(currentTargetVec);
		
		} else
		{
			Vector3 position = currentTarget.transform.position;
			position.y = transform.position.y;
			agent.SetDestination(currentTarget.transform.position);

			// Zero is not below zero, so the rebuild runs on the next tick, after the timer is
			// decremented.
			rebuildPathTimer = 0;
		}

		


		if (rebuildPathTimer < 0)
		{
			// With rebuildPathTime 2 the offset destination is recomputed about every 2 seconds of
			// ticks.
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
		
		
		
	
		
		
		

		// Near the last target point, chasing the player, with a building between them: the wolf
		// goes for a buildable within 5 units or stops.
		if (Vector3.Distance(currentTargetVec, transform.position) < attackDistance
		    && currentTarget == player 
		    && CheckCollisionsBetweenPlayer())
		{
			if (FindNewTarget(5.0f, true))
			{
				if (agent.isActiveAndEnabled) agent.isStopped = false;
				animController.SetBool("IsMoving", true);
				animController.SetFloat("MoveSpeed", 0.5f);
				if (CGameManager.manager.dayNightCycle.IsNight())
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
				
					agent.SetDestination(currentTarget.transform.position - targetVector * 2.5f);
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
		
		
		// Arrival: within attackDistance of the destination point or no remaining path distance.
		if (Vector3.Distance(currentTargetVec, transform.position) < attackDistance
			 || agent.remainingDistance == 0)
		{
			agent.isStopped = true;
			animController.SetBool("IsMoving", false);
			animController.SetFloat("MoveSpeed", 0);
			return EAIActions.idle;
		}


		return EAIActions.walk;
	}


	
	/// <summary>
	/// Starts one strike when none is running. The hit lands later in SendDamage, which clears
	/// isAttacking; until then this returns attack.
	/// </summary>
	protected override EAIActions ActionAttack()
	{
	
		if (isDead) return EAIActions.death;
		if (isStaggered) return EAIActions.stagger;
		
		
		
		// Hides the stun marker in case it was left on.
		stunStatusObject.SetActive(false);
		
		if (!isAttacking)
		{
			if (CanAttackTarget())
			{
				isAttacking = true;
				agent.isStopped = true;
				animController.SetTrigger("Attack");
				animController.SetBool("IsMoving", false);
				animController.SetFloat("MoveSpeed", 0);

				var worldObjectBase = currentTarget.GetComponent<CWorldObjectBase>();
				Vector3 lookPoint;
				if (worldObjectBase)
				{
					// attackPoint is a local offset rotated into world space, so the wolf faces
					// that spot on the object rather than its pivot.
					lookPoint = currentTarget.transform.position + currentTarget.transform.rotation * worldObjectBase.attackPoint;
				}
				else
				{
					lookPoint = currentTarget.transform.position;
				}
				lookPoint.y = transform.position.y;
				transform.LookAt(lookPoint);
				StartCoroutine(SendDamage(attackDamage));
				// Returns idle right after starting the strike, so the next tick decides again
				// from idle while the coroutine finishes.
				return EAIActions.idle;
			}
			else
			{
				return EAIActions.idle;
			}
		}

		else
		{
			return EAIActions.attack;
		}

	}

	/// <summary>
	/// Positive health means the wolf came back to life, so it returns to idle. Otherwise the
	/// countdown runs once per tick.
	/// </summary>
	protected override EAIActions ActionDeath()
	{
		if (parameters.health > 0) return EAIActions.idle;
		print("action death");
		ticksToAutoDestroyDone--;
		// Fires once, when the count hits zero; setting -1 keeps it from firing again until
		// OnEnable resets it.
		if (ticksToAutoDestroyDone == 0)
		{
			ticksToAutoDestroyDone = -1;
			if (parameters.destroyNeeded)
			{
				StartCoroutine(DeathDestroyCoroutine(2));
			}
			else
			{
				foreach (var modelVariant in graphicModels)
				{
					modelVariant.SetActive(false);
				}
			}
		}
		
		
		return EAIActions.death;
	}

	/// <summary>
	/// Sinks for 200 frames at one unit per second of frame time, about 3.3 units at 60 fps, then
	/// waits timer seconds and destroys the object.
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
		
		Destroy(gameObject);
	}

	/// <summary>
	/// Counts the stagger down by aiTickRate; 35 damage gives 0.5 seconds, then idle resumes and
	/// the stun marker is hidden.
	/// </summary>
	protected override EAIActions ActionStagger()
	{
		if (actionTimer < 0)
		{
			
			isStaggered = false;
			stunStatusObject.SetActive(false);
			return EAIActions.idle;
		}
		
		actionTimer -= aiTickRate;
		
		return EAIActions.stagger;
	}
	

	protected override EAIActions ActionEat()
	{
		// Scaled by 100, so with eatTime 2 and deltaTime 0.01 eating ends on the third call, when
		// the total first exceeds 2.
		eatTimer += Time.deltaTime * 100.0f;
		
		if (eatTimer > eatTime)
		{
			eatTimer = 0;
			animController.SetBool("Eat", false);
			currentTarget = null;
			// Pointing currentTargetVec at the current position keeps walk from heading back to
			// the eaten item.
			currentTargetVec = transform.position;
			return EAIActions.idle;
		}
		else
		{
			return EAIActions.eat;
		}

	}
	
	/// <summary>
	/// True only for a live target within attackDistance with nothing between; a dead AI target is
	/// cleared here.
	/// </summary>
	private bool CanAttackTarget()
	{
		if (currentTarget == null) return false;

		CAIBase ai = currentTarget.GetComponent<CAIBase>();
		if (ai && ai.parameters.health <= 0)
		{
			currentTarget = null;
			return false;
		}
		
		if (CheckCollisionsBetweenTarget()) return false;
		
		
		if (Vector3.Distance(currentTarget.transform.position, transform.position) < attackDistance)
		{
			return true;
		}
		
		return false;
	}

	public bool CheckCollisionsBetweenTarget()
	{
		// Tests whether the target's layer bit is already set in the mask, for example layer 9
		// adds 512. Targets on those layers count as never blocked.
		if (buildingLayerMask == (buildingLayerMask | (1 << currentTarget.layer)))
		{
			return false;
		}
		RaycastHit hit1;
		// Both ends are raised one unit so the ray runs above ground level.
		return Physics.Linecast(currentTarget.transform.position + Vector3.up * 1.0f,
			transform.position + Vector3.up * 1.0f, out hit1, targetBuildingsMask, QueryTriggerInteraction.Ignore); 
		
	}
	
	
	/// <summary>
	/// Checks currentTarget for null but casts from the player's position, against
	/// buildingLayerMask.
	/// </summary>
	public bool CheckCollisionsBetweenPlayer()
	{
		if (!currentTarget) return false;

		RaycastHit hit1;
		return Physics.Linecast(player.transform.position + Vector3.up * 1.0f,
			transform.position + Vector3.up * 1.0f, out hit1, buildingLayerMask, QueryTriggerInteraction.Ignore); 
	}
	
	/// <summary>
	/// Scans colliders in buildingLayerMask within range and returns on the first match in collider
	/// order, except buildings, where the nearest one is kept while scanning continues. If nothing
	/// new is found, it still returns true while the previous target is active.
	/// </summary>
	private bool FindNewTarget(float range, bool onlyBuildings = false, bool anyTarget = false)
	{
		GameObject lastTarget = currentTarget;
		Collider[] colliders = Physics.OverlapSphere(transform.position, range, buildingLayerMask);

		// Zero means no building has been chosen yet.
		float minDist = 0;

		// By day every noise threshold doubles: night uses 3, 5 and 20, day uses 6, 10 and 40.
		int timeOfDayMultiplier = 1;
		if (!CGameManager.manager.dayNightCycle.IsNight())
			timeOfDayMultiplier = 2;
		
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i].gameObject == gameObject) continue;
			if (!onlyBuildings)
			{
				if (colliders[i].CompareTag("Player"))
				{

					// если уже  или если сам пытается атаковать, то находит без условий
					if (isAlarmed || DistanceToPlayer() < playerInteraction.noiseLevel)
					{
						if (!isAlarmed)
						{
							FMODEventInstance_Zombie_Roam.set3DAttributes(gameObject.To3DAttributes(null));
							FMODEventInstance_Zombie_Roam.start();
						}
						
						if (!isAlarmed) CGameManager.manager.dayNightCycle.EnemySpotted();
						isAlarmed = true;
						currentTarget = colliders[i].gameObject;
						return true;
					}
					// а если не в поле зрения и шумят немного, то только с очень близкого расстояния
					else
					{
						if (!CheckCollisionsBetweenPlayer())
						{
							// если игрок не приседает шиг более чем 3
							// и игрок ходит со скоростью до 5
						  // и он в широком конусе обзора
							if (playerInteraction.noiseLevel > 3 * timeOfDayMultiplier
							&& playerInteraction.moveSpeedCurrent <= 5.0f
							&& CheckIfObjectIsInViewCone(false, colliders[i].gameObject))
							{
								if (!isAlarmed)
								{
									FMODEventInstance_Zombie_Roam.set3DAttributes(gameObject.To3DAttributes(null));
									FMODEventInstance_Zombie_Roam.start();
								}
						
								if (!isAlarmed) CGameManager.manager.dayNightCycle.EnemySpotted();
								isAlarmed = true;
								currentTarget = colliders[i].gameObject;
								_looseAfterChecksCount = looseAfterChecksCount;
								return true;
							}
							
							// если игрок не приседает шиг более чем 5
							// в и в _коротком_ конусе обзора
							if (playerInteraction.noiseLevel > 5 * timeOfDayMultiplier
							&& CheckIfObjectIsInViewCone(true, colliders[i].gameObject))
							{
								if (!isAlarmed)
								{
									FMODEventInstance_Zombie_Roam.set3DAttributes(gameObject.To3DAttributes(null));
									FMODEventInstance_Zombie_Roam.start();
								}
						
								if (!isAlarmed) CGameManager.manager.dayNightCycle.EnemySpotted();
								isAlarmed = true;
								currentTarget = colliders[i].gameObject;
								_looseAfterChecksCount = looseAfterChecksCount;
								return true;
							}
						}
							
						// если игрок шумит очень шиг более чем 20 - реагирует без видимости
						if (playerInteraction.noiseLevel > 20 * timeOfDayMultiplier)
						{
							if (!isAlarmed)
							{
								FMODEventInstance_Zombie_Roam.set3DAttributes(gameObject.To3DAttributes(null));
								FMODEventInstance_Zombie_Roam.start();
							}
					
							if (!isAlarmed) CGameManager.manager.dayNightCycle.EnemySpotted();
							isAlarmed = true;
							currentTarget = colliders[i].gameObject;
							_looseAfterChecksCount = looseAfterChecksCount;
							return true;
						}
						
						// если в пределах ~1 м реагирует вообще всегда
						if (DistanceToPlayer() < 1.5f)
						{
							if (!isAlarmed)
							{
								FMODEventInstance_Zombie_Roam.set3DAttributes(gameObject.To3DAttributes(null));
								FMODEventInstance_Zombie_Roam.start();
							}
					
							if (!isAlarmed) CGameManager.manager.dayNightCycle.EnemySpotted();
							isAlarmed = true;
							currentTarget = colliders[i].gameObject;
							_looseAfterChecksCount = looseAfterChecksCount;
							return true;
						}
					}
				}
				
				
						
						
						
			}


			if (onlyBuildings)
			{
				if (colliders[i].CompareTag("BuildableItem"))
				{
					// ищем только ближних
					if (minDist == 0 || Vector3.Distance(colliders[i].transform.position, transform.position) < minDist)
					{
						// Skipping the previous target makes a blocked wolf try a different
						// building.
						if (lastTarget != colliders[i].gameObject)
						{
							currentTarget = colliders[i].gameObject;
							minDist = Vector3.Distance(colliders[i].transform.position, transform.position);
						}
					}
				}
			}
			// NPCs are always taken; aggressive NPCs only when the wolf is alarmed or sees them in
			// the cone.
			if (colliders[i].CompareTag("NPC") || (colliders[i].CompareTag("AgressiveNPC") && (isAlarmed || CheckIfObjectIsInViewCone(true, colliders[i].gameObject))))
			{
				CAIBase ai = colliders[i].GetComponent<CAIBase>();
				CAIWolf otherWolf = colliders[i].gameObject.GetComponent<CAIWolf>();

				// Other wolves and dead AIs are skipped.
				if (!otherWolf && ai && ai.parameters.health > 0)
				{
					currentTarget = colliders[i].gameObject;
					_looseAfterChecksCount = looseAfterChecksCount;
					
					FMODEventInstance_Zombie_Roam.set3DAttributes(gameObject.To3DAttributes(null));
					FMODEventInstance_Zombie_Roam.start();
					return true;
				}
				
			}
		}
		
		
		
		
		// Each pickable item and each creature gets its own 1-in-5 roll, in collider order.
		if (anyTarget)
		{
			for (int i = 0; i < colliders.Length; i++)
			{
				if (!onlyBuildings && Random.Range(0, 5) == 0 && colliders[i].CompareTag("PickableItem"))
				{
					currentTarget = colliders[i].gameObject;
					return true;
				}
				
				if(!onlyBuildings && Random.Range(0, 5) == 0 && colliders[i].CompareTag("Creature"))
				{
					currentTarget = colliders[i].gameObject;
					return true;
				}
				
			}
		}
		
		// Also true when nothing new matched but the earlier target is still active in the scene.
		if (currentTarget != null && currentTarget.activeInHierarchy)
		{
			return true;
		}


		return false;
	}

	/// <summary>
	/// Two points are on the same side of line ab when their cross products with ab don't point
	/// opposite ways; a point on the line counts as the same side.
	/// </summary>
	bool TriangleSameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
	{
		Vector3 cp1 = Vector3.Cross(b-a, p1-a);
		Vector3 cp2 = Vector3.Cross(b-a, p2-a);
		if ((Vector3.Dot(cp1, cp2) >= 0)) return true;
		return false;
	}
	
	/// <summary>
	/// p is inside, edges included, when it lies on the same side of every edge as the opposite
	/// corner.
	/// </summary>
	bool PointInTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
	{
		if (TriangleSameSide(p,a, b, c) && TriangleSameSide(p,b, a, c) && TriangleSameSide(p,c, a, b))
			return true;
		return false;
	}


	float DistanceToPlayer()
	{
		return Vector3.Distance(transform.position, player.transform.position);
	}

	/// <summary>
	/// The triangle's apex is the wolf. With viewDistance 12, offset (6,0,0) and the wolf at the
	/// origin facing +z, the far corners are (6,0,12) and (-6,0,12).
	/// </summary>
	bool CheckIfObjectIsInViewCone(bool isWide, GameObject obj)
	{
		// If object is in wide view cone
		if (isWide)
		{
			if (PointInTriangle(obj.transform.position,
				transform.position,
				transform.position + transform.forward * viewDistance + (transform.rotation * ViewConeWide),
				transform.position + transform.forward * viewDistance - (transform.rotation * ViewConeWide)))
			{
				return true;
			}
		}
		// else if is in short view cone
		else
		{			
			if (PointInTriangle(obj.transform.position,
				transform.position,
				transform.position + transform.forward * viewDistance + (transform.rotation * ViewConeSmall),
				transform.position + transform.forward * viewDistance - (transform.rotation * ViewConeSmall)))
			{
				return true;
			}			
		}

		
		return false;
	}


	/// <summary>
	/// Editor-only helper: draws the cone edges when selected, and a green line to a target while
	/// alive.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if (currentTarget && parameters.health > 0)
		{
			Debug.DrawLine(transform.position + Vector3.up * 1.0f, currentTarget.transform.position + Vector3.up * 1.0f, Color.green);
		}


		Debug.DrawLine(transform.position, transform.position + transform.forward * viewDistance  + (transform.rotation * ViewConeSmall));
			
		Debug.DrawLine(transform.position, transform.position + transform.forward * viewDistance  - (transform.rotation * ViewConeSmall));
		
		Debug.DrawLine(transform.position + transform.forward * viewDistance  + (transform.rotation * ViewConeSmall),
			transform.position + transform.forward * viewDistance  + (transform.rotation * ViewConeSmall));
		
		
		Debug.DrawLine(transform.position, transform.position + transform.forward * viewDistance  + (transform.rotation * ViewConeWide));
			
		Debug.DrawLine(transform.position, transform.position + transform.forward * viewDistance  - (transform.rotation * ViewConeWide));
		
		Debug.DrawLine(transform.position + transform.forward * viewDistance  + (transform.rotation * ViewConeWide),
			transform.position + transform.forward * viewDistance  + (transform.rotation * ViewConeWide));
	}

	/// <summary>
	/// After a 0.4 second wind-up and the attack sound, a 0.1 second pause, then damage only if the
	/// target is still in range and the wolf is not staggered.
	/// </summary>
	IEnumerator SendDamage(float damage)
	{
		isAttacking = true;
		float attackdelay = 0.4f;
		yield return new WaitForSeconds(attackdelay);
		if (!isDead)
		{
			FMODEventInstance_Zombie_Attack.set3DAttributes(gameObject.To3DAttributes(null));
			FMODEventInstance_Zombie_Attack.start();
			yield return new WaitForSeconds(0.1f);
			if (currentTarget != null && !isStaggered && (Vector3.Distance(currentTarget.transform.position, transform.position) < attackDistance))
			{
				currentTarget.SendMessage("TakeDamage", new CDamage(damage, gameObject));
			}
		}

		// Reached on every path, including death, so ActionAttack can start the next strike.
		isAttacking = false;
	}

	/// <summary>
	/// Проверка на линию видимости
	/// если нет преград, то вернет false
	/// </summary>
	/// <param name="from"> точка от куда</param>
	/// <param name="to"> точка до куда</param>
	/// <returns></returns>
	bool checkLinecast(Vector3 from, Vector3 to)
	{
		// Under 5 units the view never counts as blocked.
		if (Vector3.Distance(from, to) < 5) return false;
		
		Vector3 direction = from - to;
		direction.Normalize();
		
		// Both ends are pulled 1.5 units inward, so a 10-unit gap casts a 7-unit segment.
		Debug.DrawLine(from - direction * 1.5f, to + direction * 1.5f, Color.red);
		RaycastHit hit;
		if (Physics.Linecast(from - direction * 1.5f, to + direction * 1.5f, out hit, collideMask, QueryTriggerInteraction.Ignore))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each entry is rolled against its percent chance and spawned one unit up with up to 0.5 units
	/// of random jitter on x and z.
	/// </summary>
	public void DropLoot()
	{
		foreach (var lootItem in lootTable)
		{
			if (lootItem.item.worldRepresentationPrefab)
				if (Random.Range(0f, 100f) < lootItem.dropChance)
				{
					var pickableItem = Instantiate(lootItem.item.worldRepresentationPrefab);
					pickableItem.transform.position = transform.position +
					                                  new Vector3(Random.Range(-0.5f, 0.5f), 1, Random.Range(-0.5f, 0.5f));
					CPickableItem pickableItemComponent = pickableItem.GetComponent<CPickableItem>();
					if (pickableItemComponent)
					{
						pickableItemComponent.itemCount = lootItem.count;
						pickableItemComponent.item.count = lootItem.count;
					}
				}
		}
	}
	
	
	

	/// <summary>
	/// Reached directly or through SendMessage. Lowers health, shows the bar for player hits,
	/// retargets the attacker and raises alarm, flashes the model, then either staggers or handles
	/// death.
	/// </summary>
	public void TakeDamage(CDamage damage)
	{
		if (isDead) return;

		try
		{
			FMODEventInstance_Zombie_TakeDamage.start();
		}
		catch (System.Exception)
		{
			
		}
		
		parameters.health -= damage.damage;

		if (damage.sender && damage.sender == player && CGameManager.manager.enemyHealthBarShower)
		{
			if (translations)
			{
				CGameManager.manager.enemyHealthBarShower.ShowEnemy(translations.GetTranslationNameFor(1), parameters.health, defaultHealth);
			}
			else
			{
				CGameManager.manager.enemyHealthBarShower.ShowEnemy(enemyName, parameters.health, defaultHealth);
			}
		}

		
		try
		{
			FloatingTextController.CreateFloatingText("- " + damage.damage + " ", transform, floatingTextShift, floatingTextColorHealth);
		}
		catch (System.Exception)
		{
			
		}

		

		// Aggressive NPCs retarget only when the wolf is not mid-attack; the block below retargets
		// players and NPCs anyway.
		if (damage.sender)
		{
			if (damage.sender == player	|| damage.sender.CompareTag("NPC") || damage.sender.CompareTag("AgressiveNPC"))
				
			{
				if (currentAction != EAIActions.attack)
				{
					currentTarget = damage.sender;
					currentTargetVec = damage.sender.transform.position;
				}
				if (!isAlarmed && CGameManager.manager.dayNightCycle) CGameManager.manager.dayNightCycle.EnemySpotted();
				isAlarmed = true;
			}
		}
		
		
		if (damage.sender)
		{
			if (damage.sender == player	|| damage.sender.CompareTag("NPC"))
			{
				currentTarget = damage.sender;
				currentTargetVec = damage.sender.transform.position;
				if (!isAlarmed && CGameManager.manager.dayNightCycle) CGameManager.manager.dayNightCycle.EnemySpotted();
				isAlarmed = true;
			}
		}
		


			StartCoroutine(DamageColorBlink());
		
			if (CheckHealth())
			{
				// Stagger length grows with the hit: 70 damage gives one second.
				if (damage.damage >= aiStaggerStartsAt)
				{
					animController.SetTrigger("Stagger");
					actionTimer = damage.damage/70.0f;
					agent.isStopped = true;
					isStaggered = true;
					stunStatusObject.SetActive(true);
					animController.SetBool("IsMoving",false);
					animController.SetFloat("MoveSpeed", 0);
				}

				// Runs on every hit that leaves the wolf alive.
				AlertEveryoneAround();
				if(damage.damage >= aiBloodStartsAt && bloodParticleSystem)
				    bloodParticleSystem.Play();
			}
			else
			{
				try
				{
					FloatingTextController.CreateFloatingText("+ " + experienceForKill + " " + CGameManager.manager.translations.GetTranslationNameFor(29), CGameManager.manager.playerObjectTransform, floatingTextShift, Color.yellow);
				}
				catch (System.Exception)
				{
			
				}
					
				CGameManager.manager.playerStats.AddExperience(experienceForKill);

				// Paired with the earlier EnemySpotted; OnDestroy and OnDisable skip it because
				// health is no longer positive.
				if (isAlarmed && CGameManager.manager.dayNightCycle) CGameManager.manager.dayNightCycle.EnemyDespotted();
				parameters.destroyNeeded = true;
				if (fakeShadow) fakeShadow.SetActive(false);
				DropLoot();



			}


	}

	/// <summary>
	/// Alarms every CAIBase in twice the view distance, 24 units for viewDistance 12, this wolf
	/// included; each one not yet alarmed is reported as spotted once.
	/// </summary>
	public void AlertEveryoneAround()
	{
		Collider[] colliders = Physics.OverlapSphere(transform.position, viewDistance * 2.0f, buildingLayerMask);
		for (int i = 0; i < colliders.Length; i++)
		{
			CAIBase ai = colliders[i].gameObject.GetComponent<CAIBase>();
			if (ai && !ai.isAlarmed && CGameManager.manager.dayNightCycle) CGameManager.manager.dayNightCycle.EnemySpotted();
			if (ai) ai.isAlarmed = true;
		}
	}

	/// <summary>
	/// True while health is positive. At zero or below it marks the wolf dead and disables its
	/// collider and agent.
	/// </summary>
	private bool CheckHealth()
	{
		if (parameters.health <= 0)
		{
			stunStatusObject.SetActive(false);
			parameters.destroyNeeded = true;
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
		{
			return true;
		}
	}
	
	/// <summary>
	/// Only a player target is accepted; it also stops roaming for good.
	/// </summary>
	public void ForceTarget(GameObject obj)
	{
		if (obj.CompareTag("Player"))
		{
			canRoam = false;
		
			if (!isAlarmed && CGameManager.manager.dayNightCycle) CGameManager.manager.dayNightCycle.EnemySpotted();
			isAlarmed = true;
			isAlarmedAgainstPlayer = true;
		
		
			currentTarget = obj;
			currentTargetVec = obj.transform.position;
		}

	}

	/// <summary>
	/// Releases the three sound instances created in InitAwake.
	/// </summary>
	private void OnDestroy()
	{
		if (isAlarmed && parameters.health > 0 && CGameManager.manager.dayNightCycle) CGameManager.manager.dayNightCycle.EnemyDespotted();
		FMODEventInstance_Zombie_TakeDamage.release();
		FMODEventInstance_Zombie_Roam.release();
		FMODEventInstance_Zombie_Attack.release();
	}

	/// <summary>
	/// Clearing isAlarmed after despotting keeps the spotted count balanced when the object is
	/// disabled and reused.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
		agent.enabled = false;

		if (isAlarmed && parameters.health > 0 && CGameManager.manager.dayNightCycle) CGameManager.manager.dayNightCycle.EnemyDespotted();
		isAlarmed = false;
	}

	/// <summary>
	/// Resets the object for reuse: snaps to navmesh, restores alive or dead state from health,
	/// picks the skin and restores its texture. Collider and agent are re-enabled after a 2 second
	/// delay.
	/// </summary>
	public override void OnEnable()
	{
		
		base.OnEnable();
		
		ticksToAutoDestroyDone = ticksToAutoDestroy;
		
		NavMeshHit hit;
		if (NavMesh.SamplePosition(gameObject.transform.position, out hit, 500.0f, -1))
		{
			gameObject.transform.position = hit.position;
			agent.enabled = true;
		}

		// Dead wolves are re-enabled straight into the death state via a FastDeath animation.
		if (parameters.health > 0)
		{
			if (fakeShadow) fakeShadow.SetActive(true);
			if (collisionObject)
			{
				collisionObject.enabled = true;
				
			}
			
			isDead = false;


			animController.SetBool("IsMoving", false);
			animController.SetFloat("MoveSpeed", 0);
		}
		else
		{
			if (fakeShadow) fakeShadow.SetActive(false);
			isDead = true;
			animController.SetTrigger("FastDeath");
			currentAction = EAIActions.death;
		}

		if (randomSkinOnAwake)
		{
			parameters.intVarible01 = Random.Range(0, graphicModelVariations.Count);
		}

		// Skin switching is skipped when the index is beyond the list.
		if (graphicModelVariations.Count > parameters.intVarible01)
		{
			foreach (var mod in graphicModelVariations)
			{
				mod.SetActive(false);
			}
			
			graphicModelVariations[parameters.intVarible01].SetActive(true);
		}

		stunStatusObject.SetActive(false);

		graphicModelVariations[parameters.intVarible01].GetComponent<Renderer>().material.mainTexture = modelTex;
		StartCoroutine(EnableDelay(2.0f));
		onEnablePosition = transform.position;
		// A random start in [0, roamtimer) spreads roam attempts between wolves.
		_roamtimer = UnityEngine.Random.Range(0, roamtimer);
		
		if (parameters.armed)
		{
			isAlarmed = true;
		}
	}

	

	/// <summary>
	/// Base texture cached in InitAwake.
	/// </summary>
	Texture modelTex;
    /// <summary>
    /// Removes the texture for 0.1 seconds as a hit flash, then restores it.
    /// </summary>
    IEnumerator DamageColorBlink()
	{
		graphicModelVariations[parameters.intVarible01].GetComponent<Renderer>().material.mainTexture = null;
		yield return new WaitForSeconds(0.1f);
		graphicModelVariations[parameters.intVarible01].GetComponent<Renderer>().material.mainTexture = modelTex;
	}

	/// <summary>
	/// Brings collider and agent back only if health is still positive after the delay.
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


	int buildingLayerMask;
	/// <summary>
	/// Scratch unit vector used to stop short of destinations.
	/// </summary>
	Vector3 targetVector;

	#region FMOD
	/// <summary>
	/// Event paths; instances are created in InitAwake and released in OnDestroy.
	/// </summary>
	[EventRef()]
	public string FMODEvent_Zombie_TakeDamage;
	private EventInstance FMODEventInstance_Zombie_TakeDamage;
	
	[EventRef()]
	public string FMODEvent_Zombie_Roam;
	private EventInstance FMODEventInstance_Zombie_Roam;
	
	[EventRef()]
	public string FMODEvent_Zombie_Attack;
	private EventInstance FMODEventInstance_Zombie_Attack;
	#endregion
	
	/// <summary>
	/// Shown while staggered and hidden by stagger end, attack, death and enable.
	/// </summary>
	public GameObject stunStatusObject;

	/// <summary>
	/// Hidden on death and shown again when enabled alive.
	/// </summary>
	public GameObject fakeShadow;
}
