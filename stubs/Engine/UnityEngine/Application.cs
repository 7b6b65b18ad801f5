// Stand-in for UnityEngine's Application, Screen, Cursor, Input, QualitySettings, ScreenCapture, LayerMask, GUI (not Unity's code): settings that keep what is set.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{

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
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() => EngineLoop.QuitRequested = true;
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
        public static bool fullScreen { get; set; } = true;
        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class ScreenCapture
    {
        /// <summary>Nothing is drawn, so nothing is captured; the request is logged.</summary>
        public static void CaptureScreenshot(string filename) => Debug.Log("CaptureScreenshot: " + filename);
    }

    [Serializable]
    public struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string layerName) => layers.IndexOf(layerName);
    }

    /// <summary>Immediate-mode GUI: nothing is drawn and no button is ever pressed.</summary>
    public class GUI
    {
        public static bool Button(Rect position, string text) => false;
    }
}
