/*
 * Value-type pair of attack limit and optional replacement AI data, resolved per unit and applied
 * when it wakes.
 */
using UnityEngine;
using JG_Lib.AI;
using JG_Lib.Characters;
using System;

namespace JG_Lib.AI
{
    [Serializable]
    public struct JG_UsableUnitGroupProfile
    {
        public int maxAttacksCount;
        public AIDataObjectSO groupData;

        public JG_UsableUnitGroupProfile(int attacksCount, AIDataObjectSO groupData)
        {
            this.groupData = groupData;
            maxAttacksCount = attacksCount;
        }
    }
}
