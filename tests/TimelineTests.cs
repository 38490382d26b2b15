/*
 * Builds small scenes of GameObjects, a TimelineAsset with custom tracks and clips, and a
 * PlayableDirector bound to scene objects. It then steps the engine at 1/60 s and checks the
 * director's state and time and the side effects on scene objects. Helpers create GameObjects, add
 * components with serialized fields set by name, and make clips whose behaviour is filled in
 * before the director exists. Each test builds inside Engine.Build, steps one frame so the scene
 * starts, then calls Play or runs a ReactionCollection and advances with Engine.Run. Conditions,
 * reaction chains and input axes are changed between runs to open pauses and loop-backs.
 */
using System.Collections.Generic;
using JG_Lib;
using JG_Lib.Interaction_System;
using JG_Lib.Timelines;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using WellaNor.Interaction_System;
using Xunit;

namespace Game.Tests
{
    /// <summary>The timeline extensions: directors, timelines and the objects their tracks
    /// are bound to, built as a scene holds them. Frames are 1/60 s; short clips sit around a frame's
    /// time so the playhead lands in them once.</summary>
    public class TimelineTests : EngineTest
    {
        // ---------------- scene helpers ----------------
        static GameObject Go(string name, GameObject parent = null)
        {
            // The GameObject starts at the scene root.
            var go = new GameObject(name);
            // Unity's bool conversion on the parent means a null or destroyed parent leaves the
            // object at the root.
            if (parent) go.transform.SetParent(parent.transform);
            return go;
        }

        static T Add<T>(GameObject go, params (string name, object value)[] fields) where T : Component
        {
            // The component is added first, and the listed serialized fields are then set on it by
            // name, in the order given.
            var c = go.AddComponent<T>();
            foreach (var (name, value) in fields) Engine.SetField(c, name, value);
            // The component is returned so callers can keep a reference or pass it into other
            // helpers.
            return c;
        }

        /// <summary>A director on "Cutscene" holding the timeline; it stops at the end (wrap None).</summary>
        static PlayableDirector Director(TimelineAsset timeline) =>
            Add<PlayableDirector>(Go("Cutscene"), ("m_asset", timeline), ("m_wrapMode", DirectorWrapMode.None));

        /// <summary>A clip of T on the track, its serialized behaviour (the field named behaviourField) set.</summary>
        static TimelineClip Clip<T>(TrackAsset track, double start, double duration, string behaviourField, object behaviour)
            where T : PlayableAsset
        {
            // CreateClip makes a new T as clip.asset on this track.
            var clip = track.CreateClip<T>();
            // start and duration are timeline seconds. A clip from 0.995 lasting 0.01 covers 0.995
            // to 1.005 s, so one 1/60 s frame lands inside it.
            clip.start = start;
            clip.duration = duration;
            // The behaviour is set on the clip asset before any director is made, so the graph
            // built on Play sees it.
            Engine.SetField(clip.asset, behaviourField, behaviour);
            return clip;
        }

        static CallEventBehavior CallEvent(string[] messages, CallEventBehavior.SendMode mode, bool onExit = false, Object[] extra = null)
        {
            // messages are the names sent, sendMode picks the route (the tests use Reciever and
            // Both), and callOnExit moves the send to the clip's end.
            var b = new CallEventBehavior();
            Engine.SetField(b, "messages", messages);
            Engine.SetField(b, "sendMode", mode);
            Engine.SetField(b, "callOnExit", onExit);
            // When no extra data is given, an empty array is stored, so the field is never null.
            Engine.SetField(b, "extraData", extra ?? new Object[0]);
            return b;
        }

        static TimeLineEventsReciever Reciever(GameObject go, string eventName, List<string> heard)
        {
            // The listener records eventName in heard, so tests read the order and count of
            // received events from that list.
            var e = new UnityEvent();
            e.AddListener(() => heard.Add(eventName));
            // Gives the receiver one mapping, from eventName to that UnityEvent.
            return Add<TimeLineEventsReciever>(go, ("calls", new List<TimeLineEventsReciever.EventToFunc>
                { new TimeLineEventsReciever.EventToFunc { e = e, eName = eventName } }));
        }

