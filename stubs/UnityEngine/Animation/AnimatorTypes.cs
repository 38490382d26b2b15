// Stand-in for the value types and assets around Unity's Animator: AnimatorStateInfo,
// StateMachineBehaviour, RuntimeAnimatorController (here it holds the states, parameters and
// transitions that a host or test registers through Animator.AddState and friends),
// AnimatorControllerParameter, AnimationEvent and the small enums the scripts name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public enum HumanBodyBones { LeftFoot = 5, RightFoot = 6 }

    /// <summary>A parameter of the controller: its name and type (and the default it starts from).</summary>
    public class AnimatorControllerParameter
    {
        internal float m_default;
        public string name { get; internal set; } = "";
        public AnimatorControllerParameterType type { get; internal set; }
        public int nameHash => Animator.StringToHash(name);
    }

    /// <summary>What Unity reports about the state a layer is in: hashes, time, length, loop.</summary>
    public struct AnimatorStateInfo
    {
        int m_shortNameHash, m_fullPathHash, m_tagHash;
        float m_normalizedTime, m_length, m_speed;
        bool m_loop;

        internal AnimatorStateInfo(RuntimeAnimatorController.State state, float normalizedTime)
        {
            m_shortNameHash = state.shortHash;
            m_fullPathHash = state.fullHash;
            m_tagHash = state.tagHash;
            m_normalizedTime = normalizedTime;
            m_speed = state.speed;
            m_length = state.speed == 0 ? float.PositiveInfinity : state.length / Math.Abs(state.speed);
            m_loop = state.loop;
        }

        public int shortNameHash => m_shortNameHash;
        public int fullPathHash => m_fullPathHash;
        public int nameHash => m_fullPathHash;
        public int tagHash => m_tagHash;
        /// <summary>Whole part: completed loops; fraction: progress in the current loop (goes past 1 for a state that does not loop).</summary>
        public float normalizedTime => m_normalizedTime;
        public float length => m_length;
        public float speed => m_speed;
        public bool loop => m_loop;
        public bool IsName(string name)
        {
            var h = Animator.StringToHash(name);
            return h == m_shortNameHash || h == m_fullPathHash;
        }
        public bool IsTag(string tag) => Animator.StringToHash(tag) == m_tagHash;
    }

    /// <summary>A script on an animator state. The Animator makes its own copy of each registered
    /// behaviour (as Unity does per Animator), so read them back with Animator.GetBehaviours.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>An event on a state's clip: at <see cref="time"/> seconds into the state the Animator
    /// sends <see cref="functionName"/> to the MonoBehaviours of its GameObject.</summary>
    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    /// <summary>The controller asset. Unity builds it in the editor; here it is filled in code
    /// (through the Animator's registration methods) and shared by the Animators that use it, e.g.
    /// the clones of a prefab.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal sealed class Layer
        {
            public string name;
            public readonly List<State> states = new List<State>();
            public readonly List<Transition> anyState = new List<Transition>();
        }

        internal sealed class State
        {
            public string name, tag;
            public int layer, shortHash, fullHash, tagHash;
            public float length = 1f, speed = 1f;
            public bool loop = true;
            public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
            public readonly List<AnimationEvent> events = new List<AnimationEvent>();
            public readonly List<Transition> transitions = new List<Transition>();
        }

        internal enum ConditionMode { If, IfNot, Greater, Less, Equals, NotEqual }
        internal sealed class Condition { public string parameter; public ConditionMode mode; public float threshold; }

        internal sealed class Transition
        {
            public State to;
            public float exitTime = -1f, duration;
            public readonly List<Condition> conditions = new List<Condition>();
        }

        internal readonly List<Layer> m_layers = new List<Layer>();
        internal readonly List<AnimatorControllerParameter> m_parameters = new List<AnimatorControllerParameter>();
        /// <summary>Bumped on every change so the Animators using it pick the change up.</summary>
        internal int m_version;

        internal Layer GetLayer(int index)
        {
            while (m_layers.Count <= index)
                m_layers.Add(new Layer { name = m_layers.Count == 0 ? "Base Layer" : "Layer " + m_layers.Count });
            return m_layers[index];
        }

        internal State FindState(int layer, string name)
        {
            if (layer < 0 || layer >= m_layers.Count || name == null) return null;
            var h = Animator.StringToHash(name);
            return m_layers[layer].states.Find(s => s.shortHash == h || s.fullHash == h);
        }

        internal AnimatorControllerParameter FindParameter(int hash) => m_parameters.Find(p => p.nameHash == hash);
    }
}
