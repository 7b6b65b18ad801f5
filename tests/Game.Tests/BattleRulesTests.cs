/*
 * Checks the battle arithmetic in isolation, using the gm, util and save members this class
 * inherits. The covered rules are the element and crush multipliers, the chain and critical
 * bonuses from deck bonuses and buffs, the power added by the deck and by abilities, the
 * difficulty scaling of enemy stats and the interpolation of the endless-mode boost. The DeckBonus
 * and Buff helpers register master data on gm, and a test calls them before building the member it
 * measures. DifficultyBattle is private, so it is reached through Set and Call by name.
 */
using System.Collections.Generic;
using System.Linq;
using AM;
using BU;
using CHAR;
using COMDATA;
using DECK;
using MAGIC;
using UnityEngine;
using Xunit;

// The rules a battle's damage, chain, critical and enemy set-up rest on.
public class BattleRulesTests : GameSetup
{
    /// <summary>
    /// The GameObject is deactivated before AddComponent, so the component's Awake and OnEnable do
    /// not run, and tests can call its methods without any scene set-up.
    /// </summary>
    static T Inactive<T>() where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void WeaknessMultiplierTakesTheLastMatchingEntry()
    {
        var bam = Inactive<BattleActionManager>();
        var elements = new List<WeakElement>
        {
            new WeakElement { eELEMNT = EELEMENT.DRAGON_FIRE, eWEAK = EWEAK.WEAK },
            new WeakElement { eELEMNT = EELEMENT.ICEMAKE, eWEAK = EWEAK.HIGH_REGIST },
            new WeakElement { eELEMNT = EELEMENT.DRAGON_FIRE, eWEAK = EWEAK.INVAILD },
            new WeakElement { eELEMNT = EELEMENT.STAR, eWEAK = EWEAK.MID_WEAK },
        };
        // DRAGON_FIRE is listed twice, and the later INVAILD entry wins, giving 0.
        Assert.Equal(0f, bam.ElmentMath(elements, EELEMENT.DRAGON_FIRE, 100f));
        Assert.Equal(80f, bam.ElmentMath(elements, EELEMENT.ICEMAKE, 100f), 3);
        Assert.Equal(120f, bam.ElmentMath(elements, EELEMENT.STAR, 100f), 3);
        // An element with no entry leaves the value unchanged.
        Assert.Equal(100f, bam.ElmentMath(elements, EELEMENT.DRAGON_ARK, 100f));

        var crushes = new List<WeakCrush>
        {
            new WeakCrush { eCRUSH = ECRUSH.SLASH, eWEAK = EWEAK.INVAILD },
            new WeakCrush { eCRUSH = ECRUSH.SLASH, eWEAK = EWEAK.HIGH_WEAK },
            new WeakCrush { eCRUSH = ECRUSH.THRUST, eWEAK = EWEAK.REGIST },
        };
        // The later HIGH_WEAK entry for SLASH wins over INVAILD: 50 becomes 60, a multiplier of
        // 1.2.
        Assert.Equal(60f, bam.CrushMath(crushes, ECRUSH.SLASH, 50f), 3);
        Assert.Equal(40f, bam.CrushMath(crushes, ECRUSH.THRUST, 50f), 3);
        Assert.Equal(50f, bam.CrushMath(crushes, ECRUSH.STRIKE, 50f));
        // ApplyMagicKind chains them: weak crush and resisted element give 1.2 * 0.8.
        Assert.Equal(0.96f, bam.ElmentMath(elements, EELEMENT.ICEMAKE, bam.CrushMath(crushes, ECRUSH.SLASH, 1f)), 4);
    }

    /// <summary>
    /// Adds a deck bonus row needing cardCount cards to CH_Natsu's master entry, creating that
    /// entry if it is absent. It also adds the matching row to the deck bonus master.
    /// </summary>
    void DeckBonus(EDECKBONUSID id, int cardCount, EDECKBONUSTYPE type, float value, EELEMENT element = EELEMENT.NONE)
    {
        var chara = gm.charaMaster.Charas.Find(c => c.ID == ECHARAID.CH_Natsu);
        if (chara == null) gm.charaMaster.Charas.Add(chara = new Chara { ID = ECHARAID.CH_Natsu, DECKBONUSs = new List<DeckBosnuTable>() });
        chara.DECKBONUSs.Add(new DeckBosnuTable { eDECKBONUSID = id, CardCount = cardCount });
        gm.deckBonusMaster.DBs.Add(new DECK.DeckBonus { ID = id, TYPE = type, VALUE = value, EELEMENT = element });
    }

