using System.Collections.Generic;
using System.Linq;
using JG_Lib;
using JG_Lib.AI;
using JG_Lib.Characters;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.AI;
using WellaNor.Characters;
using WellaNor.Utility;
using Xunit;

namespace Game.Tests
{
    public class GroupCombatTests : EngineTest
    {
        // ---------------- the scene's pieces ----------------

        /// <summary>The level's enemy (see UnitsTests.BuildUnit) at a spot, walking on a NavMeshAgent,
        /// its animator controller also holding the movement parameters, awake in its patrol.</summary>
        static AIUnit Unit(string name, Vector3 at, System.Action<AIUnit> scene = null) =>
            UnitsTests.BuildUnit(scene: u =>
            {
                u.name = name;
                u.transform.position = at;
                var anim = u.GetComponent<Animator>();
                foreach (var p in new[] { "IsMoving", "IsStrafing", "IsInRandomIdle" }) anim.AddParameter(p, AnimatorControllerParameterType.Bool);
                foreach (var p in new[] { "MovementType", "MoveSpeedMulti" }) anim.AddParameter(p, AnimatorControllerParameterType.Float);
                anim.AddParameter("RandomIdleAnim", AnimatorControllerParameterType.Int);
                u.gameObject.AddComponent<AgentMover>();
                u.transform.Find("States").gameObject.AddComponent<StrikeState>();
                u.defStatesCol.WakeUpState.state = u.GetComponentInChildren<PatrolState>();
                scene?.Invoke(u);
            });

        static GameObject Player(Vector3 at)
        {
            GameObject player = null;
            Engine.Build(() =>
            {
                player = new GameObject("Player") { tag = "Player" };
                player.transform.position = at;
                player.AddComponent<SphereCollider>();
                player.AddComponent<JG_SimpleTarget>().types.Add("Player");
            });
            return player;
        }

        /// <summary>A group's area: a 20 m trigger box under the controller, its overrider giving
        /// brutes three attacks and the angry profile, and the viewer.</summary>
        static AIGroupController Group(CharaType brute, AIDataObjectSO angry)
        {
            AIGroupController group = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Group");
                var area = new GameObject("Area");
                area.transform.SetParent(go.transform);
                var box = area.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = Vector3.one * 20;
                area.AddComponent<TriggerDelegator>();
                go.AddComponent<TriggerDelegatorsGroup>();
                Engine.SetField(go.AddComponent<JG_AIGroupControllerOverrider>(), "groups", new List<CharaTypeToGroupProfile>
                {
                    new CharaTypeToGroupProfile { charaType = brute, maxAttacksRnd = new Vector2Int(3, 3), overrideMaxAttacks = true, groupData = angry, overrideGroupData = true },
                });
                group = go.AddComponent<AIGroupController>();
                Engine.SetField(group, "defProfile", new JG_UsableUnitGroupProfile(1, null));
                go.AddComponent<JG_AIGroupControllerBaseViewer>();
            });
            return group;
        }

        static AIDataObjectSO Profile(string mood)
        {
            var so = ScriptableObject.CreateInstance<AIDataObjectSO>();
            so.data.SetString("mood", mood);
            return so;
        }

        static int? MaxAttacks(UnitBody u) => u.data.HasVar(UnitStateDataVars.Group_MaxAttacksCount) ? u.data.GetInt(UnitStateDataVars.Group_MaxAttacksCount) : null;

        // ---------------- one test per job ----------------

        [Fact]
        public void UnitsInTheAreaArePromotedWithTheirProfileAndOnlyTheNearestMayAttack()
        {
            var brute = ScriptableObject.CreateInstance<CharaType>();
            var player = Player(Vector3.zero);
            var group = Group(brute, Profile("angry"));
            var near = Unit("Near", new Vector3(2, 0, 0));
            var far = Unit("Far", new Vector3(6, 0, 0), u => Engine.SetField(u.gameObject.AddComponent<JG_CharacterController>(), "charaType", brute));
            Engine.Run(0.2f);

            Assert.Equal(new[] { near, far }, group.GetProcessableEnemies.OrderBy(u => u.name == "Far"));
            Assert.True(near.listener.IsGroupControlled && far.listener.IsGroupControlled);
            Assert.Equal((1, 3), (MaxAttacks(near), MaxAttacks(far)));
            Assert.Equal(("grumpy", "angry"), (near.data.GetString("mood"), far.data.GetString("mood")));

            near.TransitionToState<StrikeState>();
            far.TransitionToState<StrikeState>();
            Engine.Step(1 / 60f);
            Assert.IsType<StrikeState>(near.GetCurrStateObj);
            Assert.IsType<PatrolState>(far.GetCurrStateObj);
            var table = group.GetComponent<JG_AIGroupControllerBaseViewer>().GetUnitsToGroupTable;
            Assert.Equal(new UnitBody[] { near }, table[GroupBehaviorType.Attack]);
            Assert.Equal(new UnitBody[] { far }, table[GroupBehaviorType.Neutral]);

            // The player walks over to the far one, which may now attack.
            player.transform.position = new Vector3(8, 0, 0);
            Engine.Step(1 / 60f);
            far.TransitionToState<StrikeState>();
            Assert.IsType<StrikeState>(far.GetCurrStateObj);

            // One dies: the last one is no longer coordinated and gets its own data back.
            near.Die();
            Engine.Run(0.1f);
            Assert.Equal(new UnitBody[] { far }, group.GetProcessableEnemies);
            Assert.False(far.listener.IsGroupControlled);
            Assert.Equal(("grumpy", (int?)null, (int?)null), (far.data.GetString("mood"), MaxAttacks(far), MaxAttacks(near)));
            Assert.Empty(Engine.Errors);
        }
    }

    /// <summary>A state of the game's kind that attacks.</summary>
    public class StrikeState : IdleOnlyState
    {
        public override GroupBehaviorType behaviorType => GroupBehaviorType.Attack;
    }
}
