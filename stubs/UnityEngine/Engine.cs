// Stand-in for the Unity engine, written for this project: the scene, its objects and the frame loop.
// Engine holds the host's calls: run a frame, arm a tap, mark a prefab, clear the scene, the quit flag
// and what the GUI drew.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Wait
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public string method;
            public double at;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Wait> waits = new List<Wait>();
        internal static List<(Object target, double at)> destroys = new List<(Object, double)>();
        internal static double clock;
        internal static Vector3 mouse;
        internal static bool tapped;
        public static bool quit;
        public static List<(string what, Rect rect)> drawn = new List<(string, Rect)>();

        public static void Tap(Vector3 pixel)
        {
            mouse = pixel;
            tapped = true;
        }

        public static void Prefab(GameObject prefab) => prefab.prefab = true;

        public static void Clear()
        {
            objects.Clear();
            waits.Clear();
            destroys.Clear();
            drawn.Clear();
            clock = 0;
            tapped = quit = false;
            Advertisement.Reset();
        }

        public static void Frame()
        {
            clock += Time.deltaTime;
            Physics.Step();
            Each(b => !b.awoken, b => b.Awaken());
            // Start is sent here even to a disabled script, whereas Unity waits until the script
            // is enabled.
            Each(b => !b.started, b => { b.started = true; b.Send("Start"); });
            Each(b => b.enabled, b => b.Send("Update"));
            foreach (var a in All<Animator>())
            {
                a.Step();
            }
            foreach (var w in waits.Where(w => w.at <= clock + 1e-6).ToList())
            {
                waits.Remove(w);
                if (!w.owner || !w.owner.gameObject.Live)
                {
                    continue;
                }
                if (w.routine != null)
                {
                    Run(w.owner, w.routine);
                }
                else
                {
                    w.owner.Send(w.method);
                }
            }
            drawn.Clear();
            // OnGUI runs once a frame here, after updates and coroutines; Unity calls it once per
            // GUI event, often several times a frame.
            Each(b => b.enabled, b => b.Send("OnGUI"));
            foreach (var d in destroys.Where(d => d.at <= clock + 1e-6).ToList())
            {
                destroys.Remove(d);
                Object.Destroy(d.target);
            }
            tapped = false;
        }

        internal static List<GameObject> Live() => objects.Where(g => g.Live).ToList();

        internal static List<T> All<T>() => Live().SelectMany(g => g.components.OfType<T>()).ToList();

        static void Each(Func<MonoBehaviour, bool> when, Action<MonoBehaviour> act)
        {
            foreach (var b in All<MonoBehaviour>())
            {
                if (b && b.gameObject.Live && when(b))
                {
                    act(b);
                }
            }
        }

        internal static void Send(GameObject g, string message, params object[] args)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                b.Send(message, args);
            }
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                var wait = routine.Current as WaitForSecondsRealtime;
                waits.Add(new Wait { owner = owner, routine = routine, at = clock + (wait != null ? wait.seconds : 1e-4) });
            }
        }
    }

    public class Object
    {
        internal bool gone;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.gone;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// The object goes at once here, while Unity carries out Destroy only after the current
        /// frame's updates.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!o)
            {
                return;
            }
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList())
                {
                    Destroy(child.gameObject);
                }
                g.transform.parent = null;
                g.components.ForEach(c => c.gone = true);
                Engine.objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            o.gone = true;
        }

        public static void Destroy(Object o, float t) => Engine.destroys.Add((o, Engine.clock + t));

        public static T FindObjectOfType<T>() where T : Component =>
            Engine.Live().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// The original must be a GameObject here, whereas Unity also accepts a component. Every
        /// instance field, private and non-serialized ones too, is copied, where Unity copies only
        /// serialized fields.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = (GameObject)(object)original;
            var tree = source.Tree().ToList();
            var map = new Dictionary<object, object>();
            foreach (var g in tree)
            {
                var copy = new GameObject(g.name, false) { tag = g.tag, layer = g.layer, active = g.active };
                map[g] = copy;
                foreach (var c in g.components)
                {
                    map[c] = Activator.CreateInstance(c.GetType());
                    copy.components.Add((Component)map[c]);
                }
                copy.transform = (Transform)map[g.transform];
            }
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                for (var t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                    }
                }
                if (pair.Value is Renderer r)
                {
                    r.material = new Material { color = r.material.color };
                }
            }
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.parent = null;
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (var b in root.Tree().Where(g => g.Live).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                b.Awaken();
            }
            return (T)(object)root;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var copy))
            {
                return copy;
            }
            if (value is Array array)
            {
                var a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Remap(a.GetValue(i), map), i);
                }
                return a;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    l.Add(Remap(item, map));
                }
                return l;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true, prefab;
        internal List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            Engine.objects.Add(this);
            if (withTransform)
            {
                transform = AddComponent<Transform>();
            }
        }

        public bool activeSelf => active;
        internal bool Live => this && active && !prefab && (transform.parent is null || transform.parent.gameObject.Live);

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        /// <summary>
        /// Only the flag changes; Unity also sends OnDisable or OnEnable to the object's scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Only each object's own active flag is checked, so an active child of an inactive parent
        /// is still searched. Unity skips every object that is inactive in the hierarchy.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component =>
            gameObject.Tree().Where(g => g.active).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);

        public void Invoke(string methodName, float time) =>
            Engine.waits.Add(new Engine.Wait { owner = this, method = methodName, at = Engine.clock + time });

        internal void Awaken()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
        }

        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class WaitForSecondsRealtime
    {
        internal float seconds;

        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    /// <summary>
    /// There is no scale, so position and rotation come from the parent chain alone, whereas Unity
    /// also applies localScale.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        Transform p;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => p;
            set
            {
                p?.children.Remove(this);
                p = value;
                p?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => p ? p.position + p.rotation * localPosition : localPosition;
            set => localPosition = p ? Quaternion.Inverse(p.rotation) * (value - p.position) : value;
        }

        public Quaternion rotation
        {
            get => p ? p.rotation * localRotation : localRotation;
            set => localRotation = p ? Quaternion.Inverse(p.rotation) * value : value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
