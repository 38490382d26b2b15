/*
 * Mirrors the JG_AIGroupControllerBase on the same object for inspection. It follows the
 * controller's add and remove events to keep a serializable list of units with their profiles.
 * Every frame it regroups the listed units by the behavior type of their current state.
 */
using JG_Lib.AI;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.AI
{
    /// <summary>
    /// This is a utility class for displaying information about an AIGroupControllerBase (mainly used for debugging)
    /// </summary>
    public class JG_AIGroupControllerBaseViewer : MonoBehaviour
    {
        /// <summary>
        /// A list of pairs is used because Unity doesn't serialize a Dictionary for the inspector.
        /// </summary>
        [System.Serializable]
        public struct UnitBodyToProfile
        {
            public Characters.UnitBody ub;
            public JG_UsableUnitGroupProfile profile;
        }

        private JG_AIGroupControllerBase groupControllerBase;
        [SerializeField] private List<UnitBodyToProfile> visibleProfiles = new List<UnitBodyToProfile>();

        public Dictionary<GroupBehaviorType, List<Characters.UnitBody>> GetUnitsToGroupTable => unitsToGroupTable;
        /// <summary>
        /// Will toggle the state of displaying the State panels and their children
        /// </summary>
        public Dictionary<string, bool> isDisplayedEHelper = new();

        private Dictionary<GroupBehaviorType, List<Characters.UnitBody>> unitsToGroupTable = new();

        /// <summary>
        /// Awake runs before OnEnable, so the controller reference and event hooks exist when
        /// OnEnable replays the current units.
        /// </summary>
        void Awake()
        {
            groupControllerBase = GetComponent<JG_AIGroupControllerBase>();
            groupControllerBase.E_OnUnitAdded += OnUnitAdded;
            groupControllerBase.E_OnUnitRemoved += OnUnitRemoved;
        }

        private void OnEnable()
        {
            // Only the behavior table is cleared; the profile list survives re-enabling, and
            // OnUnitAdded's duplicate check stops it gaining repeats.
            unitsToGroupTable.Clear();
            for (int _i = 0; _i < groupControllerBase.GetProcessableEnemies.Count; _i++) {
                OnUnitAdded(groupControllerBase.GetProcessableEnemies[_i]);
            }
        }

        /// <summary>
        /// Destroyed units are skipped here but stay listed until the removal event arrives.
        /// </summary>
        void Update()
        {
            for (int _i = 0; _i < visibleProfiles.Count; _i++) {
                var _e = visibleProfiles[_i].ub;
                if (_e) {
                    UpdateUnitToStatesTable(_e);
                }
            }
        }

        private void OnUnitAdded(Characters.UnitBody body)
        {
            if (!body) {
                return;
            }
            //avoid duplicates if any
            if (visibleProfiles.FindIndex(p => p.ub == body) != -1) {
                return;
            }
            // The controller stores a unit's profile before raising the add event, so this lookup
            // finds it.
            var _order = groupControllerBase.unitProfiles[body];
            visibleProfiles.Add(new UnitBodyToProfile() { profile = _order, ub = body });
        }

        private void OnUnitRemoved(Characters.UnitBody body)
        {
            if (!body) {
                return;
            }
            var _index = visibleProfiles.FindIndex(p => p.ub == body);
            if(_index != -1) {
                visibleProfiles.RemoveAt(_index);
            }
            // Runs even when the unit was not listed, so no table entry is left behind.
            RemoveUnitFromStatesTable(body);
        }

        /// <summary>update the current table that stores the behavior to a list of units</summary>
        private void UpdateUnitToStatesTable(Characters.UnitBody e)
        {
            if (!e || !e.GetCurrStateObj) {
                return;
            }
            // Removing first leaves the unit under only its current behavior type; emptied lists
            // stay in the table.
            RemoveUnitFromStatesTable(e);

            var _t = e.GetCurrStateObj.behaviorType;
            if (!unitsToGroupTable.ContainsKey(_t)) {
                unitsToGroupTable[_t] = new List<Characters.UnitBody>();
            }
            if (!unitsToGroupTable[_t].Contains(e)) {
                unitsToGroupTable[_t].Add(e);
            }
        }

        /// <summary>remove unit from table</summary>
        private void RemoveUnitFromStatesTable(Characters.UnitBody e)
        {
            // Only the inner lists change, not the dictionary, so the iteration stays valid.
            foreach (var _pair in unitsToGroupTable) {
                if (unitsToGroupTable[_pair.Key].Contains(e)) {
                    unitsToGroupTable[_pair.Key].Remove(e);
                }
            }
        }
    }
}
