/*
 * Exercises enemy AI in a simulated engine: group coordination, target detection and senses, spots
 * around a target, patrol paths, movement, and knock-back. Static builders put together the scene
 * pieces: units from UnitsTests.BuildUnit, a player, a group area, a watcher, a fighter and a
 * guard path. They do this inside Engine.Build or inside a unit's scene callback. Most Facts then
 * advance simulated time with Engine.Run or Engine.Step and check positions, animator values and
 * unit data. Several Facts end by requiring Engine.Errors to be empty. Two small UnitState3D
 * subclasses at the end supply the surround and guard behaviours that tests plug into a unit's
 * wake-up state.
 */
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

        /// <summary>The level's enemy (UnitsTests.BuildUnit) walking on a NavMeshAgent.</summary>
        static AIUnit Unit(string name, Vector3 at, System.Action<AIUnit> scene = null) =>
            UnitsTests.BuildUnit(scene: u =>
            {
                // Name and position are set before the caller's hook runs at the end, so a hook
                // such as Attacker or Watcher sees the unit already placed and can still change
                // either.
                u.name = name;
                u.transform.position = at;
                var anim = u.GetComponent<Animator>();
                // Registers animator parameters by type; later tests read IsMoving, IsStrafing and
                // IsInRandomIdle with GetBool and RandomIdleAnim with GetInteger.
                foreach (var p in new[] { "IsMoving", "IsStrafing", "IsInRandomIdle", "IsAttacking" }) anim.AddParameter(p, AnimatorControllerParameterType.Bool);
                foreach (var p in new[] { "MovementType", "MoveSpeedMulti" }) anim.AddParameter(p, AnimatorControllerParameterType.Float);
                foreach (var p in new[] { "RandomIdleAnim", "AttackType" }) anim.AddParameter(p, AnimatorControllerParameterType.Int);
                // The AgentMover exists before the caller's hook runs; the fighter test later
                // fetches it as a Mover.
                u.gameObject.AddComponent<AgentMover>();
                scene?.Invoke(u);
            });

        /// <summary>
        /// The two-argument form puts both numbers on the ground plane with y = 0, so V(2, 0) is 2
        /// m along x; the three-argument form below is for points off the ground.
        /// </summary>
        static Vector3 V(float x, float z) => new Vector3(x, 0, z);
        static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

        static GameObject Thing(string name, Vector3 at)
        {
            var go = new GameObject(name);
            go.transform.position = at;
            return go;
        }

        /// <summary>
        /// The player is tagged Player and carries a SphereCollider and a JG_SimpleTarget of type
        /// "Player"; the group, detector and sense tests all find it through these.
        /// </summary>
        static GameObject Player(Vector3 at)
        {
            GameObject player = null;
            Engine.Build(() =>
            {
                player = Thing("Player", at);
                player.tag = "Player";
                player.AddComponent<SphereCollider>();
                player.AddComponent<JG_SimpleTarget>().types.Add("Player");
            });
            return player;
        }

        /// <summary>A group's area: a 20 m trigger box under the controller, its overrider giving
        /// brutes three attacks and the angry profile, and the viewer.</summary>
        static AIGroupController Group(CharaType brute)
        {
            AIGroupController group = null;
            // The angry profile data is made outside the build; the tests check that its "mood"
            // replaces a unit's own "grumpy" mood while the unit is grouped.
            var angry = ScriptableObject.CreateInstance<AIDataObjectSO>();
            angry.data.SetString("mood", "angry");
            Engine.Build(() =>
            {
                var go = new GameObject("Group");
                var area = Thing("Area", Vector3.zero);
                area.transform.SetParent(go.transform);
                // The trigger box sits on a child at the origin with half-extents of 10 m, so
                // units at x = 2..6 start inside it and one moved to x = 30 leaves it.
                area.AddComponent<TriggerDelegator>();
                var box = area.AddComponent<BoxCollider>();
                (box.isTrigger, box.size) = (true, Vector3.one * 20);
                go.AddComponent<TriggerDelegatorsGroup>();
                // Only units whose CharaType is brute match this entry; the Vector2Int(3, 3) range
                // makes their max attack count exactly 3, and the angry data replaces theirs.
                Engine.SetField(go.AddComponent<JG_AIGroupControllerOverrider>(), "groups", new List<CharaTypeToGroupProfile>
                {
                    new CharaTypeToGroupProfile { charaType = brute, maxAttacksRnd = new Vector2Int(3, 3), overrideMaxAttacks = true, groupData = angry, overrideGroupData = true },
                });
                group = go.AddComponent<AIGroupController>();
                // Units that match no overrider entry get this default; the first test reads its 1
                // back as Near's max attack count.
                Engine.SetField(group, "defProfile", new JG_UsableUnitGroupProfile(1, null));
                go.AddComponent<JG_AIGroupControllerBaseViewer>();
            });
            return group;
        }

        /// <summary>
        /// Reads Group_MaxAttacksCount from the unit's data and returns null when the key is
        /// absent, so tests can check that a released unit loses the group's value.
        /// </summary>
        static int? MaxAttacks(UnitBody u) => u.data.GetInt(UnitStateDataVars.Group_MaxAttacksCount, out int n) ? n : null;

        /// <summary>A unit that fights: a fighter, and one action in its awake state, the game's
        /// attack, from the behaviours database that the level collects. The level holds it from
        /// thinking until the fight starts.</summary>
        static void Attacker(AIUnit u)
        {
            // Gives the unit a Fighter and an awake-state action list with one entry named Attack
            // that runs AIAttackBehavior, taken from a database filled by CollectInstances.
            u.gameObject.AddComponent<Fighter>();
            var db = ScriptableObject.CreateInstance<AIBehaviorsDatabase>();
            db.CollectInstances();
            u.GetComponentInChildren<AIBehaviorsState>().actions = new AIStateActionsCollection
            {
                db = db,
                actions = { new AIStateAction("Attack", 10) { behaviorTypeName = nameof(AIAttackBehavior) } },
            };
            // Thinking stays off, so the group sorts both units before either acts; the test
            // switches it back on when the fight starts.
            u.SetExtCanThink(false);
        }

        // ---------------- one test per job ----------------

        [Fact]
        public void UnitsInTheAreaJoinWithTheirProfilesAndOnlyTheNearestMayAttack()
        {
            // Only Far gets a JG_CharacterController of this CharaType, so only Far matches the
            // overrider's brute entry.
            var brute = ScriptableObject.CreateInstance<CharaType>();
            var player = Player(Vector3.zero);
            var group = Group(brute);
            var near = Unit("Near", V(2, 0), Attacker);
            var far = Unit("Far", V(6, 0), u => { Attacker(u); Engine.SetField(u.gameObject.AddComponent<JG_CharacterController>(), "charaType", brute); });
            // 0.2 s lets the area's trigger register both units before their group data is
            // checked.
            Engine.Run(0.2f);

            // OrderBy on name == "Far" sorts false before true, which puts Near first whatever
            // order the group lists them in.
            Assert.Equal(new[] { near, far }, group.GetProcessableEnemies.OrderBy(u => u.name == "Far"));
            // Near gets 1 from the default profile and Far gets 3 from the brute entry.
            Assert.Equal((1, 3), (MaxAttacks(near), MaxAttacks(far)));
            Assert.Equal(("grumpy", "angry"), (near.data.GetString("mood"), far.data.GetString("mood")));

            // The fight starts: both would attack, but only the nearest runs at the player and strikes.
            near.SetExtCanThink(true);
            far.SetExtCanThink(true);
            // After 2 s Far still stands exactly at its spawn point (6, 0), so it neither moved
            // nor attacked.
            Engine.Run(2f);
            Assert.True(near.GetComponent<Fighter>().IsAttacking);
            Assert.Equal((false, V(6, 0)), (far.GetComponent<Fighter>().IsAttacking, far.transform.position));
            // The viewer's table maps each GroupBehaviorType to its units: Near under Attack and
            // Far under Neutral.
            var table = group.GetComponent<JG_AIGroupControllerBaseViewer>().GetUnitsToGroupTable;
            Assert.Equal(new UnitBody[] { near }, table[GroupBehaviorType.Attack]);
            Assert.Equal(new UnitBody[] { far }, table[GroupBehaviorType.Neutral]);

            // The player walks over to the far one, which may now attack.
            player.transform.position = V(8, 0);
            Engine.Run(2f);
            Assert.True(far.GetComponent<Fighter>().IsAttacking);

            // One dies: the last one is no longer coordinated and gets its own data back.
            near.Die();
            // With Near dead, Far is the only unit left; it is still listed but stops being
            // coordinated, so the angry mood and both attack counts are gone.
            Engine.Run(0.1f);
            Assert.Equal(new UnitBody[] { far }, group.GetProcessableEnemies);
            Assert.Equal(("grumpy", (int?)null, (int?)null), (far.data.GetString("mood"), MaxAttacks(far), MaxAttacks(near)));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>An enemy on layer 9: a detector finding within 5 m of its chest, eyes sensing
        /// Default (the players), a line of sight against the walls' layer 11.</summary>
        static AIUnit Watcher(System.Action<AIUnit> scene = null) => Unit("Watcher", Vector3.zero, u =>
        {
            var go = u.gameObject;
            // Layer 9 keeps the watcher itself off the Default layer that its sensor looks for.
            go.layer = 9;
            var chest = Thing("Chest", Vector3.zero).transform;
            // The eyes sit 1 m up and become the line-of-sight cast point; the chest is the Middle
            // body piece.
            var eyes = Thing("Eyes", Vector3.up).AddComponent<SensePivot>().transform;
            chest.SetParent(u.transform);
            eyes.SetParent(u.transform);
            go.AddComponent<CharaBodyPiece>().pieces.Add(new CharaBodyPiece.BodyPiece { pieceType = BodyPieceType.Middle, pieceTransform = chest });
            Engine.SetField(go.AddComponent<AITargetsDetector>(), "detectionRad", 5f);
            var players = ScriptableObject.CreateInstance<Var_LayerMask>();
            // Mask value 1 is bit 0, the Default layer, where the players are.
            players.Value = 1;
            Engine.SetField(go.AddComponent<AI_Sensor>(), "detectables", players);
            var sight = go.AddComponent<AI_LineSightTester>();
            Engine.SetField(sight, "castPoint", eyes);
            // 1 << 11 is 2048, which selects only layer 11, so an object blocks sight only once it
            // is moved to that layer.
            Engine.SetField(sight, "obstructionMask", (LayerMask)(1 << 11));
            scene?.Invoke(u);
        });

        [Fact]
        public void AUnitTargetsWhatItDetectsSeesAheadHearsAroundAndKnowsWhenAWallIsInTheWay()
        {
            var watcher = Watcher();
            var player = Player(V(0, 40));
            // The companion is retagged and retyped as CompanionAI, so it is a second kind of
            // target.
            var companion = Player(V(0, 30));
            companion.tag = "Untagged";
            companion.GetComponent<JG_SimpleTarget>().types = new List<string> { "CompanionAI" };
            Engine.Run(0.2f);
            // Both targets are beyond the 5 m radius here, and the player is still reported as the
            // closest target.
            Assert.Same(player, watcher.GetClosestTarget);

            // The detector's trigger reaches twice its radius.
            companion.transform.position = V(0, 8);
            Engine.Run(0.1f);
            Assert.Same(companion, watcher.GetClosestTarget);
            // At 3 m the player is nearer than the companion at 8 m and takes over.
            player.transform.position = V(0, 3);
            Engine.Run(0.1f);
            Assert.Same(player, watcher.GetClosestTarget);
            player.transform.position = V(0, 40);
            // Disabling the companion and sending the player back to 40 m empties the detector's
            // list within 0.3 s, yet the closest target stays the player.
            companion.SetActive(false);
            Engine.Run(0.3f);
            Assert.Empty(watcher.GetComponent<AITargetsDetector>().LatestTargetsTransforms);
            Assert.Same(player, watcher.GetClosestTarget);

            // Its senses, as far as its sense range's widest.
            var range = new SenseRange();
            // A range whose Max is 6, read back through GetRange(SenseRangeType.Max) in the local
            // Sense helper.
            Engine.SetField(range, "maxRange", (SqrFloat)6f);
            SenseResult Sense(SenseType s) => watcher.GetComponent<AI_Sensor>().GetSenseResult(s, range.GetRange(SenseRangeType.Max), 0, false);
            // At (3, 3) the player is about 4.24 m away and ahead along +z, so it is inside the 6
            // m range and in front of the unit.
            player.transform.position = V(3, 3);
            Engine.Step(1 / 60f);
            Assert.Same(player.transform, Sense(SenseType.Sight).lastSensedTarget);
            // Turned 180 degrees, the unit has the player behind it, so sight fails; hearing takes
            // no direction and still senses it.
            watcher.transform.rotation = Quaternion.Euler(0, 180, 0);
            Assert.False(Sense(SenseType.Sight).isSensible);
            Assert.Same(player.transform, Sense(SenseType.Hearing).lastSensedTarget);
            // At 7 m the player is past the 6 m range, so even hearing fails; each Sense call is
            // checked without stepping the engine.
            player.transform.position = V(0, 7);
            Assert.False(Sense(SenseType.Hearing).isSensible);

            var lineOfSight = watcher.GetComponent<AI_LineSightTester>();
            player.transform.position = V(0, 3);
            Assert.False(lineOfSight.IsPathObstructed(player));
            // The wall stands at z = 1.5 between the eyes at (0, 1, 0) and the player at (0, 0,
            // 3), 4 m wide and high.
            Engine.Build(() => Thing("Wall", V(0, 1, 1.5f)).AddComponent<BoxCollider>().size = V(4, 4, 0.5f));
            // The wall only blocks once it is on layer 11, the one layer in the obstruction mask.
            GameObject.Find("Wall").layer = 11;
            Assert.True(lineOfSight.IsPathObstructed(player));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>A path of three points, 2 m apart.</summary>
        static AI_Path GuardPath()
        {
            AI_Path path = null;
            Engine.Build(() =>
            {
                // The waypoints sit at x = 10, 12 and 14 on z = 10, each pointing at its own
                // transform; later tests rely on the names "Point (i)" and "Guard Path".
                path = new GameObject("Guard Path").AddComponent<AI_Path>();
                for (int i = 0; i < 3; i++)
                {
                    var point = Thing("Point (" + i + ")", V(10 + 2 * i, 10)).AddComponent<AI_WayPoint>();
                    point.transform.SetParent(path.transform);
                    Engine.SetField(point, "point", point.transform);
                }
            });
            return path;
        }

        /// <summary>
        /// Passes within 5 cm and names the object and its position on failure.
        /// </summary>
        static void Near(Vector3 want, Component got) => Assert.True(Vector3.Distance(want, got.transform.position) < 0.05f, got.name + " at " + got.transform.position);

        [Fact]
        public void AttackersHoldTheirOwnSpotsAroundTheTargetAsItMovesAndAGuardWalksItsPath()
        {
            var player = Player(Vector3.zero);
            // Four attackers allowed give the four spots listed next, in the order west, south,
            // east, north.
            Engine.Build(() => Engine.SetField(player.AddComponent<AICombatDataCircle>(), "maxAttackers", 4)); // a 1 m ring of four spots
            GuardPath();
            var spots = new[] { V(-1, 0), V(0, -1), V(1, 0), V(0, 1) };
            // Each attacker starts 3 m out along its own spot's direction and runs SurroundState,
            // added to its "States" child as the wake-up state.
            var attackers = spots.Select((at, i) => Unit("Attacker " + i, at * 3, u => u.defStatesCol.WakeUpState.state = u.transform.Find("States").gameObject.AddComponent<SurroundState>())).ToList();
            // The guard starts 2 m south of the path's first point at (10, 10) and runs
            // GuardState.
            var guard = Unit("Guard", V(10, 8), u => u.defStatesCol.WakeUpState.state = u.transform.Find("States").gameObject.AddComponent<GuardState>());
            Engine.Run(3f);
            for (int i = 0; i < 4; i++) Near(spots[i], attackers[i]);

            // The player steps east: the one south now stands nearer the west spot, which is taken.
            player.transform.position = V(1.5f, 0);
            // Each attacker must end at its own spot's offset from the player's new position, not
            // at whichever spot is nearest to it.
            Engine.Run(3f);
            for (int i = 0; i < 4; i++) Near(player.transform.position + spots[i], attackers[i]);
            Engine.Run(2.5f);
            // Point indices 0, 1, 2, 1, 0, 1 are the ping-pong order through the three points.
            Assert.Equal(new[] { 0, 1, 2, 1, 0, 1 }, guard.GetComponentInChildren<GuardState>().reached.Take(6));
            // The guard's copy is registered under a name built from "Guard Path" and the unit's
            // name "Guard".
            Assert.NotNull(AI_PathsHolder.instance.GetPath("Clone_Guard Path_Guard"));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>A fighter that strafes, idles at random after 1 s standing, shuffles its agent's
        /// priority, takes no damage while knocked and can be knocked down ("Knock Down 0").</summary>
        static AIUnit Fighter(Vector3 at) => Unit("Fighter", at, u =>
        {
            var go = u.gameObject;
            go.AddComponent<Strafer>();
            // After 1 s of standing still the unit starts a random idle.
            Engine.SetField(go.AddComponent<AI_RandomIdle>(), "timeToIdle", 1f);
            go.AddComponent<NavAgentPriorityRandomizer>();
            go.AddComponent<AIKnockableUnit>().canFallToGround = true;
            // With LimitWhileKnocked, ExtCanTakeDamage is false for as long as the knock lasts.
            Engine.SetField(u, "damageReciptionLimiters", new List<UnitBody3D.TakeDamageLimiters> { UnitBody3D.TakeDamageLimiters.LimitWhileKnocked });
            var anim = go.GetComponent<Animator>();
            // The knock-down state is tagged so a knock can play it, and the transition back leads
            // to Idle, which the test waits for.
            anim.AddState("Knock Down 0", behaviours: UnitsTests.Tags("Knock Down 0", "KnockDown"));
            anim.AddTransition("Knock Down 0", "Idle", "MoveActionForward");
        });

        /// <summary>A blow from a sender's weapon: pushed 1.5 m over 0.2 s, knocked down for 1 s.</summary>
        static KnockBackData Blow(GameObject sender, GameObject weapon, int priority = 0, bool down = true)
        {
            // Both chosen ends of the distance range are 1.5, so the push is a fixed 1.5 m; the
            // knock-down duration range is fixed at 1 s the same way.
            var blow = new KnockBackData { damageSender = sender, vDamagerObj = weapon, dist = new MinMaxRange(0, 2, 1.5f, 1.5f), priority = priority };
            blow.knockDownData.doesWork = down;
            blow.knockDownData.knockAnimDur = new MinMaxRange(0, 3, 1, 1);
            // One default animation entry gives a knock-down an animation to play.
            Engine.SetField(blow.knockDownData, "anims", new List<KnockDownData.KnockDownAnim> { new KnockDownData.KnockDownAnim() });
            return blow;
        }

        [Fact]
        public void AUnitWalksTurnsStrafesIdlesAtRandomAndIsKnockedBackAndDown()
        {
            var unit = Fighter(Vector3.zero);
            var mover = unit.GetComponent<Mover>();
            var anim = unit.animator;
            Engine.Run(0.1f);
            // The priority randomizer has set the agent's avoidance priority within 40..59 after
            // 0.1 s.
            Assert.InRange(unit.GetComponent<NavMeshAgent>().avoidancePriority, 40, 59);

            // Runs to (0, 4) and ends facing 90 degrees of yaw.
            mover.StartMoveAction(V(0, 4), Quaternion.Euler(0, 90, 0), Mover.MoveType.Run);
            Engine.Run(0.5f);
            // A Run move sets the agent speed to runningSpeed.
            Assert.True(mover.isMoving && anim.GetBool("IsMoving") && unit.GetComponent<NavMeshAgent>().speed == mover.runningSpeed);
            Engine.Run(2.5f);
            Assert.False(mover.isMoving || anim.GetBool("IsMoving") || anim.GetBool("IsInRandomIdle"));
            // After 3 s in all the unit stands exactly on the target, its yaw within 3 degrees of
            // 90, and it has not started a random idle yet.
            Assert.Equal(V(0, 4), unit.transform.position);
            Assert.InRange(unit.transform.eulerAngles.y, 87f, 93f);
            // One more second standing passes the 1 s timeToIdle.
            Engine.Run(1f);
            Assert.True(anim.GetBool("IsInRandomIdle"));
            Assert.InRange(anim.GetInteger("RandomIdleAnim"), 0, 1);

            // Strafing and moving are one action at a time.
            mover.StartMoveAction(V(0, 8), null);
            // One step of a new move ends the random idle.
            Engine.Step(1 / 60f);
            Assert.False(anim.GetBool("IsInRandomIdle"));
            // Starting a strafe stops the current move, and the next move stops the strafe.
            unit.GetComponent<Strafer>().StartStrafeAction(Vector3.zero);
            Assert.True(anim.GetBool("IsStrafing") && !mover.isMoving);
            mover.StartMoveAction(V(0, 4), null);
            Assert.True(mover.isMoving && !anim.GetBool("IsStrafing"));
            Engine.Run(0.5f);

            // A blow from the south pushes it north and fells it; it takes no damage until it is up.
            int recovered = 0;
            // The unit stands near (0, 4) and the sword at (0, 3) is south of it, so the 1.5 m
            // push goes north to (0, 5.5).
            unit.GetComponent<KnockableUnit>().ApplyKnock(Blow(Thing("Sender", Vector3.zero), Thing("Sword", V(0, 3))), () => recovered++);
            Engine.Run(0.3f);
            // The recovery callback has fired once within 0.3 s, while the knock-down animation is
            // still playing.
            Assert.Equal((V(0, 5.5f), 1), (unit.transform.position, recovered));
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Knock Down 0") && !unit.ExtCanTakeDamage());
            // A move request while knocked down is refused.
            mover.StartMoveAction(Vector3.zero, null);
            Engine.Step(1 / 60f);
            Assert.False(mover.isMoving);
            // After the 1 s knock-down the animator is back in Idle and damage is allowed again.
            Engine.Run(1f);
            Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle") && unit.ExtCanTakeDamage());
            Assert.Empty(Engine.Errors);
        }

        // ---------------- the rules the jobs rest on ----------------

        [Fact]
        public void ALoneOrDeafUnitStaysOutASleeperJoinsOnWakingWithItsOwnProfileOnTopAndOneWalkingOutIsReleased()
        {
            var brute = ScriptableObject.CreateInstance<CharaType>();
            Player(Vector3.zero);
            var group = Group(brute);
            // Lone listens to the group; Boss does not, so Lone is the only unit the group could
            // take.
            var lone = Unit("Lone", V(2, 0));
            Unit("Boss", V(3, 0), u => Engine.SetField(u.listener, "listensToGroup", false));
            Engine.Run(0.3f);
            // A single listening unit is not taken into the group and gets no attack count.
            Assert.Empty(group.GetProcessableEnemies);
            Assert.Null(MaxAttacks(lone));

            var sleeper = Unit("Sleeper", V(4, 0), u =>
            {
                // The sleeper matches the brute entry and also carries its own profile of 5
                // attacks that leaves the group data alone.
                u.startSleeping = true;
                Engine.SetField(u.gameObject.AddComponent<JG_CharacterController>(), "charaType", brute);
                Engine.SetField(u.gameObject.AddComponent<JG_AIGroupControlledUnitProfile>(), "customProfile",
                    new CharaTypeToGroupProfile { charaType = brute, maxAttacksRnd = new Vector2Int(5, 5), overrideMaxAttacks = true });
            });
            Engine.Run(0.3f);
            // The existing note covers the sleeper; this also shows the group holding no units
            // while Lone is the only listener.
            Assert.Empty(group.GetProcessableEnemies); // its collider is off while it sleeps
            sleeper.WakeUp();
            Engine.Run(0.3f);
            // The unit's own profile wins for attacks (5, not the brute's 3), and the angry data
            // still comes from the group's entry.
            Assert.Equal((5, "angry"), (MaxAttacks(sleeper), sleeper.data.GetString("mood")));
            // With the sleeper awake there are two units, so Lone is now group-controlled too.
            Assert.True(lone.listener.IsGroupControlled);

            // At x = 30 Lone is past the 10 m half-extent of the area and leaves it.
            lone.transform.position = V(30, 0);
            Engine.Run(0.1f);
            Assert.Equal(new UnitBody[] { sleeper }, group.GetProcessableEnemies);
            // The sleeper, left alone, is released as well and gets its own mood back.
            Assert.False(lone.listener.IsGroupControlled || sleeper.listener.IsGroupControlled);
            Assert.Equal(((int?)null, "grumpy"), (MaxAttacks(lone), sleeper.data.GetString("mood")));
        }

        [Fact]
        public void AScanningDetectorListsTaggedTargetsInItsRadiusOnItsDefaultMaskButNeverItself()
        {
            // On Default and a CompanionAI target itself, with the enemies' mask and tags only.
            var watcher = Watcher(u =>
            {
                // The watcher is put on Default and carries its own CompanionAI target, so it
                // would match its own mask; the empty tag list and a scan without triggers are
                // what the test covers.
                u.gameObject.layer = 0;
                u.gameObject.AddComponent<JG_SimpleTarget>().types.Add("CompanionAI");
                Engine.SetField(u.GetComponent<AITargetsDetector>(), "scanByTrig", false);
                Engine.SetField(u.GetComponent<AITargetsDetector>(), "detectables", new List<string>());
            });
            // Only this player is listed: the one at 6 m is past the 5 m radius, the one at (2, 0)
            // is retyped Crate, and the one at (-2, 0) is on layer 11.
            var player = Player(V(0, 4));
            Player(V(0, 6));
            Player(V(2, 0)).GetComponent<JG_SimpleTarget>().types[0] = "Crate";
            Player(V(-2, 0)).layer = 11;
            Engine.Run(0.2f);
            Assert.Equal(new[] { player.transform }, watcher.GetComponent<AITargetsDetector>().LatestTargetsTransforms);
        }

        [Fact]
        public void AnAttackerGetsTheNearestFreeSpotWhichFreesWhenItStopsAskingOrIsGone()
        {
            AICombatDataCircle ring = null, tower = null;
            GameObject a = null, b = null, c = null, d = null, e = null;
            Engine.Build(() =>
            {
                ring = Thing("Target", Vector3.zero).AddComponent<AICombatDataCircle>();
                // Two attackers allowed give two spots, 1 m south and north of the target.
                Engine.SetField(ring, "maxAttackers", 2); // spots south and north
                (a, b, c) = (Thing("A", V(0, -5)), Thing("B", V(1, -5)), Thing("C", V(0, 5)));
                tower = Thing("Tower", V(20, 0)).AddComponent<AICombatDataCircle>();
                Engine.SetField(tower, "maxAttackers", 4); // spots west, south, east and north
                (d, e) = (Thing("D", V(20, -5)), Thing("E", V(20.1f, -5)));
            });
            // Asks the ring, or the given circle, for who's spot and checks it to within 1 mm; the
            // default offset is -1.
            void Gets(Vector3 want, GameObject who, float offset = -1, AICombatDataCircle at = null) => Assert.True(Vector3.Distance(want, (at ?? ring).GetPosition(who, offset)) < 1e-3f, who.name);
            // An offset of 3 puts A's south spot 3 m from the target instead of 1.
            Gets(V(0, -3), a, 3);
            Gets(V(0, 1), c);
            // Both spots are held, so B is given the target's own position.
            Gets(Vector3.zero, b); // none free: the target itself
            Engine.Run(3.1f);
            // After 3.1 s with no asks, B gets the south spot and C is again given the north one.
            Gets(V(0, -1), b);
            Gets(V(0, 1), c);
            c.SetActive(false);
            // With C disabled, the north spot is free while B holds the south one.
            Gets(V(0, 1), a);
            ring.RemoveAttacker(b);
            Gets(V(0, -1), a); // its own nearest spot is free again

            // Its nearest spot taken, an attacker keeps the free one it holds at each ask.
            Gets(V(20, -1), d, at: tower);
            // E at (20.1, -5) finds the south spot held by D; east (21, 0) is about 5.08 m from it
            // and west about 5.12 m, so it gets east and keeps it on the next ask.
            Gets(V(21, 0), e, at: tower);
            Gets(V(21, 0), e, at: tower);

            // The ring's spots go with their target.
            Object.Destroy(tower.gameObject);
            // Destroying the target also removes its "Tower_PositionsHead" object within 0.1 s.
            Engine.Run(0.1f);
            Assert.Null(GameObject.Find("Tower_PositionsHead"));
        }

        [Fact]
        public void PathsGoOnceLoopOrPingPongPickRandomPointsButTheExcludedAndAreListedWhileEnabled()
        {
            var path = GuardPath();
            int[] Walk(AI_Path.PathState mode)
            {
                // Each walk restarts at point 0 and records the active point after each of five
                // SetNext calls: OneGo stops at the last point, SimpleLoop wraps to 0, PingPong
                // turns back.
                path.SetActivePointTo(0);
                return Enumerable.Range(0, 5).Select(_ => { path.SetNext(mode); return path.ActivePointInPath; }).ToArray();
            }
            Assert.Equal(new[] { 1, 2, 2, 2, 2 }, Walk(AI_Path.PathState.OneGo));
            Assert.Equal(new[] { 1, 2, 0, 1, 2 }, Walk(AI_Path.PathState.SimpleLoop));
            Assert.Equal(new[] { 1, 2, 1, 0, 1 }, Walk(AI_Path.PathState.PingPong));
            // Over 30 draws, asking for a random point while excluding the first point's transform
            // never returns Point (0).
            Assert.DoesNotContain("Point (0)", Enumerable.Range(0, 30).Select(_ => path.GetRndPoint(path.GetFirstPoint().Point).name));

            // The holder finds a path by name only while its object is active.
            Assert.Same(path, AI_PathsHolder.instance.GetPath("Guard Path"));
            path.gameObject.SetActive(false);
            Assert.Null(AI_PathsHolder.instance.GetPath("Guard Path"));
        }

        [Fact]
        public void AStrongerBlowTakesOverABlowAtTheBodyPushesFromTheSenderAndAStandingUnitIsNotKnocked()
        {
            var unit = Fighter(Vector3.zero);
            var knock = unit.GetComponent<KnockableUnit>();
            GameObject sender = null, sword = null;
            Engine.Build(() =>
            {
                // The sender stands 3 m south with a 0.5 m collider, and the sword sits just south
                // of the unit; the floor's top face is at y = 0.
                sender = Thing("Sender", V(0, -3));
                sender.AddComponent<SphereCollider>().radius = 0.5f;
                sword = Thing("Sword", V(0, -0.2f));
                Thing("Floor", V(0, -0.5f, 0)).AddComponent<BoxCollider>().size = V(20, 1, 20);
            });
            Engine.Run(0.1f);
            string recovered = "";
            // A second blow of equal priority does not replace the first, and priority 2 does; a
            // replaced or refused blow never runs its callback, so only "2" is recorded.
            knock.ApplyKnock(Blow(sender, sword, 1, false), () => recovered += "1");
            knock.ApplyKnock(Blow(sender, sword, 1, false), () => recovered += "again");
            knock.ApplyKnock(Blow(sender, sword, 2, false), () => recovered += "2");
            Engine.Run(0.3f);
            Assert.Equal("2", recovered);
            Assert.Equal(V(0, 2.5f), unit.transform.position); // 1.5 m and the sender's girth

            // With the component disabled, a blow of even higher priority leaves the unit where it
            // is.
            knock.enabled = false;
            knock.ApplyKnock(Blow(sender, sword, 3, false), null);
            Engine.Run(0.3f);
            Assert.Equal(V(0, 2.5f), unit.transform.position);
            // A point in the air is snapped down onto the floor under it.
            Assert.Equal(V(5, 0), Vector3.zero.GetNavigablePos(V(5, 0.5f, 0), 1));
        }
    }

    /// <summary>An attacker's state: it walks to its spot around its target.</summary>
    public class SurroundState : UnitState3D
    {
        /// <summary>
        /// Every update heads for the corrected position of the unit's closest target, which is its
        /// spot on that target's AICombatDataCircle.
        /// </summary>
        public override void OnEnter() { }
        public override void OnUpdate() => mover.MoveTo(GetClosestTargetCorrectedPosition);
        public override void OnExit() { }
    }

    /// <summary>A guard's state: it walks its own copy of the "Guard Path" back and forth, noting
    /// each point it reaches.</summary>
    public class GuardState : UnitState3D
    {
        public List<int> reached = new List<int>();
        AI_Path path;
        public override void OnEnter()
        {
            // Each unit works on its own duplicate of "Guard Path", so its active point is not
            // shared with other units.
            path = AI_PathsHolder.instance.DuplicatePath("Guard Path", controllerGO);
            mover.MoveTo(path.GetActiveWayPoint().Point);
        }
        public override void OnUpdate()
        {
            // Waits until the mover stops; each arrival records the point's index, moves on in
            // ping-pong order and sets off to the next point.
            if (mover.isMoving) return;
            reached.Add(path.ActivePointInPath);
            path.SetNext(AI_Path.PathState.PingPong);
            mover.MoveTo(path.GetActiveWayPoint().Point);
        }
        public override void OnExit() { }
    }
}
