using System.Collections.Generic;
using System.Linq;
using JG_Lib;
using JG_Lib.Interaction_System;
using JG_Lib.Saving;
using JG_Lib.Utility;
using Honor.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using WellaNor.Interaction_System;
using WellaNor.Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>The interaction system: objects built as a scene holds them.</summary>
    public class InteractionTests : EngineTest
    {
        // ---------------- scene helpers ----------------
        static GameObject Go(string name, GameObject parent = null, string tag = null)
        {
            var go = new GameObject(name);
            if (parent) go.transform.SetParent(parent.transform);
            if (tag != null) go.tag = tag;
            return go;
        }

        /// <summary>
        /// Fields are set by name after AddComponent, and each name must match a serialized field
        /// of the component.
        /// </summary>
        internal static T Add<T>(GameObject go, params (string name, object value)[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            foreach (var (name, value) in fields) Engine.SetField(c, name, value);
            return c;
        }

        /// <summary>A GameObject holding a ReactionCollection and, for each entry, a reaction.</summary>
        static ReactionCollection Chain(GameObject go, params System.Func<GameObject, Reaction>[] reactions)
        {
            var col = go.AddComponent<ReactionCollection>();
            // Reactions are added in the listed order, and the tests take that as the order they
            // run in.
            foreach (var r in reactions) r(go);
            return col;
        }

        static SpriteRenderer Lamp(string name = "Lamp") => Go(name).AddComponent<SpriteRenderer>();

        static R_SRColor Paint(GameObject go, SpriteRenderer sr, Color c, Reaction.WaitEndType wait = Reaction.WaitEndType.None, float duration = 0f) =>
            Add<R_SRColor>(go, ("sr", sr), ("c", c), ("waitEndType", wait), ("reactionDuration", duration));

        static R_Wait Pause(GameObject go, float seconds) => Add<R_Wait>(go, ("waitTime", seconds));

        static Condition Cond(int id, string description, bool satisfied) => new Condition(id, description, satisfied);

        /// <summary>Destroys every object, so the project's static registries (interactables,
        /// listeners, condition assets) hear OnDisable as they do when Unity leaves play mode.</summary>
        public override void Dispose()
        {
            // Inactive objects are included. Only roots are destroyed, which takes their children,
            // and the list is copied because destroying changes the scene.
            foreach (var t in Object.FindObjectsOfType<Transform>(true).Where(t => t && !t.parent).ToList())
                Object.DestroyImmediate(t.gameObject);
            // The list is copied first because it may change while its assets are destroyed.
            foreach (var g in GlobalLevelConditions.globalconds.ToList())
                Object.DestroyImmediate(g);
            base.Dispose();
        }

        // ---------------- job 1: interactables run chains of reactions ----------------
        [Fact]
        public void AnInteractableRunsItsReactionsInOrderWaitingAsEachSays()
        {
            SpriteRenderer lamp = null;
            Rigidbody crate = null;
            EInteractable gate = null;
            EInteractablesCaller caller = null;
            var finished = new List<Interactable>();
            Engine.Build(() =>
            {
                lamp = Lamp();
                crate = Go("Crate").AddComponent<Rigidbody>();
                var cutscene = Go("Gate Cutscene");
                var inner = Go("Inner", cutscene);
                var innerCol = Chain(inner,
                    g => Pause(g, 0.5f),
                    g => Add<R_SetRigidBodyMode>(g, ("bodies", new[] { crate }), ("isKinematic", true)));
                var col = Chain(cutscene,
                    g => Pause(g, 0.5f),
                    g => Paint(g, lamp, Color.red),
                    g => Add<R_PlayReactionCollection>(g, ("reactionCollectionToPlay", innerCol)),
                    g => Paint(g, lamp, Color.green, Reaction.WaitEndType.Time, 0.25f));
                gate = Add<EInteractable>(cutscene, ("eventToListenTo", "Open Gate"), ("reactionCollection", col));
                caller = Go("Events").AddComponent<EInteractablesCaller>();
            });
            // This is a static event, so the handler is removed in finally; otherwise it would
            // keep hearing other tests.
            Interactable.E_S_OnInteractableFinished += finished.Add;
            try
            {
                Engine.Step(1 / 60f);
                // The interactable listens to "Open Gate". The lower-case name still reaches it.
                caller.SpreadEvent("open gate");
                // The first 0.5 s pause runs to 0.5 s and the inner 0.5 s pause to about 1.0 s.
                // Green is then held 0.25 s, so the gate finishes after 1.25 s: not by 1.2 s, but
                // by 1.5 s.
                Engine.Run(0.3f);
                Assert.Equal(Color.white, lamp.color);
                Engine.Run(0.3f);
                Assert.Equal(Color.red, lamp.color);
                Assert.False(crate.isKinematic);
                Engine.Run(0.6f);
                Assert.True(crate.isKinematic);
                Assert.Equal(Color.green, lamp.color);
                Assert.Empty(finished);
                Engine.Run(0.3f);
                Assert.Equal(new Interactable[] { gate }, finished);
                Assert.Equal(1, gate.CurrInteractionsCount);
                Assert.Empty(Engine.Errors);
            }
            finally { Interactable.E_S_OnInteractableFinished -= finished.Add; }
        }

        // ---------------- job 2: conditions ----------------
        [Fact]
        public void ConditionsBranchAReactionAndComeBackFromASave()
        {
            var forest = ScriptableObject.CreateInstance<GlobalLevelConditions>();
            forest.name = "C_Forest";
            forest.conditions.AddRange(new[] { Cond(0, "HasKey", false), Cond(1, "MetOldMan", false) });
            // The asset is registered under the resource path Conditions/C_Forest.
            Engine.RegisterResource("Conditions/C_Forest", forest);
            SpriteRenderer lamp = null;
            Interactable gate = null;
            GameObject villager = null, holder = null;
            MasterConditionCollection master = null;
            var savables = new List<SceneSavable>();
            Engine.RegisterScene("Forest", () =>
            {
                lamp = Lamp();
                villager = Go("Villager");
                Add<InstanceConditionsSource>(villager, ("uniqueIdentifier", "v1"),
                    ("conditionsSource", new ConditionsSource { conditions = { Cond(0, "Talked", true) } }));
                holder = Go("Level Conditions");
                Add<GlobalLevelConditionsHolder>(holder, ("conditionsOfLevel", forest));
                // Both required conditions have id 0 but come from different sources: HasKey from
                // the level asset, Talked from the villager.
                master = Add<MasterConditionCollection>(Go("Gate Conditions"), ("globalConds", new[] { forest }),
                    ("instanceCondsObjs", new[] { villager }), ("requiredConditions", new[] { Cond(0, "HasKey", true), Cond(0, "Talked", true) }));
                var open = Chain(Go("Open"), g => Paint(g, lamp, Color.green));
                var locked = Chain(Go("Locked"), g => Paint(g, lamp, Color.red));
                var gateGo = Go("Gate");
                var col = Chain(gateGo, g => Add<R_ConditionalPlayCollection>(g, ("globalConds", forest),
                    ("conds", new[] { Cond(0, "HasKey", true) }), ("successCollection", open), ("failCollection", locked)));
                gate = Add<Interactable>(gateGo, ("reactionCollection", col));
                var saves = Go("Saves");
                // The two savables use different keys so that their saved data stays apart.
                savables.Add(Add<S_Conditions>(saves, ("key", new StringGuid { uniqueIdentifier = "LevelConditions" }),
                    ("instanceConds", new[] { villager })));
                savables.Add(Add<ConditionsSavable>(saves, ("key", new StringGuid { uniqueIdentifier = "Level Conditions" })));
            });
            Engine.LoadScene("Forest");
            Engine.Step(1 / 60f);

            gate.V_Interact(gate);
            Engine.Run(0.2f);
            // HasKey is still false, so the fail branch paints the lamp red.
            Assert.Equal(Color.red, lamp.color);
            Assert.False(master.IsCollectionSatisfied());

            // The key is found: set through the merged source, it reaches the level's asset.
            master.GetConditionsSource().ModifyCondition(Cond(0, "HasKey", true));
            Assert.True(forest.conditions[0].satisfied);
            Assert.True(master.IsCollectionSatisfied());
            var saver = new SimpleSaver("Slot_0", ScriptableObject.CreateInstance<SaveSystemPathFinderProfile>());
            saver.CollectAndWriteData(savables, true, null, "Gameplay");

            // Leaving the level resets its conditions; the villager forgets.
            holder.SetActive(false);
            villager.GetComponent<InstanceConditionsSource>().GetConditionsSource().ModifyCondition(Cond(0, "Talked", false));
            Assert.False(forest.conditions[0].satisfied);
            Assert.False(master.IsCollectionSatisfied());

            // Reading the save restores both the level's HasKey and the villager's Talked.
            saver.ReadAndSpreadData(savables, true, null, "Gameplay");
            Assert.True(master.IsCollectionSatisfied());
            gate.V_Interact(gate);
            Engine.Run(0.2f);
            Assert.Equal(Color.green, lamp.color);
            Assert.Empty(Engine.Errors);
        }

        // ---------------- job 3: events to interactables ----------------
        /// <summary>The player's side of InteractionsManager (the game's own one is not in src).</summary>
        class PlayerLock : InteractionsManager
        {
            public readonly List<bool> changes = new List<bool>();
            /// <summary>
            /// With no changes recorded yet, LastOrDefault gives false, meaning unlocked.
            /// </summary>
            public override bool IsLocked => changes.LastOrDefault();
            public override bool IsPlayerInCustomAction() => false;
            public override void SetLockState(bool toState) => changes.Add(toState);
            public override void LockPlayer() => SetLockState(true);
            public override void UnlockPlayer() => SetLockState(false);
            protected override void I_OnInteractableAdded(Interactable i) { }
            protected override void OnInteractableRemoved(Interactable i) { }
        }

        static InteractableListener Listener(string name, string eventName, List<string> heard)
        {
            var u = new UnityEvent();
            u.AddListener(() => heard.Add(name));
            return Add<InteractableListener>(Go(name), ("events", new List<InteractableListener.EventNameToUEvent>
                { new InteractableListener.EventNameToUEvent { e = eventName, u = u } }));
        }

        [Fact]
        public void AnEventReachesItsInteractableWhichSpeaksToListenersUnderThePlayersLock()
        {
            var heard = new List<string>();
            GameObject cutscene = null;
            PlayerLock playerLock = null;
            EInteractablesCaller caller = null;
            Engine.Build(() =>
            {
                Listener("Bell", "RingBell", heard);
                var muted = Listener("Muted Bell", "RingBell", heard);
                Listener("Lights", "LightsOn", heard);
                var lightSwitch = Go("Switch");
                Add<InteractableSpeaker>(lightSwitch, ("defEventName", "LightsOn"));
                cutscene = Go("Alarm Cutscene");
                var col = Chain(cutscene,
                    g => Add<R_SpeakToInteractables>(g, ("eToSend", "RingBell"), ("exclusions", new[] { muted })),
                    g => Add<R_SendMessage>(g, ("objs", new[] { lightSwitch }), ("messageToSend", "Speak")),
                    g => Pause(g, 0.5f));
                Add<EInteractable>(cutscene, ("eventToListenTo", "Alarm"), ("reactionCollection", col));
                // The cutscene is built inactive and only switched on just before the event.
                cutscene.SetActive(false);
                playerLock = Go("Player").AddComponent<PlayerLock>();
                caller = Go("Events").AddComponent<EInteractablesCaller>();
            });
            Engine.Step(1 / 60f);
            cutscene.SetActive(true);
            caller.SpreadEvent("Alarm");
            // The player is locked as soon as the event is spread, before any frame runs.
            Assert.True(playerLock.IsLocked);
            Engine.Run(0.1f);
            // Muted Bell is excluded. Lights hears LightsOn through the switch's Speak message.
            Assert.Equal(new[] { "Bell", "Lights" }, heard);
            Engine.Run(0.5f);
            // There is one lock, and one unlock once the 0.5 s pause ends.
            Assert.Equal(new[] { true, false }, playerLock.changes);
            Assert.Empty(Engine.Errors);
        }

        // ---------------- job 4: doors ----------------
        static DoorAnimState Reports(DoorState state)
        {
            var smb = ScriptableObject.CreateInstance<DoorAnimState>();
            // The state reports itself to the door while it plays, which is what currState reads.
            Engine.SetField(smb, "updateState", true);
            Engine.SetField(smb, "doorState", state);
            return smb;
        }

        static GameObject Walker(string name, string tag)
        {
            var go = Go(name, tag: tag);
            // The walkers start 10 m out, well outside the 2 m trigger.
            go.transform.position = new Vector3(10, 0, 0);
            go.AddComponent<SphereCollider>().radius = 0.5f;
            // Unity only sends trigger events when one side has a rigidbody, so a kinematic one is
            // added.
            go.AddComponent<Rigidbody>().isKinematic = true;
            return go;
        }

        [Fact]
        public void ACommandedDoorFinishesItsMotionAndThenOpensOnlyForWhomItInteractsWith()
        {
            DoorSwitch door = null;
            SpriteRenderer lamp = null;
            Interactable script = null;
            GameObject player = null, guard = null;
            Engine.Build(() =>
            {
                lamp = Lamp();
                var doorGo = Go("Door");
                var anim = doorGo.AddComponent<Animator>();
                anim.AddParameter("IsOpened", AnimatorControllerParameterType.Bool);
                anim.AddState("Closed", behaviours: Reports(DoorState.Closed));
                anim.AddState("Opening", 0.5f, loop: false);
                anim.AddState("Opened", behaviours: Reports(DoorState.Opened));
                anim.AddState("Closing", 0.5f, loop: false);
                anim.AddTransition("Closed", "Opening", "IsOpened");
                anim.AddTransition("Opening", "Opened");
                anim.AddTransition("Opened", "Closing", "!IsOpened");
                anim.AddTransition("Closing", "Closed");
                door = doorGo.AddComponent<DoorSwitch>();
                var triggerGo = Go("Door Trigger");
                var box = triggerGo.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(2, 2, 2);
                var trigger = Add<DoorInteractable>(triggerGo, ("door", door));
                player = Walker("Player", "Player");
                guard = Walker("Guard", "Enemy");
                var scriptGo = Go("Door Script");
                var col = Chain(scriptGo,
                    g => Add<R_CommandDoor>(g, ("doorToCommand", door), ("doorCommand", DoorCommand.Open)),
                    g => Paint(g, lamp, Color.green),
                    g => Add<R_CommandDoorInteractable>(g, ("doorInteractables", new[] { trigger })),
                    g => Add<R_CommandDoor>(g, ("doorToCommand", door), ("doorCommand", DoorCommand.Close)));
                script = Add<Interactable>(scriptGo, ("reactionCollection", col));
            });
            DoorState State() => (DoorState)Engine.GetField(door, "currState");
            Engine.Step(1 / 60f);
            script.V_Interact(script);
            // Opening takes 0.5 s and the open command waits for it. At 0.3 s the lamp is still
            // white; by 0.7 s it is green.
            Engine.Run(0.3f);
            Assert.Equal(Color.white, lamp.color);
            Engine.Run(0.4f);
            Assert.Equal(Color.green, lamp.color);
            Assert.Equal(DoorState.Opened, State());
            // The close command waits out the 0.5 s closing motion.
            Engine.Run(0.7f);
            Assert.Equal(DoorState.Closed, State());

            // Now the door is for the AIs only.
            player.transform.position = Vector3.zero;
            Engine.Run(1f);
            Assert.Equal(DoorState.Closed, State());
            guard.transform.position = Vector3.zero;
            Engine.Run(1f);
            Assert.Equal(DoorState.Opened, State());
            guard.transform.position = new Vector3(10, 0, 0);
            Engine.Run(1f);
            Assert.Equal(DoorState.Closed, State());
            Assert.Empty(Engine.Errors);
        }

        // ---------------- the rules the jobs rest on ----------------
        [Fact]
        public void SkippingACollectionDropsTimeWaitsAlsoNestedOnesButStillWaitsForWorkToBeDone()
        {
            SpriteRenderer lamp = null;
            ReactionCollection col = null;
            int done = 0;
            Engine.Build(() =>
            {
                lamp = Lamp();
                var inner = Chain(Go("Inner"), g => Paint(g, lamp, Color.blue, Reaction.WaitEndType.Time, 5f));
                col = Chain(Go("Cutscene"),
                    g => Paint(g, lamp, Color.red, Reaction.WaitEndType.Time, 5f),
                    g => Add<R_PlayReactionCollection>(g, ("reactionCollectionToPlay", inner)),
                    g => Pause(g, 0.5f),
                    g => Paint(g, lamp, Color.green));
            });
            Engine.Step(1 / 60f);
            col.PlayCollection(() => done++);
            Engine.Run(0.2f);
            Assert.Equal(Color.red, lamp.color);
            // Skipping drops both 5 s time waits, the inner collection's too. Blue shows by 0.3 s
            // and green by 0.7 s, and the callback runs once.
            col.SkipCollection();
            Engine.Run(0.3f);
            Assert.Equal(Color.blue, lamp.color);
            Engine.Run(0.4f);
            Assert.Equal(Color.green, lamp.color);
            Assert.Equal(1, done);
            Assert.False(col.IsRunning);
        }

        [Fact]
        public void ConditionCollectionsJoinTheirResultsWithAndOrAndLeaveOutWhatTheirSourceLacks()
        {
            InstanceConditionCollection talked = null, keyOrGhost = null;
            MultiConditionCollection both = null;
            ReactionCollection col = null;
            var fired = new List<string>();
            Engine.Build(() =>
            {
                var villager = Go("Villager");
                var source = Add<InstanceConditionsSource>(villager,
                    ("conditionsSource", new ConditionsSource { conditions = { Cond(0, "Talked", true), Cond(1, "HasKey", false) } }));
                talked = Add<InstanceConditionCollection>(villager, ("instanceConditionsSource", source),
                    ("requiredConditions", new[] { Cond(0, "Talked", true) }));
                keyOrGhost = Add<InstanceConditionCollection>(villager, ("instanceConditionsSource", source),
                    ("requiredConditions", new[] { Cond(1, "HasKey", true), Cond(2, "Ghost", true) }), ("testOperator", DecisionOperator.Or));
                both = Add<MultiConditionCollection>(villager, ("collections", new List<BaseConditionCollection> { talked, keyOrGhost }));
                UnityEvent Say(string what) { var u = new UnityEvent(); u.AddListener(() => fired.Add(what)); return u; }
                var conds = new[] { Cond(0, "Talked", true), Cond(1, "HasKey", true) };
                col = Chain(Go("Questions"),
                    g => Add<R_ConditionalPlayEvent>(g, ("instanceConditionsSource", source), ("conds", conds),
                        ("successEvent", Say("and: yes")), ("failEvent", Say("and: no"))),
                    g => Add<R_ConditionalPlayEvent>(g, ("instanceConditionsSource", source), ("conds", conds), ("op", DecisionOperator.Or),
                        ("successEvent", Say("or: yes")), ("failEvent", Say("or: no"))));
            });
            Assert.True(talked.IsCollectionSatisfied());
            Assert.False(keyOrGhost.IsCollectionSatisfied());
            Assert.False(both.IsCollectionSatisfied());
            Engine.SetField(both, "testOperator", DecisionOperator.Or);
            Assert.True(both.IsCollectionSatisfied());
            // An empty list of collections is never satisfied.
            Engine.SetField(both, "collections", new List<BaseConditionCollection>());
            Assert.False(both.IsCollectionSatisfied());

            Engine.Step(1 / 60f);
            col.PlayCollection();
            Engine.Run(0.1f);
            // The And fails on HasKey; the Or holds through Talked.
            Assert.Equal(new[] { "and: no", "or: yes" }, fired);
        }

        [Fact]
        public void AnIsInTriggerConditionHoldsWhileTheObjectsColliderIsInTheGroup()
        {
            GameObject ball = null;
            PC_IsInTrigger3D inArea = null;
            Engine.Build(() =>
            {
                var area = Go("Area");
                // Serialized field names are set directly, before the scene first runs.
                Add<BoxCollider>(area, ("m_IsTrigger", true), ("m_Size", new Vector3(2, 2, 2)));
                var zone = Add<TriggerDelegator>(area);
                var group = Add<TriggerDelegatorsGroup>(area, ("delegatorsGroup", new List<TriggerDelegator> { zone }));
                ball = Go("Ball");
                ball.transform.position = new Vector3(5, 0, 0);
                Add<SphereCollider>(ball);
                Add<Rigidbody>(ball, ("m_IsKinematic", true));
                inArea = Add<PC_IsInTrigger3D>(Go("Ball In Area"), ("group", group), ("objToTest", ball));
            });
            Engine.Run(0.1f);
            Assert.False(inArea.CurrentState);
            ball.transform.position = Vector3.zero;
            Engine.Run(0.1f);
            Assert.True(inArea.CurrentState);
        }

        [Fact]
        public void AnInteractableStartsOnlyWhenItMayAndItsRunsComeBackFromASave()
        {
            SpriteRenderer lamp = null;
            Interactable2D chest = null;
            S_Interactable runs = null;
            GameObject player = null;
            int paints = 0;
            Engine.Build(() =>
            {
                lamp = Lamp();
                var chestGo = Go("Chest");
                chestGo.AddComponent<BoxCollider2D>().isTrigger = true;
                var col = Chain(chestGo, g => Pause(g, 0.5f), g => Paint(g, lamp, Color.yellow));
                // It allows one interaction, so the second call below does not start it again.
                chest = Add<Interactable2D>(chestGo, ("reactionCollection", col), ("interactType", InteractType.Player), ("maxInteractionsCount", 1));
                runs = Add<S_Interactable>(chestGo, ("i", chest), ("key", new StringGuid { uniqueIdentifier = "Chest" }));
                player = Go("Player", tag: "Player");
                player.transform.position = new Vector3(5, 0, 0);
                player.AddComponent<BoxCollider2D>();
                player.AddComponent<Rigidbody2D>().gravityScale = 0f;
            });
            Interactable.E_S_BeforeInteractableStarted += Count;
            void Count(Interactable i) => paints++;
            try
            {
                Engine.Step(1 / 60f);
                player.transform.position = Vector3.zero;
                Engine.Run(0.1f);
                Assert.False(chest.CanInteract());
                chest.V_Interact(chest);
                Engine.Run(0.6f);
                Assert.Equal(Color.yellow, lamp.color);
                Assert.False(chest.CanInteract());
                chest.V_Interact(chest);
                Engine.Run(0.1f);
                // The counter hears only the one start.
                Assert.Equal(1, paints);

                var saver = new SimpleSaver("Slot_0", ScriptableObject.CreateInstance<SaveSystemPathFinderProfile>());
                saver.CollectAndWriteData(new List<SceneSavable> { runs }, true, null, "Gameplay");
                // Clearing the count makes it interactable again until the save is read back.
                chest.CurrInteractionsCount = 0;
                Assert.True(chest.CanInteract());
                saver.ReadAndSpreadData(new List<SceneSavable> { runs }, true, null, "Gameplay");
                Assert.False(chest.CanInteract());
                Assert.True(runs.HasRanInPast);
            }
            finally { Interactable.E_S_BeforeInteractableStarted -= Count; }
        }

        [Fact]
        public void InteractablesStartAtTheSceneStartOnLoadedDataThroughAnotherAndFromASpawnedBranch()
        {
            var painted = new List<string>();
            var loaded = ScriptableObject.CreateInstance<JG_GameEventGenericData>();
            GameObject level = null, onLoad = null, gatePrefab = null;
            IntermediateInteractable forward = null;
            ReactionCollectionPlayer player = null;
            Engine.Build(() =>
            {
                Interactable Scripted(GameObject go, string what)
                {
                    var col = Chain(go, g => Pause(g, 0.2f), g => Add<R_SendMessage>(g, ("objs", new[] { go }), ("messageToSend", "Speak"),
                        ("messageOptions", SendMessageOptions.DontRequireReceiver)));
                    Add<InteractableSpeaker>(go, ("defEventName", what));
                    // Each listener is named after the event it hears, so painted records the
                    // event names in order.
                    Listener(what, what, painted);
                    return Add<Interactable>(go, ("reactionCollection", col));
                }
                var intro = Go("Intro");
                Scripted(intro, "intro");
                Add<StartInteractableCaller>(intro, ("startMode", StartInteractableCaller.StartMode.Interact));

                level = Go("Level");
                onLoad = Go("On Load", level);
                var col2 = Chain(onLoad, g => Pause(g, 0.2f));
                Add<InteractableOnDataLoaded>(onLoad, ("onRecoveredData", loaded), ("reactionCollection", col2));

                forward = Add<IntermediateInteractable>(Go("Forward"), ("interactableToPlay", Scripted(Go("Target"), "forwarded")));

                var fanfares = Go("Fanfares");
                Scripted(Go("Fanfare", fanfares), "fanfare");
                player = fanfares.AddComponent<ReactionCollectionPlayer>();

                gatePrefab = Engine.CreatePrefab("Gate");
                var open = Scripted(Go("Open", gatePrefab), "open");
                var shut = Scripted(Go("Shut", gatePrefab), "shut");
                // With no conditions set, the success branch, open, is the one that plays.
                Chain(gatePrefab, g => Add<R_ConditionalPlayInteractable>(g, ("successInteractable", open), ("failInteractable", shut)));
            });
            // It is kept inactive so that it only starts on the loaded-data event.
            onLoad.SetActive(false);
            Engine.Step(1 / 60f);
            Engine.Run(0.3f);
            Assert.Equal(new[] { "intro" }, painted);

            loaded.Raise(new Dictionary<string, object>());
            // While its 0.2 s chain runs it has no parent; once done it is back under Level.
            Assert.Null(onLoad.transform.parent);
            Engine.Run(0.3f);
            Assert.Same(level.transform, onLoad.transform.parent);

            forward.StartCoroutine(forward.Interact(null));
            player.PlayReactionCollectionByName("Fanfare");
            Object.Instantiate(gatePrefab).GetComponent<ReactionCollection>().PlayCollection();
            Engine.Run(0.5f);
            Assert.Equal(new[] { "intro", "forwarded", "fanfare", "open" }, painted);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ReactionsWaitedOnTillDoneSayWhenTheyAreDoneSoTheChainGoesOn()
        {
            int done = 0, builds = 0;
            Light fire = null;
            ReactionCollection col = null;
            Engine.RegisterScene("Camp", () =>
            {
                builds++;
                fire = Go("Fire").AddComponent<Light>();
                col = Chain(Go("Chain"),
                    g => Add<R_WaitRND>(g, ("w", new MinMaxRange(0, 1, 0.2f, 0.3f))),
                    g => Add<R_SetBehaviorsActivity>(g, ("behaviors", new Behaviour[] { fire }), ("waitEndType", Reaction.WaitEndType.TillDone)),
                    g => Add<R_PlayTimeLine>(g, ("command", R_PlayTimeLine.Command.Stop)),
                    g => Add<R_ReloadScene>(g));
            });
            Engine.LoadScene("Camp");
            Engine.Step(1 / 60f);
            var firstFire = fire;
            col.PlayCollection(() => done++);
            Engine.Run(0.5f);
            Assert.False(firstFire.enabled);
            Assert.Equal(1, done);
            Assert.Equal(2, builds);
            Assert.Empty(Engine.Errors);
        }
    }
}
