// A stand-in of the Unity engine: only what the game's scripts call, and what a host needs to drive it
// (Engine: the build's scenes, one frame, a held key). No rendering, physics or editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static void Destroy(Object obj)
        {
            // Takes a GameObject out at once and calls no OnDestroy, while Unity waits until the
            // end of the frame and calls it. A component passed here is left alone, where Unity
            // would remove it.
            if (obj is GameObject g) { Engine.Objects.Remove(g); Engine.Sleep(g); }
        }

        public static T FindObjectOfType<T>() where T : Component =>
            Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> comps = new List<Component>();
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && Engine.Objects.Contains(this) && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Engine.Wake(this); else Engine.Sleep(this);
        }

        public T GetComponent<T>() where T : Component => comps.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            comps.Add(c);
            return c;
        }

        public void SendMessage(string methodName, object value)
        {
            if (activeInHierarchy)
                foreach (var m in comps.OfType<MonoBehaviour>().ToList()) Engine.Call(m, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 position;

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public Transform FindChild(string name) => children.Find(c => c.gameObject.name == name);
        /// <summary>
        /// Adds the vector in world axes; Unity's Translate defaults to the object's local space,
        /// so its rotation would turn the move.
        /// </summary>
        public void Translate(Vector3 translation) => position = position + translation;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledNow, started;

        public void StartCoroutine(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, Engine.AnyMember);
            Engine.Start(this, (IEnumerator)method.Invoke(this, value == null ? null : new[] { value }));
        }
    }

    public class Collider : Component { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation
    {
        public float progress;
        internal int sceneIndex;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
    }

    public enum KeyCode { Return }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.Held.Contains(key) && !Engine.HeldBefore.Contains(key);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only for the process's life, where Unity's PlayerPrefs persist between
        /// runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
        /// <summary>
        /// Only raises Quitting for the host, where Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => Engine.Quitting = true;
    }

    /// <summary>The host's side: the build's scenes, the running scene's objects, frames, coroutines and held keys.</summary>
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator steps; public int frame; public double until; }

        public const float FrameSeconds = 0.05f;
        internal const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>(), HeldBefore = new HashSet<KeyCode>();
        public static int SceneIndex;
        public static double Now;
        public static bool Quitting;
        internal static AsyncOperation pending;
        static readonly List<Routine> routines = new List<Routine>();
        static int frames;

        /// <summary>Destroys the old scene's objects, builds the new one's, then runs Awake and OnEnable.</summary>
        public static void Load(int index)
        {
            routines.Clear();
            Objects.Clear();
            pending = null;
            SceneIndex = index;
            Scenes[index].build();
            foreach (var g in Objects.ToList()) if (g.transform.parent == null) Wake(g);
        }

        public static List<MonoBehaviour> Behaviours() =>
            Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();

        public static void Frame()
        {
            frames++;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            Now += Time.deltaTime;
            // Each frame adds 0.3 to a pending load, and the scene switches once it reaches 0.9:
            // at the end of the third frame, or of the first after LoadScene sets 1. In Unity,
            // progress follows the real loading.
            if (pending != null) pending.progress += 0.3f;
            foreach (var m in Behaviours())
            {
                if (!m.gameObject.activeInHierarchy) continue;
                if (!m.started) { m.started = true; Call(m, "Start"); }
                Call(m, "Update");
            }
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && frames > r.frame && Now >= r.until - 1e-4) Step(r);
            HeldBefore.Clear();
            HeldBefore.UnionWith(Held);
            Held.Clear();
            if (pending != null && pending.progress >= 0.9f) Load(pending.sceneIndex);
        }

        internal static void Call(MonoBehaviour m, string name, params object[] args) =>
            m.GetType().GetMethod(name, AnyMember)?.Invoke(m, args.Length == 0 ? null : args);

        internal static void Start(MonoBehaviour owner, IEnumerator steps)
        {
            var r = new Routine { owner = owner, steps = steps };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (!r.steps.MoveNext()) { routines.Remove(r); return; }
            r.frame = frames;
            r.until = r.steps.Current is WaitForSeconds w ? Now + w.seconds : 0;
        }

        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToList())
            {
                if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
                if (!m.enabledNow) { m.enabledNow = true; Call(m, "OnEnable"); }
            }
            foreach (Transform child in g.transform) Wake(child.gameObject);
        }

        internal static void Sleep(GameObject g)
        {
            // Clears the enabled flag without calling OnDisable, which Unity calls on
            // deactivation.
            foreach (var m in g.comps.OfType<MonoBehaviour>()) m.enabledNow = false;
            foreach (Transform child in g.transform) Sleep(child.gameObject);
            routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() =>
            new Scene { buildIndex = Engine.SceneIndex, name = Engine.Scenes[Engine.SceneIndex].name };

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName).progress = 1;

        public static AsyncOperation LoadSceneAsync(string sceneName) =>
            LoadSceneAsync(Engine.Scenes.FindIndex(s => s.name == sceneName));

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            Engine.pending = new AsyncOperation { sceneIndex = sceneBuildIndex };
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount;
    }
}
