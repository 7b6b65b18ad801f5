// Stand-in for Coffee UIEffect's UIShiny, UIGradient and ParameterTexture (not the asset's code): UIShiny moves its effect factor over its duration on the engine clock while playing; the others hold their settings. Nothing is drawn.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class ParameterTexture
    {
    }

    public class UIShiny : MonoBehaviour
    {
        [SerializeField] private float m_EffectFactor;
        [SerializeField] private float m_Duration = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_LoopDelay;
        [SerializeField] private bool m_Play;
        float m_Time;

        public float effectFactor { get => m_EffectFactor; set => m_EffectFactor = Mathf.Clamp01(value); }
        public float duration { get => m_Duration; set => m_Duration = Mathf.Max(value, 0.1f); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float loopDelay { get => m_LoopDelay; set => m_LoopDelay = Mathf.Max(value, 0f); }

        public void Play(bool reset = true)
        {
            if (reset) { m_Time = 0f; effectFactor = 0f; }
            m_Play = true;
        }

        public void Stop(bool reset = false)
        {
            if (reset) { m_Time = 0f; effectFactor = 0f; }
            m_Play = false;
        }

        void Update()
        {
            if (!m_Play) return;
            m_Time += Time.deltaTime;
            float cycle = m_Duration + (m_Loop ? m_LoopDelay : 0f);
            if (!m_Loop && m_Time >= m_Duration) { effectFactor = 1f; m_Play = false; return; }
            float t = m_Loop ? m_Time % cycle : m_Time;
            effectFactor = t < m_Duration ? t / m_Duration : 1f;
        }
    }

    public class UIGradient : MonoBehaviour
    {
    }
}
