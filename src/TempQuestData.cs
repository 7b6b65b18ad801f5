/*
 * Keeps the progress of the quest being played: the random seed and draw count, difficulty, timing
 * and score, loop data, floor state and cut scenes that count as seen for this quest only.
 * Initialize brings every field back to a start-of-quest value and replaces the lists with new
 * ones. SaveData.Initialized calls it for a new game.
 */
using System;
using System.Collections.Generic;
using ABILITY;
using CHAR;
using CUT;
using DIFF;
using DS;
using MAPDATA;

/// <summary>
/// Progress of the quest being played, kept in SaveData.tmpQuestData and written through
/// ES3UserType_TempQuestData.
/// </summary>
[Serializable]
public class TempQuestData
{
    // 乱数の種と生成回数（再開時に同じ乱数列を再現する）
    public int RandomSeed;
    /// <summary>
    /// Keeping both the seed and the draw count lets a resume rebuild the random sequence at the
    /// same position.
    /// </summary>
    public int RandomCount;

    public Difficulty Difficulty;
    public EDEFFID eDEFFID;

    public DateTime ClearTime;
    public int ResultPoint;
    public float PlayStartTime;

    // このクエスト中に新しく得たアビリティ
    public List<EABILITID> NewAbiliids = new List<EABILITID>();

    public int LoopNum;
    public List<ECHARAID> MUGEN_CHARA_LISTs = new List<ECHARAID>();

    public E_DUNGEON_FLOOR_TYPE FLOOR_TYPE;
    /// <summary>
    /// NONE is the default both here and in Initialize.
    /// </summary>
    public MAPID CHANGE_MAPID = MAPID.NONE;

    // このクエスト中にだけ見たことにするカット
    public List<ECUTID> TEMP_CLEAR_CUTIDs = new List<ECUTID>();

    /// <summary>
    /// クエスト開始時の初期化
    /// </summary>
    public void Initialize()
    {
        RandomSeed = 0;
        RandomCount = 0;
        // Difficulty is a reference that becomes null here, so it must be set again before
        // anything reads it.
        Difficulty = null;
        eDEFFID = default;
        ClearTime = default;
        ResultPoint = 0;
        PlayStartTime = 0;
        // New lists replace the old ones instead of clearing them, so references held elsewhere
        // keep their old contents.
        NewAbiliids = new List<EABILITID>();
        LoopNum = 0;
        MUGEN_CHARA_LISTs = new List<ECHARAID>();
        FLOOR_TYPE = E_DUNGEON_FLOOR_TYPE.NORMAL;
        CHANGE_MAPID = MAPID.NONE;
        TEMP_CLEAR_CUTIDs = new List<ECUTID>();
    }
}