        /// <summary>A scene's script answering the Unity message "OnLight".</summary>
        class Lamp : MonoBehaviour
        {
            public readonly List<int> lit = new List<int>();
            /// <summary>
            /// Records the length of the data array received. The first test expects a single entry
            /// of 1, the stage passed as extra data.
            /// </summary>
            void OnLight(Object[] data) => lit.Add(data.Length);
        }

        /// <summary>
        /// A new SpriteRenderer's colour is white, which the tests use as the untouched state
        /// before a reaction paints it.
        /// </summary>
        static SpriteRenderer Sprite(string name) => Go(name).AddComponent<SpriteRenderer>();

        static ReactionCollection Chain(string name, params System.Func<GameObject, Reaction>[] reactions)
        {
            // Every reaction of the chain lives on this one GameObject, next to the collection.
            var go = Go(name);
            var col = go.AddComponent<ReactionCollection>();
            // Each factory adds its reaction component to go, in the order listed. The returned
            // Reaction is not kept.
            foreach (var r in reactions) r(go);
            return col;
        }

        /// <summary>
        /// A colour-setting reaction. Tests put it last in a chain, so the colour change shows the
        /// chain got past the reactions before it.
        /// </summary>
        static R_SRColor Paint(GameObject go, SpriteRenderer sr, Color c) => Add<R_SRColor>(go, ("sr", sr), ("c", c));

        static void Press(KeyCode key)
        {
            // A full press takes two frames: one frame with the key down and one with it up, so
            // the down and the up are each seen once.
            Engine.SetKey(key, true);
            Engine.Step(1 / 60f);
            Engine.SetKey(key, false);
            Engine.Step(1 / 60f);
        }

        // ---------------- job 1: CallEvent ----------------
        [Fact]
        public void CallEventClipsSendTheirMessagesOnceOnEnterOrOnExit()
        {
            // Each received receiver event is appended here by name.
            var heard = new List<string>();
            PlayableDirector director = null;
            Lamp lamp = null;
            Engine.Build(() =>
            {
                var stage = Go("Stage");
                Reciever(Go("Door", stage), "Open Door", heard);
                lamp = Go("Lamp", stage).AddComponent<Lamp>();
                var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
                var events = timeline.CreateTrack<CallEventTrack>("Events");
                // This clip spans 0.5 to 1.0 s and sends "opendoor" to receivers only. The test
                // expects the Door's "Open Door" mapping to fire from it.
                Clip<CallEventClip>(events, 0.5, 0.5, "callEventData", CallEvent(new[] { "opendoor" }, CallEventBehavior.SendMode.Reciever));
                // This clip spans 1.5 to 2.0 s and sends "OnLight" both ways, only on exit, with
                // the stage as its one extra object.
                Clip<CallEventClip>(events, 1.5, 0.5, "callEventData",
                    CallEvent(new[] { "OnLight" }, CallEventBehavior.SendMode.Both, true, new Object[] { stage }));
                director = Director(timeline);
                // The events track is bound to Stage, whose children are the Door and the Lamp
                // that the clips are expected to reach.
                director.SetGenericBinding(events, stage);
            });
            // One frame before Play lets the built scene start before the timeline runs.
            Engine.Step(1 / 60f);
            director.Play();
            // At about 0.45 s, the playhead has not reached the first clip at 0.5 s.
            Engine.Run(0.45f);
            Assert.Empty(heard);
            // At about 0.75 s, the playhead is inside the first clip, which has sent its message
            // on enter, exactly once.
            Engine.Run(0.3f);
            Assert.Equal(new[] { "Open Door" }, heard);
            // At about 1.65 s, the playhead is inside the second clip, whose exit-only send has
            // not fired yet.
            Engine.Run(0.9f);
            Assert.Empty(lamp.lit);
            // At about 2.15 s, the playhead has passed 2.0 s. The exit send fired once with one
            // extra object, and the Door heard nothing more.
            Engine.Run(0.5f);
            Assert.Equal(new[] { 1 }, lamp.lit);
            Assert.Equal(new[] { "Open Door" }, heard);
            // With wrap mode None, the director stops at the timeline's end and its graph is no
            // longer valid.
            Assert.False(director.playableGraph.IsValid());
            Assert.Empty(Engine.Errors);
        }

