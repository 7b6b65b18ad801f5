/*
 * Serializable system-wide save record holding option settings, the language setting, the last
 * saved slot (starting at -1) and a story-cleared flag. OnAfterDeserialize replaces a null
 * optionData with a new OptionData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Common.SaveDataManagement;
using COMDATA;
using UniRx;

namespace CALBETEC
{
    [Serializable]
    public class SystemSaveData : ISaveData
    {
        public OptionData optionData;
        public string LangSetting = "";
        public int lastSavedSlot = -1;
        public bool isStoryCleared;

        public void OnAfterDeserialize()
        {
            if (optionData == null) optionData = new OptionData();
        }

        public void OnBeforeSerialize()
        {
        }
    }
}
