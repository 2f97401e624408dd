// Stand-in for the Unity engine: objects, behaviours, a frame loop for the host, key input and
// IMGUI controls that draw nothing.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// This is only a null check, whereas in Unity a destroyed object also converts to false.
        /// </summary>
        public static implicit operator bool(Object obj) => obj != null;

        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> All = new();
        internal readonly List<Component> Components = new();

        public GameObject(string name)
        {
            this.name = name;
            All.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => All.LastOrDefault(o => o.activeSelf && o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            Components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component
    {
        private static double now;
        private bool started;
        private IEnumerator routine;
        private double wake;

        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(this, null);

        // One routine a behaviour is all the plugin starts.
        public void StartCoroutine(IEnumerator routine)
        {
            // A second call replaces the running routine, unlike Unity, where each StartCoroutine
            // runs alongside the others.
            this.routine = routine.MoveNext() ? routine : null;
            wake = now + ((routine.Current as WaitForSeconds)?.Seconds ?? 0);
        }

        // The host runs the engine with this, in frames of a quarter second.
        public static void RunFrames(float seconds)
        {
            for (double end = now + seconds; now < end; now += 0.25)
            {
                foreach (MonoBehaviour behaviour in GameObject.All.Where(o => o.activeSelf).SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList())
                {
                    if (!behaviour.started) behaviour.Call("Start");
                    behaviour.started = true;
                    behaviour.Call("Update");
                    if (behaviour.routine != null && behaviour.wake <= now) behaviour.StartCoroutine(behaviour.routine);
                    behaviour.Call("OnGUI");
                }
                Input.pressed = KeyCode.None;
                (GUILayout.Drawn, GUILayout.drawing, GUI.changed) = (GUILayout.drawing, new(), false);
            }
        }
    }

    public class WaitForSeconds(float seconds)
    {
        internal readonly float Seconds = seconds;
    }

    public enum KeyCode { None, F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12 }

    public static class Input
    {
        // Set by the host: the key is down in the next frame.
        public static KeyCode pressed;

        public static bool GetKeyDown(KeyCode key) => key == pressed;
    }

    public static class GUI
    {
        public static bool changed;
    }

    // Keeps the last frame's controls; a value set at a control's place is its next one.
    public static class GUILayout
    {
        public static List<(string text, object value)> Drawn = new();
        public static readonly Dictionary<int, object> Next = new();
        internal static List<(string text, object value)> drawing = new();

        private static T Control<T>(string text, T value)
        {
            if (Next.Remove(drawing.Count, out object given)) (value, GUI.changed) = ((T)Convert.ChangeType(given, typeof(T)), true);
            drawing.Add((text, value));
            return value;
        }

        public static void Label(string text) => Control(text, "");

        public static bool Toggle(bool value, string text) => Control(text, value);

        /// <summary>
        /// The two bounds are ignored in this stub, so a value given through Next comes back
        /// unclamped, unlike Unity, whose slider stays between its ends.
        /// </summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue) => Control("", value);

        public static string TextField(string text) => Control("", text);
    }
}
