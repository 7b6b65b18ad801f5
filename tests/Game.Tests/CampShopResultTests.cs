using System.Linq;
using COMDATA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CampShopResultTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => GameManager.Ins.GetSaveData();

    // New game at the guild, the news of the opening's new member read and closed.
    static void Guild(string name)
    {
        Play.ToGuild(name);
        for (int i = 0; i < 5 && Gm.CURRENT_SCREENs.Contains(ESCREEN.INFO); i++) Play.Do("action ButtonClose_I");
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
    }

    // The screen's bottom-right shortcut (back / next), as a click on it.
    static void Back()
    {
        Object.FindObjectsOfType<Button>().Last(b => b.name == "shortCutPrefab(Clone)" && b.transform.parent.name == "bottomPanel_R").onClick.Invoke();
        Player.Program.Run(Player.Program.SettleFrames);
    }

    /// <summary>Guild's rank bonus button: the list shows past ranks open, the next one marked, later ones locked, and the points still needed; OK closes it.</summary>
    [Fact]
    public void RankBonusListFromTheGuildShowsTheNextRankAndCloses()
    {
        Guild("CampRankBonus");
        Save.Rank = 2;
        Save.RankPoint = 150; // rank 1 costs 100, rank 2 another 200
        Play.Do("click rankReward");
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.RANKBONUS, ESCREEN.TUTORIAL }, Gm.CURRENT_SCREENs); // first visit: its help page
        Back();
        Assert.Equal(new[] { ESCREEN.GUILD, ESCREEN.RANKBONUS }, Gm.CURRENT_SCREENs);
        var rb = Object.FindObjectOfType<RankBonusManager>();
        var icons = rb.GetComponentsInChildren<ICON.IconManager>().ToDictionary(i => i.IconViewData.No, i => i.IconViewData.Status);
        Assert.Equal(ICON.EICONSTATUS.OPEND, icons[2]);
        Assert.Equal(ICON.EICONSTATUS.EARNED, icons[3]);
        var slider = rb.GetComponentInChildren<Slider>();
        Assert.Equal((200f, 50f), (slider.maxValue, slider.value));
        Back();
        Assert.Equal(new[] { ESCREEN.GUILD }, Gm.CURRENT_SCREENs);
    }
}
