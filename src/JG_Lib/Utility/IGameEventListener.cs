/*
 * Generic listener that receives a T payload and has an integer priority.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public interface IGameEventListener<T>
    {
        public void CallListener(T t);

        public int Priority { get; }
    }
}