        // ---------------- job 2: TimeMachine ----------------
        static TimeMachineBehavior Machine(TimeMachineBehavior.Command command, string conditionals = null,
            TimeMachineBehavior.PlayPoint point = TimeMachineBehavior.PlayPoint.Enter, string marker = "", float time = 0) =>
            new TimeMachineBehavior
            {
                command = command, conditionalsGOName = conditionals, playPoint = point, markerToGoTo = marker, timeToGoTo = time,
                playMode = conditionals == null ? TimeMachineBehavior.PlayMode.PlayCommandOnSatisfied : TimeMachineBehavior.PlayMode.PlayCommandOnNotSatisfied,
            };

        static TimelineClip MachineClip(TrackAsset track, double start, double duration, string label, TimeMachineBehavior b)
        {
            // The label lets MoveToMarker commands find the clip. "Loop" at 0 s is the target of
            // the loop-back in the next test.
            var clip = Clip<TimeMachineClip>(track, start, duration, "behavior", b);
            ((TimeMachineClip)clip.asset).markerLabel = label;
            return clip;
        }

        [Fact]
        public void TheTimeMachinePausesAndLoopsBackToAMarkerUntilItsConditionsHold()
        {
            PlayableDirector director = null;
            InstanceConditionsSource chest = null;
            SpriteRenderer hint = null;
            // Counts director.stopped events, so the test can tell that the director stopped once
            // instead of looping for ever.
            int stops = 0;
            Engine.Build(() =>
            {
                // Each test that expects a pause first adds one JG_TimelinesPauser to the scene.
                Go("Timelines").AddComponent<JG_TimelinesPauser>();
                hint = Sprite("Hint");
                chest = Add<InstanceConditionsSource>(Go("Chest"),
                    ("conditionsSource", new ConditionsSource { conditions = { new Condition(0, "Opened", false) } }));
                var opened = Add<InstanceConditionCollection>(chest.gameObject, ("instanceConditionsSource", chest),
                    ("requiredConditions", new[] { new Condition(0, "Opened", true) }));
                // After its 0.5 s R_Wait, the chain paints the hint yellow, so the colour shows
                // when the chain has finished.
                var showHint = Chain("Show Hint", g => Add<R_Wait>(g, ("waitTime", 0.5f)), g => Paint(g, hint, Color.yellow));
                var logic = Go("Cutscene Logic");
                // The test expects the Pause bound to "Wait A Moment" to still hold 2.8 s after it
                // began, and to have ended 0.3 s later.
                Go("Wait A Moment", logic).AddComponent<CleanTimeMachineCondsCollection>();
                // The child's name is what the "Back" clip gives as its conditionals. That
                // collection also waits for the Show Hint chain.
                Add<TimeMachineCondsCollection>(Go("Chest Opened", logic),
                    ("condsCollections", new List<BaseConditionCollection> { opened }), ("reactionColToWaitFor", showHint));

                var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
                var machine = timeline.CreateTrack<TimeMachineTrack>("Time Machine");
                // "Loop" runs no command. It only marks time 0 as the place "Back" jumps to.
                MachineClip(machine, 0, 0.5, "Loop", Machine(TimeMachineBehavior.Command.None));
                // Because a conditionals name is given, Machine picks PlayCommandOnNotSatisfied,
                // so this Pause near 1.0 s applies while "Wait A Moment" is not satisfied.
                MachineClip(machine, 0.995, 0.01, "Wait", Machine(TimeMachineBehavior.Command.Pause, "Wait A Moment"));
                // "Back" acts on exit at 2.5 s, and only while "Chest Opened" is unsatisfied,
                // moving the playhead to the "Loop" marker.
                MachineClip(machine, 2, 0.5, "Back", Machine(TimeMachineBehavior.Command.MoveToMarker, "Chest Opened",
                    TimeMachineBehavior.PlayPoint.Exit, "Loop"));
                // "End" stretches the timeline to 3.0 s, which is where the director stops with
                // wrap None.
                MachineClip(machine, 2.9, 0.1, "End", Machine(TimeMachineBehavior.Command.None));
                director = Director(timeline);
                // The track is bound to the logic object, whose named children hold the conditions
                // the clips refer to.
                director.SetGenericBinding(machine, logic);
                director.stopped += d => stops++;
            });
            Engine.Step(1 / 60f);
            director.Play();
            // About 1.1 s after Play, the playhead sits paused inside "Wait", near 1.0 s.
            Engine.Run(1.1f);
            Assert.Equal(PlayState.Paused, director.state);
            Assert.InRange(director.time, 0.99, 1.01);
            Engine.Run(2.8f);
            Assert.Equal(PlayState.Paused, director.state);
            Engine.Run(0.3f);
            // Playing again after the pause, the playhead runs on from about 1.0 s towards "Back".
            Assert.Equal(PlayState.Playing, director.state);
            // Leaving "Back" with the chest shut: the hint plays and the playhead goes back to "Loop".
            Engine.Run(1.5f);
            // About 1.5 s after resuming, the playhead has left "Back" and restarted near 0. The
            // hint is still white because the chain's 0.5 s wait is running.
            Assert.InRange(director.time, 0, 0.2);
            Assert.Equal(Color.white, hint.color);
            Engine.Run(0.5f);
            // The Show Hint chain has finished its wait and painted the hint.
            Assert.Equal(Color.yellow, hint.color);

            // "Opened" is now true, so "Chest Opened" is satisfied and the next pass leaves "Back"
            // without jumping. The 6 s run covers that pass, including any hold at "Wait", and the
            // director stops exactly once.
            chest.GetConditionsSource().ModifyCondition(new Condition(0, "Opened", true));
            Engine.Run(6f);
            Assert.Equal(1, stops);
            Assert.Empty(Engine.Errors);
        }

