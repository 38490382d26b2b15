/*
 * ComplexStatesCollection groups named ComplexState slots for special moments such as hurt, death,
 * sleep and behavior reset. Each ComplexState decides which state type to transition to, with the
 * overridable delegate first, then the assigned state component, then the default delegate.
 * GetStateName asks a UnitBody for its instance of that type to get a display name.
 */
using UnityEngine;
using System;
namespace JG_Lib.Characters
{
    [Serializable]
    public class ComplexStatesCollection // a class that holds the states for a complex state (overridableState >> inspectableState >> defState) this is the order of priority
    {

        [Tooltip("overridableState >> inspectableState >> defState this is the order of priority of the states")]
        public ComplexState HurtState = new ComplexState();
        public ComplexState DeathState = new ComplexState();
        public ComplexState SleepState = new ComplexState();
        public ComplexState WakeUpState = new ComplexState();
        public ComplexState OutOfHurtState = new ComplexState();
        public ComplexState ReviveState = new ComplexState();

        [Tooltip("a state typically used as entry point of the behavior of the ai\n" +
            "typically entered when we want to reset behavior, defaults to WakeUp, no reason to change it unless the behavior of wake up is unique a wake up sequence (jump/fly/talk, then enter fighting)")]
        public ComplexState BehaviorEntryPointState = new ComplexState();
        public ComplexState IdleOnlyState = new ComplexState();
    }
    [Serializable]
    public class ComplexState
    {
        public UnitState state;
        /// <summary>
        /// Unity does not serialize delegate fields, so defType and overridableType must be
        /// assigned in code at runtime; only state is kept by serialization.
        /// </summary>
        public System.Func<System.Type> defType;
        public System.Func<System.Type> overridableType;

        public ComplexState()
        {

        }

        public ComplexState(System.Func<System.Type> defType)
        {
            this.defType = defType;
        }

        public System.Type GetTransitionType()
        {
            // The override is used only when it exists and returns a non-null type; it is invoked
            // twice, once to test and once to return.
            if (overridableType != null && overridableType() != null)
                return overridableType();

            if (state)
                return state.GetType();

            // Reached only with no override and no assigned state, so defType must be set in that
            // case.
            return defType();
        }

        public string GetStateName(UnitBody unitBody)
        {

            // The name comes from the body's instance of the chosen type, then the assigned state,
            // and finally the type's FullName.
            var state = unitBody.GetState(GetTransitionType());
            if (state)
            {
                return state.GetStateName();
            }
            if (this.state)
                return this.state.GetStateName();

            return GetTransitionType().FullName;
        }

        public bool HasOverridableType( out Type oType)
        {
            oType = null;
            if (overridableType != null)
            {
                oType = overridableType();
            }
            // True only when the delegate exists and returns a type, which is then passed back
            // through oType.
            return oType != null;
        }
    }
}
