//------------------------------------------------------------------------------
// <summary>
//      インスタンス化されたRewardManager
// </summary>
//------------------------------------------------------------------------------
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TMPro;
using CUT;
using COMDATA;
using QUEST;
using AUDIO;
using CHAR;
using ABILITY;
using AMULET;
using LA;
using ITEM;
using UniRx;
using System;
using MAGIC;
using DG.Tweening;
using MAGICSELECT;
using SYS;
using ABILITYICON;
using System.Collections.Generic;
using System.Collections;
using CALBETEC;
using CALBETEC.UI;

/// <summary>
/// Drives the reward screen as a scene singleton. Initialize turns a RewardManager_In list of
/// RewardData into one clickable panel per reward (a RewardSave in _rewardPanelObjects). Each
/// panel's click runs CommonRewardGet, which fires that panel's own UnityEvent, which calls the
/// type-specific GetReward method. A successful grant ends in EndEvent, which sets GetFlg and
/// counts RewardNum down. In Nomal mode it then refreshes shortcuts; in Select mode it closes after
/// one pick. Closing while rewards are still pending stores the panels in
/// currentDungeon.rewardSaveResume, so ResumeInit can rebuild the same panels later without rolling
/// anything again.
/// </summary>
public class RewardManager : SingletonMonoBehaviour<RewardManager>
{
    #region Inspector

    /// <summary>
    /// Title text. SetText writes it only for Nomal rewards; the Select branch leaves it as it was.
    /// </summary>
    [SerializeField]
    private GameObject _textTitle;

    /// <summary>
    /// Label of the close button. SetText writes the skip string. CloseButtonUpdate swaps it for
    /// the end string once RewardNum reaches zero.
    /// </summary>
    [SerializeField]
    private GameObject _textButtonClose;

    /// <summary>
    /// Close button. Its click and the close console shortcut both call RewardClose. In Select mode
    /// ButtonInit moves it to x = 0, since it is then the only button shown.
    /// </summary>
    [SerializeField]
    private GameObject _ButtonClose;

    /// <summary>
    /// Take-all button wired to AllGet. ButtonInit hides it in Select mode, and CloseButtonUpdate
    /// tints it with SystemColorDisable when nothing is left to take.
    /// </summary>
    [SerializeField]
    private GameObject _ButtonAllGet;

    /// <summary>
    /// Anchor object for the get-reward console shortcut, whose callback is onTouchSubmit.
    /// </summary>
    [SerializeField]
    private GameObject _ButtonGet;

    /// <summary>
    /// Panel prefab instantiated once per reward under _layoutReward. The code reads
    /// RewardPanelManager, CustomButton, Button and CanvasGroup from every instance, so the prefab
    /// must carry all four.
    /// </summary>
    [SerializeField]
    private GameObject _rewardPabelPrefab;
    [SerializeField]
    private GameObject _lacrimaPanelPrefab;

    /// <summary>
    /// Parent of the reward panels. CoRewardAnimation disables its GridLayoutGroup so the positions
    /// it sets by hand are not overwritten by the layout.
    /// </summary>
    [SerializeField]
    private GameObject _layoutReward;

    /// <summary>
    /// Icon shown on JEWEL panels in both the first build and the resume build.
    /// </summary>
    [SerializeField]
    private Sprite _imageJewelIcon;
    [SerializeField]
    private Sprite _imageMagicIcon;

    /// <summary>
    /// Effect object that CloseButtonUpdate destroys when the last reward is taken.
    /// </summary>
    [SerializeField]
    private GameObject _TresureFX;


    /// <summary>
    /// First of four title base images (front and back, left and right). SetText scales them in
    /// from zero width and tints them according to reward mode and ReplaceFlg.
    /// </summary>
    [SerializeField]
    private GameObject _imageTitleBase_L_Select;

    [SerializeField]
    private GameObject _imageTitleBase_L_Select_B;

    [SerializeField]
    private GameObject _imageTitleBase_R_Select;

    [SerializeField]
    private GameObject _imageTitleBase_R_Select_B;

    /// <summary>
    /// Prefab for the magic card preview placed inside MAGIC panels. Its MagicCommandManager is
    /// initialised with a MagicViewData whose power value comes from CalcPower.
    /// </summary>
    [SerializeField]
    private GameObject _magicCommandPrefab;

    /// <summary>
    /// Prefab for the ability icon placed inside SKILL panels, shown in its earned state.
    /// </summary>
    [SerializeField]
    private GameObject _skillPrefab;

    [SerializeField]
    private GameObject _selectGroup;

    /// <summary>
    /// Fill image of the lantern hold button. SelectCost sets fillAmount to elapsed hold time
    /// divided by holdTime, so holding 0.75 of a 1.5 hold shows 0.5.
    /// </summary>
    [SerializeField]
    private Image _progressImage;

    /// <summary>
    /// Hold-to-confirm button that calls LantanCost. Initialize hides and disables it, and only
    /// SelectCost wires it up again.
    /// </summary>
    [SerializeField]
    private ButtonIndicatorHoldController _buttonLantern;

    /// <summary>
    /// Subtitle under the title. SetText chooses its text and colour by mode: all-get in Nomal, and
    /// replace-card or select-item in Select depending on ReplaceFlg.
    /// </summary>
    [SerializeField]
    private GameObject _textSelectCountTitle;

    [SerializeField]
    private GameObject _textSelectLantanText;

    /// <summary>
    /// Shows currentDungeon.SelectCost. SelectCostTextUpdate refreshes it whenever that value
    /// changes while the subscription made in SelectCost is alive.
    /// </summary>
    [SerializeField]
    private GameObject _textSelectCount;

    /// <summary>
    /// Container for the lantern option. SelectCost raises its CanvasGroup alpha to 1 once the
    /// option is unlocked.
    /// </summary>
    [SerializeField]
    private GameObject _LantanMenu;
    #endregion

    /// <summary>
    /// Holds the SelectCost change subscription. OnDestroy disposes every entry, so the per-frame
    /// observer stops together with this object.
    /// </summary>
    private CompositeDisposable _disposables = new CompositeDisposable();
    SaveData _saveData;
    GameObject _screenBDUI;
    BDUIManager _bDUIManager;
    GameObject _bDUILacrima;
    GameObject _bDUISystemMessage;
    BDUISystemMessage _systemMessage;
    SystemVariableMaster _systemVariableMaster;
    LacrimaMaster _lacrimaMaster;
    ItemMaster _itemMaster;
    AmuletMaster _amuletMaster;
    MagicMaster _magicMaster;
    /// <summary>
    /// Number of rewards not yet taken. Initialize sets it from the input list length, and
    /// ResumeInit from the saved entries whose GetFlg is false. CloseButtonUpdate decrements it.
    /// Reaching zero triggers the close in GetRewardNext and leaves only the close entry in
    /// SetShortCut.
    /// </summary>
    int RewardNum;
    CharaData _charaData;
    /// <summary>
    /// Input for the current showing: the reward list, mode, flags, tutorial cut and the EndEvent
    /// run on close. On resume it is replaced by the copy stored in the resume data.
    /// </summary>
    RewardManager_In _rewardManager_In;
    /// <summary>
    /// BDUI status widgets, indexed by CharaData.SEQ when an HP or MP gauge glow is played after a
    /// stat increase.
    /// </summary>
    List<GameObject> _bDUIStatusPrefabs;
    /// <summary>
    /// Selection remembered by SubScreenInitialize(true) and selected again by
    /// SubScreenInitialize(false) when the sub-screen hands input back.
    /// </summary>
    GameObject _prevSelectedObj;
    int _totalRewardNum;
    /// <summary>
    /// Panels in display order. Both builders keep each RewardSave.index equal to its position in
    /// this list. ShowGetView, OnSelectReward and the tutorial helpers depend on that when they
    /// index or compare by position.
    /// </summary>
    List<RewardSave> _rewardPanelObjects = new List<RewardSave>();

    /// <summary>
    /// Reused by AllGet to queue one grant per untaken panel plus a final AutoCloseScreen. It is
    /// cleared at the start of each AllGet call.
    /// </summary>
    UnityEvent _unityEvent = new UnityEvent();

    /// <summary>
    /// Take-all console shortcut created by the latest SetShortCut call. It is hidden when fewer
    /// than two rewards remain.
    /// </summary>
    GameObject _takeAllShortCut;

    /// <summary>
    /// BDUI elements whose CanvasGroups follow this screen's interactivity in RewardScreenControl,
    /// so they lock and unlock together with the reward screen.
    /// </summary>
    [SerializeField]
    List<EUIOBJ> AccseceUIOBJs;

    /// <summary>
    /// Panel that last gained selection. onTouchSubmit clicks it, RewardScreenControl selects it
    /// again, and the tutorial helpers set it directly.
    /// </summary>
    RewardSave _selectRewardSave;

    [SerializeField]
    GameObject _rewardTwinkleFXPrefab;

    /// <summary>
    /// Object the EventSystem selects when the screen closes. RewardOpen passes it in.
    /// </summary>
    GameObject _prevPanel;

    /// <summary>
    /// Set by SetOpenTutorial and invoked on the last line of Initialize, after the panels exist.
    /// </summary>
    Action _openRewardTutorial;

    /// <summary>
    /// Set by TutorialSelectItem and invoked from the Select branch of EndEvent. GetItem clears it
    /// before running, so it fires once per arming.
    /// </summary>
    Action _getRewardTutorial;

