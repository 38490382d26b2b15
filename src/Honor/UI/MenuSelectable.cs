/*
 * Represents one navigable menu element. It keeps explicit neighbour links per direction, each
 * with a backup list, and answers directional lookups for a selection manager. It also turns
 * submit input or mouse clicks into button clicks, events and group transitions. A
 * MenuSelectablesGroup hands it its owning group and manager through RecieveOwner, and those
 * references are used later when a click or move request is forwarded to the manager. Delegates
 * such as ExtCanSubmitOrClick and ExtCanTransitionToElement let other components veto submits and
 * moves, and the group overrides replace the serialized target groups at query time. The AutoFill
 * context-menu methods fill the neighbour fields from the positions of the other selectables in
 * the parent group.
 */
using Doozy.Engine;
using UnityEngine;
using UnityEngine.Events;
using System;
using JG_Lib.Utility;
using UnityEngine.UI;
using Doozy.Engine.UI;
using System.Collections.Generic;
using JG_Lib;
using UnityEngine.Serialization;
using JG_Lib.AI;

namespace Honor.UI
{
    public class MenuSelectable : MonoBehaviour
    {
        public UnityEvent onSubmitted;

        public UnityEvent onHovered;
        public UnityEvent onDeHovered;

        public UnityIntEvent onXInput;

        public MenuSelector.SelectionType selectionType = MenuSelector.SelectionType.ExtSquare;

        public MenuSelectable up;
        /// <summary>
        /// Backup neighbours, tried in list order when the main link in that direction can't be
        /// selected; bDown, bLeft and bRight work the same way.
        /// </summary>
        public List<MenuSelectable> bUp = new List<MenuSelectable>();
        public MenuSelectable down;
        public List<MenuSelectable> bDown = new List<MenuSelectable>();
        public MenuSelectable left;
        public List<MenuSelectable> bLeft = new List<MenuSelectable>();
        public MenuSelectable right;
        public List<MenuSelectable> bRight = new List<MenuSelectable>();

        [FormerlySerializedAs("targetGroup")]
        [Tooltip("target Group, for when we press the submit button (controller/keyboard)")]
        [SerializeField]
        MenuSelectablesGroup submitTargetGroup;
        [Tooltip("target Group, for when we press the mouse (controller/keyboard)")]
        [SerializeField]
        MenuSelectablesGroup mouseTargetGroup;

        [SerializeField] GameObject selectabilityObj;

        [SerializeField] bool clickOnSubmit = true;

        [Header("Mouse Responsiveness")]
        [SerializeField] PointClickDelegator clickDelegator;

        [Header("Read Only")]
        [SerializeField] private bool hoverability = true;

        /// <summary>
        /// Maps an input direction to its main neighbour and is filled in Awake. The single-target
        /// fields are copied at that point, so later edits to up, down, left or right aren't seen
        /// by GetNext, while the backup lists are shared by reference and stay in sync.
        /// </summary>
        Dictionary<Vector2Int, MenuSelectable> selectables = new Dictionary<Vector2Int, MenuSelectable>();
        Dictionary<Vector2Int, List<MenuSelectable>> bSelectables = new Dictionary<Vector2Int, List<MenuSelectable>>();
        /// <summary>
        /// When several handlers are combined with +=, invoking the delegate returns only the last
        /// handler's result.
        /// </summary>
        public Func<bool> ExtCanSubmitOrClick = () => true;
        public Func<MenuSelectable, bool> ExtCanTransitionToElement = (s) => true;

        public Func<MenuSelectable, MenuSelectablesGroup> Ext_SubmitGroupOverride;
        public Func<MenuSelectablesGroup> Ext_MouseGroupOverride;

        public event Action<MenuSelectable> E_OnBeforeSubmitOrClick; 

        private RectTransform m_rt;

        MenuSelectablesGroup ownerGroup;
        MenuSelectionManager ownerManager;

        RectTransform rt
        {
            get
            {
                if (m_rt == null)
                    m_rt = GetComponent<RectTransform>();
                return m_rt;
            }
        }

        /// <summary>
        /// Needs a MenuSelectablesGroup on this object or one of its ancestors; without one the
        /// call on the missing group fails.
        /// </summary>
        List<MenuSelectable> allSelectables => GetComponentInParent<MenuSelectablesGroup>().GetAllSelectablesInGroup();

        void Awake()
        {
            // Reuses a delegator set in the inspector or already on the object, and adds one only
            // when neither exists.
            if (!clickDelegator)
            {
                clickDelegator = GetComponent<PointClickDelegator>();
                if (!clickDelegator)
                    clickDelegator = gameObject.AddComponent<PointClickDelegator>();
            }

            // The lambda reads ownerManager at click time, so a manager assigned later through
            // RecieveOwner is still used.
            clickDelegator.onClick += () => { SelectByMouse(ownerManager); };

            selectables[Vector2Int.left] = left;
            selectables[Vector2Int.right] = right;
            selectables[Vector2Int.up] = up;
            selectables[Vector2Int.down] = down;
            // Zero input has its own key so GetNext returns null for it instead of failing the
            // lookup; its backup list is empty.
            selectables[Vector2Int.zero] = null;
            bSelectables[Vector2Int.left] = bLeft;
            bSelectables[Vector2Int.right] = bRight;
            bSelectables[Vector2Int.up] = bUp;
            bSelectables[Vector2Int.down] = bDown;
            bSelectables[Vector2Int.zero] = new List<MenuSelectable>();

            // Starts every element unhovered: the highlight object is hidden and onDeHovered fires
            // once.
            DeHover();
        }

