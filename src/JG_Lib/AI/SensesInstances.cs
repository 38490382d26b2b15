/*
 * Implements the two senses that AI_Sensor drives. BaseSense holds the pivot and mask given by
 * Init and turns the collider picked by a subclass's GetHit into a SenseResult. Hearing takes the
 * closest collider within range in any direction. Sight takes the closest one inside a horizontal
 * view cone, either by filtering an overlap sphere or by a cone of sphere casts. Init must run
 * before any query, since GetHit reads sensePivot.
 */
using JG_Lib.Utility;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.AI
{
    public abstract class BaseSense
    {
        protected SensePivot sensePivot;
        protected LayerMask detectables;

        protected abstract SenseType senseType { get; }

        protected abstract Collider GetHit(float range, out bool didHit, LayerMask hittables, bool debug);

        public void Init(LayerMask detectables, SensePivot sensePivot)
        {
            this.sensePivot = sensePivot;
            this.detectables = detectables;
        }

        public SenseResult SpecialSense(float range, LayerMask specialSenseHittables, bool debug)
        {
            // The mask passed in, not the stored detectables, limits what GetHit can find.
            var col = GetHit(range, out bool isSensable, specialSenseHittables, debug);
            Transform lastSensed = col == null ? null : col.transform;
            return new SenseResult(isSensable, lastSensed);
        }
    }

    [System.Serializable]
    public class Hearing : BaseSense
    {
        protected override Collider GetHit(float range, out bool didHit, LayerMask hittables, bool debug)
        {
            didHit = false;
            Collider target = null;
            // Hearing ignores facing and walls: any collider on the mask inside the sphere counts.
            var cols = Physics.OverlapSphere(sensePivot.position, range, hittables).ToList();
            // Sorting by squared distance puts the nearest collider at index 0.
            cols.Sort(ClosestColSorter);

            if (debug)
            {
                // In debug mode, draws 36 blue rays, one every 10 degrees around the pivot, to
                // show the hearing radius.
                for (int i = 0; i < 360; i++)
                {
                    if (i % 10 == 0)
                    {
                        var dir = Quaternion.Euler(0, i, 0) * sensePivot.transform.forward;
                        Debug.DrawRay(sensePivot.position, dir * range, Color.blue);
                    }
                }
            }

            if (cols.Count > 0)
            {
                didHit = true;
                target = cols[0];
            }

            return target;
        }

        protected override SenseType senseType => SenseType.Hearing;

        /// <summary>
        /// Squared distances sort in the same order as real distances and avoid a square root.
        /// </summary>
        private int ClosestColSorter(Collider a, Collider b)
        {
            float distA = (sensePivot.position - a.transform.position).sqrMagnitude;
            float distB = (sensePivot.position - b.transform.position).sqrMagnitude;

            if (distA < distB)
            {
                return -1;
            }
            else if (distA > distB)
            {
                return 1;
            }

            return 0;
        }
    }

    [System.Serializable]
    public class Sight : BaseSense
    {
        [System.Serializable]
        private class ConeCastData
        {
            /// <summary>
            /// With the defaults of 40 rays over 160 degrees, rays are 4 degrees apart.
            /// </summary>
            public int raysCount = 40;
            public float angle = 160;
            public float raySphereRadious = 0.5f;
            /// <summary>
            /// Chooses the overlap-and-angle test instead of the sphere-cast cone.
            /// </summary>
            public bool useOverlap = true;

            public float angleBetweenRays => angle / raysCount;
        }

        [SerializeField] private ConeCastData coneCastData;
        protected override SenseType senseType => SenseType.Sight;
        private int raysCount => coneCastData.raysCount;
        private float angle => coneCastData.angle;
        private float sphereRad => coneCastData.raySphereRadious;
        private float angleBetweenRays => coneCastData.angleBetweenRays;
        private bool useOverlap => coneCastData.useOverlap;

        protected override Collider GetHit(float range, out bool didHit, LayerMask hittables, bool debug)
        {
            didHit = false;
            Collider hitCol = null;

            // Both paths leave didHit false and return null when nothing qualifies.
            if (useOverlap)
            {
                hitCol = GetHitByOverlap(range, out didHit, hittables, debug);
            }
            else
            {
                hitCol = GetHitByConeCast(range, out didHit, hittables, debug);
            }
            return hitCol;
        }

        private Collider GetHitByConeCast(float range, out bool didHit, LayerMask hittables, bool debug)
        {
            didHit = false;
            Collider hitCol = null;

            List<RaycastHit> hits = Extentions.ConeSphereCastAll(raysCount, angle, range, sensePivot.position, sensePivot.eulerAngles, sphereRad, hittables, debug);
            // Only the first hit after SortRayCastHitsByDist ordering is reported; an empty list
            // reports nothing.
            hits.Sort(new SortRayCastHitsByDist());
            if (hits.Count <= 0)
            {
                return hitCol;
            }

            var h = hits[0];
            if (h.collider)
            {
                didHit = true;
                hitCol = h.collider;
            }

            return hitCol;
        }

        private Collider GetHitByOverlap(float range, out bool didHit, LayerMask hittables, bool debug)
        {
            didHit = false;
            Collider hitCol = null;

            var cols = Physics.OverlapSphere(sensePivot.position, range, hittables).ToList();
            if (debug)
            {
                for (int i = 0; i < raysCount; i++)
                {
                    var r = Extentions.GetConeRay(raysCount, angle, i, sensePivot.eulerAngles, sensePivot.position);
                    Debug.DrawRay(r.origin, r.direction * range);
                }
            }
            if (cols.Count <= 0)
            {
                return hitCol;
            }

            // The red debug ray points at the closest collider in the sphere before the cone
            // filter runs, so it may not be the one returned.
            if (debug)
            {
                cols.Sort(ColsDistanceSorter);
                Vector3 toColDest = cols[0].transform.position;
                Vector3 from = sensePivot.position;
                from.y = toColDest.y = 0;
                Vector3 dir = (toColDest - from).normalized;
                var d = Vector3.Distance(toColDest, from);
                Debug.DrawRay(sensePivot.position, dir * d, Color.red);
            }

            // Keeps only colliders inside the view cone, since the sphere alone would accept
            // targets behind the pivot.
            var _cols = new List<Collider>();
            foreach (var col in cols)
            {
                var toVec = col.transform.position;
                var fromVec = sensePivot.position;
                Vector3 toDir = (toVec - fromVec).normalized;
                // The vertical offset is dropped, so only horizontal bearing decides whether a
                // target is inside the cone.
                toDir.y = 0;
                toDir.Normalize();

                // The cone spans half its angle on each side: with angle 160, a target 70 degrees
                // off forward passes and one at 85 does not.
                if (Vector3.Angle(sensePivot.forward, toDir) < angle / 2)
                {
                    _cols.Add(col);
                }
            }

            if (_cols.Count <= 0)
            {
                return hitCol;
            }
            _cols.Sort(ColsDistanceSorter);

            didHit = true;
            hitCol = _cols[0];

            return hitCol;
        }

        private int ColsDistanceSorter(Collider x, Collider y)
        {
            var xd = (sensePivot.position - x.transform.position).sqrMagnitude;
            var yd = (sensePivot.position - y.transform.position).sqrMagnitude;

            return xd.CompareTo(yd);
        }
    } 
}
