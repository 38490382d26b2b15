// Stand-in for Unity's GameObject: components, hierarchy activity, tags, layers, scenes, Find*,
// and SendMessage/BroadcastMessage by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> s_all = new List<GameObject>();
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_isAsset;
        internal int m_sceneHandle;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_isAsset = asset;
            m_sceneHandle = asset ? 0 : SceneManager.GetActiveScene().handle;
            m_transform = new Transform();
            AttachComponent(m_transform);
            s_all.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        /// <summary>
        /// Any string is kept here, and null or empty becomes Untagged; Unity rejects a tag that is
        /// not defined in the Tag Manager, and its CompareTag reports such a tag as an error, while
        /// here CompareTag only tests for equality.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and reports an error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool CompareTag(string t) => m_tag == t;
        public Scene scene => new Scene(transform.root.gameObject.m_sceneHandle);
        internal bool IsAsset => transform.root.gameObject.m_isAsset;
        internal bool InLiveScene => !m_destroyed && !IsAsset;

        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_transform; t != null; t = t.parent)
                    if (!t.gameObject.m_activeSelf) return false;
                return true;
            }
        }
        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.RefreshHierarchy(this);
        }

        internal void MoveToScene(int handle)
        {
            m_sceneHandle = handle;
        }

        internal static IEnumerable<GameObject> SceneObjects() => s_all.Where(g => !g.m_destroyed && !g.IsAsset).ToList();

        // ---- components ----
        internal void AttachComponent(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_transform;
            if (componentType == typeof(RectTransform))
            {
                if (m_transform is RectTransform rt) return rt;
                var r = new RectTransform();
                m_transform.ReplaceWith(r);
                m_components[m_components.IndexOf(m_transform)] = r;
                r.m_gameObject = this;
                m_transform = r;
                return r;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            // DisallowMultipleComponent is not checked, so a second copy of such a component is
            // added; Unity refuses it and returns null.
            var c = (Component)Activator.CreateInstance(componentType, true);
            Serializer.InitDefaults(c);
            AttachComponent(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        IEnumerable<Component> Live => m_components.Where(c => !c.m_destroyed);

        public T GetComponent<T>() => Live.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => Live.FirstOrDefault(type.IsInstanceOfType);
        public Component GetComponent(string type) => Live.FirstOrDefault(c => c.GetType().Name == type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => Live.OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Live.OfType<T>()); }
        public Component[] GetComponents(Type type) => Live.Where(type.IsInstanceOfType).ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in m_transform.m_children.ToList())
                foreach (var g in child.gameObject.SelfAndDescendants(includeInactive))
                    yield return g;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.Live.OfType<T>()).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.Live).FirstOrDefault(type.IsInstanceOfType);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => SelfAndDescendants(includeInactive).SelectMany(g => g.Live).Where(type.IsInstanceOfType).ToArray();

        IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
        {
            for (var t = m_transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) yield return t.gameObject;
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => SelfAndAncestors(includeInactive).SelectMany(g => g.Live.OfType<T>()).ToArray();
        public Component GetComponentInParent(Type type) => SelfAndAncestors(false).SelectMany(g => g.Live).FirstOrDefault(type.IsInstanceOfType);

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool any = false;
            foreach (var c in Live.OfType<MonoBehaviour>().ToList())
                any |= Messages.Send(c, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in SelfAndDescendants(false).ToList())
                foreach (var c in g.Live.OfType<MonoBehaviour>().ToList())
                    any |= Messages.Send(c, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }

        // ---- find ----
        public static GameObject Find(string name)
        {
            foreach (var g in SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    var path = name.TrimStart('/').Split('/');
                    if (g.transform.parent != null || g.name != path[0]) continue;
                    var t = path.Length == 1 ? g.transform : g.transform.Find(string.Join("/", path.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (g.name == name) return g;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// A tag that no object carries gives an empty array here; Unity throws for a tag that is
        /// not defined in the Tag Manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneObjects().Where(g => g.activeInHierarchy && g.m_tag == tag).ToArray();
    }
}
