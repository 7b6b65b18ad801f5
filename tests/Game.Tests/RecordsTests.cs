/*
 * Tests how achievement tiers, per-character progress and clear records update from archive record
 * events. RecordsScene.Make picks a new temp save folder and puts the save, timer, utility, Steam
 * achievement and game managers on an inactive object with minimal masters. It wires an
 * achievement popup template into UtilityManager by reflection, registers the singletons and loads
 * slot 1. Each object it creates goes into the static made list, so Clear can destroy them, reset
 * the singletons and delete the folder. Because made and dir are static, each Make needs its Clear
 * before the next Make. RecordsTests calls Make once per test instance and Clear in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ACH;
using UnityEngine;
using Xunit;
using CH = CHAR.ECHARAID;

// GameManager, UtilityManager and SaveData on an inactive object (no screen opens), a new game loaded,
// and an achievement popup prefab, as the records and system tests need them.
static class RecordsScene
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly List<GameObject> made = new List<GameObject>();
    static string dir;

    /// <summary>
    /// GetType() gives the runtime type; a private field declared only on a base class is not found
    /// this way.
    /// </summary>
    public static void Set(object target, string field, object value) => target.GetType().GetField(field, Any).SetValue(target, value);
    static void Ins<T>(T value) where T : MonoBehaviour => typeof(SingletonMonoBehaviour<T>).GetField("instance", Any).SetValue(null, value);

    public static GameManager Make()
    {
        dir = Path.Combine(Path.GetTempPath(), "RecordsScene" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = dir;
        var go = new GameObject("GameManager");
        go.SetActive(false);
        go.AddComponent<SaveData>();
        var timer = go.AddComponent<TimerManager>();
        var util = go.AddComponent<UtilityManager>();
        var steam = go.AddComponent<SteamAchivement.SteamAchievementManager>();
        var gm = go.AddComponent<GameManager>();
        // The chained assignment gives the master to GameManager and keeps it as sv for
        // UtilityManager below; its init save data lists one starting amulet.
        var sv = gm.systemVariableMaster = ScriptableObject.CreateInstance<SYS.SystemVariableMaster>();
        sv.initSaveData = new SYS.InitSaveData { eABILITIDs = new List<AMULET.EAMULETID> { AMULET.EAMULETID.AM_000_01 } };
        sv.AchieveVarivable = new SYS.AchieveVarivable();
        gm.achieveMaster = ScriptableObject.CreateInstance<AchieveMaster>();
        Set(gm, "_timerManager", timer);
        var es3 = new GameObject("EasySave");
        es3.AddComponent<ES3AutoSaveMgr>();
        Set(gm, "easySaveObject", es3);
        Ins(gm); Ins(util); Ins(steam);

        var canvas = new GameObject("CanvasSub");
        var board = new GameObject("AchieveBoard");
        board.AddComponent<CanvasGroup>();
        var boardManager = board.AddComponent<ABOARD.AchieveBoardManager>();
        // Each named field of AchieveBoardManager gets its own child, which carries both a text
        // and an image component.
        foreach (var f in new[] { "_textAchiveTitle", "_textName", "_Icon" })
        {
            var child = new GameObject(f);
            child.AddComponent<TMPro.TextMeshProUGUI>();
            child.AddComponent<UnityEngine.UI.Image>();
            child.transform.SetParent(board.transform);
            Set(boardManager, f, child);
        }
        Set(util, "_systemVariableMaster", sv);
        Set(util, "_canvasSub", canvas);
        Set(util, "_achieveBoardPrefab", board);
        made.AddRange(new[] { go, canvas, board, es3 });
        gm.Load(1);
        return gm;
    }

    public static GameObject Keep(GameObject go) { made.Add(go); return go; }

    public static void Clear()
    {
        Ins<GameManager>(null); Ins<UtilityManager>(null); Ins<SteamAchivement.SteamAchievementManager>(null); Ins<TimerManager>(null);
        foreach (var go in made) if (go != null) UnityEngine.Object.DestroyImmediate(go);
        made.Clear();
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }
}

public class RecordsTests : IDisposable
{
    readonly GameManager gm = RecordsScene.Make();
    /// <summary>
    /// Both are read through gm on each access, so they follow the save that the latest Load
    /// produced.
    /// </summary>
    SaveData Save => gm.GetSaveData();
    ArchiveRecordData Record => Save.archiverecord;

    public void Dispose() => RecordsScene.Clear();

    /// <summary>
    /// A null clear becomes an empty ClearInfoData, so conditions other than quests still pass a
    /// non-null value.
    /// </summary>
    void Update(ECONDITION c, int value = 0, MAGIC.EMAGICID magic = default, ClearInfoData clear = null) =>
        Record.UpdateArchiveRecordData(new UpdateArchiveRecordData_in { eCONDITION = c, Value = value, eMAGICID = magic, ClearInfoData = clear ?? new ClearInfoData() });

    /// <summary>
    /// ClearTime is year 1, January 1 plus the minutes, so for runs under an hour ClearTime.Minute
    /// equals minutes: 10 gives 10.
    /// </summary>
    static ClearInfoData Clear(QUEST.EQUESTTYPE type, CH chara, DIFF.EDEFFID diff, int minutes = 10, int points = 0, int wave = 0, int floor = 0) =>
        new ClearInfoData { EQUESTTYPE = type, eQUESTID = QUEST.EQUESTID.QS_Q000, eDEFFID = diff, eCHARAID = chara,
            ClearTime = new DateTime(1, 1, 1).AddMinutes(minutes), ResultPoint = points, WaveCount = wave, FloorCount = floor };

    static AchieveRankValue Tier(int value, DIFF.EDEFFID diff = default, AMULET.EAMULETID reward = AMULET.EAMULETID.AM_NONE) =>
        new AchieveRankValue { Value = value, eDEFFID = diff, eQUESTTYPE = QUEST.EQUESTTYPE.SOLO, eQUESTID = QUEST.EQUESTID.QS_Q000, STEAM_ACHIVE_KEY = "", REWARD_AMURET_ID = reward };

    /// <summary>
    /// Every added achieve shares one ID; perChara fills CHARACTERFLG, which the quest test uses to
    /// keep progress per character.
    /// </summary>
    Achieve AddAchieve(ECONDITION c, bool perChara, params AchieveRankValue[] tiers)
    {
        var a = new Achieve { ID = EACHIEVE.AC_QUEST_SUCSESS_SOLO, eCONDITION = c, CHARACTERFLG = perChara, RankValue = new List<AchieveRankValue>(tiers) };
        gm.achieveMaster.Achieves.Add(a);
        return a;
    }

    void AddChara(CH id)
    {
        var cd = new CHAR.CharaData();
        cd.PlayerData.eCHARAID = id;
        Save.PlayableCharacters.Add(cd);
    }

    [Fact]
    public void CounterAchievementGrantsOneTierPerUpdateAndItsReward()
    {
        var a = AddAchieve(ECONDITION.ENEMY_DEFEAT, false, Tier(5), Tier(10, reward: AMULET.EAMULETID.AM_000_01));
        // 12 defeats pass both tiers, but one update grants only the first: level 1, no reward
        // yet, and the value shown is the next tier's 10.
        Update(ECONDITION.ENEMY_DEFEAT, 12);
        var rec = Assert.Single(Save.AcquiredAchieveRecods);
        Assert.Equal(1, rec.ACHIVE_LEVEL);
        Assert.Empty(Save.infomationDatas);
        Assert.Equal(10, Record.GetAchieveValue(a));

        // An update adding 0 still grants the next tier and posts its amulet reward as
        // information.
        Update(ECONDITION.ENEMY_DEFEAT);
        Assert.Equal(2, rec.ACHIVE_LEVEL);
        Assert.Equal(AMULET.EAMULETID.AM_000_01, Assert.Single(Save.infomationDatas).aMULETID);
        Update(ECONDITION.ENEMY_DEFEAT, 100);
        Assert.Equal(2, rec.ACHIVE_LEVEL);
        // There is no third tier, so the level stays 2 while the counter keeps adding: 12 + 0 +
        // 100 = 112.
        Assert.Equal(112, Record.EnemyDefeat);

        Update(ECONDITION.MAGIC_RECORD, magic: (MAGIC.EMAGICID)1);
        Update(ECONDITION.MAGIC_RECORD, magic: (MAGIC.EMAGICID)1);
        Assert.Single(Record.EMAGICRECORD);
    }

    [Fact]
    public void QuestAchievementKeepsALevelAndProgressPerCharacter()
    {
        AddChara(CH.CH_Natsu);
        AddChara(CH.CH_Lucy);
        var a = AddAchieve(ECONDITION.QUEST_RECORD, true, Tier(2, DIFF.EDEFFID.DF_S_EASY), Tier(1, DIFF.EDEFFID.DF_S_NOMAL));
        var solo = QUEST.EQUESTTYPE.SOLO;
        Update(ECONDITION.QUEST_RECORD, clear: Clear(solo, CH.CH_Natsu, DIFF.EDEFFID.DF_S_EASY));
        Update(ECONDITION.QUEST_RECORD, clear: Clear(solo, CH.CH_Natsu, DIFF.EDEFFID.DF_S_EASY));
        Update(ECONDITION.QUEST_RECORD, clear: Clear(solo, CH.CH_Lucy, DIFF.EDEFFID.DF_S_EASY));

        // Natsu's two easy clears earn level 1; Lucy's single clear earns nothing, so only one
        // record exists.
        var natsu = Assert.Single(Save.AcquiredAchieveRecods);
        Assert.Equal((CH.CH_Natsu, 1), (natsu.ECHARAID, natsu.ACHIVE_LEVEL));
        // Lucy stands at 1 of the easy tier's 2. Natsu shows 0, his count toward the next tier,
        // which asks for normal clears.
        Assert.Equal(1, Record.GetAchieveValue(a, CH.CH_Lucy));
        Assert.Equal(0, Record.GetAchieveValue(a, CH.CH_Natsu));

        // The normal clear raises Natsu's existing record to level 2 rather than adding another.
        Update(ECONDITION.QUEST_RECORD, clear: Clear(solo, CH.CH_Natsu, DIFF.EDEFFID.DF_S_NOMAL));
        Assert.Equal(2, natsu.ACHIVE_LEVEL);
        Assert.Single(Save.AcquiredAchieveRecods);
    }

    [Fact]
    public void RepeatClearsKeepTheBestOfEachValueUnderTheirKey()
    {
        var easy = DIFF.EDEFFID.DF_S_EASY;
        Update(ECONDITION.QUEST_RECORD, clear: Clear(QUEST.EQUESTTYPE.SOLO, CH.CH_Natsu, easy, 10, 100, 2));
        Update(ECONDITION.QUEST_RECORD, clear: Clear(QUEST.EQUESTTYPE.SOLO, CH.CH_Natsu, easy, 5, 50, 3));
        Update(ECONDITION.QUEST_RECORD, clear: Clear(QUEST.EQUESTTYPE.SOLO, CH.CH_Lucy, easy));
        // Natsu's two solo easy clears merge into one entry: count 2, the shorter time 5, the
        // higher points 100 and the higher wave 3, each best kept separately.
        var natsu = Record.clearInfoDatas[0];
        Assert.Equal((2, 5, 100, 3), (natsu.ClearNum, natsu.ClearTime.Minute, natsu.ResultPoint, natsu.WaveCount));
        // Lucy's clear of the same quest gets its own entry, so the character is part of the solo
        // key.
        Assert.Equal((CH.CH_Lucy, 1), (Record.clearInfoDatas[1].eCHARAID, Record.clearInfoDatas[1].ClearNum));

        var hard = DIFF.EDEFFID.DF_S_NOMAL;
        Update(ECONDITION.QUEST_RECORD, clear: Clear(QUEST.EQUESTTYPE.MULTI, CH.CH_Natsu, hard));
        Update(ECONDITION.QUEST_RECORD, clear: Clear(QUEST.EQUESTTYPE.MULTI, CH.CH_Lucy, hard));
        // For multi, Natsu's and Lucy's clears merge into one entry with count 2.
        Assert.Equal(2, Record.clearInfoDatas[2].ClearNum);

        Update(ECONDITION.QUEST_RECORD, clear: Clear(QUEST.EQUESTTYPE.MUGEN, CH.CH_Natsu, DIFF.EDEFFID.DF_M_NOMAL, 5, floor: 3));
        Update(ECONDITION.QUEST_RECORD, clear: Clear(QUEST.EQUESTTYPE.MUGEN, CH.CH_Natsu, DIFF.EDEFFID.DF_M_NOMAL, 20, floor: 5));
        // Mugen clears merge too, but the entry holds floor 5 with 20 minutes: the deeper run's
        // values, not the shorter time.
        var mugen = Record.clearInfoDatas[3];
        Assert.Equal((4, 5, 20), (Record.clearInfoDatas.Count, mugen.FloorCount, mugen.ClearTime.Minute));
    }
}
