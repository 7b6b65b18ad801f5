using System.Collections.Generic;
using System.Linq;
using COMDATA;
using UnityEngine;
using Xunit;

/// <summary>Guild sub-screens opened from the guild hub's buttons, read from the save, closed back to the guild.</summary>
public class GuildScreensTests
{
    static GameManager Gm => GameManager.Ins;

    /// <summary>The guild shows queued unlock news first; each close press takes the next entry, the last one closes back to the guild.</summary>
    static void DrainInfo()
    {
        Play.CloseNews();
    }

    /// <summary>A click on the screen's back shortcut (bottom right; the option button's shortcut sits elsewhere).</summary>
    static void Back()
    {
        Object.FindObjectsOfType<UnityEngine.UI.Button>().Last(b => b.name == "shortCutPrefab(Clone)" && b.transform.parent.name == "bottomPanel_R").onClick.Invoke();
        Player.Program.Run(Player.Program.SettleFrames);
    }

    /// <summary>A click on the named button of the open screen of that manager.</summary>
    static void Press<T>(string button) where T : Component
    {
        Object.FindObjectOfType<T>().GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == button).onClick.Invoke();
        Player.Program.Run(Player.Program.SettleFrames);
    }

    [Fact]
    public void GuildOpensQueuedInfomationUntilTheQueueIsEmpty()
    {
        Play.ToGuild("GuildScreensInfo");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.INFO }, Gm.CURRENT_SCREENs);
        DrainInfo();
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
        Assert.Empty(Gm.GetSaveData().infomationDatas);
    }

    [Fact]
    public void HelpBookListsGotPagesAndMarksTheShownPageRead()
    {
        Play.ToGuild("GuildScreensHelp");
        DrainInfo();
        UtilityManager.Ins.AddTutorial(new List<TUT.TUTORIALID> { TUT.TUTORIALID.TR_GUILD_001 });
        Assert.False(UtilityManager.Ins.IsReadTutorial(TUT.TUTORIALID.TR_GUILD_001));

        Play.Do("click buttonHelp");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.TUTORIAL }, Gm.CURRENT_SCREENs);
        Assert.Single(Object.FindObjectsOfType<TUT.TutorialMenuPanelManager>());
        Assert.True(UtilityManager.Ins.IsReadTutorial(TUT.TUTORIALID.TR_GUILD_001));

        Back();
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
    }

    /// <summary>First visit: the trophy help page is given and opened over the list; closing it, then the list, returns to the guild.
    /// A row rates its progress toward its tier: the three magics of the first deck toward six, 50%; two of the three cuts, 66%.</summary>
    [Fact]
    public void AchievementsFirstVisitOpensItsHelpPageThenClosesToGuild()
    {
        Play.ToGuild("GuildScreensAchieve");
        DrainInfo();
        Assert.False(UtilityManager.Ins.IsGotTutorial(TUT.TUTORIALID.TR_QUEST_004));

        Play.Do("click achivement");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.TUTORIAL, ESCREEN.ARCHIV }, Gm.CURRENT_SCREENs);
        Assert.True(UtilityManager.Ins.IsReadTutorial(TUT.TUTORIALID.TR_QUEST_004));
        Assert.Equal(Gm.achieveMaster.Achieves.Count, Object.FindObjectsOfType<ACH.AchivementBarManager>().Length);
        string texts = Play.Texts();
        Assert.Contains("> textName: はじめての焚き火\n> textRate: 0%\n> textCount: 0/1\n", texts);
        Assert.Contains("> textName: 魔法を6種類記録する\n> textRate: 50%\n> textCount: 3/6\n", texts);
        Assert.Contains("> textName: 旅立ちの物語\n> textRate: 66%\n> textCount: 2/3\n", texts);

        Back();
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.ARCHIV }, Gm.CURRENT_SCREENs);
        Back();
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);

        // Second visit: the page is already got, so no help opens.
        Play.Do("click achivement");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.ARCHIV }, Gm.CURRENT_SCREENs);
    }

    /// <summary>A solo clear of the first quest on Normal (a beta build's debug menu ends the dungeon with its result) counts in
    /// Natsu's rows, each rated from his own record and clears: his first tier of one clear is granted and the row rates the
    /// next (two clears: 50%); his quest tiers that start on Easy stay ungranted, as Easy is not cleared.</summary>
    [Fact]
    public void AchievementsShowACharactersQuestTiersAfterASoloClear()
    {
        Player.Program.Options(new[] { "--beta" });
        try
        {
            Play.ToDungeon("GuildScreensAchieveQuest");
            foreach (var line in new[] { "OptionButtonManager.OnOpenOption", "click debugEnableButton", "DbugOptopnScreenManager.DungeonResultCall", "wait 600" }) Play.Do(line);
        }
        finally { Player.Program.Options(new string[0]); }
        Play.Do("action Button_Cancel"); // next: the rest stop
        Play.Do("submit");
        Play.CloseHelp();
        foreach (var line in new[] { "RestManager.CloseScreen", "wait 900", "action button_OK" }) Play.Do(line); // next: the memory shelf
        Play.CloseHelp();
        Play.Do("submit"); // the first book: the guild
        Play.Do("click achivement");
        Play.CloseHelp();
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.ARCHIV }, Gm.CURRENT_SCREENs);
        string texts = Play.Texts();
        Assert.Contains("> textName: ナツではじめてのクエストを2回クリア\n> textRate: 50%\n> textCount: 1/2\n", texts);
        Assert.Contains("> textName: ナツではじめてのクエストをイージー、ノーマルの順にクリア\n> textRate: 0%\n> textCount: 0/1\n", texts);
    }

    /// <summary>With a cleared quest's record in the save, clear data lists one summary row per record, opened again too.</summary>
    [Fact]
    public void ClearDataListsOneSummaryPerClearedQuestRecord()
    {
        Play.ToGuild("GuildScreensClear");
        DrainInfo();
        Play.AddClearRecord(1);
        int records = Gm.GetSaveData().ClearQuestDatas.Count;
        Play.Do("GuildManager.TouchGuildNaviClearData");
        Assert.Null(Object.FindObjectOfType<GuildManager>());
        Assert.True(records > 0);
        Assert.Equal(records, Object.FindObjectsOfType<ClearSummaryManager>().Length);
        Play.Do("ClearDataManager.TouchReturn");
        Play.Do("GuildManager.TouchGuildNaviClearData");
        Assert.Equal(records, Object.FindObjectsOfType<ClearSummaryManager>().Length);
    }

    /// <summary>The unlocked character button lists the playable characters as the guild cut's own character objects; back returns to the guild.</summary>
    [Fact]
    public void CharaInfoSelectsTheGuildCutsCharacterAndClosesToGuild()
    {
        Play.ToGuild("GuildScreensChara");
        DrainInfo();
        Play.Do("click character");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.CHARAINFO }, Gm.CURRENT_SCREENs);
        var natsu = Gm.GetCutScreen().GetComponent<CutSceneManager>().GetObj(CHAR.ECHARAID.CH_Natsu);
        Assert.Same(natsu, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
        Press<CHARAINFO.CharaInfoManager>("buttonBack");
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
    }

    [Fact]
    public void AmuletInfoShowsOneIconPerAcquiredAmulet()
    {
        Play.ToGuild("GuildScreensAmulet");
        DrainInfo();
        Play.Do("click amulet");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.AMULETINFO }, Gm.CURRENT_SCREENs);
        var icons = Object.FindObjectsOfType<AMURETICON.AmuletIconManager>().Where(i => i.transform.parent?.name == "amluletScrollContent").ToList();
        Assert.Equal(Gm.GetSaveData().AcquiredAmulets, icons.Select(i => i.AmuletIconView.AmuletData.ID));
        Play.Do("action buttonBack"); // the back key (its indicator's input action)
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
    }

    /// <summary>The library opens on its magic tab (found/total, one row of cells per ReturnCount entries) and the tab buttons wrap.</summary>
    [Fact]
    public void LibraryCountsEachTabAndWrapsTabs()
    {
        Play.ToGuild("GuildScreensLibrary");
        DrainInfo();
        Play.Do("click buttonLibrary");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.LIBRARY }, Gm.CURRENT_SCREENs);
        var total = Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == "textTotal");
        var magics = Gm.magicMaster.MAGICs.Count(m => !m.LIBRARY_HIDDEN_FLG);
        Assert.Equal(Gm.GetSaveData().archiverecord.EMAGICRECORD.Count + "/" + magics, total.text);
        Assert.Equal((magics + 9) / 10, Object.FindObjectsOfType<CALBETEC.UI.CellView>().Count(c => c.transform.parent?.parent?.name == "ScroollView"));

        Press<LIB.LibraryManager>("button_Left");
        Assert.Equal(Gm.GetSaveData().archiverecord.ITEMRECORD.Count + "/" + Gm.itemMaster.Items.Count(i => !i.LIBRARY_HIDDEN_FLG), total.text);
        Press<LIB.LibraryManager>("button_Cancel");
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
    }

    /// <summary>Story trigger: with the tutorial's end seen the guild plays its story cut: a talk line, then a two-answer Q&amp;A;
    /// the second answer inserts its own sub-cut (its line is spoken from the left), and the cut's end reopens the guild (the ending plays first).</summary>
    [Fact]
    public void GuildStoryCutTalksThenBranchesOnTheChosenAnswer()
    {
        Play.ToGuild("GuildScreensStory");
        DrainInfo();
        Gm.GetSaveData().archiverecord.eCLREARCUTIDs.Add(CUT.ECUTID.TUTORIAL_END_02);
        Gm.CloseGuildScreen(); Gm.OpenGuildScrean(); Play.Do("wait");
        Assert.Equal(new[] { ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        GameObject Face(string side) => CINEMA.CinematicUiManager.Ins.GetComponentsInChildren<Transform>(true).First(t => t.name == "face" + side).gameObject;
        Assert.True(Face("Right").activeSelf);

        Play.Do("click buttonEvent"); // next line: the Q&A
        var answers = Object.FindObjectsOfType<CutButtonManager>().OrderBy(b => b.transform.GetSiblingIndex()).ToList();
        Assert.Equal(2, answers.Count);
        answers[1].GetComponent<UnityEngine.UI.Button>().Select();
        Play.Do("submit");
        Assert.Empty(Object.FindObjectsOfType<CutButtonManager>());
        Assert.True(Face("Left").activeSelf);

        Play.Do("click buttonEvent");
        Play.Do("wait 600");
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
        Assert.Contains(CUT.ECUTID.CHAPTER_2, Gm.GetSaveData().archiverecord.eCLREARCUTIDs);
        Assert.Contains(SSEQ.ESTORYID.S100, Gm.GetSaveData().archiverecord.STORYIDs);
    }
}
