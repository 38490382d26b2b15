/*
 * Tracks enemy units that enter this object's trigger group and hands the awake ones to a subclass
 * that coordinates them as a group. Trigger callbacks map each collider to its UnitBody. A unit
 * whose JG_AIGroupListener listens to the group gets a resolved profile and waits in the sleeping
 * list. Once it is awake and not idle-only, it moves to the processable list, takes the profile's
 * data and attack limit, and is passed to I_AddAwakeUnit. Removal resets the unit's listener,
 * purges subclass collections and restores a lone survivor. Every enabled controller sits in a
 * static list that activeController searches for the one nearest the player.
 */
using JG_Lib;
using JG_Lib.AI;
using JG_Lib.Characters;
using JG_Lib.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static UnityEngine.EventSystems.EventTrigger;

namespace JG_Lib.AI
{
    /// <summary>
    /// contains data about the different attack cases and AI behaviors
    /// </summary>
    [DefaultExecutionOrder(1000)]
    [RequireComponent(typeof(TriggerDelegatorsGroupBase))]
    public abstract class JG_AIGroupControllerBase : MonoBehaviour
    {
        /// <summary>
        /// Starting profile given to JG_AIGroupControllerOverrider.GetUnitProfile, which may
        /// replace its fields per unit.
        /// </summary>
        [SerializeField] JG_UsableUnitGroupProfile defProfile;

        /// <summary>
        /// Units seen by the trigger that are not yet awake, or are idle-only; they stay here and
        /// are rechecked every frame.
        /// </summary>
        [SerializeField] protected List<UnitBody> detectedSleepingEnemies = new List<UnitBody>();
        /// <summary>
        /// Awake units under group control; the subclass logic only runs while this holds two or
        /// more.
        /// </summary>
        [SerializeField] protected List<UnitBody> processableEnemies = new List<UnitBody>();

        public List<UnitBody> GetProcessableEnemies => processableEnemies;

        private TriggerDelegatorsGroupBase triggerDelegators;
        private static GameObject m_player = null;
        /// <summary>
        /// Static, so one cached player is shared by every controller; it is looked up again by tag
        /// whenever the cached object is destroyed or inactive, and may stay null when nothing is
        /// found.
        /// </summary>
        protected static GameObject player { 
            get {
                if (!m_player || !m_player.activeInHierarchy || !m_player.activeSelf) {
                    m_player = GameObject.FindGameObjectWithTag("Player");
                }
                return m_player;
            } 
        }
        /// <summary>
        /// Filled in OnEnable and emptied in OnDisable, so it holds only enabled controllers.
        /// </summary>
        public static List<JG_AIGroupControllerBase> allControllers { get ; private set; } = new();
        /// <summary>
        /// Keyed per unit in AddEnemy before the unit is queued, because UpdateAwakeUnits and the
        /// viewer index it without a check.
        /// </summary>
        public Dictionary<UnitBody, JG_UsableUnitGroupProfile> unitProfiles { get; private set; } = new();
        /// <summary>
        /// With no player, the first registered controller wins. Otherwise the squared distances
        /// are compared, which gives the same order as distances without a square root, and a tie
        /// keeps the earlier controller because the test is strict. Example: controllers 3 and 5
        /// units away compare 9 against 25, so the first is returned.
        /// </summary>
        public static JG_AIGroupControllerBase activeController {
            get {
                if (allControllers.Count == 0) {
                    return null;
                }
                if (allControllers.Count == 1) {
                    return allControllers[0];
                }
                else {
                    if (!player) {
                        return allControllers[0];
                    }
                    float _closestSqrDist = (allControllers[0].transform.position - player.transform.position).sqrMagnitude;
                    JG_AIGroupControllerBase _closest = allControllers[0];
                    for (int _i = 0; _i < allControllers.Count; _i++) {
                        var _cu = allControllers[_i];
                        var _curDist = (_cu.transform.position - player.transform.position).sqrMagnitude;
                        if(_curDist < _closestSqrDist) {
                            _closestSqrDist = _curDist;
                            _closest = _cu;
                        }
                    }
                    return _closest;
                }
            }
        }

