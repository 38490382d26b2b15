/*
 * Tests of the JG_Lib demos. Two of them start the asteroids program and steer the ship with keys
 * and axes. The third builds an animator by hand with state behaviours, the demo message receiver
 * and two info displays, then runs it and reads what the displays show and what was logged. Info
 * fills a behaviour's state name, clip name and duration as a behaviour placed on a state would
 * carry them.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using JG_Lib;
using JG_Lib.AAADemo;
using JG_Lib.Utility;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The demos of JG_Lib/AAADemo: the asteroids program and the animator info displays.</summary>
    public class DemoTests : EngineTest
    {
        /// <summary>
        /// This counts live asteroids, so a drop in the count means one was destroyed.
        /// </summary>
        static int Asteroids => Object.FindObjectsOfType<Demo_03_Asteriod>().Length;

        [Fact]
        public void TheShipShootsTheAsteroidAheadRamsAnotherAndEnemiesRamIt()
        {
            Programs.Start("asteroids");
            // Holding Space for 0.6 s fires at the asteroid straight ahead, and 0.5 s more lets
            // the shots land. Five asteroids remain, and none is left in the band ahead of the
            // ship (x above 2, |y| below 2).
            Engine.SetKey(KeyCode.Space, true);
            Engine.Run(0.6f);
            Engine.SetKey(KeyCode.Space, false);
            Engine.Run(0.5f);
            Assert.Equal(5, Asteroids);
            Assert.DoesNotContain(Object.FindObjectsOfType<Demo_03_Asteriod>(), a => a.transform.position.x > 2 && Mathf.Abs(a.transform.position.y) < 2);

            // Thrusting forward for 0.3 s rams one more asteroid. The count drops to 4 and the
            // ship loses 10 of its 100 health.
            Commands.Execute("axis Vertical 1");
            Commands.Execute("wait 0.3");
            Commands.Execute("axis Vertical 0");
            Commands.Execute("wait 0.5");
            Assert.Equal(4, Asteroids);
            Assert.Equal("HealthBar: 90/100", Commands.Show());

            var health = GameObject.FindGameObjectWithTag("Player").GetComponent<Demo_03_Health>();
            // This steps at most 15 × 60 frames, waiting for an enemy to hit, then checks that the
            // hit cost another 10.
            for (int i = 0; i < 15 * 60 && health.currentHealth == 90; i++) Engine.Step(Commands.FrameTime);
            Assert.Equal(80, health.currentHealth);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AbilityKeysPlayTheStatesWhoseTagsBoostTheShipOrMakeItAGhost()
        {
            Programs.Start("asteroids");
            var player = GameObject.FindGameObjectWithTag("Player");
            var mover = player.GetComponent<Demo_03_ShipMover>();

            Commands.Execute("key Alpha1");
            // Alpha1 raises the top speed by half, 7.5 × 1.5 = 11.25, and it is back to 7.5 after
            // 3.1 s.
            Assert.Equal(11.25f, mover.maxMoveSpeed);
            Commands.Execute("wait 3.1");
            Assert.Equal(7.5f, mover.maxMoveSpeed);

            Commands.Execute("key Alpha2");
            // Alpha2 makes the ship a ghost: it is immortal and its collider is off. The collider
            // is back after 3.1 s, and the speed is untouched throughout.
            Assert.True(player.GetComponent<Demo_03_PlayerAbilities>().IsGhost);
            Assert.True(player.GetComponent<Demo_03_Health>().isImmortal);
            Assert.False(player.GetComponent<Collider2D>().enabled);
            Commands.Execute("wait 3.1");
            Assert.True(player.GetComponent<Collider2D>().enabled);
            Assert.Equal(7.5f, mover.maxMoveSpeed);
        }

        /// <summary>A behaviour as the editor leaves it on a state: its state name and clip filled in.</summary>
        static T Info<T>(string state, float length) where T : JG_AnimatorStateInfo
        {
            var info = ScriptableObject.CreateInstance<T>();
            info.SetStateName(state);
            info.SetClipName(state + "Clip");
            info.SetAnimDur(length);
            return info;
        }

        static TextMeshProUGUI Text(string name) => new GameObject(name).AddComponent<TextMeshProUGUI>();

        [Fact]
        public void AnimatorDemosShowTheRunningStateAndSendTheStatesMessages()
        {
            var logs = new List<string>();
            Application.logMessageReceived += (text, trace, type) => logs.Add(text);
            GameObject go = null;
            Demo_01_InfoDisplayer display = null;
            Demo_01_InfoDisplayerRedState red = null;
            var fire = Engine.CreatePrefab("Fire");
            Engine.Build(() =>
            {
                go = new GameObject("Demo");
                var animator = go.AddComponent<Animator>();
                // Intro's message behaviour sends A_ShowIntroRocks. The earth1 particles playing
                // after 0.5 s show that the message reached Demo_02_UnityMessages.
                var intro = Info<JG_AnimatorUnityMessage>("Intro", 1f);
                Engine.SetField(intro, "eventName", "A_ShowIntroRocks");
                // RedState carries the tag UUU, whose log line appears only after the Red trigger.
                var redTag = Info<JG_AnimatorTagBasic>("RedState", 2f);
                Engine.SetField(redTag, "tags", new List<string> { "UUU" });
                var redEvent = Info<JG_AnimatorEvent>("RedState", 2f);
                var fireVar = ScriptableObject.CreateInstance<Var_float>();
                fireVar.Value = 1.5f;
                // The event passes the Fire prefab, a float variable of 1.5 and a string variable
                // as extra data. The logs below report the prefab's name and the 1.5.
                var data = new JG_AnimatorEvent.AnimEventData { eName = "A_EnableFireWithData", canSendSelf = true };
                data.extraData.AddRange(new Object[] { fire, fireVar, ScriptableObject.CreateInstance<Var_string>() });
                redEvent.AnimEventsData.Add(data);
                animator.AddParameter("Red", AnimatorControllerParameterType.Trigger);
                animator.AddState("Intro", 1f, behaviours: new JG_AnimatorStateInfo[] { Info<JG_AnimatorStateInfo>("Intro", 1f), intro });
                animator.AddState("RedState", 2f, behaviours: new JG_AnimatorStateInfo[] { redTag, redEvent });
                animator.AddTransition("Intro", "RedState", "Red");

                var messages = go.AddComponent<Demo_02_UnityMessages>();
                foreach (var ps in new[] { "earth1", "earth2", "dust", "fire1", "energyExplosion" })
                {
                    var system = new GameObject(ps).AddComponent<ParticleSystem>();
                    var main = system.main;
                    // playOnAwake is off, so a playing system can only have been started by a
                    // message.
                    main.playOnAwake = false;
                    Engine.SetField(messages, ps, system);
                }
                go.AddComponent<AnimatorEventTester>();

                display = new GameObject("Display").AddComponent<Demo_01_InfoDisplayer>();
                // Each display text field is set by name to a new TextMeshPro object of the same
                // name.
                foreach (var t in new[] { "stateName", "clipName", "layerIndex", "animSpeed", "animDur", "runTimeTotalPercent", "runTimeTotalSeconds", "animRunTimeAsPercent", "animRunTimeInSeconds" })
                    Engine.SetField(display, t, Text(t));
                Engine.SetField(display, "animator", animator);
                red = new GameObject("RedDisplay").AddComponent<Demo_01_InfoDisplayerRedState>();
                foreach (var t in new[] { "stateName", "clipName", "runTimePercent", "animDur", "isStateEntered" })
                    Engine.SetField(red, t, Text("Red" + t));
                Engine.SetField(red, "animator", animator);
            });

            // Half a second into Intro, the displays show its name and clip, and the red-state
            // display reports not entered. The UUU line has not been logged yet.
            Engine.Run(0.5f);
            TextMeshProUGUI Shown(MonoBehaviour on, string field) => (TextMeshProUGUI)Engine.GetField(on, field);
            Assert.Equal("State Name : Intro", Shown(display, "stateName").text);
            Assert.Equal("Clip Name IntroClip", Shown(display, "clipName").text);
            Assert.Equal("Run Time (No Loop) Seconds 0.48", Shown(display, "animRunTimeInSeconds").text);
            Assert.Equal("Is State Entered <color=red>False</color>", Shown(red, "isStateEntered").text);
            var messages = go.GetComponent<Demo_02_UnityMessages>();
            Assert.True(((ParticleSystem)Engine.GetField(messages, "earth1")).isPlaying);
            Assert.DoesNotContain("We are in the UUU", logs);

            // The trigger moves the animator to RedState. That marks the red display as entered
            // and runs the tag and event behaviours.
            go.GetComponent<Animator>().SetTrigger("Red");
            Engine.Run(0.5f);
            Assert.Equal("Is State Entered <color=green>True</color>", Shown(red, "isStateEntered").text);
            Assert.Contains("We are in the UUU", logs);
            Assert.Contains("Name Of Prefab We Recieved Fire", logs);
            Assert.Contains("Duration That We Recieved As Custom Variable 1.5", logs);
            Assert.Empty(Engine.Errors);
        }
    }
}
