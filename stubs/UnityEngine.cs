// Stand-in for the Unity engine (namespace UnityEngine): objects, components, messages, the frame
// loop, a simple contact test between sphere and capsule colliders, and the members the scripts
// call. It renders nothing. Engine is this stand-in's own: the start uses it to step frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;
        internal virtual bool Dead => destroyed;

        static bool Alive(Object o) => o is not null && !o.Dead;
        public static implicit operator bool(Object o) => Alive(o);
        /// <summary>
        /// Two different destroyed objects compare equal here, whereas Unity compares them by
        /// instance id.
        /// </summary>
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>Clones a GameObject with its components and children; fields that point inside the
        /// original's hierarchy point at the copies.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be cloned here; a component passed as the original throws
            // InvalidCastException, while Unity clones its GameObject and returns the copied
            // component.
            GameObject copy = Clone(((GameObject)original).transform, null, map).gameObject;
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in map.Values.OfType<Component>().Where(c => c is not Transform))
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(c);
                        if (v is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
                        else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                        {
                            var b = (Array)a.Clone();
                            for (int i = 0; i < b.Length; i++)
                                if (b.GetValue(i) is Object e && map.TryGetValue(e, out var m)) b.SetValue(m, i);
                            f.SetValue(c, b);
                        }
                    }
            return copy;
        }

        static Transform Clone(Transform source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, activeSelf = source.gameObject.activeSelf };
            map[source.gameObject] = go;
            map[source] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = source.localPosition;
            go.transform.localRotation = source.localRotation;
            go.transform.localScale = source.localScale;
            foreach (var c in source.gameObject.components.Where(c => c is not Transform))
            {
                // Every field is copied as it stands, private unserialized ones too, and lists and
                // other references stay shared with the original; Unity copies only serialized
                // fields.
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                if (copy is MonoBehaviour b) b.started = false;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source) Clone(child, go.transform, map);
            return go.transform;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.destroys.Add((obj, Time.time + t));

        /// <summary>
        /// Sends no OnDisable or OnDestroy, unlike Unity.
        /// </summary>
        internal void DestroyNow()
        {
            if (this is GameObject go)
            {
                foreach (Transform child in go.transform) child.gameObject.DestroyNow();
                go.transform.parent = null;
                GameObject.all.Remove(go);
            }
            else if (this is Component c) c.gameObject.components.Remove(c);
            destroyed = true;
        }

        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal static IEnumerable<GameObject> Active => all.Where(g => g.activeInHierarchy).ToList();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// Only the flag changes; Unity also sends OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            // Inactive children are searched too, whereas Unity's default skips inactive objects.
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// The name is matched whole, so a path with slashes finds nothing, unlike Unity's Find.
        /// </summary>
        public static GameObject Find(string name) => Active.FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives null here, or an empty array below, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(g => g.tag == tag).ToArray();

        public void SendMessage(string methodName, object value = null)
        {
            // The missing receiver is logged only once per method name, whereas Unity's default
            // reports an error on every call.
            if (!Engine.Send(components, methodName, value)) Engine.NoReceiver(methodName);
        }

        public void BroadcastMessage(string methodName, object value = null)
        {
            if (!Broadcast(methodName, value)) Engine.NoReceiver(methodName);
        }

        bool Broadcast(string methodName, object value)
        {
            bool received = Engine.Send(components, methodName, value);
            foreach (Transform child in transform)
                if (child.gameObject.activeInHierarchy) received |= child.gameObject.Broadcast(methodName, value);
            return received;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        internal override bool Dead => destroyed || gameObject.destroyed;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the local position, rotation and scale.</summary>
        public Transform parent
        {
            get => parentTransform;
            // Unity's parent setter keeps the world position instead.
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public void Translate(Vector3 translation) => position += rotation * translation;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<(Object target, float due)> destroys = new List<(Object, float)>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static HashSet<string> unreceived = new HashSet<string>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The active objects of the running scene.</summary>
        public static IEnumerable<GameObject> Objects => GameObject.Active;

        /// <summary>Empties the scene and sets the clock back, as a fresh start of the player.</summary>
        public static void Reset()
        {
            GameObject.all.Clear(); invokes.Clear(); destroys.Clear(); contacts.Clear(); unreceived.Clear();
            Input.keys.Clear();
            Time.time = 0f;
            Application.loadedLevel = 0;
        }

        /// <summary>Keeps an object and its children out of the running scene, as a prefab.</summary>
        public static void Prefab(GameObject prefab)
        {
            GameObject.all.Remove(prefab);
            foreach (Transform child in prefab.transform) Prefab(child.gameObject);
        }

        /// <summary>One fixed step: Start, contacts, FixedUpdate, Update, due Invokes, due Destroys.</summary>
        public static void Frame()
        {
            // No Awake, LateUpdate, OnTriggerExit or coroutine runs, and contacts are tested
            // before FixedUpdate, whereas Unity's physics step follows it.
            Time.time += FrameTime;
            Time.deltaTime = FrameTime;
            var behaviours = GameObject.Active.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start", null);
            }
            Contacts();
            foreach (var b in behaviours.Where(b => b)) Call(b, "FixedUpdate", null);
            foreach (var b in behaviours.Where(b => b)) Call(b, "Update", null);
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.target) Call(i.target, i.method, null);
            }
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(d);
                if (d.target) d.target.DestroyNow();
            }
            Input.keys.Clear();
        }

        static void Contacts()
        {
            var colliders = GameObject.Active.SelectMany(g => g.GetComponents<Collider>()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // No Rigidbody is needed here, and colliders under one root never touch; Unity
                    // sends these events only when a Rigidbody is involved.
                    if (Root(a.transform) == Root(b.transform) || !a.Touches(b)) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject.components, "OnTriggerEnter", b);
                        Send(b.gameObject.components, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Send(a.gameObject.components, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Send(b.gameObject.components, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            contacts = now;
        }

        static Transform Root(Transform t) => t.parent == null ? t : Root(t.parent);

        internal static void NoReceiver(string methodName)
        {
            if (unreceived.Add(methodName)) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>Calls the named method, private ones too, on each live component that has it.</summary>
        internal static bool Send(IEnumerable<Component> components, string methodName, object value)
        {
            bool received = false;
            foreach (var c in components.ToList().Where(c => c))
                received |= Call(c, methodName, value);
            return received;
        }

        static bool Call(Component target, string methodName, object value)
        {
            var key = (target.GetType(), methodName);
            if (!methods.TryGetValue(key, out var method))
            {
                for (Type t = key.Item1; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                methods[key] = method;
            }
            if (method == null) return false;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + target.GetType().Name + "." + methodName + ")");
            }
            return true;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    /// <summary>
    /// Only W exists, so any other key name fails to parse.
    /// </summary>
    public enum KeyCode { W }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>For the start: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public static class Application
    {
        public static int loadedLevel;
        /// <summary>
        /// Only the index is recorded; no scene is loaded, unlike Unity.
        /// </summary>
        public static void LoadLevel(int index) => loadedLevel = index;
    }

    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent never adds the required component as Unity does.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
