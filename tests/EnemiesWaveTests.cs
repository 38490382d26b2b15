using System.Collections.Generic;
using System.Linq;
using JG_Lib.Characters;
using JG_Lib.Utility;
using UnityEngine;
using WellaNor.Characters;
using Xunit;

namespace Game.Tests
{
    public class EnemiesWaveTests : EngineTest
    {
        /// <summary>A wave of count entries of one prefab, with three spawn points at x = 0, 1, 2.</summary>
        static EnemiesWave Wave(GameObject parent, string name, GameObject prefab, int count, EnemiesWave.SpawnMethod method = EnemiesWave.SpawnMethod.Loop)
        {
            var go = new GameObject(name);
            if (parent) go.transform.SetParent(parent.transform);
            go.AddComponent<EnemySpawner>();
            var wave = go.AddComponent<EnemiesWave>();
            var head = new GameObject("Points");
            for (int i = 0; i < 3; i++)
                new GameObject("P" + i).transform.SetParent(head.transform);
            for (int i = 0; i < 3; i++)
                head.transform.GetChild(i).position = new Vector3(i, 0, 0);
            var entries = new List<EnemiesWaveSpawnable>();
            for (int i = 0; i < count; i++)
            {
                var entry = ScriptableObject.CreateInstance<EnemiesWaveSpawnable>();
                entry.go = prefab;
                entries.Add(entry);
            }
            Engine.SetField(wave, "spawnables", entries);
            Engine.SetField(wave, "spawnPointsHead", head);
            Engine.SetField(wave, "spawnMethd", method);
            return wave;
        }

        static List<float> SpawnedXs(string name) =>
            Object.FindObjectsOfType<Transform>().Where(t => t.name == name + "(Clone)").Select(t => t.position.x).ToList();

        [Fact]
        public void AWaveSpawnsItsEntriesInOrderAtPingPongPointsAndCompletes()
        {
            var grunt = Engine.CreatePrefab("Grunt");
            grunt.AddComponent<Animator>();
            grunt.AddComponent<GW_Health>();
            grunt.AddComponent<AIUnit>();
            EnemiesWave wave = null;
            Engine.Build(() => wave = Wave(null, "Wave", grunt, 4, EnemiesWave.SpawnMethod.PingPong));
            int started = 0, completed = 0;
            wave.onWaveStarted.AddListener(() => started++);
            wave.onWaveCompleted.AddListener(() => completed++);

            // Each entry waits for the death of the unit it spawned before the next comes.
            wave.ActivateWave();
            for (int i = 1; i <= 4; i++)
            {
                Engine.Run(0.45f);
                Assert.Equal(i, SpawnedXs("Grunt").Count);
                Assert.True(wave.isRunning);
                Object.FindObjectsOfType<AIUnit>().Single(u => !u.isDead).Die();
            }
            Engine.Run(0.2f);
            Assert.Equal(new List<float> { 0, 1, 2, 1 }, SpawnedXs("Grunt"));
            Assert.Equal((1, 1, false), (started, completed, wave.isRunning));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void SpawnPointsLoopOrArePickedAtRandomAndAStoppedWaveDoesNotComplete()
        {
            var grunt = Engine.CreatePrefab("Grunt");
            var imp = Engine.CreatePrefab("Imp");
            EnemiesWave loop = null, rnd = null;
            Engine.Build(() =>
            {
                loop = Wave(null, "Loop", grunt, 4);
                rnd = Wave(null, "Rnd", imp, 6, EnemiesWave.SpawnMethod.RND);
            });
            int completed = 0;
            rnd.onWaveCompleted.AddListener(() => completed++);
            loop.ActivateWave();
            rnd.ActivateWave();
            Engine.Run(1.5f);
            Assert.Equal(new List<float> { 0, 1, 2, 0 }, SpawnedXs("Grunt"));
            Assert.Equal(6, SpawnedXs("Imp").Count);
            Assert.All(SpawnedXs("Imp"), x => Assert.Contains(x, new[] { 0f, 1f, 2f }));
            Assert.True(SpawnedXs("Imp").Distinct().Count() > 1);

            rnd.ActivateWave();
            Engine.Run(0.3f);
            rnd.StopWave();
            Engine.Run(1f);
            Assert.Equal((1, false), (completed, rnd.isRunning));
            Assert.Equal(7, SpawnedXs("Imp").Count);

            // Switched off mid-wave, it runs again once back on.
            rnd.ActivateWave();
            Engine.Run(0.3f);
            rnd.gameObject.SetActive(false);
            rnd.gameObject.SetActive(true);
            rnd.ActivateWave();
            Engine.Run(1.5f);
            Assert.Equal((2, false), (completed, rnd.isRunning));
        }

        [Theory]
        [InlineData(EnemiesWavesManager.MoveMode.OneShot, "ABC")]
        [InlineData(EnemiesWavesManager.MoveMode.Loop, "ABCAB")]
        [InlineData(EnemiesWavesManager.MoveMode.PingPong, "ABCBA")]
        public void TheManagerRunsItsChildWavesInItsOrder(EnemiesWavesManager.MoveMode mode, string order)
        {
            var grunt = Engine.CreatePrefab("Grunt");
            EnemiesWavesManager manager = null;
            var ran = "";
            Engine.Build(() =>
            {
                var go = new GameObject("Manager");
                foreach (var name in new[] { "A", "B", "C" })
                    Wave(go, name, grunt, 1).onWaveStarted.AddListener(() => ran += name);
                manager = go.AddComponent<EnemiesWavesManager>();
                Engine.SetField(manager, "moveMode", mode);
            });
            int completed = 0;
            manager.onCompleted.AddListener(() => completed++);
            manager.ActivateManager();
            Engine.Run(1.6f);
            Assert.Equal(order, ran.Substring(0, System.Math.Min(ran.Length, order.Length)));
            Assert.True(ran.Length >= order.Length);
            Assert.Equal(mode == EnemiesWavesManager.MoveMode.OneShot, completed == 1);
        }

        [Fact]
        public void ALoopOfWavesThatEndAtOnceTakesAFrameForEach()
        {
            EnemiesWavesManager manager = null;
            int started = 0;
            Engine.Build(() =>
            {
                var go = new GameObject("Manager");
                for (int i = 0; i < 2; i++)
                    Wave(go, "Empty" + i, null, 0).onWaveStarted.AddListener(() => started++);
                manager = go.AddComponent<EnemiesWavesManager>();
                Engine.SetField(manager, "moveMode", EnemiesWavesManager.MoveMode.Loop);
            });
            manager.ActivateManager();
            for (int i = 0; i < 10; i++) Engine.Step(1 / 60f);
            Assert.InRange(started, 5, 10);
            Assert.True(manager.isRunning);

            // Switched off and on, it can be started again.
            manager.gameObject.SetActive(false);
            manager.gameObject.SetActive(true);
            started = 0;
            manager.ActivateManager();
            for (int i = 0; i < 10; i++) Engine.Step(1 / 60f);
            Assert.InRange(started, 5, 10);
        }
    }
}
