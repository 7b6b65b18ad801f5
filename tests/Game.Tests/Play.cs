using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Drives the game through the Player as typed input does (shared by the job tests; append only).</summary>
public static class Play
{
    /// <summary>Boots the scene in a fresh save folder and starts a new game in slot 1 (the opening's talk advanced): the guild is open. Returns the save folder.</summary>
    public static string ToGuild(string name)
    {
        string dir = Boot(name);
        foreach (var line in new[] { "action */<Button>", "submit", "submit", "submit", "action buttonEvent", "action buttonEvent" }) Do(line);
        return dir;
    }

    /// <summary>One typed command, then the frames that let the game settle.</summary>
    public static void Do(string line) => Player.Program.Command(line);

    /// <summary>The bottom-right shortcut's click (the screen's back/close), as a pointer click on it would.</summary>
    public static void ShortcutBack()
    {
        Object.FindObjectsOfType<UnityEngine.UI.Button>().Last(b => b.name == "shortCutPrefab(Clone)" && b.transform.parent.name == "bottomPanel_R").onClick.Invoke();
        Player.Program.Run(Player.Program.SettleFrames);
    }

    /// <summary>New game → guild (unlock news closed) → solo → first quest → first character: the amulet view of character select, its first help page closed.</summary>
    public static string ToCharaSelect(string name)
    {
        string dir = ToGuild(name);
        CloseNews();
        foreach (var line in new[] { "submit", "submit", "submit" }) Do(line);
        if (GameManager.Ins.CURRENT_SCREENs.Contains(COMDATA.ESCREEN.TUTORIAL)) ShortcutBack();
        return dir;
    }

    /// <summary>Holds the input actions of that name pressed for some frames (a hold button), then lets go and settles.</summary>
    public static void Hold(string action, int frames) => Do($"hold {action} {frames}");

    /// <summary>ToCharaSelect, then the held dungeon-start button: the dungeon screen with its HUD is open (its first help page closed).</summary>
    public static string ToDungeon(string name)
    {
        string dir = ToCharaSelect(name);
        Hold("buttonDungeonStart_C", 90);
        if (GameManager.Ins.CURRENT_SCREENs.Contains(COMDATA.ESCREEN.TUTORIAL)) ShortcutBack();
        return dir;
    }

    /// <summary>Closes the news over the guild page by page (its back key), as many pages as it shows.</summary>
    public static void CloseNews()
    {
        for (int i = 0; i < 5 && GameManager.Ins.CURRENT_SCREENs.Contains(COMDATA.ESCREEN.INFO); i++) Do("action ButtonClose_I");
    }

    /// <summary>Boots the scene in a fresh save folder, on the title (nothing typed yet). Returns the save folder.</summary>
    public static string Boot(string name)
    {
        EngineLoop.Reset();
        string dir = Path.Combine(Path.GetTempPath(), name);
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Restart(dir);
        return dir;
    }

    /// <summary>Boots the scene again on that save folder as it is (a restart of the game), on the title.</summary>
    public static void Restart(string dir)
    {
        EngineLoop.Reset();
        Player.Boot.Start(dir);
        Player.Program.Run(Player.Program.SettleFrames);
    }

    /// <summary>What the typed "texts" prints: the texts on the open screens, one "> object: text" a line.</summary>
    public static string Texts() => Log("texts");

    /// <summary>Typed commands; returns what they printed (the game's log and the Player's lines).</summary>
    public static string Log(params string[] lines)
    {
        var log = new StringWriter();
        var stdout = System.Console.Out;
        System.Console.SetOut(log);
        try { foreach (var l in lines) Do(l); }
        finally { System.Console.SetOut(stdout); }
        return log.ToString();
    }

    /// <summary>Closes the help page open over the screen, if one is (its back key).</summary>
    public static void CloseHelp()
    {
        if (GameManager.Ins.CURRENT_SCREENs.Contains(COMDATA.ESCREEN.TUTORIAL)) Do("action buttonClose");
    }

    /// <summary>Turns of the top and right cards and the action button until the open battle closes (at most five).</summary>
    public static void WinBattle()
    {
        for (int t = 0; t < 5 && GameManager.Ins.CURRENT_SCREENs.Contains(COMDATA.ESCREEN.BATTLE); t++)
            foreach (var line in new[] { "hold IAR_TOP 10", "hold IAR_RIGHT 10", "click uiActionButton", "wait 600" }) Do(line);
    }

    /// <summary>Puts a clear record of the first quest, its party the playable characters, as that id in the open save (a save
    /// with a cleared quest: no play writes one).</summary>
    public static void AddClearRecord(int id)
    {
        var save = GameManager.Ins.GetSaveData();
        save.ClearQuestDatas.Add(new ClearQuestData { ClearInfoID = id, eQUESTID = QUEST.EQUESTID.QS_Q000, ClearTime = System.DateTime.Now, ClearFlg = true, charaData = new(save.PlayableCharacters) });
    }
}
