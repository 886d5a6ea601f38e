// Stand-in for the Unity engine's services (not Unity's code): time, keys, a portrait phone screen,
// prefs kept in memory, the console, prefab resources in a plain text form, and scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.s_time;
        public static float deltaTime => Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FrameTime;
    }

    public static class Input
    {
        /// <summary>True in the frame after the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) => Engine.s_keysDown.Contains(key);
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, float> s_values = new Dictionary<string, float>();

        public static float GetFloat(string key) => s_values.TryGetValue(key, out float value) ? value : 0;

        public static void SetFloat(string key, float value) => s_values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>
        /// Reads the prefab Resources/&lt;path&gt;.prefab beside the program: one line a GameObject, its
        /// path from the root (the root's own line is its name), then optionally ':' and the simple
        /// names of its components.
        /// </summary>
        public static Object Load(string path)
        {
            GameObject root = null;
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab")))
            {
                string[] parts = line.Split(':');
                Type[] components = parts.Length < 2 ? new Type[0] : parts[1]
                    .Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(ComponentType).ToArray();
                string objectPath = parts[0].Trim();
                var gameObject = Engine.Prefab(objectPath.Split('/').Last(), components);
                if (root is null)
                {
                    root = gameObject;
                }
                else
                {
                    int slash = objectPath.LastIndexOf('/');
                    gameObject.transform.parent = slash < 0 ? root.transform : root.transform.Find(objectPath.Substring(0, slash));
                }
            }
            return root;
        }

        private static Type ComponentType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a == typeof(Component).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
            .SelectMany(assembly => assembly.GetTypes())
            .First(type => type.Name == name && typeof(Component).IsAssignableFrom(type));
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    /// <summary>A load takes place at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.s_activeScene };
    }
}
