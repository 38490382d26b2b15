/*
 * ScriptableObject event with two registries: IGameEventListener objects and plain Action<T>
 * callbacks, each ordered by priority. Disconnecting nulls a slot instead of removing it. Raise
 * first compacts and sorts each list by descending priority, then calls it, so a removal during a
 * raise never shifts indices. On each Raise every listener runs before any callback, whatever
 * their priorities. Both lists are emptied when the asset is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

using System;

namespace JG_Lib.Utility
{

    public abstract class JG_GameEvent<T> : ScriptableObject
    {

        [TextArea(3, 5)]
        [SerializeField] private string description = "";

        /// <summary>
        /// Stores the callback together with names captured at connect time, so the cleanup log can
        /// still name an entry whose target is gone.
        /// </summary>
        [System.Serializable]
        public class PriorityToCaller
        {
            public int priority;
            public Action<T> callBack;
            public string funcName = "";
            public string targetName = "";
        }


        public void Connect(Action<T> callBack)
        {
            Connect(callBack, 0);
        }
        public void Connect(Action<T> callBack, int priortiy)
        {
            if (callBack == null) return;
            // Delegate equality compares both method and target. The same method on two different
            // objects connects twice, but connecting it again for the same object is refused with
            // a warning.
            var index = callers.FindIndex(c => c != null && c.callBack == callBack);
            if (index >= 0)
            {
                Debug.LogWarning($"Function Exists? :: " + callBack.Method.Name);
                return;
            }

            PriorityToCaller priorityToCaller = new PriorityToCaller();
            priorityToCaller.priority = priortiy;
            priorityToCaller.callBack = callBack;

            priorityToCaller.funcName = callBack.Method.Name;
            // Static callbacks have no Target, so the declaring type's name is used instead.
            priorityToCaller.targetName = callBack.Target != null ? callBack.Target.ToString() : callBack.Method.DeclaringType?.Name ?? "";

            callers.Add(priorityToCaller);
        }


        public void Disconnect(Action<T> callBack)
        {
            if (callBack == null) return;
            var index = callers.FindIndex(c => c != null && c.callBack == callBack);
            if (index == -1)
            {
                Debug.Log("Function Does Not Exist :: " + callBack.Method.Name);
                return;
            }
            // The slot is nulled rather than removed, so a Disconnect from inside a callback does
            // not shift the loop in Raise. CleanUpCallers drops the slot before the next raise.
            callers[index] = null;
        }

        //contains typed item callbacks
        private List<IGameEventListener<T>> listeners = new List<IGameEventListener<T>>();
        public void Connect(IGameEventListener<T> listener, int priority = 0)
        {
            if (listener == null) return;
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }
        public void Disconnect(IGameEventListener<T> listener)
        {
            if (listener == null) return;
            var index = listeners.FindIndex(l => l != null && l == listener);
            if (index != -1)
            {
                listeners[index] = null;
            }
        }



        public List<PriorityToCaller> callers = new List<PriorityToCaller>();
        /// <summary>
        /// Listeners are compacted, sorted and called, then callers the same way. An entry
        /// disconnected mid-loop leaves a null that is skipped. One connected mid-loop is appended,
        /// and since Count is re-read on each pass, it is called in the same raise.
        /// </summary>
        public void Raise(T data)
        {
            //clean up 

            CleanUpListeners();
            for (int i = 0; i < listeners.Count; i++)
            {
                if (listeners[i] == null) continue;
                listeners[i].CallListener(data);
            }


            CleanUpCallers();
            for (int i = 0; i < callers.Count; i++)
            {
                if (callers[i] == null) continue;
                callers[i].callBack.Invoke(data);
            }
        }


        /// <summary>
        /// Clearing on disable drops every connection, so objects must connect again after the
        /// asset is enabled again.
        /// </summary>
        protected virtual void OnDisable()
        {
            callers.Clear();
            listeners.Clear();
        }

        protected virtual void CleanUpListeners()
        {
            listeners.RemoveAll(l => l == null);
            // Descending priority: a listener with Priority 5 runs before one with 1. List.Sort is
            // not stable, so listeners with equal priority may not keep their connection order.
            listeners.Sort((x, y) => y.Priority.CompareTo(x.Priority));
        }
        protected virtual void CleanUpCallers()
        {
            var count = callers.Count;
            // count ends up as the number of non-null slots, so the log below fires only when a
            // non-null entry was dropped, not after ordinary disconnects. Example: five entries,
            // two null and one with a destroyed target, give count 3 against 2 left after removal.
            var removedListeners = callers.FindAll(c => c == null).Count;
            count = count - removedListeners;

            List<string> removedFuncs = new List<string>();
            callers.RemoveAll(c =>
            {
                // Each entry pushes a placeholder, which is replaced by the entry's name and
                // popped again if the entry is kept. removedFuncs therefore ends up naming only
                // removed entries, with "NoNameFound" for null slots.
                removedFuncs.Add("NoNameFound");
                if (c == null) return true;
                removedFuncs[removedFuncs.Count - 1] = c.targetName + "::" + c.funcName;
                if (c.callBack == null) return true;
                // An instance method with a null Target cannot be called, so the entry is dropped.
                if (c.callBack.Target == null && !c.callBack.Method.IsStatic) return true;
                try
                {
                    // A destroyed UnityEngine.Object compares equal to null through its overridden
                    // Equals even though the reference itself is not null; this is how callbacks
                    // on destroyed objects are caught. If Equals throws, the warning is logged and
                    // the entry continues to the remaining checks.
                    if (c.callBack.Target != null && c.callBack.Target.Equals(null)) return true;
                }
                catch (System.Exception e)
                {
                    var name = removedFuncs[removedFuncs.Count - 1];
                    Debug.LogWarning($"Failed elegantly from game events? ensure events disconnect properly from :: {this.name}full func name is <color=red>{name}</color> full error is <color=red>{e.Message}</color>", this);
                }

                if (c.callBack.Method == null) return true;
                removedFuncs.RemoveAt(removedFuncs.Count - 1);
                return false;
            });

            if (count != callers.Count)
            {
                Debug.Log(
                    $"Cleaned up undisconnected events, please ensure you disconnected all events properly from <color=red>{base.name}</color> removed funcs name is :: <color=red>{removedFuncs.GetString()}</color>"
                    , this);
            }

            // Same descending order as the listeners, so priority 10 callbacks run before priority
            // 0.
            callers.Sort((x, y) => y.priority.CompareTo(x.priority));
        }

    }


    /// <summary>
    /// Parameterless variant that can be created from the asset menu; Raise() sends a default
    /// _EmptyStruct.
    /// </summary>
    [CreateAssetMenu(fileName = "Game Event", menuName = "JG_Lib/Game Events/New Game Event")]
    public class JG_GameEvent : JG_GameEvent<_EmptyStruct>
    {
        public void Raise()
        {
            Raise(new _EmptyStruct());
        }
    }

}
