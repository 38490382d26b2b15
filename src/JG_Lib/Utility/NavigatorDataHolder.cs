/*
 * Finds a reachable NavMesh position near a requested point for a character of a given height.
 * NavigatorSampler samples the NavMesh at a series of heights and accepts a sample only if a
 * complete path to it from the start exists. It then settles that path's last corner onto ground
 * with NavigatorPosSnapper. Tuning comes from NavigatorData inside a NavigatorDataSO, which is
 * loaded from Resources when none is passed. If no candidate qualifies, the start position is
 * returned.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;
using System;

namespace JG_Lib.Utility
{
    [Serializable]
    public class NavigatorData
    {
        public bool debug;

        [Tooltip("as we sample it, we do multiple checks based on heigth multiplications, this is the start of the range, example range can be -3 to 3, this will be -3")]
        public int minHeigthStep = -4;

        [Tooltip("upper limit of heigthCheck range")]
        public int maxHeigthStep = 4;

        [Tooltip("for each heigth check, we also apply multiplication from 1 to this number (inclusive)")]
        public int maxSampleMulti = 4;

        [Tooltip("when using, the final check, if path has more points than this, we return startPos")]
        public int maxPathPoints = 10;
    }

    [CreateAssetMenu(fileName = "NavigatorDataSO", menuName = "JG_Lib/Characters/NavigatorDataSO")]
    public class NavigatorDataSO : ScriptableObject
    {
        /// <summary>
        /// Gives a mask with only the named area's bit set, e.g. area index 3 gives 1 &lt;&lt; 3 =
        /// 8; an empty name gives -1, which has every bit set and so matches every area.
        /// </summary>
        public int TestableAreas
        {
            get
            {
                if (string.IsNullOrEmpty(navTestableArea)) return -1;

                return 1 << NavMesh.GetAreaFromName(navTestableArea);
            }
        }

        [Tooltip("Empty, to use AllAreas")]
        [SerializeField] string navTestableArea = "";
        public NavigatorData data = new NavigatorData();
        public NavigatorPosSnapper snapper = new NavigatorPosSnapper();
    }

    [Serializable]
    public class NavigatorPosSnapper
    {
        public bool canBeUsed = true;

        /// <summary>
        /// A value of 1 selects only layer 0.
        /// </summary>
        public LayerMask detectionMask = new LayerMask() { value = 1 };


        public Vector3 dir = Vector3.down;
        public float dist = 1f;
        /// <summary>
        /// When true, the ray length is heigth * dist, e.g. height 2 and dist 1 cast 2 units.
        /// </summary>
        public bool useDistAsMultiToHeigth = true;

        [Tooltip("yDifference to ignore, between target(found) and start position, def is 0.11f")]
        public float yDiffIgnore = .11f;

        /// <summary>
        /// Casts from target along dir; a hit returns the hit point. Otherwise y is flattened to
        /// yRef's only when the two heights differ by at most yDiffIgnore, e.g. 5.05 against 5.0
        /// (diff .05 &lt;= .11) becomes 5.0.
        /// </summary>
        public Vector3 GetSnappedPos(Vector3 target, Vector3 yRef, float heigth)
        {
            if (!canBeUsed) return target;

            var distAssigned = dist;
            if (useDistAsMultiToHeigth)
                distAssigned = heigth * dist;

            var myTargetPos = target;
            if (Physics.Raycast(target, dir, out var hit, distAssigned, detectionMask))
            {
                myTargetPos = hit.point;
            }
            else
            {
                var myDiffApnd = Mathf.Abs(target.y - yRef.y);
                if (yDiffIgnore >= myDiffApnd)
                {
                    myTargetPos.y = yRef.y;
                }
            }

            return myTargetPos;
        }

        /// <summary>
        /// A shallow copy is enough because every field is a value type, so changing the clone's
        /// mask leaves the asset's snapper untouched.
        /// </summary>
        public NavigatorPosSnapper GetClone() => (NavigatorPosSnapper)MemberwiseClone();
    }

    public static class NavigatorSampler
    {
        // statics handling the data object
        static void GetSO(ref NavigatorDataSO so)
        {
            // Loads the asset named NavigatorDataSO from a Resources folder when the caller passes
            // none.
            if (so == null)
                so = Resources.Load<NavigatorDataSO>(nameof(NavigatorDataSO));
        }

        public static Vector3 GetNavigablePos(Vector3 startNavPos, Vector3 posToSample, float charaHeigth, NavigatorDataSO so, int navMask, LayerMask groundSnapMask)
        {
            GetSO(ref so);

            // The snapper is cloned so the override mask doesn't get written into the shared
            // asset.
            var clonedSnapper = so.snapper.GetClone();
            clonedSnapper.detectionMask = groundSnapMask;

            return GetNavigablePos(startNavPos, posToSample, charaHeigth, so.data.minHeigthStep, so.data.maxHeigthStep, so.data.maxSampleMulti, so.data.maxPathPoints,
                navMask,
                clonedSnapper, so.data.debug);
        }

        public static Vector3 GetNavigablePos(Vector3 startNavPos, Vector3 posToSample, float charaHeigth, NavigatorDataSO so)
        {
            GetSO(ref so);

            return GetNavigablePos(startNavPos, posToSample, charaHeigth, so.data.minHeigthStep, so.data.maxHeigthStep, so.data.maxSampleMulti, so.data.maxPathPoints,
                so.TestableAreas,
                so.snapper, so.data.debug);
        }

        /// <summary>
        /// The point sampled at step i carries the offset set at step i-1, so the first step
        /// samples posToSample itself. With the defaults -4..4 and height 2, the heights tried are
        /// y, then y-8 rising by 2 to y+6.
        /// </summary>
        public static Vector3 GetNavigablePos(Vector3 startNavPos, 
            Vector3 posToSample, float charaHeigth, int minHeigthStep, int maxHeigthStep, int maxSampleMulti, int maxPathPoints,
            int navMask, NavigatorPosSnapper snapper, bool debug = false)
        {
            var pa = posToSample;
            for (int i = minHeigthStep; i <= maxHeigthStep; i++)
            {
                NavMeshHit hit = new NavMeshHit();
                var newSample = false;
                // Widens the search radius to heigth * j, e.g. height 2 with multiplier 4 tries 2,
                // 4, 6 and 8.
                for (int j = 1; j <= maxSampleMulti; j++)
                {
                    newSample = NavMesh.SamplePosition(pa, out hit, charaHeigth * j, navMask);
                    if (newSample) break; // No need to check other multipliers if we already found a sample
                }

                if (!newSample)
                {
                    pa.y = posToSample.y + i * charaHeigth;
                    continue;
                }

                var path = new NavMeshPath();
                NavMesh.CalculatePath(startNavPos, hit.position, navMask, path);

                // Samples that can't be fully reached from the start are rejected, and the search
                // moves to the next height.
                if (path.status != NavMeshPathStatus.PathComplete)
                {
                    pa.y = posToSample.y + i * charaHeigth;

                    if (debug)
                    {
                        pa.LogSphere(Color.yellow, .4f);
                    }
                    continue;
                }

                // Accepts the first reachable sample whose path has at most maxPathPoints corners
                // and returns that path's end, snapped with startNavPos as the height reference.
                if (path.corners.Length <= maxPathPoints) // prolly closest edge. get the point on end
                {
                    var nextTarget = path.corners[path.corners.Length - 1];

                    if (snapper == null) return nextTarget;

                    return snapper.GetSnappedPos(nextTarget, startNavPos, charaHeigth);
                }

                pa.y = posToSample.y + i * charaHeigth;
            }

            // Fallback that paths straight to posToSample. The status is only logged, so it needs
            // at least two corners and no more than maxPathPoints.
            var p = new NavMeshPath();
            NavMesh.CalculatePath(startNavPos, posToSample, navMask, p);

            if (debug)
                Debug.Log(p.status);
            if (p.corners.Length > 1 && p.corners.Length <= maxPathPoints)
            {
                var nextTarget = p.corners[p.corners.Length - 1];

                if (snapper == null) return nextTarget;

                return snapper.GetSnappedPos(nextTarget, startNavPos, charaHeigth);
            }

            // Nothing qualified, so the character's start position is kept.
            return startNavPos;
        }
    }
}
