/*
 * Holds the system save data at runtime and the default option asset it falls back to.
 * OptionDataObject is an asset with default option values and the lists of selectable resolutions
 * and languages, which the manager exposes. LoadSystemData asks GameManager for stored data. When
 * none comes back, it adopts the serialized default record, copies every public option field from
 * the default asset into it, and saves at once. Saving itself is delegated to GameManager.
 */
using System.Reflection;
using UnityEngine;
using CALBETEC.UI;
using COMDATA;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;

namespace CALBETEC
{
    [CreateAssetMenu(fileName = "OptionData", menuName = "Master/Option", order = 0)]
    public class OptionDataObject : ScriptableObject
    {
        public OptionData optionSaveData;
        [SerializeField]
        List<Vector2Int> _targetResolutions;
        [SerializeField]
        List<ELANG> _ELANGs;
        public IReadOnlyList<Vector2Int> targetResolutions => _targetResolutions;
        public IReadOnlyList<ELANG> eLANGs => _ELANGs;
    }

    public class SystemSaveDataManager : SingletonMonoBehaviour<SystemSaveDataManager>
    {
        public SystemSaveData systemData { get; private set; }
        public OptionData optionData => systemData.optionData;
        public IReadOnlyList<Vector2Int> targetResolutions => _defaultOptionData.targetResolutions;
        public IReadOnlyList<ELANG> eLANGs => _defaultOptionData.eLANGs;

        [SerializeField]
        private SystemSaveData _defaultSystemData;
        [SerializeField]
        private OptionDataObject _defaultOptionData;

        private const string SaveDataFileName = "SystemData";

        public void LoadSystemData()
        {
            Debug.Log("==> Call LoadSystemData");
            systemData = SingletonMonoBehaviour<GameManager>.Ins.SystemDataLoad();
            if (systemData == null)
            {
                // The serialized default instance itself becomes systemData, since the assignment
                // shares the reference.
                systemData = _defaultSystemData;
                // systemData must be assigned first, because the restore writes into
                // systemData.optionData.
                RestoreDefaultOptionSetting();
                SaveSystemData();
            }
        }

        public void SaveSystemData()
        {
            SingletonMonoBehaviour<GameManager>.Ins.SystemDataSave();
        }

        public void RestoreDefaultOptionSetting()
        {
            DebugLog.Log("Restore Default!!", DebugLog.LogColors.endless);
            var optionSaveDataType = typeof(OptionData);
            // Copies each public instance field of OptionData from the default asset onto the
            // current options by reflection, so fields added to OptionData later are restored
            // without changes here.
            var fields = optionSaveDataType.GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (var field in fields)
            {
                var name = field.Name;
                var fieldInfo = optionSaveDataType.GetField(name);
                fieldInfo.SetValue(systemData.optionData, field.GetValue(_defaultOptionData.optionSaveData));
            }
        }

        /// <summary>
        /// True when the current language differs from the language in the default option asset.
        /// </summary>
        public bool IsLangValueDefaultChange()
        {
            return systemData.optionData.eLANGUAGE != _defaultOptionData.optionSaveData.eLANGUAGE;
        }
    }
}
