using System.Linq;
using JG_Lib;
using JG_Lib.Utility;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EffectsTests : EngineTest
    {
        static GameObject Child(GameObject parent, string name, float x = 0)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            go.transform.localPosition = new Vector3(x, 0, 0);
            return go;
        }

        static ParticleSystem Particles(GameObject go, float duration, bool loop = false)
        {
            var ps = go.AddComponent<ParticleSystem>();
            var main = ps.main;
            main.duration = duration;
            main.loop = loop;
            main.startLifetime = 0.2f;
            main.playOnAwake = false;
            return ps;
        }

        /// <summary>A switcher that turns target on while ps plays (and 0.1 s more).</summary>
        static GoSwitcherParticle Switcher(GameObject on, GameObject target, ParticleSystem ps, float extra = 0.1f)
        {
            var sw = on.AddComponent<GoSwitcherParticle>();
            Engine.SetField(sw, "go", target);
            Engine.SetField(sw, "ps", ps);
            Engine.SetField(sw, "extraTimeDelay", extra);
            Engine.SetField(sw, "doDebug", false);
            return sw;
        }

        static int Copies(string name) => Object.FindObjectsOfType<Transform>(true).Count(t => t.name == name + "(Clone)");

        [Fact]
        public void FootstepsPlayPooledDustAtTheFeetAndReuseItOnceFreed()
        {
            var dust = Engine.CreatePrefab("Dust");
            var ps = Particles(dust, 0.3f);
            var sound = Child(Child(dust, "SoundSwitch"), "StepSound");
            sound.SetActive(false);
            var effect = dust.AddComponent<JG_FullEffect>();
            Engine.SetField(effect, "ps", ps);
            Engine.SetField(effect, "sfx", Switcher(sound.transform.parent.gameObject, sound, ps));
            Engine.Build(() =>
            {
                new GameObject("Pools").AddComponent<PoolsManager>();
                var hero = new GameObject("Hero");
                var anim = hero.AddComponent<Animator>();
                anim.AddState("Walk");
                anim.AddEvent("Walk", new AnimationEvent { time = 0.25f, functionName = "RightFoot" });
                anim.AddEvent("Walk", new AnimationEvent { time = 0.75f, functionName = "LeftFoot" });
                var feet = hero.AddComponent<AnimEventsFeet>();
                Engine.SetField(feet, "leftFootFX", effect);
                Engine.SetField(feet, "rightFootFX", effect);
                Engine.SetField(feet, "leftFootPos", Child(hero, "LeftFoot", -1).transform);
                Engine.SetField(feet, "rightFootPos", Child(hero, "RightFoot", 1).transform);
                Engine.SetField(feet, "destroyDelay", 0.9f);
            });
            Engine.Run(0.5f);
            var first = Object.FindObjectOfType<JG_FullEffect>();
            // The right foot's event is placed at the left anchor (AnimEventsFeet crosses them).
            Assert.Equal(-1f, first.transform.position.x);
            Assert.True(first.GetComponent<ParticleSystem>().isPlaying);
            Assert.True(first.transform.Find("SoundSwitch/StepSound").gameObject.activeSelf);

            Engine.Run(0.5f);
            Assert.Equal(2, Copies("Dust"));
            Assert.False(first.transform.Find("SoundSwitch/StepSound").gameObject.activeSelf);
            Engine.Run(0.2f);
            Assert.False(first.gameObject.activeSelf);

            Engine.Run(0.2f);
            Assert.True(first.gameObject.activeSelf);
            Engine.Run(0.6f);
            Assert.Equal(2, Copies("Dust"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AFreedCopyIsHandedOutOnceAgainAndReparentedOnlyInBothMode()
        {
            var prefab = Engine.CreatePrefab("Bullet");
            Assert.Null(PoolsManager.S_GetPoolable<Transform>(prefab, Vector3.zero));

            Transform p1 = null, p2 = null;
            Engine.Build(() =>
            {
                new GameObject("Pools").AddComponent<PoolsManager>();
                p1 = new GameObject("P1").transform;
                p2 = new GameObject("P2").transform;
            });
            var a = PoolsManager.S_GetPoolable<Transform>(prefab, Vector3.one, -1, p1, PoolsManager.SetParentMode.Both);
            var b = PoolsManager.S_GetPoolable<Transform>(prefab, Vector3.one, -1, p1);
            Assert.NotSame(a, b);
            Assert.Same(p1, a.parent);

            bool? lastActivity = null;
            a.GetComponent<Poolable>().OnSetActive += (go, on) => lastActivity = on;
            PoolsManager.instance.FreeGO(a.gameObject);
            PoolsManager.instance.FreeGO(a.gameObject);
            Assert.Equal((false, false), (a.gameObject.activeSelf, lastActivity.Value));

            var again = PoolsManager.S_GetPoolable<Transform>(prefab, Vector3.up, -1, p2, PoolsManager.SetParentMode.Both);
            Assert.Same(a, again);
            Assert.Equal((true, true, Vector3.up), (a.gameObject.activeSelf, lastActivity.Value, a.position));
            Assert.Same(p2, a.parent);
            Assert.NotSame(a, PoolsManager.S_GetPoolable<Transform>(prefab, Vector3.zero));

            PoolsManager.instance.FreeGO(b.gameObject);
            Assert.Same(b, PoolsManager.S_GetPoolable<Transform>(prefab, Vector3.zero, 0.5f, p2));
            Assert.Same(p1, b.parent);
            Engine.Run(0.6f);
            Assert.False(b.gameObject.activeSelf);
        }

        [Fact]
        public void PoolableComponentsFreeTheirCopyEachTimeItIsHandedOut()
        {
            var spark = Engine.CreatePrefab("Spark");
            var sparkPs = Particles(spark, 5f, loop: true);
            var flash = Child(spark, "Flash");
            var effect = spark.AddComponent<PoolableEffect>();
            Engine.SetField(effect, "freeTime", 1);
            Engine.SetField(effect, "ps", sparkPs);
            Engine.SetField(effect, "sfx", flash);
            var shell = Engine.CreatePrefab("Shell");
            Engine.SetField(shell.AddComponent<PoolableAutoFree>(), "autoFreeDelay", 0.5f);
            Engine.Build(() => new GameObject("Pools").AddComponent<PoolsManager>());

            var s = PoolsManager.S_GetPoolable<ParticleSystem>(spark, Vector3.zero);
            Assert.True(s.isPlaying);
            Engine.Run(1.1f);
            Assert.False(s.gameObject.activeSelf);
            Assert.False(s.transform.Find("Flash").gameObject.activeSelf);

            for (int i = 0; i < 2; i++)
            {
                var copy = PoolsManager.S_GetPoolable<Transform>(shell, Vector3.zero);
                Engine.Run(0.4f);
                Assert.True(copy.gameObject.activeSelf);
                Engine.Run(0.2f);
                Assert.False(copy.gameObject.activeSelf);
            }
            Assert.Equal(1, Copies("Shell"));
        }

        [Fact]
        public void ObjectsDisableOrDieAfterTheirTime()
        {
            GameObject byFrames = null, bySeconds = null, dies = null, diesWithParticles = null;
            Engine.Build(() =>
            {
                byFrames = new GameObject("ByFrames");
                Engine.SetField(byFrames.AddComponent<DisableAfterTime>(), "useFramesDelay", true);
                bySeconds = new GameObject("BySeconds");
                Engine.SetField(bySeconds.AddComponent<DisableAfterTime>(), "disableTime", 0.5f);
                dies = new GameObject("Dies");
                dies.AddComponent<DieAfterTime>();
                diesWithParticles = new GameObject("DiesWithParticles");
                var ps = Particles(diesWithParticles, 5f, loop: true);
                var main = ps.main;
                main.playOnAwake = true;
                var die = diesWithParticles.AddComponent<DieAfterTimeParticle>();
                Engine.SetField(die, "ps", ps);
                Engine.SetField(die, "timeAfterDeath", 0.5f);
            });
            Engine.Step(1 / 60f);
            Engine.Step(1 / 60f);
            Assert.True(byFrames.activeSelf);
            Engine.Step(1 / 60f);
            Assert.False(byFrames.activeSelf);

            Engine.Run(0.4f);
            Assert.True(bySeconds.activeSelf);
            Engine.Run(0.2f);
            Assert.False(bySeconds.activeSelf);

            // The particles that are out when the emission stops at 0.5 s live 0.2 s more.
            Assert.True(diesWithParticles);
            Engine.Run(0.15f);
            Assert.False(diesWithParticles);
            Assert.True(dies);
            Engine.Run(0.3f);
            Assert.False(dies);
        }

        [Fact]
        public void SwitchersFlickAndFollowTheirParticles()
        {
            GameObject model = null, loopSound = null;
            GOFlickerStatic flicker = null;
            JG_FullEffectLoop loop = null;
            Engine.Build(() =>
            {
                var root = new GameObject("Ghost");
                model = Child(root, "Model");
                var sw = Switcher(Child(root, "Switcher"), model, Particles(Child(root, "Idle"), 1f), extra: 0f);
                flicker = root.AddComponent<GOFlickerStatic>();
                Engine.SetField(flicker, "goSwitcher", sw);
                Engine.SetField(flicker, "flicksCount", 3);
                Engine.SetField(flicker, "timeBetweenFlicks", 0.1f);

                var fire = new GameObject("Fire");
                var ps = Particles(fire, 1f, loop: true);
                loopSound = Child(fire, "Crackle");
                loopSound.SetActive(false);
                loop = fire.AddComponent<JG_FullEffectLoop>();
                var starter = Switcher(Child(fire, "SoundSwitch"), loopSound, ps);
                Engine.SetField(loop, "ps", ps);
                Engine.SetField(loop, "sfxStarter", starter);
                Engine.SetField(loop, "sfxStopper", starter);
            });
            int blinks = 0;
            for (int i = 0; i < 60; i++)
            {
                bool was = model.activeSelf;
                Engine.Step(1 / 60f);
                if (was && !model.activeSelf) blinks++;
            }
            Assert.Equal(4, blinks);
            Assert.True(model.activeSelf);

            loop.Play(1f);
            Engine.Run(0.9f);
            Assert.True(loopSound.activeSelf);
            Engine.Run(0.5f);
            Assert.False(loopSound.activeSelf);
            Assert.False(loop.GetComponent<ParticleSystem>().isPlaying);
        }

        [Fact]
        public void TheEffectsMakerPlaysACopyWhereATaggedColliderEntersPooledOnlyWithAPool()
        {
            var hit = Engine.CreatePrefab("Hit");
            Engine.SetField(hit.AddComponent<JG_FullEffect>(), "ps", Particles(hit, 0.2f));
            GameObject enemy = null, ally = null;
            Engine.Build(() =>
            {
                var maker = new GameObject("Spikes").AddComponent<JG_FullEffectsMaker>();
                maker.gameObject.AddComponent<SphereCollider>().isTrigger = true;
                maker.tagsToDetect.Add("Enemy");
                Engine.SetField(maker, "effect", hit.GetComponent<JG_FullEffect>());
                Engine.SetField(maker, "deathTime", 0.5f);
                foreach (var name in new[] { "Enemy", "Ally" })
                {
                    var body = new GameObject(name) { tag = name == "Enemy" ? "Enemy" : "Untagged" };
                    body.transform.position = new Vector3(0, 5, 0);
                    body.AddComponent<SphereCollider>();
                    body.AddComponent<Rigidbody>().isKinematic = true;
                    if (name == "Enemy") enemy = body; else ally = body;
                }
            });
            Engine.Step(1 / 60f);
            ally.transform.position = enemy.transform.position = new Vector3(0.5f, 0, 0);
            Engine.Run(0.1f);
            var copy = Object.FindObjectOfType<JG_FullEffect>();
            Assert.Equal((1, 0.5f), (Copies("Hit"), copy.transform.position.x));
            Assert.True(copy.GetComponent<ParticleSystem>().isPlaying);
            Engine.Run(0.5f);
            Assert.Equal(0, Copies("Hit"));

            Engine.Build(() => new GameObject("Pools").AddComponent<PoolsManager>());
            enemy.transform.position = new Vector3(0, 5, 0);
            Engine.Run(0.1f);
            enemy.transform.position = Vector3.zero;
            Engine.Run(0.6f);
            copy = Object.FindObjectsOfType<JG_FullEffect>(true).Single();
            Assert.NotNull(copy.GetComponent<Poolable>());
            Assert.False(copy.gameObject.activeSelf);
        }
    }
}
