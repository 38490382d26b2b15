using System;
using System.Collections.Generic;
using JG_Lib.Utility;
using UnityEngine;

namespace JG_Lib.Characters
{
    #region Structs

    //these are the different types of attack, you will define what possibilities you have to attack the player
    // you will for example, define a list of these, made of a the attack types legths here, speed of the animation, and time to wait before next attack etc

    [Serializable]
    public struct AttackUsableData
    {
        public int attackType;
        public float speedMulti;
        public float afterAttackDelay;
        public AttackUsableData(int attackType, float attackSpeedMulti, float attackDelay)
        {
            this.attackType = attackType;
            speedMulti = attackSpeedMulti;
            afterAttackDelay = attackDelay;
        }
    }

    // Used by the t_AttackCombos Inside the AIState_Attack
    [Serializable]
    public class AttackCycleUsableData
    {
        public string cycleName;
        public List<AttackUsableData> attacks;
        public AttackCycleUsableData(string cycleName, List<AttackUsableData> attacks)
        {
            this.cycleName = cycleName;
            this.attacks = attacks;
        }

        public AttackCycleUsableData()
        {
            attacks = new List<AttackUsableData>();
            cycleName = "NotAssigned";
        }

        public AttackCycleUsableData(int defAttackID)
        {
            cycleName = "DefaultAttack";
            attacks = new List<AttackUsableData>();
            attacks.Add(new AttackUsableData(defAttackID, 1, 0));
        }
    }
    
    // You will generally create a SO, where you will have a list of these, and each of these will have multiple attack types also
    [Serializable]
    // when creating a pattern, these will start to fill up the usable data pattern, when at the end op the getterType, we will convert everything to usable data, and then use that
    public class AttackCycle
    {
        [SerializeField] private string cycleName = "";
        
        [Tooltip("Attack Types, are defined in the Fighter component on the actual GO")]
        [SerializeField] private List<int> attackTypes = new List<int>();
        
        [Tooltip("Defaults to 1, for non existent indicies")]
        [SerializeField] private List<float> attackSpeedMulti = new List<float>();
        
        [Tooltip("Delay After Attack")]
        [SerializeField] private List<float> attacksDelay = new List<float>();
        
        [SerializeField] private AttackPatternGetterType getterType = AttackPatternGetterType.Ordered;
        
        public AttackCycleUsableData GetUsableData()
        {
            List<AttackUsableData> usableData = new List<AttackUsableData>();
            for (int i = 0; i < attackTypes.Count; i++)
            {
                // Missing speeds default to 1 and missing delays to 0; types [3,5] with speeds [2]
                // give (3,2,0) and (5,1,0).
                float speed = i < attackSpeedMulti.Count ? attackSpeedMulti[i] : 1f;
                float delay = i < attacksDelay.Count ? attacksDelay[i] : 0f;
                usableData.Add(new AttackUsableData(attackTypes[i], speed, delay));
            }

            // Shuffled freshly on every call, so each call can give a new order.
            if (getterType == AttackPatternGetterType.Shuffled)
                usableData = usableData.Shuffle();

            return new AttackCycleUsableData(cycleName, usableData);
        }
    }

    //keeps track of the cycles to get and how far we progressed inside a cycle
    [Serializable]
    public class AttackCycleRefData
    {
        /// <summary>
        /// Default index -1 means no attack of the cycle has been used yet.
        /// </summary>
        public bool wasCompleted = false;
        public int index = -1;
        public List<int> usedAttacksIndexes = new List<int>();

        public AttackCycleRefData()
        {
            index = -1;
        }

        public AttackCycleRefData(List<int> usedAttacks, int index, bool wasCompleted)
        {
            usedAttacksIndexes = usedAttacks;
            this.index = index;
            this.wasCompleted = wasCompleted;
        }

        public AttackCycleRefData(AttackCycleRefData a)
        {
            // The list is shared with the source instance, not copied.
            usedAttacksIndexes = a.usedAttacksIndexes;
            index = a.index;
            wasCompleted = a.wasCompleted;
        }

        public static AttackCycleRefData GetDefault() => new AttackCycleRefData()
        {
            index = -1,
            wasCompleted = false,
            usedAttacksIndexes = new List<int>()
        };
    }
    #endregion

    //safe guarding from errors, because there are alot of possible scenarious for when there is a SO, and when there isnt
    // We will store this as ref - type, because we are probably going to use randomization for which - combo - we choose, and we dont want this interference with old behaviour we might have had
    public class AttackPatternProcessor
    {
        public List<AttackCycleUsableData> cycles = new List<AttackCycleUsableData>();
        public AttackPatternProcessor()
        { }

        public AttackPatternProcessor(AttackPatternSO so, int defAttackID)
        {
            if (so)
            {
                // A missing SO falls back to a single cycle holding the default attack at speed 1
                // with no delay.
                cycles = so.GetCyclesUsablesData();
            }
            else
            {
                AttackCycleUsableData def = new AttackCycleUsableData(defAttackID);
                cycles = new List<AttackCycleUsableData>() { def };
            }
        }
        
        public bool IsFilled() => PeekCycle() != null;
        public AttackCycleUsableData PopCycle()
        {
            AttackCycleUsableData a = PeekCycle();
            if (a == null) return a;
            // Popping consumes cycles from the front; once empty, IsFilled is false and Peek and
            // Pop return null.
            cycles.RemoveAt(0);
            return a;
        }
        public AttackCycleUsableData PeekCycle() => cycles.Count == 0 ? null : cycles[0];
    }


    // Used to Get AttackPatternCycles which will determine the different attack combos possiblilities that are possible
    [CreateAssetMenu(menuName = "JG_Lib/Characters/AttackPatternsSO", fileName = "AttackPatternsSO")]
    public class AttackPatternSO : ScriptableObject
    {
        [SerializeField]
        private List<AttackCycle> attackCycles = new List<AttackCycle>();

        [SerializeField] private AttackPatternGetterType getterType = AttackPatternGetterType.Ordered;

        public List<AttackCycleUsableData> GetCyclesUsablesData()
        {
            List<AttackCycleUsableData> retList = new List<AttackCycleUsableData>();
            foreach (AttackCycle c in attackCycles)
                retList.Add(c.GetUsableData());


            // Cycle order is shuffled here on top of any shuffle inside each cycle.
            if (getterType == AttackPatternGetterType.Shuffled)
                retList = retList.Shuffle();

            return retList;
        }
    }

    [Serializable]
    public class AttackType
    {
        public int attackID;
        public bool rotateWhileAttacking = false;
        public bool isRandomizableAttack = true;

        public float min = 1f;
        public float max = 1.5f;
        
        [Tooltip("Used For Randomization of the attack, when we are getting a random attack")]
        public int weigth = 1;

        /// <summary>
        /// Auto cancel is allowed while the fighter's attack timer is below this value.
        /// </summary>
        [Tooltip("when attackTimer in fighter, is less than this, we can auto cancel")]
        public float cancellationThreshold = 0.1f;

        [Tooltip("After the attack anim is ended, we will need this amount of seconds to believe that attack anim is done")]
        public float afterAttackAnimEndCD = 0.15f;
    }
}
