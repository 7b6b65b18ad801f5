using System.IO;
using System.Linq;
using COMDATA;
using UnityEngine;
using Xunit;

/// <summary>Jobs that rest on what the boot scene's placeholders hold: library rows, clear-data panels, the dungeon HUD's pan and book
/// buttons, the option screen's rows, and the prefabs the masters point at after a return to title.</summary>
public class ScreenPlaceholderTests
{
    static GameManager Gm => GameManager.Ins;
    static void Do(params string[] lines) { foreach (var l in lines) Play.Do(l); }

    static string ToGuildNewsRead(string name)
    {
        string dir = Play.ToGuild(name);
        Play.CloseNews();
        return dir;
    }

    static string SavedAmulets(string dir) => System.Text.RegularExpressions.Regex.Match(File.ReadAllText(Path.Combine(dir, "FTD1.es3")), "\"currentAmulet\": \\[[^\\]]*\\]").Value;

    /// <summary>Amulet select opens on the character's equipped amulet: the none icon to its left removes it (the dungeon starts
    /// with none); after a retire, select opens on none and the amulet to its right equips it (the dungeon starts with it).</summary>
    [Fact]
    public void AmuletRemovedThenEquippedLandsInTheDungeonsSave()
    {
        string dir = Play.ToCharaSelect("PlaceholderAmulet");
        Do("submit", "move left", "submit");
        Play.Hold("buttonDungeonStart_C", 90);
        Assert.Equal("\"currentAmulet\": []", SavedAmulets(dir));
        Do("action buttonClose", "OptionButtonManager.OnOpenOption", "action buttonRetire_ind", "submit");
        Do("submit", "submit", "submit", "submit", "move right", "submit");
        Play.Hold("buttonDungeonStart_C", 90);
        Assert.Equal(new[] { AMULET.EAMULETID.AM_000_01 }, Gm.GetSaveData().currentAmulet.Select(a => a.eAMULETID));
        Assert.Contains("\"eAMULETID\": 1", SavedAmulets(dir));
    }

    /// <summary>The library's magic tab lists every magic in its cells, and the first entry, selected on opening, has its description shown.</summary>
    [Fact]
    public void LibraryListsTheMagicsAndDescribesTheSelectedOne()
    {
        ToGuildNewsRead("PlaceholderLibrary");
        Do("click buttonLibrary");
        var listed = Object.FindObjectsOfType<MagicCommandManager>().Where(m => m.GetComponentInParent<CALBETEC.UI.CellView>() != null && m.CurrentMagic != null).ToList();
        Assert.Equal(Gm.magicMaster.MAGICs.Where(m => !m.LIBRARY_HIDDEN_FLG).Select(m => m.ID), listed.Select(m => m.CurrentMagic.ID));
        Assert.Equal(Gm.GetSaveData().archiverecord.EMAGICRECORD.Count, Play.Texts().Split("> magicName:").Length - 1);
        var selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        Assert.Same(listed[0].gameObject, selected);
        Assert.NotNull(Object.FindObjectOfType<DBOARD.DescriptionBoardManager>());
    }

    /// <summary>Clear-data record 1 (one member) fills the first of the three member panels, its status with the member's MP,
    /// and hides the other two.</summary>
    [Fact]
    public void ClearDataRecordOneFillsOnePanelAndHidesTheRest()
    {
        ToGuildNewsRead("PlaceholderClearData");
        Play.AddClearRecord(1);
        Do("GuildManager.TouchGuildNaviClearData", "ClearDataManager.CreateClearData 1");
        var panels = Object.FindObjectOfType<ClearDataManager>().GetComponentsInChildren<ClearCharaDataManager>(true);
        Assert.Equal(new[] { true, false, false }, panels.Select(p => p.gameObject.activeSelf));
        Assert.Contains("HP : 60 MP :  3 MPGAIN : 3 / ATK : 8", Play.Texts()); // the MP slot holds MP, not attack
    }

