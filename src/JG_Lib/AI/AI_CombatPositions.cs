/*
 * Hands out standing spots around a target to AI attackers, with each spot held by at most one
 * attacker at a time. A subclass builds the spot list once in Awake. An attacker that calls
 * GetPosition keeps its spot or is given the nearest free one, and is moved if a nearer free spot
 * exists. Every such call restarts the spot's timer. Update counts those timers down, so a spot is
 * freed when its attacker stops asking, is deactivated, or is released through RemoveAttacker.
 * AICombatDataCircle builds a ring of spots around the target, and AICombatDataTransform uses the
 * children of a chosen transform.
 */
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib.AI
{
    public abstract class AICombatDataBase : MonoBehaviour
    {
        
        /// <summary>
        /// This is passed to a spot each time it is assigned. If the attacker does not ask again
        /// within this many seconds, the spot frees itself. A value of 0 turns the timer off,
        /// because the countdown only runs while the remaining time is above zero.
        /// </summary>
        [SerializeField, Tooltip("If the last request of the transform was non zero, after some time, auto clean up")]
        float autoCleanupDur = 3f;
        [Header("Read Only")]
        [SerializeField] protected List<AICombatPositionData> positions = new List<AICombatPositionData>();
        /// <summary>
        /// Maps each spot transform back to its index in positions. This is needed because the
        /// sorted lists are copies whose order differs from positions. If two spots share one
        /// transform, the later index wins.
        /// </summary>
        protected Dictionary<Transform, int> transformToPosIndex = new Dictionary<Transform, int>();
        protected abstract int getMaxCount { get; }
        protected abstract void GetPositionDatas(out List<AICombatPositionData> positionDatas);

        /// <summary>
        /// The subclass list replaces whatever was serialized into positions, and the lookup map is
        /// rebuilt from it.
        /// </summary>
        protected virtual void Awake()
        {
            GetPositionDatas(out positions);
            transformToPosIndex = new Dictionary<Transform, int>();
            for (int i = 0; i < positions.Count; i++)
            {
                transformToPosIndex[positions[i].posSource] = i;
            }
        }
        /// <summary>
        /// Subclasses that override this must call base, or no spot timer or inactive-occupier
        /// check ever runs.
        /// </summary>
        protected virtual void Update()
        {
            foreach (var pos in positions)
            {
                pos.OnUpdate();
            }
        }


        /// <summary>
        /// Also claims or renews a spot for attackerGO. If no spot is free, it returns the target's
        /// own position after logging a warning.
        /// </summary>
        public virtual Vector3 GetPosition(GameObject attackerGO, float distOffset)
        {
            int indexOfPos = GetIndexOfPos(attackerGO);
            if (indexOfPos == -1)
            {
                Debug.LogWarning("Failed AICombatData transform? investigate " + name + " :: Attack go :: " + attackerGO.name, gameObject);
                indexOfPos = GetIndexOfPos(attackerGO);
                return transform.position;
            }
            // Zero or a negative offset returns the spot itself.
            if (distOffset <= 0 || Mathf.Approximately(0, distOffset))
            {
                return positions[indexOfPos].posSource.position;
            }
            // A positive offset keeps the spot's direction from the target but replaces its
            // distance. For example, a spot 1 unit east with an offset of 3 gives the target
            // position plus (3,0,0).
            Vector3 vec = positions[indexOfPos].posSource.position - transform.position;
            vec.Normalize();
            return transform.position + vec * distOffset;
        }
        /// <summary>
        /// Frees only the spot held by go. Nothing happens if go holds none.
        /// </summary>
        public void RemoveAttacker(GameObject go) //called when attackers are turning to some other target or dead
        {
            int objOccupyingIndex = GetIndexOfOccupier(go); //the one that occupies any object
            if (objOccupyingIndex == -1)
                return;
            positions[objOccupyingIndex].CleanUp();
        }

        /// <summary>
        /// Returns -1 only when the attacker holds no spot and none is free. Otherwise it writes
        /// the chosen spot through SetAttacker, which restarts that spot's cleanup timer on every
        /// request.
        /// </summary>
        int GetIndexOfPos(GameObject attacker)
        {
            int index = GetIndexOfOccupier(attacker);
            if (index < 0)
            {
                //if this doesnt have an existing one, try to set a new spot
                index = GetIndexForNewOccupier(attacker);
            }
            if (index >= 0)
            {
                //we have an empty spot,
                //before setting it, just double check if its the nearest spot, else find the nearset,
                //then set it

                var sortedPos = GetPositionsSortedByClosest(attacker);
                // If a closer spot exists, the attacker is moved to the nearest empty one when that
                // is closer than its own; otherwise it keeps its own.
                if (sortedPos[0] != positions[index])
                {
                    //closest pos is 0
                    int nearestEmpty = GetIndexForNewOccupier(attacker);
                    // The switch uses the rank in the distance-sorted list. For example, with the
                    // order [C, A, B], an attacker holding B whose nearest free spot is A moves,
                    // because A's rank of 1 is lower than B's rank of 2.
                    if (nearestEmpty >= 0 && sortedPos.IndexOf(positions[nearestEmpty]) < sortedPos.IndexOf(positions[index])) index = nearestEmpty;
                }
                SetAttacker(attacker, index);
            }
            return index;
        }

        /// <summary>
        /// Returns the first spot in list order held by occupier, or -1 if there is none.
        /// </summary>
        protected virtual int GetIndexOfOccupier(GameObject occupier)
        {
            for (int i = 0; i < positions.Count; i++)
            {
                var pos = positions[i];
                if (pos.IsOccupiedBy(occupier))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Gives the nearest spot that IsEmpty reports free. That check also frees spots whose
        /// occupier has gone inactive. A spot already held by occupier is not empty, so it is never
        /// returned here.
        /// </summary>
        protected virtual int GetIndexForNewOccupier( GameObject occupier) //overriden so that can have multiple objs, on position
        {
            var sortedPos = GetPositionsSortedByClosest(occupier);
            int indexOfEmptyPos = sortedPos.FindIndex(p => p.IsEmpty());
            if (indexOfEmptyPos >= 0)
            {
                return transformToPosIndex[sortedPos[indexOfEmptyPos].posSource];
            }
            return -1;
        }

        /// <summary>
        /// Sorts a copy by straight-line distance to toGo, nearest first. The positions list itself
        /// keeps its order.
        /// </summary>
        protected virtual List<AICombatPositionData> GetPositionsSortedByClosest(GameObject toGo)
        {
            List<AICombatPositionData> sortedPos = positions.DuplicateList();
            sortedPos.Sort((AICombatPositionData x, AICombatPositionData y) =>
            {
                float distX = Vector3.Distance(x.posSource.position, toGo.transform.position);
                float distY = Vector3.Distance(y.posSource.position, toGo.transform.position);
                return distX.CompareTo(distY);
            });
            return sortedPos;
        }

        /// <summary>
        /// The attacker's old spot is cleared before the new one is set, which keeps each attacker
        /// on one spot. Setup also resets the timer to autoCleanupDur.
        /// </summary>
        void SetAttacker(GameObject go, int index)
        {
            int obj_index = GetIndexOfOccupier(go);
            if (obj_index != -1)
                positions[obj_index].CleanUp();

            positions[index].Setup(go, autoCleanupDur);

        }

    }

    /// <summary>
    /// Builds maxAttackers evenly spaced spots at radius 1 on the horizontal plane around the
    /// target. They sit under a separate head object that follows the target.
    /// </summary>
    public class AICombatDataCircle : AICombatDataBase
    {

        [Header("Circle Data")]
        [SerializeField] int maxAttackers = 8;
        [SerializeField] bool showGizmoOnPoint = false;

        [Header("Read Only")]
        [SerializeField] Transform runTimePosHead;

        protected override int getMaxCount => maxAttackers;
        protected override void GetPositionDatas(out List<AICombatPositionData> positionDatas)
        {
            positionDatas = new List<AICombatPositionData>();
            var head = new GameObject(transform.name + "_PositionsHead");
            runTimePosHead = head.transform;
            // With 8 attackers the step is 45°. So i = 0 lands at 135°, which gives (-0.707, 0,
            // 0.707), and the last spot lands at 450°, the same point as 90°.
            float singleCircleAngle = 360f / maxAttackers;
            float xOffsetAng = 90f;
            for (int i = 0; i < maxAttackers; i++)
            {
                float ang = (singleCircleAngle * (i + 1) + xOffsetAng) * Mathf.Deg2Rad;
                float x = Mathf.Cos(ang);
                float y = Mathf.Sin(ang);

                var targetPosGo = new GameObject("Target Position " + i);
                // The position is set while the object has no parent, and SetParent keeps world
                // position. Because the new head still sits at the world origin, this offset
                // becomes the local offset under the head.
                targetPosGo.transform.localPosition = new Vector3(x, 0, y);
                targetPosGo.transform.SetParent(head.transform);

                positionDatas.Add(new AICombatPositionData(targetPosGo.transform, i));
            }
            // The head is moved only after all children are attached, so the whole ring is carried
            // to the target at once.
            head.transform.position = transform.position;
        }

        protected override void Update()
        {
            base.Update();
            runTimePosHead.transform.position = transform.position;
        }

        void OnDestroy()
        {
            // The head is not a child of the target, so it goes with it here; it may be gone first
            // when the scene closes.
            if (runTimePosHead)
                Destroy(runTimePosHead.gameObject);
        }

    }

    /// <summary>
    /// Uses each child of positionsHead as one spot. The child order sets the spot index and ID.
    /// </summary>
    public class AICombatDataTransform : AICombatDataBase
    {
        [Header("Transform Data")]
        [SerializeField] Transform positionsHead;

        List<Transform> possiblePositions = new List<Transform>();
        protected override int getMaxCount => positionsHead.childCount;

        protected override void GetPositionDatas(out List<AICombatPositionData> positionDatas)
        {
            positionDatas = new List<AICombatPositionData>();

            for (int i = 0; i < getMaxCount; i++)
            {
                var child = positionsHead.GetChild(i);
                positionDatas.Add(new AICombatPositionData(child, i));
                possiblePositions.Add(child);
            }
        }
    }

    /// <summary>
    /// Per-spot state: the spot's transform, the attacker holding it, and a countdown that frees
    /// it.
    /// </summary>
    [System.Serializable]
    public class AICombatPositionData
    {
        public Transform posSource;
        [Header("Read Only")]
        [SerializeField] GameObject m_occupier;
        [SerializeField] float remainingTime;
        [SerializeField] float recountTime;
        [SerializeField] int iD;
        public int ID => iD;

        public AICombatPositionData()
        {

        }
        public AICombatPositionData(Transform posSource, int id)
        {
            this.posSource = posSource;
            this.iD = id;
        }
        public GameObject occupier { get => m_occupier; private set => m_occupier = value; }
        /// <summary>
        /// An inactive occupier is cleared first, which zeroes the timer and skips the countdown.
        /// Otherwise a positive timer counts down by frame time and clears the spot when it reaches
        /// zero.
        /// </summary>
        public void OnUpdate()
        {
            //essentials
            if (!occupier)
                return;
            if (occupier.activeInHierarchy == false)
                CleanUp();


            //auto
            if (remainingTime > 0)
            {
                remainingTime -= Time.deltaTime;
                if (remainingTime <= 0)
                {
                    CleanUp();
                }
            }
        }
        /// <summary>
        /// Restarts the countdown from the duration last given to Setup.
        /// </summary>
        public void OnGottenPosition()
        {
            this.remainingTime = recountTime;
        }
        /// <summary>
        /// The duration is kept in recountTime so OnGottenPosition can restart the same countdown
        /// later.
        /// </summary>
        public void Setup(GameObject occupier, float remainingTime)
        {
            this.occupier = occupier;
            this.remainingTime = remainingTime;
            recountTime = remainingTime;
        }
        /// <summary>
        /// Checking also frees the spot if its occupier is inactive, so this call can change state.
        /// </summary>
        public bool IsEmpty()
        {
            if (occupier && occupier.activeInHierarchy == false)
                CleanUp();

            return occupier == null;
        }
        /// <summary>
        /// Unity's == treats a destroyed occupier as null, so a destroyed attacker never matches.
        /// </summary>
        public bool IsOccupiedBy(GameObject goTester)
        {
            return occupier != null && occupier == goTester;
        }
        public void CleanUp()
        {
            occupier = null;
            remainingTime = 0;
            recountTime = 0;
        }
    }
}
