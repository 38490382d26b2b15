/*
 * Base for reactions that branch on a set of conditions. Activate evaluates them once through
 * AreCondsSatisfied, hands the resulting bool to the subclass's ConditionalReaction coroutine,
 * waits for it and then marks the reaction done. Each evaluation rebuilds masterSource from the
 * global level conditions plus any extra objects, the instance source and the dialogue source.
 * Every listed Condition is then matched against that source.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using UnityEngine;
using WellaNor.Interaction_System;

namespace JG_Lib.Interaction_System
{
  

    public abstract class R_ConditionalReaction : Reaction
    {
        [Header("Reaction Specific")]
        public GameObject[] extraConditionObjs = new GameObject[] { };
        public GameObject dialogueCondsSource = null;
        public InstanceConditionsSource instanceConditionsSource = null;
        public GlobalLevelConditions globalConds = null;
        public Condition[] conds = new Condition[] { };
        public DecisionOperator op = DecisionOperator.And;

        [System.NonSerialized]
        public ConditionsSource masterSource = new ConditionsSource();
        protected abstract IEnumerator ConditionalReaction(bool condsState);


        protected virtual void Reset() {
            waitEndType = WaitEndType.TillDone;
        }

        protected bool AreCondsSatisfied() {
            masterSource = GetConditionsSource();
            List<bool> results = new List<bool>();

            foreach (Condition condition in conds) {
                // A condition is looked up by its description first, and by its hash only when
                // that lookup fails.
                Condition masterCondInstance = masterSource.GetCondOfKey(condition.description);
                if (masterCondInstance == null) {
                    masterCondInstance = masterSource.GetCondOfHash(condition.GetHash());
                }

                if (masterCondInstance == null) {
                    Debug.LogWarning(
                        "cond " + condition.description + " : " + name + " : could not be found in master source",
                        gameObject);
                    // An unmatched condition is logged and left out of results, rather than being
                    // counted as false.
                    continue;
                }
                results.Add(condition.IsSatisfied(masterCondInstance));
            }

            // CheckOperationOnList folds the results with op, which defaults to And.
            bool reactionCondState = results.CheckOperationOnList(op);
            return reactionCondState;
        }

        protected override IEnumerator Activate()
        {
            bool condsState = AreCondsSatisfied();
            yield return StartCoroutine(ConditionalReaction(condsState));
            isDone = true;
        }

        public ConditionsSource GetConditionsSource()
        {
            List<GameObject> extraSources = extraConditionObjs.ToList();
            if (instanceConditionsSource)
            {
                extraSources.Add(instanceConditionsSource.gameObject);
            }
            if (dialogueCondsSource) {
                extraSources.Add(dialogueCondsSource.gameObject);
            }
            // globalConds is wrapped in a one-item list even when it is unassigned.
            return Interactable.GetMasterSource(new List<GlobalLevelConditions>{ globalConds }, extraSources);
        }
    }
}
