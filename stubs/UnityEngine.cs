// Stand-in for the Unity engine (UnityEngine and UnityEngine.SceneManagement), which is not on
// this machine: only the members that the game's scripts and the example call, following Unity's
// rules for them, and a small host part (Host) that plays the engine's own role: it builds and
// loads scenes, steps frames and presses keys.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;
        /// <summary>
        /// Unlike Unity, which delays destruction to the end of the frame and then sends OnDestroy,
        /// this acts at once: a GameObject gets OnDisable for its live components and leaves the
        /// scene, and OnDestroy is never sent; a destroyed component stays in its object's list, so
        /// GetComponent still returns it.
        /// </summary>
        public static void Destroy(Object obj) => Host.Destroy(obj);
    }

    public class Component : Object
    {
        internal bool awoken, live, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled { get => on; set { on = value; if (gameObject != null) Host.Refresh(gameObject); } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.time + time));
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.target == this && i.method == methodName);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { activeSelf = value; Host.Refresh(this); }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null && child.gameObject.activeInHierarchy)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Host.Refresh(this);
            return component;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform up;
        /// <summary>
        /// Position is a plain field that parenting never changes, unlike Unity, where position is
        /// the world position that follows the parent chain; rotation is kept the same way.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = new Quaternion { w = 1 };
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform parent
        {
            get => up;
            set
            {
                if (up != null) up.children.Remove(this); else Host.scene.Remove(gameObject);
                up = value;
                if (up != null) up.children.Add(this); else Host.scene.Add(gameObject);
                Host.Refresh(gameObject);
            }
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        public override string ToString() => string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        // Unity's order: z, then x, then y, in degrees.
        public static Quaternion Euler(float x, float y, float z)
        {
            float f = Mathf.PI / 360f;
            float sx = MathF.Sin(x * f), cx = MathF.Cos(x * f), sy = MathF.Sin(y * f), cy = MathF.Cos(y * f);
            float sz = MathF.Sin(z * f), cz = MathF.Cos(z * f);
            return new Quaternion {
                x = cy * sx * cz + sy * cx * sz, y = sy * cx * cz - cy * sx * sz,
                z = cy * cx * sz - sy * sx * cz, w = cy * cx * cz + sy * sx * sz };
        }
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        // The angles that Euler turns back into this rotation, each in degrees from 0 to 360.
        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Mathf.Clamp(2 * (w * x - y * z), -1f, 1f))),
            Degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
            Degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
        static float Degrees(float radians) => (radians * 180f / Mathf.PI + 360f) % 360f;

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            var q = new Quaternion { x = a.x + (s * b.x - a.x) * t, y = a.y + (s * b.y - a.y) * t,
                z = a.z + (s * b.z - a.z) * t, w = a.w + (s * b.w - a.w) * t };
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion { x = q.x / n, y = q.y / n, z = q.z / n, w = q.w / n };
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
        public override string ToString() => string.Format("RGBA({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", r, g, b, a);
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// Unity returns any float from min to max; this one returns one of 1,000,001 evenly spaced
        /// values, both ends included.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * random.Next(0, 1000001) / 1000000f;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    /// <summary>
    /// Only Q is defined, unlike Unity's full key list, so any other key name fails to parse.
    /// </summary>
    public enum KeyCode { Q }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();
        public static Object[] LoadAll(string path) => folders.TryGetValue(path, out var assets) ? assets.ToArray() : new Object[0];
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class RuntimeAnimatorController : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float pitch = 1f, volume = 1f, spatialBlend;
        public bool isPlaying { get; private set; }
        // What PlayOneShot played, for the host's screen to tell what was heard.
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        /// <summary>
        /// The controller is only stored: unlike Unity, no state machine runs, so parameters never
        /// change the state, which changes only through Play, and at once.
        /// </summary>
        public RuntimeAnimatorController runtimeAnimatorController;
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
    }

    public class SkinnedMeshRenderer : Component
    {
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out var w) ? w : 0f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren = true) => isPlaying = true;
        public void Stop(bool withChildren = true) => isPlaying = false;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    /// <summary>
    /// The engine's part: scene builders by index, the frame loop with its lifecycle calls, keys,
    /// the assets filed for Resources, PlayerPrefs kept in a file, and the count of exceptions
    /// that script callbacks threw (printed to the console as Unity does, the frame going on).
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static float time;
        internal static int next = -1;
        static bool loading;
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static int Exceptions;

        public static void AddScene(int index, Action build) => builders[index] = build;
        public static void FileAsset(string path, Object asset)
        {
            if (!Resources.folders.ContainsKey(path)) Resources.folders[path] = new List<Object>();
            Resources.folders[path].Add(asset);
        }
        public static void Press(KeyCode key) => pressed.Add(key);

        /// <summary>Destroys the loaded scene, builds scene index, then wakes its objects.</summary>
        public static void LoadScene(int index)
        {
            foreach (GameObject root in scene.ToArray()) Destroy(root);
            invokes.Clear();
            Time.timeSinceLevelLoad = 0;
            loading = true;
            try { builders[index](); } finally { loading = false; }
            foreach (GameObject root in scene.ToArray()) Refresh(root);
        }

        /// <summary>One frame: Start where due, Update, due Invokes, then a requested scene load.</summary>
        public static void Step(float deltaTime)
        {
            Input.down.UnionWith(pressed);
            pressed.Clear();
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Time.timeSinceLevelLoad += deltaTime;
            var live = new List<Component>();
            foreach (GameObject root in scene.ToArray()) Collect(root, live);
            foreach (Component c in live)
                if (c.live && !c.started) { c.started = true; Callback(c, "Start"); }
            foreach (Component c in live)
                if (c.live && c.started) Callback(c, "Update");
            foreach (var call in invokes.Where(i => i.due <= time).OrderBy(i => i.due).ToList())
                if (invokes.Remove(call) && call.target) Callback(call.target, call.method);
            Input.down.Clear();
            if (next >= 0) { int index = next; next = -1; LoadScene(index); }
        }

        public static void LoadPrefs(string file)
        {
            PlayerPrefs.values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (string[] p in File.ReadAllLines(file).Select(l => l.Split('\t')))
                PlayerPrefs.values[p[0]] = p[1] == "int" ? int.Parse(p[2]) : (object)p[2];
        }

        public static void SavePrefs(string file) =>
            File.WriteAllLines(file, PlayerPrefs.values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "string") + "\t" + p.Value));

        static void Collect(GameObject go, List<Component> live)
        {
            if (!go.activeSelf) return;
            live.AddRange(go.components.Where(c => c.live && c is MonoBehaviour));
            foreach (Transform child in go.transform.children.ToArray()) Collect(child.gameObject, live);
        }

        /// <summary>Runs Awake, OnEnable and OnDisable where go's subtree turned on or off.</summary>
        internal static void Refresh(GameObject go)
        {
            if (loading) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken && go.activeInHierarchy) { c.awoken = true; Callback(c, "Awake"); }
                bool on = go.activeInHierarchy && !c.destroyed && (!(c is Behaviour b) || b.enabled);
                if (on != c.live) { c.live = on; Callback(c, on ? "OnEnable" : "OnDisable"); }
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (!(obj is GameObject go)) return;
            Refresh(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
            if (go.transform.up != null) go.transform.up.children.Remove(go.transform); else scene.Remove(go);
        }

        static void Callback(Component c, string method)
        {
            if (!(c is MonoBehaviour)) return;
            try { Send(c, method); }
            catch (Exception e) { Exceptions++; Console.Error.WriteLine(e); }
        }

        /// <summary>Calls target's parameterless method of that name, whatever its access.</summary>
        internal static void Send(object target, string method)
        {
            if (!methods.TryGetValue((target.GetType(), method), out MethodInfo m))
            {
                for (Type t = target.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(target.GetType(), method)] = m;
            }
            try { m?.Invoke(target, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public GameObject[] GetRootGameObjects() => Host.scene.ToArray();
    }

    public static class SceneManager
    {
        // Takes effect at the end of the frame, as in Unity.
        public static void LoadScene(int sceneBuildIndex) => Host.next = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene();
    }
}
