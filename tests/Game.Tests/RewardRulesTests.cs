/*
 * Tests the UtilityManager rules behind heal amounts, weighted draws, chest rewards, Lacrima gains
 * and magic rewards, using util, gm, save, Call and Member from the GameSetup base. FTDRandom is
 * reseeded before each run of draws, so the tallies and picks repeat from run to run. Private
 * helpers are reached by name through Call.
 */
using System.Collections.Generic;
using System.Linq;
using DUNGEON;
using MAGIC;
using QUEST;
using Xunit;

// The rolls and caps a treasure chest, a magic reward and a heal rest on.
public class RewardRulesTests : GameSetup
{
    [Fact]
    public void HealIsFixedOrAShareOfMaxAndNeverPassesMax()
    {
        // A fixed heal truncates 15.7 to 15; at 90 of 100 it is capped at the missing 10.
        Assert.Equal(15, util.GetHealValue(true, 15.7f, 50, 100));
        Assert.Equal(10, util.GetHealValue(true, 15.7f, 90, 100));
        // A share heals 0.25 × 200 = 50, capped at 20 when 180 is already held.
        Assert.Equal(50, util.GetHealValue(false, 0.25f, 100, 200));
        Assert.Equal(20, util.GetHealValue(false, 0.25f, 180, 200));
    }

    static Dictionary<int, int> Tally(int n, System.Func<int> roll)
    {
        FTDRandom.SetSeed(7);
        // Only outcomes that occurred become keys, so a missing key means the outcome was never
        // rolled.
        return Enumerable.Range(0, n).Select(_ => roll()).GroupBy(i => i).ToDictionary(g => g.Key, g => g.Count());
    }

    [Fact]
    public void WeightedChoiceFollowsTheWeightsAndTheMissRate()
    {
        var weights = new List<float> { 1, 0, 3 };
        // Weights 1:0:3 over 4000 draws give about 1000 and 3000; weight 0 never comes up.
        var plain = Tally(4000, () => util.Choose(weights));
        Assert.False(plain.ContainsKey(1));
        Assert.InRange(plain[0], 900, 1100);
        Assert.InRange(plain[2], 2900, 3100);

        // Miss rate 0.5 gives about 2000 misses (-1), and the rest split 1:3, so index 0 comes up
        // about 500 times.
        var missed = Tally(4000, () => util.ChooseWithMiss(weights, 0.5f));
        Assert.Equal(new[] { -1, 0, 2 }, missed.Keys.OrderBy(k => k));
        Assert.InRange(missed[-1], 1900, 2100);
        Assert.InRange(missed[0], 400, 600);
        Assert.Equal(-1, util.ChooseWithMiss(weights, 1f));
    }

    static RewardData Reward(EREWARDTYPE type, ITEM.EITEMID item = 0, AMULET.EAMULETID amulet = 0) =>
        new RewardData { eREWARDTYPE = type, eITEMID = item, eAMULETID = amulet };

    [Fact]
    public void ChestSkipsTakenDuplicatesAndMugenKeyAmuletsAndClosesRemovedRanges()
    {
        var taken = new List<RoomRewardType> { new RoomRewardType { reward = Reward(EREWARDTYPE.ITEM, (ITEM.EITEMID)5, (AMULET.EAMULETID)3) } };
        bool Duplicate(RewardData rd) => (bool)Call(util, "IsDuplicate", rd, taken);
        // The same reward type and item as a taken reward counts as a duplicate; a different item
        // does not.
        Assert.True(Duplicate(Reward(EREWARDTYPE.ITEM, (ITEM.EITEMID)5)));
        Assert.False(Duplicate(Reward(EREWARDTYPE.ITEM, (ITEM.EITEMID)6)));
        // For amulets the amulet ID is compared; a Lacrima reward with the same IDs is not a
        // duplicate.
        Assert.True(Duplicate(Reward(EREWARDTYPE.AMULET, amulet: (AMULET.EAMULETID)3)));
        Assert.False(Duplicate(Reward(EREWARDTYPE.LACRIMA, (ITEM.EITEMID)5, (AMULET.EAMULETID)3)));

        gm.systemVariableMaster.ScreenDungeon.KeyAmuletIDs.Add((AMULET.EAMULETID)3);
        var dungeon = new DungeonData { eQUESTTYPE = EQUESTTYPE.MUGEN };
        bool Inhibited(RewardData rd) => (bool)Call(util, "IsInhibitCheck", rd, dungeon);
        // A key amulet is withheld only in mugen: another amulet passes, and the same amulet
        // passes in solo.
        Assert.True(Inhibited(Reward(EREWARDTYPE.AMULET, amulet: (AMULET.EAMULETID)3)));
        Assert.False(Inhibited(Reward(EREWARDTYPE.AMULET, amulet: (AMULET.EAMULETID)4)));
        dungeon.eQUESTTYPE = EQUESTTYPE.SOLO;
        Assert.False(Inhibited(Reward(EREWARDTYPE.AMULET, amulet: (AMULET.EAMULETID)3)));

        // Removing [2,5) from [0,2),[2,5),[5,6) leaves [0,2),[2,3).
        var ranges = new List<RoomRewardType>
        {
            new RoomRewardType { room_prob_min = 0, room_prob_max = 2 },
            new RoomRewardType { room_prob_min = 5, room_prob_max = 6 },
        };
        // The later range [5,6) moves down by the removed width 3 and becomes [2,3).
        Call(util, "AdjustProbabilities", ranges, 3f, 1);
        Assert.Equal(new[] { 0f, 2f, 2f, 3f }, ranges.SelectMany(r => new[] { r.room_prob_min, r.room_prob_max }));
    }

