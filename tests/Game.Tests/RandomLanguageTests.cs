/*
 * Tests that the seeded generator resumes a floor by reseeding and replaying a saved draw count,
 * and that the chosen language and the options survive a restart. Each test instance points
 * Application.persistentDataPath at its own temp folder; Dispose clears the four singletons and
 * deletes that folder. Start builds the managers on an inactive object, fills private defaults by
 * reflection, registers the singletons and loads the system data. Calling Start again inside a
 * test acts as a restart that reads what the last save wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CALBETEC;
using COMDATA;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RandomLanguageTests : IDisposable
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own folder and no saved file
    /// carries over.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "RandomLanguageTests" + Guid.NewGuid().ToString("N"));

    public RandomLanguageTests() => Application.persistentDataPath = dir;

    public void Dispose()
    {
        SetIns<GameManager>(null);
        SetIns<SystemSaveDataManager>(null);
        SetIns<LocalizationManager>(null);
        SetIns<FontManager>(null);
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    /// <summary>
    /// Each closed type SingletonMonoBehaviour&lt;T&gt; has its own static field, so T picks which
    /// singleton is set.
    /// </summary>
    static void SetIns<T>(T value) where T : MonoBehaviour =>
        typeof(SingletonMonoBehaviour<T>).GetField("instance", Any).SetValue(null, value);

    /// <summary>
    /// ToArray forces the n draws now; the lazy Select alone would draw only when enumerated, and a
    /// generation count read afterwards would be off.
    /// </summary>
    static int[] Rolls(int n) => Enumerable.Range(0, n).Select(_ => FTDRandom.Range(0, 100)).ToArray();

    static void Wait(UniTask task)
    {
        // Stops after 600 steps, so a task that never completes fails the assertion instead of
        // hanging the test.
        for (int i = 0; i < 600 && task.Status == UniTaskStatus.Pending; i++) EngineLoop.Step();
        Assert.Equal(UniTaskStatus.Succeeded, task.Status);
    }

    [Fact]
    public void ResumedDungeonReplaysTheSameRolls()
    {
        // Floor start: seed kept in the quest data; some rooms rolled; autosave keeps the count.
        var quest = new TempQuestData { RandomSeed = 417 };
        FTDRandom.SetSeed(quest.RandomSeed);
        Rolls(7);
        // Seven integer draws plus this float draw make the count of 8 checked next, so float
        // draws count as generations too.
        FTDRandom.Range(0f, 1f);
        quest.RandomCount = FTDRandom.GetRandomGenerationCount();
        Assert.Equal(8, quest.RandomCount);
        var after = Rolls(20);

        // Resume: reseed and skip the draws made before the save.
        FTDRandom.SetSeed(1);
        // Draws under another seed change the generator's state, so the checks below show the
        // resume does not depend on that state.
        Rolls(3);
        FTDRandom.SetSeed(quest.RandomSeed);
        // Advances 8 draws past seed 417, back to where the count was saved.
        FTDRandom.ReproduceRandom(quest.RandomCount);
        Assert.Equal(quest.RandomCount, FTDRandom.GetRandomGenerationCount());
        Assert.Equal(after, Rolls(20));
        Assert.All(after, r => Assert.InRange(r, 0, 99));

        FTDRandom.SetSeed(418);
        Assert.NotEqual(after, Rolls(20));
    }

    // One start of the game: GameManager (saves), the system data and the language managers.
    (SystemSaveDataManager, LocalizationManager) Start()
    {
        var go = new GameObject("GameManager");
        go.SetActive(false);
        var es3 = new GameObject("EasySave");
        es3.AddComponent<ES3AutoSaveMgr>();
        var gm = go.AddComponent<GameManager>();
        typeof(GameManager).GetField("easySaveObject", Any).SetValue(gm, es3);
        var sys = go.AddComponent<SystemSaveDataManager>();
        typeof(SystemSaveDataManager).GetField("_defaultSystemData", Any).SetValue(sys, new SystemSaveData { optionData = new OptionData() });
        typeof(SystemSaveDataManager).GetField("_defaultOptionData", Any).SetValue(sys, ScriptableObject.CreateInstance<OptionDataObject>());
        var lm = go.AddComponent<LocalizationManager>();
        var fm = go.AddComponent<FontManager>();
        SetIns(gm); SetIns(sys); SetIns(lm); SetIns(fm);
        sys.LoadSystemData();
        return (sys, lm);
    }

    [Fact]
    public void ChosenLanguageIsSavedAndRestoredAtTheNextStart()
    {
        var (sys, lm) = Start();
        Wait(lm.InitCurrentLang());
        lm.CreateLocalizationData();
        Assert.Equal(ELANG.JAPANESE, lm.CurrentLang);

        // Title language select: change, then save the system data (LanguageUIController).
        Wait(lm.ChangeCurrentLang(ELANG.FRENCH));
        sys.SaveSystemData();
        Assert.Equal(ELANG.FRENCH, GameManager.Ins.LANG);

        (sys, lm) = Start();
        // A fresh manager holds NONE until InitCurrentLang reads the saved choice.
        Assert.Equal(ELANG.NONE, lm.CurrentLang);
        Wait(lm.InitCurrentLang());
        Assert.Equal(ELANG.FRENCH, lm.CurrentLang);

        // In a dungeon only the setting changes; it applies from the next start.
        lm.SetOnlyCurrentLang(ELANG.THAI);
        // SetOnlyCurrentLang changes only the setting; saving it is what carries Thai to the next
        // start.
        sys.SaveSystemData();
        (sys, lm) = Start();
        Wait(lm.InitCurrentLang());
        Assert.Equal(ELANG.THAI, lm.CurrentLang);
    }

    [Fact]
    public void OptionsAreSavedWithTheSystemDataAndLoadedAtTheNextStart()
    {
        var (sys, _) = Start();
        var o = sys.optionData;
        o.BgmVolume = 0.8f; o.TapVibration = true; o.eLANGUAGE = ELANGUAGE.EN; o.illust = OptionData.IllustType.Original; o.fps = 30;
        sys.SaveSystemData();
        Assert.True(File.Exists(Path.Combine(dir, "FTD.es3")));

        (sys, _) = Start();
        // A different object with equal values shows the options came back from the file, not from
        // the old instance.
        Assert.NotSame(o, sys.optionData);
        Assert.Equal((0.8f, true, ELANGUAGE.EN, OptionData.IllustType.Original, 30),
            (sys.optionData.BgmVolume, sys.optionData.TapVibration, sys.optionData.eLANGUAGE, sys.optionData.illust, sys.optionData.fps));
    }
}