        public void RecieveOwner(MenuSelectablesGroup owner, MenuSelectionManager man)
        {
            ownerManager = man;
            ownerGroup = owner;
        }

        public void SetTargetGroup(MenuSelectablesGroup submitGroup, MenuSelectablesGroup mouseGroup)
        {
            if (submitGroup)
                submitTargetGroup = submitGroup;
            if (mouseGroup)
                mouseTargetGroup = mouseGroup;
        }

        // transitions to the submit group or to the mouse group, depending on the submit flag
        // this is used for controller/keyboard controls, to determine which element to transition to
        public void RequestMoveToSubmitGroup(bool toSubmitGroup)
        {
            // Both branches go through the override delegates first, so a registered override wins
            // over the serialized group.
            MenuSelectablesGroup group = GetNextSubmitTargetGroup();
            if (!toSubmitGroup)
                group = GetNextMouseTargetGroup();

            // Without a target group nothing moves and the manager isn't called.
            if (!group)
                return;
            
            ownerManager.Ext_GoToGroup(group);
        }

        public MenuSelectablesGroup GetNextSubmitTargetGroup()
        {
            if (Ext_SubmitGroupOverride != null)
                return Ext_SubmitGroupOverride(this);
            return submitTargetGroup;
        }
    
        public MenuSelectablesGroup GetNextMouseTargetGroup()
        {
            if (Ext_MouseGroupOverride != null)
                return Ext_MouseGroupOverride();
            return mouseTargetGroup;
        }

        /// <summary>
        /// Each axis is truncated toward zero, so input of (0.7, 0) becomes (0, 0) and yields null,
        /// (-1, 0) yields the left link or its first usable backup, and a diagonal like (1, 1) has
        /// no key and yields null. The main neighbour is tried before the backups, each through
        /// TestSelectable.
        /// </summary>
        public MenuSelectable GetNext(float x, float y)
        {
            Vector2Int key = new Vector2Int((int) x, (int) y);
            if (!selectables.ContainsKey(key))
                return null;

            var main = selectables[key];
            if (TestSelectable(main))
                return main;

            foreach (var s in bSelectables[key])
            {
                if (TestSelectable(s))
                    return s;
            }

            return null;
        }

        public void Hover()
        {
            if (!hoverability)
                return;
            // The highlight object is toggled only for the ExtSquare selection type; other types
            // get just the event.
            if((bool) selectabilityObj && selectionType == MenuSelector.SelectionType.ExtSquare)
                selectabilityObj.SetActive(true);

            onHovered.Invoke();
        }

        public void DeHover()
        {
            if (!hoverability)
                return;
            if ((bool) selectabilityObj && selectionType == MenuSelector.SelectionType.ExtSquare)
                selectabilityObj.SetActive(false);
            
            onDeHovered.Invoke();
        }

        public void OnBeforeSubmitInput()
        {
            E_OnBeforeSubmitOrClick?.Invoke(this);
        }

        public bool OnSubmitInput()
        {
            // A vetoed submit returns false before any event or click, so callers can tell the
            // input was rejected.
            if (!ExtCanSubmitOrClick.Invoke())
                return false;

            E_OnBeforeSubmitOrClick?.Invoke(this);

            if (clickOnSubmit)
            {
                var bComp = GetComponent<Button>();
                var bInteractable = (bool)bComp && bComp.interactable;

                var dComp = GetComponent<UIButton>();
                var dInteractable = (bool)dComp && dComp.Interactable;

                // A Unity Button and a Doozy UIButton are each clicked when present and
                // interactable, so an element carrying both gets two clicks.
                if((bool) bComp & bInteractable)
                    bComp.onClick.Invoke();
                
                if((bool) dComp & dInteractable )
                    dComp.ExecuteClick(false);
            }

            // onSubmitted fires even when clickOnSubmit is off or no button is interactable.
            onSubmitted?.Invoke();

            return true;
        }

        public void OnXInput(int xInput)
        {
            onXInput?.Invoke(xInput);
        }

