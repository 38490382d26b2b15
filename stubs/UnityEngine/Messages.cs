// Stand-in engine internals: finds and calls Unity's messages (Awake, Update, SendMessage targets...)
// by name, the way Unity does, including private methods of base classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Finds instance methods, public or not, by name and parameter count, searching the type and
    /// then its base classes and caching each result, misses included; calls go through Invoke,
    /// which logs exceptions thrown inside the method and returns null.
    /// </summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_cache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();

        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            s_cache[key] = m;
            return m;
        }

        internal static int ExecutionOrder(Type t)
        {
            if (!s_order.TryGetValue(t, out var o))
                s_order[t] = o = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
            return o;
        }

        /// <summary>Calls a parameterless message; exceptions are logged, as Unity does.</summary>
        internal static object Call(object target, string name)
        {
            var m = Find(target.GetType(), name, 0);
            return m == null ? null : Invoke(target, m, null);
        }

        internal static object Call(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, 1);
            if (m != null) return Invoke(target, m, new[] { arg });
            return Call(target, name);
        }

        internal static bool Send(object target, string name, object value)
        {
            var m1 = Find(target.GetType(), name, 1);
            var m0 = Find(target.GetType(), name, 0);
            if (m1 != null && (value != null || m0 == null))
            {
                var p = m1.GetParameters()[0].ParameterType;
                Invoke(target, m1, new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) });
                return true;
            }
            if (m0 != null) { Invoke(target, m0, null); return true; }
            return false;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
