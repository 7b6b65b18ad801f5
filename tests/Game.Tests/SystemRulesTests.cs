/*
 * Checks three system rules, each on a fresh GameManager from RecordsScene.Make that Dispose
 * clears after the test. The timer test advances real frames with EngineLoop and compares the
 * stored play time and clear time with Time.time. The text test fills a StringConv template. The
 * options test checks the first-load values and that restoring defaults takes a copy of the
 * asset's values.
 */
using System;
using UnityEngine;
using Xunit;

public class SystemRulesTests : IDisposable
{
    readonly GameManager gm = RecordsScene.Make();

    public void Dispose() => RecordsScene.Clear();

    [Fact]
    public void PlayTimeIsRecordedOnSaveAndTheClearTimeCountsFromTheDungeonStart()
    {
        var timer = RecordsScene.Keep(new GameObject("Timer")).AddComponent<TimerManager>();
        // The timer gets one frame before StartTime.
        EngineLoop.Step();
        timer.StartTime();
        EngineLoop.Step();
        // The expected time is counted from one frame after StartTime.
        float from = Time.time;
        EngineLoop.Run(120);
        timer.SavePlayTime();
        var record = gm.GetSaveData().archiverecord;
        // PlyaTime must equal the elapsed frame time to 3 decimal places.
        Assert.Equal(Time.time - from, record.PlyaTime, 3);

        // The saved play time becomes the dungeon's start, and a further 60 frames are its clear
        // time.
        float dungeonStart = record.PlyaTime;
        from = Time.time;
        EngineLoop.Run(60);
        var clear = timer.CalculatePlayTimeAsDateTime(dungeonStart, record.PlyaTime);
        // The result is a DateTime counted from DateTime(1, 1, 1), so subtracting that date gives
        // back the span between the two play times.
        Assert.Equal(Time.time - from, (clear - new DateTime(1, 1, 1)).TotalSeconds, 2);
        // 3725.9 s is 1 h, 2 min and 5.9 s; the seconds are cut to 5, not rounded to 6.
        Assert.Equal("01:02:05", timer.GetPlayTime(3725.9f));
    }

    [Fact]
    public void TextTemplateFillsItsTokensAndKeepsTurnTokenWhenAskedTo()
    {
        var sc = new StringConv { format = "[CHARA_NAME]:[VALUE][VALUE_B] [TURN][TURN_B]", CHARA_NAME = "Natsu", VALUE = "30", VALUE_B = "x2", TURN = "3", TURN_B = "2" };
        // With true, VALUE_B is put in parentheses and the turn part comes out as the bare [TURN]
        // token.
        Assert.Equal("Natsu:30(x2) [TURN]", UtilityManager.Ins.StringFormattingConv(sc, true));
        // Without the flag, TURN is filled and TURN_B follows in parentheses; only the start is
        // checked.
        Assert.StartsWith("Natsu:30(x2) 3(2", UtilityManager.Ins.StringFormattingConv(sc));
    }

    [Fact]
    public void FirstStartHasOptionsAndRestoreDefaultsTakesTheDefaultAsset()
    {
        var manager = RecordsScene.Keep(new GameObject("SystemSave")).AddComponent<CALBETEC.SystemSaveDataManager>();
        var defaults = ScriptableObject.CreateInstance<CALBETEC.OptionDataObject>();
        defaults.optionSaveData = new OptionData { BgmVolume = 0.3f, TapVibration = true, eLANGUAGE = ELANGUAGE.EN };
        RecordsScene.Set(manager, "_defaultOptionData", defaults);

        manager.LoadSystemData();
        // A first load gives 0.5, not the asset's 0.3, so only RestoreDefaultOptionSetting takes
        // the asset's values.
        Assert.Equal(0.5f, manager.optionData.BgmVolume);
        manager.optionData.BgmVolume = 0.9f;
        manager.RestoreDefaultOptionSetting();
        Assert.Equal((0.3f, true, ELANGUAGE.EN), (manager.optionData.BgmVolume, manager.optionData.TapVibration, manager.optionData.eLANGUAGE));
        // The restored data must be a copy, so later edits to optionData leave the asset
        // unchanged.
        Assert.NotSame(defaults.optionSaveData, manager.optionData);
        Assert.False(manager.IsLangValueDefaultChange());
        manager.optionData.eLANGUAGE = ELANGUAGE.JP;
        Assert.True(manager.IsLangValueDefaultChange());
    }
}
