// Stand-in for the Unity engine, not the engine itself: only the members that src/ calls, the frame
// loop and scene list that the example drives, and a plain "renderer" that prints one line for each
// change a player would see (setting the same value again prints nothing).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The player loop: the scenes in build order, the live objects in creation order, and frames.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static int active, pending = -1;
        static string[] names;
        static Action[] builders;
        static bool building;
        public static bool HasQuit;

        public static void Print(string line)
        {
            if (!building) Console.WriteLine(line);
        }

        internal static void Change<T>(ref T field, T value, string line)
        {
            if (Equals(field, value)) return;
            field = value;
            Print(line);
        }

        /// <summary>Starts the player afresh with its scenes, each built by code, and loads scene 0.</summary>
        public static void Start(string[] sceneNames, Action[] sceneBuilders)
        {
            names = sceneNames;
            builders = sceneBuilders;
            Objects.Clear(); doomed.Clear(); PlayerPrefs.values.Clear(); Input.Held.Clear();
            Time.timeScale = 1; AudioListener.pause = false; HasQuit = false;
            pending = 0;
            Settle();
        }

        internal static int SceneIndex(string name)
        {
            int index = Array.IndexOf(names, name);
            return index >= 0 ? index : throw new ArgumentException("no scene named " + name);
        }

        /// <summary>Calls a method by name, private ones too; an exception is printed, as Unity logs it.</summary>
        public static object Send(object target, string method, params object[] args)
        {
            try { return target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(target, args); }
            catch (TargetInvocationException e) { Console.WriteLine("error: " + e.InnerException.Message); return null; }
        }

        /// <summary>
        /// Start for new behaviours, then Update, then Invoke and coroutine timers, for behaviours on
        /// shown objects; destroys and a scene load come at the end.
        /// </summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.unscaledTime += seconds;
            var live = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in live) Send(behaviour, "Update");
            foreach (var behaviour in live) behaviour.Tick();
            Settle();
        }

        /// <summary>Removes destroyed objects, then loads the pending scene: the old scene's objects go,
        /// the new ones are built, and each new behaviour's Awake runs in creation order.</summary>
        public static void Settle()
        {
            Sweep();
            if (pending < 0) return;
            active = pending;
            pending = -1;
            Objects.RemoveAll(o => !o.kept);
            int built = Objects.Count;
            building = true;
            builders[active]();
            building = false;
            Print("scene " + names[active] + " loaded");
            foreach (var behaviour in Objects.Skip(built).SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList())
                Send(behaviour, "Awake");
            Sweep();
        }

        static void Sweep()
        {
            foreach (var obj in doomed.Where(Objects.Contains).ToList())
            {
                Objects.RemoveAll(o => o.Within(obj));
                obj.transform.parent?.children.Remove(obj.transform);
                Print(obj.name + " destroyed");
            }
            doomed.Clear();
        }
    }

    public class GameObject
    {
        public string name;
        internal bool kept;
        bool active = true;
        public readonly Transform transform;
        public readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => Engine.Change(ref active, value, name + (value ? " shown" : " hidden"));

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        internal bool Within(GameObject obj) => this == obj || transform.parent != null && transform.parent.gameObject.Within(obj);
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        Vector3 place;
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => place;
            set => Engine.Change(ref place, value, gameObject.name + " moved to " + value);
        }

        public Transform parent
        {
            get => up;
            // Null throws here and the old parent keeps this transform in its child list, unlike
            // Unity, where null unparents and the child moves from one parent's list to the
            // other's.
            set { up = value; value.children.Add(this); }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set => Engine.Change(ref on, value, $"{gameObject.name}: {GetType().Name} {(value ? "enabled" : "disabled")}");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        // Each running coroutine with the scaled time left before it goes on.
        readonly Dictionary<IEnumerator, float> routines = new Dictionary<IEnumerator, float>();

        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        public void Invoke(string methodName, float time) => Run(After(time, methodName));
        public void StartCoroutine(string methodName, object value) => Run((IEnumerator)Engine.Send(this, methodName, value));

        IEnumerator After(float time, string methodName)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }

        void Run(IEnumerator routine)
        {
            if (routine != null && routine.MoveNext())
                routines[routine] = (routine.Current as WaitForSeconds)?.seconds ?? 0;
        }

        internal void Tick()
        {
            foreach (var routine in routines.Keys.ToList())
                if ((routines[routine] -= Time.deltaTime) <= 0)
                {
                    routines.Remove(routine);
                    Run(routine);
                }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public record struct Vector3(float x, float y, float z)
    {
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public class Sprite
    {
        public string name;
        public override string ToString() => name;
    }

    public class ExecuteInEditMode : Attribute { }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => Held.Contains(key);
    }

    public static class Time
    {
        /// <summary>
        /// Plain writable fields here; in Unity these are properties and deltaTime and unscaledTime
        /// are read-only.
        /// </summary>
        public static float deltaTime, timeScale = 1, unscaledTime;
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class Application
    {
        /// <summary>
        /// A fixed writable field here, while Unity's identifier is a read-only property taken from
        /// the build settings.
        /// </summary>
        public static string identifier = "com.example.shooter";
        /// <summary>
        /// Only prints the URL, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("open " + url);

        /// <summary>
        /// Only prints and sets HasQuit, which ends the example's read loop; Unity's Quit shuts the
        /// player down.
        /// </summary>
        public static void Quit()
        {
            Engine.Print("quit");
            Engine.HasQuit = true;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A plain Component here with no enabled flag, while Unity's Text derives from MonoBehaviour.
    /// </summary>
    public class Text : Component
    {
        string shown;
        public string text
        {
            get => shown;
            set => Engine.Change(ref shown, value, gameObject.name + ": " + value);
        }
    }

    public class Image : Component
    {
        Sprite sprite;
        public Sprite overrideSprite
        {
            get => sprite;
            set => Engine.Change(ref sprite, value, gameObject.name + " shows " + value);
        }
    }

    /// <summary>
    /// Empty here; Unity's Button also has onClick, whose role Game.Tap plays by calling methods by
    /// name.
    /// </summary>
    public class Button : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
        public static void LoadScene(string sceneName) => LoadScene(Engine.SceneIndex(sceneName));
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.active };
    }
}
