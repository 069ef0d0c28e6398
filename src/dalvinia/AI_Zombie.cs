/*
 * Drives a zombie through tick-based states. Idle keeps or finds a target, or else roams. Alarmed
 * and question set a navigation destination. Walk chases the target and switches to attack once it
 * is within attackDistance. Attack runs a timed hit coroutine, and eat follows once the target's
 * health reaches zero. Targets are found with overlap spheres on layer masks and are kept only if
 * they have a different creatureType, are not blocked by a building and fall inside a view
 * triangle. HealthChanged turns incoming damage into death, stagger or knockdown flags and
 * retargets the attacker; every state checks these flags first. PointInterest leaves a spot that
 * idle later walks to through the question state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using AI_Actions = EAIActions;


namespace dalvinia
{
    public class AI_Zombie : AI_BaseLogic
    {
        /// <summary>
        /// Shared by all zombies. The first InitAwake creates it and each instance adds itself
        /// there.
        /// </summary>
        public static List<AI_Zombie> zombies;
        
        /// <summary>
        /// Number of ticks a full stagger lasts; aiStaggerTicksDone counts up to it.
        /// </summary>
        public int aiStaggerTicks;
        private int aiStaggerTicksDone;
        public bool isStaggerDisabled;
        private bool isStaggered;
        /// <summary>
        /// Counts damaging hits toward the short-stagger limit. It resets to 0 once it passes
        /// maxSmallStaggersInRow.
        /// </summary>
        private int smallStaggersInRow;

        /// <summary>
        /// Number of ticks a knockdown lasts before the get-up tick; aiKnockdownTicksDone counts up
        /// to it.
        /// </summary>
        public int aiKnockdownTicks;
        private int aiKnockdownTicksDone;
        public bool isKnockdownDisabled;
        private bool isKnockdowned;

        private bool isDead;

        private float rebuildPathTimer;
        private float eatTimer;
        /// <summary>
        /// Counts idle ticks that had no target. Roaming starts once it exceeds roamAfterTicks.
        /// With roamAfterTicks 10 the check fails while it is 0 to 10, so the twelfth such tick
        /// roams.
        /// </summary>
        private int roamTimer;
        private bool isAttacking;

        private bool isRotating;
        
        [Header("Вижн")]
        public Vector3 ViewConeSmall;
        public Vector3 ViewConeWide;
        /// <summary>
        /// Filled from layer names in InitAwake. They select candidate targets, blocking buildings
        /// and pickable items.
        /// </summary>
        private int attackLayerMask;
        private int buildingLayerMask;
        private int pickLayerMask;
        /// <summary>
        /// Taken on every OnEnable; random roam points are picked around it.
        /// </summary>
        private Vector3 spawnPosition;
        
        [Header("Характеристики")]
        public float attackDistance = 1f;
        public float attackDamage = 20f;
        public float moveSpeed = 2f;
        /// <summary>
        /// Split evenly: the attack event fires at the start, damage lands after half, and the next
        /// attack can start after the full time.
        /// </summary>
        public float attackTime = 2f;
        
        [Header("Поведение")]
        public float eatTime = 2f;
        public bool canRoam = true;
        public int roamAfterTicks = 10;
        public float rebuildPathTime = 2f;

        [Header("Стан")]
        public float aiStaggerStartsAt = 10f;
        public int aiStaggerChance = 100;
        public int maxSmallStaggersInRow = 2;

        [Header("Нокдаун")]
        public float aiKnockdownStartsAt = 10f;
        public int aiKnockdownChance = 100;

        /// <summary>
        /// Radius of the target search sphere, depth of the view triangle and half the side of the
        /// square used for roam points.
        /// </summary>
        public float viewDistance = 12f;

        /// <summary>
        /// currentTarget, currentTargetWorldObject and currentTargetVec are set together by the
        /// search methods and HealthChanged. currentTargetVec may also be a plain point with no
        /// target.
        /// </summary>
        private Vector3 currentTargetVec;
        private GameObject currentTarget;
        private CWorldObjectBase currentTargetWorldObject;

        /// <summary>
        /// Set by PointInterest. Cleared by question, alarmed and the start of an attack.
        /// </summary>
        private bool isPointOfInterestActive;
        private Vector3 pointOfInterest;

        [Header("События:")]
        public UnityEvent eventEnemySpotted;
        public UnityEvent eventQuestion;
        public UnityEvent eventEat;
        public UnityEvent eventAttack;
        public UnityEvent eventDeath;
        public MyFloatEvent eventTakeDamageStagger;
        public UnityEvent eventKnockdownDown;
        public UnityEvent eventKnockdownUp;
        public UnityEvent eventTakeDamage;
        public UnityEvent eventStaggerShort;

        /// <summary>
        /// Registers this zombie in the shared list and resolves the layer masks after the base
        /// setup.
        /// </summary>
        public override void InitAwake()
        {
            base.InitAwake();

            if ( zombies == null )
            {
                zombies = new List<AI_Zombie>();
            }
            zombies.Add( this );

            attackLayerMask = LayerMask.GetMask("Attackable");
            buildingLayerMask = LayerMask.GetMask("Building");
            pickLayerMask = LayerMask.GetMask("PickableItems");
        }

        public override void OnEnable()
        {
            base.OnEnable();

            spawnPosition = transform.position;
        }

        /// <summary>
        /// Checks run in priority order: dead, staggered, knocked down, then a target held or newly
        /// seen, which switches to alarmed. Otherwise roaming begins when roamTimer has expired or
        /// a point of interest is pending. A pending point leads to question. Otherwise a 1 in 3
        /// draw (Random.Range(0, 3) gives 0, 1 or 2) looks for a pickable item, and the other two
        /// thirds walk to a random point. If the pickable search finds nothing, the zombie stays
        /// idle this tick.
        /// </summary>
        protected override AI_Actions ActionIdle()
        {
            if ( isDead )
            {
                return AI_Actions.death;
            }

            if ( isStaggered )
            {
                return AI_Actions.stagger;
            }

            if ( isKnockdowned )
            {
                return AI_Actions.knockdown;
            }

            // A target held from earlier keeps the zombie alarmed without running a new search.
            if ( currentTarget || FindNewTarget( viewDistance ) )
            {
                return AI_Actions.alarmed;
            }

            if ( roamTimer > roamAfterTicks || isPointOfInterestActive )
            {
                roamTimer = 0;

                if ( FindNewTarget( viewDistance, true ) )
                {
                    return AI_Actions.walk;
                }
                else
                {
                    if ( isPointOfInterestActive )
                    {
                        return AI_Actions.question;
                    }
                    else
                    {
                        if ( UnityEngine.Random.Range( 0, 3 ) == 1 )
                        {
                            if ( FindPickableTarget( viewDistance ) )
                            {
                                return AI_Actions.walk;
                            }
                        }
                        else
                        {

                            // Float Random.Range includes both ends, so with viewDistance 12 the
                            // point lies within ±12 of spawnPosition on x and z. The height is
                            // then set to the zombie's own height.
                            currentTargetVec = spawnPosition + new Vector3( UnityEngine.Random.Range(-viewDistance, viewDistance), 0f, UnityEngine.Random.Range(-viewDistance, viewDistance) );
                            currentTargetVec.y = transform.position.y;
                            movement.EnableAgent();
                            movement.IsStopped( false );
                            movement.SetDestination( currentTargetVec, moveSpeed );

                            return AI_Actions.walk;
                        }
                    }
                }
            }
            else
            {
                roamTimer++;
            }

            return AI_Actions.idle;
        }

        /// <summary>
        /// Rescans every tick. FindNewTarget succeeds only on a strictly nearer candidate, so the
        /// path is rebuilt only when the target changes. A target within attackDistance leads to
        /// attack, reaching a plain point leads to idle, and a stalled agent gets its destination
        /// issued again.
        /// </summary>
        protected override AI_Actions ActionWalk()
        {
            if ( isDead )
            {
                return AI_Actions.death;
            }

            if ( isStaggered )
            {
                return AI_Actions.stagger;
            }

            if ( isKnockdowned )
            {
                return AI_Actions.knockdown;
            }

            if ( FindNewTarget( viewDistance, true ) )
            {
                movement.EnableAgent();
                movement.IsStopped( false );

                if ( currentTarget )
                {
                    currentTargetVec = currentTarget.transform.position;
                }

                movement.SetDestination( currentTargetVec, moveSpeed );
            }

            if ( currentTarget && Vector3.Distance( transform.position, currentTargetVec ) < attackDistance )
            {
                movement.IsStopped( true );
                return AI_Actions.attack;
            }

            // Reached when the destination is a point with no target, such as a roam spot or a
            // point of interest.
            if ( Vector3.Distance( currentTargetVec, transform.position ) < attackDistance )
            {
                movement.IsStopped( true );
                return AI_Actions.idle;
            }

            // Exact zero velocity counts as stalled, and the path is requested again toward the
            // latest target position.
            if ( movement.GetVelocity().magnitude == 0 )
            {
                movement.EnableAgent();
                movement.IsStopped( false );

                if ( currentTarget )
                {
                    currentTargetVec = currentTarget.transform.position;
                }

                movement.SetDestination( currentTargetVec, moveSpeed );

                return AI_Actions.walk;
            }

            return AI_Actions.walk;
        }

        /// <summary>
        /// A dead target leads to eat. If the target cannot be hit and a building blocks the line,
        /// the nearest building around the target becomes the new target. An unblocked target out
        /// of range is chased. If no blocking building is found, the code falls through to start an
        /// attack, and the range checks inside Attack decide whether any damage lands.
        /// </summary>
        protected override AI_Actions ActionAttack()
        {
            if ( isDead )
            {
                return AI_Actions.death;
            }

            if ( isStaggered )
            {
                return AI_Actions.stagger;
            }

            if ( isKnockdowned )
            {
                return AI_Actions.knockdown;
            }


            if ( currentTargetWorldObject && currentTargetWorldObject.parameters.health <= 0 )
            {
                return AI_Actions.eat;
            }

            if ( !CanAttackTarget() )
            {
                if ( currentTarget )
                {
                    // When the line is blocked, the search looks for a building within 5 units of
                    // the target.
                    if ( CheckCollisionsBetween( currentTarget ) )
                    {
                        if ( FindBlockingPathTarget( 5.0f ) )
                        {
                            movement.EnableAgent();
                            movement.IsStopped( false );

                            currentTargetVec = currentTarget.transform.position;
                            movement.SetDestination( currentTargetVec, moveSpeed );

                            return AI_Actions.walk;
                        }

                    }
                    else
                    {

                        movement.EnableAgent();
                        movement.IsStopped( false );

                        currentTargetVec = currentTarget.transform.position;
                        movement.SetDestination( currentTargetVec, moveSpeed );

                        return AI_Actions.walk;
                    }

                }
                else
                {
                    return AI_Actions.idle;
                }
            }

            // isAttacking stays true for the whole attack cycle, so only one attack coroutine runs
            // at a time.
            if ( !isAttacking )
            {
                isPointOfInterestActive = false;
                StartCoroutine (RotateToLookAt());
                StartCoroutine(Attack());
            }

            return AI_Actions.attack;
        }
        
        /// <summary>
        /// With attackTime 2, eventAttack fires at 0 s, damage is applied at 1 s and isAttacking
        /// clears at 2 s. If there is no target at the start, nothing happens and isAttacking stays
        /// false.
        /// </summary>
        IEnumerator Attack()
        {
            if ( currentTarget )
            {
                isAttacking = true;
                

                if ( !isDead && Vector3.Distance( currentTarget.transform.position, transform.position ) < attackDistance )
                {
                    eventAttack.Invoke();
                }

                yield return new WaitForSeconds(attackTime/2);

                // Range is checked again because the target may have moved or been dropped during the wind-up.
                if ( currentTarget && !isDead && Vector3.Distance( currentTarget.transform.position, transform.position ) < attackDistance )
                {
                    currentTargetWorldObject.AddHealth( -attackDamage, gameObject );
                }
                
                yield return new WaitForSeconds(attackTime/2);

                isAttacking = false;
            }
        }

        /// <summary>
        /// Checks run in order: no target, dead target, blocked line, distance. A dead target is
        /// also dropped here as a side effect.
        /// </summary>
        private bool CanAttackTarget()
        {

            if ( currentTarget == null )
            {
                return false;
            }

            if ( currentTargetWorldObject && currentTargetWorldObject.parameters.health <= 0 )
            {
                currentTarget = null;
                currentTargetWorldObject = null;
                return false;
            }

            if ( CheckCollisionsBetween( currentTarget ) )
            {
                return false;
            }

            if ( Vector3.Distance( currentTarget.transform.position, transform.position ) < attackDistance )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns toward the body, fires eventEat and drops currentTarget. The result is idle
        /// whether or not a target was present.
        /// </summary>
        protected override AI_Actions ActionEat()
        {
            if ( isDead )
            {
                return AI_Actions.death;
            }

            if ( isStaggered )
            {
                return AI_Actions.stagger;
            }

            if ( isKnockdowned )
            {
                return AI_Actions.knockdown;
            }

            if ( currentTarget && currentTargetWorldObject )
            {
		        StartCoroutine (RotateToLookAt());
		        eventEat.Invoke();
                currentTarget = null;

                return AI_Actions.idle;
            }

            return AI_Actions.idle;
        }

        /// <summary>
        /// With aiStaggerTicks 3 after a full stagger (done = 0), three ticks return stagger while
        /// done climbs to 3. The fourth tick clears the flag and returns idle.
        /// </summary>
        protected override AI_Actions ActionStagger()
        {
            if ( isDead )
            {
                return AI_Actions.death;
            }

            if ( isKnockdowned )
            {
                return AI_Actions.knockdown;
            }

            if ( aiStaggerTicksDone < aiStaggerTicks )
            {
                aiStaggerTicksDone++;
                return AI_Actions.stagger;
            }
            else
            {
                isStaggered = false;

            }

            return AI_Actions.idle;

        }

        /// <summary>
        /// With aiKnockdownTicks 3, three ticks count done up to 3. The next tick fires
        /// eventKnockdownUp, clears the flag and pushes done to 4, but still returns knockdown.
        /// Only the tick after that returns idle, which gives the get-up one extra tick.
        /// </summary>
        protected override AI_Actions ActionKnockdown()
        {
            if ( isDead )
            {
                return AI_Actions.death;
            }

            // A stagger that was pending when the knockdown began is cancelled, so it does not
            // resume afterwards.
            if ( isStaggered )
            {
                isStaggered = false;
            }


            if ( aiKnockdownTicksDone < aiKnockdownTicks )
            {
                aiKnockdownTicksDone++;
                return AI_Actions.knockdown;
            }
            else if ( aiKnockdownTicksDone == aiKnockdownTicks )
            {

                eventKnockdownUp.Invoke();
                isKnockdowned = false;

                aiKnockdownTicksDone++;

                return AI_Actions.knockdown;
            }

            return AI_Actions.idle;

        }

        /// <summary>
        /// Heads for currentTargetVec as set by the last search or hit. eventEnemySpotted is also
        /// fired by FindNewTarget when it succeeds.
        /// </summary>
        protected override AI_Actions ActionAlarmed()
        {
            if ( isDead )
            {
                return AI_Actions.death;
            }

            if ( isStaggered )
            {
                return AI_Actions.stagger;
            }

            if ( isKnockdowned )
            {
                return AI_Actions.knockdown;
            }
            
            isPointOfInterestActive = false;
            
            eventEnemySpotted.Invoke();
            movement.EnableAgent();
            movement.IsStopped( false );
            movement.SetDestination( currentTargetVec, moveSpeed );

            return AI_Actions.walk;
        }
        
        /// <summary>
        /// Consumes the pending point of interest and walks to it at the zombie's own height.
        /// </summary>
        protected override AI_Actions ActionQuestion()
        {
            if ( isDead )
            {
                return AI_Actions.death;
            }

            if ( isStaggered )
            {
                return AI_Actions.stagger;
            }

            if ( isKnockdowned )
            {
                return AI_Actions.knockdown;
            }

            eventQuestion.Invoke();

            isPointOfInterestActive = false;
            currentTargetVec = pointOfInterest;
            currentTargetVec.y = transform.position.y;
            movement.EnableAgent();
            movement.IsStopped( false );
            movement.SetDestination( currentTargetVec, moveSpeed );

            return AI_Actions.walk;
        }

        /// <summary>
        /// Runs 40 steps, each turning 20% of the remaining angle toward the target. For a still
        /// target about 11% of the angle remains after 10 steps (0.8^10). The look rotation keeps
        /// the height difference, so the body can pitch. If the target disappears, the remaining
        /// steps pass without waiting.
        /// </summary>
        IEnumerator RotateToLookAt()
        {
            if ( currentTarget )
            {
                isRotating = true;

                for ( int i = 0; i < 40; i++ )
                {
                    if ( currentTarget )
                    {
                        var rotation = Quaternion.LookRotation(currentTarget.transform.position - transform.position);
                        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 0.2f);

                        yield return new WaitForSeconds(0.01f);
                    }
                }

                isRotating = false;
            }
        }

        /// <summary>
        /// Flattens the target's height so the zombie turns only about the vertical axis. Requires
        /// a non-null currentTarget.
        /// </summary>
        private void LookAtTarget()
        {
            var enemyTarget = currentTarget.transform.position;
            enemyTarget.y = transform.position.y;
            transform.LookAt( enemyTarget );
        }

        /// <summary>
        /// Clears currentTarget, then uses the distance to the previous target as the bar, so a
        /// candidate must be strictly nearer. The previous target itself ties and is rejected. The
        /// first collider that passes every filter wins, in OverlapSphere order. On failure the
        /// previous target and its position are restored; with no previous target, currentTarget
        /// stays null.
        /// </summary>
        private bool FindNewTarget(float range, bool anything = false)
        {
            GameObject prevTarget = currentTarget;

            currentTarget = null;
            float minDistance = 9999;

            if ( prevTarget != null )
            {
                minDistance = Vector3.Distance( prevTarget.transform.position, transform.position );
            }

            float currentDistance = 0f;

            Collider[] hitColliders = Physics.OverlapSphere (transform.position, range, attackLayerMask);
            for( int i = 0; i < hitColliders.Length; ++i)
            {
                var newTarget = hitColliders [i].gameObject;
                var newTargetWorldObject = hitColliders [i].gameObject.GetComponent<CWorldObjectBase> ();

                currentDistance = Vector3.Distance( newTarget.transform.position, transform.position );
                
                // A candidate must have a world object of another creatureType, have no building
                // on the line to it and lie inside the small view triangle.
                if( newTargetWorldObject && currentDistance < minDistance && newTargetWorldObject && newTargetWorldObject.parameters.creatureType != worldObject.parameters.creatureType && !CheckCollisionsBetween( newTarget ) && CheckIfObjectIsInViewCone( false, newTarget ) )
                {	
                    minDistance = Vector3.Distance( newTarget.transform.position, transform.position );

                    currentTargetWorldObject = newTargetWorldObject;
                    currentTarget = newTarget;
                    currentTargetVec = newTarget.transform.position;
                    
                    eventEnemySpotted.Invoke();
                    return true;
                }
            }

            // Не нашлось - возвращаемся к старому.
            if ( prevTarget != null )
            {
                currentTargetWorldObject = prevTarget.GetComponent<CWorldObjectBase>();
                currentTarget = prevTarget;
                currentTargetVec = prevTarget.transform.position;
            }

            return false;
        }

        private bool FindBlockingPathTarget(float range)
        {
            if ( !currentTarget )
            {
                return false;
            }

            GameObject prevTarget = currentTarget;

            currentTarget = null;
            float minDistance = 9999;
            float currentDistance = 0f;

            // The center expression reduces to the target's own position, so the sphere searches
            // around the target.
            Collider[] hitColliders = Physics.OverlapSphere ( transform.position + (prevTarget.transform.position - transform.position), range, buildingLayerMask);
            for( int i = 0; i < hitColliders.Length; ++i)
            {
                var newTarget = hitColliders [i].gameObject;
                var newTargetWorldObject = hitColliders [i].gameObject.GetComponent<CWorldObjectBase> ();

                currentDistance = Vector3.Distance( newTarget.transform.position, transform.position );
                
                if( newTargetWorldObject  && currentDistance < minDistance && newTargetWorldObject && newTargetWorldObject.parameters.creatureType != worldObject.parameters.creatureType )
                {	
                    minDistance = Vector3.Distance( newTarget.transform.position, transform.position );

                    currentTargetWorldObject = newTargetWorldObject;
                    currentTarget = newTarget;
                    currentTargetVec = newTarget.transform.position;
                    
                    return true;
                }
            }
            
            // No building found: back to the previous target.
            currentTarget = prevTarget;
            return false;
        }

        /// <summary>
        /// Like FindNewTarget but on the pickable layer, with no line or view checks. On failure
        /// currentTarget is left null.
        /// </summary>
        private bool FindPickableTarget(float range)
        {
            GameObject prevTarget = currentTarget;

            currentTarget = null;
            float minDistance = 9999;
            float currentDistance = 0f;

            Collider[] hitColliders = Physics.OverlapSphere ( transform.position, range, pickLayerMask);
            for( int i = 0; i < hitColliders.Length; ++i)
            {
                var newTarget = hitColliders [i].gameObject;
                var newTargetWorldObject = hitColliders [i].gameObject.GetComponent<CWorldObjectBase> ();

                currentDistance = Vector3.Distance( newTarget.transform.position, transform.position );
                
                if( newTargetWorldObject && currentDistance < minDistance && newTargetWorldObject && newTargetWorldObject.parameters.creatureType != worldObject.parameters.creatureType )
                {	
                    minDistance = Vector3.Distance( newTarget.transform.position, transform.position );

                    currentTargetWorldObject = newTargetWorldObject;
                    currentTarget = newTarget;
                    currentTargetVec = newTarget.transform.position;
                    
                    return true;
                }
            }

            return false;
        }
        

        /// <summary>
        /// Casts between points 1 unit above both pivots, against the Building layer only and
        /// ignoring triggers. A missing target counts as unblocked.
        /// </summary>
        public bool CheckCollisionsBetween( GameObject target )
        {
            if ( !target )
            {
                return false;
            }

            RaycastHit hit;

            // Это проверяет коллизии по пути от цели до себя.
            bool hitSomething = Physics.Linecast(
                target.transform.position + Vector3.up *1f,
                this.transform.position + Vector3.up * 1f,
                out hit,
                buildingLayerMask,
                QueryTriggerInteraction.Ignore );

            return hitSomething;
        }

        /// <summary>
        /// The triangle has its apex at the zombie and two far corners viewDistance ahead, shifted
        /// sideways by the cone vector. Example: at the origin facing +z with cone (5,0,0) and
        /// viewDistance 12, the corners are (5,0,12) and (-5,0,12). A point at (0,0,6) is inside,
        /// and one at (0,0,13) lies past the far edge.
        /// </summary>
        private bool CheckIfObjectIsInViewCone(bool isWide, GameObject obj)
        {
        	if ( isWide )
			{
                if ( PointInTriangle( obj.transform.position, transform.position, transform.position + transform.forward * viewDistance + transform.rotation * ViewConeWide, transform.position + transform.forward * viewDistance - transform.rotation * ViewConeWide ) )
                {
			    	return true;
			    }
			}
			else
			{
				 if ( PointInTriangle( obj.transform.position, transform.position, transform.position + transform.forward * viewDistance + transform.rotation * ViewConeSmall, transform.position + transform.forward * viewDistance - transform.rotation * ViewConeSmall ) )
				 {
					 return true;
				 }
			}
			 
			 return false;
        }

		/// <summary>
		/// p1 and p2 are on the same side of line ab when their cross products with ab point the
		/// same way. A zero dot product, meaning a point on the line, counts as the same side.
		/// </summary>
		private bool TriangleSameSide(Vector3 p1, Vector3 p2, Vector3 a, Vector3 b)
		{
		 	var cp1 = Vector3.Cross(b - a, p1 - a);
		    var cp2 = Vector3.Cross(b - a, p2 - a);
		 
		    if ( Vector3.Dot(cp1, cp2 ) >= 0 )
		    {
		    	return true;
		    }
		 
		    return false;
		}
		 
		/// <summary>
		/// A point is inside when, for each edge, it lies on the same side as the opposite vertex.
		/// </summary>
		private bool PointInTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
	        if ( TriangleSameSide(p, a, b, c)  && TriangleSameSide(p, b, a, c) && TriangleSameSide(p, c, a, b) )
	        {
	        	return true;
	        }

		    return false;
		}

		/// <summary>
		/// Draws only while health is above zero: the line to the current target and the outlines
		/// of both view triangles.
		/// </summary>
		private void OnDrawGizmosSelected()
        {
	        if ( worldObject.parameters.health > 0 )
	        {
	            if ( currentTarget )
	            {
                    Debug.DrawLine( transform.position + Vector3.up * 1f, currentTarget.transform.position + Vector3.up * 1f, Color.green );
	            }

				// Рисуем ViewCone
                Debug.DrawLine( transform.position, transform.position + transform.forward * viewDistance + transform.rotation * ViewConeSmall );
                Debug.DrawLine( transform.position, transform.position + transform.forward * viewDistance - transform.rotation * ViewConeSmall );
				Debug.DrawLine( transform.position + transform.forward * viewDistance + transform.rotation * ViewConeSmall, transform.position + transform.forward * viewDistance - transform.rotation * ViewConeSmall );

                Debug.DrawLine( transform.position, transform.position + transform.forward * viewDistance + transform.rotation * ViewConeWide );
                Debug.DrawLine( transform.position, transform.position + transform.forward * viewDistance - transform.rotation * ViewConeWide );
                Debug.DrawLine( transform.position + transform.forward * viewDistance + transform.rotation * ViewConeWide, transform.position + transform.forward * viewDistance - transform.rotation * ViewConeWide );
			}

		}


        /// <summary>
        /// health is treated as the change, since Attack passes -attackDamage. Non-negative changes
        /// return early. A killing hit still falls through to the stagger checks below. Knockdown
        /// needs an existing stagger plus a large hit; a large hit alone gives a full stagger;
        /// smaller hits give short staggers while the in-a-row count is below its limit. Example:
        /// with aiKnockdownStartsAt 10 and chance 100, a -15 hit while staggered knocks the zombie
        /// down.
        /// </summary>
        public void HealthChanged(float health, GameObject from)
		{
            if ( worldObject.parameters.health <= 0 && isDead )
            {
                return;
            }
            if ( worldObject.parameters.health <= 0 && !isDead )
            {

                baseCollider.enabled = false;
                isDead = true;
                movement.DisableAgent();

                eventDeath.Invoke();
            }
			   if ( health >= 0 )
		       {
		           return;
		       }
              

              eventTakeDamage.Invoke();
              // Every damaging hit counts, including the large ones. With max 2: hit 1 makes the
              // count 1 and gives a short stagger, hit 2 makes it 2 and gives none, and hit 3
              // makes it 3, which resets the count to 0.
              smallStaggersInRow++;

		      if ( !isKnockdownDisabled && !isKnockdowned && isStaggered && Mathf.Abs( health ) > aiKnockdownStartsAt
				      && UnityEngine.Random.Range( 0, 100 ) < aiKnockdownChance )
		      {
		          isKnockdowned = true;
		          isStaggered = false;
		          aiKnockdownTicksDone = 0;
		          movement.IsStopped( true );
			      eventKnockdownDown.Invoke();
		      }

		      else if( !isStaggerDisabled && !isStaggered && !isKnockdowned && Mathf.Abs( health ) > aiStaggerStartsAt
				      && UnityEngine.Random.Range( 0, 100 ) < aiStaggerChance )
		      {
		          isStaggered = true;
		          isKnockdowned = false;
		          aiStaggerTicksDone = 0;
		          movement.IsStopped( true );

                  // Passes the stagger length in seconds, e.g. 3 ticks × 1 s = 3. This assumes
                  // ticks at aiTickRate, while the base loop ticks every 0.1 s when isAlarmed is
                  // set.
                  eventTakeDamageStagger.Invoke( aiStaggerTicks * aiTickRate );
              }
              else if ( smallStaggersInRow < maxSmallStaggersInRow )
              {
                  isStaggered = true;
                  // Setting done to one below the limit leaves a single stagger tick before
                  // ActionStagger clears the flag.
                  aiStaggerTicksDone = aiStaggerTicks - 1;
                  movement.IsStopped( true );
                  eventStaggerShort.Invoke();
		       }


              if ( smallStaggersInRow >= maxSmallStaggersInRow + 1 )
              {
                  smallStaggersInRow = 0;
              }

			  // Any attacker with a world object becomes the target, so the zombie turns on
			  // whoever hit it.
			  if ( from && from.GetComponent<CWorldObjectBase>() )
			  {
                currentTargetWorldObject = from.GetComponent<CWorldObjectBase>();
                currentTarget = from;
				currentTargetVec = from.transform.position;
              }
		}

        /// <summary>
        /// Accepted only while idle, walking or eating. Idle then uses it on its next pass without
        /// waiting for roamTimer.
        /// </summary>
        public void PointInterest( Vector3 interest )
        {
            if ( currentAction == AI_Actions.idle ||
                    currentAction == AI_Actions.walk ||
                    currentAction == AI_Actions.eat )
            {
                isPointOfInterestActive = true;
                pointOfInterest = interest;
            }
        }
    }
}