    /// <summary>Camera pan from the dungeon HUD, ended with its end key (the back shortcut), gives the dungeon back: the selected room can be entered.</summary>
    [Fact]
    public void PanEndGivesTheDungeonBack()
    {
        Play.ToDungeon("PlaceholderPan");
        Do("action buttonPanStart", "action buttonPanEnd", "submit");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.BATTLE }, Gm.CURRENT_SCREENs);
    }

    /// <summary>The HUD's book button opens the rest screen over the dungeon.</summary>
    [Fact]
    public void HudBookButtonOpensTheRestScreen()
    {
        Play.ToDungeon("PlaceholderBook");
        Do("click bDUIMenu");
        Assert.Contains(ESCREEN.REST, Gm.CURRENT_SCREENs);
    }

    /// <summary>The HUD's book with Gray in the party too (a party of two: this data's multi quest takes one): paged to him and
    /// back, left from Natsu's first card reaches Natsu's deck bonus icon again.</summary>
    [Fact]
    public void HudBookPagedBackReachesTheDeckBonusIcon()
    {
        Play.ToDungeon("PlaceholderBookPages");
        var party = Gm.GetSaveData().charaDatas;
        var chara = Gm.charaMaster.Charas.Find(c => c.ID == CHAR.ECHARAID.CH_Gray);
        var gray = new CHAR.CharaData();
        gray.PlayerData.PlayerDataInit(chara);
        gray.PlayerData.MakeAbilityMatrix(chara);
        gray.InitPlayerStatus(gray.PlayerData, party[0].ePOS, 1);
        party.Add(gray);
        Do("click bDUIMenu", "action buttonClose", "action nextCharaButton", "action prevCharaButton", "action buttonFocusMagic", "move left");
        Assert.Equal("deckBonusIconPrefab(Clone)", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
    }

    /// <summary>Option rows walked with the up/down keys and changed with the right key: vibration, window, resolution (from its list),
    /// vsync and fps change; closing saves them to the system file, and the open list no longer holds the screen; reopened and
    /// restored to the defaults, the rows show vsync on and 60 fps.</summary>
    [Fact]
    public void OptionRowsChangeAndCloseSavesThem()
    {
        ToGuildNewsRead("PlaceholderOptionRows");
        Do("OptionButtonManager.OnOpenOption", "action downButton", "action downButton", "action rightButton");
        Do("action downButton", "action downButton", "action rightButton");
        Assert.False(Screen.fullScreen);
        Do("action downButton", "submit", "move up", "move up", "submit");
        Assert.Equal(1280, Screen.width);
        Do("action downButton", "action rightButton", "action downButton", "action rightButton", "action closeButton");
        Assert.DoesNotContain(ESCREEN.OPTION, Gm.CURRENT_SCREENs);
        var saved = Gm.SystemDataLoad().optionData;
        Assert.Equal((false, false, 30), (saved.vibration, saved.vsync, saved.fps));
        Do("OptionButtonManager.OnOpenOption", "action buttonDefault", "action button_OK");
        Assert.Matches(@"optionText: ON\r?\n> textMain: 垂直同期\r?\n> optionText: 60\r?\n", Play.Texts());
    }

    /// <summary>Three steps right on the BGM slider show 53 and save 0.53; after a restart the options show 53 again (a whole number);
    /// restored to the defaults (50), one step right shows 51.</summary>
    [Fact]
    public void BgmSliderSavesTheValueItShows()
    {
        string dir = ToGuildNewsRead("PlaceholderBgm");
        Do("OptionButtonManager.OnOpenOption", "click rightButton", "click rightButton", "click rightButton");
        Assert.Equal("53", GameObject.Find("BGMSoundSliderSlider").GetComponentsInChildren<TMPro.TextMeshProUGUI>().First(t => t.name == "sliderValueText").text);
        Do("action closeButton");
        Assert.Equal(0.53f, Gm.SystemDataLoad().optionData.BgmVolume);
        Play.Restart(dir);
        Do("OptionButtonManager.OnOpenOption");
        Assert.Matches(@"sliderValueText: 53\r?\n", Play.Texts());
        Do("action buttonDefault", "action button_OK", "click rightButton");
        Assert.Matches(@"sliderValueText: 51\r?\n", Play.Texts());
    }

    /// <summary>Return to title, cancelled: the options stay open and their rows still change.</summary>
    [Fact]
    public void CancelledReturnToTitleLeavesTheOptionsUsable()
    {
        ToGuildNewsRead("PlaceholderReturnCancel");
        Do("OptionButtonManager.OnOpenOption", "action buttonReturnTitle", "action button_Cancel");
        Assert.Equal(ESCREEN.OPTION, Gm.CURRENT_SCREENs.Last());
        Do("action downButton", "action downButton", "action rightButton", "action closeButton");
        Assert.False(Gm.SystemDataLoad().optionData.vibration);
    }

    /// <summary>After a return to title and loading the slot, a dungeon starts again and retiring from its options saves the guild.</summary>
    [Fact]
    public void DungeonAfterReturnToTitleStartsAndRetires()
    {
        string dir = Play.ToGuild("PlaceholderReturnDungeon");
        Do("OptionButtonManager.OnOpenOption", "action buttonReturnTitle", "submit");
        Do("action */<Button>", "submit", "submit");
        for (int i = 0; i < 5 && Gm.CURRENT_SCREENs.Contains(ESCREEN.INFO); i++) Play.Do("action ButtonClose");
        Do("submit", "submit", "submit", "action buttonClose");
        Play.Hold("buttonDungeonStart_C", 90);
        Assert.Equal(ESCREEN.DUGEON, Gm.CURRENT_SCREENs[0]);
        Assert.Contains("\"DungeonFlg\": true", File.ReadAllText(Path.Combine(dir, "FTD1.es3")));
        Do("action buttonClose", "OptionButtonManager.OnOpenOption", "action buttonRetire_ind", "submit");
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
        Assert.Contains("\"DungeonFlg\": false", File.ReadAllText(Path.Combine(dir, "FTD1.es3")));
    }
}
