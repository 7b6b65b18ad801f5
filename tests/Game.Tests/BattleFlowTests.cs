using System.Linq;
using COMDATA;
using UnityEngine;
using Xunit;

public class BattleFlowTests
{
    static GameManager Gm => GameManager.Ins;

    /// <summary>Dungeon of QS_Q000 → the ENEMY room north of the start: the battle opens.</summary>
    static void ToBattle(string name)
    {
        Play.ToDungeon(name);
        Play.Do("submit");
        Player.Program.Run(600);
    }

    /// <summary>Player turns: the TOP and LEFT cards (short presses of their keys), the action button; the character's clips send their
    /// hit and end events and the enemies' turn runs by itself. Until the battle closes.</summary>
    static void WinBattle()
    {
        for (int turn = 0; turn < 5 && Gm.CURRENT_SCREENs.Contains(ESCREEN.BATTLE); turn++)
        {
            Play.Hold("IAR_TOP", 10);
            Play.Hold("IAR_LEFT", 10);
            Play.Do("click uiActionButton");
            Player.Program.Run(600);
        }
    }

    /// <summary>The battle opens (a slime and a goblin); resumed from slot 1 after a return to title, it names them as it did (no label letter).</summary>
    [Fact]
    public void EnemyRoomOpensTheBattle()
    {
        ToBattle("BattleFlowTests");
        var save = Gm.GetSaveData();
        Assert.Equal(ESCREEN.BATTLE, Gm.CURRENT_SCREENs.Last());
        Assert.Equal(ERESUME_TYPE.BATTLE, save.eRESUME_TYPE);
        Assert.Equal(new[] { ENEMY.EENEMYID.EN_ID000, ENEMY.EENEMYID.EN_GOBLIN },
            save.tmpBattleData.battleManager_In.enemyGroup.eNEMYGROUPs[0].eNEMYDATAs.Select(e => e.eNEMYID));
        string[] Names() => Play.Texts().Split('\n').Where(l => l.StartsWith("> uiName:")).ToArray();
        var names = new[] { "> uiName: スライム ", "> uiName: ゴブリン " };
        Assert.Equal(names, Names());
        foreach (var line in new[] { "OptionButtonManager.OnOpenOption", "action buttonReturnTitle", "submit", "action */<Button>", "submit", "submit", "submit" }) Play.Do(line);
        Assert.Equal(ESCREEN.BATTLE, Gm.CURRENT_SCREENs.Last());
        Assert.Equal(names, Names());
    }

    /// <summary>Cards played until both enemies die: Win closes the battle and the dungeon's WinEvent opens the reward over the dungeon.</summary>
    [Fact]
    public void BattleWonOpensTheRewardOverTheDungeon()
    {
        ToBattle("BattleWon");
        WinBattle();
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.REWARD }, Gm.CURRENT_SCREENs);
        Assert.Null(Object.FindObjectOfType<BattleManager>());
    }

    /// <summary>The reward's take-all button puts the jewels and the magic card (the deck has room) in the save; the dungeon goes on.</summary>
    [Fact]
    public void RewardTakenLandsInTheSave()
    {
        ToBattle("RewardTaken");
        WinBattle();
        var save = Gm.GetSaveData();
        var deck = save.charaDatas[0].PlayerData.currentLacryma.MagicList;
        int jewel = save.JEWEL, cards = deck.Count;
        Play.Do("action ButtonAllGet");
        Assert.True(save.JEWEL > jewel);
        Assert.Equal(cards + 1, deck.Count);
        Assert.DoesNotContain(ESCREEN.REWARD, Gm.CURRENT_SCREENs);
        Assert.Equal(ESCREEN.DUGEON, Gm.CURRENT_SCREENs[0]);
    }

    /// <summary>A magic reward with a full deck (20) opens the magic select screen in ADD mode; its change button and the dialog's OK
    /// swap the selected card for the reward's MG_Block_1.</summary>
    [Fact]
    public void MagicRewardWithAFullDeckSwapsACardOnTheSelectScreen()
    {
        ToBattle("MagicSelect");
        WinBattle();
        var pd = Gm.GetSaveData().charaDatas[0].PlayerData;
        var deck = pd.currentLacryma.MagicList;
        while (deck.Count < 20) deck.Add(new MAGIC.MagicSlotData { EMAGICID = MAGIC.EMAGICID.MG_Punch_1, UID = pd.GetMagicUid() });
        int blocks = deck.Count(m => m.EMAGICID == MAGIC.EMAGICID.MG_Block_1);
        Play.Do("click rewardPabelPrefab2");
        Assert.Equal(ESCREEN.SELECTMAGIC, Gm.CURRENT_SCREENs.Last());
        Play.Do("MagicSelectManager.TouchChange");
        Play.Do("action button_OK");
        Player.Program.Run(300);
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.REWARD }, Gm.CURRENT_SCREENs);
        Assert.Equal(20, deck.Count);
        Assert.Equal(blocks + 1, deck.Count(m => m.EMAGICID == MAGIC.EMAGICID.MG_Block_1));
    }
}
