// Stand-in engine internals: Unity's serialization rules (which fields are serialized, the
// defaults the serializer gives them) and Instantiate's deep copy of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_engine = typeof(Object).Assembly;

        /// <summary>The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized].
        /// For the stand-ins' own classes every instance field counts, so their state survives Instantiate.</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out var res)) return res;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool own = t.Assembly == s_engine && !typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t);
                    if (own || f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                        if (own || IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            return s_fields[type] = list.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // Arrays and lists whose elements are themselves arrays or lists pass this check,
            // though Unity's serializer does not serialize such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsSerializable || t.Assembly == s_engine && t.IsValueType;
        }

        /// <summary>What Unity's serializer gives a new object: "" for strings, empty lists and arrays,
        /// and an instance of each serializable class.</summary>
        internal static void InitDefaults(object obj, int depth = 0)
        {
            // Defaults are filled only eight levels deep here (depth 0 through 7), while Unity's
            // serializer goes on to its depth limit of ten.
            if (depth > 7) return;
            foreach (var f in Fields(obj.GetType()))
            {
                if (f.DeclaringType.Assembly == s_engine && !IsUserData(f.FieldType)) continue;
                if (f.GetValue(obj) != null || !IsSerializable(f.FieldType)) continue;
                var v = NewDefault(f.FieldType, depth);
                if (v != null) f.SetValue(obj, v);
            }
        }
        static bool IsUserData(Type t) => typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t);

        static object NewDefault(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(t) || t.IsValueType) return null;
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var v = Activator.CreateInstance(t, true);
            if (!(v is IList)) InitDefaults(v, depth + 1);
            return v;
        }

        /// <summary>Converts a value given to Engine.SetField to the field's type (lists and arrays of any kind, numbers).</summary>
        internal static object Convert(object value, Type to)
        {
            if (value == null || to.IsInstanceOfType(value)) return value;
            if (value is IEnumerable items && !(value is string))
            {
                var elem = to.IsArray ? to.GetElementType() : to.IsGenericType ? to.GetGenericArguments()[0] : null;
                if (elem != null)
                {
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                    foreach (var i in items) list.Add(Convert(i, elem));
                    if (!to.IsArray) return list;
                    var arr = Array.CreateInstance(elem, list.Count);
                    list.CopyTo(arr, 0);
                    return arr;
                }
            }
            if (to.IsEnum) return Enum.ToObject(to, value);
            var op = to.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (op != null) return op.Invoke(null, new[] { value });
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(to)) return System.Convert.ChangeType(value, to);
            return value;
        }

        // ---------------- Instantiate's copy ----------------
        internal static object Copy(object value, Type declared, IDictionary<Object, Object> remap, int depth = 0)
        {
            if (value == null) return null;
            var t = value.GetType();
            if (value is Object o) return remap.TryGetValue(o, out var mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 10) return value;
            if (value is Array arr)
            {
                var res = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) res.SetValue(Copy(arr.GetValue(i), t.GetElementType(), remap, depth + 1), i);
                return res;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var res = (IList)Activator.CreateInstance(t);
                foreach (var i in list) res.Add(Copy(i, t.GetGenericArguments()[0], remap, depth + 1));
                return res;
            }
            if (value is UnityEngine.Events.UnityEventBase ev) return ev.CloneFor(remap);
            if (t.Assembly != s_engine && !t.IsSerializable) return t.IsValueType ? value : null;
            if (t.Assembly == s_engine && !t.IsValueType && !t.IsSerializable) return value;
            object copy;
            try { copy = t.IsValueType ? value : Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return value; }
            CopyFields(value, copy, remap, depth + 1);
            return copy;
        }

        internal static void CopyFields(object from, object to, IDictionary<Object, Object> remap, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, remap, depth));
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                Serializer.CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                ScriptableObject.Register(copy);
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            GameObject result = null;
            var remap = new Dictionary<Object, Object>();
            Engine.Build(() =>
            {
                result = CloneTree(srcGo, remap);
                result.name = srcGo.name + "(Clone)";
                foreach (var pair in remap.ToList())
                    if (pair.Key is Component c && !(c is Transform))
                        Serializer.CopyFields(c, pair.Value, remap);
                var t = result.transform;
                var src = srcGo.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                    if (worldSpace && !position.HasValue) { t.position = src.position; t.rotation = src.rotation; }
                }
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            });
            return original is GameObject ? (Object)result : remap[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> remap)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.m_activeSelf = src.m_activeSelf;
            remap[src] = go;
            if (src.transform is RectTransform srt)
            {
                var rt = go.AddComponent<RectTransform>();
                rt.sizeDelta = srt.sizeDelta; rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot;
            }
            var t = go.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            remap[src.transform] = t;
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                go.AttachComponent(copy);
                remap[c] = copy;
            }
            foreach (var child in src.transform.m_children.ToList())
            {
                var cc = CloneTree(child.gameObject, remap);
                cc.transform.SetParent(t, false);
            }
            foreach (var c in go.m_components) Engine.OnComponentAdded(c);
            return go;
        }
    }
}
