// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.SceneManagement): a frame loop, a scene of objects, the math and the components that
// the game's scripts use, so they run without Unity. Engine, Resources.Add and Collision's
// constructor are the host's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's frame loop, scene builders (index = build index) and keys pressed for the next frame.</summary>
    public static class Engine
    {
        public static readonly List<Action> scenes = new();
        public static readonly HashSet<KeyCode> keys = new();
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Action> network = new();
        internal static readonly List<Routine> routines = new();
        static readonly HashSet<MonoBehaviour> awoken = new(), started = new();
        internal static int load = -1, frame;

        public static void Frame(float deltaTime = 0.02f)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            if (load >= 0)
            {
                objects.Clear();
                routines.Clear();
                var i = load;
                load = -1;
                scenes[i]();
            }
            var calls = network.ToArray();
            network.Clear();
            foreach (var call in calls) call();
            var live = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var b in live) if (b.gameObject.activeInHierarchy && awoken.Add(b)) b.Call("Awake");
            foreach (var b in live) if (b.isActiveAndEnabled && started.Add(b)) b.Call("Start");
            // FixedUpdate runs once per frame with the frame's deltaTime here, while Unity runs it
            // on its own fixed timestep, zero or more times a frame.
            foreach (var m in new[] { "FixedUpdate", "Update" })
                foreach (var b in live) if (b.isActiveAndEnabled) b.Call(m);
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && r.frame < frame && r.wake <= Time.time) r.Step();
            keys.Clear();
        }

        // Coroutines end when their object leaves the scene or is deactivated.
        internal static void Stop() => routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public float wake;
        public int frame;

        public void Step()
        {
            frame = Engine.frame;
            // Any yielded value other than WaitForSeconds resumes on the next frame; Unity waits
            // for a yielded nested enumerator to finish.
            if (steps.MoveNext()) wake = Time.time + (steps.Current is WaitForSeconds w ? w.seconds : 0);
            else Engine.routines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Object
    {
        public string name;

        internal virtual Object Copy() => (Object)MemberwiseClone();

        /// <summary>
        /// A component passed here is copied alone, member by member, while Unity clones its whole
        /// GameObject and returns the copy's component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Copy();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Only GameObjects are accepted, and they leave the scene at once without OnDestroy;
            // Unity also destroys components, delays removal to the end of the frame and calls
            // OnDestroy.
            var g = (GameObject)obj;
            g.transform.parent = null;
            foreach (var o in g.Tree()) Engine.objects.Remove(o);
            Engine.Stop();
        }

        public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is taken as a tag, while Unity throws when a tag not defined in the project
        /// is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        internal readonly List<Component> components = new();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy =>
            activeSelf && Engine.objects.Contains(this) && (transform.parent?.gameObject.activeInHierarchy ?? true);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Stop();
        }

        /// <summary>
        /// The new script's Awake waits for the next Engine.Frame, while Unity calls it inside
        /// AddComponent, as it does inside Instantiate, when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Components on inactive objects are returned too, while Unity's default skips them.
        /// </summary>
        public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Calls the named method on every script of this object: how the host delivers physics, clicks and gizmos.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Having no receiver is not an error here, while Unity's default SendMessage logs one.
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(methodName, value);
        }

        /// <summary>A name, or a path such as "Canvas/YouWin" from a root; active objects only.</summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.activeInHierarchy && (name.Contains('/') ? g.transform.path : g.name) == name);

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

        // Copies the tree, then points the copies' fields that referred inside the original at the copy.
        internal override Object Copy()
        {
            var map = new Dictionary<object, object>();
            var copy = CopyTree(map, null);
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is { } v && map.TryGetValue(v, out var mapped)) f.SetValue(c, mapped);
            return copy;
        }

        GameObject CopyTree(Dictionary<object, object> map, Transform parent)
        {
            var g = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            g.transform.parent = parent;
            g.transform.localPosition = transform.localPosition;
            g.transform.rotation = transform.rotation;
            map[this] = g;
            map[transform] = g.transform;
            foreach (var c in components.Skip(1))
            {
                var n = (Component)c.Copy();
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var t in transform.children) t.gameObject.CopyTree(map, g.transform);
            return g;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield now; the frame loop resumes it when its wait is over.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { owner = this, steps = routine };
            Engine.routines.Add(r);
            r.Step();
        }

        internal void Call(string method, object arg = null)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var p = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
            }
        }

        public Vector3 position
        {
            // Only the parent's position is added, ignoring its rotation and scale, and rotation
            // stays in world space; Unity composes the full parent transform.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);

        internal string path => parent == null ? gameObject.name : parent.path + "/" + gameObject.name;
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 forward => new(0, 0, 1);
        public static Vector3 right => new(1, 0, 0);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    /// <summary>A rotation, kept as the directions it turns the right, up and forward axes to.</summary>
    public struct Quaternion
    {
        Vector3 x, y, z;

        public static Quaternion identity => new() { x = Vector3.right, y = Vector3.up, z = Vector3.forward };

        public static Vector3 operator *(Quaternion q, Vector3 v) => q.x * v.x + q.y * v.y + q.z * v.z;

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            var z = forward.normalized;
            var x = Vector3.Cross(upwards, z).normalized;
            return new() { x = x, y = Vector3.Cross(z, x), z = z };
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            // Rodrigues' rotation about the axis normal to both directions.
            Vector3 a = fromDirection.normalized, b = toDirection.normalized, k = Vector3.Cross(a, b);
            float sin = k.magnitude, cos = Vector3.Dot(a, b);
            k = sin > 1e-6f ? k / sin : Vector3.Cross(a, MathF.Abs(a.x) < 0.9f ? Vector3.right : Vector3.up).normalized;
            Vector3 Turn(Vector3 v) => v * cos + Vector3.Cross(k, v) * sin + k * (Vector3.Dot(k, v) * (1 - cos));
            return new() { x = Turn(Vector3.right), y = Turn(Vector3.up), z = Turn(Vector3.forward) };
        }
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Round(float f) => MathF.Round(f);
        public static float Sin(float f) => MathF.Sin(f);
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Time { public static float deltaTime, time; }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message, Object context = null) => Console.WriteLine("Warning: " + message);
    }

    /// <summary>The editor's gizmo renderer: prints what it draws.</summary>
    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) => Console.WriteLine($"Gizmos.DrawSphere {center} radius {radius}");
    }

    public enum KeyCode { Escape = 27 }

    public static class Input { public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key); }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new();

        public static Object Load(string path) => assets.GetValueOrDefault(path);

        /// <summary>Registers an asset; a GameObject leaves the scene and becomes a prefab.</summary>
        public static void Add(string path, Object asset)
        {
            if (asset is GameObject g) Object.Destroy(g);
            assets[path] = asset;
        }
    }

    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }
    public class ColorUsageAttribute : Attribute { public ColorUsageAttribute(bool showAlpha, bool hdr) { } }

    public struct LayerMask { public int value; }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new();
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.GetValueOrDefault(name);
        internal override Object Copy() => new Material { name = name, colors = new(colors) };
    }

    /// <summary>
    /// material is a plain shared field, while Unity's Renderer.material getter first makes an
    /// instance copy for this renderer.
    /// </summary>
    public class MeshRenderer : Behaviour { public Material material; }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        /// <summary>
        /// velocity is never applied and there is no gravity or collision, while Unity's physics
        /// moves the body by it.
        /// </summary>
        public Vector3 velocity;
        public float mass = 1;
        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    /// <summary>
    /// This collider detects no contacts; triggers and collisions arrive only through SendMessage
    /// from the host, where Unity's physics sends them.
    /// </summary>
    public class Collider : Component { }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;

        public Collision(GameObject other, params Vector3[] points)
        {
            gameObject = other;
            contacts = points.Select(p => new ContactPoint { point = p }).ToArray();
        }
    }

    public class AudioClip : Object { public float length; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// playOnAwake is not acted on, so nothing plays until Play is called, while Unity starts
        /// the clip when the source awakes.
        /// </summary>
        public bool loop, playOnAwake = true;
        float end;

        public bool isPlaying => Time.time < end || loop && end > 0;
        public void Play() => end = Time.time + clip.length;
        public void PlayOneShot(AudioClip clip) => end = MathF.Max(end, Time.time + clip.length);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }

    public class Slider : Behaviour
    {
        float current;
        public float minValue, maxValue = 1;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public class PointerEventData { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.load = sceneBuildIndex;
    }
}
