/*
 * Builds projectile scenes in code and checks how arrows fly and what they report. Marker prefabs
 * for the 3D and 2D paths are registered as resources. A pooled bolt prefab carries contact events
 * that switch its trail and leave an effect behind. Scene arrows arc, fly to a point, or fly along
 * a local axis in 2D. The Go and Add helpers from SceneHelpersTests create objects and add
 * components with named fields set, and the test steps the engine. It checks positions and a log
 * of the basic and homing reach events, then hands out the same pooled bolt again.
 */
using System.Collections.Generic;
using JG_Lib;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.Events;
using WellaNor.Utility;
using Xunit;
using static Game.Tests.SceneHelpersTests;

namespace Game.Tests
{
    /// <summary>The projectiles, built as a scene and its Resources folder hold them.</summary>
    public class ProjectilesTests : EngineTest
    {
        /// <summary>The marker prefabs of Resources/: trigger spheres (circles in 2D); the homing ones
        /// carry a kinematic body that follows the target.</summary>
        static void Markers()
        {
            // One pass with no suffix builds the 3D markers, and a pass with "2D" builds the 2D
            // markers with colliders and a gravity-free body.
            foreach (var suffix in new[] { "", "2D" })
            {
                var basic = Engine.CreatePrefab("ArrowBasicTarget" + suffix);
                var homing = Engine.CreatePrefab("ArrowHomingTarget" + suffix);
                if (suffix == "")
                {
                    Add<SphereCollider>(basic, ("m_IsTrigger", true));
                    Add<Rigidbody>(homing, ("m_IsKinematic", true));
                    Add<SphereCollider>(homing, ("m_IsTrigger", true));
                    homing.AddComponent<ArrowHomingTarget>();
                }
                else
                {
                    Add<CircleCollider2D>(basic, ("m_IsTrigger", true));
                    Add<Rigidbody2D>(homing, ("m_GravityScale", 0f));
                    Add<CircleCollider2D>(homing, ("m_IsTrigger", true));
                    homing.AddComponent<ArrowHomingTarget2D>();
                }
                // Each marker is registered under its prefab's name, so code that loads it from
                // Resources finds it there.
                Engine.RegisterResource(basic.name, basic);
                Engine.RegisterResource(homing.name, homing);
            }
        }

        /// <summary>
        /// The body has gravity off and a ConstantForce, and the Arrow gets the given fields set.
        /// </summary>
        static Arrow Arrow3D(GameObject go, params (string, object)[] fields)
        {
            Add<Rigidbody>(go, ("m_UseGravity", false));
            go.AddComponent<ConstantForce>();
            return Add<Arrow>(go, fields);
        }

