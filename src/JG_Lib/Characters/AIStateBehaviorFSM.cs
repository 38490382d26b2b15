/*
 * Runs one state's behaviors. The constructor maps each action key to a behavior instance built
 * from the database. On each OnUpdate, when nothing is running it asks the collection for an
 * action and switches to that action's behavior, provided the unit's group listener allows it. It
 * then ticks the active behavior and exits it once it reports finished, so the next update picks
 * again. isThereActiveBehaviorRunning and activeBehaviorName mirror the current state for the
 * inspector.
 */
using System.Collections.Generic;
using UnityEngine;
using JG_Lib.AI;
namespace JG_Lib.Characters
{
    [System.Serializable]
    public class AIStateBehaviorFSM
    {
        [Header("Read Only")]
        [SerializeField] UnitState owner;
        [SerializeField] bool isThereActiveBehaviorRunning;
        public string activeBehaviorName = "";
        AIStateBehavior activeBehavior;
        public Dictionary<string, AIStateBehavior> behaviors = new Dictionary<string, AIStateBehavior>();
        public AIStateActionsCollection col;

        public GroupBehaviorType GetActiveGroupingType(GroupBehaviorType defType)
        {
            if(activeBehavior != null)
            {
                return activeBehavior.behaviorType;
            }

            return defType;
        }

        public AIStateBehavior GetActiveBehavior { get { return activeBehavior; } }
        public string GetActiveBehaviorName { get { return activeBehavior != null ? activeBehavior.behaviorName : ""; } }
        /// <summary>
        /// Calls IsRunning, and through it I_IsRunning, on every read.
        /// </summary>
        public bool HasBehavior { get { return activeBehavior != null && activeBehavior.IsRunning(); } }
        public bool BlocksTransition { get { return HasBehavior && activeBehavior.BlocksTransition(); } }
        public AIStateBehavior this[string actionName]
        {
            // Unknown keys return null instead of throwing.
            get {  return behaviors.ContainsKey(actionName) ? behaviors[actionName] : null; }
            set
            {
                behaviors[actionName] = value;
                // Setup runs as soon as a behavior is stored, binding it to this FSM's owner with
                // the key as its name.
                behaviors[actionName].Setup(owner, actionName);
            }
        }

        public AIStateBehaviorFSM(UnitState owner,AIStateActionsCollection col, AIBehaviorsDatabase db)
        {
            // Replaces the dictionary made by the field initializer.
            behaviors = new Dictionary<string, AIStateBehavior>();
            this.owner = owner;
            this.col = col;
            foreach (var action in col.actions)
            {
                // Actions with no type name get no entry, so the indexer returns null for their
                // keys.
                if (string.IsNullOrEmpty(action.behaviorTypeName))
                {
                    continue;
                }
                this[action.GetActionKey] = db.CreateBehaviorFromTypeName(action.behaviorTypeName);
            }
        }

        public void SetNewActiveAction(string action, bool forceTransition = false)
        {
            SetNewActiveAction(this[action],forceTransition);
        }

        public void SetNewActiveAction(AIStateAction action, bool forceTransition = false)
        {
            // The action converts to its actionKey field, while the constructor keys entries by
            // the virtual GetActionKey; the two agree unless a subclass overrides GetActionKey.
            SetNewActiveAction(this[action],forceTransition);
        }

        public void SetNewActiveAction(AIStateBehavior newBehavior,bool forceTransition = false)
        {
            // Re-selecting the active behavior does nothing unless forced; a forced call exits and
            // re-enters it.
            if (newBehavior == activeBehavior && !forceTransition) return;
            if (owner == null) return;
            // A veto from the listener returns early and leaves the current behavior untouched.
            if (!owner.GetControllerU.listener.IsBehaviorAllowed(newBehavior.behaviorType, newBehavior.behaviorName))
                return;

            if (activeBehavior != null)
            {
                // The old behavior's OnExit always runs before the new one's OnEnter.
                activeBehavior.OnExit();
            }
            activeBehavior = newBehavior;
            activeBehavior.OnEnter();
            activeBehaviorName = newBehavior.behaviorName;
            isThereActiveBehaviorRunning = true;
        }
        public void OnUpdate()
        {
            if (!HasBehavior)
            {
                // The previous behavior is cleared first; GetAction may still return the same
                // action, which is then entered again.
                OnExit();
                var newAction = col.GetAction();
                // GetAction returns an AIStateAction, so this resolves to the AIStateAction
                // overload and looks its behavior up by key.
                SetNewActiveAction(newAction);
            }

            if (activeBehavior != null)
            {
                activeBehavior.OnUpdate();

                //if the behavior is finished, OnExit so we find a new action
                if (!activeBehavior.IsRunning())
                {
                    
                    OnExit();
                }
            }
        }
        
        public void OnExit()
        {
            if (activeBehavior != null)
            {
                activeBehavior.OnExit();
                activeBehavior = null; //set to null so the HasBehavior property returns false
                activeBehaviorName = "";
            }

            isThereActiveBehaviorRunning = false;
        }
    }
}
