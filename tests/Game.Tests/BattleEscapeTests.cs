using System.Linq;
using COMDATA;
using EV;
using UnityEngine;
using Xunit;

/// <summary>Escaping a battle with the chest's escape wand, played through the Player.</summary>
public class BattleEscapeTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => Gm.GetSaveData();

    /// <summary>A help page left open closed, the room tile that way selected by the arrow key and entered by submit, then the help page it may open closed.</summary>
    static void Enter(string dir)
    {
        Play.CloseHelp();
        Play.Do("move " + dir);
        Play.Do("submit");
        Play.CloseHelp();
    }

    /// <summary>East of the start: the chest's escape wand taken, the lacrima room, the shop beyond it closed; in the
    /// next room's battle the bag's wand, confirmed, runs BattleManager.EscapeBattle: the battle closes back to the dungeon and the wand is spent.</summary>
    [Fact]
    public void EscapeWandUsedInBattleReturnsToTheDungeon()
    {
        Play.ToDungeon("BattleEscape");
        Enter("right");
        Play.Do("submit");
        Assert.Equal(ITEM.EITEMID.IT_EscapeWand, Save.itemDatas.Single().eITEMID);
        Enter("right");
        Enter("right");
        Play.Do("action buttonShopClose");
        Enter("right");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.BATTLE }, Gm.CURRENT_SCREENs);

        Play.Do("click buttonBug");
        Play.Do("submit");
        Play.Do("action button_OK");
        Player.Program.Run(600);
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        Assert.DoesNotContain("textDiscription", Play.Texts());
        Assert.Null(Object.FindObjectOfType<BattleManager>());
        Assert.Empty(Save.itemDatas);
        Assert.Equal(ERESUME_TYPE.DUNGEON, Save.eRESUME_TYPE);
    }
}
