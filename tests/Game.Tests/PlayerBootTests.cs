using System.IO;
using System.Linq;
using COMDATA;
using UnityEngine;
using Xunit;

public class PlayerBootTests
{
    /// <summary>Boot scene → title → any key → language → Start → empty slot 1: a new game opens the guild's opening story cut.</summary>
    [Fact]
    public void TypedInputRunsFromTitleToNewGame()
    {
        EngineLoop.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "PlayerBootTests");
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Player.Boot.Start(dir);
        Player.Program.Run(Player.Program.SettleFrames);
        var gm = GameManager.Ins;
        Assert.Equal(new[] { ESCREEN.TITLE }, gm.CURRENT_SCREENs);

        foreach (var line in new[] { "action */<Button>", "submit", "submit" }) Player.Program.Command(line);
        Assert.Contains(ESCREEN.SAVELOAD, gm.CURRENT_SCREENs);
        Assert.True(File.Exists(Path.Combine(dir, "FTD.es3")));

        Player.Program.Command("submit");
        Player.Program.Command("wait 300");
        Assert.Equal(new[] { ESCREEN.CUT }, GameManager.Ins.CURRENT_SCREENs);
    }
}
