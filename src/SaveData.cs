/*
 * Holds one save slot's whole progress as a MonoBehaviour whose public fields are what gets
 * serialized. A new game runs Initialized, which replaces every list and nested object with a
 * fresh instance and reads the starting amulets from GameManager.Ins, so the GameManager singleton
 * and its masters must exist first. After a load, InitializedExSaveData replaces the list and
 * object fields that came back null. The acquisition methods change the matching collection and
 * then pass one UpdateArchiveRecordData_in to archiverecord. The dungeon point helpers work only
 * on counters already in currentDungeon.
 */
using System.Collections.Generic;
using UnityEngine;
using ABILITY;
using ACH;
using AMULET;
using CHAR;
using DUNRANK;
using ENEMY;
using GUILD;
using INFO;
using MAGIC;
using QUEST;

/// <summary>
/// One save slot: the component on the GameManager object that GameManager.Save/Load writes and
/// reads through ES3UserType_SaveData. The fields are the serializer's keys.
/// </summary>
public class SaveData : MonoBehaviour
{
    /// <summary>
    /// 既読チュートリアル
    /// </summary>
    [System.Serializable]
    public class TutorialState
    {
        public TUT.TUTORIALID ID;
        public bool Read;
    }

    public int SLOT;

    // 所持キャラ
    public List<CharaData> PlayableCharacters = new List<CharaData>();
    // ダンジョンに入ったパーティー（先頭がメイン）
    public List<CharaData> charaDatas = new List<CharaData>();

    /// <summary>
    /// SetItem adds one new entry per call and never merges with an existing entry of the same item
    /// id, so each entry here uses one holding slot.
    /// </summary>
    public List<ItemData> itemDatas = new List<ItemData>();
    public LANTAN.ELANTANABILITYID ELANTANABILITYID;
    public int itemSlot;

    /// <summary>
    /// Starts at 1 both here and in Initialized, so a fresh slot begins at rank 1.
    /// </summary>
    public int Rank = 1;
    public int RankPoint;
    public int JEWEL;

    public List<LacrimaData> lacrimaDatas = new List<LacrimaData>();
    public List<InfomationData> infomationDatas = new List<InfomationData>();
    public ReleasFeature releasFeature = new ReleasFeature();
    public List<Quest> OpenQuests = new List<Quest>();

    public List<EAMULETID> AcquiredAmulets = new List<EAMULETID>();
    /// <summary>
    /// Starts at 1 both here and in Initialized.
    /// </summary>
    public int AmuletSlot = 1;
    public EGUILDID EGUILDADDR;

    public ArchiveRecordData archiverecord = new ArchiveRecordData();
    public List<AcquiredAchieveRecod> AcquiredAchieveRecods = new List<AcquiredAchieveRecod>();

    public DungeonData currentDungeon = new DungeonData();
    public TempQuestData tmpQuestData = new TempQuestData();
    public TempBattleData tmpBattleData = new TempBattleData();
    public List<DungeonData> CleraDungeonDatas = new List<DungeonData>();
    public List<EntryDungeonData> EntryDungeonDatas = new List<EntryDungeonData>();
    public List<QuestEntryData> questEntryDatas = new List<QuestEntryData>();
    public List<AmuletData> currentAmulet = new List<AmuletData>();

    /// <summary>
    /// A new game resumes at GUILD, which Initialized sets again.
    /// </summary>
    public ERESUME_TYPE eRESUME_TYPE = ERESUME_TYPE.GUILD;
    public OptionData optionData = new OptionData();
    public ScreenSaveData ScreenData = new ScreenSaveData();
    public List<TutorialState> tutorials = new List<TutorialState>();
    public List<UNIQUE.EUNIQUITEMID> uniqueItems = new List<UNIQUE.EUNIQUITEMID>();

    public bool DungeonFlg;
    public bool BattleResumeFlg;

    public QuestData questData = new QuestData();
    public List<ClearQuestData> ClearQuestDatas = new List<ClearQuestData>();
    public DungeonData PreDungeonDataSolo = new DungeonData();
    public DungeonData PreDungeonDataMulti = new DungeonData();
    public COMDATA.ESCREEN CurrentScreen;

