/*
 * Serializes TempQuestData with Easy Save 3 as thirteen named properties. WriteObject writes each
 * field under its key, using a built-in ES3Type for the int, float, DateTime and enum fields and
 * an ES3TypeMgr lookup for the Difficulty object and the three lists. Reading iterates the stored
 * keys, so their order in the file does not matter and unknown keys are skipped. The one-argument
 * ReadObject builds a new TempQuestData and delegates to the two-argument form that fills it.
 * ES3UserType_SaveData reaches this serializer through its static Instance, which is set only once
 * this constructor has run.
 */
using ES3Internal;
using System;
using System.Collections.Generic;
using UnityEngine;
using CALBETEC;
using CHAR;

namespace ES3Types
{
    /// <summary>
    /// Preserve keeps Unity's code stripping from removing this class. The attribute lists the
    /// thirteen keys that WriteObject writes.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute(new string[] { "RandomSeed", "RandomCount", "Difficulty", "eDEFFID", "ClearTime", "ResultPoint", "PlayStartTime", "NewAbiliids", "LoopNum", "MUGEN_CHARA_LISTs", "FLOOR_TYPE", "CHANGE_MAPID", "TEMP_CLEAR_CUTIDs" })]
    public class ES3UserType_TempQuestData : ES3ObjectType
    {
        public static ES3Type Instance;

        public ES3UserType_TempQuestData() : base(typeof(TempQuestData))
        {
            Instance = this;
            priority = 1;
        }

        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (TempQuestData)obj;

			// RandomSeed, RandomCount, ResultPoint and LoopNum are all plain ints written with the
			// shared ES3Type_int serializer.
			writer.WriteProperty("RandomSeed", instance.RandomSeed, ES3Type_int.Instance);
			writer.WriteProperty("RandomCount", instance.RandomCount, ES3Type_int.Instance);
			writer.WriteProperty("Difficulty", instance.Difficulty, ES3TypeMgr.GetOrCreateES3Type(typeof(DIFF.Difficulty), true));
			// eDEFFID, FLOOR_TYPE and CHANGE_MAPID share the generic ES3Type_enum. Their concrete
			// enum types (DIFF.EDEFFID, DS.E_DUNGEON_FLOOR_TYPE, MAPDATA.MAPID) are named only on
			// the read side, through the type argument of Read.
			writer.WriteProperty("eDEFFID", instance.eDEFFID, ES3Type_enum.Instance);
			// ClearTime goes through the DateTime serializer while PlayStartTime is a plain float,
			// so the two time values are stored in different forms.
			writer.WriteProperty("ClearTime", instance.ClearTime, ES3Type_DateTime.Instance);
			writer.WriteProperty("ResultPoint", instance.ResultPoint, ES3Type_int.Instance);
			writer.WriteProperty("PlayStartTime", instance.PlayStartTime, ES3Type_float.Instance);
			writer.WriteProperty("NewAbiliids", instance.NewAbiliids, ES3TypeMgr.GetOrCreateES3Type(typeof(List<ABILITY.EABILITID>), true));
			writer.WriteProperty("LoopNum", instance.LoopNum, ES3Type_int.Instance);
			writer.WriteProperty("MUGEN_CHARA_LISTs", instance.MUGEN_CHARA_LISTs, ES3TypeMgr.GetOrCreateES3Type(typeof(List<CHAR.ECHARAID>), true));
			writer.WriteProperty("FLOOR_TYPE", instance.FLOOR_TYPE, ES3Type_enum.Instance);
			writer.WriteProperty("CHANGE_MAPID", instance.CHANGE_MAPID, ES3Type_enum.Instance);
			writer.WriteProperty("TEMP_CLEAR_CUTIDs", instance.TEMP_CLEAR_CUTIDs, ES3TypeMgr.GetOrCreateES3Type(typeof(List<CUT.ECUTID>), true));
		}

        // Fills the given TempQuestData in place. A key absent from the data leaves its field
        // untouched, and each case reads with the same serializer the write side used for that
        // key.
        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (TempQuestData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "RandomSeed":
						instance.RandomSeed = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "RandomCount":
						instance.RandomCount = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "Difficulty":
						instance.Difficulty = reader.Read<DIFF.Difficulty>();
						break;
					case "eDEFFID":
						instance.eDEFFID = reader.Read<DIFF.EDEFFID>(ES3Type_enum.Instance);
						break;
					case "ClearTime":
						instance.ClearTime = reader.Read<System.DateTime>(ES3Type_DateTime.Instance);
						break;
					case "ResultPoint":
						instance.ResultPoint = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "PlayStartTime":
						instance.PlayStartTime = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "NewAbiliids":
						instance.NewAbiliids = reader.Read<System.Collections.Generic.List<ABILITY.EABILITID>>();
						break;
					case "LoopNum":
						instance.LoopNum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "MUGEN_CHARA_LISTs":
						instance.MUGEN_CHARA_LISTs = reader.Read<System.Collections.Generic.List<CHAR.ECHARAID>>();
						break;
					case "FLOOR_TYPE":
						instance.FLOOR_TYPE = reader.Read<DS.E_DUNGEON_FLOOR_TYPE>(ES3Type_enum.Instance);
						break;
					case "CHANGE_MAPID":
						instance.CHANGE_MAPID = reader.Read<MAPDATA.MAPID>(ES3Type_enum.Instance);
						break;
					case "TEMP_CLEAR_CUTIDs":
						instance.TEMP_CLEAR_CUTIDs = reader.Read<System.Collections.Generic.List<CUT.ECUTID>>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
        }

        // Creates the TempQuestData with its parameterless constructor before filling it, so any
        // field whose key is missing keeps that constructor's value.
        protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new TempQuestData();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }

    public class ES3UserType_TempQuestDataArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Takes ES3UserType_TempQuestData.Instance as the element serializer. That class must be
        /// constructed before this one, or null is passed as the element type.
        /// </summary>
        public ES3UserType_TempQuestDataArray() : base(typeof(TempQuestData[]), ES3UserType_TempQuestData.Instance)
        {
            Instance = this;
        }
    }
}
