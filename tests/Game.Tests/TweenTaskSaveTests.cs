/*
 * Drives three game parts frame by frame through EngineLoop, which the constructor resets for each
 * test so timings start from zero. The first test times a speech bubble from its typing to its
 * removal. The second checks that a vibration task ignores calls made while it runs. The third
 * writes OptionData to disk through ES3 and reads it back. Private fields are wired by reflection,
 * because the tests build the scenes by hand instead of loading prefabs.
 */
using System;
using System.IO;
using System.Reflection;
using CALBETEC;
using Common;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using Xunit;

public class TweenTaskSaveTests
{
    public TweenTaskSaveTests() => EngineLoop.Reset();

    /// <summary>
    /// Turns seconds into a whole number of frames: s / FrameDelta, rounded to the nearest frame.
    /// </summary>
    static void Secs(float s) => EngineLoop.Run((int)Math.Round(s / EngineLoop.FrameDelta));

    /// <summary>
    /// Finds public or non-public instance fields declared on the object's own runtime type.
    /// </summary>
    static void Set(object o, string field, object v) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, v);

    [Fact]
    public void FukidashiTypesItsLineAndRemovesItselfOnlyAfterTheTypingTweenAndTheWait()
    {
        var go = new GameObject("Fukidashi");
        // The object stays inactive until its fields are wired, so its activation code sees the
        // anime and text objects.
        go.SetActive(false);
        var f = go.AddComponent<FukidashiManager>();
        var anim = new GameObject("Anime");
        anim.AddComponent<SpriteRenderer>();
        anim.AddComponent<Animator>();
        var text = new GameObject("Text");
        var tmp = text.AddComponent<TextMeshProUGUI>();
        anim.transform.SetParent(go.transform);
        text.transform.SetParent(go.transform);
        Set(f, "_fukidasiAnime", anim);
        Set(f, "_textFukidasi", text);
        tmp.text = "old";
        go.SetActive(true);
        // Activation clears any text left in the bubble.
        Assert.Equal("", tmp.text);

        // 0.25 s before typing, 0.2 s of typing, then WITE + 5 * 0.05 s until the bubble goes.
        f.TalkStart(new COMDATA.TalkPrm { MSG = "Hello", WITE = 1f, eTALK_ANIME_TYPE = COMDATA.ETALK_ANIME_TYPE.Fukidashi_N });
        // 0.35 s is 0.1 s into the 0.2 s of typing, so 1 to 4 of the 5 letters show, always as a
        // prefix of the line.
        Secs(0.35f);
        Assert.InRange(tmp.text.Length, 1, 4);
        Assert.StartsWith(tmp.text, "Hello");
        // At 0.55 s the typing tween has ended.
        Secs(0.2f);
        Assert.Equal("Hello", tmp.text);
        // At 1.65 s the bubble should still exist, because removal comes at 0.25 + 0.2 + 1 + 0.25
        // = 1.7 s.
        Secs(1.1f);
        Assert.True(go != null);
        Secs(0.15f);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(go == null);
    }

    [Fact]
    public void TaskVibeFinishesAfterItsDelayAndDropsCallsMadeMeanwhile()
    {
        var go = new GameObject("Managers");
        // The icons manager is added but disabled.
        go.AddComponent<GameControllerIconsManager>().enabled = false;
        var save = go.AddComponent<SystemSaveDataManager>();
        // The option data is set by reflection on the systemData property.
        typeof(SystemSaveDataManager).GetProperty("systemData").SetValue(save, new SystemSaveData { optionData = new OptionData() });
        var vibe = go.AddComponent<VibrationManager>();
        Set(vibe, "_setting", ScriptableObject.CreateInstance<VibrationSetting>());
        var audio = go.AddComponent<AudioManager>();

        // The first call is still running, so it stays pending.
        UniTask first = audio.TaskVibe(0.5f);
        Assert.Equal(UniTaskStatus.Pending, first.Status);
        // A second call made meanwhile returns a task that has already finished, without waiting.
        Assert.Equal(UniTaskStatus.Succeeded, audio.TaskVibe(0.5f).Status);
        Secs(0.4f);
        Assert.Equal(UniTaskStatus.Pending, first.Status);
        // 0.6 s is past the 0.5 s delay.
        Secs(0.2f);
        Assert.Equal(UniTaskStatus.Succeeded, first.Status);
        // Once the first vibration has ended, a new call waits again.
        Assert.Equal(UniTaskStatus.Pending, audio.TaskVibe(0.5f).Status);
    }

    [Fact]
    public void OptionDataSavedToDiskLoadsBackThroughTheGamesSerializer()
    {
        string dir = Path.Combine(Path.GetTempPath(), "tts" + Guid.NewGuid().ToString("N"));
        // ES3 resolves the bare file name under persistentDataPath, so the file lands in this
        // unique folder.
        Application.persistentDataPath = dir;
        var o = new OptionData { BgmVolume = 0.25f, eLANGUAGE = ELANGUAGE.EN, illust = OptionData.IllustType.Original, fps = 30, vsync = false };
        ES3.Save("opt", o, "t.es3");
        Assert.True(File.Exists(Path.Combine(dir, "t.es3")));
        Assert.True(ES3.KeyExists("opt", "t.es3"));
        Assert.False(ES3.KeyExists("other", "t.es3"));

        var back = ES3.Load<OptionData>("opt", "t.es3");
        Assert.NotSame(o, back);
        // SeVolume was never set, yet it reads back as 0.5, the value OptionData starts with.
        Assert.Equal((0.25f, ELANGUAGE.EN, OptionData.IllustType.Original, 30, false, 0.5f), (back.BgmVolume, back.eLANGUAGE, back.illust, back.fps, back.vsync, back.SeVolume));
        ES3.DeleteFile("t.es3");
        Assert.False(ES3.FileExists("t.es3"));
        Directory.Delete(dir, true);
    }
}
