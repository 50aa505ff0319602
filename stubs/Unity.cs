// Stands in for the Unity engine, which can't be had here: only the members that the game's
// scripts call, plus Engine, the stand-in's own frame loop for the host in example/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        // A destroyed object compares equal to null, as in Unity.
        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class Sprite : Object { }

    public class Transform
    {
        public Vector3 position;
        public Vector3 eulerAngles;
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public Transform transform = new Transform();
        public bool activeSelf { get; private set; } = true;

        // A new object joins the current scene.
        public GameObject() { Engine.objects.Add(this); }

        /// <summary>
        /// In this stub nothing is called here, unlike Unity, which calls Awake as soon as a
        /// component is added to an active object; Start comes later, from Engine.Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// In this stub only the flag changes; Unity also calls OnDisable or OnEnable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public static GameObject Find(string name) {
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Runs the routine at once up to its first yield, then once a frame.
        public void StartCoroutine(IEnumerator routine) {
            var r = new Engine.Routine { owner = this, steps = routine };
            if (r.Step())
                Engine.routines.Add(r);
        }
    }

    /// <summary>
    /// The stand-in's frame loop, for the host: it loads scenes through BuildScene, calls Start,
    /// Update and the click handlers by name, and resumes coroutines.
    /// </summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wake;

            // False once the routine is over.
            public bool Step() {
                if (owner.destroyed)
                    return false;
                if (Time.time < wake)
                    return true;
                bool more;
                try {
                    more = steps.MoveNext();
                } catch (Exception e) {
                    Console.Error.WriteLine(e);
                    return false;
                }
                var wait = steps.Current as WaitForSeconds;
                wake = wait == null ? 0 : Time.time + wait.seconds;
                return more;
            }
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        static string pending;
        public static Action<string> BuildScene;
        public static string Scene;
        public static bool Busy { get { return pending != null || routines.Count > 0; } }

        internal static void Load(string name) { pending = name; }

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o.activeSelf); } }

        public static void Frame() {
            if (pending != null) {
                foreach (var o in objects) {
                    o.destroyed = true;
                    o.components.ForEach(c => c.destroyed = true);
                }
                objects.Clear();
                routines.Clear();
                Scene = pending;
                pending = null;
                BuildScene(Scene);
            }
            // Objects made by a Start are started in the same frame.
            for (int i = 0; i < objects.Count; i++) {
                foreach (var b in Behaviours(objects[i]).Where(b => !b.started)) {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in objects.ToArray().SelectMany(Behaviours))
                Send(b, "Update");
            foreach (var r in routines.ToArray()) {
                if (!r.Step())
                    routines.Remove(r);
            }
            Time.time += Time.deltaTime;
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject o) {
            return o.activeSelf ? o.components.OfType<MonoBehaviour>().ToArray() : new MonoBehaviour[0];
        }

        /// <summary>
        /// Calls the method of that name on each behaviour of the object, public or not; an
        /// exception is logged and play goes on, as in Unity.
        /// </summary>
        public static void Send(GameObject o, string method, params object[] args) {
            foreach (var b in Behaviours(o))
                Send(b, method, args);
        }

        static void Send(MonoBehaviour b, string method, params object[] args) {
            var m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try {
                if (m != null && m.GetParameters().Length == args.Length)
                    m.Invoke(b, args);
            } catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// This stub uses a fixed step that only Engine.Frame adds to Time.time, whereas Unity
        /// measures each real frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Asin(float v) { return (float)Math.Asin(v); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color gray { get { return new Color(.5f, .5f, .5f, 1); } }

        public static Color Lerp(Color x, Color y, float t) {
            return new Color(Mathf.Lerp(x.r, y.r, t), Mathf.Lerp(x.g, y.g, t), Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t));
        }
    }

    public static class ColorUtility
    {
        // Reads #RRGGBBAA.
        public static bool TryParseHtmlString(string html, out Color color) {
            color = Color.white;
            if (!Regex.IsMatch(html, "^#[0-9A-Fa-f]{8}$"))
                return false;
            Func<int, float> part = i => Convert.ToInt32(html.Substring(1 + 2 * i, 2), 16) / 255f;
            color = new Color(part(0), part(1), part(2), part(3));
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public static class Canvas
    {
        /// <summary>
        /// An empty body in this stub; in Unity this call brings all canvases up to date.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class Camera : Component
    {
        /// <summary>
        /// A plain field in this stub, null unless set; in Unity, main looks up the camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class BoxCollider2D : Component { }

    public class AudioSource : Component
    {
        public bool isPlaying;
        /// <summary>
        /// In this stub isPlaying never turns false; in Unity it does when the clip ends or Stop is
        /// called.
        /// </summary>
        public void Play() { isPlaying = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the next frame.
        public static void LoadScene(string name) { Engine.Load(name); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class ScrollRect : Component
    {
        float position = 1;
        public float verticalNormalizedPosition {
            get { return position; }
            set { position = Math.Clamp(value, 0f, 1f); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }
        public InputButton button;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Component
    {
        public bool isPlaying;
        float started;
        // Seconds since the start of the clip.
        public double time { get { return isPlaying ? Time.time - started : 0; } }

        public void Play() {
            if (!isPlaying)
                started = Time.time;
            isPlaying = true;
        }

        public void Stop() { isPlaying = false; }
    }
}
