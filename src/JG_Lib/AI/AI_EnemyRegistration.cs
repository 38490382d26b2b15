/*
 * Holds what an AI knows about a detected target: its collider, the target component and a
 * priority weight copied from it. A helper turns a list of these into the targets' GameObjects,
 * skipping missing targets.
 */
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib.AI
{
    public static class AIUtilities
    {
        public static List<GameObject> GetTargetsObjs(this List<AIDetectedTargetData> datas)
        {
            List<GameObject> gosList = new List<GameObject>();
            foreach (var target in datas)
            {
                if (target.aiTarget)
                    gosList.Add(target.aiTarget.gameObject);
            }
            return gosList;
        }
    }

    [System.Serializable]
    public struct AIDetectedTargetData
    {
        public Collider sourceCol;
        public int sourceColHash;
        public JG_SimpleTarget aiTarget;
        [SerializeField]int priorityScale;
        /// <summary>
        /// The priority is copied from the target at construction time. It is not re-read unless
        /// UpdateData is called.
        /// </summary>
        public AIDetectedTargetData(Collider sourceCol, JG_SimpleTarget aiTarget)
        {
            this.sourceCol = sourceCol;
            this.sourceColHash = sourceCol.GetHashCode();
            this.aiTarget = aiTarget;
            this.priorityScale = aiTarget.priortyScaler;
        }
        /// <summary>
        /// Because this is a struct, the change applies only to the variable it is called on. A
        /// copy taken from a list element must be written back.
        /// </summary>
        public void UpdateData(Collider sourceCol, JG_SimpleTarget aiTarget)
        {
            this.sourceCol = sourceCol;
            this.sourceColHash = this.sourceCol.GetHashCode();
            this.aiTarget = aiTarget;
            this.priorityScale = aiTarget.priortyScaler;
        }
        /// <summary>
        /// Nearer targets score higher. For example, a scale of 100 at distance 20 gives 5, and at
        /// distance 4 gives 25. A distance of 0 yields infinity for a positive scale.
        /// </summary>
        public float CalculatePriority(float dist)
        {
            return priorityScale / dist;
        }
    }

    public class JG_SimpleTarget : MonoBehaviour
    {
        public List<string> types = new List<string>();
        public int priortyScaler = 100;
    }

}
