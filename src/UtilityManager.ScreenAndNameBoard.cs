/*
 * Helpers on the shared UtilityManager singleton switch input on and off across the game's screens
 * and set text colors for spell and battle values. They also spawn cut-in banners and name boards
 * on the sub canvas, and compute ability-based and buff-based values for a character. Screen input
 * is toggled through each screen's CanvasGroup, and DungeonShourtCutControl hands control back to
 * one of the tracked screens that is active. Cut-in methods keep their instance in cutinobj so
 * that AwayText or AwayDungeonClear can dismiss it later. Name boards stay in _nameBoards until an
 * AwayNameBoard overload clears them. Lookups read master tables from GameManager.Ins, and the
 * cost methods combine deck bonuses and active buffs into a multiplier on the character's Hp.
 */
using ABILITY;
using AUDIO;
using BU;
using CHAR;
using COMDATA;
using CUT;
using DECK;
using DUNGEON;
using ENEMY;
using GUILD;
using MAGIC;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{
    //■■■UI画面制御■■■
    //ダンジョン画面の制御
    public void DungeonScreenControl(bool Flg, EUIOBJ EUIOBJ = EUIOBJ.NONE)
    {

        // Flg true turns input on for each listed screen and false turns it off. The EUIOBJ
        // argument names one BD UI object to leave untouched; the loop below skips only the enum
        // value equal to it.
        Debug.Log(" ==> Call Util DungeonScreenControl()" + Flg);
        //バトル
        var screenobj = GameManager.Ins.GetScreenBattle();
        if (screenobj != null && screenobj.activeSelf)
        {
            // Inactive screens are skipped, so only visible ones change. Setting both
            // blocksRaycasts and interactable stops the panel from catching pointer raycasts and
            // stops its controls from responding.
            screenobj.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
            screenobj.GetComponent<CanvasGroup>().interactable = Flg;
        }
        //ダンジョン
        screenobj = GameManager.Ins.GetScreenDungeon();
        if (screenobj != null)
        {
            // The dungeon manager is told of the new state whenever the dungeon screen object
            // exists, even while it is inactive. Only the CanvasGroup change waits for activeSelf.
            DungeonManager.Ins.DungeonScreenControl(Flg);
            if (screenobj.activeSelf)
            {
                screenobj.GetComponent<CanvasGroup>().interactable = Flg;
                screenobj.GetComponent<CanvasGroup>().blocksRaycasts = Flg;

            }
        }
        //カットシーン &　フリーシナリオ
        screenobj = GameManager.Ins.GetCutScreen();
        if (screenobj != null)
        {
            if (screenobj.activeSelf)
            {
                screenobj.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                screenobj.GetComponent<CanvasGroup>().interactable = Flg;
            }

            // The cut-scene UI object is toggled on its own check: it changes whenever it is
            // active, even if the cut screen itself is not. The screen must carry a
            // CutSceneManager that returns a non-null object here.
            var tmpobj = screenobj.GetComponent<CutSceneManager>().GetCutUIObject();

            if (tmpobj.activeSelf)
            {
                tmpobj.GetComponent<CanvasGroup>().interactable = Flg;
                tmpobj.GetComponent<CanvasGroup>().blocksRaycasts = Flg;

            }
        }
        //リザルト
        screenobj = GameManager.Ins.GetRewardScreen();
        // The reward screen follows the same rule as the battle screen: it must exist and be
        // active.
        if(screenobj != null && screenobj.activeSelf)
        {
            screenobj.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
            screenobj.GetComponent<CanvasGroup>().interactable = Flg;
        }
        //BD
        screenobj = GameManager.Ins.GetScreenBDUI();
        if (screenobj != null )
        {
            // Every EUIOBJ value is tried. A value with no object, the excluded value, and the
            // whole set while the BD screen is inactive are all left unchanged.
            foreach (EUIOBJ ui in System.Enum.GetValues(typeof(EUIOBJ)))
            {
                var UIObj = BDUIManager.Ins.GetUIObject(ui);
                if (UIObj != null && EUIOBJ != ui && screenobj.activeSelf)
                {
                    UIObj.GetComponent<CanvasGroup>().interactable = Flg;
                    UIObj.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                }
            }
        }
    }
    //現在の階層の操作可能画面を有効にする
    public void DungeonShourtCutControl(int offset = 0)
    {

        // Collects, in CURRENT_SCREENs order, only the screens whose object exists and is active.
        // It then counts back from the end: offset 0 takes the last active screen and offset 1 the
        // one before it. With three active screens and offset 1, the index is 3 - (1 + 1) = 1.
        // There must be at least 1 + offset active screens, or the index falls outside the list.
        Debug.Log(" ==> Call DungeonShourtCutControl() offset :" + offset);
        List<COMDATA.ESCREEN> EscreenActiveList = new List<COMDATA.ESCREEN>();

        //バトル
        var screenobj = GameManager.Ins.GetScreenBattle();

        //掌握
        foreach (COMDATA.ESCREEN escreen in GameManager.Ins.CURRENT_SCREENs)
        {
            Debug.Log("DungeonShourtCutControl SCREEN :" + escreen);
            var screenObj = GameManager.Ins.GetScreenObject(escreen);
            if (screenObj != null && screenObj.activeSelf)
            {
                EscreenActiveList.Add(escreen);
            }
        }
       
        //activeな前画面を取得
        switch (EscreenActiveList[(EscreenActiveList.Count - (1 + offset))])
        {
            //フロア
            case COMDATA.ESCREEN.DUGEON:
                // For the dungeon the shortcut runs first, and then the dungeon screen's input is
                // switched back on.
                DungeonManager.Ins.DungeonShortCut();
                DungeonManager.Ins.DungeonScreenControl(true);
                break;

            //バトル
            case COMDATA.ESCREEN.BATTLE:
                BattleManager.Ins.BattleShortCut();
                break;

            //カットシーン
            case COMDATA.ESCREEN.CUT:
                // Each getter is called again here, and the restore runs only when the object it
                // returns is active.
                screenobj = GameManager.Ins.GetCutScreen();
                if (screenobj.activeSelf)
                    screenobj.GetComponent<CutSceneManager>().CutSceneShortCut();
                break;

            //リワード（宝箱）
            case COMDATA.ESCREEN.REWARD:
                screenobj = GameManager.Ins.GetRewardScreen();
                if (screenobj.activeSelf)
                    screenobj.GetComponent<RewardManager>().RewardScreenControl(true);
                break;

            //レジェンドリワード（本棚）
            case COMDATA.ESCREEN.RESULT:
                screenobj = GameManager.Ins.GetResultScreen();
                if (screenobj.activeSelf)
                    screenobj.GetComponent<BookShelfManager>().BookShelfScreenControl(true);
                break;
        }
    }


    //イベント登録
    public void BackUpEventSystem()
    {
        // Keeps the currently selected UI object in _backUpEventSystem so that
        // RestorationEventSystem can select it again. Each call overwrites the previous backup, so
        // only the latest selection survives.
        _backUpEventSystem = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
    }

    //イベント復帰
    public void RestorationEventSystem()
    {
        // Selects whatever was last backed up. If the backup holds null because nothing was
        // selected, the selection is cleared.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(_backUpEventSystem);
    }

    //魔法ポップフォントカラー設定
    public void SetFontColor(EMAGICTYPE eMAGICTYPE,GameObject stringobject)
    {
        // Chooses the color of a spell's value popup from its type and writes it to the
        // TextMeshProUGUI on stringobject, which must have that component. ATTACK, SPATTAK and any
        // unlisted type share the damage color.
        switch (eMAGICTYPE)
        {
            case EMAGICTYPE.ATTACK:
            case EMAGICTYPE.SPATTAK:
                stringobject.GetComponent<TextMeshProUGUI>().color
                    = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorMagicValue_Damage;
                break;
            case EMAGICTYPE.DEFFENSE:
                stringobject.GetComponent<TextMeshProUGUI>().color
                    = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorMagicValue_Guard;
                break;
            case EMAGICTYPE.SPCIAL:
                // Only the exact text "0" counts as zero, so the text must already be set before
                // this call. A special spell showing 0 gets SystemAlphaZero instead of the special
                // color.
                if (stringobject.GetComponent<TextMeshProUGUI>().text == "0")
                {
                    stringobject.GetComponent<TextMeshProUGUI>().color
                        = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaZero;
                }
                else
                {
                    stringobject.GetComponent<TextMeshProUGUI>().color
                        = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorMagicValue_Special;
                }
                break;
            case EMAGICTYPE.SUPPORT:
                stringobject.GetComponent<TextMeshProUGUI>().color
                    = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorMagicValue_Buff;
                break;
            default:
                stringobject.GetComponent<TextMeshProUGUI>().color
                               = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorMagicValue_Damage;
                break;
        }

    }
    /// <summary>
    /// Maps a battle value kind to its text color. DMG and any unlisted kind share
    /// SystemAlphaDefult, so among damage kinds only DMG_INJURY gets its own color,
    /// SystemColor_CheckRed.
    /// </summary>
    public Color GetBattleTextFontColor(EMAGICKIND eMAGICKIND)
    {
        Color color;
        switch (eMAGICKIND)
        {
            case EMAGICKIND.BLOCK: color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorMagicValue_Guard; break;
            case EMAGICKIND.HEAL_MP: color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorMagicValue_MpHeal; break;
            case EMAGICKIND.HEAL: color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorMagicValue_Heal; break;
            case EMAGICKIND.DMG: color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult; break;
            case EMAGICKIND.DMG_INJURY: color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColor_CheckRed; break;
            default: color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult; break;
        }
        return color;
    }
    //ダメージポップカラー設定
    public Color GetPopDamageColor(EMAGICTYPE TYPE)
    {
        // Only SUPPORT spells get the buff color for their pop; every other type uses
        // SystemAlphaDefult.
        Color color;
        if (TYPE == EMAGICTYPE.SUPPORT)
        {
            color = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorMagicValue_Buff;
        }
        else
        {
            color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult;
        }
        return color;
    }

    //カットイン
    public void SetCutinText(string msg, bool auto = true)
    {
        // Spawns a fresh prefab instance under the sub canvas at its local origin and starts it,
        // using msg as a key into the INPUT string table rather than as display text. The instance
        // replaces any earlier one in cutinobj, so AwayText dismisses only the latest.
        cutinobj = Instantiate(_CutInTextPrefab);
        cutinobj.transform.SetParent(_canvasSub.transform);
        cutinobj.transform.localPosition = Vector3.zero;
        cutinobj.GetComponent<CutInTextManager>().SetStart(GetString(COMDATA.ESTRINGTABLE.INPUT, msg), auto);

    }
    //逃走カットイン
    public void SetCutinEscapeText( string msg, bool auto = true)
    {
        // Follows the same flow with the escape prefab. The instance carries CutInTextManager, so
        // AwayText can dismiss it too.
        cutinobj = Instantiate(_CutInTextEscapePrefab);
        cutinobj.transform.SetParent(_canvasSub.transform);
        cutinobj.transform.localPosition = Vector3.zero;
        cutinobj.GetComponent<CutInTextManager>().SetStart(GetString(ESTRINGTABLE.INPUT, msg), auto);
    }

    //失敗リトライカットイン
    public void SetCutinFailureText(string msg, bool auto = true)
    {
        // Uses the same prefab and steps as SetCutinText; only the message key differs by caller.
        cutinobj = Instantiate(_CutInTextPrefab);
        cutinobj.transform.SetParent(_canvasSub.transform);
        cutinobj.transform.localPosition = Vector3.zero;
        cutinobj.GetComponent<CutInTextManager>().SetStart(GetString(ESTRINGTABLE.INPUT, msg), auto);
    }
    //ダンジョンクリアカットイン
    public void SetCutinDungeonClear()
    {
        // The clear banner is started through CutInTextClearManager. Pair it with
        // AwayDungeonClear, which looks up that same component on cutinobj.
        cutinobj = Instantiate(_CutInTextClearPrefab);
        cutinobj.transform.SetParent(_canvasSub.transform);
        cutinobj.transform.localPosition = Vector3.zero;
        cutinobj.GetComponent<CutInTextClearManager>().SetStart(GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_DUNGEON_CLEAR));
    }
    //ダンジョンクリアカットアウト
    public void AwayDungeonClear()
    {
        // Acts on whatever cutinobj holds, so no other cut-in may be spawned between
        // SetCutinDungeonClear and this call; each spawn replaces cutinobj.
        StartCoroutine(cutinobj.GetComponent<CutInTextClearManager>().Away());
    }
    public void AwayText()
    {
        // Runs the Away coroutine on this manager for the latest text cut-in kept in cutinobj.
        StartCoroutine(cutinobj.GetComponent<CutInTextManager>().Away());
    }
    //１対１勝利演出
    public void SetCutinVictory()
    {
        // The victory cut-in is held only in a local variable, not in cutinobj. AwayText and
        // AwayDungeonClear cannot reach it, and the previously tracked cut-in stays tracked. It
        // always starts with auto set to true.
        var obj = Instantiate(_CutInVictoryTextPrefab);
        obj.transform.SetParent(_canvasSub.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<CutInTextManager>().SetStart(GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ENEMY_DEFEAT), true);
    }

    //持続ターン増減
    public int GetAbilityBuffTurn(CharaData charaData)
    {
        // Adds up the VALUE of each equipped ability whose type is BUFF_TURN, and an ID listed
        // twice counts twice. With BUFF_TURN abilities of VALUE 1 and 2 the result is 3; with none
        // it is 0.
        int tmp = 0;
        foreach (EABILITID abid in charaData.PlayerData.currentLacryma.AbilityIds)
        {
            // Find returns null for an ability ID missing from the master; such an ID is skipped.
            Ability ability = GameManager.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == abid);
            if (ability?.eVALUTYPE == EABILITYTYPE.BUFF_TURN)
            {
                tmp += ability.VALUE;
            }
        }

        return tmp;
    }
    public int GetAbilityDebuffTurn(CharaData charaData)
    {
        // Does the same summing for DEBUFF_TURN; abilities of other types add nothing.
        int tmp = 0;
        foreach (EABILITID aid in charaData.PlayerData.currentLacryma.AbilityIds)
        {
            Ability ability = GameManager.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == aid);
            if (ability?.eVALUTYPE == EABILITYTYPE.DEBUFF_TURN)
            {
                tmp += ability.VALUE;
            }
        }

        return tmp;
    }
    //バトルスタートの振動
    public void StartBattleSE(float wait = 0.5f)
    {
        // Starts the vibration and then issues three sound effects back to back in a single call.
        AudioManager.Ins.TaskVibe(0, 30);
        AudioManager.Ins.PlaySE(ESE.se_adv_zoomin);
        AudioManager.Ins.PlaySE(ESE.se_btl_guard);
        AudioManager.Ins.PlaySE(ESE.se_btl_wind);
    }

    
    public void SetNameBoard(ECHARAID eCHARAID ,ENAMEBOARD eNAMEBOARD, EENEMYID eENEMYID = EENEMYID.EN_ID000, ENAMEBOARDTYPE eNAMEBOARDTYPE = ENAMEBOARDTYPE.CHARA , float fadeduration = 0 , float adjustY = 0 , bool add = false  , bool guildteam = false, string msgA = "", string msgB = "")
    {
        // Builds one name board from the prefab and hands a filled NameBoard_In to
        // NameBoardManager.Set. Unless add is true, any boards already shown are destroyed at once
        // and tracking restarts. Passing add lets several boards stand together.
        Debug.Log($"=> Call SetNameBoard {eNAMEBOARD}");
        if (!add)
        {
            AwayNameBoard();
            _nameBoards = new List<GameObject>();
        }
        
        // The board is tracked before it is positioned or filled, so a later AwayNameBoard removes
        // it as well.
        var tmptimeline = Instantiate(_nameBoardPrefab);
        _nameBoards.Add(tmptimeline);
        tmptimeline.transform.SetParent(GameManager.Ins.GetSubCanvas().transform);

        // Only RIGHT and LEFT set a position from ScreenCharaSelect. Any other side keeps the
        // local position the board has after SetParent. The vertical shifts further down add to
        // this starting position.
        switch (eNAMEBOARD)
        {
            case ENAMEBOARD.RIGHT: tmptimeline.transform.localPosition = GameManager.Ins.systemVariableMaster.ScreenCharaSelect.NameBoardPosR; break;
            case ENAMEBOARD.LEFT: tmptimeline.transform.localPosition = GameManager.Ins.systemVariableMaster.ScreenCharaSelect.NameBoardPosL; break;
            
        }
        
        NameBoard_In nameBoardprm = new();
        nameBoardprm.FadeDuration = fadeduration;
        nameBoardprm.eNAMEBOARDTYPE = eNAMEBOARDTYPE;
        switch (eNAMEBOARDTYPE)
        {
            case ENAMEBOARDTYPE.CHARA:

                // The character and its guild must exist in the masters, because
                // charaparam.GUILDID and guildparam.ICON are read without a null check. Each text
                // key is formed by appending the character ID's enum name to a key prefix's name.
                Chara charaparam = GameManager.Ins.charaMaster.Charas.Find(c => c.ID == eCHARAID);
                Guild guildparam = GameManager.Ins.guildMaster.Guilds.Find(g => g.ID == charaparam.GUILDID);

                nameBoardprm.Name = GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_CHARA_FULLNAME_.ToString() + eCHARAID.ToString());
                nameBoardprm.Aka_Guild = GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_CHARA_MAGIC_.ToString() + eCHARAID.ToString());
                nameBoardprm.Type = GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_CHARA_TYPE_.ToString() + eCHARAID.ToString());
                nameBoardprm.Icon = guildparam.ICON;

                break;
            case ENAMEBOARDTYPE.CUTCHARA:
                Chara charaparamCut = GameManager.Ins.charaMaster.Charas.Find(c => c.ID == eCHARAID);
                Guild guildparamCut = GameManager.Ins.guildMaster.Guilds.Find(g => g.ID == charaparamCut.GUILDID);
                nameBoardprm.Name = GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_CHARA_FULLNAME_.ToString() + eCHARAID.ToString());
                // r formats the SYSTEM_JOINGUILD text with the guild's name, which is looked up by
                // the guild ID's enum name.
                StringConv r = new StringConv(); 
                r.format = GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_JOINGUILD.ToString());
                nameBoardprm.Aka_Guild = GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_CHARA_MAGIC_.ToString() + eCHARAID.ToString());
                r.VALUE = GetString_N(ESTRINGTABLE.INPUT, charaparamCut.GUILDID.ToString());
                // For the listed characters the type line is blank and the formatted guild line is
                // not used. For anyone else the guild line goes into the title slot when the
                // character's title text is empty, and otherwise into the type slot.
                switch (eCHARAID)
                {
                    case ECHARAID.CH_Auther:
                    case ECHARAID.CH_Happy:
                    case ECHARAID.CH_Charles:
                    case ECHARAID.CH_Lector:
                    case ECHARAID.CH_Frosch:
                    case ECHARAID.CH_Panther:
                    case ECHARAID.CH_Labi:
                    case ECHARAID.CH_Haru:
                        nameBoardprm.Type = "";
                        break;
                    default:
                        if (nameBoardprm.Aka_Guild == "")
                        {
                            nameBoardprm.Aka_Guild = StringFormattingConv(r, false);
                        } else
                        {
                            nameBoardprm.Type = StringFormattingConv(r, false);
                        }
                        break;
                }
                // guildteam overrides everything above: the board shows the team label over the
                // guild's name instead of the character, with no type line.
                if (guildteam)
                {
                    nameBoardprm.Aka_Guild = GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TEAM);
                    nameBoardprm.Name = GetString_N(ESTRINGTABLE.INPUT,charaparamCut.GUILDID.ToString());
                    nameBoardprm.Type = "";
                }
                nameBoardprm.Icon = guildparamCut.ICON;
                // adjustY is applied only to CUTCHARA boards; every other board type ignores it.
                tmptimeline.transform.localPosition = new Vector3(tmptimeline.transform.localPosition.x, tmptimeline.transform.localPosition.y + adjustY);
                break;
            case ENAMEBOARDTYPE.ENEMY:
                // The enemy must exist in the master, because enemy.ID is read directly. When the
                // enemy has no description text, the title slot falls back to the SYSTEM_GUARDIAN
                // text.
                Enemy enemy = GameManager.Ins.enemyMaster.ENEMYs.Find(c => c.ID == eENEMYID);
                nameBoardprm.Name = GetString_N(ESTRINGTABLE.INPUT, enemy.ID.ToString());
                nameBoardprm.Aka_Guild = GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ENEMY_DESC_.ToString() + eENEMYID.ToString());
                if (nameBoardprm.Aka_Guild == "")
                {
                    nameBoardprm.Aka_Guild = GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_GUARDIAN.ToString());
                }
                nameBoardprm.Type = "";
                nameBoardprm.Icon = GameManager.Ins.systemVariableMaster.SystemImage.ImageNameBoard_Enemy;
                // Enemy and message boards are raised a fixed 160 units above the side position.
                tmptimeline.transform.localPosition = new Vector3(tmptimeline.transform.localPosition.x, tmptimeline.transform.localPosition.y + 160f);
                break;
            case ENAMEBOARDTYPE.MESSAGE:
                // MESSAGE puts msgA in the title slot and msgB in the name slot as given, with no
                // string-table lookup, and shows the rest icon.
                nameBoardprm.Aka_Guild = msgA;
                nameBoardprm.Name = msgB;
                nameBoardprm.Type = "";
                nameBoardprm.Icon = GameManager.Ins.systemVariableMaster.SystemImage.ImageNameBoard_Rest;
                tmptimeline.transform.localPosition = new Vector3(tmptimeline.transform.localPosition.x, tmptimeline.transform.localPosition.y + 160f);
                break;
        }
        // eNAMEBOARD is copied in last, and Set gets the parameters only after every slot has been
        // filled.
        nameBoardprm.eNAMEBOARD = eNAMEBOARD;
        tmptimeline.GetComponent<NameBoardManager>().Set(nameBoardprm);

    }


    public void AwayNameBoard()
    {
        // Destroys every tracked board immediately, skipping entries Unity has already destroyed,
        // and then starts an empty list. Under C# overload rules a call with no arguments picks
        // this overload rather than the fading one.
        Debug.Log("=> Call AwayNameBoard");
        _nameBoards.ForEach(nb =>
        {
            if (nb != null)
            {
                Destroy(nb);
            }
        });
        _nameBoards.Clear();
        _nameBoards = new List<GameObject>();

    }

    public void AwayNameBoard(float fadeduration = 0.25f)
    {
        Debug.Log($"=> Call AwayNameBoard {fadeduration}");
        // Starts each board's SelfDestruct coroutine on this manager with fadeduration and drops
        // all boards from tracking at once. A following SetNameBoard therefore leaves them to
        // finish on their own. There is no null check here, so each tracked board must still
        // exist.
        _nameBoards.ForEach(nb =>
        {
            StartCoroutine(nb.GetComponent<NameBoardManager>().SelfDestruct(fadeduration));
        });
        _nameBoards = new List<GameObject>();

    }

    public void CutinText( SYS.ECUTINTEXTTIMING eCUTINTEXTTIMING)
    {

        // Takes the first cut-in entry set up for this timing; when there is none, nothing is
        // spawned. The stored text goes to SetStart as it is, with no string-table lookup, and the
        // instance is not kept in cutinobj.
        var tmpprmcut = GameManager.Ins.systemVariableMaster.SystemPrm.CutinPrms.Find(c => c.eCUTINTEXTTIMING == eCUTINTEXTTIMING);

        if (tmpprmcut == null)
        {
            return;
        }
        var cutInObj = Instantiate(GameManager.Ins.systemVariableMaster.generalPrefab.CutinText);
        cutInObj.transform.SetParent(GameManager.Ins.GetSubCanvas().transform);
        cutInObj.transform.localPosition = Vector3.zero;
        cutInObj.GetComponent<CutInTextManager>().SetStart(tmpprmcut.cutInText);

    }

    //イベントスキル
    public bool CheckEventSkill(CharaData charaData)
    {
        bool flg = false;
        int count = 0;
        foreach (EABILITID aid in charaData.PlayerData.currentLacryma.AbilityIds)
        {
            // True if at least one equipped ability is flagged EVENT_SKILL. As above, a missing
            // ability ID is skipped.
            if (GameManager.Ins.abilityMaster.ABILITIES.Find(a => a.ID == aid)?.EVENT_SKILL == true)
            {
                count++;
            }

        }
        if (count > 0) { flg = true; }

        return flg;


    }

    //コブラスキル
    public bool CheckPoisonSkill(CharaData charaData)
    {
        bool flg = false;
        int count = 0;

        foreach (EABILITID aid in charaData.PlayerData.currentLacryma.AbilityIds)
        {
            // Checks only the IDs themselves, with no master lookup; the result is true when
            // AB_MAGE_Cobra is among them.
            switch (aid)
            {
                case EABILITID.AB_MAGE_Cobra:
                    count++;
                    break;
            }
        }

        if (count > 0) { flg = true; }

        return flg;
    }

    //デッキボーサーチ
    public bool CheckDeckBonus(CharaData charadata)
    {
        bool flg = false;
        // Returns true if the deck meets any of the character's deck-bonus thresholds. With
        // thresholds 20 and 30 and 25 cards in MagicList, 20 <= 25 makes it true. The character
        // must be in the master, because its DECKBONUSs list is read from the Find result.
        foreach (DeckBosnuTable db in GameManager.Ins.charaMaster.Charas.Find(c => c.ID == charadata.PlayerData.eCHARAID).DECKBONUSs)
        {
            if (db.CardCount <= charadata.PlayerData.currentLacryma.MagicList.Count)
            {
                flg = true;
            }
        }
        return flg;
    }
    //ダンジョンリロードHPコスト計算
    public int GetReloadHPCost(CharaData charaData)
    {
        // Computes the HP a dungeon reload costs. ReloadHpCost is the starting multiplier; each
        // met RELOAD deck bonus and each RELOAD_DOWN buff subtracts from it, and the total is
        // multiplied by Hp and rounded. For example, a base of 0.2 minus a 0.05 bonus and a 0.05
        // buff leaves 0.1, and Hp 230 gives 23.
        float cost = GameManager.Ins.systemVariableMaster.SystemPrm.ReloadHpCost;
        //デッキボーナス
        foreach (DeckBosnuTable db in GameManager.Ins.charaMaster.Charas.Find(c => c.ID == charaData.PlayerData.eCHARAID).DECKBONUSs)
        {
            // Each met threshold applies its own bonus, so several met entries stack. Each bonus
            // ID must exist in deckBonusMaster.
            if (db.CardCount <= charaData.PlayerData.currentLacryma.MagicList.Count)
            {
                DeckBonus id = GameManager.Ins.deckBonusMaster.DBs.Find(de => de.ID == db.eDECKBONUSID);
                switch (id.TYPE)
                {
                    case DECK.EDECKBONUSTYPE.RELOAD: cost -= id.VALUE; break;
                }
            }
        }
        //バフデバフ
        if (charaData.BuffDEBuffs.Count > 0)
        {
            foreach (var buffdebuff in charaData.BuffDEBuffs)
            {
                // A RELOAD_ZERO buff ends the method with 0 at once, whatever entries remain;
                // other buff types leave the cost unchanged. Each buff ID must exist in the
                // master.
                BuffDebuff targetbd = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(bd => bd.ID == buffdebuff.ID);
                switch (targetbd.vALUTYPE)
                {
                    case EVALUTYPE_BUFFDEBUFF.RELOAD_ZERO: return 0;
                    case EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN: cost -= buffdebuff.Value; break;
                }
            }
        }

        // A multiplier pushed below 0 is clamped to a cost of 0 rather than becoming a negative HP
        // cost.
        if (cost < 0) { return 0; }

        return Mathf.RoundToInt(charaData.Hp * cost);
    }

    //ダンジョンリロードHPコスト計算　リロードコストを渡す
    public int GetBurstCost(CharaData charaData, float cost)
    {
        //デッキボーナス
        foreach (DeckBosnuTable db in GameManager.Ins.charaMaster.Charas.Find(c => c.ID == charaData.PlayerData.eCHARAID).DECKBONUSs)
        {
            // Applies the same steps as GetReloadHPCost, but starts from the caller's cost instead
            // of ReloadHpCost. For example, cost 0.3 with one 0.1 RELOAD bonus and no buffs leaves
            // 0.2, and Hp 150 yields 30.
            if (db.CardCount <= charaData.PlayerData.currentLacryma.MagicList.Count)
            {
                DeckBonus id = GameManager.Ins.deckBonusMaster.DBs.Find(de => de.ID == db.eDECKBONUSID);
                switch (id.TYPE)
                {
                    // Here a RELOAD deck bonus is subtracted from the passed-in cost, as in
                    // GetReloadHPCost, so the same master entry is an offset in both methods.
                    case DECK.EDECKBONUSTYPE.RELOAD: cost -= id.VALUE; break;
                }
            }
        }
        //バフデバフ
        if (charaData.BuffDEBuffs.Count > 0)
        {
            foreach (var buffdebuff in charaData.BuffDEBuffs)
            {
                BuffDebuff targetbd = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(bd => bd.ID == buffdebuff.ID);
                switch (targetbd.vALUTYPE)
                {
                    // RELOAD_ZERO returns 0 here as well, whatever cost was passed in.
                    case EVALUTYPE_BUFFDEBUFF.RELOAD_ZERO: return 0;
                    case EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN: cost -= buffdebuff.Value; break;
                }
            }
        }
        // Here too a negative multiplier yields 0 rather than a negative cost.
        if (cost < 0) { return 0; }

        return Mathf.RoundToInt(charaData.Hp * cost);
    }
}
