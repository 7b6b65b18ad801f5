// Stand-in for UnityEngine's Application, Screen, Cursor, Input, QualitySettings, ScreenCapture, LayerMask, GUI (not Unity's code): settings that keep what is set.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, PS4 = 25, XboxOne = 27, Switch = 32, PS5 = 44 }
    public enum SystemLanguage { Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public static class Application
    {
        static string persistent;
        /// <summary>Settable by the Player and tests; defaults to a folder under the system temp directory.</summary>
        public static string persistentDataPath
        {
            get { if (persistent == null) { persistent = Path.Combine(Path.GetTempPath(), "GamePersistentData"); Directory.CreateDirectory(persistent); } return persistent; }
            set { persistent = value; if (value != null) Directory.CreateDirectory(value); }
        }
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "";
        public static string identifier { get; set; } = "";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isConsolePlatform => false;
        public static bool isPlaying => true;
        public static bool isFocused => true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static void Quit() => EngineLoop.QuitRequested = true;
        public static void Quit(int exitCode) => Quit();
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static event Action quitting;
        public static event Action<bool> focusChanged;
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        static int w = 1920, h = 1080;
        public static int width => w;
        public static int height => h;
        public static float dpi => 96f;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        public static Resolution currentResolution => new Resolution { width = w, height = h, refreshRate = 60 };
        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, FullScreenMode mode) { w = width; h = height; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
        public static int sleepTimeout { get; set; }
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => 0;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static void SetQualityLevel(int index) { qualityLevel = index; }
        public static int GetQualityLevel() => qualityLevel;
        static int qualityLevel;
    }

    public static class ScreenCapture
    {
        /// <summary>Nothing is drawn, so nothing is captured; the request is logged.</summary>
        public static void CaptureScreenshot(string filename) => Debug.Log("CaptureScreenshot: " + filename);
        public static void CaptureScreenshot(string filename, int superSize) => CaptureScreenshot(filename);
    }

    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < layers.Count ? layers[layer] : "";
        public static int GetMask(params string[] names) { int m = 0; foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    /// <summary>Immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
    public class GUI
    {
        public static bool Button(Rect position, string text) => false;
        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
    }
}