    /// <summary>
    /// 新規ゲームのセーブデータ。SLOT は呼び出し側が先に入れる。
    /// </summary>
    public void Initialized()
    {
        // Each field gets a new instance rather than being cleared. Anything elsewhere that still
        // holds the old lists keeps their old contents and no longer sees this save's data.
        PlayableCharacters = new List<CharaData>();
        charaDatas = new List<CharaData>();
        itemDatas = new List<ItemData>();
        ELANTANABILITYID = default;
        itemSlot = 0;
        Rank = 1;
        RankPoint = 0;
        JEWEL = 0;
        lacrimaDatas = new List<LacrimaData>();
        infomationDatas = new List<InfomationData>();
        releasFeature = new ReleasFeature();
        OpenQuests = new List<Quest>();

        // 初期アミュレット
        AcquiredAmulets = new List<EAMULETID>();
        // If initSaveData or its eABILITIDs list is null, the new game starts with an empty
        // AcquiredAmulets. Otherwise every id in that list is copied in, duplicates included.
        var initSaveData = GameManager.Ins.systemVariableMaster.initSaveData;
        if (initSaveData != null && initSaveData.eABILITIDs != null)
        {
            AcquiredAmulets.AddRange(initSaveData.eABILITIDs);
        }
        AmuletSlot = 1;
        EGUILDADDR = default;

        archiverecord = new ArchiveRecordData();
        AcquiredAchieveRecods = new List<AcquiredAchieveRecod>();

        currentDungeon = new DungeonData();
        tmpQuestData = new TempQuestData();
        // Only tmpQuestData is passed through its own Initialize; tmpBattleData relies on its
        // field initializers.
        tmpQuestData.Initialize();
        tmpBattleData = new TempBattleData();
        CleraDungeonDatas = new List<DungeonData>();
        EntryDungeonDatas = new List<EntryDungeonData>();
        questEntryDatas = new List<QuestEntryData>();
        currentAmulet = new List<AmuletData>();

        eRESUME_TYPE = ERESUME_TYPE.GUILD;
        optionData = new OptionData();
        // Both here and in InitializedExSaveData, a newly built OptionData always goes through
        // Init before use.
        optionData.Init();
        ScreenData = new ScreenSaveData();
        tutorials = new List<TutorialState>();
        uniqueItems = new List<UNIQUE.EUNIQUITEMID>();

        DungeonFlg = false;
        BattleResumeFlg = false;

        questData = new QuestData();
        ClearQuestDatas = new List<ClearQuestData>();
        PreDungeonDataSolo = new DungeonData();
        PreDungeonDataMulti = new DungeonData();
        CurrentScreen = default;
    }

    /// <summary>
    /// 読み込んだセーブデータの補完。古いセーブに無いキーの項目を空で作る。
    /// </summary>
    public void InitializedExSaveData()
    {
        // Only null references are replaced. Lists and objects that came back from the save, even
        // empty ones, are kept as loaded, and value fields are not touched.
        if (PlayableCharacters == null) PlayableCharacters = new List<CharaData>();
        if (charaDatas == null) charaDatas = new List<CharaData>();
        if (itemDatas == null) itemDatas = new List<ItemData>();
        if (lacrimaDatas == null) lacrimaDatas = new List<LacrimaData>();
        if (infomationDatas == null) infomationDatas = new List<InfomationData>();
        if (releasFeature == null) releasFeature = new ReleasFeature();
        if (OpenQuests == null) OpenQuests = new List<Quest>();
        if (AcquiredAmulets == null) AcquiredAmulets = new List<EAMULETID>();
        if (archiverecord == null) archiverecord = new ArchiveRecordData();
        if (AcquiredAchieveRecods == null) AcquiredAchieveRecods = new List<AcquiredAchieveRecod>();
        if (currentDungeon == null) currentDungeon = new DungeonData();
        if (tmpBattleData == null) tmpBattleData = new TempBattleData();
        if (CleraDungeonDatas == null) CleraDungeonDatas = new List<DungeonData>();
        if (EntryDungeonDatas == null) EntryDungeonDatas = new List<EntryDungeonData>();
        if (questEntryDatas == null) questEntryDatas = new List<QuestEntryData>();
        if (currentAmulet == null) currentAmulet = new List<AmuletData>();
        // A rebuilt OptionData gets Init, the same as in a new game, so a save without options
        // data gets the new-game defaults.
        if (optionData == null)
        {
            optionData = new OptionData();
            optionData.Init();
        }
        if (ScreenData == null) ScreenData = new ScreenSaveData();
        if (tutorials == null) tutorials = new List<TutorialState>();
        if (uniqueItems == null) uniqueItems = new List<UNIQUE.EUNIQUITEMID>();
        if (ClearQuestDatas == null) ClearQuestDatas = new List<ClearQuestData>();
    }