        public void SelectByMouse(MenuSelectionManager man)
        {
            if (!ExtCanSubmitOrClick.Invoke())
                return;

            E_OnBeforeSubmitOrClick?.Invoke(this);

            // The target is the mouse group's first selectable, or else the submit group's. Only
            // when neither group exists does the click select this element inside its owner group.
            // A group whose GetFirstSelectable returns null still goes to the manager with a null
            // selectable.
            MenuSelectablesGroup g = null;
            MenuSelectable s = null;
            var mouseGroup = GetNextMouseTargetGroup();
            if ((bool) mouseGroup)
            {
                s = mouseGroup.GetFirstSelectable();
                g = mouseGroup;
            }
            else
            {
                var submitGroup = GetNextSubmitTargetGroup();
                if ((bool)submitGroup)
                {
                    s = submitGroup.GetFirstSelectable();
                    g = submitGroup;
                }
            }

            if (!s && !g)
            {
                g = ownerGroup;
                s = this;
            }

            // A null manager argument, as MenuSliderSelectable passes, falls back to the owner
            // manager. With neither, the click is dropped after the before-click event has already
            // fired.
            var tempMan = man;
            if(!tempMan)
                tempMan = ownerManager;

            if(!tempMan)
                return;
            
            tempMan.OnSelectableClickedByMouse(g, s);
        }

        public bool IsSelectable()
        {
            return TestSelectable(this);
        }

        [ContextMenu("Auto Fill Lefts")]
        public void AutoFillLefts()
        {
            FindNeghibours(-1, 0, this, allSelectables, ref bLeft, ref left);
        }

        [ContextMenu("Auto Fill Rights")]
        public void AutoFillRights()
        {
            FindNeghibours(1, 0, this, allSelectables, ref bRight, ref right);
        }

        [ContextMenu("Auto Fill Ups")]
        public void AutoFillUps()
        {
            // Up passes y = -1 and Down passes y = 1, so the sign follows the coordinate returned
            // by JG_GeneralCoords rather than the Vector2Int.up used by GetNext.
            FindNeghibours(0, -1, this, allSelectables, ref bUp, ref up);
        }

        [ContextMenu("Auto Fill Downs")]
        public void AutoFillDowns()
        {
            FindNeghibours(0, 1, this, allSelectables, ref bDown, ref down);
        }

        // X and Y IS NULLABLE: SO IT WON'T CARE FROM WHICH DIRECTION
        public static void FindNeghibours(int? x, int? y, MenuSelectable whoIsLookingForNeghibours,
            List<MenuSelectable> selectablesToDetectAsNeghibours, ref List<MenuSelectable> elementsInDirectionStore,
            ref MenuSelectable target)
        {
            // Both outputs are reset first, so an element with no match ends with a null target
            // and an empty backup list. The list is cleared in place, so a list already registered
            // in the bSelectables dictionary sees the new contents.
            target = null;
            elementsInDirectionStore.Clear();
            foreach (var s in selectablesToDetectAsNeghibours)
            {
                if(s == whoIsLookingForNeghibours)
                    continue;
                var gen = JG_GeneralCoords.GetGeneralCoordinate(whoIsLookingForNeghibours.gameObject, s.gameObject, 2.5f);
                // Elements that come out at zero offset from the seeker are skipped as having no
                // direction.
                if (Mathf.Approximately(gen.magnitude, 0))
                    continue;

                // A null axis matches any value; for example x = 1, y = null keeps everything on
                // the right, level or not.
                bool checkX = x == null || x.Value == gen.x;
                bool checkY = y == null || y.Value == gen.y;
                if (!checkX || !checkY)
                    continue;
                
                elementsInDirectionStore.Add(s);
            }

            // Candidates are ordered nearest first by world distance between RectTransform
            // positions, so the backup list runs from closest outward.
            elementsInDirectionStore.Sort((sx, sy) =>
            {
                var sxDistance = Vector3.Distance(sx.rt.position, whoIsLookingForNeghibours.rt.position);
                var syDistance = Vector3.Distance(sy.rt.position, whoIsLookingForNeghibours.rt.position);
                return sxDistance.CompareTo(syDistance);
            });

            foreach (var e in elementsInDirectionStore)
            {
                // The main target is the nearest candidate whose own GameObject is active;
                // inactive ones stay only in the backup list.
                if (e.gameObject.activeSelf)
                {
                    target = e;
                    return;
                }
            }
        }

        [ContextMenu("Auto Fill All")]
        public void AutoFillAll()
        {
            AutoFillDowns();
            AutoFillUps();
            AutoFillLefts();
            AutoFillRights();
        }

        /// <summary>
        /// Checks in order that the target isn't null or destroyed, that its own GameObject is
        /// active, that this element's ExtCanTransitionToElement doesn't veto it, and that its
        /// Button is interactable. The veto delegate used is the caller's, not the candidate's.
        /// </summary>
        bool TestSelectable(MenuSelectable t)
        {
            if (!t)
                return false;
            if (!t.gameObject.activeSelf)
                return false;
            if (!ExtCanTransitionToElement(t))
                return false;
            if (!TestButtonsInteractiblity(t))
                return false;

            return true;
        }

        bool TestButtonsInteractiblity(MenuSelectable s)
        {
            // Only the first Button found on the element or its active children is checked; an
            // element without one counts as interactable.
            var b = s.GetComponentInChildren<Button>();
            if (!b)
                return true;
            return b.interactable;
        }
    }
}
