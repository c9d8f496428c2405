// Stand-in for the Unity engine's runtime services (UnityEngine namespace): time driven by the
// stand-in's player loop, input fed by the host, screen, application and scene loading, player prefs
// kept in a file, logging and random numbers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float unscaledDelta;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return PlayerLoop.inFixedUpdate ? fixedDeltaTime : unscaledDelta * timeScale; } }
        /// <summary>
        /// Returns deltaTime unchanged in this stub, whereas Unity's smoothDeltaTime is a smoothed
        /// average over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void BeginFrame(float step)
        {
            unscaledDelta = step;
            realtimeSinceStartup += step;
            time += step * timeScale;
            frameCount++;
        }
        internal static void Reset()
        {
            unscaledDelta = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; time = 0f; frameCount = 0;
        }
    }

    public static class Network
    {
        public static double time { get { return Time.realtimeSinceStartup; } }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static int seed { set { rng = new System.Random(value); } }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard output in this stub, where Unity writes to its console and log file.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 480;
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, Android, IPhonePlayer, WindowsWebPlayer }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public static class Application
    {
        static string dataPath;
        /// <summary>The platform the game was built for.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        /// <summary>
        /// Unity gives the URL of the hosting page here; this stub always builds a file URL from
        /// the program's base folder.
        /// </summary>
        public static string absoluteURL { get { return "file://" + AppContext.BaseDirectory; } }
        /// <summary>GAME_DATA_PATH, or a folder under the temp folder; a test may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
        /// <summary>Scripts run in the page, in order: the stand-in prints each one.</summary>
        public static readonly List<string> evaluatedScripts = new List<string>();
        public static void ExternalEval(string script)
        {
            evaluatedScripts.Add(script);
            Debug.Log("ExternalEval: " + script);
        }
        public static void LoadLevel(string name) { PlayerLoop.LoadLevel(name, false); }
        public static void LoadLevelAdditive(string name) { PlayerLoop.LoadLevel(name, true); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        /// <summary>
        /// Prefs are written only by Save and DeleteAll in this stub, while Unity also writes them
        /// itself when the application quits.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }
        static T Get<T>(string key, T defaultValue)
        {
            object v;
            if (!Values.TryGetValue(key, out v)) return defaultValue;
            if (typeof(T) == typeof(string)) return v is string ? (T)v : defaultValue;
            if (v is string) return defaultValue;
            return (T)Convert.ChangeType(v, typeof(T));
        }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = (long)value; }
        public static void SetFloat(string key, float value) { Values[key] = (double)value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
    }

    public enum KeyCode
    {
        None, Escape, A, D, K, S, W, UpArrow, DownArrow, LeftArrow, RightArrow, Space, Return
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Input as the engine reports it, fed from outside the loop: a key pressed shows as down for one
    /// frame and up the next, a held key stays held until released.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
        static bool mouseHeld, mouseDown, mouseUp, mouseReleaseNext;
        static List<Touch> touchList = new List<Touch>();
        static List<Touch> touchesNext;
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked in this stub; Unity also reports buttons 1 and 2, which here
        /// always read false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Count; } }

        /// <summary>Key down this frame, released at the end of the next one.</summary>
        public static void PressKey(KeyCode key) { HoldKey(key, true); releaseNext.Add(key); }
        public static void HoldKey(KeyCode key, bool hold)
        {
            if (hold && held.Add(key)) down.Add(key);
            if (!hold && held.Remove(key)) up.Add(key);
        }
        /// <summary>A tap at a screen point (origin bottom left): mouse and touch begin this frame and end the next.</summary>
        public static void Tap(Vector2 screenPoint)
        {
            mousePosition = screenPoint;
            mouseHeld = mouseDown = true;
            mouseReleaseNext = true;
            touchList = new List<Touch> { new Touch { position = screenPoint, phase = TouchPhase.Began } };
            touchesNext = new List<Touch> { new Touch { position = screenPoint, phase = TouchPhase.Ended } };
        }
        /// <summary>Touches held until changed (Began, then Moved or Stationary, each frame as given).</summary>
        public static void SetTouches(params Touch[] current) { touchList = current.ToList(); touchesNext = null; }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            mouseDown = false; mouseUp = false;
            if (mouseReleaseNext) { mouseReleaseNext = false; mouseHeld = false; mouseUp = true; }
            foreach (KeyCode k in releaseNext.ToList())
            {
                if (!down.Contains(k)) { held.Remove(k); up.Add(k); releaseNext.Remove(k); }
            }
            if (touchesNext != null) { touchList = touchesNext; touchesNext = touchesNext.Count > 0 && touchesNext[0].phase == TouchPhase.Ended ? new List<Touch>() : null; }
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); releaseNext.Clear();
            mouseHeld = mouseDown = mouseUp = mouseReleaseNext = false;
            touchList = new List<Touch>(); touchesNext = null;
            acceleration = Vector3.zero; mousePosition = Vector3.zero;
        }
    }

    public class WWW
    {
        readonly string url;
        public WWW(string url) { this.url = url; }
        /// <summary>No network here: a file URL is read, anything else ends at once with an error.</summary>
        public bool isDone { get { return true; } }
        public string error
        {
            get { return url.StartsWith("file://") && File.Exists(url.Substring(7)) ? null : "Couldn't resolve host"; }
        }
        public byte[] bytes { get { return error == null ? File.ReadAllBytes(url.Substring(7)) : new byte[0]; } }
        /// <summary>
        /// Unity fills this texture from the downloaded image; this stub returns an empty texture
        /// that carries only the URL as its name.
        /// </summary>
        public Texture2D texture { get { return new Texture2D { name = url }; } }
        public void Dispose() { }
    }

    public static class Resources
    {
        /// <summary>No art ships with the scripts.</summary>
        public static Object Load(string path) { return null; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
