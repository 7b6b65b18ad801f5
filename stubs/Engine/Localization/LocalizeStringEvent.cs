// Stand-in for Unity Localization's LocalizedString and LocalizeStringEvent (not Unity's code): the component sends its entry's text to OnUpdateString when enabled and when the locale changes.
using System;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        public LocalizedString() { }
        public string TableReference { get; set; }
        public string TableEntryReference { get; set; }
        public bool IsEmpty => string.IsNullOrEmpty(TableReference) || string.IsNullOrEmpty(TableEntryReference);
        /// <summary>
        /// Looks the text up at call time and applies no arguments or Smart Format, unlike Unity's
        /// LocalizedString, which can format with arguments.
        /// </summary>
        public string GetLocalizedString() => LocalizationSettings.StringDatabase.GetLocalizedString(TableReference, TableEntryReference);
    }
}

namespace UnityEngine.Localization.Components
{
    [Serializable] public class UnityEventString : UnityEvent<string> { }

    public class LocalizeStringEvent : MonoBehaviour
    {
        [SerializeField] private LocalizedString m_StringReference = new LocalizedString();
        [SerializeField] private UnityEventString m_UpdateString = new UnityEventString();


        public void RefreshString()
        {
            if (m_StringReference == null || m_StringReference.IsEmpty) return;
            m_UpdateString.Invoke(m_StringReference.GetLocalizedString());
        }

        void OnLocaleChanged(Locale locale) => RefreshString();
        void OnEnable() { LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged; RefreshString(); }
        void OnDisable() { LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged; }
    }
}
