using System.Linq;
using COMDATA;
using UnityEngine;
using Xunit;

/// <summary>The quest board's choices and the first floor's rooms that the data files open, played by typed lines.</summary>
public class GuildDungeonDataTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => Gm.GetSaveData();

    static void Do(params string[] lines) { foreach (var l in lines) Play.Do(l); }

    /// <summary>Solo board, first quest: the difficulty arrows step Normal → Easy → Hard, stop at Hard, and step back to Easy;
    /// the held start enters with Easy: the save's dungeon entry holds it and Easy's two extra lanterns are lit.</summary>
    [Fact]
    public void DifficultyArrowsBothWaysSetTheDungeonEntry()
    {
        Play.ToGuild("DataDifficulty");
        Play.CloseNews();
        Do("submit", "action buttonDifficultyRight", "action buttonDifficultyRight", "action buttonDifficultyRight", "action buttonDifficultyLeft",
            "submit", "submit");
        Play.CloseHelp();
        Play.Hold("buttonDungeonStart_C", 90);
        Play.CloseHelp();
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        var entry = Save.EntryDungeonDatas.Single();
        Assert.Equal((QUEST.EQUESTID.QS_Q000, DIFF.EDEFFID.DF_S_EASY), (entry.qUESTID, entry.eDEFFID));
        Assert.Equal(12, Save.currentDungeon.CurrentLantan);
    }

    /// <summary>The board's second solo quest (one down from the first) is the one the held start enters.</summary>
    [Fact]
    public void SecondSoloQuestIsEnteredFromTheBoard()
    {
        Play.ToGuild("DataSecondQuest");
        Play.CloseNews();
        Do("submit", "move down", "submit", "submit");
        Play.CloseHelp();
        Play.Hold("buttonDungeonStart_C", 90);
        Play.CloseHelp();
        Assert.Equal(QUEST.EQUESTID.QS_LABYRINTH, Save.currentDungeon.qUESTID);
        Assert.Equal(QUEST.EQUESTID.QS_LABYRINTH, Save.EntryDungeonDatas.Single().qUESTID);
    }

    /// <summary>West of the start: the rest room's bonfire, then the event room beyond it plays its cut (EVENT_JAR) and ends;
    /// each move spends a lantern.</summary>
    [Fact]
    public void EventRoomBeyondTheRestRoomPlaysItsCut()
    {
        Play.ToDungeon("DataEventRoom");
        Do("move left", "submit");
        Play.CloseHelp();
        Assert.Equal(ESCREEN.REST, Gm.CURRENT_SCREENs.Last());
        Play.Do("RestManager.CloseScreen");
        Play.Do("action buttonClose"); // the bonfire menu's back
        Play.CloseHelp();
        Do("move left", "submit", "action buttonEvent", "move down", "submit"); // its talk, then the jar left
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        Assert.Equal((EV.EROOMTYPE.EVENT, new Vector2(-120, 60), 8), (Save.currentDungeon.CURRENT_ROOMTYPE, Save.currentDungeon.CurrentPos, Save.currentDungeon.CurrentLantan));
        Assert.Contains(CUT.ECUTID.EVENT_JAR, Save.archiverecord.eCLREARCUTIDs);
    }

    /// <summary>East of the start the treasure room, then south of it the unknown room: entered (a battle or nothing, by the draw).</summary>
    [Fact]
    public void RandomRoomSouthOfTheTreasureIsEntered()
    {
        Play.ToDungeon("DataRandomRoom");
        Do("move right", "submit", "submit");
        Play.CloseHelp();
        Do("move down", "submit");
        Assert.Equal((EV.EROOMTYPE.RANDOM, new Vector2(0, -60), 8), (Save.currentDungeon.CURRENT_ROOMTYPE, Save.currentDungeon.CurrentPos, Save.currentDungeon.CurrentLantan));
        if (Gm.CURRENT_SCREENs.Count == 1) { Do("move left", "submit"); Assert.Equal(new Vector2(-60, -30), Save.currentDungeon.CurrentPos); } // nothing drawn: on west to the shop
    }
}
