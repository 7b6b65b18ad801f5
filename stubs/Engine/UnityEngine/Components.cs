// Stand-in for UnityEngine's rendering, particle, animation, audio, camera and light components (not Unity's code): plain holders that keep what is set and report it back; nothing is drawn or played, but an animator sends its clips' events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = { null };
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get { if (mats[0] == null) mats[0] = new Material((Shader)null); return mats[0]; } set => mats[0] = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1 }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteDrawMode drawMode { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public override Bounds bounds
        {
            get
            {
                var s = sprite != null ? sprite.bounds.size : Vector3.zero;
                var l = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(s.x * Math.Abs(l.x), s.y * Math.Abs(l.y), 0));
            }
        }
    }

    public sealed class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public enum ParticleSystemCurveMode { Constant = 0 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Vector3 flip { get; set; }
    }

    /// <summary>A particle system holder: Play/Stop keep a playing state; its modules write into the system as Unity's do.</summary>
    public sealed class ParticleSystem : Component
    {
        bool playing, paused;
        float playStart;
        // module state
        bool loop = true;
        MinMaxCurve startRotation, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startDelay;
        float duration = 5f, simulationSpeed = 1f;
        bool playOnAwake = true;
        Vector3 shapeRotation, shapePosition, shapeScale = Vector3.one;
        bool shapeEnabled = true, emissionEnabled = true;


        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (!paused || !playing) playStart = Time.time;
            playing = true; paused = false;
            if (withChildren) foreach (var p in Children()) p.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            playing = false; paused = false;
            if (withChildren) foreach (var p in Children()) p.Stop(false, stopBehavior);
        }
        IEnumerable<ParticleSystem> Children() => gameObject.GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);

        internal override void Activate() { if (playOnAwake && !playing) Play(false); }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public MinMaxCurve startRotation { get => ps.startRotation; set => ps.startRotation = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public Vector3 rotation { get => ps.shapeRotation; set => ps.shapeRotation = value; }
        }


        [Serializable]
        public struct MinMaxCurve
        {
            ParticleSystemCurveMode m_Mode;
            float m_ConstantMin, m_ConstantMax;
            public MinMaxCurve(float constant) { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = m_ConstantMax = constant; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

    }

    // ---- Animator ----
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int hash; internal float len, time;
        public float length => len;
    }

    /// <summary>Keeps the parameters set on it (a trigger stays set until ResetTrigger or until it starts a clip), the state played and its clip's length.
    /// While enabled, a trigger naming one of its controller's clips starts that clip at the next animation update (each frame, or Update),
    /// and the clip's events are sent to its GameObject's components as its time passes them.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, AnimatorControllerParameter> param = new Dictionary<string, AnimatorControllerParameter>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>Every trigger set, in order.</summary>
        public readonly List<string> triggersSet = new List<string>();
        string state = "";
        float stateStart;
        static readonly List<Animator> live = new List<Animator>();
        string pending;
        AnimationClip clip;
        float clipTime;
        int nextEvent;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public AnimatorControllerParameter[] parameters => param.Values.ToArray();

        public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name ?? "") h = h * 31 + c; return h; } }

        void Set(string name, AnimatorControllerParameterType type, object value)
        {
            if (!param.ContainsKey(name)) param[name] = new AnimatorControllerParameter { name = name, type = type };
            values[name] = value;
        }

        AnimationClip Clip(string name) => runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c != null && c.name == name);

        public void SetTrigger(string name)
        {
            Set(name, AnimatorControllerParameterType.Trigger, true); triggersSet.Add(name);
            if (isActiveAndEnabled && Clip(name) != null) { pending = name; if (!live.Contains(this)) live.Add(this); }
        }
        public void ResetTrigger(string name) { if (param.ContainsKey(name)) values[name] = false; if (pending == name) pending = null; }
        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value);

        /// <summary>The animation update of every animator with a clip to start or playing (the frame loop's, after the coroutines).</summary>
        internal static void UpdateAll()
        {
            foreach (var a in live.ToArray())
            {
                if (a && a.isActiveAndEnabled) a.Update(Time.deltaTime);
                if (!a || !a.isActiveAndEnabled || a.pending == null && a.clip == null) live.Remove(a);
            }
        }

        public void Update(float deltaTime)
        {
            if (pending != null)
            {
                clip = Clip(pending);
                values[pending] = false;
                state = pending; pending = null;
                stateStart = Time.time; clipTime = 0f; nextEvent = 0;
            }
            if (clip == null) return;
            var playing = clip;
            clipTime += deltaTime * speed;
            var events = playing.events;
            while (clip == playing && nextEvent < events.Length && events[nextEvent].time <= clipTime && isActiveAndEnabled) Send(events[nextEvent++].functionName);
            if (clip == playing && clipTime >= playing.length && nextEvent >= events.Length) clip = null;
        }

        /// <summary>An animation event: the function is called on every component of the GameObject that has it.</summary>
        void Send(string function)
        {
            bool received = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) received |= mb.CallMessage(function);
            if (!received) Debug.LogError("'" + name + "' AnimationEvent '" + function + "' has no receiver!");
        }

        /// <summary>Disabling resets the controller's state (the clip and the triggers) unless told to keep it.</summary>
        internal override void Deactivate()
        {
            if (keepAnimatorControllerStateOnDisable) return;
            clip = null; pending = null; state = "";
            foreach (var p in param.Values) if (p.type == AnimatorControllerParameterType.Trigger) values[p.name] = false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = Clip(state);
            return new AnimatorStateInfo { hash = StringToHash(state), len = clip != null ? clip.length : 0f, time = (Time.time - stateStart) * speed };
        }
    }

    // ---- Audio ----
    /// <summary>Keeps its clip, volume, loop and pitch; Play marks it playing for the clip's length (or until Stop when looping).
    /// Each clip that starts playing is logged ("[audio] object: clip"), as hearing it would tell.</summary>
    public sealed class AudioSource : Behaviour
    {
        bool playing; float playStart;
        /// <summary>Clips given to PlayOneShot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public void Play() { playing = true; playStart = Time.time; Heard(clip); }
        internal override void Activate() { if (playOnAwake && clip != null && enabled) Play(); }
        internal override void Deactivate() => playing = false;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); Heard(clip); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { oneShots.Add(clip); Heard(clip); }
        void Heard(AudioClip c) { if (c != null) Debug.Log("[audio] " + name + ": " + c.name); }
    }


    public sealed class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float orthographicSize { get; set; } = 5f;
    }

    // ---- Light ----
    public enum LightType { Spot = 0, Directional = 1, Point = 2 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1 }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public LightRenderMode renderMode { get; set; }
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public Color color { get; set; } = Color.white;
    }
}
