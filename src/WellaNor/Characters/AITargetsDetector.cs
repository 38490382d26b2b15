using System.Collections.Generic;
using JG_Lib.AI;

namespace WellaNor.Characters
{
    /// <summary>
    /// The game's targets detector: a unit never takes itself for a target (a companion detects
    /// "CompanionAI" targets and is one), and a target destroyed, deactivated or with its collider
    /// turned off while inside (no exit comes for those) is dropped at the next pass.
    /// </summary>
    public class AITargetsDetector : JG_SimpleTargetsDetector
    {
        protected override bool CanAddTarget(JG_SimpleTarget g)
        {
            return !g.transform.IsChildOf(transform);
        }

        protected override bool ClearInvalidTargets(ref List<AIDetectedTargetData> targetsData)
        {
            return targetsData.RemoveAll(t => !t.aiTarget || !t.aiTarget.gameObject.activeInHierarchy || !t.sourceCol || !t.sourceCol.enabled) > 0;
        }
    }
}
