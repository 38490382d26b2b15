/*
 * Builds small scenes out of the scene-helper components and checks what each helper does as time
 * moves on. Add attaches a component and sets named fields on it, and Go makes an object at a
 * world position under an optional parent. Every test puts its objects together inside
 * Engine.Build, then advances time with Engine.Step and Engine.Run and asserts on positions,
 * states, materials, counts or logs. The tests cover step sequences and loops, 3D and 2D trigger
 * relays, a camera rig with shake and post-processing, fades, tints, lights and sorting, springs,
 * spinners, arc layouts and followers, and grouped material fades.
 */
using Cinemachine;
using Cinemachine.PostFX;
using JG_Lib.Interaction_System;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using WellaNor.Utility;
using Xunit;

namespace Game.Tests
{
    /// <summary>The scene helpers, built as a scene holds them: fields set before Awake.</summary>
    public class SceneHelpersTests : EngineTest
    {
        /// <summary>
        /// Fields are matched by their string names, in the order given, right after AddComponent.
        /// The component is returned so it can be stored or passed as another field's value, as the
        /// door's ReactionCollection is.
        /// </summary>
        internal static T Add<T>(GameObject go, params (string name, object value)[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            foreach (var f in fields) Engine.SetField(c, f.name, f.value);
            return c;
        }

        /// <summary>
        /// SetParent with null leaves the object at the root. Position is set after parenting and
        /// is in world space, so pos is where the object ends up wherever its parent sits.
        /// </summary>
        internal static GameObject Go(string name, Vector3 pos = default, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            go.transform.position = pos;
            return go;
        }

        [Fact]
        public void PlayableStepsRunInOrderOnceOrInALoop()
        {
            GameObject lamp = null, mover = null, spot, door = null;
            UnitEventsCollection once = null, loop = null;
            int calls = 0;
            Engine.Build(() =>
            {
                lamp = Go("Lamp");
                lamp.SetActive(false);
                mover = Go("Mover");
                spot = Go("Spot", new Vector3(4, 0, 0));
                door = Go("Door");
                Add<R_Wait>(door, ("waitTime", 0.5f));
                Add<Interactable>(door, ("reactionCollection", Add<ReactionCollection>(door)));
                var seq = Go("Sequence");
                once = Add<UnitEventsCollection>(seq);
                Add<P_SetObjsActivity>(seq, ("objs", new[] { lamp }), ("activity", true));
                Add<P_Wait>(seq, ("duration", 0.5f));
                Add<P_SetPosition>(seq, ("transformToSet", mover.transform), ("setLocal", false), ("targetPos", spot.transform));
                Add<P_PlayInteractable>(seq, ("interactable", door.GetComponent<Interactable>()), ("wait", true));
                // No activity is given for this last step, so it uses the field's default, which
                // the test shows switches the lamp off.
                Add<P_SetObjsActivity>(seq, ("objs", new[] { lamp }));

                var pulse = Go("Pulse");
                loop = Add<UnitEventsCollection>(pulse);
                var call = new UnityEngine.Events.UnityEvent();
                call.AddListener(() => calls++);
                Add<P_CallFunction>(pulse, ("u_Function", call), ("delayAfter", 0f));
                Add<P_Wait>(pulse, ("duration", 0.25f));
            });
            // One 1/60 s step after the build and before anything is played, so the components
            // have gone through their start-up.
            Engine.Step(1 / 60f);

            once.PlayEvents();
            // At 0.25 s the first step has already turned the lamp on, but the 0.5 s P_Wait still
            // holds the mover at the origin.
            Engine.Run(0.25f);
            Assert.True(lamp.activeSelf);
            Assert.Equal(Vector3.zero, mover.transform.position);
            // By 0.75 s the mover is at the spot and the door has been played once. The lamp stays
            // on because P_PlayInteractable, with wait set, holds the sequence for the door's 0.5
            // s R_Wait.
            Engine.Run(0.5f);
            Assert.Equal(new Vector3(4, 0, 0), mover.transform.position);
            Assert.Equal(1, door.GetComponent<Interactable>().CurrInteractionsCount);
            Assert.True(lamp.activeSelf);
            // By 1.25 s the door's wait is over and the last step has run.
            Engine.Run(0.5f);
            Assert.False(lamp.activeSelf);
            Object.DestroyImmediate(door);

            loop.StartLoop();
            // Calls fall at 0, 0.25, 0.5, 0.75 and 1.0 s, one for each 0.25 s pass of the loop, so
            // 1.1 s holds five.
            Engine.Run(1.1f);
            Assert.Equal(5, calls);
            loop.StopLoop();
            // Once stopped, a whole second adds no call.
            Engine.Run(1f);
            Assert.Equal(5, calls);
            // A restart calls at once, before its first wait, which is why 0.1 s is enough for the
            // sixth call.
            loop.StartLoop();
            Engine.Run(0.1f);
            Assert.Equal(6, calls);

            // A pooled object put away mid-loop loops again once it is back and told to.
            loop.gameObject.SetActive(false);
            loop.gameObject.SetActive(true);
            Engine.Run(0.1f);
            Assert.Equal(6, calls);
            loop.StartLoop();
            Engine.Run(0.1f);
            Assert.Equal(7, calls);
        }
    
        [Fact]
        public void TriggerRelaysReportWhatEntersAndTheGroupCountsItsZonesAsOne()
        {
            GameObject ball = null;
            TriggerDelegator zoneA = null;
            TriggerDelegatorsGroup group = null;
            var log = new System.Collections.Generic.List<string>();
            Engine.Build(() =>
            {
                var area = Go("Area");
                // ZoneA spans x -1 to 1, and ZoneB, placed 1.5 along, spans 0.5 to 2.5, so the two
                // zones overlap between 0.5 and 1.
                foreach (var (name, x) in new[] { ("ZoneA", 0f), ("ZoneB", 1.5f) })
                {
                    var zone = Go(name, new Vector3(x, 0, 0), area.transform);
                    Add<BoxCollider>(zone, ("m_IsTrigger", true), ("m_Size", new Vector3(2, 2, 2)));
                    var d = Add<TriggerDelegator>(zone);
                    d.onTrigEnter.AddListener(c => log.Add(name + " enter " + c.name));
                    d.onTrigExit.AddListener(c => log.Add(name + " exit " + c.name));
                    // Only the first zone made is kept, so zoneA holds ZoneA's relay.
                    if (zoneA == null) zoneA = d;
                }
                // As placed in the scene: ZoneA listed by hand, ZoneB found among the children.
                group = Add<TriggerDelegatorsGroup>(area, ("delegatorsGroup", new[] { zoneA }), ("tags", new[] { "Player" }));
                group.onEnter += c => log.Add("group enter " + c.name);
                group.onExit += c => log.Add("group exit " + c.name);

                ball = Go("Ball", new Vector3(5, 0, 0));
                ball.tag = "Player";
                Add<SphereCollider>(ball);
                // A kinematic Rigidbody lets the ball raise trigger events when it is moved by its
                // transform, without gravity pulling it down.
                Add<Rigidbody>(ball, ("m_IsKinematic", true));
            });
            // A first 0.1 s with the ball at x 5, clear of both zones, so nothing is logged before
            // the moves.
            Engine.Run(0.1f);

            // With the ball's default 0.5 radius, at 2.5 it touches only ZoneB, so ZoneB and the
            // group both report an enter. At 0.8 it is in both zones, and only ZoneA adds an
            // enter. At -0.5 it spans -1 to 0 and leaves ZoneB, but the group stays entered while
            // ZoneA holds it. At -5 it leaves ZoneA and the group reports its exit.
            foreach (var x in new[] { 2.5f, 0.8f, -0.5f, -5f })
            {
                ball.transform.position = new Vector3(x, 0, 0);
                Engine.Run(0.1f);
            }
            Assert.Equal(new[] {
                "ZoneB enter Ball", "group enter Ball",
                "ZoneA enter Ball",
                "ZoneB exit Ball",
                "ZoneA exit Ball", "group exit Ball" }, log);
            // Exits remove what enters added, so the relay keeps no leftover collider.
            Assert.Empty(zoneA.GetInColliders);
        }

        [Fact]
        public void CameraRigFollowsThePlayerShakesAndFacesTheCamera()
        {
            GameObject player = null, boss = null, sign = null;
            CinemachineVirtualCamera vcam = null;
            CinemachineBasicMultiChannelPerlin noise = null;
            CinemachineTargetGroup group = null;
            CMCamShaker shaker = null;
            var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            Engine.Build(() =>
            {
                player = Go("Player", new Vector3(0, 0, 3));
                player.tag = "Player";
                boss = Go("Boss", new Vector3(5, 0, 0));
                var cam = Go("Main Camera", new Vector3(0, 0, -10));
                cam.tag = "MainCamera";
                Add<Camera>(cam);
                Add<CinemachineBrain>(cam);
                var vc = Go("VCam", new Vector3(0, 0, -10));
                vcam = Add<CinemachineVirtualCamera>(vc);
                Add<CMCamPlayerSetter>(vc, ("setLookAt", true));
                Add<CinemachinePostProcessing>(vc);
                // The noise sits on a child of the virtual camera with both gains at zero, so any
                // gain read later was set by the shaker.
                noise = Add<CinemachineBasicMultiChannelPerlin>(Go("Noise", default, vc.transform), ("m_AmplitudeGain", 0f), ("m_FrequencyGain", 0f));
                var g = Go("TargetGroup");
                group = Add<CinemachineTargetGroup>(g);
                // Only the boss is listed here; the first step adds the Player-tagged object to
                // the group ahead of it.
                Add<CMCamTargetSetter>(g, ("targetGroup", group), ("targets", new[] { boss.transform }));
                var fx = Go("CameraFx");
                shaker = Add<CMCamShaker>(fx);
                // The relayer hands this profile to the virtual camera's post-processing, which
                // the first step bears out.
                Add<PPRelayer>(fx, ("vol", profile));
                sign = Go("Sign");
                Add<FaceCamera>(sign);
            });
            // One frame is enough for the setters to fill Follow, LookAt, the profile and the
            // target group.
            Engine.Step(1 / 60f);
            Assert.Same(player.transform, vcam.Follow);
            Assert.Same(player.transform, vcam.LookAt);
            Assert.Same(profile, vcam.GetComponent<CinemachinePostProcessing>().m_Profile);
            Assert.Equal(new[] { player.transform, boss.transform }, System.Array.ConvertAll(group.m_Targets, t => t.target));

            // ShakeCam raises the noise gains and then lowers them again: at 0.2 s they read 2 and
            // 3, and 0.5 s later both are back at 0.
            shaker.ShakeCam();
            Engine.Run(0.2f);
            Assert.Equal((2f, 3f), (noise.m_AmplitudeGain, noise.m_FrequencyGain));
            Engine.Run(0.5f);
            Assert.Equal((0f, 0f), (noise.m_AmplitudeGain, noise.m_FrequencyGain));

            // A new player takes the old one's place in the group within a tenth of a second.
            player.SetActive(false);
            var next = Go("Player2");
            next.tag = "Player";
            Engine.Run(0.2f);
            // The disabled player drops out and the new one is appended after the boss, so the
            // order flips.
            Assert.Equal(new[] { boss.transform, next.transform }, System.Array.ConvertAll(group.m_Targets, t => t.target));

            Engine.Run(1f);
            // Vector3.ToString rounds each component, so tiny float error does not fail the check.
            // The sign at the origin turns its forward toward the camera 10 units back along z.
            Assert.Equal(Vector3.back.ToString(), sign.transform.forward.ToString());
        }

        /// <summary>What holds a MatFader in a scene: the object whose material fades.</summary>
        class FadeHolder : MonoBehaviour { public MatFader fader = new MatFader(); }

        [Fact]
        public void VisualEffectsFadeTintScrollLightAndSort()
        {
            CutSceneFaderAlpha fader = null;
            CanvasGroup overlay = null;
            P_LightTweenController lights = null;
            Light lamp = null, porchLight = null;
            LightsControllerV2 porch = null;
            Renderer water = null, crate = null;
            SpriteRenderer sprite = null;
            MatColorController tint = null;
            FadeHolder ghost = null;
            Material ghostMat = null;
            ReactionCollection outro = null;
            Engine.Build(() =>
            {
                var ui = Go("Overlay");
                overlay = Add<CanvasGroup>(ui);
                // Showing as the start mode fades the overlay in over 0.33 s. It is fading after
                // the first step and fully shown, at alpha 1, by 0.5 s.
                fader = Add<CutSceneFaderAlpha>(ui, ("canvasGroup", overlay), ("startMode", CutSceneFader.FaderMode.Showing), ("fadeDur", 0.33f));
                // Starts the fade out and goes on at once, then waits for the fade to end.
                var outroGo = Go("Outro");
                outro = Add<ReactionCollection>(outroGo);
                Add<R_ControlCutsceneFader>(outroGo, ("fader", fader), ("faderMode", CutSceneFader.FaderMode.Hiding), ("waitEndType", Reaction.WaitEndType.None));
                Add<R_WaitForCutsceneFader>(outroGo, ("fader", fader));

                var lampGo = Go("Lamp");
                lamp = Add<Light>(lampGo, ("m_Intensity", 2f));
                // The tweener works on the lamp's intensity. Nothing turns it on, so the lamp
                // keeps its 2 until TurnOff.
                var tweener = Add<SimpleLightTweener>(lampGo, ("l", lamp), ("controlMode", SimpleLightTweener.ControlMode.Intensity));
                lights = Add<P_LightTweenController>(Go("Lights"), ("tweeners", new[] { tweener }));
                var porchGo = Go("Porch");
                porchLight = Add<Light>(porchGo);
                // The porch light starts lit; its canBeTurnedOn condition is only replaced at the
                // end of the test.
                porch = Add<LightsControllerV2>(porchGo, ("l", porchLight), ("startActivity", AdvancedActivity.On));

                var waterMat = new Material(Shader.Find("Standard"));
                waterMat.SetTextureOffset("_MainTex", new Vector2(0.25f, 0));
                waterMat.SetTextureScale("_MainTex", new Vector2(2, 2));
                var waterGo = Go("Water");
                water = Add<MeshRenderer>(waterGo, ("m_Materials", new[] { waterMat }));
                Add<MatTexOffsetter>(waterGo, ("rend", water), ("vel", new Vector2(0, 1)));

                var crateGo = Go("Crate");
                crate = Add<MeshRenderer>(crateGo, ("m_Materials", new[] { new Material(Shader.Find("Standard")) }));
                // TurnOn brings the crate to highColor red, and TurnOff brings it to the custom
                // low color, blue.
                tint = Add<MatColorController>(crateGo, ("mr", crate), ("highColor", Color.red), ("customLowColor", Color.blue), ("applyCustomLowOnStart", true));
                var ghostGo = Go("Ghost");
                ghostMat = new Material(Shader.Find("Toon"));
                ghost = Add<FadeHolder>(ghostGo);
                // The shadows controller sits on the crate, and the crate stops casting shadows.
                Add<EnvShadowsController>(crateGo);

                var hero = Go("Hero", new Vector3(0, 1.5f, 0));
                sprite = Add<SpriteRenderer>(Go("Body", default, hero.transform));
                // SetSortOrderByY goes on the parent, while the sorting order is read from the
                // child's SpriteRenderer.
                Add<SetSortOrderByY>(hero);
            });
            Engine.Step(1 / 60f);
            Assert.True(fader.IsFading());
            Assert.Equal(0.6f, lights.GetDur);

            // MatFader is a plain object held in a field, not a component, so its Fade has to run
            // as a coroutine on the holder. The alpha it ends at, 0.25, is the first argument.
            ghost.StartCoroutine(ghost.fader.Fade(0.25f, 0.5f, ghostMat));
            tint.TurnOn();
            Engine.Run(0.5f);
            Assert.Equal((1f, false), (overlay.alpha, fader.IsFading()));
            Assert.Equal(2f, lamp.intensity);
            // About 0.52 s have passed since the build. At (0, 1) per second the y offset goes
            // from 0 to about 0.52, while x stays 0.25; ToString rounds away the float error.
            Assert.Equal(new Vector2(0.25f, 0.52f).ToString(), water.sharedMaterials[0].GetTextureOffset("_MainTex").ToString());
            Assert.Equal(Color.red, crate.sharedMaterials[0].color);
            Assert.Equal((new Color(1, 1, 1, 0.25f), "Standard"), (ghostMat.color, ghostMat.shader.name));
            Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, crate.shadowCastingMode);
            // The hero at y 1.5 gives -150 and, once moved to y -2, gives 200; both values fit an
            // order of -100 times the height.
            Assert.Equal(-150, sprite.sortingOrder);

            bool faded = false;
            // The callback runs only when the whole collection ends, and R_WaitForCutsceneFader
            // holds that back until the fade out is over.
            outro.PlayCollection(() => faded = true);
            lights.TurnOff();
            tint.TurnOff();
            // The sprite's parent is the hero that carries SetSortOrderByY, so moving it changes
            // the order.
            sprite.transform.parent.position = new Vector3(0, -2, 0);
            Engine.Run(0.2f);
            // At 0.2 s the overlay is mid-fade and the callback has not run yet.
            Assert.Equal((true, false), (overlay.alpha < 1, faded));
            Engine.Run(0.4f);
            // By 0.6 s, past the 0.33 s fade, the overlay is hidden and the collection has
            // finished.
            Assert.Equal((0f, true, true), (overlay.alpha, fader.IsHidden, faded));
            // TurnOff has brought the lamp from 2 to 0 within the 0.6 s that GetDur reported.
            Assert.Equal(0f, lamp.intensity);
            Assert.Equal(Color.blue, crate.sharedMaterials[0].color);
            Assert.Equal(200, sprite.sortingOrder);

            // A lit porch light whose condition fails goes off at the refresh.
            Assert.True(porchLight.enabled);
            // No step runs between the refresh and the check, so the light goes off within the
            // RefreshActivity call itself.
            porch.canBeTurnedOn.Connect(() => false);
            porch.RefreshActivity();
            Assert.False(porchLight.enabled);
        }

