/*
 * Builds enemy units as a level scene holds them and checks their life cycle and AI wiring: sleep
 * and waking, hurt and death, data variables and profiles, and custom actions set off by triggers.
 * It also covers reactions that move, hold and switch units, action selection, state remapping,
 * damage limits and general control. BuildUnit assembles the unit inside Engine.Build, with an
 * animator laid out by RegisterController, state components on a States child and the scene's
 * Sleep, Hurt and Death states in the default slots. It then hands the unit to an optional
 * callback to change before the build ends. Anim and State read the animator state and the unit's
 * state name for the checks.
 */
using System.Collections.Generic;
using System.Linq;
using JG_Lib;
using JG_Lib.AI;
using JG_Lib.Characters;
using JG_Lib.Interaction_System;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using WellaNor.Characters;
using WellaNor.Interaction_System;
using WellaNor.Utility;
using Xunit;

namespace Game.Tests
{
    public class UnitsTests : EngineTest
    {
        // ---------------- the unit as a level scene holds it ----------------

        /// <summary>An enemy as a level's scene holds it: the animator controller it was made with,
        /// health, hurt handling, data, sleep helpers, a custom action, and its states on a States
        /// child (the game's awake state among them), with the scene's Sleep, Hurt and Death states
        /// in the default-state slots.</summary>
        internal static AIUnit BuildUnit(bool startSleeping = false, System.Action<AIUnit> scene = null)
        {
            AIUnit unit = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Enemy") { tag = "Enemy" };
                RegisterController(go.AddComponent<Animator>());
                // A kinematic body with a box collider lets the unit set off trigger zones when
                // its transform is moved, without falling.
                go.AddComponent<Rigidbody>().isKinematic = true;
                go.AddComponent<BoxCollider>();
                go.AddComponent<ActionsScheduler>();
                go.AddComponent<CharaHurt>();
                go.AddComponent<GW_Health>();
                go.AddComponent<JG_AIGroupListener>();
                // This is the scene's own value for mood. MoodState defines calm, and the data
                // checks show that grumpy is kept unless collection is forced.
                go.AddComponent<AIDataObjectMono>().m_data.SetString("mood", "grumpy");
                go.AddComponent<UnitCustomAction>();

                var model = new GameObject("Model");
                model.transform.SetParent(go.transform);
                model.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null) };
                var fader = go.AddComponent<ExtTransperable>();
                // The fader is handed the model's renderer by field name, and the sleep helper
                // uses that fader while the unit sleeps.
                Engine.SetField(fader, "rends", new List<Renderer> { model.GetComponent<Renderer>() });

                var states = new GameObject("States");
                states.transform.SetParent(go.transform);
                // Each default state is an IdleOnlyState whose customStateName is the name State
                // reads back, so one class stands in for Sleep, Hurt and Death.
                UnitState Named(string name)
                {
                    var s = states.AddComponent<IdleOnlyState>();
                    Engine.SetField(s, "customStateName", name);
                    return s;
                }
                var sleep = Named("Sleep");
                var hurt = Named("Hurt");
                var death = Named("Death");
                states.AddComponent<AI_ReactionControlledState>();
                states.AddComponent<AIBehaviorsState>();
                states.AddComponent<MoodState>();

