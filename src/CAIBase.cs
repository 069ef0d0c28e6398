/*
 * Runs a creature's AI as a state machine that advances one step per timed tick, on top of
 * CWorldObjectBase. Awake builds the two tick waits and records the starting health, then calls
 * InitAwake and AfterAwake. OnEnable starts CoroutinedUpdate, which waits one tick, lets
 * StateMachine replace currentAction with whatever the matching Action method returns, and then
 * starts itself again until OnDisable stops all coroutines. Every base Action method returns idle,
 * so the behavior comes from subclass overrides. InitAwake prepares the FMOD impact sounds, and
 * they are started on demand.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;
using Random = UnityEngine.Random;


public class CAIBase : CWorldObjectBase
{
    #region  definition

    /// <summary>
    /// Built once in Awake from aiTickRate, so changing aiTickRate later does not change the tick
    /// interval.
    /// </summary>
    protected WaitForSeconds shortWait;
    /// <summary>
    /// Fixed 0.1 s tick, used instead of shortWait while isAlarmed is set.
    /// </summary>
    protected WaitForSeconds fastWait;

    protected NavMeshAgent agent;

    protected GameObject player;
    protected ZPlayerInteraction playerInteraction;

    public Animator animController;
    public string enemyName = "Creature";
    public int experienceForKill = 10;

    public float aiTickRate = 1f; // seconds

    /// <summary>
    /// On each tick StateMachine overwrites this with the value returned by the matching Action
    /// method.
    /// </summary>
    protected EAIActions currentAction;

    public bool isAttacking;
    public bool isAlarmed;
    public bool isAlarmedAgainstPlayer;
    [HideInInspector]
    public  bool isSpeaking;

    [FMODUnity.EventRef]
    public string FMODEvent_impact_sharp;

    FMOD.Studio.EventInstance FMODEventInstance_impact_sharp;

    [FMODUnity.EventRef]
    public string FMODEvent_impact_blunt;

    FMOD.Studio.EventInstance FMODEventInstance_impact_blunt;


    public float attackDelayTime = 1f;

    public float defaultHealth;
    /// <summary>
    /// Copied into ticksToAutoDestroyDone on every OnEnable, so each enable restarts that count.
    /// </summary>
    public int ticksToAutoDestroy;
    public int ticksToAutoDestroyDone;
    public bool isDead;

    [Header("Drop rate diamonds")]
    public bool canDropDiamonds;
    public int minDropDiamonds;
    /// <summary>
    /// The upper bound is exclusive: to allow up to 5 diamonds, enter 6.
    /// </summary>
    [Tooltip("Это значение не включается в промежуток ( указывать в +1)")]
    public int maxDropDiamonds;

    #endregion

    #region Awake и updatetick

    public BIItemCollectionTranslations translations;
    [HideInInspector]
    public CQuestDialogueDataBase questDialogue;

    protected void Awake()
    {
        translations = GetComponent<BIItemCollectionTranslations>(); 
        // Delay before each tick in seconds
        fastWait = new WaitForSeconds(0.1f);
        shortWait = new WaitForSeconds(aiTickRate);

        // Read before InitAwake runs, so it holds the health the object starts with.
        defaultHealth = parameters.health;
        
        InitAwake();
        AfterAwake();
    }

    public virtual void OnEnable()
    {
        ticksToAutoDestroyDone = ticksToAutoDestroy;
        // Each enable starts a new tick chain, and OnDisable ends it with StopAllCoroutines.
        StartCoroutine(CoroutinedUpdate());

        TriggerStealth(true);
    }

    public virtual void OnDisable()
    {
        TriggerStealth(false);
        // This also stops any coroutine a subclass started, such as attack or rotation timers.
        // Re-enabling restarts only the tick chain.
        StopAllCoroutines();
    }

    protected virtual void InitAwake()
	{
		// Remember who the player is.
		player = CGameManager.manager.playerObject;
        // playerInteraction is fetched only when a player object exists at Awake time; otherwise
        // both fields stay null.
        if ( player != null )
        {
            playerInteraction = CGameManager.manager.playerInteraction;
        }

        agent = GetComponent<NavMeshAgent>();

        currentAction = EAIActions.idle;

        // The sound instance is created only when an event path has been set.
        if ( FMODEvent_impact_sharp.Length > 0 )
        {
            FMODEventInstance_impact_sharp = FMODUnity.RuntimeManager.CreateInstance ( FMODEvent_impact_sharp );
        }

        if ( FMODEvent_impact_blunt.Length > 0 )
        {
            FMODEventInstance_impact_blunt = FMODUnity.RuntimeManager.CreateInstance ( FMODEvent_impact_blunt );
        }
	}

    public void PlayImpactSoundSharp()
    {
        FMODEventInstance_impact_sharp.start();
    }

    public void PlayImpactSoundBlunt()
    {
        FMODEventInstance_impact_blunt.start();
    }

	
	/// <summary>
	/// Enum values with no case here leave currentAction unchanged. Example: in idle, if ActionIdle
	/// returns walk, the next tick calls ActionWalk.
	/// </summary>
	protected virtual void StateMachine()
    {
        switch( currentAction )
        {
            case EAIActions.idle:
                currentAction = ActionIdle();
                break;
            
			case EAIActions.walk:
				currentAction = ActionWalk();
				break;
			
			case EAIActions.attack:
                currentAction = ActionAttack();
                break;
            
			case EAIActions.death:
                currentAction = ActionDeath();
                break;
            
			case EAIActions.search:
                // В зачаток
                currentAction = ActionSearch();
                break;

            case EAIActions.stagger:
                currentAction = ActionStagger();
                break;

            case EAIActions.eat:
                currentAction = ActionEat();
                break;

            case EAIActions.speak:
                currentAction = ActionSpeak();
                break;
        }
    }
    
    /// <summary>
    /// The wait is chosen at the start of each pass, so a change to isAlarmed takes effect on the
    /// following tick. With aiTickRate 1, an idle creature ticks once a second and an alarmed one
    /// ten times a second. Each pass starts a new coroutine rather than looping.
    /// </summary>
    public IEnumerator CoroutinedUpdate()
    {
        if ( isAlarmed )
        {
            yield return fastWait;
        }
        else
        {
            yield return shortWait;
        }

        StateMachine();

        StartCoroutine(CoroutinedUpdate());
    }
    #endregion

    #region StateMachine actions
    /// <summary>
    /// Every base action returns idle; subclasses override the states they use.
    /// </summary>
    protected virtual EAIActions ActionIdle()
    {
        return EAIActions.idle;
    }

    protected virtual EAIActions ActionWalk()
    {
        return EAIActions.idle;
    }

    protected virtual EAIActions ActionAttack()
    {
        return EAIActions.idle;
    }
    
    protected virtual EAIActions ActionStagger()
    {
        return EAIActions.idle;
    }

    protected virtual EAIActions ActionDeath()
    {
        return EAIActions.idle;
    }

    protected virtual EAIActions ActionSearch()
    {
        return EAIActions.idle;
    }

    protected virtual EAIActions ActionEat()
    {
        return EAIActions.idle;
    }

    protected virtual EAIActions ActionSpeak()
    {
        return EAIActions.idle;
    }

    

    #endregion

    #region MyBoomPart
   

    /// <summary>
    /// Only stores the flag and the dialogue; it does not change the current action.
    /// </summary>
    public virtual void InitiateSpeak( bool speak, CQuestDialogueDataBase baseD  )
    {
        isSpeaking = speak;
        questDialogue = baseD;
    }

	/// <summary>
	/// Called with true on enable and false on disable. It is empty here so subclasses can fill it
	/// in.
	/// </summary>
	public virtual void TriggerStealth( bool isTriggered )
	{
		
	}

  
    #endregion
}