        [Fact]
        public void MotionHelpersBobSpinFanOutAndFollow()
        {
            GameObject buoy = null, jelly = null, wheel = null, top = null, fan = null, player = null, drone = null, shadow = null;
            SpinnersController spinners = null;
            ArcArrangementStepper stepper = null;
            ReactionCollection calm = null;
            Engine.Build(() =>
            {
                buoy = Go("Buoy", new Vector3(0, 1, 0));
                var bob = Add<SpringPosition>(buoy, ("target", buoy.transform), ("dur", new MinMaxRange(0, 1, 0.5f, 0.5f)), ("ease", DG.Tweening.Ease.Linear));
                jelly = Go("Jelly");
                var wobble = Add<SpringScale>(jelly, ("target", jelly.transform));
                var calmGo = Go("Calm");
                calm = Add<ReactionCollection>(calmGo);
                Add<R_SetSpringsActivity>(calmGo, ("positionSprings", new System.Collections.Generic.List<SpringPosition> { bob }),
                    ("scaleSprings", new System.Collections.Generic.List<SpringScale> { wobble }));

                var rides = Go("Rides");
                wheel = Go("Wheel", default, rides.transform);
                Add<Spinner>(wheel);
                top = Go("Top", default, rides.transform);
                Add<SpinnerSimple>(top, ("toSpin", top.transform));
                // startActivity true sets both kinds of spinner turning from the start.
                spinners = Add<SpinnersController>(rides, ("spinners", new[] { wheel.GetComponent<Spinner>() }),
                    ("sSpinners", new[] { top.GetComponent<SpinnerSimple>() }), ("startActivity", true));

                fan = Go("Fan");
                Add<ArcArrangement>(fan);
                stepper = Add<ArcArrangementStepper>(fan);
                // Three children for the arc to lay out; child 1 is the middle blade.
                for (int i = 0; i < 3; i++) Go("Blade" + i, default, fan.transform);

                player = Go("Player", new Vector3(10, 0, 0));
                player.tag = "Player";
                player.transform.rotation = Quaternion.Euler(0, 90, 0);
                drone = Go("Drone");
                // Hermite movement toward the player with a lift of 1 unit, so the drone rises
                // while it closes in on x 10.
                Add<SmoothTransformMatcher>(drone, ("follower", drone.transform), ("target", player.transform),
                    ("moveType", SmoothTransformMatcher.MoveType.Hermite), ("offset", new Vector3(0, 1, 0)));
                // Both matchers find their target by the Player tag rather than by a reference.
                Add<MatchRotation>(drone, ("posMatchingTag", "Player"));
                shadow = Go("Shadow");
                Add<MatchPosition>(shadow, ("posMatchingTag", "Player"));
            });
            // Half a second for the springs, spinners, arc and follower to get going.
            Engine.Run(0.5f);
            // By 0.5 s the bob has lifted the buoy from 1 to 1.1.
            Assert.Equal(1.1f, buoy.transform.position.y, 3);
            // Before any Step, the middle blade sits 1 unit ahead on z.
            Assert.Equal(new Vector3(0, 0, 1), fan.transform.GetChild(1).localPosition);
            // Step(1) takes the arc out to 2. After one frame the middle blade is at z 2, and the
            // first blade lies 2 from the centre, 45 degrees off the middle toward -x.
            stepper.Step(1f);
            Engine.Step(1 / 60f);
            Assert.Equal(new Vector3(0, 0, 2), fan.transform.GetChild(1).localPosition);
            Assert.True(Vector3.Distance(new Vector3(-2, 0, 2).normalized * 2, fan.transform.GetChild(0).localPosition) < 1e-4f);
            // The drone is partway to the player, neither at its start nor there yet; its x is
            // kept to check that it goes on closing in.
            var dronePos = drone.transform.position.x;
            Assert.InRange(dronePos, 0.1f, 9f);
            // MatchPosition puts the shadow exactly on the player, and MatchRotation turns the
            // drone to the player's yaw of 90 degrees.
            Assert.Equal(new Vector3(10, 0, 0), shadow.transform.position);
            Assert.True(Quaternion.Angle(player.transform.rotation, drone.transform.rotation) < 0.1f);
            Assert.Empty(Engine.Errors);

            // After another 0.5 s the buoy has swung below its start to about 0.91. The drone has
            // moved further along x and is rising toward its lift of 1.
            Engine.Run(0.5f);
            Assert.InRange(buoy.transform.position.y, 0.9f, 0.92f);
            Assert.True(drone.transform.position.x > dronePos);
            Assert.InRange(drone.transform.position.y, 0.5f, 1f);
            // The angles are kept so the test can show that nothing turns once the spinners are
            // stopped; the wheel has passed 80 degrees and the top 9.
            var turned = (wheel.transform.eulerAngles.y, top.transform.eulerAngles.y);
            Assert.True(turned.Item1 > 80 && turned.Item2 > 9);
            // The spinners are stopped, the arc is put back to its first step, and the reaction
            // that sets the springs' activity is played. One frame then lets all of these take
            // hold.
            spinners.SetActivity(false);
            stepper.ResetStep();
            calm.PlayCollection();
            Engine.Step(1 / 60f);
            // The resting pose is read after that frame. The jelly's scale is not back to one, so
            // the springs stop where they are.
            var rest = (buoy.transform.position, jelly.transform.localScale);
            Assert.NotEqual(Vector3.one, rest.localScale);
            Engine.Run(0.5f);
            // Half a second later nothing has turned or moved, and the middle blade is back at z
            // 1.
            Assert.Equal(turned, (wheel.transform.eulerAngles.y, top.transform.eulerAngles.y));
            Assert.Equal(rest, (buoy.transform.position, jelly.transform.localScale));
            Assert.Equal(new Vector3(0, 0, 1), fan.transform.GetChild(1).localPosition);
        }