    #region キャラ
    /// <summary>
    /// パーティーの先頭のキャラ。パーティーがいなければ null。
    /// </summary>
    public CharaData GetMainCharaData()
    {
        // Index 0 is the main character, so this returns null when the party list is null or
        // empty.
        return GetCharaData(0);
    }

    /// <summary>
    /// パーティーの index 番目（CharaInit で SEQ と同じ）のキャラ。空きなら null。
    /// </summary>
    public CharaData GetCharaData(int index)
    {
        // Any index outside the list returns null instead of throwing. With 3 members, index 3 or
        // -1 both give null.
        if (charaDatas == null || index < 0 || charaDatas.Count <= index)
        {
            return null;
        }
        return charaDatas[index];
    }
    #endregion

    #region 取得（アーカイブレコードへの記録を含む）
    /// <summary>
    /// 魔法をデッキの最後に加える
    /// </summary>
    public void SetMagic(MemoryLacryma memoryLacryma, MagicSlotData magicSlotData)
    {
        // The card goes into the deck first and is recorded in the archive second. Nothing checks
        // whether the same magic id is already in MagicList, so duplicates are allowed.
        memoryLacryma.MagicList.Add(magicSlotData);
        RecordMagic(magicSlotData.EMAGICID);
    }

    /// <summary>
    /// 魔法をデッキの index の位置に加える
    /// </summary>
    public void SetMagicInsart(MemoryLacryma memoryLacryma, MagicSlotData magicSlotData, int index)
    {
        // List.Insert throws ArgumentOutOfRangeException for an index below 0 or above Count, and
        // then the archive is not updated. An index equal to Count appends, the same as SetMagic.
        memoryLacryma.MagicList.Insert(index, magicSlotData);
        RecordMagic(magicSlotData.EMAGICID);
    }

    /// <summary>
    /// 戦闘中にデッキへ追加されたカードの記録（デッキへは呼び出し側が入れる）
    /// </summary>
    public void SetMagicADD_CARDS(MagicSlotData magicSlotData)
    {
        // This only records the magic in the archive. Adding the card to a deck is left to the
        // caller.
        RecordMagic(magicSlotData.EMAGICID);
    }

    private void RecordMagic(EMAGICID eMAGICID)
    {
        // Only eCONDITION and the one id that matches it are set; the other fields of the request
        // keep their defaults. The other record helpers in this class follow the same pattern.
        UpdateArchiveRecordData_in data_In = new UpdateArchiveRecordData_in();
        data_In.eCONDITION = ECONDITION.MAGIC_RECORD;
        data_In.eMAGICID = eMAGICID;
        archiverecord.UpdateArchiveRecordData(data_In);
    }

    /// <summary>
    /// アビリティ取得
    /// </summary>
    public void SetAbility(MemoryLacryma memoryLacryma, EABILITID eABILITID)
    {
        // The ability id is added even if AbilityIds already holds it, and the archive is updated
        // on every call.
        memoryLacryma.AbilityIds.Add(eABILITID);

        UpdateArchiveRecordData_in data_In = new UpdateArchiveRecordData_in();
        data_In.eCONDITION = ECONDITION.ABILITY_RECODE;
        data_In.eABILITID = eABILITID;
        archiverecord.UpdateArchiveRecordData(data_In);
    }

    /// <summary>
    /// アイテム取得。1件が所持枠を1つ使う（枠の確認は呼び出し側）
    /// </summary>
    public void SetItem(ItemData itemData)
    {
        // Only eITEMID and Number are copied into a new ItemData, so later changes to the caller's
        // object do not reach the inventory.
        ItemData data = new ItemData();
        data.eITEMID = itemData.eITEMID;
        data.Number = itemData.Number;
        itemDatas.Add(data);

        UpdateArchiveRecordData_in data_In = new UpdateArchiveRecordData_in();
        data_In.eCONDITION = ECONDITION.ITEM_RECORD;
        data_In.eITEMID = itemData.eITEMID;
        archiverecord.UpdateArchiveRecordData(data_In);
    }

