using System.Linq;
using COMDATA;
using UnityEngine;
using Xunit;

/// <summary>Credits cut, memory-book load and the battle's loss path, played through the Player.</summary>
public class MoreJobsTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => Gm.GetSaveData();

    static void DrainInfo()
    {
        Play.CloseNews();
    }

    /// <summary>Ending story (chapter 2 seen, every character has a book): the guild plays cut ENDING: the credit blocks roll
    /// over the sub canvas, then the comic frame opens for the end credits; the cut ends back at the guild.</summary>
    [Fact]
    public void EndingCutRollsCreditsThenEndCreditsAndReturnsToGuild()
    {
        Play.ToGuild("MoreCredits");
        DrainInfo();
        Save.archiverecord.eCLREARCUTIDs.Add(CUT.ECUTID.CHAPTER_2);
        Save.PlayableCharacters.Single().PlayerData.memoryLacrymas.Add(new MemoryLacryma());
        Gm.CloseGuildScreen(); Gm.OpenGuildScrean(); Player.Program.Run(20);
        Assert.Equal(new[] { ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        var credits = Object.FindObjectsOfType<CREDIT.CreditUIManager>();
        Assert.Single(credits);
        Assert.Same(Gm._canvasSub.transform, credits[0].transform.parent);
        Player.Program.Run(60); // the second block follows after CREDIT_DURATION (1 s)
        Assert.Equal(2, Object.FindObjectsOfType<CREDIT.CreditUIManager>().Length);

        Player.Program.Run(80); // WAIT 2 s: the comic frame, where the end credits roll
        Assert.NotNull(Object.FindObjectOfType<ComicFrameManager>());

        Player.Program.Run(600);
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
        Assert.Contains(CUT.ECUTID.ENDING, Save.archiverecord.eCLREARCUTIDs);
    }

    /// <summary>Party HP to 0 in the first battle: the enemies' turn kills Natsu, BattleManager.Lose closes the battle with LOSE and
    /// the dungeon's LoseEvent (FinishDungeon(false)) opens the failed result; its close goes back to the guild.</summary>
    [Fact]
    public void BattleLostOpensTheFailedResultThenTheGuild()
    {
        Play.ToDungeon("MoreLose");
        Play.Do("submit");
        Player.Program.Run(600);
        Assert.Equal(ESCREEN.BATTLE, Gm.CURRENT_SCREENs.Last());
        var natsu = Object.FindObjectsOfType<AM.BattleActionManager>().Single(b => b.charaData?.eCHARATYPE == ECHARATYPE.PLAYER);
        natsu.charaData.currentHp = 1;
        for (int turn = 0; turn < 3 && Gm.CURRENT_SCREENs.Contains(ESCREEN.BATTLE); turn++)
        {
            Play.Hold("IAR_TOP", 10);
            Play.Do("click uiActionButton");
            Player.Program.Run(600);
        }
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.RESULT }, Gm.CURRENT_SCREENs);
        Assert.Null(Object.FindObjectOfType<BattleManager>());
        Assert.Equal(ERESUME_TYPE.DUNGEON, Save.eRESUME_TYPE);
        var fail = Gm.systemVariableMaster.SystemColor.SystemFailurResultText;
        Assert.Contains(Object.FindObjectOfType<ResultManager>().GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.color == fail);
        for (int i = 0; i < 4 && Gm.CURRENT_SCREENs.Contains(ESCREEN.RESULT); i++) Play.ShortcutBack();
        Player.Program.Run(300);
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
    }
}

/// <summary>Memory books, the load half, played through the Player.</summary>
public class MemoryBookLoadTests
{
    static GameManager Gm => GameManager.Ins;

    /// <summary>A book saved as the shelf's MemorySave does (the current build copied into slot 0), the build then changed;
    /// with the multi unlock cut seen: guild → multi → the multi quest → Natsu opens the shelf in LOAD mode; choosing the
    /// book (LoadSelect → ReturnBookShelf) makes it Natsu's build and enters Natsu in the party.</summary>
    [Fact]
    public void LoadModeShelfRestoresTheChosenBook()
    {
        Play.ToGuild("MoreBookLoad");
        Play.CloseNews();
        var save = Gm.GetSaveData();
        var pd = save.PlayableCharacters.Single().PlayerData;
        var book = new MemoryLacryma { slotNo = 0, UID = pd.GetMemoryLacrymaUid() };
        book.MagicList.AddRange(pd.currentLacryma.MagicList);
        book.AbilityIds.AddRange(pd.currentLacryma.AbilityIds);
        pd.memoryLacrymas.Add(book);
        pd.currentLacryma.MagicList.RemoveAt(0);

        save.archiverecord.eCLREARCUTIDs.Add(CUT.ECUTID.CHAPTER_1_NATSU_01);
        Gm.CloseGuildScreen(); Gm.OpenGuildScrean(); Player.Program.Run(20);
        Play.CloseNews();
        Play.Do("click buttonMulti");
        Object.FindObjectsOfType<DungeonIconManager>().Single(d => d.transform.localPosition.y == -100).GetComponent<UnityEngine.UI.Button>().Select();
        Play.Do("submit"); // the multi quest: character view
        Play.Do("submit"); // Natsu: the shelf in LOAD mode (its help page over it)
        if (Gm.CURRENT_SCREENs.Contains(ESCREEN.TUTORIAL)) Play.Do("action buttonClose");
        Assert.Equal(ESCREEN.BOOKSHELF, Gm.CURRENT_SCREENs.Last());
        Play.Do("submit");
        Assert.DoesNotContain(ESCREEN.BOOKSHELF, Gm.CURRENT_SCREENs);
        Assert.Same(book, pd.currentLacryma);
        Assert.Contains(Object.FindObjectOfType<CharaSelectManager>()._selectedCharaDatas, c => c.PlayerData.currentLacryma == book);
    }
}
