using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The Player's start options, a beta build's debug menu (--beta) and the map editor's scene (--scene CreateDungeon); and input from a gamepad.</summary>
public class StartOptionTests
{
    static void Do(params string[] lines) { foreach (var l in lines) Play.Do(l); }

    /// <summary>--beta: the option screen's debug button opens the debug menu; its jewel and item buttons fill the bag, and the next autosave keeps them.</summary>
    [Fact]
    public void BetaDebugMenuMaxesTheJewelsInTheSave()
    {
        Player.Program.Options(new[] { "--beta" });
        try
        {
            string dir = Play.ToDungeon("StartOptionBeta");
            Do("OptionButtonManager.OnOpenOption", "click debugEnableButton", "DbugOptopnScreenManager.MaxJwel", "click buttonItemGet", "action buttonClose", "submit");
            string save = File.ReadAllText(Path.Combine(dir, "FTD1.es3"));
            Assert.Contains("\"JEWEL\": 99999", save);
            Assert.Contains(GameManager.Ins.GetSaveData().itemDatas, i => i.eITEMID == ITEM.EITEMID.IT_RecoverymedicineS);
        }
        finally { Player.Program.Options(new string[0]); }
    }

    /// <summary>--scene CreateDungeon: a room given a north exit and an event, saved to the map chosen in the dropdown, is on the grid again after Load of that map in the next run (the data folder is a copy).</summary>
    [Fact]
    public void MapEditorLayoutSavedIsLoadedInTheNextRun()
    {
        string dataPath = Application.dataPath, copy = Path.Combine(Path.GetTempPath(), "StartOptionMapData");
        if (Directory.Exists(copy)) Directory.Delete(copy, true);
        foreach (var f in Directory.GetFiles(Player.Boot.DataFolder, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(copy, "Data", Path.GetRelativePath(Player.Boot.DataFolder, f));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        Application.dataPath = copy;
        Player.Program.Options(new[] { "--scene", "CreateDungeon" });
        try
        {
            string[] map = { "click dropDownMapID", "click Item 1: MD_LABYRINTH_01_B" };
            foreach (var lines in new[] { new[] { "click RoomPrefab(Clone) 1", "click Button_Connect_N", "click dropDownRoomEventID", "click Item 2: ENEMY", "click Button_EVENT_ENEMY" }.Concat(map).Append("click buttonSave"), map.Append("click buttonLoad") })
            {
                Play.Restart(Path.Combine(copy, "save"));
                Do(lines.ToArray());
            }
            var room = Object.FindObjectsOfType<DungeonRoomManager_2>().First().transform;
            Assert.True(room.Find("roomWall_N").gameObject.activeSelf);
            Assert.False(room.Find("roomWall_E").gameObject.activeSelf);
            Assert.Equal("ENEMY", room.Find("textRoomType").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Single(GameManager.Ins.mapDataMaster.MapDatas.Single(m => m.ID == MAPDATA.MAPID.MD_LABYRINTH_01_B).roomDatas);
        }
        finally { Application.dataPath = dataPath; Player.Program.Options(new string[0]); }
    }

    /// <summary>On a gamepad, the held delete on a saved slot, and the held skip of the new game's opening started there, each rumble
    /// the pad while their gauge fills, then stop it; not with vibration saved off.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void HeldDeleteAndSkipOnAGamepadRumbleThenStop(bool off)
    {
        string dir = Play.ToGuild("StartOptionGamepad" + off);
        if (off) Do("OptionButtonManager.OnOpenOption", "action downButton", "action downButton", "action rightButton", "action closeButton");
        Play.Restart(dir);
        string log = Play.Log("action */<Button>", "submit", "hold <Gamepad>/deleteButton 90");
        string skip = Play.Log("submit", "submit", "hold <Gamepad>/buttonNextCut 90"); // confirmed; slot 1's new game, its opening skipped
        Assert.Equal(new[] { COMDATA.ESCREEN.GUILD, COMDATA.ESCREEN.INFO }, GameManager.Ins.CURRENT_SCREENs);
        foreach (var l in new[] { log, skip })
            if (off) Assert.DoesNotContain("gamepad motors", l);
            else Assert.Matches(@"gamepad motors: 0\.1, 0\.1[\s\S]*gamepad motors: 0, 0", l);
    }

    /// <summary>On a gamepad, a sound that asks for vibration (the dungeon help's close) rumbles the pad lightly, then stops it; so do
    /// the battle's start and, right after it, a card chosen.</summary>
    [Fact]
    public void SoundAskingForVibrationRumblesTheGamepad()
    {
        Play.ToCharaSelect("StartOptionSoundRumble");
        Play.Hold("buttonDungeonStart_C", 90);
        Assert.Matches(@"BOOK_CLOSE[\s\S]*gamepad motors: 0\.3, 0\.3[\s\S]*gamepad motors: 0, 0", Play.Log("action <Gamepad>/buttonClose"));
        Assert.Contains("gamepad motors: 0.3, 0.3", Play.Log("submit"));
        Assert.Contains("gamepad motors: 0.3, 0.3", Play.Log("hold <Gamepad>/IAR_TOP 10"));
    }
}
