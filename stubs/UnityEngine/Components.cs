// Stand-in for Unity's built-in components and services (UnityEngine, UnityEngine.Rendering):
// time, input, camera, sprites, 2D physics, particles, animator, resources, JSON and logging.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only; in Unity it is settable, with 0.02 as its default.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait screen of 1080 by 1920 pixels, where Unity reports the real window
        /// size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    /// <summary>
    /// Unity's LogType also has Assert and Warning, so the numbers behind Log and Exception differ
    /// from Unity's.
    /// </summary>
    public enum LogType { Error, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static int targetFrameRate { get; set; } = -1;

        internal static void Log(string message, LogType type)
        {
            // Every message also goes to standard error, and the stack trace handed on is always
            // empty, unlike Unity's.
            Console.Error.WriteLine(message);
            logMessageReceived?.Invoke(message, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), LogType.Log);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogError(object message) => Application.Log(message?.ToString(), LogType.Error);
        public static void LogException(Exception e) => Application.Log(e.ToString(), LogType.Exception);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>An orthographic camera looking down the Z axis.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first enabled camera on any live object; Unity's Camera.main is the enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Player.LiveObjects().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) / UnitsPerPixel, Screen.height / 2f + (p.y - c.y) / UnitsPerPixel, p.z - c.z);
        }

        internal bool Sees(Vector3 center, Vector3 halfSize)
        {
            Vector3 low = WorldToScreenPoint(center - halfSize), high = WorldToScreenPoint(center + halfSize);
            return high.x >= 0 && low.x <= Screen.width && high.y >= 0 && low.y <= Screen.height;
        }
    }

    public class Sprite : Object { }

    /// <summary>Draws a one-unit square sprite scaled by its transform.</summary>
    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public bool isVisible
        {
            get
            {
                var cam = Camera.main;
                Vector3 s = transform.lossyScale;
                return enabled && gameObject.activeInHierarchy && cam != null
                    && cam.Sees(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0) / 2f);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal bool Contains(Vector2 point)
        {
            Vector3 c = transform.position, s = transform.lossyScale;
            return Math.Abs(point.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(point.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>The collider under the point, the one nearest the camera first.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = Player.LiveComponents().OfType<BoxCollider2D>()
                .Where(c => c.enabled && c.Contains(origin)).Reverse()
                .OrderBy(c => c.transform.position.z).FirstOrDefault()
        };
    }

    public static class Physics
    {
        public static Vector3 gravity => new Vector3(0, -9.81f, 0);
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>A unit-mass body: a dynamic one falls with its gravity scale and turns by torque.</summary>
    public class Rigidbody2D : Behaviour
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
        Vector2 velocity, force;
        float angularVelocity;
        float torque;

        public void AddTorque(float t) => torque += t;
        public void AddRelativeForce(Vector2 f) => force += (Vector2)(transform.rotation * (Vector3)f);

        internal void Step(float dt)
        {
            if (bodyType != RigidbodyType2D.Dynamic || !enabled) { force = Vector2.zero; torque = 0; return; }
            velocity += ((Vector2)Physics.gravity * gravityScale + force) * dt;
            // A unit square of unit mass has a moment of inertia of 1/6.
            angularVelocity += torque * 6f * dt * Mathf.Rad2Deg;
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * dt);
            transform.Rotate(new Vector3(0, 0, angularVelocity * dt), Space.World);
        }
    }

    /// <summary>Plays on enable and is alive for its duration, or until stopped.</summary>
    public class ParticleSystem : MonoBehaviour
    {
        public float duration = 1f;
        float startedAt;
        bool stopped;

        void OnEnable()
        {
            startedAt = Time.time;
            stopped = false;
        }

        public bool IsAlive(bool withChildren = true) =>
            gameObject.GetComponentsInChildren<ParticleSystem>().Any(p => (p == this || withChildren) && p.Playing);

        bool Playing => !stopped && gameObject.activeInHierarchy && Time.time - startedAt < duration;

        /// <summary>
        /// A stopped system stops being alive at once; in Unity, emitted particles live out their
        /// lifetime, so IsAlive stays true a while.
        /// </summary>
        public void Stop(bool withChildren = true)
        {
            foreach (var p in gameObject.GetComponentsInChildren<ParticleSystem>())
                if (p == this || withChildren) p.stopped = true;
        }
    }

    public class Animator : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();
        public string lastTrigger { get; private set; }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>The game's Resources folder: RESOURCES_PATH, else Resources beside the program.</summary>
        static readonly string root = Environment.GetEnvironmentVariable("RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            string file = Path.Combine(root, path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public static class JsonUtility
    {
        sealed class PublicFields : DefaultContractResolver
        {
            /// <summary>
            /// Only public instance fields; Unity's JsonUtility also writes private fields marked
            /// SerializeField.
            /// </summary>
            protected override System.Collections.Generic.List<System.Reflection.MemberInfo> GetSerializableMembers(Type t) =>
                t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).Cast<System.Reflection.MemberInfo>().ToList();

            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var contract = base.CreateObjectContract(t);
                contract.DefaultCreator = () => Player.New(t);
                return contract;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new PublicFields() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json)
        {
            var obj = (T)Player.New(typeof(T));
            JsonConvert.PopulateObject(json, obj, settings);
            Player.FillSerializedNulls(obj);
            return obj;
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }
}
