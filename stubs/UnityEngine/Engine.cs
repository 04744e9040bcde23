// Stand-in for the Unity engine (not Unity's code): the frame loop (Engine, the host's side), Time,
// Input set by the host, Application's requests, Resources prefabs read from text files, Debug
// and RenderSettings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        internal static bool loadingPrefab, sceneEnding;

        /// <summary>The objects of the scene, for the host to look at.</summary>
        public static IEnumerable<GameObject> Objects => scene.Where(o => o);

        /// <summary>One frame: Start of new behaviours, FixedUpdate, physics, Update, LateUpdate,
        /// then the destroys that are due.</summary>
        public static void Step()
        {
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour b in all)
                if (!b.started && b)
                {
                    b.started = true;
                    b.Send("Start");
                }
            foreach (MonoBehaviour b in all) b.Send("FixedUpdate");
            Physics.Simulate(Time.deltaTime);
            foreach (MonoBehaviour b in all) b.Send("Update");
            foreach (MonoBehaviour b in all) b.Send("LateUpdate");
            foreach ((Object target, double due) d in destroys.Where(d => d.due <= Time.now + 1e-9).ToList())
            {
                destroys.Remove(d);
                Kill(d.target);
            }
            if (sceneEnding)
            {
                sceneEnding = false;
                destroys.Clear();
                foreach (GameObject o in scene.ToArray()) Kill(o);
            }
            scene.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            Time.now += 0.02 * Time.timeScale;
        }

        /// <summary>Steps until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.now + seconds - 1e-6;
            while (Time.now < end && Time.deltaTime > 0) Step();
        }

        /// <summary>Destroys every object and sets time, input, timeScale, fog and the level asked
        /// for back to their start; the audio replacement forgets its sounds and volumes.</summary>
        public static void Reset()
        {
            foreach (GameObject o in scene.ToArray()) Kill(o);
            scene.Clear();
            behaviours.Clear();
            destroys.Clear();
            sceneEnding = false;
            Physics.contacts.Clear();
            Time.now = 0;
            Time.timeScale = 1;
            Input.axes.Clear();
            Input.buttons.Clear();
            RenderSettings.fog = false;
            RenderSettings.fogColor = new Color(0.5f, 0.5f, 0.5f, 1);
            RenderSettings.fogDensity = 0.01f;
            Application.loadedLevel = -1;
            Application.loadedLevelName = null;
            Application.quitRequested = false;
            AudioController.Clear();
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            if (o) destroys.Add((o, Time.now + t));
        }

        static void Kill(Object o)
        {
            if (!o) return;
            o.destroyed = true;
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject g = (GameObject)o;
            foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
            g.transform.parent?.children.Remove(g.transform);
            foreach (Component part in g.components) part.destroyed = true;
        }
    }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float timeScale { get; set; } = 1;
        /// <summary>One frame is 0.02 s times timeScale.</summary>
        public static float deltaTime => 0.02f * timeScale;
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static bool GetButton(string name) => buttons.Contains(name);
        /// <summary>The host's side: what GetAxis answers from now on.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>The host's side: holds a button down, or lets it go.</summary>
        public static void SetButton(string name, bool down)
        {
            if (down) buttons.Add(name);
            else buttons.Remove(name);
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; }
        /// <summary>The stand-in's own: set by Quit for the host to see.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Records the level asked for and ends the scene at the end of the frame.</summary>
        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            loadedLevelName = null;
            Engine.sceneEnding = true;
        }

        public static void LoadLevel(string name)
        {
            loadedLevel = -1;
            loadedLevelName = name;
            Engine.sceneEnding = true;
        }

        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1);
        public static float fogDensity = 0.01f;
    }

    /// <summary>Reads Resources/&lt;name&gt;.prefab beside the assemblies: one line a component, its
    /// type name, then field=value pairs; a Transform line sets position and localScale.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static Object Load(string name)
        {
            if (loaded.TryGetValue(name, out GameObject prefab)) return prefab;
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".prefab");
            if (!File.Exists(path)) return null;
            Engine.loadingPrefab = true;
            try
            {
                prefab = new GameObject(name);
                foreach (string line in File.ReadAllLines(path).Where(l => l.Trim().Length > 0))
                {
                    string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    Component c = words[0] == "Transform" ? prefab.transform : prefab.AddComponent(FindType(words[0]));
                    foreach (string pair in words.Skip(1))
                    {
                        string[] kv = pair.Split('=');
                        var field = c.GetType().GetField(kv[0]);
                        if (field != null) field.SetValue(c, Parse(field.FieldType, kv[1]));
                        else c.GetType().GetProperty(kv[0]).SetValue(c, Parse(typeof(Vector3), kv[1]));
                    }
                }
            }
            finally
            {
                Engine.loadingPrefab = false;
            }
            return loaded[name] = prefab;
        }

        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).First(t => t != null);

        static object Parse(Type type, string value)
        {
            if (type == typeof(bool)) return bool.Parse(value);
            if (type.IsEnum) return Enum.Parse(type, value);
            float[] n = value.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(int)) return int.Parse(value, CultureInfo.InvariantCulture);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            return n[0];
        }
    }
}
