using System.Linq;
using COMDATA;
using CUT;
using UnityEngine;
using Xunit;

/// <summary>The interactive tutorial played to its end from the guild's button, and the story cuts it unlocks at the guild:
/// the chapter-2 Q&A (each answer its own sub-cut) and the ending's credits.</summary>
public class StoryCutTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => GameManager.Ins.GetSaveData();

    static void Do(params string[] lines) { foreach (var l in lines) Play.Do(l); }

    /// <summary>The three cards the battle's cut asks for (its fixed hand: two blocks, then the punch that fells the enemy) all act.</summary>
    static void ThreeCardsAct()
    {
        Do("action buttonEvent", "hold IAR_TOP 10", "hold IAR_RIGHT 10", "hold IAR_BOTTOM 10");
        Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(Play.Log("click uiActionButton", "wait 600"), "CH_Natsu実行アクション").Count);
    }

    /// <summary>New game → the guild's tutorial button → its entry cut (talk advanced, or skipped by the held key) → the tutorial's
    /// dungeon, rest, battle, reward, chest, second rest and floor-master battle steps → its end cut → back at the guild, where the
    /// Q&A waits, its answers shown after its blackout (ANTEN).</summary>
    static void TutorialToTheQA(string name, bool skip)
    {
        Play.ToGuild(name);
        Play.CloseNews();
        Do("click buttonTutorial", "submit");
        Assert.Equal(new[] { ESCREEN.CUT }, Gm.CURRENT_SCREENs); // the entry cut's talk waits
        if (skip) Do("hold buttonNextCut 90"); else Do("action buttonEvent", "action buttonEvent");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        Assert.Equal(QUEST.EQUESTID.QS_TUTORIAL, Save.currentDungeon.qUESTID);
        Do("action buttonEvent", "action BookMenuButton"); // the spot on the book menu: the rest screen with its step
        Assert.Equal(ESCREEN.REST, Gm.CURRENT_SCREENs.Last());
        Do("action buttonEvent", "hold buttonGet 120", "action buttonEvent", "action buttonClose", "action buttonEvent", "submit");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.BATTLE, ESCREEN.CUT }, Gm.CURRENT_SCREENs); // the enemy room east of the start
        ThreeCardsAct();
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.REWARD, ESCREEN.CUT }, Gm.CURRENT_SCREENs); // won: the chest's step
        Do("action buttonEvent", "submit", "action buttonEvent", "submit", "action buttonEvent", "submit"); // the reward, the chest room, its item
        Do("action buttonEvent", "action BookMenuButton"); // the second rest step
        Assert.Equal(ESCREEN.REST, Gm.CURRENT_SCREENs.Last());
        Do("action buttonEvent", "action buttonClose", "action buttonEvent", "submit", "wait 300"); // the lacrima room
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT, ESCREEN.BATTLE, ESCREEN.CUT }, Gm.CURRENT_SCREENs); // lanterns out: the floor master
        ThreeCardsAct();
        Do("action buttonEvent", "action buttonEvent"); // the end cut's talk; at the guild the Q&A cut's talk
        Assert.Equal(new[] { ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        Assert.False(UtilityManager.Ins.IsTutorial());
        Assert.Contains(ECUTID.TUTORIAL_END_02, Save.archiverecord.eCLREARCUTIDs);
        Assert.Equal(2, Object.FindObjectsOfType<CutButtonManager>().Length);
        Assert.Contains("> textButtonCommit: 使う\n> textButtonCommit: 捨てる\n", Play.Texts()); // shown again after the blackout before them
    }

    /// <summary>The first answer's sub-cut talks and shows the CUTINFO news; the chapter ends and the guild plays the ending: its
    /// credits, then its end credits' five lines in texts (no title without a name after it), and back at the guild. Each cut seen is recorded.</summary>
    [Fact]
    public void TutorialEndsAndTheStoryPlaysItsQAAndTheEndingCredits()
    {
        TutorialToTheQA("StoryFirstAnswer", false);
        Do("submit", "action buttonEvent");
        Assert.Equal(new[] { ESCREEN.CUT, ESCREEN.INFO }, Gm.CURRENT_SCREENs);
        Do("action ButtonClose_I", "wait 30");
        Assert.Equal(new[] { ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        Assert.NotEmpty(Object.FindObjectsOfType<CREDIT.CreditUIManager>());
        var rolled = new System.Collections.Generic.List<string>(); // the end credits' lines as they rise: the textTitle lines each texts adds
        var shown = new System.Collections.Generic.List<string>();
        for (int f = 0; f < 40; f++)
        {
            var now = Play.Log("texts", "wait 10").Split('\n').Where(l => l.StartsWith("> textTitle: ")).Select(l => l.Substring(13)).ToList();
            var added = now.ToList();
            shown.ForEach(l => added.Remove(l));
            if (f > 0) rolled.AddRange(added);
            shown = now;
        }
        Assert.Equal(new[] { "原作", "Hiro Mileren", "開発", "Eltevio Ltd.", "rentero Inc." }, rolled);
        var titles = System.Enum.GetNames(typeof(ECUTTALK)).Where(k => k.StartsWith("CUTTALK_CREDIT_T_"))
            .Select(k => UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, k)).Where(t => t != "").ToList();
        for (int i = 0; i < rolled.Count; i++) // a title rolls only with a name after it
            Assert.False(titles.Contains(rolled[i]) && (i + 1 == rolled.Count || titles.Contains(rolled[i + 1])), rolled[i] + " rolls without a name");
        Do("wait 600");
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
        Assert.Equal(new[] { ECUTID.CHAPTER_1, ECUTID.TUTORIAL_END_02, ECUTID.CHAPTER_2_1, ECUTID.CHAPTER_2, ECUTID.ENDING },
            Save.archiverecord.eCLREARCUTIDs.Intersect(new[] { ECUTID.CHAPTER_1, ECUTID.TUTORIAL_END_02, ECUTID.CHAPTER_2_1, ECUTID.CHAPTER_2_2, ECUTID.CHAPTER_2, ECUTID.ENDING }));
    }

    /// <summary>A second run: the held skip key runs the entry cut to its end at once; the second answer plays its own sub-cut
    /// (no news), recorded in place of the first's.</summary>
    [Fact]
    public void SkippedEntryAndTheSecondAnswerPlayItsOwnSubCut()
    {
        TutorialToTheQA("StorySecondAnswer", true);
        Do("move down", "submit", "action buttonEvent");
        Assert.DoesNotContain(ESCREEN.INFO, Gm.CURRENT_SCREENs);
        Do("wait 600");
        Assert.Contains(ECUTID.CHAPTER_2_2, Save.archiverecord.eCLREARCUTIDs);
        Assert.DoesNotContain(ECUTID.CHAPTER_2_1, Save.archiverecord.eCLREARCUTIDs);
    }
}
