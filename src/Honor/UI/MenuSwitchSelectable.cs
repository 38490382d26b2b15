using Doozy.Engine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Honor.UI
{
    [RequireComponent(typeof(MenuSelectable))]
    // certain selectable type, that reacts to horizontal/vertical input by changing to a different state (like a switch)
    // for controllers and keyboards
    // for mouse needs to have an overriden OnSubmit that simply calls the Submit
    // you also need to implement your own reaction to state change changes
    public class MenuSwitchSelectable : MonoBehaviour
    {
        [SerializeField] string onSubmittedUIEvent = "OnSubmitted";

        [SerializeField] Transform possibleTargetsHead;
        [Header("Read Only")][SerializeField] MenuSelectablesGroup[] possibleTargets = new MenuSelectablesGroup[0];
        [SerializeField] bool setGroupAsPossible;
        protected MenuSelectable ms;
        protected SwitchSelect ss;

        private void Awake()
        {
            ms = GetComponent<MenuSelectable>();
            ss = GetComponent<SwitchSelect>();

            ms.onHovered.AddListener(OnSelected);
            ms.onDeHovered.AddListener(OnDeselected);

            ms.onXInput.AddListener(OnXInput);
            ms.onSubmitted.AddListener(OnSubmit);

            ss.onUpdated += OnUpdated;
            // When a head transform is set, the serialized list is replaced by the groups found
            // under it, in hierarchy order.
            if (possibleTargetsHead)
                possibleTargets = possibleTargetsHead.GetComponentsInChildren<MenuSelectablesGroup>();
            ms.ExtCanSubmitOrClick += CanSubmitOrClick;
        }

        /// <summary>
        /// Registered as the selectable's submit/click gate; subclasses can return false to block
        /// both submit and mouse clicks.
        /// </summary>
        protected virtual bool CanSubmitOrClick()
        {
            return true;
        }

        protected virtual void OnSubmit()
        {
            GameEventMessage.SendEvent(onSubmittedUIEvent);
        }

        protected virtual void OnSelected()
        {
        }

        protected virtual void OnDeselected()
        {
        }

        void OnXInput(int xInput)
        {
            ss.MoveBy(xInput);
        }

        /// <summary>
        /// Only when setGroupAsPossible is on does the current switch state pick the group that
        /// submit and mouse both lead to.
        /// </summary>
        void OnUpdated(int i)
        {
            if (!setGroupAsPossible)
                return;
            MenuSelectablesGroup target = GetActiveGroup();
            // SetTargetGroup ignores a null group, so a state with no matching group keeps the
            // previous target.
            ms.SetTargetGroup(target, target);
        }

        /// <summary>
        /// The switch index maps directly onto possibleTargets; an index past the end or an empty
        /// array gives null.
        /// </summary>
        protected MenuSelectablesGroup GetActiveGroup()
        {
            if (possibleTargets == null || possibleTargets.Length == 0)
                return null;
            int index = ss.CurrTextIndex;
            if (index > possibleTargets.Length - 1)
                return null;
            return possibleTargets[index];
        }
    }
}