        // ---------------- job 3: WaitForInput ----------------
        static WaitForInputBehavior WaitFor(string button, bool onEnter) =>
            new WaitForInputBehavior { inputToWaitFor = new GW_CrossInput(button), playOnEnter = onEnter };

        [Fact]
        public void WaitForInputClipsPauseTheTimelineUntilTheirButtonIsReleased()
        {
            PlayableDirector director = null;
            Engine.Build(() =>
            {
                Go("Timelines").AddComponent<JG_TimelinesPauser>();
                var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
                var wait = timeline.CreateTrack<WaitForInputTrack>("Wait");
                // An enter-mode clip near 0.5 s. It pauses on entry until Submit is pressed and
                // then released.
                Clip<WaitForInputClip>(wait, 0.495, 0.01, "behavior", WaitFor("Submit", true));
                // With playOnEnter false, the hold comes at 1.5 s, the clip's end, and waits on
                // Cancel.
                Clip<WaitForInputClip>(wait, 1, 0.5, "behavior", WaitFor("Cancel", false));
                // A second Submit wait near 2.0 s shows that the timeline pauses again after the
                // Cancel release.
                Clip<WaitForInputClip>(wait, 1.995, 0.01, "behavior", WaitFor("Submit", true));
                director = Director(timeline);
            });
            Engine.Step(1 / 60f);
            director.Play();
            Engine.Run(0.6f);
            Assert.Equal(PlayState.Paused, director.state);
            Assert.InRange(director.time, 0.49, 0.51);
            // Holding Submit is not enough. The pause lasts until the axis drops back to 0.
            Engine.SetAxis("Submit", 1);
            Engine.Run(0.2f);
            Assert.Equal(PlayState.Paused, director.state);
            Engine.SetAxis("Submit", 0);
            Engine.Run(0.5f);
            // Once Submit is released, the director is playing again within 0.5 s.
            Assert.Equal(PlayState.Playing, director.state);
            // The exit-mode clip holds the playhead where it leaves the clip, and only Cancel frees it.
            Engine.Run(0.5f);
            Assert.Equal(PlayState.Paused, director.state);
            // The playhead stopped at the exit-mode clip's end, 1.5 s, give or take a frame.
            Assert.InRange(director.time, 1.49, 1.52);
            // A Submit press here must not free the exit-mode pause.
            Engine.SetAxis("Submit", 1);
            Engine.Step(1 / 60f);
            Engine.SetAxis("Submit", 0);
            Engine.SetAxis("Cancel", 1);
            Engine.Run(0.2f);
            // While Cancel is held, time has not moved.
            Assert.InRange(director.time, 1.49, 1.52);
            Engine.SetAxis("Cancel", 0);
            // Releasing Cancel lets the playhead run about 0.5 s, to the Submit clip near 2.0 s,
            // where it pauses again.
            Engine.Run(0.6f);
            Assert.InRange(director.time, 1.99, 2.01);
            Assert.Equal(PlayState.Paused, director.state);
            Assert.Empty(Engine.Errors);
        }

