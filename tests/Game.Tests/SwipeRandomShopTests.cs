using COMDATA;
using UnityEngine;
using Xunit;

/// <summary>A swipe toward no room, the random room's battle escaped, a shop entered again: played through the Player.</summary>
public class SwipeRandomShopTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => Gm.GetSaveData();

    /// <summary>A help page left open closed, then the typed line, then the help page it may open closed.</summary>
    static void Do(string line)
    {
        Play.CloseHelp();
        Play.Do(line);
        Play.CloseHelp();
    }

    static int EliteKills => Save.currentDungeon.dPoints.Find(p => p.ID == DUNRANK.EGUNGEONPOINTID.DR_KILL_ELITE_ENEMY).Num;

    /// <summary>The chest's wand taken, the unknown room south of it entered, in new runs until it battles.</summary>
    static void ToRandomBattle(string name)
    {
        int run = 0;
        do
        {
            Play.ToDungeon(name);
            foreach (var line in new[] { "move right", "submit", "submit", "move down", "submit" }) Do(line);
            Player.Program.Run(300);
        } while (!Gm.CURRENT_SCREENs.Contains(ESCREEN.BATTLE) && ++run < 10);
    }

    /// <summary>From the chest east of the start a swipe north, where no room is, does nothing; the next swipe east enters the lacrima room.</summary>
    [Fact]
    public void SwipeTowardNoRoomIsIgnoredAndTheNextSwipeEntersARoom()
    {
        Play.ToDungeon("SwipeNoRoom");
        Do("DungeonManager.OnSwipe 0,-1");
        Do("action ButtonClose");
        Do("DungeonManager.OnSwipe 1,0");
        Assert.Equal(new Vector2(60, -30), Save.currentDungeon.CurrentPos);
        Do("DungeonManager.OnSwipe 0,-1");
        Assert.Equal(new Vector2(120, -60), Save.currentDungeon.CurrentPos);
    }

    /// <summary>The chest's wand taken, the unknown room south of it battles (or not, by the run's seed: the clock's milliseconds,
    /// so a new run until it does); the wand escapes it back to a map where a swipe north enters the chest room.</summary>
    [Fact]
    public void RandomRoomBattleEscapedReturnsToAMapThatMoves()
    {
        ToRandomBattle("RandomEscape");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.BATTLE }, Gm.CURRENT_SCREENs);

        foreach (var line in new[] { "click buttonBug", "submit", "action button_OK" }) Play.Do(line);
        Player.Program.Run(600);
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        Do("DungeonManager.OnSwipe 1,0");
        Assert.Equal(new Vector2(60, -30), Save.currentDungeon.CurrentPos);
        Assert.Equal(0, EliteKills);
    }

    /// <summary>The random room's battle won counts one elite kill in the dungeon's points.</summary>
    [Fact]
    public void RandomRoomBattleWonCountsAnEliteKill()
    {
        ToRandomBattle("RandomWin");
        Play.WinBattle();
        foreach (var line in new[] { "action ButtonAllGet", "DungeonManager.OnSwipe 1,0" }) Do(line);
        Assert.Equal(1, EliteKills);
    }

    /// <summary>East of the start (the chest left shut, the lacrima room) the shop's first goods bought; west to the lacrima room and
    /// east into the shop again: the same goods are sold out, a buy is refused and costs nothing.</summary>
    [Fact]
    public void GoodsBoughtAreSoldOutWhenTheShopIsEnteredAgain()
    {
        Play.ToDungeon("ShopSoldOut");
        foreach (var line in new[] { "move right", "submit", "action ButtonClose", "move right", "submit", "move right", "submit", "CutSceneManager.onTouchBuy", "action buttonShopClose" }) Do(line);
        Do("DungeonManager.OnSwipe 0,1");
        Do("DungeonManager.OnSwipe 0,-1");
        Assert.Equal((EV.EROOMTYPE.SHOP, ESCREEN.CUT), (Save.currentDungeon.CURRENT_ROOMTYPE, Gm.CURRENT_SCREENs[1]));
        Assert.Contains("> textSoldOut: 売り切れ", Play.Texts());
        int lacrima = Save.GetLacrimaNum();
        Play.Do("CutSceneManager.onTouchBuy");
        Assert.Equal(lacrima, Save.GetLacrimaNum());
    }
}
