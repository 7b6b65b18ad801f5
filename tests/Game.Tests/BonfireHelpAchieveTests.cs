using System.IO;
using System.Linq;
using System.Text.Json;
using COMDATA;
using UnityEngine;
using Xunit;

/// <summary>The bonfire cut (rest screen, then its menu's enchant and delete on the magic select screen), the first dungeon's help pages,
/// the tutorial's ability grid and the achievement its end unlocks.</summary>
public class BonfireHelpAchieveTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => GameManager.Ins.GetSaveData();
    static System.Collections.Generic.List<MAGIC.MagicSlotData> Deck => Save.charaDatas[0].PlayerData.currentLacryma.MagicList;

    /// <summary>Dungeon of QS_Q000 → its REST room (west of the start): the bonfire cut's rest screen, its help page closed.</summary>
    static string ToBonfire(string name)
    {
        string dir = Play.ToDungeon(name);
        Play.Do("move left");
        Play.Do("submit");
        if (Gm.CURRENT_SCREENs.Contains(ESCREEN.TUTORIAL)) Play.Do("action buttonClose");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT, ESCREEN.REST }, Gm.CURRENT_SCREENs);
        return dir;
    }

    /// <summary>The first character's deck as written in slot 1's save file.</summary>
    static JsonElement SavedDeck(string dir)
    {
        var save = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "FTD1.es3"))).RootElement.GetProperty("1").GetProperty("value");
        return save.GetProperty("charaDatas")[0].GetProperty("PlayerData").GetProperty("currentLacryma").GetProperty("MagicList");
    }

    /// <summary>At the bonfire the rest screen takes the focused (free, centre) skill; closing it opens the bonfire menu, whose enchant
    /// gives the selected card a first-hit trait on the magic select screen; that spends the bonfire's action and ends the cut, whose
    /// record unlocks the first-bonfire achievement (save record and Steam; after a retire the guild's list reads it 1/1).</summary>
    [Fact]
    public void BonfireTakesASkillThenEnchantsACardAndUnlocksItsAchievement()
    {
        string dir = ToBonfire("BonfireEnchant");
        var lacryma = Save.charaDatas[0].PlayerData.currentLacryma;
        var centre = lacryma.AbilityMatrices.Single(m => m.MATRIX_ID == 13).ID;
        Play.Do("AbilityMatrixManager.TouchCommitAll");
        Assert.Contains(centre, lacryma.AbilityIds);

        Play.Do("RestManager.CloseScreen");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        Assert.Equal("REST", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        Play.Do("click SINGULA");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT, ESCREEN.TUTORIAL, ESCREEN.SELECTMAGIC }, Gm.CURRENT_SCREENs); // its first help page
        Play.Do("action buttonClose");
        Play.Do("MagicSelectManager.TouchChange");
        Play.Do("action button_OK");
        Player.Program.Run(300);
        Play.Do("submit"); // the result dialog's close
        Player.Program.Run(300);

        Assert.Equal(MAGIC.ESINGULAR.FIRST_HIT_BONUS, Deck[0].ExMagic.eSINGULAR);
        Assert.Equal(0, Save.currentDungeon.SelectCost);
        Assert.DoesNotContain(ESCREEN.CUT, Gm.CURRENT_SCREENs);
        Assert.Equal((int)MAGIC.ESINGULAR.FIRST_HIT_BONUS, SavedDeck(dir)[0].GetProperty("ExMagic").GetProperty("eSINGULAR").GetInt32());
        Assert.Equal(1, Save.AcquiredAchieveRecods.Single(a => a.eACHIEVE == ACH.EACHIEVE.AC_CUT_SCENE).ACHIVE_LEVEL);
        Assert.True(Steamworks.SteamUserStats.GetAchievement("AC_CUT_SCENE", out bool unlocked) && unlocked);
        Play.CloseHelp();
        foreach (var line in new[] { "OptionButtonManager.OnOpenOption", "action buttonRetire_ind", "submit" }) Play.Do(line);
        Play.CloseNews();
        Play.Do("click achivement");
        Assert.Contains("> textName: はじめての焚き火\n> textRate: 100%\n> textCount: 1/1\n", Play.Texts());
    }

    /// <summary>The bonfire menu's delete refuses while the deck is at its minimum (6 or fewer cards); with one card over it, the
    /// selected card leaves the deck and the saved deck.</summary>
    [Fact]
    public void BonfireDeleteRemovesACardOnlyAboveTheDeckMinimum()
    {
        string dir = ToBonfire("BonfireDelete");
        Play.Do("RestManager.CloseScreen");
        var pd = Save.charaDatas[0].PlayerData;
        while (Deck.Count < 6) Deck.Add(new MAGIC.MagicSlotData { EMAGICID = MAGIC.EMAGICID.MG_Kick_1, UID = pd.GetMagicUid() });
        Play.Do("click DEL");
        Assert.Equal(ESCREEN.SELECTMAGIC, Gm.CURRENT_SCREENs.Last());
        Play.Do("MagicSelectManager.TouchChange"); // refused: no dialog
        Assert.Contains("> TextPrefab(Clone): デッキが6枚以下のため削除できません", Play.Texts());
        Play.Do("action button_OK");
        Assert.Equal(6, Deck.Count);

        Deck.Add(new MAGIC.MagicSlotData { EMAGICID = MAGIC.EMAGICID.MG_Kick_1, UID = pd.GetMagicUid() });
        Play.Do("MagicSelectManager.TouchChange");
        Play.Do("action button_OK");
        Player.Program.Run(300);
        Assert.Equal(6, Deck.Count);
        Assert.Equal(0, Save.currentDungeon.SelectCost);
        Assert.DoesNotContain(ESCREEN.CUT, Gm.CURRENT_SCREENs);
        Assert.Equal(6, SavedDeck(dir).GetArrayLength());
    }

    /// <summary>The first dungeon's help book lists the pages it grants (102, 103, 105, 106); moving to each shows it and marks it read;
    /// the map page (103) lists the room types, and its room-change shortcut moves the board through them.</summary>
    [Fact]
    public void FirstDungeonHelpBookShowsItsPages()
    {
        Play.ToCharaSelect("HelpPages");
        Play.Hold("buttonDungeonStart_C", 90);
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.TUTORIAL }, Gm.CURRENT_SCREENs);
        foreach (var page in new[] { TUT.TUTORIALID.TR_DUNGEON_004, TUT.TUTORIALID.TR_DUNGEON_006, TUT.TUTORIALID.TR_DUNGEON_006_01 })
        {
            Assert.False(UtilityManager.Ins.IsReadTutorial(page));
            Play.Do("move down");
            Assert.True(UtilityManager.Ins.IsReadTutorial(page));
            Assert.True(UtilityManager.Ins.IsGotTutorial(page));
            if (page != TUT.TUTORIALID.TR_DUNGEON_004) continue;
            // The map page: a panel a room type the maps show, the board on the first; the room-change shortcut moves to the next.
            string texts = Play.Texts();
            Assert.Contains(string.Join("\n", new[] { "スタート", "ラクリマ", "ショップ", "敵", "宝箱", "焚き火", "イベント", "フロアの終わり", "不明" }.Select(n => "> nameText: " + n)), texts);
            Assert.Contains("> textName: スタート\n> textEffect: 探索を始める部屋です。", texts);
            Assert.Contains("> textName: ラクリマ\n> textEffect: ラクリマを得られます。", Play.Log("action buttonRoomShift", "texts"));
        }
        Play.Do("action buttonClose");
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
    }

    /// <summary>The guild's tutorial dungeon gives the main character the tutorial's 25-cell ability grid (free centre skill at cell 13).</summary>
    [Fact]
    public void TutorialDungeonSetsTheTutorialAbilityGrid()
    {
        Play.ToGuild("TutorialGrid");
        Play.CloseNews();
        Play.Do("click buttonTutorial");
        Play.Do("submit");
        if (Gm.CURRENT_SCREENs.SequenceEqual(new[] { ESCREEN.CUT })) Play.Hold("buttonNextCut", 90); // an entry cut's talk, skipped
        Assert.True(UtilityManager.Ins.IsTutorial());
        var grid = Save.GetMainCharaData().PlayerData.currentLacryma.AbilityMatrices;
        Assert.Equal(Enumerable.Range(1, 25), grid.Select(m => m.MATRIX_ID));
        Assert.Equal(ABILITY.EABILITID.AB_N_CHAIN_01, grid[12].ID);
    }

    /// <summary>The bonfire menu's talk with no talk to draw (QS_Q000 lists none) throws nothing and opens nothing (a submit after it confirms
    /// nothing): the bonfire's action stays unspent and its menu stays open.</summary>
    [Fact]
    public void BonfireTalkWithNoTalkToDrawKeepsTheBonfire()
    {
        ToBonfire("BonfireTalk");
        Play.Do("RestManager.CloseScreen");
        int cost = Save.currentDungeon.SelectCost;
        var err = new StringWriter();
        var stderr = System.Console.Error;
        System.Console.SetError(err); // the game's exceptions are logged there
        try { Play.Do("click TALK"); Play.Do("submit"); }
        finally { System.Console.SetError(stderr); }
        Assert.DoesNotContain("Exception", err.ToString());
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        Assert.Equal(cost, Save.currentDungeon.SelectCost);
    }
}
