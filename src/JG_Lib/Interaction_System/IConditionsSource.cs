using UnityEngine;

namespace JG_Lib.Interaction_System
{
    /// <summary>
    /// Exposes a ConditionsSource together with its holder and a name that identifies it.
    /// </summary>
    public interface IConditionsSource
    {
        /// <summary>
        /// Returns the ConditionsSource instance this object exposes.
        /// </summary>
        public ConditionsSource GetConditionsSource();

        /// <summary>
        /// Get the Object (if exists) that has/holds/owns this ConditionsSource instance 
        /// </summary>
        public Object GetHolderObject();

        /// <summary>
        /// Get the Identifier of this ConditionsSource, which is the name of the GameObject that holds it (if the holder is a GameObject)
        /// Making it error proof by having this name is important in case the Holder was not a GameObject
        /// </summary>
        public string GetIdnetifierName();
    }
}
