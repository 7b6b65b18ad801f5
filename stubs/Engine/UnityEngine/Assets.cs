// Stand-in for UnityEngine's asset types (not Unity's code): ScriptableObject and blank holders for sprites, textures, materials, clips, fonts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.Assets.Add(so);
            so.SendAwake();
            return so;
        }
        /// <summary>Unity calls Awake and OnEnable when a ScriptableObject is created.</summary>
        internal void SendAwake()
        {
            foreach (var msg in new[] { "Awake", "OnEnable" })
            {
                var m = MonoBehaviour.FindMessage(GetType(), msg);
                if (m == null) continue;
                try { m.Invoke(this, null); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, this); }
            }
        }
    }


    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;
        Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
    }



    /// <summary>A blank sprite: keeps its texture, rect and pivot.</summary>
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public Sprite() { texture = new Texture2D(1, 1); rect = new Rect(0, 0, 1, 1); }
    }

    public sealed class Shader : Object
    {
    }

    /// <summary>A material holder: keeps its shader, color and the properties set on it.</summary>
    public class Material : Object
    {
        public Shader shader { get; set; }
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
    }

    public sealed class AudioClip : Object
    {
    }


    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        AnimationEvent[] sorted = Array.Empty<AnimationEvent>();
        public float length { get; set; }
        /// <summary>The clip's events, kept in time order.</summary>
        public AnimationEvent[] events { get => sorted; set => sorted = value.OrderBy(e => e.time).ToArray(); }
    }

    /// <summary>A call the clip makes at its time: the function, by name, on the components of the animator's GameObject.</summary>
    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = Array.Empty<AnimationClip>();
    }




}
