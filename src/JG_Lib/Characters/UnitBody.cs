/*
 * Base Unity component for AI units. It owns a list of UnitState components and runs the active
 * one from Update and FixedUpdate while thinking is allowed. Transition requests pass through name
 * remapping, the group listener's behavior allowance, entry and exit checks, and then OnExit and
 * OnEnter. Within one tick, a new state may run its OnUpdate straight away, so a chain of states
 * can advance in a single frame up to a fixed cap. Animation events set the hurt and attack flags,
 * and static helpers find the owning unit from any GameObject or subscribe to its death.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JG_Lib.AI;
using UnityEngine;
using WellaNor.Characters;

namespace JG_Lib.Characters
{
    /// <summary>
    /// Subclasses supply health, damage and death; everything else here is shared state-machine and
    /// combat plumbing.
    /// </summary>
    public abstract class UnitBody : MonoBehaviour,IAimTarget
    {
        /// <summary>
        /// Key in the messages dictionary given to ActivateState; a bool true value skips the group
        /// listener's behavior check.
        /// </summary>
        public const string IgnoreGroupListenerMsg = "IgnoreGroupListener";
        /// <summary>
        /// Key in the messages dictionary; a bool true value skips the new state's
        /// CanEnterStateInternally check.
        /// </summary>
        public const string IgnoreInternalTransitionTest = "IgnoreInternalTransitionTest";

        /// <summary>
        /// Its GetResult is ANDed with hurtBreaksCurrState in CanHurtBreakCurrState, which gates
        /// OnNoKillDamageContact.
        /// </summary>
        public MultiFuncBool ExtCanHurtBreakCurrState { get; private set; } =  new MultiFuncBool(DecisionOperator.And, true);


        /// <summary>
        /// Filled lazily by the listener property.
        /// </summary>
        private JG_AIGroupListener m_listener;



        [Header("Unit Body")]
        [SerializeField] protected LayerMask groundMask = 1;
        [SerializeField] protected Transform actualBody;
        /// <summary>
        /// The active state; null until the first successful ActivateState.
        /// </summary>
        [SerializeField] protected UnitState currState;

        /// <summary>
        /// Inspector switch; CanThink needs this, m_ExtCanThink and the animator-tag flag to all
        /// allow thinking.
        /// </summary>
        [SerializeField] private bool canThink = true;

        [SerializeField] private bool m_ExtCanThink = true;

      
        /// <summary>
        /// Reused across IsAnimatorTag calls by passing it by ref to GetCollector.
        /// </summary>
        [System.NonSerialized] public JG_AnimatorStateInfoCollector animatorCollector;
        protected bool wasInit;

       
        /// <summary>
        /// Recomputed at the start of every Update from the "PreventThinking" or "StopThinking"
        /// animator tags.
        /// </summary>
        private bool preventedThinkingByAnimTag;


        /// <summary>
        /// Previous frame's value of the attack check in Update, used to detect the moment an
        /// attack stops.
        /// </summary>
        private bool lastIsAttackingByAnimTag;
        /// <summary>
        /// Set by A_OnAttackStarted and cleared when the attack ends or stops; the Update check
        /// only counts an Attack tag while this is true.
        /// </summary>
        private bool wasAttackStartedByAnimEvent;

        public enum AttackStoppedType
        {
            AttackEndedByAnim,
            OnStoppedAttackByUpdate
        }



        private IFighterGetter fighterGetter;



        #region Visit a state a second time within the same update cycle instead of getting stuck:

        /// <summary>
        /// currTick wraps modulo this value, so it stays in 0..8191.
        /// </summary>
        private const int maxTicksCount = 8192;
        /// <summary>
        /// Cap on same-tick activations. The first activation in a tick runs OnUpdate, and so do 7
        /// nested ones; the ninth returns without running OnUpdate.
        /// </summary>
        private const int maxInternalUpdates = 8;
        private int currInternalUpdatesCount;
        private int currTick;
        /// <summary>
        /// -1 means no activation is recorded for the current chain, so the next one starts a fresh
        /// chain.
        /// </summary>
        private int lastActivationTick;
        /// <summary>
        /// Off until OnEnableDelayed runs and off again in OnDisable; while off, activations never
        /// run OnUpdate immediately.
        /// </summary>
        private bool allowsInternalUpdates;
       
        #endregion

        [Header("Brain")]
        [SerializeField] private bool hurtBreaksCurrState = true;

        /// <summary>
        /// Set by A_OnHurtStarted and cleared by A_OnHurtEnded and OnDeath; while true, both damage
        /// contact methods return early.
        /// </summary>
        protected bool isHurtingByAnim;

        [Header("Read Only")]
        [SerializeField] private List<UnitState> visitedStates = new(); // for debugging


        /// <summary>
        /// Names of the states activated in the current tick's chain, read by HasVisitedState and
        /// IsInState.
        /// </summary>
        List<string> visitedStatesInLastTranasition = new();
        /// <summary>
        /// Awake replaces this with a fresh map.
        /// </summary>
        protected UnitTransitionMap transitionsMap =new();
        protected List<UnitState> states = new();

        GameObject m_player;

        /// <summary>
        /// Awake sets this false outside the editor and debug builds, which stops visitedStates
        /// from being appended.
        /// </summary>
        bool logStates = true;
        public abstract void Die();


        public abstract void TakeDamage(int damage);


        int myRunTimeHash = -1;
        /// <summary>
        /// Combines the Awake hash code with the current attack roll, e.g. hash 5123 and roll 42
        /// give "5123_42"; with no attack in progress the roll is -1.
        /// </summary>
        public string currRuntimeAttackID => myRunTimeHash + "_" +lastAttackRng;
        int lastAttackRng = -1;


        public abstract float GetCurrHealth();


        public abstract float GetMaxHealth();


        /// <summary>
        /// Defaults to GetClosestTarget, which by default is the tagged player.
        /// </summary>
        public virtual GameObject GetAimTarget()
        {
            return GetClosestTarget;
        }


        public virtual int AimTargetPriority => 0;


        public UnitTransitionMap GetTransitionsMap => transitionsMap;


        public UnitState GetCurrStateObj => currState;


        /// <summary>
        /// Grows by deltaTime in Update only while thinking with an active state; ActivateState
        /// resets it to 0.
        /// </summary>
        public float timeInState { get; private set; }

        public JG_AIGroupListener listener
        {
            get
            {
                // Uses Unity's null check, so it queries again on each access while no listener
                // component exists.
                if(!m_listener)m_listener = GetComponent<JG_AIGroupListener>();
                return m_listener;
            }
        }


        #region Events

        public event Action<GameObject,UnitState, UnitState> E_OnNewStateActivated;
        /// <summary>
        /// True with no current state; otherwise the current state decides whether an external
        /// request may leave it.
        /// </summary>
        public bool CanTransitionExternally()
        {
            return currState == null || currState.CanLeaveStateExternally();
        }


        public enum FailedToTransitionReason
        {
            IsSameState,BehaviorAllowance, CantTransitionExternally,  CantTransitionInternally
        }

        public event Action<GameObject,UnitState,UnitState,FailedToTransitionReason> E_OnFailedToTransition;

        public delegate void OnDamageDelegate(GameObject damageReciever, int damage, Transform damageSource);
        public event OnDamageDelegate E_OnNoKillDamageContact;
        public event OnDamageDelegate E_OnKillDamageContact;
        public event System.Action<GameObject> E_OnDeath;
        public event System.Action<GameObject> E_OnHurtEnded;
        public event System.Action<UnitBody> E_OnAttackStarted;
        public event System.Action<UnitBody> E_OnAttackEnded;
        public event System.Action<UnitBody,AttackStoppedType> E_OnAttackStopped;

        #endregion


        public LayerMask GetGroundMask() { return groundMask; }
        public Animator animator { get; protected set; }



        public AIDataObjectMono data { get; protected set; }


        public void SetExtCanThink(bool toState) { m_ExtCanThink = toState; }
        /// <summary>
        /// Thinking is allowed only when none of the three flags blocks it.
        /// </summary>
        public bool CanThink
        {
            get
            {
                if(!canThink) return false;
                if (preventedThinkingByAnimTag) return false;
                if(!m_ExtCanThink) return false;
                return true;
            }
        }


        protected virtual void Reset()
        {
        }


        /// <summary>
        /// wasInit makes repeated calls do nothing. animator and actualBody are assigned before the
        /// body users are wired, because GetBody reads them. I_Awake runs last, so subclasses see
        /// fully wired components.
        /// </summary>
        protected virtual void Awake()
        {
            if (wasInit) return;
            if (!Application.isEditor && !Debug.isDebugBuild) logStates = false;
            wasInit = true;
            myRunTimeHash = GetHashCode();
            animator = GetComponent<Animator>();
            data = GetComponent<AIDataObjectMono>();
            transitionsMap = new();
            fighterGetter = GetComponent<IFighterGetter>();

            // With no inspector body, falls back to the object found by GetParentOfRenderer.
            if (!actualBody) actualBody = gameObject.GetParentOfRenderer();

            // An inspector-filled list is kept as it is. Otherwise it is collected from children,
            // without includeInactive, so states on inactive children are left out.
            if (states == null || states.Count == 0)
            {
               states = GetComponentsInChildren<UnitState>().ToList();
            }
            foreach (var v in states)
            {
                v.SetUp(this);
            }


            // Unlike the state search, this lookup and the IUnitBodyUser lookup include inactive
            // children.
            var components = GetComponentsInChildren<IOwnerHolder>(true);

            foreach(var c in components)
            {
                c.SetOwner(gameObject);
            }

            var unitUsers = GetComponentsInChildren<IUnitBodyUser>(true);

            foreach(var u in unitUsers)
            {
                // The body passed is GetBody(): the animator's object, else actualBody, else this
                // object.
                u.SetBody(gameObject,GetBody());
            }


            var finishers = AIStateActionsCollection.ExtractCollectionsFromMono(this);
            foreach(var x in finishers)
            {
                x.Setup(gameObject);
            }


            I_Awake();
        }

        protected virtual void I_Awake()
        {
        }

        /// <summary>
        /// Clears the per-tick chain bookkeeping and the attack flags. Immediate same-tick updates
        /// stay off until the delayed OnEnableDelayed call.
        /// </summary>
        protected virtual void OnEnable()
        {
            currInternalUpdatesCount = 0;
            visitedStatesInLastTranasition.Clear();
            currTick = 0;
            lastActivationTick = -1;

            preventedThinkingByAnimTag = false;
            wasAttackStartedByAnimEvent = false;
            lastIsAttackingByAnimTag = false;
            this.InvokeDelayed(1, OnEnableDelayed);
        }

        protected virtual void OnEnableDelayed()
        {
            allowsInternalUpdates = true;

        }

        protected virtual void OnDisable()
        {
            allowsInternalUpdates = false;
            // Clears the attack roll, so currRuntimeAttackID ends in -1 until the next attack
            // starts.
            lastAttackRng = -1;
        }

        protected virtual void Start()
        {
        }

     
        protected virtual void Update()
        {
            // The tick advances and the chain counter resets before the CanThink check, so ticks
            // move on even while thinking is blocked.
            currTick = (currTick + 1) % maxTicksCount; // cycle
            currInternalUpdatesCount = 0;
            preventedThinkingByAnimTag = IsAnimatorTag("PreventThinking", "StopThinking");
            if (!CanThink) return;

            
            if (currState != null)
            {
                timeInState += Time.deltaTime;
                // The state is asked to finish quickly when the group listener lists its
                // behaviorType in BehaviorsToFinishQuickly.
                bool wantsToFinish = listener != null && listener.BehaviorsToFinishQuickly.Contains(currState.behaviorType);
                currState.OnUpdate(wantsToFinish);
            }

            // An Attack tag only counts if an animation event started the attack.
            bool isAttackingByTag = IsAttackingByAnimTag() && wasAttackStartedByAnimEvent;

            // On the falling edge, e.g. true last frame and false now without A_OnAttackEnded, the
            // stop is reported here. A_OnAttackEnded clears lastIsAttackingByAnimTag, so an attack
            // that ended by event is not reported twice.
            if(lastIsAttackingByAnimTag && !isAttackingByTag)
            {
                OnStoppedAttackByUpdate();
            }

            lastIsAttackingByAnimTag = isAttackingByTag;
            I_Update();

        }


        protected virtual void I_Update()
        {
        }

        protected virtual void FixedUpdate()
        {
            // Uses the CanThink value as updated by the latest Update.
            if (!CanThink) return;
            
            if (currState != null) currState.OnFixedUpdate();
            I_FixedUpdate();
        }


        protected virtual void I_FixedUpdate()
        {
        }

        #region status

        public virtual bool isDead => GetCurrHealth() <= 0;

        /// <summary>
        /// Matches any state whose name contains "Hurt".
        /// </summary>
        public virtual bool IsInHurtState => currState != null && currState.GetStateName().Contains("Hurt");


        public virtual bool IsInHurtAnim => isHurtingByAnim;


        public virtual bool IsHurting => IsInHurtAnim || IsInHurtState;
        //^^^^ used to work out if a unit could have just killed the target, then gone into hurt state (after the target has died)

        protected bool CanHurtBreakCurrState => HurtBreaksCurrState && ExtCanHurtBreakCurrState.GetResult();


        /// <summary>
        /// Each access builds a new delegate that returns true; subclasses may override it.
        /// </summary>
        public virtual System.Func<bool> ExtCanBeKilled => new System.Func<bool>(()=>true);




        public bool HurtBreaksCurrState { get => hurtBreaksCurrState; set => hurtBreaksCurrState = value; }
        #endregion



        #region Hurt and death;

        /// <summary>
        /// Only raises the event; a kill contact during the hurt animation is ignored.
        /// </summary>
        public virtual void OnKillContact(int damage, Transform source)
        {
            if (IsInHurtAnim) return;
            E_OnKillDamageContact?.Invoke(gameObject, damage, source);
        }
        /// <summary>
        /// Order matters. The hurt animation is triggered first, then the active state gets
        /// "OnHurt", then subscribers are told. Nothing happens during a hurt animation or when
        /// hurt may not break the current state.
        /// </summary>
        public virtual void OnNoKillDamageContact(int damage, Transform source)
        {
            if (IsInHurtAnim) return;
            if (!CanHurtBreakCurrState) return;
            TriggerHurtAnimation();
            SendEventToActiveState("OnHurt");
            E_OnNoKillDamageContact?.Invoke(gameObject, damage, source);
        }



        protected virtual void TriggerHurtAnimation() { }
        protected virtual void TriggerDeathAnimation() { }



        /// <summary>
        /// Clears the hurt flag first, so later damage contacts are not ignored as hurt.
        /// </summary>
        public virtual void OnDeath()
        {
            isHurtingByAnim = false;
            TriggerDeathAnimation();
            SendEventToActiveState("OnDeath");
            E_OnDeath?.Invoke(gameObject);
        }
        #endregion

        #region Brain

        /// <summary>
        /// Resolution priority: an overridable Type, then the assigned UnitState, then defType().
        /// Each path goes through the matching overload and its remap rules.
        /// </summary>
        public void TransitionToState(ComplexState state,bool isExternal = false, Dictionary<string, object> messages = null)
        {
            if (state == null) return;

            if(state.HasOverridableType(out var type))
            {
                TransitionToState(type, isExternal, messages);
            }
            else if (state.state) TransitionToState(state.state, isExternal, messages);
            else TransitionToState(state.defType(), isExternal, messages);
        }
        /// <summary>
        /// An unknown state is added to the list. A request for the current state returns silently
        /// here, unlike ActivateState, which raises a failed event. The state name may then be
        /// remapped by the transitions map.
        /// </summary>
        public void TransitionToState(UnitState state, bool isExternalCall = false, Dictionary<string, object> messages = null)
        {
            if (state == null) return;

            //register state if its not found.
            if (!states.Contains(state)) states.Add(state);

            // can't transition into same state.
            if (currState != null && currState==state) return;

            // The transitions map may redirect a request by state name. The redirected name is then
            // resolved with checkForRemap false, so remapping never chains.
            if(transitionsMap.TryUseTransition(state.GetStateName(), out string newStateType))
            {
                // The remap target is resolved with checkForRemap false, so remapping does not
                // chain.
                TransitionToState(newStateType, isExternalCall,false, messages);
                return;
            }

            
            ActivateState(state, isExternalCall,messages);

        }
        /// <summary>
        /// A missing T is added as a component and set up. There is no same-state check here;
        /// ActivateState reports IsSameState instead.
        /// </summary>
        public void TransitionToState<T>(bool isExternalCall = false, Dictionary<string, object> messages = null) where T : UnitState
        {
            var state = (UnitState)GetState<T>();

            if(state == null)
            {
                Debug.LogWarning("State (" +  typeof(T) + ") Was not added by inspector, adding it by code for saftey, it should be added by inspector",gameObject);
                state = gameObject.AddComponent<T>();
                state.SetUp(this);
                states.Add(state);
            }


            if (transitionsMap.TryUseTransition(state.GetStateName(), out string newStateType))
            {
                TransitionToState(newStateType, isExternalCall, false, messages);
                return;
            }

            ActivateState(state, isExternalCall,messages);
        }
        public void TransitionToState(Type t, bool isExternalCall = false, Dictionary<string, object> messages = null)
        {

            // Uses the type's FullName with remapping enabled.
            TransitionToState(t.FullName, isExternalCall, true, messages);
        }


        /// <summary>
        /// The given name is resolved before the remap is checked, so a missing state is added even
        /// when the map then redirects. A name that resolves to nothing makes the call a no-op.
        /// </summary>
        public void TransitionToState(string newStateNameOrType, bool isExternalCall = false, bool checkForRemap = true, Dictionary<string, object> messages=null)
        {

            var state = GetUnitStateFromNameOrType(newStateNameOrType);
            
            if(checkForRemap)
            {
                if(transitionsMap.TryUseTransition(newStateNameOrType, out var newStateType))
                {
                    state = GetUnitStateFromNameOrType(newStateType);
                }
            }

            if (state == null) return;
            ActivateState(state, isExternalCall,messages);
          
           
        }

        public bool IsStateNameContains(string state)
        {
            // Contains already covers equality, so the second test never changes the result.
            return GetCurrStateObj != null && (GetCurrStateObj.GetStateName().Contains(state) || GetCurrStateObj.GetStateName() == state);
        }

        public bool IsInState(string state, bool useInternalUpdatesCache)
        {
            // && binds tighter than ||. The result is true when the current state's name matches,
            // or when the cache is requested and the name was activated in this tick's chain.
            return GetCurrStateObj!=null && GetCurrStateObj.GetStateName() == state || useInternalUpdatesCache && HasVisitedState(state);
        }

        public bool HasVisitedState(string state)
        {
            return visitedStatesInLastTranasition.Contains(state);
        }

        /// <summary>
        /// Returns the first state in list order whose state name, full type name, short type name
        /// or type string matches. If none matches, it tries to create the type as a component and
        /// returns null when the type is not found.
        /// </summary>
        protected UnitState GetUnitStateFromNameOrType(string nameOrType)
        {

            UnitState state = null;

            for (int i = 0; i < states.Count; i++)
            {
                var s = states[i];

                if (s.GetStateName() == nameOrType || s.GetType().FullName == nameOrType || s.GetType().Name == nameOrType || s.GetType().ToString() == nameOrType)
                {
                    state = s;
                    break;
                }
            }



            if (!state)
            {

                Debug.LogWarning("State (" + nameOrType + ") Was not added by inspector, adding it by code for saftey, it should be added by inspector", gameObject);
                var type = Type.GetType(nameOrType);
                // Assembly.GetType needs a namespace-qualified name, so a short name that
                // Type.GetType missed is not found here either.
                if (type == null) type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(nameOrType)).FirstOrDefault(t => t != null);
                if (type == null) return null;
                state = (UnitState)gameObject.AddComponent(type);
                state.SetUp(this);
                states.Add(state);
            }
            return state;
        }

        /// <summary>
        /// Routes through the Type overload, so remapping applies when the delay fires.
        /// </summary>
        public void DelayedTransitionTo(float f, Type nextState, bool isExternalCall = false)
        {
            this.InvokeDelayed(f, () => TransitionToState(nextState, isExternalCall));
        }

        public void DelayedTransitionTo<T>(float f, bool isExternalCall = false)
        {
            DelayedTransitionTo(f, typeof(T), isExternalCall);
        }

        /// <summary>
        /// Checks run in a fixed order: same state, listener allowance, internal entry, then
        /// external exit. Each failure goes through SendFailedTransitionEventToActiveState and
        /// returns false, before OnExit has run.
        /// </summary>
        protected virtual bool ActivateState(UnitState newState, bool isExternalCall,Dictionary<string,object> messages)
        {
            
            if (newState != null && currState != null && newState == currState)
            {
                SendFailedTransitionEventToActiveState(newState, FailedToTransitionReason.IsSameState);
                return false;
            }

            // Ensures OnEnter always receives a non-null dictionary.
            if (messages == null) messages = new();

            if (!(messages.ContainsKey(IgnoreGroupListenerMsg) && (bool)messages[IgnoreGroupListenerMsg]))
            {
                if (newState != null && listener!=null && !listener.IsBehaviorAllowed(newState.behaviorType, newState.GetStateName()))
                {
                    SendFailedTransitionEventToActiveState(newState, FailedToTransitionReason.BehaviorAllowance);
                    return false;
                }
            }
            if (newState != null)
            {
                if (!(messages.ContainsKey(IgnoreInternalTransitionTest) && (bool)messages[IgnoreInternalTransitionTest]) && !newState.CanEnterStateInternally())
                {
                    SendFailedTransitionEventToActiveState(newState, FailedToTransitionReason.CantTransitionInternally);
                    return false;
                }
            }
            //State transitions cached:
            var prevState = currState;

            if (currState != null)
            {

                // The external-exit check happens only for external calls and only after all entry
                // checks have passed.
                if (isExternalCall && !currState.CanLeaveStateExternally())
                {
                    SendFailedTransitionEventToActiveState(newState, FailedToTransitionReason.CantTransitionExternally);

                    return false;
                }


                // Runs while currState still holds the old state and receives the new one.
                currState.OnExit(newState);
            }

            currState = newState;
            newState.OnEnter(messages);


            if (logStates)
            {
                visitedStates.Add(newState);
            }

            // Subscribers see the new state only after its OnEnter has run.
            E_OnNewStateActivated?.Invoke(gameObject,prevState, newState);
            timeInState = 0;
            // Without immediate updates, the chain record holds only this state and no OnUpdate
            // runs until the next Update.
            if (!allowsInternalUpdates || !currState.CanUseInternalUpdate())
            {
                visitedStatesInLastTranasition.Clear();
                visitedStatesInLastTranasition.Add(currState.GetStateName());
                return true;
            }


            // A second activation in the same tick extends the chain. When the count reaches 8,
            // the chain record is kept, lastActivationTick is reset to -1 and OnUpdate is skipped.
            if (currTick == lastActivationTick)
            {
                currInternalUpdatesCount++;
                if (currInternalUpdatesCount >= maxInternalUpdates)
                {
                    currInternalUpdatesCount = 0;
                    lastActivationTick = -1;
                    return true;
                }
            }
            else
            {
                visitedStatesInLastTranasition.Clear();
            }

            visitedStatesInLastTranasition.Add(currState.GetStateName());


            lastActivationTick = currTick; 
            bool wantsToFinishQuick = listener != null && listener.BehaviorsToFinishQuickly.Contains(currState.behaviorType);
            // Runs the new state at once within the same tick; if it transitions again,
            // ActivateState is re-entered and the chain grows.
            currState.OnUpdate(wantsToFinishQuick);

            return true;
        }


        public T GetState<T>() where T : UnitState
        {
            var t = typeof(T);
            return GetState(t) as T;
        }


        public UnitState GetState(Type t)
        {
            // Matches only the exact runtime type, so subclasses of t are not returned.
            return states.Find(s => s.GetType() == t);
        }

        public string GetCurrState()
        {
            // Returns the type name, or "Empty" when there is no state.
            return currState != null ? currState.GetType().ToString() : "Empty";
        }
        public void SetBrainActivity(bool newActivity)
        {

            // Toggling enabled runs OnDisable or OnEnable, which resets the tick and attack
            // bookkeeping.
            enabled = newActivity;

        }


        #region Events

        public virtual void SendEventToActiveState(string e)
        {
            SendEventToActiveState(e, null);
        }
        public virtual void SendEventToActiveState(string e, Dictionary<string, object> data)
        {
            if (currState != null)
            {
                currState.RecieveEvent(e,data);
            }
        }

        /// <summary>
        /// Reports the failure three ways, in order. The active state gets an
        /// "OnFailedToTransition" event with "failedState" and "reason" entries, then its
        /// OnFailedToTransition callback runs, then E_OnFailedToTransition fires.
        /// </summary>
        protected virtual void SendFailedTransitionEventToActiveState(UnitState newState, FailedToTransitionReason reason)
        {
            var messages = new Dictionary<string, object>()
            {
                {"failedState", newState },
                {"reason", reason}
            };
            SendEventToActiveState("OnFailedToTransition", messages);
            if(currState!=null) currState.OnFailedToTransition(newState,reason,messages);
            E_OnFailedToTransition?.Invoke(gameObject,currState,newState,reason);
        }

        #endregion


        // a getter, cause there were problems with
        // prefabs not saving objects, they must be child objects of th prefab
        protected virtual GameObject GetBody()
        {
            // Prefers the animator's object, then actualBody, then this object. IsInRange3D and
            // IsInRange2D measure from this body.
            if (animator) return animator.gameObject;
            if (actualBody) return actualBody.gameObject;
            return gameObject;
        }

        #endregion


        #region Animations

        public virtual void A_OnHurtStarted()
        {
            isHurtingByAnim = true;
        }

        public virtual void A_OnHurtEnded()
        {
            
            isHurtingByAnim = false;
            // The active state is told before external subscribers.
            SendEventToActiveState("OnHurtEnded");
            E_OnHurtEnded?.Invoke(gameObject);
        }

        //Morphed event
        public virtual void A_OnAttackStarted(List<object> os)
        {

            // Re-rolls in 0..19999 until the value differs from the last roll, up to 512 tries, so
            // consecutive attacks get different runtime IDs. After a stop the last roll is -1, so
            // the first roll always differs.
            int attempts = UnityEngine.Random.Range(0, 20000);
            for (int i = 0; i < 512; i++)
            {
                if (attempts != lastAttackRng)
                {
                    break;
                }


                attempts = UnityEngine.Random.Range(0, 20000);
            }


            lastAttackRng = attempts;

            wasAttackStartedByAnimEvent = true;
            E_OnAttackStarted?.Invoke(this);
        }

        /// <summary>
        /// Warns but still raises the stop event when no animation-started attack is recorded.
        /// </summary>
        public virtual void OnStoppedAttackByUpdate()
        {
            if (!wasAttackStartedByAnimEvent)
            {
                Debug.LogWarning("OnStoppedAttackByUpdate called but wasAttackStartedByAnim is false");
            }

            wasAttackStartedByAnimEvent = false;
            E_OnAttackStopped?.Invoke(this, AttackStoppedType.OnStoppedAttackByUpdate);
            lastAttackRng = -1;
        }

        /// <summary>
        /// Unlike the Update-driven stop, this returns early when no attack was started. It raises
        /// both the ended and stopped events.
        /// </summary>
        public virtual void A_OnAttackEnded(List<object> os)
        {
            if (!wasAttackStartedByAnimEvent)
            {
                Debug.LogWarning("A_OnAttackEnded called but wasAttackStartedByAnim is false");
                return;
            }

            wasAttackStartedByAnimEvent = false;
            // Clearing this prevents Update from seeing a falling edge and reporting the same
            // attack as stopped again.
            lastIsAttackingByAnimTag = false;
            E_OnAttackEnded?.Invoke(this);
            E_OnAttackStopped?.Invoke(this, AttackStoppedType.AttackEndedByAnim);

            lastAttackRng = -1;
        }

        public bool IsAnimatorTag(params string[] tags)
        {
            if (!animator) return false;
            // GetCollector may return a new collector; storing it back keeps the reference for the
            // next call.
            animatorCollector = animator.GetCollector(ref animatorCollector);
            return animatorCollector.IsAnimatorTagRunning(tags);
        }

        public virtual bool IsAttackingByAnimTag()
        {
            return IsAnimatorTag("Attack");
        }

        public virtual void SetAlert(bool toState)
        {
            // Sets the bool only when the animator has an "IsAlert" parameter.
            if (animator && animator.HasVariable("IsAlert"))
            {
                animator.SetBool("IsAlert", toState);
            }
        }

        #endregion

        #region Character Management

        public virtual void Teleport(Vector3 position)
        {
            // Moves the root transform directly; the body object follows as a child.
            transform.position = position;
        }




        protected void TryAddComponent<T>() where T : Component
        {
            // Adds T only when this object has none yet.
            if (GetComponent<T>() != null) return;

            gameObject.AddComponent<T>();
        }
        #endregion


        #region Combat

        public virtual GameObject player
        {
            get
            {
                // The cached player is found again by the "Player" tag when it is missing or
                // inactive; the result is null when no active object has the tag.
                if (!m_player || !m_player.activeInHierarchy) m_player = GameObject.FindGameObjectWithTag("Player");
                return m_player;

            }
        }

        public virtual GameObject GetClosestTarget
        {
            get
            {
                return player;
            }
        }

        public GameObject GetLastAttackedTarget
        {
            get
            {
                // Returns null when no IFighterGetter was found on this object in Awake.
                if (fighterGetter == null) return null;
                return fighterGetter.GetLastAttackedTarget();
            }
        }

        public virtual float GetAttackStartRange()
        {
            // Base placeholder; subclasses are expected to return a real range instead of -1.
            Debug.LogWarning("not implemented, returning -1");
            return -1;
            
        }

        public virtual float GetAttackEndRange()
        {
            Debug.LogWarning("not implemented, returning -1");
            return -1;
          
        }

        /// <summary>
        /// The target radius extends the range. Example: body at (0,5,0), pos (3,0,4) and ignoreY
        /// give a distance of 5; range 4 plus radius 1 gives 5, so the result is true.
        /// </summary>
        public virtual bool IsInRange3D(Vector3 pos, float range, out float dist,float targetRad, bool ignoreY = true)
        {
            var dir = GetBody().transform.position - pos;
            if (ignoreY) dir.y = 0;
            dist = dir.magnitude;
            var rng = range + targetRad;
            var isIn = dist <= rng;
            return isIn;
        }

        public virtual bool IsInRange2D(Vector3 pos, float range, out float dist, float targetRad, bool ignoreY = true)
        {
            // The Vector2 cast drops z, and ignoreY then zeroes y, so with ignoreY only the x
            // difference counts. Example: body at the origin and pos (3,4,0) give a distance of 3.
            var dir = (Vector2)(GetBody().transform.position - pos);
            if (ignoreY) dir.y = 0;
            dist = dir.magnitude;
            var rng = range + targetRad;
            var isIn = dist <= rng;
            return isIn;
        }

        #endregion


        #region Statics

        /// <summary>
        /// Looks only on the given object, not its parents or children, and returns false when no
        /// UnitBody is there.
        /// </summary>
        public static bool ConnectToDeath(GameObject go, Action<GameObject> onEnemyDied)
        {

            if (!go) return false;
            var body = go.GetComponent<UnitBody>();
            if (!body) return false;
            body.E_OnDeath += onEnemyDied;
            return true;
        }
        public static bool DisconnectFromDeath(GameObject go, Action<GameObject> onEnemyDied)
        {
            if (!go) return false;
            var body = go.GetComponent<UnitBody>();
            if (!body) return false;
            body.E_OnDeath -= onEnemyDied;
            return true;
        }

        public static bool IsAnyDead(GameObject go)
        {
            if (!go) return false;

            // Checks every UnitBody on the object and returns true on the first dead one.
            var bodies = go.GetComponents<UnitBody>();

            foreach (var body in bodies)
            {
                if (body.isDead) return true;
            }
            
            return false;
        }



         /// <summary>
         /// Lookup order: a UnitBody on the object, then a damage receiver's target, then a
         /// GOCacher's target. A damage receiver whose target has no UnitBody returns null without
         /// trying the cacher.
         /// </summary>
         public static UnitBody GetUnitOwner(GameObject go)
        {
            if(!go)return null;
           
            UnitBody body = go.GetComponent<UnitBody>();

            if (body != null) return body;
            var d = go.GetComponent<IJG_DamageReciever>();

            if(d!=null)
            return d.GetTarget.GetComponent<UnitBody>();

            var cacher =  go.GetComponent<GOCacher>();
            if (cacher!=null) return cacher.target.GetComponent<UnitBody>();

            return null;
        }

        public static UnitBody GetUnitOwner<T>(T comp) where T : Component
        {
           if(!comp) return null;
            return GetUnitOwner(comp.gameObject);

        }


        /// <summary>
        /// Resolves the owning unit first, then looks for T on that unit's object.
        /// </summary>
        public static T GetUnitOwnerOfType<T>(GameObject go) where T : Component
        {

            if (!go) return null;

            UnitBody body = GetUnitOwner(go);

            if (body == null) return null;

            return body.GetComponent<T>();
        }

        #endregion
    }
}
