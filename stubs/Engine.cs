// Stand-in for the Unity engine: its objects and components, the frame loop with coroutines,
// input, time, UI, scene loading and the browser, with only the members that the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static T FindObjectOfType<T>() => GameObject.all.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        // The objects of the loaded scene.
        internal static readonly List<GameObject> all = new List<GameObject>();
        readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject()
        {
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        // Awake runs at once, as when a scene loads.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            component.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal IEnumerable<MonoBehaviour> scripts => components.OfType<MonoBehaviour>();
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal void Call(string message) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = new Quaternion(System.Numerics.Quaternion.Identity);

        public void Rotate(Vector3 eulers) => rotation.value *= Quaternion.Euler(eulers);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public void StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            if (coroutine.Advance()) coroutines.Add(coroutine);
        }
    }

    class Coroutine
    {
        readonly IEnumerator routine;
        int frame;
        float until;

        internal Coroutine(IEnumerator routine) => this.routine = routine;

        // Runs to the next yield; false once the routine has ended.
        internal bool Advance()
        {
            if (!routine.MoveNext()) return false;
            frame = Engine.frame;
            until = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
            return true;
        }

        internal bool due => Engine.frame > frame && Time.time >= until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // The host drives the loop: one call a frame, with the key pressed in that frame.
    public static class Engine
    {
        internal static int frame;

        static List<MonoBehaviour> scripts => GameObject.all.SelectMany(g => g.scripts).ToList();
        public static bool Busy => scripts.Any(s => s.coroutines.Count > 0);

        public static void Frame(KeyCode? pressed = null)
        {
            frame++;
            Time.time += Time.deltaTime;
            Input.pressed = pressed;
            List<MonoBehaviour> live = scripts.Where(s => s.enabled && s.gameObject.activeSelf).ToList();
            foreach (MonoBehaviour script in live.Where(s => !s.started))
            {
                script.started = true;
                script.Call("Start");
            }
            foreach (MonoBehaviour script in live) script.Call("Update");
            foreach (MonoBehaviour script in scripts)
                foreach (Coroutine coroutine in script.coroutines.Where(c => c.due).ToList())
                    if (!coroutine.Advance()) script.coroutines.Remove(coroutine);
        }
    }

    public static class Time
    {
        internal static float time;
        public static float deltaTime => 1f / 60f;
    }

    public enum KeyCode { Space = 32 }

    public static class Input
    {
        internal static KeyCode? pressed;
        public static bool GetKeyDown(KeyCode key) => pressed == key;
    }

    // No clips exist, so the animator only keeps its speed.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    public class Camera : Behaviour { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Screen
    {
        // The console keeps its size.
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class Application
    {
        // Stands in for the browser.
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }
}

namespace UnityEngine.UI
{
    public class Button : Component { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The build's scenes: the host adds a builder for each.
        public static readonly List<Action> buildScenes = new List<Action>();
        static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        // Drops every object of the old scene, their coroutines with them, and builds the scene anew.
        public static void LoadScene(int buildIndex)
        {
            GameObject.all.Clear();
            active = buildIndex;
            buildScenes[buildIndex]();
        }
    }
}

namespace TMPro
{
    // Stands in for the text renderer: each non-empty text is written to the console.
    public class TMP_Text : UnityEngine.Component
    {
        string value;
        public UnityEngine.Color color;

        public string text
        {
            get => value;
            set
            {
                this.value = value;
                if (!string.IsNullOrEmpty(value)) Console.WriteLine(value);
            }
        }
    }
}
