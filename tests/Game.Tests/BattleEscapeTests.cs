using System.Linq;
using COMDATA;
using EV;
using UnityEngine;
using Xunit;

/// <summary>Escaping a battle with the shop's escape wand, played through the Player.</summary>
public class BattleEscapeTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => Gm.GetSaveData();

    /// <summary>A pointer click on a room tile, the frames of the move and its event, then the help page it may open closed.</summary>
    static void Enter(EROOMTYPE t)
    {
        Object.FindObjectsOfType<DungeonRoomManager>().Single(r => r.RoomData.eROOMTYPE == t).GetButton().onClick.Invoke();
        Player.Program.Run(Player.Program.SettleFrames * 2);
        if (Gm.CURRENT_SCREENs.Contains(ESCREEN.TUTORIAL)) Play.Do("click buttonClose");
    }

    /// <summary>Lacrima from the lacrima room (the chest on the way left shut) buys the escape wand in the shop; in the north room's
    /// battle the bag's wand, confirmed, runs BattleManager.EscapeBattle: the battle closes back to the dungeon and the wand is spent.</summary>
    [Fact]
    public void EscapeWandUsedInBattleReturnsToTheDungeon()
    {
        Play.ToDungeon("BattleEscape");
        Enter(EROOMTYPE.ITEM);
        Play.Do("action ButtonClose");
        Enter(EROOMTYPE.LACRIMA);
        Enter(EROOMTYPE.ITEM);
        Play.Do("action ButtonClose");
        Enter(EROOMTYPE.START);
        Enter(EROOMTYPE.SHOP);
        Play.Do("CutSceneManager.onTouchBuy");
        Play.Do("click buttonShopClose");
        Assert.Equal(ITEM.EITEMID.IT_EscapeWand, Save.itemDatas.Single().eITEMID);
        Enter(EROOMTYPE.START);
        Play.Do("submit");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.BATTLE }, Gm.CURRENT_SCREENs);

        Play.Do("BDUIManager.OnBDUIItemBag");
        Play.Do("submit");
        Play.Do("action button_OK");
        Player.Program.Run(600);
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        Assert.Null(Object.FindObjectOfType<BattleManager>());
        Assert.Empty(Save.itemDatas);
        Assert.Equal(ERESUME_TYPE.DUNGEON, Save.eRESUME_TYPE);
    }
}
