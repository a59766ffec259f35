// Stand-in for the Unity engine, which does not run here: only the members that the game's scripts,
// the example host and the tests use. No physics and no rendering: a wheel's rpm and a body's
// velocity are what the host sets. Engine.Frame runs one frame of the engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        // A destroyed object tests false, as a missing one does.
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        public static void Destroy(Object o)
        {
            if (!o) return;
            o.destroyed = true;
            if (o is Component c) c.gameObject.components.Remove(c);
            if (o is GameObject g)
            {
                GameObject.all.Remove(g);
                g.components.ForEach(x => x.destroyed = true);
            }
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string name;
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public Animation animation => GetComponent<Animation>();
        public void SetActive(bool value) { activeSelf = value; }
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeSelf && g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.activeSelf && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(IEnumerator routine) { Engine.Resume(this, routine); }
    }

    public class Transform : Component { public Vector3 position, localPosition; }
    public class Rigidbody : Component { public Vector3 centerOfMass, velocity; public float drag; }
    public class Camera : Component { }
    public class Sprite : Object { }
    public class TextAsset : Object { public string text; }
    public class AnimationClip : Object { public float length; }

    public class Animation : Component
    {
        public AnimationClip clip;
        // The last clip that Play was given, for the host to show.
        public string played;
        public void Play(string name) { played = name; }
    }

    public struct WheelFrictionCurve { public float stiffness; }

    public class WheelCollider : Component
    {
        public float steerAngle, motorTorque, brakeTorque, rpm;
        public WheelFrictionCurve sidewaysFriction;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float k = d.magnitude;
            if (k <= maxDistanceDelta) return target;
            k = maxDistanceDelta / k;
            return new Vector3(current.x + d.x * k, current.y + d.y * k, current.z + d.z * k);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        internal static double clock;
        public static float timeScale = 1;
        public static float deltaTime;
        public static float timeSinceLevelLoad => (float)clock;
    }

    public static class Screen { public static int sleepTimeout; }
    public static class AudioListener { public static bool pause; }

    public static class Application
    {
        // The build settings' scene list, which the host fills: a scene's build index is its place here.
        public static List<string> levels = new List<string>();
        public static int loadedLevel;
        public static string loadedLevelName;

        public static void LoadLevel(string name)
        {
            if (!levels.Contains(name)) levels.Add(name);
            LoadLevel(levels.IndexOf(name));
        }

        // Ends the scene (its objects destroyed) and restarts the level clock; the host builds the new one.
        public static void LoadLevel(int index)
        {
            GameObject.all.ToList().ForEach(Object.Destroy);
            Time.clock = 0;
            loadedLevel = index;
            loadedLevelName = levels.ElementAtOrDefault(index);
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Resources
    {
        // A text resource: the file Resources/path.* beside the program, or null when there is none.
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset { text = File.ReadAllText(file) };
        }
    }

    // Stand-in for the game service: a console line per score or achievement, and the callback answered.
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("game service: score " + score + " reported to " + board);
            callback(true);
        }

        public static void ReportProgress(string achievement, double progress, Action<bool> callback)
        {
            Console.WriteLine("game service: achievement " + achievement + " at " + progress + "%");
            callback(true);
        }
    }

    // The engine's loop, which Unity runs and the host drives here: each call of Frame is one frame.
    public static class Engine
    {
        static List<(MonoBehaviour owner, IEnumerator routine, double at)> waiting = new List<(MonoBehaviour, IEnumerator, double)>();

        // Runs a coroutine to its next yield, then waits its WaitForSeconds in scaled time (none: a frame).
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                waiting.Add((owner, routine, Time.clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        public static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.clock += Time.deltaTime;
            List<MonoBehaviour> live = GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Awake");
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in live)
                if (b && b.gameObject.activeSelf) Call(b, "Update");
            // A zero wait resumes on the next frame, even while time stands still.
            var due = waiting.Where(w => !w.owner || w.at <= Time.clock).ToList();
            waiting.RemoveAll(due.Contains);
            foreach (var w in due)
                if (w.owner) Resume(w.owner, w.routine);
        }

        static void Call(MonoBehaviour b, string message) => b.GetType().GetMethod(message, Type.EmptyTypes)?.Invoke(b, null);
    }
}

namespace UnityEngine.UI
{
    public class Image : Component { public Sprite sprite; }
    public class Text : Component { public string text; }
    public class Selectable : Component { public bool interactable = true; }
    public class Button : Selectable { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position, pressPosition; }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
