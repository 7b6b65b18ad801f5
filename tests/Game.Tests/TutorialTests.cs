using System.Linq;
using COMDATA;
using EV;
using UnityEngine;
using Xunit;

/// <summary>The interactive tutorial: guild Tutorial button → TUTORIAL_OK cut → tutorial dungeon → the tutorial cut's steps.</summary>
public class TutorialTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => GameManager.Ins.GetSaveData();
    static DungeonRoomManager Room(EROOMTYPE t) => Object.FindObjectsOfType<DungeonRoomManager>().Single(r => r.RoomData.eROOMTYPE == t);

    /// <summary>The tutorial (Step16) locks the south room and focuses the east one; entering it and taking its chest
    /// runs the next steps: TUTORIAL_00 is recorded as cleared and the tutorial hands the dungeon back.</summary>
    [Fact]
    public void TutorialStepAdvancesWhenThePlayerEntersTheRoomItAsksFor()
    {
        Play.ToGuild("TutorialRun");
        for (int i = 0; i < 5 && Gm.CURRENT_SCREENs.Contains(ESCREEN.INFO); i++) Play.Do("action ButtonClose_I");
        Play.Do("click buttonTutorial");
        Play.Do("submit");
        Play.Do("wait 120"); // the floor's rooms drawn one by one
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        Assert.True(UtilityManager.Ins.IsTutorial());
        Assert.Same(Room(EROOMTYPE.ITEM).GetButton().gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);

        Object.FindObjectsOfType<DungeonRoomManager>().Single(r => r.RoomData.Id == new Vector2(-60, -30)).GetButton().onClick.Invoke(); // the south shop
        Player.Program.Run(Player.Program.SettleFrames);
        Assert.Equal(Vector2.zero, Save.currentDungeon.CurrentPos);
        Assert.DoesNotContain(CUT.ECUTID.TUTORIAL_00, Save.archiverecord.eCLREARCUTIDs);

        Play.Do("submit");
        Assert.Equal(new Vector2(60, -30), Save.currentDungeon.CurrentPos);
        Assert.Equal(ESCREEN.REWARD, Gm.CURRENT_SCREENs.Last());
        Play.Do("action ButtonGet");
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        Assert.Contains(CUT.ECUTID.TUTORIAL_00, Save.archiverecord.eCLREARCUTIDs);
        Assert.Equal(ITEM.EITEMID.IT_EscapeWand, Save.itemDatas.Single().eITEMID);
        Assert.Empty(Save.archiverecord.ITEMRECORD);
    }
}
