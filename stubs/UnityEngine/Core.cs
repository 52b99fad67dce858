// Plain stand-in for Unity's engine (not Unity's code): objects, components, the transform
// hierarchy, message dispatch and coroutines, written from how the game's scripts call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// GameObject keeps its Transform as the first entry of its component list. World holds every
    /// created object and calls Awake, OnEnable, OnDisable and OnDestroy by reflection when objects
    /// are activated, added to or destroyed. Timed destruction and coroutine stepping are handed to
    /// Host.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";
        public override string ToString() => name;
        public override bool Equals(object o) => o is Object other && this == other;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => World.Clone(original, position, rotation);

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj)) Host.destroys.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => World.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => World.Live(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => World.Live(typeof(T)).Cast<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool m_Active = true;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            World.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, while Unity rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) World.Activation(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) World.Wake(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                list.AddRange(g.GetComponents<T>());
                foreach (var child in g.transform.children) Walk(child.gameObject);
            }
            Walk(this);
            return list.ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                received |= World.Call(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Split('/', 2);
                var root = World.objects.FirstOrDefault(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
                var t = root?.transform.Find(parts[1]);
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return World.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }
        public static GameObject FindGameObjectWithTag(string tag) => World.objects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        /// <summary>
        /// Only the getter is overridden, so setting a component's name writes the base field and
        /// leaves the GameObject's name unchanged, whereas in Unity it renames the GameObject.
        /// </summary>
        public override string name => gameObject.name;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
                    World.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class WaitForEndOfFrame { }
    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal string methodName;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal float waitUntil;
        internal int yieldFrame;
        internal Coroutine waitingOn;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = World.FindMethod(GetType(), methodName, value != null);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return Run((IEnumerator)m.Invoke(this, value != null ? new[] { value } : null), methodName);
        }
        public Coroutine StartCoroutine(IEnumerator routine) => Run(routine, null);

        Coroutine Run(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine { methodName = methodName, routine = routine };
            coroutines.Add(co);
            Host.Advance(co);
            return co;
        }

        public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName)) c.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.routine == routine)) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in coroutines) c.done = true; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.GetEnumerator();

        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
        public Quaternion rotation
        {
            get => m_Parent == null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Scales by lossyScale and then applies the world rotation, which equals Unity's chain of
        /// parent matrices only while rotation and non-uniform scale don't mix along the chain. For
        /// example, with a parent scaled (2,1,1) and a child turned 90° about z, the child's point
        /// (1,0,0) lands at offset (0,2,0) here but (0,1,0) in Unity.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        // Both move in local space.
        public void Translate(Vector3 translation) => position += rotation * translation;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (was != gameObject.activeInHierarchy) World.Activation(gameObject, !was);
        }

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
    }

    /// <summary>The live objects of the stand-in's world and the engine's side of their life cycle.</summary>
    internal static class World
    {
        internal static List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static IEnumerable<Component> Live(Type type) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => !c.destroyed && type.IsInstanceOfType(c));

        internal static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());

        /// <summary>The method of that name taking one argument (withArg) or none, private ones of base classes included.</summary>
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out var m)) return m;
            for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (withArg ? 1 : 0));
            return methods[(type, name, withArg)] = m;
        }

        /// <summary>Calls a message on a behaviour, with arg when it is not null; an exception is logged, as the engine does, and play goes on.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name, arg != null);
            if (m == null) return false;
            try
            {
                var result = m.Invoke(mb, arg != null ? new[] { arg } : null);
                if (result is IEnumerator e && mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (Host.deferDepth > 0) { Host.deferred.Add(mb); return; }
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static IEnumerable<GameObject> Tree(GameObject g) =>
            new[] { g }.Concat(g.transform.children.ToArray().SelectMany(c => Tree(c.gameObject)));

        internal static void Activation(GameObject root, bool active)
        {
            foreach (var g in Tree(root).Where(g => g.activeSelf || g == root).ToArray())
            {
                if (g != root && g.activeInHierarchy != active) continue;
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (active) Wake(mb);
                    else
                    {
                        if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        /// <summary>A copy of src and its children with copies of their components, placed at pos/rot, then woken.</summary>
        internal static GameObject Clone(GameObject src, Vector3 pos, Quaternion rot)
        {
            GameObject Copy(GameObject s, Transform p)
            {
                var g = new GameObject(s.name) { tag = s.tag, layer = s.layer };
                if (!s.activeSelf) g.SetActive(false);
                g.transform.m_Parent = p;
                p?.children.Add(g.transform);
                g.transform.localPosition = s.transform.localPosition;
                g.transform.localRotation = s.transform.localRotation;
                g.transform.localScale = s.transform.localScale;
                foreach (var c in s.components.Skip(1).Where(c => !c.destroyed))
                {
                    // MemberwiseClone copies every field, including private and non-serialized
                    // ones, and leaves references to objects inside the source hierarchy pointing
                    // at the source. Unity copies only serialized fields and redirects references
                    // within the hierarchy to the new copies.
                    var copy = (Component)c.ShallowCopy();
                    copy.gameObject = g;
                    if (copy is MonoBehaviour mb) { mb.awoken = mb.started = false; mb.coroutines = new List<Coroutine>(); }
                    g.components.Add(copy);
                }
                foreach (var child in s.transform.children) Copy(child.gameObject, g.transform);
                return g;
            }
            var root = Copy(src, null);
            root.name = src.name + "(Clone)";
            root.transform.position = pos;
            root.transform.rotation = rot;
            if (root.activeSelf) Activation(root, true);
            return root;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = g.activeInHierarchy;
                foreach (var c in g.components.ToArray()) DestroyComponent(c, active);
                g.transform.m_Parent?.children.Remove(g.transform);
                objects.Remove(g);
                g.destroyed = true;
            }
            else if (obj is Component c)
            {
                // A Transform is destroyed like any other component here, while Unity refuses to
                // destroy a Transform and logs an error.
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (active && mb.awoken && mb.enabled) Call(mb, "OnDisable");
                mb.StopAllCoroutines();
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }
    }
}
