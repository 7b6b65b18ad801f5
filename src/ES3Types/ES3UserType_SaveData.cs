/*
 * Converts a SaveData component to and from Easy Save 3 data as a flat set of named properties.
 * WriteComponent writes every field under a fixed string key. ReadComponent walks the keys found
 * in the stored data and assigns each value back onto an instance it is given, rather than
 * creating one. Nested values go to other ES3Type serializers: some are fetched by type from
 * ES3TypeMgr, and some are taken from the static Instance of another ES3UserType class, so those
 * classes must already have been constructed. The array type reuses this serializer for each
 * element.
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
    /// Preserve keeps Unity's code stripping from removing this class. The property-name list holds
    /// the same 37 keys that WriteComponent writes, so adding a field means adding its key in both
    /// places and in ReadComponent's switch.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    [ES3PropertiesAttribute(new string[] { "SLOT", "PlayableCharacters", "charaDatas", "itemDatas", "ELANTANABILITYID", "itemSlot", "Rank", "RankPoint", "JEWEL", "lacrimaDatas", "infomationDatas", "releasFeature", "OpenQuests", "AcquiredAmulets", "AmuletSlot", "EGUILDADDR", "archiverecord", "AcquiredAchieveRecods", "currentDungeon", "tmpQuestData", "tmpBattleData", "CleraDungeonDatas", "EntryDungeonDatas", "questEntryDatas", "currentAmulet", "eRESUME_TYPE", "optionData", "ScreenData", "tutorials", "uniqueItems", "DungeonFlg", "BattleResumeFlg", "questData", "ClearQuestDatas", "PreDungeonDataSolo", "PreDungeonDataMulti", "CurrentScreen" })]
    public class ES3UserType_SaveData : ES3ComponentType
    {
        // Holds the most recently constructed serializer. ES3UserType_SaveDataArray reads it in
        // its own constructor, so it is null until this constructor has run.
        public static ES3Type Instance;

        // Registers this serializer for the SaveData type and publishes it through Instance.
        // Priority is set to 1, while the array type leaves it at its default.
        public ES3UserType_SaveData() : base(typeof(SaveData))
        {
            Instance = this;
            priority = 1;
        }

        // Writes each field under a string key. ReadComponent later matches on the key, not the
        // position, so the order of these calls can change freely. Renaming a key string, though,
        // leaves older saves holding a value that no longer loads into its field.
        protected override void WriteComponent(object obj, ES3Writer writer)
        {
            var instance = (SaveData)obj;
            
            writer.WriteProperty("SLOT", instance.SLOT, ES3Type_int.Instance);
			// PlayableCharacters and charaDatas are both List<CharaData> and are stored under
			// separate keys, each with its own looked-up list serializer.
			writer.WriteProperty("PlayableCharacters", instance.PlayableCharacters, ES3TypeMgr.GetOrCreateES3Type(typeof(List<CharaData>), true));
			writer.WriteProperty("charaDatas", instance.charaDatas, ES3TypeMgr.GetOrCreateES3Type(typeof(List<CharaData>), true));
			writer.WriteProperty("itemDatas", instance.itemDatas, ES3TypeMgr.GetOrCreateES3Type(typeof(List<ItemData>), true));
			writer.WriteProperty("ELANTANABILITYID", instance.ELANTANABILITYID, ES3TypeMgr.GetOrCreateES3Type(typeof(LANTAN.ELANTANABILITYID), true));
			writer.WriteProperty("itemSlot", instance.itemSlot, ES3Type_int.Instance);
			writer.WriteProperty("Rank", instance.Rank, ES3Type_int.Instance);
			writer.WriteProperty("RankPoint", instance.RankPoint, ES3Type_int.Instance);
			writer.WriteProperty("JEWEL", instance.JEWEL, ES3Type_int.Instance);
			writer.WriteProperty("lacrimaDatas", instance.lacrimaDatas, ES3TypeMgr.GetOrCreateES3Type(typeof(List<LacrimaData>), true));
			writer.WriteProperty("infomationDatas", instance.infomationDatas, ES3TypeMgr.GetOrCreateES3Type(typeof(List<INFO.InfomationData>), true));
			writer.WriteProperty("releasFeature", instance.releasFeature, ES3TypeMgr.GetOrCreateES3Type(typeof(ReleasFeature), true));
			writer.WriteProperty("OpenQuests", instance.OpenQuests, ES3TypeMgr.GetOrCreateES3Type(typeof(List<QUEST.Quest>), true));
			writer.WriteProperty("AcquiredAmulets", instance.AcquiredAmulets, ES3TypeMgr.GetOrCreateES3Type(typeof(List<AMULET.EAMULETID>), true));
			writer.WriteProperty("AmuletSlot", instance.AmuletSlot, ES3Type_int.Instance);
			writer.WriteProperty("EGUILDADDR", instance.EGUILDADDR, ES3TypeMgr.GetOrCreateES3Type(typeof(GUILD.EGUILDID), true));
			// archiverecord, tmpQuestData and optionData use the Instance field of their own
			// ES3UserType class instead of an ES3TypeMgr lookup. If that class has not been
			// constructed yet, Instance is still null at this point.
			writer.WriteProperty("archiverecord", instance.archiverecord, ES3UserType_ArchiveRecordData.Instance);
			writer.WriteProperty("AcquiredAchieveRecods", instance.AcquiredAchieveRecods, ES3TypeMgr.GetOrCreateES3Type(typeof(List<AcquiredAchieveRecod>), true));
			// The same DungeonData lookup serves currentDungeon, PreDungeonDataSolo and
			// PreDungeonDataMulti, and a List<DungeonData> lookup serves CleraDungeonDatas.
			writer.WriteProperty("currentDungeon", instance.currentDungeon, ES3TypeMgr.GetOrCreateES3Type(typeof(DungeonData), true));
			writer.WriteProperty("tmpQuestData", instance.tmpQuestData, ES3UserType_TempQuestData.Instance);
			writer.WriteProperty("tmpBattleData", instance.tmpBattleData, ES3TypeMgr.GetOrCreateES3Type(typeof(TempBattleData), true));
			writer.WriteProperty("CleraDungeonDatas", instance.CleraDungeonDatas, ES3TypeMgr.GetOrCreateES3Type(typeof(List<DungeonData>), true));
			writer.WriteProperty("EntryDungeonDatas", instance.EntryDungeonDatas, ES3TypeMgr.GetOrCreateES3Type(typeof(List<EntryDungeonData>), true));
			writer.WriteProperty("questEntryDatas", instance.questEntryDatas, ES3TypeMgr.GetOrCreateES3Type(typeof(List<QuestEntryData>), true));
			writer.WriteProperty("currentAmulet", instance.currentAmulet, ES3TypeMgr.GetOrCreateES3Type(typeof(List<AmuletData>), true));
			writer.WriteProperty("eRESUME_TYPE", instance.eRESUME_TYPE, ES3TypeMgr.GetOrCreateES3Type(typeof(ERESUME_TYPE), true));
			writer.WriteProperty("optionData", instance.optionData, ES3UserType_OptionData.Instance);
			writer.WriteProperty("ScreenData", instance.ScreenData, ES3TypeMgr.GetOrCreateES3Type(typeof(ScreenSaveData), true));
			writer.WriteProperty("tutorials", instance.tutorials, ES3TypeMgr.GetOrCreateES3Type(typeof(List<SaveData.TutorialState>), true));
			writer.WriteProperty("uniqueItems", instance.uniqueItems, ES3TypeMgr.GetOrCreateES3Type(typeof(List<UNIQUE.EUNIQUITEMID>), true));
			writer.WriteProperty("DungeonFlg", instance.DungeonFlg, ES3Type_bool.Instance);
			writer.WriteProperty("BattleResumeFlg", instance.BattleResumeFlg, ES3Type_bool.Instance);
			writer.WriteProperty("questData", instance.questData, ES3TypeMgr.GetOrCreateES3Type(typeof(QUEST.QuestData), true));
			writer.WriteProperty("ClearQuestDatas", instance.ClearQuestDatas, ES3TypeMgr.GetOrCreateES3Type(typeof(List<ClearQuestData>), true));
			writer.WriteProperty("PreDungeonDataSolo", instance.PreDungeonDataSolo, ES3TypeMgr.GetOrCreateES3Type(typeof(DungeonData), true));
			writer.WriteProperty("PreDungeonDataMulti", instance.PreDungeonDataMulti, ES3TypeMgr.GetOrCreateES3Type(typeof(DungeonData), true));
			writer.WriteProperty("CurrentScreen", instance.CurrentScreen, ES3TypeMgr.GetOrCreateES3Type(typeof(COMDATA.ESCREEN), true));
		}

        // Fills an existing SaveData in place instead of returning a new one. Any field whose key
        // is absent from the stored data keeps the value the instance already had, so a save
        // written before a key existed still loads.
        protected override void ReadComponent<T>(ES3Reader reader, object obj)
        {
            var instance = (SaveData)obj;
			// reader.Properties yields the stored keys one at a time. Each case must consume
			// exactly that key's value so the reader stands at the next key when the loop
			// advances.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "SLOT":
						// Primitive fields pass their ES3Type explicitly, while most other cases
						// call Read<T>() and let the reader resolve the serializer from T. Either
						// way, the serializer used here has to agree with the one the write side
						// used for the same key.
						instance.SLOT = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "PlayableCharacters":
						instance.PlayableCharacters = reader.Read<System.Collections.Generic.List<CharaData>>();
						break;
					case "charaDatas":
						instance.charaDatas = reader.Read<System.Collections.Generic.List<CharaData>>();
						break;
					case "itemDatas":
						instance.itemDatas = reader.Read<System.Collections.Generic.List<ItemData>>();
						break;
					case "ELANTANABILITYID":
						instance.ELANTANABILITYID = reader.Read<LANTAN.ELANTANABILITYID>();
						break;
					case "itemSlot":
						instance.itemSlot = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "Rank":
						instance.Rank = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "RankPoint":
						instance.RankPoint = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "JEWEL":
						instance.JEWEL = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "lacrimaDatas":
						instance.lacrimaDatas = reader.Read<System.Collections.Generic.List<LacrimaData>>();
						break;
					case "infomationDatas":
						instance.infomationDatas = reader.Read<System.Collections.Generic.List<INFO.InfomationData>>();
						break;
					case "releasFeature":
						instance.releasFeature = reader.Read<ReleasFeature>();
						break;
					case "OpenQuests":
						instance.OpenQuests = reader.Read<System.Collections.Generic.List<QUEST.Quest>>();
						break;
					case "AcquiredAmulets":
						instance.AcquiredAmulets = reader.Read<System.Collections.Generic.List<AMULET.EAMULETID>>();
						break;
					case "AmuletSlot":
						instance.AmuletSlot = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "EGUILDADDR":
						instance.EGUILDADDR = reader.Read<GUILD.EGUILDID>();
						break;
					case "archiverecord":
						// Reads through ES3UserType_ArchiveRecordData.Instance, the same
						// serializer WriteComponent used for this key, and types the result as
						// ACH.ArchiveRecordData.
						instance.archiverecord = reader.Read<ACH.ArchiveRecordData>(ES3UserType_ArchiveRecordData.Instance);
						break;
					case "AcquiredAchieveRecods":
						instance.AcquiredAchieveRecods = reader.Read<System.Collections.Generic.List<AcquiredAchieveRecod>>();
						break;
					case "currentDungeon":
						instance.currentDungeon = reader.Read<DungeonData>();
						break;
					case "tmpQuestData":
						instance.tmpQuestData = reader.Read<TempQuestData>(ES3UserType_TempQuestData.Instance);
						break;
					case "tmpBattleData":
						instance.tmpBattleData = reader.Read<TempBattleData>();
						break;
					case "CleraDungeonDatas":
						instance.CleraDungeonDatas = reader.Read<System.Collections.Generic.List<DungeonData>>();
						break;
					case "EntryDungeonDatas":
						instance.EntryDungeonDatas = reader.Read<System.Collections.Generic.List<EntryDungeonData>>();
						break;
					case "questEntryDatas":
						instance.questEntryDatas = reader.Read<System.Collections.Generic.List<QuestEntryData>>();
						break;
					case "currentAmulet":
						instance.currentAmulet = reader.Read<System.Collections.Generic.List<AmuletData>>();
						break;
					case "eRESUME_TYPE":
						instance.eRESUME_TYPE = reader.Read<ERESUME_TYPE>();
						break;
					case "optionData":
						instance.optionData = reader.Read<OptionData>(ES3UserType_OptionData.Instance);
						break;
					case "ScreenData":
						instance.ScreenData = reader.Read<ScreenSaveData>();
						break;
					case "tutorials":
						instance.tutorials = reader.Read<System.Collections.Generic.List<SaveData.TutorialState>>();
						break;
					case "uniqueItems":
						instance.uniqueItems = reader.Read<System.Collections.Generic.List<UNIQUE.EUNIQUITEMID>>();
						break;
					case "DungeonFlg":
						instance.DungeonFlg = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "BattleResumeFlg":
						instance.BattleResumeFlg = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "questData":
						instance.questData = reader.Read<QUEST.QuestData>();
						break;
					case "ClearQuestDatas":
						instance.ClearQuestDatas = reader.Read<System.Collections.Generic.List<ClearQuestData>>();
						break;
					case "PreDungeonDataSolo":
						instance.PreDungeonDataSolo = reader.Read<DungeonData>();
						break;
					case "PreDungeonDataMulti":
						instance.PreDungeonDataMulti = reader.Read<DungeonData>();
						break;
					case "CurrentScreen":
						instance.CurrentScreen = reader.Read<COMDATA.ESCREEN>();
						break;
					default:
						// A key matching none of the cases, such as one renamed or removed from
						// this switch, has its value skipped so the loop can carry on with the
						// next key without failing.
						reader.Skip();
						break;
				}
			}
        }
    }

    /// <summary>
    /// Serializes SaveData[] by handing each element to the SaveData serializer.
    /// </summary>
    public class ES3UserType_SaveDataArray : ES3ArrayType
    {
        public static ES3Type Instance;

        /// <summary>
        /// Captures ES3UserType_SaveData.Instance at construction time. If the element serializer
        /// has not been built yet, null is passed as the element type.
        /// </summary>
        public ES3UserType_SaveDataArray() : base(typeof(SaveData[]), ES3UserType_SaveData.Instance)
        {
            Instance = this;
        }
    }
}