        // ---------------- job 4: R_PlayTimeLine, R_WaitForTimeLine, TimelineTester ----------------
        /// <summary>The animation track a cutscene drives the player with (its clips are the animator's part).</summary>
        class AnimationTrack : TrackAsset { }

        [Fact]
        public void ReactionsPlayACutsceneOnThePlayerAndWaitForItsEndSpeedingUpOnSkip()
        {
            PlayableDirector director = null;
            TrackAsset playerTrack = null;
            Animator model = null;
            SpriteRenderer lamp = null;
            ReactionCollection intro = null, after = null;
            var heard = new List<string>();
            Engine.Build(() =>
            {
                var player = Go("Player");
                // The Player object, tagged Player, with an Animator on its child Model, is what
                // the test expects the player track to be bound to.
                player.tag = "Player";
                model = Go("Model", player).AddComponent<Animator>();
                lamp = Sprite("Lamp");
                var stage = Go("Stage");
                Reciever(stage, "Cutscene Over", heard);
                var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
                // The player track has no clips. It exists only to be bound.
                playerTrack = timeline.CreateTrack<AnimationTrack>("Player Anim");
                var events = timeline.CreateTrack<CallEventTrack>("Events");
                // One clip covers the whole 0 to 2 s timeline and sends "Cutscene Over" on exit,
                // so that event marks the cutscene's end.
                Clip<CallEventClip>(events, 0, 2, "callEventData", CallEvent(new[] { "Cutscene Over" }, CallEventBehavior.SendMode.Reciever, true));
                director = Director(timeline);
                director.SetGenericBinding(events, stage);
                // The TimelineTester on the director's object answers the M and N keys used below.
                Add<TimelineTester>(director.gameObject, ("timeline", director));
                // Intro plays the director, then paints the lamp green. After waits for the
                // director to end, then paints the lamp red.
                intro = Chain("Intro", g => Add<R_PlayTimeLine>(g, ("timeLine", director)), g => Paint(g, lamp, Color.green));
                after = Chain("After", g => Add<R_WaitForTimeLine>(g, ("timeLine", director)), g => Paint(g, lamp, Color.red));
            });
            Engine.Step(1 / 60f);
            intro.PlayCollection();
            Engine.Run(1f);
            // One second in, the player track is bound to the Model's Animator, and the 2 s
            // cutscene is still playing.
            Assert.Same(model, director.GetGenericBinding(playerTrack));
            Assert.Equal(PlayState.Playing, director.state);
            // Skipping at about 1 s: 0.4 s later the cutscene has already ended and fired its exit
            // event, so the skip sped it up, and the chain still reached its green paint.
            intro.SkipCollection();
            Engine.Run(0.4f);
            Assert.Equal(new[] { "Cutscene Over" }, heard);
            Assert.Equal(Color.green, lamp.color);

            // The tester: M plays the timeline, N speeds it up; the waiting chain ends with it.
            Press(KeyCode.M);
            // M restarted the timeline. After waits on it, so the lamp stays green while it plays.
            after.PlayCollection();
            Engine.Run(0.5f);
            Assert.Equal(Color.green, lamp.color);
            // N speeds the timeline up, so about 1 s after M it has ended, with the second
            // "Cutscene Over", and After has painted the lamp red.
            Press(KeyCode.N);
            Engine.Run(0.45f);
            Assert.Equal(Color.red, lamp.color);
            Assert.Equal(2, heard.Count);
            Assert.Empty(Engine.Errors);
        }
    
