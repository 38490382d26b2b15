/*
 * Shows a progress bar and percentage for an async load held in a shared variable, and brings in
 * the continue button once loading is nearly done. wasContinueClicked starts true when no click is
 * required; otherwise the button's click sets it.
 */
using UnityEngine;

using UnityEngine.UI;
using TMPro;

namespace JG_Lib
{
    public class HintsScene : MonoBehaviour
    {
        [SerializeField] 
        float catchUpSpeed = 1.25f;

        [SerializeField]
        Slider slider;
        
        [SerializeField]
        TextMeshProUGUI percentText;

        [SerializeField]
        ContinueButton continueButton;

        [SerializeField]
        bool requiresContinueClick;

        [SerializeField]
        JG_Lib.Utility.Var_bool wasContinueClicked;

        [SerializeField]
        JG_Lib.Utility.Var_AsyncOperation loadOperation;

        float currVal;


        private void Awake()
        {
            wasContinueClicked.Value = false;
        }

        void Start()
        {
            currVal = 0;
            percentText.text = currVal.ToString() + "%";

            wasContinueClicked.Value = !requiresContinueClick;

            continueButton.onClick.AddListener(() =>
            {
                wasContinueClicked.Value = true;
            });
        }

        void Update()
        {
            if (loadOperation.Value != null && !loadOperation.Value.isDone)
            {
                // Adding 0.1 lets the bar reach 1 when progress stops at 0.9. Example: progress
                // 0.9 gives a target of 1.0, which also passes the 0.9 check that calls GoIn.
                var targetVal = (loadOperation.Value.progress + 0.1f);

                // Easing toward the target uses unscaled time, so the bar still moves when
                // timeScale is 0.
                currVal = Mathf.Lerp(currVal, targetVal, Time.unscaledDeltaTime * catchUpSpeed);

                slider.value = currVal;

                percentText.text = Mathf.FloorToInt(currVal * 100f).ToString() + "%";

                if (continueButton.isOut && targetVal >= 0.9f)
                {
                    continueButton.GoIn();
                }
            }
            else
            {
                percentText.text = "0%";
            }
        }
    }
}
