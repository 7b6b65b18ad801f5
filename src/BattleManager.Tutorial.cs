/*
 * Runs the scripted battle tutorial and the help and tutorial popups of the battle manager. Each
 * Tutorial_* setup method narrows input and stores a closure, either in a hook field
 * (_tutorialAction, _tutorialReload, _tutorialOpenNavigate, _tutorialCloseNavigate) or on a target
 * or icon component. When invoked, that closure runs a matching end method, which locks or
 * restores UI state, runs the caller's continuation and clears the hook. CheckTutorial and the
 * CheckTutorial_* methods register tutorial IDs and open one through OpenTutorial, whose end event
 * calls CloseTutorial. OpenHelp and CloseHelp pair up the same way, saving and restoring the
 * selected UI object.
 */
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using AUDIO;
using CALBETEC.UI;
using NAVI;
using GIMMICK;
using AM;
using CHAR;
using COMDATA;
using CUT;
using ENEMY;
using MAGIC;
using QUEST;
using TE;
using TUT;


/// <summary>
/// バトル管理
/// </summary>
public partial class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    #region BKカット用リスト

    // 変数 ====================

    /// <summary>
    /// バトル使用のUIオブジェクト
    /// Status
    /// </summary>
    private List<GameObject> _bDUIStatusPrefabs = new List<GameObject>();

    /// <summary>
    /// バトル使用のUIオブジェクト
    /// Status
    /// </summary>
    [Obsolete("廃止予定")]
    public List<GameObject> BUiEnmeyStatusPrefabs { get; set; } = new List<GameObject>();

    /// <summary>
    /// バトル使用のUIオブジェクト
    /// Status
    /// </summary>
    public List<GameObject> BCHARs { get; set; } = new List<GameObject>();

    /// <summary>
    /// バトル使用のキャラクタオブジェクト
    /// Status
    /// </summary>
    public List<GameObject> BCHARENEMYs { get; set; } = new List<GameObject>();

    /// <summary>
    /// 足元の影
    /// </summary>
    private List<GameObject> B_SHADOWs = new List<GameObject>();

    /// <summary>
    /// バトル参加キャラの順番
    /// </summary>
    public List<TARGETLIST> LivePartySEQs = new List<TARGETLIST>();

    /// <summary>
    /// バトル参加キャラの順番
    /// </summary>
    public List<TARGETLIST> LiveEnemySEQs = new List<TARGETLIST>();

    /// <summary>
    /// 行動予約リスト
    /// </summary>
    private List<GameObject> _actionList = new List<GameObject>();

    /// <summary>
    /// 行動予約内容
    /// </summary>
    private List<GameObject> _actionMessages = new List<GameObject>();
    
    /// <summary>
    /// 発動キャラID
    /// </summary>
    private int[] CharaDeckSeq = new int[3];

    /// <summary>
    /// BKカットのデータリスト
    /// </summary>
    private List<ObjList> _bGOBJLISTs = new List<ObjList>();

    /// <summary>
    /// BKカットのデータリスト
    /// </summary>
    private List<ObjList> _bGShadowLISTs = new List<ObjList>();

    /// <summary>
    /// 向き0
    /// </summary>
    private readonly Quaternion _quaternion_zero = new Quaternion(0f, 0f, 0f, 0f);

    /// <summary>
    /// 向きY反転
    /// </summary>
    private readonly Quaternion _quaternion_X_reversal = new Quaternion(0f, 180f, 0f, 0f);

    #endregion


    #region スクロール変数

    /// <summary>
    /// スクロール開始マーカー
    /// </summary>
    private Vector3 _scrollstartMarker = new Vector3(0f, 0f);

    /// <summary>
    /// スクロール移動量
    /// </summary>
    private readonly float _scrollMoveLength = 2000f;

    #endregion


    /// <summary>
    /// アシスト魔法
    /// </summary>
    private class AssistMagic
    {
        public int SEQ;
        public MAGIC.Magic magic;
    }


    /// <summary>
    /// ヘルプ用ショートカット設定
    /// </summary>
    public void CreateHelpShortCut()
    {
        // The help shortcut is registered only outside the tutorial. During the tutorial nothing
        // is placed here, so help cannot be reached through this shortcut; otherwise the
        // registered callback opens help through OpenHelp.
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial() == false)
        {
            GameObject help = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.HELP);
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                help,
                ESHORTCUTLAYOUT.TOP_L,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                    ESTRINGTABLE.INPUT,
                    ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_HELP.ToString()),
                replaceflg: false,
                blockRaycast: false,
                name: "",
                hold: false,
                show: false,
                holdblink: false,
                1f,
                () => { OpenHelp(); });
        }
    }

    /// <summary>
    /// Holds UniRx subscriptions so they can be disposed as one group.
    /// </summary>
    private CompositeDisposable _disposables = new CompositeDisposable();

    /// <summary>
    /// サブ用のキャンバスの操作による不具合防止
    /// </summary>
    public void SubScreenInitialize(bool flg)
    {
        // Passing true disables the sub canvas and remembers the selected object; passing false
        // re-enables the canvas and reselects that object. Calls are meant to come in true/false
        // pairs, and the saved object is never cleared, so a second false call reselects the same
        // object again.
        if (flg == true)
        {
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
            SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas().GetComponent<CanvasGroup>().interactable = false;
            _prevSelectedObj = EventSystem.current.currentSelectedGameObject; //Cancel時に選択を復帰
        }
        else
        {
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
            SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas().GetComponent<CanvasGroup>().interactable = true;
            if (_prevSelectedObj != null)
            {
                // The saved object must carry a Button component; otherwise GetComponent returns
                // null and Select throws.
                _prevSelectedObj.GetComponent<Button>().Select();
            }
        }
    }



    private List<TE.TerrainEffectData> _terrainEffects = new List<TE.TerrainEffectData>();
    
    #region Tutorial関連

    /// <summary>
    /// チュートリアル用に操作を制限
    /// </summary>
    public void TutorialAccessControl()
    {
        // Clears every shortcut and disables all battle commands, so a following tutorial step can
        // re-enable only the input it needs.
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        this._bUiBattleCommand.GetComponent<BUICommandManager>().TutorialEnableAllCommand(false);
    }
    
    /// <summary>
    /// チュートリアル用のカードセレクター
    /// 完了時にENDを完了時に指定
    /// </summary>
    public void Tutorial_Battle_CardSelect(Action action, COMDATA.COMMANDID cOMMANDID)
    {
        // Opens all screen input, then tells BUICommandManager that cOMMANDID is the one tutorial
        // command, with action as its completion callback.
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_All(true);
        this._bUiBattleCommand.GetComponent<BUICommandManager>().SetTutorialCommand(cOMMANDID, action);
    }

    /// <summary>
    /// チュートリアル用のアクション実行
    /// </summary>
    public void Tutorial_Battle_Action(Action preaction, Action action)
    {
        // preaction goes straight to the command manager. action is not run here: it is wrapped
        // into _tutorialAction and runs, through Battle_BattaleEnd, only when that field is
        // invoked.
        this._bUiBattleCommand.GetComponent<BUICommandManager>().SetTutorialAction(preaction);
        _tutorialAction = () => { this.Battle_BattaleEnd(action); };
    }

    public void Battle_BattaleEnd(Action action)
    {
        // Locks input again before the continuation runs: shortcuts are cleared, the option button
        // is forced off and all commands are disabled.
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);
        this._bUiBattleCommand.GetComponent<BUICommandManager>().TutorialEnableAllCommand(false);
        action();
        // The field is cleared only after action returns, so a new hook that action stores in
        // _tutorialAction during the call is cleared as well.
        _tutorialAction = null;
    }

    /// <summary>
    /// チュートリアル用のアクション実行
    /// </summary>
    public void Tutorial_Battle_Reload(Action preaction, Action action)
    {
        // Same pattern as Tutorial_Battle_Action, but it goes through the reload hook of the
        // command manager and the _tutorialReload field.
        this._bUiBattleCommand.GetComponent<BUICommandManager>().SetTutorialReload(preaction);
        _tutorialReload = () => { this.Battle_BattaleReloadEnd(action); };
    }

    public void Battle_BattaleReloadEnd(Action action)
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);
        this._bUiBattleCommand.GetComponent<BUICommandManager>().TutorialEnableAllCommand(false);
        action();

        // As in Battle_BattaleEnd, the field is cleared after the continuation, so a reload hook
        // installed by action does not survive.
        _tutorialReload = null;
    }

    public void ShowReload()
    {
        _hiddenReloadFlg = false;
    }
    
    public void Tutorial_Battle_Navi_A(Action action)
    {
        // Only the navigate-open shortcut remains. It sits on the open-navigate button and calls
        // OpenBDUINavigate(null).
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject(), ESHORTCUTLAYOUT.TOP_L,
            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_DETAIL.ToString()), 
            replaceflg:false, blockRaycast:false, 
            name: "", hold:false, show:false, holdblink:false, 1f, () => { this.OpenBDUINavigate(null); });

        // Variant A's end step also calls RemoveNaviGate(1) on BDUINavigateManager; variant B's
        // end step does not.
        _tutorialOpenNavigate = () => { this.Battale_Navi_End_A(action); };
    }

    private void Battale_Navi_End_A(Action action)
    {
        DebugLog.Log("==> Call Battle_BattaleEnd_Navi_A", DebugLog.LogColors.Teal); 
        // The continuation runs before RemoveNaviGate(1) is called and before the hook is cleared.
        action();
        SingletonMonoBehaviour<BDUINavigateManager>.Ins.RemoveNaviGate(1);
        _tutorialOpenNavigate = null;
    }

    public void Tutorial_Battle_Navi_B(Action action)
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_bDUINavigate.GetComponent<BDUINavigateManager>().GetOpenNaviButtonObject(), ESHORTCUTLAYOUT.TOP_L,
            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_DETAIL.ToString()), 
            replaceflg:false, blockRaycast:false, 
            name: "", hold:false, show:false, holdblink:false, 1f, () => { this.OpenBDUINavigate(null); });

        _tutorialOpenNavigate = () => { this.Battale_Navi_End_B(action); };
    }

    private void Battale_Navi_End_B(Action action)
    {
        DebugLog.Log("==> Call Battle_BattaleEnd_Navi_B", DebugLog.LogColors.Teal); 
        action();
        _tutorialOpenNavigate = null;
    }

    public void Tutorial_Battale_Select(Action action)
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

        List<GameObject> buffDebuffObjects = null;

        
        
        // Builds the shortcut for selecting inside the navigate view, then looks for a party
        // buff/debuff icon to hook.
        _bDUINavigate.GetComponent<BDUINavigateManager>().CreateSelectNavigateShortCut();
        foreach (GameObject obj in BCHARs)
        {
            // The last character in BCHARs whose status panel returns a non-null list wins. If
            // none does, the list stays null and the [0] access below throws; an empty list throws
            // there too.
            BattleActionManager bam = obj.GetComponent<BattleActionManager>();
            if (bam.BCUIStatus.GetComponent<BDUIStatusManager>().GetBuffDebuffObjects() != null)
            {
                buffDebuffObjects = bam.BCUIStatus.GetComponent<BDUIStatusManager>().GetBuffDebuffObjects();
            }
        }
        
        // The hook lives on the first icon's BuffDebuffIconManager, not in a BattleManager field,
        // so Tutorial_Battale_Select_A has to find that icon again to clear it.
        buffDebuffObjects[0].GetComponent<BuffDebuffIconManager>().TutorialAction = () => { this.Tutorial_Battale_Select_A(action); };
    }

    private void Tutorial_Battale_Select_A(Action action)
    {
        DebugLog.Log("==> Call Battle_BattaleEnd_Navi_Close", DebugLog.LogColors.Teal); 
        
        List<GameObject> buffDebuffObjects = null;
        // Repeats the search of Tutorial_Battale_Select. If BCHARs or their lists changed in
        // between, a different icon may be cleared than the one that was hooked.
        foreach (GameObject obj in BCHARs)
        {
            BattleActionManager bam = obj.GetComponent<BattleActionManager>();
            if (bam.BCUIStatus.GetComponent<BDUIStatusManager>().GetBuffDebuffObjects() != null)
            {
                buffDebuffObjects = bam.BCUIStatus.GetComponent<BDUIStatusManager>().GetBuffDebuffObjects();
            }
        }
        
        buffDebuffObjects[0].GetComponent<BuffDebuffIconManager>().TutorialAction = null;
        // Once the icon is used, navigation is stopped and every enemy status panel stops taking
        // raycasts and interaction before the continuation runs.
        SingletonMonoBehaviour<BDUINavigateManager>.Ins.TutorialStopNaviGate(true);
        foreach (EnemyDataGroup enemy in TempBattleData.EnemyDatas)
        {
            if (enemy.B_STATUS != null)
            {
                GetCanvasGroup(enemy.B_STATUS).blocksRaycasts =false;
                GetCanvasGroup(enemy.B_STATUS).interactable =false;
            }
        }
        action();
    }
    public void Tutorial_Battale_Select_Enemy(Action action)
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

        List<GameObject> buffDebuffObjects = null;

        _bDUINavigate.GetComponent<BDUINavigateManager>().CreateSelectNavigateShortCut();
        // Picks the last enemy whose DeathFlg is false. B_STATUS is read here without a check, so
        // it must be set for every living enemy.
        foreach (var enemy in TempBattleData.EnemyDatas)
        {
            if (enemy.charaData.DeathFlg == false)
            {
                buffDebuffObjects = enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>()
                    .GetBuffDebuffObjects();
            }
        }
        
        // Same hook as the party variant, placed on the first icon of that enemy's status panel.
        buffDebuffObjects[0].GetComponent<BuffDebuffIconManager>().TutorialAction = () => { this.Tutorial_Battale_Select_B(action); };
    }
    
    private void Tutorial_Battale_Select_B(Action action)
    {
        DebugLog.Log("==> Call Battle_BattaleEnd_Navi_Close", DebugLog.LogColors.Teal); 
        
        List<GameObject> buffDebuffObjects = null;
        // Recomputes the same living enemy so that its icon hook can be cleared.
        foreach (var enemy in TempBattleData.EnemyDatas)
        {
            if (enemy.charaData.DeathFlg == false)
            {
                buffDebuffObjects = enemy.B_STATUS.GetComponent<BUIEnemyStatusPanelManager>()
                    .GetBuffDebuffObjects();
            }
        }
        
        
        buffDebuffObjects[0].GetComponent<BuffDebuffIconManager>().TutorialAction = null;
        SingletonMonoBehaviour<BDUINavigateManager>.Ins.TutorialStopNaviGate(true);
        foreach (EnemyDataGroup enemy in TempBattleData.EnemyDatas)
        {
            if (enemy.B_STATUS != null)
            {
                GetCanvasGroup(enemy.B_STATUS).blocksRaycasts =false;
                GetCanvasGroup(enemy.B_STATUS).interactable =false;
            }
        }
        action();
        
    }
    public void Tutorial_Battale_Navi_Close_Only(Action action)
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

        // Builds only the close-only shortcut. Tutorial_Battale_Navi_Close differs only in calling
        // CreateCloseNavigateShortCut, and both route to Battle_BattaleEnd_Navi_Close_A.
        _bDUINavigate.GetComponent<BDUINavigateManager>().CreateCloseOnlyNavigateShortCut();

        _tutorialCloseNavigate = () => { this.Battle_BattaleEnd_Navi_Close_A(action); };
    }
    public void Tutorial_Battale_Navi_Close(Action action)
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

        _bDUINavigate.GetComponent<BDUINavigateManager>().CreateCloseNavigateShortCut();

        _tutorialCloseNavigate = () => { this.Battle_BattaleEnd_Navi_Close_A(action); };
    }

    private void Battle_BattaleEnd_Navi_Close_A(Action action)
    {
        DebugLog.Log("==> Call Battle_BattaleEnd_Navi_Close", DebugLog.LogColors.Teal); 
        SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);
        this._bUiBattleCommand.GetComponent<BUICommandManager>().TutorialEnableAllCommand(false);
        // Here the hook is cleared before action runs, so action may install the next close step
        // in _tutorialCloseNavigate and that step stays in place.
        _tutorialCloseNavigate = null;
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        action();
    }

    public void Tutorial_Enemy_Select(Action action)
    {
        // Opens main and sub screen input, installs a select-enemy shortcut on the dummy button,
        // and lets enemy characters and the left and right arrows receive input.
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(true);
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_dummyButtonEnemySelect, ESHORTCUTLAYOUT.TOP_L,
            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SELECTENEMY.ToString()), 
            replaceflg:false, blockRaycast:false, 
            name: "", hold:false, show:false, holdblink:false, 1f, () => { SelectEnemyTarget(true);});
        
        foreach (EnemyDataGroup enemy in TempBattleData.EnemyDatas)
        {
            GetCanvasGroup(enemy.BCHARENEMY).blocksRaycasts = true;
        }
        GetCanvasGroup(_buttonEnemySelectLeft).interactable = true;
        GetCanvasGroup(_buttonEnemySelectRight).interactable = true;
        // Hard-coded to the second entry of EnemyDatas, so this step needs at least two enemies.
        // Only that target carries the tutorial callback.
        TempBattleData.EnemyDatas[1].BCHARENEMY.GetComponent<BattleTargetManager>().SetTutorialAction(() => {this.Tutorial_Enemy_Select_A(action);});
    }

    private void Tutorial_Enemy_Select_A(Action action)
    {
        DebugLog.Log("==> Call "+nameof(Tutorial_Enemy_Select_A), DebugLog.LogColors.Teal); 
        // Undoes each change of Tutorial_Enemy_Select in turn (screen control, arrows, enemy
        // raycasts, then the target callback) before the continuation.
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(false);
        GetCanvasGroup(_buttonEnemySelectLeft).interactable = false;
        GetCanvasGroup(_buttonEnemySelectRight).interactable = false;
        foreach (EnemyDataGroup enemy in TempBattleData.EnemyDatas)
        {
            GetCanvasGroup(enemy.BCHARENEMY).blocksRaycasts = false;
        }
        
        TempBattleData.EnemyDatas[1].BCHARENEMY.GetComponent<BattleTargetManager>().SetTutorialAction(null);


        action();
    }

    public void Tutorial_Battle_TurnEnd(Action preaction, Action action)
    {
        // Hides the item panel, restores the normal battle shortcuts and enables all commands.
        // preaction goes to the command manager, and _tutorialAction is set to the turn-end step.
        this._bDUiItem.SetActive(false);
        this.BattleShortCut();
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(true);
        this._bUiBattleCommand.GetComponent<BUICommandManager>().SetTutorialAction(preaction);
        
        this._bUiBattleCommand.GetComponent<BUICommandManager>().TutorialEnableAllCommand(true);
        _tutorialAction = () => { this.Tutorial_Battle_TurnEnd_A(action); };
    }

    private void Tutorial_Battle_TurnEnd_A(Action action)
    {
        this._bDUiItem.SetActive(false);
        this._bUiBattleCommand.GetComponent<BUICommandManager>().TutorialEnableAllCommand(false);
        // Unlike the other end steps, this one disables the commands but re-enables enemy raycasts
        // and the selection arrows, leaving enemy selection open for the next step.
        foreach (EnemyDataGroup enemy in TempBattleData.EnemyDatas)
        {
            GetCanvasGroup(enemy.BCHARENEMY).blocksRaycasts = true;
        }
        GetCanvasGroup(_buttonEnemySelectLeft).interactable = true;
        GetCanvasGroup(_buttonEnemySelectRight).interactable = true;
        // Cleared before action runs, so a _tutorialAction installed by action remains in place.
        _tutorialAction = null;
        action();
    }

    public void Battle_Magic_Descripton(Action action, COMDATA.COMMANDID cOMMANDID)
    {
        // Hold variant of the command hook: cOMMANDID and action are handed to
        // SetTutorialCommandHold instead of SetTutorialCommand.
        this._bUiBattleCommand.GetComponent<BUICommandManager>().SetTutorialCommandHold(cOMMANDID, action);
    }

    /// <summary>
    /// チュートリアル用に初期化
    /// </summary>
    public void Tutorial_FreeBattle()
    {
        // Lifts the tutorial restrictions in turn: option button off, menu shown, shortcuts
        // restored, enemy panels and arrows usable, navigation resumed and screen input opened.
        SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(false);

        //チュートリアルメニュー解放
        _hiddenMenuFlg = false;

        //バトルショートカット
        BattleShortCut();

        //エネミー選択オン
        foreach (EnemyDataGroup enemy in TempBattleData.EnemyDatas)
        {
            // Enemies without a status panel are skipped.
            if (enemy.B_STATUS != null)
            {
                GetCanvasGroup(enemy.B_STATUS).blocksRaycasts = true;
                GetCanvasGroup(enemy.B_STATUS).interactable = true;
            }
        }

        GetCanvasGroup(_buttonEnemySelectLeft).interactable = true;
        GetCanvasGroup(_buttonEnemySelectRight).interactable = true;

        //Navi解放
        SingletonMonoBehaviour<BDUINavigateManager>.Ins.TutorialStopNaviGate(false);

        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(true);

        //デッキシャッフル処理
        CharaData tmpData = _saveData.GetMainCharaData();
        // TmpDeck gets a new list holding the current lacryma's magic slots, so adding or removing
        // entries in TmpDeck leaves MagicList unchanged. CurrentDeck is then built by DeckShuffle
        // from tmpData, with false passed.
        tmpData.PlayerData.TmpDeck = new List<MAGIC.MagicSlotData>(tmpData.PlayerData.currentLacryma.MagicList);
        tmpData.PlayerData.CurrentDeck = DeckShuffle(tmpData, false);

        //コマンドオン
        var cmdmanger = _bUiBattleCommand.GetComponent<BUICommandManager>();
        // Commands are enabled last, once the deck has been rebuilt.
        cmdmanger.TutorialEnableAllCommand(true);
    }

