// Stand-in for Unity's SceneManager: scenes load by name (what each holds is registered in code by
// the host; an unregistered name loads as an empty scene), single or additive, sync or async, and
// objects marked DontDestroyOnLoad survive single loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool m_allow = true;
        internal Action m_onActivate;
        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get => m_allow; set => m_allow = value; }
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            if (isDone) return;
            progress = 1f;
            isDone = true;
            completed?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_handle;
        internal Scene(int handle) { m_handle = handle; }
        internal SceneManager.SceneData Data => SceneManager.Get(m_handle);
        public int handle => m_handle;
        public string name => Data?.name;
        /// <summary>
        /// In this stub the path is always built from the name under Assets/Scenes, while Unity
        /// gives the scene asset's real path in the project, wherever it lies.
        /// </summary>
        public string path => Data == null ? null : "Assets/Scenes/" + Data.name + ".unity";
        public int buildIndex => Data?.buildIndex ?? -1;
        public bool isLoaded => Data != null && Data.loaded;
        public bool IsValid() => Data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var h = m_handle; return GameObject.SceneObjects().Where(g => g.transform.parent == null && g.m_sceneHandle == h).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.m_handle == b.m_handle;
        public static bool operator !=(Scene a, Scene b) => a.m_handle != b.m_handle;
        public bool Equals(Scene o) => m_handle == o.m_handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_handle;
    }

    public static class SceneManager
    {
        internal class SceneData { public int handle; public string name; public int buildIndex = -1; public bool loaded = true; }

        static readonly List<string> s_buildScenes = new List<string>();
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<SceneData> s_scenes = new List<SceneData>();
        static readonly Dictionary<int, SceneData> s_every = new Dictionary<int, SceneData>();
        static readonly List<(AsyncOperation op, Action run)> s_pending = new List<(AsyncOperation, Action)>();
        static int s_nextHandle, s_active;
        internal static int DontDestroyOnLoadScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() => Reset();

        internal static void Register(string name, Action build)
        {
            if (!s_buildScenes.Contains(name)) s_buildScenes.Add(name);
            s_builders[name] = build;
        }

        internal static void Reset()
        {
            s_buildScenes.Clear();
            s_builders.Clear();
            s_scenes.Clear();
            s_every.Clear();
            s_pending.Clear();
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
            s_nextHandle = 0;
            DontDestroyOnLoadScene = NewScene("DontDestroyOnLoad").handle;
            s_active = NewScene("Untitled").handle;
        }

        static SceneData NewScene(string name)
        {
            var d = new SceneData { handle = ++s_nextHandle, name = name, buildIndex = s_buildScenes.IndexOf(name) };
            s_scenes.Add(d);
            s_every[d.handle] = d;
            return d;
        }
        internal static SceneData Get(int handle) => s_every.TryGetValue(handle, out var d) ? d : null;

        public static int sceneCount => s_scenes.Count(s => s.handle != DontDestroyOnLoadScene);
        public static int sceneCountInBuildSettings => s_buildScenes.Count;
        public static Scene GetActiveScene() => new Scene(s_active);
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            var old = GetActiveScene();
            s_active = scene.handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(s_scenes.Where(s => s.handle != DontDestroyOnLoadScene).ElementAt(index).handle);
        public static Scene GetSceneByName(string name) => new Scene(s_scenes.FirstOrDefault(s => s.name == name && s.handle != DontDestroyOnLoadScene)?.handle ?? 0);
        public static Scene GetSceneByBuildIndex(int index) => index >= 0 && index < s_buildScenes.Count ? GetSceneByName(s_buildScenes[index]) : default;
        public static Scene CreateScene(string name) => new Scene(NewScene(name).handle);
        /// <summary>
        /// Here any object is accepted and its whole root hierarchy is moved, whereas Unity moves
        /// only root GameObjects and logs an error when given a child.
        /// </summary>
        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.transform.root.gameObject.MoveToScene(scene.handle);

        // ---- loading ----
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// These build-index overloads throw from the list lookup when the index is outside the
        /// build list, whereas Unity logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => LoadScene(s_buildScenes[sceneBuildIndex], LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => LoadScene(s_buildScenes[sceneBuildIndex], mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(s_buildScenes[sceneBuildIndex], LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(s_buildScenes[sceneBuildIndex], mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, mode);

        static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_pending.Add((op, () => LoadNow(sceneName, mode)));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        /// <summary>
        /// This stub also unloads the last remaining scene, which Unity refuses, logging an error
        /// and returning null.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            s_pending.Add((op, () => Unload(scene.Data)));
            return op;
        }

        /// <summary>Runs the loads and unloads asked for, one frame after the request (held at 0.9
        /// while allowSceneActivation is false).</summary>
        internal static void ProcessPending()
        {
            foreach (var p in s_pending.ToList())
            {
                // An operation held back here stalls only itself, so later requests still run; in
                // Unity the operations queued behind one with activation off wait as well.
                if (!p.op.allowSceneActivation) { p.op.progress = 0.9f; continue; }
                s_pending.Remove(p);
                p.run();
                p.op.Complete();
            }
        }

        /// <summary>Loads a scene at once (the host's start uses it for the first scene).</summary>
        internal static Scene LoadNow(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in s_scenes.Where(s => s.handle != DontDestroyOnLoadScene).ToList()) Unload(s);
            var data = NewScene(sceneName);
            var scene = new Scene(data.handle);
            var old = s_active;
            if (mode == LoadSceneMode.Single || Get(s_active)?.loaded != true) s_active = data.handle;
            Time.s_levelLoadTime = Time.s_time;
            s_builders.TryGetValue(sceneName, out var build);
            var prevActive = s_active;
            Engine.Build(() =>
            {
                s_active = data.handle;
                build?.Invoke();
                s_active = prevActive;
            });
            if (s_active != old) activeSceneChanged?.Invoke(new Scene(old), new Scene(s_active));
            sceneLoaded?.Invoke(scene, mode);
            return scene;
        }

        static void Unload(SceneData s)
        {
            if (s == null || !s_scenes.Contains(s)) return;
            foreach (var go in new Scene(s.handle).GetRootGameObjects()) Engine.DestroyNow(go);
            s.loaded = false;
            s_scenes.Remove(s);
            if (s_active == s.handle) s_active = s_scenes.LastOrDefault(x => x.handle != DontDestroyOnLoadScene)?.handle ?? 0;
            sceneUnloaded?.Invoke(new Scene(s.handle));
        }
    }
}
