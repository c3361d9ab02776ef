// Stand-in for the Unity engine (UnityEngine): the object model (Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour). Not the engine: no rendering and no physics simulation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object o) { World.Destroy(o, false); }
        public static void DestroyImmediate(Object o) { World.Destroy(o, true); }
        public static void DontDestroyOnLoad(Object o)
        {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            // The root of the hierarchy is marked as kept even when the object passed is a child.
            // Unity acts only on root objects, or on components of root objects, and warns
            // otherwise.
            if (go != null) go.transform.root.gameObject.keep = true;
        }
        public static T Instantiate<T>(T original) where T : Object { return World.Instantiate(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return World.Instantiate(original, position, rotation, null);
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)World.Live(typeof(T)).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = World.Live(type).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true, asset, keep;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            World.Register(this);
        }

        internal void Attach(Component c) { c.go = this; components.Add(c); }

        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf_) return false;
                var p = transform.parent;
                return p == null ? !asset : p.gameObject.activeInHierarchy;
            }
        }
        public void SetActive(bool value)
        {
            if (value != activeSelf_) World.ChangeActive(this, () => activeSelf_ = value);
        }
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return World.AddComponent(this, type); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children.ToList()) Collect(child.gameObject, inactive, list);
        }
        public void SendMessage(string method, object value = null)
        {
            // A message that no script has is silently ignored, and there is no options argument.
            // Unity's default, SendMessageOptions.RequireReceiver, logs an error when nothing
            // receives the message.
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                World.Call(b, method, value == null ? new object[0] : new[] { value });
        }

        public static GameObject Find(string name)
        {
            // Only a leading slash is treated as a path, and only for a root object. A name with
            // inner slashes is matched as a whole name. Unity walks such a name as a path down the
            // hierarchy.
            if (name.StartsWith("/"))
                return World.objects.FirstOrDefault(o => o.transform.parent == null && o.name == name.Substring(1) && o.activeInHierarchy);
            return World.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } }
        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;
        public bool enabled
        {
            get { return enabled_; }
            set { if (value != enabled_) World.ChangeEnabled(this, value); }
        }
        public bool isActiveAndEnabled { get { return enabled_ && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return World.StartCoroutine(this, routine); }
        public void Invoke(string method, float time) { World.timers.Add(new World.Timer { target = this, method = method, due = Time.time + time, repeat = -1 }); }
        public void InvokeRepeating(string method, float time, float repeatRate)
        {
            World.timers.Add(new World.Timer { target = this, method = method, due = Time.time + time, repeat = repeatRate });
        }
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal WWW waitFor;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Transform parent { get { return parent_; } set { SetParent(value); } }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var pos = position;
            var rot = rotation;
            World.ChangeActive(gameObject, () =>
            {
                if (parent_ != null) parent_.children.Remove(this);
                parent_ = p;
                if (p != null) p.children.Add(this);
            });
            // Only world position and rotation are restored. Unity's SetParent with
            // worldPositionStays also adjusts the local scale so that the world scale stays the
            // same.
            if (worldPositionStays) { position = pos; rotation = rot; }
        }
        public Transform root { get { return parent_ == null ? this : parent_.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public int GetSiblingIndex() { return parent_ == null ? 0 : parent_.children.IndexOf(this); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 position
        {
            get { return parent_ == null ? _localPosition : parent_.TransformPoint(_localPosition); }
            set { _localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parent_ == null ? _localRotation : parent_.rotation * _localRotation; }
            set { _localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }
        public Vector3 lossyScale { get { return parent_ == null ? _localScale : Vector3.Scale(parent_.lossyScale, _localScale); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public void Rotate(Vector3 eulers) { _localRotation = _localRotation * Quaternion.Euler(eulers); }
        public Vector3 TransformPoint(Vector3 p)
        {
            var local = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
            return parent_ == null ? local : parent_.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = parent_ == null ? p : parent_.InverseTransformPoint(p);
            local = Quaternion.Inverse(_localRotation) * (local - _localPosition);
            return new Vector3(local.x / _localScale.x, local.y / _localScale.y, local.z / _localScale.z);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are discarded. Unity's RangeAttribute keeps them in its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }
}
