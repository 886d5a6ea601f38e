// Stand-in for the Unity engine's player loop (not Unity's code): the one entry that the example and
// the tests drive. Plain, single-threaded and deterministic; every frame lasts 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs each frame as one fixed sequence: queued Start calls, FixedUpdate, contacts, Update,
    /// agent moves, due Invoke calls, routines, LateUpdate, end-of-frame routines, then removal of
    /// destroyed objects and any pending scene load. Scripts are reached by reflection through
    /// shared static lists, which Reset empties.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal const int Seed = 1;

        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour owner, string method, double time)> s_invokes =
            new List<(MonoBehaviour, string, double)>();
        internal static readonly List<Routine> s_routines = new List<Routine>();
        internal static readonly HashSet<KeyCode> s_keysPressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static readonly List<(string name, Action builder)> s_scenes = new List<(string, Action)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods =
            new Dictionary<(Type, string, int), MethodInfo>();
        internal static double s_time;
        internal static int s_frame;
        internal static string s_activeScene;
        private static int s_sceneToLoad = -1;
        private static bool s_building;

        /// <summary>Registers the next scene by build index, with the builder that makes its objects.</summary>
        public static void AddScene(string name, Action builder) => s_scenes.Add((name, builder));

        /// <summary>Loads scene 0 at once.</summary>
        public static void Start()
        {
            LoadScene(0);
            LoadNow();
        }

        /// <summary>Presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) => s_keysPressed.Add(key);

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
            {
                Step();
            }
        }

        public static void Step()
        {
            s_frame++;
            s_time = s_frame * (double)FrameTime;
            s_keysDown.Clear();
            s_keysDown.UnionWith(s_keysPressed);
            s_keysPressed.Clear();
            while (s_startQueue.Count > 0)
            {
                MonoBehaviour script = s_startQueue[0];
                s_startQueue.RemoveAt(0);
                script.m_startQueued = false;
                if (script.m_running && !script.m_destroyed && !script.m_started)
                {
                    script.m_started = true;
                    Call(script, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, whereas Unity calls it as many times,
            // zero or more, as fixed timesteps fit into the frame.
            Each("FixedUpdate");
            Physics.Contacts();
            Each("Update");
            foreach (AI.NavMeshAgent agent in Live<AI.NavMeshAgent>())
            {
                agent.Move();
            }
            foreach (var invoke in s_invokes.Where(i => i.time <= s_time + 1e-6).ToList())
            {
                s_invokes.Remove(invoke);
                if (!invoke.owner.m_destroyed)
                {
                    Call(invoke.owner, invoke.method);
                }
            }
            Resume(false);
            Each("LateUpdate");
            Resume(true);
            foreach (GameObject gameObject in s_gameObjects.Where(o => o.m_toDestroy).ToList())
            {
                Remove(gameObject);
            }
            // As in the engine, a transform is destroyed only with its GameObject.
            foreach (Component component in s_components.Where(c => c.m_toDestroy && !(c is Transform)).ToList())
            {
                Remove(component);
            }
            if (s_sceneToLoad >= 0)
            {
                LoadNow();
            }
        }

        /// <summary>Forgets every object, the time, keys, saved prefs, the activity's calls and the random seed.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in s_gameObjects.ToList())
            {
                Remove(gameObject);
            }
            s_startQueue.Clear();
            s_invokes.Clear();
            s_routines.Clear();
            s_keysPressed.Clear();
            s_keysDown.Clear();
            s_scenes.Clear();
            s_time = 0;
            s_frame = 0;
            s_activeScene = null;
            s_sceneToLoad = -1;
            PlayerPrefs.s_values.Clear();
            AndroidJavaObject.Calls.Clear();
            GameAnalyticsSDK.GameAnalytics.Initialized = false;
            // A fixed seed gives the same random sequence after every Reset, while Unity seeds its
            // generator with a random value at startup.
            Random.s_random = new System.Random(Seed);
        }

        /// <summary>A GameObject that belongs to no scene, for the scene's prefab fields.</summary>
        public static GameObject Prefab(string name, params Type[] components) => new GameObject(name, true, components);

        /// <summary>Sets a serialized field, found by name on the class or its bases.</summary>
        public static void Set(object target, string field, object value) =>
            Fields(target.GetType()).First(f => f.Name == field).SetValue(target, value);

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field;
                }
            }
        }

        internal static void LoadScene(int index) => s_sceneToLoad = index;

        internal static void LoadScene(string name) => s_sceneToLoad = s_scenes.FindIndex(s => s.name == name);

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, then builds the scene; Awake and
        /// OnEnable wait until the builder returns, so its field values are set before them.
        /// </summary>
        private static void LoadNow()
        {
            int index = s_sceneToLoad;
            s_sceneToLoad = -1;
            foreach (GameObject gameObject in s_gameObjects.Where(o => !Root(o).m_keptOnLoad).ToList())
            {
                Remove(gameObject);
            }
            s_activeScene = s_scenes[index].name;
            s_building = true;
            try
            {
                s_scenes[index].builder();
            }
            finally
            {
                s_building = false;
            }
            foreach (Component component in s_components.ToList())
            {
                Wake(component);
            }
        }

        private static GameObject Root(GameObject gameObject) =>
            gameObject.transform.parent is null ? gameObject : Root(gameObject.transform.parent.gameObject);

        internal static bool IsLive(GameObject gameObject) =>
            !gameObject.m_destroyed && !gameObject.m_prefab && gameObject.activeInHierarchy;

        internal static IEnumerable<T> Live<T>() where T : Component =>
            s_components.OfType<T>().Where(c => !c.m_destroyed && IsLive(c.gameObject)).ToList();

        private static void Remove(GameObject gameObject)
        {
            if (gameObject.m_destroyed)
            {
                return;
            }
            foreach (Transform child in gameObject.transform.m_children.ToList())
            {
                Remove(child.gameObject);
            }
            foreach (Component component in gameObject.m_components.ToList())
            {
                Remove(component);
            }
            gameObject.transform.m_parent?.m_children.Remove(gameObject.transform);
            gameObject.m_destroyed = true;
            s_gameObjects.Remove(gameObject);
        }

        private static void Remove(Component component)
        {
            component.m_destroyed = true;
            component.gameObject.m_components.Remove(component);
            s_components.Remove(component);
        }

        /// <summary>
        /// Brings a script in line with its object: Awake once the object is active, then OnEnable and a
        /// queued Start whenever it becomes enabled and active.
        /// </summary>
        internal static void Wake(Component component)
        {
            if (!(component is MonoBehaviour script) || s_building)
            {
                return;
            }
            bool live = !script.m_destroyed && IsLive(script.gameObject);
            if (live && !script.m_awoken)
            {
                script.m_awoken = true;
                Call(script, "Awake");
            }
            if (live && script.m_enabled && !script.m_running)
            {
                script.m_running = true;
                Call(script, "OnEnable");
                if (!script.m_started && !script.m_startQueued)
                {
                    script.m_startQueued = true;
                    s_startQueue.Add(script);
                }
            }
            script.m_running &= live && script.m_enabled;
        }

        private static void Each(string method)
        {
            foreach (MonoBehaviour script in Live<MonoBehaviour>())
            {
                if (script.m_running && script.m_started && !script.m_destroyed)
                {
                    Call(script, method);
                }
            }
        }

        /// <summary>
        /// Calls a method found by name on the class or its bases, whatever its access; an exception it
        /// throws is printed, as the engine's console would, and the caller goes on.
        /// </summary>
        internal static void Call(MonoBehaviour script, string method, params object[] args)
        {
            var key = (script.GetType(), method, args.Length);
            if (!s_methods.TryGetValue(key, out MethodInfo info))
            {
                for (Type type = script.GetType(); info == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                        BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                }
                s_methods[key] = info;
            }
            try
            {
                info?.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Print(e.InnerException);
            }
        }

        internal static void Print(Exception e) =>
            Console.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.StackTrace?.Split('\n')[0]}");

        internal class Routine
        {
            internal readonly MonoBehaviour m_owner;
            internal readonly IEnumerator m_steps;
            internal bool m_stopped;
            internal int m_frame;
            internal double m_until;

            internal Routine(MonoBehaviour owner, IEnumerator steps)
            {
                m_owner = owner;
                m_steps = steps;
            }
        }

        internal static void Advance(Routine routine)
        {
            s_routines.Add(routine);
            try
            {
                if (routine.m_steps.MoveNext())
                {
                    routine.m_frame = s_frame;
                    if (routine.m_steps.Current is WaitForSeconds wait)
                    {
                        routine.m_until = s_time + wait.m_seconds;
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                Print(e);
            }
            routine.m_stopped = true;
        }

        /// <summary>
        /// Resumes the routines that wait for this point: after Update those that yielded null in an
        /// earlier frame or whose seconds have passed, at the end of the frame those that wait for it.
        /// </summary>
        private static void Resume(bool endOfFrame)
        {
            foreach (Routine routine in s_routines.ToList())
            {
                s_routines.Remove(routine);
                object wait = routine.m_steps.Current;
                bool due = endOfFrame ? wait is WaitForEndOfFrame :
                    wait == null ? routine.m_frame < s_frame : wait is WaitForSeconds && routine.m_until <= s_time + 1e-6;
                if (routine.m_stopped || routine.m_owner.m_destroyed)
                {
                    continue;
                }
                if (due)
                {
                    Advance(routine);
                }
                else
                {
                    s_routines.Add(routine);
                }
            }
        }

        internal static T Instantiate<T>(T original, Vector3? position, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, copies);
            copy.name = source.name + "(Clone)";
            Component[] components = copy.GetComponentsInChildren<Component>(true);
            foreach (Component component in components)
            {
                foreach (FieldInfo field in Fields(component.GetType()).Where(f => typeof(Object).IsAssignableFrom(f.FieldType)))
                {
                    if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object mapped))
                    {
                        field.SetValue(component, mapped);
                    }
                }
            }
            copy.transform.parent = parent;
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            foreach (Component component in components)
            {
                Wake(component);
            }
            return (T)copies[original];
        }

        /// <summary>Copies the object, its children and every field of every component.</summary>
        private static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name, false, new Type[0])
            {
                tag = source.tag,
                layer = source.layer,
                m_activeSelf = source.m_activeSelf,
            };
            copies[source] = copy;
            copy.m_components.Clear();
            s_components.Remove(copy.transform);
            foreach (Component component in source.m_components)
            {
                Component copied = (Component)component.Copy();
                copied.m_toDestroy = false;
                copied.OnCopied();
                if (copied is MonoBehaviour script)
                {
                    script.m_awoken = script.m_running = script.m_startQueued = script.m_started = false;
                }
                copies[component] = copied;
                copy.Attach(copied);
            }
            foreach (Transform child in source.transform.m_children)
            {
                Transform childCopy = Copy(child.gameObject, copies).transform;
                childCopy.m_parent = copy.transform;
                copy.transform.m_children.Add(childCopy);
            }
            return copy;
        }
    }
}
