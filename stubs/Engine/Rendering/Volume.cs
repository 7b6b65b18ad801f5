// Stand-in for Unity's SRP Volume framework (not Unity's code): a Volume holds a VolumeProfile, the profile holds override components, each keeping its parameter values; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Rendering
{
    public abstract class VolumeParameter
    {
        public bool overrideState { get; set; }
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;
        public VolumeParameter() { }
        protected VolumeParameter(T value, bool overrideState) { m_Value = value; this.overrideState = overrideState; }
        public virtual T value { get => m_Value; set => m_Value = value; }
        public override string ToString() => value + " (" + overrideState + ")";
    }

    public class IntParameter : VolumeParameter<int> {  }
    public class FloatParameter : VolumeParameter<float> { public FloatParameter(float value, bool overrideState = false) : base(value, overrideState) { } }
    public class ColorParameter : VolumeParameter<Color> { public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState) { } }

    public class MinFloatParameter : FloatParameter
    {
        public float min;
        public MinFloatParameter(float value, float min, bool overrideState = false) : base(value, overrideState) { this.min = min; }
        public override float value { get => m_Value; set => m_Value = Mathf.Max(value, min); }
    }

    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;
        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState) { this.min = min; this.max = max; }
        public override float value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
    }

    public class ClampedIntParameter : IntParameter
    {
        public int min;
        public int max;
        /// <summary>
        /// Unlike Unity, whose constructor takes min and max, this stub has no constructor, so both
        /// stay 0 until assigned and any value set before then is clamped to 0.
        /// </summary>
        public override int value { get => m_Value; set => m_Value = Mathf.Clamp(value, min, max); }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;

        /// <summary>The component's parameter fields.</summary>
        public IEnumerable<VolumeParameter> parameters
        {
            get
            {
                foreach (var f in GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                    if (typeof(VolumeParameter).IsAssignableFrom(f.FieldType) && f.GetValue(this) is VolumeParameter p) yield return p;
            }
        }

        public void SetAllOverridesTo(bool state)
        {
            foreach (var p in parameters) p.overrideState = state;
        }
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();


        public VolumeComponent Add(Type type, bool overrides = false)
        {
            if (Has(type)) throw new InvalidOperationException("Component already exists in the volume");
            var c = (VolumeComponent)CreateInstance(type);
            c.name = type.Name;
            c.SetAllOverridesTo(overrides);
            components.Add(c);
            return c;
        }

        public bool Has(Type type) => components.Exists(c => c != null && c.GetType() == type);

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (var c in components)
                if (c != null && c.GetType() == typeof(T)) { component = (T)c; return true; }
            component = null;
            return false;
        }

    }

    public class Volume : MonoBehaviour
    {
        public VolumeProfile sharedProfile;
        VolumeProfile m_InternalProfile;


        /// <summary>Reading it makes a private copy of the shared profile, as Unity does; setting it replaces the copy.</summary>
        public VolumeProfile profile
        {
            get
            {
                // With no shared profile, this getter returns null, whereas Unity creates and
                // returns an empty profile.
                if (m_InternalProfile == null && sharedProfile != null)
                {
                    m_InternalProfile = ScriptableObject.CreateInstance<VolumeProfile>();
                    m_InternalProfile.name = sharedProfile.name;
                    foreach (var c in sharedProfile.components) if (c != null) m_InternalProfile.components.Add(Instantiate(c));
                }
                return m_InternalProfile;
            }
            set => m_InternalProfile = value;
        }
    }
}
