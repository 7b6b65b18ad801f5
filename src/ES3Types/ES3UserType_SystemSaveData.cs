/*
 * Saves and loads a SystemSaveData object as four named Easy Save 3 properties: optionData,
 * LangSetting, lastSavedSlot and isStoryCleared. WriteObject writes them by key. The two-argument
 * ReadObject fills an existing instance, and the one-argument overload creates a fresh
 * SystemSaveData and fills it through that same code.
 */
using ES3Internal;
using System;
using UnityEngine;
using CALBETEC;
using CHAR;

namespace ES3Types
{
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute(new string[] { "optionData", "LangSetting", "lastSavedSlot", "isStoryCleared" })]
    public class ES3UserType_SystemSaveData : ES3ObjectType
    {
        public static ES3Type Instance;

        public ES3UserType_SystemSaveData() : base(typeof(SystemSaveData))
        {
            Instance = this;
            priority = 1;
        }

        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (SystemSaveData)obj;

			// optionData is looked up by type through ES3TypeMgr here, unlike SaveData, which uses
			// ES3UserType_OptionData.Instance for its own optionData.
			writer.WriteProperty("optionData", instance.optionData, ES3TypeMgr.GetOrCreateES3Type(typeof(OptionData), true));
			writer.WriteProperty("LangSetting", instance.LangSetting, ES3Type_string.Instance);
			writer.WriteProperty("lastSavedSlot", instance.lastSavedSlot, ES3Type_int.Instance);
			writer.WriteProperty("isStoryCleared", instance.isStoryCleared, ES3Type_bool.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (SystemSaveData)obj;
			// Each stored key is matched by name, so values may appear in any order. A key not
			// listed below is skipped, and a missing key leaves its field as it was.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "optionData":
						instance.optionData = reader.Read<OptionData>();
						break;
					case "LangSetting":
						instance.LangSetting = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "lastSavedSlot":
						instance.lastSavedSlot = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "isStoryCleared":
						instance.isStoryCleared = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
        }

        // Used when no instance exists yet. A key missing from the stored data leaves that field
        // at whatever SystemSaveData's parameterless constructor gives it.
        protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new SystemSaveData();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }

    public class ES3UserType_SystemSaveDataArray : ES3ArrayType
    {
        public static ES3Type Instance;

        public ES3UserType_SystemSaveDataArray() : base(typeof(SystemSaveData[]), ES3UserType_SystemSaveData.Instance)
        {
            Instance = this;
        }
    }
}