        public event Action<UnitBody> E_OnUnitAdded;
        public event Action<UnitBody> E_OnUnitRemoved;

        protected virtual void Awake()
        {

        }

        protected virtual void OnEnable()
        {
            // The component is guaranteed by RequireComponent; subscribing here and unsubscribing
            // in OnDisable means a disabled controller gets no trigger events.
            triggerDelegators = GetComponent<TriggerDelegatorsGroupBase>();
            triggerDelegators.onEnter += OnEnemyEntered;
            triggerDelegators.onExit += OnEnemyExitted;

            allControllers.Add(this);
        }

        protected virtual void Start()
        {
            
        }

        protected virtual void OnDisable()
        {
            triggerDelegators.onEnter -= OnEnemyEntered;
            triggerDelegators.onExit -= OnEnemyExitted;

            allControllers.Remove(this);
        }

        /// <summary>
        /// Promotion runs before cleanup, and the subclass step runs last, on the cleaned list.
        /// </summary>
        protected virtual void Update()
        {
            UpdateAwakeUnits();
            ClearProcessableUnits();

            if (processableEnemies.Count <= 1) { //Do not proceed when there is only one enemy
                return;
            }
            I_Update();
        }

        /// <summary>
        /// Subclass hook, called after the unit's data and attack limit are already written.
        /// </summary>
        protected abstract void I_AddAwakeUnit(UnitBody unit);
        protected abstract void I_Update();
        protected abstract void I_RemoveEnemy(UnitBody unit);
        /// <summary>
        /// Lists the subclass keeps units in; each one is purged of a removed unit, and null
        /// entries are skipped.
        /// </summary>
        protected abstract IEnumerable<List<UnitBody>> GetCleanableCollectionsOnRemove();

        /// <summary>check for the awake units</summary>
        private void UpdateAwakeUnits()
        {
            // With one tracked unit or none, nothing is promoted, so a lone enemy keeps its own
            // data and behaviors. Example: one sleeping and one processable unit still proceed.
            if (detectedSleepingEnemies.Count + processableEnemies.Count <= 1) {
                return;
            }
            foreach (var _e in detectedSleepingEnemies) {
                var _u = _e as UnitController;
                if (_u.isAwake && !_u.isIdleOnly) {
                    processableEnemies.Add(_u);
                    // The profile's data replaces the unit's data, so it goes in before the attack
                    // limit is written into it.
                    var _dataOverridedInInspector = unitProfiles[_u].groupData;
                    if (_dataOverridedInInspector) {
                        _u.data.UpdateData(_dataOverridedInInspector);
                    }
                    if (_u.data) {
                        _u.data.SetInt("Group_MaxAttacksCount", unitProfiles[_u].maxAttacksCount);
                    }
                    I_AddAwakeUnit(_u);
                    E_OnUnitAdded?.Invoke(_u);
                }
            }
            // Promoted units are dropped only after the loop, because a foreach can't change the
            // list it walks.
            detectedSleepingEnemies.RemoveAll(u => processableEnemies.Contains(u));
        }

        /// <summary>clean the processable units</summary>
        private void ClearProcessableUnits()
        {
            // At most one unit is removed per call, since the loop breaks after any removal
            // changes the indices. Two dead units therefore take two frames.
            for (int _i = 0; _i < processableEnemies.Count; _i++) {
                var _p = processableEnemies[_i];
                // A destroyed unit would fail RemoveEnemy's first check, so its entries are
                // cleared here without a listener reset, I_RemoveEnemy or the removal event.
                if (!_p) {
                    processableEnemies.RemoveAt(_i);
                    unitProfiles.Remove(_p);
                    foreach (var _cl in GetCleanableCollectionsOnRemove()) {
                        _cl?.Remove(_p);
                    }
                    break;
                }
                if (!_p.gameObject.activeInHierarchy || _p.isDead) {
                    RemoveEnemy(_p);
                    break;
                }
            }
        }

