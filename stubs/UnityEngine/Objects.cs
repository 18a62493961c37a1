// Stand-in for the Unity engine: objects as Unity keeps them (Object, GameObject, Component,
// Transform, Behaviour, MonoBehaviour), with Instantiate, Destroy and the scene lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        // Clones the whole hierarchy with its components; references inside the clone point into
        // the clone. The clone goes into the scene, and the same kind as the original comes back.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = GameObjectOf(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Object clone in map.Values.ToList())
                if (clone is Component c) Remap(c, map);
            foreach (GameObject g in copy.Tree()) g.WakeUp();
            return (T)map[original];
        }

        static GameObject GameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, Transform parent = null)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            GameObject.all.Add(copy);
            foreach (Component c in source.components)
            {
                Component clone = c.Copy();
                clone.gameObject = copy;
                clone.awoken = clone.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            copy.transform = (Transform)map[source.transform];
            copy.transform.children = new List<Transform>();
            copy.transform.parent = parent;
            parent?.children.Add(copy.transform);
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map, copy.transform);
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object o && map.TryGetValue(o, out Object clone))
                        f.SetValue(c, clone);
        }

        // Removes a GameObject with its children, or only the component it is given, at the end
        // of the frame or after the delay.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!ReferenceEquals(obj, null)) Engine.destroys.Add((Time.time + t, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform does nothing in this stub, while Unity refuses it with an
            // error.
            if (obj is GameObject g)
            {
                foreach (GameObject part in g.Tree().ToList())
                {
                    part.destroyed = true;
                    foreach (Component c in part.components) c.destroyed = true;
                    GameObject.all.Remove(part);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        // Every object made, in order; prefabs and their children are kept out of the lookups.
        internal static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool prefabRoot;

        public string tag = "Untagged";
        public int layer;
        public Transform transform;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform)
            {
                transform = AddComponent<Transform>();
                all.Add(this);
            }
        }

        // An object kept out of the scene until it is cloned, as a prefab asset is.
        public static GameObject Prefab(string name) => new GameObject(name) { prefabRoot = true };

        public GameObject gameObject => this;
        internal bool inScene => !destroyed && !Root().prefabRoot;
        public bool activeInHierarchy => activeSelf && inScene && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        GameObject Root() => transform.parent == null ? this : transform.parent.gameObject.Root();

        internal IEnumerable<GameObject> Tree() =>
            new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        /// <summary>
        /// Deactivating sends nothing here, and reactivating only sends Awake to components not yet
        /// woken. Unity also sends OnDisable and OnEnable.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) foreach (GameObject g in Tree()) g.WakeUp();
        }

        internal void WakeUp()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToList())
                if (!c.awoken) { c.awoken = true; Engine.Call(c, "Awake"); }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType);
            c.gameObject = this;
            components.Add(c);
            if (transform != null) WakeUp();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// Position is a plain field here, so moving a parent leaves its children where they were.
        /// In Unity a child's world position follows its parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; internal set; }

        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (p != null && p.gameObject.activeInHierarchy) foreach (GameObject g in gameObject.Tree()) g.WakeUp();
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        // Runs the named coroutine up to its first yield now, and the rest from the frame loop.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var routine = new Coroutine { owner = this, body = (IEnumerator)m.Invoke(this, null) };
            routine.Advance();
            if (!routine.done) Engine.coroutines.Add(routine);
            return routine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal float resumeAt;
        internal bool done;

        internal void Advance()
        {
            done = !body.MoveNext();
            if (!done) resumeAt = Time.time + (body.Current is WaitForSeconds w ? w.seconds : 0f);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
