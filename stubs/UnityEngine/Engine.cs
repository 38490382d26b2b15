// The host's handle on the stand-in engine (not part of Unity's API): runs frames, builds scenes
// with their serialized fields set before Awake, and resets every static registry for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Each Step runs Start for new behaviours, then zero or more fixed steps, Update, Invoke
        /// callbacks, frame coroutines, LateUpdate and end-of-frame coroutines, and last the
        /// Destroy calls that are due. RefreshBehaviour sends Awake, OnEnable and OnDisable
        /// whenever activity may have changed, and holds Awake back while Build calls nest.
        /// </summary>
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> s_invokers = new HashSet<MonoBehaviour>();
        static readonly List<(Object obj, double at)> s_pendingDestroy = new List<(Object, double)>();
        static int s_deferDepth;
        static double s_fixedAccumulator;

        /// <summary>Systems of the other stand-ins (physics, animators, tweens, directors) hook the frame here.</summary>
        internal static event Action FixedStepHooks, UpdateHooks, LateHooks, ResetHooks;

        /// <summary>Errors and exceptions logged since the last Reset.</summary>
        public static IReadOnlyList<string> Errors => Debug.s_errors;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        // ---------------- frames ----------------
        public static void Step(float deltaTime)
        {
            Time.BeginFrame(deltaTime);
            Input.BeginFrame();
            SceneManager.ProcessPending();
            RunStarts();

            s_fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixed = true;
                try
                {
                    Time.s_fixedTime += Time.fixedDeltaTime;
                    ForEachLive("FixedUpdate");
                    FixedStepHooks?.Invoke();
                    Coroutines.Resume(Coroutines.Phase.Fixed);
                }
                finally { Time.s_inFixed = false; }
            }

            ForEachLive("Update");
            RunInvokes();
            Coroutines.Resume(Coroutines.Phase.Frame);
            UpdateHooks?.Invoke();
            ForEachLive("LateUpdate");
            LateHooks?.Invoke();
            // Nothing is rendered between LateUpdate and this point, unlike Unity, where
            // WaitForEndOfFrame resumes after the frame is rendered.
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            ProcessDestroys();
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / deltaTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step(deltaTime);
        }

        static void ForEachLive(string message)
        {
            foreach (var b in Sorted(s_behaviours))
                if (b.m_enabledCalled && b.m_started && !b.m_destroyed)
                    Messages.Call(b, message);
        }

        static List<MonoBehaviour> Sorted(IEnumerable<MonoBehaviour> list) =>
            list.Where(b => !b.m_destroyed).OrderBy(b => Messages.ExecutionOrder(b.GetType())).ToList();

        static void RunStarts()
        {
            while (true)
            {
                var pending = Sorted(s_behaviours.Where(b => b.m_enabledCalled && !b.m_started && !DyingThisFrame(b)));
                if (pending.Count == 0) return;
                foreach (var b in pending)
                {
                    if (!b.m_enabledCalled || b.m_started || b.m_destroyed || DyingThisFrame(b)) continue;
                    b.m_started = true;
                    if (Messages.Call(b, "Start") is IEnumerator e && b.gameObject.activeInHierarchy) b.StartCoroutine(e);
                }
            }
        }

        internal static void TrackInvokes(MonoBehaviour b) => s_invokers.Add(b);
        static void RunInvokes()
        {
            foreach (var b in s_invokers.ToList())
            {
                if (b.m_destroyed) { s_invokers.Remove(b); continue; }
                foreach (var inv in b.m_invokes.ToList())
                {
                    if (inv.at > Time.timeAsDouble + 1e-6 || !b.m_invokes.Contains(inv)) continue;
                    if (inv.rate > 0) inv.at += inv.rate; else b.m_invokes.Remove(inv);
                    var m = Messages.Find(b.GetType(), inv.method, 0);
                    if (m == null) Debug.LogError($"Trying to Invoke method: {b.GetType().Name}.{inv.method} couldn't be called.");
                    else Messages.Invoke(b, m, null);
                }
            }
        }

        // ---------------- lifecycle ----------------
        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_behaviours.Add(mb);
                RefreshBehaviour(mb);
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (!(b is MonoBehaviour mb)) return;
            var go = mb.gameObject;
            bool live = !mb.m_destroyed && go != null && go.InLiveScene && go.activeInHierarchy;
            if (!live)
            {
                if (go != null && !go.IsAsset) Coroutines.StopAll(mb);
                if (mb.m_enabledCalled) { mb.m_enabledCalled = false; Messages.Call(mb, "OnDisable"); }
                return;
            }
            if (!mb.m_awoken)
            {
                if (s_deferDepth > 0) return;
                mb.m_awoken = true;
                Messages.Call(mb, "Awake");
                if (mb.m_destroyed || !go.activeInHierarchy) return;
            }
            if (mb.enabled && !mb.m_enabledCalled) { mb.m_enabledCalled = true; Messages.Call(mb, "OnEnable"); }
            else if (!mb.enabled && mb.m_enabledCalled) { mb.m_enabledCalled = false; Messages.Call(mb, "OnDisable"); }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (var g in go.SelfAndDescendants(true).ToList())
                foreach (var b in g.m_components.OfType<MonoBehaviour>().ToList())
                    RefreshBehaviour(b);
        }

        /// <summary>Builds objects the way a scene file or Instantiate would: Awake and OnEnable wait
        /// until the build is done and its fields are set.</summary>
        public static void Build(Action build)
        {
            s_deferDepth++;
            try { build(); }
            finally
            {
                if (--s_deferDepth == 0)
                    foreach (var b in Sorted(s_behaviours.Where(b => !b.m_awoken).ToList()))
                        RefreshBehaviour(b);
            }
        }

        // ---------------- destroy ----------------
        internal static void ScheduleDestroy(Object obj, float t) => s_pendingDestroy.Add((obj, Time.timeAsDouble + Math.Max(0, t)));

        /// <summary>Destroyed at the end of this frame: such a behaviour gets no Start, as in Unity.</summary>
        static bool DyingThisFrame(MonoBehaviour b)
        {
            foreach (var p in s_pendingDestroy)
                if (p.at <= Time.timeAsDouble + 1e-6 && (p.obj == b || p.obj is GameObject g && b.transform.IsChildOf(g.transform))) return true;
            return false;
        }

        static void ProcessDestroys()
        {
            var due = s_pendingDestroy.Where(p => p.at <= Time.timeAsDouble + 1e-6).ToList();
            foreach (var p in due) s_pendingDestroy.Remove(p);
            foreach (var p in due) if (p.obj) DestroyNow(p.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    var all = go.SelfAndDescendants(true).ToList();
                    var mbs = all.SelectMany(g => g.m_components.OfType<MonoBehaviour>()).Where(b => !b.m_destroyed).ToList();
                    foreach (var b in mbs)
                        if (b.m_enabledCalled) { b.m_enabledCalled = false; Messages.Call(b, "OnDisable"); }
                    foreach (var b in mbs)
                        if (b.m_awoken) Messages.Call(b, "OnDestroy");
                    foreach (var g in all)
                    {
                        foreach (var c in g.m_components) Forget(c);
                        g.m_destroyed = true;
                        GameObject.s_all.Remove(g);
                    }
                    go.transform.m_parent?.m_children.Remove(go.transform);
                    go.transform.m_parent = null;
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component comp:
                    if (comp is MonoBehaviour mb)
                    {
                        if (mb.m_enabledCalled) { mb.m_enabledCalled = false; Messages.Call(mb, "OnDisable"); }
                        if (mb.m_awoken) Messages.Call(mb, "OnDestroy");
                    }
                    Forget(comp);
                    comp.gameObject?.m_components.Remove(comp);
                    break;
                case ScriptableObject so:
                    Messages.Call(so, "OnDisable");
                    Messages.Call(so, "OnDestroy");
                    so.m_destroyed = true;
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void Forget(Component c)
        {
            c.m_destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
                mb.m_invokes.Clear();
                s_behaviours.Remove(mb);
                s_invokers.Remove(mb);
            }
        }

        // ---------------- assets and scenes ----------------
        /// <summary>A prefab asset: lives outside every scene and gets no messages; Instantiate clones it.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        /// <summary>Makes an asset answer Resources.Load(path).</summary>
        public static void RegisterResource(string path, Object asset) => Resources.Register(path, asset);

        /// <summary>Registers what a scene holds; SceneManager.LoadScene(name) runs it inside Build.</summary>
        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);

        /// <summary>The root objects kept by DontDestroyOnLoad.</summary>
        public static GameObject[] DontDestroyOnLoadRoots() => new Scene(SceneManager.DontDestroyOnLoadScene).GetRootGameObjects();

        /// <summary>Loads a scene at once, as the player does with the first scene.</summary>
        public static Scene LoadScene(string name) => SceneManager.LoadNow(name, LoadSceneMode.Single);

        // ---------------- input ----------------
        public static void SetKey(KeyCode key, bool down) => Input.SetKey(key, down);
        public static void SetAxis(string axis, float value) => Input.SetAxis(axis, value);

        // ---------------- fields ----------------
        /// <summary>Sets a field (private ones too, in base classes too) the way a scene file would.</summary>
        public static void SetField(object target, string name, object value)
        {
            var f = FindField(target.GetType(), name) ?? throw new MissingFieldException(target.GetType().FullName, name);
            f.SetValue(target, Serializer.Convert(value, f.FieldType));
        }

        public static object GetField(object target, string name)
        {
            var f = FindField(target.GetType(), name) ?? throw new MissingFieldException(target.GetType().FullName, name);
            return f.GetValue(target);
        }

        static FieldInfo FindField(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                // Static fields match as well, though Unity never serializes a static field into a
                // scene.
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        // ---------------- reset ----------------
        public static void Reset()
        {
            foreach (var go in GameObject.s_all.ToList())
            {
                // Objects are dropped without OnDisable or OnDestroy, unlike Unity's scene unload,
                // which sends both.
                foreach (var c in go.m_components) Forget(c);
                go.m_destroyed = true;
            }
            GameObject.s_all.Clear();
            foreach (var so in ScriptableObject.s_live) so.m_destroyed = true;
            ScriptableObject.s_live.Clear();
            s_behaviours.Clear();
            s_invokers.Clear();
            s_pendingDestroy.Clear();
            s_deferDepth = 0;
            s_fixedAccumulator = 0;
            QuitRequested = false;
            Coroutines.Clear();
            Time.Reset();
            Random.Reset();
            Debug.s_errors.Clear();
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            SceneManager.Reset();
            Application.Reset();
            ResetHooks?.Invoke();
        }
    }
}
