using System;
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib.Utility
{
    public static class ClosestObjGetter
    {
        /// <summary>
        /// Used to get the closest game object in a list or random one within a range
        /// </summary>
        /// <param name="from">The candidate game objects</param>
        /// <param name="target">The target game object for the calculation</param>
        /// <param name="ignoreY">Should we ignore the height difference</param>
        /// <param name="rndOrder">give this a value of 2 or more, to get a random object among that many closest ones</param>
        /// <returns>The object that is closest to the target object</returns>
        public static GameObject GetClosest(List<GameObject> from, GameObject target, bool ignoreY = false, int rndOrder = -1)
        {
            // The list must hold at least one object, or the index below throws.
            List<ObjToDistPair> distPair = new List<ObjToDistPair>();
            foreach (var objF in from)
            {
                var distVec = target.transform.position - objF.transform.position;
                // Flattening to XZ ranks by ground distance only.
                if (ignoreY) distVec.y = 0;
                var dist = distVec.magnitude;
                distPair.Add(new ObjToDistPair(objF, dist));
            }
            // This sorts ascending by dist through CompareTo.
            distPair.Sort();
            //now the pair should be sorted from closest to furthest;
            if (rndOrder < 2)
                return distPair[0].g; // the closest one

            //lets pick a random one
            List<ObjToDistPair> rndList = new List<ObjToDistPair>();
            // The pool is clamped to the list size, so rndOrder 5 with 3 candidates picks among 3.
            for (int i = 0; i < rndOrder && i < distPair.Count; i++)
                rndList.Add(distPair[i]);

            // The int overload excludes the max, so the index is 0 to Count-1.
            int rndChoice = UnityEngine.Random.Range(0, rndList.Count);

            return rndList[rndChoice].g; //a random one from the closest
        }
    }
    /// <summary>
    /// This pairs an object with its distance, and the comparison orders it by distance alone.
    /// </summary>
    [Serializable]
    public struct ObjToDistPair : IComparable<ObjToDistPair>, IComparer<ObjToDistPair>
    {
        public GameObject g;
        public float dist;
        public ObjToDistPair(GameObject g, float dist)
        {
            this.g = g;
            this.dist = dist;
        }
        public int CompareTo(ObjToDistPair other)
        {
            return dist.CompareTo(other.dist);
        }
        public int Compare(ObjToDistPair x, ObjToDistPair y)
        {
            return x.dist.CompareTo(y.dist);
        }
    }
}
