// Stand-in for Unity's engine loop and its small services (Time, Input, Resources, Debug,
// Application, SceneManager). Engine is the host-facing side: the player registers scenes and
// resources, holds keys and runs frames through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        internal static HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        internal static string pendingScene;

        public static string SceneName { get; private set; }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterResource(string name, Object asset)
        {
            resources[name] = asset;
        }

        /// <summary>A new object kept out of the scene, to be cloned by Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            prefab.isPrefab = true;
            return prefab;
        }

        /// <summary>Replaces every object in the scene with what the scene's builder makes.</summary>
        public static void LoadScene(string name)
        {
            foreach (var obj in objects.Where(o => o.InScene))
            {
                obj.destroyed = true;
            }

            objects.RemoveAll(o => o.destroyed);
            destroyQueue.Clear();
            Physics.touching.Clear();
            SceneName = name;
            scenes[name]();
        }

        /// <summary>The keys held down in the frames that follow.</summary>
        public static void Hold(params KeyCode[] keys)
        {
            heldKeys = new HashSet<KeyCode>(keys);
        }

        public static void RunFrames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Step();
            }
        }

        /// <summary>The scene's active components of a type, in the order their objects were made.</summary>
        public static IEnumerable<T> FindAll<T>()
        {
            return objects.Where(o => o.InScene && o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        /// <summary>One frame: Start, FixedUpdate, physics and triggers, Update, LateUpdate, destroys, scene loads.</summary>
        private static void Step()
        {
            Input.current = heldKeys;
            Input.previous = lastKeys;
            lastKeys = heldKeys;
            // Each frame adds a fixed 0.02 s to Time.time and runs FixedUpdate exactly once. Unity
            // instead advances Time.time by the real frame time and may run FixedUpdate zero or
            // several times in one frame.
            Time.time += Time.fixedDeltaTime;

            List<Behaviour> pending;
            while ((pending = Running().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var behaviour in pending)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }

            Broadcast("FixedUpdate");
            Physics.Simulate();
            Broadcast("Update");
            Broadcast("LateUpdate");

            // Unity calls OnDisable and OnDestroy on the scripts of a destroyed object or
            // component. This stub only marks them destroyed and unlinks them, sending no message;
            // LoadScene does the same to the old scene.
            foreach (var obj in destroyQueue.ToList())
            {
                if (obj is GameObject go)
                {
                    go.transform.parent = null;
                    foreach (var t in go.transform.Descendants())
                    {
                        t.gameObject.destroyed = true;
                        t.gameObject.components.ForEach(c => c.destroyed = true);
                        objects.Remove(t.gameObject);
                    }
                }
                else if (obj is Component component)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }

            destroyQueue.Clear();

            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        private static IEnumerable<Behaviour> Running()
        {
            return FindAll<Behaviour>().Where(b => b.enabled);
        }

        private static void Broadcast(string message)
        {
            foreach (var behaviour in Running().Where(b => b.started))
            {
                if (behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, message);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            destroyQueue.Add(obj);
        }

        /// <summary>Calls Awake once and OnEnable on a behaviour whose object is active in the scene.</summary>
        internal static void Wake(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour == null || !component.gameObject.InScene || !component.gameObject.activeInHierarchy)
            {
                return;
            }

            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }

            if (behaviour.enabled)
            {
                Send(behaviour, "OnEnable");
            }
        }

        /// <summary>Calls a message method by name, whatever its access, if the script declares it.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var key = Tuple.Create(target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != typeof(Component); type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }

                messages[key] = method;
            }

            if (method != null)
            {
                try
                {
                    method.Invoke(target, args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var clones = new List<Component>();
            var clone = Copy(original, parent, clones);
            clone.name = original.name + "(Clone)";
            clones.ForEach(Wake);
            return clone;
        }

        /// <summary>Copies the object, its children and its components' public fields, as a prefab's serialized state.</summary>
        private static GameObject Copy(GameObject original, Transform parent, List<Component> clones)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.activeSelf = original.activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localRotation = original.transform.localRotation;

            foreach (var component in original.components.Skip(1))
            {
                var cloned = copy.Attach(component.GetType());
                foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    // Only public fields are copied, each reference as it stands. Unity's
                    // Instantiate also copies [SerializeField] private fields and points
                    // references to objects inside the original at their counterparts in the new
                    // copy.
                    field.SetValue(cloned, field.GetValue(component));
                }

                if (component is Behaviour behaviour)
                {
                    ((Behaviour)cloned).enabled = behaviour.enabled;
                }

                clones.Add(cloned);
            }

            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, clones);
            }

            return copy;
        }
    }

    public static class Time
    {
        /// <summary>Seconds since the start, advanced by one fixed step each frame.</summary>
        public static float time { get; internal set; }

        /// <summary>
        /// This stub fixes the value at 0.02; Unity's fixedDeltaTime defaults to 0.02 but can be
        /// set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    /// <summary>
    /// The enum holds only these ten keys, numbered 0 to 9 in this order, so Program can list and
    /// parse just these. Unity's KeyCode has many more members with other numeric values, such as
    /// 27 for Escape.
    /// </summary>
    public enum KeyCode
    {
        Escape,
        LeftShift,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        E,
        F,
        Q,
        W,
    }

    public static class Input
    {
        internal static HashSet<KeyCode> current = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> previous = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return current.Contains(key); }

        public static bool GetKeyDown(KeyCode key) { return current.Contains(key) && !previous.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return !current.Contains(key) && previous.Contains(key); }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Engine.resources.TryGetValue(path, out var asset) ? asset as T : null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        // Lines drawn for the editor's scene view only; nothing to show here.
        public static void DrawRay(Vector3 start, Vector3 dir) { }

        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>
        /// This stub only raises quitting. Unity's player also shuts down afterwards, so here the
        /// host must stop on the event, as Program's loop does.
        /// </summary>
        public static void Quit()
        {
            if (quitting != null)
            {
                quitting();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene after the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
