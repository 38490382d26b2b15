using System.Collections.Generic;
using System.Linq;
using Honor.Characters;
using JG_Lib.Utility;
using UnityEngine;
using WellaNor.Utility;
using Xunit;

namespace Game.Tests
{
    public class WavesTests : EngineTest
    {
        static GameObject Point(string name, float x) => new GameObject(name) { transform = { position = new Vector3(x, 0, 0) } };

        /// <summary>A spawn effect prefab whose animation reports A_OnCompletedSpawning 0.4 s in.</summary>
        static EnemySpawnerAnimVFX SpawnEffect()
        {
            var vfx = Engine.CreatePrefab("SpawnVFX");
            var anim = vfx.AddComponent<Animator>();
            anim.AddState("Spawn", length: 0.5f, loop: false);
            anim.AddEvent("Spawn", new AnimationEvent { time = 0.4f, functionName = "A_OnCompletedSpawning" });
            var fx = vfx.AddComponent<EnemySpawnerAnimVFX>();
            Engine.SetField(fx, "destroyAfter", 0.3f);
            return fx;
        }

        static int Copies(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");

        [Fact]
        public void AnOrganizedWaveSpawnsThroughTheEffectAtItsPointsInTurnUpToItsMaximum()
        {
            var enemy = Engine.CreatePrefab("Enemy");
            enemy.AddComponent<WaveListener>();
            var effect = SpawnEffect();
            EnemiesOrganizerSimple organizer = null;
            Transform p0 = null, p1 = null;
            Engine.Build(() =>
            {
                p0 = Point("P0", 5).transform;
                p1 = Point("P1", -5).transform;
                var go = new GameObject("Organizer");
                Engine.SetField(go.AddComponent<EnemySpawner>(), "spawnEffect", effect);
                organizer = go.AddComponent<EnemiesOrganizerSimple>();
                var wave = (Wave)Engine.GetField(organizer, "wave");
                Engine.SetField(wave, "spawnables", new List<GameObject> { enemy });
                Engine.SetField(wave, "spawnPoints", new List<Transform> { p0, p1 });
                Engine.SetField(wave, "maxAlive", 2);
            });
            var spawned = new List<GameObject>();
            Engine.Step(1 / 60f);
            ((Wave)Engine.GetField(organizer, "wave")).onSpawned += (w, e) => spawned.Add(e);

            organizer.SetActivity(true);
            Engine.Run(1.05f);
            Assert.Single(spawned);
            Assert.False(spawned[0].activeSelf);
            Assert.NotNull(Object.FindObjectOfType<EnemySpawnerAnimVFX>());

            Engine.Run(0.45f);
            Assert.True(spawned[0].activeSelf);
            Assert.Equal(p0.position, spawned[0].transform.position);

            Engine.Run(0.4f);
            Assert.Null(Object.FindObjectOfType<EnemySpawnerAnimVFX>());

            Engine.Run(3f);
            Assert.Equal(2, spawned.Count);
            Assert.Equal(p1.position, spawned[1].transform.position);
            Assert.Equal(2, Copies("Enemy"));

            spawned[0].GetComponent<WaveListener>().AssignAsFinished();
            Engine.Run(0.1f);
            Assert.Equal(3, spawned.Count);
            Assert.Equal(p0.position, spawned[2].transform.position);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheSpawnerEnablesCallsOrSpawnsAtThePointAndReportsEachUnit()
        {
            var prefab = Engine.CreatePrefab("Grunt");
            GameObject waiting = null, sleeping = null;
            Transform point = null;
            EnemySpawner spawner = null;
            Engine.Build(() =>
            {
                point = Point("Point", 3).transform;
                waiting = Point("Waiting", 0);
                waiting.SetActive(false);
                sleeping = new GameObject("Sleeping");
                spawner = new GameObject("Spawner").AddComponent<EnemySpawner>();
            });
            Engine.Step(1 / 60f);
            int activated = 0, done = 0;
            spawner.onUnitActivated += () => activated++;

            Assert.Same(waiting, spawner.EnableGameObject(waiting, point, () => done++));
            Assert.True(waiting.activeSelf);
            Assert.Equal(point.position, waiting.transform.position);

            var spawned = spawner.SpawnGameObject(prefab, point, true, () => done++);
            Assert.True(spawned.activeSelf);
            Assert.Same(point, spawned.transform.parent);
            Assert.Equal((2, 2), (activated, done));

            // The function call goes through the spawn effect: nothing happens until it reports.
            Engine.SetField(spawner, "spawnEffect", SpawnEffect());
            var receiver = sleeping.AddComponent<WaveListener>();
            bool called = false;
            receiver.E_OnAssignAsFinished += go => called = true;
            spawner.CallFunc(sleeping, point, "AssignAsFinished", () => done++);
            Assert.False(called);
            Engine.Run(0.5f);
            Assert.True(called);
            Assert.Equal((3, 3), (activated, done));
        }

        [Fact]
        public void TheBasicOrganizerSpawnsEveryIntervalUntilItsCount()
        {
            var a = Engine.CreatePrefab("A");
            var b = Engine.CreatePrefab("B");
            EnemiesOrganizerBasic organizer = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Organizer");
                go.AddComponent<EnemySpawner>();
                organizer = go.AddComponent<EnemiesOrganizerBasic>();
                Engine.SetField(organizer, "spawnables", new List<GameObject> { a, b });
                Engine.SetField(organizer, "spawnIndex", 1);
                Engine.SetField(organizer, "maxSpawnedEnemiesCount", 3);
            });
            organizer.SetActivity(true);
            Engine.Run(2.5f);
            Assert.Equal(2, Copies("B"));
            Engine.Run(3f);
            Assert.Equal(3, Copies("B"));
            Assert.Equal(0, Copies("A"));
        }

