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
    /// over the sub canvas, then the end credits rise inside the comic frame; the cut ends back at the guild.</summary>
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

        Player.Program.Run(80); // WAIT 2 s: the comic frame, then the first end credit line
        var frame = Object.FindObjectOfType<ComicFrameManager>();
        var ends = Object.FindObjectsOfType<CREDIT.EndCreditUIManager>();
        Assert.Single(ends);
        Assert.Same(frame.transform, ends[0].transform.parent);
        float y = ends[0].transform.localPosition.y;
        Player.Program.Run(60);
        Assert.True(ends[0].transform.localPosition.y > y); // rising toward 600
        Assert.Equal(2, Object.FindObjectsOfType<CREDIT.EndCreditUIManager>().Length);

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

/// <summary>Memory books, the load half, and the multi quest's elite room, played through the Player.</summary>
public class MemoryBookLoadTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => Gm.GetSaveData();

    /// <summary>A new game with a book saved as the shelf's MemorySave does (the current build copied into slot 0), the build then
    /// changed, and the multi unlock cut seen: guild → multi → the multi quest → Natsu opens the shelf in LOAD mode. Returns the book.</summary>
    static MemoryLacryma ToMultiShelf(string name)
    {
        Play.ToGuild(name);
        Play.CloseNews();
        var save = Gm.GetSaveData();
        var natsu = save.PlayableCharacters.Single();
        var pd = natsu.PlayerData;
        var book = new MemoryLacryma { slotNo = 0, UID = pd.GetMemoryLacrymaUid(), Hp = natsu.Hp, Mp = natsu.Mp, MpGain = natsu.MpGain, Atk = natsu.Atk, Def = natsu.Def, Spd = natsu.Spd, Luc = natsu.Luc };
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
        return book;
    }

    /// <summary>With the multi unlock cut seen, multi → the multi quest → Natsu opens the shelf in LOAD mode; choosing the
    /// book (LoadSelect → ReturnBookShelf) makes it Natsu's build and enters Natsu in the party.</summary>
    [Fact]
    public void LoadModeShelfRestoresTheChosenBook()
    {
        var book = ToMultiShelf("MoreBookLoad");
        Assert.Equal(ESCREEN.BOOKSHELF, Gm.CURRENT_SCREENs.Last());
        Play.Do("submit");
        Assert.DoesNotContain(ESCREEN.BOOKSHELF, Gm.CURRENT_SCREENs);
        Assert.Same(book, Save.PlayableCharacters.Single().PlayerData.currentLacryma);
        Assert.Contains(Object.FindObjectOfType<CharaSelectManager>()._selectedCharaDatas, c => c.PlayerData.currentLacryma == book);
    }

    /// <summary>The multi quest's enemy room north of the start drawn elite (room type 301) by the floor's random passes: kept an
    /// enemy (6 in 10), then promoted (2 in 10), about one start in eight; so new runs until it is, at most 50 (all missing: about
    /// 1 in 600). Entered, its elite battle is won, its jewel reward taken, and the dungeon's points count the elite kill.</summary>
    [Fact]
    public void MultiQuestEliteRoomBattleIsWonRewardedAndCounted()
    {
        int run = 0;
        do
        {
            ToMultiShelf("MoreMultiElite");
            Play.Do("submit"); // the book
            Play.Hold("buttonDungeonStart_C", 90);
            Play.CloseHelp();
        } while (Save.currentDungeon.RoomDatas.Find(r => r.Id == new Vector2(60, 30)).eROOMTYPE != EV.EROOMTYPE.ENEMY_ELITE && ++run < 50);
        Play.Do("submit"); // the room north of the start
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.BATTLE }, Gm.CURRENT_SCREENs);
        Play.WinBattle();
        Assert.Contains("> textDescription: ジュエルを手に入れます。", Play.Texts());
        int jewel = Save.JEWEL;
        Play.Do("action ButtonGet");
        Assert.True(Save.JEWEL > jewel);
        Assert.Equal(1, Save.currentDungeon.dPoints.Find(p => p.ID == DUNRANK.EGUNGEONPOINTID.DR_KILL_ELITE_ENEMY).Num);
    }
}
