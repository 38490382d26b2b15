/*
 * Moves a target transform to a local position with a DOTween move using the InOutSine ease over
 * moveDur seconds. On Start it can move to the stored localPos, and either public method can
 * trigger a move later.
 */
using UnityEngine;
using DG.Tweening;


namespace JG_Lib.Utility
{
    //allows us to set the local pos, though with dotween
    public class LocalPosSetter : MonoBehaviour
    {
        [SerializeField] Transform target;
        [SerializeField] Vector3 localPos;
        [SerializeField] bool setOnStart;
        [SerializeField] float moveDur = 0.1f;

        private void Reset()
        {
            // Unity calls Reset when the component is added, so the target defaults to this
            // object's own transform.
            target = transform;
        }

        private void Start()
        {
            if (setOnStart)
            {
                SetLocalPos();
            }
        }

        public void SetLocalPos()
        {
            SetLocalPos(localPos);
        }

        /// <summary>
        /// Each call starts a new tween from the target's current local position, so calling it
        /// mid-move heads toward the new value from wherever the target is.
        /// </summary>
        public void SetLocalPos(Vector3 v3)
        {
            target.DOLocalMove(v3, moveDur).SetEase(Ease.InOutSine);
        }
    }
}