        [Fact]
        public void ArrowsFlyStraightInAnArcOrForwardToTheirMarkersAndReportWhatTheyReach()
        {
            Markers();
            var spark = Engine.CreatePrefab("Spark");
            var shard = Engine.CreatePrefab("Shard");
            var flash = Engine.CreatePrefab("Flash");
            // A pooled bolt: straight to where the target stood, then homing onto it; its trail
            // shows from the launch until that first point.
            var bolt = Engine.CreatePrefab("Bolt");
            var trail = Go("Trail", default, bolt.transform);
            // At 5 m/s the bolt flies to where its target stood, then homes onto it, and it uses
            // distance detection.
            Arrow3D(bolt, ("travelSpeed", 5f), ("homing", AbsArrow.HomingType.TargetPointThenHome), ("detectionType", AbsArrow.DetectionType.Distance));
            var onSetup = Go("OnSetup", default, bolt.transform);
            Add<UnitEventsCollection>(onSetup);
            // The setup events switch the trail on; the basic-target events below switch it off,
            // because activity is left at its default.
            Add<P_SetObjsActivity>(onSetup, ("objs", new[] { trail }), ("activity", true));
            var onBasic = Go("OnBasic", default, bolt.transform);
            Add<UnitEventsCollection>(onBasic);
            Add<P_SetObjsActivity>(onBasic, ("objs", new[] { trail }));
            // On reaching the homing target the bolt spawns a spark at itself and attaches it, and
            // it goes back to the pool 0.5 s later.
            Add<ArrowContacts>(bolt, ("onSetup", onSetup.GetComponent<UnitEventsCollection>()), ("onBasicTarget", onBasic.GetComponent<UnitEventsCollection>()),
                ("collisionEffect", spark), ("effectsSpawnPoint", bolt.transform), ("makeEffectOnHoming", true), ("attachCollisionEffect", true), ("timeBeforeFreeing", 0.5f));

            GameObject dummy = null, crate = null, bird = null;
            Arrow lob = null, flare = null;
            Arrow2D dart = null;
            UnityEvent split = new UnityEvent(), halfway = new UnityEvent();
            Engine.Build(() =>
            {
                // The PoolsManager must exist for S_GetPoolable to hand out bolts.
                new GameObject("Pools").AddComponent<PoolsManager>();
                dummy = Go("Dummy", new Vector3(10, 0, 0));
                // The dummy's chest, 1 m up, is its Middle body piece; the spark later ends up
                // parented to it.
                var chest = Go("Chest", new Vector3(10, 1, 0), dummy.transform);
                dummy.AddComponent<CharaBodyPiece>().pieces.Add(new CharaBodyPiece.BodyPiece { pieceType = BodyPieceType.Middle, pieceTransform = chest.transform });
                crate = Go("Crate", new Vector3(8, 0, 6));
                bird = Go("Bird", new Vector3(0, 10, 0));
                // An arc that splits halfway into a shard aimed at the crate.
                lob = Arrow3D(Go("Lob", new Vector3(0, 0, 6)), ("moveMode", AbsArrow.MoveMode.TravelInArc));
                // An arc from (0, 0, 6) toward the crate at (8, 0, 6), with one progress event
                // that the test wires to spawning a shard.
                Add<ArrowProgressor>(lob.gameObject, ("travelPToEvents", new List<ArrowProgressor.FToEvent> { new ArrowProgressor.FToEvent { e = split } }));
                Add<ArrowSubObjCreator>(lob.gameObject, ("obj", shard));
                // A flare shot at a point, which tells when it is halfway there and flashes there.
                flare = Arrow3D(Go("Flare", new Vector3(0, 0, -6)), ("travelSpeed", 5f), ("detectionType", AbsArrow.DetectionType.Distance));
                Add<ArrowProgressor>(flare.gameObject, ("travelPToEvents", new List<ArrowProgressor.FToEvent> { new ArrowProgressor.FToEvent { e = halfway } }));
                Add<ArrowContacts>(flare.gameObject, ("collisionEffect", flash), ("effectsSpawnPoint", flare.transform), ("makeEffectOnBasic", true), ("attachCollisionEffect", true));
                // A 2D dart that flies along its right axis, turning after the bird.
                var d = Go("Dart", Vector3.zero);
                Add<Rigidbody2D>(d, ("m_GravityScale", 0f));
                d.AddComponent<ConstantForce2D>();
                Add<CircleCollider2D>(d, ("m_IsTrigger", true), ("m_Radius", 0.1f));
                dart = Add<Arrow2D>(d, ("moveMode", AbsArrow.MoveMode.ToLocalForward), ("homing", AbsArrow.HomingType.Homing));
            });
            split.AddListener(lob.GetComponent<ArrowSubObjCreator>().CreateSubObj);
            // One step runs before the pooled bolt is taken and the listeners are added.
            Engine.Step(1 / 60f);
            var log = new List<string>();
            halfway.AddListener(() => log.Add("Flare halfway at " + Mathf.Round(flare.transform.position.x)));
            var b = PoolsManager.S_GetPoolable<Arrow>(bolt, Vector3.zero);
            foreach (var a in new AbsArrow[] { b, dart })
            {
                a.E_OnBasicTarget += g => log.Add(g.name + " basic");
                a.E_OnHomingTarget += g => log.Add(g.name + " homing");
            }

            b.Setup(dummy.transform);
            lob.Setup(crate.transform);
            dart.Setup(bird.transform);
            flare.Setup(new Vector3(10, 0, -6));
            Engine.Run(0.4f);
            Assert.True(b.transform.Find("Trail").gameObject.activeSelf);
            Assert.True(lob.transform.position.y > 2.5f);
            // Both targets move after launch: the bolt keeps heading for the old point, while the
            // dart turns after the bird.
            dummy.transform.position = new Vector3(10, 0, 3);
            bird.transform.position = new Vector3(5, 10, 0);
            Engine.Run(0.3f);
            var made = GameObject.Find("Shard(Clone)").transform;
            // The lob has been destroyed once the shard is split off, so the Unity object counts
            // as false.
            Assert.False(lob);
            // The shard is made near x = 4, half of the lob's 8 m flight, and faces the crate.
            Assert.InRange(made.position.x, 3.5f, 4.5f);
            Assert.True(Vector3.Angle(crate.transform.position - made.position, made.forward) < 1);

            Engine.Run(1f);
            Assert.Equal(new[] { "Flare halfway at 5", "Dart homing" }, log);
            Assert.InRange(dart.transform.position.x, 3f, 5f);
            // After 1.7 s at 5 m/s the bolt is 8.5 m along its straight line toward (10, 0, 0).
            Assert.Equal(new Vector3(8.5f, 0, 0).ToString(), b.transform.position.ToString());
            Engine.Run(0.8f);
            // It reaches that point at 2 s and logs the basic event, then homes onto the dummy,
            // now at (10, 0, 3), and logs the homing event.
            Assert.Equal(new[] { "Flare halfway at 5", "Dart homing", "Bolt(Clone) basic", "Bolt(Clone) homing" }, log);
            Assert.False(b.transform.Find("Trail").gameObject.activeSelf);
            var hit = GameObject.Find("Spark(Clone)").transform;
            // The spark sits where the bolt is and is parented to the dummy's chest piece.
            Assert.True(Vector3.Distance(b.transform.position, hit.position) < 1e-4f);
            Assert.Equal("Chest", hit.parent.name);
            Assert.Null(GameObject.Find("Flash(Clone)").transform.parent); // the flare had only a point
            Assert.True(Vector3.Distance(b.transform.position, dummy.transform.position) < 0.6f);
            // No homing marker is left once the bolt has reached its target.
            Assert.Null(Object.FindObjectOfType<AbsArrowHomingTarget>());
            Engine.Run(0.5f);
            // 0.5 s after impact the bolt is inactive, back in the pool.
            Assert.False(b.gameObject.activeSelf);

            // Handed out again, the same bolt flies again with its trail on; its spark sticks to
            // the crate, which has no body pieces.
            Assert.Same(b, PoolsManager.S_GetPoolable<Arrow>(bolt, new Vector3(8, 0, 1)));
            // The same instance, handed out at (8, 0, 1), flies 2.5 m in 0.5 s toward the crate at
            // (8, 0, 6), reaching (8, 0, 3.5).
            b.Setup(crate.transform);
            Engine.Run(0.5f);
            Assert.True(b.transform.Find("Trail").gameObject.activeSelf);
            Assert.Equal(new Vector3(8, 0, 3.5f).ToString(), b.transform.position.ToString());
            Engine.Run(0.6f);
            // The crate has no body pieces, so the spark is parented to the crate itself.
            Assert.NotNull(crate.transform.Find("Spark(Clone)"));
            Assert.Empty(Engine.Errors);
        }
    }
}
