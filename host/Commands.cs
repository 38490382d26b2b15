/*
 * Runs one text command against the running game. Execute splits the command word from the rest of
 * the line and dispatches on that word. Click and type find an object by name among the active
 * objects and drive it through the event system or by reflection. Show reads the text of the
 * visible components. After key, axis, click and type, Execute steps one frame. Wait runs its own
 * frames, and show and every error message return without stepping.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The typed commands: click &lt;name&gt;, type &lt;name&gt; &lt;text&gt;, key &lt;KeyCode&gt;, axis &lt;name&gt; &lt;value&gt;,
    /// wait &lt;seconds&gt;, show. Each command is followed by one frame.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// One frame at 60 fps, about 0.0167 s.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public static string Execute(string line)
        {
            // The line splits into at most two parts at the first space. For example, "type Name
            // hello world" gives "type" and "Name hello world".
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank line returns null and steps no frame.
            if (parts.Length == 0) return null;
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            string output = null;
            switch (parts[0])
            {
                case "click":
                    output = Logged(() => Click(rest));
                    break;
                case "type":
                    // Split in two at the first space, so "Name hello world" gives the field name
                    // "Name" and the text "hello world". Without a second part, the text is empty.
                    var p = rest.Split(' ', 2);
                    output = Logged(() => Type(p[0], p.Length > 1 ? p[1] : ""));
                    break;
                case "key":
                    // Parsing ignores case, so "key space" gives KeyCode.Space. The key is held
                    // for one frame and then released. The common step at the end then runs one
                    // more frame with the key up.
                    if (!Enum.TryParse<KeyCode>(rest, true, out var key)) return $"Unknown key '{rest}'.";
                    Engine.SetKey(key, true);
                    Engine.Step(FrameTime);
                    Engine.SetKey(key, false);
                    break;
                case "axis":
                    var a = rest.Split(' ');
                    // The invariant culture makes "0.5" parse the same way in every locale. The
                    // axis value is not reset afterwards, so it stays in effect until another axis
                    // command changes it.
                    if (a.Length != 2 || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) return "Usage: axis <name> <value>";
                    Engine.SetAxis(a[0], v);
                    break;
                case "wait":
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var s)) return "Usage: wait <seconds>";
                    // Wait runs its own frames and returns early, so it skips the extra frame step
                    // at the end.
                    Engine.Run(s, FrameTime);
                    return null;
                case "show":
                    return Show();
                default:
                    return $"Unknown command '{parts[0]}'.";
            }
            // After a quit has been requested, no further frame is stepped.
            if (!Engine.QuitRequested) Engine.Step(FrameTime);
            return output;
        }

        /// <summary>Runs a click or a typing as the event system does: a handler's exception is logged and the program goes on.</summary>
        static string Logged(Func<string> command)
        {
            try { return command(); }
            catch (Exception e)
            {
                // Type calls through reflection, which wraps a handler's exception in
                // TargetInvocationException, so the inner exception is logged instead.
                Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
                return null;
            }
        }

        /// <summary>The active objects of the loaded scenes, in hierarchy order.</summary>
        static IEnumerable<GameObject> ActiveObjects()
        {
            // Roots are gathered scene by scene, and the DontDestroyOnLoad roots come last.
            var roots = new List<GameObject>();
            for (int i = 0; i < SceneManager.sceneCount; i++) roots.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());
            roots.AddRange(Engine.DontDestroyOnLoadRoots());
            // GetComponentsInChildren without includeInactive skips inactive objects. It walks
            // each root depth-first, which gives hierarchy order.
            return roots.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);
        }

        /// <summary>
        /// Names must match exactly. When two objects share a name, the first one in hierarchy
        /// order wins.
        /// </summary>
        static GameObject Find(string name) => ActiveObjects().FirstOrDefault(g => g.name == name);

        /// <summary>A pointer press, release and click on the object, as the event system sends them.</summary>
        public static string Click(string name)
        {
            var go = Find(name);
            if (go == null) return $"No active object named '{name}'.";
            var data = new PointerEventData(EventSystem.current) { pointerPress = go };
            // All three events are always sent. Each Execute call returns whether a handler was
            // found on the object.
            var down = ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            var up = ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            // The error is returned only when none of the three events found a handler.
            if (!ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler) && !down && !up) return $"'{name}' takes no clicks.";
            return null;
        }

        /// <summary>Types into an input field: sets its text, then presses Enter (onSubmit, then onEndEdit).</summary>
        public static string Type(string name, string text)
        {
            var go = Find(name);
            if (go == null) return $"No active object named '{name}'.";
            foreach (var c in go.GetComponents<Component>())
            {
                // Any component with a public instance EndEdit(string) method counts. The first
                // one found is invoked, and the remaining components are ignored.
                var end = c.GetType().GetMethod("EndEdit", BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(string) }, null);
                if (end == null) continue;
                end.Invoke(c, new object[] { text });
                return null;
            }
            return $"'{name}' is not an input field.";
        }

        /// <summary>Every active, enabled component with a text: "name: text" (a slider: "name: value/max").</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (var go in ActiveObjects())
                foreach (var c in go.GetComponents<Behaviour>())
                {
                    if (!c.enabled) continue;
                    // A component is listed when it has a public readable string property named
                    // "text". Otherwise a Slider is listed by its value and maximum.
                    var prop = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                    if (prop?.PropertyType == typeof(string) && prop.CanRead)
                        sb.AppendLine($"{go.name}: {prop.GetValue(c)}");
                    else if (c is UnityEngine.UI.Slider slider)
                        sb.AppendLine($"{go.name}: {slider.value.ToString(CultureInfo.InvariantCulture)}/{slider.maxValue.ToString(CultureInfo.InvariantCulture)}");
                }
            // TrimEnd drops the final line break. With nothing to show, the result is an empty
            // string.
            return sb.ToString().TrimEnd();
        }
    }
}
