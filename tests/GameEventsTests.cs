/*
 * Checks that event assets deliver each raise to scene listeners and code callbacks, and that
 * float references write through to shared variables. Each test builds its scene objects inside
 * Engine.Build and fills their fields by name with Engine.SetField. It then raises events and
 * compares an ordered list of labels that every listener appends to, so each expected array
 * encodes who ran, with which value, and in what order.
 */
using System.Collections.Generic;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.Events;
using WellaNor.Utility.Events;
using Xunit;

namespace Game.Tests
{
    public class GameEventsTests : EngineTest
    {
        class BoolGenericEvent : GenericGameEvent<bool> { }

        /// <summary>
        /// If its callback ran it would add its GameObject's name, "destroyed", to the shared list;
        /// the second test relies on that entry never appearing.
        /// </summary>
        class Recorder : MonoBehaviour
        {
            public List<string> calls;
            public void OnRaised(_EmptyStruct e) => calls.Add(name);
        }

        /// <summary>
        /// Returns a parameterless UnityEvent that appends the given label, so a response field can
        /// be observed through the shared list.
        /// </summary>
        static UnityEvent Record(List<string> calls, string what)
        {
            var e = new UnityEvent();
            e.AddListener(() => calls.Add(what));
            return e;
        }

        [Fact]
        public void EventAssetsReachTheirListenersAndTheVariablesHoldTheirValues()
        {
            var calls = new List<string>();
            var combat = ScriptableObject.CreateInstance<JG_GameEventBool>();
            var generic = ScriptableObject.CreateInstance<BoolGenericEvent>();
            JG_GameEventListenerBool listener = null;
            GameObject switcherObj = null;
            Engine.Build(() =>
            {
                listener = new GameObject("Listener").AddComponent<JG_GameEventListenerBool>();
                Engine.SetField(listener, "eventToListenTo", combat);
                Engine.SetField(listener, "onTrue", Record(calls, "onTrue"));
                Engine.SetField(listener, "onFalse", Record(calls, "onFalse"));
                var switcher = (switcherObj = new GameObject("Switcher")).AddComponent<JG_GameEventBoolCheckSwitcher>();
                var on = new UnityBoolEvent(); on.AddListener(v => calls.Add("response " + v));
                var off = new UnityBoolEvent(); off.AddListener(v => calls.Add("opposite " + v));
                Engine.SetField(switcher, "eventToListenTo", combat);
                Engine.SetField(switcher, "responseEvent", on);
                Engine.SetField(switcher, "oppositeResponseEvent", off);
            });
            // Connecting the listener to a second, generic bool event lets the last raise reach it
            // without the switcher, which listens only to combat.
            generic.Connect(listener);

            combat.Raise(true);
            // Raising false gives the listener's onFalse and the switcher's opposite response,
            // which the assertion expects to receive True.
            combat.Raise(false);
            // With the switcher inactive the next raise reaches only the listener, adding the
            // fifth entry "onTrue"; the generic raise then adds "onFalse".
            switcherObj.SetActive(false);
            combat.Raise(true);
            generic.Raise(false);
            Assert.Equal(new[] { "onTrue", "response True", "onFalse", "opposite True", "onTrue", "onFalse" }, calls);

            var compound = new CompoundFloatEvent();
            Engine.SetField(compound, "u_FloatEvent", new UnityFloatEvent());
            ((UnityFloatEvent)Engine.GetField(compound, "u_FloatEvent")).AddListener(v => calls.Add("unity " + v));
            compound.Connect(v => calls.Add("code " + v));
            compound.CallEvent(2.5f);
            // Six entries precede these, so indexes 6 and 7 show the code callback running before
            // the UnityFloatEvent, each with 2.5.
            Assert.Equal(new[] { "code 2.5", "unity 2.5" }, calls.GetRange(6, 2));

            var speed = ScriptableObject.CreateInstance<Var_float>();
            // With useVariable set, shared writes through to the speed asset, so speed.Value reads
            // 4 while inline keeps its own 1.
            var inline = new Ref_float();
            var shared = new Ref_float();
            Engine.SetField(shared, "var_Float", speed);
            Engine.SetField(shared, "useVariable", true);
            inline.SetValue(1f);
            shared.SetValue(4f);
            Assert.Equal((1f, 4f, 4f), (inline.GetValue(), shared.GetValue(), speed.Value));
        }

        [Fact]
        public void ListenersRunBeforeCallbacksEachByPriorityAndDeadCallbacksAreDropped()
        {
            var calls = new List<string>();
            var evt = ScriptableObject.CreateInstance<JG_GameEvent>();
            Recorder gone = null;
            Engine.Build(() =>
            {
                foreach (var p in new[] { 0, 5 })
                {
                    var l = new GameObject("listener " + p).AddComponent<JG_GameEventListener>();
                    l.priority = p;
                    Engine.SetField(l, "eventToListenTo", evt);
                    Engine.SetField(l, "responseEvent", Record(calls, "listener " + p));
                }
                gone = new GameObject("destroyed").AddComponent<Recorder>();
                gone.calls = calls;
            });
            System.Action<_EmptyStruct> late = e => calls.Add("callback -1");
            evt.Connect(late, -1);
            // This callback disconnects late while the raise is running, and the expected list has
            // no "callback -1".
            evt.Connect(e => { calls.Add("callback 10"); evt.Disconnect(late); }, 10);
            evt.Connect(e => calls.Add("callback 3"), 3);
            evt.Connect(gone.OnRaised, 20);
            evt.Connect(gone.OnRaised, 30);
            // Unity destroys objects at the end of the frame, so the step must come before the
            // raise for the callbacks at 20 and 30 to be dropped.
            Object.Destroy(gone.gameObject);
            Engine.Step(1 / 60f);

            evt.Raise();
            // Listeners run first, higher priority first (5 before 0), then callbacks the same way
            // (10 before 3).
            Assert.Equal(new[] { "listener 5", "listener 0", "callback 10", "callback 3" }, calls);
        }
    }
}