    /// <summary>
    /// BDUI elements affected by the shown rewards, kept free of duplicates by AddCheckBDUI.
    /// ShowBDUI asks the cut scene to display each of them.
    /// </summary>
    List<EUIOBJ> _eEUIOBJs = new List<EUIOBJ>();
    /// <summary>
    /// Builds the screen for a fresh reward list, or hands off to ResumeInit when the input asks to
    /// resume. The order of steps matters. Master and BDUI references are cached first because
    /// CreateRewardPanelPrefab reads them. Panels must exist before SetText, navigation and
    /// ButtonInit run. The tutorial action runs last so it can lock panels that already exist.
    /// </summary>
    public void Initialize(RewardManager_In rewardManager_In)
    {
        if (rewardManager_In.ResumeFlg)
        {
            ResumeInit(rewardManager_In);
            return;
        }

        _rewardManager_In = rewardManager_In;

        _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
        _itemMaster = SingletonMonoBehaviour<GameManager>.Ins.itemMaster;
        _lacrimaMaster = SingletonMonoBehaviour<GameManager>.Ins.lacrimaMaster;
        _amuletMaster = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster;
        _magicMaster = SingletonMonoBehaviour<GameManager>.Ins.magicMaster;

        _screenBDUI = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
        _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        _bDUIManager = _screenBDUI.GetComponent<BDUIManager>();
        _bDUISystemMessage = _bDUIManager.GetUIObject(EUIOBJ.SYSTEMMESSAGE);
        _bDUILacrima = _bDUIManager.GetUIObject(EUIOBJ.LACRIMA);

        // Blocks the ITEM BDUI while the screen opens. SetShortCut unlocks it again the first time
        // shortcuts are built for a selected panel.
        SetItem(false);

        _systemMessage = _bDUISystemMessage.GetComponent<BDUISystemMessage>();
        _totalRewardNum = RewardNum;
        // Counted from the input list length before any panel is built.
        RewardNum = _rewardManager_In.rewardDatas.Count;
        _charaData = _saveData.GetMainCharaData();

        // Raises the BDUI sorting order for the reward screen. RewardClose, CloseScreen and
        // ResumeRewardClose reset it.
        _bDUIManager.SetBDUIOrderInLayer(_systemVariableMaster.ScreenReward.customOrderInLayerPrm);

        // Lantern controls start hidden and non-interactive. In the code here only SelectCost
        // shows them again.
        _buttonLantern.gameObject.SetActive(false);
        _textSelectLantanText.SetActive(false);
        _textSelectCount.SetActive(false);
        _buttonLantern.gameObject.GetComponent<Button>().interactable = false;

        // The close button and the close shortcut both lead to RewardClose. RewardClose decides
        // between saving pending rewards for later and finishing the screen.
        _ButtonClose.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            RewardClose();
        });

        CreateRewardPanelPrefab(_rewardManager_In.rewardDatas);

        _ButtonAllGet.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            AllGet();
        });

        SetText();
        // ボタンにナビゲーション設定
        _rewardPanelObjects.Select(GetSlotButton).SetHorizontalNavigation();

        ButtonInit();

        // Enables input on this screen and on the AccseceUIOBJs elements. The panels themselves
        // stay locked until CoRewardAnimation finishes.
        RewardScreenControl(true);

        SingletonMonoBehaviour<UtilityManager>.Ins.LanatanCostInit();



        // A tutorial cut other than NONE arms _openRewardTutorial. When Initialize reaches its
        // last line, that action opens the cut screen and locks every panel.
        if (_rewardManager_In.TUTORIAL_CUTID != ECUTID.NONE)
        {
            SetOpenTutorial(_rewardManager_In.TUTORIAL_CUTID);

            if (_rewardManager_In.TUTORIAL_CUTID == ECUTID.TUTORIAL_05)
            {
                _rewardManager_In.rewardDatas = new List<RewardData>(_systemVariableMaster.tutorialVariable.rewardDatas);
            }
        }

        _openRewardTutorial?.Invoke();
    }

    /// <summary>
    /// Turns pointer blocking and interaction on the ITEM BDUI element on or off in one step. It is
    /// false while the screen opens and true after each SetShortCut.
    /// </summary>
    void SetItem(bool Flg)
    {
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).blocksRaycasts = Flg;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).interactable = Flg;
    }

    /// <summary>
    /// In Select mode, shows the remaining select cost. If the archive's cleared cut list contains
    /// BORNFIER_COST_CUT, it also wires the lantern hold button to LantanCost and to its progress
    /// fill; otherwise the lantern controls stay hidden. In any other mode all lantern and count
    /// widgets are hidden.
    /// </summary>
    private void SelectCost()
    {
        if (_rewardManager_In.eRewardType == eRewardType.Select)
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.LanatanCostInit();

            _textSelectLantanText.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ACTION_NUM_CNV.ToString());
            // ObserveEveryValueChanged polls SelectCost each frame. DistinctUntilChanged lets only
            // real changes through to the text update, and AddTo ties the subscription to
            // OnDestroy.
            _saveData
                .ObserveEveryValueChanged(x => x.currentDungeon.SelectCost)
                .DistinctUntilChanged()
                .Subscribe(_ => SelectCostTextUpdate())
                .AddTo(_disposables);

            // FindIndex returns -1 when the cut was never cleared, which selects the branch that
            // hides the lantern button.
            if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(at => at == _systemVariableMaster.SystemPrm.BORNFIER_COST_CUT) != -1)
            {
                _buttonLantern.gameObject.GetComponent<Button>().RemoveAllAndAddListener(() =>
               {
                   SingletonMonoBehaviour<UtilityManager>.Ins.LantanCost();
               });

                // Maps hold progress to the fill: elapsed 0.75 with holdTime 1.5 gives fillAmount
                // 0.5, and a full hold reaches 1.
                _buttonLantern.elapsed.Subscribe(x =>
                {
                    _progressImage.GetComponent<Image>().fillAmount = x / _buttonLantern.holdTime;
                });

                _LantanMenu.GetComponent<CanvasGroup>().alpha = 1;
            }
            else
            {
                _buttonLantern.gameObject.SetActive(false);
                _textSelectLantanText.SetActive(false);
                _buttonLantern.gameObject.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            _buttonLantern.gameObject.SetActive(false);
            _textSelectLantanText.SetActive(false);
            _textSelectCount.SetActive(false);
            _buttonLantern.gameObject.GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Writes SelectCost as plain digits, so a cost of 2 shows as "2".
    /// </summary>
    private void SelectCostTextUpdate()
    {
        _textSelectCount.GetComponent<TextMeshProUGUI>().text = _saveData.currentDungeon.SelectCost.ToString();
    }

    private CustomButton GetCustomButton(GameObject obj)
    {
        return obj.GetComponent<CustomButton>();
    }

    private Button GetButton(GameObject obj)
    {
        return obj.GetComponent<Button>();
    }

    /// <summary>
    /// Maps a panel record to its Button for navigation setup. A null record yields null instead of
    /// throwing.
    /// </summary>
    private Button GetSlotButton(RewardSave reward)
    {
        if (reward == null)
        {
            return null;
        }
        return reward.obj.GetComponent<Button>();
    }

    /// <summary>
    /// Hands input to a sub-screen and back. With true, it clears shortcuts, moves the pointer
    /// away, locks this screen's CanvasGroup and remembers the selected object. With false, it
    /// unlocks the screen and selects that object again. GetReward for magic calls the true form
    /// before opening the magic select screen. EndEvent and the EndEvent_UI callback call the false
    /// form.
    /// </summary>
    public void SubScreenInitialize(bool flg, bool magicselsct = false)
    {
        if (flg)
        {
            // ショートカットリセット
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();

            gameObject.GetComponent<CanvasGroup>().interactable = false;
            gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            _prevSelectedObj = EventSystem.current.currentSelectedGameObject;
        }
        else
        {
            // Unity's overloaded null check also treats a destroyed object as null, so restoring
            // is skipped once the screen object is gone.
            if (gameObject != null)
            {
                if (gameObject.GetComponent<CanvasGroup>())
                {
                    gameObject.GetComponent<CanvasGroup>().interactable = true;
                    gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;

                    if (_prevSelectedObj != null)
                    {
                        // Sets the cancel sound to SELECT before calling Select(), as every other
                        // programmatic selection in this class does.
                        SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                        _prevSelectedObj.GetComponent<Button>().Select();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the console shortcuts for the current panel. takeall is true in Nomal mode and adds
    /// the take-all entry. take is the current panel's GetFlg, and a taken panel gets no get entry.
    /// The close entry is added first, and every call ends by unlocking the ITEM BDUI.
    /// </summary>
    void SetShortCut(bool takeall, bool take)
    {
        //	ショートカットリセット
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
            _ButtonClose,
            ESHORTCUTLAYOUT.BOTTOM_R,
            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_CLOSE.ToString()), false, false, "", false, false, false, 1.0f,
            () =>
            {
                RewardClose();
            });

        if (!takeall)
        {
            // In a tutorial showing in Select mode, the close entry just added is cleared again,
            // so no way back is offered.
            if(_rewardManager_In.TUTORIAL_CUTID != ECUTID.NONE)
            {
                // チュートリアルの時はもどりなし
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            }
        }

        // With nothing left to take, only the close entry remains.
        if (RewardNum != 0)
        {
            if (!take)
            {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                    _ButtonGet,
                    ESHORTCUTLAYOUT.BOTTOM_R,
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_GETREWARD.ToString()), false, false, "", false, false, false, 1.0f,
                    () =>
                    {
                        onTouchSubmit();
                    });
            }

            if (takeall)
            {
                _takeAllShortCut = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                    _ButtonAllGet,
                    ESHORTCUTLAYOUT.BOTTOM_R,
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_TAKEALL.ToString()), false, false, "", false, false, false, 1.0f,
                    () =>
                    {
                        AllGet();
                    });
                // Example: three rewards with two taken leave RewardNum at 1, so take-all is
                // hidden and only the get entry remains.
                if (RewardNum < 2)
                {
                    _takeAllShortCut.SetActive(false);
                }
            }
        }
        SetItem(true);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void SetText()
    {
        // Activated first so the tweens below run on visible objects. Both modes then reset the
        // four base images to zero X scale and tween them to 0.5: 0.17 seconds for the front pair
        // and 0.20 seconds for the back pair. The back pair also slides to y 207 with an overshoot
        // ease.
        _imageTitleBase_L_Select.SetActive(true);
        _imageTitleBase_R_Select.SetActive(true);
        _imageTitleBase_L_Select_B.SetActive(true);
        _imageTitleBase_R_Select_B.SetActive(true);

        // Nomal uses the base reward colours and the all-get subtitle. Select picks the Replace or
        // Select colour set and subtitle from ReplaceFlg.
        switch (_rewardManager_In.eRewardType)
        {
            case eRewardType.Nomal:
                _imageTitleBase_L_Select.GetComponent<RectTransform>().localScale = new Vector3(0, 1);
                _imageTitleBase_R_Select.GetComponent<RectTransform>().localScale = new Vector3(0, 1);
                _imageTitleBase_L_Select.GetComponent<RectTransform>().DOScaleX(0.5f, 0.17f).SetEase(Ease.InCubic);
                _imageTitleBase_R_Select.GetComponent<RectTransform>().DOScaleX(0.5f, 0.17f).SetEase(Ease.InCubic);
                _imageTitleBase_L_Select_B.GetComponent<RectTransform>().localScale = new Vector3(0, 1);
                _imageTitleBase_R_Select_B.GetComponent<RectTransform>().localScale = new Vector3(0, 1);
                _imageTitleBase_L_Select_B.GetComponent<RectTransform>().DOScaleX(0.5f, 0.20f).SetEase(Ease.InCubic);
                _imageTitleBase_R_Select_B.GetComponent<RectTransform>().DOScaleX(0.5f, 0.20f).SetEase(Ease.InCubic);
                _imageTitleBase_L_Select_B.GetComponent<RectTransform>().DOLocalMove(new Vector3(-132f, 207), 0.32f).SetEase(Ease.OutBack);
                _imageTitleBase_R_Select_B.GetComponent<RectTransform>().DOLocalMove(new Vector3(137, 207), 0.32f).SetEase(Ease.OutBack);
                _textTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE);
                _textButtonClose.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_SKIP);
                _textSelectCountTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ALL_GET);
                _imageTitleBase_L_Select.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase;
                _imageTitleBase_R_Select.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase;
                _imageTitleBase_L_Select_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_dark;
                _imageTitleBase_R_Select_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_dark;
                _textSelectCountTitle.GetComponent<TextMeshProUGUI>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardText;
                _textSelectCountTitle.SetActive(true);
                break;

            case eRewardType.Select:
                _imageTitleBase_L_Select.GetComponent<RectTransform>().localScale = new Vector3(0, 1);
                _imageTitleBase_R_Select.GetComponent<RectTransform>().localScale = new Vector3(0, 1);
                _imageTitleBase_L_Select.GetComponent<RectTransform>().DOScaleX(0.5f, 0.17f).SetEase(Ease.InCubic);
                _imageTitleBase_R_Select.GetComponent<RectTransform>().DOScaleX(0.5f, 0.17f).SetEase(Ease.InCubic);
                _imageTitleBase_L_Select_B.GetComponent<RectTransform>().localScale = new Vector3(0, 1);
                _imageTitleBase_R_Select_B.GetComponent<RectTransform>().localScale = new Vector3(0, 1);
                _imageTitleBase_L_Select_B.GetComponent<RectTransform>().DOScaleX(0.5f, 0.20f).SetEase(Ease.InCubic);
                _imageTitleBase_R_Select_B.GetComponent<RectTransform>().DOScaleX(0.5f, 0.20f).SetEase(Ease.InCubic);
                _imageTitleBase_L_Select_B.GetComponent<RectTransform>().DOLocalMove(new Vector3(-132f, 207), 0.32f).SetEase(Ease.OutBack);
                _imageTitleBase_R_Select_B.GetComponent<RectTransform>().DOLocalMove(new Vector3(137, 207), 0.32f).SetEase(Ease.OutBack);
                _textButtonClose.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_SKIP);
                if (_rewardManager_In.ReplaceFlg)
                {
                    _imageTitleBase_L_Select.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_Replace;
                    _imageTitleBase_R_Select.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_Replace;
                    _imageTitleBase_L_Select_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_Replace_dark;
                    _imageTitleBase_R_Select_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_Replace_dark;
                    _textSelectCountTitle.GetComponent<TextMeshProUGUI>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardText_Replace;
                    _textSelectCountTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REPLACE_CARD);
                }
                else
                {
                    _imageTitleBase_L_Select.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_Select;
                    _imageTitleBase_R_Select.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_Select;
                    _imageTitleBase_L_Select_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_Select_dark;
                    _imageTitleBase_R_Select_B.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardBase_Select_dark;
                    _textSelectCountTitle.GetComponent<TextMeshProUGUI>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorRewardText_Select;
                    _textSelectCountTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_SELECT_ITEM);
                }
                break;
        }
    }

    /// <summary>
    /// 本来ボタン配置が中央寄せでなかった場合、ボタンの位置調節
    /// </summary>
    void ButtonInit()
    {
        // Nomal keeps the button layout from the prefab. Only Select mode changes it.
        switch (_rewardManager_In.eRewardType)
        {
            case eRewardType.Nomal:
                break;
            case eRewardType.Select:
                // _ButtonCloseボタン位置調整。ボタン一つしか要らないので
                Vector3 pos = _ButtonClose.transform.localPosition;
                pos.x = 0f;
                _ButtonClose.transform.localPosition = pos;
                _ButtonAllGet.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// すべてを受け取る処理。でも報酬が選択式ならやらない
    /// </summary>
    void AllGet()
    {
        // Queues the grant for every untaken panel into _unityEvent and invokes it once, so grants
        // run synchronously in panel order, with AutoCloseScreen last. It calls the grant methods
        // directly and skips CommonRewardGet. MAGIC uses GetReward_AUTO, so no selection screen
        // opens. A grant that is refused, such as full item slots or a full deck, leaves that
        // panel untaken, and AutoCloseScreen then keeps the screen open.
        _unityEvent.RemoveAllListeners();
        foreach (var reward in _rewardPanelObjects)
        {
            if (!reward.GetFlg)
            {
                switch (reward.rEWARDTYPE)
                {
                    case EREWARDTYPE.LACRIMA:
                        // Each lambda captures the foreach variable. C# gives foreach a fresh
                        // variable per iteration, so every queued handler keeps its own panel.
                        _unityEvent.AddListener(() =>
                        {
                            GetReward(reward, reward.lacrimaData);
                        });
                        break;

                    case EREWARDTYPE.ITEM:
                        _unityEvent.AddListener(() =>
                        {
                            GetReward(reward, reward.itemData);
                        });
                        break;

                    case EREWARDTYPE.JEWEL:
                        _unityEvent.AddListener(() =>
                        {
                            GetReward(reward, reward.NUM);
                        });
                        break;
                    case EREWARDTYPE.MAGIC:
                        _unityEvent.AddListener(() =>
                        {
                            GetReward_AUTO(reward, reward.MAGICIDs);
                        });
                        break;
                    case EREWARDTYPE.AMULET:
                        _unityEvent.AddListener(() =>
                        {
                            GetReward(reward, reward.eAMULETID);
                        });
                        break;
                    case EREWARDTYPE.SKILL:
                        _unityEvent.AddListener(() =>
                        {
                            GetReward(reward, reward.eABILITID);
                        });
                        break;

                    case EREWARDTYPE.LANTAN:
                        _unityEvent.AddListener(() =>
                        {
                            GetRewardLantan(reward, reward.NUM);
                        });
                        break;

                    case EREWARDTYPE.STATUS:
                        _unityEvent.AddListener(() =>
                        {
                            GetRewardStatus(reward, reward.STATUS, reward.NUM);
                        });
                        break;
                }
            }
        }

        // Added after all grants, so the close check sees the GetFlg values those grants have just
        // set.
        _unityEvent.AddListener(() =>
        {
            AutoCloseScreen();
        });
        _unityEvent.Invoke();
    }

    void AutoCloseScreen()
    {
        // Starts true and turns false on the first untaken panel. An empty panel list therefore
        // counts as all taken.
        bool flg = true;
        foreach(RewardSave rs in _rewardPanelObjects)
        {
            if (!rs.GetFlg)
            {
                flg = false;
            }
        }

        // When RewardNum has reached zero, GetRewardNext has already started the close.
        if (flg && RewardNum != 0)
        {
            StartCoroutine(CoCloseScreen());
        }
    }

    /// <summary>
    /// Locks this screen and clears shortcuts, and stops this object's event listener. It then
    /// waits ScreenReward.WaitCloseScreen seconds before calling RewardClose. RewardClose then
    /// finds that no more taking is possible and takes the final close path: this holds when every
    /// panel is taken in Nomal mode or one panel in Select mode.
    /// </summary>
    IEnumerator CoCloseScreen()
    {
        RewardScreenControl(false);
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        gameObject.GetComponent<CanvasGroup>().interactable = false;
        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        SingletonMonoBehaviour<UtilityManager>.Ins.EnableEventListener(gameObject, false);

        yield return new WaitForSeconds(_systemVariableMaster.ScreenReward.WaitCloseScreen);
        RewardClose();
    }

    /// <summary>
    /// Routes the get shortcut through the selected panel's onClick, so the shortcut follows the
    /// same CommonRewardGet path as a click, including the Select cost check. Before any panel has
    /// been selected it does nothing.
    /// </summary>
    private void onTouchSubmit()
    {
        if(_selectRewardSave != null)
        {
            GetButton(_selectRewardSave.obj).onClick.Invoke();
        }
    }

    /// <summary>
    /// Runs when a panel gains selection. It remembers the panel and rebuilds shortcuts for it. In
    /// Select mode it also highlights that panel at y -5, and greys the others with NotSelect and
    /// sinks them to y -10.
    /// </summary>
    private void OnSelectReward(RewardSave rs)
    {
        _selectRewardSave = rs;

        switch(_rewardManager_In.eRewardType)
        {
            case eRewardType.Nomal:
                SetShortCut(true, rs.GetFlg);
                break;

            case eRewardType.Select:
                SetShortCut(false, rs.GetFlg);
                break;
        }

        if (_rewardManager_In.eRewardType == eRewardType.Select)
        {
            foreach (var reward in _rewardPanelObjects)
            {
                if (rs.index != reward.index)
                {
                    reward.obj.GetComponent<RewardPanelManager>().NotSelect();
                    // The heights -10 and -5 are the same rest heights CoRewardAnimation tweens
                    // to, so a selection change does not jump away from where the entrance
                    // animation stopped.
                    reward.obj.transform.localPosition = new Vector3(reward.obj.transform.localPosition.x, -10f);
                }
                else
                {
                    reward.obj.GetComponent<RewardPanelManager>().SetSelectColor();
                    reward.obj.transform.localPosition = new Vector3(reward.obj.transform.localPosition.x, -5f);
                }
            }
        }
    }

    /// <summary>
    /// Instantiates one panel per RewardData, fills in its look by reward type, and wires a
    /// GetEvent holding the grant call behind CommonRewardGet. Values decided here are stored on
    /// the RewardSave: the adjusted lacrima count, the rolled magic, the chosen MUGEN character.
    /// The grant and any later resume therefore use the same result. After the loop, it selects the
    /// first panel on non-mobile, shows the affected BDUI, locks the panels and starts the entrance
    /// animation.
    /// </summary>
    private void CreateRewardPanelPrefab(List<RewardData> rewardDatas)
    {
        string Title_text = "";
        int index = 0;
        // IDs of magic rolled so far in this call. The list is passed to CheckMagicList for each
        // later random magic reward in the same list.
        List<MAGIC.EMAGICID> eMAGICIDs = new List<MAGIC.EMAGICID>();
        _eEUIOBJs.Clear();
        foreach (var reward in rewardDatas)
        {
            {
                RewardSave rewardSave = new RewardSave();
                rewardSave.obj = GameObject.Instantiate(_rewardPabelPrefab);
                rewardSave.obj.transform.SetParent(_layoutReward.transform);
                // Records start untaken. GetFlg is the only per-panel taken marker this class
                // reads.
                rewardSave.GetFlg = false;
                rewardSave.rEWARDTYPE = reward.eREWARDTYPE;
                rewardSave.index = index;
                // The instance name is the prefab name with the index appended; index 2 appends
                // "2".
                rewardSave.obj.name = _rewardPabelPrefab.name + index;

                _rewardPanelObjects.Add(rewardSave);

                UnityEvent GetEvent = new UnityEvent();
                RewardPanelManager rewardPanelManager = rewardSave.obj.GetComponent<RewardPanelManager>();
                // Selection, not click, drives OnSelectReward, so moving with keys or a pad also
                // updates shortcuts and the Select highlight.
                rewardSave.obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
                {
                    OnSelectReward(rewardSave);
                });

                switch (reward.eREWARDTYPE)
                {
                    case EREWARDTYPE.LACRIMA:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_LACRIMA.ToString());
                            ELACRIMAID eLaclimaId = reward.eLACRIMAID;
                            LA.Lacrima lacrima = _lacrimaMaster.Lacrimas.Find(lm => lm.ID == eLaclimaId);
                            LacrimaData lacrimaData = new LacrimaData();
                            rewardSave.lacrimaData = lacrimaData;
                            rewardSave.NUM = reward.NUM;
                            lacrimaData.eLACRIMAID = eLaclimaId;
                            lacrimaData.Number = reward.NUM;
                            // The granted count passes through the amulet hook for
                            // DUNGEON_LACRIMA_GET and then CheckGetLaclimaNum. The result is
                            // written back to reward.NUM, so the input data carries the adjusted
                            // amount too.
                            var amuletEffect_Return = new AmuletEffect_return();
                            amuletEffect_Return.eFFECTTIMING = EEFFECT_TIMING.DUNGEON_LACRIMA_GET;
                            amuletEffect_Return.GetNum = lacrimaData.Number;
                            lacrimaData.Number = SingletonMonoBehaviour<AmuletEffectManager>.Ins.AmuletEffect_return_Get(amuletEffect_Return);
                            lacrimaData.Number = SingletonMonoBehaviour<UtilityManager>.Ins.CheckGetLaclimaNum(lacrimaData);
                            reward.NUM = lacrimaData.Number;
                            {
                                Title_text = lacrima.NAME + "x" + reward.NUM.ToString();
                                // The panel shows the localized lacrima label followed by the
                                // adjusted count. The same string is used as both name and title.
                                Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_LACRIMA.ToString()) + lacrimaData.Number.ToString();
                                string lacrimaDescription = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DESCRIPTION_LACRIMA);
                                Sprite sprite = lacrima.ICON;
                                // MULTI quests swap in the red lacrima icon. SOLO and MUGEN keep
                                // the icon from the lacrima master.
                                switch (_saveData.currentDungeon.eQUESTTYPE)
                                {
                                    case EQUESTTYPE.MULTI:
                                        sprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageLacrimaREDIcon;
                                        break;
                                    case EQUESTTYPE.SOLO:
                                        break;
                                    case EQUESTTYPE.MUGEN:
                                        break;
                                }
                                rewardPanelManager.SetPanel(sprite, Title_text, lacrimaDescription, Title_text);
                            }
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, lacrimaData);
                            });

                            // The click goes through CommonRewardGet, which can refuse in Select
                            // mode. GetEvent itself only calls the grant.
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                            AddCheckBDUI(EUIOBJ.LACRIMA);
                            break;
                        }
                    case EREWARDTYPE.ITEM:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_ITEM.ToString());
                            EITEMID eItemId = reward.eITEMID;
                            ITEM.Item item = _itemMaster.Items.Find(im => im.ID == eItemId);
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, item.ID.ToString());
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.MakeItemDesc(item.ID);
                            // Battle-only items get an extra line appended to the description,
                            // after a newline.
                            if (item.eITEMTYPE == ITEM.EITEMTYPE.BATTLE_ONLY)
                            {
                                desc = desc + "\n" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ITEM_NOTE);
                            }
                            rewardPanelManager.SetPanel(item.ITEMICON, name, desc, Title_text);
                            ItemData itemData = new ItemData();
                            itemData.eITEMID = eItemId;
                            // itemData carries the real quantity from the reward data, while
                            // rewardSave.NUM is set to 1 for items.
                            itemData.Number = reward.NUM;
                            rewardSave.itemData = itemData;
                            rewardSave.NUM = 1;
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, itemData);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                            AddCheckBDUI(EUIOBJ.ITEM);
                            AddCheckBDUI(EUIOBJ.CHARASTATUS);
                            break;
                        }

                    case EREWARDTYPE.JEWEL:
                        {
                            string name = reward.NUM.ToString();
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DESCRIPTION_JEWEL);

                            rewardPanelManager.SetPanel(_imageJewelIcon, name, desc, Title_text);
                            rewardSave.NUM = reward.NUM;
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, reward.NUM);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                        }
                        break;

                    case EREWARDTYPE.MAGIC:
                        {
                            CharaData charaData;
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_MAGIC.ToString());
                            MAGIC.Magic magic = null;
                            MagicSlotData MagicSlotData = null;
                            // Magic rewards arrive two ways. A null or empty ID list means one
                            // card is rolled through CheckMagicList. Otherwise the first listed ID
                            // is used as given.
                            if(reward.eMAGICIDs == null || reward.eMAGICIDs.Count() == 0)
                            {
                                if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
                                {
                                    // In MUGEN quests a random party member owns the rolled card,
                                    // and that member's face is shown on the panel. Elsewhere the
                                    // main character owns it.
                                    int rand = FTDRandom.Range(0, _saveData.charaDatas.Count);
                                    charaData = _saveData.charaDatas[rand];
                                    rewardPanelManager.SetFace(charaData.PlayerData.eCHARAID);
                                    rewardSave.eCHARAID = charaData.PlayerData.eCHARAID;
                                }
                                else
                                {
                                    charaData = _charaData;
                                }

                                // The entry for the current room type supplies rewardMagicDiff.
                                // When no entry matches, null is passed on to CheckMagicList.
                                var qRTD = _saveData.currentDungeon.QuestDetails.eROOMTYPEs.Find(er => er.eROOMTYPE == _saveData.currentDungeon.CURRENT_ROOMTYPE);
                                RewardMagicDiff rewardMagicDiff = null;
                                if (qRTD != null)
                                {
                                    rewardMagicDiff = qRTD.rewardMagicDiff;
                                }
                                MagicSlotData = SingletonMonoBehaviour<UtilityManager>.Ins.CheckMagicList(charaData, _saveData.currentDungeon.qUESTID, rewardMagicDiff, eMAGICIDs, _saveData.tmpQuestData.Difficulty);

                                magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(mg => mg.ID == MagicSlotData.EMAGICID).CloneMagic(MagicSlotData.ExMagic);
                                // When no magic comes back, the panel is destroyed and removed,
                                // and continue skips index++. The next reward reuses this index,
                                // so indices stay equal to list positions.
                                if (magic == null)
                                {
                                    Destroy(rewardSave.obj);
                                    _rewardPanelObjects.RemoveAll(rp => rp.index == index);
                                    continue;
                                }
                                eMAGICIDs.Add(magic.ID);
                            }
                            else
                            {
                                // Only the first listed ID is shown and granted. In MUGEN the
                                // owner comes from GetCharaID for that magic.
                                magic = _magicMaster.MAGICs.Find(mg => mg.ID == reward.eMAGICIDs[0]);
                                MagicSlotData = new MagicSlotData();
                                MagicSlotData.EMAGICID = magic.ID;
                                CHAR.ECHARAID eCHARAID = ECHARAID.CH_None;
                                if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
                                {
                                    // ミュージアムの時
                                    eCHARAID = GetCharaID(MagicSlotData.EMAGICID, index);
                                    charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == eCHARAID);
                                    rewardPanelManager.SetFace(charaData.PlayerData.eCHARAID);
                                    rewardSave.eCHARAID = charaData.PlayerData.eCHARAID;
                                }
                                else
                                {
                                    charaData = _charaData;
                                }
                            }
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, magic.ID.ToString());
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetMagicDiscription(magic.ID, MagicSlotData, false, charaData);
                            string ele = "";
                            if (magic.ELEMENT != EELEMENT.NONE)
                            {
                                ele = SingletonMonoBehaviour<UtilityManager>.Ins.ElementDiscription(magic);
                            }
                            List<MAGIC.EMAGICID> eMAGICIDs2 = new List<MAGIC.EMAGICID>();
                            eMAGICIDs2.Add(magic.ID);

                            // The card preview is built inside the panel. It is centre-anchored at
                            // (0, 18), or (0, 25) when the language is Thai, and placed as the
                            // second child so it sits above the first.
                            rewardSave.magicicon = GameObject.Instantiate(_magicCommandPrefab);
                            rewardSave.magicicon.GetComponent<MagicCommandManager>().SetRewardView();

                            rewardPanelManager.NotSetPanel(magic.SPRITE_ICONA, name, desc, Title_text, ele);
                            rewardSave.magicicon.transform.SetParent(rewardSave.obj.transform);
                            rewardSave.magicicon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                            rewardSave.magicicon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                            rewardSave.magicicon.GetComponent<RectTransform>().localPosition = new Vector3(0, 18);
                            rewardSave.magicicon.transform.SetSiblingIndex(1);

                            if (SingletonMonoBehaviour<GameManager>.Ins.LANG == ELANG.THAI)
                            {
                                rewardSave.magicicon.GetComponent<RectTransform>().localPosition = new Vector3(0, 25);
                            }

                            MagicCommandManager.MagicViewData View = new MagicCommandManager.MagicViewData();
                            View.MagicPosition = COMMANDID.NONE;
                            View.Magic = magic;

                            // The preview power comes from CalcPower using the owner's CharaData
                            // and the roll's ExMagic and Value. MpCost and CurrentMaxMp both use
                            // the owner's maximum Mp.
                            CalcDamageData calcDD = new CalcDamageData();
                            calcDD.charaData = charaData;
                            calcDD.magicdata = magic;
                            calcDD.MpCost = charaData.Mp;
                            calcDD.exMagic = MagicSlotData.ExMagic;
                            calcDD.exvalue = MagicSlotData.Value;
                            View.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(calcDD);
                            View.Cost = magic.MPCOST;
                            View.CurrentMaxMp = charaData.Mp;
                            View.SEQ = 0;
                            View.SortingOder = gameObject.GetComponent<Canvas>().sortingOrder;
                            View.magicSlotData = MagicSlotData;
                            rewardSave.magicicon.GetComponent<MagicCommandManager>().Init(View, null);
                            // With raycasts off on the preview, pointer clicks pass through to the
                            // panel's Button underneath.
                            GetCanvasGroup(rewardSave.magicicon).blocksRaycasts = false;

                            rewardSave.MAGICIDs = eMAGICIDs2;
                            rewardSave.exMagic = MagicSlotData.ExMagic;
                            // The rolled MagicSlotData, with any ExMagic, travels to GetReward
                            // inside MagicReward, so the card granted is the one previewed.
                            MagicReward magicReward = new MagicReward();
                            magicReward.magicSlotData = MagicSlotData;
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, magicReward);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);

                            });
                            AddCheckBDUI(EUIOBJ.MENU);
                        }
                        break;

                    case EREWARDTYPE.AMULET:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_AMULET.ToString());
                            EAMULETID eAmuletID = reward.eAMULETID;
                            AMULET.Amulet amulet = _amuletMaster.Amulets.Find(am => am.ID == eAmuletID);
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, amulet.ID.ToString());
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffect(amulet);
                            rewardSave.eAMULETID = eAmuletID;
                            rewardPanelManager.SetPanel(amulet.ICON, name, desc, Title_text);
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, eAmuletID);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                            // An amulet can change several BDUI areas, so all of them are listed
                            // for display in ShowBDUI.
                            AddCheckBDUI(EUIOBJ.AMULET);
                            AddCheckBDUI(EUIOBJ.CHARASTATUS);
                            AddCheckBDUI(EUIOBJ.MENU);
                            AddCheckBDUI(EUIOBJ.LACRIMA);
                            AddCheckBDUI(EUIOBJ.ITEM);
                        }
                        break;
                    case EREWARDTYPE.SKILL:
                        {
                            CharaData charaData;
                            Title_text = "";
                            EABILITID eABILITID = reward.eABILITID;
                            // In MUGEN the ability's owner comes from GetCharaID for that ability,
                            // and the description is built against that character's data.
                            // Elsewhere the main character is used.
                            if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
                            {
                                rewardSave.eCHARAID = GetCharaID(reward.eABILITID, index);
                                charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == rewardSave.eCHARAID);
                                rewardPanelManager.SetFace(rewardSave.eCHARAID);
                            }
                            else
                            {
                                charaData = _charaData;
                            }

                            var ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(am => am.ID == eABILITID);
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, ability.ID.ToString());
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAbilityEffect(ability, charaData, false);
                            rewardSave.eABILITID = reward.eABILITID;
                            // The ability icon is shown in its earned state, centred at (0, 0) as
                            // the second child. Its raycasts are off, so the panel takes the
                            // clicks.
                            rewardSave.skillicon = GameObject.Instantiate(_skillPrefab);
                            AbilityIconViewData View = new AbilityIconViewData();
                            View.AbilityData = ability;
                            View.Status = EABILITYICONSTATUS.EARNED;
                            View.SortingOrder = gameObject.GetComponent<Canvas>().sortingOrder;
                            rewardSave.skillicon.GetComponent<AbilityIconManager>().Init(View);
                            rewardSave.skillicon.GetComponent<AbilityIconManager>().EarnedView(true, false);
                            rewardSave.skillicon.transform.SetParent(rewardSave.obj.transform);
                            rewardSave.skillicon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                            rewardSave.skillicon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                            rewardSave.skillicon.GetComponent<RectTransform>().localPosition = new Vector3(0, 0);
                            rewardSave.skillicon.transform.SetSiblingIndex(1);
                            rewardSave.skillicon.GetComponent<CanvasGroup>().blocksRaycasts = false;
                            rewardPanelManager.SetPanel(rewardSave.skillicon, name, desc, Title_text, 25);
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, reward.eABILITID);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                            AddCheckBDUI(EUIOBJ.MENU);
                            AddCheckBDUI(EUIOBJ.CHARASTATUS);
                        }
                        break;

                    case EREWARDTYPE.LANTAN:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_LANTERN.ToString());
                            // Shown with a leading plus, so 3 lantern becomes "+3".
                            string name = "+" + reward.NUM.ToString();
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DESCRIPTION_LANTAN);

                            rewardPanelManager.SetPanel(_systemVariableMaster.SystemImage.ImageLantanIcon, name, desc, Title_text);
                            rewardSave.NUM = reward.NUM;
                            GetEvent.AddListener(() =>
                            {
                                GetRewardLantan(rewardSave, reward.NUM);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });

                            AddCheckBDUI(EUIOBJ.LANTERN);
                            break;
                        }

                    case EREWARDTYPE.STATUS:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_STATUS.ToString());
                            COMDATA.EVALUTYPE_STATUS eVALUTYPE_STATUS = reward.EVALUTYPE_STATUS;
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_HPMAX.ToString()) + reward.NUM.ToString();
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DESCRIPTION_HP);
	                        Sprite sprite = GetStatusSprite(eVALUTYPE_STATUS);
                            rewardPanelManager.SetPanel(sprite, name, desc, Title_text);
                            rewardSave.NUM = reward.NUM;
                            rewardSave.STATUS = eVALUTYPE_STATUS;
                            // In MUGEN the status goes to GetCharaID(index). A CH_None result
                            // makes GetRewardStatus apply the increase to every party member.
                            if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
                            {
                                rewardSave.eCHARAID = GetCharaID(index);
                                rewardPanelManager.SetFace(rewardSave.eCHARAID);
                            }
                            GetEvent.AddListener(() =>
                            {
                                GetRewardStatus(rewardSave, eVALUTYPE_STATUS, rewardSave.NUM);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });

                            AddCheckBDUI(EUIOBJ.CHARASTATUS);
                            break;
                        }
                }

                index++;
                // Select-mode panels start in the select colour. OnSelectReward then recolours
                // them as selection moves.
                if(_rewardManager_In.eRewardType == eRewardType.Select)
                {
                    rewardPanelManager.SetSelectColor();
                }
            }
        }

        // index equals the number of panels kept, so this stores the last panel's index: 2 for
        // three panels.
        _totalRewardNum = index - 1;

        // On non-mobile the first panel gets keyboard or pad focus at once.
        if (!SingletonMonoBehaviour<GameManager>.Ins.IsMobile())
        {
            if (_rewardPanelObjects.Count != 0)
            {
                SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                _rewardPanelObjects[0].obj.GetComponent<Button>().Select();
            }

        }

        ShowBDUI();

        // Panels stay non-interactive until CoRewardAnimation has revealed them all.
        foreach (RewardSave re in _rewardPanelObjects)
        {
            re.obj.GetComponent<CanvasGroup>().interactable = false;
            re.obj.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        StartCoroutine(CoRewardAnimation());
    }

    /// <summary>
    /// Picks the MUGEN recipient of a status reward. With MugenIncrease, the reward at position
    /// index goes to the party member at the same position, which needs index below
    /// charaDatas.Count. Otherwise a value is drawn over Count + 1 outcomes, and a result equal to
    /// Count yields CH_None. With three members, a roll of 3 gives CH_None and the increase goes to
    /// everyone.
    /// </summary>
    private ECHARAID GetCharaID(int index)
    {
        if (_rewardManager_In.MugenIncrease)
        {
            // ミュージアム報酬を均等に配りたい時はこっち
            return _saveData.charaDatas[index].PlayerData.eCHARAID;
        }
        else
        {
            // キャラクター数に応じてほんとにランダムに配りたいときはこっち
            int rand = FTDRandom.Range(0, _saveData.charaDatas.Count + 1);
            if (_saveData.charaDatas.Count == rand)
            {
                // 誰にも与えない
                return ECHARAID.CH_None;
            }
            else
            {
                return  _saveData.charaDatas[rand].PlayerData.eCHARAID;
            }
        }
    }

    /// <summary>
    /// Picks the MUGEN owner of a listed magic reward. MugenIncrease assigns the member at the same
    /// position. A card bound to a specific character keeps that owner. A card bound to CH_None or
    /// CH_Other goes to its mUGEN_PRIORITY_ECHARAID when that character is in the party, and
    /// otherwise to a random member.
    /// </summary>
    private ECHARAID GetCharaID(MAGIC.EMAGICID eMAGICID, int index)
    {
        MAGIC.Magic magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(mg => mg.ID == eMAGICID);

        if (_rewardManager_In.MugenIncrease)
        {
            // ミュージアム報酬を均等に配りたい時はこっち
            return _saveData.charaDatas[index].PlayerData.eCHARAID;
        }

        if(magic.eCHARAID == ECHARAID.CH_None || magic.eCHARAID == ECHARAID.CH_Other)
        {
            if(magic.mUGEN_PRIORITY_ECHARAID != ECHARAID.CH_None)
            {
                // 優先取得指定がある場合はそのキャラに
                if(_saveData.charaDatas.FindIndex(cd => cd.PlayerData.eCHARAID == magic.mUGEN_PRIORITY_ECHARAID) != -1)
                {
                    return magic.mUGEN_PRIORITY_ECHARAID;
                }
            }
            // ランダムでキャラを選択してつける
            int rand = FTDRandom.Range(0, _saveData.charaDatas.Count);
            return _saveData.charaDatas[rand].PlayerData.eCHARAID;
        }
        return magic.eCHARAID;
    }

    /// <summary>
    /// Picks the MUGEN owner of a skill reward in the same way, without the card-ownership step.
    /// MugenIncrease assigns by position first. Next comes the priority character, if present in
    /// the party. Otherwise a random member is chosen.
    /// </summary>
    private ECHARAID GetCharaID(EABILITID eABILITID, int index)
    {
        Ability ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(mg => mg.ID == eABILITID);

        if (_rewardManager_In.MugenIncrease)
        {
            // ミュージアム報酬を均等に配りたい時はこっち
            return _saveData.charaDatas[index].PlayerData.eCHARAID;
        }

        if (ability.mUGEN_PRIORITY_ECHARAID != ECHARAID.CH_None)
        {
            // 優先取得指定がある場合はそのキャラに
            if (_saveData.charaDatas.FindIndex(cd => cd.PlayerData.eCHARAID == ability.mUGEN_PRIORITY_ECHARAID) != -1)
            {
                return ability.mUGEN_PRIORITY_ECHARAID;
            }
        }
        // ランダムでキャラを選択してつける
        int rand = FTDRandom.Range(0, _saveData.charaDatas.Count);
        return _saveData.charaDatas[rand].PlayerData.eCHARAID;

    }
    /// <summary>
    /// Places and reveals the panels one by one. Layouts are fixed for one, two or three panels;
    /// larger counts match no case. Each panel starts at y -450, and its twinkle effect is placed
    /// on the main canvas at y -255. The panel then rises to y -10 (-5 for the preselected first
    /// panel in Select mode) with a 0.05 second fade-in. Panels appear 0.1 seconds apart, and input
    /// opens 0.5 seconds after the last one, so three panels take 0.8 seconds.
    /// </summary>
    IEnumerator CoRewardAnimation()
    {
        int index = 0;
        foreach (RewardSave re in _rewardPanelObjects)
        {
            re.obj.GetComponent<CanvasGroup>().alpha = 0;
            re.FX = GameObject.Instantiate(_rewardTwinkleFXPrefab);
            re.FX.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins.GetMainCanvas().transform);
            // Switches on the last index: 0 for one panel, 1 for two, 2 for three.
            switch (_rewardPanelObjects.Count() - 1)
            {
                case 0:
                    re.GridPOS = new Vector3(0f, -450f);
                    re.FX.transform.localPosition = new Vector3(0f, -255f);
                    break;
                case 1:
                    switch (index)
                    {
                        case 0:
                            re.GridPOS = new Vector3(-100f, -450f);
                            re.FX.transform.localPosition = new Vector3(-81f, -255f);
                            break;
                        case 1:
                            re.GridPOS = new Vector3(110f, -450f);
                            re.FX.transform.localPosition = new Vector3(81f, -255f);
                            break;
                    }
                    break;
                case 2:
                    switch (index)
                    {
                        case 0:
                            re.GridPOS = new Vector3(-205f, -450f);
                            re.FX.transform.localPosition = new Vector3(-164f, -255f);
                            break;
                        case 1:
                            re.GridPOS = new Vector3(5f, -450f);
                            re.FX.transform.localPosition = new Vector3(0f, -255f);
                            break;
                        case 2:
                            re.GridPOS = new Vector3(215f, -450f);
                            re.FX.transform.localPosition = new Vector3(161f, -255f);
                            break;
                    }
                    break;
            }
            index++;
        }
        // Disabled after the positions are computed and before they are applied, so the grid does
        // not snap the panels back into place.
        _layoutReward.GetComponent<GridLayoutGroup>().enabled = false;

        foreach (RewardSave re in _rewardPanelObjects)
        {
            re.obj.transform.localPosition = new Vector3(re.GridPOS.x, re.GridPOS.y);
            if(_rewardManager_In.eRewardType == eRewardType.Select && re.index == 0)
            {
                // The first panel is the one preselected in Select mode, so it rests at the
                // selected height used by OnSelectReward.
                re.obj.transform.DOLocalMoveY(-5f, 0.5f).SetEase(Ease.OutBack, 1.3f, 2);
            }
            else
            {
                re.obj.transform.DOLocalMoveY(-10f, 0.5f).SetEase(Ease.OutBack, 1.3f, 2);
            }

            re.obj.GetComponent<CanvasGroup>().DOFade(1, 0.05f).SetEase(Ease.Flash);
            re.FX.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);

        // Only now do the panels accept clicks and selection.
        foreach (RewardSave re in _rewardPanelObjects)
        {
            re.obj.GetComponent<CanvasGroup>().interactable = true;
            re.obj.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        yield break;
    }

    /// <summary>
    /// Adds an element once. Later adds of the same element are ignored, so every element is
    /// displayed at most once.
    /// </summary>
    private void AddCheckBDUI(EUIOBJ eUIOBJ)
    {
        if( _eEUIOBJs.Count(e => e == eUIOBJ) > 0)
        {
            return;
        }

        _eEUIOBJs.Add(eUIOBJ);
    }

    /// <summary>
    /// Runs only when the input sets CutSceneFlg and a cut screen exists. In that case the cut
    /// scene displays every collected BDUI element; otherwise nothing happens.
    /// </summary>
    private void ShowBDUI()
    {
        if (!_rewardManager_In.CutSceneFlg)
        {
            return;
        }

        GameObject cutscene = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen();
        if (cutscene == null)
        {
            return;
        }

        _eEUIOBJs.ForEach(eo =>
        {
            cutscene.GetComponent<CutSceneManager>().DisplayBDUi(eo);
        });
    }

    /// <summary>
    /// Starts the delayed close once RewardNum reaches zero. The Nomal branch of EndEvent calls it
    /// right after CloseButtonUpdate has counted the reward off.
    /// </summary>
    private void GetRewardNext(RewardSave rs)
    {
        if (RewardNum == 0)
        {
            StartCoroutine(CoCloseScreen());
        }
    }

    /// <summary>
    /// True when any panel is still untaken; false for an empty list.
    /// </summary>
    bool IsReward()
    {
        bool ret = false;
        _rewardPanelObjects.ForEach(r =>
        {
            if(!r.GetFlg)
            {
                ret = true;
            }
        });
        return ret;
    }
    /// <summary>
    /// Linear search by RewardSave.index. Returns null when no panel carries that index.
    /// </summary>
    RewardSave GetRewardIndex(int Index)
    {
        foreach(RewardSave reward in _rewardPanelObjects)
        {
            if(reward.index == Index)
            {
                return reward;
            }
        }
        return null;
    }


    /// <summary>
    /// 受け取り共通。
    /// </summary>
    /// <param name="rewartGet"></param>
    private void CommonRewardGet(UnityEvent rewartGet)
    {
        // Gate shared by every panel click and the get shortcut. In Select mode with SelectCost at
        // 0 or below, it shows a warning popup for two seconds and grants nothing. Nomal mode
        // proceeds in every case.
        if(_rewardManager_In.eRewardType == eRewardType.Select && _saveData.currentDungeon.SelectCost <= 0)
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_WARN_BRONFIER_COST), ETEXTTYPE.WARNING, 2, _systemVariableMaster.ScreenRest.restVariable.MSG_ADJUST);
            return;
        }

        rewartGet.Invoke();
    }

    /// <summary>
    /// アイテムの受け取り
    /// </summary>
    /// <param name="game"></param>
    /// <param name="itemData"></param>
    private void GetReward(RewardSave game, ItemData itemData)
    {
        // GetFlg guards against granting the same panel twice. When itemDatas.Count has reached
        // itemSlot, a warning is shown and the panel stays untaken, so it can be taken again once
        // a slot is freed.
        if (game.GetFlg)
        {
            return;
        }

        if (_saveData.itemDatas.Count >= _saveData.itemSlot)
        {
            Debug.Log("アイテム所持数限界");
            SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_REWARD_WARN_REWARDITEMMAX), ETEXTTYPE.WARNING);

            return;
        }

        _saveData.SetItem(itemData);

        EndEvent(game);
    }

    /// <summary>
    /// ジュエルの受け取り
    /// </summary>
    /// <param name="Jewel"></param>
    private void GetReward(RewardSave game, int Jewel)
    {
        // Jewel grant. It returns early for a panel already taken and otherwise adds the count to
        // the saved total.
        if (game.GetFlg)
        {
            return;
        }

        // Example: 999,800 held plus 500 exceeds the cap, so JEWEL becomes 999,999 instead of
        // 1,000,300.
        if (_saveData.JEWEL + Jewel > 999999)
        {
            Debug.Log("所持数限界");
            _saveData.JEWEL = 999999;
        }
        else
        {
            _saveData.JEWEL = _saveData.JEWEL + Jewel;
        }

        EndEvent(game);
    }

    /// <summary>
    /// Adds lantern to the current dungeon, capped at 99: holding 97 and gaining 5 gives 99.
    /// </summary>
    private void GetRewardLantan(RewardSave game, int lantan)
    {
        if (game.GetFlg)
        {
            return;
        }

        if (_saveData.currentDungeon.CurrentLantan + lantan > 99)
        {
            Debug.Log("所持数限界");
            _saveData.currentDungeon.CurrentLantan = 99;
        }
        else
        {
            _saveData.currentDungeon.CurrentLantan = _saveData.currentDungeon.CurrentLantan + lantan;
        }

        EndEvent(game);
    }

    /// <summary>
    /// ラクリマの受け取り
    /// </summary>
    /// <param name="game"></param>
    /// <param name="lacrimaData"></param>
    private void GetReward(RewardSave game, LacrimaData lacrimaData)
    {

        // Lacrima grant. It returns early for a panel already taken and otherwise hands the stored
        // LacrimaData to the lacrima BDUI.
        if (game.GetFlg)
        {
            return;
        }
        // The held count stays 0 when this lacrima ID is not yet in the saved list.
        int idx = _saveData.lacrimaDatas.FindIndex(ld => ld.eLACRIMAID == lacrimaData.eLACRIMAID);
        int CurrentNum = 0;
        if(idx != -1)
        {
            CurrentNum = _saveData.lacrimaDatas[idx].Number;
        }
        if (CurrentNum + lacrimaData.Number > 9999)
        {
            Debug.Log("所持数限界");
            lacrimaData.Number = 9999;
        }
        // The grant goes through the lacrima BDUI manager with the INCREMENT effect, rather than
        // writing save data here.
        _bDUILacrima.GetComponent<BDUILacrimaManager>().GetLacrima(lacrimaData, EFFECTTYPE.INCREMENT);

        EndEvent(game);
        
    }

    /// <summary>
    /// 魔術カードの受け取り
    /// </summary>
    /// <param name="game"></param>
    /// <param name="magicReward"></param>
    private void GetReward(RewardSave game, MagicReward magicReward)
    {

        // Grants a card to its owner: eCHARAID, or the main character when that is CH_None. With
        // 20 cards in the current lacryma, or in replace mode, it opens the magic select screen in
        // ADD mode and waits. The EndEvent handed to that screen calls this.EndEvent for the
        // panel, and EndEvent_UI hands input back. Otherwise it assigns a new UID, flags the card
        // new, stores it, refreshes the deck bonus and finishes at once.
        if (game.GetFlg)
        {
            return;
        }

        CharaData charaData;
        if (game.eCHARAID != ECHARAID.CH_None)
        {
            charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == game.eCHARAID);
        }
        else
        {
            charaData = _charaData;
        }
        if (charaData.PlayerData.currentLacryma.MagicList.Count == 20 || _rewardManager_In.ReplaceFlg)
        {
            UnityEvent EndEvent = new UnityEvent();
            EndEvent.AddListener(() =>
            {
                this.EndEvent(game);
            });

            UnityEvent EndEvent_UI = new UnityEvent();
            EndEvent_UI.AddListener(() =>
            {
                SubScreenInitialize(false);
            });
            // ADD処理
            MAGICSELECT.MagicSelectManager_In magicSelectManager_In = new MAGICSELECT.MagicSelectManager_In();
            magicSelectManager_In.eSELECTMAGICMODE = MAGICSELECT.ESELECTMAGICMODE.ADD;
            magicSelectManager_In.SEQ = charaData.SEQ;
            magicSelectManager_In.magicReward = magicReward;
            magicSelectManager_In.EndEvent = EndEvent;
            magicSelectManager_In.EndEvent_UI = EndEvent_UI;
            magicSelectManager_In.ReplaceCard = _rewardManager_In.ReplaceFlg;

            // Locks this screen and remembers its selection before the select screen opens on top.
            SubScreenInitialize(true);
            SingletonMonoBehaviour<GameManager>.Ins.OpenSelectMagicScreen(magicSelectManager_In);
        }
        else
        {
            magicReward.magicSlotData.UID = charaData.PlayerData.GetMagicUid();
            magicReward.magicSlotData.NewFlg = true;
            _saveData.SetMagic(charaData.PlayerData.currentLacryma, magicReward.magicSlotData);
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDeckBonusStatus(charaData);

            EndEvent(game);

        }
    }

    /// <summary>
    /// ステータス受け取り
    /// </summary>
    /// <param name="eVALUTYPE_STATUS"></param>
    /// <param name="Num"></param>
    private void GetRewardStatus(RewardSave game, EVALUTYPE_STATUS eVALUTYPE_STATUS, int Num)
    {

        // With CH_None, the increase goes to every party member. With any other ID it goes only to
        // the matching member.
        if (game.GetFlg)
        {
            return;
        }

        if (game.eCHARAID == ECHARAID.CH_None)
        {
            foreach (var charaData in _saveData.charaDatas)
            {
                StatusUp(charaData, Num, eVALUTYPE_STATUS);
            }
        }
        else
        {
            CharaData charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == game.eCHARAID);
            StatusUp(charaData, Num, eVALUTYPE_STATUS);
        }
        EndEvent(game);
    }

    /// <summary>
    /// HP raises max HP, and current HP too unless the character is dead, then glows that
    /// character's gauge by SEQ. MP raises both max and current MP. The other types raise only
    /// their stat. Example: a living character at 80 of 100 HP with Num 10 ends at 90 of 110. A
    /// dead one ends at 80 of 110.
    /// </summary>
    private void StatusUp(CharaData charaData, int Num, EVALUTYPE_STATUS eVALUTYPE_STATUS)
    {
        switch (eVALUTYPE_STATUS)
        {
            case EVALUTYPE_STATUS.HP:
                charaData.Hp += Num;
                if (!charaData.DeathFlg)
                {
	                charaData.currentHp += Num;
                }
                _bDUIStatusPrefabs = _screenBDUI.GetComponent<BDUIManager>().GetBDUIStatusPrefabs();
                _bDUIStatusPrefabs[charaData.SEQ].GetComponent<BDUIStatusManager>().GlowHp();
                break;
            case EVALUTYPE_STATUS.MP:
                charaData.Mp += Num;
                charaData.currentMp += Num;
                break;
            case EVALUTYPE_STATUS.MPGAIN:
                charaData.MpGain += Num;
                break;
            case EVALUTYPE_STATUS.ATK:
                charaData.Atk += Num;
                break;
            case EVALUTYPE_STATUS.DEF:
                charaData.Def += Num;
                break;
            case EVALUTYPE_STATUS.SPD:
                charaData.Spd += Num;
                break;
            case EVALUTYPE_STATUS.LUC:
                charaData.Luc += Num;
                break;
        }
    }

    /// <summary>
    /// Looks up the icon in SystemStatusIcons by the matching EVALUTYPE. A status outside the
    /// switch returns null.
    /// </summary>
    private Sprite GetStatusSprite(EVALUTYPE_STATUS eVALUTYPE_STATUS)
    {
        Sprite sprite = null;
        SystemImage systemImage = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage;
        switch (eVALUTYPE_STATUS)
        {
            case EVALUTYPE_STATUS.HP:
                sprite = systemImage.SystemStatusIcons.Find(ss =>  ss.ID == EVALUTYPE.HP).ICONIMAGE;
                break;
            case EVALUTYPE_STATUS.MP:
                sprite = systemImage.SystemStatusIcons.Find(ss => ss.ID == EVALUTYPE.MP).ICONIMAGE;
                break;
            case EVALUTYPE_STATUS.MPGAIN:
                sprite = systemImage.SystemStatusIcons.Find(ss => ss.ID == EVALUTYPE.MPGAIN).ICONIMAGE;
                break;
            case EVALUTYPE_STATUS.ATK:
                sprite = systemImage.SystemStatusIcons.Find(ss => ss.ID == EVALUTYPE.ATK).ICONIMAGE;
                break;
            case EVALUTYPE_STATUS.DEF:
                sprite = systemImage.SystemStatusIcons.Find(ss => ss.ID == EVALUTYPE.DEF).ICONIMAGE;
                break;
            case EVALUTYPE_STATUS.SPD:
                sprite = systemImage.SystemStatusIcons.Find(ss => ss.ID == EVALUTYPE.SPD).ICONIMAGE;
                break;
            case EVALUTYPE_STATUS.LUC:
                sprite = systemImage.SystemStatusIcons.Find(ss => ss.ID == EVALUTYPE.LUC).ICONIMAGE;
                break;
        }
        return sprite;
    }

    /// <summary>
    /// Grant used by AllGet. It adds the first listed magic ID to the owner's current lacryma
    /// without opening a selection screen. When that lacryma already holds 20 cards, it shows a
    /// warning and leaves the panel untaken.
    /// </summary>
    private void GetReward_AUTO(RewardSave game, List<MAGIC.EMAGICID> MAGICIDs)
    {

        if (game.GetFlg)
        {
            return;
        }

        CharaData charaData;
        if (game.eCHARAID != ECHARAID.CH_None)
        {
            charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == game.eCHARAID);
        }
        else
        {
            charaData = _charaData;
        }
        if (charaData.PlayerData.currentLacryma.MagicList.Count == 20)
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_REWARD_WARN_REWARDMAGIC_MAX), ETEXTTYPE.WARNING);

            return;

        }

        // Builds a new MagicSlotData from the ID alone, with a fresh UID and the new flag set.
        MagicSlotData MagicSlotData = new MagicSlotData();
        MagicSlotData.EMAGICID = MAGICIDs[0];
        MagicSlotData.UID = charaData.PlayerData.GetMagicUid();
        MagicSlotData.NewFlg = true;
        _saveData.SetMagic(charaData.PlayerData.currentLacryma, MagicSlotData);
        SingletonMonoBehaviour<UtilityManager>.Ins.SetDeckBonusStatus(charaData);
        EndEvent(game);
    }


    /// <summary>
    /// アミュレット
    /// </summary>
    /// <param name="game"></param>
    /// <param name="eAMULETID"></param>
    private void GetReward(RewardSave game, EAMULETID eAMULETID)
    {
        // Amulet grant. AmuletEffectManager applies the amulet; this method then finishes the
        // panel.
        if (game.GetFlg)
        {
            return;
        }

        SingletonMonoBehaviour<AmuletEffectManager>.Ins.GetAmulet(eAMULETID);

        EndEvent(game);
    }

    /// <summary>
    /// スキル
    /// </summary>
    /// <param name="game"></param>
    /// <param name="eABILITID"></param>
    private void GetReward(RewardSave game, EABILITID eABILITID)
    {

        // Adds the ability to the owner's current lacryma, records it in tmpQuestData.NewAbiliids,
        // and applies its immediate bonus. HP raises current and max HP. MP adds VALUE to each of
        // Mp, currentMp and MpGain. ATTACK, DEFENSE and HEAL raise Atk, Def and Luc. DODGE and the
        // other types change no stat here. Example: VALUE 5 on MP adds 5 to all three MP values.
        if (game.GetFlg)
        {
            return;
        }

        CharaData charaData;
        if (game.eCHARAID != ECHARAID.CH_None)
        {
            charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == game.eCHARAID);
        }
        else
        {
            charaData = _charaData;
        }

        _saveData.SetAbility(charaData.PlayerData.currentLacryma, eABILITID);
        var abiliti = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(eb => eb.ID == eABILITID);
        _saveData.tmpQuestData.NewAbiliids.Add(eABILITID);
        switch (abiliti.eVALUTYPE)
        {
            case EABILITYTYPE.HP:
                charaData.currentHp += abiliti.VALUE;
                charaData.Hp += abiliti.VALUE;
                _bDUIStatusPrefabs = _screenBDUI.GetComponent<BDUIManager>().GetBDUIStatusPrefabs();
                _bDUIStatusPrefabs[charaData.SEQ].GetComponent<BDUIStatusManager>().GlowHp();
                break;
            case EABILITYTYPE.MP:
                charaData.Mp += abiliti.VALUE;
                charaData.currentMp += abiliti.VALUE;
                charaData.MpGain += abiliti.VALUE;
                _bDUIStatusPrefabs = _screenBDUI.GetComponent<BDUIManager>().GetBDUIStatusPrefabs();
                _bDUIStatusPrefabs[charaData.SEQ].GetComponent<BDUIStatusManager>().GlowMp();

                break;
            case EABILITYTYPE.ATTACK:
                charaData.Atk += abiliti.VALUE;
                break;
            case EABILITYTYPE.DEFENSE:
                charaData.Def += abiliti.VALUE;
                break;
            case EABILITYTYPE.HEAL:
                charaData.Luc += abiliti.VALUE;
                break;
            case EABILITYTYPE.DODGE:
                break;
            default:
                break;

        }
        EndEvent(game);
    }

    public void CallBackEvent(UnityEvent unityEvent)
    {
    }

    /// <summary>
    /// Finishes a grant. In Nomal mode it marks the panel taken, plays the reward sound, shows the
    /// earned look, counts the reward off, hands input back, rebuilds shortcuts, and starts the
    /// close when nothing remains. In Select mode it fades the other panels while dropping them to
    /// y -160, runs any tutorial hook, marks the pick, spends one SelectCost and closes after the
    /// delay, whatever remains.
    /// </summary>
    private void EndEvent(RewardSave game)
    {
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        switch (_rewardManager_In.eRewardType)
        {
            case eRewardType.Nomal:
                // GetFlg is set before SetShortCut runs, so the get entry is left out for this
                // panel.
                game.GetFlg = true;
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.REWARD, true);
                game.obj.GetComponent<RewardPanelManager>().Earned();
                CloseButtonUpdate();

                SubScreenInitialize(false);
                switch (_rewardManager_In.eRewardType)
                {
                    case eRewardType.Nomal:
                        SetShortCut(true, game.GetFlg);
                        break;

                    case eRewardType.Select:
                        SetShortCut(false, game.GetFlg);
                        break;
                }
                GetRewardNext(game);
                break;

            case eRewardType.Select:
                foreach (var reward in _rewardPanelObjects)
                {
                    if (reward.index != game.index)
                    {
                        // The unpicked panels fade over 0.2 seconds and slide down over 0.25
                        // seconds, leaving only the pick on screen.
                        reward.obj.GetComponent<CanvasGroup>().DOFade(0, 0.2f);
                        reward.obj.transform.DOLocalMoveY(-160, 0.25f).SetEase(Ease.OutCirc);
                    }
                }

                _getRewardTutorial?.Invoke();

                game.GetFlg = true;
                // Each Select pick spends one cost; a cost of 2 drops to 1, and at 0
                // CommonRewardGet refuses the next pick.
                SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.SelectCost--;
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.REWARD, true);
                game.obj.GetComponent<RewardPanelManager>().Earned();
                CloseButtonUpdate();
                SubScreenInitialize(false);
                StartCoroutine(CoCloseScreen());

                break;
        }
    }

    /// <summary>
    /// Counts one reward off. At zero it destroys the treasure effect, relabels the close button
    /// with the end string and greys the take-all button.
    /// </summary>
    void CloseButtonUpdate()
    {
        RewardNum--;
        if (RewardNum == 0)
        {
            Destroy(_TresureFX);
            _textButtonClose.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_END);
            _ButtonAllGet.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemColorDisable;
        }
    }

    /// <summary>
    /// Rewardを開く
    /// </summary>
    /// <param name="unityEvent"></param>
    /// <param name="gameObject"></param>
    public void RewardOpen(UnityEvent unityEvent, GameObject gameObject)
    {
        // Reopens a screen that is already built, with a new EndEvent and the object to select on
        // close. On non-mobile it also selects the first panel and calls OnSelectReward directly
        // so shortcuts appear.
        _prevPanel = gameObject;
        _rewardManager_In.EndEvent = unityEvent;
        RewardScreenControl(true);

        if (!SingletonMonoBehaviour<GameManager>.Ins.IsMobile())
        {
            if (_rewardPanelObjects.Count != 0)
            {
                SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                _rewardPanelObjects[0].obj.GetComponent<Button>().Select();
                OnSelectReward(_rewardPanelObjects[0]);
            }
        }

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        _bDUIManager.SetBDUIOrderInLayer(_systemVariableMaster.ScreenReward.customOrderInLayerPrm);
    }
    /// <summary>
    /// Reports whether taking is still possible. Nomal returns true while any panel is untaken;
    /// Select returns true only while none has been taken. Example: in Select with three panels and
    /// one taken, it returns false.
    /// </summary>
    bool CheckRewardNum()
    {
        bool ret = false;
        int Get = 0;
        foreach (var reward in _rewardPanelObjects)
        {
            if (reward.GetFlg)
            {
                Get++;
            }
        }
        switch (_rewardManager_In.eRewardType)
        {
            case eRewardType.Nomal:
                if (Get != _rewardPanelObjects.Count())
                {
                    ret = true;
                }
                break;

            case eRewardType.Select:
                if (Get == 0)
                {
                    ret = true;
                }
                break;
        }
        return ret;
    }
    /// <summary>
    /// 報酬を閉じる
    /// </summary>
    private void RewardClose()
    {
        // When nothing can be taken anymore, it hides the REWARD BDUI element and finishes through
        // CloseScreen. Otherwise it saves the panels for resume, closes temporarily, runs and
        // clears EndEvent, selects _prevPanel and deactivates, keeping the state for a later
        // RewardOpen or resume.
        if (!CheckRewardNum())
        {
            SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(false);
            CloseScreen();

            return;
        }

        // 報酬を保存する
        SaveResumeRewardData();

        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.HideSpot(0);
        }

        RewardScreenControl(false);
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, true);
        _bDUIManager.ResetBDUIOrderInLayer();
        SingletonMonoBehaviour<GameManager>.Ins.CloseScreenTemp(ESCREEN.REWARD);
        // EndEvent is cleared after running, so a later RewardOpen must supply a new one.
        _rewardManager_In.EndEvent.Invoke();
        _rewardManager_In.EndEvent.RemoveAllListeners();

        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        if (_prevPanel != null)
        {
            EventSystem.current.SetSelectedGameObject(_prevPanel);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// StackEventでScreenを閉じる。
    /// </summary>
    private void CloseScreen()
    {
        // Same teardown as the pending path of RewardClose, but it passes EndEvent to
        // GameManager.CloseRewardScreen instead of invoking it, and it does not call
        // SetActive(false) on this object.
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.HideSpot(0);
        }
        RewardScreenControl(false);
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, true);
        _bDUIManager.ResetBDUIOrderInLayer();
        SingletonMonoBehaviour<GameManager>.Ins.CloseScreenTemp(ESCREEN.REWARD);

        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        if (_prevPanel != null)
        {
            EventSystem.current.SetSelectedGameObject(_prevPanel);
        }
        // 報酬が無いのでコールバックを呼ぶ
        SingletonMonoBehaviour<GameManager>.Ins.CloseRewardScreen(_rewardManager_In.EndEvent);
    }

    /// <summary>
    /// Disposes every subscription collected in _disposables, including the per-frame SelectCost
    /// observer.
    /// </summary>
    public void OnDestroy()
    {
        foreach (IDisposable d in _disposables)
        {
            d.Dispose();
        }
    }

    /// <summary>
    /// シーン遷移中・ACT遷移中は入力不可
    /// </summary>
    public void RewardScreenControl(bool Flg)
    {
        // Turns input on or off for this screen and, while the BDUI screen is active, for each
        // AccseceUIOBJs element. It reapplies the reward sorting order whether Flg is true or
        // false. It then selects the last selected panel again.
        GetComponent<CanvasGroup>().interactable = Flg;
        GetComponent<CanvasGroup>().blocksRaycasts = Flg;
        _bDUIManager.SetBDUIOrderInLayer(_systemVariableMaster.ScreenReward.customOrderInLayerPrm);

        var bduiScreen = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
        if (bduiScreen != null)
        {
            foreach (var eUIOBJ in AccseceUIOBJs)
            {
                GameObject BDUIPrefab = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(eUIOBJ);
                if (BDUIPrefab != null)
                {
                    if (bduiScreen.activeSelf)
                    {
                        BDUIPrefab.GetComponent<CanvasGroup>().interactable = Flg;
                        BDUIPrefab.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                    }
                }
            }
        }

        if (_selectRewardSave != null)
        {
            GetButton(_selectRewardSave.obj).Select();
        }
    }

    /// <summary>
    /// Rebuilds the screen from currentDungeon.rewardSaveResume, using the saved input rather than
    /// the argument. Without resume data it returns with nothing set up. RewardNum counts the saved
    /// entries still untaken. After the panels are built, ShowGetView marks the taken ones and
    /// ResumeRewardClose leaves the screen inactive, ready for RewardOpen.
    /// </summary>
    public void ResumeInit(RewardManager_In rewardManager_In)
    {
        SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        if(saveData.currentDungeon.rewardSaveResume == null)
        {
            return;
        }

        _rewardManager_In = saveData.currentDungeon.rewardSaveResume.rewardManager_In;
        _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
        _itemMaster = SingletonMonoBehaviour<GameManager>.Ins.itemMaster;
        _lacrimaMaster = SingletonMonoBehaviour<GameManager>.Ins.lacrimaMaster;
        _amuletMaster = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster;
        _magicMaster = SingletonMonoBehaviour<GameManager>.Ins.magicMaster;

        _screenBDUI = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
        _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        _bDUIManager = _screenBDUI.GetComponent<BDUIManager>();
        _bDUISystemMessage = _bDUIManager.GetUIObject(EUIOBJ.SYSTEMMESSAGE);
        _bDUILacrima = _bDUIManager.GetUIObject(EUIOBJ.LACRIMA);

        _systemMessage = _bDUISystemMessage.GetComponent<BDUISystemMessage>();
        _totalRewardNum = RewardNum;
        // Example: three saved entries with one taken give RewardNum 2.
        RewardNum = saveData.currentDungeon.rewardSaveResume.rewardSaves.Count(rs => !rs.GetFlg);
        _charaData = _saveData.GetMainCharaData();

        _bDUIManager.SetBDUIOrderInLayer(_systemVariableMaster.ScreenReward.customOrderInLayerPrm);

        _ButtonClose.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            RewardClose();
        });

        ResumeCreateRewardPanelPrefab(saveData.currentDungeon.rewardSaveResume);

        _ButtonAllGet.GetComponent<Button>().RemoveAllAndAddListener(() =>
        {
            AllGet();
        });

        SetText();
        // ボタンにナビゲーション設定
        _rewardPanelObjects.Select(GetSlotButton).SetHorizontalNavigation();

        ButtonInit();

        RewardScreenControl(true);

        SingletonMonoBehaviour<UtilityManager>.Ins.LanatanCostInit();

        ShowGetView(saveData.currentDungeon.rewardSaveResume);
        ResumeRewardClose();

    }

    /// <summary>
    /// Leaves the rebuilt screen closed: input off and sorting order reset. The REWARD BDUI element
    /// is shown while rewards can still be taken. Then the screen closes temporarily and
    /// deactivates.
    /// </summary>
    private void ResumeRewardClose()
    {
        RewardScreenControl(false);
        _bDUIManager.ResetBDUIOrderInLayer();
        if(CheckRewardNum())
        {
            SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD).SetActive(true);
        }
        SingletonMonoBehaviour<GameManager>.Ins.CloseScreenTemp(ESCREEN.REWARD);
        gameObject.SetActive(false);
    }

    // 報酬を保存する
    void SaveResumeRewardData()
    {
        // Stores the current input and panel list in a new RewardSaveResume on the current
        // dungeon, replacing any earlier one.
        SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        saveData.currentDungeon.rewardSaveResume = new RewardSaveResume();
        saveData.currentDungeon.rewardSaveResume.rewardManager_In = _rewardManager_In;
        saveData.currentDungeon.rewardSaveResume.rewardSaves = _rewardPanelObjects;
    }

    /// <summary>
    /// Matches saved entries to rebuilt panels by position, so the rebuild must produce the same
    /// number of panels in the same order. Taken entries get the earned look and GetFlg.
    /// </summary>
    void ShowGetView(RewardSaveResume rewardSaveResume)
    {
        int index = 0;
        foreach(RewardSave rs in rewardSaveResume.rewardSaves)
        {
            if (rs.GetFlg)
            {
                _rewardPanelObjects[index].obj.GetComponent<RewardPanelManager>().Earned();
                _rewardPanelObjects[index].GetFlg = true;
            }
            index++;
        }
    }

    /// <summary>
    /// Rebuilds panels from saved RewardSave records instead of RewardData. IDs come from the
    /// stored lacrimaData, itemData, MAGICIDs, eAMULETID and eABILITID fields, and MUGEN owners
    /// from the saved eCHARAID, so nothing is rolled again. Each panel is wired through the same
    /// CommonRewardGet path as the first build. No entrance animation is started here.
    /// </summary>
    private void ResumeCreateRewardPanelPrefab(RewardSaveResume rewardSaveResume)
    {
        string Title_text = "";
        CharaData charaData = null;
        int index = 0;
        foreach (var reward in rewardSaveResume.rewardSaves)
        {
            {
                RewardSave rewardSave = new RewardSave();
                rewardSave.obj = GameObject.Instantiate(_rewardPabelPrefab);
                rewardSave.obj.transform.SetParent(_layoutReward.transform);
                // Every rebuilt panel starts untaken. ShowGetView restores the saved flags once
                // all panels exist.
                rewardSave.GetFlg = false;
                rewardSave.rEWARDTYPE = reward.rEWARDTYPE;
                rewardSave.index = index;

                _rewardPanelObjects.Add(rewardSave);

                UnityEvent GetEvent = new UnityEvent();
                RewardPanelManager rewardPanelManager = rewardSave.obj.GetComponent<RewardPanelManager>();
                rewardSave.obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
                {
                    OnSelectReward(rewardSave);
                });

                _eEUIOBJs.Clear();

                switch (reward.rEWARDTYPE)
                {
                    case EREWARDTYPE.LACRIMA:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_LACRIMA.ToString());
                            // IDs are read from the saved entry itself.
                            ELACRIMAID eLaclimaId = reward.lacrimaData.eLACRIMAID;
                            LA.Lacrima lacrima = _lacrimaMaster.Lacrimas.Find(lm => lm.ID == eLaclimaId);
                            LacrimaData lacrimaData = new LacrimaData();
                            rewardSave.lacrimaData = lacrimaData;
                            rewardSave.NUM = reward.NUM;
                            lacrimaData.eLACRIMAID = eLaclimaId;
                            lacrimaData.Number = reward.NUM;
                            var amuletEffect_Return = new AmuletEffect_return();
                            amuletEffect_Return.eFFECTTIMING = EEFFECT_TIMING.DUNGEON_LACRIMA_GET;
                            amuletEffect_Return.GetNum = lacrimaData.Number;
                            lacrimaData.Number = SingletonMonoBehaviour<AmuletEffectManager>.Ins.AmuletEffect_return_Get(amuletEffect_Return);
                            lacrimaData.Number = SingletonMonoBehaviour<UtilityManager>.Ins.CheckGetLaclimaNum(lacrimaData);
                            reward.NUM = lacrimaData.Number;
                            {
                                Title_text = lacrima.NAME + "x" + reward.NUM.ToString();
                                Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_LACRIMA.ToString()) + lacrimaData.Number.ToString();
                                string lacrimaDescription = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DESCRIPTION_LACRIMA);
                                Sprite sprite = lacrima.ICON;
                                switch (_saveData.currentDungeon.eQUESTTYPE)
                                {
                                    case EQUESTTYPE.MULTI:
                                        sprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageLacrimaREDIcon;
                                        break;
                                    case EQUESTTYPE.SOLO:
                                        break;
                                    case EQUESTTYPE.MUGEN:
                                        break;
                                }
                                rewardPanelManager.SetPanel(sprite, Title_text, lacrimaDescription, Title_text);
                            }
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, lacrimaData);
                            });

                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            }); 
                            AddCheckBDUI(EUIOBJ.LACRIMA);
                            break;
                        }
                    case EREWARDTYPE.ITEM:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_ITEM.ToString());
                            EITEMID eItemId = reward.itemData.eITEMID;
                            ITEM.Item item = _itemMaster.Items.Find(im => im.ID == eItemId);
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, item.ID.ToString());
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.MakeItemDesc(item.ID);
                            rewardPanelManager.SetPanel(item.ITEMICON, name, desc, Title_text);
                            ItemData itemData = new ItemData();
                            itemData.eITEMID = eItemId;
                            itemData.Number = reward.NUM;
                            rewardSave.itemData = itemData;
                            rewardSave.NUM = 1;
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, itemData);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                            AddCheckBDUI(EUIOBJ.ITEM);
                            AddCheckBDUI(EUIOBJ.CHARASTATUS);
                            break;
                        }

                    case EREWARDTYPE.JEWEL:
                        {
                            string name = reward.NUM.ToString();
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DESCRIPTION_JEWEL);
                            rewardPanelManager.SetPanel(_imageJewelIcon, name, desc, Title_text);
                            rewardSave.NUM = reward.NUM;
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, reward.NUM);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                        }
                        break;

                    case EREWARDTYPE.MAGIC:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_MAGIC.ToString());
                            // Only the first saved ID is used. The saved ExMagic is copied into
                            // the new slot data further down, so the preview and the grant keep
                            // the original roll.
                            EMAGICID eMagicId = reward.MAGICIDs[0];
                            if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
                            {
                                // The saved owner is looked up again, so the same character gets
                                // the card after resume.
                                charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == reward.eCHARAID);
                                rewardPanelManager.SetFace(charaData.PlayerData.eCHARAID);
                                rewardSave.eCHARAID = charaData.PlayerData.eCHARAID;
                            }
                            else
                            {
                                charaData = _charaData;
                            }

                            MAGIC.Magic magic = null;
                            MagicSlotData MagicSlotData = null;
                                magic = _magicMaster.MAGICs.Find(mg => mg.ID == eMagicId);
                                MagicSlotData = new MagicSlotData();
                                MagicSlotData.EMAGICID = magic.ID;
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, magic.ID.ToString());
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetMagicDiscription(magic.ID, MagicSlotData, false, _charaData);
                            string ele = "";
                            if (magic.ELEMENT != EELEMENT.NONE)
                            {
                                ele = SingletonMonoBehaviour<UtilityManager>.Ins.ElementDiscription(magic);
                            }
                            List<MAGIC.EMAGICID> eMAGICIDs2 = new List<MAGIC.EMAGICID>();
                            eMAGICIDs2.Add(magic.ID);

                            rewardSave.magicicon = GameObject.Instantiate(_magicCommandPrefab);
                            rewardSave.magicicon.GetComponent<MagicCommandManager>().SetRewardView();

                            rewardPanelManager.NotSetPanel(magic.SPRITE_ICONA, name, desc, Title_text, ele);
                            rewardSave.magicicon.transform.SetParent(rewardSave.obj.transform);
                            rewardSave.magicicon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                            rewardSave.magicicon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                            rewardSave.magicicon.GetComponent<RectTransform>().localPosition = new Vector3(0, 18);
                            rewardSave.magicicon.transform.SetSiblingIndex(1);

                            if (SingletonMonoBehaviour<GameManager>.Ins.LANG == ELANG.THAI)
                            {
                                rewardSave.magicicon.GetComponent<RectTransform>().localPosition = new Vector3(0, 25);
                            }

                            MagicCommandManager.MagicViewData View = new MagicCommandManager.MagicViewData();
                            View.MagicPosition = COMMANDID.NONE;
                            View.Magic = magic;

                            CalcDamageData calcDD = new CalcDamageData();
                            calcDD.charaData = charaData;
                            calcDD.magicdata = magic;
                            calcDD.MpCost = charaData.Mp;
                            calcDD.exMagic = reward.exMagic;
                            calcDD.exvalue = MagicSlotData.Value;
                            View.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(calcDD);
                            View.Cost = magic.MPCOST;
                            View.CurrentMaxMp = charaData.Mp;
                            View.SEQ = 0;
                            View.SortingOder = gameObject.GetComponent<Canvas>().sortingOrder;

                            MagicSlotData.ExMagic = reward.exMagic;

                            View.magicSlotData = MagicSlotData;

                            rewardSave.magicicon.GetComponent<MagicCommandManager>().Init(View, null);

                            rewardSave.MAGICIDs = eMAGICIDs2;
                            MagicReward magicReward = new MagicReward();
                            magicReward.magicSlotData = MagicSlotData;
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, magicReward);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);

                            });
                            AddCheckBDUI(EUIOBJ.MENU);
                            break;
                        }
                    case EREWARDTYPE.AMULET:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_AMULET.ToString());
                            AMULET.Amulet amulet = _amuletMaster.Amulets.Find(am => am.ID == reward.eAMULETID);
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, amulet.ID.ToString());
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffect(amulet);
                            rewardSave.eAMULETID = reward.eAMULETID;
                            rewardPanelManager.SetPanel(amulet.ICON, name, desc, Title_text);
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, reward.eAMULETID);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                            AddCheckBDUI(EUIOBJ.AMULET);
                            AddCheckBDUI(EUIOBJ.CHARASTATUS);
                            AddCheckBDUI(EUIOBJ.MENU);
                            AddCheckBDUI(EUIOBJ.LACRIMA);
                            AddCheckBDUI(EUIOBJ.ITEM);
                            break;
                        }
                    case EREWARDTYPE.SKILL:
                        {
                            Title_text = "";
                            EABILITID eABILITID = reward.eABILITID;
                            if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
                            {
                                // Owner restored from the save, so the ability goes to the
                                // character shown when the panel was first built.
                                rewardSave.eCHARAID = reward.eCHARAID;
                                charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == rewardSave.eCHARAID);
                                rewardPanelManager.SetFace(rewardSave.eCHARAID);
                            }
                            else
                            {
                                charaData = _charaData;
                            }
                            var ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(am => am.ID == eABILITID);
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, ability.ID.ToString());
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAbilityEffect(ability, charaData);
                            rewardSave.eABILITID = reward.eABILITID;
                            rewardSave.skillicon = GameObject.Instantiate(_skillPrefab);
                            AbilityIconViewData View = new AbilityIconViewData();
                            View.AbilityData = ability;
                            View.Status = EABILITYICONSTATUS.EARNED;
                            View.SortingOrder = gameObject.GetComponent<Canvas>().sortingOrder;
                            rewardSave.skillicon.GetComponent<AbilityIconManager>().Init(View);
                            rewardSave.skillicon.GetComponent<AbilityIconManager>().EarnedView(true, false);
                            rewardSave.skillicon.transform.SetParent(rewardSave.obj.transform);
                            rewardSave.skillicon.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                            rewardSave.skillicon.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                            rewardSave.skillicon.GetComponent<RectTransform>().localPosition = new Vector3(0, 0);
                            rewardSave.skillicon.transform.SetSiblingIndex(1);
                            rewardPanelManager.SetPanel(rewardSave.skillicon, name, desc, Title_text, 25);
                            GetEvent.AddListener(() =>
                            {
                                GetReward(rewardSave, reward.eABILITID);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                            AddCheckBDUI(EUIOBJ.CHARASTATUS);
                            break;
                        }

                    case EREWARDTYPE.LANTAN:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_LANTERN.ToString());
                            string name = reward.NUM.ToString();
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DESCRIPTION_LANTAN);

                            rewardPanelManager.SetPanel(_systemVariableMaster.SystemImage.ImageLantanIcon, name, desc, Title_text);
                            rewardSave.NUM = reward.NUM;
                            GetEvent.AddListener(() =>
                            {
                                GetRewardLantan(rewardSave, reward.NUM);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });

                            AddCheckBDUI(EUIOBJ.LANTERN);

                            break;
                        }

                    case EREWARDTYPE.STATUS:
                        {
                            Title_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_TITLE_STATUS.ToString());
                            COMDATA.EVALUTYPE_STATUS eVALUTYPE_STATUS = reward.STATUS;
                            if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
                            {
                                // The saved owner is kept. A saved CH_None still means every party
                                // member receives the increase.
                                rewardSave.eCHARAID = reward.eCHARAID;
                                rewardPanelManager.SetFace(rewardSave.eCHARAID);
                            }
                            string name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REWARD_HPMAX.ToString()) + reward.NUM.ToString();
                            string desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DESCRIPTION_HP);
                            Sprite sprite = GetStatusSprite(eVALUTYPE_STATUS);
                            rewardPanelManager.SetPanel(sprite, name, desc, Title_text);
                            rewardSave.NUM = reward.NUM;
                            rewardSave.STATUS = eVALUTYPE_STATUS;
                            GetEvent.AddListener(() =>
                            {
                                GetRewardStatus(rewardSave, eVALUTYPE_STATUS, rewardSave.NUM);
                            });
                            rewardSave.obj.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                CommonRewardGet(GetEvent);
                            });
                            AddCheckBDUI(EUIOBJ.CHARASTATUS);
                        }
                        break;
                }
                index++;
            }
        }

        // Stores the last panel's index, as in the first build.
        _totalRewardNum = index - 1;

        ShowBDUI();
    }