        [Fact]
        public void TriggerDelegator2DRelaysStaysAndDropsTheExitOfWhatItWasToldToForget()
        {
            GameObject ball = null;
            TriggerDelegator2D zone = null;
            var log = new System.Collections.Generic.List<string>();
            Engine.Build(() =>
            {
                var z = Go("Zone");
                Add<CircleCollider2D>(z, ("m_IsTrigger", true));
                // usesStay makes the relay report stays as well as enters and exits.
                zone = Add<TriggerDelegator2D>(z, ("usesStay", true));
                zone.E_OnTrigEnter += c => log.Add("enter");
                zone.E_OnTrigStay += c => log.Add("stay");
                zone.E_OnTrigExit += c => log.Add("exit");
                ball = Go("Ball", new Vector3(5, 0, 0));
                Add<CircleCollider2D>(ball);
                // A gravity scale of 0 keeps the ball where it is put.
                Add<Rigidbody2D>(ball, ("m_GravityScale", 0f));
            });
            // 0.1 s with the ball at x 5, so the first overlap comes only from the move.
            Engine.Run(0.1f);
            ball.transform.position = Vector3.zero;
            Engine.Run(0.1f);
            // Over 0.1 s the log holds one enter and then four stays, each on its own physics
            // check.
            Assert.Equal(new[] { "enter", "stay", "stay", "stay", "stay" }, log);
            Assert.True(zone.HasCol(ball.GetComponent<Collider2D>()));

            // ClearData makes the relay forget the ball, so leaving the zone raises no exit.
            zone.ClearData();
            ball.transform.position = new Vector3(5, 0, 0);
            Engine.Run(0.1f);
            Assert.DoesNotContain("exit", log);
            ball.transform.position = Vector3.zero;
            // Moving back in, 0.03 s is enough for a second enter, so a forgotten collider is
            // treated as new.
            Engine.Run(0.03f);
            Assert.Equal(2, log.FindAll(e => e == "enter").Count);
        }