#endregion

   




    #region TUT用



    public void CustomIndicatorOff()
    {
        // Returns without doing anything when there is no command UI.
        if(_bUiBattleCommand == null){return;}
        var bui = this._bUiBattleCommand.GetComponent<BUICommandManager>();
        bui.TutorialEnableAllCommandCustomIndicator(false);
    }

    public IEnumerator CustomIndicatorOn()
    {
        yield return new WaitForSeconds(0.5f);
        // The check comes after the 0.5 second wait, so a command UI removed during the delay is
        // not touched. Unity's equality treats a destroyed object as null.
        if(_bUiBattleCommand == null){yield break;}
        var bui = this._bUiBattleCommand.GetComponent<BUICommandManager>();
        bui.TutorialEnableAllCommandCustomIndicator(true);
    }
    
    public bool IsCommand()
    {
        // Reports only whether the command UI reference is set. A destroyed Unity object compares
        // equal to null, so it gives false as well.
        if(_bUiBattleCommand == null){return false;}

        return true;
    }

    #endregion


    #region チュートリアル用

    /// <summary>
    /// チュートリアルを確認
    /// </summary>
    private void CheckTutorial()
    {
        // Solo quests queue TR_BATTLE_001, 002, 003, 005 and 006; other quest types queue
        // TR_BATTLE_007 and 008. Each branch stops if its first ID is already got, and opens
        // nothing while eCUTID is anything other than NONE. Only the first ID of the batch is
        // opened here.
        List<TUTORIALID> tutorials = new List<TUTORIALID>();

        //ソロチュートリアル
        if (_quest.eQUESTTYPE == EQUESTTYPE.SOLO)
        {
            //初回チュートリアル済みなら開かない
            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUTORIALID.TR_BATTLE_001) == true)
            {
                return;
            }

            //ソロチュートリアルを開く
            if (_battleManager_In.eCUTID == ECUTID.NONE)
            {
                tutorials.Add(TUTORIALID.TR_BATTLE_001);
                tutorials.Add(TUTORIALID.TR_BATTLE_002);
                tutorials.Add(TUTORIALID.TR_BATTLE_003);
                tutorials.Add(TUTORIALID.TR_BATTLE_005);
                tutorials.Add(TUTORIALID.TR_BATTLE_006);
                SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(tutorials);
                OpenTutorial(TUTORIALID.TR_BATTLE_001);
            }
        }

        else //クエストチュートリアル
        {
            //クエストチュートリアル済みなら開かない
            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUTORIALID.TR_BATTLE_007) == true)
            {
                return;
            }

            //クエストチュートリアルを開く
            if (_battleManager_In.eCUTID == ECUTID.NONE)
            {
                tutorials.Add(TUTORIALID.TR_BATTLE_007);
                tutorials.Add(TUTORIALID.TR_BATTLE_008);
                SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(tutorials);
                OpenTutorial(TUTORIALID.TR_BATTLE_007);
            }
        }
    }

    /// <summary>
    /// コンボ時に開く
    /// </summary>
    public void CheckTutorial_Chain()
    {
        //既に見ていたら開かない
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUTORIALID.TR_BATTLE_002) == true)
        {
            return;
        }

        // Registers and opens only TR_BATTLE_002. CheckTutorial_Boss and CheckTutorial_Terrain
        // follow the same shape with their own IDs.
        List<TUTORIALID> tutorials = new List<TUTORIALID>();
        tutorials.Add(TUTORIALID.TR_BATTLE_002);
        SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(tutorials);
        OpenTutorial(TUTORIALID.TR_BATTLE_002);
    }

    /// <summary>
    /// 敵全員の場合は開く
    /// </summary>
    public void CheckTutorial_Boss()
    {
        //既に見ていたら開かない
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUTORIALID.TR_BATTLE_004) == true)
        {
            return;
        }

        List<TUTORIALID> tutorials = new List<TUTORIALID>();
        tutorials.Add(TUTORIALID.TR_BATTLE_004);
        SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(tutorials);
        OpenTutorial(TUTORIALID.TR_BATTLE_004);
    }

    /// <summary>
    /// 場面地形出現時に開く
    /// </summary>
    public bool CheckTutorial_Terrain()
    {
        //既に見ていたら開かない
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUTORIALID.TR_DUNGEON_012) == true)
        {
            // false means nothing was opened because the ID was already got. true means the ID was
            // registered and OpenTutorial was called, even though OpenTutorial returns early in
            // navigate mode.
            return false;
        }

        List<TUTORIALID> tutorials = new List<TUTORIALID>();
        tutorials.Add((TUTORIALID.TR_DUNGEON_012));
        SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(tutorials);
        OpenTutorial(TUTORIALID.TR_DUNGEON_012);

        return true;
    }

    /// <summary>
    /// チュートリアルを開く
    /// </summary>
    private void OpenTutorial(TUTORIALID tUTORIALID)
    {
        Debug.Log($"=> Call OpenTutorial {tUTORIALID}");

        // In navigate mode nothing is shown. The CheckTutorial methods call AddTutorial before
        // this point, so the ID stays registered without being displayed.
        if (OpenNavigateMode)
        {
            return;
        }

        //SE
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);

        //カードを消す
        DelCommandPrefab();

        //選択を消す
        CleanOnSelectEnemyTarget();

        //ポインター消す
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();

        //バトル用のキャラクターを非表示に
        BattleScreenControl(false);

        //キャラステータスを非表示
        this._bDUiItem.SetActive(false);
        this._bDUiCharaStatus.SetActive(false);

        /// 初回ヘルプ終了時のイベント
        UnityEvent _TutorialEndEvent = new UnityEvent();
        // UnityEvent runs its listeners in the order they were added, so CloseTutorial restores
        // the battle UI before the terrain text pops.
        _TutorialEndEvent.AddListener(() => { CloseTutorial(); });

        // Evaluated when the tutorial opens, not when it closes. The terrain popup is attached
        // only if TR_DUNGEON_012 counts as got at that moment.
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUTORIALID.TR_DUNGEON_012))
        {
            _TutorialEndEvent.AddListener(() =>
            {
                // Both keys append the ToString text of E_TERRAIN_ID to a prefix name. The name
                // uses SYSTEM_TERRAIN_NAME_ and the description uses SYSTEM_TERRAIN_DESC_, each
                // followed by the same suffix.
                SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickTextPop(
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                        ESTRINGTABLE.INPUT,
                        ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TERRAIN_NAME_.ToString() +
                        _battleManager_In.E_TERRAIN_ID.ToString()),
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                        ESTRINGTABLE.INPUT,
                        ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TERRAIN_DESC_.ToString() +
                        _battleManager_In.E_TERRAIN_ID.ToString()));
            });
        }

        //ヘルプを開く
        SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, _TutorialEndEvent);
    }

    /// <summary>
    /// チュートリアルを閉じる
    /// </summary>
    private void CloseTutorial()
    {
        //SE
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE);

        // Restores what OpenTutorial hid: shortcuts, status panels, enemy target selection, enemy
        // navigation, commands and pointer, then removes the description board.
        BattleShortCut();

        //キャラステータス復帰
        this._bDUiItem.SetActive(true);
        this._bDUiCharaStatus.SetActive(true);

        //選択を復元
        OnSelectEnemyTarget();

        EnemyButtonNavi();

        UpdateCommand(false, true, false);

        //ポインター復元
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();

        //説明欄を消す
        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();

        //現在の敵番目を取得し選択状態にする
        if (TempBattleData.CTEnemySEQ >= 0 && TempBattleData.CTEnemySEQ < BCHARENEMYs.Count)
        {
            GetObjButton(BCHARENEMYs[TempBattleData.CTEnemySEQ]).Select();
        }
        else
        {
            GetObjButton(BCHARENEMYs[0]).Select();
        }
    }
    
    public void OpenHelp()
    {
        // Kept in a separate field from _prevSelectedObj, so a selection saved by
        // SubScreenInitialize and one saved by help do not overwrite each other.
        _tutrialUI_prevSelectedObj = EventSystem.current.currentSelectedGameObject; //Cancel時に選択を復帰

        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.TUTORIAL);
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        DelCommandPrefab();

        var param = new TutorialManager_in();

        var Event = new UnityEvent();

        param.EndEvent = new UnityEvent();
        Event.AddListener(() => { this.CloseHelp(); });
        _bDUiCharaStatus.SetActive(false);

        // EndEvent ends up as Event, whose only listener calls CloseHelp when the tutorial screen
        // finishes.
        param.EndEvent = Event;

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN, true);
        SingletonMonoBehaviour<GameManager>.Ins.OpenTutorialScreen(param);
    }

    public void CloseHelp()
    {
        // Reverses OpenHelp: the status panel comes back, dungeon shortcuts and commands are
        // rebuilt, and the selection saved in _tutrialUI_prevSelectedObj is restored.
        _bDUiCharaStatus.SetActive(true);
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(0);

        UpdateCommand(false, true, false);
        EventSystem.current.SetSelectedGameObject(_tutrialUI_prevSelectedObj);
        
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE, true);
    }

    #endregion
}
