using System.Linq;
using COMDATA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CampShopResultTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => GameManager.Ins.GetSaveData();

    // New game at the guild, the news of the opening's new member read and closed.
    static void Guild(string name)
    {
        Play.ToGuild(name);
        Play.CloseNews();
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
    }

    // The screen's bottom-right shortcut (back / next), as a click on it.
    static void Back()
    {
        Object.FindObjectsOfType<Button>().Last(b => b.name == "shortCutPrefab(Clone)" && b.transform.parent.name == "bottomPanel_R").onClick.Invoke();
        Player.Program.Run(Player.Program.SettleFrames);
    }

    /// <summary>Guild's rank bonus button: the list shows past ranks open, the next one marked, later ones locked, and the points still needed; OK closes it.</summary>
    [Fact]
    public void RankBonusListFromTheGuildShowsTheNextRankAndCloses()
    {
        Guild("CampRankBonus");
        Save.Rank = 2;
        Save.RankPoint = 150; // rank 1 costs 100, rank 2 another 200
        Play.Do("click rankReward");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.RANKBONUS, ESCREEN.TUTORIAL }, Gm.CURRENT_SCREENs); // first visit: its help page
        Back();
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.RANKBONUS }, Gm.CURRENT_SCREENs);
        var rb = Object.FindObjectOfType<RankBonusManager>();
        var icons = rb.GetComponentsInChildren<ICON.IconManager>().ToDictionary(i => i.IconViewData.No, i => i.IconViewData.Status);
        Assert.Equal(ICON.EICONSTATUS.OPEND, icons[2]);
        Assert.Equal(ICON.EICONSTATUS.EARNED, icons[3]);
        var slider = rb.GetComponentInChildren<Slider>();
        Assert.Equal((200f, 50f), (slider.maxValue, slider.value));
        Back();
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
    }

    static void Room(EV.EROOMTYPE t)
    {
        Object.FindObjectsOfType<DungeonRoomManager>().Single(r => r.RoomData.eROOMTYPE == t).GetButton().onClick.Invoke();
        Player.Program.Run(Player.Program.SettleFrames * 2);
        if (Gm.CURRENT_SCREENs.Contains(ESCREEN.TUTORIAL)) Back();
    }

    /// <summary>The west REST room's bonfire cut opens the rest screen in edit mode: the free centre skill is taken, then a next one costs
    /// life lacrima — refused while short, bought (lacrima down, status up) once paid for.</summary>
    [Fact]
    public void RestRoomSkillGrowthIsPaidWithLacrima()
    {
        Play.ToDungeon("CampRest");
        UtilityManager.Ins.AddTutorial(new System.Collections.Generic.List<TUT.TUTORIALID> { TUT.TUTORIALID.TR_DUNGEON_007 }); // its guided help seen
        Room(EV.EROOMTYPE.REST);
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT, ESCREEN.REST }, Gm.CURRENT_SCREENs);
        var chara = Save.charaDatas[0];
        var life = Save.lacrimaDatas.Find(l => l.eLACRIMAID == LA.ELACRIMAID.LIFE);
        ABILITYICON.AbilityIconManager Icon(int matrix) => Object.FindObjectsOfType<ABILITYICON.AbilityIconManager>().Single(i => i.AbiViewData.MatrixID == matrix);
        void Commit(int matrix) { Icon(matrix).GetComponent<Button>().Select(); Play.Do("AbilityMatrixManager.TouchCommitAll"); }
        int Stats() => chara.Hp + chara.Atk + chara.Def;
        int before = Stats();
        var skill = Icon(18).AbiViewData.AbilityData; // next to the centre: a level-1 HP/attack/defence skill costing 1
        Commit(18); // no life lacrima yet
        Assert.Contains("> TextPrefab(Clone): ラクリマが足りません", Play.Texts());
        Assert.Equal(ABILITYICON.EABILITYICONSTATUS.OPEND, Icon(18).AbiViewData.Status);
        Assert.Equal((0, before), (life.Number, Stats()));
        life.Number = 3;
        Commit(18);
        Assert.Equal(ABILITYICON.EABILITYICONSTATUS.EARNED, Icon(18).AbiViewData.Status);
        Assert.Equal((3 - skill.COST, before + skill.VALUE), (life.Number, Stats()));
        Assert.Equal(skill.ID, chara.PlayerData.currentLacryma.AbilityIds.Last());
        Play.Do("RestManager.CloseScreen"); // the cut goes on to its bonfire menu
        Assert.DoesNotContain(ESCREEN.REST, Gm.CURRENT_SCREENs);
        Back(); // the menu's back ends the cut
        Assert.DoesNotContain(ESCREEN.CUT, Gm.CURRENT_SCREENs);
    }


    /// <summary>The south SHOP room's cut shows the stock ShopLottery drew from the quest's shop table; buying the selected goods
    /// takes its price in life lacrima and puts it in the bag — refused while short; back closes the shop.</summary>
    [Fact]
    public void ShopRoomSellsForLacrimaOnlyWhenAffordable()
    {
        Play.ToDungeon("CampShop");
        Play.Do("move down"); // the shop south of the start
        Play.Do("submit");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        var sales = Object.FindObjectsOfType<CutShopButtonManager>().Where(b => b.CurrentSaleData != null).Select(b => b.CurrentSaleData).ToList();
        Assert.Equal(6, sales.Count);
        Assert.All(sales, s => Assert.Equal(5, s.BUYC));
        Play.Do("CutSceneManager.onTouchBuy"); // the first goods are selected; no lacrima yet
        Assert.DoesNotContain(sales, s => s.SOLDOUT);
        Save.lacrimaDatas.Find(l => l.eLACRIMAID == LA.ELACRIMAID.LIFE).Number = 15;
        Play.Do("CutSceneManager.onTouchBuy");
        Assert.Equal((sales[0], 10), (sales.Single(s => s.SOLDOUT), Save.GetLacrimaNum()));
        Play.Do("CutSceneManager.onTouchBuy"); // sold out
        Assert.Equal(10, Save.GetLacrimaNum());
        Play.Do("action buttonShopClose");
        Assert.DoesNotContain(ESCREEN.CUT, Gm.CURRENT_SCREENs);
        foreach (var line in new[] { "move right", "submit" }) { Play.CloseHelp(); Play.Do(line); } // on east to the unknown room
        Assert.Equal(new Vector2(0, -60), Save.currentDungeon.CurrentPos);
    }

    /// <summary>On Hard, the last lantern spent (on the treasure room) ends floor 1: the floor-master cut, then floor 2 from its bonfire;
    /// the same on floor 2 (its chest taken whole), the last floor, opens the result screen. After its rest stop the run's points (two
    /// floor masters 50 each + the steps, then Hard's bonus row: a fifth of them, rounded up) are summed and, reaching rank 1's cost
    /// (100), the rank goes up and the rest carries over; next opens the memory shelf, where the first book stores the build.</summary>
    [Fact]
    public void DungeonEndSumsPointsRanksUpAndSavesTheBuildToABook()
    {
        Guild("CampResult");
        foreach (var line in new[] { "submit", "action buttonDifficultyRight", "action buttonDifficultyRight", "submit", "submit" }) Play.Do(line); // solo, Hard
        Play.CloseHelp();
        Play.Hold("buttonDungeonStart_C", 90);
        Play.CloseHelp();
        UtilityManager.Ins.AddTutorial(new System.Collections.Generic.List<TUT.TUTORIALID> { TUT.TUTORIALID.TR_DUNGEON_007 });
        Save.RankPoint = 90;
        Save.currentDungeon.CurrentLantan = 1;
        Room(EV.EROOMTYPE.ITEM);
        Play.Do("submit"); // takes the treasure; floor 1 ends: its floor master talks and fights
        Player.Program.Run(600);
        Play.Do("action buttonEvent");
        Play.WinBattle();
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT, ESCREEN.REST }, Gm.CURRENT_SCREENs); // floor 2 starts at its bonfire
        Play.Do("RestManager.CloseScreen");
        Play.Do("action buttonClose"); // the bonfire menu's back
        Player.Program.Run(300);
        Assert.Equal(2, Save.currentDungeon.CurrentFloor);
        Save.currentDungeon.CurrentLantan = 1;
        Room(EV.EROOMTYPE.ITEM);
        Play.Do("action ButtonAllGet"); // takes the chest's two rewards; floor 2, the last, ends
        Player.Program.Run(600);
        Play.Do("action buttonEvent");
        Play.WinBattle();
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.RESULT }, Gm.CURRENT_SCREENs);
        Back(); // next: the dialog offering the rest stop
        Play.Do("submit");
        Assert.Equal(ESCREEN.REST, Gm.CURRENT_SCREENs.Last());
        Play.Do("RestManager.CloseScreen");
        Player.Program.Run(900);
        Assert.Contains("> textName: 難易度ボーナス\n> textUnit: pt\n> textResult: 21\n", Play.Texts());
        Assert.Equal((2, 214, 103), (Save.Rank, Save.RankPoint, Save.tmpQuestData.ResultPoint));
        Back(); // next: the memory shelf
        if (Gm.CURRENT_SCREENs.Contains(ESCREEN.TUTORIAL)) Back();
        Assert.Equal(ESCREEN.BOOKSHELF, Gm.CURRENT_SCREENs.Last());
        var natsu = Save.PlayableCharacters.Single().PlayerData;
        Assert.Empty(natsu.memoryLacrymas);
        Play.Do("submit"); // the first (empty) book: saved at once
        Assert.Equal(0, natsu.memoryLacrymas.Single().slotNo);
        Assert.Equal(Save.charaDatas[0].PlayerData.currentLacryma.AbilityIds, natsu.memoryLacrymas[0].AbilityIds);
    }
}
