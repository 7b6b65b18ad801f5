using Xunit;

/// <summary>The string tables (Data/Localization): the opening's talk shows its text, in the language chosen at the first start.</summary>
public class StringTablesTests
{
    /// <summary>First start: any key, the language (the second is English), Start, the empty slot: the opening cut's talk window
    /// shows its first line in that language.</summary>
    [Theory]
    [InlineData(false, "> textTalk: ここがギルドか。")]
    [InlineData(true, "> textTalk: So this is the guild.")]
    public void OpeningTalkShowsItsLineInTheChosenLanguage(bool english, string line)
    {
        Play.Boot(english ? "StringTablesEn" : "StringTablesJa");
        Play.Do("action */<Button>");
        if (english) Play.Do("move right");
        foreach (var l in new[] { "submit", "submit", "submit" }) Play.Do(l);
        Assert.Contains(line, Play.Texts());
    }
}
