// Stand-in for UnityEngine's Time (not Unity's code): the one engine clock, advanced by EngineLoop a fixed step per frame.
namespace UnityEngine
{
    /// <summary>Not static: the game declares a field of this type.</summary>
    public class Time
    {
        static float scale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get => scale; set => scale = value < 0f ? 0f : value; }
        static float levelLoadTime;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * scale;
            time += deltaTime;
        }
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void ResetClock() { time = unscaledTime = deltaTime = unscaledDeltaTime = levelLoadTime = 0f; scale = 1f; }
    }
}