        [Fact]
        public void MaterialGroupsReturnTheLengthOfTheFadeTheyStart()
        {
            MatFloatControllerGroup glossGroup = null;
            MatColorControllerGroup tintGroup = null;
            Renderer r = null;
            Engine.Build(() =>
            {
                var go = Go("Statue");
                r = Add<MeshRenderer>(go, ("m_Materials", new[] { new Material(Shader.Find("Standard")) }));
                var gloss = Add<MatFloatController>(go, ("mr", r));
                var tint = Add<MatColorController>(go, ("mr", r), ("highColor", Color.blue));
                glossGroup = Add<MatFloatControllerGroup>(go, ("controllers", new[] { gloss }));
                tintGroup = Add<MatColorControllerGroup>(go, ("controllers", new[] { tint }));
            });
            Engine.Step(1 / 60f);

            // TurnOn on each group returns the length of the fade it starts, here 0.5 s.
            Assert.Equal((0.5f, 0.5f), (glossGroup.TurnOn(0.5f), tintGroup.TurnOn(0.5f)));
            Engine.Run(0.4f);
            // At 0.4 s the gloss is still short of its end value.
            Assert.NotEqual(0.8f, r.sharedMaterials[0].GetFloat("_GlossIntensity"));
            Engine.Run(0.1f);
            // By 0.5 s, the length returned, the gloss reads 0.8 and the color has reached the
            // high blue.
            Assert.Equal((0.8f, Color.blue), (r.sharedMaterials[0].GetFloat("_GlossIntensity"), r.sharedMaterials[0].color));
        }
}
}
