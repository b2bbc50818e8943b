// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SocialPlatforms): plain
// objects with only the members that the game's scripts and the host call, no renderer, sphere
// triggers only, and a player loop that the host (example/) drives in Unity's stead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3();
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public class Object
    {
        public string name;
        /// <summary>
        /// Unity's FindObjectsOfType skips inactive objects by default, but this stub returns
        /// matching components of every registered object, active or not.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.components.OfType<T>().ToArray();
        public static Object FindObjectOfType(Type type) => PlayerLoop.components.FirstOrDefault(type.IsInstanceOfType);
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        bool active = true;
        public Transform transform;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            PlayerLoop.components.Add(component);
            if (component is Transform t) transform = t;
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public void SetActive(bool value) => active = value;
        public bool activeSelf => active;
        public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(o => o.active && o.name == name);
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Unity applies the parent's rotation and scale, but this stub only adds the parent's
        /// world position to localPosition; localScale never enters the sum, so a child at local
        /// (1, 0) under a parent at (2, 3) scaled by 2 is at (3, 3) here.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = world;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Camera : Behaviour
    {
        public static Camera main;
        public float orthographicSize;
        /// <summary>
        /// In Unity, Camera.main is a read-only lookup of an enabled camera tagged MainCamera; here
        /// it is a settable field that the first Camera constructed fills, and it stays until Reset
        /// or an assignment clears it.
        /// </summary>
        public Camera() { main ??= this; }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static float value => (float)random.NextDouble();
        /// <summary>
        /// Unity's float Range includes max, while NextDouble stays below 1, so this stub never
        /// returns max itself.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.magnitude > 1);
                return v;
            }
        }
    }

    /// <summary>Keeps what it was told, for the host and tests: the triggers set and the last start time.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public float normalizedTime;
        public void SetTrigger(string name) => triggers.Add(name);
        /// <summary>
        /// Unity would switch the animator to the given state, but this stub ignores the state hash
        /// and layer and only stores normalizedTime.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) => this.normalizedTime = normalizedTime;
    }

    public class ParticleSystem : Component
    {
        public int maxParticles;
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID, sortingOrder;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    /// <summary>Art is not rebuilt: a sprite is a blank placeholder with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };

        /// <summary>
        /// Unity returns -1 for a layer name that is not defined, but this stub invents one: the
        /// first unknown name gets 1 + 7 = 8, the next 9, and so on, and it gives the same number
        /// each time that name is asked for again.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!layers.TryGetValue(name, out int layer))
            {
                layers[name] = layer = layers.Count + 7;
            }
            return layer;
        }
    }

    /// <summary>A sphere trigger around the object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The host sets the touches for one frame.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public bool isPlaying;
        public AudioClip lastOneShot;
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }

    /// <summary>Hands every call to the active platform.</summary>
    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
    }

    /// <summary>
    /// What Unity does around the scripts: loading the scene calls Awake on every behaviour, then
    /// Start, in the order they were added; a frame calls Update on the behaviours of active objects,
    /// sends OnTriggerEnter to both sides of each pair of colliders that began to overlap, then
    /// clears the touches and runs what a service left for the next frame.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static Action nextFrame;

        public static void Reset()
        {
            objects.Clear();
            components.Clear();
            overlapping.Clear();
            nextFrame = null;
            Camera.main = null;
            Input.touches = new Touch[0];
        }

        public static void Load()
        {
            List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
            behaviours.ForEach(b => Send(b, "Awake"));
            behaviours.ForEach(b => Send(b, "Start"));
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => b.enabled && b.gameObject.activeSelf).ToList())
            {
                Send(b, "Update");
            }

            List<Collider> colliders = components.OfType<Collider>().Where(c => c.gameObject.activeSelf).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius && now.Add((a, b)) && !overlapping.Contains((a, b)))
                    {
                        SendTrigger(a, b);
                        SendTrigger(b, a);
                    }
                }
            }
            overlapping = now;
            Input.touches = new Touch[0];
            Action due = nextFrame;
            nextFrame = null;
            due?.Invoke();
        }

        static void SendTrigger(Collider self, Collider other)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => b.gameObject == self.gameObject).ToList())
            {
                Send(b, "OnTriggerEnter", other);
            }
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                methods[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color;
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
    }
}
