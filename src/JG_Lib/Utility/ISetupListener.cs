using UnityEngine;

namespace JG_Lib.Utility
{
    /// <summary>
    /// the generic setup listener interface
    /// </summary>
    public interface ISetupListener
    {
        /// <summary>
        /// The priorty value lets setup listeners be ordered before Setup is called.
        /// </summary>
        public int priorty { get; }

        public void Setup();
    }
}