        // ---------------- the rules the jobs rest on ----------------
        [Fact]
        public void TimeMachineCommandsFollowTheirModeAndDefaultAndAnUnknownMarkerLeavesThePlayhead()
        {
            PlayableDirector director = null;
            int stops = 0;
            Engine.Build(() =>
            {
                var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
                var machine = timeline.CreateTrack<TimeMachineTrack>("Time Machine");
                // No conditionals named: the default (satisfied) lets the jump play.
                MachineClip(machine, 0.495, 0.01, "Skip", Machine(TimeMachineBehavior.Command.MoveToTime, time: 1.5f));
                // No clip is labelled "Nowhere", so this jump leaves the playhead running on from
                // where it is.
                MachineClip(machine, 1.495, 0.01, "Lost", Machine(TimeMachineBehavior.Command.MoveToMarker, marker: "Nowhere"));
                // Its conditionals are not under the binding: the default, unsatisfied here, holds the jump back.
                var back = Machine(TimeMachineBehavior.Command.MoveToTime, "Missing");
                // With defaultSatisfaction false and PlayCommandOnSatisfied, the missing "Missing"
                // conditionals count as unsatisfied. The MoveToTime, to the helper's default time
                // of 0, does not run.
                back.defaultSatisfaction = false;
                back.playMode = TimeMachineBehavior.PlayMode.PlayCommandOnSatisfied;
                MachineClip(machine, 1.995, 0.01, "Back", back);
                // "End" puts the timeline's end at 2.5 s.
                MachineClip(machine, 2.4, 0.1, "End", Machine(TimeMachineBehavior.Command.None));
                director = Director(timeline);
                director.SetGenericBinding(machine, Go("Cutscene Logic"));
                director.stopped += d => stops++;
            });
            Engine.Step(1 / 60f);
            director.Play();
            Engine.Run(0.6f);
            // Jumped to 1.5 s at about 0.5 s, then played about 0.1 s more.
            Assert.InRange(director.time, 1.55, 1.65);
            Engine.Run(1f);
            // One stop within a further second: the playhead passed "Back" without jumping and
            // reached the end at 2.5 s.
            Assert.Equal(1, stops);
        }