#region 
    /// <summary>
    /// Stores a deferred action instead of opening at once. Initialize invokes it after the panels
    /// are built.
    /// </summary>
    public void SetOpenTutorial(ECUTID eCUTID)
    {
        _openRewardTutorial = () =>
        {
            OpenTutorial(eCUTID);
        };
    }

    /// <summary>
    /// Opens the cut screen for the given tutorial cut, then locks every panel.
    /// </summary>
    void OpenTutorial(ECUTID eCUTID)
    {
        SingletonMonoBehaviour<GameManager>.Ins.OpenTutorialCutScreen(eCUTID);

        TutorialAccessControl();
    }

    /// <summary>
    /// Returns the object's CanvasGroup, or null when the object itself is null.
    /// </summary>
    private CanvasGroup GetCanvasGroup(GameObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        return obj.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// チュートリアル用に操作類を全て禁止にする
    /// </summary>
    public void TutorialAccessControl()
    {
        // Locks the screen for a tutorial step. It clears shortcuts. On each panel it removes
        // selection handlers and disables CustomButton, Button and CanvasGroup input. It also
        // blocks the ITEM BDUI and clears the navigation between the panel buttons.
        Debug.Log("=> Call TutorialAccessControl");
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        foreach (RewardSave rs in _rewardPanelObjects)
        {
            rs.obj.GetComponent<CustomButton>().RemoveAllListenerOnSelect();
            rs.obj.GetComponent<CustomButton>().enabled = false;
            GetCanvasGroup(rs.obj).interactable = false;
            GetCanvasGroup(rs.obj).blocksRaycasts = false;
            GetCustomButton(rs.obj).EnableIndividualOnSelect(false);
            GetButton(rs.obj).enabled = false;
        }
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).interactable = false;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).blocksRaycasts = false;

        _rewardPanelObjects.Select(GetSlotButton).SetCleanNavigation();
    }

    // 選択肢の数を選択肢から決める版
    public void TutorialAccessControlEnable(int Seq, Action action)
    {
        // Opens only the panel at list position Seq, gives it pointer focus, makes it the shortcut
        // target and adds a get shortcut. AddListener keeps whatever click handlers the panel
        // already has, so TouchAction runs in addition to them. Seq must be below the panel count.
        Debug.Log("=> Call TutorialAccessControlEnable");

        int index = 0;
        foreach (RewardSave rs in _rewardPanelObjects)
        {
            if (index == Seq)
            {
                GetCanvasGroup(rs.obj).interactable = true;
                GetCanvasGroup(rs.obj).blocksRaycasts = true;
            }
            else
            {
                GetCanvasGroup(rs.obj).interactable = false;
                GetCanvasGroup(rs.obj).blocksRaycasts = false;
            }
            index++;
        }

        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).interactable = false;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).blocksRaycasts = false;
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(true);

        GameObject obj = _rewardPanelObjects[Seq].obj;
        GetCustomButton(obj).EnableIndividualOnSelect(true);
        GetButton(obj).enabled = true;
        GetButton(obj).onClick.AddListener(() =>
        {
            TouchAction(Seq, action);
        });
        obj.GetComponent<CustomButton>().enabled = true;
        obj.GetComponent<CustomButton>().SetPointer();
        _selectRewardSave = _rewardPanelObjects[Seq];

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
        _ButtonGet,
        ESHORTCUTLAYOUT.BOTTOM_R,
            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_GETREWARD.ToString()), false, false, "", false, false, false, 1.0f,
        () =>
        {
            onTouchSubmit();
        });

        GetButton(obj).Select();
    }

    /// <summary>
    /// Runs the step's action, then disables that panel's input and button so it cannot be pressed
    /// again during the tutorial.
    /// </summary>
    private void TouchAction(int Seq, Action action)
    {
        Debug.Log("==> Call TouchAction");
        GameObject obj = _rewardPanelObjects[Seq].obj;
        action.Invoke();
        GetCanvasGroup(obj).interactable = false;
        GetCanvasGroup(obj).blocksRaycasts = false;
        GetCustomButton(obj).EnableIndividualOnSelect(false);
        GetButton(obj).enabled = false;
    }

    /// <summary>
    /// Hands the choice back to the player. It re-enables every panel with its selection handler,
    /// restores navigation and the reward screen's shortcuts, and arms _getRewardTutorial so the
    /// next Select-mode pick runs the action.
    /// </summary>
    public void TutorialSelectItem(Action action)
    {
        Debug.Log("=> Call TutorialSelectItem");
        // チュートリアル用具操作許可
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(true);
        foreach (RewardSave rewad in _rewardPanelObjects)
        {
            GetCanvasGroup(rewad.obj).interactable = true;
            GetCanvasGroup(rewad.obj).blocksRaycasts = true;
            GetCustomButton(rewad.obj).enabled = true;
            GetCustomButton(rewad.obj).EnableIndividualOnSelect(true);
            GetButton(rewad.obj).enabled = true;
            GetCustomButton(rewad.obj).RemoveAllAndAddListenerOnSelect(() =>
            {
                OnSelectReward(rewad);
            });
        }
        // ボタンにナビゲーション設定
        _rewardPanelObjects.Select(GetSlotButton).SetHorizontalNavigation();
        _getRewardTutorial = () =>
        {
            GetItem(action);
        };
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetScreen(ESCREEN.REWARD);
    }

    /// <summary>
    /// Clears the hook before invoking it, so one pick runs the action only once.
    /// </summary>
    private void GetItem(Action action)
    {
        _getRewardTutorial = null;
        Debug.Log("==> Call TouchAction");
        action.Invoke();
    }

    /// <summary>
    /// Replaces shortcuts with a single back entry that calls RewardClose.
    /// </summary>
    public void TutorialCloseButton()
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
        _ButtonClose,
        ESHORTCUTLAYOUT.BOTTOM_R,
        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false, "", false, false, false, 1.0f,
        () =>
        {
            RewardClose();
        });
    }

    /// <summary>
    /// Clears shortcuts and reopens CanvasGroup input for the panel at position Seq. The Button and
    /// CustomButton that TutorialAccessControl disabled stay as they are.
    /// </summary>
    public void TutorialAccessControlEnable(int Seq)
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        GetCanvasGroup(_rewardPanelObjects[Seq].obj).interactable = true;
        GetCanvasGroup(_rewardPanelObjects[Seq].obj).blocksRaycasts = true;
    }
#endregion
}
