using UnityEngine;

namespace JG_Lib.Utility
{
    /// <summary>
    /// A generic interface to get an instance able to accept position value
    /// </summary>
    public interface IPositionReciever
    {
        /// <summary>
        /// Implementers choose what to do with the received position.
        /// </summary>
        public void RecievePosition(Vector3 position);
    }
}