    /// <summary>
    /// Registers the buff's value type in the master and returns an instance carrying the value a
    /// member holds.
    /// </summary>
    BUFFDEBUFF Buff(EBUFFDEBUFFID id, EVALUTYPE_BUFFDEBUFF type, float value)
    {
        gm.buffDebuffMaster.BuffDebuffs.Add(new BuffDebuff { ID = id, vALUTYPE = type });
        return new BUFFDEBUFF { ID = id, vALUTYPE = type, Value = value };
    }

    [Fact]
    public void ChainAndCriticalBonusesAddSharesOfTheBase()
    {
        DeckBonus(EDECKBONUSID.DC_CHAIN, 3, EDECKBONUSTYPE.CHAIN, 0.3f);
        DeckBonus(EDECKBONUSID.DC_HP, 3, EDECKBONUSTYPE.HP, 5f);
        // This CHAIN bonus needs four cards, so it counts only once the deck has four.
        DeckBonus((EDECKBONUSID)100, 4, EDECKBONUSTYPE.CHAIN, 0.5f);
        var cd = Member(ECHARAID.CH_Natsu, cards: 3);
        cd.BuffDEBuffs.Add(Buff((EBUFFDEBUFFID)1001, EVALUTYPE_BUFFDEBUFF.CHAINFX, 0.2f));
        cd.BuffDEBuffs.Add(Buff((EBUFFDEBUFFID)1002, EVALUTYPE_BUFFDEBUFF.CRITICALFX, 0.5f));
        cd.BuffDEBuffs.Add(Buff((EBUFFDEBUFFID)1003, EVALUTYPE_BUFFDEBUFF.CRITICAL, 0.1f));
        cd.BuffDEBuffs.Add(Buff((EBUFFDEBUFFID)1004, EVALUTYPE_BUFFDEBUFF.CRITICAL, 0.15f));

        // 10 + round(10 * 0.3) + round(10 * 0.2); the 4-card bonus is not reached with 3 cards.
        Assert.Equal(15, util.CalcChainUp(10, cd));
        // A fourth magic reaches the 4-card bonus: 10 + 3 + 2 + round(10 * 0.5) = 20.
        cd.PlayerData.currentLacryma.MagicList.Add(new MagicSlotData());
        Assert.Equal(20, util.CalcChainUp(10, cd));
        // The CRITICALFX buff adds to the multiplier: 1.5 + 0.5 = 2.0.
        Assert.Equal(2.0f, util.CalcCriticalUp(1.5f, cd), 4);
        // Both CRITICAL buffs are summed: 0.1 + 0.15 = 0.25.
        Assert.Equal(0.25f, cd.GetCriticalProb(), 4);

        cd.eCHARATYPE = ECHARATYPE.ENEMY;
        // An enemy gets the base chain back, even though it holds the same buffs.
        Assert.Equal(10, util.CalcChainUp(10, cd));
    }

