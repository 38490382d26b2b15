/*
 * Every frame, writes the details of the running state of an assigned Animator into a set of
 * TextMeshPro labels. The state info object is cached between frames. It is fetched again only
 * when nothing is cached or the cached state has been exited, so the labels follow state changes
 * without a lookup every frame. All time values are printed with two decimals.
 */
using JG_Lib.Utility;
using TMPro;
using UnityEngine;

namespace JG_Lib.AAADemo
{
    public class Demo_01_InfoDisplayer : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI stateName;
        [SerializeField] TextMeshProUGUI clipName;
        [SerializeField] TextMeshProUGUI layerIndex;
        [SerializeField] TextMeshProUGUI animSpeed;
        [SerializeField] TextMeshProUGUI animDur;
        [SerializeField] TextMeshProUGUI  runTimeTotalPercent;
        [SerializeField] TextMeshProUGUI  runTimeTotalSeconds;
        [SerializeField] TextMeshProUGUI  animRunTimeAsPercent;
        [SerializeField] TextMeshProUGUI  animRunTimeInSeconds;

        [Header("Read Only")]
        [SerializeField] Animator animator;
        JG_AnimatorStateInfo activeInfo;
        JG_AnimatorStateInfoCollector infoCollector;

        private void Update()
        {

            // A cached info that is still entered is kept as is. A new lookup happens only after
            // the state is left, or on the first frame.
            if (activeInfo == null || !activeInfo.isEntered)
            {
                // The lookup helper may fill the collector through the ref argument, and that
                // collector is reused on later lookups.
                activeInfo = animator.GetRunningAnimatorStateInfo(ref infoCollector, -1);
            }

            // When no running state was found, the labels keep whatever they showed on the last
            // frame that had one.
            if (!activeInfo)
            {
                return;
            }

            // Main Texts
            stateName.text = "State Name : " + activeInfo.GetStateName;
            // The getters are read fresh every frame, so timing values change while the same info
            // object stays cached.
            clipName.text = "Clip Name " + activeInfo.GetClipName;
            layerIndex.text = "Layer Index " + activeInfo.GetLayerIndex;
            animSpeed.text = "State Speed " + activeInfo.GetStateSpeed;
            animDur.text = "Anim Dur " + activeInfo.GetAnimDur;

            // Loop Related 
            // This Can End Up Over 100% if an animator has loop playback mode on
            runTimeTotalPercent.text = "Run Time (Loop) Percent " + activeInfo.GetTotalRunTimeAsPercent.ToString("0.00");
            runTimeTotalSeconds.text = "Run Time (Loop) Seconds " + activeInfo.GetTotalRunTimeInSeconds.ToString("0.00");

            // This is the equivalent on the clip normalizedTime and clip duration
            animRunTimeAsPercent.text = "Run Time (No Loop) Percent " + activeInfo.GetRunTimeAsPercent.ToString("0.00");
            animRunTimeInSeconds.text = "Run Time (No Loop) Seconds " + activeInfo.GetRunTimeInSeconds.ToString("0.00");
             
        }
    }
}