        /// <summary>
        /// Only units with a listener that listens to the group are tracked. Entering again
        /// overwrites the stored profile.
        /// </summary>
        private void AddEnemy(UnitBody enemy)
        {
            if (!enemy) {
                return;
            }
            JG_AIGroupListener _listener = enemy.GetComponent<JG_AIGroupListener>();
            if (!_listener) {
                return;
            }
            if (!_listener.ListensToGroup) {
                return;
            }

            var _overridedProfile = JG_AIGroupControllerOverrider.GetUnitProfile(gameObject, enemy.gameObject, defProfile);
            unitProfiles[enemy] = _overridedProfile;
            detectedSleepingEnemies.Add(enemy);
        }

        /// <summary>
        /// Reached on trigger exit and from ClearProcessableUnits, and gated by the same listener
        /// checks as AddEnemy.
        /// </summary>
        private void RemoveEnemy(UnitBody unit)
        {
            if (!unit) {
                return;
            }
            JG_AIGroupListener _listener = unit.GetComponent<JG_AIGroupListener>();
            if (!_listener) {
                return;
            }
            if (!_listener.ListensToGroup) {
                return;
            }

            //remove the unit off all the lists and dictionaries we lock up
            detectedSleepingEnemies.RemoveFromList(unit);
            processableEnemies.Remove(unit);
            //remove unit from all override overrider
            unit.listener.ResetAllowBehaviors();
            if (unitProfiles.ContainsKey(unit)) {
                unitProfiles.Remove(unit);
            }
            foreach (var _cl in GetCleanableCollectionsOnRemove()) {
                if(_cl != null && _cl.Count > 0) {
                    _cl.RemoveFromList(unit);
                }
            }
            // Update stops calling I_Update below two units, so the survivor goes back to its
            // awake-state data and original behaviors instead of keeping group limits.
            if(processableEnemies.Count == 1) {
                //reset the last one's data
                var _lastOne = processableEnemies[0];
                _lastOne.data.RestoreDataToAwakeState();
                _lastOne.listener.ResetAllowBehaviors();
            }
            //clear the values we inserted
            if (unit.data) {
                unit.data.Remove("Group_MaxAttacksCount");
            }
            // The subclass hook and the event run after all base bookkeeping, so handlers see the
            // unit already gone from the lists.
            I_RemoveEnemy(unit);
            E_OnUnitRemoved?.Invoke(unit);
        }

        /// <summary>
        /// Comparison for List.Sort that puts the nearest unit first. Example: distances 2 and 5
        /// give -1, so x comes before y. With no player it returns 1 for every pair.
        /// </summary>
        protected int SortByClosestToPlayer(UnitBody x, UnitBody y)
        {
            if (!player) {
                return 1;
            }
            float _d1 = Vector3.Distance(player.transform.position, x.transform.position);
            float _d2 = Vector3.Distance(player.transform.position, y.transform.position);
            return _d1.CompareTo(_d2);
        }

        /// <summary>
        /// Applies the same behavior set to each unit in turn.
        /// </summary>
        protected void SetAllowedBehaviors(List<UnitBody> units, params GroupBehaviorType[] s)
        {
            foreach (var unit in units) {
                SetAllowedBehaviors(unit, s);
            }
        }

        protected void SetAllowedBehaviors(UnitBody n, params GroupBehaviorType[] s)
        {
            // The unit is marked group-controlled before its list is set; the listener ignores
            // both calls when it doesn't listen to the group.
            n.listener.UpdateIsGroupControlled(true);
            n.listener.SetAllowedBehaviors(s);
        }

        protected void SetFinishQuicklyBehaviors(UnitBody homer, params GroupBehaviorType[] goingBack)
        {
            homer.listener.SetBehaviorsToFinishQuickly(goingBack);
        }

        /// <summary>
        /// The trigger reports a component on the collider side, so it is mapped to its owning
        /// UnitBody and ignored when there is none.
        /// </summary>
        private void OnEnemyEntered(UnityEngine.Component e)
        {
            var _ub = UnitBody.GetUnitOwner(e);
            if (!_ub) {
                return;
            }
            AddEnemy(_ub);
        }

        private void OnEnemyExitted(UnityEngine.Component e)
        {
            var _ub = UnitBody.GetUnitOwner(e);
            if (!_ub) {
                return;
            }
            RemoveEnemy(_ub);
        }
    }
}