    [Fact]
    public void DeckAndAbilityPowerCountOnlyMatchingMagic()
    {
        DeckBonus(EDECKBONUSID.DC_HP, 2, EDECKBONUSTYPE.POWER, 3.9f, EELEMENT.DRAGON_FIRE);
        DeckBonus(EDECKBONUSID.DC_MP, 2, EDECKBONUSTYPE.POWER, 7f, EELEMENT.ICEMAKE);
        DeckBonus(EDECKBONUSID.DC_CHAIN, 9, EDECKBONUSTYPE.POWER, 20f, EELEMENT.DRAGON_FIRE);
        var cd = Member(ECHARAID.CH_Natsu, cards: 2);
        var fire = new Magic { ID = EMAGICID.MG_Punch_1, ELEMENT = EELEMENT.DRAGON_FIRE, TYPE = EMAGICTYPE.ATTACK, MAIN_MAGICKIND = EMAGICKIND.DMG };
        // Only the 2-card DRAGON_FIRE bonus applies, and 3.9 comes out as 3. The ICEMAKE bonus
        // does not match the element, and the 9-card one is not reached.
        Assert.Equal(3, util.CalcDeckBonusPower(cd, fire));
        fire.TYPE = EMAGICTYPE.SPCIAL;
        Assert.Equal(0, util.CalcDeckBonusPower(cd, fire));
        fire.TYPE = EMAGICTYPE.ATTACK;

        var enhance = (ABILITY.EABILITID)900;
        var plain = (ABILITY.EABILITID)901;
        gm.abilityMaster.ABILITIES.Add(new ABILITY.Ability { ID = enhance, eVALUTYPE = ABILITY.EABILITYTYPE.MAGIC_ENHANCE, ENHANCE_MAGICID = EMAGICID.MG_Punch_1, VALUE = 4 });
        gm.abilityMaster.ABILITIES.Add(new ABILITY.Ability { ID = plain, eVALUTYPE = ABILITY.EABILITYTYPE.ATTACK_NO_ELEMENT, VALUE = 6 });
        cd.PlayerData.currentLacryma.AbilityIds.AddRange(new[] { enhance, enhance, plain });
        // Each MAGIC_ENHANCE entry naming MG_Punch_1 counts: 4 + 4. ATTACK_NO_ELEMENT adds
        // nothing, because this magic has an element.
        Assert.Equal(8, util.CalcAbilityPower(cd, fire));
        var bare = new Magic { ID = EMAGICID.MG_Kick_1, ELEMENT = EELEMENT.NONE, TYPE = EMAGICTYPE.ATTACK, MAIN_MAGICKIND = EMAGICKIND.NONE };
        // A magic with no element and no main kind takes the ATTACK_NO_ELEMENT value, 6.
        Assert.Equal(6, util.CalcAbilityPower(cd, bare));
        bare.MAIN_MAGICKIND = EMAGICKIND.DMG;
        // A DMG main kind excludes it, even with no element.
        Assert.Equal(0, util.CalcAbilityPower(cd, bare));
    }

    [Fact]
    public void DifficultyScalesTheEnemyByLoopInMugenAndByTheSettingElsewhere()
    {
        var bm = Inactive<BattleManager>();
        var quest = new QUEST.Quest { eQUESTTYPE = QUEST.EQUESTTYPE.MUGEN };
        Set(bm, "_quest", quest);
        Set(bm, "_saveData", save);
        save.currentDungeon.QuestDetails = new QUEST.QuestDetails
        {
            mUGEN_QUEST_DETAIL = new QUEST.MUGEN_QUEST_DETAIL { EX_MUGEN_PARAM = new QUEST.ExMugenParam { ExEnemyHP = 0.25f, ExEnemyATK = 0.125f, ExEnemyDEF = 0f } },
        };
        save.tmpQuestData.LoopNum = 2;
        save.tmpQuestData.Difficulty = new DIFF.Difficulty { EnemyHP = 0.5f, EnemyATK = 5, EnemyDEF = 2 };
        var enemy = new ENEMY.Enemy { HP = 1000, ATK = 10, DEF = 7 };
        // In MUGEN the loop count multiplies the extra rates and the difficulty setting is
        // ignored. HP gains ceil(1000 * 0.5), ATK gains ceil(10 * 0.25) = 3, and a DEF rate of 0
        // keeps 7.
        Call(bm, "DifficultyBattle", enemy);
        // HP + ceil(HP * 0.25 * 2), ATK + ceil(10 * 0.25).
        Assert.Equal((1500, 13, 7), (enemy.HP, enemy.ATK, enemy.DEF));

        quest.eQUESTTYPE = QUEST.EQUESTTYPE.SOLO;
        enemy = new ENEMY.Enemy { HP = 101, ATK = 10, DEF = 7 };
        Call(bm, "DifficultyBattle", enemy);
        // Outside MUGEN the difficulty applies. EnemyHP is a rate, so 101 gains 50.5 and ends at
        // 152. ATK and DEF gain flat amounts: 10 + 5 and 7 + 2.
        Assert.Equal((152, 15, 9), (enemy.HP, enemy.ATK, enemy.DEF));
    }

    [Fact]
    public void MugenBoostCountRunsFromMinToMaxOverTheFloorRange()
    {
        var cut = Inactive<CutSceneManager>();
        gm.systemVariableMaster.mUGENPrm = new SYS.MUGENPrm { pTAddStatusBoost = new SYS.PTAddStatusBoost { BoostFloorMin = 3, BoostFloorMax = 7 } };
        Set(cut, "_systemVariableMaster", gm.systemVariableMaster);
        // Floors at or below 3 give the minimum, 2, and floors at or above 7 give the maximum, 6.
        // In between the count rises by one per floor.
        Assert.Equal(new[] { 2, 2, 3, 4, 5, 6, 6 }, new[] { 1, 3, 4, 5, 6, 7, 9 }.Select(f => cut.Interpolate(f, 2, 6)));
    }
}
