// Stand-in for Unity's Timeline (UnityEngine.Timeline): TimelineAsset with its tracks, TrackAsset with
// its clips, TimelineClip, ITimelineClipAsset/ClipCaps and the track attributes. Unity builds
// timelines in the editor; here they are built in code with the same calls Unity offers for it:
//   var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
//   var track = timeline.CreateTrack<CallEventTrack>("Events");
//   var clip = track.CreateClip<CallEventClip>();   // placed after the track's last clip
//   clip.start = 1; clip.duration = 0.5;
//   director.playableAsset = timeline; director.SetGenericBinding(track, someGameObject);
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public enum ClipCaps { None = 0 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        public readonly Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        public readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public Color color { get; }
        public TrackColorAttribute(float r, float g, float b) { color = new Color(r, g, b); }
    }

    /// <summary>A clip on a track: where it sits in time and the asset that makes its playable.</summary>
    [Serializable]
    public class TimelineClip
    {
        [SerializeField] double m_Start, m_Duration = 5.0;
        [SerializeField] Object m_Asset;
        [SerializeField] string m_DisplayName = "";

        public double start { get => m_Start; set => m_Start = Math.Max(0, value); }
        public double duration { get => m_Duration; set => m_Duration = Math.Max(0, value); }
        public double end => m_Start + m_Duration;
        public Object asset { get => m_Asset; set => m_Asset = value; }
        public string displayName { get => m_DisplayName; set => m_DisplayName = value ?? ""; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        [SerializeField] List<TimelineClip> m_Clips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() => m_Clips.ToArray();

        /// <summary>Adds a clip whose asset is a new T, right after the track's last clip; its length
        /// is the asset's duration when that is known, else 5 seconds (Unity's default).</summary>
        public TimelineClip CreateClip<T>() where T : ScriptableObject => AddClip(typeof(T));

        /// <summary>Adds a clip of the track's clip type (its TrackClipType attribute).</summary>
        public TimelineClip CreateDefaultClip()
        {
            var type = GetType().GetCustomAttributes(typeof(TrackClipTypeAttribute), true).Cast<TrackClipTypeAttribute>().FirstOrDefault()?.inspectedType;
            if (type == null) { Debug.LogWarning("Cannot create a default clip for type " + GetType().Name); return null; }
            return AddClip(type);
        }

        TimelineClip AddClip(Type type)
        {
            var asset = ScriptableObject.CreateInstance(type);
            asset.name = type.Name;
            double length = asset is PlayableAsset pa && pa.duration > 0 && !double.IsInfinity(pa.duration) ? pa.duration : 5.0;
            var clip = new TimelineClip { start = m_Clips.Count == 0 ? 0 : m_Clips.Max(c => c.end), duration = length, asset = asset, displayName = type.Name };
            m_Clips.Add(clip);
            return clip;
        }

        /// <summary>The playable that mixes the track's clips; a plain playable unless a track overrides it.</summary>
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
        public override double duration => m_Clips.Count == 0 ? 0 : m_Clips.Max(c => c.end);
    }

    public class TimelineAsset : PlayableAsset
    {
        [SerializeField] List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public T CreateTrack<T>(string name) where T : TrackAsset, new()
        {
            var track = ScriptableObject.CreateInstance<T>();
            track.name = name ?? typeof(T).Name;
            m_Tracks.Add(track);
            return track;
        }

        public IEnumerable<TrackAsset> GetOutputTracks() => m_Tracks.Where(t => t != null).ToArray();

        /// <summary>Where the last clip of any track ends.</summary>
        public override double duration => m_Tracks.Where(t => t != null).Select(t => t.duration).DefaultIfEmpty(0).Max();

        public override IEnumerable<PlayableBinding> outputs =>
            GetOutputTracks().Select(t => new PlayableBinding { streamName = t.name, sourceObject = t }).ToArray();

        /// <summary>Builds the graph: a root, one mixer per track (CreateTrackMixer) and one playable per
        /// clip (the clip asset's CreatePlayable), each played by the director while its time is in the clip.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            if (!graph.IsValid()) return Playable.Null;
            var data = graph.m_data;
            var tracks = GetOutputTracks().ToList();
            var root = Playable.Create(graph, tracks.Count);
            data.roots.Add(root.m_node);
            foreach (var track in tracks)
            {
                var clips = track.GetClips().ToList();
                var mixer = track.CreateTrackMixer(graph, owner, clips.Count);
                if (mixer.m_node == null) continue;
                root.m_node.inputs.Add(mixer.m_node);
                if (mixer.m_node.behaviour != null)
                    data.timed.Add(new TimedNode { node = mixer.m_node, start = 0, end = double.PositiveInfinity, bindingKey = track });
                foreach (var clip in clips)
                {
                    if (!(clip.asset is PlayableAsset asset)) continue;
                    var p = asset.CreatePlayable(graph, owner);
                    if (p.m_node == null) continue;
                    mixer.m_node.inputs.Add(p.m_node);
                    if (p.m_node.behaviour != null)
                        data.timed.Add(new TimedNode { node = p.m_node, start = clip.start, end = clip.end, bindingKey = track });
                }
            }
            return root;
        }
    }
}
