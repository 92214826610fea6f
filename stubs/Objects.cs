// Stand-in for the Unity engine: objects, components, the scene, its messages and the frame loop.
// It renders nothing; it keeps what the game's scripts set and calls their messages as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;

        public string name { get; set; }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name; }

        internal Object Copy()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }

        public static Object Instantiate(Object original) { return Engine.Instantiate((GameObject)original); }

        /// <summary>
        /// The rotation is ignored and only the position is set, unlike Unity, which applies both.
        /// Anything but a GameObject fails the cast, whereas Unity also clones components.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Engine.Instantiate((GameObject)original);
            copy.transform.position = position;
            return copy;
        }

        // Destroys a GameObject, with its children, at the end of the frame.
        public static void Destroy(Object obj) { Engine.Destroy((GameObject)obj); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so nothing adds the required component, unlike Unity.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// The Transform is not in this list, so GetComponent&lt;Transform&gt;() gives null here,
        /// unlike Unity, which returns it.
        /// </summary>
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool destroyed;

        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, false) { Engine.Add(this); }

        GameObject(string name, bool prefab)
        {
            this.name = name;
            isPrefab = prefab;
            transform = new Transform { gameObject = this };
        }

        // Stand-in: a template for Instantiate, kept out of the scene.
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.name == name); }
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.gameObject.GetComponent<T>();
                if (component != null) return component;
            }
            return default(T);
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// A plain value: moving a parent leaves its children where they are, unlike Unity, where
        /// children move with it.
        /// </summary>
        public Vector3 position { get; set; }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
            }
        }
    }

    // Stand-in: what the Unity player does with the scene each frame.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building, inFrame;
        static int pendingLevel = -1;

        internal static void Add(GameObject go) { objects.Add(go); }

        internal static void Added(Component component)
        {
            if (!building && !component.gameObject.isPrefab) Wake(component);
        }

        static void Wake(Component component)
        {
            Send(component, "Awake");
            Send(component, "OnEnable");
        }

        internal static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name + "(Clone)") { layer = original.layer };
            copy.transform.position = original.transform.position;
            // Only this object's own components are copied, each by a shallow copy, and its
            // children are not, unlike Unity, which clones the whole hierarchy.
            foreach (var component in original.components)
            {
                var clone = (Component)component.Copy();
                clone.gameObject = copy;
                clone.started = false;
                copy.components.Add(clone);
            }
            foreach (var component in copy.components.ToList()) Added(component);
            return copy;
        }

        internal static void Destroy(GameObject go)
        {
            if (!doomed.Contains(go)) doomed.Add(go);
        }

        static void Remove(GameObject go)
        {
            if (go.destroyed) return;
            go.destroyed = true;
            foreach (var child in go.transform.children.ToList()) Remove(child.gameObject);
            foreach (var component in go.components) Send(component, "OnDisable");
            foreach (var component in go.components) Send(component, "OnDestroy");
            go.transform.parent = null;
            objects.Remove(go);
        }

        internal static void LoadLevel(int index)
        {
            if (inFrame)
            {
                pendingLevel = index;
                return;
            }
            foreach (var go in objects.ToList()) Remove(go);
            building = true;
            try { Application.levels[index](); }
            finally { building = false; }
            Application.loadedLevel = index;
            foreach (var component in Components()) Wake(component);
        }

        internal static List<Component> Components() { return objects.SelectMany(o => o.components).ToList(); }

        internal static IEnumerable<T> FindAll<T>() { return objects.SelectMany(o => o.components).OfType<T>(); }

        // Runs one frame: Start where due, Update, one OnGUI pass, then the destroys and a level load asked for.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            inFrame = true;
            foreach (var component in Components())
            {
                if (component.started) continue;
                component.started = true;
                Send(component, "Start");
            }
            foreach (var component in Components())
                if (component.started) Send(component, "Update");
            GUI.Begin();
            // One OnGUI call per frame, unlike Unity, which calls it several times a frame, once
            // per GUI event.
            foreach (var component in Components())
                if (component.started) Send(component, "OnGUI");
            while (doomed.Count > 0)
            {
                var go = doomed[0];
                doomed.RemoveAt(0);
                Remove(go);
            }
            inFrame = false;
            Input.EndFrame();
            if (pendingLevel >= 0)
            {
                var level = pendingLevel;
                pendingLevel = -1;
                LoadLevel(level);
            }
        }

        // Calls a message (Awake, Start, Update, ...) by name, private or not, as Unity does.
        static void Send(Component component, string message)
        {
            var type = component.GetType();
            if (!messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(component, null);
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.Write(e.ToString(), LogType.Exception);
            }
        }
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public enum LogType { Error, Log, Exception }

    public static class Application
    {
        // Stand-in: the scene builders, by level number, that the host registers.
        public static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();

        public static int loadedLevel { get; internal set; }

        // Stand-in: set by Quit, read by the host.
        public static bool quitRequested { get; private set; }

        public static event LogCallback logMessageReceived;

        public static void LoadLevel(int index) { Engine.LoadLevel(index); }

        public static void Quit() { quitRequested = true; }

        internal static void Log(string text, LogType type)
        {
            // The stack trace is always empty here, unlike Unity, which passes one.
            if (logMessageReceived != null) logMessageReceived(text, string.Empty, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }

        public static void LogError(object message) { Write(message, LogType.Error); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        internal static void Write(object message, LogType type)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Log(text, type);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here; in Unity these are read-only.
        /// </summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
    }
}
