/*
 * Combines several bool-returning delegates into one answer. The abstract base holds the delegate
 * list, the operator and a default; each subclass decides how to call the delegates, with no
 * argument or with a stored GameObject. GetResult returns the default when nothing is connected;
 * otherwise it passes the list of results to CheckOperationOnList with the operator and the
 * default.
 */
using System;
using UnityEngine;

namespace JG_Lib
{
    public abstract class MultiFuncBoolAbs<T>
    {
        [Tooltip("Value to send, when operator is empty")] [SerializeField]
        private bool defaultsTo = true;

        [Tooltip("Decision operator to apply on operations")] [SerializeField]
        private DecisionOperator decisionOperator = DecisionOperator.And;

        /// <summary>
        /// Private and without SerializeField, so Unity does not serialize it and connected
        /// delegates exist only at runtime.
        /// </summary>
        private System.Collections.Generic.List<T> funcs = new System.Collections.Generic.List<T>();

        protected abstract System.Collections.Generic.List<bool> GetFuncsResults(System.Collections.Generic.List<T> funcs);

        public MultiFuncBoolAbs()
        {
          
        }

        /// <summary>
        /// Leaves the field initializers in place, so defaultsTo stays true and the operator stays
        /// And.
        /// </summary>
        public MultiFuncBoolAbs(T f)
        {
            Connect(f);
        }

        public MultiFuncBoolAbs(bool defaultsTo)
        {
            this.defaultsTo = defaultsTo;
        }

        public MultiFuncBoolAbs(DecisionOperator op, bool defaultsTo)
        {
            this.defaultsTo = defaultsTo;
            decisionOperator = op;
        }

        public bool IsEmpty => funcs.Count == 0;

        public bool GetResult()
        {
            if (IsEmpty) return defaultsTo;
            return GetFuncsResults(funcs).CheckOperationOnList(decisionOperator, defaultsTo);
        }

        public bool Connect(T f) => funcs.AddToList(f);

        public bool Disconnect(T f) => funcs.RemoveFromList(f);
    }

    [Serializable]
    public class MultiFuncBool : MultiFuncBoolAbs<Func<bool>>
    {
        public MultiFuncBool()
        {
            
        }

        public MultiFuncBool(bool defaultsTo) : base(defaultsTo)
        {
        }

        public MultiFuncBool(DecisionOperator op, bool defaultsTo) : base(op, defaultsTo)
        {
        }

        /// <summary>
        /// RemoveAll works on the shared list itself, so null delegates are removed for later calls
        /// as well; the remaining delegates run in the order they were connected.
        /// </summary>
        protected override System.Collections.Generic.List<bool> GetFuncsResults(System.Collections.Generic.List<Func<bool>> funcs)
        {
            funcs.RemoveAll(f => f == null);
            System.Collections.Generic.List<bool> res = new System.Collections.Generic.List<bool>();
            for (int i = 0; i < funcs.Count; i++)
            {
                var func = funcs[i];
                res.Add(func());
            }

            return res;
        }
    }

    [Serializable]
    public class MultiFuncGoBool : MultiFuncBoolAbs<Func<GameObject, bool>>
    {
        /// <summary>
        /// Passed to every delegate; it stays null until Setup or GetResult(GameObject) sets it.
        /// </summary>
        private GameObject owner;

        public MultiFuncGoBool(DecisionOperator op, bool defaultsTo) : base(op, defaultsTo)
        {
        }

        public void Setup(GameObject owner)
        {
            this.owner = owner;
        }

        protected override System.Collections.Generic.List<bool> GetFuncsResults(System.Collections.Generic.List<Func<GameObject, bool>> funcs)
        {
            funcs.RemoveAll(f => f == null);
            System.Collections.Generic.List<bool> res = new System.Collections.Generic.List<bool>();
            for (int i = 0; i < funcs.Count; i++)
            {
                bool result = funcs[i].Invoke(owner);
                res.Add(result);
            }

            return res;
        }

        /// <summary>
        /// Stores go before evaluating, so it remains the owner for later parameterless GetResult
        /// calls.
        /// </summary>
        public bool GetResult(GameObject go)
        {
            Setup(go);
            return GetResult();
        }
    }
}
