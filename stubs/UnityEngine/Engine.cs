// Plain stand-in for the Unity engine: clock, log, application paths, PlayerPrefs, Resources, WWW,
// audio, camera, and input and screen that a host without a device gives (no keys; a mouse the host moves).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// The clock moves only when Advance runs, by captureDeltaTime times timeScale (0.02 s by
    /// default); Unity follows real time unless captureDeltaTime is set and keeps fixedDeltaTime
    /// separate, while setting fixedDeltaTime here changes the frame length.
    /// </summary>
    public static class Time
    {
        /// <summary>The simulated length of one frame, in seconds.</summary>
        public static float captureDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get { return captureDeltaTime; } set { captureDeltaTime = value; } }
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance()
        {
            frameCount++;
            deltaTime = captureDeltaTime * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
    }

    public enum RuntimePlatform { LinuxPlayer = 13, Android = 11, IPhonePlayer = 8 }

    public static class Application
    {
        /// <summary>The game's data folder: UNITY_STREAMING_ASSETS, else StreamingAssets beside the program.</summary>
        public static string streamingAssetsPath = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS")
            ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        static string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");

        /// <summary>The writable save folder: UNITY_PERSISTENT_DATA, else a folder in the user's data; settable.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = persistent ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                Directory.CreateDirectory(p);
                return p;
            }
            set { persistent = value; }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate = -1;
        public static bool isQuitting { get; private set; }
        /// <summary>The scene asked for last; scenes are not part of the stand-in, so a host opens it.</summary>
        public static string loadedLevelName { get; private set; }
        public static void LoadLevel(string name) { loadedLevelName = name; Debug.Log("LoadLevel " + name); }
        public static void Quit() { isQuitting = true; }
    }

    /// <summary>Preferences kept in a file, prefs.txt, under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string File() { return Path.Combine(Application.persistentDataPath, "prefs.txt"); }
        static Dictionary<string, string> Read()
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            if (System.IO.File.Exists(File()))
                foreach (string line in System.IO.File.ReadAllLines(File()))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) d[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                }
            return d;
        }
        static void Write(Dictionary<string, string> d)
        {
            System.IO.File.WriteAllLines(File(), d.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
        public static void SetString(string key, string value) { var d = Read(); d[key] = value; Write(d); }
        public static string GetString(string key, string defaultValue = "") { return Read().TryGetValue(key, out string v) ? v : defaultValue; }
        /// <summary>
        /// Does nothing because SetString already rewrites prefs.txt; in Unity, Save is what writes
        /// changed prefs to disk.
        /// </summary>
        public static void Save() { }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }
    public class AsyncOperation : YieldInstruction { public bool isDone { get { return true; } } }
    public class AudioClip : Object { public float length; }
    public class Texture : Object { public int width, height; }

    /// <summary>
    /// Assets by name. A host registers the ones it has (its scene objects); anything else gives a
    /// blank placeholder of the asked type, as art and sound are not part of the stand-in.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>Registers an asset; a GameObject becomes a prefab, out of the scene. Register it before adding scripts.</summary>
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject g) g.isAsset = true;
        }
        internal static void Clear() { assets.Clear(); }
        public static Object Load(string path)
        {
            assets.TryGetValue(path, out Object o);
            return o;
        }
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object o) && type.IsInstanceOfType(o)) return o;
            if (type == typeof(GameObject) || type == typeof(TextAsset)) return null;
            // Where Unity gives null, a component type gets a hidden holder object whose new
            // component is stored under the path, so later loads return that same one; other types
            // get a new blank each call.
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject holder = new GameObject(Path.GetFileName(path));
                holder.isAsset = true;
                assets[path] = holder.AddComponent(type);
                return assets[path];
            }
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = Path.GetFileName(path);
            return blank;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    /// <summary>Reads local files (file:// or a plain path); a network address gives an error.</summary>
    public class WWW : IDisposable
    {
        public readonly string url;
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            // The file is read here in the constructor, so isDone and progress are final at once;
            // Unity's WWW loads in the background.
            try
            {
                if (path.Contains("://")) throw new IOException("no network in the stand-in: " + url);
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) { error = e.Message; }
        }
        public void Dispose() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that does not loop; in Unity it turns
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    /// <summary>An orthographic camera: the screen's centre is the camera's position.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 1f;
        public float nearClipPlane = -10f, farClipPlane = 10f, depth;
        public int cullingMask = -1;
        /// <summary>
        /// Falls back to any camera when none is tagged MainCamera, where Unity gives null.
        /// </summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? FindObjectOfType<Camera>(); } }
        float Unit { get { return 2f * orthographicSize / Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return transform.position + transform.right * ((p.x - Screen.width / 2f) * Unit) + transform.up * ((p.y - Screen.height / 2f) * Unit) + transform.forward * p.z;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return new Vector3(Vector3.Dot(d, transform.right) / Unit + Screen.width / 2f, Vector3.Dot(d, transform.up) / Unit + Screen.height / 2f, Vector3.Dot(d, transform.forward));
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            return new Ray(o, transform.forward);
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum KeyCode { None = 0, Backspace = 8, Escape = 27, Space = 32, Delete = 127 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>No keyboard; the mouse and the touches are where a host or test puts them, the mouse's buttons held in mouseButtons.</summary>
    public static class Input
    {
        public static Vector3 mousePosition = Vector3.zero;
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        /// <summary>
        /// False even with a button in mouseButtons, while Unity's anyKey counts held mouse
        /// buttons.
        /// </summary>
        public static bool anyKey { get { return false; } }
        /// <summary>The fingers on the screen, as a host or test puts them.</summary>
        public static readonly List<Touch> touches = new List<Touch>();
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKey(string name) { return false; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(string name) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(string name) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButton(int button) { return mouseButtons.Contains(button); }
        /// <summary>
        /// Always false, as is GetMouseButtonUp, whatever mouseButtons holds; Unity gives true on
        /// the frame a button goes down.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    /// <summary>No device: a full-screen movie is only logged.</summary>
    public static class Handheld
    {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode) { Debug.Log("movie " + path); }
    }
}
