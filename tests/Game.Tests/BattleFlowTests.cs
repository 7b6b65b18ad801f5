using System.Collections.Generic;
using System.Linq;
using COMDATA;
using UnityEngine;
using Xunit;

public class BattleFlowTests
{
    /// <summary>Guild → party entered as CharaSelectManager.DungeonEntry enters it → QS_Q000's dungeon → the ENEMY room's button: the battle opens over the dungeon with the quest's enemy group.</summary>
    [Fact]
    public void EnemyRoomOpensTheBattle()
    {
        Play.ToGuild("BattleFlowTests");
        var gm = GameManager.Ins;
        for (int i = 0; i < 3 && gm.CURRENT_SCREENs.Contains(ESCREEN.INFO); i++) Play.Do("action ButtonClose_I");
        var save = gm.GetSaveData();
        save.charaDatas = new List<CHAR.CharaData> { save.PlayableCharacters[0] };
        UtilityManager.Ins.CharaInit(save.charaDatas);
        gm.OpenBDUIScreen();
        gm.OpenDungeonScreen(new DUNGEON.DungeonManager_In { eQUESTID = QUEST.EQUESTID.QS_Q000, eDEFFID = DIFF.EDEFFID.DF_S_Default, startfloor = 1 });
        Player.Program.Run(600);
        Assert.Contains(ESCREEN.DUGEON, gm.CURRENT_SCREENs);

        var room = Object.FindObjectsOfType<DungeonRoomManager>().First(r => r.RoomData != null && r.RoomData.eROOMTYPE == EV.EROOMTYPE.ENEMY);
        room.GetButton().onClick.Invoke();
        Player.Program.Run(600);
        Assert.Equal(ESCREEN.BATTLE, gm.CURRENT_SCREENs.Last());
        Assert.Equal(ERESUME_TYPE.BATTLE, save.eRESUME_TYPE);
        Assert.Equal(new[] { ENEMY.EENEMYID.EN_ID000, ENEMY.EENEMYID.EN_GOBLIN },
            save.tmpBattleData.battleManager_In.enemyGroup.eNEMYGROUPs[0].eNEMYDATAs.Select(e => e.eNEMYID));
    }
}
