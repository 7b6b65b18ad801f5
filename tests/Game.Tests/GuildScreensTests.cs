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
        for (int i = 0; i < 5 && Gm.CURRENT_SCREENs.Contains(ESCREEN.INFO); i++) Play.Do("action ButtonClose_I");
    }

    /// <summary>A click on the screen's back shortcut (bottom right; the option button's shortcut sits elsewhere).</summary>
    static void Back()
    {
        Object.FindObjectsOfType<UnityEngine.UI.Button>().Last(b => b.name == "shortCutPrefab(Clone)" && b.transform.parent.name == "bottomPanel_R").onClick.Invoke();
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

    /// <summary>First visit: the trophy help page is given and opened over the list; closing it, then the list, returns to the guild.</summary>
    [Fact]
    public void AchievementsFirstVisitOpensItsHelpPageThenClosesToGuild()
    {
        Play.ToGuild("GuildScreensAchieve");
        DrainInfo();
        Assert.False(UtilityManager.Ins.IsGotTutorial(TUT.TUTORIALID.TR_QUEST_004));

        Play.Do("click achivement");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.TUTORIAL, ESCREEN.ARCHIV }, Gm.CURRENT_SCREENs);
        Assert.True(UtilityManager.Ins.IsReadTutorial(TUT.TUTORIALID.TR_QUEST_004));
        Assert.Single(Object.FindObjectsOfType<ACH.AchivementBarManager>());

        Back();
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.ARCHIV }, Gm.CURRENT_SCREENs);
        Back();
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);

        // Second visit: the page is already got, so no help opens.
        Play.Do("click achivement");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.ARCHIV }, Gm.CURRENT_SCREENs);
    }

    [Fact]
    public void ClearDataListsOneSummaryPerClearedQuestRecord()
    {
        Play.ToGuild("GuildScreensClear");
        DrainInfo();
        Play.Do("GuildManager.TouchGuildNaviClearData");
        Assert.Null(Object.FindObjectOfType<GuildManager>());
        int records = Gm.GetSaveData().ClearQuestDatas.Count;
        Assert.True(records > 0);
        Assert.Equal(records, Object.FindObjectsOfType<ClearSummaryManager>().Length);
    }
}
