using DG.Tweening;
using JG_Lib;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Honor.UI
{
    public class MenuSelector : MonoBehaviour
    {
        public enum SelectionType { Self, ExtSquare }
        #region Props
        [SerializeField]
        private float moveSpeed = 60f;
        [SerializeField]
        private float scaleSpeed = 5f;
        [SerializeField]
        private float turnSpeed = 260f;
        #endregion
        #region Core Data
        [SerializeField]
        private GameObject visual;
        [SerializeField]
        private GameObject selectionSquare;
        #endregion
        #region Instance Data (Read Only)
        [Header("Read Only")]
        public MenuSelectable activeTarget;
        #endregion
        #region Unknown Data (Set in Awake)
        RectTransform rt; // our component
        public System.Action<MenuSelectable> onUpdatedSelectable; // our callback for when we track to a new menuSelectable
        #endregion




        private void Awake()
        {
            rt = GetComponent<RectTransform>();
            selectionSquare.SetActive(false);
        }
        
        /// <summary>
        /// The selector is parented to its target, so easing toward zero offset, unit scale and no
        /// rotation settles it on the target; unscaled time keeps it moving while the game is
        /// paused.
        /// </summary>
        void Update()
        {
            // Lerp clamps its factor to 1, so with moveSpeed 60 any frame longer than about 17 ms
            // lands on the target in one step.
            rt.anchoredPosition = Vector2.Lerp(rt.anchoredPosition, Vector2.zero, moveSpeed * Time.unscaledDeltaTime);
            rt.localScale = Vector3.Lerp(rt.localScale, Vector3.one, scaleSpeed * Time.unscaledDeltaTime);
            rt.localRotation = Quaternion.Lerp(rt.localRotation, Quaternion.identity, turnSpeed * Time.unscaledDeltaTime);
        }

        /* External Interface (Tied to either Input(x/y) or Mouse Cursor Logic  */
        /// <summary>
        /// to target here means to manage reference and set UI things up (where it will be as a child of new target, on top, and play the OnHover/OnLeave animations)
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool GoTo(MenuSelectable target)
        {
            // Returning false for null or the same target lets callers treat "did move" as a real
            // change of selection.
            if (!target || target == activeTarget)
            {
                return false;
            }

            if (activeTarget)
            {
                activeTarget.DeHover();
            }

            activeTarget = target;
            onUpdatedSelectable?.Invoke(activeTarget);

            // Parenting under the target and placing first makes the highlight draw behind the
            // target's own graphics.
            rt.SetParent(target.transform);
            rt.SetAsFirstSibling();
            activeTarget.Hover();

            if (activeTarget.selectionType == SelectionType.ExtSquare)
            {
                selectionSquare.SetActive(true);
            }
            else
            {
                selectionSquare.SetActive(false);
            }

            return true;
        }
        public bool HasTarget()
        {
            return activeTarget;
        }


        /// <summary>
        /// Gets the next selectable using Get Next, and then sends it to our GoTo, which does most of the logic/ui/references
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool OnMoveInput(float x, float y)
        {
            if (!activeTarget)
            {
                return false;
            }

            var nextTarget = activeTarget.GetNext(x, y);
            var didGo = GoTo(nextTarget);
            return didGo;
        }
        public void OnXInput(int xi)
        {
            if (!activeTarget)
                return;
            activeTarget.OnXInput(xi);
        }


        /* INTERNAL LOGIC */
        public void Hide()
        {
            visual.SetActive(false);
        }
        public void Show()
        {
            visual.SetActive(true);
        }
        /// <summary>
        /// To be used when switching groups, I want the menu selector to land immediately when the group is changing, so we don't see any lerping action.
        /// </summary>
        public void SnapTransform()
        {
            rt.anchoredPosition = Vector2.zero;
            rt.localScale = Vector3.one;
            rt.localRotation = Quaternion.identity;
        }
    }
}