        [Fact]
        public void SpawnRNDNeverPicksAWeightOfZero()
        {
            var kept = Engine.CreatePrefab("Kept");
            var never = Engine.CreatePrefab("Never");
            SpawnRND spawner = null;
            Engine.Build(() =>
            {
                spawner = Point("Dropper", 4).AddComponent<SpawnRND>();
                var entries = new List<RandomizableGO> { new RandomizableGO(), new RandomizableGO() };
                Engine.SetField(entries[0], "go", never);
                Engine.SetField(entries[1], "go", kept);
                Engine.SetField(entries[1], "weigth", 1);
                Engine.SetField(spawner, "spawnables", entries);
            });
            for (int i = 0; i < 5; i++) spawner.RunSpawner();
            var made = GameObject.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)")).ToList();
            Assert.Equal(5, made.Count);
            Assert.All(made, t => Assert.Equal(("Kept(Clone)", 4f), (t.name, t.position.x)));
        }

        [Fact]
        public void TheTimedDetectorAttacksFasterWhileItsGroupIsFull()
        {
            var attack = Engine.CreatePrefab("Attack");
            TimedDetectorSpawner detector = null;
            GameObject player = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Detector");
                var zone = new GameObject("Zone");
                zone.transform.SetParent(go.transform);
                zone.AddComponent<SphereCollider>().isTrigger = true;
                var delegator = zone.AddComponent<TriggerDelegator>();
                Engine.SetField(go.AddComponent<TriggerDelegatorsGroup>(), "delegatorsGroup", new List<TriggerDelegator> { delegator });
                detector = go.AddComponent<TimedDetectorSpawner>();
                Engine.SetField(detector, "attackPrefab", attack);
                Engine.SetField(detector, "attacksSpawnPoint", go.transform);
                player = Point("Player", 50);
                player.AddComponent<SphereCollider>();
                player.AddComponent<Rigidbody>().isKinematic = true;
            });
            int ticks = 0;
            detector.onTicked.AddListener(() => ticks++);
            Engine.Run(3f);
            Assert.Equal(0, ticks);

            // Inside the zone the waits run 2.5, 2.0 and 1.5 s.
            player.transform.position = Vector3.zero;
            Engine.Run(2.45f);
            Assert.Equal(0, ticks);
            Engine.Run(2.15f);
            Assert.Equal(2, ticks);
            Engine.Run(1.5f);
            Assert.Equal(3, ticks);
            Assert.Equal(3, Copies("Attack"));
        }
    }
}
