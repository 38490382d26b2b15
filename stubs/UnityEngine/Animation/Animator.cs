// Stand-in for Unity's Animator. No clip is sampled: the Animator holds its parameters and, per
// layer, the current state (and the next one during a cross-fade), advances normalized time once a
// frame after the scripts' Update (scaled, unscaled or fixed time, times speed), takes the
// registered transitions, calls the states' StateMachineBehaviours (OnStateEnter on the frame a
// state is entered, OnStateUpdate while in it, OnStateExit when it is left), sends the states'
// animation events and OnAnimatorMove (with no root motion) to its GameObject.
//
// Unity builds states in the editor; here a host or test registers them in code with the methods
// under "registration" (not Unity's API). They go into the RuntimeAnimatorController, made on
// demand and shared by the clones of a prefab. Example:
//   anim.AddParameter("Hurt", AnimatorControllerParameterType.Trigger);
//   anim.AddState("Idle");                                  // the first state of a layer is its default
//   anim.AddState("Hurt", length: 0.5f, tag: "LockMovement", loop: false, behaviours: someSmb);
//   anim.AddTransition("Idle", "Hurt", "Hurt");             // when trigger Hurt is set (consumes it)
//   anim.AddTransition("Hurt", "Idle", exitTime: 1f);       // when Hurt has played once
//   anim.AddEvent("Hurt", new AnimationEvent { time = 0.25f, functionName = "A_OnHurtStarted" });
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // ---------------- frame hook and registry ----------------
        static readonly List<Animator> s_all = new List<Animator>();

        static Animator()
        {
            Engine.UpdateHooks += () => StepAll(false);
            Engine.FixedStepHooks += () => StepAll(true);
            Engine.ResetHooks += () => s_all.Clear();
        }

        public Animator() { s_all.Add(this); }

        static void StepAll(bool fixedStep)
        {
            s_all.RemoveAll(a => a.m_destroyed);
            foreach (var a in s_all.ToList())
            {
                if (a.m_destroyed) continue;
                bool live = a.IsLive;
                if (!live)
                {
                    // Unity drops the state of an Animator that is disabled; it starts over when enabled.
                    if (a.m_run != null && a.m_wasLive) a.m_resetOnEnable = true;
                    a.m_wasLive = false;
                    continue;
                }
                a.m_wasLive = true;
                if ((a.updateMode == AnimatorUpdateMode.AnimatePhysics) != fixedStep) continue;
                float dt = a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                a.Advance(dt * a.speed);
            }
        }

        bool IsLive => enabled && gameObject != null && gameObject.InLiveScene && gameObject.activeInHierarchy;

        /// <summary>Enabled and on an active GameObject. (The core's Behaviour answers only for
        /// MonoBehaviours, whose OnEnable it tracks.)</summary>

        // ---------------- settings (kept by Instantiate) ----------------
        [SerializeField] RuntimeAnimatorController m_controller;
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; }
        public bool applyRootMotion { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => m_controller;
            set { m_controller = value; m_run = null; }
        }

        // ---------------- runtime (not copied by Instantiate) ----------------
        sealed class Param { public AnimatorControllerParameter def; public float value, velocity; }
        sealed class StateRun { public RuntimeAnimatorController.State def; public float time; }
        sealed class Request { public RuntimeAnimatorController.State state; public float time = float.NegativeInfinity; public float duration; public bool fixedDuration; }
        sealed class LayerRun
        {
            public RuntimeAnimatorController.Layer def;
            public StateRun current, next;
            public float transitionLength, transitionElapsed, weight = 1f;
            public bool started;
            public Request pending;
        }
        sealed class Runtime
        {
            public int version;
            public readonly Dictionary<int, Param> parameters = new Dictionary<int, Param>();
            public readonly List<LayerRun> layers = new List<LayerRun>();
            public readonly Dictionary<RuntimeAnimatorController.State, List<StateMachineBehaviour>> behaviours = new Dictionary<RuntimeAnimatorController.State, List<StateMachineBehaviour>>();
        }

        [NonSerialized] Runtime m_run;
        [NonSerialized] bool m_wasLive, m_resetOnEnable;
        [NonSerialized] Vector3 m_bodyPosition;
        [NonSerialized] readonly Dictionary<AvatarIKGoal, Vector3> m_ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        [NonSerialized] readonly Dictionary<AvatarIKGoal, Quaternion> m_ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        [NonSerialized] readonly Dictionary<AvatarIKGoal, float> m_ikWeights = new Dictionary<AvatarIKGoal, float>();
        [NonSerialized] readonly Dictionary<AvatarIKGoal, float> m_ikRotationWeights = new Dictionary<AvatarIKGoal, float>();

        /// <summary>The per-Animator state, (re)built when the controller changed or the Animator was re-enabled.</summary>
        Runtime Run
        {
            get
            {
                if (m_controller == null) { m_run = null; return null; }
                if (m_resetOnEnable) { m_resetOnEnable = false; Rebuild(true); }
                else if (m_run == null || m_run.version != m_controller.m_version) Rebuild(false);
                return m_run;
            }
        }

        /// <summary>fresh: parameters back to their defaults and every layer back to its default state
        /// (what Unity does when a disabled Animator is enabled again); the behaviour copies are kept.</summary>
        void Rebuild(bool fresh)
        {
            var old = m_run;
            var run = new Runtime { version = m_controller.m_version };
            foreach (var p in m_controller.m_parameters)
            {
                var param = new Param { def = p, value = p.m_default };
                if (!fresh && old != null && old.parameters.TryGetValue(p.nameHash, out var was) && was.def.type == p.type) param.value = was.value;
                run.parameters[p.nameHash] = param;
            }
            for (int i = 0; i < m_controller.m_layers.Count; i++)
            {
                var def = m_controller.m_layers[i];
                var lr = !fresh && old != null && i < old.layers.Count ? old.layers[i] : null;
                if (lr == null || !def.states.Contains(lr.current?.def))
                    lr = new LayerRun { current = def.states.Count > 0 ? new StateRun { def = def.states[0] } : null };
                lr.def = def;
                run.layers.Add(lr);
                foreach (var s in def.states)
                {
                    if (old != null && old.behaviours.TryGetValue(s, out var kept) && kept.Count == s.behaviours.Count) { run.behaviours[s] = kept; continue; }
                    run.behaviours[s] = s.behaviours.Where(b => b != null).Select(b => Instantiate(b)).ToList();
                }
            }
            m_run = run;
        }

        static void Warn(string text) => Debug.LogWarning(text);

        // ---------------- hashes ----------------
        static readonly Dictionary<string, int> s_hashes = new Dictionary<string, int>();
        static uint[] s_crcTable;

        /// <summary>The id Unity uses for state, tag and parameter names: a CRC-32 of the UTF-8 text, so it is the same in every run.</summary>
        public static int StringToHash(string name)
        {
            name = name ?? "";
            lock (s_hashes)
            {
                if (s_hashes.TryGetValue(name, out var h)) return h;
                if (s_crcTable == null)
                {
                    s_crcTable = new uint[256];
                    for (uint i = 0; i < 256; i++)
                    {
                        uint c = i;
                        for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                        s_crcTable[i] = c;
                    }
                }
                uint crc = 0xFFFFFFFFu;
                foreach (var b in Encoding.UTF8.GetBytes(name)) crc = s_crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
                h = unchecked((int)(crc ^ 0xFFFFFFFFu));
                s_hashes[name] = h;
                return h;
            }
        }

        // ---------------- registration (not Unity's API) ----------------
        RuntimeAnimatorController Controller
        {
            get
            {
                if (m_controller == null) m_controller = new RuntimeAnimatorController { name = (gameObject != null ? gameObject.name : "Animator") + " Controller" };
                m_controller.m_version++;
                return m_controller;
            }
        }

        /// <summary>Declares a parameter. For a Bool or Trigger a non-zero default means true.</summary>
        public void AddParameter(string name, AnimatorControllerParameterType type, float defaultValue = 0f)
        {
            var c = Controller;
            c.m_parameters.RemoveAll(p => p.name == name);
            if (type == AnimatorControllerParameterType.Int) defaultValue = (float)Math.Round(defaultValue);
            if (type == AnimatorControllerParameterType.Bool || type == AnimatorControllerParameterType.Trigger) defaultValue = defaultValue != 0 ? 1f : 0f;
            c.m_parameters.Add(new AnimatorControllerParameter { name = name, type = type, m_default = defaultValue });
        }

        /// <summary>Adds a state to a layer (layer 0 is "Base Layer"); the first state of a layer is its
        /// default state. length is the clip length in seconds at speed 1. The behaviours are templates:
        /// the Animator plays its own copies of them (see GetBehaviours).</summary>
        public void AddState(string name, float length = 1f, string tag = null, int layer = 0, bool loop = true, params StateMachineBehaviour[] behaviours)
        {
            var c = Controller;
            var l = c.GetLayer(layer);
            l.states.RemoveAll(s => s.name == name);
            var st = new RuntimeAnimatorController.State
            {
                name = name, tag = tag ?? "", layer = layer, length = length, loop = loop,
                shortHash = StringToHash(name), fullHash = StringToHash(l.name + "." + name), tagHash = StringToHash(tag ?? ""),
            };
            if (behaviours != null) st.behaviours.AddRange(behaviours.Where(b => b != null));
            l.states.Add(st);
        }

        /// <summary>Sets how fast a registered state plays (Unity's state speed; 1 by default).</summary>
        public void SetStateSpeed(string state, float stateSpeed, int layer = 0)
        {
            var s = Controller.FindState(layer, state) ?? throw new ArgumentException("No state " + state + " on layer " + layer);
            s.speed = stateSpeed;
        }

        /// <summary>Adds a transition. from = null or "Any" means Any State. condition: "P" (bool P is true
        /// or trigger P is set; a trigger is consumed when the transition is taken), "!P" (bool P is
        /// false), "P&gt;x", "P&lt;x", "P==x", "P!=x"; several joined by "&amp;&amp;". exitTime is in normalized time
        /// (the transition waits until the state has played that far); with no condition it defaults to 1.
        /// duration is the cross-fade length in seconds (0: switch at once).</summary>
        public void AddTransition(string from, string to, string condition = null, float exitTime = -1f, float duration = 0f, int layer = 0)
        {
            var c = Controller;
            var target = c.FindState(layer, to) ?? throw new ArgumentException("No state " + to + " on layer " + layer);
            var t = new RuntimeAnimatorController.Transition { to = target, exitTime = exitTime, duration = duration };
            if (!string.IsNullOrWhiteSpace(condition))
                foreach (var part in condition.Split(new[] { "&&" }, StringSplitOptions.RemoveEmptyEntries))
                    t.conditions.Add(ParseCondition(part.Trim()));
            if (t.conditions.Count == 0 && t.exitTime < 0) t.exitTime = 1f;
            if (from == null || from == "Any") c.GetLayer(layer).anyState.Add(t);
            else (c.FindState(layer, from) ?? throw new ArgumentException("No state " + from + " on layer " + layer)).transitions.Add(t);
        }

        static RuntimeAnimatorController.Condition ParseCondition(string text)
        {
            foreach (var (op, mode) in new[] { ("==", RuntimeAnimatorController.ConditionMode.Equals), ("!=", RuntimeAnimatorController.ConditionMode.NotEqual), (">", RuntimeAnimatorController.ConditionMode.Greater), ("<", RuntimeAnimatorController.ConditionMode.Less) })
            {
                int i = text.IndexOf(op, StringComparison.Ordinal);
                if (i > 0)
                    return new RuntimeAnimatorController.Condition
                    {
                        parameter = text.Substring(0, i).Trim(), mode = mode,
                        threshold = float.Parse(text.Substring(i + op.Length).Trim(), System.Globalization.CultureInfo.InvariantCulture),
                    };
            }
            if (text.StartsWith("!")) return new RuntimeAnimatorController.Condition { parameter = text.Substring(1).Trim(), mode = RuntimeAnimatorController.ConditionMode.IfNot };
            return new RuntimeAnimatorController.Condition { parameter = text, mode = RuntimeAnimatorController.ConditionMode.If };
        }

        /// <summary>Adds an animation event to a state: at animationEvent.time seconds into the state
        /// (each loop, for a looping state) the function is sent to this GameObject's MonoBehaviours.</summary>
        public void AddEvent(string state, AnimationEvent animationEvent, int layer = 0)
        {
            var s = Controller.FindState(layer, state) ?? throw new ArgumentException("No state " + state + " on layer " + layer);
            s.events.Add(animationEvent);
        }

        // ---------------- parameters ----------------
        public AnimatorControllerParameter[] parameters => m_controller == null ? new AnimatorControllerParameter[0] : m_controller.m_parameters.ToArray();
        public int parameterCount => m_controller == null ? 0 : m_controller.m_parameters.Count;

        Param Find(int hash, string label, AnimatorControllerParameterType a, AnimatorControllerParameterType b)
        {
            var run = Run;
            if (run == null) { Warn("Animator is not playing an AnimatorController"); return null; }
            if (!run.parameters.TryGetValue(hash, out var p)) { Warn($"Parameter '{label}' does not exist."); return null; }
            if (p.def.type != a && p.def.type != b) { Warn($"Parameter '{label}' is of type {p.def.type}, not {a}."); return null; }
            return p;
        }
        Param Find(string name, AnimatorControllerParameterType a, AnimatorControllerParameterType b) => Find(StringToHash(name), name, a, b);
        Param Find(int id, AnimatorControllerParameterType a, AnimatorControllerParameterType b) => Find(id, "Hash " + id, a, b);

        const AnimatorControllerParameterType BoolT = AnimatorControllerParameterType.Bool, TriggerT = AnimatorControllerParameterType.Trigger,
            FloatT = AnimatorControllerParameterType.Float, IntT = AnimatorControllerParameterType.Int;

        public void SetBool(string name, bool value) { var p = Find(name, BoolT, TriggerT); if (p != null) p.value = value ? 1 : 0; }
        public void SetBool(int id, bool value) { var p = Find(id, BoolT, TriggerT); if (p != null) p.value = value ? 1 : 0; }
        public bool GetBool(string name) { var p = Find(name, BoolT, TriggerT); return p != null && p.value != 0; }
        public bool GetBool(int id) { var p = Find(id, BoolT, TriggerT); return p != null && p.value != 0; }
        public void SetTrigger(string name) { var p = Find(name, TriggerT, BoolT); if (p != null) p.value = 1; }
        public void SetTrigger(int id) { var p = Find(id, TriggerT, BoolT); if (p != null) p.value = 1; }
        public void ResetTrigger(string name) { var p = Find(name, TriggerT, BoolT); if (p != null) p.value = 0; }
        public void ResetTrigger(int id) { var p = Find(id, TriggerT, BoolT); if (p != null) p.value = 0; }
        public void SetInteger(string name, int value) { var p = Find(name, IntT, IntT); if (p != null) p.value = value; }
        public void SetInteger(int id, int value) { var p = Find(id, IntT, IntT); if (p != null) p.value = value; }
        public int GetInteger(string name) { var p = Find(name, IntT, IntT); return p == null ? 0 : (int)p.value; }
        public int GetInteger(int id) { var p = Find(id, IntT, IntT); return p == null ? 0 : (int)p.value; }
        public void SetFloat(string name, float value) { var p = Find(name, FloatT, FloatT); if (p != null) { p.value = value; p.velocity = 0; } }
        public void SetFloat(int id, float value) { var p = Find(id, FloatT, FloatT); if (p != null) { p.value = value; p.velocity = 0; } }
        /// <summary>Moves the value toward the target, reaching it in about dampTime seconds.</summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) => Damp(Find(name, FloatT, FloatT), value, dampTime, deltaTime);
        public void SetFloat(int id, float value, float dampTime, float deltaTime) => Damp(Find(id, FloatT, FloatT), value, dampTime, deltaTime);
        static void Damp(Param p, float target, float dampTime, float deltaTime)
        {
            if (p == null) return;
            if (dampTime <= 0) { p.value = target; p.velocity = 0; return; }
            p.value = Mathf.SmoothDamp(p.value, target, ref p.velocity, dampTime, float.PositiveInfinity, deltaTime);
        }
        public float GetFloat(string name) => Find(name, FloatT, FloatT)?.value ?? 0f;
        public float GetFloat(int id) => Find(id, FloatT, FloatT)?.value ?? 0f;

        // ---------------- layers ----------------
        public int layerCount => m_controller == null ? 0 : m_controller.m_layers.Count;
        public string GetLayerName(int layerIndex) => m_controller != null && layerIndex >= 0 && layerIndex < m_controller.m_layers.Count ? m_controller.m_layers[layerIndex].name : null;
        public int GetLayerIndex(string layerName) => m_controller == null ? -1 : m_controller.m_layers.FindIndex(l => l.name == layerName);
        public float GetLayerWeight(int layerIndex) => LayerAt(layerIndex)?.weight ?? 0f;
        public void SetLayerWeight(int layerIndex, float weight) { var l = LayerAt(layerIndex); if (l != null) l.weight = weight; }

        LayerRun LayerAt(int layerIndex)
        {
            var run = Run;
            if (run == null) { Warn("Animator is not playing an AnimatorController"); return null; }
            if (layerIndex < 0 || layerIndex >= run.layers.Count) { Debug.LogError("Invalid Layer Index '" + layerIndex + "'"); return null; }
            return run.layers[layerIndex];
        }

        // ---------------- states ----------------
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var l = LayerAt(layerIndex);
            return l?.current == null ? default : new AnimatorStateInfo(l.current.def, l.current.time);
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            var l = LayerAt(layerIndex);
            return l?.next == null ? default : new AnimatorStateInfo(l.next.def, l.next.time);
        }
        public bool IsInTransition(int layerIndex) => LayerAt(layerIndex)?.next != null;

        public bool HasState(int layerIndex, int stateID) =>
            m_controller != null && layerIndex >= 0 && layerIndex < m_controller.m_layers.Count &&
            m_controller.m_layers[layerIndex].states.Any(s => s.shortHash == stateID || s.fullHash == stateID);

        /// <summary>This Animator's own copies of the behaviours on its states.</summary>
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour
        {
            var run = Run;
            return run == null ? new T[0] : run.behaviours.Values.SelectMany(l => l).OfType<T>().ToArray();
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => Request_(StringToHash(stateName), stateName, layer, normalizedTime, 0f, false, "Play");
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) => Request_(stateNameHash, null, layer, normalizedTime, 0f, false, "Play");
        /// <summary>Cross-fades over a part of the current state's length.</summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Request_(StringToHash(stateName), stateName, layer, normalizedTimeOffset, normalizedTransitionDuration, false, "CrossFade");
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) => Request_(stateHashName, null, layer, normalizedTimeOffset, normalizedTransitionDuration, false, "CrossFade");
        /// <summary>Cross-fades over a duration in seconds.</summary>
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Request_(StringToHash(stateName), stateName, layer, fixedTimeOffset, fixedTransitionDuration, true, "CrossFadeInFixedTime");
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) => Request_(stateHashName, null, layer, fixedTimeOffset, fixedTransitionDuration, true, "CrossFadeInFixedTime");

        /// <summary>Play and CrossFade take effect at the Animator's next update, as in Unity.</summary>
        void Request_(int hash, string label, int layer, float time, float duration, bool fixedTime, string what)
        {
            var run = Run;
            if (run == null) { Warn("Animator is not playing an AnimatorController"); return; }
            for (int i = 0; i < run.layers.Count; i++)
            {
                if (layer >= 0 && i != layer) continue;
                var st = run.layers[i].def.states.FirstOrDefault(s => s.shortHash == hash || s.fullHash == hash);
                if (st == null) continue;
                if (fixedTime) time = st.length > 0 ? time / st.length : 0f;
                run.layers[i].pending = new Request { state = st, time = time, duration = duration, fixedDuration = fixedTime };
                return;
            }
            Warn($"Animator.{what}: State could not be found ({label ?? hash.ToString()})");
        }

        // ---------------- root motion and IK (no avatar is simulated) ----------------
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        public Vector3 bodyPosition { get => m_bodyPosition; set => m_bodyPosition = value; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) => m_ikPositions.TryGetValue(goal, out var p) ? p : transform.position;
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) => m_ikPositions[goal] = goalPosition;
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) => m_ikRotations[goal] = goalRotation;
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) => m_ikWeights[goal] = Mathf.Clamp01(value);
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) => m_ikRotationWeights[goal] = Mathf.Clamp01(value);
        /// <summary>Null, as Unity answers for an Animator without a humanoid avatar.</summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => null;

        // ---------------- the update ----------------
        void Advance(float dt)
        {
            var run = Run;
            if (run == null) return;
            for (int i = 0; i < run.layers.Count && !m_destroyed; i++)
                AdvanceLayer(run, i, run.layers[i], dt);
            if (m_destroyed || !IsLive) return;
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
                if (!mb.m_destroyed && mb.isActiveAndEnabled) Messages.Call(mb, "OnAnimatorMove");
        }

        void AdvanceLayer(Runtime run, int index, LayerRun l, float dt)
        {
            if (l.current == null) return;
            var entered = new List<StateRun>();
            var exited = new List<StateRun>();
            var before = new List<StateRun> { l.current };
            if (l.next != null) before.Add(l.next);

            if (!l.started)
            {
                l.started = true;
                before.Clear();
                if (l.pending != null) { l.current = new StateRun { def = l.pending.state, time = StartTime(l.pending.time) }; l.pending = null; }
                entered.Add(l.current);
            }
            else if (l.pending != null)
            {
                var p = l.pending;
                l.pending = null;
                if (l.next == null && p.state == l.current.def)
                {
                    if (!float.IsNegativeInfinity(p.time)) l.current.time = p.time;
                }
                else
                {
                    float length = p.fixedDuration ? p.duration : p.duration * CurrentLength(l);
                    Switch(l, p.state, StartTime(p.time), length, entered, exited);
                }
            }
            else if (l.next == null)
            {
                var t = FindTransition(run, l);
                if (t != null)
                {
                    foreach (var c in t.conditions)
                        if (run.parameters.TryGetValue(StringToHash(c.parameter), out var prm) && prm.def.type == AnimatorControllerParameterType.Trigger) prm.value = 0;
                    Switch(l, t.to, 0f, t.duration, entered, exited);
                }
            }

            // time
            var active = new List<StateRun> { l.current };
            if (l.next != null) active.Add(l.next);
            var events = new List<(StateRun, AnimationEvent)>();
            foreach (var s in active)
            {
                float from = s.time;
                if (s.def.length > 0) s.time += dt * s.def.speed / s.def.length;
                else if (dt > 0) s.time = Math.Max(s.time, 1f); // an empty clip is over at once
                CollectEvents(s, from, entered.Contains(s), events);
            }
            if (l.next != null)
            {
                l.transitionElapsed += dt;
                if (l.transitionElapsed >= l.transitionLength)
                {
                    exited.Add(l.current);
                    l.current = l.next;
                    l.next = null;
                }
            }

            // Enter comes before the exit of the state left (as at the start and end of a transition),
            // except that a state entered again in the same frame is first exited.
            foreach (var (s, e) in events) SendEvent(e);
            var reentered = exited.Where(x => entered.Any(n => n.def == x.def)).ToList();
            foreach (var s in reentered) Callback(run, s, index, 2);
            foreach (var s in entered) Callback(run, s, index, 0);
            foreach (var s in before)
                if (!exited.Contains(s) && !entered.Contains(s)) Callback(run, s, index, 1);
            foreach (var s in exited)
                if (!reentered.Contains(s)) Callback(run, s, index, 2);
        }

        static float StartTime(float requested) => float.IsNegativeInfinity(requested) ? 0f : requested;

        static float CurrentLength(LayerRun l) => l.current.def.speed == 0 ? 0 : l.current.def.length / Math.Abs(l.current.def.speed);

        static void Switch(LayerRun l, RuntimeAnimatorController.State to, float time, float length, List<StateRun> entered, List<StateRun> exited)
        {
            if (l.next != null)
            {
                // A new transition interrupts the running one: its target becomes the current state.
                exited.Add(l.current);
                l.current = l.next;
                l.next = null;
            }
            var s = new StateRun { def = to, time = time };
            entered.Add(s);
            if (length <= 0)
            {
                exited.Add(l.current);
                l.current = s;
            }
            else
            {
                l.next = s;
                l.transitionLength = length;
                l.transitionElapsed = 0;
            }
        }

        RuntimeAnimatorController.Transition FindTransition(Runtime run, LayerRun l)
        {
            foreach (var t in l.def.anyState.Concat(l.current.def.transitions))
            {
                if (l.def.anyState.Contains(t) && t.to == l.current.def) continue;
                if (t.exitTime >= 0 && l.current.time < t.exitTime) continue;
                if (t.conditions.All(c => Holds(run, c))) return t;
            }
            return null;
        }

        static bool Holds(Runtime run, RuntimeAnimatorController.Condition c)
        {
            if (!run.parameters.TryGetValue(StringToHash(c.parameter), out var p)) return false;
            switch (c.mode)
            {
                case RuntimeAnimatorController.ConditionMode.If: return p.value != 0;
                case RuntimeAnimatorController.ConditionMode.IfNot: return p.value == 0;
                case RuntimeAnimatorController.ConditionMode.Greater: return p.value > c.threshold;
                case RuntimeAnimatorController.ConditionMode.Less: return p.value < c.threshold;
                case RuntimeAnimatorController.ConditionMode.Equals: return Math.Abs(p.value - c.threshold) < 1e-6f;
                default: return Math.Abs(p.value - c.threshold) >= 1e-6f;
            }
        }

        static void CollectEvents(StateRun s, float from, bool justEntered, List<(StateRun, AnimationEvent)> into)
        {
            if (s.def.events.Count == 0 || s.def.length <= 0) return;
            float to = s.time;
            if (to < from) { var t = to; to = from; from = t; }
            foreach (var e in s.def.events.OrderBy(e => e.time))
            {
                float at = e.time / s.def.length;
                int first = s.def.loop ? (int)Math.Floor(from - at) : 0, last = s.def.loop ? (int)Math.Floor(to - at) : 0;
                for (int k = Math.Max(0, first); k <= last; k++)
                {
                    float x = at + k;
                    if ((justEntered && k == 0 ? x >= from : x > from) && x <= to) into.Add((s, e));
                }
            }
        }

        /// <summary>Sends an animation event the way Unity does: the receiver's single parameter decides
        /// what it gets (the AnimationEvent itself, or its float, int, string or object parameter).</summary>
        void SendEvent(AnimationEvent e)
        {
            if (m_destroyed || !IsLive) return;
            bool any = false;
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
            {
                if (mb.m_destroyed) continue;
                var m1 = Messages.Find(mb.GetType(), e.functionName, 1);
                if (m1 != null)
                {
                    var pt = m1.GetParameters()[0].ParameterType;
                    object arg = pt == typeof(AnimationEvent) ? e
                        : pt == typeof(float) ? e.floatParameter
                        : pt == typeof(int) ? e.intParameter
                        : pt.IsEnum ? Enum.ToObject(pt, e.intParameter)
                        : pt == typeof(string) ? e.stringParameter
                        : typeof(Object).IsAssignableFrom(pt) ? (pt.IsInstanceOfType(e.objectReferenceParameter) ? e.objectReferenceParameter : null)
                        : (object)null;
                    Messages.Invoke(mb, m1, new[] { arg });
                    any = true;
                    continue;
                }
                var m0 = Messages.Find(mb.GetType(), e.functionName, 0);
                if (m0 != null) { Messages.Invoke(mb, m0, null); any = true; }
            }
            if (!any) Debug.LogError($"'{gameObject.name}' AnimationEvent '{e.functionName}' has no receiver! Are you missing a component?");
        }

        void Callback(Runtime run, StateRun s, int layer, int kind)
        {
            if (m_destroyed || !run.behaviours.TryGetValue(s.def, out var list)) return;
            var info = new AnimatorStateInfo(s.def, s.time);
            foreach (var b in list.ToList())
            {
                if (b == null) continue;
                try
                {
                    if (kind == 0) b.OnStateEnter(this, info, layer);
                    else if (kind == 1) b.OnStateUpdate(this, info, layer);
                    else b.OnStateExit(this, info, layer);
                }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }
    }
}
