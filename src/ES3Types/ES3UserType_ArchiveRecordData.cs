/*
 * Teaches Easy Save 3 how to store and load an ACH.ArchiveRecordData. WriteObject emits each field
 * as a named property, and ReadObject walks the properties found in the data, matching each name
 * to a field. The string keys are the only link between the two directions, so a key changed on
 * one side stops that field from loading from existing saves. The parameterless ReadObject creates
 * a fresh record and fills it through the populating overload. A companion array type reuses the
 * element serializer for ArchiveRecordData[] arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ENEMY;
using CUT;
using AMULET;
using ABILITY;
using ACH;
using ITEM;
using MAGIC;
using SSEQ;

namespace ES3Types
{
	/// <summary>
	/// Preserve marks the type so Unity's managed code stripping keeps it; the listed names are the
	/// same keys that WriteObject writes and ReadObject recognises.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute(new string[] { "PlyaTime", "TotalSoloQuestSuccess", "TotalMultiQuestSuccess", "QuestFailure", "EnemyDefeat", "BossDefeat", "RoomSteps", "EMAGICRECORD", "EAMULETRECORD", "ITEMRECORD", "ENEMYRECORD", "ABILITY_RECORD", "eCLREARCUTIDs", "clearQuestInfos", "clearInfoDatas", "STORYIDs", "MAGIC_CHAIN_NUM" })]
	public class ES3UserType_ArchiveRecordData : ES3ObjectType
    {
        // Set by the constructor to the last constructed instance; the array type below reads it,
        // so it stays null until this class has been constructed.
        public static ES3Type Instance = null;

        public ES3UserType_ArchiveRecordData() : base(typeof(ACH.ArchiveRecordData)){ Instance = this; priority = 1;}

		// Writes the seventeen fields in a fixed order; scalars use the built-in int and float
		// serializers, while each list looks up or builds a serializer for its exact List type.
		protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (ACH.ArchiveRecordData)obj;
            
			writer.WriteProperty("PlyaTime", instance.PlyaTime, ES3Type_float.Instance);
			writer.WriteProperty("TotalSoloQuestSuccess", instance.TotalSoloQuestSuccess, ES3Type_int.Instance);
			writer.WriteProperty("TotalMultiQuestSuccess", instance.TotalMultiQuestSuccess, ES3Type_int.Instance);
			writer.WriteProperty("QuestFailure", instance.QuestFailure, ES3Type_int.Instance);
			writer.WriteProperty("EnemyDefeat", instance.EnemyDefeat, ES3Type_int.Instance);
			writer.WriteProperty("BossDefeat", instance.BossDefeat, ES3Type_int.Instance);
			writer.WriteProperty("RoomSteps", instance.RoomSteps, ES3Type_int.Instance);
			writer.WriteProperty("EMAGICRECORD", instance.EMAGICRECORD, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<MAGIC.EMAGICID>), true));
			writer.WriteProperty("EAMULETRECORD", instance.EAMULETRECORD, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<AMULET.EAMULETID>), true));
			writer.WriteProperty("ITEMRECORD", instance.ITEMRECORD, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<ITEM.EITEMID>), true));
			writer.WriteProperty("ENEMYRECORD", instance.ENEMYRECORD, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<ENEMY.EENEMYID>), true));
			writer.WriteProperty("ABILITY_RECORD", instance.ABILITY_RECORD, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<ABILITY.EABILITID>), true));
			writer.WriteProperty("eCLREARCUTIDs", instance.eCLREARCUTIDs, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<CUT.ECUTID>), true));
			writer.WriteProperty("clearQuestInfos", instance.clearQuestInfos, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<ACH.ClearQuestInfo>), true));
			writer.WriteProperty("clearInfoDatas", instance.clearInfoDatas, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<ACH.ClearInfoData>), true));
			writer.WriteProperty("STORYIDs", instance.STORYIDs, ES3Internal.ES3TypeMgr.GetOrCreateES3Type(typeof(List<SSEQ.ESTORYID>), true));
			writer.WriteProperty("MAGIC_CHAIN_NUM", instance.MAGIC_CHAIN_NUM, ES3Type_int.Instance);
        }

		// Fills an existing record from whatever properties the data holds, in the order they were
		// stored; fields whose key is absent keep the value they had before the call.
		protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (ACH.ArchiveRecordData)obj;
            foreach(var propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					case "PlyaTime":
						instance.PlyaTime = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "TotalSoloQuestSuccess":
						instance.TotalSoloQuestSuccess = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "TotalMultiQuestSuccess":
						instance.TotalMultiQuestSuccess = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "QuestFailure":
						instance.QuestFailure = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "EnemyDefeat":
						instance.EnemyDefeat = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "BossDefeat":
						instance.BossDefeat = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "RoomSteps":
						instance.RoomSteps = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "EMAGICRECORD":
						// Lists are read without passing a serializer; the element type comes from
						// the generic argument of Read.
						instance.EMAGICRECORD = reader.Read<System.Collections.Generic.List<MAGIC.EMAGICID>>();
						break;
					case "EAMULETRECORD":
						instance.EAMULETRECORD = reader.Read<System.Collections.Generic.List<AMULET.EAMULETID>>();
						break;
					case "ITEMRECORD":
						instance.ITEMRECORD = reader.Read<System.Collections.Generic.List<ITEM.EITEMID>>();
						break;
					case "ENEMYRECORD":
						instance.ENEMYRECORD = reader.Read<System.Collections.Generic.List<ENEMY.EENEMYID>>();
						break;
					case "ABILITY_RECORD":
						instance.ABILITY_RECORD = reader.Read<System.Collections.Generic.List<ABILITY.EABILITID>>();
						break;
					case "eCLREARCUTIDs":
						instance.eCLREARCUTIDs = reader.Read<System.Collections.Generic.List<CUT.ECUTID>>();
						break;
					case "clearQuestInfos":
						instance.clearQuestInfos = reader.Read<System.Collections.Generic.List<ACH.ClearQuestInfo>>();
						break;
					case "clearInfoDatas":
						instance.clearInfoDatas = reader.Read<System.Collections.Generic.List<ACH.ClearInfoData>>();
						break;
					case "STORYIDs":
						instance.STORYIDs = reader.Read<System.Collections.Generic.List<SSEQ.ESTORYID>>();
						break;
					case "MAGIC_CHAIN_NUM":
						instance.MAGIC_CHAIN_NUM = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
                    // Unknown keys are skipped so the remaining properties of the record still
                    // load.
                    default:
                        reader.Skip();
                        break;
                }
            }
        }

		// Creates a new record with its parameterless constructor, so any defaults it sets survive
		// for keys missing from the data, then populates it.
		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new ACH.ArchiveRecordData();
            ReadObject<T>(reader, instance);
            return instance;
        }
    }


	/// <summary>
	/// Serializer for ArchiveRecordData[]; it captures ES3UserType_ArchiveRecordData.Instance at
	/// construction, so the element serializer must already exist or this type receives null.
	/// </summary>
	public class ES3UserType_ArchiveRecordDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

        public ES3UserType_ArchiveRecordDataArray() : base(typeof(ACH.ArchiveRecordData[]), ES3UserType_ArchiveRecordData.Instance)
		{
			Instance = this;
		}
	}
}
