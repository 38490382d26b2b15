/*
 * Extends the named, cancellable action contract for attacks: callers start one on a target with
 * an integer attack type and hook settable Action callbacks for its phases.
 */
using UnityEngine;
using System;

namespace JG_Lib.Characters
{
    public interface IFighter : ICharAction
    {
        public void StartAttack(GameObject target, int attackType);
        #region UnityEvents
        public Action onAttackCycleEnded { get; set; }
        public Action onAttackStarted { get; set; }
        public Action onAttackEnded { get; set; }
        public Action onAttackCanceled { get; set; }
        public bool IsAttacking { get; }
        public void EndSingleAttack();

        #endregion
    }
}
