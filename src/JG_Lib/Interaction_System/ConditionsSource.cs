using System;
using System.Collections.Generic;
using WellaNor.Interaction_System;

namespace JG_Lib.Interaction_System
{
    /// <summary>
    /// A list of conditions, looked up by description or by the description's hash.
    /// </summary>
    [Serializable]
    public class ConditionsSource
    {
        public List<Condition> conditions = new List<Condition>();

        public Condition GetCondOfKey(string key)
        {
            return conditions.Find(c => c != null && c.description == key);
        }

        public Condition GetCondOfHash(int hash)
        {
            return conditions.Find(c => c != null && c.GetHash() == hash);
        }

        /// <summary>
        /// Copies the satisfied state of the given condition onto the equal one held here (same
        /// description and id); a condition this source does not hold is ignored.
        /// </summary>
        public void ModifyCondition(Condition condition)
        {
            var own = conditions.Find(c => c == condition);
            if (own != null)
                own.satisfied = condition.satisfied;
        }
    }
}
