/*
 * Abstract detector that keeps a table of nearby JG_SimpleTarget objects whose types match a tag
 * list, and reports the closest one or the one with the highest priority. With scanByTrig, a child
 * trigger sphere adds entries on enter and removes them on exit, and Update only prunes them
 * through the subclass's ClearInvalidTargets. Otherwise, Update rebuilds the table with an overlap
 * sphere every newUpdateRate seconds. Subclasses decide which targets are accepted and which
 * become invalid. LatestTargetsTransforms mirrors the table after each change.
 */
using JG_Lib.Utility;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using WellaNor.Utility;

namespace JG_Lib.AI
{
    public abstract class JG_SimpleTargetsDetector : MonoBehaviour
    {
        [Tooltip("if true we will not use update rate")]
        [SerializeField] private bool scanByTrig = true;
        [Tooltip("set as negative, to never update automatically")]
        [SerializeField] private float newUpdateRate = 0.15f;
        /// <summary>
        /// Radius of the overlap scan; the trigger sphere uses twice this value.
        /// </summary>
        [Tooltip("Make it, higher than highest, detection range of ai")]
        [SerializeField] private float detectionRad = 15;
        [SerializeField] private BodyPieceType bodyPiece;
        [SerializeField] private Var_LayerMask detectionMask;

        /// <summary>
        /// Tags matched against a target's types. Tags from startDetectables are appended in Awake.
        /// </summary>
        [SerializeField] private List<string> detectables = new List<string> { "Player", "CompanionAI" };
        [SerializeField] private Var_ListStrings startDetectables;

        [Header("Read Only")]
        [SerializeField] private List<Transform> m_latestTargetsTransforms = new List<Transform>();

        /// <summary>
        /// Entries are keyed by the hash code of the collider that produced them.
        /// </summary>
        private List<AIDetectedTargetData> latestTargetsDataTable = new List<AIDetectedTargetData>();
        private Transform piece;
        /// <summary>
        /// Fraction of an update interval that has elapsed; the timed work runs when it reaches 1.
        /// </summary>
        private float counter;


        public List<Transform> LatestTargetsTransforms => m_latestTargetsTransforms;

        private void Reset()
        {
            detectionMask = Resources.Load<Var_LayerMask>("EnemiesDetectorMask");
        }

        private void Awake()
        {
            // Scans and the trigger are centred on this body piece. Without it, the component
            // disables itself before any setup, so no trigger is built and Update never runs.
            piece = CharaBodyPiece.GetPieceFrom(transform, bodyPiece, "");
            if (!piece)
            {
                Debug.LogWarning("Coiuld not find body part of " + bodyPiece + " :: " + name, gameObject);
                enabled = false;
                return;
            }

            // Enemy-tagged objects fall back to shared Resources assets when the mask or start
            // tags are left unassigned.
            if (CompareTag("Enemy"))
            {
                if (detectionMask == null)
                {
                    detectionMask = Resources.Load<Var_LayerMask>("EnemiesDetectorMask");
                }
                if (startDetectables == null)
                {
                    startDetectables = Resources.Load<Var_ListStrings>("EnemyDetectableTags");
                }
            }

            if (startDetectables)
            {
                detectables.AddList(startDetectables.Value);
            }

            if (scanByTrig)
            {
                CreateTriggerDelegator();
            }
        }

        private void OnEnable()
        {
            // Starting at 1 makes the first Update after enabling do its work at once instead of
            // waiting a full interval.
            counter = 1;
        }

        protected abstract bool CanAddTarget(JG_SimpleTarget g);

        private void Update()
        {
            // A rate of zero or below turns off the timed work in both modes, so trigger mode then
            // relies on exit events alone.
            if (newUpdateRate <= 0) { return; }
            // Dividing by the rate turns time into interval fractions. At 0.15 s and 60 frames per
            // second each frame adds about 0.11, so the work runs roughly every 9 frames.
            counter += Time.deltaTime / newUpdateRate;
            if (counter < 1) { return; }
            counter = 0;

            // In trigger mode the timer only prunes, and the transform list is rebuilt only when
            // ClearInvalidTargets reports a change.
            if (scanByTrig)
            {
                if (ClearInvalidTargets(ref latestTargetsDataTable))
                {
                    SetLatestTargetsTransforms(latestTargetsDataTable);
                }
                return;
            }

            latestTargetsDataTable = ScanForObjs(detectionRad, detectables);
            SetLatestTargetsTransforms(latestTargetsDataTable);
        }

        protected abstract bool ClearInvalidTargets(ref List<AIDetectedTargetData> targetsData);

        /// <summary>
        /// On-demand scans build a fresh table on each call and leave latestTargetsDataTable
        /// untouched.
        /// </summary>
        public List<GameObject> GetScannedObjs(float within)
        {
            return AIUtilities.GetTargetsObjs(ScanForObjs(within, detectables));
        }


        public List<GameObject> GetScannedObjs(List<string> tags, float within)
        {
            return AIUtilities.GetTargetsObjs(ScanForObjs(within, tags));
        }

        public GameObject GetClosestHighestTarget()
        {
            return GetHighestTargetInRad(latestTargetsDataTable);
        }

        public GameObject GetClosestTarget()
        {
            return GetClosestTarget(latestTargetsDataTable);
        }

