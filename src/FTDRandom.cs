using System;

/// <summary>
/// The game's seeded random source. Every draw is counted, so a run in progress can be resumed on
/// the same sequence: SetSeed with the saved seed, then ReproduceRandom with the saved count
/// (TempQuestData.RandomSeed / RandomCount).
/// </summary>
public static class FTDRandom
{
    private static int _seed = Environment.TickCount;
    private static Random _random = new Random(_seed);
    private static int _count;

    /// <summary>Starts a new sequence from seed; the draw count starts again at 0.</summary>
    public static void SetSeed(int seed)
    {
        _seed = seed;
        _random = new Random(seed);
        _count = 0;
    }

    /// <summary>Number of values drawn since the last SetSeed.</summary>
    public static int GetRandomGenerationCount()
    {
        return _count;
    }

    /// <summary>
    /// Seeds again with the current seed and draws count values, so the next draw is the one that
    /// followed the count-th draw of the saved run.
    /// </summary>
    public static void ReproduceRandom(int count)
    {
        SetSeed(_seed);
        for (int i = 0; i < count; i++)
        {
            Next();
        }
    }

    /// <summary>Integer from min (inclusive) to max (exclusive), as UnityEngine.Random.Range.</summary>
    public static int Range(int min, int max)
    {
        return (int)(min + (long)(Next() * ((long)max - min)));
    }

    /// <summary>Float from min to max, as UnityEngine.Random.Range.</summary>
    public static float Range(float min, float max)
    {
        return min + (float)Next() * (max - min);
    }

    private static double Next()
    {
        _count++;
        return _random.NextDouble();
    }
}
