/*
 * Runs a periodic, coroutine-driven state machine for a creature. Awake tags the world object as a
 * creature, caches a WaitForSeconds of aiTickRate seconds, then calls the InitAwake and AfterAwake
 * hooks in that order. OnEnable starts the loop after a random delay; each tick calls
 * StateMachine, which dispatches on currentAction to the matching Action method and stores its
 * return value as the next action. OnDisable ends the loop, and the base Action methods all return
 * idle, so subclasses override them to give the creature behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AI_Actions = EAIActions;

namespace dalvinia
{
    public class AI_BaseLogic : MonoBehaviour
    {
        [Header("Базовые параметры")]
        public CWorldObjectBase worldObject;
        public Collider baseCollider;                 
        public AI_Movement movement;

        /// <summary>
        /// Holds the enum's default value until the first tick; after that, each tick overwrites it
        /// with whatever the matching Action method returns.
        /// </summary>
        protected AI_Actions currentAction;
        protected WaitForSeconds shortWait;

        /// <summary>
        /// Период между вызовами StateMachine в секундах.
        /// </summary>    
        public float aiTickRate = 1.0f;

        protected void Awake()
        {
            worldObject.objectType = EWorldObjectBaseType.creature;
            // The wait is built once from aiTickRate, so changing aiTickRate after Awake does not
            // change the tick period.
            shortWait = new WaitForSeconds(aiTickRate);

            InitAwake();
            AfterAwake();
        }

        /// <summary>
        /// Я хочу перезаписывать в дочернем классе
        /// </summary>
        public virtual void InitAwake()
        {
        }

        /// <summary>
        /// Чтобы перезаписывать в дочернем классе
        /// </summary>
        public virtual void AfterAwake()
        {
        }



        /// <summary>
        /// Начинает таймер ожидания и вызывает State Machine.
        /// </summary>    
        public virtual void OnEnable()
        {
            // Чтобы ИИ не вызывали $все$ одновременно
            StartCoroutine(CoroutinedUpdate(Random.Range(0.1f, 0.9f)));
        }

        public virtual void OnDisable()
        {
            // Cancels the pending tick coroutine. Re-enabling starts a fresh loop through
            // OnEnable, with a new random delay.
            StopAllCoroutines();
        }

        /// <summary>
        /// Здесь происходит вся работа с ИИ
        /// </summary>    
        protected virtual void StateMachine()
        {
            // Values without a case here leave currentAction unchanged, so the same state is tried
            // again on the next tick.
            switch (currentAction)
            {
                case AI_Actions.idle:
                    currentAction = ActionIdle();
                    break;
                case AI_Actions.walk:
                    currentAction = ActionWalk();
                    break;
                case AI_Actions.attack:
                    currentAction = ActionAttack();
                    break;
                case AI_Actions.death:
                    currentAction = ActionDeath();
                    break;
                case AI_Actions.search:
                    currentAction = ActionSearch();
                    break;
                case AI_Actions.stagger:
                    currentAction = ActionStagger();
                    break;
                case AI_Actions.eat:
                    currentAction = ActionEat();
                    break;
                case AI_Actions.speak:
                    currentAction = ActionSpeak();
                    break;
                case AI_Actions.knockdown:
                    currentAction = ActionKnockdown();
                    break;
                case AI_Actions.alarmed:
                    currentAction = ActionAlarmed();
                    break;
                case AI_Actions.question:
                    currentAction = ActionQuestion();
                    break;
            }
        }

        IEnumerator CoroutinedUpdate(float startwith)
        { 
            // Only OnEnable passes a positive delay; every restart passes 0.0 and waits shortWait
            // instead. Example: aiTickRate 1.0 and a start of 0.4 give StateMachine calls at about
            // 0.4 s, 1.4 s, 2.4 s.
            if (startwith > 0)            
            {
                // it must desynchronize from .StateMachine(); creatures in OnEnable()
                yield return new WaitForSeconds(startwith);
            }
            else
            {
                yield return shortWait;
            }             

            StateMachine();        

            // Each tick starts the next coroutine and then finishes, so only one loop coroutine is
            // pending at a time for OnDisable to stop.
            StartCoroutine(CoroutinedUpdate(0.0f));        
        }

        protected virtual AI_Actions ActionIdle()
        {
            // The base class therefore stays in idle on every tick unless a subclass overrides
            // these methods.
            return AI_Actions.idle;
        }

        /// <summary>
        /// Некст бихейвиоуры предоставляют только базовое определение.
        /// </summary>    
        protected virtual AI_Actions ActionWalk()
        {        
            return AI_Actions.idle;
        }

        protected virtual AI_Actions ActionAttack()
        {
            return AI_Actions.idle;
        }
        protected virtual AI_Actions ActionStagger()
        {
            return AI_Actions.idle;
        }
        protected virtual AI_Actions ActionDeath()
        {
            return AI_Actions.idle;
        }
        protected virtual AI_Actions ActionSearch()
        {
            return AI_Actions.idle;
        }
        protected virtual AI_Actions ActionEat()
        {
            return AI_Actions.idle;
        }
        protected virtual AI_Actions ActionSpeak()
        {
            return AI_Actions.idle;
        }
        protected virtual AI_Actions ActionKnockdown()
        {
            return AI_Actions.idle;
        }
        protected virtual AI_Actions ActionAlarmed()
        {
            return AI_Actions.idle;
        }
        protected virtual AI_Actions ActionQuestion()
        {
            return AI_Actions.idle;
        }
    }
}
