/*
 * Keeps an ordered set of child waypoints and a cursor into them that AI code walks along. Awake
 * gathers the waypoints from the children, so child order is path order. SetNext moves the cursor
 * by movementDir according to a PathState. SetActiveToClosest, GetRndPoint and SetActivePointTo
 * can instead jump it to any waypoint. Each enabled path registers itself with the shared
 * AI_PathsHolder and unregisters when disabled.
 */
using UnityEngine;
namespace JG_Lib.AI
{
    [System.Serializable]
    public class AI_Path : MonoBehaviour
    {
        /// <summary>
        /// Index into wayPoints of the current target point. It changes only through SetNext,
        /// SetActiveToClosest (also reached from GetRndPoint) and SetActivePointTo.
        /// </summary>
        [SerializeField] private int activePointInPath;

        /// <summary>
        /// movementDir is the step added to the cursor on each move: 1 walks forward and -1 walks
        /// backward. Only PingPong mode flips it.
        /// </summary>
        [Header("Read Only")]
        [SerializeField] private int movementDir = 1;

        [SerializeField] private bool drawAllTime;

        public enum PathState
        {
            OneGo, SimpleLoop, PingPong
        }

        private AI_WayPoint[] wayPoints = new AI_WayPoint[0];

        public int ActivePointInPath => activePointInPath;

        /// <summary>
        /// Editor Reset gives a fresh path one child point at its own origin, so it starts with at
        /// least one waypoint.
        /// </summary>
        private void Reset()
        {
            var og = new GameObject("Point (0)");
            og.AddComponent<AI_WayPoint>();
            og.transform.SetParent(transform);
            og.transform.localPosition = Vector3.zero;
            wayPoints = GetComponentsInChildren<AI_WayPoint>();
        }

        private void Awake()
        {
            wayPoints = GetComponentsInChildren<AI_WayPoint>();
        }

        private void OnEnable()
        {
            AI_PathsHolder.instance.AddPath(this);
        }

        /// <summary>
        /// Uses m_instance rather than instance so that disabling during teardown does not create a
        /// new holder.
        /// </summary>
        private void OnDisable()
        {
            if (AI_PathsHolder.m_instance)
            {
                AI_PathsHolder.m_instance.RemovePath(this);
            }
        }

        public Transform GetRndPoint(Transform exclude, bool setAsActive = true)
        {
            Transform t = null;

            // Retries until it lands on a waypoint with a Point. When there is more than one
            // waypoint, that point must also differ from exclude.
            do
            {
                var rnd = Random.Range(0, wayPoints.Length);
                t = wayPoints[rnd].Point;
            } while (t == null || (t == exclude && wayPoints.Length > 1));

            // The chosen point is its own waypoint's Point, so the closest search normally selects
            // that same waypoint at distance zero.
            if (setAsActive)
            {
                SetActiveToClosest(t);
            }
            return t;
        }

        public void SetActiveToClosest(Transform toTransform)
        {
            Vector3 pos = toTransform.position;

            int targetId = 0;
            float targetToTransformDist = float.MaxValue;

            for (int i = 0; i < wayPoints.Length; i++)
            {
                float dist = Vector3.Distance(wayPoints[i].position, pos);
                // With <=, a later index wins ties: two waypoints both 2 units away leave the
                // higher index active.
                if (dist <= targetToTransformDist)
                {
                    targetToTransformDist = dist;
                    targetId = i;
                }
            }

            activePointInPath = targetId;
        }

        public bool IsLastPointInPath()
        {
            var acv = GetActiveWayPoint();
            // Which point counts as the end depends on direction: the last waypoint when moving
            // forward, the first when moving backward.
            if (movementDir == 1)
            {
                if (acv == GetFinalWayPoint())
                {
                    return true;
                }
            }
            else if (movementDir == -1)
            {
                if (acv == GetFirstPoint())
                {
                    return true;
                }
            }

            return false;
        }

        public AI_WayPoint GetActiveWayPoint()
        {
            return wayPoints[activePointInPath];
        }

        public void SetNext(PathState pathState)
        {
            bool updateMove = true;
            bool isCurrInFirstPoint = GetActiveWayPoint() == wayPoints[0];
            if (pathState == PathState.OneGo)
            {
                // OneGo stops advancing once the final waypoint is active.
                updateMove = !IsFinalPointActive();
            }
            else if (pathState == PathState.SimpleLoop)
            {

            }
            else if (pathState == PathState.PingPong)
            {
                // PingPong flips direction at either end before moving, so with 4 points the
                // cursor runs 0,1,2,3,2,1,0,1.
                if (IsFinalPointActive())
                {
                    movementDir = -1;
                }
                else if (isCurrInFirstPoint)
                {
                    movementDir = 1;
                }
            }

            if (updateMove)
            {
                Move();
            }
        }

        public AI_WayPoint GetFirstPoint()
        {
            return wayPoints[0];
        }

        public AI_WayPoint GetLastPoint()
        {
            return wayPoints[wayPoints.Length - 1];
        }

        public void SetActivePointTo(int point)
        {
            // Out-of-range requests are clamped: with 4 waypoints, 7 becomes 3 and -2 becomes 0.
            point = Mathf.Clamp(point, 0, Mathf.Max(0, wayPoints.Length - 1));
            activePointInPath = point;
        }

        private AI_WayPoint GetFinalWayPoint()
        {
            return wayPoints[wayPoints.Length - 1];
        }

        private bool IsFinalPointActive()
        {
            var cur = GetActiveWayPoint();
            var last = GetFinalWayPoint();
            return cur == last;
        }

        private void Move()
        {
            // The remainder wraps the index, which is what makes SimpleLoop cycle: with 4 points,
            // index 3 moving by 1 becomes (3 + 1) % 4 = 0.
            activePointInPath = (activePointInPath + movementDir) % wayPoints.Length;
        }

        private bool IsChildSelected()
        {
            return false;
        }

        private void OnDrawGizmos()
        {
        }

        private void DrawGizmos()
        {
            var wayPoints = GetComponentsInChildren<AI_WayPoint>();
            for (int i = 0; i < wayPoints.Length; i++)
            {
                var p = wayPoints[i];
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(p.transform.position, 0.5f);

                if (i >= wayPoints.Length - 1)
                {
                    continue;
                }

                Gizmos.color = Color.yellow;
                var nextPoint = wayPoints[i + 1];
                var currPoint = wayPoints[i];
                Gizmos.DrawLine(nextPoint.position, currPoint.position);
            }
        }
    }

}