    /// <summary>
    /// アミュレットの所持登録
    /// </summary>
    public void SetAmulet(EAMULETID eAMULETID)
    {
        // An id already owned is not added again, but the archive record is still updated on every
        // call.
        if (AcquiredAmulets.FindIndex(am => am == eAMULETID) == -1)
        {
            AcquiredAmulets.Add(eAMULETID);
        }
        RecordAmulet(eAMULETID);
    }

    /// <summary>
    /// ダンジョン中に拾ったアミュレットを装備中に加える
    /// </summary>
    public void SetAmuletInstant(AmuletData amuletData)
    {
        // Unlike SetAmulet, this adds the AmuletData to the equipped list without checking for
        // duplicates.
        currentAmulet.Add(amuletData);
        RecordAmulet(amuletData.eAMULETID);
    }

    private void RecordAmulet(EAMULETID eAMULETID)
    {
        UpdateArchiveRecordData_in data_In = new UpdateArchiveRecordData_in();
        data_In.eCONDITION = ECONDITION.AMULET_RECORD;
        data_In.eAMULETID = eAMULETID;
        archiverecord.UpdateArchiveRecordData(data_In);
    }

    /// <summary>
    /// 出会った敵の記録
    /// </summary>
    public void SetEnemyRecode(EENEMYID eENEMYID)
    {
        // This changes nothing but the archive record.
        UpdateArchiveRecordData_in data_In = new UpdateArchiveRecordData_in();
        data_In.eCONDITION = ECONDITION.ENEMY_RECORD;
        data_In.eENEMYID = eENEMYID;
        archiverecord.UpdateArchiveRecordData(data_In);
    }
    #endregion

    /// <summary>
    /// 所持ラクリマ（LIFE）の数
    /// </summary>
    public int GetLacrimaNum()
    {
        // If there are several LIFE entries, only the first one found is counted. With no LIFE
        // entry the count is 0.
        LacrimaData lacrimaData = lacrimaDatas.Find(ld => ld.eLACRIMAID == LA.ELACRIMAID.LIFE);
        if (lacrimaData == null)
        {
            return 0;
        }
        return lacrimaData.Number;
    }

    /// <summary>
    /// 情報画面で順に見せるお知らせを積む
    /// </summary>
    public void AddInfomation(EINFO_TYPE eINFO_TYPE, ECHARAID eCHARAID,
        EAMULETID eAMULETID = EAMULETID.AM_NONE, EQUESTID eQUESTID = EQUESTID.QS_NONE,
        EGUILDID eGUILDID = EGUILDID.GL_NONE, EMAGICID eMAGICID = EMAGICID.NONE,
        EINFO_IN_TYPE eINFO_IN_TYPE = EINFO_IN_TYPE.NONE)
    {
        // Optional arguments that are not given keep their NONE values. Each notice goes to the
        // end of infomationDatas, so notices are kept in the order they were added.
        InfomationData infomationData = new InfomationData();
        infomationData.eINFO = eINFO_TYPE;
        infomationData.eCHARAID = eCHARAID;
        infomationData.aMULETID = eAMULETID;
        infomationData.qUESTID = eQUESTID;
        infomationData.eGUILDID = eGUILDID;
        infomationData.eMAGICID = eMAGICID;
        infomationData.eINFO_IN_TYPE = eINFO_IN_TYPE;
        infomationDatas.Add(infomationData);
    }

    #region ダンジョンポイント
    /// <summary>
    /// 今のダンジョンのポイントカウンターに加算
    /// </summary>
    public void DPCountAdd(EGUNGEONPOINTID eGUNGEONPOINTID, int num)
    {
        // If currentDungeon has no counter with this id, nothing happens and no counter is
        // created. A negative num lowers the count.
        DPointCountr dPointCountr = currentDungeon.dPoints.Find(dp => dp.ID == eGUNGEONPOINTID);
        if (dPointCountr != null)
        {
            dPointCountr.Num += num;
        }
    }

    /// <summary>
    /// 今のダンジョンのポイントカウンターを上書き
    /// </summary>
    public void DPCountSet(EGUNGEONPOINTID eGUNGEONPOINTID, int num)
    {
        // Like DPCountAdd, this does nothing when the counter does not exist. It replaces Num
        // outright, so setting 0 resets a counter.
        DPointCountr dPointCountr = currentDungeon.dPoints.Find(dp => dp.ID == eGUNGEONPOINTID);
        if (dPointCountr != null)
        {
            dPointCountr.Num = num;
        }
    }
    #endregion
}
