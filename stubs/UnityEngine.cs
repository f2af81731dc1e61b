// Stand-in for the Unity engine core (UnityEngine): only the members src/ calls. Engine, at the end,
// is the player's part that the host (example/) drives: scenes, the frame loop and what changed on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static void Destroy(Object obj)
        {
            Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target is Component c ? c.gameObject : (GameObject)target).keep = true;
        }

        /// <summary>
        /// Unity copies the original with all its components, but this stub makes an empty scene
        /// object named with (Clone), sets only its position and ignores the rotation.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            Engine.Report(null, copy.name + " placed at " + position);
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o && this == o; }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep;

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // Every object here gets a RectTransform, whereas Unity gives a plain Transform to
            // objects outside a UI.
            transform = new RectTransform { gameObject = this };
            if (inScene) Engine.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var tree = new List<GameObject>();
            transform.Collect(tree);
            var before = tree.ConvertAll(g => g.activeInHierarchy);
            active = value;
            Engine.Report((this, "active"), name + (value ? " shown" : " hidden"));
            for (int i = 0; i < tree.Count; i++)
            {
                if (tree[i].activeInHierarchy == before[i]) continue;
                if (before[i]) Engine.Disable(tree[i]); else Engine.Enable(tree[i]);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
                if (activeInHierarchy) Engine.Enable(b);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        Component GetComponent(Type type)
        {
            if (type.IsInstanceOfType(transform)) return transform;
            return components.Find(type.IsInstanceOfType);
        }

        /// <summary>
        /// A component without the method is skipped silently here, whereas Unity's SendMessage by
        /// default logs an error when no component receives it.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var c in components.ToArray()) Engine.Send(c, methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        internal void Collect(List<GameObject> into)
        {
            into.Add(gameObject);
            foreach (var child in children) child.Collect(into);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public static class Time
    {
        /// <summary>
        /// Time here moves exactly FrameLength (0.02 s) per frame, whereas Unity's time follows the
        /// real length of each frame.
        /// </summary>
        public static float time { get { return (float)Engine.time; } }
        public static int frameCount { get { return (int)Engine.frame; } }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        /// <summary>
        /// Values live in one JSON file in the working directory, whereas Unity keeps them in a
        /// store chosen per platform.
        /// </summary>
        static string FilePath { get { return Path.Combine(Environment.CurrentDirectory, "playerprefs.json"); } }
        static Store Data { get { return store ?? (store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store()); } }

        public static int GetInt(string key, int defaultValue = 0) { return Data.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Data.Ints[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return Data.Strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Data.Strings[key] = value; }
        public static bool HasKey(string key) { return Data.Ints.ContainsKey(key) || Data.Strings.ContainsKey(key); }
        public static void DeleteAll() { store = new Store(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
        internal static void Forget() { store = null; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Resources
    {
        /// <summary>
        /// Any path gives a new empty object, named by the path and left out of the scene list,
        /// whereas Unity returns the stored asset, or null when nothing is at that path.
        /// </summary>
        public static Object Load(string path)
        {
            return new GameObject(path, false);
        }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string name)
        {
            Engine.Report(null, gameObject.name + ": trigger " + name);
        }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Engine.Report(null, "sound: " + clip.name);
        }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    /// <summary>
    /// The Unity player's part, driven by the host: registered scenes, fixed-length frames that run
    /// Start, Update and coroutines, Destroy at the end of the frame, and the list of what changed on
    /// screen (texts by their final value, objects shown or hidden, animator triggers, sounds).
    /// </summary>
    public static class Engine
    {
        public const double FrameLength = 0.02;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<string> changes = new List<string>();
        static readonly Dictionary<object, int> changeAt = new Dictionary<object, int>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static long frame;
        internal static double time;

        /// <summary>Raised by Clear, so that other stand-ins drop their state too.</summary>
        public static event Action Cleared;

        public static void AddScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        public static void Report(object key, string line)
        {
            if (key != null && changeAt.TryGetValue(key, out int at)) { changes[at] = line; return; }
            if (key != null) changeAt[key] = changes.Count;
            changes.Add(line);
        }

        public static List<string> TakeChanges()
        {
            var taken = new List<string>(changes);
            changes.Clear();
            changeAt.Clear();
            return taken;
        }

        public static GameObject Find(string name)
        {
            return objects.Find(o => o.name == name);
        }

        public static Component FindComponent(string typeName)
        {
            return behaviours.Find(b => b.GetType().Name == typeName || b.GetType().FullName == typeName);
        }

        public static void Run(double seconds)
        {
            double end = time + seconds - FrameLength / 2;
            while (time < end) Frame();
        }

        public static void Frame()
        {
            frame++;
            time = frame * FrameLength;
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (b.started || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Send(b, "Start");
            }
            for (int i = 0; i < behaviours.Count; i++)
                if (behaviours[i].started && behaviours[i].gameObject.activeInHierarchy) Send(behaviours[i], "Update");
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && time >= r.resumeAt - 1e-6) Step(r);
            EndFrame();
        }

        public static void EndFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    Report(null, go.name + " removed");
                    DestroyNow(go, true);
                }
                else
                {
                    // A lone component is dropped here without OnDisable or OnDestroy, both of
                    // which Unity calls.
                    var c = (Component)obj;
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    if (c is MonoBehaviour b) Drop(b);
                }
            }
        }

        public static void Quit()
        {
            foreach (var b in behaviours.ToArray()) Send(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Drops every object and all engine state, as a new start of the player would.</summary>
        public static void Clear()
        {
            foreach (var go in objects.ToArray()) DestroyNow(go, false);
            routines.Clear();
            destroyQueue.Clear();
            TakeChanges();
            frame = 0;
            time = 0;
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Forget();
            Cleared?.Invoke();
        }

        internal static void LoadScene(int buildIndex)
        {
            // The old objects go and the new scene is built within this call, whereas Unity
            // completes a LoadScene only in the next frame.
            foreach (var go in objects.ToArray())
                if (!go.destroyed && !Root(go).keep) DestroyNow(go, true);
            scenes[buildIndex]();
        }

        static GameObject Root(GameObject go)
        {
            return go.transform.parent == null ? go : Root(go.transform.parent.gameObject);
        }

        static void DestroyNow(GameObject go, bool notify)
        {
            var tree = new List<GameObject>();
            go.transform.Collect(tree);
            // Unity also sends OnDestroy to the components of a destroyed object; this stub never
            // does.
            if (notify) foreach (var g in tree) if (g.activeInHierarchy) Disable(g);
            go.transform.SetParent(null);
            foreach (var g in tree)
            {
                g.destroyed = true;
                objects.Remove(g);
                foreach (var c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b) Drop(b);
                }
            }
        }

        static void Drop(MonoBehaviour b)
        {
            behaviours.Remove(b);
            routines.RemoveAll(r => r.owner == b);
        }

        internal static void Enable(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b) Enable(b);
        }

        internal static void Enable(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            Send(b, "OnEnable");
        }

        internal static void Disable(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                routines.RemoveAll(r => r.owner == b);
                Send(b, "OnDisable");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            // A yielded IEnumerator or other value is not waited on, so the routine can go on in
            // the same or the next routine pass, whereas Unity runs a yielded IEnumerator to its
            // end first.
            r.resumeAt = time + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
        }

        /// <summary>Calls a message (Awake, Start, Update, OnMouseDown...) by name, private ones too.</summary>
        internal static object Send(object target, string message)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = key.Item1; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            try
            {
                return method?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // A message that throws stops the whole frame here, because the exception is
                // rethrown as it is, whereas Unity logs it and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
