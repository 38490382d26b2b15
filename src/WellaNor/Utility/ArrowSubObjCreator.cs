/*
 * Spawns a configured prefab when CreateSubObj is called, placing it at the arrow's position or at
 * the arrow's reference target, and turning it to match the arrow or to face that target. It can
 * then free the arrow, returning it through Poolable when one is attached and destroying it
 * otherwise. The Arrow reference is cached in Start, so CreateSubObj must run after Start has run.
 */
using UnityEngine;
using JG_Lib;



namespace WellaNor.Utility
{
    //used in order to send an sub object from the arrow created position

    [RequireComponent(typeof(Arrow))]
    public class ArrowSubObjCreator : MonoBehaviour
    {
        public enum PosType
        {
            SameAsArrow,
            SameAsTarget
        }
        public enum RotType
        {
            SameAsArrow,
            PointAtTarget
        }

        //Fields
        [SerializeField]
        private PosType posType;
        [SerializeField]
        private RotType rotType = RotType.PointAtTarget;
        [SerializeField]
        private bool freeOnCreate = true;
        [SerializeField]
        private GameObject obj;


        //Arrow Cache
        private Arrow arrow;


        /// <summary>
        /// CreateSubObj depends on this cached Arrow, so calling CreateSubObj before Start runs
        /// leaves arrow unset.
        /// </summary>
        private void Start()
        {
            arrow = GetComponent<Arrow>();
        }


        public void CreateSubObj()
        {
            var go = Instantiate(obj);

            //Pos
            Vector3 pos = transform.position;
            switch (posType)
            {
                case PosType.SameAsArrow:
                    break;
                case PosType.SameAsTarget:
                    // Needs the arrow's reference target to be set, and the same holds for
                    // PointAtTarget below.
                    pos = arrow.GetActualRefTarget.position;
                    break;
                // An unlisted value logs a warning and keeps the arrow's own position.
                default:
                    Debug.LogWarning("Undefined state " + posType.ToString());
                    break;
            }

            //Rot
            Quaternion rot = transform.rotation;
            switch (rotType)
            {
                case RotType.SameAsArrow:
                    break;
                case RotType.PointAtTarget:
                    // The direction runs from the arrow to the target, so the new object faces the
                    // target from the arrow's side even when it is placed at the target.
                    Vector3 dir = arrow.GetActualRefTarget.position - transform.position;
                    dir.Normalize();
                    rot = Quaternion.LookRotation(dir);
                    break;
                default:
                    Debug.LogWarning("Undefined state " + rotType.ToString());
                    break;
            }

            go.transform.position = pos;
            go.transform.rotation = rot;


            if (freeOnCreate)
            {
                // A pooled arrow is handed back through FreeSelf with a short delay; without
                // Poolable, the arrow's whole GameObject is destroyed.
                if (GetComponent<Poolable>())
                    GetComponent<Poolable>().FreeSelf(.05f);
                else
                    Destroy(gameObject);
            }
        }
    }
}
