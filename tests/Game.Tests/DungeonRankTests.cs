/*
 * Checks the rank-up cost sums of DungeonRankTableMaster against tables built in memory from
 * (rank, cost) rows, including the 9999 returned when no row reaches the asked rank.
 */
using System.Collections.Generic;
using DUNRANK;
using UnityEngine;
using Xunit;

public class DungeonRankTests
{
    static DungeonRankTableMaster Master(params (int rank, int cost)[] rows)
    {
        var master = ScriptableObject.CreateInstance<DungeonRankTableMaster>();
        master.RankTables = new List<DungeonRankTable>();
        foreach (var (rank, cost) in rows) master.RankTables.Add(new DungeonRankTable { RANK = rank, DCost = cost });
        return master;
    }

    [Fact]
    public void RankUpCostSumsEachRankCarryingTheLastCostOver()
    {
        var master = Master((1, 10), (3, 20));
        Assert.Equal(10, master.RankCostCheck(1));
        // Ranks 1 to 3 sum 10, then 10 again for rank 2 (it has no row, so the rank-1 cost carries
        // over), then 20, giving 40; rank 4 adds the carried 20 for 60.
        Assert.Equal(40, master.RankCostCheck(3));
        Assert.Equal(60, master.RankCostCheck(4));
    }

    [Fact]
    public void RankUpCostWithoutAnyRowUpToTheRankIsTheSentinel()
    {
        Assert.Equal(9999, Master((2, 10)).RankCostCheck(1));
        Assert.Equal(9999, Master((1, 10)).RankCostCheck(0));
    }
}
