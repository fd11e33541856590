// Stand-in for the Unity engine (UnityEngine): values, engine statics, built-in components, assets, WWW and attributes; nothing is rendered or played.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
        public static bool operator !=(Rect a, Rect b) { return !(a == b); }
        public override bool Equals(object o) { return o is Rect && (Rect)o == this; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode(); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    // What the console's `point` object is: the hit of any ray from the camera.
    public struct RaycastHit
    {
        internal GameObject hitObject;
        public Transform transform { get { return hitObject.transform; } }
        public Collider collider { get { return hitObject.GetComponent<Collider>(); } }
        public Rigidbody rigidbody
        {
            get
            {
                for (Transform t = hitObject.transform; t != null; t = t.parent)
                { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
                return null;
            }
        }
        /// <summary>
        /// The point is the hit object's own position and the distance is always 1, where Unity
        /// gives the point on the collider's surface and the real distance along the ray.
        /// </summary>
        public Vector3 point { get { return hitObject.transform.position; } }
        public float distance { get { return 1; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            // The ray and the distance are ignored, and the result comes from Engine.HitObject
            // alone, where Unity casts the ray against colliders.
            hitInfo = new RaycastHit();
            GameObject g = Engine.HitObject();
            if (g == null) return false;
            hitInfo.hitObject = g;
            return true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 seconds per frame times timeScale, so at timeScale 0.5 it is 0.01; Unity
        /// measures the real time since the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f * Engine.timeScale; } }
        public static float time { get { return (float)Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = Math.Max(0, value); } }
    }

    public static class Screen
    {
        public static int width { get { return Engine.screenWidth; } set { Engine.screenWidth = value; } }
        public static int height { get { return Engine.screenHeight; } set { Engine.screenHeight = value; } }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.mousePosition; } }
        /// <summary>
        /// Only button 0 can report a press; any other button is always false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouseDown; }
    }

    public static class Application
    {
        public static string loadedLevelName { get { return Engine.loadedLevel; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool runInBackground { get; set; }
        public static void LoadLevel(string name) { Engine.RequestLevel(name); }
        public static void OpenURL(string url) { Engine.Print("[url] " + url); }
        public static void Quit() { Engine.Print("[application] quit"); Engine.quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message is float ? ((float)message).ToString("G7") : message is double ? ((double)message).ToString("G15") : message.ToString()); }
        public static void LogError(object message) { Engine.Print("Error: " + (message == null ? "Null" : message.ToString())); }
        public static void LogException(Exception exception) { Engine.LogException(exception); }
    }

    public static class Random
    {
        static int seedValue;
        static System.Random rng = new System.Random();
        public static int seed { get { return seedValue; } set { seedValue = value; rng = new System.Random(value); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned, while Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only; nothing is written to disk, unlike Unity, which keeps the values
        /// between runs.
        /// </summary>
        internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value ?? ""; }
    }

    // Every resource exists: a blank placeholder of the asked type, named as asked (a Texture2D when no type is given).
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        public static Object Load(string path) { return Load(path, typeof(Texture2D)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Unity refuses a load from a constructor: the call fails with this error and gives nothing.
            if (Engine.constructing) { Debug.LogError("UnityException: Load is not allowed to be called from a MonoBehaviour constructor (or instance field initializer), call it in Awake or Start instead."); return null; }
            // Any type other than AudioClip gives a Texture2D, so Load<T> for a type that
            // Texture2D is not ends in null through the as cast, and a path Unity would not find
            // still gives an object.
            Type t = systemTypeInstance == typeof(AudioClip) ? typeof(AudioClip) : typeof(Texture2D);
            string key = t.Name + ":" + path;
            Object o;
            if (!loaded.TryGetValue(key, out o) || o.destroyed)
            {
                o = t == typeof(AudioClip) ? (Object)new AudioClip(path) : new Texture2D(path);
                loaded[key] = o;
            }
            return o;
        }
    }

    public static class Caching
    {
        public static bool CleanCache() { return true; }
    }

    public static class Security
    {
        public static bool PrefetchSocketPolicy(string ip, int atPort) { return true; }
        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) { return true; }
    }

    // OnGUI: GUI.Button answers true in the OnGUI pass after the console's `gui <label>`.
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            if (!Engine.inGui) return false;
            Engine.guiDrawn.Add(text);
            return Engine.guiPresses.Contains(text);
        }
        public static void Label(Rect position, string text) { }
        public static string TextField(Rect position, string text) { return text; }
    }

    public class Texture : Object
    {
        public int width = 2, height = 2;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal Texture2D(string name) { this.name = name; }
    }
    public sealed class AudioClip : Object
    {
        internal AudioClip(string name) { this.name = name; }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat;
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class BoxCollider : Collider { }
    public class Rigidbody : Component { }

    // Camera.main: the first active, enabled Camera on an object tagged or named "MainCamera"; without one, the first active, enabled Camera.
    public class Camera : Behaviour
    {
        public float depth, orthographicSize = 1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject g in Engine.objects)
                {
                    if (g.destroyed || !g.activeInHierarchy) continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c == null || !c.enabled) continue;
                    if (g.tag == "MainCamera" || g.name == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }
        /// <summary>
        /// Gives a ray from the screen point straight along +z, and WorldToScreenPoint returns its
        /// input unchanged; Unity maps between the two spaces through the camera's position and
        /// projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, new Vector3(0, 0, 1)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public void Play() { Played(clip); }
        public void PlayOneShot(AudioClip clip) { Played(clip); }
        void Played(AudioClip c) { Engine.Print("[sound] " + (c == null ? "(no clip)" : c.name) + (volume <= 0 ? " (muted)" : "")); }
    }

    public class Animation : Behaviour
    {
        public bool Play() { Engine.Print("[animation] " + name); return true; }
        public bool Play(string animation) { Engine.Print("[animation] " + animation); return true; }
    }

    // No network. graph.facebook.com answers a profile-picture request with a placeholder url, and that url with a blank texture.
    public class WWW : IDisposable
    {
        public readonly string url;
        public readonly string text = "", error;
        public readonly bool isDone = true;
        readonly Texture2D tex;
        public WWW(string url)
        {
            this.url = url ?? "";
            const string host = "graph.facebook.com/";
            int i = this.url.IndexOf(host, StringComparison.Ordinal);
            if (i >= 0 && this.url.Substring(i + host.Length).StartsWith("placeholder/"))
                tex = new Texture2D(this.url.Substring(this.url.LastIndexOf('/') + 1));
            else if (i >= 0 && this.url.Contains("/picture"))
            {
                string id = this.url.Substring(i + host.Length).Split('/', '?')[0];
                text = "{\"data\":{\"url\":\"https://" + host + "placeholder/" + id + ".png\"}}";
            }
            else error = "no network";
        }
        public Texture2D texture { get { return tex; } }
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
