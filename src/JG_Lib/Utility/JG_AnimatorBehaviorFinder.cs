/*
 * An editor helper whose context menu command logs the state name of every
 * JG_AnimatorBodyPartTagBasic behaviour on the assigned animator.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class JG_AnimatorBehaviorFinder : MonoBehaviour
    {
        [SerializeField] private Animator animator;

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; it picks the first
        /// Animator on this object or its children.
        /// </summary>
        private void Reset()
        {
            animator = GetComponentInChildren<Animator>();
        }

        [ContextMenu(nameof(FindAllAnimatorBodyPartTagBasic))]
        public void FindAllAnimatorBodyPartTagBasic()
        {
            var behaviors = animator.GetBehaviours<JG_AnimatorBodyPartTagBasic>();
            Debug.Log("Finding JG_AnimatorBodyPartTagBasic behaviors in " + animator.name, animator);
            foreach (var eachBehavior in behaviors)
            {
                Debug.Log(eachBehavior.GetStateName);
            }
        }
    }
}
