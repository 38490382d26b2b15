/*
 * Looks up one animator state by its serialized name once, at Start, and then every frame shows
 * its name, clip, looping run time, duration and whether it is entered.
 */
using JG_Lib.Utility;
using TMPro;
using UnityEngine;

namespace JG_Lib.AAADemo
{
    public class Demo_01_InfoDisplayerRedState : MonoBehaviour
    {
        [SerializeField] string stateNameToGet = "RedState";
        [SerializeField] TextMeshProUGUI stateName;
        [SerializeField] TextMeshProUGUI clipName;
        [SerializeField] TextMeshProUGUI runTimePercent;
        [SerializeField] TextMeshProUGUI animDur;
        [SerializeField] TextMeshProUGUI isStateEntered;

        [SerializeField] Animator animator;
        [Header("Read Only")]
        [SerializeField] JG_AnimatorStateInfo activeInfo;
        JG_AnimatorStateInfoCollector infoCollector;


        private void Start()
        {
            // This is the only lookup. If it returns null, the component stays idle for its whole
            // life, and changing stateNameToGet after Start has no effect.
            activeInfo = animator.GetAnimatorStateInfo<JG_AnimatorStateInfo>(ref infoCollector, stateNameToGet, false);
        }

        private void Update()
        {
            // Nothing retries the lookup, so this early return repeats every frame once Start
            // found nothing.
            if (activeInfo == null)
            {
                return;
            }

            // The colour tags are TextMeshPro rich-text markup, so the label shows green True or
            // red False instead of the tag text.
            string isRedState = "";
            if (activeInfo.isEntered)
            {
                isRedState = "<color=green>True</color>";
            }
            else
            {
                isRedState = "<color=red>False</color>";
            }
            
            // Main Texts
            stateName.text = "State Name : " + activeInfo.GetStateName;
            clipName.text = "Clip Name " + activeInfo.GetClipName;
            runTimePercent.text = "Run Time As Percent (Loop) " + activeInfo.GetTotalRunTimeAsPercent.ToString("0.00");
            animDur.text = "Anim Dur " + activeInfo.GetAnimDur;
            isStateEntered.text = "Is State Entered " + isRedState;
        }
    }
}