    [Fact]
    public void LacrimaGainIsCappedByTheDungeonMaximumButNeverZero()
    {
        save.currentDungeon.QuestDetails = new QuestDetails { MaxLacrima = 100 };
        var held = new LacrimaData(LA.ELACRIMAID.LIFE, 0) { TotalLacrimaNum = 80 };
        save.lacrimaDatas.Add(held);
        // Holding 80 of 100, a gain of 10 fits whole, and a gain of 30 is cut to 20. At the cap,
        // the gain is still 1.
        Assert.Equal(10, util.CheckGetLaclimaNum(new LacrimaData(LA.ELACRIMAID.LIFE, 10)));
        Assert.Equal(20, util.CheckGetLaclimaNum(new LacrimaData(LA.ELACRIMAID.LIFE, 30)));
        held.TotalLacrimaNum = 100;
        Assert.Equal(1, util.CheckGetLaclimaNum(new LacrimaData(LA.ELACRIMAID.LIFE, 30)));
    }

    [Fact]
    public void MagicRewardStepsDownToTheFirstRarityWithACandidateForTheCharacter()
    {
        var reward = gm.systemVariableMaster.ScreenReward;
        reward.rarityLots.Add(new RarityLot { RARITY = ERARITY.LEGEND, eLOT = ELOT.MID });
        reward.systemLotProbs.Add(new SYS.SystemLotProb { eLOT = ELOT.MID, PROB = 1 });
        var magics = gm.magicMaster.MAGICs;
        magics.Add(new Magic { ID = EMAGICID.MG_Punch_1, RARITY = ERARITY.RARE, eCHARAID = CHAR.ECHARAID.CH_Lucy });
        magics.Add(new Magic { ID = EMAGICID.MG_Kick_1, RARITY = ERARITY.COMMON, eCHARAID = CHAR.ECHARAID.CH_Natsu, ACQUISITION_LIMIT_NUM = 1 });
        magics.Add(new Magic { ID = EMAGICID.MG_Headbad_1, RARITY = ERARITY.COMMON, eCHARAID = CHAR.ECHARAID.CH_None });
        // Lucy's rare magic belongs to another character, and Natsu already holds the one allowed
        // Kick. From Legend down, the first rarity with a candidate is therefore common, which
        // leaves Headbad, with no character, for each of five seeded picks.
        var natsu = Member(CHAR.ECHARAID.CH_Natsu);
        natsu.PlayerData.currentLacryma.MagicList.Add(new MagicSlotData { EMAGICID = EMAGICID.MG_Kick_1 });
        FTDRandom.SetSeed(1);
        for (int i = 0; i < 5; i++)
            Assert.Equal(EMAGICID.MG_Headbad_1, util.CheckMagicList(natsu, default(EQUESTID)).EMAGICID);

        magics.Add(new Magic { ID = EMAGICID.MG_Rush_1, RARITY = ERARITY.SUPERRARE, eCHARAID = CHAR.ECHARAID.CH_Natsu });
        // A super rare magic for Natsu is found before common. Excluding it through the last
        // argument falls back to Headbad.
        Assert.Equal(EMAGICID.MG_Rush_1, util.CheckMagicList(natsu, default(EQUESTID)).EMAGICID);
        Assert.Equal(EMAGICID.MG_Headbad_1, util.CheckMagicList(natsu, default(EQUESTID), null, new List<EMAGICID> { EMAGICID.MG_Rush_1 }).EMAGICID);
    }
}
