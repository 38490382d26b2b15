/*
 * Turns axis, accept, back and open-menu input into movement of a single MenuSelector between
 * MenuSelectable items and MenuSelectablesGroup menus. Awake collects every group under groupsHead
 * and registers itself as their owner, and Start enters startGroup. Each Update first works out
 * whether a menu is open, then runs movement, submit, back and open-menu handling in that order.
 * Every move, submit or group change locks input through DisableInput, and ReEnableInput unlocks
 * it after timeBetweenMoves. All group switches go through GoToGroup, which calls OnLeave on the
 * old group, sends the selector to the new group's first selectable and then calls OnEnter.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using JG_Lib.Utility;
using JG_Lib;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Honor.UI
{
    /// <summary>
    /// A component that manages Menu Selectables & Selection, note that Selectables need to be the ones that contact the external systems, not this component!
    /// This component only control the internal system (i.e how the menus work), a better approach is to connect to the external system via a bridge.
    /// Remember: This component is the 'manager' that manages MenuSelectables & MenuSelectables, so it needs to be updated in one frame.
    /// </summary>
    public class MenuSelectionManager : MonoBehaviour
    {
        /// <summary>
        /// Raised only when an axis move actually changed the selectable, meaning
        /// selector.OnMoveInput returned true; clicks and group changes never raise it.
        /// </summary>
        public UnityEvent onMovedByInput;

        #region Inputs
        public GW_CrossInput xInput = new GW_CrossInput("Horizontal");
        public GW_CrossInput yInput = new GW_CrossInput("Vertical");

        public GW_CrossInput acceptInput = new GW_CrossInput("Accept");
        [Tooltip("Back Input, note does not contact external systems, only for the internal system of the selections " +
            "connect to event to contact external systems")]
        public GW_CrossInput backInput = new GW_CrossInput("Back");

        [Tooltip("if no menu is opened (isAMenuOpened variable is false), and we click this input, then we call the E_RequestOpenMenu typically this axis should be pointing " +
            "to hamburger menu/button in controller, or same as back input(ex escape) for keyboard")]
        public GW_CrossInput cleanOpenMenuInput = new GW_CrossInput("CleanOpenMenu");
        #endregion

        #region Events
        [Header("Events")]
        [Tooltip("Event will be called when BackInput is clicked (ButtonUp)")]
        [SerializeField]
        private JG_GameEvent E_RequestBackInput;
        [Tooltip("Event will be called when openMenu is clicked(ButtonUp)")]
        [SerializeField]
        private JG_GameEvent E_RequestOpenMenu;
        #endregion

        #region props
        /// <summary>
        /// Seconds that input stays locked after each action. While a direction is held, a new move
        /// fires each time the lock ends, so this also sets the repeat rate.
        /// </summary>
        [SerializeField]
        private float timeBetweenMoves = 0.2f;
        #endregion

        #region Parts
        [Header("Prefab Parts")]
        [SerializeField]
        private MenuSelector selectorPrefab;
        [Tooltip("if we are in any active menu group, other than this, then it will mean that there is a menu opened")]
        [SerializeField]
        private MenuSelectablesGroup outOfMenuGroup;
        #endregion
        #region Instance Data
        [Header("Instance Data")]
        [SerializeField]
        private MenuSelectablesGroup startGroup;
        [Tooltip("A Transform that contains all MenuSelectablesGroup components that we can move across")]
        [SerializeField]
        private Transform groupsHead;

        /// <summary>
        /// Recomputed at the start of every Update, so it reflects the active group as it was at
        /// that point in the frame.
        /// </summary>
        public bool IsAMenuOpened => isAMenuOpened;
        #endregion

        #region Critical Data (Read Only)
        [Header("Read Only")]
        [SerializeField]
        private List<MenuSelectablesGroup> movableGroups = new List<MenuSelectablesGroup>();
        [SerializeField]
        private MenuSelector selector;

        [SerializeField]
        private MenuSelectablesGroup activeGroup;
        [SerializeField]
        private MenuSelectable activeSelectable;

        [SerializeField]
        private bool isAMenuOpened;

        /// <summary>
        /// Cleared by DisableInput and set again by ReEnableInput or OnEnable; every Process method
        /// returns early while it is false.
        /// </summary>
        [SerializeField]
        private bool canRecieveInput = true;
        #endregion
        #region Debug
        [SerializeField]
        private MenuSelectionManagerDebugData m_DebugData = new MenuSelectionManagerDebugData();
        /// <summary>
        /// Displays debug data to text if true.
        /// Data displayed: 
        /// 1) Active Group (and current number of groups) 
        /// 2) Active Selectable (What the Selector is at)
        /// </summary>
        private bool displayDebug => 
            m_DebugData.displayDebug;
        private TextMeshProUGUI activeGroupText => 
            m_DebugData.activeGroupText;
        private TextMeshProUGUI activeSelectableText => 
            m_DebugData.activeSelectableText;
        #endregion

        private void Awake()
        {
            activeGroupText.gameObject.SetActive(displayDebug);
            activeSelectableText.gameObject.SetActive(displayDebug);


            /* Check Platform */
            if (!(Application.isEditor || Debug.isDebugBuild))
            {
                activeGroupText.gameObject.SetActive(false);
                activeSelectableText.gameObject.SetActive(false);
            }
 
            
            // One selector per manager, parented under this object until its first GoTo moves it
            // under a selectable.
            selector = Instantiate(selectorPrefab);
            selector.transform.SetParent(this.transform);
            // groupsHead is resolved in order: the assigned value, then this object's parent, then
            // this object itself.
            if (!groupsHead)
            {
                groupsHead = transform.parent;
            }

            if (!groupsHead)
            {
                Debug.LogWarning("Could not find movable groups on " + name + " :: assigning to self, maybe we should delete this :: ", this.gameObject);
                groupsHead = this.transform;
            }

            // Passing true also collects groups on inactive objects, so menus that are hidden at
            // startup still get an owner.
            movableGroups = groupsHead.GetComponentsInChildren<MenuSelectablesGroup>(true).ToList();

            foreach(var group in movableGroups)
            {
                group.RecieveOwner(this);
            }
        }
        /// <summary>
        /// Re-enabling the component always restores input, even if an earlier delayed
        /// ReEnableInput never ran.
        /// </summary>
        private void OnEnable()
        {
            canRecieveInput = true;
        }
        // Use this for initialization
        void Start()
        {
            if (!startGroup)
            {
                return;
            }

            // With no startGroup, Start returns before this point, so the onUpdatedSelectable
            // subscription below is also skipped.
            GoToGroup(startGroup);
            selector.SnapTransform();

            // Subscribed after the first GoToGroup, so activeSelectable follows only selections
            // made after Start.
            selector.onUpdatedSelectable += (newSelectable) => activeSelectable = newSelectable;
        }

        // Update is called once per frame
        void Update()
        {
            // outOfMenuGroup represents the state with no menu open. Any other active group, and
            // also a null activeGroup, counts as an open menu.
            isAMenuOpened = activeGroup != outOfMenuGroup;
            if (displayDebug)
            {
                if (activeGroup)
                {
                    activeGroupText.text = "Active Group :: " + activeGroup.name;
                }
                if (selector)
                {
                    if (selector.activeTarget)
                    {
                        activeSelectableText.text = "Active Selectable :: " + selector.activeTarget.name;
                    }
                }
            }

            if(!canRecieveInput)
            {
                return;
            }
            // Movement runs first. Any action that calls DisableInput makes the later submit and
            // back steps return early in the same frame.
            ProcessXYMovement();
            ProcessSubmit();
            ProcessBack();
            ProcessCleanOpenMenu();
        }

        private void ProcessCleanOpenMenu()
        {
            // The open-menu request only fires from the out-of-menu state, and it does not depend
            // on canRecieveInput.
            if (isAMenuOpened)
            {
                return;
            }
            if (!cleanOpenMenuInput.GetButtonUp())
            {
                return;
            }

            E_RequestOpenMenu?.Raise();
        }

        /* External Interface */
        public void GoToPreviousGroup()
        {
            // Both public navigation methods lock input before switching, so holding back or
            // accept can't skip several groups in a row.
            if (!activeGroup || !activeGroup.previousGroup)
            {
                return;
            }

            DisableInput();
            GoToGroup(activeGroup.previousGroup);
        }
        public void GoToNextGroup()
        {
            if (!activeGroup || !activeGroup.nextGroup)
            {
                return;
            }

            DisableInput();
            GoToGroup(activeGroup.nextGroup);
        }
        /// <summary>
        /// GoToGroup always lands on the group's first selectable, so a second GoTo is needed only
        /// when a different item was clicked. SnapTransform then removes the selector's lerp so it
        /// appears on the clicked item at once.
        /// </summary>
        public void OnSelectableClickedByMouse(MenuSelectablesGroup groupToGoTo, MenuSelectable selectable)
        {
            DisableInput();
            GoToGroup(groupToGoTo);
            if (selectable != groupToGoTo.GetFirstSelectable())
            {
                selector.GoTo(selectable);
            }
            selector.SnapTransform();
        }
        public void Ext_GoToGroup(MenuSelectablesGroup group)
        {
            GoToGroup(group);
        }
        /// <summary>
        /// Going to outOfMenuGroup makes IsAMenuOpened false on the next Update.
        /// </summary>
        public void Ext_GoToEmptyGroup()
        {
            GoToGroup(outOfMenuGroup);
        }


        /* Internal Logic */
        private void ProcessSubmit()
        {
            if (!canRecieveInput)
            {
                return;
            }
            if (!acceptInput.GetButtonUp())
            {
                return;
            }
            if (!selector.HasTarget())
            {
                return;
            }

            // The selectable can refuse a submit, and in that case input stays unlocked.
            if (!selector.activeTarget.ExtCanSubmitOrClick())
            {
                return;
            }
            DisableInput();
            selector.activeTarget.OnSubmitInput();

            // The submit target is read after OnSubmitInput runs. If it returns null, GoToGroup
            // ignores it and the current group stays active.
            var next = selector.activeTarget.GetNextSubmitTargetGroup();
            GoToGroup(next);
        }
        void ProcessBack()
        {
            if(!canRecieveInput)
            {
                return;
            }

            // These checks match GoToPreviousGroup, so E_RequestBackInput is raised only when a
            // previous group actually exists.
            if (!activeGroup)
            {
                return;
            }
            if (!activeGroup.previousGroup)
            {
                return;
            }
            if (!backInput.GetButtonUp())
            {
                return;
            }

            GoToPreviousGroup();
            E_RequestBackInput?.Raise();
        }

        void ProcessXYMovement()
        {
            if (!canRecieveInput)
            {
                return;
            }

            float x = xInput.GetAxisRaw();
            float y = yInput.GetAxisRaw();

            // Dead zone of 0.25 per axis. For example, x 0.2 with y 0.1 does nothing; x 0.9 with y
            // -0.3 moves on X; x 0.6 with y 0.6 moves on Y.
            if (Mathf.Abs(x) <= 0.25f && Mathf.Abs(y) <= 0.25f)
            {
                return;
            }

            //We only do one of them at the time, the most pressed axis takes priority, if they are equal, the Y axis takes priority
            if(Mathf.Abs(y) >= Mathf.Abs(x))
            {
                ProcessYMovement(y);
                return;
            }
            ProcessXMovement(x);
        }
        void ProcessYMovement(float y)
        {
            if (!canRecieveInput)
            {
                return;
            }

            y = y.GetOned();
            // Input is locked whether or not the selector moved, so pushing against the edge of a
            // menu still waits timeBetweenMoves.
            bool didMove = selector.OnMoveInput(0, y);
            if (didMove)
            {
                onMovedByInput?.Invoke();
            }

            DisableInput();
        }
        void ProcessXMovement(float x)
        {
            if (!canRecieveInput)
            {
                return;
            }

            x = x.GetOned();
            bool didMove = selector.OnMoveInput(x, 0);
            if (didMove)
            {
                onMovedByInput?.Invoke();
            }

            DisableInput();

            // Called after the move, so the X value goes to the selectable the selector has just
            // landed on, or to the same one if it did not move.
            int xi = x.GetOned();
            selector.OnXInput(xi);
        }
        /// <summary>
        /// if Time Scale > 0.1, we exit this frame, and when the next frame comes we can use input again,
        /// if Time Scale less than 0.1, we exit this frame, invoke an IEnumerator that ends durring the time 0, so we can use input again.
        /// </summary>
        void DisableInput()
        {
            // When Time.timeScale is 0.1 or more, the scaled InvokeDelayed is used. Below that
            // cutoff, for example at 0, InvokeDelayedReal is used instead.
            canRecieveInput = false;
            if (Time.timeScale >= 0.1f)
            {
                this.InvokeDelayed(timeBetweenMoves, ReEnableInput);
                return;
            }

            this.InvokeDelayedReal(timeBetweenMoves, ReEnableInput);
        }
        void ReEnableInput()
        {
            // Stops the unlock if the object has been destroyed before the delay ends.
            if (!gameObject)
            {
                return;
            }

            canRecieveInput = true;
        }

        /// <summary>
        /// Goes to the new menu group and sets it's position to the first selectable
        /// </summary>
        /// <param name="newGroup"></param>
        /// <param name="goToFirst"></param>
        void GoToGroup(MenuSelectablesGroup newGroup, bool goToFirst = true)
        {
            // A null group is ignored, so the current group and selector are left unchanged.
            if (!newGroup)
            {
                return;
            }

            if (activeGroup)
            {
                // The old group's OnLeave runs before activeGroup is replaced, and the selector is
                // moved before the new group's OnEnter, so OnEnter already sees the new selection.
                activeGroup.OnLeave();
            }

            activeGroup = newGroup;
            selector.GoTo(newGroup.GetFirstSelectable());

            activeGroup.OnEnter();

        }
    }
}
