/*
 * Minimal contract for a cancellable character action that exposes a name string.
 */
using UnityEngine;

namespace JG_Lib.Characters
{
    public interface ICharAction
    {
        public void Cancel();
        public string GetName { get; }
    }
}
