/*
 * Abstract MonoBehaviour base for the states a UnitBody controller runs. SetUp binds the
 * controller, its group listener and its AIDataObjectMono, registers the state's AIVarDefinition
 * fields, and then seeds two shared data values. The controller drives OnEnter(messages),
 * OnUpdate(finishingQuickly) and OnExit(newState), which set the running flags before calling the
 * abstract hooks. A next state is queued with SetNextState and fired by TransitionToNextState, and
 * entering can be blocked for a while by a timer that Update counts down.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using JG_Lib.AI;


namespace JG_Lib.Characters
{
    public abstract class UnitState : MonoBehaviour, IAIDataObjectVarSource
    {
        public const string E_OnHurtEvent = "OnHurt";
        public const string E_OnDeathEvent = "OnDeath";
        public const string E_OnHurtEndedEvent = "OnHurtEnded";
        public const string E_OnFailedToTransitionEvent = "OnFailedToTransition";

        [SerializeField] UnitBody controller;
        [SerializeField] protected string customStateName = ""; // member used by derived classes that want to change the name of the state, dynamically
        [SerializeField] bool transitionToSelf;
        protected bool isStateRunning;
        protected bool isFinishingQuickly;
        protected System.Type nextState;

        /// <summary>
        /// Any value at or below zero means entry is allowed.
        /// </summary>
        protected float timeToBlockTransition = -1; //used to set the time we want to block transation to other states

        /// <summary>
        /// Replaced on every OnEnter; null until the state has first been entered.
        /// </summary>
        public Dictionary<string, object> lastRecievedOnEnterMessages { get; private set; } 

        public virtual GroupBehaviorType behaviorType => GroupBehaviorType.Neutral;

        public virtual bool CanUseInternalUpdate()
        {
            return true;
        }

        public string GetStateName()
        {
            // Falls back to the type's full name when getStateName is null or empty, and derived
            // states may override getStateName.
            return string.IsNullOrEmpty(getStateName) ? this.GetType().FullName : getStateName;
        }

        public UnitBody GetControllerU { get { return controller; } }

        protected virtual string getStateName => customStateName;
        protected GameObject controllerGO { get { return controller.gameObject; } }
        protected JG_AIGroupListener listener { get; private set; }
        protected AIDataObjectMono data { get; private set; }

        /// <summary>
        /// this should typically not be a problem, but passing MonoBehaviors as references is risky because they can be destroyed
        /// and if they are destroyed, the reference will be just missleading, thats why instead of a reference to GameObject, the states
        /// should store a reference to the unit's body (a MonoBehavior) and provide a function to get the actual GameObject of the controller.
        /// </summary>
        public void SetNextState(System.Type t) { this.nextState = t; }
        public bool TransitionToNextState()
        {
            // Returns false when nothing is queued; otherwise it asks the controller for a
            // non-forced transition and clears the queue.
            var t = this.nextState;
            if (t == null)
                return false;

            controller.TransitionToState(t,false);
            nextState = null;
            return true;
        }
        public virtual void SetUp(UnitBody controller)
        {
            this.controller = controller;
            // The listener is read from the controller's GameObject.
            this.listener = controller.GetComponent<JG_AIGroupListener>();
            if (controller)
            {
                data = controller.GetComponent<AIDataObjectMono>();
                if (!data)
                {
                    // Returning here also skips the seeding of the two values below.
                    return;
                }
                var defs = AIVarDefinition.ExtractDefsFromInst(this);
                foreach (var def in defs)
                {
                    def.Setup(data);
                }
                data.AddVariablesIfNew(defs);
            }
            // The data object is shared by every state on the unit, so each state's SetUp resets
            // these two values.
            data.SetBool("hasEnteredAttackState", false);
            data.SetInt("remainingAttacksCount", 0);
        }
        public void OnEnter(Dictionary<string,object> messages)
        {
            // The flags and messages are set before the hook runs, so OnEnter overrides can read
            // them.
            isFinishingQuickly = false;
            lastRecievedOnEnterMessages = messages;
            isStateRunning = true;
            OnEnter();
        }
        public abstract void OnEnter();
        public void OnUpdate(bool finishingQuickly)
        {
            // The flag is stored before the hook runs, and FinishQuicklyUpdate runs only if it is
            // still true afterwards, so OnUpdate can clear isFinishingQuickly to skip it.
            isFinishingQuickly = finishingQuickly;
            OnUpdate();

            if(isFinishingQuickly)
            {
                FinishQuicklyUpdate();
            }
        }
        public abstract void OnUpdate();
        public virtual void FinishQuicklyUpdate() { }
        public virtual void OnFixedUpdate() { }
        /// <summary>
        /// The base ignores newState, and overrides can use it to see which state comes next.
        /// </summary>
        public virtual void OnExit(UnitState newState)
        {
            isFinishingQuickly = false;
            isStateRunning = false;
            OnExit();
        }
        public abstract void OnExit();
        public virtual bool CanLeaveStateExternally() { return true; }
        public bool CanEnterStateInternally()
        {
            // BlockStateEnterForSeconds(2) makes this false for about two seconds of Update
            // frames; after that the subclass check decides.
            return timeToBlockTransition <= 0 && I_CanEnterStateInternally();
        }
        public virtual bool I_CanEnterStateInternally() { return true; }
        public void BlockStateEnterForSeconds(float seconds)
        {
            // Replaces any remaining block time instead of adding to it.
            timeToBlockTransition = seconds;
        }
        protected virtual void Reset()
        {
            controller = GetComponent<UnitBody>();
            // In the editor, the controller is taken from this GameObject or else from its parent.
            if (!controller && transform.parent)
            {
                controller = transform.parent.GetComponent<UnitBody>();
            }
        }

        protected virtual void Update()
        {
            // The timer only counts down while this component's Update runs, and it stops once it
            // reaches zero or just below.
            if (timeToBlockTransition > 0)
            {
                timeToBlockTransition -= Time.deltaTime;
            }
        }

        protected virtual GameObject player
        {
            get
            {
                // The cached player is looked up again when it is missing, destroyed or inactive;
                // FindGameObjectWithTag only returns active objects.
                if (!m_player || !m_player.activeInHierarchy)
                {
                    m_player = GameObject.FindGameObjectWithTag("Player");
                }
                return m_player;
            }
        }

        GameObject m_player;

        protected bool IsInRange3D(float range)
        {
            float f;
            return IsInRange3D(range, out f);
        }
        protected bool IsInRange3D(float range, out float dist)
        {

            // Distance is measured to the controller's closest target.
            var target = GetClosestTarget;
            return controller.IsInRange3D(target.transform.position, range, out dist, target.transform.GetRad(0.5f), true);
        }
        protected virtual bool IsGoingToSpecialTarget()
        {
            return false;
        }

        protected GameObject GetClosestTarget => controller.GetClosestTarget;

        public virtual void RecieveEvent(string e, Dictionary<string,object> data) { }
        public virtual void OnFailedToTransition(UnitState newState,UnitBody.FailedToTransitionReason reason, Dictionary<string,object> fullMsgData) { }

        public T GetController<T>() where T : UnitBody
        {
            // A controller that already is a T is returned as it is.
            if(controller is T)
            {
                return controller as T;
            }
            else
            {
                // Otherwise a T on the controller's GameObject is searched for and, if found,
                // replaces the stored controller, so later GetControllerU calls return it; a
                // failed search returns null and keeps the old controller.
                var t = controller.GetComponent<T>();
                if(t)
                {
                    controller = t;
                }
                return t;
            }

        }
    }
}
