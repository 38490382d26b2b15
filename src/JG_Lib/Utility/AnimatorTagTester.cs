/*
 * A debug aid that copies, each frame, the tags reported by the animator's tag behaviours into a
 * serialized list shown in the inspector. Behaviours are fetched once in Awake, so the Animator
 * must be on this object by then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility
{
    public class AnimatorTagTester : MonoBehaviour
    {
        [SerializeField, Header("Read Only")] private List<string> activeTags = new List<string>();

        private Animator animator;
        private List<JG_AnimatorTagBase> animatorTags = new List<JG_AnimatorTagBase>();

        private void Awake()
        {
            animator = GetComponent<Animator>();
            animatorTags = animator.GetBehaviours<JG_AnimatorTagBase>().ToList();
        }

        private void Update()
        {
            // Rebuilt from scratch every frame. Tags from several entered behaviours are appended,
            // so a tag can appear more than once.
            activeTags.Clear();
            foreach (var eachTagBehavior in animatorTags)
            {
                if (eachTagBehavior.isEntered)
                {
                    activeTags.AddList(eachTagBehavior.GetTags);
                }
            }
        }
    }
}
