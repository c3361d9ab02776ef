// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives. It keeps the
// engine's rules that the game relies on: Awake/OnEnable/Start/OnDisable/OnDestroy, the frame's
// FixedUpdate, Update, coroutines, Invoke timers, LateUpdate and OnGUI, Destroy at the end of the
// frame, scene loads, Instantiate with references pointing into the copy, messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class World
    {
        internal class Timer { public MonoBehaviour target; public string method; public float due, repeat; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Action> posted = new List<Action>();
        static List<GameObject> building;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Errors that scripts threw; like the engine, the loop logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>The fixed frame step, in seconds.</summary>
        public static float FixedStep = 1f / 60f;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (building != null) building.Add(go);
        }

        internal static IEnumerable<Object> Live(Type type)
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType);
        }

        /// <summary>The scripts active now, as a list that later changes leave alone.</summary>
        static List<MonoBehaviour> Active()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList()).Where(b => b.isActiveAndEnabled).ToList();
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
        {
            foreach (var b in root.components.OfType<MonoBehaviour>().ToList()) yield return b;
            foreach (var child in root.transform.children.ToList())
                foreach (var b in Behaviours(child.gameObject)) yield return b;
        }

        /// <summary>Builds objects with Awake and OnEnable held back until all of them stand, as a scene load does.</summary>
        public static void Build(Action builder)
        {
            var outer = building;
            var list = building = new List<GameObject>();
            try { builder(); }
            finally { building = outer; }
            if (outer != null) { outer.AddRange(list); return; }
            foreach (var go in list)
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                    Wake(b);
        }

        /// <summary>Builds a prefab: an asset outside the scene, kept across loads, for Instantiate to copy.</summary>
        public static GameObject Prefab(Func<GameObject> builder)
        {
            GameObject root = null;
            var outer = building;
            building = new List<GameObject>();
            try { root = builder(); }
            finally { building = outer; }
            root.asset = true;
            foreach (var t in root.GetComponentsInChildren<Transform>(true)) objects.Remove(t.gameObject);
            return root;
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy || building != null) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled_ && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            go.Attach(c);
            if (c is MonoBehaviour b) Wake(b);
            return c;
        }

        internal static void ChangeActive(GameObject go, Action change)
        {
            var before = Behaviours(go).Where(b => b.isActiveAndEnabled).ToList();
            change();
            foreach (var b in before.Where(b => !b.isActiveAndEnabled)) Call(b, "OnDisable");
            foreach (var b in Behaviours(go).Where(b => !before.Contains(b))) Wake(b);
        }

        internal static void ChangeEnabled(Behaviour b, bool value)
        {
            bool was = b.isActiveAndEnabled;
            b.enabled_ = value;
            var m = b as MonoBehaviour;
            if (m == null || !b.gameObject.activeInHierarchy) return;
            if (was && !value) Call(m, "OnDisable");
            else if (!was && value) Wake(m);
        }

        internal static void Destroy(Object o, bool immediate)
        {
            if (o == null) return;
            if (!immediate) { toDestroy.Add(o); return; }
            var go = o as GameObject;
            if (go != null)
            {
                foreach (var b in Behaviours(go).Where(b => b.isActiveAndEnabled)) Call(b, "OnDisable");
                foreach (var b in Behaviours(go).Where(b => b.awoken)) Call(b, "OnDestroy");
                go.transform.parent_?.children.Remove(go.transform);
                go.transform.parent_ = null;
                foreach (var t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                return;
            }
            var comp = o as Component;
            if (comp == null) { o.destroyed = true; return; }
            if (comp is MonoBehaviour mb)
            {
                if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            comp.go?.components.Remove(comp);
            comp.destroyed = true;
        }

        /// <summary>Runs a message on a script by name, private ones included, as the engine does.</summary>
        public static bool Call(Component target, string method, params object[] args)
        {
            var m = Find(target.GetType(), method, args.Length);
            if (m == null) return false;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
            return true;
        }

        internal static void Fail(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methods.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                var named = t.GetMethods(flags).Where(m => m.Name == name).ToList();
                found = named.FirstOrDefault(m => m.GetParameters().Length == argCount) ?? named.FirstOrDefault(m => m.GetParameters().Length == 0);
            }
            return methods[key] = found;
        }

        /// <summary>Sends a message to every active script that has the method.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (var b in Active())
                if (b.isActiveAndEnabled) Call(b, method, args);
        }

        /// <summary>Quits as the engine does: OnApplicationQuit to every active script, and the PlayerPrefs saved.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Runs an action at the start of the next frame (the networking library's callbacks).</summary>
        internal static void Post(Action action) { posted.Add(action); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Step(c);
            if (c.stack.Count > 0) coroutines.Add(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                bool more;
                try { more = c.stack.Peek().MoveNext(); }
                catch (Exception e) { Fail(e); c.stack.Clear(); return; }
                if (!more) { c.stack.Pop(); continue; }
                var current = c.stack.Peek().Current;
                if (current is IEnumerator nested) { c.stack.Push(nested); continue; }
                // Only WaitForSeconds and WWW delay a coroutine. Any other yielded value resumes
                // it on the next frame, and that includes a Coroutine returned by StartCoroutine.
                // Unity makes a routine that yields a Coroutine wait until that coroutine
                // finishes.
                c.resumeAt = current is WaitForSeconds w ? Time.time + w.seconds : 0;
                c.waitFor = current as WWW;
                return;
            }
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // deltaTime is always FixedStep, and FixedUpdate below runs exactly once per frame.
            // Unity measures real frame time, and it runs FixedUpdate zero or more times per frame
            // to keep to its own fixed timestep.
            Time.deltaTime = FixedStep;
            Time.time += FixedStep;
            // realtimeSinceStartup copies the game clock here. In Unity it counts real elapsed
            // time, independent of frame steps and of timeScale.
            Time.realtimeSinceStartup = Time.time;
            var live = Active();
            foreach (var b in live.Where(b => !b.started))
                if (b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
            var actions = posted.ToList();
            posted.Clear();
            foreach (var a in actions)
            {
                try { a(); }
                catch (Exception e) { Fail(e); }
            }
            Run(live, "FixedUpdate");
            Run(live, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (Time.time < c.resumeAt || (c.waitFor != null && !c.waitFor.isDone)) continue;
                Step(c);
                if (c.stack.Count == 0) coroutines.Remove(c);
            }
            foreach (var t in timers.ToList())
            {
                if (t.target.destroyed) { timers.Remove(t); continue; }
                if (t.due > Time.time || !t.target.gameObject.activeInHierarchy) continue;
                if (t.repeat < 0) timers.Remove(t); else t.due += t.repeat;
                Call(t.target, t.method);
            }
            Run(live, "LateUpdate");
            GUI.drawn.Clear();
            // OnGUI runs once per frame here. Unity calls it at least once per frame for each GUI
            // event, such as layout and repaint.
            Run(live, "OnGUI");
            foreach (var o in toDestroy.ToList()) Destroy(o, true);
            toDestroy.Clear();
            SceneManager.LoadPending();
            Input.EndFrame();
            XboxCtrlrInput.XCI.EndFrame();
        }

        static void Run(List<MonoBehaviour> live, string method)
        {
            foreach (var b in live)
                if (b.isActiveAndEnabled && b.started) Call(b, method);
        }

        /// <summary>Destroys every scene object not kept by DontDestroyOnLoad (all of them when everything is true).</summary>
        internal static void Clear(bool everything)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && (everything || !o.keep)).ToList())
                if (!go.destroyed) Destroy(go, true);
            coroutines.RemoveAll(c => c.owner.destroyed);
            timers.RemoveAll(t => t.target.destroyed);
        }

        /// <summary>A fresh world: every object destroyed, the clock, input, screen and network set back.</summary>
        public static void Reset()
        {
            Clear(true);
            toDestroy.Clear();
            posted.Clear();
            Errors.Clear();
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            Input.Reset();
            XboxCtrlrInput.XCI.Reset();
            GUI.drawn.Clear();
            Application.Reset();
            Screen.Reset();
            SceneManager.Reset();
            PhotonNetwork.Reset();
        }

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Action<GameObject> beforeAwake) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return (T)original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            beforeAwake?.Invoke(copy);
            if (building != null) building.AddRange(copy.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject));
            else foreach (var b in Behaviours(copy)) Wake(b);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var outer = building;
            building = null;
            var go = new GameObject(source.name) { tag = source.tag, activeSelf_ = source.activeSelf_ };
            building = outer;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) { go.transform.parent_ = parent; parent.children.Add(go.transform); }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            bool engine = type.Assembly == typeof(World).Assembly;
            for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!engine && (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField))))) continue;
                    if (CopyValue(f.GetValue(from), map, out var value)) f.SetValue(to, value);
                }
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            // A null field stays null in the copy. Unity's serializer does not support null for
            // fields of serializable custom classes, so such a field gets a new instance instead.
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { CopyValue(a.GetValue(i), map, out var e); copy.SetValue(e, i); }
                result = copy;
                return true;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) { CopyValue(item, map, out var e); copy.Add(e); }
                result = copy;
                return true;
            }
            // Delegate fields are copied here, and any target that is an original object is
            // pointed at its copy. Unity's serializer does not keep delegates, so a clone there
            // holds only what its constructor and field initializers set.
            if (v is Delegate d)
            {
                result = Delegate.Combine(d.GetInvocationList().Select(x =>
                    x.Target is Object t && map.TryGetValue(t, out var m) ? Delegate.CreateDelegate(x.GetType(), m, x.Method) : x).ToArray());
                return true;
            }
            var type = v.GetType();
            if (type.Assembly != typeof(World).Assembly && (type.Assembly == typeof(object).Assembly || !type.IsDefined(typeof(SerializableAttribute), false))) return false;
            result = Activator.CreateInstance(type, true);
            CopyFields(v, result, type, map);
            return true;
        }
    }
}
