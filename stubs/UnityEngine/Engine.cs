// Stand-in for the Unity player's runtime: the object registry, the frame loop in Unity's order
// (Start, FixedUpdate, mouse messages, Update, coroutines, LateUpdate, OnGUI, end of frame), messages,
// coroutines, Destroy, Instantiate and scene loading. Its public members are the host's hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame moves the clocks on by exactly these 0.02 seconds, unlike Unity, where a
        /// frame's length follows real time. So 50 frames make one second, and RunSeconds(1) runs
        /// Mathf.CeilToInt(49.9999) = 50 frames.
        /// </summary>
        public const float FrameTime = 0.02f;
        /// <summary>
        /// Because the frame and fixed times are equal, each frame at timeScale 1 runs exactly one
        /// fixed step. At timeScale 0.5, the accumulator reaches 0.02 only every second frame.
        /// </summary>
        public const float FixedTime = 0.02f;

        /// <summary>Where Debug.Log, OpenURL and the service stand-ins write.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Exceptions thrown by scripts; Unity logs them and goes on, and so does this loop.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static int ActiveScene { get; private set; } = -1;

        internal static double scaledTime, realTime, fixedAccumulator;
        internal static int frameCount;
        internal static bool inFixedStep;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<double, Object>> destroys = new List<KeyValuePair<double, Object>>();
        private static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int loading;
        private static int pendingScene = -1;

        /// <summary>Clears every object, scene builder, asset and clock, for a new run.</summary>
        public static void Reset()
        {
            objects.Clear(); coroutines.Clear(); destroys.Clear(); sceneBuilders.Clear(); assets.Clear(); Errors.Clear();
            scaledTime = realTime = fixedAccumulator = 0; frameCount = 0; loading = 0; pendingScene = -1;
            ActiveScene = -1; QuitRequested = false; Time.timeScale = 1; Input.Clear(); Physics2D.Clear(); Random.InitState(0);
        }

        public static void RegisterScene(int buildIndex, Action builder) { sceneBuilders[buildIndex] = builder; }

        /// <summary>Makes an object built by the host an asset: out of the scene, loadable by path.</summary>
        public static void RegisterAsset(string path, Object asset)
        {
            if (asset is GameObject go) MarkAsset(go.transform, true);
            assets[path] = asset;
        }

        private static void MarkAsset(Transform t, bool asset)
        {
            t.gameObject.isAsset = asset;
            foreach (Transform child in t.children) MarkAsset(child, asset);
        }

        /// <summary>Runs build with the lifecycle held back, then wakes what it made, as a scene file loads.</summary>
        public static void Build(Action build)
        {
            loading++;
            int first = objects.Count;
            try { build(); }
            finally { loading--; }
            if (loading == 0) Wake(objects.Skip(first).ToList());
        }

        /// <summary>Loads a scene at once (the host's first load); scripts load at the end of the frame.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject go in LiveObjects().Where(o => o.transform.parentTransform == null && !o.keptOnLoad))
                DestroyNow(go);
            ActiveScene = buildIndex;
            if (sceneBuilders.TryGetValue(buildIndex, out Action builder)) Build(builder);
            else Out.WriteLine("Scene " + buildIndex + " is not built in this host yet.");
        }

        internal static void RequestScene(int buildIndex) { pendingScene = buildIndex; }

        public static void RunSeconds(float seconds)
        {
            for (int i = Mathf.CeilToInt(seconds / FrameTime - 1e-4f); i > 0 && !QuitRequested; i--) Frame();
        }

        /// <summary>One frame in Unity's order, with the input the host set for it.</summary>
        public static void Frame()
        {
            frameCount++;
            realTime += FrameTime;
            scaledTime += FrameTime * Time.timeScale;
            RunStarts();
            fixedAccumulator += FrameTime * Time.timeScale;
            while (fixedAccumulator >= FixedTime - 1e-6)
            {
                fixedAccumulator -= FixedTime;
                inFixedStep = true;
                ForEachBehaviour("FixedUpdate");
                Physics2D.Step();
                inFixedStep = false;
                Resume(Coroutine.Phase.Fixed);
            }
            Input.DispatchMouse();
            RunStarts();
            ForEachBehaviour("Update");
            Resume(Coroutine.Phase.Update);
            ForEachBehaviour("LateUpdate");
            ForEachBehaviour("OnGUI");
            Resume(Coroutine.Phase.EndOfFrame);
            EndOfFrame();
            Input.EndFrame();
        }

        private static void EndOfFrame()
        {
            List<Object> due = destroys.Where(d => d.Key <= scaledTime + 1e-6).Select(d => d.Value).ToList();
            destroys.RemoveAll(d => d.Key <= scaledTime + 1e-6);
            foreach (Object o in due) DestroyNow(o);
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                LoadScene(scene);
            }
        }

        /// <summary>The objects of the running scenes, in the order they were made.</summary>
        public static IEnumerable<GameObject> SceneObjects() { return LiveObjects(); }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed && !o.isAsset).ToList(); }

        internal static IEnumerable<T> LiveComponents<T>() { return Live<T>(c => true); }

        /// <summary>The live components of active objects that are wanted, in order; an object's activity is read only once one of its components is wanted.</summary>
        private static List<T> Live<T>(Func<T, bool> wanted)
        {
            List<T> found = new List<T>();
            foreach (GameObject o in objects)
            {
                if (o.destroyed || o.isAsset) continue;
                bool? active = null;
                foreach (Component c in o.components)
                    if (c is T t && !c.destroyed && wanted(t) && (active ??= o.activeInHierarchy)) found.Add(t);
            }
            return found;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        private static List<Behaviour> Behaviours(Func<Behaviour, bool> wanted) { return Live<Behaviour>(b => b.enabled && wanted(b)); }

        private static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                List<Behaviour> pending = Behaviours(b => b.awoken && !b.started);
                if (pending.Count == 0) return;
                foreach (Behaviour b in pending)
                {
                    if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        private static void ForEachBehaviour(string message)
        {
            foreach (Behaviour b in Behaviours(x => x.started && FindMethod(x.GetType(), message, 0) != null))
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Send(b, message);
        }

        /// <summary>Calls a script's message method by name, as Unity does, starting it as a coroutine when it yields.</summary>
        public static void Send(Component target, string message, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mono) StartCoroutine(mono, routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static bool Handles(Component target, string message)
        {
            return FindMethod(target.GetType(), message, 0) != null || FindMethod(target.GetType(), message, 1) != null;
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            methods[key] = found;
            return found;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Out.WriteLine("Exception: " + e);
        }

        private static void Wake(List<GameObject> made)
        {
            foreach (GameObject go in made)
                if (!go.destroyed && go.activeInHierarchy) WakeObject(go);
        }

        private static void WakeObject(GameObject go)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.destroyed || !go.activeInHierarchy) continue;
                if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
                if (b.enabled && !b.destroyed && go.activeInHierarchy) Send(b, "OnEnable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (loading == 0 && c is Behaviour b && c.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.enabled) Send(b, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (loading > 0 || go.isAsset) return;
            if (nowActive) WakeObject(go);
            else
            {
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                    if (b.awoken && b.enabled) Send(b, "OnDisable");
                coroutines.Where(c => c.owner.gameObject == go).ToList().ForEach(Finish);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelfFlag) ActiveChanged(child.gameObject, nowActive);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is object) destroys.Add(new KeyValuePair<double, Object>(scaledTime + delay, obj));
        }

        private static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component component) DestroyComponent(component, component.gameObject.activeInHierarchy);
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (active && b.enabled) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
            coroutines.Where(co => co.owner == (object)c).ToList().ForEach(Finish);
            c.destroyed = true;
            // A Transform is only marked destroyed and stays in its object's component list. Unity
            // instead refuses to destroy a Transform and logs an error.
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Out.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == (object)owner).ToList())
                if (which == null || which == co || which == co.routine) Finish(co);
        }

        private static void Finish(Coroutine co)
        {
            co.finished = true;
            coroutines.Remove(co);
        }

        private static void Step(Coroutine co)
        {
            while (!co.finished)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (!more) { co.stack.Pop(); continue; }
                object yielded = top.Current;
                co.phase = Coroutine.Phase.Update;
                co.resumeFrame = frameCount + 1;
                co.resumeTime = 0;
                co.resumeRealTime = 0;
                co.awaited = null;
                if (yielded is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (yielded is Coroutine other) co.awaited = other;
                else if (yielded is WaitForSeconds wait) co.resumeTime = scaledTime + wait.seconds;
                else if (yielded is WaitForSecondsRealtime waitReal) co.resumeRealTime = realTime + waitReal.seconds;
                else if (yielded is WaitForFixedUpdate) co.phase = Coroutine.Phase.Fixed;
                else if (yielded is WaitForEndOfFrame) co.phase = Coroutine.Phase.EndOfFrame;
                return;
            }
        }

        private static void Resume(Coroutine.Phase phase)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.finished || co.phase != phase) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (phase == Coroutine.Phase.Update && (frameCount < co.resumeFrame || scaledTime + 1e-6 < co.resumeTime ||
                    realTime + 1e-6 < co.resumeRealTime || (co.awaited != null && !co.awaited.finished))) continue;
                Step(co);
            }
        }

        // ---- Instantiate ----

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent, bool worldSpace) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            loading++;
            GameObject root;
            try
            {
                root = CopyTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                root.name = source.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldSpace);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally { loading--; }
            if (loading == 0) Wake(map.Values.OfType<GameObject>().ToList());
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfFlag = source.activeSelfFlag;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                Component made = (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        private static readonly string[] engineOnlyFields = { "<gameObject>k__BackingField", "awoken", "started", "destroyed" };

        private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineOnlyFields.Contains(f.Name) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engineType && (f.IsNotSerialized || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>)))) continue;
                    f.SetValue(copy, MapValue(f.GetValue(source), map));
                }
            }
        }

        private static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Any value that is not a mapped Unity object, an array or a generic list is returned
            // as it is. The clone therefore shares plain class instances with the original,
            // whereas Unity's Instantiate gives the clone its own copy of a serializable class
            // field.
            return value;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        internal Phase phase;
        internal int resumeFrame;
        internal double resumeTime, resumeRealTime;
        internal Coroutine awaited;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
