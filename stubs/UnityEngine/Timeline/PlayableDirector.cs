// Stand-in for Unity's PlayableDirector. Play builds the graph from its asset (a TimelineAsset: one
// mixer per track from CreateTrackMixer and one playable per clip from the clip asset's
// CreatePlayable) and starts it. Once a frame, after the scripts' Update, a playing director moves
// its time on by Time.deltaTime times its root playable's speed and evaluates: a clip the time
// leaves gets OnBehaviourPause, a clip it enters gets OnBehaviourPlay, and every clip it is in gets
// PrepareFrame and ProcessFrame with its track's binding as playerData. At the end the wrap mode
// applies (None: Stop; Hold: stay on the last time, still playing; Loop: wrap). Pause stops the
// time and gives the clips it is in OnBehaviourPause; after Resume they get OnBehaviourPlay again
// at the next evaluation. Setting time moves the playhead; the next evaluation plays from there.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        // ---------------- frame hook and registry ----------------
        static readonly List<PlayableDirector> s_all = new List<PlayableDirector>();

        static PlayableDirector()
        {
            Engine.UpdateHooks += StepAll;
            Engine.ResetHooks += () => s_all.Clear();
        }

        public PlayableDirector() { s_all.Add(this); }

        static void StepAll()
        {
            s_all.RemoveAll(d => d.m_destroyed);
            foreach (var d in s_all.ToList())
                if (!d.m_destroyed && d.state == PlayState.Playing && d.IsLive) d.Tick(Time.deltaTime);
        }

        bool IsLive => enabled && gameObject != null && gameObject.InLiveScene && gameObject.activeInHierarchy;

        // ---------------- settings (kept by Instantiate) ----------------
        [Serializable]
        sealed class Binding { public Object key; public Object value; }

        [SerializeField] PlayableAsset m_asset;
        [SerializeField] DirectorWrapMode m_wrapMode = DirectorWrapMode.Hold;
        [SerializeField] List<Binding> m_bindings = new List<Binding>();

        public PlayableAsset playableAsset
        {
            get => m_asset;
            set { if (m_asset == value) return; Stop(); m_asset = value; }
        }
        public DirectorWrapMode extrapolationMode { get => m_wrapMode; set => m_wrapMode = value; }

        public void SetGenericBinding(Object key, Object value)
        {
            if (key == null) return;
            m_bindings.RemoveAll(b => b.key == key);
            m_bindings.Add(new Binding { key = key, value = value });
        }
        public Object GetGenericBinding(Object key) => key == null ? null : m_bindings.FirstOrDefault(b => b.key == key)?.value;

        // ---------------- playback ----------------
        [NonSerialized] GraphData m_graph;
        [NonSerialized] bool m_graphStarted, m_firstFrame;
        [NonSerialized] double m_time;
        [NonSerialized] PlayState m_state = PlayState.Paused;

        public event Action<PlayableDirector> played, paused, stopped;

        public PlayState state => m_state;
        public double time { get => m_time; set => m_time = value; }
        public double duration => m_asset == null ? 0 : m_asset.duration;
        public PlayableGraph playableGraph => new PlayableGraph(m_graph);

        public void Play()
        {
            if (m_asset == null) return;
            if (m_graph == null) BuildGraph();
            if (m_state == PlayState.Playing) return;
            m_state = PlayState.Playing;
            if (!m_graphStarted)
            {
                m_graphStarted = true;
                m_firstFrame = true;
                foreach (var n in Behaviours()) n.behaviour.OnGraphStart(new Playable(n));
            }
            played?.Invoke(this);
        }

        public void Pause()
        {
            if (m_state != PlayState.Playing) return;
            m_state = PlayState.Paused;
            PauseActive();
            paused?.Invoke(this);
        }

        public void Resume()
        {
            if (m_graph == null || !m_graphStarted || m_state == PlayState.Playing) return;
            m_state = PlayState.Playing;
        }

        public void Stop()
        {
            if (m_graph == null) { m_state = PlayState.Paused; m_time = 0; return; }
            bool wasStarted = m_graphStarted;
            m_state = PlayState.Paused;
            PauseActive();
            DestroyGraph(wasStarted);
            m_time = 0;
            if (wasStarted) stopped?.Invoke(this);
        }

        /// <summary>Evaluates the graph at the current time now (building it if there is none).</summary>
        public void Evaluate()
        {
            if (m_asset == null) return;
            if (m_graph == null) BuildGraph();
            EvaluateAt(0f);
        }

        /// <summary>Throws the graph away and builds it again, keeping the time and the play state.</summary>
        public void RebuildGraph()
        {
            if (m_asset == null) return;
            bool playing = m_state == PlayState.Playing, started = m_graphStarted;
            if (m_graph != null)
            {
                PauseActive();
                DestroyGraph(started);
            }
            BuildGraph();
            if (started)
            {
                m_graphStarted = true;
                foreach (var n in Behaviours()) n.behaviour.OnGraphStart(new Playable(n));
            }
            m_state = playing ? PlayState.Playing : PlayState.Paused;
        }

        void Tick(float dt)
        {
            if (m_graph == null) return;
            if (m_firstFrame) { m_firstFrame = false; dt = 0f; }
            else
            {
                double rootSpeed = m_graph.roots.Count > 0 ? m_graph.roots[0].speed : 1.0;
                m_time += dt * rootSpeed;
                dt = (float)(dt * rootSpeed);
            }
            double end = duration;
            if (m_time >= end)
            {
                switch (m_wrapMode)
                {
                    case DirectorWrapMode.None: Stop(); return;
                    case DirectorWrapMode.Hold: m_time = end; break;
                    case DirectorWrapMode.Loop: m_time = end > 0 ? m_time % end : 0; break;
                }
            }
            EvaluateAt(dt);
        }

        void EvaluateAt(float dt)
        {
            var graph = m_graph;
            if (graph == null) return;
            var info = new FrameData { deltaTime = dt, weight = 1f, effectivePlayState = m_state };
            bool holdingEnd = m_wrapMode == DirectorWrapMode.Hold && m_time >= duration;
            bool Inside(TimedNode t) => m_time >= t.start && (m_time < t.end || holdingEnd && m_time <= t.end);
            bool Broken() => m_graph != graph || graph.destroyed;

            foreach (var t in graph.timed.ToList())
                if (t.active && !Inside(t))
                {
                    t.active = false;
                    t.node.behaviour.OnBehaviourPause(new Playable(t.node), info);
                    if (Broken()) return;
                }
            if (m_state != PlayState.Playing) return;
            var inside = graph.timed.Where(Inside).ToList();
            foreach (var t in inside)
                if (!t.active)
                {
                    t.active = true;
                    t.node.behaviour.OnBehaviourPlay(new Playable(t.node), info);
                    if (Broken() || m_state != PlayState.Playing) return;
                }
            foreach (var t in inside)
            {
                if (!t.active) continue;
                t.node.behaviour.PrepareFrame(new Playable(t.node), info);
                if (Broken() || m_state != PlayState.Playing) return;
            }
            foreach (var t in inside)
            {
                if (!t.active) continue;
                t.node.behaviour.ProcessFrame(new Playable(t.node), info, GetGenericBinding(t.bindingKey));
                if (Broken() || m_state != PlayState.Playing) return;
            }
        }

        void PauseActive()
        {
            if (m_graph == null) return;
            var info = new FrameData { deltaTime = 0f, weight = 1f, effectivePlayState = PlayState.Paused };
            foreach (var t in m_graph.timed.ToList())
                if (t.active)
                {
                    t.active = false;
                    t.node.behaviour.OnBehaviourPause(new Playable(t.node), info);
                }
        }

        IEnumerable<PlayableNode> Behaviours() => m_graph == null ? Enumerable.Empty<PlayableNode>() : m_graph.nodes.Where(n => n.behaviour != null).ToList();

        void BuildGraph()
        {
            m_graph = new GraphData { resolver = this };
            m_graphStarted = false;
            var graph = new PlayableGraph(m_graph);
            var root = m_asset.CreatePlayable(graph, gameObject);
            if (root.m_node != null && !m_graph.roots.Contains(root.m_node)) m_graph.roots.Insert(0, root.m_node);
            // An asset that is not a timeline plays its own playable over its whole duration.
            if (!(m_asset is TimelineAsset) && root.m_node?.behaviour != null)
                m_graph.timed.Add(new TimedNode { node = root.m_node, start = 0, end = m_asset.duration });
        }

        void DestroyGraph(bool started)
        {
            var g = m_graph;
            var nodes = Behaviours().ToList();
            if (started) foreach (var n in nodes) n.behaviour.OnGraphStop(new Playable(n));
            foreach (var n in nodes) n.behaviour.OnPlayableDestroy(new Playable(n));
            g.destroyed = true;
            if (m_graph == g) { m_graph = null; m_graphStarted = false; }
        }
    }
}
