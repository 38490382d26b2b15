/*
 * List helpers that sort raycast hits by distance and combine a list of bools with And or Or.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib
{
    public static class ListExtentions
    {
        /// <summary>
        /// Sorting a copy leaves the caller's list in its original order. List.Sort is not stable,
        /// so hits at equal distance may come back in either order.
        /// </summary>
        public static List<RaycastHit> SortHitsByDist(this List<RaycastHit> hits)
        {
            List<RaycastHit> toReturn = new List<RaycastHit>();

            foreach (var hit in hits)
            {
                toReturn.Add(hit);
            }

            toReturn.Sort(HitsDistanceSorter);

            return toReturn;
        }

        static int HitsDistanceSorter(RaycastHit x, RaycastHit y)
        {
            return x.distance.CompareTo(y.distance);
        }

        /// <summary>
        /// An empty list returns defaultsTo for either operator. And stops at the first false, Or
        /// at the first true. Example: [true, false] gives false for And and true for Or. Any other
        /// operator value throws.
        /// </summary>
        public static bool CheckOperationOnList(this List<bool> list, DecisionOperator op, bool defaultsTo = true)
        {
            if (list.Count == 0)
            {
                return defaultsTo;
            }

            if (op == DecisionOperator.And)
            {
                foreach (var item in list)
                {
                    if (!item)
                    {
                        return false;
                    }
                }

                return true;
            }
            else if (op == DecisionOperator.Or)
            {
                foreach (var item in list)
                {
                    if (item)
                    {
                        return true;
                    }
                }

                return false;
            }

            throw new Exception("Un Defined Bool Operation");
        }
    }
}
