// Stand-in for the Unity engine's static services. Settings: PLAYER_IP (own address, default
// 127.0.0.1) and PLAYER_DATA (persistentDataPath, created if missing).
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, null, LogType.Log); }
        public static void LogError(object message) { Write(message, null, LogType.Error); }
        internal static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }

        static void Write(object message, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            Application.Log(message + "", stackTrace ?? Environment.StackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static int targetFrameRate = -1;
        public static bool runInBackground;

        internal static void Log(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYER_DATA") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Player");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>002_part/StreamingAssets, found above the running program.</summary>
        public static string streamingAssetsPath
        {
            get
            {
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "002_part", "StreamingAssets")))
                        return Path.Combine(dir.FullName, "002_part", "StreamingAssets");
                return "StreamingAssets";
            }
        }

        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Opening " + url); }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 here; Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    /// <summary>Set by typed lines: Input acceleration x,y,z</summary>
    public static class Input
    {
        public static Vector3 acceleration;
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable }

    /// <summary>The text typed on the last opened keyboard is set by typed lines: TouchScreenKeyboard text q</summary>
    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard current;
        public string text;

        public TouchScreenKeyboard(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            this.text = text;
            current = this;
        }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    public struct NetworkPlayer
    {
        /// <summary>
        /// Read from PLAYER_IP, not from the machine's network interface as in Unity.
        /// </summary>
        public string ipAddress { get { return Environment.GetEnvironmentVariable("PLAYER_IP") ?? "127.0.0.1"; } }
    }

    /// <summary>Immediate mode GUI: nothing is drawn here and no button is pressed.</summary>
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Color color;
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Swaps in the scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { StandInPlayer.sceneToLoad = sceneName; }
    }
}
