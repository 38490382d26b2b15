/*
 * Every frame, tests the Animator on this GameObject against three one-tag lists and logs one line
 * for each test that passes. The three tests are independent, so one frame can log more than one
 * line.
 */
using UnityEngine;

namespace JG_Lib.AAADemo
{
    public class AnimatorEventTester : MonoBehaviour
    {
        Animator animator;
        JG_AnimatorStateInfoCollector collector;
        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void TestFunc()
        {
            Debug.Log("X");
        }

        private void Update()
        {
            // The same collector field is passed by reference to all three calls, so anything the
            // helper stores in it is shared by every check.
            if (Extentions.IsAnimatorTag(animator, ref collector, new string[] { "XXX" }))
            {
                Debug.Log("We are in the XXX");
            }

            if (Extentions.IsAnimatorTag(animator, ref collector, new string[] { "UUU" }))
            {
                Debug.Log("We are in the UUU");
            }

            if (Extentions.IsAnimatorTag(animator, ref collector, new string[] { "WWW" }))
            {
                Debug.Log("We are in the WWW");
            }
        }
    }
}
