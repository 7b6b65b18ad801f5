using System.Linq;
using COMDATA;
using EV;
using UnityEngine;
using Xunit;

/// <summary>Guild → solo quest → character and amulet select → dungeon: the map, moving between rooms and the rooms' events.</summary>
public class QuestDungeonTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => GameManager.Ins.GetSaveData();
    static DungeonRoomManager Room(EROOMTYPE t) => Object.FindObjectsOfType<DungeonRoomManager>().Single(r => r.RoomData.eROOMTYPE == t);

    /// <summary>A pointer click on a room tile, then the frames of the move and its event.</summary>
    static void ClickRoom(EROOMTYPE t)
    {
        Room(t).GetButton().onClick.Invoke();
        Player.Program.Run(Player.Program.SettleFrames * 2);
        CloseHelp();
    }

    /// <summary>A help page the game gives on the first event of a kind is closed.</summary>
    static void CloseHelp()
    {
        if (Gm.CURRENT_SCREENs.Contains(ESCREEN.TUTORIAL)) Play.ShortcutBack();
    }

    /// <summary>Quest icon, the only character, the held start button: the party, its amulet and the floor's map are set up and the HUD is shown.</summary>
    [Fact]
    public void SoloQuestEntryTakesTheChosenCharacterIntoTheDungeon()
    {
        Play.ToDungeon("QuestDungeonEntry");
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        Assert.NotNull(Object.FindObjectOfType<BDUIManager>());
        Assert.Equal(CHAR.ECHARAID.CH_Natsu, Save.charaDatas.Single().PlayerData.eCHARAID);
        Assert.Equal(AMULET.EAMULETID.AM_000_01, Save.currentAmulet.Single().eAMULETID);
        Assert.Equal(QUEST.EQUESTID.QS_Q000, Save.currentDungeon.qUESTID);
        Assert.Equal(Vector2.zero, Save.currentDungeon.CurrentPos);
        Assert.Equal(10, Save.currentDungeon.CurrentLantan);
        Assert.Equal(Gm.mapDataMaster.MapDatas[0].roomDatas.Count, Object.FindObjectsOfType<DungeonRoomManager>().Length);
    }

    /// <summary>The amulet slot opens the list; committing the cancel icon empties the slot, committing the charm puts it back.</summary>
    [Fact]
    public void AmuletSelectCommitSetsTheSlot()
    {
        Play.ToCharaSelect("QuestDungeonAmulet");
        var cs = CharaSelectManager.Ins;
        Assert.Equal(AMULET.EAMULETID.AM_000_01, cs.GetAmuletData(0).eAMULETID);
        foreach (var id in new[] { AMULET.EAMULETID.AM_NONE, AMULET.EAMULETID.AM_000_01 })
        {
            Play.Do("submit");
            Assert.Equal(ESCREEN.AMULETSELECT, Gm.CURRENT_SCREENs.Last());
            Object.FindObjectsOfType<AMURETICON.AmuletIconManager>().Single(i => i.AmuletIconView.AmuletData.ID == id).GetComponent<UnityEngine.UI.Button>().Select();
            Play.Do("submit");
            Assert.DoesNotContain(ESCREEN.AMULETSELECT, Gm.CURRENT_SCREENs);
            Assert.Equal(id, cs.GetAmuletData(0).eAMULETID);
        }
    }

    /// <summary>Start → item room (the chest's reward is taken into the bag) → lacrima room (lacrima counted); each move spends a lantern.</summary>
    [Fact]
    public void MovingToANeighbourRoomRunsItsEvent()
    {
        Play.ToDungeon("QuestDungeonRooms");
        ClickRoom(EROOMTYPE.ITEM);
        Assert.Equal(new Vector2(60, -30), Save.currentDungeon.CurrentPos);
        Assert.Equal(9, Save.currentDungeon.CurrentLantan);
        Assert.Equal(ESCREEN.REWARD, Gm.CURRENT_SCREENs.Last());
        Play.Do("submit");
        CloseHelp();
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        Assert.Equal(ITEM.EITEMID.IT_EscapeWand, Save.itemDatas.Single().eITEMID);

        ClickRoom(EROOMTYPE.LACRIMA);
        Assert.Equal(8, Save.currentDungeon.CurrentLantan);
        Assert.True(Save.lacrimaDatas.Sum(l => l.Number) > 0);
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
    }

    /// <summary>Only a room connected to the current one can be entered: the lacrima room two steps away is refused.</summary>
    [Fact]
    public void ARoomNotConnectedToTheCurrentOneIsNotEntered()
    {
        Play.ToDungeon("QuestDungeonFar");
        ClickRoom(EROOMTYPE.LACRIMA);
        Assert.Equal(Vector2.zero, Save.currentDungeon.CurrentPos);
        Assert.Equal(10, Save.currentDungeon.CurrentLantan);
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
    }

    /// <summary>The enemy room opens the battle screen (the battle itself is tested elsewhere).</summary>
    [Fact]
    public void EnemyRoomOpensTheBattleScreen()
    {
        Play.ToDungeon("QuestDungeonEnemy");
        Play.Do("submit"); // the selected room north of the start
        Assert.Contains(ESCREEN.BATTLE, Gm.CURRENT_SCREENs);
    }

    /// <summary>The bag button opens the bag on the medicine the debug menu (--beta) gives; submit picks it, submit on the character's status uses it: HP rises by its value and the item leaves the bag.</summary>
    [Fact]
    public void BagMedicineUsedOnTheCharacterHealsAndLeavesTheBag()
    {
        Player.Program.Options(new[] { "--beta" });
        try
        {
            Play.ToDungeon("QuestDungeonBag");
            foreach (var l in new[] { "OptionButtonManager.OnOpenOption", "click debugEnableButton", "click buttonItemGet", "action buttonClose", "submit" }) Play.Do(l);
        }
        finally { Player.Program.Options(new string[0]); }
        var chara = Save.charaDatas.Single();
        chara.currentHp = chara.Hp - 30;
        Play.Do("BDUIManager.OnBDUIItemBag");
        Assert.NotNull(Object.FindObjectOfType<BDUIItemManager>().GetComponentInChildren<ITEM.ItemObjManager>());
        Play.Do("submit");
        Play.Do("submit");
        Assert.Equal(chara.Hp - 10, chara.currentHp);
        Assert.Empty(Save.itemDatas);
    }
}
