using UnityEngine;
using UnityEngine.Playables;

namespace JG_Lib.Utility
{
    /// <summary>
    /// Requires
    ///   A JG_FullEffect instance on a prefab (for left, right) base position and rotation
    ///   1 Pool to handle
    /// </summary>
    public class AnimEventsFeet : MonoBehaviour
    {
        /// <summary>
        /// Each prefab goes through the pool and is placed at the foot anchor transform, with this
        /// object as fallback.
        /// </summary>
        [SerializeField] JG_FullEffect leftFootFX, rightFootFX;

        // capture base side's position and rotation when u attach this on left/right foot
        [SerializeField] Transform leftFootPos, rightFootPos;

        [SerializeField] float destroyDelay = 5f;

        #region legacy version
        /// <summary>
        /// The right-foot event is placed with leftFootPos, and the left-foot event with
        /// rightFootPos.
        /// </summary>
        public void RightFoot()
        {
            var fx = PoolsManager.S_GetPoolable<JG_FullEffect>(rightFootFX.gameObject, transform.position, -1f, null, PoolsManager.SetParentMode.OnInstantiate, false);

            ApplyTransform(fx.transform, leftFootPos); // left can have right data

            fx.PlayEffect(destroyDelay);
        }

        public void LeftFoot()
        {
            var fx = PoolsManager.S_GetPoolable<JG_FullEffect>(leftFootFX.gameObject, transform.position, -1f, null, PoolsManager.SetParentMode.OnInstantiate, false);

            ApplyTransform(fx.transform, rightFootPos);

            fx.PlayEffect(destroyDelay);
        }

        /// <summary>
        /// A missing anchor falls back to this object's position and rotation.
        /// </summary>
        void ApplyTransform(Transform to, Transform t)
        {
            var pos = transform.position;
            if (t) pos = t.position;

            var rot = transform.rotation;
            if (t) rot = t.rotation;

            to.position = pos;
            to.rotation = rot;
        }
        #endregion
    }
}
