/*
 * Drives a continue button that starts hidden and non-interactable, is revealed by GoIn, and hides
 * again after a click. A Doozy UIView, a CutSceneFader or both supply the show and hide visuals.
 * Because the button is disabled again on click, onClick fires at most once per GoIn.
 */
using Doozy.Engine.Nody;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JG_Lib
{
    public class ContinueButton : MonoBehaviour
    {
        [SerializeField]
        Button button;

        [SerializeField]
        UIView view;

        [SerializeField]
        CutSceneFader faderView;

        [Header("Read Only")]
        [SerializeField]
        bool wentIn;

        /// <summary>
        /// When both visuals are set, the UIView decides, because its check overwrites the fader's
        /// result, and with neither set this is false. wentIn is never reset, so after the first
        /// GoIn this stays false.
        /// </summary>
        public bool isOut
        {
            get
            {
                var retVal = false;
                if (faderView)
                {
                    retVal = (faderView.IsHiding || faderView.IsHidden) && !wentIn;
                }


                if (view)
                {
                    retVal = (view.IsHiding || view.IsHidden) && !wentIn;
                }

                return retVal;
            }
        }

        public UnityEvent onGoIn;
        public UnityEvent onClick;

        private void Start()
        {
            button.interactable = false;
            button.onClick.AddListener(OnClicked);

            if (view)
                view.Hide(true);

            if(faderView)
                faderView.FadeOut(true);
        }

        public void GoIn()
        {
            wentIn = true;

            if (view)
                view.Show();

            if (faderView)
                faderView.FadeIn();

            button.interactable = true;

            onGoIn?.Invoke();
        }

        void Hide()
        {
            if (view)
                view.Hide();

            if (faderView)
                faderView.FadeOut();
        }

        void OnClicked()
        {
            button.interactable = false;
            onClick.Invoke();

            Hide();
        }
    }
}
