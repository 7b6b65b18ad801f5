using System.IO;
using System.Linq;
using COMDATA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class SystemScreensTests
{
    static GameManager Gm => GameManager.Ins;
    static void Do(params string[] lines) { foreach (var l in lines) Play.Do(l); }
    static void Click(GameObject go) => go.GetComponentInChildren<Button>().onClick.Invoke();

    /// <summary>Options from the guild: dragging the BGM slider sets the volume; the close button saves it to the system data file.</summary>
    [Fact]
    public void OptionsFromTheGuildSaveAChangedVolumeOnClose()
    {
        Play.ToGuild("SystemScreensOptions");
        Do("OptionButtonManager.OnOpenOption");
        Assert.Equal(ESCREEN.OPTION, Gm.CURRENT_SCREENs.Last());
        GameObject.Find("BGMSoundSliderSlider").GetComponentInChildren<Slider>().value = 40;
        Do("action closeButton");
        Assert.DoesNotContain(ESCREEN.OPTION, Gm.CURRENT_SCREENs);
        Assert.Equal(0.4f, Gm.SystemDataLoad().optionData.BgmVolume);
    }

    /// <summary>Options from the title hide return-to-title; restore defaults (confirmed) puts the default volume back and closing saves it.</summary>
    [Fact]
    public void TitleOptionsRestoreTheDefaultsAfterConfirming()
    {
        Play.Restart(Play.ToGuild("SystemScreensDefaults"));
        Do("action */<Button>", "TitleManager.TouchOption");
        Assert.Equal(new[] { ESCREEN.TITLE, ESCREEN.OPTION }, Gm.CURRENT_SCREENs);
        Assert.Null(GameObject.Find("buttonReturn"));
        GameObject.Find("SESoundSliderSlider").GetComponentInChildren<Slider>().value = 90;
        Do("OptionListController.OnRestoreDefaultButton", "submit", "action closeButton");
        Assert.Equal(new[] { ESCREEN.TITLE }, Gm.CURRENT_SCREENs);
        Assert.Equal(0.5f, Gm.SystemDataLoad().optionData.SeVolume);
    }

    /// <summary>Language from the guild's options: pick English, confirm the dialog: the language is set and saved, the options are back on top.</summary>
    [Fact]
    public void LanguageChosenFromTheOptionsIsConfirmedAndSaved()
    {
        Play.ToGuild("SystemScreensLanguage");
        Do("OptionButtonManager.OnOpenOption");
        Click(GameObject.Find("languageButton"));
        Play.Do("wait");
        Assert.Equal(ESCREEN.SELECT_LANG, Gm.CURRENT_SCREENs.Last());
        Object.FindObjectsOfType<Button>().Where(b => b.name == "buttonPrefab(Clone)").ElementAt(1).Select();
        Do("submit", "submit");
        Assert.Equal(ELANG.ENGLISH, Gm.LANG);
        Assert.Equal(ESCREEN.OPTION, Gm.CURRENT_SCREENs.Last());
        Assert.Equal("en", Gm.SystemDataLoad().LangSetting);
    }

    /// <summary>Guild switch: a guild whose release cut is not cleared is left out; once cleared, touching it makes it the save's guild and reopens the guild.</summary>
    [Fact]
    public void GuildSwitchListsOnlyReleasedGuildsAndOpensTheChosenOne()
    {
        Play.ToGuild("SystemScreensGuild");
        var save = Gm.GetSaveData();
        save.archiverecord.eCLREARCUTIDs.Add(Gm.systemVariableMaster.ScreenGuild.GUILD_SELECT);
        Gm.CloseGuildScreen(); Gm.OpenGuildScrean(); Play.Do("wait");
        Play.CloseNews(); // the news over the guild
        Play.Do("click guildSelect");
        Assert.Equal(ESCREEN.SELECTGUILD, Gm.CURRENT_SCREENs.Last());
        Assert.Single(Object.FindObjectsOfType<GUILDBUTTAN.GiludButtanManager>());
        Play.Do("action buttonBack");
        save.archiverecord.eCLREARCUTIDs.Add(Gm.guildMaster.Guilds[1].RELEASE_CONDITION);
        Play.Do("click guildSelect");
        var second = Object.FindObjectsOfType<GUILDBUTTAN.GiludButtanManager>().ElementAt(1).gameObject;
        ExecuteEvents.Execute(second, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        Play.Do("wait");
        Assert.Equal(GUILD.EGUILDID.GL_CRIMESORCIERE, save.EGUILDADDR);
        Assert.Contains(ESCREEN.GUILD, Gm.CURRENT_SCREENs);
        Assert.DoesNotContain(ESCREEN.SELECTGUILD, Gm.CURRENT_SCREENs);
    }

    static void RestartToSlots(string dir)
    {
        Play.Restart(dir);
        Do("action */<Button>", "submit");
        Assert.Equal(new[] { ESCREEN.SAVELOAD }, Gm.CURRENT_SCREENs);
    }

    /// <summary>After a restart, Start and the saved slot 1 load that save into the guild.</summary>
    [Fact]
    public void SavedSlotLoadsIntoTheGuildAfterARestart()
    {
        string dir = Play.ToGuild("SystemScreensLoad");
        Gm.GetSaveData().JEWEL = 77; Gm.AutoSave(false);
        RestartToSlots(dir);
        Play.Do("submit");
        Assert.Contains(ESCREEN.GUILD, Gm.CURRENT_SCREENs);
        Assert.Equal(77, Gm.GetSaveData().JEWEL);
    }

    /// <summary>Holding delete on a saved slot and confirming removes its file; the slot is offered as a new game again.</summary>
    [Fact]
    public void HeldDeleteOnASavedSlotRemovesItAfterConfirming()
    {
        string dir = Play.ToGuild("SystemScreensDelete");
        RestartToSlots(dir);
        foreach (var a in InputAction.Find("deleteButton")) a.Press();
        Play.Do("wait");
        foreach (var a in InputAction.Find("deleteButton")) a.Release();
        Play.Do("submit");
        Assert.False(File.Exists(Path.Combine(dir, "FTD1.es3")));
        Assert.True(Object.FindObjectsOfType<SAVELOAD.SaveLoadSlotManager>().All(s => s.GetNewGameFlg()));
    }

    /// <summary>Options from the guild → return to title, confirmed: the scene reloads to a working title whose Start and slot 1 load the save into the guild.</summary>
    [Fact]
    public void ReturnToTitleFromTheOptionsGivesATitleThatLoadsTheSave()
    {
        Play.ToGuild("SystemScreensReturnTitle");
        Gm.GetSaveData().JEWEL = 55; Gm.AutoSave(false);
        Do("OptionButtonManager.OnOpenOption", "action buttonReturnTitle", "submit");
        Assert.Equal(new[] { ESCREEN.TITLE }, Gm.CURRENT_SCREENs);
        Do("action */<Button>", "submit", "submit");
        Assert.Contains(ESCREEN.GUILD, Gm.CURRENT_SCREENs);
        Assert.Equal(55, Gm.GetSaveData().JEWEL);
    }

    /// <summary>Each screen plays the BGM AudioMaster's ScreenBGMs give it: TITLE on the title, GUILD once the guild opens.</summary>
    [Fact]
    public void OpeningAScreenSwitchesTheBgmAsTheAudioMasterSays()
    {
        string dir = Path.Combine(Path.GetTempPath(), "SystemScreensBgm");
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Play.Restart(dir);
        AudioSource Bgm() => GameObject.Find("audioBGMObject").GetComponent<AudioSource>();
        Assert.Equal("TITLE", Bgm().clip.name);
        Do("action */<Button>", "submit", "submit", "submit", "action buttonEvent", "action buttonEvent");
        Assert.Contains(ESCREEN.GUILD, Gm.CURRENT_SCREENs);
        Assert.Equal("GUILD", Bgm().clip.name);
    }
}
