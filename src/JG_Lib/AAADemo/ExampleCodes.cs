/*
 * Runs a small 2D space-shooter demo. The player script reads movement axes and fire keys and
 * passes them to a ship mover and a bullet shooter. Enemies and asteroids move on their own and
 * damage a shared health component on contact. Bullets skip their owner's colliders and hit only
 * objects whose names contain a listed substring. An abilities script reads animator state tags
 * each frame to boost movement or to make the ship immortal and non-colliding, which enemies check
 * before charging. The camera eases toward the Player-tagged object and adds a shake offset, a
 * spawner sends waves around the player, and armor triggers destroy asteroids and enemies they
 * touch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JG_Lib.Interaction_System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JG_Lib.AAADemo {
    #region JB_03: Sci Fi Asteriod Blaster

    /// <summary>
    /// Fires one bullet from each spawn point per volley, gated by a cooldown that only counts down
    /// while shooting is blocked.
    /// </summary>
    public class Demo_03_BulletShooter : MonoBehaviour {
        public List<Transform> bulletSpawnPoints = new List<Transform>();

        public GameObject bulletPrefab;
        public float shootCD = 0.2f;
        /// <summary>
        /// Seconds left before the next volley; zero or below means ready.
        /// </summary>
        private float shootCounter;
        private bool canShoot => shootCounter <= 0;

        private void Update() {
            if (!canShoot) {
                // Decrements only while positive, so with shootCD 0.2 it reaches zero or just
                // below after about 0.2 seconds and then stays there.
                shootCounter -= Time.deltaTime;
            }
        }

        public void Shoot() {
            if (!canShoot) return;

            foreach (var point in bulletSpawnPoints) {
                // Destroyed or unassigned spawn points are skipped; with no prefab every point is
                // skipped but the cooldown below still starts.
                if (!point || bulletPrefab == null) continue;

                var go = Instantiate(bulletPrefab, point.position, point.rotation);
                var bullet = go.GetComponent<Demo_03_Bullet>();
                // Passing this ship's GameObject lets the bullet ignore hits on the shooter and
                // its child colliders.
                bullet.SetUp(this.gameObject);
            }

            // Cooldown is set once per volley, not per bullet, so all spawn points fire together.
            shootCounter = shootCD;
        }
    }

    /// <summary>
    /// Drifts around its spawn point toward a point on a circle whose radius is re-rolled
    /// periodically, with a random sprite and scale, and damages and destroys itself on touching
    /// any object that has a health component.
    /// </summary>
    public class Demo_03_Asteriod : MonoBehaviour {
        public int damageAmount = 10;

        /// <summary>
        /// Upper bound of the orbit radius, which is drawn between 0 and this value.
        /// </summary>
        public float movementRadius = 1.0f;

        /// <summary>
        /// Angular speed of the orbit target point in radians per second.
        /// </summary>
        public float surfacePointMoveSpeed = 1.0f;

        /// <summary>
        /// Caps how far the body moves toward the orbit point per call, which smooths the jump when
        /// the radius is re-rolled.
        /// </summary>
        public float depthMoveSpeed = 2.0f;

        /// <summary>
        /// Seconds between orbit radius re-rolls.
        /// </summary>
        public float orbitRadUpdateRate = 1f;

        public Sprite[] asteroidSprites = new Sprite[0];

        /// <summary>
        /// Minimum (x) and maximum (y) of the uniform scale factor.
        /// </summary>
        public Vector2 scaleRandomization = new Vector2(0.25f, 1.1f);

        public SpriteRenderer sr;
        public GameObject particleOnDeath;

        /// <summary>
        /// Orbit centre, captured at Start.
        /// </summary>
        private Vector3 initialPosition;
        private float angle = 0.0f;
        private Rigidbody2D rb2d;
        private float orbitRadius;

        private void Start() {
            initialPosition = transform.position;
            rb2d = GetComponent<Rigidbody2D>();

            orbitRadius = UnityEngine.Random.Range(0, movementRadius);
            StartCoroutine(UpdateOrbitRad());

            // Sprite and scale are chosen only once, at Start.
            RandomizeAsteroid();
        }

        private void Update() {
            // Example: with speed 1 and radius 0.5 the target is at (0.5, 0) from the centre at
            // angle 0 and at (0, 0.5) after about 1.57 seconds.
            angle += surfacePointMoveSpeed * Time.deltaTime;

            float x = Mathf.Cos(angle) * orbitRadius;
            float y = Mathf.Sin(angle) * orbitRadius;

            Vector2 targetPosition = initialPosition + new Vector3(x, y);
            // The step is capped at fixedDeltaTime times depthMoveSpeed, e.g. 0.02 * 2 = 0.04
            // units per call with Unity's default fixed step.
            Vector2 newPos = Vector2.MoveTowards(rb2d.position, targetPosition,
                Time.fixedDeltaTime * depthMoveSpeed);

            rb2d.MovePosition(newPos);
        }

        private void OnTriggerEnter2D(Collider2D collision) {
            // Any object with a health component qualifies, so both the player and enemy ships
            // take damage.
            var item = collision.gameObject.GetComponent<Demo_03_Health>();

            if (item) {
                item.TakeDamage(damageAmount);
                DestroyAsteroid();
            }
        }

        /// <summary>
        /// Loops for the asteroid's lifetime; Unity stops the coroutine when the GameObject is
        /// destroyed.
        /// </summary>
        private IEnumerator UpdateOrbitRad() {
            while (true) {
                yield return new WaitForSeconds(orbitRadUpdateRate);

                orbitRadius = UnityEngine.Random.Range(0, movementRadius);
            }
        }

        private void RandomizeAsteroid() {
            // Integer Random.Range excludes the upper bound, so the index is valid whenever the
            // array holds at least one sprite; an empty array makes the access below throw.
            int randomIndex = UnityEngine.Random.Range(0, asteroidSprites.Length);
            sr.sprite = asteroidSprites[randomIndex];

            float scaleRandomFactor =
                UnityEngine.Random.Range(scaleRandomization.x, scaleRandomization.y);
            // Z scale stays 1, so only the 2D footprint changes.
            transform.localScale = new Vector3(scaleRandomFactor, scaleRandomFactor, 1);
        }

        /// <summary>
        /// Public so armor triggers can remove asteroids with the same death effect.
        /// </summary>
        public void DestroyAsteroid() {
            if (particleOnDeath) {
                var particleOnDeathInstance =
                    Instantiate(particleOnDeath, transform.position, transform.rotation);
            }

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Flies straight along its local up axis, expires after lifeDuration, and damages and destroys
    /// itself on the first eligible trigger it enters.
    /// </summary>
    public class Demo_03_Bullet : MonoBehaviour {
        public int damageAmount = 20;

        public float speed = 10f;

        public float lifeDuration = 2f;

        public GameObject bulletContactParticle;

        /// <summary>
        /// Substrings matched against the hit object's name; an empty list means nothing is
        /// hittable.
        /// </summary>
        public List<string> hittableNames = new List<string>();

        [SerializeField] [Header("Read Only")]
        private GameObject bulletOwner;

        private float lifeTimer;
        private Rigidbody2D rb2d;
        /// <summary>
        /// Owner's colliders, including children, gathered in SetUp so hits on any part of the
        /// shooter are ignored.
        /// </summary>
        private List<Collider2D> ownedColliders = new List<Collider2D>();

        /// <summary>
        /// Called by the shooter right after Instantiate, so it runs before this bullet's Start.
        /// </summary>
        public void SetUp(GameObject owner) {
            bulletOwner = owner;
            ownedColliders = bulletOwner.GetComponentsInChildren<Collider2D>().ToList();
        }

        private void Start() {
            lifeTimer = lifeDuration;
            rb2d = GetComponent<Rigidbody2D>();
            // Velocity is set once; the bullet keeps it unless physics changes it.
            rb2d.velocity = transform.up * speed;
        }

        private void Update() {
            lifeTimer -= Time.deltaTime;

            if (lifeTimer <= 0) {
                DestroyBullet();
            }
        }

        private void OnTriggerEnter2D(Collider2D collision) {
            // prevent bullet from hitting bullet owner
            if (bulletOwner != null && collision.gameObject == bulletOwner) {
                return;
            }

            // Covers the owner's child colliders, which the GameObject comparison above misses.
            if (ownedColliders.Contains(collision)) {
                return;
            }

            // test for targetable names
            if (!hittableNames.Any(collision.name.Contains)) {
                return;
            }

            // A name match without a health component still destroys the bullet below, so such
            // objects act as blockers.
            var item = collision.GetComponent<Demo_03_Health>();

            if (item != null) {
                item.TakeDamage(damageAmount);
            }

            if (bulletContactParticle) {
                var bulletParticleInstance = Instantiate(bulletContactParticle,
                    transform.position, transform.rotation);
            }

            DestroyBullet();
        }

        private void DestroyBullet() {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Shared hit-point store; damage that takes health to zero or below destroys the object.
    /// </summary>
    public class Demo_03_Health : MonoBehaviour {
        [Tooltip("Determines whether the object is immortal (invulnerable to damage).")]
        public bool isImmortal;

        [Tooltip("The maximum health value.")]
        public int maxHealth = 100;

        [Tooltip("The particle prefab to instantiate upon death.")]
        public GameObject deathParticlesPrefab;

        [Header("Read Only")]
        public int currentHealth;

        private void Start() {
            currentHealth = maxHealth;
        }

        public void TakeDamage(int damageAmount) {
            // Immortal objects ignore damage entirely, so health stays unchanged.
            if (isImmortal)
                return;

            // Not clamped: 30 health taking 50 damage becomes -20, and Die runs.
            currentHealth -= damageAmount;

            // Check if the object's health has reached zero or below
            if (currentHealth <= 0) {
                Die();
            }
        }

        private void Die() {
            if (deathParticlesPrefab != null) {
                var particle = Instantiate(deathParticlesPrefab, transform.position,
                    transform.rotation);

                // The particle instance is removed after 10 seconds.
                Destroy(particle, 10);
            }

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Maps three keys to animator triggers and, each frame, checks which tagged animator state is
    /// active to apply the speed boost or ghost mode, so the animation clips decide how long each
    /// ability lasts.
    /// </summary>
    public class Demo_03_PlayerAbilities : MonoBehaviour {
        [SerializeField]
        private KeyCode ability1 = KeyCode.Alpha1;

        [SerializeField]
        private KeyCode ability2 = KeyCode.Alpha2;

        [SerializeField]
        private KeyCode ability3 = KeyCode.Alpha3;

        [SerializeField]
        private Animator animator;

        [SerializeField]
        private float speedyMaxSpeedMulti = 1.5f;

        [SerializeField]
        private float speedyAccelMulti = 1.5f;

        /// <summary>
        /// Colliders switched off while ghost mode is active.
        /// </summary>
        [SerializeField]
        private List<Collider2D> cols = new List<Collider2D>();

        private Demo_03_ShipMover mover;
        private Demo_03_Health health;

        private float defaultMaxMoveSpeed;
        private float defaultAcceleration;

        /// <summary>
        /// Passed by reference to both tag checks each frame.
        /// </summary>
        private JG_AnimatorStateInfoCollector collector;

        public bool IsGhost { get; private set; }

        private void Awake() {
            mover = GetComponent<Demo_03_ShipMover>();
            // Replaces any serialized animator with the first one found in children.
            animator = GetComponentInChildren<Animator>();
            health = GetComponent<Demo_03_Health>();

            // Defaults are captured before any boost applies, so the multipliers below never
            // compound; this needs Demo_03_ShipMover on the same object.
            defaultMaxMoveSpeed = mover.maxMoveSpeed;
            defaultAcceleration = mover.acceleration;
        }

        private void Update() {
            // The else-if chain fires at most one trigger per frame; if keys 1 and 2 go down
            // together, only Speedy fires.
            if (UnityEngine.Input.GetKeyDown(ability1)) {
                animator.SetTrigger("Speedy");
            }
            else if (UnityEngine.Input.GetKeyDown(ability2)) {
                animator.SetTrigger("Ghost");
            }
            else if (UnityEngine.Input.GetKeyDown(ability3)) {
                animator.SetTrigger("SpeedyGhost");
            }

            // Speedy

            if (animator.IsAnimatorTagActive(ref collector, "SpeedBoostTag")) {
                // Recomputed from the stored defaults each frame, e.g. 7.5 * 1.5 = 11.25 max speed
                // and 25 * 1.5 = 37.5 acceleration.
                mover.maxMoveSpeed = defaultMaxMoveSpeed * speedyMaxSpeedMulti;
                mover.acceleration = defaultAcceleration * speedyAccelMulti;
            }
            else {
                // Restored every frame the tag is inactive, which overwrites any other change to
                // these mover fields.
                mover.maxMoveSpeed = defaultMaxMoveSpeed;
                mover.acceleration = defaultAcceleration;
            }

            // ghost

            if (animator.IsAnimatorTagActive(ref collector, "GhostTag")) {
                // Ghost mode makes the ship immune to damage and lets Demo_03_AI see it through
                // IsGhost.
                health.isImmortal = true;

                IsGhost = true;

                // Only colliders whose state differs are changed.
                foreach (var col in cols) {
                    if (col.enabled) {
                        col.enabled = false;
                    }
                }
            }
            else {
                // Leaving ghost mode clears isImmortal even if something else had set it.
                health.isImmortal = false;

                IsGhost = false;

                foreach (var col in cols) {
                    if (!col.enabled) {
                        col.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Copies the player's health into a slider every frame.
    /// </summary>
    public class Demo_03_PlayerHealthUI : MonoBehaviour {
        public Slider healthSlider;

        private Demo_03_Health playerHealth;

        private void Start() {
            // Finds the Player-tagged object once; if none exists at Start, this line throws.
            playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<Demo_03_Health>();
        }

        private void Update() {
            // Stops updating once the player has been destroyed.
            if (!playerHealth)
                return;

            SetHealth(playerHealth.currentHealth, playerHealth.maxHealth);
        }

        public void SetHealth(float currentHealth, float maxHealth) {
            healthSlider.value = currentHealth;
            healthSlider.maxValue = maxHealth;
        }
    }

    /// <summary>
    /// Follows the Player-tagged transform in FixedUpdate with a lerp and passes the result through
    /// the shake component on the same object.
    /// </summary>
    public class Demo_03_Camera : MonoBehaviour {
        public float smoothSpeed = 5f;
        /// <summary>
        /// A Z of -10 keeps the camera in front of the 2D plane.
        /// </summary>
        public Vector3 offset = new Vector3(0f, 0f, -10f);

        private Transform target;
        private Demo_03_CameraShake shaker;

        private void Awake() {
            target = GameObject.FindGameObjectWithTag("Player").transform;

            shaker = GetComponent<Demo_03_CameraShake>();
        }

        private void FixedUpdate() {
            if (!target)
                return;

            var desPos = target.position + offset;
            // With smoothSpeed 5 and a 0.02 step the factor is 0.1, so each physics step closes
            // about a tenth of the remaining gap.
            var newPos = Vector3.Lerp(transform.position, desPos,
                smoothSpeed * Time.fixedDeltaTime);

            // Needs Demo_03_CameraShake on the same GameObject; it returns the position unchanged
            // when not shaking.
            newPos = shaker.GetNewPosByShake(newPos);
            transform.position = newPos;
        }
    }

    /// <summary>
    /// Produces a jittered camera position while a countdown runs; other scripts start it through
    /// the Shake overloads, and the camera asks it for the adjusted position each physics step.
    /// </summary>
    public class Demo_03_CameraShake : MonoBehaviour {
        [Header("Shake Settings")]
        [Tooltip("The speed at which the camera position adjusts during the shake.")]
        public float shakePosSpeed = 5f;

        [Tooltip("The intensity of the camera shake effect.")]
        public float shakeIntensity = 0.8f;

        [Tooltip("The default duration of the camera shake effect.")]
        public float defShakeDur = 0.2f;

        [SerializeField] [Header("Read Only")] private float currentShakeDuration;

        /// <summary>
        /// Base point for the jitter, refreshed on each Shake call.
        /// </summary>
        private Vector3 initialPosition;

        public bool IsShaking => currentShakeDuration > 0;

        private void Start() {
            initialPosition = transform.position;
        }

        public Vector3 GetNewPosByShake(Vector3 fromPos) {
            if (currentShakeDuration > 0) {
                // A new random offset inside a sphere of radius shakeIntensity on every call.
                var ranPosOffset = UnityEngine.Random.insideUnitSphere * shakeIntensity;
                // The countdown only advances while this method is being called.
                currentShakeDuration -= Time.deltaTime;

                Vector3 desPos = initialPosition + ranPosOffset;

                // Moves toward initialPosition plus the offset, not toward fromPos, so during a
                // shake the camera is pulled toward where it was when the shake began; speed 5
                // with a 0.02 step moves at most 0.1 units per call.
                return Vector3.MoveTowards(fromPos, desPos, shakePosSpeed * Time.fixedDeltaTime);
            }

            return fromPos;
        }

        [ContextMenu("Apply Shake")]
        public void Shake() {
            Shake(defShakeDur);
        }

        public void Shake(float newShakeDur) {
            currentShakeDuration = newShakeDur;
            // Re-basing here makes a shake started mid-follow jitter around the camera's current
            // spot.
            this.initialPosition = transform.position;
        }

        public void Shake(float newShakeDur, float newIntensity) {
            // The new intensity persists for later shakes.
            shakeIntensity = newIntensity;

            Shake(newShakeDur);
        }
    }

    /// <summary>
    /// Shakes the main camera once, when this object starts.
    /// </summary>
    public class Demo_03_CamShaker : MonoBehaviour {
        [Tooltip("The duration of the camera shake effect.")]
        public float shakeDur = 0.4f;

        private void Start() {
            // Needs a camera tagged MainCamera that carries Demo_03_CameraShake.
            Camera.main.GetComponent<Demo_03_CameraShake>().Shake(shakeDur);
        }
    }

    /// <summary>
    /// Charges the player when within chargeRadius unless the player is in ghost mode, otherwise
    /// wanders to random points around its start, and explodes on touching the Player-tagged
    /// object.
    /// </summary>
    public class Demo_03_AI : MonoBehaviour {
        public int damageAmount = 10;

        public float chargeRadius = 4;
        public float patrolRadius = 2.5f;
        /// <summary>
        /// Distance at which the current patrol point counts as reached.
        /// </summary>
        public float patrolSatisfactionRad = .2f;
        public GameObject explosionPrefab;
        public bool isPatrolling = true;

        private GameObject player;
        private Rigidbody2D rb;
        private Demo_03_ShipMover mover;
        /// <summary>
        /// Patrol centre, captured at Start.
        /// </summary>
        private Vector2 startingPosition;

        // state
        private Vector2 patrolTarget;

        private Demo_03_PlayerAbilities playerAbilities;

        /// <summary>
        /// False when the player has no abilities component.
        /// </summary>
        private bool IsGhost => playerAbilities && playerAbilities.IsGhost;

        private void Start() {
            player = GameObject.FindGameObjectWithTag("Player");
            playerAbilities = player.GetComponent<Demo_03_PlayerAbilities>();

            mover = GetComponent<Demo_03_ShipMover>();
            rb = GetComponent<Rigidbody2D>();

            startingPosition = transform.position;
            // The target starts at the spawn point, so the first Patrol call picks a random point
            // at once.
            patrolTarget = transform.position;
        }

        private void Update() {
            if (player != null) {
                // Charging takes priority and returns early, skipping patrol.
                if (Vector2.Distance(transform.position, player.transform.position) <= chargeRadius
                    && !IsGhost) {
                    // Only the direction matters; the mover normalizes again before applying
                    // speed.
                    var toPlayer = (player.transform.position - transform.position).normalized;
                    mover.RecieveInput(toPlayer.normalized);

                    return;
                }

                if (isPatrolling) {
                    // patrol
                    Patrol();
                }
                else {
                    // Zero input makes the mover apply no new velocity.
                    mover.RecieveInput(Vector3.zero);
                }
            }
        }

        /// <summary>
        /// Solid and trigger contacts are handled the same way.
        /// </summary>
        private void OnCollisionEnter2D(Collision2D collision) {
            ProcessGameObject(collision.gameObject);
        }

        private void OnTriggerEnter2D(Collider2D collision) {
            ProcessGameObject(collision.gameObject);
        }

        private void ProcessGameObject(GameObject go) {
            // Only player contact counts; the AI is destroyed even when the player has no health
            // component or is immortal.
            if (go.CompareTag("Player")) {
                var health = go.GetComponent<Demo_03_Health>();
                if (health != null) {
                    health.TakeDamage(damageAmount);
                }

                DestroyAI();
            }
        }

        /// <summary>
        /// Editor-only view: red shows the charge radius and blue the patrol area, whose centre
        /// stays at the origin until Start runs.
        /// </summary>
        private void OnDrawGizmosSelected() {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, chargeRadius);

            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(startingPosition, patrolRadius);
        }


        private void Patrol() {
            var distVec = patrolTarget - (Vector2) transform.position;

            if (distVec.magnitude <= patrolSatisfactionRad) {
                // Picks a new point inside a circle of patrolRadius around the start and sends
                // zero input, so the ship pauses for this frame before heading there.
                patrolTarget = startingPosition + UnityEngine.Random.insideUnitCircle * patrolRadius;

                mover.RecieveInput(Vector3.zero);
            }
            else {
                mover.RecieveInput(distVec.normalized);
            }
        }

        public void DestroyAI() {
            if (explosionPrefab != null) {
                var particle = Instantiate(explosionPrefab, transform.position,
                    Quaternion.identity);
            }

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Spawns waves of enemyPrefab on a circle around the player, spacing spawns by an interval
    /// interpolated across the wave, then waits until every enemy from the wave is gone before the
    /// next wave.
    /// </summary>
    public class Demo_03_EnemySpawner : MonoBehaviour {
        [Tooltip("The prefab of the enemy to be spawned.")]
        public GameObject enemyPrefab;

        [Tooltip("The transform of the player.")]
        public Transform playerTransform;

        [Tooltip("The radius within which enemies can be spawned around the player.")]
        public float spawnRadius = 5.0f;

        [Tooltip("The initial delay before spawning the first wave of enemies.")]
        public float initialSpawnDelay = 2.0f;

        [Tooltip("The minimum interval between enemy spawns within a wave.")]
        public float minSpawnInterval = 2.0f;

        [Tooltip("The maximum interval between enemy spawns within a wave.")]
        public float maxSpawnInterval = 0.5f;

        [Tooltip("The number of enemies to spawn in each wave.")]
        public int enemiesPerWave = 5;

        /// <summary>
        /// Spawned instances; destroyed ones compare equal to null through Unity's overload and are
        /// pruned during the wait.
        /// </summary>
        private List<GameObject> activeEnemies = new List<GameObject>();
        private int spawnedEnemies;

        private void Start() {
            StartCoroutine(SpawnWaves());
        }

        private IEnumerator SpawnWaves() {
            yield return new WaitForSeconds(initialSpawnDelay);

            while (true) {
                for (int i = 0; i < enemiesPerWave; i++) {
                    // Normalized so each spawn sits exactly spawnRadius from the player rather
                    // than anywhere inside the circle.
                    Vector2 randomOffset = UnityEngine.Random.insideUnitCircle.normalized * spawnRadius;
                    Vector3 spawnPoint = playerTransform.position + new Vector3(randomOffset.x, randomOffset.y, 0);

                    GameObject enemy = Instantiate(enemyPrefab, spawnPoint, Quaternion.identity);
                    activeEnemies.Add(enemy);

                    spawnedEnemies++;
                    float spawnInterval =
                        Mathf.Lerp(maxSpawnInterval, minSpawnInterval, (float) spawnedEnemies / enemiesPerWave);
                    yield return new WaitForSeconds(spawnInterval);
                }

                // Wait until all enemies in the wave are destroyed
                yield return new WaitUntil(() => {
                    // Evaluated every frame while waiting.
                    activeEnemies.RemoveAll(item => item == null);
                    
                    return activeEnemies.Count == 0;
                });

                // Reset the spawnedEnemies counter for the next wave
                spawnedEnemies = 0;
            }
        }
    }

    /// <summary>
    /// Reads raw movement axes and fire keys each frame and passes them to the ship mover and
    /// shooter on the same object.
    /// </summary>
    public class Demo_03_Player : MonoBehaviour {
        [SerializeField]
        private KeyCode shootKey = KeyCode.Space;

        [Header("Read Only")]
        [SerializeField]
        private Vector2 input;

        Demo_03_ShipMover mover;
        Demo_03_BulletShooter shooter;

        private void Awake() {
            mover = GetComponent<Demo_03_ShipMover>();

            shooter = GetComponent<Demo_03_BulletShooter>();
        }

        private void Update() {
            // Raw axes are -1, 0 or 1 with no smoothing; a diagonal gives (1, 1), which the mover
            // normalizes.
            input.x = Input.GetAxisRaw("Horizontal");
            input.y = Input.GetAxisRaw("Vertical");

            // A held key calls Shoot every frame; the shooter's cooldown limits the rate.
            if (Input.GetKey(shootKey) || Input.GetKey(KeyCode.Mouse0)) {
                shooter.Shoot();
            }

            mover.RecieveInput(input);
        }
    }

    /// <summary>
    /// Turns a Rigidbody2D toward the mouse or toward the last move direction and lerps its
    /// velocity toward the input direction at maxMoveSpeed, both in FixedUpdate; other scripts
    /// steer it only through RecieveInput.
    /// </summary>
    public class Demo_03_ShipMover : MonoBehaviour {
        public enum FacingMode {
            MoveDir,
            MousePos
        }

        [SerializeField]
        private FacingMode facingMode = FacingMode.MousePos;

        public float maxMoveSpeed = 7.5f;
        public float acceleration = 25f;
        /// <summary>
        /// Degrees per second allowed by RotateTowards.
        /// </summary>
        [SerializeField] private float turnSpeed = 725f;
        /// <summary>
        /// Degrees added after aiming the local up axis at the target; 90 turns the local right
        /// axis toward the target instead.
        /// </summary>
        [SerializeField] private float turnOffset = 90;

        [SerializeField] [Header("Read Only")]
        private Vector2 input;

        [SerializeField]
        private Vector2 targetVel;

        [SerializeField]
        private Vector2 currVel;

        /// <summary>
        /// Seeded with transform.right at Start, so MoveDir facing keeps the initial heading until
        /// input arrives.
        /// </summary>
        [SerializeField]
        private Vector2 lastNonZeroInput;

        private Rigidbody2D rb2d;

        private Camera cam;

        private void Awake() {
            rb2d = GetComponent<Rigidbody2D>();
        }

        private void Start() {
            cam = Camera.main;

            lastNonZeroInput = transform.right;
        }

        private void FixedUpdate() {
            currVel = rb2d.velocity;

            switch (facingMode) {
                case FacingMode.MoveDir:
                    FaceMoveDir();
                    break;
                case FacingMode.MousePos:
                    FaceMousePos();
                    break;
                default:
                    Debug.LogWarning($"Undefined State, Please Investigate {name}", gameObject);
                    break;
            }


            // With zero input no velocity change is applied, though facing was still updated
            // above.
            if (input.magnitude <= 0) return;
            ApplyMovement();
        }

        private void FaceMousePos() {
            // get mouse pos and its dir
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = 0;
            mousePos = cam.ScreenToWorldPoint(mousePos);

            // assume the front is pointing to the y axis
            Vector2 facingDir = mousePos - transform.position;
            facingDir.Normalize();

            // turn the facing dir to rotation
            Quaternion targetRot = Quaternion.LookRotation(Vector3.forward, facingDir);

            // quick fix for rotation offset
            Quaternion offsetRot = Quaternion.Euler(0, 0, turnOffset);
            // The offset is applied in local space, after up has been aimed at the target.
            Quaternion desRot = targetRot * offsetRot;

            // apply rotation to rigidbody
            Quaternion newRot = Quaternion.RotateTowards(Quaternion.Euler(0, 0, rb2d.rotation),
                desRot, turnSpeed * Time.fixedDeltaTime);
            rb2d.MoveRotation(newRot);
        }

        /// <summary>
        /// Stored for the next FixedUpdate; zero input keeps the previous heading for MoveDir
        /// facing.
        /// </summary>
        public void RecieveInput(Vector2 input) {
            this.input = input;

            if (input.magnitude > 0) {
                lastNonZeroInput = input;
            }
        }

        private void FaceMoveDir() {
            // turn the moveDir to rotation
            Quaternion targetRot = Quaternion.LookRotation(Vector3.forward, lastNonZeroInput.normalized);

            // quick fix for rotation offset
            Quaternion offsetRot = Quaternion.Euler(0, 0, turnOffset);
            Quaternion desRot = targetRot * offsetRot;

            // apply rotation to rigidbody
            Quaternion newRot = Quaternion.RotateTowards(Quaternion.Euler(0, 0, rb2d.rotation),
                desRot, turnSpeed * Time.fixedDeltaTime);
            rb2d.MoveRotation(newRot);
        }

        private void ApplyMovement() {
            targetVel = input.normalized * maxMoveSpeed;
            // The factor is 25 * 0.02 = 0.5, so each step closes half the gap to the target
            // velocity; Lerp clamps factors above 1.
            rb2d.velocity = Vector3.Lerp(rb2d.velocity, targetVel, acceleration * Time.fixedDeltaTime);
        }
    }

    #endregion

    #region JB_04

    /// <summary>
    /// Fires at most one of three armor animator triggers per frame; what each armor does is left
    /// to the animations.
    /// </summary>
    public class Demo_04_PlayerAbilities : MonoBehaviour {
        [SerializeField]
        private KeyCode ability1 = KeyCode.Alpha1;

        [SerializeField]
        private KeyCode ability2 = KeyCode.Alpha2;

        [SerializeField]
        private KeyCode ability3 = KeyCode.Alpha3;

        [SerializeField]
        private Animator animator;

        private float defaultMaxMoveSpeed;
        private float defaultAcceleration;

        private void Awake() {
            animator = GetComponentInChildren<Animator>();
        }

        private void Update() {
            if (UnityEngine.Input.GetKeyDown(ability1)) {
                animator.SetTrigger("LeftArmor");
            }
            else if (UnityEngine.Input.GetKeyDown(ability2)) {
                animator.SetTrigger("RightArmor");
            }
            else if (UnityEngine.Input.GetKeyDown(ability3)) {
                animator.SetTrigger("AbsoluteArmor");
            }
        }
    }

    /// <summary>
    /// Destroys any asteroid or enemy AI that enters its trigger, through their own destroy
    /// methods, so their death effects still spawn.
    /// </summary>
    public class Demo_04_Armor : MonoBehaviour {
        private void OnTriggerEnter2D(Collider2D other) {
            var item = other.GetComponent<Demo_03_Asteriod>();
            if (item != null) {
                item.DestroyAsteroid();
                // Stops after the first match.
                return;
            }

            var ai = other.GetComponent<Demo_03_AI>();
            if (ai != null) {
                ai.DestroyAI();
                return;
            }
        }
    }

    #endregion
}
