using System.Collections.Generic;
using JG_Lib.AI;
using JG_Lib.Characters;

namespace WellaNor.Characters
{
    /// <summary>
    /// The game's group controller: of the units it coordinates, the one nearest the player may do
    /// anything (home in, attack, go back); the others may only stand, stroll, support or go back
    /// from an attack, until they become the nearest.
    /// </summary>
    public class AIGroupController : JG_AIGroupControllerBase
    {
        protected override void I_AddAwakeUnit(UnitBody unit)
        {
        }

        protected override void I_Update()
        {
            processableEnemies.Sort(SortByClosestToPlayer);
            SetAllowedBehaviors(processableEnemies[0], GroupBehaviorType.ALL);
            for (int _i = 1; _i < processableEnemies.Count; _i++) {
                SetAllowedBehaviors(processableEnemies[_i], GroupBehaviorType.Neutral, GroupBehaviorType.Strolling,
                    GroupBehaviorType.Support, GroupBehaviorType.GoingBackFromAttack);
            }
        }

        protected override void I_RemoveEnemy(UnitBody unit)
        {
        }

        protected override IEnumerable<List<UnitBody>> GetCleanableCollectionsOnRemove()
        {
            yield break;
        }
    }
}
