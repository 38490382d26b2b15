/*
 * Tracks which colliders are inside this object's triggers and turns enter, stay and exit messages
 * into events. Start asks the subclass to attach receivers only for the phases enabled at that
 * moment. Their callbacks reach Enter, Stay and Exit, which maintain cols and then call the I_
 * hooks, followed by the plain C# events. The generic subclass implements those hooks by casting
 * to T and invoking UnityEvents.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace WellaNor.Utility
{
    public abstract class TriggerDelegatorBase : MonoBehaviour
    {
        #region Variables
        public bool usesEnter = true;

        public bool usesStay;
        public bool usesExit = true;
        
        [Header("Read Only")]
        [SerializeField] private List<Component> cols = new List<Component>();
        #endregion

        #region Abstracts
        protected abstract void PrepareDelegatorEnter();
        protected abstract void PrepareDelegatorStay();
        protected abstract void PrepareDelegatorExit();

        protected abstract void I_Enter(Component other);
        protected abstract void I_Stay(Component other);
        protected abstract void I_Exit(Component other);
        #endregion

        #region Events
        public event Action<Component> E_OnTrigEnter;
        public event Action<Component> E_OnTrigStay;
        public event Action<Component> E_OnTrigExit;
        #endregion

        #region Properties
        public List<Component> GetInColliders
        {
            get
            {
                // Prunes destroyed entries through Unity's overloaded equality, then returns the
                // list itself, so a caller's edits change the tracking.
                this.cols.RemoveAll(c => c == null);
                return this.cols;
            }
        }
        #endregion

        protected virtual void Start()
        {
            // The flags are checked here only to attach receivers; turning one on after Start
            // attaches nothing.
            if (this.usesEnter)
            {
                this.PrepareDelegatorEnter();
            }

            if (this.usesStay)
            {
                this.PrepareDelegatorStay();
            }

            if (this.usesExit)
            {
                this.PrepareDelegatorExit();
            }
        }

        protected void Enter(Component other)
        {
            // A collider already inside is ignored, so a repeated enter raises no second event.
            if (this.cols.Contains(other))
                return;
            
            this.cols.Add(other);

            // The collider is recorded before this check, so turning usesEnter off after Start
            // skips only the events, not the tracking.
            if (!this.usesEnter)
                return;
            
            this.I_Enter(other);
            this.E_OnTrigEnter?.Invoke(other);
        }

        protected void Stay(Component other)
        {
            // Stay does no tracking; it fires on each stay message while usesStay is on.
            if (!this.usesStay)
                return;
            this.I_Stay(other);
            this.E_OnTrigStay?.Invoke(other);
        }

        protected void Exit(Component other)
        {
            // Colliders that Enter never recorded are ignored, so exit events need the enter
            // receiver, and after ClearData no exits fire until colliders enter again.
            if (!this.cols.Contains(other))
                return;
            
            this.cols.Remove(other);

            if (!this.usesExit)
                return;
            
            this.I_Exit(other);
            this.E_OnTrigExit?.Invoke(other);
        }

        public bool HasCol(Component c)=> this.cols.Contains(c);

        public void ClearData()
        {
            this.cols.Clear();
        }
    }

    public abstract class TriggerDelegatorBase<T> : TriggerDelegatorBase where T : Component
    {
        #region Properties
        public abstract UnityEvent<T> onTrigEnter { get; }
        public abstract UnityEvent<T> onTrigStay { get; }
        public abstract UnityEvent<T> onTrigExit { get; }

        public T GetCollider => base.GetComponent<T>();
        #endregion

        #region Implementations

        protected override void I_Enter(Component other)
        {
            // The as cast yields null for a component that is not a T, and Unity's bool conversion
            // then skips the event.
            if ((other as T))
            {
                this.onTrigEnter?.Invoke((other as T));
            }
        }

        protected override void I_Stay(Component other)
        {
            if ((other as T))
            {
                this.onTrigStay?.Invoke((other as T));
            }
        }

        protected override void I_Exit(Component other)
        {
            if ((other as T))
            {
                this.onTrigExit?.Invoke((other as T));
            }
        }

        #endregion
    }
}