        /// <summary>
        /// Distance is measured on the horizontal plane and passed to each entry's
        /// CalculatePriority. The strict &gt; keeps the first of equal priorities, and null is
        /// returned when no entry has a target.
        /// </summary>
        public GameObject GetHighestTargetInRad(List<AIDetectedTargetData> data)
        {
            JG_SimpleTarget highestTarget = null;
            float highestP = float.MinValue;


            foreach (var d in data)
            {
                if (d.aiTarget == null) { continue; }
                var aivec = d.aiTarget.transform.position - transform.position;
                aivec.y = 0;
                float mag = aivec.magnitude;
                var p = d.CalculatePriority(mag);
                if (p > highestP)
                {
                    highestP = p;
                    highestTarget = d.aiTarget;
                }
            }


            if (!highestTarget)
            {
                return null;
            }

            return highestTarget.gameObject;
        }

        public GameObject GetClosestTarget(List<AIDetectedTargetData> data)
        {
            JG_SimpleTarget closestTarget = null;
            float closestDist = float.MaxValue;
            foreach (var d in data)
            {
                var aitarg = d.aiTarget;
                if (aitarg == null) { continue; }
                var aivec = aitarg.transform.position - transform.position;
                aivec.y = 0;
                float mag = aivec.magnitude;
                // Here <= makes the last of equally close targets win, unlike the priority search.
                if (mag <= closestDist)
                {
                    closestDist = mag;
                    closestTarget = aitarg;
                }
            }

            if (!closestTarget)
            {
                return null;
            }

            return closestTarget.gameObject;
        }

        private List<AIDetectedTargetData> ScanForObjs(float rad, List<string> tags)
        {
            var cols = Physics.OverlapSphere(piece.transform.position, rad, detectionMask.Value);
            var output = new List<AIDetectedTargetData>();
            foreach (var col in cols)
            {
                TryAddCollider(col, tags, out _, output);
            }

            return output;
        }

        /// <summary>
        /// Returns whether the collider is, or has just become, a target in dataTable. With a null
        /// table it only reports whether the collider carries a target, with no tag or CanAddTarget
        /// check.
        /// </summary>
        private bool TryAddCollider(Collider g, List<string> searchableTags, out JG_SimpleTarget aiTarget, List<AIDetectedTargetData> dataTable)
        {
            bool TagTest(JG_SimpleTarget tar, List<string> scannableTags)
            {
                if (!tar) { return false; }
                foreach (var tag in tar.types)
                {
                    if (scannableTags.Contains(tag))
                    {
                        return true;
                    }
                }

                return false;
            }


            aiTarget = null;

            if (!g)
            {
                return false;
            }

            if (dataTable == null)
            {
                aiTarget = GetAITarget(g);
                return aiTarget;
            }

            int hash = g.GetHashCode();
            // A collider already in the table counts as a success without re-running the tag and
            // subclass tests.
            if (HasElement(dataTable, hash, out int index))
            {
                aiTarget = dataTable[index].aiTarget;
                return true;
            }

            aiTarget = GetAITarget(g);
            // New entries need both a matching type tag and the subclass's approval.
            if (TagTest(aiTarget, searchableTags) && CanAddTarget(aiTarget))
            {
                if (index == -1)
                {
                    dataTable.Add(new AIDetectedTargetData(g, aiTarget));
                }
                else
                {
                    dataTable[index].UpdateData(g, aiTarget);
                }
                return true;
            }

            return false;
        }

        private void CreateTriggerDelegator()
        {
            var trig = new GameObject("TargetsDetectorTrigger");
            trig.transform.SetParent(transform);
            trig.transform.localPosition = Vector3.zero;
            trig.transform.localRotation = Quaternion.identity;
            trig.layer = LayerMask.NameToLayer("Triggers");
            trig.tag = "TargetsDetectorTrigger";
            var col = trig.AddComponent<SphereCollider>();
            col.isTrigger = true;
            // Twice the scan radius, in the detector's own scale.
            col.radius = detectionRad * 2;
            // Unity sends trigger events only when one side has a Rigidbody. Making it kinematic
            // keeps physics from moving the trigger off its parent.
            var rb = trig.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            var trigDelegator = trig.AddComponent<TriggerDelegator>();
            trigDelegator.onTrigEnter.AddListener(OnTargetEntered);
            trigDelegator.onTrigExit.AddListener(OnTargetExitted);

        }

        private void OnTargetEntered(Collider trigEntered)
        {
            if (!trigEntered.gameObject.activeInHierarchy) { return; }
            if (TryAddCollider(trigEntered, detectables, out _, latestTargetsDataTable))
            {
                SetLatestTargetsTransforms(latestTargetsDataTable);
            }
        }
        private void OnTargetExitted(Collider trigExitted)
        {
            // Colliders on inactive objects are ignored on exit as well as on enter. An entry
            // whose object was deactivated therefore stays until ClearInvalidTargets removes it.
            if (!trigExitted.gameObject.activeInHierarchy) { return; }
            int hash = trigExitted.GetHashCode();
            if (HasElement(latestTargetsDataTable, hash, out int index))
            {
                latestTargetsDataTable.RemoveAt(index);
                SetLatestTargetsTransforms(latestTargetsDataTable);
            }
        }

        private void SetLatestTargetsTransforms(List<AIDetectedTargetData> data)
        {
            // Rebuilt from scratch each time, skipping entries whose target is gone.
            LatestTargetsTransforms.Clear();
            foreach (var d in data)
            {
                if (d.aiTarget == null)
                {
                    continue;
                }
                LatestTargetsTransforms.Add(d.aiTarget.transform);
            }
        }

        protected virtual JG_SimpleTarget GetAITarget(Collider col)
        {
            return col.GetComponent<JG_SimpleTarget>();
        }

        private bool HasElement(List<AIDetectedTargetData> targetsData, int sourceColHashCode, out int index)
        {
            index = targetsData.FindIndex(t => t.sourceColHash == sourceColHashCode);
            return index != -1;
        }
    }
}
