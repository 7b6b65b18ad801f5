/*
 * Keeps a player's running statistics and sets of collected ids, and grants tiered achievements
 * from them. UpdateArchiveRecordData is the entry point. Except for a few conditions, it does
 * nothing during the tutorial. Otherwise it adds to a counter, adds an id once, or hands a quest
 * clear to UpdateClearData, and then calls CheckAchieve. CheckAchieve walks the master achievement
 * list and, for each achievement with tiers left, calls CheckAchiveData starting at the stored
 * level. A met tier goes to GetAchieve, which shows a popup, pays any amulet reward and raises the
 * level in the save data's AcquiredAchieveRecods. GetAchieveRatio and GetAchieveValue read the
 * same state to report progress toward the next tier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ACH
{
    /// <summary>
    /// Holds the counters and id lists that every achievement check reads; each list starts as an
    /// empty instance, so the Count and FindIndex calls below do not need a null check.
    /// </summary>
    [System.Serializable]
    public class ArchiveRecordData
    {
        /// <summary>
        /// Each record list gains an entry only through UpdateArchiveRecordData, which checks
        /// FindIndex first, so there each id appears at most once; the *_RECORD tiers compare
        /// against the list's Count.
        /// </summary>
        public List<MAGIC.EMAGICID> EMAGICRECORD = new List<MAGIC.EMAGICID>();
        public List<AMULET.EAMULETID> EAMULETRECORD = new List<AMULET.EAMULETID>();
        public List<ITEM.EITEMID> ITEMRECORD = new List<ITEM.EITEMID>();
        public List<ENEMY.EENEMYID> ENEMYRECORD = new List<ENEMY.EENEMYID>();
        public List<ABILITY.EABILITID> ABILITY_RECORD = new List<ABILITY.EABILITID>();

        /// <summary>
        /// Adds up floatValue from each PLAY_TIME update; GetAchieveValue truncates it to an int,
        /// while CheckAchiveData and GetAchieveRatio use the float as is.
        /// </summary>
        public float PlyaTime;
        /// <summary>
        /// These counters add data_In.Value exactly as given, with no lower bound, so a negative
        /// Value lowers them.
        /// </summary>
        public int TotalSoloQuestSuccess;
        public int TotalMultiQuestSuccess;
        public int TotalMugenQuestSuccess;
        public int QuestFailure;

        public int EnemyDefeat;
        public int BossDefeat;
        public int RoomSteps;
        /// <summary>
        /// Adds up Value from each MAGIC_CHAIN_RECODE update, so it holds a running total and not a
        /// best chain.
        /// </summary>
        public int MAGIC_CHAIN_NUM;
        /// <summary>
        /// Filled without duplicates by both CUT_SCENE and CUT_SCENE_ALL updates and emptied of an
        /// id by RemoveCUTID; the cut-scene tier checks in this class ask UtilityManager.IsCLEARCUT
        /// and do not read this list.
        /// </summary>
        public List<CUT.ECUTID> eCLREARCUTIDs = new List<CUT.ECUTID>();

        public List<ClearQuestInfo> clearQuestInfos = new List<ClearQuestInfo>();
        /// <summary>
        /// Holds one entry per quest and difficulty, and for SOLO also per character;
        /// UpdateClearData merges into it and GetMatchingClearQuestInfoCount reads ClearNum from
        /// it.
        /// </summary>
        public List<ClearInfoData> clearInfoDatas = new List<ClearInfoData>();
        public List<SSEQ.ESTORYID> STORYIDs = new List<SSEQ.ESTORYID>();

        /// <summary>
        /// Applies one event to the stored statistics and then re-checks every achievement; any
        /// condition not listed in the switch, and any tutorial-blocked event, changes nothing.
        /// </summary>
        public void UpdateArchiveRecordData(UpdateArchiveRecordData_in data_In)
        {

            Debug.Log("==> Call UpdateArchiveRecordData");
            // Returning here also skips CheckAchieve, so no achievement can be granted from an
            // update that the tutorial blocks.
            if (CheckTutorial(data_In.eCONDITION))
            {
                Debug.Log(" ==> Call UpdateArchiveRecordData Tutorial return");
                return;
            }
            switch (data_In.eCONDITION)
            {
                case ECONDITION.PLAY_TIME:
                    // PLAY_TIME is the only case that reads floatValue; for example, 12.5 added to
                    // 100 gives 112.5.
                    PlyaTime += data_In.floatValue; 
                    break;
                case ECONDITION.QUEST_SUCCESS_SOLO:
                    TotalSoloQuestSuccess += data_In.Value; 
                    break;
                case ECONDITION.QUEST_SUCCESS_MULTI:
                    TotalMultiQuestSuccess += data_In.Value; 
                    break;
                case ECONDITION.QUEST_SUCCESS_MUGEN:
                    TotalMugenQuestSuccess += data_In.Value; 
                    break;

                case ECONDITION.QUEST_FAILURE:
                    QuestFailure += data_In.Value;
                    break;
                case ECONDITION.ENEMY_DEFEAT:
                    EnemyDefeat += data_In.Value;
                    break;
                case ECONDITION.BOSS_SDEFEAT:
                    BossDefeat += data_In.Value;
                    break;
                case ECONDITION.ROOM_STEPS:
                    RoomSteps += data_In.Value;
                    break;
                case ECONDITION.MAGIC_RECORD:
                    // FindIndex returns -1 only when the id is absent, so a repeated id is
                    // ignored; CheckAchieve still runs afterwards.
                    if (EMAGICRECORD.FindIndex(cm => cm == data_In.eMAGICID) == -1)
                    {
                        EMAGICRECORD.Add(data_In.eMAGICID);
                    }
                    break;
                case ECONDITION.AMULET_RECORD:
                    if (EAMULETRECORD.FindIndex(cm => cm == data_In.eAMULETID) == -1)
                    {
                        EAMULETRECORD.Add(data_In.eAMULETID);
                    }
                    break;
                case ECONDITION.ABILITY_RECODE:
                    if (ABILITY_RECORD.FindIndex(cm => cm == data_In.eABILITID) == -1)
                    {
                        ABILITY_RECORD.Add(data_In.eABILITID);
                    }
                    break;
                case ECONDITION.ITEM_RECORD:
                    if (ITEMRECORD.FindIndex(cm => cm == data_In.eITEMID) == -1)
                    {
                        ITEMRECORD.Add(data_In.eITEMID);
                    }
                    break;
                case ECONDITION.ENEMY_RECORD:
                    if (ENEMYRECORD.FindIndex(cm => cm == data_In.eENEMYID) == -1)
                    {
                        ENEMYRECORD.Add(data_In.eENEMYID);
                    }
                    break;
                case ECONDITION.QUEST_RECORD:
                    // Reads the input's ClearInfoData, which the input class creates on
                    // construction, so it is not null unless a caller replaces it.
                    UpdateClearData(data_In.ClearInfoData);
                    break;
                case ECONDITION.STORY_RECODE:
                    if (STORYIDs.FindIndex(cm => cm == data_In.sTORYID) == -1)
                    {
                        STORYIDs.Add(data_In.sTORYID);
                    }
                    break;
                case ECONDITION.CUT_SCENE:
                    if (eCLREARCUTIDs.FindIndex(cm => cm == data_In.CUTID) == -1)
                    {
                        eCLREARCUTIDs.Add(data_In.CUTID);
                    }
                    break;
                // Stored in exactly the same way as CUT_SCENE; the two conditions differ only in
                // how CheckAchiveData tests their tiers.
                case ECONDITION.CUT_SCENE_ALL:
                    if (eCLREARCUTIDs.FindIndex(cm => cm == data_In.CUTID) == -1)
                    {
                        eCLREARCUTIDs.Add(data_In.CUTID);
                    }
                    break;
                case ECONDITION.MAGIC_CHAIN_RECODE:
                    MAGIC_CHAIN_NUM += data_In.Value;
                    break;
            }
            // Runs after every update that got past the tutorial check, even when nothing changed,
            // such as a duplicate id, and rescans the whole achievement list.
            CheckAchieve();
        }



        /// <summary>
        /// Returns true, meaning skip, only while UtilityManager reports the tutorial and the
        /// condition is not PLAY_TIME, CUT_SCENE or STORY_RECODE; outside the tutorial every
        /// condition passes.
        /// </summary>
        bool CheckTutorial(ECONDITION eCONDITION)
        {
            bool ret = false;
            if (UtilityManager.Ins.IsTutorial())
            {
                Debug.Log(" ==> Call CheckTutorial");
                switch (eCONDITION)
                {
                    case ECONDITION.PLAY_TIME:
                        break;
                    case ECONDITION.CUT_SCENE:
                        break;
                    case ECONDITION.STORY_RECODE:
                        break;
                    default:
                        ret = true;
                        break;
                }
            }
           Debug.Log(" ==> Call CheckTutorial" + ret.ToString());

            return ret;
        }
        /// <summary>
        /// RemoveAll drops every copy of the id; achievement levels already granted are left as
        /// they are.
        /// </summary>
        public void RemoveCUTID(CUT.ECUTID eCUTID)
        {
            eCLREARCUTIDs.RemoveAll(c => c == eCUTID);
        }
        /// <summary>
        /// For each achievement, finds the stored level and hands the unfinished ones to
        /// CheckAchiveData; an achievement whose level equals its tier count is skipped, so fully
        /// completed ones cost only the lookup.
        /// </summary>
        void CheckAchieve()
        {
            SaveData saveData = GameManager.Ins.GetSaveData();

            foreach (Achieve achieve in GameManager.Ins.achieveMaster.Achieves)
            {
                // Per-character achievements keep one record per achievement and character, so
                // each playable character is checked on its own from its own level.
                if (achieve.CHARACTERFLG)
                {
                    foreach (CHAR.CharaData C in saveData.PlayableCharacters)
                    {
                        AcquiredAchieveRecod acquiredAchieveRecod = saveData.AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == achieve.ID && ac.ECHARAID == C.PlayerData.eCHARAID);
                        // A missing record means level 0. For example, with 3 tiers a record at
                        // level 3 is skipped, while one at level 1 makes CheckAchiveData start at
                        // tier index 1.
                        if (acquiredAchieveRecod == null || achieve.RankValue.Count != acquiredAchieveRecod.ACHIVE_LEVEL)
                        {
                            var Level = (acquiredAchieveRecod != null) ? acquiredAchieveRecod.ACHIVE_LEVEL : 0;
                            CheckAchiveData(Level, achieve, C.PlayerData.eCHARAID);
                        }
                    }

                }
                else
                {
                    // Matches on the achievement ID alone and takes the first record found.
                    AcquiredAchieveRecod acquiredAchieveRecod = saveData.AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == achieve.ID);
                    if (acquiredAchieveRecod == null || achieve.RankValue.Count != acquiredAchieveRecod.ACHIVE_LEVEL)
                    {
                        var Level = (acquiredAchieveRecod != null) ? acquiredAchieveRecod.ACHIVE_LEVEL : 0;
                        CheckAchiveData(Level, achieve);
                    }
                }
            }


        }

        /// <summary>
        /// Scans tiers from index upward. For most conditions it grants the first tier that is met
        /// and stops, so one call grants at most one tier. For example, with tiers 10, 50 and 100,
        /// level 0 and EnemyDefeat 60, tier 0 is granted and the level becomes 1; tier 1 waits for
        /// the next update. GetAchieve raises the stored level by exactly one whatever rnkIdx is.
        /// </summary>
        public void CheckAchiveData(int index, Achieve achieve, CHAR.ECHARAID eCHARAID = CHAR.ECHARAID.CH_None)
        {
            for (int rnkIdx = index; rnkIdx < achieve.RankValue.Count; rnkIdx++)
            {
                AchieveRankValue achieveRank = achieve.RankValue[rnkIdx];
                bool result = false;
                // Assigned only in the QUEST_RECORD case.
                int MatchClear;
                switch (achieve.eCONDITION)
                {
                    case ECONDITION.PLAY_TIME:
                        // A tier is met when the stored value reaches at least the tier's Value;
                        // the same comparison is used for every counter below.
                        result = achieveRank.Value <= PlyaTime;
                        break;
                    case ECONDITION.QUEST_SUCCESS_SOLO:
                        result = achieveRank.Value <= TotalSoloQuestSuccess;
                        break;
                    case ECONDITION.QUEST_SUCCESS_MULTI:
                        result = achieveRank.Value <= TotalMultiQuestSuccess;
                        break;
                    case ECONDITION.QUEST_SUCCESS_MUGEN:
                        result = achieveRank.Value <= TotalMugenQuestSuccess;
                        break;

                    case ECONDITION.QUEST_FAILURE:
                        result = achieveRank.Value <= QuestFailure;
                        break;
                    case ECONDITION.ENEMY_DEFEAT:
                        result = achieveRank.Value <= EnemyDefeat;
                        break;
                    case ECONDITION.BOSS_SDEFEAT:
                        result = achieveRank.Value <= BossDefeat;
                        break;
                    case ECONDITION.ROOM_STEPS:
                        result = achieveRank.Value <= RoomSteps;
                        break;
                    case ECONDITION.MAGIC_RECORD:
                        // Collection tiers compare against the number of distinct ids recorded,
                        // not against any particular id.
                        result = achieveRank.Value <= EMAGICRECORD.Count;
                        break;
                    case ECONDITION.ABILITY_RECODE:
                        result = achieveRank.Value <= ABILITY_RECORD.Count;
                        break;
                    case ECONDITION.AMULET_RECORD:
                        result = achieveRank.Value <= EAMULETRECORD.Count;
                        break;
                    case ECONDITION.ITEM_RECORD:
                        result = achieveRank.Value <= ITEMRECORD.Count;
                        break;
                    case ECONDITION.ENEMY_RECORD:
                        result = achieveRank.Value <= ENEMYRECORD.Count;
                        break;
                    case ECONDITION.MAGIC_CHAIN_RECODE:
                        result = achieveRank.Value <= MAGIC_CHAIN_NUM;
                        break;

                    // Quest records are granted here through the per-character overload. Then
                    // result is forced to false, so the shared grant below never runs for them and
                    // the loop goes on to later tiers. Several quest tiers can therefore be
                    // granted in one pass; an unmet tier ends the scan, as the stored level counts
                    // the tiers granted in order.
                    case ECONDITION.QUEST_RECORD:
                        MatchClear = GetMatchingClearQuestInfoCount(eCHARAID, achieveRank.eDEFFID, achieveRank.eQUESTTYPE, achieveRank.eQUESTID);
                        result = achieveRank.Value <= MatchClear;
                        if (result)
                        {
                            GetAchieve(achieve, rnkIdx, eCHARAID);
                        }
                        else return;
                        result = false;
                        break;
                    case ECONDITION.CUT_SCENE:
                        // Tests only this tier's single ECUTID through UtilityManager, not against
                        // eCLREARCUTIDs.
                        result = UtilityManager.Ins.IsCLEARCUT(achieveRank.ECUTID);
                        break;
                    case ECONDITION.CUT_SCENE_ALL:
                        // Met only when every id in the tier's ECUTIDs list is cleared; an empty
                        // list leaves result true and counts as met.
                        result = true;
                        foreach (CUT.ECUTID C in achieveRank.ECUTIDs)
                        {
                            if (!UtilityManager.Ins.IsCLEARCUT(C))
                            {
                                result = false;
                                break;
                            }
                        }
                        break;

                }

                // Conditions that have no case here, such as STORY_RECODE, leave result false and
                // are never granted by this method.
                if (result)
                {
                    GetAchieve(achieve, rnkIdx);
                    break;
                }
            }

        }

        /// <summary>
        /// Grants one tier of an account-wide achievement. It builds the popup text from the
        /// achievement's string-table entry with the tier Value filled in, shows the popup, pays
        /// the reward, sets the platform achievement and then records the new level.
        /// </summary>
        public void GetAchieve(Achieve achieve, int level)
        {
            ABOARD.AchieveBoardManager_In A = new ABOARD.AchieveBoardManager_In();
            A.Icon = achieve.ICON;
            A.Achieve = achieve;
            A.Level = level;
            StringConv stringConv = new StringConv();
            stringConv.format = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, achieve.ID.ToString());
            stringConv.VALUE = achieve.RankValue[level].Value.ToString();
            string Achieve = UtilityManager.Ins.StringFormattingConv(stringConv);
            A.Name = Achieve;
            float next;
            // Only AC_SEVENTH adds a magic entry to the save data's information list and passes 70
            // instead of 0 as the second popup argument.
            if (achieve.ID == EACHIEVE.AC_SEVENTH)
            {
                GameManager.Ins.GetSaveData().AddInfomation(INFO.EINFO_TYPE.ADD_MAGIC, CHAR.ECHARAID.CH_None, AMULET.EAMULETID.AM_NONE,
                    QUEST.EQUESTID.QS_NONE, GUILD.EGUILDID.GL_NONE, MAGIC.EMAGICID.MG_ShitienRyuNoChikara_1,
                    INFO.EINFO_IN_TYPE.ACHIEVE);
                next = 70;
            }
            else
            {
                next = 0;
            }
            UtilityManager.Ins.AchiveBoardPopUp(A, next);
            // Looked up by ID alone and before any change, so the increment below applies to the
            // same record the caller read the level from.
            AcquiredAchieveRecod acquiredAchieveRecod = GameManager.Ins.GetSaveData().AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == achieve.ID);
            GetArchiveBonus(achieve, level);

            // The platform achievement key is set only in this overload; the per-character
            // overload makes no such call.
            SteamAchivement.SteamAchievementManager.Ins.SetAchievement(achieve.RankValue[level].STEAM_ACHIVE_KEY);

            // A new record has its level raised by the same ++ as an existing one and is then
            // added, so a later lookup finds it by ID.
            if (acquiredAchieveRecod == null)
            {
                acquiredAchieveRecod = new AcquiredAchieveRecod();

                acquiredAchieveRecod.eACHIEVE = achieve.ID;
                acquiredAchieveRecod.ACHIVE_LEVEL++;
                GameManager.Ins.GetSaveData().AcquiredAchieveRecods.Add(acquiredAchieveRecod);
            }
            else
            {
                acquiredAchieveRecod.ACHIVE_LEVEL++;
            }
        }
        /// <summary>
        /// Grants one tier of a per-character achievement. It differs from the other overload in
        /// filling CHARA_NAME from the character id, calling the popup without a second argument,
        /// skipping the platform achievement, and matching records by ID and character.
        /// </summary>
        public void GetAchieve(Achieve achieve, int level, CHAR.ECHARAID eCHARAID)
        {
            ABOARD.AchieveBoardManager_In A = new ABOARD.AchieveBoardManager_In();
            A.Icon = achieve.ICON;
            A.Achieve = achieve;
            A.Level = level;
            StringConv stringConv = new StringConv();
            stringConv.format = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, achieve.ID.ToString());
            stringConv.CHARA_NAME = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, eCHARAID.ToString());
            stringConv.VALUE = achieve.RankValue[level].Value.ToString();
            string Achieve = UtilityManager.Ins.StringFormattingConv(stringConv);
            A.Name = Achieve;
            UtilityManager.Ins.AchiveBoardPopUp(A);
            GetArchiveBonus(achieve, level);
            AcquiredAchieveRecod acquiredAchieveRecod = GameManager.Ins.GetSaveData().AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == achieve.ID && ac.ECHARAID == eCHARAID);



            if (acquiredAchieveRecod == null)
            {
                acquiredAchieveRecod = new AcquiredAchieveRecod();

                acquiredAchieveRecod.eACHIEVE = achieve.ID;
                acquiredAchieveRecod.ACHIVE_LEVEL++;
                // ECHARAID is set only when the record is created; later grants find the record
                // through this field.
                acquiredAchieveRecod.ECHARAID = eCHARAID;
                GameManager.Ins.GetSaveData().AcquiredAchieveRecods.Add(acquiredAchieveRecod);
            }
            else
            {
                acquiredAchieveRecod.ACHIVE_LEVEL++;
            }
        }
        /// <summary>
        /// Pays a tier's reward only when its REWARD_AMURET_ID is not AM_NONE, by adding an
        /// ADD_AMULET information entry to the save data.
        /// </summary>
        void GetArchiveBonus(Achieve achieve, int level)
        {
            SaveData saveData = GameManager.Ins.GetSaveData();
            if (achieve.RankValue[level].REWARD_AMURET_ID != AMULET.EAMULETID.AM_NONE)
            {
                saveData.AddInfomation(INFO.EINFO_TYPE.ADD_AMULET, CHAR.ECHARAID.CH_None, achieve.RankValue[level].REWARD_AMURET_ID,
                   QUEST.EQUESTID.QS_NONE, GUILD.EGUILDID.GL_NONE, MAGIC.EMAGICID.NONE,
                   INFO.EINFO_IN_TYPE.ACHIEVE);
            }
        }

        /// <summary>
        /// Returns the ClearNum of the first matching clear entry, or 0 when none matches. SOLO
        /// matches the character as well, MULTI and MUGEN ignore it, and any other quest type
        /// leaves result null and returns 0.
        /// </summary>
        private int GetMatchingClearQuestInfoCount(CHAR.ECHARAID eCHARAID, DIFF.EDEFFID eDEFFID, QUEST.EQUESTTYPE eQUESTTYPE, QUEST.EQUESTID eQUESTID)
        {
            int clear = 0;
            ClearInfoData result = null;
            switch (eQUESTTYPE)
            {
                case QUEST.EQUESTTYPE.SOLO:
                    result = clearInfoDatas.Find(ci =>
                        ci.eDEFFID == eDEFFID &&
                        ci.eQUESTID == eQUESTID &&
                        ci.eCHARAID == eCHARAID);
                    break;

                case QUEST.EQUESTTYPE.MULTI:
                    result = clearInfoDatas.Find(ci =>
                        ci.eDEFFID == eDEFFID &&
                        ci.eQUESTID == eQUESTID);
                    break;
                case QUEST.EQUESTTYPE.MUGEN:
                    result = clearInfoDatas.Find(ci =>
                        ci.eDEFFID == eDEFFID &&
                        ci.eQUESTID == eQUESTID);
                    break;
            }

            if (result != null)
            {
                clear = result.ClearNum;
            }
            return clear;
        }

        /// <summary>
        /// Progress percentage measured against the next tier to grant, RankValue[level], or the
        /// last tier once all are granted; a missing record is level 0. The result is capped at
        /// 100 and truncated to an int.
        /// </summary>
        public int GetAchieveRatio(Achieve achieve, CHAR.ECHARAID eCHARAID = CHAR.ECHARAID.CH_None)
        {

            int returnV = 0;
            float value = 0;
            // With CH_None the character test always passes, so the first record for this
            // achievement is used, whichever character it belongs to.
            AcquiredAchieveRecod acquiredAchieveRecod = GameManager.Ins.GetSaveData().AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == achieve.ID && (eCHARAID == CHAR.ECHARAID.CH_None || ac.ECHARAID == eCHARAID));
            int idx = (acquiredAchieveRecod != null) ? acquiredAchieveRecod.ACHIVE_LEVEL : 0;


            // Returns 0 when the stored level is greater than the number of tiers.
            if (achieve.RankValue.Count() < idx) return 0;

            // Clamping keeps the index in range after the last tier is granted; for example, with
            // 3 tiers and level 3 it reads tier index 2.
            AchieveRankValue achieveRank = achieve.RankValue[Mathf.Min(idx, achieve.RankValue.Count - 1)];
            switch (achieve.eCONDITION)
            {
                case ECONDITION.PLAY_TIME:
                    // Progress is the stored value as a share of the tier's Value; for example,
                    // EnemyDefeat 30 against a tier Value of 50 gives 60.
                    value = 100f * PlyaTime / achieveRank.Value;
                    break;
                case ECONDITION.QUEST_SUCCESS_SOLO:
                    value = 100f * TotalSoloQuestSuccess / achieveRank.Value;
                    break;
                case ECONDITION.QUEST_SUCCESS_MULTI:
                    value = 100f * TotalMultiQuestSuccess / achieveRank.Value;
                    break;
                case ECONDITION.QUEST_SUCCESS_MUGEN:
                    value = 100f * TotalMugenQuestSuccess / achieveRank.Value;
                    break;

                case ECONDITION.QUEST_FAILURE:
                    value = 100f * QuestFailure / achieveRank.Value;
                    break;
                case ECONDITION.ENEMY_DEFEAT:
                    value = 100f * EnemyDefeat / achieveRank.Value;
                    break;
                case ECONDITION.BOSS_SDEFEAT:
                    value = 100f * BossDefeat / achieveRank.Value;
                    break;
                case ECONDITION.ROOM_STEPS:
                    value = 100f * RoomSteps / achieveRank.Value;
                    break;
                case ECONDITION.MAGIC_RECORD:
                    value = 100f * EMAGICRECORD.Count / achieveRank.Value;
                    break;
                case ECONDITION.ABILITY_RECODE:
                    value = 100f * ABILITY_RECORD.Count / achieveRank.Value;
                    break;
                case ECONDITION.AMULET_RECORD:
                    value = 100f * EAMULETRECORD.Count / achieveRank.Value;
                    break;
                case ECONDITION.ITEM_RECORD:
                    value = 100f * ITEMRECORD.Count / achieveRank.Value;
                    break;
                case ECONDITION.ENEMY_RECORD:
                    value = 100f * ENEMYRECORD.Count / achieveRank.Value;
                    break;
                case ECONDITION.MAGIC_CHAIN_RECODE:
                    value = 100f * MAGIC_CHAIN_NUM / achieveRank.Value;
                    break;

                case ECONDITION.CUT_SCENE:
                    // Counts the cleared ECUTID of every tier, not just the current one, and
                    // divides by the tier count; for example, 3 of 4 cleared gives 75.
                    returnV = achieve.RankValue.Count(cut => UtilityManager.Ins.IsCLEARCUT(cut.ECUTID));
                    // With no cut scene cleared the value stays 0.
                    if (returnV != 0)
                        value = 100f * returnV / achieve.RankValue.Count;
                    break;
                case ECONDITION.CUT_SCENE_ALL:
                    // Only tier 0's ECUTIDs list is read, so later tiers do not change this ratio.
                    returnV = achieve.RankValue[0].ECUTIDs.Count(cut => UtilityManager.Ins.IsCLEARCUT(cut));
                    if (returnV != 0)
                        value = 100f * returnV / achieve.RankValue[0].ECUTIDs.Count;
                    break;
                case ECONDITION.QUEST_RECORD:
                    // Uses the current tier's quest, difficulty and type, so after a quest tier is
                    // granted the ratio tracks the next tier's quest.
                    returnV = GetMatchingClearQuestInfoCount(eCHARAID, achieveRank.eDEFFID, achieveRank.eQUESTTYPE, achieveRank.eQUESTID);
                    if (returnV != 0)
                        value = 100f * returnV / achieveRank.Value;
                    break;
            }
            if (value > 100)
            {
                value = 100;
            }
            // The cast truncates toward zero, so 66.7 becomes 66.
            return (int)value;
        }
        /// <summary>
        /// Returns the raw count toward the current tier, capped at that tier's Value, using the
        /// same level lookup and clamping as GetAchieveRatio.
        /// </summary>
        public int GetAchieveValue(Achieve achieve, CHAR.ECHARAID eCHARAID = CHAR.ECHARAID.CH_None)
        {
            int archiveCount = 0;

            int level;
            AcquiredAchieveRecod acquiredAchieveRecod = GameManager.Ins.GetSaveData().AcquiredAchieveRecods.Find(ac => ac.eACHIEVE == achieve.ID && (eCHARAID == CHAR.ECHARAID.CH_None || ac.ECHARAID == eCHARAID));
            if (acquiredAchieveRecod == null) level = 0; else level = acquiredAchieveRecod.ACHIVE_LEVEL;

            int maxLevelIndex = achieve.RankValue.Count - 1;
            int levelIndex = Mathf.Min(level, maxLevelIndex);

            // The tier is cloned so that the cut-scene cases can overwrite Value without changing
            // the master achievement data.
            AchieveRankValue achieveRank = achieve.RankValue[levelIndex].Clone();
            switch (achieve.eCONDITION)
            {
                case ECONDITION.PLAY_TIME:
                    archiveCount = (int)PlyaTime;
                    break;

                case ECONDITION.QUEST_SUCCESS_SOLO:
                    archiveCount = TotalSoloQuestSuccess;
                    break;
                case ECONDITION.QUEST_SUCCESS_MULTI:
                    archiveCount = TotalMultiQuestSuccess;
                    break;
                case ECONDITION.QUEST_SUCCESS_MUGEN:
                    archiveCount = TotalMugenQuestSuccess;
                    break;
                case ECONDITION.QUEST_FAILURE:
                    archiveCount = QuestFailure;
                    break;
                case ECONDITION.ENEMY_DEFEAT:
                    archiveCount = EnemyDefeat;
                    break;
                case ECONDITION.BOSS_SDEFEAT:
                    archiveCount = BossDefeat;
                    break;
                case ECONDITION.ROOM_STEPS:
                    archiveCount = RoomSteps;
                    break;
                case ECONDITION.MAGIC_RECORD:
                    archiveCount = EMAGICRECORD.Count;
                    break;
                case ECONDITION.ABILITY_RECODE:
                    archiveCount = ABILITY_RECORD.Count;
                    break;
                case ECONDITION.AMULET_RECORD:
                    archiveCount = EAMULETRECORD.Count;
                    break;
                case ECONDITION.ITEM_RECORD:
                    archiveCount = ITEMRECORD.Count;
                    break;
                case ECONDITION.ENEMY_RECORD:
                    archiveCount = ENEMYRECORD.Count;
                    break;
                case ECONDITION.MAGIC_CHAIN_RECODE:
                    archiveCount = MAGIC_CHAIN_NUM;
                    break;

                case ECONDITION.CUT_SCENE:
                    archiveCount = achieve.RankValue.Count(cut => UtilityManager.Ins.IsCLEARCUT(cut.ECUTID));
                    // Setting the cap to the count itself means the cap below never limits
                    // cut-scene results; for example, 3 cleared returns 3.
                    achieveRank.Value = archiveCount;
                    break;
                case ECONDITION.CUT_SCENE_ALL:
                    archiveCount = achieve.RankValue[0].ECUTIDs.Count(cut => UtilityManager.Ins.IsCLEARCUT(cut));
                    achieveRank.Value = archiveCount;
                    break;
                case ECONDITION.QUEST_RECORD:
                    archiveCount = GetMatchingClearQuestInfoCount(eCHARAID, achieveRank.eDEFFID, achieveRank.eQUESTTYPE, achieveRank.eQUESTID);
                    break;
            }
            // For example, EnemyDefeat 120 against a tier Value of 100 returns 100.
            if (archiveCount > achieveRank.Value)
            {
                archiveCount = achieveRank.Value;
            }
            return archiveCount;
        }

        /// <summary>
        /// Merges a repeated clear into the stored entry. It always adds one to ClearNum, keeps the
        /// earlier ClearTime with its lacryma data, keeps the higher ResultPoint with its data, and
        /// keeps the higher WaveCount. For MUGEN, a higher FloorCount also overwrites ClearTime and
        /// MaxPointLacrimaData whatever their values; because that check runs after the time and
        /// point checks, the deeper floor's data wins.
        /// </summary>
        void ApplyUpdate(ClearInfoData existingClearData, ClearInfoData newData)
        {
            Debug.Log("==> Call ApplyUpdate");
            Debug.Log("Existing Data: " + existingClearData);
            Debug.Log("New Data: " + newData);
            existingClearData.ClearNum++;
            if (newData.ClearTime < existingClearData.ClearTime)
            {                 
                existingClearData.ClearTime = newData.ClearTime;
                // The list is assigned, not copied, so the stored entry and newData then share the
                // same List instance.
                existingClearData.FastClearLacrimaData = newData.FastClearLacrimaData;
                Debug.Log("ApplyUpdate ClearTime Updated");
            }
            if (existingClearData.ResultPoint < newData.ResultPoint)
            {
                existingClearData.ResultPoint = newData.ResultPoint;
                existingClearData.MaxPointLacrimaData = newData.MaxPointLacrimaData;
                Debug.Log("ApplyUpdate ResultPoint Updated");
            }

            if (newData.EQUESTTYPE == QUEST.EQUESTTYPE.MUGEN && existingClearData.FloorCount < newData.FloorCount)
            {
                existingClearData.FloorCount = newData.FloorCount;
                existingClearData.ClearTime = newData.ClearTime;
                existingClearData.MaxPointLacrimaData = newData.MaxPointLacrimaData;
                Debug.Log("ApplyUpdate ResultPoint Updated");
            }

            if (existingClearData.WaveCount < newData.WaveCount)
            {
                existingClearData.WaveCount = newData.WaveCount;
                Debug.Log("ApplyUpdate ResultPoint Updated");
            }


        }
        /// <summary>
        /// Finds the stored entry under the same key rules as GetMatchingClearQuestInfoCount and
        /// either stores newData itself with ClearNum 1 or merges it through ApplyUpdate.
        /// </summary>
        public void UpdateClearData(ClearInfoData newData)
        {


            SaveData saveData = GameManager.Ins.GetSaveData();
            // A local alias for the field, so the Add below changes the stored list.
            List<ClearInfoData> clearInfoDatas = this.clearInfoDatas;
            Debug.Log("==> Call UpdateClearData");
            ClearInfoData existingClearData = null;
            switch (newData.EQUESTTYPE)
            {
                case QUEST.EQUESTTYPE.SOLO:
                    existingClearData = clearInfoDatas.Find(ci =>
                        ci.eQUESTID == newData.eQUESTID &&
                        ci.eDEFFID == newData.eDEFFID &&
                        ci.eCHARAID == newData.eCHARAID);
                    break;

                case QUEST.EQUESTTYPE.MULTI:
                    existingClearData = clearInfoDatas.Find(ci =>
                        ci.eQUESTID == newData.eQUESTID &&
                        ci.eDEFFID == newData.eDEFFID);
                    break;

                case QUEST.EQUESTTYPE.MUGEN:
                    existingClearData = clearInfoDatas.Find(ci =>
                        ci.eQUESTID == newData.eQUESTID &&
                        ci.eDEFFID == newData.eDEFFID);
                    break;
                // An unexpected quest type logs an error but leaves existingClearData null, so the
                // entry is still added as a new clear.
                default:
                    Debug.LogError("Error newData.EQUESTTYPE" + newData.EQUESTTYPE);
                    break;
            }

            if (existingClearData == null)
            {
                newData.ClearNum = 1;
                // The caller's object is stored as is, so changes the caller makes to it later
                // show up in the stored data.
                clearInfoDatas.Add(newData);
                Debug.Log("Data Added: " + newData);
            }
            else
            {
                ApplyUpdate(existingClearData, newData);
            }

        }
    }

    /// <summary>
    /// One stored clear entry; ClearNum counts merged clears, and the other fields hold the best
    /// results that ApplyUpdate kept.
    /// </summary>
    [System.Serializable]


    public class ClearInfoData
    {
        public QUEST.EQUESTTYPE EQUESTTYPE;
        public QUEST.EQUESTID eQUESTID;
        public DIFF.EDEFFID eDEFFID;
        public CHAR.ECHARAID eCHARAID;
        public int ClearNum;
        public DateTime ClearTime;
        public int ResultPoint;
        public int WaveCount;
        public int FloorCount;
        public List<MemoryLacryma> FastClearLacrimaData = new List<MemoryLacryma>();
        public List<MemoryLacryma> MaxPointLacrimaData = new List<MemoryLacryma>();
    }



    [System.Serializable]
    public class QuestSuccessData
    {
        public QUEST.EQUESTID EQUESTID;
        public QUEST.EQUESTTYPE EQUESTTYPE;
        public CHAR.ECHARAID eCHARAID;
        public DIFF.EDEFFID eDEFFID;
        public int Value;
    }


    /// <summary>
    /// The input for UpdateArchiveRecordData. Only the fields its condition needs are read: Value
    /// for counters, floatValue for PLAY_TIME, the matching id for record lists and ClearInfoData
    /// for QUEST_RECORD. The methods above never read eQUESTID, eQUESTRANK, eCHARAID, eDEFFID or
    /// EQUESTTYPE.
    /// </summary>
    public class UpdateArchiveRecordData_in
    {
        public ECONDITION eCONDITION;
        public CUT.ECUTID CUTID;
        public ITEM.EITEMID eITEMID;
        public MAGIC.EMAGICID eMAGICID;
        public ENEMY.EENEMYID eENEMYID;
        public AMULET.EAMULETID eAMULETID;
        public QUEST.EQUESTID eQUESTID;
        public QUEST.EQUESTRANK eQUESTRANK;
        public SSEQ.ESTORYID sTORYID;
        public int Value;
        public float floatValue;
        /// <summary>
        /// Created with each input, so QUEST_RECORD never sees null here unless a caller sets it to
        /// null.
        /// </summary>
        public ClearInfoData ClearInfoData = new ClearInfoData();
        public CHAR.ECHARAID eCHARAID;
        public DIFF.EDEFFID eDEFFID;
        public QUEST.EQUESTTYPE EQUESTTYPE;
        public ABILITY.EABILITID eABILITID;
    }



    [System.Serializable]
    public class ClearQuestInfo
    {
        public QUEST.EQUESTID eQUESTID;

        public CHAR.ECHARAID eCHARAID;
        public DIFF.EDEFFID eDEFFID;
        public QUEST.EQUESTTYPE EQUESTTYPE;
        public DateTime timestamp;
    }
}