                // Both sleep helpers get the unit as their controller, and the fading helper also
                // gets the fader.
                var onSleep = go.AddComponent<AIOnSleepChanged>();
                var helper = go.AddComponent<AI_ExtTransperableSleepHelper>();
                unit = go.AddComponent<AIUnit>();
                unit.startSleeping = startSleeping;
                unit.defStatesCol.SleepState.state = sleep;
                unit.defStatesCol.HurtState.state = hurt;
                unit.defStatesCol.DeathState.state = death;
                Engine.SetField(onSleep, "controller", unit);
                Engine.SetField(helper, "controller", unit);
                Engine.SetField(helper, "transperable", fader);
                // The callback runs last, inside the build, so a test can add parts, strip the
                // States child or replace the default states.
                scene?.Invoke(unit);
            });
            return unit;
        }

        /// <summary>What the unit's animator controller holds: the parameters the unit sets, the
        /// Idle and Sleep states with Sleep tagged, the hurt clip's events, death, and a custom
        /// action tagged CustomAction.</summary>
        static void RegisterController(Animator anim)
        {
            anim.AddParameter("IsAwake", AnimatorControllerParameterType.Bool);
            anim.AddParameter("Hurt", AnimatorControllerParameterType.Trigger);
            anim.AddParameter("Die", AnimatorControllerParameterType.Trigger);
            anim.AddParameter("RNDAnim", AnimatorControllerParameterType.Int);
            anim.AddParameter("MoveActionForward", AnimatorControllerParameterType.Trigger);
            anim.AddState("Idle");
            anim.AddState("Sleep", behaviours: Tags("Sleep", "Sleep"));
            // The hurt clip lasts 0.5 s and does not loop. Its events at 0 and 0.4 s mark the
            // hurt's start and end, and the tests wait 0.6 s to be past both.
            anim.AddState("Hurt", 0.5f, loop: false);
            anim.AddState("Die", loop: false);
            // Vanish A is 0.5 s long, tagged CustomAction, and goes back to Idle at its end; the
            // custom action test relies on this timing.
            anim.AddState("Vanish A", 0.5f, loop: false, behaviours: Tags("Vanish A", "CustomAction"));
            // IsAwake alone moves the animator between Idle and Sleep, in both directions.
            anim.AddTransition("Idle", "Sleep", "!IsAwake");
            anim.AddTransition("Sleep", "Idle", "IsAwake");
            // Die and Hurt can be reached from any state, so a hit or a death cuts in wherever the
            // animator is.
            anim.AddTransition("Any", "Die", "Die");
            anim.AddTransition("Any", "Hurt", "Hurt");
            anim.AddTransition("Hurt", "Idle", exitTime: 1);
            anim.AddTransition("Vanish A", "Idle", exitTime: 1);
            anim.AddEvent("Hurt", new AnimationEvent { time = 0f, functionName = "A_OnHurtStarted" });
            anim.AddEvent("Hurt", new AnimationEvent { time = 0.4f, functionName = "A_OnHurtEnded" });
        }

        /// <summary>
        /// Makes an animator tag asset for the named state and sets its tag list by field name.
        /// </summary>
        internal static JG_AnimatorTagBasic Tags(string state, params string[] tags)
        {
            var t = ScriptableObject.CreateInstance<JG_AnimatorTagBasic>();
            t.SetStateName(state);
            Engine.SetField(t, "tags", tags.ToList());
            return t;
        }

        /// <summary>A hit the way JG_Damager lands it: the contact first, then the damage.</summary>
        static void Hit(AIUnit unit, int damage)
        {
            var health = unit.GetComponent<GW_Health>();
            var info = new JG_DamagerInfo { damage = damage };
            health.OnContactHappened(info);
            health.TakeDamage(info);
        }

        /// <summary>
        /// Returns the first of the five names that the base layer's current state matches. First
        /// throws when none matches, so a state outside the list fails the test.
        /// </summary>
        static string Anim(AIUnit unit) =>
            new[] { "Idle", "Sleep", "Hurt", "Die", "Vanish A" }.First(unit.animator.GetCurrentAnimatorStateInfo(0).IsName);

        /// <summary>
        /// The name of the unit's current state object, which for the default states is their
        /// customStateName.
        /// </summary>
        static string State(AIUnit unit) => unit.GetCurrStateObj.GetStateName();

        // ---------------- one test per job ----------------

        [Fact]
        public void UnitSleepsWakesGetsHurtAndDies()
        {
            // One unit is traced through its whole life: it starts asleep and faded out, then
            // wakes to its behaviors state. It is then sent back to sleep and woken at once,
            // recovers from a small hit, and dies to a larger one.
            MeshRenderer cape = null;
            var unit = BuildUnit(startSleeping: true, u =>
            {
                // Toon outlines, 1 wide on the body and 0.6 on a cape, that its fades take down and back.
                u.transform.Find("Model").GetComponent<Renderer>().sharedMaterials[0].SetFloat("_OutlineWidth", 1);
                cape = new GameObject("Cape").AddComponent<MeshRenderer>();
                cape.transform.SetParent(u.transform);
                cape.sharedMaterials = new[] { new Material((Shader)null) };
                cape.sharedMaterials[0].SetFloat("_OutlineWidth", 0.6f);
                u.GetComponent<ExtTransperable>().GetRends.Add(cape);
                u.gameObject.AddComponent<TransperableToonHelper>();
            });
            var model = unit.transform.Find("Model").GetComponent<Renderer>();
            int slept = 0, woke = 0, died = 0;
            // The sleep events are UnityEvents fetched by field name; sleep entries, wakes and
            // deaths are each counted.
            var onSleep = unit.GetComponent<AIOnSleepChanged>();
            ((UnityEvent)Engine.GetField(onSleep, "onSleepEntered")).AddListener(() => slept++);
            ((UnityEvent)Engine.GetField(onSleep, "onSleepExitted")).AddListener(() => woke++);
            unit.E_OnDeath += _ => died++;
            Engine.Run(0.2f);

            Assert.Equal("Sleep", State(unit));
            Assert.Equal("Sleep", Anim(unit));
            Assert.False(unit.isAwake);
            Assert.False(unit.GetComponent<Collider>().enabled);
            // While asleep, the collider is off and the model is faded to alpha 0.
            Assert.Equal(0f, model.material.color.a);

            unit.WakeUp();
            Engine.Run(1f);
            Assert.IsType<AIBehaviorsState>(unit.GetCurrStateObj);
            Assert.Equal("Idle", Anim(unit));
            Assert.True(unit.isAwake);
            Assert.True(unit.GetComponent<Collider>().enabled);
            Assert.True(model.enabled);
            Assert.Equal(1f, model.material.color.a, 3);
            // After the fade back in, each outline width is back where the scene set it: 1 on the
            // body and 0.6 on the cape.
            Assert.Equal((1f, 1f, 0.6f, 1f), (model.material.GetFloat("_OutlineWidth"), model.material.GetFloat("_N_F_O"),
                cape.material.GetFloat("_OutlineWidth"), cape.material.GetFloat("_N_F_O")));
            Assert.Equal(1, woke);

            unit.GoToSleep();
            // GoToSleep and WakeUp each switch state within the call, with no step in between.
            Assert.Equal("Sleep", State(unit));
            Assert.False(unit.GetComponent<Collider>().enabled);
            unit.WakeUp();
            // Only the GoToSleep counts as a sleep entry, while both wakes count as exits.
            Assert.Equal((1, 2), (slept, woke));

            Hit(unit, 1);
            // One step lets the Hurt trigger reach the animator.
            Engine.Step(1 / 60f);
            Assert.Equal("Hurt", State(unit));
            Assert.Equal("Hurt", Anim(unit));
            Assert.True(unit.IsHurting);
            // 0.6 s is past the 0.5 s hurt clip, so the unit is back in its behaviors state with
            // one point gone, leaving 2.
            Engine.Run(0.6f);
            Assert.IsType<AIBehaviorsState>(unit.GetCurrStateObj);
            Assert.False(unit.IsHurting);
            Assert.Equal(2f, unit.GetCurrHealth());

            Hit(unit, 5);
            // A hit of 5 is more than the 2 points left, so the unit dies and the death event
            // fires once.
            Engine.Run(0.1f);
            Assert.Equal("Death", State(unit));
            Assert.Equal("Die", Anim(unit));
            Assert.True(unit.isDead);
            Assert.Equal(1, died);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AUnitWithNoStatesOfItsOwnSleepsTillWokenLeavesItsHurtAndStaysDead()
        {
            // Removing the States child and emptying the default states leaves the unit with no
            // states of its own, so the asserted types are the ones it falls back to.
            var unit = BuildUnit(startSleeping: true, u =>
            {
                // DestroyImmediate removes the child within the call, where Destroy would wait for
                // the end of the frame.
                Object.DestroyImmediate(u.transform.Find("States").gameObject);
                u.defStatesCol = new ComplexStatesCollection();
            });
            Engine.Run(0.5f);
            Assert.IsType<IdleOnlyState>(unit.GetCurrStateObj);

            unit.WakeUp();
            Engine.Run(0.1f);
            Assert.IsType<AIBehaviorsState>(unit.GetCurrStateObj);
            Assert.False(unit.isIdleOnly); // what a group asks of a unit before it takes it in

            Hit(unit, 1);
            Engine.Step(1 / 60f);
            Assert.IsType<AIHurtState>(unit.GetCurrStateObj);
            Engine.Run(0.6f);
            Assert.IsType<AIBehaviorsState>(unit.GetCurrStateObj);

            Hit(unit, 5);
            Engine.Run(0.5f);
            Assert.IsType<AIDeathState>(unit.GetCurrStateObj);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void UnitDataHoldsItsStatesVariablesAndSwapsProfiles()
        {
            var unit = BuildUnit();
            var moody = unit.GetState<MoodState>();
            Engine.Run(0.1f);

            // The states' definitions became the unit's data; the scene's own value is kept.
            Assert.Equal("grumpy", (string)moody.mood);
            // Besides mood, the data holds an actions variable and the remainingAttacksCountKEY
            // variable.
            Assert.True(unit.data.HasVar("actions") && unit.data.HasVar(UnitStateDataVars.remainingAttacksCountKEY));

            // A profile replaces the data with its own copy; the awake data comes back after.
            var profile = ScriptableObject.CreateInstance<AIDataObjectSO>();
            profile.data.SetString("mood", "angry");
            unit.data.UpdateData(profile);
            Assert.Equal("angry", (string)moody.mood);
            unit.data.SetString("mood", "furious");
            Assert.Equal("angry", profile.data.GetString("mood"));
            unit.data.RestoreDataToAwakeState();
            Assert.Equal("grumpy", (string)moody.mood);
        }

        [Fact]
        public void TriggerPlaysACustomActionThatStopsTheUnitThinkingUntilItEnds()
        {
            var unit = BuildUnit();
            var custom = unit.GetComponent<UnitCustomAction>();
            Engine.Build(() =>
            {
                var zone = new GameObject("Vanish Zone");
                zone.transform.position = new Vector3(5, 0, 0);
                zone.AddComponent<BoxCollider>().isTrigger = true;
                var trigger = zone.AddComponent<TriggerUnitCustomAction>();
                trigger.aiControl = ScriptableObject.CreateInstance<Var_AIGeneralControlPair>();
                // The name matches the Vanish A animator state, which is tagged CustomAction.
                trigger.customActionsNames = new List<string> { "Vanish A" };
            });
            Engine.Run(0.1f);
            // Before the unit reaches the zone at x 5, it thinks as usual.
            Assert.True(unit.CanThink);

            unit.transform.position = new Vector3(5, 0, 0);
            // Once moved into the zone, the unit plays Vanish A within 0.25 s and does not think
            // while the action runs.
            Engine.Run(0.25f);
            Assert.Equal("Vanish A", Anim(unit));
            Assert.Equal(UnitCustomAction.State.IsRunning, custom.state);
            Assert.False(unit.CanThink);

            Engine.Run(0.5f);
            // After a further 0.5 s, the clip's length, the animator is back in Idle, the action
            // is over and thinking has resumed.
            Assert.Equal("Idle", Anim(unit));
            Assert.Equal(UnitCustomAction.State.IsOver, custom.state);
            Assert.True(unit.CanThink);
        }

        [Fact]
        public void ReactionsMoveIdleAndSwitchUnitsAndGiveThemBackTheirStates()
        {
            // A NavMeshAgent and an AgentMover give each unit a way to walk for the move
            // reactions.
            static void Walker(AIUnit u) { u.gameObject.AddComponent<NavMeshAgent>(); u.gameObject.AddComponent<AgentMover>(); }
            var a = BuildUnit(scene: Walker);
            var b = BuildUnit(scene: Walker);
            Transform spotA = null, spotB = null;
            ReactionCollection chain = null;
            Engine.Build(() =>
            {
                spotA = new GameObject("Spot A").transform;
                spotA.SetPositionAndRotation(new Vector3(3, 0, 0), Quaternion.Euler(0, 180, 0));
                spotB = new GameObject("Spot B").transform;
                spotB.position = new Vector3(0, 0, 3);
                var go = new GameObject("Cutscene");
                chain = go.AddComponent<ReactionCollection>();
                InteractionTests.Add<R_AIMove>(go, ("movementData", new List<R_AIMove.UnitToPosPair> {
                    new R_AIMove.UnitToPosPair { controller = a, moveTarget = spotA, faceFwdAfterMove = true },
                    new R_AIMove.UnitToPosPair { controller = b, moveTarget = spotB } }));
                InteractionTests.Add<R_AIIdle>(go, ("idlers", new List<R_AIIdle.UnitToIdleTimePair> { new(a, 0.5f), new(b, -1) }));
                // The state given is a's own reaction-controlled state, yet both units end up in a
                // state of that type.
                InteractionTests.Add<R_ChangeCharaState>(go, ("controllers", new UnitBody3D[] { a, b }),
                    ("state", a.GetState<AI_ReactionControlledState>()), ("transitionDelay", 0.3f));
                InteractionTests.Add<R_AIMove>(go, ("moveCommand", 0 /* its private MoveCommand.Paralell */), ("movementData", new List<R_AIMove.UnitToPosPair> {
                    new R_AIMove.UnitToPosPair { controller = a, moveTarget = spotB, stateOnDoneMoving = a.GetState<AIBehaviorsState>() },
                    new R_AIMove.UnitToPosPair { controller = b, moveTarget = spotA } }));
                InteractionTests.Add<R_AIControl>(go, ("units", new List<UnitBody> { a }), ("control", new AIGeneralControl { mode = AIGeneralControl.Mode.Activity }));
            });
            Engine.Run(0.1f);
            bool done = false;
            chain.PlayCollection(() => done = true);
            // Until steps 1/60 s at a time for at most 900 frames, 15 s, and then asserts the
            // condition, so a stuck chain fails instead of running on.
            void Until(System.Func<bool> met) { for (int i = 0; i < 900 && !met(); i++) Engine.Step(1 / 60f); Assert.True(met()); }
            bool Led(AIUnit u) => u.GetCurrStateObj is AI_ReactionControlledState;
            // Positions count as reached within 0.01 of the spot.
            bool At(AIUnit u, Transform spot) => Vector3.Distance(u.transform.position, spot.position) < 0.01f;

            // In sequence: b waits for a to arrive and turn; each gets its old state back.
            Engine.Run(1f);
            Assert.True(Led(a) && a.transform.position.x > 1);
            // While a walks, b waits at the origin in its own state.
            Assert.Equal(Vector3.zero, b.transform.position);
            Assert.IsType<AIBehaviorsState>(b.GetCurrStateObj);
            Until(() => b.transform.position != Vector3.zero);
            // faceFwdAfterMove turns a to spotA's 180-degree yaw, within 3 degrees, and a has its
            // behaviors state back.
            Assert.True(At(a, spotA) && Quaternion.Angle(a.transform.rotation, spotA.rotation) <= 3);
            Assert.IsType<AIBehaviorsState>(a.GetCurrStateObj);
            Assert.True(Led(b));

            // Idle: a is held for half a second, b (a negative time) is left alone.
            Until(() => Led(a));
            // By the time the idle reaction leads a, b is at spotB and already has its own state
            // back.
            Assert.True(At(b, spotB));
            Assert.IsType<AIBehaviorsState>(b.GetCurrStateObj);
            // At 0.45 s a is still held; by 0.55 s the half second is over and a is back in its
            // behaviors state.
            Engine.Run(0.45f);
            Assert.True(Led(a));
            Engine.Run(0.1f);
            Assert.IsType<AIBehaviorsState>(a.GetCurrStateObj);

            // The state change comes after its delay, to both.
            Engine.Run(0.2f);
            Assert.IsType<AIBehaviorsState>(b.GetCurrStateObj);
            Engine.Run(0.15f);
            Assert.True(Led(a) && Led(b));

            // In parallel both move at once; a ends in the state given, b in its own; then a stops thinking.
            Engine.Run(1f);
            // After 1 s both units have left their spots, so the two moves run together.
            Assert.False(At(a, spotA) || At(b, spotB));
            Until(() => done);
            Assert.True(At(a, spotB) && At(b, spotA));
            // a ends in the behaviors state named by stateOnDoneMoving, and b stays in the
            // reaction-controlled state it was in.
            Assert.IsType<AIBehaviorsState>(a.GetCurrStateObj);
            Assert.True(Led(b));
            // R_AIControl listed only a, so only a stops thinking.
            Assert.Equal((false, true), (a.CanThink, b.CanThink));
            Assert.Empty(Engine.Errors);
        }

        // ---------------- the rules the jobs rest on ----------------

        [Fact]
        public void ActionsAreChosenByTheCollectionsSelectionMethod()
        {
            // The weights are a 5, b 10, c 20, d 100 and e 0, for a total of 135.
            var col = new AIStateActionsCollection
            {
                actions = { new AIStateAction("a", 5), new AIStateAction("b", 10), new AIStateAction("c", 20), new AIStateAction("d", 100), new AIStateAction("e", 0) },
            };
            string Pick(AIStateActionsCollection.SelectionMethod method)
            {
                col.selectionMethod = method;
                return col.GetAction();
            }
            // Highest gives d at 100 and Lowest gives e at 0. c, at 20, is the weight nearest the
            // mean of 27, and b, at 10, is the median of 0, 5, 10, 20 and 100.
            Assert.Equal("d", Pick(AIStateActionsCollection.SelectionMethod.Highest));
            Assert.Equal("e", Pick(AIStateActionsCollection.SelectionMethod.Lowest));
            Assert.Equal("c", Pick(AIStateActionsCollection.SelectionMethod.Average));
            Assert.Equal("b", Pick(AIStateActionsCollection.SelectionMethod.Median));

            // The bands fit picks in proportion to weight: e, at 0, never comes up. d is expected
            // 100 of 135 times, about 0.74, and a 5 of 135, about 0.037, each within a band that
            // allows for chance over 2000 picks.
            var picks = Enumerable.Range(0, 2000).Select(_ => Pick(AIStateActionsCollection.SelectionMethod.RND)).ToList();
            Assert.DoesNotContain("e", picks);
            Assert.InRange(picks.Count(p => p == "d") / 2000f, 0.69f, 0.79f);
            Assert.InRange(picks.Count(p => p == "a") / 2000f, 0.02f, 0.06f);
        }

        [Fact]
        public void TheTransitionMapRemapsANamedStateForItsUsesWhileItsSourceLives()
        {
            var unit = BuildUnit();
            Engine.Run(0.1f);
            var sleep = unit.defStatesCol.SleepState.state;
            var awake = unit.GetState<AIBehaviorsState>();

            // The remap has one use: the next move to Sleep goes to Death instead, and the one
            // after that reaches Sleep itself.
            unit.GetTransitionsMap.AddTransition(sleep, unit.defStatesCol.DeathState.state, unit, 1);
            unit.TransitionToState(sleep);
            Assert.Equal("Death", State(unit));
            unit.TransitionToState(sleep);
            Assert.Equal("Sleep", State(unit));

            var cutscene = new GameObject("Cutscene").AddComponent<ActionsScheduler>();
            // A remap tied to the cutscene's scheduler holds only while that object exists.
            unit.GetTransitionsMap.AddTransition(awake, sleep, cutscene);
            unit.TransitionToState<AIBehaviorsState>();
            Assert.Equal("Sleep", State(unit));
            Object.Destroy(cutscene);
            // Object.Destroy takes effect at the end of the frame, so one step is needed before
            // the remap is gone.
            Engine.Step(1 / 60f);
            unit.TransitionToState<AIBehaviorsState>();
            Assert.Same(awake, unit.GetCurrStateObj);
        }

        [Fact]
        public void SleepingUnitsWakeByThemselvesAndTakeNoDamageWhileAsleepIfLimited()
        {
            var unit = BuildUnit(startSleeping: true, u =>
            {
                // autoWakeUp and the sleep damage limiter are both set by field name inside the
                // build.
                Engine.SetField(u, "autoWakeUp", true);
                Engine.SetField(u, "damageReciptionLimiters", new List<UnitBody3D.TakeDamageLimiters> { UnitBody3D.TakeDamageLimiters.LimitWhileSleeping });
            });
            Engine.Run(0.5f);
            Assert.False(unit.isAwake);
            // While it sleeps with LimitWhileSleeping, the unit refuses damage.
            Assert.False(unit.ExtCanTakeDamage());

            // Nothing calls WakeUp here: by 1.1 s the unit has woken by itself and takes damage
            // again.
            Engine.Run(0.6f);
            Assert.True(unit.isAwake);
            Assert.True(unit.ExtCanTakeDamage());

            // Still asleep while the Sleep-tagged clip plays, though told to wake.
            unit.SleepInstantly();
            Engine.Run(0.1f);
            unit.WakeUp();
            Assert.False(unit.isAwake);
            Engine.Step(1 / 60f);
            Assert.True(unit.isAwake);
        }

        [Fact]
        public void DeathAndHurtFollowHealthAndTheHurtRules()
        {
            var unit = BuildUnit();
            int hurts = 0;
            // Counts the hits that raise the no-kill damage contact event.
            unit.E_OnNoKillDamageContact += (_, _, _) => hurts++;
            Engine.Run(0.1f);

            Hit(unit, 1);
            Engine.Run(0.1f);
            Hit(unit, 1);
            // The second hit, 0.1 s into the first hurt, still takes a point, leaving 1, but
            // raises no second contact.
            Assert.Equal((1, 1f), (hurts, unit.GetCurrHealth()));

            Engine.Run(0.6f);
            unit.HurtBreaksCurrState = false;
            // With HurtBreaksCurrState off, a hit of 0 leaves the unit in its behaviors state and
            // adds no count.
            Hit(unit, 0);
            Assert.IsType<AIBehaviorsState>(unit.GetCurrStateObj);
            Assert.Equal(1, hurts);

            // Die sets the Death state and health 0 within the call, with no step.
            unit.Die();
            Assert.Equal("Death", State(unit));
            Assert.True(unit.isDead);
            Assert.Equal(0f, unit.GetCurrHealth());
        }

        [Fact]
        public void GeneralControlStopsThinkingOrSendsTheUnitToANamedState()
        {
            var unit = BuildUnit();
            Engine.Run(0.1f);
            // Each call builds a control with activity false and the given state name, and applies
            // it to the unit's GameObject.
            void Apply(AIGeneralControl.Mode mode, string state = "") =>
                new AIGeneralControl { mode = mode, activity = false, fullStateName = state }.ApplyWorkOn(unit.gameObject);

            // Activity with activity false, followed by DoNothing, leaves the unit not thinking.
            Apply(AIGeneralControl.Mode.Activity);
            Apply(AIGeneralControl.Mode.DoNothing);
            Assert.False(unit.CanThink);
            // State mode with an empty name turns thinking back on and sends the unit to its
            // behaviors state.
            Apply(AIGeneralControl.Mode.State);
            Assert.True(unit.CanThink);
            Assert.IsType<AIBehaviorsState>(unit.GetCurrStateObj);
            Apply(AIGeneralControl.Mode.Activity);
            // The name may be a state's own name or the full name of its type.
            Apply(AIGeneralControl.Mode.State, "Sleep");
            Assert.True(unit.CanThink);
            Assert.Equal("Sleep", State(unit));
            Apply(AIGeneralControl.Mode.State, typeof(AIBehaviorsState).FullName);
            Assert.IsType<AIBehaviorsState>(unit.GetCurrStateObj);
        }

        [Fact]
        public void DataVariablesKeepTheirTypeAndCollectingOverridesOnlyWhenForced()
        {
            var plain = new AIDataObjectPlain();
            plain.CreateBool("alert", true);
            Assert.True(plain.GetBool("alert", out bool alert) && alert);
            Assert.False(plain.GetInt("missing", out int missing));
            // A missing int reports false yet still writes 1 to its out value, so callers must go
            // by the returned result.
            Assert.Equal(1, missing);
            Assert.Equal(0f, (float)new AIVar { varType = (int)AIVar.AIVarType.Float }.GetDefVal());

            var unit = BuildUnit();
            Engine.Run(0.1f);
            var data = unit.data.data;
            // Unforced collection keeps the value already in the data; forced collection replaces
            // it with the state's definition, calm.
            unit.data.CollectVariables(ref data, false);
            Assert.Equal("grumpy", data.GetString("mood"));
            unit.data.CollectVariables(ref data, true);
            Assert.Equal("calm", data.GetString("mood"));
        }
        [Fact]
        public void AUnitHandsItsBodyToItsFighterSoRangesFollowTheBodysScale()
        {
            AIUnit unit = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Giant");
                go.AddComponent<GW_Health>();
                go.AddComponent<Fighter>();
                var model = new GameObject("Model");
                model.transform.SetParent(go.transform);
                model.transform.localScale = Vector3.one * 2;
                unit = go.AddComponent<AIUnit>();
                // actualBody points the unit at the scaled Model child rather than at its root,
                // which is at scale 1.
                Engine.SetField(unit, "actualBody", model.transform);
            });
            // (the attack's start 1 + the fighter's radius 0.5) times the body's scale 2
            Assert.Equal(3f, unit.GetAttackStartRange());
        }
    }

    /// <summary>A state with a definition of its own (the game's states define only their
    /// actions): its public definitions are the unit's data.</summary>
    public class MoodState : IdleOnlyState
    {
        /// <summary>
        /// It is assigned from a string literal, so AIVarStringDef converts from a string. Calm is
        /// what forced collection writes; otherwise the scene's grumpy wins.
        /// </summary>
        public AIVarStringDef mood = "calm";
    }
}
