/*
 * Tests that a new game saves and loads back, what a new game starts with, and how
 * MagicChainCounter counts. The constructor gives each test its own temp save folder and builds
 * the save, timer, utility and game managers on an inactive object with minimal masters. It
 * registers GameManager and UtilityManager as singletons; Dispose clears both and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SaveDataTests : IDisposable
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    readonly GameManager gm;
    readonly string dir = Path.Combine(Path.GetTempPath(), "SaveDataTests" + Guid.NewGuid().ToString("N"));

    // GameManager (and its SaveData) on an inactive object, so no screen opens in Awake.
    public SaveDataTests()
    {
        Application.persistentDataPath = dir;
        var go = new GameObject("GameManager");
        go.SetActive(false);
        go.AddComponent<SaveData>();
        var timer = go.AddComponent<TimerManager>();
        var util = go.AddComponent<UtilityManager>();
        gm = go.AddComponent<GameManager>();
        gm.systemVariableMaster = ScriptableObject.CreateInstance<SYS.SystemVariableMaster>();
        gm.systemVariableMaster.initSaveData = new SYS.InitSaveData { eABILITIDs = new List<AMULET.EAMULETID> { AMULET.EAMULETID.AM_000_01 } };
        gm.achieveMaster = ScriptableObject.CreateInstance<ACH.AchieveMaster>();
        // _timerManager is private, so it is set by reflection.
        typeof(GameManager).GetField("_timerManager", Any).SetValue(gm, timer);
        typeof(SingletonMonoBehaviour<GameManager>).GetField("instance", Any).SetValue(null, gm);
        typeof(SingletonMonoBehaviour<UtilityManager>).GetField("instance", Any).SetValue(null, util);
    }

    public void Dispose()
    {
        typeof(SingletonMonoBehaviour<GameManager>).GetField("instance", Any).SetValue(null, null);
        typeof(SingletonMonoBehaviour<UtilityManager>).GetField("instance", Any).SetValue(null, null);
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    [Fact]
    public void NewGameIsSavedAndLoadedBack()
    {
        // Loading slot 2 from the empty folder gives a new game for that slot, resuming at the
        // guild.
        gm.Load(2);
        var save = gm.GetSaveData();
        Assert.Equal(2, save.SLOT);
        Assert.Equal(ERESUME_TYPE.GUILD, save.eRESUME_TYPE);

        var chara = new CHAR.Chara { ID = CHAR.ECHARAID.CH_Natsu, HP = 30, MAGIC_LIST = new List<MAGIC.EMAGICID> { (MAGIC.EMAGICID)1 },
            EAMULETIDs = new List<AMULET.EAMULETID>() };
        var cd = new CHAR.CharaData();
        cd.PlayerData.PlayerDataInit(chara);
        save.PlayableCharacters.Add(cd);
        // The same CharaData goes into both lists, so it is both playable and in the party.
        save.charaDatas.Add(cd);
        save.SetItem(new ItemData { eITEMID = (ITEM.EITEMID)1, Number = 1 });
        save.SetAmulet(AMULET.EAMULETID.AM_000_01);
        gm.Save(2);

        // Reloading the same slot builds a new SaveData from the file, as NotSame below shows.
        gm.Load(2);
        var loaded = gm.GetSaveData();
        Assert.NotSame(save, loaded);
        Assert.Equal(1, loaded.Rank);
        Assert.Equal(CHAR.ECHARAID.CH_Natsu, loaded.GetMainCharaData().PlayerData.eCHARAID);
        // The magic given in MAGIC_LIST sits in the first slot of the current Lacryma after
        // reload, and the archive record lists it too.
        Assert.Equal((MAGIC.EMAGICID)1, loaded.PlayableCharacters[0].PlayerData.currentLacryma.MagicList[0].EMAGICID);
        Assert.Equal((ITEM.EITEMID)1, Assert.Single(loaded.itemDatas).eITEMID);
        Assert.Equal(AMULET.EAMULETID.AM_000_01, Assert.Single(loaded.AcquiredAmulets));
        Assert.Contains((MAGIC.EMAGICID)1, loaded.archiverecord.EMAGICRECORD);
    }

    [Fact]
    public void NewGameStartsFromTheSystemVariablesAndRecordsGains()
    {
        gm.Load(1);
        var save = gm.GetSaveData();
        Assert.Equal(1, save.Rank);
        // New-game options start with tap vibration on and no main character.
        Assert.True(save.optionData.TapVibration);
        Assert.Null(save.GetMainCharaData());
        save.SetAmulet(AMULET.EAMULETID.AM_000_01);
        Assert.Single(save.AcquiredAmulets);
        // SetAmulet also enters the amulet in the archive record.
        Assert.Contains(AMULET.EAMULETID.AM_000_01, save.archiverecord.EAMULETRECORD);
        save.AddInfomation(INFO.EINFO_TYPE.ADD_CHARA, CHAR.ECHARAID.CH_Natsu);
        // Information about a character carries no amulet.
        Assert.Equal(AMULET.EAMULETID.AM_NONE, Assert.Single(save.infomationDatas).aMULETID);
    }

    [Fact]
    public void ChainCounterSeesOnlyOtherCharacters()
    {
        var counter = new MagicChainCounter();
        counter.IncrementCount(CHAR.ECHARAID.CH_Natsu);
        counter.IncrementCount(CHAR.ECHARAID.CH_Natsu);
        // Two increments for one character keep a single entry.
        Assert.Equal(1, counter.GetCountListSize());
        // HasOtherCounts ignores the given character's own count: it is false for Natsu and true
        // for CH_None. After ClearCounter it is false.
        Assert.False(counter.HasOtherCounts(CHAR.ECHARAID.CH_Natsu));
        Assert.True(counter.HasOtherCounts(CHAR.ECHARAID.CH_None));
        counter.ClearCounter();
        Assert.False(counter.HasOtherCounts(CHAR.ECHARAID.CH_None));
    }
}
