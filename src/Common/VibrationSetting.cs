/*
 * Holds vibration presets edited as entries with a description; on enable, they are indexed by
 * name in a dictionary, which GetSetting queries. Descriptions are only for editing and are not
 * copied into the dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using UnityEngine;
using static DebugLog;

namespace Common
{
    /// <summary>
    /// バイブレーションの設定
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/Data/VibrationSetting")]
    public class VibrationSetting : ScriptableObject
    {
        [SerializeField] private SettingsMetaData[] _settingMetaData;
        private Dictionary<string, Settings>        _settingDataTbl = new Dictionary<string, Settings>();
        public IReadOnlyDictionary<string, Settings> settings => _settingDataTbl;
        
        protected void OnEnable()
        {
            // ToDictionary throws on two entries with the same name, so names must be unique.
            _settingDataTbl = _settingMetaData.ToDictionary(x => x.settings.name, x => x.settings);
        }
        
        /// <summary>
        /// バイブレーション設定を取得
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Settings GetSetting(string name)
        {
            Log($"[VibrationSetting] key: {name}", LogColors.setting);
            _settingDataTbl.TryGetValue(name, out var settings);
            // A missing name returns a new Settings with zero power, zero duration and an empty
            // name, never null.
            return settings ?? new Settings();
        }

        [System.Serializable]
        public class Settings
        {
            /// <summary>
            /// Range and Min only limit values edited in the inspector.
            /// </summary>
            [Range(0, 1)] public float power;
            [Min(0)] public float  duration;
            public string name = "";
        }

        [System.Serializable]
        private class SettingsMetaData
        {
            public Settings settings;
            [Space(10), Multiline] public string description = "";
        }
    }
}