        [Fact]
        public void APauseWaitsForItsReactionCollectionAndConditionsWhateverTheInput()
        {
            PlayableDirector director = null;
            InstanceConditionsSource villager = null;
            SpriteRenderer lamp = null;
            Engine.Build(() =>
            {
                Go("Timelines").AddComponent<JG_TimelinesPauser>();
                lamp = Sprite("Lamp");
                villager = Add<InstanceConditionsSource>(Go("Villager"), ("conditionsSource",
                    new ConditionsSource { conditions = { new Condition(0, "Talked", false), new Condition(1, "Paid", false) } }));
                var talked = Add<InstanceConditionCollection>(villager.gameObject, ("instanceConditionsSource", villager),
                    ("requiredConditions", new[] { new Condition(0, "Talked", true) }));
                var paid = Add<InstanceConditionCollection>(villager.gameObject, ("instanceConditionsSource", villager),
                    ("requiredConditions", new[] { new Condition(1, "Paid", true) }));
                var talk = Chain("Talk", g => Add<R_Wait>(g, ("waitTime", 0.5f)), g => Paint(g, lamp, Color.blue));
                var logic = Go("Cutscene Logic");
                // Under DecisionOperator.Or, either collection satisfies "Deal", and the pause
                // also waits for the Talk chain.
                Add<TimeMachineCondsCollection>(Go("Deal", logic), ("condsCollections", new List<BaseConditionCollection> { talked, paid }),
                    ("reactionColToWaitFor", talk), ("condsCollectionsOperator", DecisionOperator.Or));
                var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
                var machine = timeline.CreateTrack<TimeMachineTrack>("Time Machine");
                // A Pause near 0.5 s bound to "Deal". Since conditionals are named, it applies
                // while "Deal" is unsatisfied.
                MachineClip(machine, 0.495, 0.01, "Deal", Machine(TimeMachineBehavior.Command.Pause, "Deal"));
                MachineClip(machine, 0.9, 0.1, "End", Machine(TimeMachineBehavior.Command.None));
                director = Director(timeline);
                director.SetGenericBinding(machine, logic);
            });
            Engine.Step(1 / 60f);
            director.Play();
            Engine.Run(0.6f);
            // Only "Paid" becomes true, which is enough under Or.
            villager.GetConditionsSource().ModifyCondition(new Condition(1, "Paid", true));
            // An Interact press does not end the pause. It still holds 0.2 s later, and the lamp
            // is still white because Talk's wait has not finished.
            Engine.SetAxis("Interact", 1);
            Engine.Step(1 / 60f);
            Engine.SetAxis("Interact", 0);
            Engine.Run(0.2f);
            Assert.Equal(PlayState.Paused, director.state);
            Assert.Equal(Color.white, lamp.color);
            Engine.Run(0.4f);
            // Once Talk has painted the lamp blue, the pause ends and play resumes.
            Assert.Equal(Color.blue, lamp.color);
            Assert.Equal(PlayState.Playing, director.state);
        }

