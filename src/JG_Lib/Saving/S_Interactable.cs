/*
 * Stores how many times the sibling Interactable has run as a plain integer. On load it writes
 * that count back and raises u_onRecoveredVal with it.
 */
using UnityEngine;
using JG_Lib.Interaction_System;
using JG_Lib.Utility;

namespace JG_Lib.Saving
{
public class S_Interactable : SceneSavable
{
        #region Pub
        [SerializeField] Interactable i;
        [Header("Read Only")]
        [SerializeField] int runsCount;
        [SerializeField] UnityIntEvent u_onRecoveredVal = new UnityIntEvent();
        public int RunsCount => runsCount;
        public bool HasRanInPast => runsCount>0;

        #endregion
        protected override void Reset()
    {
            base.Reset();
            // GetComponent leaves this null when the GameObject has no Interactable.
            i = GetComponent<Interactable>();
        }

        public override object CaptureState()
        {
            runsCount = i.CurrInteractionsCount;
            return runsCount;
        }

        public override void RecoverState(object data)
        {
            runsCount = SimpleSaver.JToObject<int>(data);
            i.CurrInteractionsCount = runsCount;
            u_onRecoveredVal.Invoke(runsCount);
        }
    }
}
