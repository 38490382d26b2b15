// Stand-in for Unity's ParticleSystem and ParticleSystemRenderer. No particle is simulated: a
// system that plays emits for main.duration of its own time (scaled time times simulationSpeed),
// over and over if it loops; its particles live startLifetime seconds after the emission ends, and
// until then it still counts as playing. When the last one is gone it stops and applies its
// stopAction (Callback sends OnParticleSystemStopped to its GameObject's MonoBehaviours, Disable
// deactivates the GameObject, Destroy destroys it). playOnAwake plays it when its GameObject
// becomes active; deactivating the GameObject stops and clears it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        // ---------------- frame hook and registry ----------------
        static readonly List<ParticleSystem> s_all = new List<ParticleSystem>();

        static ParticleSystem()
        {
            Engine.UpdateHooks += StepAll;
            Engine.ResetHooks += () => s_all.Clear();
        }

        public ParticleSystem() { s_all.Add(this); }

        static void StepAll()
        {
            s_all.RemoveAll(p => p.m_destroyed);
            foreach (var ps in s_all.ToList())
                if (ps.Sync()) ps.Simulate_(Time.deltaTime * ps.m_simulationSpeed);
        }

        /// <summary>Follows the GameObject's activity: playOnAwake plays when it becomes active, going
        /// inactive stops and clears. True while the system is live and active.</summary>
        bool Sync()
        {
            if (m_destroyed || gameObject == null || !gameObject.InLiveScene) return false;
            if (!gameObject.activeInHierarchy)
            {
                if (m_wasActive) Halt();
                m_wasActive = false;
                return false;
            }
            if (!m_wasActive)
            {
                m_wasActive = true;
                if (m_playOnAwake && m_state == State.Stopped) Start_();
            }
            return true;
        }

        // ---------------- settings (kept by Instantiate) ----------------
        [SerializeField] float m_duration = 5f;
        [SerializeField] bool m_loop = true;
        [SerializeField] MinMaxCurve m_startLifetime = new MinMaxCurve(5f);
        [SerializeField] bool m_playOnAwake = true;
        [SerializeField] float m_simulationSpeed = 1f;
        [SerializeField] ParticleSystemStopAction m_stopAction;
        [SerializeField] bool m_emissionEnabled = true;

        /// <summary>A value that can be one number or a random pick between two.</summary>
        public struct MinMaxCurve
        {
            float m_min, m_max;
            public MinMaxCurve(float constant) { m_min = m_max = constant; }
            public MinMaxCurve(float min, float max) { m_min = min; m_max = max; }
            public float constant { get => m_max; set => m_min = m_max = value; }
            public float constantMin { get => m_min; set => m_min = value; }
            public float constantMax { get => m_max; set => m_max = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>The main module: a view on the system's settings, as in Unity (a copy still writes through).</summary>
        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            public float duration { get => m_ps.m_duration; set => m_ps.m_duration = Math.Max(0.05f, value); }
            public bool loop { get => m_ps.m_loop; set => m_ps.m_loop = value; }
            public MinMaxCurve startLifetime { get => m_ps.m_startLifetime; set => m_ps.m_startLifetime = value; }
            public bool playOnAwake { get => m_ps.m_playOnAwake; set => m_ps.m_playOnAwake = value; }
            public float simulationSpeed { get => m_ps.m_simulationSpeed; set => m_ps.m_simulationSpeed = value; }
            public ParticleSystemStopAction stopAction { get => m_ps.m_stopAction; set => m_ps.m_stopAction = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;
            internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get => m_ps.m_emissionEnabled; set => m_ps.m_emissionEnabled = value; }
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // ---------------- playback ----------------
        enum State { Stopped, Playing }
        [NonSerialized] State m_state;
        [NonSerialized] bool m_emitting, m_wasActive, m_hasParticles;
        [NonSerialized] float m_time, m_lastEmission;

        public bool isPlaying { get { Sync(); return m_state == State.Playing; } }
        public bool isStopped { get { Sync(); return m_state == State.Stopped; } }
        public bool isEmitting { get { Sync(); return m_state == State.Playing && m_emitting; } }

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Targets(withChildren))
            {
                if (!ps.Sync()) continue;
                if (ps.m_state == State.Playing && ps.m_emitting) continue;
                ps.Start_();
            }
        }

        void Start_()
        {
            m_state = State.Playing;
            m_emitting = true;
            m_time = 0f;
        }

        public void Stop() => Stop(true);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Targets(withChildren))
            {
                ps.Sync();
                if (ps.m_state == State.Stopped) continue;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) { ps.m_emitting = false; ps.m_hasParticles = false; ps.Finish(); continue; }
                if (ps.m_emitting) { ps.m_emitting = false; ps.m_lastEmission = ps.m_time; ps.m_hasParticles = ps.m_emissionEnabled; }
                if (!ps.m_hasParticles) ps.Finish();
            }
        }

        IEnumerable<ParticleSystem> Targets(bool withChildren) =>
            withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        /// <summary>Stopped and cleared with no stop action, as when the GameObject is deactivated.</summary>
        void Halt()
        {
            m_state = State.Stopped;
            m_emitting = m_hasParticles = false;
            m_time = 0f;
        }

        void Simulate_(float dt)
        {
            if (m_state != State.Playing) return;
            m_time += dt;
            if (m_emitting)
            {
                if (m_emissionEnabled) { m_hasParticles = true; m_lastEmission = m_time; }
                if (!m_loop && m_time >= m_duration)
                {
                    m_emitting = false;
                    m_lastEmission = m_duration;
                    if (!m_emissionEnabled) m_hasParticles = false;
                }
                if (m_emitting) return;
            }
            if (m_hasParticles && m_time < m_lastEmission + m_startLifetime.constantMax) return;
            m_hasParticles = false;
            Finish();
        }

        void Finish()
        {
            if (m_state == State.Stopped) return;
            m_state = State.Stopped;
            m_time = 0f;
            if (gameObject == null || !gameObject.InLiveScene) return;
            switch (m_stopAction)
            {
                case ParticleSystemStopAction.Callback:
                    gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver);
                    break;
                case ParticleSystemStopAction.Disable:
                    gameObject.SetActive(false);
                    break;
                case ParticleSystemStopAction.Destroy:
                    Destroy(gameObject);
                    break;
            }
        }
    }

    /// <summary>Draws a ParticleSystem: here only its sorting order is kept.</summary>
    public sealed class ParticleSystemRenderer : Renderer { }
}
