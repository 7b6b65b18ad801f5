/*
 * Builds and runs the battle command panel for one party member. It lays hand cards out on four
 * slots (TOP, RIGHT, BOTTOM, LEFT), lets the player toggle them into an ordered selection, and
 * recomputes MP costs, magic-chain combo bonuses, carried special effects, block totals and shown
 * power each time that selection changes. Init, or InitRash for a rush burst, must run first,
 * because they cache the managers, save data and character that every other method reads. Touches
 * go through TouchMagicCommand into SelectMagicCommand or CancelMagic. The action, reload and
 * burst buttons pass the final selection or resource spend to BattleManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using TMPro;
using AM;
using MAGIC;
using CALBETEC.UI;
using AUDIO;
using ABILITY;
using COMDATA;

/// <summary>
/// Singleton panel component; all per-turn state lives in the lists below and is rebuilt from the
/// character's hand when Init runs.
/// </summary>
public class BUICommandManager : SingletonMonoBehaviour<BUICommandManager>
{
    /// <summary>
    /// Prefab instantiated once per hand slot, both for real cards and for the empty-slot reload
    /// placeholders.
    /// </summary>
    [SerializeField] private GameObject MagicIconPrefab = default;
    [SerializeField] public GameObject _imageAction_icon = default;
    /// <summary>
    /// Holds only slots that carry a real card; GetCommand searches this list and dereferences the
    /// match, so it must never be asked for a reload-placeholder slot.
    /// </summary>
    private List<CommandMagic> _uiMagicButton = new List<CommandMagic>();
    [SerializeField] public Sprite Action_Guard_Icon;
    [SerializeField] public Sprite Action_Atack_Icon;
    [SerializeField] public GameObject _textAction = default;
    [SerializeField] private GameObject _uiActionButton = default;
    [SerializeField] private GameObject _imageAction_icon_Guard = default;
    [SerializeField] private GameObject _imageAction_icon_Attack = default;
    [SerializeField] private GameObject _uiActionButton_Change_Guard_FX = default;
    [SerializeField] private GameObject _uiActionButton_Change_Attack_FX = default;
    [SerializeField] private GameObject _uiActionButton_Change_Attack_Focus_FX = default;
    [SerializeField] private GameObject _uiActionButton_Touch_FX = default;
    [SerializeField] private GameObject _uiCancelButton = default;
    /// <summary>
    /// Fill image of the action button's hold indicator; SetButton drives its fillAmount from the
    /// indicator's elapsed stream.
    /// </summary>
    [SerializeField] private Image _progressImage = default;
    [SerializeField] private ButtonIndicatorHoldController _buttonIndicatorAction = default;
    [SerializeField] private ButtonIndicatorController _buttonCharaChange_R = default;
    [SerializeField] private ButtonIndicatorController _buttonCharaChange_L = default;
    [SerializeField] private GameObject _uiDeckIcon = default;
    [SerializeField] private GameObject _uiDeckCount = default;
    [SerializeField] private ButtonIndicatorHoldController _buttonIndicatorReload = default;
    [SerializeField] private GameObject _uiReloadButton = default;
    [SerializeField] private Image _progressReloadImage = default;
    [SerializeField] private TextMeshProUGUI _textReload = default;
    [SerializeField] private TextMeshProUGUI _textReloadCost = default;
    /// <summary>
    /// Settings for the scale-in played by Microinteractions from Awake; with the defaults the
    /// panel grows from zero scale to 3 over 0.25 seconds.
    /// </summary>
    [SerializeField] private Ease _Microinteractions_Ease = Ease.InOutQuart;
    [SerializeField] private Vector3 _Microinteractions_start_size = new Vector3(0, 0, 0);
    [SerializeField] private float _Microinteractions_endsize = 3.0f;
    [SerializeField] private float _Microinteractions_duration = 0.25f;
    [SerializeField] private GameObject _reloadCostHPIcon = default;
    [SerializeField] private GameObject _reloadCostPanel = default;

    /// <summary>
    /// Hold-indicator subscriptions created in SetButton, SetSPCommandButton and
    /// SetBurstSkillButton; OnDestroy disposes each of them.
    /// </summary>
    List<IDisposable> _subscriptions = new List<IDisposable>();

    private MAGIC.MagicMaster _magicMaster;
    /// <summary>
    /// Real cards only; SelectMagicCommand looks the selected card's magic up here by slot.
    /// </summary>
    private List<CommandMagic> _commandMagics = new List<CommandMagic>();
    /// <summary>
    /// Real cards plus reload placeholders (ReloadCard true); lookups by slot for disabling,
    /// navigate mode and tutorial wiring use this list.
    /// </summary>
    private List<CommandMagic> _allcommandMagics = new List<CommandMagic>();
    /// <summary>
    /// The player's current selection in touch order; combo matching, carried special effects,
    /// block carry-over and the committed action all depend on this order.
    /// </summary>
    private List<COMDATA.SelectMagic> _selectMagics = new List<COMDATA.SelectMagic>();
    /// <summary>
    /// Cards not currently selected, rebuilt from _allCommands before each TotalDamageCalc call in
    /// SelectMagicCommand, CancelMagic and UpdateMagicCalcDamage.
    /// </summary>
    private List<COMDATA.SelectMagic> _otherCommands = new List<COMDATA.SelectMagic>();
    /// <summary>
    /// One SelectMagic per real card in the hand, created in IconCreate or RashIconCreate; its
    /// MpCost and BattleValue are rewritten by TotalDamageCalc.
    /// </summary>
    private List<COMDATA.SelectMagic> _allCommands = new List<COMDATA.SelectMagic>();
    /// <summary>
    /// Slots blocked by COMMAND_DISABLED buffs, collected without duplicates in SetMagic.
    /// </summary>
    private List<COMDATA.COMMANDID> _dissable_cOMMANDIDs = new List<COMDATA.COMMANDID>();
    private List<CHAR.CharaData> _enemy_charaDatas = new List<CHAR.CharaData>();    // コンボ・特効計算用の敵データ
    private List<CHAR.CharaData> _party_charaDatas = new List<CHAR.CharaData>();    // コンボ・特効計算用の味方データ
    private CHAR.CharaData _charaData;
    private int _storageCurrentMp; // executeボタンを押下する前のMP
    /// <summary>
    /// One entry per slot holding the power last shown on that card; CmdEffect compares new values
    /// against it to choose the up or down effect.
    /// </summary>
    private List<COMDATA.SelectMagic> _preMagicLiset = new List<COMDATA.SelectMagic>();

    private SaveData _saveData;

    private int _remainingMP; // 現在選択しているコンボの残りMP
    
    private GameObject _screenBDUI;
    private GameObject _buttonOption;
    private GameManager _gameManager;
    private BattleManager _battleManager;
    private SYS.SystemVariableMaster _systemVariableMaster;
    private SYS.BUICommandPrefab _commandVariable;
    /// <summary>
    /// Set by LockCancelButton; while true, TouchMagicCommand ignores every card touch, both
    /// selecting and cancelling.
    /// </summary>
    private bool _flgCancelLock;

    /// <summary>
    /// List handed to BattleManager.RashDeckReload in InitRash and then laid out by SetRashMagic as
    /// the rush hand.
    /// </summary>
    private List<MAGIC.MagicSlotData> RashCards = new List<MAGIC.MagicSlotData>();
    
    public class EstablishedStack
    {
        public List<COMDATA.SelectMagic> SelectMagics = new List<COMDATA.SelectMagic>();
    }
    
    /// <summary>
    /// Plays the scale-in as soon as the object exists, before Init has been called.
    /// </summary>
    private void Awake()
    {
        // Startアニメーション
        Microinteractions();
    }

    /// <summary>
    /// CommandMagicのCmdObjからGameObjectのリストを取得する
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetCommandMagics()
    {
        // Returns only the card objects a player can act on: reload placeholders and cards flagged
        // disabled are skipped, and so are entries without an object.
        List<GameObject> MagicCommandButtons = new List<GameObject>();
        foreach (CommandMagic cm in _allcommandMagics)
        {
            if (null != cm.CmdObj && cm.ReloadCard == false && cm.DissableFlg == false)
            {
                MagicCommandButtons.Add(cm.CmdObj);
            }
        }
        return MagicCommandButtons;
    }

    /// <summary>
    /// microinteractionsアニメーション
    /// </summary>
    public void Microinteractions()
    {
        // Snaps to the start scale first so the tween always starts from the same size, then
        // scales uniformly to _Microinteractions_endsize with the configured ease.
        gameObject.transform.localScale = _Microinteractions_start_size;
        gameObject.transform.DOScale(_Microinteractions_endsize, _Microinteractions_duration).SetEase(_Microinteractions_Ease);
    }

    /// <summary>
    /// ボタンの表示などの初期化
    /// キャラのデータに基づいてボタンの色を変えたりする
    /// </summary>
    /// <param name="charadata"></param>
    public void Init(CHAR.CharaData charadata, bool FastFxFlg, bool ResumeFlg)
    {
        // Caches the managers and the character first; every later step in Init and the methods it
        // calls read these fields.
        _gameManager = GameManager.Ins;
        _magicMaster = GameManager.Ins.magicMaster;
        _charaData = charadata;
        _battleManager = BattleManager.Ins;
        _systemVariableMaster = _gameManager.systemVariableMaster;
        _commandVariable = _systemVariableMaster.ScreenBattle.BUICommandPrefab;
        _screenBDUI = _gameManager.GetScreenBDUI();
        
        // Both values start at the MP the character has now; _remainingMP is later lowered by the
        // costs of selected cards in UpdateMagicIcon, SelectMagicCommand and CancelMagic.
        _storageCurrentMp = _charaData.currentMp;
        _remainingMP = _charaData.currentMp;
        _saveData = GameManager.Ins.GetSaveData();

        // Puts the action button in its skip state, with the guard icon shown and the attack icon
        // hidden and offset; SwitchAction moves between this state and the attack state.
        _imageAction_icon_Attack.GetComponent<CanvasGroup>().alpha = 0;
        _imageAction_icon_Attack.transform.localPosition = new Vector3(0, 20, 0);
        _imageAction_icon_Guard.GetComponent<CanvasGroup>().alpha = 1;
        _imageAction_icon_Guard.transform.localPosition = new Vector3(20, 20, 0);
        _textAction.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_SKIP);
        _textReload.text = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RELOAD);
        // Order matters: the reload or burst display and the button listeners are set before the
        // cards exist, and the four InitPreMagic entries must exist before IconCreate writes each
        // card's starting power into _preMagicLiset by slot.
        InitSPCommandButton();
        SetButton();
        InitPreMagic(COMDATA.COMMANDID.TOP);
        InitPreMagic(COMDATA.COMMANDID.RIGHT);
        InitPreMagic(COMDATA.COMMANDID.LEFT);
        InitPreMagic(COMDATA.COMMANDID.BOTTOM);
        // Shows how many cards remain in the deck.
        _uiDeckCount.GetComponent<TextMeshProUGUI>().text = _charaData.PlayerData.CurrentDeck.Count.ToString();

        // With automatic reload on, any empty hand slot triggers a deck reload immediately and
        // Init returns before building cards, so the panel shows no hand on this pass.
        if (_systemVariableMaster.SystemPrm.AUTOReload == true)
        {
            if (_charaData.PlayerData.HandCard.FindIndex(hc => hc.EmptyFlg == true) != -1)
            {
                BattleManager.Ins.onDeckReload(_charaData, false);
                return;
            }
        }
        // 手札を生成
        SetMagic(FastFxFlg);
        // コマンド入力方式をDescriptionにする場合
        if (BattleManager.Ins.OpenNavigateMode)
        {
            // Navigate mode makes card taps open the description board instead of selecting;
            // reload placeholders lose their long tap and click actions, and the action button is
            // hidden so nothing can be committed.
            foreach (CommandMagic cmd in _allcommandMagics)
            {
                var button = cmd.CmdObj.GetComponent<MagicCommandManager>().Button;
                if (cmd.ReloadCard)
                {
                    cmd.CmdObj.GetComponent<MagicCommandManager>().LongTapDissable();
                    button.onClick.RemoveAllListeners();
                }
                else
                {

                    // The click and select listeners are replaced rather than added to, so a card
                    // keeps only this description action for those events.
                    button.RemoveAllAndAddListener(() =>
                    {
                        CreateMagicDescription(cmd, cmd.ReloadCard, cmd.DissableFlg);
                    });
                    cmd.CmdObj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
                    {
                        CreateMagicDescription(cmd, cmd.ReloadCard, cmd.DissableFlg);
                    });
                }
            }
            // Hiding the action button removes the only path to Action in this mode.
            _uiActionButton.SetActive(false);
        }
        /// <summary>
        /// バーストスキルで呼び出されたときは以下処理
        /// </summary>
        else if(ResumeFlg == true)
        {
            // The saved command belongs to another character, so it is discarded and marked with
            // SEQ -1 so that no later resume matches it.
            if (_saveData.tmpBattleData.resumeCommand.SEQ != charadata.SEQ)
            {
                Debug.Log("BDUI Command 別キャラのデータでコマンドを復元しようとした");
                _saveData.tmpBattleData.resumeCommand.selectMagics.Clear();
                _saveData.tmpBattleData.resumeCommand.SEQ = -1;
            }else
            {
                Debug.Log("BDUI Command コマンド復元");
                // Replays each saved selection through TouchMagicCommand with ResumeFlg, reusing
                // the saved targets and suppressing the selection sound and combo sounds. The
                // saved list can be iterated here because the resume path in SelectMagicCommand
                // does not write to it.
                foreach (COMDATA.SelectMagic sm in _saveData.tmpBattleData.resumeCommand.selectMagics)
                {
                    TouchMagicCommand(sm.magicSlotData, true, sm);
                }
            }
        }
        /// <summary>
        /// 普通の競合に呼び出されたときは以下処理
        /// </summary>
        else
        {
            // Ordinary turn start: the resume data is cleared and stamped with this character so
            // later selections are saved for it.
            Debug.Log("BDUI Command コマンド復元はなし");
            _saveData.tmpBattleData.resumeCommand.selectMagics.Clear();
            _saveData.tmpBattleData.resumeCommand.SEQ = charadata.SEQ;
        }

        //ターン・前ターンで特定条件の場合ボタンを無効化
        if (BattleManager.Ins.IsHidenReloadFlg() == true)
        {
            // BattleManager can hide the reload or burst button for this turn even after the setup
            // above.
            _uiReloadButton.SetActive(false);
        }
    }
    
    #region ボタン周り
    
    /// <summary>
    /// SPCmdButtonの初期化
    /// </summary>
    private void InitSPCommandButton()
    {
        Debug.Log("=> Call InitSPCommandButton()");
        // Without a burst skill the button is a reload and shows its cost. In HP mode it shows
        // "-cost" with the HP icon. In MP mode it adds one MagicPoint icon per ReloadCount, e.g.
        // two icons when ReloadCount is 2, which matches the MP that TouchReload charges.
        ABILITY.Ability burstAbility = AbilityEffectManager.Ins.GetBurstSkill(_charaData);
        if (burstAbility == null)
        {
            switch (GameManager.Ins.systemVariableMaster.SystemPrm.eRELAODCOST)
            {
                case SYS.ERELAODCOST.HP:
                    // HP消費量テキストの初期化
                    _textReloadCost.GetComponent<TextMeshProUGUI>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult;
                    // The HP cost comes from UtilityManager.GetReloadHPCost, the same call
                    // TouchReload uses to charge, so the label matches the charge.
                    _textReloadCost.GetComponent<TextMeshProUGUI>().text = "-" + UtilityManager.Ins.GetReloadHPCost(_charaData).ToString();
                    _reloadCostHPIcon.SetActive(true);
                    break;
                case SYS.ERELAODCOST.MP:
                    for(int i = 0; i < _saveData.tmpBattleData.ReloadCount; i++)
                    {
                        var mp = Instantiate(GameManager.Ins.systemVariableMaster.generalPrefab.MagicPoint);
                        mp.transform.SetParent(_reloadCostPanel.transform);
                    }
                    break;
            }
        }else
        {
            Debug.Log("InitSPCommandButton() eVALUTYPE " + burstAbility.eVALUTYPE);
            var burstSkillData = GetBurstSkillData(_charaData);
            // A burst skill still cooling down shows the remaining turns in the cost label, and
            // the method returns before any cost text is written.
            if (burstSkillData != null && burstSkillData.CoolTime > 0)
            {
                _textReloadCost.GetComponent<TextMeshProUGUI>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult;
                _textReloadCost.GetComponent<TextMeshProUGUI>().text = burstSkillData.CoolTime.ToString();
                return;
            }
            // Only these ability types show the burst cost with the HP icon; any other burst type
            // leaves the label as the prefab set it.
            switch (burstAbility.eVALUTYPE)
            {
                case EABILITYTYPE.BS_MP_CALC_UP:
                case EABILITYTYPE.BS_ADD_TURN:
                case EABILITYTYPE.BURST_SKILL:
                case EABILITYTYPE.BURST_SKILL_VALUE:
                case EABILITYTYPE.BURST_SKILL_RASH:
                    _textReloadCost.GetComponent<TextMeshProUGUI>().color = GameManager.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult;
                    _textReloadCost.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetBurstCost(_charaData, burstAbility.BURST_SKILL_PRM.COST).ToString();
                    _reloadCostHPIcon.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// ボタンへの登録
    /// </summary>
    private void SetButton()
    {
        Debug.Log("=> Call SetButton()");
        // The action button goes through TouchAction, which may stop for a remaining-MP
        // confirmation before committing.
        _uiActionButton.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            TouchAction();
        });


        // charaChange buttonPush
        _buttonCharaChange_R.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            // The right button sends E_S_DIRECTION.Left and the left button sends Right;
            // BattleManager.ActionCharaChange decides which character that selects.
            CharaChange(E_S_DIRECTION.Left);
        });

        // charaChange buttonPush
        _buttonCharaChange_L.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            CharaChange(E_S_DIRECTION.Right);
        });

        // Each elapsed tick sets the hold fill to elapsed divided by holdTime, e.g. 0.25 s of a
        // 1.0 s hold gives 0.25. Vibration runs while the fill is above zero and stops when it
        // reaches exactly 1. Each tick also clears the pointer and the description board.
        _buttonIndicatorAction.elapsed.Subscribe(x =>
        {
            _progressImage.GetComponent<Image>().fillAmount = x / _buttonIndicatorAction.holdTime;
            if (_progressImage.GetComponent<Image>().fillAmount != 0)
            {
                Common.VibrationManager.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString());
            }
            UtilityManager.Ins.AwayPointer();
            UtilityManager.Ins.DelDescriptionBoard();
            if (_progressImage.GetComponent<Image>().fillAmount == 1)
            {
                Common.VibrationManager.Ins.StopVibration();
            }
        }).AddTo(_subscriptions);
        // The reload or burst button is wired after the action button; which of the two it becomes
        // depends on whether the character has a burst skill.
        SetSPCommandButton();
    }

    /// <summary>
    /// SPコマンドの配置
    /// </summary>
    private void SetSPCommandButton()
    {
        Debug.Log("=> Call SetSPCommandButton()");
        // Without a burst skill the special button acts as reload, but only if this character is
        // not yet in eRELOADs. TouchReload and TouchBurstSkill both add the character there, so
        // the button is hidden for the rest of the turn once either is used.
        ABILITY.Ability burstAbility = AbilityEffectManager.Ins.GetBurstSkill(_charaData);
        if (burstAbility == null)
        {
            Debug.Log("SetSPCommandButton() SetRedraw");
            // リドロー
            if (_saveData.tmpBattleData.eRELOADs.FindIndex(e => e == _charaData.PlayerData.eCHARAID) == -1)
            {
                // Listener is replaced, not stacked, so calling Init again on the same object does
                // not double the reload action.
                _uiReloadButton.GetComponent<Button>().RemoveAllAndAddListener(() =>
                {
                    TouchReload();
                });


                // Same fill and vibration handling as the action hold, applied to the reload
                // button's indicator.
                _buttonIndicatorReload.elapsed.Subscribe(x =>
                {
                    _progressReloadImage.GetComponent<Image>().fillAmount = x / _buttonIndicatorReload.holdTime;
                    if (_progressReloadImage.GetComponent<Image>().fillAmount != 0)
                    {
                        Common.VibrationManager.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString());
                    }
                    UtilityManager.Ins.AwayPointer();
                    UtilityManager.Ins.DelDescriptionBoard();
                    if (_progressReloadImage.GetComponent<Image>().fillAmount == 1)
                    {
                        Common.VibrationManager.Ins.StopVibration();
                    }
                }).AddTo(_subscriptions);
            }
            else
            {
                // ターンで使用している場合はリドローの表示はしない
                _uiReloadButton.SetActive(false);
            }
        }else
        {
            Debug.Log("SetSPCommandButton() BurstSkill");
            // A character with a burst skill gets the burst button in place of reload.
            SetBurstSkillButton(burstAbility);
        }
    }

    /// <summary>
    /// バーストスキルボタンの配置
    /// </summary>
    private void SetBurstSkillButton(ABILITY.Ability ability)
    {
        Debug.Log("==> Call SetBurstSkillButton()");
        // Shares the eRELOADs check with reload, so one use of either button per character per
        // turn hides this one.
        if (_saveData.tmpBattleData.eRELOADs.FindIndex(e => e == _charaData.PlayerData.eCHARAID) != -1)
        {
            Debug.Log("SetBurstSkillButton() Turn 1");
            // ターンで使用している場合はバーストスキルの表示はしない
            _uiReloadButton.SetActive(false);
            return;
        }

        var burstSkillData = GetBurstSkillData(_charaData);
        // During cooldown no listener is registered, so the button stays visible but inert;
        // InitSPCommandButton has already put the remaining turns in its label.
        if (burstSkillData != null && burstSkillData.CoolTime > 0)
        {
            Debug.Log("SetBurstSkillButton() CoolTime");
            // クールタイム中はボタンを登録しない
            return;
        }

        // The ability is captured by the lambda, so TouchBurstSkill pays and records the cooldown
        // for this exact ability.
        _uiReloadButton.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            TouchBurstSkill(ability);
        });
        
        
        // Same hold feedback as the reload button, using the same indicator and fill image.
        _buttonIndicatorReload.elapsed.Subscribe(x =>
        {
            _progressReloadImage.GetComponent<Image>().fillAmount = x / _buttonIndicatorReload.holdTime;
            if (_progressReloadImage.GetComponent<Image>().fillAmount != 0)
            {
                Common.VibrationManager.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString());
            }
            UtilityManager.Ins.AwayPointer();
            UtilityManager.Ins.DelDescriptionBoard();
            if (_progressReloadImage.GetComponent<Image>().fillAmount == 1)
            {
                Common.VibrationManager.Ins.StopVibration();
            }
        }).AddTo(_subscriptions);
    }
    
    /// <summary>
    /// Validates the cost in a first switch that changes nothing, then pays in a second switch, so
    /// a rejected press only shows the warning and the error sound. HP mode charges the burst cost
    /// and needs current HP strictly above it (HP 10 against cost 10 is refused). MP mode charges
    /// ReloadCount, the same amount as a reload.
    /// </summary>
    private void TouchBurstSkill(ABILITY.Ability ability)
    {
        Debug.Log("==> Call TouchBurstSkill");
        //POP用の文言
        string messageCost = "";
        // Stays 0 in MP mode; it is only set and spent in the HP branches.
        int HpCost = 0;
        switch (GameManager.Ins.systemVariableMaster.SystemPrm.eRELAODCOST)
        {
            case SYS.ERELAODCOST.HP:
                HpCost = UtilityManager.Ins.GetBurstCost(_charaData, ability.BURST_SKILL_PRM.COST);
                // The strict comparison means paying can never take the character to 0 HP or
                // below.
                if (_charaData.currentHp <= HpCost)
                {
                    messageCost = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_COST_OVER);
                    UtilityManager.Ins.SetSystemMessagePop(messageCost, COMDATA.ETEXTTYPE.WARNING);
                    AudioManager.Ins.PlaySE(ESE.ERROR);
                    return;
                }
                break;
            case SYS.ERELAODCOST.MP:
                // Paying is allowed when MP equals ReloadCount, leaving the character at 0 MP.
                if (_charaData.currentMp < _saveData.tmpBattleData.ReloadCount)
                {
                    messageCost = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_COST_OVER);
                    UtilityManager.Ins.SetSystemMessagePop(messageCost, COMDATA.ETEXTTYPE.WARNING);
                    AudioManager.Ins.PlaySE(ESE.ERROR);
                    return;
                }
                break;
        }
        
        // Payment is applied only after both checks passed; the HP case also plays the HP-reload
        // effect on the character and shows the cost as a damage pop-up.
        switch (GameManager.Ins.systemVariableMaster.SystemPrm.eRELAODCOST)
        {
            case SYS.ERELAODCOST.HP:
                _charaData.currentHp-= HpCost;
                PlayFXChara(GameManager.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.FX_HP_RELOAD_CHARA);
                
                //ダメージポップアップ出す処理
                 BattleManager.Ins.BCHARs[_charaData.SEQ].GetComponent<BattleActionManager>().PopDamge(
                     BattleManager.Ins.BCHARs[_charaData.SEQ],
                     HpCost.ToString(),
                     MAGIC.EMAGICKIND.DMG,
                     "",
                     false);
                break;
            case SYS.ERELAODCOST.MP:
                // Unlike TouchReload, this path does not increment ReloadCount.
                _charaData.currentMp-=_saveData.tmpBattleData.ReloadCount;
                break;
        }

        // Marks the character as having used its special button this turn, which hides the button
        // on the next SetSPCommandButton or SetBurstSkillButton pass.
        _saveData.tmpBattleData.eRELOADs.Add(_charaData.PlayerData.eCHARAID);
        // The first use creates this character's cooldown record and later uses reset it, both to
        // the ability's COOL_TURN, so the cooldown branch in InitSPCommandButton and
        // SetBurstSkillButton picks it up.
        var burstSkillData = GetBurstSkillData(_charaData);
        if (burstSkillData == null)
        {
            burstSkillData = new BurstSkillData();
            burstSkillData.cHARAID = _charaData.PlayerData.eCHARAID;
            burstSkillData.CoolTime = ability.BURST_SKILL_PRM.COOL_TURN;
            _saveData.tmpBattleData.BurstSkillDatas.Add(burstSkillData);
        }
        else
        {
            burstSkillData.CoolTime = ability.BURST_SKILL_PRM.COOL_TURN;
        }
        
        // BattleManager takes over from here once the cost is paid and the cooldown is stored.
        BattleManager.Ins.onBurstSkill(_charaData, ability);
    }
    /// <summary>
    /// リドローボタンを押したときの処理
    /// </summary>
    private void TouchReload()
    {
        // Reload is refused when all four slots are selected, because nothing would be redrawn.
        // After the same two-phase cost check used by TouchBurstSkill, every unselected card is
        // marked empty so the deck reload replaces it, while selected cards stay in hand.
        Debug.Log("==> Call TouchReload");
        //POP用の文言
        string message = "";
        //コマンドに入力済のカードが4枚だった場合
        if (_selectMagics.Count == 4)
        {
            //リドローできない
            message = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NO_CHANGE_CARD);
            UtilityManager.Ins.SetSystemMessagePop(message, COMDATA.ETEXTTYPE.WARNING);
            AudioManager.Ins.PlaySE(ESE.ERROR);
            return;
        }
        
        // Stays 0 in MP mode, where the cost is ReloadCount instead.
        int HpCost = 0;
        switch (GameManager.Ins.systemVariableMaster.SystemPrm.eRELAODCOST)
        {
            case SYS.ERELAODCOST.HP:
                HpCost = UtilityManager.Ins.GetReloadHPCost(_charaData);
                // HP must stay strictly above the reload cost, as in TouchBurstSkill.
                if (_charaData.currentHp <= HpCost)
                {
                    message = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_COST_OVER);
                    UtilityManager.Ins.SetSystemMessagePop(message, COMDATA.ETEXTTYPE.WARNING);
                    AudioManager.Ins.PlaySE(ESE.ERROR);
                    return;
                }
                break;
            case SYS.ERELAODCOST.MP:
                // In MP mode the price is the number of reloads so far this battle state, read
                // from ReloadCount before it is incremented below.
                if (_charaData.currentMp < _saveData.tmpBattleData.ReloadCount)
                {
                    message = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_COST_OVER);
                    UtilityManager.Ins.SetSystemMessagePop(message, COMDATA.ETEXTTYPE.WARNING);
                    AudioManager.Ins.PlaySE(ESE.ERROR);
                    return;
                }
                break;
        }

        // Sound and the deck-icon effect play only after both cost checks have passed.
        PlaySE(_commandVariable.ReloadSE);
        PlayFX(GameManager.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.FX_RELOAD_HAND);
        
        // 今ターンに入力しなかったカードがEmptyになる
        foreach(COMDATA.SelectMagic command in _allCommands)
        {
            // A card counts as unselected when no selection shares its slot; only those hand
            // entries get EmptyFlg.
            if(_selectMagics.FindIndex(sm => sm.cOMMANDID == command.cOMMANDID ) == -1)
            {
                // _allCommands is built from HandCard, so every slot here has a hand entry to
                // find.
                _charaData.PlayerData.HandCard.Find(cm => cm.cOMMANDID == command.cOMMANDID ).EmptyFlg = true;
            }
        }
        
        switch (GameManager.Ins.systemVariableMaster.SystemPrm.eRELAODCOST)
        {
            case SYS.ERELAODCOST.HP:
                _charaData.currentHp-= HpCost;
                PlayFXChara(GameManager.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.FX_HP_RELOAD_CHARA);
                
                //ダメージポップアップ出す処理
                BattleManager.Ins.BCHARs[_charaData.SEQ].GetComponent<BattleActionManager>().PopDamge(
                    BattleManager.Ins.BCHARs[_charaData.SEQ],
                    HpCost.ToString(), 
                    MAGIC.EMAGICKIND.DMG, 
                    "", 
                    false);
                break;
            case SYS.ERELAODCOST.MP:
                _charaData.currentMp -= _saveData.tmpBattleData.ReloadCount;
                break;
        }
        // Raises the price of the next MP reload: if ReloadCount was 1 this reload cost 1 MP and
        // the next costs 2; InitSPCommandButton draws one MP icon per count.
        _saveData.tmpBattleData.ReloadCount++;
        // Recorded so the reload button is hidden for this character for the rest of the turn.
        _saveData.tmpBattleData.eRELOADs.Add(_charaData.PlayerData.eCHARAID);
        // Passes true here, where the auto-reload in Init and the empty-slot placeholders pass
        // false.
        BattleManager.Ins.onDeckReload(_charaData, true);
    }

    /// <summary>
    /// Plays each sound in the list in order; several lists come from the command prefab settings.
    /// </summary>
    private void PlaySE(List<ESE> eSEs)
    {
        foreach (var eSE in eSEs)
        {
            AudioManager.Ins.PlaySE(eSE);
        }
    }

    /// <summary>
    /// Public hook that plays the deck-reload sounds and the effect on the deck icon.
    /// </summary>
    public void PlayDeckReloadFX()
    {
        PlaySE(_commandVariable.DeckReloadSE);
        PlayFX(GameManager.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.FX_DECK_RELOAD);
    }
    
    /// <summary>
    /// Effects spawn as children of the deck icon at its local origin so they follow the icon.
    /// </summary>
    private void PlayFX(GameObject effect)
    {
        GameObject FX = Instantiate(effect);
        FX.transform.SetParent(_uiDeckIcon.transform);
        FX.transform.localPosition = Vector3.zero; 
        FX.GetComponent<ParticleSystem>().Play();
    }
    /// <summary>
    /// Effects spawn on the battle character selected by this character's SEQ, at its local origin.
    /// </summary>
    private void PlayFXChara(GameObject effect)
    {
        GameObject FX = Instantiate(effect);
        FX.transform.SetParent(BattleManager.Ins.BCHARs[_charaData.SEQ].transform);
        FX.transform.localPosition = Vector3.zero; 
        FX.GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// コマンドの説明文表示
    /// </summary>
    /// <param name="cmd"></param>
    /// <param name="reloadFlg"></param>
    /// <param name="dissableFlg"></param>
    private void CreateMagicDescription(CommandMagic cmd, bool reloadFlg = false, bool dissableFlg = false)
    {
        // The selection sound plays even when there is nothing to describe, such as a reload
        // placeholder with no magic.
        AudioManager.Ins.PlaySE(ESE.SELECT);
        // Only cards with a magic open the board; reload placeholders stop after the sound.
        if (cmd.magic != null)
        {
            // 通常スキルは説明文ボードを開く
            DBOARD.DescriptionBoardViewData DescriptionBoardViewData = new DBOARD.DescriptionBoardViewData();
            DescriptionBoardViewData.Type = COMDATA.EBOARD.MAGIC;
            DescriptionBoardViewData.Name = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, cmd.magic.ID.ToString());
            DescriptionBoardViewData.Desc = "";

            string disptext = "";
            // The description line is filled only for magic tied to a specific character or to an
            // element. An attack with no element and no main kind shows the character-only text.
            // Another attack with no main kind shows the element description, and anything else
            // leaves the line empty.
            if ((cmd.magic.eCHARAID != CHAR.ECHARAID.CH_None && cmd.magic.eCHARAID != CHAR.ECHARAID.CH_Other) ||
                cmd.magic.ELEMENT != EELEMENT.NONE)
            {
                // Inside the outer test, no element means the character clause held, so a
                // character name is always available for this text.
                if (cmd.magic.ELEMENT == EELEMENT.NONE &&
                    cmd.magic.TYPE == MAGIC.EMAGICTYPE.ATTACK &&
                    cmd.magic.MAIN_MAGICKIND == EMAGICKIND.NONE)
                {
                    StringConv CharaDiscription = new StringConv();
                    CharaDiscription.format = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAGIC_CHARACTER_ONLY_NONE.ToString());
                    CharaDiscription.CHARA_NAME = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, cmd.magic.eCHARAID.ToString());

                    disptext = UtilityManager.Ins.StringFormattingConv(CharaDiscription, false);
                }
                else if (cmd.magic.TYPE == MAGIC.EMAGICTYPE.ATTACK &&
                         cmd.magic.MAIN_MAGICKIND == EMAGICKIND.NONE)
                {
                    // Reaching here needs an element, because the element-free attack case was
                    // taken above.
                    disptext =  UtilityManager.Ins.ElementDiscription(cmd.magic);
                }
            }

            DescriptionBoardViewData.Desc = disptext;
            // The effect text is built from the magic ID, the card's slot data and this character.
            DescriptionBoardViewData.Effect = UtilityManager.Ins.GetMagicDiscription(cmd.magic.ID, cmd.magicSlot, false, _charaData);
            DescriptionBoardViewData.EffectColor = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
            DescriptionBoardViewData.Episode = "";

            UtilityManager.Ins.SetDescriptionBoard(DescriptionBoardViewData, GameManager.Ins.GetScreenBDUI(), _systemVariableMaster.Utility.BOARD_TOPRIGHT);
        }
    }
    #endregion

    #region マジックチェイン関連

    /// <summary>
    /// 組込み可能なマジックチェインを持つスキルに目印を付ける
    /// </summary>
    private void CheckMagicChain(List<COMDATA.SelectMagic> OtherMagics)
    {
        // Turns off every card's combo sign first so signs from an earlier selection do not
        // linger, then lights only the cards in the given list that could still start a chain.
        foreach (COMDATA.SelectMagic other in _allCommands)
        {
            other.CardObject.GetComponent<MagicCommandManager>().StopFxComboSignsCommand();
        }
        // Each card is tested against all the others in the list except itself, matched by UID, so
        // a card cannot count toward its own chain.
        foreach (COMDATA.SelectMagic other in OtherMagics)
        {
            List<COMDATA.SelectMagic> except = new List<COMDATA.SelectMagic>();
            except.AddRange(OtherMagics);
            except.RemoveAll(rm => rm.UID == other.UID);
            // A lit sign also sets BattleManager's tutorial flag for the first magic-chain sign.
            if (CheckMagicChain(other, except))
            {
                other.CardObject.GetComponent<MagicCommandManager>().StartFxComboSignsCommand();
                BattleManager.Ins.TutorialFirstMagicChainSignFlg = true;
            }
        }
    }

    /// <summary>
    /// 引数のMagicを軸としたマジックチェインが完成するか
    /// </summary>
    /// <param name="SelectedMagics"></param>
    /// <param name="OtherMagics"></param>
    private bool CheckMagicChain(COMDATA.SelectMagic SelectedMagics, List<COMDATA.SelectMagic> OtherMagics)
    {
        // True when some combo ability starts with this card's magic ID and each later ID appears
        // somewhere among OtherMagics. Order is not checked here, unlike TotalDamageCalc. For
        // CONBOs [A, B, C] the card must be A, and the others must hold at least two cards, one B
        // and one C.
        List<Ability> MagicChainEvents = UtilityManager.Ins.GetComboAbility(_charaData);
        foreach (Ability abi in MagicChainEvents)
        {
            // Quick reject when there are fewer other cards than the combo needs beyond its first
            // element.
            if (MagicChainEvents.Count != 0 && OtherMagics.Count >= abi.CONBOs.Count - 1)
            {
                // Only the first element of a combo can be the card under test.
                if (SelectedMagics.magic.ID == abi.CONBOs[0])
                {
                    bool flag = true;
                    int j = 0;
                    foreach (EMAGICID com in abi.CONBOs)
                    {
                        // 先頭は軸のスキル自身
                        if (j == 0)
                        {
                            j++;
                            continue;
                        }
                        // One other card can satisfy a combo ID that appears twice, because each
                        // ID is searched in the whole list independently.
                        if (OtherMagics.FindIndex(om => om.magic.ID == com) == -1)
                        {
                            flag = false;
                            break;
                        }
                        j++;
                    }
                    if (flag == true)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
    #endregion

    #region preMagic関連

    /// <summary>
    /// preMagicの値を生成
    /// </summary>
    /// <param name="cOMMANDID"></param>
    /// <returns></returns>
    private void InitPreMagic(COMDATA.COMMANDID cOMMANDID)
    {
        // Seeds the slot's previous power with 0; IconCreate and RashIconCreate overwrite it with
        // the card's unselected power.
        COMDATA.SelectMagic preMagic = new COMDATA.SelectMagic();
        preMagic.cOMMANDID = cOMMANDID;
        preMagic.BattleValue = 0;
        _preMagicLiset.Add(preMagic);
    }

    /// <summary>
    /// Selected cards are checked first, then unselected ones, so each card's up or down effect
    /// reflects the recompute that just ran in TotalDamageCalc.
    /// </summary>
    private void EffectValue()
    {
        //入力済みの値に変動があった場合のみ変化通知
        foreach (COMDATA.SelectMagic sm in _selectMagics)
        {
            CmdEffect(sm);
        }
        //未入力の値に変動があった場合のみ変化通知
        foreach (COMDATA.SelectMagic sm in _otherCommands)
        {
            CmdEffect(sm);
        }
    }
    
    /// <summary>
    /// True for any main kind other than NONE, BLOCK or HEAL, so NONE is the damage case. CmdEffect
    /// returns early for true without updating that slot's stored power.
    /// </summary>
    private Boolean IsSupportMagic(MAGIC.Magic magic)
    {
        // ダメージ・ブロック・回復以外のマジックは威力変化の演出を出さない
        if ((magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.NONE) &&
            (magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.BLOCK) && 
            (magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.HEAL))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// エフェクト
    /// </summary>
    /// <param name="cmd"></param>
    private void CmdEffect(COMDATA.SelectMagic cmd)
    {
        // 現在の値保持の取得
        COMDATA.SelectMagic selectMagic = _preMagicLiset.Find(pm => pm.cOMMANDID == cmd.cOMMANDID);
        // The stored entry is found by slot; every slot has one from InitPreMagic, so it is never
        // missing once Init or InitRash has run.
        Debug.Log("=> Call CmdEffect() CMD ID: " + cmd.cOMMANDID.ToString() + "Pre CMD Power: " + selectMagic.BattleValue + "=> CMD Power " + cmd.BattleValue);
        // Support magic returns before the comparison and keeps its old stored value.
        if(IsSupportMagic(cmd.magic))
        {
            Debug.Log("=> CmdEffect() IsSupportMagic");
            return;
        }
        
        // 保持している値とコマンドパワーを比較
        if (cmd.BattleValue > selectMagic.BattleValue)
        {
            // 上がった表示
            Debug.Log("CMD ID: " + cmd.cOMMANDID.ToString() + "威力増加");
            // Power went up: plays the shared power-up effect on the card. Example: stored 30, new
            // 45 gives the up effect and stores 45; a later recompute that still gives 45 plays
            // nothing.
            GameObject FX = _systemVariableMaster.ScreenBattle.BUICommandPrefab.COMMAND_POWER_UP_FX;
            UtilityManager.Ins.PlayFx(FX, cmd.CardObject.transform);
        }
        else if(cmd.BattleValue < selectMagic.BattleValue)
        {
            // 下がった表示
            Debug.Log("CMD ID: " + cmd.cOMMANDID.ToString() + "威力低下");
            // Power went down: plays the power-down effect on the card.
            GameObject FX = _systemVariableMaster.ScreenBattle.BUICommandPrefab.COMMAND_POWER_DOWN_FX;
            UtilityManager.Ins.PlayFx(FX, cmd.CardObject.transform);
        }
        // The new value becomes the baseline, so each effect compares against the last value
        // shown, not against the turn-start value.
        selectMagic.BattleValue = cmd.BattleValue;
    }
    #endregion


    /// <summary>
    /// コマンドの内容を表示する
    /// </summary>
    private void SetMagic(bool FastFxFlg)
    {
        // Rebuilt from scratch each call, so slots disabled by a buff that has expired are not
        // carried over.
        _dissable_cOMMANDIDs.Clear();
        // Collects command IDs from each COMMAND_DISABLED buff; the inner search skips IDs already
        // listed when two buffs disable the same slot.
        if (_charaData.BuffDEBuffs.Count != 0)
        {
            _charaData.BuffDEBuffs.ForEach(bd =>
            {
                if (BU.EVALUTYPE_BUFFDEBUFF.COMMAND_DISABLED == bd.vALUTYPE)
                {
                    bd.DISABLECOMMANDIDs.ForEach(dc =>
                    {
                        if (_dissable_cOMMANDIDs.FindIndex(cmd => cmd == dc) == -1)
                        {
                            _dissable_cOMMANDIDs.Add(dc);
                        }
                    });
                }
            });
        }
        
        // Counts only newly drawn cards, so their draw animations are staggered; e.g. if only the
        // second and fourth slots were drawn they get delays of 0 and 1 times DrawBetweenDuration.
        int cardSEQ = 0;
        foreach (MAGIC.MagicSlotData magicSlotData in _charaData.PlayerData.HandCard)
        {
            IconCreate(magicSlotData, FastFxFlg, cardSEQ);
            // AnimationFlg is cleared after IconCreate has already passed it to the coroutine, so
            // each draw animates once and later rebuilds place the card without animation.
            if (magicSlotData.AnimationFlg)
            {
                magicSlotData.AnimationFlg = false;
                cardSEQ++;
            }
        }
        // Runs after all cards exist so each card's MP-shortfall look uses the full card set.
        UpdateMagicIcon();
        // Searches _allcommandMagics, which includes reload placeholders, so a disabled slot is
        // found even when its hand entry is empty.
        foreach (COMDATA.COMMANDID cmd in _dissable_cOMMANDIDs)
        {
            _allcommandMagics.Find(am => am.cOMMANDID == cmd).CmdObj.GetComponent<MagicCommandManager>().DissableCommand();
        }
        // Signs are computed over the whole hand because nothing is selected yet.
        CheckMagicChain(_allCommands);
    }

    /// <summary>
    /// スキルを軸に値を計算してアイコンをロード
    /// </summary>
    /// <param name="magicSlotData"></param>
    private void IconCreate(MAGIC.MagicSlotData magicSlotData, bool FastFxFlg, int cardseq = 0)
    {
        // Enemy data is cloned once per card so the power preview reads the current targets
        // without touching live enemies.
        List<CHAR.CharaData> targetCharaDatas = GetTargetCharaDatas();
        // Real cards get the full card setup; empty slots get a reload placeholder in the else
        // branch.
        if (magicSlotData.EmptyFlg == false)
        {
            CommandMagic commandMagic = new CommandMagic();
            commandMagic.CmdObj = Instantiate(MagicIconPrefab);
            // The card's magic is the master entry for the slot's EMAGICID, passed through
            // CloneMagic with the slot's ExMagic.
            MAGIC.Magic magic = _magicMaster.MAGICs.Find(mg => mg.ID == magicSlotData.EMAGICID).CloneMagic(magicSlotData.ExMagic);
            commandMagic.CmdObj.transform.SetParent(gameObject.transform);
            commandMagic.cOMMANDID = magicSlotData.cOMMANDID;
            commandMagic.magic = magic;
            commandMagic.magicSlot = magicSlotData;
            // Real cards go into both card lists; only _allcommandMagics also receives
            // placeholders.
            _commandMagics.Add(commandMagic);
            _allcommandMagics.Add(commandMagic);

            // This SelectMagic is the unselected form of the card; _allCommands keeps it, and
            // TotalDamageCalc reuses it whenever the card is not selected.
            COMDATA.SelectMagic selectMagic = new COMDATA.SelectMagic();
            selectMagic.cOMMANDID = magicSlotData.cOMMANDID;
            selectMagic.UID = magicSlotData.UID;
            selectMagic.magic = magic;
            selectMagic.magicSlotData = magicSlotData;
            selectMagic.CardObject = commandMagic.CmdObj;
            selectMagic.ElapsedTurn = magicSlotData.Turn;
            selectMagic.cmdFieldMagicDatas = magicSlotData.cmdFieldMagicDatas;
            selectMagic.MpCost = magic.MPCOST;
            selectMagic.exMagic = magicSlotData.ExMagic;

            // View data carries the slot, base cost, magic and the character's current MP as the
            // card's maximum.
            MagicCommandManager.MagicViewData magicViewData = new MagicCommandManager.MagicViewData();
            magicViewData.MagicPosition = magicSlotData.cOMMANDID;
            magicViewData.Cost = magic.MPCOST;
            magicViewData.Magic = magic;
            magicViewData.CurrentMaxMp = _charaData.currentMp;
            magicViewData.magicSlotData = magicSlotData;

            // The starting power is computed as if nothing were selected: selection index 0, the
            // full current MP, and the character's own block value.
            CalcDamageData damageCalcMagic = new CalcDamageData();
            damageCalcMagic.charaData = _charaData;
            damageCalcMagic.magicdata = magic;
            damageCalcMagic.exvalue = magicSlotData.Value;
            damageCalcMagic.Trun = selectMagic.ElapsedTurn;
            damageCalcMagic.MpCost = _charaData.currentMp;
            damageCalcMagic.exMagic = magicSlotData.ExMagic;
            // SelectNum and TotalSelectNum are 0 here, where TotalDamageCalc later passes the
            // selection size for unselected cards.
            damageCalcMagic.SelectNum = 0;
            damageCalcMagic.TotalSelectNum = 0;
            damageCalcMagic.TotalBlockValue = _charaData.blockPrm.BlockValue;
            damageCalcMagic.CmdFieldMagicDatas = selectMagic.cmdFieldMagicDatas;
            damageCalcMagic.TargetCharaData = GetTargetCharaData(targetCharaDatas);
            
            // This value is shown on the card and stored as the slot's baseline in _preMagicLiset
            // for CmdEffect.
            magicViewData.Value = UtilityManager.Ins.CalcPower(damageCalcMagic);
            magicViewData.SEQ = 0;

            // マジックを未入力の時の値を保持しておく
            _preMagicLiset.Find(pm => pm.cOMMANDID == magicSlotData.cOMMANDID).BattleValue = magicViewData.Value;
            // Init and ChangeBattleView(false) run before the move coroutine starts; the coroutine
            // either fades the view in for a draw or switches it on at once.
            commandMagic.CmdObj.GetComponent<MagicCommandManager>().Init(magicViewData, null);
            _uiMagicButton.Add(commandMagic);
            commandMagic.CmdObj.GetComponent<MagicCommandManager>().ChangeBattleView(false);
            // The draw flag and stagger index are read now, so clearing AnimationFlg in SetMagic
            // afterwards does not affect this animation.
            StartCoroutine(CoAjustCommandPosMove(commandMagic.CmdObj, commandMagic.cOMMANDID, magicSlotData.AnimationFlg, cardseq));
            
            // A long hold opens the description and releasing the touch selects or cancels the
            // card through OnMagicCommand.
            commandMagic.CmdObj.GetComponent<MagicCommandManager>().RegisterHoldAction(() =>
            {
                CreateMagicDescription(commandMagic);
            });
            
            // The lambda captures this slot's data, so the card keeps toggling the same slot even
            // as the selection changes.
            commandMagic.CmdObj.GetComponent<MagicCommandManager>().RegisterReleaseActionn(() =>
            {
                OnMagicCommand(magicSlotData);
            });
            commandMagic.CmdObj.GetComponent<MagicCommandManager>().HoldSetting();

            


            // Outside the tutorial, the hover listeners open the description board and close it
            // again.
            if (!UtilityManager.Ins.IsTutorial())
            {
                UtilityManager.Ins.AddEventListenerOnDescription(commandMagic.CmdObj,
                    (_) =>
                    {
                        CreateMagicDescription(commandMagic);
                    },
                    (_) =>
                    {
                        UtilityManager.Ins.DelDescriptionBoard();
                    });
            }
            
            
            // Both effect calls use FastFxFlg as their first-display flag, so turn-start and field
            // power-up effects only play when Init asks for them.
            PlayCmdFieldMagicFx(selectMagic, selectMagic.CardObject, FastFxFlg);
            PlayCommandCreateFx(selectMagic, selectMagic.CardObject, ECARD_FX_PLAY_TYPE.TURNSTART, FastFxFlg);
            
            // Added after the card is fully built; TotalDamageCalc and UpdateMagicIcon rely on
            // each entry having a CardObject.
            _allCommands.Add(selectMagic);
            // Magic whose cost scales with MP starts out showing the character's whole current MP
            // as its cost.
            MpCostUpdate(selectMagic, magic, _charaData.currentMp);
        }
        else
        {
            // Empty slot: builds a reload placeholder that is never added to _commandMagics,
            // _uiMagicButton or _allCommands, so selection, cost and combo code never see it.
            CommandMagic commandMagic = new CommandMagic();
            commandMagic.CmdObj = Instantiate(MagicIconPrefab);
            commandMagic.CmdObj.transform.SetParent(gameObject.transform);
            commandMagic.CmdObj.GetComponent<MagicCommandManager>().Init_reload(magicSlotData.cOMMANDID);
            commandMagic.cOMMANDID = magicSlotData.cOMMANDID;
            // ReloadCard is what GetCommandMagics and navigate mode use to tell placeholders
            // apart.
            commandMagic.ReloadCard = true;
            _allcommandMagics.Add(commandMagic);
            
            // Placeholders fly in from the deck with no stagger delay.
            AjustCommandPosMove(commandMagic.CmdObj, commandMagic.cOMMANDID, true);
            // Tapping a placeholder reloads the deck, the same call the automatic reload in Init
            // makes.
            commandMagic.CmdObj.GetComponent<MagicCommandManager>().Button.RemoveAllAndAddListener(() =>
            {
                BattleManager.Ins.onDeckReload(_charaData, false);
            });
        }
    }
    /// <summary>
    /// For each command-field effect on the card it plays a sound and the effect's FX on the card.
    /// COMMAND_SE is used when COMMAND_SE_DEFAULT is NONE; otherwise the matching clip from the
    /// audio master is played if one exists.
    /// </summary>
    private void PlayCmdFieldMagicFx(COMDATA.SelectMagic selectMagic, GameObject obj, bool firstFlg)
    {
        var magic = selectMagic.magic;
        foreach (var cmd in selectMagic.cmdFieldMagicDatas)
        {
            // When COMMAND_SE_DEFAULT is NONE, the magic's own COMMAND_SE enum is played directly.
            if (cmd.Magic.COMMAND_SE_DEFAULT == AUDIO.ESE.NONE)
            {
                AudioManager.Ins.PlaySE(cmd.Magic.COMMAND_SE);
            }
            else if (GameManager.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs
                         .Count(c => c.ID == cmd.Magic.COMMAND_SE_DEFAULT) > 0)
            {
                AudioManager.Ins.PlaySE(GameManager.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs
                    .Find(c => c.ID == cmd.Magic.COMMAND_SE_DEFAULT).CLIP);
            }
            
            // The field effect's FX plays on the card on each call, whether or not this is the
            // first display.
            UtilityManager.Ins.PlayFx(cmd.Magic.COMMAND_FX, obj.transform);
            
            // 初回表示時に条件を満たしていれば威力上昇の演出を出す
            if (firstFlg && UtilityManager.Ins.CheckSpCondition(magic, cmd.fieldMagicData.FieldMagicCommandConditions) && cmd.fieldMagicData.ECMD_FIELD_MAGIC_TYPE == ECMD_FIELD_MAGIC_TYPE.CMF_ALL)
            {
                // The extra power-up sound and effect need first display, the effect's command
                // condition met, and the CMF_ALL field type, all at once.
                AudioManager.Ins.PlaySE(_systemVariableMaster.ScreenBattle.BUICommandPrefab.COMMAND_POWER_UP_SE);
                UtilityManager.Ins.PlayFx(_systemVariableMaster.ScreenBattle.BUICommandPrefab.COMMAND_POWER_UP_FX, obj.transform);
            }
        }
    }

    /// <summary>
    /// TURNSTART is used when cards are laid out; CARD_SELECTTED is used during TotalDamageCalc
    /// recomputes.
    /// </summary>
    private enum ECARD_FX_PLAY_TYPE
    {
        TURNSTART = 0,
        CARD_SELECTTED = 1,
        
    }
    
    /// <summary>
    /// Decides whether an effect plays and picks its prefab, then shares one sound lookup for both
    /// cases.
    /// </summary>
    private void PlayCommandCreateFx(COMDATA.SelectMagic selectMagic, GameObject obj, ECARD_FX_PLAY_TYPE eCARD_FX_PLAY, bool turnfirst = false)
    {
        bool flag = false;
        Magic magic = selectMagic.magic;
        GameObject commandObj = null;

        // Exactly one case can set flag; with no match nothing plays.
        switch (eCARD_FX_PLAY)
        {
            case ECARD_FX_PLAY_TYPE.TURNSTART:
                // The turn-start effect needs first display, a true CheckCalcTurnValue for the
                // card's elapsed turns, and at least one elapsed turn. The magic must also opt in
                // with CARD_FX_FLG_TURN_START or use the DAMAGE calc kind.
                if (turnfirst && UtilityManager.Ins.CheckCalcTurnValue(magic, selectMagic.ElapsedTurn) && selectMagic.ElapsedTurn != 0)
                {
                    if (magic.CARD_FX_FLG_TURN_START || magic.EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.DAMAGE)
                    {
                        flag = true;
                        commandObj = GameManager.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.COMMAND_TURN_START_FX;
                    }
                }
                break;
            // The selection effect uses the magic's own COMMAND_FX and plays only for magic
            // flagged CARD_FX_FLG_SELECTED.
            case ECARD_FX_PLAY_TYPE.CARD_SELECTTED:
                if (magic.CARD_FX_FLG_SELECTED)
                {
                    flag = true;
                    commandObj = magic.COMMAND_FX;
                }
                break;
        }
        
        // Same sound rule as PlayCmdFieldMagicFx: the direct enum when the default is NONE,
        // otherwise the matching clip if one exists.
        if (flag)
        {
            if (magic.COMMAND_SE_DEFAULT == AUDIO.ESE.NONE)
            {
                AudioManager.Ins.PlaySE(magic.COMMAND_SE);
            }
            else if (GameManager.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs
                         .Count(c => c.ID == magic.COMMAND_SE_DEFAULT) > 0)
            {
                AudioManager.Ins.PlaySE(GameManager.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs
                    .Find(c => c.ID == magic.COMMAND_SE_DEFAULT).CLIP);
            }
            UtilityManager.Ins.PlayFx(commandObj, obj.transform);
        }
    }

    /// <summary>
    /// Release handler for normal cards: tells the screen a common event happened, clears the
    /// pointer and the description board, then toggles the slot.
    /// </summary>
    public void OnMagicCommand(MAGIC.MagicSlotData magicSlot)
    {
        _screenBDUI.GetComponent<BDUIManager>().onCallCommonEventCall();
        Debug.Log("==> Call OnMagicCommand" + magicSlot.cOMMANDID.ToString());
        UtilityManager.Ins.AwayPointer();
        UtilityManager.Ins.DelDescriptionBoard();
        TouchMagicCommand(magicSlot);
    }

    /// <summary>
    /// 自コマンド用の表示位置に移動させる
    /// </summary>
    /// <param name="obj"></param>
    private void AjustCommandPos(GameObject obj, COMDATA.COMMANDID cOMMANDID)
    {
        obj.transform.localScale = _commandVariable.CommandScale;
        switch (cOMMANDID)
        {
            case COMDATA.COMMANDID.TOP:
                obj.transform.localPosition = new Vector3(0, _commandVariable.CommandAdjustPOS);
                break;

            case COMDATA.COMMANDID.RIGHT:
                obj.transform.localPosition = new Vector3(_commandVariable.CommandAdjustPOS, 0);
                break;

            case COMDATA.COMMANDID.BOTTOM:
                obj.transform.localPosition = new Vector3(0, -_commandVariable.CommandAdjustPOS);
                break;

            case COMDATA.COMMANDID.LEFT:
                obj.transform.localPosition = new Vector3(-_commandVariable.CommandAdjustPOS, 0);
                break;
        }
    }

    /// <summary>
    /// Tweenを使用して自コマンド用の表示位置に移動させる
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="cOMMANDID"></param>
    private IEnumerator CoAjustCommandPosMove(GameObject obj, COMDATA.COMMANDID cOMMANDID, bool Draw = false, int seq = 0)
    {
        // Drawn cards start fading in at once, wait seq × DrawBetweenDuration (seq 2 with 0.1 s
        // gives 0.2 s), then play the draw sound and effect and fly from the deck. Other cards are
        // shown and placed immediately.
        if (Draw)
        {
            StartCoroutine(obj.GetComponent<MagicCommandManager>().FadeBattleView(_commandVariable.DrawDuration));
            
            yield return new WaitForSeconds(seq * _commandVariable.DrawBetweenDuration);
            PlaySE(_commandVariable.DrawSE);
            PlayFX(GameManager.Ins.systemVariableMaster.ScreenBattle.BUICommandPrefab.FX_DRAW);
            AjustCommandPosMove(obj, cOMMANDID, Draw);
        }
        else
        {
            // Cards that are not drawn skip the fade and the delay.
            obj.GetComponent<MagicCommandManager>().ChangeBattleView(true);
            AjustCommandPosMove(obj, cOMMANDID, Draw);
        }
    }
    /// <summary>
    /// Slot offsets around the panel centre are TOP (0, d), RIGHT (d, 0), BOTTOM (0, -d) and LEFT
    /// (-d, 0), where d is CommandAdjustPOS. With Draw, each card starts at DeckPos and tweens to
    /// its slot over DrawDuration.
    /// </summary>
    private void AjustCommandPosMove(GameObject obj, COMDATA.COMMANDID cOMMANDID, bool Draw = false)
    {
        // Scale is set before moving so drawn and placed cards match.
        obj.transform.localScale = _commandVariable.CommandScale;
        if (Draw)
        {
            switch (cOMMANDID)
            {
                case COMDATA.COMMANDID.TOP:
                    obj.transform.localPosition = _commandVariable.DeckPos;
                    obj.transform.DOLocalMove(
                        new Vector3(0, _commandVariable.CommandAdjustPOS),
                        _commandVariable.DrawDuration).SetEase(_commandVariable.DrawEase);
                    break;

                case COMDATA.COMMANDID.RIGHT:
                    obj.transform.localPosition = _commandVariable.DeckPos;
                    obj.transform.DOLocalMove(
                        new Vector3(_commandVariable.CommandAdjustPOS, 0),
                        _commandVariable.DrawDuration).SetEase(_commandVariable.DrawEase);
                    break;

                case COMDATA.COMMANDID.BOTTOM:
                    obj.transform.localPosition = _commandVariable.DeckPos;
                    obj.transform.DOLocalMove(
                        new Vector3(0, -_commandVariable.CommandAdjustPOS),
                        _commandVariable.DrawDuration).SetEase(_commandVariable.DrawEase);
                    break;

                case COMDATA.COMMANDID.LEFT:
                    obj.transform.localPosition = _commandVariable.DeckPos;
                    obj.transform.DOLocalMove(
                        new Vector3(-_commandVariable.CommandAdjustPOS, 0),
                        _commandVariable.DrawDuration).SetEase(_commandVariable.DrawEase);
                    break;
            }
        }
        else
        {
            switch (cOMMANDID)
            {
                case COMDATA.COMMANDID.TOP:
                    obj.transform.localPosition = new Vector3(0, _commandVariable.CommandAdjustPOS);
                    break;

                case COMDATA.COMMANDID.RIGHT:
                    obj.transform.localPosition = new Vector3(_commandVariable.CommandAdjustPOS, 0);
                    break;

                case COMDATA.COMMANDID.BOTTOM:
                    obj.transform.localPosition = new Vector3(0, -_commandVariable.CommandAdjustPOS);
                    break;

                case COMDATA.COMMANDID.LEFT:
                    obj.transform.localPosition = new Vector3(-_commandVariable.CommandAdjustPOS, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Remaining MP is current MP minus the costs of the selected cards, e.g. 10 with selected
    /// costs 3 and 4 leaves 3. The status bar's planned spend gets the difference, 7. Each
    /// unselected real card is then marked lacking MP when its cost exceeds what is left.
    /// </summary>
    public void UpdateMagicIcon(bool select = false)
    {
        _remainingMP = _charaData.currentMp;
        foreach (COMDATA.SelectMagic sm in _selectMagics)
        {
            _remainingMP -= sm.MpCost;
        }
        // The select flag is passed to the status bar; SelectMagicCommand passes true and the
        // other callers use false.
        BattleManager.Ins.BCHARs[_charaData.SEQ].GetComponent<BattleActionManager>().BCUIStatus.GetComponent<BDUIStatusManager>().SetPlannedMp(_charaData.currentMp, _charaData.currentMp - _remainingMP, select);

        foreach (CommandMagic cm in _commandMagics)
        {
            // A card counts as selected only when both the slot and the magic ID match a
            // selection; selected cards keep their current look.
            if (_selectMagics.FindIndex(sm => sm.cOMMANDID == cm.cOMMANDID && cm.magic.ID == sm.magic.ID) == -1)
            {
                GameObject GetCM = GetCommand(cm.cOMMANDID);
                // The cost is read from _allCommands, where TotalDamageCalc may have lowered or
                // raised it, rather than from the magic's base cost.
                COMDATA.SelectMagic allCM = _allCommands.Find(sm => sm.cOMMANDID == cm.cOMMANDID);

                // Strictly less: with 3 MP left, a 3-cost card stays available and a 4-cost card
                // is marked.
                if (_remainingMP < allCM.MpCost)
                {
                    GetCM.GetComponent<MagicCommandManager>().ChangeMagicIcon(true);
                }
                else
                {
                    GetCM.GetComponent<MagicCommandManager>().ChangeMagicIcon(false);
                }
            }
        }
    }

    /// <summary>
    /// 引数のCOMMANDIDを元にマジック構造体を持つGameObjectを返す
    /// </summary>
    /// <param name="cOMMANDID"></param>
    /// <returns></returns>
    private GameObject GetCommand(COMDATA.COMMANDID cOMMANDID)
    {
        // Precondition: the slot must hold a real card, because the match is dereferenced
        // directly.
        return _uiMagicButton.Find(um => um.cOMMANDID == cOMMANDID).CmdObj;
    }

    /// <summary>
    /// オブジェクトを消す
    /// </summary>
    public void Terminate()
    {
        // Destroying the object also runs OnDestroy and OnDisable, which dispose the subscriptions
        // and turn off the character's action effect.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Skipボタンを押したときの処理
    /// </summary>
    public void TouchAction()
    {
        // The confirmation only applies while SkipFlg is set; otherwise the selection is committed
        // at once.
        if (GameManager.Ins.SkipFlg)
        {
            // Outside the tutorial, any MP left unspent asks the player to confirm before
            // committing; the tutorial and exactly 0 remaining MP skip the dialog.
            if (!UtilityManager.Ins.IsTutorial() && _remainingMP != 0)
            {
                // SkipFlg is cleared before the dialog, so a second press after closing it commits
                // straight away.
                GameManager.Ins.SkipFlg = false;
                // The panel, card hold indicators and card toggles are locked while the dialog is
                // open so the selection cannot change underneath it.
                gameObject.GetComponent<CanvasGroup>().interactable = false;
                TutorialEnableAllCommandCustomIndicator(false);
                BattleManager.Ins.SubScreenInitialize(true);
                LockCancelButton(true);
                // CancelAction gets no listeners; only OK and Close do anything.
                UnityEvent OkAction = new UnityEvent();
                UnityEvent CancelAction = new UnityEvent();
                UnityEvent CloseAction = new UnityEvent();

                // OK closes the sub screen and commits.
                OkAction.AddListener(() => { BattleManager.Ins.SubScreenInitialize(false); });
                OkAction.AddListener(() => { Action(); });
                // Close unlocks the panel again after a short delay.
                CloseAction.AddListener(() => { StartCoroutine(CoInteractable());});
                CloseAction.AddListener(() => { BattleManager.Ins.SubScreenInitialize(false); });

                // OKとCANCELのアクションが違うパターンは一つ目のAddEventListenerOnDialogのパラメーターをfalseにする
                UtilityManager.Ins.AddEventListenerOnDialog(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TIPS_MP_REMAINDER), OkAction,false, CancelAction, CloseAction);
            }
            else
            {
                Action();
            }
        }
        else
        {
            Action();
        }
    }

    /// <summary>
    /// Keeps the sub canvas non-interactive for 0.5 s after the dialog closes, so a tap that closed
    /// the dialog does not reach the panel, then restores the panel, indicators, sub canvas and
    /// card toggles.
    /// </summary>
    IEnumerator CoInteractable()
    {
        GameManager.Ins.GetSubCanvas().GetComponent<CanvasGroup>().interactable = false;
        yield return new WaitForSeconds(0.5f);
        gameObject.GetComponent<CanvasGroup>().interactable = true;
        TutorialEnableAllCommandCustomIndicator(true);
        GameManager.Ins.GetSubCanvas().GetComponent<CanvasGroup>().interactable = true;
        LockCancelButton(false);
    }

    /// <summary>
    /// Skipボタンを押したときの後段の処理
    /// </summary>
    public void Action()
    {
        // Clears SkipFlg and the planned-MP preview before handing the live selection list and
        // this character's SEQ to BattleManager.
        GameManager.Ins.SkipFlg = false;
        BattleManager.Ins.BCHARs[_charaData.SEQ].GetComponent<BattleActionManager>().BCUIStatus.GetComponent<BDUIStatusManager>().ClearPlannedMp();
        BattleManager.Ins.TouchAction(_selectMagics, _charaData.SEQ);
    }
    
    /// <summary>
    /// スキルを追加・削除した際に残りのスキルのパワーを更新
    /// </summary>
    public void UpdateMagicCalcDamage()
    {
        // Public recompute used when something outside the panel changes power; it rebuilds the
        // unselected list and passes false so no combo sounds play.
        _otherCommands.Clear();
        // コンボ成立la条件分岐
        foreach (COMDATA.SelectMagic command in _allCommands)
        {
            if(_selectMagics.FindIndex(sm => sm.cOMMANDID == command.cOMMANDID ) == -1)
            {
                _otherCommands.Add(command);
            }
        }
        // EffectValue runs after the recompute so up and down effects reflect the new values.
        TotalDamageCalc(_charaData, _selectMagics, _otherCommands, false);
        EffectValue();
    }

    /// <summary>
    /// Clones each enemy in BCHARENEMYs order and gives each clone a fresh buff list of cloned
    /// buffs, so preview buffs added by SetPreTargetBuffDebuff go to the new list and never to the
    /// live enemy's list.
    /// </summary>
    private List<CHAR.CharaData> GetTargetCharaDatas()
    {
        List<CHAR.CharaData> targetCharaDatas = new List<CHAR.CharaData>();
        foreach (GameObject g in BattleManager.Ins.BCHARENEMYs)
        {
            CHAR.CharaData p = g.GetComponent<BattleActionManager>().charaData.Clone();
            p.BuffDEBuffs = new List<COMDATA.BUFFDEBUFF>();
            foreach (COMDATA.BUFFDEBUFF b in g.GetComponent<BattleActionManager>().charaData.BuffDEBuffs)
            {
                p.BuffDEBuffs.Add(b.Clone());
            }
            targetCharaDatas.Add(p);
        }
        return targetCharaDatas;
    }

    private CHAR.CharaData GetTargetCharaData(List<CHAR.CharaData> targetCharaDatas)
    {
        // Returns null unless the current target is an enemy; CalcPower then gets no target.
        CHAR.CharaData targetCharaData = null;
        if (BattleManager.Ins.TempBattleData.CurrentTarget == COMDATA.ECHARATYPE.ENEMY)
        {
            // CTEnemySEQ is used as a position in the list from GetTargetCharaDatas, so it must
            // follow BCHARENEMYs order.
            int atkSeq = BattleManager.Ins.TempBattleData.CTEnemySEQ;
            targetCharaData = targetCharaDatas[atkSeq];
            Debug.Log("ターゲット情報: " + UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, targetCharaData.enemyData.eENEMYID.ToString()) + "SEQ : " + atkSeq);
        }
        return targetCharaData;
    }
    
    /// <summary>
    /// マジックが押されたときの処理
    /// </summary>
    /// <param name="magicSlotData"></param>
    /// <param name="ResumeFlg"></param>
    /// <param name="resumeselect"></param>
    public void SelectMagicCommand(MAGIC.MagicSlotData magicSlotData, bool ResumeFlg = false, COMDATA.SelectMagic resumeselect = null)
    {
        // Combo sounds are on for a live touch; the resume path turns them off below.
        bool CalcCombofrag = true;
        GameObject CM = GetCommand(magicSlotData.cOMMANDID);
        // 入力されたマジックの中身を生成
        COMDATA.SelectMagic selectMagic = new COMDATA.SelectMagic();

        //ダメージ計算用
        selectMagic.cOMMANDID = magicSlotData.cOMMANDID;
        selectMagic.UID = magicSlotData.UID;
        // The magic comes from the slot's real card; the slot must not be a reload placeholder.
        selectMagic.magic = _commandMagics.Find(cm => cm.cOMMANDID == magicSlotData.cOMMANDID).magic;
        selectMagic.magicSlotData = magicSlotData;
        // 構造体にオブジェクトを紐づける
        selectMagic.CardObject = CM;
        selectMagic.ElapsedTurn = magicSlotData.Turn;
        selectMagic.cmdFieldMagicDatas = magicSlotData.cmdFieldMagicDatas;
        selectMagic.exMagic = magicSlotData.ExMagic;

        // MpCost is not set here; TotalDamageCalc assigns it from magic.MPCOST before the costs
        // are summed below.
        Magic magic = selectMagic.magic;

        // 特定の対象を強制する
        if (ResumeFlg == true)
        {
            // Resumed selections reuse the targets saved with them, so restoring after a burst
            // does not pick up whatever is targeted now.
            selectMagic.currentTarget = resumeselect.currentTarget;
            selectMagic.CTEnemySEQ = resumeselect.CTEnemySEQ;
            selectMagic.CTPartySEQ = resumeselect.CTPartySEQ;
        }
        else
        {
            // Live selections take the current target and then apply the magic's forced-target
            // rule.
            selectMagic.currentTarget = BattleManager.Ins.TempBattleData.CurrentTarget;
            selectMagic.CTEnemySEQ = BattleManager.Ins.TempBattleData.CTEnemySEQ;
            selectMagic.CTPartySEQ = BattleManager.Ins.TempBattleData.CTPartySEQ;
            // Forced enemy or party targets only switch the target type; forced self also points
            // both SEQs at this character.
            switch (magic.eFORCETARGET)
            {
                case EFORCETARGET.FORCEENEMYTARGET:
                    selectMagic.currentTarget = COMDATA.ECHARATYPE.ENEMY;
                    selectMagic.CTEnemySEQ = BattleManager.Ins.TempBattleData.CTEnemySEQ;
                    selectMagic.CTPartySEQ = BattleManager.Ins.TempBattleData.CTPartySEQ;
                    break;
                case EFORCETARGET.FORCEPARTYTARGET:
                    selectMagic.currentTarget = COMDATA.ECHARATYPE.PLAYER;
                    selectMagic.CTEnemySEQ = BattleManager.Ins.TempBattleData.CTEnemySEQ;
                    selectMagic.CTPartySEQ = BattleManager.Ins.TempBattleData.CTPartySEQ;
                    break;
                case EFORCETARGET.FORCESELFTARGET:
                    selectMagic.currentTarget = COMDATA.ECHARATYPE.PLAYER;
                    selectMagic.CTEnemySEQ = _charaData.SEQ;
                    selectMagic.CTPartySEQ = _charaData.SEQ;
                    break;
            }
        }
        // Appended last, so the selection order is the touch order that combos and carried effects
        // depend on.
        _selectMagics.Add(selectMagic);

        // バトル再開用にリストに登録
        // coRedrawSelectMagicから呼び出されたときはスキップ
        if (ResumeFlg == true)
        {
            // バースト中には無効
            CalcCombofrag = false;
        }
        else
        {
            // The save copy of the selection is replaced only on live touches, so a resume replay
            // does not overwrite the list it is reading from.
            _saveData.tmpBattleData.resumeCommand.selectMagics.Clear();
            _saveData.tmpBattleData.resumeCommand.selectMagics.AddRange(_selectMagics);
            _saveData.tmpBattleData.resumeCommand.SEQ = _charaData.SEQ;
        }

        // Rebuilt before the recompute so the new card is no longer counted as unselected.
        _otherCommands.Clear();
        // コンボ成立la条件分岐
        foreach (COMDATA.SelectMagic command in _allCommands)
        {
            if(_selectMagics.FindIndex(sm => sm.cOMMANDID == command.cOMMANDID ) == -1)
            {
                _otherCommands.Add(command);
            }
        }
        // CalcCombofrag is false during a resume, which stops the combo and special-effect sounds
        // in TotalDamageCalc.
        TotalDamageCalc(_charaData, _selectMagics, _otherCommands, CalcCombofrag);
        // Chain signs are checked only among the unselected cards.
        CheckMagicChain(_otherCommands);
        // Must follow TotalDamageCalc, since it compares the freshly computed BattleValues with
        // each slot's stored value.
        EffectValue();

        
        // メッセージログのコンボ入力状況を更新
        BattleManager.Ins.UpdateMessage(true, magicSlotData.cOMMANDID, _selectMagics);

        // 選択中の全てのスキルのプレイヤーの所持MPが変化
        int allCost = 0;
        // Uses the MpCost values TotalDamageCalc just set, including reductions from special
        // effects and 0 for MP-scaled magic.
        foreach (COMDATA.SelectMagic sm in _selectMagics)
        {
            allCost += sm.MpCost;
        }
        // UpdateMagicIcon recomputes the same value and then greys out cards that no longer fit.
        _remainingMP = _charaData.currentMp - allCost;
        UpdateMagicIcon(true);
        if (ResumeFlg == false)
        {
            // バースト中は音響しない
            AudioManager.Ins.PlaySE(ESE.MAGIC_SELECT, true);
        }
        // The option button returns only when nothing is selected; SwitchAction(true) runs only on
        // the first selection, so the attack animation does not replay for the second, third or
        // fourth card.
        if (_selectMagics.Count == 0)
        {
            OptionButtonManager.Ins.ForceSwitchOptionButton(true);
            SwitchAction(false);
        }
        else
        {
            OptionButtonManager.Ins.ForceSwitchOptionButton(false);
            if(_selectMagics.Count == 1)
            {
                SwitchAction(true);
            }
        }
    }

    private void CanselEffect(COMDATA.SelectMagic selectMagic)
    {
        foreach (COMDATA.SelectMagic sm in _allCommands)
        {
        }
    }
    
    /// <summary>
    /// Same cloning as GetTargetCharaDatas, for the acting character: preview buffs go to a fresh
    /// list on the clone.
    /// </summary>
    private CHAR.CharaData GetCharaData(CHAR.CharaData charaData)
    {
        // TotalDamageCalc applies preview buffs to this clone, never to the character passed in.
        CHAR.CharaData p = charaData.Clone();
        p.BuffDEBuffs = new List<COMDATA.BUFFDEBUFF>();
        foreach (COMDATA.BUFFDEBUFF b in charaData.BuffDEBuffs)
        {
            p.BuffDEBuffs.Add(b.Clone());
        }
        return p;
    }

    /// <summary>
    /// バフデバフをセットする
    /// </summary>
    /// <param name="charaData"></param>
    /// <param name="buffDebuffIndividual"></param>
    private void SetBuffDebuff(CHAR.CharaData charaData, BU.BuffDebuffIndividualData buffDebuffIndividual)
    {
        // The master entry is looked up by ID and dereferenced, so the ID must exist in the buff
        // master.
        BU.BuffDebuff bd = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(bf => bf.ID == buffDebuffIndividual.EBUFFDEBUFFID);
        COMDATA.BUFFDEBUFF buff = new COMDATA.BUFFDEBUFF();
        buff.ID = bd.ID;
        buff.CATEGORY = bd.CATEGORY;
        buff.ENDTYPE = bd.ENDTYPE;
        buff.vALUTYPE = bd.vALUTYPE;
        // If the character already has this buff and the master sets NO_DUPLICATION_TURNUPDATE,
        // nothing is added; otherwise a second entry with the same ID is appended.
        foreach (COMDATA.BUFFDEBUFF buffDebuff in charaData.BuffDEBuffs)
        {
            if (buffDebuff.ID == buff.ID)
            {
                if (bd.NO_DUPLICATION_TURNUPDATE == true)
                {
                    return;
                }
            }
        }
        // -1 means use the master default: TURN -1 with a master TURN of 3 gives 3 turns.
        if (buffDebuffIndividual.TURN == -1)
        {
            buff.TURN = bd.TURN;
        }
        else
        {
            buff.TURN = buffDebuffIndividual.TURN;
        }
        // The value follows the same -1 rule as the turn count.
        if (buffDebuffIndividual.VALUE == -1)
        {
            buff.Value = bd.VALUE;
        }
        else
        {
            buff.Value = buffDebuffIndividual.VALUE;
        }
        charaData.BuffDEBuffs.Add(buff);
    }

    /// <summary>
    /// 技による補正
    /// </summary>
    /// <param name="charaData"></param>
    /// <param name="selectMagic"></param>
    private void SetPreBuffDebuff(CHAR.CharaData charaData, COMDATA.SelectMagic selectMagic)
    {
        // Self buffs from SELF_BUFF sub kinds are applied whatever the target; target buffs,
        // target debuffs and debuff clears go to this copy only when the magic targets the player
        // side.
        MAGIC.Magic magic = selectMagic.magic;
        // 自バフ
        foreach (MagicSubKindData kindData in magic.MAGICKINDs)
        {
            // Each buff listed under a SELF_BUFF sub kind goes through SetBuffDebuff, so the
            // no-duplication and -1 default rules apply.
            if (kindData.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.SELF_BUFF)
            {
                foreach (BU.BuffDebuffIndividualData buffDebuff in kindData.BUFFDEBUFFIDs)
                {
                    SetBuffDebuff(charaData, buffDebuff);
                }
            }
        }

        // プレイヤー対象のみ
        if (selectMagic.currentTarget != COMDATA.ECHARATYPE.PLAYER)
        {
            return;
        }

        // The target effects are skipped when the chosen party member is someone else and the
        // magic has RANGE; otherwise they are applied to this character's copy.
        if(selectMagic.CTPartySEQ != charaData.SEQ && magic.RANGE)
        {
            // パーティ対象かつ範囲スキルの時に攻撃対象にバフを入れる
            return;
        }
        
        // Buffs and debuffs from TARGET sub kinds go through SetBuffDebuff; DEBUFF_CLEAR clears
        // debuffs on the copy using the sub kind's EX_VALUE.
        foreach (MagicSubKindData kindData in magic.MAGICKINDs)
        {
            EMAGIC_SUB_KIND eMAGIC_SUB_KIND = kindData.eMAGIC_SUB_KIND;
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.TARGET_DEBUFF:
                case EMAGIC_SUB_KIND.TARGET_BUFF:
                    foreach (BU.BuffDebuffIndividualData buffDebuff in kindData.BUFFDEBUFFIDs)
                    {
                        SetBuffDebuff(charaData, buffDebuff);
                    }
                    break;
                // The final false is passed through to ClearDebuffBuff as written.
                case EMAGIC_SUB_KIND.DEBUFF_CLEAR:
                    UtilityManager.Ins.ClearDebuffBuff(BU.EBUFFCATEGORY.DEBUFF, kindData.EX_VALUE, charaData, false);
                    break;
            }
        }
    }
    
    /// <summary>
    /// 技による補正
    /// </summary>
    /// <param name="targetcharaData"></param>
    /// <param name="selectMagic"></param>
    private void SetPreTargetBuffDebuff(List<CHAR.CharaData> targetcharaData, COMDATA.SelectMagic selectMagic)
    {
        // 今見てるキャラ（プレイヤー対象のルキアやスキテルにつくわけではない）へのバフデバフを保持しているため
        // 自バフ処理をスキップ
        if (selectMagic.currentTarget == COMDATA.ECHARATYPE.PLAYER)
        {
            return;
        }

        // Enemy-side magic: the target clone is found by SEQ, while GetTargetCharaData indexes by
        // position, and the result is dereferenced below.
        CHAR.CharaData charaData = targetcharaData.Find(cd => cd.SEQ == selectMagic.CTEnemySEQ);

        MAGIC.Magic magic = selectMagic.magic;
        // Same RANGE and party-member rule as in SetPreBuffDebuff, here applied to the enemy
        // clone.
        if (selectMagic.CTPartySEQ != charaData.SEQ && magic.RANGE)
        {
            // パーティ対象かつ範囲スキルの時に攻撃対象にバフを入れる
            return;
        }

        // Target buffs, debuffs and debuff clears land on the enemy clone, so later cards in the
        // preview compute against the buffed enemy.
        foreach (MagicSubKindData kindData in magic.MAGICKINDs)
        {
            EMAGIC_SUB_KIND eMAGIC_SUB_KIND = kindData.eMAGIC_SUB_KIND;
            switch (eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.TARGET_DEBUFF:
                case EMAGIC_SUB_KIND.TARGET_BUFF:
                    foreach (BU.BuffDebuffIndividualData buffDebuff in kindData.BUFFDEBUFFIDs)
                    {
                        SetBuffDebuff(charaData, buffDebuff);
                    }
                    break;

                case EMAGIC_SUB_KIND.DEBUFF_CLEAR:
                    UtilityManager.Ins.ClearDebuffBuff(BU.EBUFFCATEGORY.DEBUFF, kindData.EX_VALUE, charaData, false);
                    break;
            }
        }
    }

    #region マジックチェイン関連 

    /// <summary>
    /// 攻撃スキルやバフ・デバフ等必要な対象の計算をする
    /// </summary>
    /// <param name="charaData"></param>
    /// <param name="SelectedMagics"></param>
    /// <param name="OtherMagics"></param>
    /// <param name="AddCommandFlg"></param>
    private void TotalDamageCalc(CHAR.CharaData charaData, List<COMDATA.SelectMagic> SelectedMagics, List<COMDATA.SelectMagic> OtherMagics, bool AddCommandFlg)
    {
        //ダメージ計算前にいったん全ての効果値をクリアする
        foreach (COMDATA.SelectMagic OtherMagic in OtherMagics)
        {
            // Each call first resets every card's cost, combo value, combo flag, special-effect
            // list and combo effects, so the result depends only on the current selection and its
            // order.
            OtherMagic.MpCost = OtherMagic.magic.MPCOST;
            OtherMagic.ComboValue = 0;
            OtherMagic.ComboSuccessFlag = false;
            OtherMagic.specialMagicIces.Clear();
            OtherMagic.CardObject.GetComponent<MagicCommandManager>().SetComboSuccessEffect(false, false);
            OtherMagic.CardObject.GetComponent<MagicCommandManager>().SetComboChanceEffect(false, false);
            OtherMagic.CardObject.GetComponent<MagicCommandManager>().UpdateMpCost(OtherMagic.MpCost);
        }
        // The same reset for selected cards.
        foreach (COMDATA.SelectMagic SelectedMagic in SelectedMagics)
        {
            SelectedMagic.MpCost = SelectedMagic.magic.MPCOST;
            SelectedMagic.ComboValue = 0;
            SelectedMagic.ComboSuccessFlag = false;
            SelectedMagic.specialMagicIces.Clear();
            SelectedMagic.CardObject.GetComponent<MagicCommandManager>().SetComboSuccessEffect(false, false);
            SelectedMagic.CardObject.GetComponent<MagicCommandManager>().SetComboChanceEffect(false, false);
            SelectedMagic.CardObject.GetComponent<MagicCommandManager>().UpdateMpCost(SelectedMagic.MpCost);
        }

        // 選択済みスキルの消費MP合計
        int moveMpCost = 0;

        // Position of the card being processed; used to find the newest card.
        int count0 = 0;

        // Special effects carried forward through the selection. Each card receives a copy of what
        // earlier cards granted, and then NEXT_CARD_ONLY effects are dropped, so they reach only
        // the next card. If card 1 grants such an effect X, card 2 receives X and card 3 does not.
        List<SpecialMagicEx> ates = new List<SpecialMagicEx>();
        foreach (COMDATA.SelectMagic selectedMagic in SelectedMagics)
        {
            // 前のカードから引き継いだ特効の入手
            List<SpecialMagicEx> specialMagics = new List<SpecialMagicEx>();
            // The copy is taken before the removal, so the next card still receives effects
            // limited to one card.
            MAGIC.Magic magic = selectedMagic.magic;
            // A card adds its own effect to ates only after taking its copy, so it never receives
            // its own effect.
            specialMagics.AddRange(ates);
            // One-card effects are removed once a card has received them.
            ates.RemoveAll(rt => rt.TurnFlg);
            //消費MP低減の特効は自身に効かない
            if (!magic.NOT_AFFECTED_BY_SP_EFFECT)
            {
                //特効の取得
                selectedMagic.specialMagicIces = specialMagics;
            }
            //スキル発動時に特効付与がついていたらそれを計算
            if (magic.specialMagic.cALCTYPE != ECALCTYPE.NONE)
            {
                // 特効の付与
                SpecialMagicEx sME = new SpecialMagicEx();
                // The effect records the granting slot, magic and ExMagic; the granting magic is
                // later passed to CalcBasePower to size MP reductions.
                sME.cALCTYPE = magic.specialMagic.cALCTYPE;
                sME.sPCommandConditions = magic.specialMagic.sPCommandConditions;
                sME.CID = selectedMagic.cOMMANDID;
                sME.magic = magic;
                sME.exMagic = selectedMagic.exMagic;

                // Any NEXT_CARD_ONLY condition makes the whole effect one-card.
                if (magic.specialMagic.sPCommandConditions.FindIndex(sp => sp.eSPCONDITIONTYPE == ESPCONDITIONTYPE.NEXT_CARD_ONLY) != -1)
                {
                    // 次のカードに使用効果を使用
                    sME.TurnFlg = true;
                }
                else
                {
                    sME.TurnFlg = false;
                }

                // Effects without that condition stay in ates for every later card and for the
                // unselected preview.
                ates.Add(sME);

                // 最後に選択したカードの場合のみSEを鳴らす
                if (count0 == SelectedMagics.Count - 1)
                {
                    // The special-effect sound plays only when the newest card grants an effect
                    // and sounds are enabled, so re-running the calculation for older cards stays
                    // silent.
                    if (AddCommandFlg)
                    {
                        if (magic.COMMAND_SE_DEFAULT == AUDIO.ESE.NONE)
                        {
                            AudioManager.Ins.PlaySE(magic.COMMAND_SE);
                        }
                        else if (GameManager.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count(c => c.ID == magic.COMMAND_SE_DEFAULT) > 0)
                        {
                            AudioManager.Ins.PlaySE(GameManager.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs
                                .Find(c => c.ID == magic.COMMAND_SE_DEFAULT).CLIP);
                        }
                    }               
                }
            }
            // Incremented on each card, whether or not it grants an effect.
            count0++;
        }
        // 次の攻撃に引き継ぐ
        foreach (COMDATA.SelectMagic OtherMagic in OtherMagics)
        {
            // All unselected cards share the same final ates list, so each previews as if it were
            // the next card chosen.
            OtherMagic.specialMagicIces = ates;
        }


        // Combos are matched in order: from each selected card whose ID starts a combo, the combo
        // IDs are compared with the selection one position at a time. On a full match, the card at
        // the last matched position gets the combo's VALUE. With CONBOs [A, B] and a selection of
        // [A, B], the bonus goes to position 1.
        List<Ability> MagicChainEvents = UtilityManager.Ins.GetComboAbility(charaData);
        List<COMDATA.SelectMagic> ComboSuccessCards = new List<COMDATA.SelectMagic>();

        //スロットが空いている場合配列にコンボの必要なスキルがあるか
        //配列の中の物がスキルに当たるか
        //マジックチェインは現在入力済みのコマンドを元に成功状態を把握し
        //コンボスキルが入ったらその矢印をTrue
        //コンボが完成したらコンボボーナス対象の矢印を配置
        // カードの処理は0から順に右の順番
        int cardCounter = 0;
        // cardCounter is the position of this starting card in the selection.
        foreach (COMDATA.SelectMagic magic in SelectedMagics)
        {
            foreach (Ability abi in MagicChainEvents)
            {
                // Only a card whose ID equals the combo's first element can start it.
                if (MagicChainEvents.Count != 0 && magic.magic.ID == abi.CONBOs[0])
                {
                    bool flag = true;
                    bool EmptyFlg = false;
                    // i walks the selection and j counts matched combo elements; after the loop, i
                    // is one past the last match.
                    int i = cardCounter;
                    int j = 0;
                    foreach (EMAGICID com in abi.CONBOs)
                    {

                        // Four is the number of slots, so a combo that would run past the fourth
                        // card fails.
                        if (i == 4)
                        {
                            flag = false;
                            break;
                        }
                        // The selection ran out before the combo did: the combo is still
                        // reachable, and j is the index of the first missing element.
                        if (SelectedMagics.Count < (i + 1))
                        {
                            EmptyFlg = true;
                            flag = false;
                            break;
                        }
                        // Any mismatch ends this attempt; later starting positions are tried on
                        // their own passes.
                        if (com != SelectedMagics[i].magic.ID)
                        {
                            flag = false;
                            break;
                        }
                        j++;
                        i++;
                    }
                    // On success, SelectedMagics[i-1] is the card that completes the combo and
                    // receives the bonus.
                    if (flag == true)
                    {
                        UnityEngine.Debug.Log("コンボ成立:" + UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT , abi.ID.ToString()));
                        // When the magic-chain counter has counts from other characters, the bonus
                        // is scaled by UnisonDamageRate at the counter's list size.
                        if (BattleManager.Ins.TempBattleData.magicChainCounter.HasOtherCounts(charaData.PlayerData.eCHARAID))
                        {
                            //特効で共鳴カウンターを参照したときに使う値
                            int counterCount = BattleManager.Ins.TempBattleData.magicChainCounter.GetCountListSize();
                            float RATE = _systemVariableMaster.ScreenBattle.BUICommandPrefab.UnisonDamageRate[counterCount];

                            // VALUE is added and the card's whole ComboValue, including bonuses
                            // from earlier combos ending on the same card, is multiplied and
                            // truncated: VALUE 20 with rate 1.5 on an empty card gives 30.
                            SelectedMagics[i-1].ComboValue += abi.VALUE;
                            SelectedMagics[i-1].ComboValue = (int)(SelectedMagics[i-1].ComboValue * RATE);

                            Debug.Log($"MagicChainCounter Count: {counterCount}");
                            Debug.Log($"Combo Rate for Count {counterCount}: {RATE} {abi.VALUE}");
                            Debug.Log($"ComboValue after calculation: {SelectedMagics[i-1].ComboValue}");

                            SelectedMagics[i-1].CardObject.GetComponent<MagicCommandManager>().SetComboChanceEffect(false, false);
                            SelectedMagics[i-1].CardObject.GetComponent<MagicCommandManager>().SetComboSuccessEffect(true, true);
                        }
                        else
                        {
                            // Without other counts, VALUE is added unscaled and the success effect
                            // uses its plain form.
                            SelectedMagics[i-1].ComboValue += abi.VALUE;
                            SelectedMagics[i-1].CardObject.GetComponent<MagicCommandManager>().SetComboChanceEffect(false, false);
                            SelectedMagics[i-1].CardObject.GetComponent<MagicCommandManager>().SetComboSuccessEffect(true, false);
                        }

                        // Marks the closing card for combo-success handling.
                        SelectedMagics[i-1].ComboSuccessFlag = true;
                        // The success sound plays only when the combo ends on the newest card and
                        // sounds are enabled; the two extra sounds need other counts on the
                        // magic-chain counter.
                        if (i-1 == SelectedMagics.Count - 1)
                        {
                            if (AddCommandFlg)
                            {
                                //コンボが成立したときのSE
                                AudioManager.Ins.PlaySE(ESE.COMBO_SUCCESS);
                                //SE演出をマジックチェイン数に応じて変更する
                                if(BattleManager.Ins.TempBattleData.magicChainCounter.HasOtherCounts(charaData.PlayerData.eCHARAID))
                                {
                                    AudioManager.Ins.PlaySE(ESE.se_btl_charge_fire_l);
                                    AudioManager.Ins.PlaySE(ESE.se_btl_twinkl);
                                }
                            }
                        }
                    }
                    // The selection is a prefix of the combo, so unselected cards matching the
                    // next needed ID get a preview bonus. With CONBOs [A, B, C] and a selection of
                    // [A, B], j is 2 and an unselected C is boosted.
                    if (EmptyFlg == true)
                    {
                        // 未入力のカードでコンボが完成する場合はコンボ値を加算しておく
                        foreach (COMDATA.SelectMagic other in OtherMagics)
                        {
                            // Matching is by magic ID, so two unselected cards with the same ID
                            // both receive the bonus.
                            if (other.magic.ID == abi.CONBOs[j])
                            {
                                // This preview bonus is multiplied by UnisonDamageRate whether or
                                // not the counter has other counts.
                                int counterCount = BattleManager.Ins.TempBattleData.magicChainCounter.GetCountListSize();
                                float RATE = _systemVariableMaster.ScreenBattle.BUICommandPrefab.UnisonDamageRate[counterCount];
                                Debug.Log($"MagicChainCounter Count: {counterCount}");
                                Debug.Log($"Combo Rate for Count {counterCount}: {RATE} {abi.VALUE}");
                                other.ComboValue += abi.VALUE;
                                other.ComboValue = (int)(other.ComboValue * RATE);
                                Debug.Log($"ComboValue after calculation: {other.ComboValue}");
                                // Collected so the loop over unselected cards can show their
                                // combo-chance effect.
                                ComboSuccessCards.Add(other);
                            }
                        }
                    }
                }
            }
            // コンボ表示
            cardCounter++;
        }

        //コンボ参考表示で参考にする引数
        CHAR.CharaData charaDataCopy = GetCharaData(charaData);
        // Running block total, starting from the character's current block and carried through the
        // selected cards in order.
        int TotalBlockValue = charaData.blockPrm.BlockValue;
        int count = 0;
        // Fresh enemy clones collect the target buffs of the selected cards, which the unselected
        // preview then reads.
        List<CHAR.CharaData> enemyCharaDatas = GetTargetCharaDatas();
        // First pass over the selection: applies preview buffs in order, fixes each card's final
        // MP cost, and carries the block total forward. Powers of selected cards are computed in a
        // later pass.
        foreach (COMDATA.SelectMagic command in SelectedMagics)
        {
            Magic cmdMagic = command.magic;
            // Each card sees the block total left by the cards before it.
            command.BlockValue = TotalBlockValue;
            //自バフ・ターゲットバフ
            SetPreBuffDebuff(charaDataCopy, command);
            SetPreTargetBuffDebuff(enemyCharaDatas, command);
            foreach (SpecialMagicEx se in command.specialMagicIces)
            {
                // 消費MP低減の特効
                if (UtilityManager.Ins.CheckSpCondition(cmdMagic, se.sPCommandConditions) && se.cALCTYPE == ECALCTYPE.MpCostSubtraction)
                {
                    // MP reduction: the cost drops by the granting magic's base power and never
                    // below 0, e.g. cost 3 with a reduction of 5 gives 0, and cost 5 with a
                    // reduction of 2 gives 3.
                    int usingMp = cmdMagic.MPCOST; // 攻撃消費MP
                    int SubtractionValue = UtilityManager.Ins.CalcBasePower(se.magic);
                    // The floor compares against the base MPCOST, so several reductions on one
                    // card each start from the base cost.
                    if (cmdMagic.MPCOST - SubtractionValue < 0)
                    {
                        usingMp = 0;
                    }
                    else
                    {
                        usingMp -= SubtractionValue;
                    }
                    command.MpCost = usingMp;
                    command.CardObject.GetComponent<MagicCommandManager>().UpdateMpCost(usingMp);
                }
            }
            // MP依存のスキルは消費MPの合計に含めない
            if (cmdMagic.EMAGIC_POWER_CALC_KIND == MAGIC.EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE)
            {
                // MP-scaled magic adds nothing to the total spent here; the unselected preview
                // computes with the MP left after the other selected cards.
                command.MpCost = 0;
            }
            // moveMpCost ends as the MP spent by the whole selection, which the later passes
            // subtract from current MP.
            moveMpCost += command.MpCost;
            // ブロック破壊を持つ場合はブロック値をリセット
            if (cmdMagic.MAGICKINDs.FindIndex(mg => mg.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.BLOCK_BREAK) != -1)
            {
                // Block break wipes the running block total; cards after this one start from 0
                // unless a later block card adds to it.
                TotalBlockValue = 0;
            }
            // Incremented before the carry loop, so the loop below starts at the card after this
            // one.
            count++;
            // ブロックスキルは以降のカードにブロック値を引き継ぐ
            if (cmdMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.BLOCK)
            {
                // A block card's power is computed with its combo value, carried effects and
                // selection position, then added to the running total.
                CalcDamageData blockCalcData = new CalcDamageData();
                blockCalcData.charaData = _charaData;
                blockCalcData.magicdata = cmdMagic;
                blockCalcData.exvalue = command.magicSlotData.Value;
                blockCalcData.combovalue = command.ComboValue;
                blockCalcData.specialMagicIces = command.specialMagicIces;
                blockCalcData.Trun = command.ElapsedTurn;
                blockCalcData.MpCost = command.MpCost;
                blockCalcData.exMagic = command.magicSlotData.ExMagic;
                blockCalcData.SelectNum = SelectedMagics.FindIndex(sm => sm.cOMMANDID == command.cOMMANDID);
                blockCalcData.TotalSelectNum = SelectedMagics.Count - 1;
                blockCalcData.TargetCharaData = GetTargetCharaData(enemyCharaDatas);

                int blockValue = UtilityManager.Ins.CalcPower(blockCalcData);
                TotalBlockValue += blockValue;
                command.BlockValue = TotalBlockValue;
                // Later selected cards get the new total; each of them is overwritten again in
                // turn if another block card follows.
                for (int n = count; n < SelectedMagics.Count; n++)
                {
                    SelectedMagics[n].BlockValue = TotalBlockValue;
                }
            }
        }

        // Second pass, over unselected cards: they preview their power as if picked next, using
        // the buffed character copy, MP left after the selection, the final block total and a
        // selection index equal to the selection count.
        foreach (COMDATA.SelectMagic command in OtherMagics)
        {
            Magic magic = command.magic;
            // Cards in ComboSuccessCards, matched by magic ID, show the combo-chance effect, and
            // its unison form when other counts exist; the others have it cleared.
            if (ComboSuccessCards.FindIndex(cm => cm.magic.ID == magic.ID) == -1)
            {
                command.CardObject.GetComponent<MagicCommandManager>().SetComboChanceEffect(false, false);
            }
            else
            {
                // The chance sound plays once per matching unselected card when sounds are
                // enabled.
                bool unisonFlg = BattleManager.Ins.TempBattleData.magicChainCounter.HasOtherCounts(charaData.PlayerData.eCHARAID);
                command.CardObject.GetComponent<MagicCommandManager>().SetComboChanceEffect(true, unisonFlg);
                if (AddCommandFlg)
                {
                    //コンボの機会が発生したときのSE
                    AudioManager.Ins.PlaySE(ESE.COMBO_CHANCE);
                }
            }
            // プレイヤーデータの複製
            List<CommandEffect> cManager = new List<CommandEffect>();
            // Each carried effect whose condition this card meets is listed for display, and MP
            // reductions lower the card's shown cost from its base, floored at 0.
            foreach (SpecialMagicEx se in command.specialMagicIces)
            {
                // 特効の条件を満たしているかチェック
                if (UtilityManager.Ins.CheckSpCondition(magic, se.sPCommandConditions))
                {
                    // 実際に与えるエフェクト
                    CommandEffect ce = new CommandEffect();
                    ce.magic = se.magic;
                    ce.CID = se.CID;

                    cManager.Add(ce);

                    if (se.cALCTYPE == ECALCTYPE.MpCostSubtraction)
                    {
                        int usingMp = magic.MPCOST; // 攻撃消費MP
                        int SubtractionValue = UtilityManager.Ins.CalcBasePower(se.magic);
                        if (magic.MPCOST - SubtractionValue < 0)
                        {
                            usingMp = 0;
                        }
                        else
                        {
                            usingMp -= SubtractionValue;
                        }
                        command.MpCost = usingMp;
                        command.CardObject.GetComponent<MagicCommandManager>().UpdateMpCost(usingMp);
                    }
                }
            }

            // The card shows which carried effects apply to it.
            command.CardObject.GetComponent<MagicCommandManager>().SetCommandEffect(cManager);

            // Powers use the shared character copy, which already holds every selected card's
            // buffs.
            CalcDamageData damageCalcMagic = new CalcDamageData();
            damageCalcMagic.charaData = charaDataCopy;
            damageCalcMagic.magicdata = magic;
            damageCalcMagic.exvalue = command.magicSlotData.Value;
            damageCalcMagic.combovalue = command.ComboValue;
            damageCalcMagic.specialMagicIces = command.specialMagicIces;
            damageCalcMagic.Trun = command.ElapsedTurn;
            damageCalcMagic.exMagic = command.magicSlotData.ExMagic;
            // Cards that scale with MP see only the MP left after the selection.
            damageCalcMagic.MpCost = charaData.currentMp - moveMpCost;
            damageCalcMagic.TotalBlockValue = TotalBlockValue;
            // SelectNum equals the selection count, so the card is valued in the position it would
            // take if chosen next.
            damageCalcMagic.SelectNum = SelectedMagics.Count;
            damageCalcMagic.TotalSelectNum = SelectedMagics.Count;
            damageCalcMagic.TargetCharaData = GetTargetCharaData(enemyCharaDatas);
            damageCalcMagic.CmdFieldMagicDatas = command.cmdFieldMagicDatas;
                
            // Stored on the SelectMagic as well as shown, so CmdEffect can compare it with the
            // slot's previous value.
            int magiccalc = UtilityManager.Ins.CalcPower(damageCalcMagic);

            command.BattleValue = magiccalc;
            command.CardObject.GetComponent<MagicCommandManager>().UpdateValue(magiccalc);
            // Unselected cards whose magic is flagged CARD_FX_FLG_SELECTED play their selection
            // effect on each recompute.
            PlayCommandCreateFx(command, command.CardObject, ECARD_FX_PLAY_TYPE.CARD_SELECTTED);
            // M16-51 MP消費量の計算後にmp表示/UI表示情報を更新
            MpCostUpdate(command, magic, charaData.currentMp - moveMpCost);
        }

        //ターゲットバフも追加
        charaDataCopy = GetCharaData(charaData);
        // Third pass, over selected cards, starts from fresh clones so each card sees only the
        // buffs of cards before it; its own buffs are applied after its power is computed.
        enemyCharaDatas = GetTargetCharaDatas();
        // Each selected card's power uses its carried effects, combo value, block value from the
        // first pass and its position in the selection.
        foreach (COMDATA.SelectMagic command in SelectedMagics)
        {
            List<CommandEffect> cManager = new List<CommandEffect>();
            Magic cmdMagic = command.magic;
            foreach (SpecialMagicEx se in command.specialMagicIces)
            {
                // 特効の条件を満たしているかチェック
                if (UtilityManager.Ins.CheckSpCondition(cmdMagic, se.sPCommandConditions))
                {
                    // 実際に与えるエフェクト
                    CommandEffect ce = new CommandEffect();
                    ce.magic = se.magic;
                    ce.CID = se.CID;
                }
                PlayCommandCreateFx(command, command.CardObject, ECARD_FX_PLAY_TYPE.CARD_SELECTTED);
            }

            // SelectNum is found by slot; TotalSelectNum is the last index, e.g. 2 for three
            // selected cards.
            command.SelectNum = SelectedMagics.FindIndex(sm => sm.cOMMANDID == command.cOMMANDID);
            command.TotalSelectNum = SelectedMagics.Count - 1;
            command.CardObject.GetComponent<MagicCommandManager>().SetCommandEffect(cManager);

            CalcDamageData damageCalcMagic = new CalcDamageData();
            damageCalcMagic.charaData = charaDataCopy;
            damageCalcMagic.magicdata = cmdMagic;
            damageCalcMagic.exvalue = command.magicSlotData.Value;
            damageCalcMagic.combovalue = command.ComboValue;
            damageCalcMagic.specialMagicIces = command.specialMagicIces;
            damageCalcMagic.Trun = command.ElapsedTurn;
            // As in the preview, MP-scaled power sees the MP left after the whole selection.
            damageCalcMagic.MpCost = charaData.currentMp - moveMpCost;
            // Uses the per-card block value from the first pass, not the final total.
            damageCalcMagic.TotalBlockValue = command.BlockValue;
            damageCalcMagic.SelectNum = command.SelectNum;
            damageCalcMagic.exMagic = command.magicSlotData.ExMagic;
            damageCalcMagic.TotalSelectNum = command.TotalSelectNum;
            damageCalcMagic.TargetCharaData = GetTargetCharaData(enemyCharaDatas);
            damageCalcMagic.CmdFieldMagicDatas = command.cmdFieldMagicDatas;

            int magiccalc = UtilityManager.Ins.CalcPower(damageCalcMagic);

            command.BattleValue = magiccalc;
            command.CardObject.GetComponent<MagicCommandManager>().UpdateValue(magiccalc);
            // M16-51 MP消費量の計算後にmp表示/UI表示情報を更新
            MpCostUpdate(command, cmdMagic, charaData.currentMp - moveMpCost);
            //自バフ・ターゲットバフ
            SetPreBuffDebuff(charaDataCopy, command);
            // Applying buffs after the calculation keeps a card from boosting itself and lets
            // later cards see the effect.
            SetPreTargetBuffDebuff(enemyCharaDatas, command);
        }

        //消費MP低減特効があった場合キャラ標準のMPコストよりも下回るな計算に変更する処理（アビリティによる消費MP増減には未対応）
        //特効によって消費MPが0改善されなかったらreturnで下の処理に行かないようにする
        foreach (COMDATA.SelectMagic command in OtherMagics)
        {
            // Final pass, over unselected MP-scaled cards with no MP reduction. It raises a shown
            // cost that fell below the master cost back to that cost: with master MPCOST 3 and 2
            // MP left, the preview set 2 and this restores 3.
            Magic magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs
                .Find(mg => mg.ID == command.magic.ID);
            // Cards carrying an MP reduction keep their reduced cost.
            if (command.specialMagicIces.FindIndex(sm => sm.cALCTYPE == ECALCTYPE.MpCostSubtraction) == -1)
            {
                // The comparison uses the master entry's MPCOST, found by the card's magic ID.
                if (magic.EMAGIC_POWER_CALC_KIND == MAGIC.EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE && command.MpCost < magic.MPCOST)
                {
                    // MpCostUpdate applies this only when the master cost is at least 1.
                    MpCostUpdate(command, magic, magic.MPCOST);
                }
            }
        }
        
    }

    /// <summary>
    /// command側にあるMp
    /// </summary>
    /// <param name="selectMagic"></param>
    /// <param name="magic"></param>
    /// <param name="MpValue"></param>
    private void MpCostUpdate(COMDATA.SelectMagic selectMagic, MAGIC.Magic magic, int MpValue)
    {
        // Only MP-scaled magic follows the MP value, and only when it is at least 1; e.g. 7 MP
        // left makes the card cost 7, while 0 leaves its previous cost shown.
        if ((magic.EMAGIC_POWER_CALC_KIND == MAGIC.EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE && 1 <= MpValue))
        {
            selectMagic.MpCost = MpValue;
            selectMagic.CardObject.GetComponent<MagicCommandManager>().UpdateMpCost(selectMagic.MpCost);
        }
    }
    #endregion

    /// <summary>
    /// コンボ成立チェック
    /// </summary>
    /// <param name="selectMagics"></param>
    /// <param name="seq"></param>
    /// <param name="eMAGICID"></param>
    /// <returns></returns>
    public bool CheckCombo (List<COMDATA.SelectMagic> selectMagics, int seq, EMAGICID eMAGICID)
    {
        // True only when the list is long enough to hold position seq and the magic there has the
        // given ID; a short list returns false.
        bool ComboFlg = false;
        // Count is checked first, so indexing never goes out of range.
        if ( selectMagics.Count > seq && selectMagics[seq].magic.ID == eMAGICID)
        {
            ComboFlg = true;
        }

        return ComboFlg;
    }

    /// <summary>
    /// マジックのキャンセル
    /// </summary>
    /// <param name="cOMMANDID"></param>
    public void CancelMagic(COMDATA.COMMANDID cOMMANDID)
    {
        // Precondition: the slot is currently selected, because the Find result below is
        // dereferenced.
        GameObject CM = GetCommand(cOMMANDID);
        // If the cancelled card grants an MP-reduction effect, the cancel is handed to
        // BattleManager.UpdateCommand and this method returns before any of its own removal or MP
        // updates.
        if (_selectMagics.Find(sm => sm.cOMMANDID == cOMMANDID).magic.specialMagic.cALCTYPE == ECALCTYPE.MpCostSubtraction)
        {
            // The early return also skips the cancel sound and the button updates at the end.
            BattleManager.Ins.UpdateCommand(false, true);
            return;
        }
        else
        {
            // メッセージログのコンボ入力状況を更新
            BattleManager.Ins.UpdateMessage(false, cOMMANDID, _selectMagics);


            // The message log above is updated while the card is still in the list; the removal
            // comes after.
            _selectMagics.RemoveAt(_selectMagics.FindIndex(sm => sm.cOMMANDID == cOMMANDID));

            // バトル再開用にリストに登録
            _saveData.tmpBattleData.resumeCommand.selectMagics.Clear();
            // Only the selected list is rewritten in the save data; its SEQ stays as set at
            // selection time.
            _saveData.tmpBattleData.resumeCommand.selectMagics.AddRange(_selectMagics);

            _otherCommands.Clear();
            // コンボ成立la条件分岐
            foreach (COMDATA.SelectMagic command in _allCommands)
            {
                if(_selectMagics.FindIndex(sm => sm.cOMMANDID == command.cOMMANDID ) == -1)
                {
                    _otherCommands.Add(command);
                }
            }

            // Recompute without sounds so cancelling does not play combo or effect sounds.
            TotalDamageCalc(_charaData, _selectMagics, _otherCommands, false);
            CheckMagicChain(_otherCommands);
            EffectValue();

            // 選択中の全てのスキルのプレイヤーの所持MPが変化
            BattleManager.Ins.MessageUpdateMpCost(_selectMagics);
        }
        // Totals the costs set by the recompute, as in SelectMagicCommand.
        int allCost = 0;
        foreach (COMDATA.SelectMagic sm in _selectMagics)
        {
            allCost += sm.MpCost;
        }
        _remainingMP = _charaData.currentMp - allCost;
        // The planned-MP preview is cleared, and UpdateMagicIcon below sets it again for the
        // reduced selection.
        BattleManager.Ins.BCHARs[_charaData.SEQ].GetComponent<BattleActionManager>().BCUIStatus.GetComponent<BDUIStatusManager>().ClearPlannedMp();

        // Cards that became affordable again lose their MP-shortfall look.
        UpdateMagicIcon();
        AudioManager.Ins.PlaySE(ESE.MAGIC_CANCEL, true);
        // With the selection empty, the option button comes back and the action button returns to
        // its skip state.
        if (_selectMagics.Count == 0)
        {
            OptionButtonManager.Ins.ForceSwitchOptionButton(true);
            SwitchAction(false);
        }
        else
        {
            OptionButtonManager.Ins.ForceSwitchOptionButton(false);
        }
    }

    /// <summary>
    /// スワップボタンの処理
    /// </summary>
    public void SwitchAction(bool actionflg = true)
    {
        // true shows the attack state: the character's action effect and focus effect start, the
        // attack icon slides in and fades up, the guard icon slides out and fades away, and the
        // label reads action. false reverses all of this and restores the skip label.
        if(actionflg)
        {
            // The character's action effect is tied to this state; OnDisable also switches it off
            // when the panel goes away.
            BattleManager.Ins.BCHARs[_charaData.SEQ].GetComponent<BattleActionManager>().PlayActionFX(true);
            _uiActionButton_Change_Attack_Focus_FX.GetComponent<ParticleSystem>().Play();
            _imageAction_icon_Attack.transform.localPosition = new Vector3(0, 15, 0);
            _imageAction_icon_Attack.transform.DOLocalMoveX(-40, 0.05f).SetEase(Ease.OutCirc); ;
            _imageAction_icon_Attack.GetComponent<CanvasGroup>().DOFade(1, 0.1f);
            _imageAction_icon_Guard.transform.localPosition = new Vector3(15, 15, 0);
            _imageAction_icon_Guard.transform.DOLocalMoveX(-40, 0.05f).SetEase(Ease.InCirc);
            _imageAction_icon_Guard.GetComponent<CanvasGroup>().DOFade(0, 0.1f);
            _textAction.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_ACTION);
        }
        else
        {
            // Skip state, used when the selection becomes empty.
            BattleManager.Ins.BCHARs[_charaData.SEQ].GetComponent<BattleActionManager>().PlayActionFX(false);
            _uiActionButton_Change_Attack_Focus_FX.GetComponent<ParticleSystem>().Stop();
            _imageAction_icon_Attack.transform.localPosition = new Vector3(-40, 15, 0);
            _imageAction_icon_Attack.transform.DOLocalMoveX(0, 0.05f).SetEase(Ease.InCirc);
            _imageAction_icon_Attack.GetComponent<CanvasGroup>().DOFade(0, 0.1f);
            _imageAction_icon_Guard.transform.localPosition = new Vector3(-40, 15, 0);
            _imageAction_icon_Guard.transform.DOLocalMoveX(15, 0.05f).SetEase(Ease.OutCirc);
            _imageAction_icon_Guard.GetComponent<CanvasGroup>().DOFade(1, 0.1f);
            _textAction.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_SKIP);
        }
    }
    
    public void TouchMagicCommand(MAGIC.MagicSlotData magicSlotData, bool ResumeFlg = false, COMDATA.SelectMagic selectMagic = null)
    {
        // Locked while the remaining-MP dialog is open or released after it, so neither selecting
        // nor cancelling can happen.
        if (_flgCancelLock)
        {
            return;
        }

        // Precondition: the slot holds a real card, because GetCommand dereferences its match.
        GameObject CM = GetCommand(magicSlotData.cOMMANDID);
        // Cards marked lacking MP or disabled ignore the touch before the toggle.
        if (CM.GetComponent<MagicCommandManager>().MpLack == true)
        {
            return;
        }
        if (CM.GetComponent<MagicCommandManager>().DisableCmdFlg == true)
        {
            return;
        }

        // ButtonPush tracks whether this slot is selected; it is flipped after the cancel or
        // select call so it matches the new state.
        if (CM.GetComponent<MagicCommandManager>().ButtonPush)
        {
            CancelMagic(magicSlotData.cOMMANDID);
            CM.GetComponent<MagicCommandManager>().ButtonPush = false;
        }
        else
        {
            // The resume flag and saved selection pass through so Init can replay earlier choices.
            SelectMagicCommand(magicSlotData, ResumeFlg, selectMagic);
            CM.GetComponent<MagicCommandManager>().ButtonPush = true;
        }
        // The select effect plays for both selecting and cancelling.
        CM.GetComponent<MagicCommandManager>().SelectFX();
    }

    /// <summary>
    /// コマンド以下のボタンの処理
    /// </summary>
    private void CharaChange(E_S_DIRECTION eDIRECTION,  bool Description = false)
    {
        // Forwards the direction to BattleManager; the second parameter is not read.
        BattleManager.Ins.ActionCharaChange(eDIRECTION);
    }

    private void OnDestroy()
    {
        // Releases the hold-indicator subscriptions created while setting up the buttons.
        foreach (var d in _subscriptions)
            d.Dispose();
    }

    private void OnDisable()
    {
        // Reads _charaData, so it relies on Init or InitRash having run before the panel is
        // disabled.
        BattleManager.Ins.BCHARs[_charaData.SEQ].GetComponent<BattleActionManager>().PlayActionFX(false);
    }

    //ラッシュバースト
    public void InitRash(CHAR.CharaData charadata, ABILITY.Ability ability)
    {
        // Rush-burst setup: caches the same references as Init but hides the action, reload and
        // character-change buttons and blanks the deck count. Each card touch is committed on its
        // own through RashSelectMagicCommand.
        _gameManager = GameManager.Ins;
        _magicMaster = GameManager.Ins.magicMaster;
        _charaData = charadata;
        _battleManager = BattleManager.Ins;
        _systemVariableMaster = _gameManager.systemVariableMaster;
        _screenBDUI = _gameManager.GetScreenBDUI();
        _commandVariable = _systemVariableMaster.ScreenBattle.BUICommandPrefab;
        _saveData = GameManager.Ins.GetSaveData();
        
        // With no action button and no reload, Action and TouchReload cannot be reached from this
        // panel.
        _uiActionButton.SetActive(false);
        _uiReloadButton.SetActive(false);
        _buttonCharaChange_R.gameObject.SetActive(false);
        _buttonCharaChange_L.gameObject.SetActive(false);
        _uiDeckCount.GetComponent<TextMeshProUGUI>().text = "";
        // The SP and button setup still runs so hold subscriptions and the cost label are prepared
        // as in Init.
        InitSPCommandButton();
        SetButton();
        // The per-slot previous-power entries must exist before RashIconCreate writes to them.
        InitPreMagic(COMDATA.COMMANDID.TOP);
        InitPreMagic(COMDATA.COMMANDID.RIGHT);
        InitPreMagic(COMDATA.COMMANDID.LEFT);
        InitPreMagic(COMDATA.COMMANDID.BOTTOM);
        
        // RashCards is handed to BattleManager together with this ability's rush element, then
        // laid out as the hand.
        BattleManager.Ins.RashDeckReload(RashCards, _charaData, ability.BURST_SKILL_PRM.RASH_ELEMENT);
        // _remainingMP is not seeded here; UpdateMagicIcon sets it from current MP.
        SetRashMagic(RashCards);
    }
    
    private void SetRashMagic(List<MAGIC.MagicSlotData> RashCards)
    {
        // cardSEQ stays 0, so each rush card is passed a stagger of 0 and drawn cards start
        // together.
        int cardSEQ = 0;
        foreach (MAGIC.MagicSlotData magicSlotData in RashCards)
        {
            // RashIconCreate does not check EmptyFlg; each entry in the list is built as a real
            // card.
            RashIconCreate(magicSlotData, cardSEQ);
        }
        // Marks cards that cost more than the character's current MP.
        UpdateMagicIcon();
    }
    
    /// <summary>
    /// スキルを軸に値を計算してアイコンをロード
    /// </summary>
    /// <param name="magicSlotData"></param>
    private void RashIconCreate(MAGIC.MagicSlotData magicSlotData, int cardseq = 0)
    {
        // Same build as the real-card branch of IconCreate, except that release goes to
        // OnRashMagicCommand, no description hover listeners are added, and the field and
        // turn-start effects are always treated as a first display.
        List<CHAR.CharaData> targetCharaDatas = GetTargetCharaDatas();
        
        CommandMagic commandMagic = new CommandMagic();
        commandMagic.CmdObj = Instantiate(MagicIconPrefab);
        MAGIC.Magic magic = _magicMaster.MAGICs.Find(mg => mg.ID == magicSlotData.EMAGICID).CloneMagic(magicSlotData.ExMagic);
        commandMagic.CmdObj.transform.SetParent(gameObject.transform);
        commandMagic.cOMMANDID = magicSlotData.cOMMANDID;
        commandMagic.magic = magic;
        commandMagic.magicSlot = magicSlotData;
        // Rush cards go into both card lists so GetCommand and SelectMagic lookups work as they do
        // for normal cards.
        _commandMagics.Add(commandMagic);
        _allcommandMagics.Add(commandMagic);

        COMDATA.SelectMagic selectMagic = new COMDATA.SelectMagic();
        selectMagic.cOMMANDID = magicSlotData.cOMMANDID;
        selectMagic.UID = magicSlotData.UID;
        selectMagic.magic = magic;
        selectMagic.magicSlotData = magicSlotData;
        selectMagic.CardObject = commandMagic.CmdObj;
        selectMagic.ElapsedTurn = magicSlotData.Turn;
        selectMagic.cmdFieldMagicDatas = magicSlotData.cmdFieldMagicDatas;
        selectMagic.MpCost = magic.MPCOST;
        selectMagic.exMagic = magicSlotData.ExMagic;

        MagicCommandManager.MagicViewData magicViewData = new MagicCommandManager.MagicViewData();
        magicViewData.MagicPosition = magicSlotData.cOMMANDID;
        magicViewData.Cost = magic.MPCOST;
        magicViewData.Magic = magic;
        magicViewData.CurrentMaxMp = _charaData.currentMp;
        magicViewData.magicSlotData = magicSlotData;

        CalcDamageData damageCalcMagic = new CalcDamageData();
        damageCalcMagic.charaData = _charaData;
        damageCalcMagic.magicdata = magic;
        damageCalcMagic.exvalue = magicSlotData.Value;
        damageCalcMagic.Trun = selectMagic.ElapsedTurn;
        damageCalcMagic.MpCost = _charaData.currentMp;
        damageCalcMagic.exMagic = magicSlotData.ExMagic;
        damageCalcMagic.SelectNum = 0;
        damageCalcMagic.TotalSelectNum = 0;
        damageCalcMagic.TotalBlockValue = _charaData.blockPrm.BlockValue;
        damageCalcMagic.CmdFieldMagicDatas = selectMagic.cmdFieldMagicDatas;
        damageCalcMagic.TargetCharaData = GetTargetCharaData(targetCharaDatas);
            
        magicViewData.Value = UtilityManager.Ins.CalcPower(damageCalcMagic);
        magicViewData.SEQ = 0;

        // マジックを未入力の時の値を保持しておく
        _preMagicLiset.Find(pm => pm.cOMMANDID == magicSlotData.cOMMANDID).BattleValue = magicViewData.Value;
        commandMagic.CmdObj.GetComponent<MagicCommandManager>().Init(magicViewData, null);
        _uiMagicButton.Add(commandMagic);
        commandMagic.CmdObj.GetComponent<MagicCommandManager>().ChangeBattleView(false);
        // The draw flag comes from each rush card's AnimationFlg, which is read here and not
        // cleared.
        StartCoroutine(CoAjustCommandPosMove(commandMagic.CmdObj, commandMagic.cOMMANDID, magicSlotData.AnimationFlg, cardseq));

        commandMagic.CmdObj.GetComponent<MagicCommandManager>().RegisterHoldAction(() =>
        {
            CreateMagicDescription(commandMagic);
        });

        // Releasing a rush card goes straight to the rush path, which commits the selection.
        commandMagic.CmdObj.GetComponent<MagicCommandManager>().RegisterReleaseActionn(() =>
        {
            OnRashMagicCommand(magicSlotData);
        });
        commandMagic.CmdObj.GetComponent<MagicCommandManager>().HoldSetting();


        // Passing true plays the field power-up effect whenever its conditions are met.
        PlayCmdFieldMagicFx(selectMagic, selectMagic.CardObject, true);
        PlayCommandCreateFx(selectMagic, selectMagic.CardObject, ECARD_FX_PLAY_TYPE.TURNSTART, true);
            
        _allCommands.Add(selectMagic);
        // MP-scaled rush cards show the character's whole current MP as their cost.
        MpCostUpdate(selectMagic, magic, _charaData.currentMp);
    }
    
    /// <summary>
    /// マジックカードが押されたときの処理
    /// </summary>
    /// <param name="magicSlot"></param>
    private void OnRashMagicCommand(MAGIC.MagicSlotData magicSlot)
    {
        // Same preparation as OnMagicCommand before the rush touch.
        _screenBDUI.GetComponent<BDUIManager>().onCallCommonEventCall();
        Debug.Log("==> Call OnRashMagicCommand" + magicSlot.cOMMANDID.ToString());
        UtilityManager.Ins.AwayPointer();
        UtilityManager.Ins.DelDescriptionBoard();
        TouchRashMagicCommand(magicSlot);
    }
    /// <summary>
    /// ラッシュのマジックカードが押されたときの処理
    /// </summary>
    private void TouchRashMagicCommand(MAGIC.MagicSlotData magicSlotData)
    {
        // Unlike TouchMagicCommand there is no lock, no MP-shortfall or disabled check and no
        // toggle; each touch adds the card.
        Debug.Log("==> Call TouchRashMagicCommand");
        GameObject CM = GetCommand(magicSlotData.cOMMANDID);
        // Selection happens before the select effect plays.
        RashSelectMagicCommand(magicSlotData);
        CM.GetComponent<MagicCommandManager>().SelectFX();
    }

    /// <summary>
    /// マジックがおされたときの処理
    /// </summary>
    /// <param name="magicSlotData"></param>
    public void RashSelectMagicCommand(MAGIC.MagicSlotData magicSlotData)
    {
        Debug.Log("==> Call RashSelectMagicCommand");
        // Combo and effect sounds are enabled for every rush touch.
        bool CalcCombofrag = true;
        GameObject CM = GetCommand(magicSlotData.cOMMANDID);
        // 入力されたマジックの中身を生成
        COMDATA.SelectMagic selectMagic = new COMDATA.SelectMagic();

        //ダメージ計算用
        selectMagic.cOMMANDID = magicSlotData.cOMMANDID;
        selectMagic.UID = magicSlotData.UID;
        // Looked up by slot among the real cards, as in SelectMagicCommand.
        selectMagic.magic = _commandMagics.Find(cm => cm.cOMMANDID == magicSlotData.cOMMANDID).magic;
        selectMagic.magicSlotData = magicSlotData;
        // 構造体にオブジェクトを紐づける
        selectMagic.CardObject = CM;
        selectMagic.ElapsedTurn = magicSlotData.Turn;
        selectMagic.cmdFieldMagicDatas = magicSlotData.cmdFieldMagicDatas;
        selectMagic.exMagic = magicSlotData.ExMagic;
        
        Magic magic = selectMagic.magic;

        // 特定の対象を強制する
        selectMagic.currentTarget = BattleManager.Ins.TempBattleData.CurrentTarget;
        // Target handling matches the live path of SelectMagicCommand, including the forced-target
        // rules.
        selectMagic.CTEnemySEQ = BattleManager.Ins.TempBattleData.CTEnemySEQ;
        selectMagic.CTPartySEQ = BattleManager.Ins.TempBattleData.CTPartySEQ;
        switch (magic.eFORCETARGET)
        {
            case EFORCETARGET.FORCEENEMYTARGET:
                selectMagic.currentTarget = COMDATA.ECHARATYPE.ENEMY;
                selectMagic.CTEnemySEQ = BattleManager.Ins.TempBattleData.CTEnemySEQ;
                selectMagic.CTPartySEQ = BattleManager.Ins.TempBattleData.CTPartySEQ;
                break;
            case EFORCETARGET.FORCEPARTYTARGET:
                selectMagic.currentTarget = COMDATA.ECHARATYPE.PLAYER;
                selectMagic.CTEnemySEQ = BattleManager.Ins.TempBattleData.CTEnemySEQ;
                selectMagic.CTPartySEQ = BattleManager.Ins.TempBattleData.CTPartySEQ;
                break;
            case EFORCETARGET.FORCESELFTARGET:
                selectMagic.currentTarget = COMDATA.ECHARATYPE.PLAYER;
                selectMagic.CTEnemySEQ = _charaData.SEQ;
                selectMagic.CTPartySEQ = _charaData.SEQ;
                break;
        }
        
        // Appended in touch order so combos and carried effects follow the rush sequence.
        _selectMagics.Add(selectMagic);
        

        // バトル再開用にリストに登録
        _saveData.tmpBattleData.resumeCommand.selectMagics.Clear();
        _saveData.tmpBattleData.resumeCommand.selectMagics.AddRange(_selectMagics);
        
        // The rush selection is always written to the resume data with this character's SEQ.
        _saveData.tmpBattleData.resumeCommand.SEQ = _charaData.SEQ; 
        // _otherCommands is used as it currently stands; this method does not rebuild it.
        TotalDamageCalc(_charaData, _selectMagics, _otherCommands, CalcCombofrag);
        

        
        // メッセージログのコンボ入力状況を更新
        BattleManager.Ins.UpdateMessage(true, magicSlotData.cOMMANDID, _selectMagics);
        // Updates costs and shortfall looks before the selection is handed on.
        UpdateMagicIcon(true);

        // Each touch hands the whole rush selection to BattleManager at once, in place of the
        // action button.
        BattleManager.Ins.BursRashTouchAction(_selectMagics, _charaData.SEQ);
    }
    
    /// <summary>
    /// バーストスキルの情報を取得する
    /// </summary>
    /// <param name="charaData"></param>
    /// <returns></returns>
    private BurstSkillData GetBurstSkillData(CHAR.CharaData charaData)
    {
        // Returns null when this character has no cooldown record yet; TouchBurstSkill creates one
        // on first use.
        return _saveData.tmpBattleData.BurstSkillDatas.Find(bs => bs.cHARAID == charaData.PlayerData.eCHARAID);
    }

    private CanvasGroup GetCanvasGroup(GameObject obj)
    {
        // The null-conditional returns null for a null object; the callers dereference the result,
        // so the objects must exist.
        return obj?.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// チュートリアル中に使用しないコマンド情報、ボタンを無効化する
    /// </summary>
    /// <param name="Flg"></param>
    public void TutorialEnableAllCommand(bool Flg = false)
    {
        // false locks the reload button, the action button and every card, both for clicks and for
        // raycasts; the tutorial then unlocks single controls with the methods below.
        GetCanvasGroup(_uiReloadButton).interactable = Flg;
        GetCanvasGroup(_uiReloadButton).blocksRaycasts = Flg;
        GetCanvasGroup(_uiActionButton).interactable = Flg;
        GetCanvasGroup(_uiActionButton).blocksRaycasts = Flg;

        // Only real cards in _allCommands are covered; reload placeholders keep their state.
        foreach (COMDATA.SelectMagic comdataCommand in _allCommands)
        {
            GetCanvasGroup(comdataCommand.CardObject).interactable = Flg;
            GetCanvasGroup(comdataCommand.CardObject).blocksRaycasts = Flg;
        }
    }
    
    public void TutorialEnableAllCommandCustomIndicator(bool Flg = false)
    {
        foreach (COMDATA.SelectMagic comdataCommand in _allCommands)
        {
            // Turns the custom hold indicator on each real card on or off; TouchAction and
            // CoInteractable use it around the MP dialog.
            comdataCommand.CardObject.GetComponent<ButtonIndicatorControllerCustom>().enabled = Flg;
        }
    }

    public void LockCancelButton(bool flg)
    {
        // Read only by TouchMagicCommand, so it blocks every card toggle, not just cancels.
        _flgCancelLock = flg;
    }
    
    /// <summary>
    /// チュートリアルから呼ばれるコマンドの設定
    /// </summary>
    /// <param name="cOMMANDID"></param>
    
    public void SetTutorialCommand(COMDATA.COMMANDID cOMMANDID, Action action)
    {
        // Tutorial wiring for a tap: the card's component is re-enabled, a hold does nothing, and
        // release runs the normal toggle, then locks all controls and calls the tutorial callback.
        // The card's canvas group is unlocked so it can be touched.
        CommandMagic commandMagic = _allcommandMagics.Find(cm => cm.cOMMANDID == cOMMANDID);
        // Re-enabled first because the tutorial may have switched the component off.
        commandMagic.CmdObj.GetComponent<MagicCommandManager>().enabled = true;
        commandMagic.CmdObj.GetComponent<MagicCommandManager>().RegisterHoldAction(() =>
        {   
            DummyTouch();
        });
        
        // Runs the normal release path, so costs and combos update exactly as for a player touch.
        commandMagic.CmdObj.GetComponent<MagicCommandManager>().RegisterReleaseActionn(() =>
        {
            TouchMagicCommandTutoria(commandMagic.magicSlot, action);
        });

        // Unlocks only this card; other controls keep whatever state TutorialEnableAllCommand left
        // them in.
        GetCanvasGroup(commandMagic.CmdObj).interactable = true;
        GetCanvasGroup(commandMagic.CmdObj).blocksRaycasts = true;

    }
    
    public void SetTutorialCommandHold(COMDATA.COMMANDID cOMMANDID, Action action)
    {
        
        // Tutorial wiring for a long hold: holding shows the description, locks all controls and
        // calls the callback, while release does nothing.
        CommandMagic commandMagic = _allcommandMagics.Find(cm => cm.cOMMANDID == cOMMANDID);
        // The second argument true is passed to RegisterHoldAction as written.
        commandMagic.CmdObj.GetComponent<MagicCommandManager>().RegisterHoldAction(() =>
        {
            TouchMagicCommandHoldTutoria(commandMagic, action);
        }, true);
        
        commandMagic.CmdObj.GetComponent<MagicCommandManager>().RegisterReleaseActionn(() =>
        {
            DummyTouch();
        });

        GetCanvasGroup(commandMagic.CmdObj).interactable = true;
        GetCanvasGroup(commandMagic.CmdObj).blocksRaycasts = true;
    }
    
    /// <summary>
    /// Log-only action that replaces a card's hold or release handler during tutorial steps.
    /// </summary>
    private void DummyTouch()
    {
        Debug.Log("==> Call DummyTouch");
    }

    private void TouchMagicCommandHoldTutoria(CommandMagic commandMagic, Action action)
    {
        // Shows the description before locking, so the board is open when the tutorial callback
        // runs.
        Debug.Log("==> Call TutorialTouchMagicCommand");
        CreateMagicDescription(commandMagic);
        TutorialEnableAllCommand(false);
        action.Invoke();
    }
    
    /// <summary>
    /// チュートリアルのコマンドが押される
    /// </summary>
    /// <param name="magicSlot"></param>
    /// <param name="action"></param>
    private void TouchMagicCommandTutoria(MAGIC.MagicSlotData magicSlot, Action action)
    {
        // The card is toggled first and controls are locked afterwards, so the tutorial callback
        // sees the updated selection.
        Debug.Log("==> Call TutorialTouchMagicCommand");
        OnMagicCommand(magicSlot);
        TutorialEnableAllCommand(false);
        action.Invoke();
    }
    
    /// <summary>
    /// チュートリアルから呼ばれたチェックにボタンを追加する
    /// </summary>
    /// <param name="action"></param>
    public void SetTutorialAction(Action action)
    {
        // Locks every control, then unlocks only the action button and points it at the tutorial
        // handler.
        Debug.Log("==> Call SetTutorialAction");
        TutorialEnableAllCommand(false);

        GetCanvasGroup(_uiActionButton).interactable = true;
        GetCanvasGroup(_uiActionButton).blocksRaycasts = true;

        // Replaces the TouchAction listener set by SetButton until Init runs again.
        _uiActionButton.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            TouchActionTutoria(action);
        });
    }
    /// <summary>
    /// チュートリアルのアクションボタンが押される
    /// </summary>
    /// <param name="action"></param>
    public void TouchActionTutoria(Action action)
    {
        Debug.Log("==> Call TouchActionTutoria");
        // The tutorial callback runs before TouchAction, which skips the MP dialog during the
        // tutorial.
        action.Invoke();
        TouchAction();
    }
    
    /// <summary>
    /// チュートリアルから呼ばれたリドローにボタンを追加する
    /// </summary>
    /// <param name="action"></param>
    public void SetTutorialReload(Action action)
    {
        // Same pattern for the reload button: lock everything, unlock reload, and route its click
        // to the tutorial handler.
        Debug.Log("==> Call SetTutorialAction");
        TutorialEnableAllCommand(false);

        GetCanvasGroup(_uiReloadButton).interactable = true;
        GetCanvasGroup(_uiReloadButton).blocksRaycasts = true;

        // Replaces the normal reload listener from SetSPCommandButton.
        _uiReloadButton.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            TouchReloadTurorial(action);
        });
    }
    /// <summary>
    /// チュートリアルのリドローボタンが押される
    /// </summary>
    /// <param name="action"></param>
    public void TouchReloadTurorial(Action action)
    {
        Debug.Log("==> Call TouchActionTurorial");
        // The callback runs first; TouchReload can still refuse the reload when four cards are
        // selected or the cost is too high.
        action.Invoke();
        TouchReload();
    }
}
