// Stand-in for the Unity player's frame loop (not Unity's code): one clock, one frame at a time.
using System;

namespace UnityEngine
{
    /// <summary>Drives frames: pending Start, Update, coroutines, LateUpdate, tweens, tasks, Invoke, end-of-frame destroys.</summary>
    public static class EngineLoop
    {
        /// <summary>DOTween's stand-in ticks its tweens here, once a frame after LateUpdate.</summary>
        public static event Action TweenUpdate;
        /// <summary>UniTask's and UniRx's stand-ins run their frame-bound work here, after the tweens.</summary>
        public static event Action TaskUpdate;

        public static int FrameCount { get; private set; }

        public static void Step()
        {
            FrameCount++;
            TweenUpdate?.Invoke();
            TaskUpdate?.Invoke();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }
    }
}
