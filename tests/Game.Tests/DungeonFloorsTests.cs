using System.Linq;
using COMDATA;
using UnityEngine;
using Xunit;

/// <summary>The first quest's floors by typed lines: the floor's end west of the event room, floor 2 from its bonfire, the result,
/// the memory book saved and loaded, and the guild switch the floor master cut releases.</summary>
public class DungeonFloorsTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => Gm.GetSaveData();

    static void Do(params string[] lines) { foreach (var l in lines) Play.Do(l); }

    static void DrainInfo()
    {
        Play.CloseNews();
    }

    /// <summary>West: the rest room, the event room, then the floor's end: its floor-master cut (CHAPTER_1_1_FM) talks and fights, then ends floor 1.</summary>
    static void ToFloorEnd()
    {
        Do("move left", "submit");
        Play.CloseHelp();
        Do("RestManager.CloseScreen", "action buttonClose"); // the rest screen, then the bonfire menu's back
        Play.CloseHelp();
        Do("move left", "submit", "action buttonEvent", "move down", "submit", "move left", "submit"); // the jar left
        Assert.Contains("> textTalk: フロアマスターだ。戦うぞ！", Play.Texts());
        Play.Do("action buttonEvent"); // the talk
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT, ESCREEN.BATTLE }, Gm.CURRENT_SCREENs); // the floor master's battle
        Play.WinBattle();
    }

    /// <summary>Floor 1 ends in its floor-end room and floor 2 starts at its bonfire (one lantern); east its chest, all taken,
    /// spends the last lantern: the result. Next, the rest stop, next: the run's points raise the rank; the first book on the
    /// shelf stores the build. The story cuts that follow end at the guild; multi, its quest and Natsu open the shelf in load
    /// mode, where that book is chosen; the held start opens the multi dungeon with it, whose bag takes the east item. Its lanterns
    /// spent, its result counts the floor master and the rooms, and next returns to the guild with the multi clear recorded.</summary>
    [Fact]
    public void FloorTwoThroughTheBonfireToTheResultAndTheMemoryBook()
    {
        Play.ToDungeon("FloorsResult");
        ToFloorEnd();
        Assert.Contains(CUT.ECUTID.CHAPTER_1_1_FM, Save.archiverecord.eCLREARCUTIDs);
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT, ESCREEN.REST }, Gm.CURRENT_SCREENs); // floor 2's bonfire
        Do("RestManager.CloseScreen", "action buttonClose", "wait 300");
        Assert.Equal((2, 1), (Save.currentDungeon.CurrentFloor, Save.currentDungeon.CurrentLantan));
        Do("move right", "submit");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.REWARD }, Gm.CURRENT_SCREENs);
        int items = Save.itemDatas.Count, lacrima = Save.GetLacrimaNum();
        Do("action ButtonAllGet", "wait 600", "action buttonEvent"); // both rewards; the last floor ends: its floor master's talk
        Assert.Equal((items + 1, true), (Save.itemDatas.Count, Save.GetLacrimaNum() > lacrima));
        Assert.Equal(ESCREEN.BATTLE, Gm.CURRENT_SCREENs.Last());
        Play.WinBattle();
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.RESULT }, Gm.CURRENT_SCREENs);
        Do("action Button_Cancel", "submit"); // next: the rest stop offered
        Assert.Equal(ESCREEN.REST, Gm.CURRENT_SCREENs.Last());
        Do("RestManager.CloseScreen", "wait 900");
        Assert.True(Save.tmpQuestData.ResultPoint > 0);
        Assert.Equal(2, Save.Rank);
        Play.Do("action button_OK"); // next: the memory shelf
        Play.CloseHelp();
        Assert.Equal(ESCREEN.BOOKSHELF, Gm.CURRENT_SCREENs.Last());
        var natsu = Save.PlayableCharacters.Single().PlayerData;
        Play.Do("submit"); // the first book stores the build
        var book = natsu.memoryLacrymas.Single();
        Assert.Equal(natsu.currentLacryma.AbilityIds, book.AbilityIds);

        Do("click buttonEvent", "submit", "click buttonEvent", "wait 600"); // story cuts (a line, an answer), then the credits
        DrainInfo();
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
        Do("click buttonMulti", "move down", "move down", "submit"); // the multi quest, below the two solo ones
        Play.CloseHelp();
        Play.Do("submit"); // Natsu: the shelf in load mode
        Play.CloseHelp();
        Assert.Equal(ESCREEN.BOOKSHELF, Gm.CURRENT_SCREENs.Last());
        Play.Do("submit");
        Assert.DoesNotContain(ESCREEN.BOOKSHELF, Gm.CURRENT_SCREENs);
        Assert.Same(book, natsu.currentLacryma);
        Play.Hold("buttonDungeonStart_C", 90); // the held start: the multi quest's dungeon with the book's deck
        Play.CloseHelp();
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        Assert.Equal(QUEST.EQUESTID.QS_GATE, Save.currentDungeon.qUESTID);
        Assert.Contains(Save.EntryDungeonDatas, e => e.qUESTID == QUEST.EQUESTID.QS_GATE && e.bookSelectDatas.Any(b => b.BookUID == book.UID));
        Assert.Equal(book.MagicList.Select(m => m.EMAGICID), Save.GetMainCharaData().PlayerData.currentLacryma.MagicList.Select(m => m.EMAGICID));
        Do("move right", "submit", "action ButtonGet"); // the east item
        Assert.Contains("> textItemNum: 1\n> textMaxItemNum: 3\n", Play.Texts());
        for (int i = 0; i < 4; i++) Do("DungeonManager.OnSwipe 1,0", "DungeonManager.OnSwipe -1,0", "action ButtonClose"); // the empty room, the item room (its item left)
        Play.Do("DungeonManager.OnSwipe 1,0"); // the tenth lantern ends the floor; the north room (its draw may be an elite) is never entered
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.RESULT }, Gm.CURRENT_SCREENs);
        string result = Play.Log("wait 900", "texts");
        Assert.Contains("> textName: フロアマスター撃破\n> textValue: 1\n> textUnit: 体\n> textResult: 50\n", result);
        Assert.Contains("> textName: 合計\n> textResult: 60\n", result); // and the ten rooms
        Play.Do("action button_OK"); // next
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
        Assert.Equal(1, Save.archiverecord.TotalMultiQuestSuccess);
    }

    /// <summary>Floor 1 given two events (the first adds 3 lanterns, the second leads to floor 2): after the first floor master
    /// the floor goes on; the event room east, then the floor's end west again plays its cut and its floor master talks.</summary>
    [Fact]
    public void FloorEndEnteredAgainAfterTheFirstEventPlaysItsFloorMaster()
    {
        Play.ToDungeon("FloorsSecondEvent");
        var events = Gm.questMaster.Quests.Find(q => q.ID == QUEST.EQUESTID.QS_Q000).QUESTDETAILs[0].NEXTEVENTs;
        events.Add(new QUEST.QuestNextEvent { EVENTCUTID = CUT.ECUTID.CHAPTER_1_1_FM, NEXTFLG = true, NEXTFLOOR = 2, EVENTCUTID_CHARA_FIRSTs = new() });
        (events[0].NEXTFLG, events[0].ADD_LANTANN_NUM) = (false, 3);
        ToFloorEnd();
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        Assert.Equal((1, 3), (Save.currentDungeon.CurrentFloor, Save.currentDungeon.CurrentLantan));
        Do("DungeonManager.OnSwipe 0,-1", "action buttonEvent", "move down", "submit", "DungeonManager.OnSwipe 0,1", "wait 300"); // the jar left, then west
        Assert.Contains("> textTalk: フロアマスターだ。戦うぞ！", Play.Texts());
    }

    /// <summary>East: the chest left shut, the lacrima room (10 lacrima), the shop beyond it: its goods are of more than one kind
    /// (listed by kind: wand, mana lacrima, charm, magic card), 5 lacrima each; the selected first one and the last of another kind
    /// are bought and land in the save (bag, charms, mana, deck), the third is refused, the lacrima spent.</summary>
    [Fact]
    public void ShopBeyondTheLacrimaRoomSellsWhatTheLacrimaPays()
    {
        Play.ToDungeon("FloorsShop");
        Do("move right", "submit", "action ButtonClose");
        Play.CloseHelp();
        Do("move right", "submit");
        Play.CloseHelp();
        Assert.Equal(10, Save.GetLacrimaNum());
        Do("move right", "submit");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        var sales = Object.FindObjectsOfType<CutShopButtonManager>().Select(b => b.CurrentSaleData).Where(s => s != null).ToList();
        Assert.True(sales.Select(s => s.TYPE).Distinct().Count() > 1);
        Assert.All(sales, s => Assert.Equal(5, s.BUYC));
        int Goods() => Save.itemDatas.Count + Save.currentAmulet.Count + Save.lacrimaDatas.Find(l => l.eLACRIMAID == LA.ELACRIMAID.MAGIC).Number
            + Save.GetMainCharaData().PlayerData.currentLacryma.MagicList.Count;
        int before = Goods(), other = sales.FindLastIndex(s => s.TYPE != sales[0].TYPE);
        Play.Do("CutSceneManager.onTouchBuy"); // the selected first goods
        for (int i = 0; i < other; i++) Play.Do("move right");
        Play.Do("CutSceneManager.onTouchBuy"); // the last goods of another kind (a magic card, listed last, if drawn)
        Assert.Equal(new[] { sales[0], sales[other] }, sales.Where(s => s.SOLDOUT));
        Assert.Equal((before + 2, 0), (Goods(), Save.GetLacrimaNum()));
        Do(other < 5 ? "move right" : "move left", "CutSceneManager.onTouchBuy"); // one not sold, 5 more than is left
        Assert.Equal(2, sales.Count(s => s.SOLDOUT));
        Assert.Equal(before + 2, Goods());
        Play.Do("action buttonShopClose");
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
    }

    /// <summary>The floor-master cut seen in the floor-end room releases the second guild: after a retire, the guild switch
    /// lists it and choosing it changes the save's guild.</summary>
    [Fact]
    public void FloorMasterCutReleasesTheSecondGuild()
    {
        string dir = Play.ToDungeon("FloorsGuild");
        ToFloorEnd();
        Do("RestManager.CloseScreen", "action buttonClose", "wait 300", "OptionButtonManager.OnOpenOption", "action buttonRetire_ind", "submit");
        DrainInfo();
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
        Do("click guildSelect", "click guildButtonPrefab(Clone) 2", "wait");
        Assert.Equal(GUILD.EGUILDID.GL_CRIMESORCIERE, Save.EGUILDADDR);
        Assert.Contains("\"EGUILDADDR\": 1", System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "FTD1.es3")));
    }
}
