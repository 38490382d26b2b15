// Stand-in for Unity's Playables (UnityEngine.Playables): PlayableGraph, Playable, ScriptPlayable<T>,
// PlayableBehaviour, PlayableAsset, PlayableBinding, FrameData and the enums. A graph is a small
// tree of nodes; a node may carry a behaviour and the time range in which the director plays it
// (see PlayableDirector). Nothing is sampled or rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>What a graph resolves references against; the PlayableDirector that owns it.</summary>
    public interface IExposedPropertyTable { }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    /// <summary>What a behaviour is told about the frame being evaluated.</summary>
    public struct FrameData
    {
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
        public PlayState effectivePlayState { get; internal set; }
    }

    internal sealed class PlayableNode
    {
        public GraphData graph;
        public PlayableBehaviour behaviour;
        public double speed = 1.0;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
    }

    /// <summary>A node the director plays between start and end (a clip, or a whole-length mixer),
    /// with the object its track is bound to.</summary>
    internal sealed class TimedNode
    {
        public PlayableNode node;
        public double start, end;
        public Object bindingKey;
        public bool active;
    }

    internal sealed class GraphData
    {
        public IExposedPropertyTable resolver;
        public bool destroyed;
        public readonly List<PlayableNode> nodes = new List<PlayableNode>();
        public readonly List<PlayableNode> roots = new List<PlayableNode>();
        public readonly List<TimedNode> timed = new List<TimedNode>();

        public PlayableNode NewNode(PlayableBehaviour behaviour, int inputCount)
        {
            var n = new PlayableNode { graph = this, behaviour = behaviour };
            nodes.Add(n);
            return n;
        }
    }

    public struct PlayableGraph
    {
        internal GraphData m_data;
        internal PlayableGraph(GraphData data) { m_data = data; }

        public bool IsValid() => m_data != null && !m_data.destroyed;
        public int GetRootPlayableCount() => IsValid() ? m_data.roots.Count : 0;
        public Playable GetRootPlayable(int index) => IsValid() && index >= 0 && index < m_data.roots.Count ? new Playable(m_data.roots[index]) : Playable.Null;
        public IExposedPropertyTable GetResolver() => m_data?.resolver;
    }

    public struct Playable : IEquatable<Playable>
    {
        internal PlayableNode m_node;
        internal Playable(PlayableNode node) { m_node = node; }

        public static Playable Null => default;
        internal static Playable Create(PlayableGraph graph, int inputCount) =>
            graph.IsValid() ? new Playable(graph.m_data.NewNode(null, inputCount)) : Null;

        public PlayableGraph GetGraph() => new PlayableGraph(m_node?.graph);
        /// <summary>Speed of this node; on a director's root it scales how fast the director's time runs.</summary>
        public void SetSpeed(double value) { if (m_node != null) m_node.speed = value; }

        public bool Equals(Playable other) => ReferenceEquals(m_node, other.m_node);
        public override bool Equals(object obj) => obj is Playable p && Equals(p);
        public override int GetHashCode() => m_node == null ? 0 : m_node.GetHashCode();
        public override string ToString() => m_node == null ? "Null Playable" : "Playable(" + (m_node.behaviour?.GetType().Name ?? "Playable") + ")";
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        internal PlayableNode m_node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, null, inputCount);

        /// <summary>The behaviour is a copy of the template's serialized fields, as Unity makes it.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            if (!graph.IsValid()) return default;
            var behaviour = new T();
            if (template != null) Serializer.CopyFields(template, behaviour, new Dictionary<Object, Object>());
            var p = new ScriptPlayable<T> { m_node = graph.m_data.NewNode(behaviour, inputCount) };
            behaviour.OnPlayableCreate(p);
            return p;
        }

        public T GetBehaviour() => m_node?.behaviour as T;
        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.m_node);
    }

    /// <summary>The script side of a playable; the director calls these as its time passes.</summary>
    public abstract class PlayableBehaviour
    {
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    /// <summary>An output of an asset: a track's name and the track itself (the key of its binding).</summary>
    public struct PlayableBinding
    {
        public string streamName { get; internal set; }
        public Object sourceObject { get; internal set; }
    }

    /// <summary>An asset that makes the playables of a graph.</summary>
    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        /// <summary>Seconds; unknown (infinite) unless the asset says.</summary>
        public virtual double duration => double.PositiveInfinity;
        public virtual IEnumerable<PlayableBinding> outputs => Enumerable.Empty<PlayableBinding>();
    }
}
