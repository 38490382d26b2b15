using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace JG_Lib
{
    /// <summary>
    /// The library's general extension methods: delayed calls and coroutine handles, list helpers,
    /// random values and enums, transform and scene lookups, the animator state helpers over
    /// JG_AnimatorStateInfoCollector, debug markers and casts, and the input device checks.
    /// </summary>
    public static class Extentions
    {
        #region Coroutines

        /// <summary>
        /// Calls action after the given number of frames; 0 calls it at once. Runs as a coroutine
        /// of mono, so it needs an active object and stops with it.
        /// </summary>
        public static Coroutine InvokeDelayed(this MonoBehaviour mono, int frames, Action action)
        {
            return mono.StartCoroutine(DelayFrames(frames, action));
        }

        /// <summary>
        /// Calls action after the given seconds of scaled time.
        /// </summary>
        public static Coroutine InvokeDelayed(this MonoBehaviour mono, float seconds, Action action)
        {
            return mono.StartCoroutine(DelaySeconds(new WaitForSeconds(seconds), action));
        }

        /// <summary>
        /// Calls action after the given seconds of real (unscaled) time, so a time scale of 0 does
        /// not hold it back.
        /// </summary>
        public static Coroutine InvokeDelayedReal(this MonoBehaviour mono, float seconds, Action action)
        {
            return mono.StartCoroutine(DelaySeconds(new WaitForSecondsRealtime(seconds), action));
        }

        static IEnumerator DelayFrames(int frames, Action action)
        {
            for (int i = 0; i < frames; i++)
                yield return null;
            action?.Invoke();
        }

        static IEnumerator DelaySeconds(object wait, Action action)
        {
            yield return wait;
            action?.Invoke();
        }

        /// <summary>
        /// Starts routine on mono and keeps its handle in coro. With stopRunning (the default) a
        /// coroutine still held in coro is stopped first, so only one runs; without it a held
        /// coroutine is left running and routine is not started. A routine that ends while it
        /// starts leaves coro as the routine set it.
        /// </summary>
        public static Coroutine BeginCoro(this MonoBehaviour mono, ref Coroutine coro, IEnumerator routine, bool stopRunning = true)
        {
            if (coro != null)
            {
                if (!stopRunning) return coro;
                mono.StopCoroutine(coro);
                coro = null;
            }

            bool ended = false;
            var started = mono.StartCoroutine(RunToEnd(routine, () => ended = true));
            if (!ended) coro = started;
            return started;
        }

        static IEnumerator RunToEnd(IEnumerator routine, Action onEnded)
        {
            yield return routine;
            onEnded();
        }

        /// <summary>
        /// Stops the coroutine held in coro, if any, and clears the handle.
        /// </summary>
        public static void KillCoro(this MonoBehaviour mono, ref Coroutine coro)
        {
            if (coro != null)
                mono.StopCoroutine(coro);
            coro = null;
        }

        #endregion

        #region Lists

        /// <summary>
        /// Appends every item of toAdd, duplicates included. A null toAdd adds nothing.
        /// </summary>
        public static void AddList<T>(this List<T> list, IEnumerable<T> toAdd)
        {
            if (toAdd == null) return;
            list.AddRange(toAdd);
        }

        /// <summary>
        /// Adds item only when the list does not hold it yet; true when it was added.
        /// </summary>
        public static bool AddToList<T>(this List<T> list, T item)
        {
            if (list.Contains(item)) return false;
            list.Add(item);
            return true;
        }

        /// <summary>
        /// Removes item; true when the list held it.
        /// </summary>
        public static bool RemoveFromList<T>(this List<T> list, T item)
        {
            return list.Remove(item);
        }

        /// <summary>
        /// Removes every item of toRemove (one occurrence each). A null toRemove removes nothing.
        /// </summary>
        public static void RemoveList<T>(this List<T> list, IEnumerable<T> toRemove)
        {
            if (toRemove == null) return;
            foreach (var item in toRemove.ToList())
                list.Remove(item);
        }

        /// <summary>
        /// A new list with the same items (a shallow copy). Null gives null.
        /// </summary>
        public static List<T> DuplicateList<T>(this List<T> list)
        {
            return list == null ? null : new List<T>(list);
        }

        /// <summary>
        /// A new list with the items in random order; the given list is left as it is.
        /// </summary>
        public static List<T> Shuffle<T>(this List<T> list)
        {
            var shuffled = new List<T>(list);
            for (int i = shuffled.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = shuffled[i];
                shuffled[i] = shuffled[j];
                shuffled[j] = temp;
            }
            return shuffled;
        }

        /// <summary>
        /// A random index, each item picked with a chance proportional to its weight. Null items
        /// and weights of 0 or less are never picked; -1 when nothing can be picked.
        /// </summary>
        public static int GetRndElement<T>(this List<T> list) where T : IYFisher
        {
            if (list == null) return -1;
            int total = 0;
            foreach (var item in list)
                if (item != null && item.GetWeigth() > 0) total += item.GetWeigth();
            if (total <= 0) return -1;

            int pick = UnityEngine.Random.Range(0, total);
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null || list[i].GetWeigth() <= 0) continue;
                pick -= list[i].GetWeigth();
                if (pick < 0) return i;
            }
            return -1;
        }

        /// <summary>
        /// True when both hold the same strings in the same order; two nulls are equal.
        /// </summary>
        public static bool AreArraysEqual(string[] a, string[] b)
        {
            if (a == null || b == null) return a == b;
            return a.SequenceEqual(b);
        }

        /// <summary>
        /// The form names are compared in: trimmed, lower case, with no spaces inside, so
        /// "On Hit" and "onhit" match.
        /// </summary>
        public static string GetFormalizedName(this string s)
        {
            if (s == null) return "";
            return new string(s.Where(c => !char.IsWhiteSpace(c)).ToArray()).ToLowerInvariant();
        }

        #endregion

        #region Values

        /// <summary>
        /// A random float in [x, y].
        /// </summary>
        public static float GetRnd(this Vector2 range)
        {
            return UnityEngine.Random.Range(range.x, range.y);
        }

        /// <summary>
        /// A random int from x to y, both included, so (1, 1) gives 1.
        /// </summary>
        public static int GetRnd(this Vector2Int range)
        {
            return UnityEngine.Random.Range(range.x, range.y + 1);
        }

        public static List<string> GetEnumNames<T>() where T : struct, Enum
        {
            return Enum.GetNames(typeof(T)).ToList();
        }

        /// <summary>
        /// The members in the order of their values.
        /// </summary>
        public static List<T> GetEnumValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        public static T GetRndEnumVal<T>() where T : struct, Enum
        {
            var values = GetEnumValues<T>();
            return values[UnityEngine.Random.Range(0, values.Count)];
        }

        /// <summary>
        /// The sign as an int: 1 above 0, -1 below, 0 for 0.
        /// </summary>
        public static int GetOned(this float f)
        {
            if (f > 0) return 1;
            if (f < 0) return -1;
            return 0;
        }

        /// <summary>
        /// f scaled by the transform's world scale (its largest axis).
        /// </summary>
        public static float GetScaledFloat(float f, Transform t)
        {
            return f * MaxScale(t);
        }

        /// <summary>
        /// The start velocity that carries a body from start to target under gravity (its size
        /// is used, pointing down) with the top of the arc height above start. A target above that
        /// top is reached at the top.
        /// </summary>
        public static Vector3 GetLaunchVelocity(Vector3 start, Vector3 target, float height, float gravity)
        {
            float g = Mathf.Abs(gravity);
            float dy = target.y - start.y;
            var flat = new Vector3(target.x - start.x, 0f, target.z - start.z);
            if (g <= 0f) return flat + Vector3.up * dy;

            float h = Mathf.Max(height, 0.001f);
            float timeUp = Mathf.Sqrt(2f * h / g);
            float timeDown = Mathf.Sqrt(2f * Mathf.Max(h - dy, 0f) / g);
            float time = timeUp + timeDown;
            return flat / time + Vector3.up * (g * timeUp);
        }

        #endregion

        #region Transforms and objects

        static float MaxScale(Transform t)
        {
            var s = t.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        /// <summary>
        /// The body's radius in world units, from its SphereCollider or CircleCollider2D, else the
        /// flat extents of its collider's bounds; defRad when it has none.
        /// </summary>
        public static float GetRad(this Transform t, float defRad)
        {
            float rad = 0f;
            var sphere = t.GetComponent<SphereCollider>();
            var circle = t.GetComponent<CircleCollider2D>();
            if (sphere) rad = sphere.radius * MaxScale(t);
            else if (circle) rad = circle.radius * MaxScale(t);
            else
            {
                var col = t.GetComponent<Collider>();
                var col2D = t.GetComponent<Collider2D>();
                if (col) rad = Mathf.Max(col.bounds.extents.x, col.bounds.extents.z);
                else if (col2D) rad = Mathf.Max(col2D.bounds.extents.x, col2D.bounds.extents.y);
            }
            return rad > 0f ? rad : defRad;
        }

        /// <summary>
        /// Sets the SphereCollider's radius so that its world radius is rad (what GetRad reads).
        /// </summary>
        public static void SetRad(this Transform t, float rad)
        {
            var sphere = t.GetComponent<SphereCollider>();
            if (sphere) sphere.radius = ToLocal(t, rad);
        }

        /// <summary>
        /// Sets the CircleCollider2D's radius so that its world radius is rad.
        /// </summary>
        public static void SetRad2D(this Transform t, float rad)
        {
            var circle = t.GetComponent<CircleCollider2D>();
            if (circle) circle.radius = ToLocal(t, rad);
        }

        static float ToLocal(Transform t, float worldSize)
        {
            float scale = MaxScale(t);
            return scale > 0f ? worldSize / scale : worldSize;
        }

        /// <summary>
        /// The body's height from its collider's bounds, else from the bounds of a renderer under
        /// it; defHeigth when it has neither.
        /// </summary>
        public static float GetHeigth(this Transform t, float defHeigth)
        {
            float heigth = 0f;
            var col = t.GetComponent<Collider>();
            var col2D = t.GetComponent<Collider2D>();
            var rend = t.GetComponentInChildren<Renderer>();
            if (col) heigth = col.bounds.size.y;
            else if (col2D) heigth = col2D.bounds.size.y;
            else if (rend) heigth = rend.bounds.size.y;
            return heigth > 0f ? heigth : defHeigth;
        }

        /// <summary>
        /// Destroys every child object (at the end of the frame, like Destroy).
        /// </summary>
        public static void CleanChildren(this Transform t)
        {
            foreach (Transform child in t)
                UnityEngine.Object.Destroy(child.gameObject);
        }

        /// <summary>
        /// Rebuilds the layout of the UI under t now instead of at the end of the frame.
        /// </summary>
        public static void ForceReCalculateUI(this Transform t)
        {
            var rect = t as RectTransform ?? t.GetComponent<RectTransform>();
            if (rect) LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
        }

        /// <summary>
        /// The first child named name, inactive ones included: with searchDeep every descendant,
        /// else only the direct children. Null when there is none.
        /// </summary>
        public static GameObject GetChildWithName(this GameObject go, string name, bool searchDeep = true)
        {
            foreach (Transform child in go.transform)
            {
                if (child.name == name) return child.gameObject;
            }
            if (!searchDeep) return null;
            foreach (Transform child in go.transform)
            {
                var found = child.gameObject.GetChildWithName(name, true);
                if (found) return found;
            }
            return null;
        }

        /// <summary>
        /// The parent of the first renderer under go (the object holding the model), or the
        /// renderer's own transform when it has no parent. Null when go has no renderer.
        /// </summary>
        public static Transform GetParentOfRenderer(this GameObject go)
        {
            var rend = go.GetComponentInChildren<Renderer>(true);
            if (!rend) return null;
            return rend.transform.parent ? rend.transform.parent : rend.transform;
        }

        /// <summary>
        /// Every T on the objects of the scene, inactive ones too when includeInactive.
        /// </summary>
        public static List<T> GetAllObjectsInScene<T>(this Scene scene, bool includeInactive)
        {
            var found = new List<T>();
            foreach (var root in scene.GetRootGameObjects())
                found.AddRange(root.GetComponentsInChildren<T>(includeInactive));
            return found;
        }

        public static bool ContainsLayer(this LayerMask mask, int layer)
        {
            return (mask.value & (1 << layer)) != 0;
        }

        #endregion

        #region Animator

        /// <summary>
        /// The collector on the animator's object, added when it has none. A collector already
        /// held in collector is kept.
        /// </summary>
        public static JG_AnimatorStateInfoCollector GetCollector(this Animator animator, ref JG_AnimatorStateInfoCollector collector)
        {
            if (collector || !animator) return collector;
            collector = animator.GetComponent<JG_AnimatorStateInfoCollector>();
            if (!collector) collector = animator.gameObject.AddComponent<JG_AnimatorStateInfoCollector>();
            return collector;
        }

        /// <summary>
        /// True when a running state carries one of the tags.
        /// </summary>
        public static bool IsAnimatorTag(this Animator animator, ref JG_AnimatorStateInfoCollector collector, params string[] tags)
        {
            if (!animator) return false;
            return animator.GetCollector(ref collector).IsAnimatorTagRunning(tags);
        }

        /// <summary>
        /// Like IsAnimatorTag, for an animator that is active and enabled.
        /// </summary>
        public static bool IsAnimatorTagActive(this Animator animator, ref JG_AnimatorStateInfoCollector collector, params string[] tags)
        {
            if (!animator || !animator.isActiveAndEnabled) return false;
            return animator.IsAnimatorTag(ref collector, tags);
        }

        /// <summary>
        /// True when one of the named states is running.
        /// </summary>
        public static bool IsAnimStateRunning(this Animator animator, ref JG_AnimatorStateInfoCollector collector, params string[] animStates)
        {
            if (!animator) return false;
            return animator.GetCollector(ref collector).IsAnimatorStateRunning(animStates);
        }

        /// <summary>
        /// The info of the named state, among all states or only the running ones; null when none.
        /// </summary>
        public static JG_AnimatorStateInfo GetAnimatorStateInfo(this Animator animator, ref JG_AnimatorStateInfoCollector collector, string animStateName, bool isRunning = false)
        {
            if (!animator) return null;
            return animator.GetCollector(ref collector).GetAnimatorStateInfo(isRunning, animStateName);
        }

        public static T GetAnimatorStateInfo<T>(this Animator animator, ref JG_AnimatorStateInfoCollector collector, string animStateName, bool isRunning = false)
            where T : JG_AnimatorStateInfo
        {
            if (!animator) return null;
            return animator.GetCollector(ref collector).GetAnimatorStateInfo<T>(isRunning, animStateName);
        }

        /// <summary>
        /// The infos of one data type, among all states or only the running ones.
        /// </summary>
        public static List<T> GetAnimatorStatesInfos<T>(this Animator animator, ref JG_AnimatorStateInfoCollector collector, JG_AnimatorStateDataType dataType, bool isRunning = false)
            where T : JG_AnimatorStateInfo
        {
            if (!animator) return new List<T>();
            return animator.GetCollector(ref collector).GetAnimatorStatesInfos<T>(dataType, isRunning);
        }

        /// <summary>
        /// Every T behaviour of the animator's states whose info type is dataType, in the
        /// animator's order; onFound is called on each. This reads the animator itself, not a
        /// collector.
        /// </summary>
        public static List<T> GetAnimatorStatesInfosAll<T>(this Animator animator, JG_AnimatorStateDataType dataType, Action<T> onFound = null)
            where T : JG_AnimatorStateInfo
        {
            var found = new List<T>();
            if (!animator) return found;
            foreach (var behaviour in animator.GetBehaviours<T>())
            {
                if (behaviour == null || behaviour.InfoType != dataType) continue;
                onFound?.Invoke(behaviour);
                found.Add(behaviour);
            }
            return found;
        }

        /// <summary>
        /// The first running state's info on the layer (-1 for any layer); null when none runs.
        /// </summary>
        public static JG_AnimatorStateInfo GetRunningAnimatorStateInfo(this Animator animator, ref JG_AnimatorStateInfoCollector collector, int layerIndex = -1)
        {
            if (!animator) return null;
            return animator.GetCollector(ref collector).GetRunningAnimatorStateInfo<JG_AnimatorStateInfo>(layerIndex);
        }

        public static List<T> GetRunningAnimatorStateInfoAll<T>(this Animator animator, ref JG_AnimatorStateInfoCollector collector, int layerIndex = -1)
            where T : JG_AnimatorStateInfo
        {
            if (!animator) return new List<T>();
            return animator.GetCollector(ref collector).GetRunningAnimatorStateInfoAll<T>(layerIndex);
        }

        /// <summary>
        /// True when the animator has a parameter with that name.
        /// </summary>
        public static bool HasVariable(this Animator animator, string paramName)
        {
            if (!animator) return false;
            foreach (var parameter in animator.parameters)
            {
                if (parameter.name == paramName) return true;
            }
            return false;
        }

        #endregion

        #region Debug and space

        /// <summary>
        /// Leaves a marker object named "LogSphere" at pos, rad in radius; the marker is returned
        /// so the caller can move or destroy it. col only tells the markers apart.
        /// </summary>
        public static GameObject LogSphere(this Vector3 pos, Color col, float rad = 0.5f)
        {
            var marker = new GameObject("LogSphere");
            marker.transform.position = pos;
            marker.transform.localScale = Vector3.one * (rad * 2f);
            return marker;
        }

        /// <summary>
        /// Draws count circles of radius rad spread along dist from start in dir (debug lines).
        /// </summary>
        public static void LogSphereCast(float dist, int count, Vector2 start, Vector2 dir, float rad, Color col)
        {
            foreach (var c in CastPoints(dist, count, start, dir))
            {
                Debug.DrawLine(c + Vector2.left * rad, c + Vector2.right * rad, col);
                Debug.DrawLine(c + Vector2.down * rad, c + Vector2.up * rad, col);
            }
        }

        /// <summary>
        /// Draws count boxes of the given size spread along dist from start in dir (debug lines).
        /// </summary>
        public static void LogCubeCast(float dist, int count, Vector2 start, Vector2 dir, Vector2 size, Color col)
        {
            var h = size / 2f;
            foreach (var c in CastPoints(dist, count, start, dir))
            {
                Vector2 a = c + new Vector2(-h.x, -h.y), b = c + new Vector2(h.x, -h.y);
                Vector2 d = c + new Vector2(-h.x, h.y), e = c + new Vector2(h.x, h.y);
                Debug.DrawLine(a, b, col);
                Debug.DrawLine(b, e, col);
                Debug.DrawLine(e, d, col);
                Debug.DrawLine(d, a, col);
            }
        }

        static IEnumerable<Vector2> CastPoints(float dist, int count, Vector2 start, Vector2 dir)
        {
            for (int i = 0; i < count; i++)
            {
                float along = count > 1 ? dist * i / (count - 1) : 0f;
                yield return start + dir.normalized * along;
            }
        }

        /// <summary>
        /// A reachable point near target, from the start position, through NavigatorSampler with
        /// the NavigatorDataSO asset in Resources.
        /// </summary>
        public static Vector3 GetNavigablePos(this Vector3 start, Vector3 target, float charaHeigth)
        {
            return NavigatorSampler.GetNavigablePos(start, target, charaHeigth, null);
        }

        /// <summary>
        /// Sphere casts along each ray of the cone (see GetConeRay) and returns every hit.
        /// </summary>
        public static List<RaycastHit> ConeSphereCastAll(int raysCount, float angle, float range, Vector3 origin, Vector3 eulerAngles,
            float sphereRad, LayerMask mask, bool debug = false)
        {
            var hits = new List<RaycastHit>();
            for (int i = 0; i < raysCount; i++)
            {
                var ray = GetConeRay(raysCount, angle, i, eulerAngles, origin);
                hits.AddList(Physics.SphereCastAll(ray, sphereRad, range, mask));
                if (debug) Debug.DrawRay(ray.origin, ray.direction * range, Color.red);
            }
            return hits;
        }

        /// <summary>
        /// Ray index of raysCount rays spread evenly across angle degrees around the forward of
        /// eulerAngles (turned about the up axis), each in the middle of its share.
        /// </summary>
        public static Ray GetConeRay(int raysCount, float angle, int index, Vector3 eulerAngles, Vector3 origin)
        {
            float step = raysCount > 0 ? angle / raysCount : 0f;
            float yaw = -angle / 2f + step * (index + 0.5f);
            var dir = Quaternion.Euler(eulerAngles.x, eulerAngles.y + yaw, eulerAngles.z) * Vector3.forward;
            return new Ray(origin, dir);
        }

        #endregion

        #region Devices

        /// <summary>
        /// The kind of controller in use; None when no controller is.
        /// </summary>
        public enum GW_ControllerType
        {
            None,
            Xbox,
            PlayStation,
            Other
        }

        public static bool IsMobile()
        {
            return Application.isMobilePlatform;
        }

        /// <summary>
        /// True while a joystick button is held.
        /// </summary>
        public static bool IsController()
        {
            for (var key = KeyCode.JoystickButton0; key <= KeyCode.JoystickButton9; key++)
            {
                if (Input.GetKey(key)) return true;
            }
            return false;
        }

        /// <summary>
        /// True while a keyboard key or mouse button is held, or the mouse moves.
        /// </summary>
        public static bool IsMouseKeyboard()
        {
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
            {
                if (key != KeyCode.None && key < KeyCode.JoystickButton0 && Input.GetKey(key)) return true;
            }
            return Input.GetAxis("Mouse X") != 0f || Input.GetAxis("Mouse Y") != 0f;
        }

        /// <summary>
        /// From the name of the first connected joystick; None when there is none.
        /// </summary>
        public static GW_ControllerType GetControllerType()
        {
            var name = Input.GetJoystickNames().FirstOrDefault(n => !string.IsNullOrEmpty(n));
            if (name == null) return GW_ControllerType.None;
            name = name.ToLower();
            if (name.Contains("xbox")) return GW_ControllerType.Xbox;
            if (name.Contains("playstation") || name.Contains("dualshock") || name.Contains("dualsense") || name.Contains("wireless controller"))
                return GW_ControllerType.PlayStation;
            return GW_ControllerType.Other;
        }

        #endregion
    }
}
