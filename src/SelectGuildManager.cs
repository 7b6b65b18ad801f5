/*
 * Builds the guild selection screen. Awake caches the game manager, save data and master tables
 * from the scene object named "GameManager" and sets the localized title. Initialized must then be
 * called with an input holding the end event. It makes one button per unlocked guild, wires each
 * to Touch and the back button to TouchBack, and then registers the back shortcut. Picking a guild
 * stores its ID in the save and swaps the screens, while going back clears shortcuts, fires the
 * end event and closes this screen.
 */
using System.Collections.Generic;
using AUDIO;
using BU;
using CHAR;
using COMDATA;
using CUT;
using DUNRANK;
using CALBETEC.UI;
using GUILD;
using GUILDBUTTAN;
using MAGIC;
using SYS;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectGuildManager_In
{
    public UnityEngine.Events.UnityEvent EndEvent = new UnityEngine.Events.UnityEvent();
}

public class SelectGuildManager : SingletonMonoBehaviour<SelectGuildManager>
{
    [SerializeField] private GameObject _textTitle;
    [SerializeField] private GameObject _guildPanel;
    [SerializeField] private GameObject _buttonBack;
    [SerializeField] private GameObject _guildButtonPrefab;

    private GameManager _gameManager;
    private UtilityManager _utilityManager;
    private SYS.SystemVariableMaster _systemVariableMaster;
    private DungeonRankTableMaster _dungeonRankTableMaster;
    private SYS.TextMassage _textMassage;
    private SaveData _saveData;
    private BU.BuffDebuffMaster _buffDebuffMaster;
    private MAGIC.MagicMaster _magicMaster;
    private CHAR.CharaData _charaData;
    private GuildMaster _guildMaster;

    private SelectGuildManager_In _selectGuildManager_In;

    /// <summary>
    /// Pairs a spawned button with the guild it stands for, so the click handler knows which ID to
    /// store.
    /// </summary>
    public class GiludButtanObject
    {
        public GameObject Obj;
        public Guild Guild;
    }

    List<GiludButtanObject> giludButtans = new List<GiludButtanObject>();

    void Awake()
    {
        // Find looks up by name, so a GameObject called "GameManager" that carries both
        // GameManager and UtilityManager must exist when Awake runs.
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _utilityManager = GameObject.Find("GameManager").GetComponent<UtilityManager>();
        _saveData = _gameManager.GetSaveData();
        _systemVariableMaster = _gameManager.systemVariableMaster;
        _textMassage = _gameManager.systemVariableMaster.TextMassage;
        _buffDebuffMaster = _gameManager.buffDebuffMaster;
        _magicMaster = _gameManager.magicMaster;
        _guildMaster = _gameManager.guildMaster;
        _dungeonRankTableMaster = _gameManager.dungeonRankTableMaster;

        setText();
    }

    private void setText()
    {
        _textTitle.GetComponent<TMPro.TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_GS_GUILDSELECT);
    }

    public void Initialized(SelectGuildManager_In selectGuildManager_In)
    {
        _selectGuildManager_In = selectGuildManager_In;

        foreach (var guild in _guildMaster.Guilds)
        {
            // A guild is listed when it has no release condition (NONE) or when its condition cut
            // ID is among the save's cleared cut IDs.
            if (guild.RELEASE_CONDITION == ECUTID.NONE ||
                _saveData.archiverecord.eCLREARCUTIDs.FindIndex(ec => ec == guild.RELEASE_CONDITION) != -1)
            {
                var giludButtan = new GiludButtanObject();
                giludButtan.Obj = Instantiate(_guildButtonPrefab);
                giludButtan.Obj.transform.SetParent(_guildPanel.transform);
                giludButtan.Guild = guild;
                var man = new GiludButtanManager_In();
                man.IconSprite = guild.ICON;
                man.Name = guild.NAME;
                giludButtan.Obj.GetComponent<GiludButtanManager>().Initialized(man);
                giludButtans.Add(giludButtan);
            
                // The lambda captures the loop-local giludButtan, so each button passes its own
                // entry to Touch.
                _utilityManager.AddEventListenerOnButton(giludButtan.Obj, eve =>
                {
                    Touch(giludButtan);
                });
            }
        }
        
        // The back button is wired twice, as a click listener and as the indicator callback, and
        // both routes lead to TouchBack.
        _utilityManager.AddEventListenerOnButton(_buttonBack, eve =>
        {
            TouchBack();
        });
        _buttonBack.GetComponent<ButtonIndicatorController>().SetCallback(() =>
        {
            TouchBack();
        });

        SetShortCut();
    }

    /// <summary>
    /// Clears all shortcuts, then sets only the back shortcut at bottom right and tags the screen
    /// SELECTGUILD. It is public so the shortcut can be set again.
    /// </summary>
    public void SetShortCut()
    {
        ShortCutUIManager.Ins.ClearShortCut();
        // 戻る
        ShortCutUIManager.Ins.SetConsole(
            _buttonBack
            , ESHORTCUTLAYOUT.BOTTOM_R
            , UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString())
        );
        ShortCutUIManager.Ins.SetScreen(ESCREEN.SELECTGUILD);
    }

    /// <summary>
    /// Closes the guild and cut screens and writes the chosen guild ID into the save before the
    /// guild screen opens, then closes this screen. The end event is not fired on this path.
    /// </summary>
    private void Touch(GiludButtanObject obj)
    {
        AudioManager.Ins.PlaySE(ESE.OK);
        _gameManager.CloseGuildScreen();
        _gameManager.CloseCutScreen();
        _saveData.EGUILDADDR = obj.Guild.ID;
        _gameManager.OpenGuildScrean();
        _gameManager.CloseSelectGuildScreen();
    }

    private void TouchBack()
    {
        ShortCutUIManager.Ins.ClearShortCut();
        AudioManager.Ins.PlaySE(ESE.CANCEL);

        // The input must already be set by Initialized, since only EndEvent is null-checked here.
        if (_selectGuildManager_In.EndEvent != null)
        {
            _selectGuildManager_In.EndEvent.Invoke();
        }
        _gameManager.CloseSelectGuildScreen();
    }
}
