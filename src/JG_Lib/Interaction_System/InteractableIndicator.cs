/*
 * Shows and hides an indicator by fading the first child CanvasGroup and scaling a container with
 * DOTween. FadeIn and FadeOut check the isIn flag, so a repeated call in the same direction is
 * ignored. They kill running tweens before starting new ones and raise onFaded once the scale
 * tween settles. A duration of zero or less applies the end state at once and raises no onFaded.
 */
using System;
using DG.Tweening;
using UnityEngine;


namespace JG_Lib.Interaction_System
{
    public class InteractableIndicator : MonoBehaviour
    {
        [SerializeField, Header("Variables")] private Ease ease = Ease.InOutSine;
        [SerializeField] private float defDur = 0.5f;
        [SerializeField] private bool startAsOut = true;

        [SerializeField, Header("Constants")] private Transform container;

        /// <summary>
        /// Holds the state the indicator is in or heading toward; it changes when a fade starts,
        /// not when it ends.
        /// </summary>
        [SerializeField, Header("Read Only")] private bool isIn;


        public event Action<bool> onFaded;


        private CanvasGroup fader;


        private void OnEnable()
        {
            fader = GetComponentInChildren<CanvasGroup>();
            if (!fader)
            {
                Debug.LogWarning("for InteractableIndicator to work properly, at least one canvas group must be added to " + name, gameObject);
                return;
            }


            // Setting isIn to true lets FadeOut(-1f) pass its guard and snap to hidden instantly;
            // when startAsOut is false, isIn starts false and the visuals are left untouched.
            isIn = startAsOut;
            if (startAsOut)
            {
                FadeOut(-1f);
            }
        }

        private void OnDestroy()
        {
            transform.DOKill();
        }


        public void SetState(bool isIn)
        {
            if (isIn)
            {
                FadeIn();
            }
            else
            {
                FadeOut();
            }
        }
        public void FadeIn()
        {
            FadeIn(defDur);
        }

        public void FadeOut()
        {
            FadeOut(defDur);
        }

        public void FadeIn(float dur)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if (isIn)
            {
                return;
            }

            if (dur <= 0f)
            {
                isIn = true;
                container.transform.localScale = Vector3.one;
                fader.alpha = 1f;
                return;
            }


            // Kills any running fade or scale first, so reversing mid-tween does not leave two
            // tweens on the same target.
            transform.DOKill();
            container.DOKill();
            fader.DOKill();
            isIn = true;
            fader.DOFade(1f, dur)
                .SetEase(ease);
            
            // The container overshoots to 1.2x over half the duration, then settles to 1x over the
            // full duration; with dur 0.5 that is 0.25s up and 0.5s down.
            container
                .DOScale(Vector3.one * 1.2f, dur / 2f)
                .SetEase(ease)
                .OnComplete(() => container
                    .DOScale(Vector3.one, dur)
                    .SetEase(ease).OnComplete(() =>
                    {
                        onFaded?.Invoke(isIn);
                    }));
        }


        public void FadeOut(float dur)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            if (!isIn)
            {
                return;
            }

            // Unlike FadeIn, the flag is cleared before the duration check, but both paths still
            // end with isIn false.
            isIn = false;


            if (dur <= 0f)
            {
                container.transform.localScale = Vector3.zero;
                fader.alpha = 0f;
                return;
            }


            transform.DOKill();
            container.DOKill();
            fader.DOKill();
            fader.DOFade(0f, dur)
                .SetEase(ease);
            
            container
                .DOScale(Vector3.one * 1.2f, dur / 2f)
                .SetEase(ease)
                .OnComplete(() => container
                    .DOScale(Vector3.zero, dur)
                    .SetEase(ease).OnComplete(() =>
                    {
                        onFaded?.Invoke(isIn);
                    }));
        }
    }
}
