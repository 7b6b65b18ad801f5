using System.Linq;
using COMDATA;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The jobs the data files reach, by typed lines: a difficulty's enemies, the battle's music, a second enemy room,
/// the event room's jar, the second character and amulet; and the shop's magic draw that the magics must cover.</summary>
public class DataJobsTests
{
    static GameManager Gm => GameManager.Ins;
    static SaveData Save => Gm.GetSaveData();

    static void Do(params string[] lines) { foreach (var l in lines) Play.Do(l); }

    static string Selected => EventSystem.current.currentSelectedGameObject?.name;

    /// <summary>Easy (one step right on the board) and Hard (two) change the 10-HP enemies by their rate, -0.2 and 0.3;
    /// the battle plays its own music and is won.</summary>
    [Theory]
    [InlineData(1, 8)]
    [InlineData(2, 13)]
    public void DifficultyChangesTheEnemiesHpByItsRate(int steps, int hp)
    {
        Play.ToGuild("DataJobsDifficulty" + steps);
        Play.CloseNews();
        Play.Do("submit");
        for (int i = 0; i < steps; i++) Play.Do("action buttonDifficultyRight");
        Do("submit", "submit");
        Play.CloseHelp();
        Play.Hold("buttonDungeonStart_C", 90);
        Play.CloseHelp();
        Play.Do("submit");
        Assert.Equal(ESCREEN.BATTLE, Gm.CURRENT_SCREENs.Last());
        Assert.All(Save.tmpBattleData.EnemyDatas, e => Assert.Equal(hp, e.charaData.Hp));
        Assert.Equal("BATTLE_A", GameObject.Find("audioBGMObject").GetComponent<AudioSource>().clip.name);
        Play.WinBattle();
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.REWARD }, Gm.CURRENT_SCREENs);
    }

    /// <summary>The enemy room north of the start, won, then the one beyond it: each opens a battle, the second with the
    /// room type's other group (the no-repeat rule).</summary>
    [Fact]
    public void TwoEnemyRoomsOnOneFloorEachOpenABattle()
    {
        Play.ToDungeon("DataJobsTwoEnemies");
        Play.Do("submit");
        var first = Save.tmpBattleData.battleManager_In.enemyGroup.eNEMYGROUPs[0].eNEMYDATAs.Select(e => e.ePOS).ToList();
        Play.WinBattle();
        Play.Do("action ButtonAllGet");
        Play.CloseHelp();
        Play.Do("submit");
        Assert.Equal(ESCREEN.BATTLE, Gm.CURRENT_SCREENs.Last());
        Assert.NotEqual(first, Save.tmpBattleData.battleManager_In.enemyGroup.eNEMYGROUPs[0].eNEMYDATAs.Select(e => e.ePOS));
        Play.WinBattle();
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.REWARD }, Gm.CURRENT_SCREENs);
    }

    /// <summary>The event room's cut talks and asks; reaching into the jar draws EVENT_JAR_01 (healed) or EVENT_JAR_02
    /// (a fifth of HP lost), which its dialog's OK lands in the save.</summary>
    [Fact]
    public void EventRoomJarTalksAndItsOutcomeLandsInTheSave()
    {
        Play.ToDungeon("DataJobsJar");
        Do("move left", "submit");
        Play.CloseHelp();
        Do("RestManager.CloseScreen", "action buttonClose");
        Play.CloseHelp();
        var natsu = Save.GetMainCharaData();
        int hp = natsu.currentHp;
        Do("move left", "submit");
        Assert.Equal(new[] { ESCREEN.DUGEON, ESCREEN.CUT }, Gm.CURRENT_SCREENs);
        Do("action buttonEvent", "submit", "action button_OK", "wait 300");
        Assert.Equal(new[] { ESCREEN.DUGEON }, Gm.CURRENT_SCREENs);
        var cuts = Save.archiverecord.eCLREARCUTIDs;
        if (cuts.Contains(CUT.ECUTID.EVENT_JAR_02)) Assert.Equal(hp - (int)System.Math.Round(hp * 0.2), natsu.currentHp);
        else Assert.Contains(CUT.ECUTID.EVENT_JAR_01, cuts);
        Assert.Contains("\"currentHp\": " + natsu.currentHp, System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "FTD1.es3")));
    }

    /// <summary>The floor master's cut releases the second guild; its cut brings Gray with the charm AM_000_02. The amulet
    /// collection, and back at the first guild character info and the solo quest's character select, then browse two entries.</summary>
    [Fact]
    public void SecondGuildBringsGrayAndASecondAmulet()
    {
        Play.ToDungeon("DataJobsGray");
        Do("move left", "submit");
        Play.CloseHelp();
        Do("RestManager.CloseScreen", "action buttonClose");
        Play.CloseHelp();
        Do("move left", "submit", "action buttonEvent", "move down", "submit", "move left", "submit", "action buttonEvent");
        Play.WinBattle();
        Do("RestManager.CloseScreen", "action buttonClose", "wait 300", "OptionButtonManager.OnOpenOption", "action buttonRetire_ind", "submit");
        Play.CloseNews();
        Assert.DoesNotContain(Object.FindObjectsOfType<CAM.CutSceneActionManager>(), c => c.name.EndsWith("CH_Gray")); // not before he joins
        Do("click guildSelect", "click guildButtonPrefab(Clone) 2", "wait");
        Play.CloseNews();
        Assert.Equal(new[] { CHAR.ECHARAID.CH_Natsu, CHAR.ECHARAID.CH_Gray }, Save.PlayableCharacters.Select(c => c.PlayerData.eCHARAID));
        Assert.Equal(new[] { AMULET.EAMULETID.AM_000_01, AMULET.EAMULETID.AM_000_02 }, Save.AcquiredAmulets);

        Do("click amulet", "move right");
        Assert.Equal(AMULET.EAMULETID.AM_000_02, EventSystem.current.currentSelectedGameObject.GetComponent<AMURETICON.AmuletIconManager>().AmuletIconView.AmuletData.ID);
        Do("action buttonBack", "click guildSelect", "click guildButtonPrefab(Clone) 1", "wait"); // back at the first guild
        Play.CloseNews();
        Do("click character", "move right");
        Assert.EndsWith("CH_Gray", Selected);
        Do("action buttonBack", "click buttonSolo", "submit");
        Play.CloseHelp();
        Play.Do("move right");
        Assert.EndsWith("CH_Gray", Selected);
    }

    /// <summary>A shop's six goods may all be magic cards, each a different one for the main character: every playable
    /// character has six to draw from.</summary>
    [Fact]
    public void ShopMagicDrawHasSixCardsForEachCharacter()
    {
        Play.ToGuild("DataJobsShopMagic");
        foreach (var chara in Gm.charaMaster.Charas.Where(c => c.PLAYABLEFLG))
        {
            var member = GameSetup.Member(chara.ID);
            var drawn = new System.Collections.Generic.List<MAGIC.EMAGICID>();
            for (int i = 0; i < 6; i++)
                drawn.Add(UtilityManager.Ins.CheckMagicList(member, QUEST.EQUESTID.QS_Q000, null, drawn).EMAGICID);
            Assert.Equal(6, drawn.Distinct().Count());
        }
    }
}
