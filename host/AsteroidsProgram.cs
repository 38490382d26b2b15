/*
 * Builds the asteroid shooter scene and loads it. Start registers BuildScene under the scene name
 * and then loads that scene. BuildScene first makes the templates: particle effects, bullet, enemy
 * and asteroid. The later objects point at those templates, so they must exist first. It then
 * builds the live objects: the player ship, the camera, the six asteroid copies, the enemy spawner
 * and the health bar. The helpers Body, Health and Particles give every object the same physics,
 * health and particle setup.
 */
using JG_Lib.AAADemo;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The asteroid shooter of JG_Lib/AAADemo/ExampleCodes.cs (JB_03): the ship, the camera that
    /// follows and shakes, a field of asteroids, the enemy spawner and the health bar. Bullets,
    /// asteroids, enemies and explosions are prefabs. The ship turns toward where it moves (axis
    /// Horizontal / Vertical), fires with Space and takes its abilities with keys 1, 2 and 3
    /// (Speedy, Ghost, SpeedyGhost: animator states carrying the tags the abilities read).
    /// It is a top-down scene, so every body has a gravity scale of 0.
    /// </summary>
    public static class AsteroidsProgram
    {
        /// <summary>
        /// Start uses this one name twice, once to register the builder and once to load the scene.
        /// </summary>
        public const string FirstScene = "JB_03_AsteroidBlaster";

        /// <summary>Where the scene's asteroids sit, far enough apart that their orbits never touch.</summary>
        public static readonly Vector3[] AsteroidPositions =
        {
            new Vector3(4, 0, 0), new Vector3(-4, 2, 0), new Vector3(0, 5, 0), new Vector3(5, -4, 0), new Vector3(-5, -4, 0), new Vector3(8, 3, 0),
        };

        public static void Start()
        {
            // Registration has to come before LoadScene so that the loader can find BuildScene
            // under this name.
            Engine.RegisterScene(FirstScene, BuildScene);
            Engine.LoadScene(FirstScene);
        }

        static void BuildScene()
        {
            // The explosion is built first because the enemy AI, the asteroid and all three Health
            // components take it as their death effect. It lasts 1 s, and the spark lasts 0.2 s.
            var explosion = Particles("Explosion", 1f);
            explosion.AddComponent<Demo_03_CamShaker>();
            var spark = Particles("Spark", 0.2f);

            // A small trigger circle with radius 0.1, so bullets pass through what they hit
            // instead of bouncing off.
            var bullet = Body(Engine.CreatePrefab("Bullet"), 0.1f, true);
            var b = bullet.AddComponent<Demo_03_Bullet>();
            b.bulletContactParticle = spark;
            // These entries are compared with object names, which is why the scene's asteroid
            // copies are renamed to exactly "Asteroid" further down.
            b.hittableNames.AddRange(new[] { "Asteroid", "Enemy" });

            // A solid collider with radius 0.5, unlike the trigger colliders of the bullet and
            // asteroid.
            var enemy = Body(Engine.CreatePrefab("Enemy"), 0.5f, false);
            Engine.SetField(Mover(enemy), "facingMode", Demo_03_ShipMover.FacingMode.MoveDir);
            // GetComponent returns the mover that Mover added on the line above, because Mover
            // adds exactly one ShipMover per call.
            enemy.GetComponent<Demo_03_ShipMover>().maxMoveSpeed = 3f;
            enemy.GetComponent<Demo_03_ShipMover>().acceleration = 5f;
            enemy.AddComponent<Demo_03_AI>().explosionPrefab = explosion;
            Health(enemy, 20, explosion);

            // The asteroid is a trigger body, so nothing collides with it physically and contact
            // has to come through trigger events.
            var asteroid = Body(Engine.CreatePrefab("Asteroid"), 0.5f, true);
            var a = asteroid.AddComponent<Demo_03_Asteriod>();
            // The SpriteRenderer is added here and handed to the asteroid component, together with
            // its three sprite choices.
            a.sr = asteroid.AddComponent<SpriteRenderer>();
            a.asteroidSprites = new[] { Sprite("Asteroid_A"), Sprite("Asteroid_B"), Sprite("Asteroid_C") };
            a.particleOnDeath = explosion;
            Health(asteroid, 40, explosion);

            // the ship: it faces +x (turnOffset 90), so its muzzle points its up along the ship's right
            var player = Body(new GameObject("Player") { tag = "Player" }, 0.5f, false);
            Engine.SetField(Mover(player), "facingMode", Demo_03_ShipMover.FacingMode.MoveDir);
            var muzzle = new GameObject("Muzzle").transform;
            muzzle.SetParent(player.transform, false);
            muzzle.localPosition = new Vector3(0.6f, 0, 0);
            // A -90° turn about z maps the muzzle's local up (0,1) onto the ship's +x (1,0), so
            // shots leave along the ship's facing. The muzzle sits 0.6 units out, just past the
            // hull radius of 0.5.
            muzzle.localRotation = Quaternion.Euler(0, 0, -90);
            var shooter = player.AddComponent<Demo_03_BulletShooter>();
            shooter.bulletPrefab = bullet;
            shooter.bulletSpawnPoints.Add(muzzle);
            Health(player, 100, explosion);
            player.AddComponent<Demo_03_Player>();
            var visual = new GameObject("ShipVisual");
            visual.transform.SetParent(player.transform, false);
            visual.AddComponent<SpriteRenderer>().sprite = Sprite("Ship");
            // The animator sits on the visual child, not on the player root, and its states carry
            // the ability tags.
            BuildAbilitiesAnimator(visual.AddComponent<Animator>());
            var abilities = player.AddComponent<Demo_03_PlayerAbilities>();
            ((System.Collections.Generic.List<Collider2D>)Engine.GetField(abilities, "cols")).Add(player.GetComponent<Collider2D>());

            // The camera sits at z = -10 so the sprites at z = 0 fall in front of it. An
            // orthographic size of 8 shows 16 world units vertically.
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            var camera = cam.AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 8f;
            cam.AddComponent<Demo_03_Camera>();
            cam.AddComponent<Demo_03_CameraShake>();

            // Instantiate appends "(Clone)" to names, so each of the six copies is renamed back to
            // "Asteroid" to match the bullet's hittable names.
            foreach (var p in AsteroidPositions) Object.Instantiate(asteroid, p, Quaternion.identity).name = "Asteroid";

            var spawner = new GameObject("EnemySpawner").AddComponent<Demo_03_EnemySpawner>();
            spawner.enemyPrefab = enemy;
            // The spawner gets the enemy template and the live player transform, so it can only be
            // built after both.
            spawner.playerTransform = player.transform;

            var healthUI = new GameObject("HealthUI").AddComponent<Demo_03_PlayerHealthUI>();
            healthUI.healthSlider = new GameObject("HealthBar").AddComponent<Slider>();
        }

        /// <summary>Idle, and one state per ability that plays 3 s, then goes back to Idle.</summary>
        static void BuildAbilitiesAnimator(Animator animator)
        {
            // Idle is added first; each ability state returns to it.
            animator.AddState("Idle");
            // SpeedyGhost carries both tags, so it applies both the speed boost and the ghost
            // ability at once.
            foreach (var (state, tags) in new[] { ("Speedy", new[] { "SpeedBoostTag" }), ("Ghost", new[] { "GhostTag" }), ("SpeedyGhost", new[] { "SpeedBoostTag", "GhostTag" }) })
            {
                var tag = ScriptableObject.CreateInstance<JG_AnimatorTagBasic>();
                tag.SetStateName(state);
                tag.SetAnimDur(3f);
                Engine.SetField(tag, "tags", new System.Collections.Generic.List<string>(tags));
                // Each state gets a trigger with the same name as the state, and the transition
                // from "Any" below fires on it.
                animator.AddParameter(state, AnimatorControllerParameterType.Trigger);
                animator.AddState(state, length: 3f, loop: false, behaviours: tag);
                animator.AddTransition("Any", state, state);
                // With an exit time of 1, the state plays its full 3 s clip before it goes back to
                // Idle.
                animator.AddTransition(state, "Idle", exitTime: 1f);
            }
        }

        /// <summary>
        /// No body falls, because gravity is 0 for this top-down scene. The object is returned so
        /// calls can be chained.
        /// </summary>
        static GameObject Body(GameObject go, float radius, bool trigger)
        {
            go.AddComponent<Rigidbody2D>().gravityScale = 0f;
            var col = go.AddComponent<CircleCollider2D>();
            col.radius = radius;
            col.isTrigger = trigger;
            return go;
        }

        /// <summary>
        /// Each call adds a new ShipMover, so call it only once per object.
        /// </summary>
        static Demo_03_ShipMover Mover(GameObject go) => go.AddComponent<Demo_03_ShipMover>();

        static void Health(GameObject go, int max, GameObject deathParticles)
        {
            var h = go.AddComponent<Demo_03_Health>();
            h.maxHealth = max;
            h.deathParticlesPrefab = deathParticles;
        }

        /// <summary>
        /// The effect plays once with particles that live 0.5 s. The Destroy stop action removes
        /// the object when the system stops, so spawned effects clean themselves up.
        /// </summary>
        static GameObject Particles(string name, float duration)
        {
            var go = Engine.CreatePrefab(name);
            var main = go.AddComponent<ParticleSystem>().main;
            main.duration = duration;
            main.loop = false;
            main.startLifetime = 0.5f;
            main.stopAction = ParticleSystemStopAction.Destroy;
            return go;
        }

        static Sprite Sprite(string name) => Ui.BlankSprite(name);
    }
}
