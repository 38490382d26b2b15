/*
 * Base for behaviors that run inside a UnitState. Setup binds the owning state and the action
 * name, then registers the behavior's AIVarDefinition fields with the unit's AIDataObjectMono. The
 * generic subclass resolves a typed body and state and routes OnEnter, OnUpdate, OnExit and
 * IsRunning to the I_ hooks. OnUpdate enters lazily if OnEnter has not run, and IsRunning stores
 * its result in m_IsRunning.
 */
using UnityEngine;
using JG_Lib.AI;

namespace JG_Lib.Characters
{
    [System.Serializable]
    public abstract class AIStateBehavior
    {
        public bool m_IsRunning;
        public bool m_IsEntered;
        protected UnitState owner;

        /// <summary>
        /// Set by the generic OnEnter and OnExit, and read by OnUpdate to decide whether to enter
        /// first.
        /// </summary>
        public bool IsEntered { get{ return m_IsEntered; } protected set{ m_IsEntered = value; } }
        public string behaviorName = "";
        public AIStateBehavior()
        {
        }

        public virtual bool BlocksTransition()
        {
            return false;
        }
        public virtual void Setup(UnitState state, string action)
        {
            owner = state;
            behaviorName = action;
            var data = state.GetControllerU.data;
            // With no data object on the controller, no variables are registered.
            if (data)
            {
                // Each definition is set up against the data object before the whole set is added,
                // so only names not yet present are created.
                var defs = AIVarDefinition.ExtractDefsFromInst(this);
                foreach (var def in defs)
                {
                    def.Setup(data);
                }
                data.AddVariablesIfNew(defs);
            }
        }

        public abstract void OnEnter();
        public abstract void OnUpdate();
        public abstract void OnExit();
        public abstract bool IsRunning();

        /// <summary>
        /// Reported to the FSM and checked by the group listener before this behavior is allowed to
        /// start.
        /// </summary>
        public virtual GroupBehaviorType behaviorType => GroupBehaviorType.Neutral;
    }
    public abstract class AIStateBehavior<BodyType, StateType> : AIStateBehavior
        where BodyType : UnitBody
        where StateType : UnitState
    {
        /// <summary>
        /// Null when the owner is not a StateType.
        /// </summary>
        public StateType GetState => owner as StateType;
        /// <summary>
        /// Each access calls GetController, which can replace the state's stored controller with a
        /// matching component it finds (see UnitState.GetController).
        /// </summary>
        public BodyType mySelf => owner.GetController<BodyType>();
        public AIStateBehavior() : base() 
        {
        }

        /// <summary>
        /// C# runs a derived type's field initializers before this constructor, so its definition
        /// fields exist when Setup extracts them. base.Setup runs the base registration directly,
        /// and the virtual Setup then runs any override; without an override the registration runs
        /// twice.
        /// </summary>
        public AIStateBehavior(StateType state, string action) : base()
        {
            base.Setup(state, action);
            Setup(state, action);
        }

        public override void OnEnter()
        {
            IsEntered = true;
            I_OnEnter(mySelf,GetState);
        }

        protected abstract void I_OnEnter(BodyType mySelf, StateType state);
        public override void OnUpdate()
        {
            // Lets a behavior be updated without an explicit enter call; the first update enters
            // it.
            if (!IsEntered)
            {
                OnEnter();
            }
            I_OnUpdate(mySelf,GetState);
        }

        protected abstract void I_OnUpdate(BodyType mySelf, StateType state);

        public override void OnExit()
        {
            IsEntered = false;
            I_OnExit(mySelf,GetState);
        }

        protected abstract void I_OnExit(BodyType mySelf, StateType state);
        public override bool IsRunning()
        {
            m_IsRunning = I_IsRunning(mySelf,GetState);
            return m_IsRunning;
        }
        protected abstract bool I_IsRunning(BodyType mySelf, StateType state);
    }
}
