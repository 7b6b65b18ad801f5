using System.IO;
using COMDATA;
using UnityEngine;
using Xunit;

/// <summary>Choices reached by moving the selection (arrow keys / d-pad), as typed to the Player.</summary>
public class PlayerInputTests
{
    static GameManager Gm => GameManager.Ins;

    /// <summary>In the dungeon the room north of the start is preselected; a move right selects the east room (the dungeon's pointer
    /// follows it), the navigator opened and closed keeps it selected, submit enters it (its item reward opens) and the lantern
    /// spent lands in the save once the reward is taken.</summary>
    [Fact]
    public void MoveRightAndSubmitEntersTheEastRoom()
    {
        string dir = Play.ToDungeon("PlayerInputMove");
        Assert.Contains("SetDungeonPointer : ID :(60.00, -30.00)", Play.Log("move right"));
        Play.Do("action openNavigate");
        Play.Do("action closeNavigate");
        Play.Do("submit");
        Assert.Equal(new Vector2(60, -30), Gm.GetSaveData().currentDungeon.CurrentPos);
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.REWARD }, Gm.CURRENT_SCREENs);
        Play.Do("action ButtonGet");
        Assert.Contains("\"CurrentLantan\": 9,", File.ReadAllText(Path.Combine(dir, "FTD1.es3")));
    }

    /// <summary>On the save slots a move down selects slot 2: submit starts a new game there, whose opening the held skip key runs to
    /// its end at once; later, held delete on it and OK remove its file and leave slot 1.</summary>
    [Fact]
    public void SecondSlotIsStartedAndDeletedByMovingToIt()
    {
        string dir = Play.ToGuild("PlayerInputSlots");
        void ToSlots()
        {
            foreach (var line in new[] { "OptionButtonManager.OnOpenOption", "action buttonReturnTitle", "submit", "action */<Button>", "submit" }) Play.Do(line);
            Assert.Equal(new[] { ESCREEN.SAVELOAD }, Gm.CURRENT_SCREENs);
            Play.Do("move down");
        }
        ToSlots();
        Play.Do("submit");
        Assert.Equal(new[] { ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        Play.Hold("buttonNextCut", 90);
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.INFO }, Gm.CURRENT_SCREENs);
        Assert.True(File.Exists(Path.Combine(dir, "FTD2.es3")));
        ToSlots();
        Play.Do("hold deleteButton 120");
        Play.Do("submit");
        Assert.False(File.Exists(Path.Combine(dir, "FTD2.es3")));
        Assert.True(File.Exists(Path.Combine(dir, "FTD1.es3")));
    }
}
