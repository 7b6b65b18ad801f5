/*
 * Serializes ACH.ClearInfoData for Easy Save 3 by writing each field under a fixed string key and
 * reading them back by matching those keys. Reading accepts properties in any order and skips
 * names it does not know, while keys missing from the data leave the fields as the parameterless
 * constructor set them. The array type builds on the element serializer held in Instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using QUEST;
using DIFF;
using CHAR;
using ACH;

namespace ES3Types
{
	/// <summary>
	/// Preserve keeps the type through Unity's managed code stripping; the listed names are the
	/// same eleven keys used by WriteObject and ReadObject.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute(new string[] { "EQUESTTYPE", "eQUESTID", "eDEFFID", "eCHARAID", "ClearNum", "ClearTime", "FastClearLacrimaData", "ResultPoint", "MaxPointLacrimaData", "WaveCount", "FloorCount" })]
	public class ES3UserType_ClearInfoData : ES3ObjectType
    {
        // Holds the most recently constructed serializer; ES3UserType_ClearInfoDataArray reads it
        // during its own construction.
        public static ES3Type Instance = null;

        public ES3UserType_ClearInfoData() : base(typeof(ACH.ClearInfoData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (ACH.ClearInfoData)obj;
            
			// The four enum fields share the generic enum serializer; on reading, the generic
			// argument of Read supplies the concrete enum type.
			writer.WriteProperty("EQUESTTYPE", instance.EQUESTTYPE, ES3Type_enum.Instance);
			writer.WriteProperty("eQUESTID", instance.eQUESTID, ES3Type_enum.Instance);
			writer.WriteProperty("eDEFFID", instance.eDEFFID, ES3Type_enum.Instance);
			writer.WriteProperty("eCHARAID", instance.eCHARAID, ES3Type_enum.Instance);
			writer.WriteProperty("ClearNum", instance.ClearNum, ES3Type_int.Instance);
			// ClearTime goes through the DateTime serializer so it loads back as a
			// System.DateTime.
			writer.WriteProperty("ClearTime", instance.ClearTime, ES3Type_DateTime.Instance);
			// Both MemoryLacryma lists request a serializer for List<MemoryLacryma> and are read
			// back by generic type without an explicit serializer.
			writer.WriteProperty("FastClearLacrimaData", instance.FastClearLacrimaData, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<global::MemoryLacryma>), true));
			writer.WriteProperty("ResultPoint", instance.ResultPoint, ES3Type_int.Instance);
			writer.WriteProperty("MaxPointLacrimaData", instance.MaxPointLacrimaData, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<global::MemoryLacryma>), true));
			writer.WriteProperty("WaveCount", instance.WaveCount, ES3Type_int.Instance);
			writer.WriteProperty("FloorCount", instance.FloorCount, ES3Type_int.Instance);
        }

		protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (ACH.ClearInfoData)obj;
            foreach(var propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					case "EQUESTTYPE":
						instance.EQUESTTYPE = reader.Read<QUEST.EQUESTTYPE>(ES3Type_enum.Instance);
						break;
					case "eQUESTID":
						instance.eQUESTID = reader.Read<QUEST.EQUESTID>(ES3Type_enum.Instance);
						break;
					case "eDEFFID":
						instance.eDEFFID = reader.Read<DIFF.EDEFFID>(ES3Type_enum.Instance);
						break;
					case "eCHARAID":
						instance.eCHARAID = reader.Read<CHAR.ECHARAID>(ES3Type_enum.Instance);
						break;
					case "ClearNum":
						instance.ClearNum = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "ClearTime":
						instance.ClearTime = reader.Read<System.DateTime>(ES3Type_DateTime.Instance);
						break;
					case "FastClearLacrimaData":
						instance.FastClearLacrimaData = reader.Read<System.Collections.Generic.List<global::MemoryLacryma>>();
						break;
					case "ResultPoint":
						instance.ResultPoint = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "MaxPointLacrimaData":
						instance.MaxPointLacrimaData = reader.Read<System.Collections.Generic.List<global::MemoryLacryma>>();
						break;
					case "WaveCount":
						instance.WaveCount = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "FloorCount":
						instance.FloorCount = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
                    // Names without a matching case are skipped so the rest of the object still
                    // loads.
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

		// Creates an empty ClearInfoData and populates it through the overload above.
		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new ACH.ClearInfoData();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }


	public class ES3UserType_ClearInfoDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

        public ES3UserType_ClearInfoDataArray() : base(typeof(ACH.ClearInfoData[]), ES3UserType_ClearInfoData.Instance)
		{
			Instance = this;
		}
	}
}