        [Fact]
        public void APausingClipLetsThePlayheadOnOnceResumedAndPausesAgainWhenEnteredAgain()
        {
            PlayableDirector director = null;
            SpriteRenderer lamp = null;
            Engine.Build(() =>
            {
                Go("Timelines").AddComponent<JG_TimelinesPauser>();
                lamp = Sprite("Lamp");
                var talk = Chain("Talk", g => Add<R_Wait>(g, ("waitTime", 0.3f)), g => Paint(g, lamp, Color.blue));
                var logic = Go("Cutscene Logic");
                // "Deal" names no conditions. It has only the Talk chain to wait for.
                Add<TimeMachineCondsCollection>(Go("Deal", logic), ("reactionColToWaitFor", talk));
                var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
                // A Submit wait clip on its own track, over 0.5 to 1.0 s, entered first.
                Clip<WaitForInputClip>(timeline.CreateTrack<WaitForInputTrack>("Wait"), 0.5, 0.5, "behavior", WaitFor("Submit", true));
                var machine = timeline.CreateTrack<TimeMachineTrack>("Time Machine");
                // The pausing "Deal" clip, over 1.5 to 2.0 s.
                MachineClip(machine, 1.5, 0.5, "Deal", Machine(TimeMachineBehavior.Command.Pause, "Deal"));
                MachineClip(machine, 2.9, 0.1, "End", Machine(TimeMachineBehavior.Command.None));
                director = Director(timeline);
                director.SetGenericBinding(machine, logic);
            });
            Engine.Step(1 / 60f);
            director.Play();
            Engine.Run(0.6f);
            Assert.Equal(PlayState.Paused, director.state);
            Engine.SetAxis("Submit", 1);
            Engine.Step(1 / 60f);
            Engine.SetAxis("Submit", 0);
            Engine.Run(0.6f);
            // After Submit, the playhead runs on past the wait clip to about 1.1 s.
            Assert.InRange(director.time, 1.05, 1.2);
            // The talk holds the playhead in "Deal" once, then it goes on without playing the talk again.
            Engine.Run(0.5f);
            // At about 1.6 s, the playhead is inside "Deal", paused while Talk's 0.3 s wait runs.
            Assert.Equal(PlayState.Paused, director.state);
            Engine.Run(0.4f);
            Assert.Equal(Color.blue, lamp.color);
            // The lamp is reset to white, so a second run of Talk would show as blue again.
            lamp.color = Color.white;
            Engine.Run(0.6f);
            // The playhead has gone on past "Deal" and the lamp stayed white, so Talk did not run
            // again.
            Assert.InRange(director.time, 2.05, 2.5);
            Assert.Equal(Color.white, lamp.color);

            // Moving back to 0.2 s and playing forward re-enters the Submit wait clip at 0.5 s,
            // which pauses again.
            director.time = 0.2;
            Engine.Run(0.5f);
            Assert.Equal(PlayState.Paused, director.state);
            Assert.InRange(director.time, 0.49, 0.53);
        }

        [Fact]
        public void PlayTimeLineLoopsACutsceneByItsWrapModeAndStopsIt()
        {
            PlayableDirector director = null;
            TrackAsset playerTrack = null;
            SpriteRenderer lamp = null;
            ReactionCollection play = null, stop = null;
            var heard = new List<string>();
            Engine.Build(() =>
            {
                lamp = Sprite("Lamp");
                var stage = Go("Stage");
                Reciever(stage, "Tick", heard);
                var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
                playerTrack = timeline.CreateTrack<AnimationTrack>("Player");
                var events = timeline.CreateTrack<CallEventTrack>("Events");
                Clip<CallEventClip>(events, 0.25, 0.25, "callEventData", CallEvent(new[] { "Tick" }, CallEventBehavior.SendMode.Reciever));
                director = Director(timeline);
                director.SetGenericBinding(events, stage);
                // Loop wrap mode with WaitEndType.None: the Play chain does not wait for the end,
                // and the 0.5 s timeline repeats.
                play = Chain("Play", g => Add<R_PlayTimeLine>(g, ("timeLine", director), ("wrapMode", DirectorWrapMode.Loop),
                    ("waitEndType", Reaction.WaitEndType.None)));
                // The Stop command halts the director, and then the chain paints the lamp red.
                stop = Chain("Stop", g => Add<R_PlayTimeLine>(g, ("timeLine", director), ("command", R_PlayTimeLine.Command.Stop)),
                    g => Paint(g, lamp, Color.red));
            });
            Engine.Step(1 / 60f);
            play.PlayCollection();
            Engine.Run(1.1f);
            // No Player in the scene: the player track stays unbound.
            Assert.Null(director.GetGenericBinding(playerTrack));
            // Over 1.1 s of a 0.5 s loop, the Tick clip at 0.25 s is entered twice, at about 0.25
            // s and 0.75 s.
            Assert.Equal(2, heard.Count);
            stop.PlayCollection();
            Engine.Run(0.1f);
            Assert.Equal(Color.red, lamp.color);
            Engine.Run(1f);
            // No further ticks in the second after Stop.
            Assert.Equal(2, heard.Count);
            Assert.Empty(Engine.Errors);
        }
}
}
