// Stand-in for UnityEngine's rendering, particle, animation, audio, camera and light components (not Unity's code): plain holders that keep what is set and report it back; nothing is drawn or played.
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
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material material { get { if (mats[0] == null) mats[0] = new Material((Shader)null); return mats[0]; } set => mats[0] = value; }
        public Material sharedMaterial { get => mats[0]; set => mats[0] = value; }
        public Material[] materials { get => mats; set => mats = value; }
        public Material[] sharedMaterials { get => mats; set => mats = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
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
        public float alphaCutoff { get; set; } = 0.2f;
        public bool isCustomRangeActive { get; set; }
    }

    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Vector3 flip { get; set; }
        public ParticleSystemRenderMode renderMode { get; set; }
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
        Color startColor = Color.white;
        ParticleSystemScalingMode scalingMode;
        ParticleSystemSimulationSpace simulationSpace;
        Vector3 shapeRotation, shapePosition, shapeScale = Vector3.one;
        bool shapeEnabled = true, emissionEnabled = true;

        public bool isPlaying => playing && !paused && (loop || Time.time - playStart < duration + startLifetime.constant);
        public bool isStopped => !playing;
        public bool isPaused => paused;
        public bool isEmitting => isPlaying;
        public float time => playing ? Time.time - playStart : 0f;
        public int particleCount => 0;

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
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { if (playing) paused = true; if (withChildren) foreach (var p in Children()) p.Pause(false); }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Emit(int count) { }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => isPlaying || withChildren && Children().Any(p => p.IsAlive(false));
        IEnumerable<ParticleSystem> Children() => gameObject.GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);

        internal override void Activate() { if (playOnAwake && !playing) Play(false); }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public MinMaxCurve startRotation { get => ps.startRotation; set => ps.startRotation = value; }
            public MinMaxCurve startLifetime { get => ps.startLifetime; set => ps.startLifetime = value; }
            public MinMaxCurve startSpeed { get => ps.startSpeed; set => ps.startSpeed = value; }
            public MinMaxCurve startSize { get => ps.startSize; set => ps.startSize = value; }
            public MinMaxCurve startDelay { get => ps.startDelay; set => ps.startDelay = value; }
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value.color; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
            public ParticleSystemScalingMode scalingMode { get => ps.scalingMode; set => ps.scalingMode = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => ps.simulationSpace; set => ps.simulationSpace = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.shapeEnabled; set => ps.shapeEnabled = value; }
            public Vector3 rotation { get => ps.shapeRotation; set => ps.shapeRotation = value; }
            public Vector3 position { get => ps.shapePosition; set => ps.shapePosition = value; }
            public Vector3 scale { get => ps.shapeScale; set => ps.shapeScale = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            ParticleSystemCurveMode m_Mode;
            float m_ConstantMin, m_ConstantMax;
            public MinMaxCurve(float constant) { m_Mode = ParticleSystemCurveMode.Constant; m_ConstantMin = m_ConstantMax = constant; }
            public MinMaxCurve(float min, float max) { m_Mode = ParticleSystemCurveMode.TwoConstants; m_ConstantMin = min; m_ConstantMax = max; }
            public ParticleSystemCurveMode mode { get => m_Mode; set => m_Mode = value; }
            public float constant { get => m_ConstantMax; set => m_ConstantMax = value; }
            public float constantMin { get => m_ConstantMin; set => m_ConstantMin = value; }
            public float constantMax { get => m_ConstantMax; set => m_ConstantMax = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    // ---- Animator ----
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        internal int hash; internal float len, time;
        public float length => len;
        public float normalizedTime => len > 0f ? time / len : 1f;
        public int shortNameHash => hash;
        public int fullPathHash => hash;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
        public float speed => 1f;
    }

    /// <summary>Keeps the parameters set on it (a trigger stays set until ResetTrigger), the state played and its clip's length.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, AnimatorControllerParameter> param = new Dictionary<string, AnimatorControllerParameter>();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        /// <summary>Every trigger set, in order.</summary>
        public readonly List<string> triggersSet = new List<string>();
        string state = "";
        float stateStart;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized => runtimeAnimatorController != null;
        public int layerCount => 1;
        public AnimatorControllerParameter[] parameters => param.Values.ToArray();
        public int parameterCount => param.Count;
        public string currentState => state;

        public static int StringToHash(string name) { unchecked { int h = 17; foreach (char c in name ?? "") h = h * 31 + c; return h; } }

        void Set(string name, AnimatorControllerParameterType type, object value)
        {
            if (!param.ContainsKey(name)) param[name] = new AnimatorControllerParameter { name = name, type = type };
            values[name] = value;
        }
        T Get<T>(string name) => values.TryGetValue(name, out var v) && v is T t ? t : default;

        public void SetTrigger(string name) { Set(name, AnimatorControllerParameterType.Trigger, true); triggersSet.Add(name); }
        public void ResetTrigger(string name) { if (param.ContainsKey(name)) values[name] = false; }
        public bool GetTrigger(string name) => Get<bool>(name);
        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value);
        public bool GetBool(string name) => Get<bool>(name);
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);
        public int GetInteger(string name) => Get<int>(name);
        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public float GetFloat(string name) => Get<float>(name);

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateStart = Time.time; }
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void Rebind() { values.Clear(); state = ""; }
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = runtimeAnimatorController?.animationClips?.FirstOrDefault(c => c != null && c.name == state);
            return new AnimatorStateInfo { hash = StringToHash(state), len = clip != null ? clip.length : 0f, time = (Time.time - stateStart) * speed };
        }
    }

    // ---- Audio ----
    /// <summary>Keeps its clip, volume, loop and pitch; Play marks it playing for the clip's length (or until Stop when looping).</summary>
    public sealed class AudioSource : Behaviour
    {
        bool playing; float playStart;
        /// <summary>Clips given to PlayOneShot, in order.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get => playing ? Time.time - playStart : 0f; set => playStart = Time.time - value; }
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy && (loop || clip == null || clip.length <= 0f || Time.time - playStart < clip.length);
        public void Play() { playing = true; playStart = Time.time; }
        public void Play(ulong delay) => Play();
        internal override void Activate() { if (playOnAwake && clip != null && enabled) Play(); }
        internal override void Deactivate() => playing = false;
        public void PlayDelayed(float delay) { playing = true; playStart = Time.time + delay; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = true;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale) => oneShots.Add(clip);
    }

    // ---- Camera ----
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)Screen.width / Screen.height;
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = transform.InverseTransformPoint(p);
            float s = Screen.height / (2f * orthographicSize);
            return new Vector3(l.x * s + Screen.width / 2f, l.y * s + Screen.height / 2f, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float s = 2f * orthographicSize / Screen.height;
            return transform.TransformPoint(new Vector3((p.x - Screen.width / 2f) * s, (p.y - Screen.height / 2f) * s, p.z));
        }
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
        public void Render() { }
    }

    // ---- Light ----
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3, Rectangle = 3, Disc = 4 }
    public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public LightRenderMode renderMode { get; set; }
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public Color color { get; set; } = Color.white;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
    }
}
