/*
 * Holds a list of MenuSelectable elements and chooses which of them gets selection when the group
 * is entered. A selection manager calls RecieveOwner, which prunes destroyed entries, collects
 * child selectables when the list is empty, and passes the group and manager down to each element.
 * GetFirstSelectable tries the designated first element, then the backup list, then the whole
 * list, and returns the first that passes IsSelectable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Honor.UI
{
    public class MenuSelectablesGroup : MonoBehaviour
    {
        public UnityEvent onEnter;
        public UnityEvent onExit;
        
        [SerializeField] List<MenuSelectable> selectables = new List<MenuSelectable>();
        [SerializeField] MenuSelectable firstSelectable;
        [SerializeField] List<MenuSelectable> bFirstSelectable = new List<MenuSelectable>();
        public MenuSelectablesGroup previousGroup, nextGroup;

        [Header("Read Only")]
        MenuSelectionManager ownerManager;

        public List<MenuSelectable> GetAllSelectablesInGroup()
        {
            return selectables;
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; it fills the list
        /// from active child selectables and takes the first one found as the default.
        /// </summary>
        void Reset()
        {
            selectables = GetComponentsInChildren<MenuSelectable>().ToList();
            firstSelectable = GetComponentInChildren<MenuSelectable>();
        }

        [ContextMenu("AutoFillSelectablesFromChildren")]
        public void SetSelectablesFromChildren()
        {
            if (selectables == null)
                selectables = new List<MenuSelectable>();
            // Passing true also includes inactive children, unlike Reset.
            selectables = GetComponentsInChildren<MenuSelectable>(true).ToList();
        }

        public void SetSelectablesFromChildrenRunTime()
        {
            SetSelectablesFromChildren();
            // Uses the stored ownerManager, so new elements only receive a manager after
            // RecieveOwner has run.
            foreach (var s in selectables)
            {
                s.RecieveOwner(this, ownerManager);
            }
        }

        public void RecieveOwner(MenuSelectionManager man)
        {
            ownerManager = man;
            // Destroyed elements compare equal to null under Unity's rules and are removed here.
            if(selectables != null)
                selectables.RemoveAll(s => s == null);
            if (selectables == null || selectables.Count == 0)
            {
                selectables = GetComponentsInChildren<MenuSelectable>(true).ToList();
            }
            foreach (var s in selectables)
            {
                s.RecieveOwner(this, man);
            }
        }

        public MenuSelectable GetFirstSelectable()
        {
            // Each candidate is checked with its own IsSelectable, so its own veto delegate and
            // button state decide; a null result means nothing in the group is selectable.
            if ((bool) firstSelectable && firstSelectable.IsSelectable())
                return firstSelectable;

            foreach (var s in bFirstSelectable)
            {
                if(s.IsSelectable())
                    return s;
            }
            
            foreach (var s in selectables)
            {
                if(s.IsSelectable())
                    return s;
            }

            return null;
        }

        public void SetFirstSelectable(MenuSelectable selectable)
        {
            firstSelectable = selectable;
        }

        public void OnEnter()
        {
            onEnter.Invoke();
        }

        public void OnLeave()
        {
            onExit.Invoke();
        }
    }
}
