using System.IO;
using COMDATA;
using Xunit;

public class PlayerBootTests
{
    /// <summary>Boot scene → title → any key → language → Start → empty slot 1: the opening story cut ends, the guild opens and autosaves slot 1.</summary>
    [Fact]
    public void TypedInputRunsFromTitleToGuild()
    {
        string dir = Play.Boot("PlayerBootTests");
        var gm = GameManager.Ins;
        Assert.Equal(new[] { ESCREEN.TITLE }, gm.CURRENT_SCREENs);

        foreach (var line in new[] { "action */<Button>", "submit", "submit" }) Player.Program.Command(line);
        Assert.Equal(new[] { ESCREEN.SAVELOAD }, gm.CURRENT_SCREENs);
        Assert.False(File.Exists(Path.Combine(dir, "FTD1.es3")));

        Player.Program.Command("submit");
        // The opening's talk waits; each buttonEvent advances it, then the guild opens with the news of the first character over it.
        Assert.Equal(new[] { ESCREEN.CUT }, gm.CURRENT_SCREENs);
        Player.Program.Command("action buttonEvent");
        Assert.Equal(new[] { ESCREEN.CUT }, gm.CURRENT_SCREENs);
        Player.Program.Command("action buttonEvent");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.INFO }, GameManager.Ins.CURRENT_SCREENs);
        Assert.True(File.Exists(Path.Combine(dir, "FTD1.es3")));
    }

    /// <summary>Typed keys only: the news and the help page close by their back shortcuts' keys, the held start key enters the dungeon, submit enters the selected room.</summary>
    [Fact]
    public void TypedKeysRunFromTheGuildIntoTheDungeonAndARoom()
    {
        Play.ToGuild("PlayerBootKeys");
        foreach (var line in new[] { "action ButtonClose", "action ButtonClose", "action ButtonClose", "action ButtonClose", "action ButtonClose", "submit", "submit", "submit" }) Player.Program.Command(line);
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.CHARASELECT, ESCREEN.TUTORIAL }, GameManager.Ins.CURRENT_SCREENs);
        foreach (var line in new[] { "action buttonClose", "hold buttonDungeonStart_C 90", "action buttonClose" }) Player.Program.Command(line);
        Assert.Equal(new[] { ESCREEN.DUGEON }, GameManager.Ins.CURRENT_SCREENs);
        Player.Program.Command("submit");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.BATTLE }, GameManager.Ins.CURRENT_SCREENs);
    }
}
