/*
 * Drives the rest screen, a book-style view of one character at a time, taken from a list, showing
 * that character's magic list, deck bonus icons and ability matrix. Initialized takes a
 * RestViewData, caches the chosen character, builds the panels through OpenStatus and picks the
 * first focus by view mode. NextChara swaps the character and rebuilds the same panels.
 * SetShortCut re-registers the controller shortcuts for the current mode, including a
 * hold-to-release shortcut whose progress is mirrored on an ability icon through UniRx
 * subscriptions kept in one CompositeDisposable. CloseScreen restores the status overlay, fires
 * the caller's end events and asks GameManager to close the screen, while the Tutorial_ methods
 * lock and unlock navigation for tutorial steps.
 */
using AUDIO;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using CHAR;
using UnityEngine.Localization;
using STATUSTABLE;
using DG.Tweening;
using ABILITYTABLE;
using Common;
using CALBETEC;
using CALBETEC.UI;
using COMDATA;
using MAGIC;
using TMPro;
using System.Threading;
using ABILITYICON;
using UniRx;

public class RestManager : SingletonMonoBehaviour<RestManager> {
    [SerializeField] GameObject _textSutatusLabel;

    [SerializeField] GameObject _buttonStatusTabMask;
    [SerializeField] GameObject _buttonStatusTab;
    [SerializeField] GameObject _textButtonStatusTab;

    [SerializeField] GameObject _buttonAbilityTabMask;
    [SerializeField] GameObject _buttonAbilityTab;
    [SerializeField] GameObject _textButtonAbilityTab;

    [SerializeField] GameObject _buttonClose;
    [SerializeField] GameObject _textButtonClose;

    [SerializeField] GameObject _buttonRest;
    [SerializeField] GameObject _textButtonRest;

    [SerializeField] GameObject _buttonCommit;
    [SerializeField] GameObject _textButtonCommit;

    [SerializeField] GameObject _buttonSelected;
    [SerializeField] GameObject _textbuttonSelected;

    [SerializeField] GameObject _buttonNextPage;
    [SerializeField] GameObject _textButtonNextPage;

    [SerializeField] GameObject _buttonPreviousPage;
    [SerializeField] GameObject _textPreviousPage;


    [SerializeField] GameObject _panelAbility;
    [SerializeField] GameObject _textAbilityPage;
    [SerializeField] GameObject _panelAbilityRefuge;
    [SerializeField] GameObject _panelStatus;
    [SerializeField] GameObject _panelStatusLeft;
    [SerializeField] GameObject _restStatusUPPrefab;
    [SerializeField] GameObject _fadePanel;
    [SerializeField] GameObject _panelBook;
    [SerializeField] GameObject _ftd_book_animation;
    [SerializeField] GameObject _abilityPrefab;
    [SerializeField] GameObject _MagicList;
    [SerializeField] GameObject _abilityMatrix;

    [SerializeField] GameObject _panelCharaSelectButton;
    [SerializeField] GameObject _nextCharaButton;
    [SerializeField] GameObject _prevCharaButton;


    SYS.SystemVariableMaster _systemVariableMaster;
    SYS.RestVariable _restVariable;
    LA.LacrimaMaster _lacrimaMaster;
    STATUSTABLE.StatusTableMaster _statusTableMaster;
    ABILITYTABLE.AbilityTableMaster _abirityTableMaster;
    ABILITY.AbilityMaster _abilityMaster;


    /// <summary>
    /// The character currently shown. Initialized takes it from CharaDatas at CharaIndex and
    /// NextChara replaces it. The magic list, matrix, deck bonuses and the status overlay filter
    /// are all built from it.
    /// </summary>
    CHAR.CharaData _charaData_ORG;
    CHAR.CharaData _charaData_TMP;


    /// <summary>
    /// Zeroed through Init each time Initialized runs.
    /// </summary>
    StatusUpValue _statusUpValue = new StatusUpValue();

    List<GameObject> _restStatusUPs = new List<GameObject>();

    GameObject _screenBDUI;
    GameObject _bDUiCharaStatus;
    bool BackUp_bDUiCharaStatusAcrive;
    BDUIManager _bDUIManager;

    StatusTable _statusTable;

    GameObject _lacrimaObject;
    BDUILacrimaManager _lacrimaManager;
    List<GameObject> _bDUIStatusPrefabs;

    UnityEvent unityEvent = new UnityEngine.Events.UnityEvent();

    List<LacrimaData> totalLacrimaCosts = new List<LacrimaData>();

    List<GameObject> _abilitys = new List<GameObject>(); //アビリティ一覧

    SaveData _saveData;
    #region Page Button Section
    REST_SCREEN_STATUS rEST_SCREEN_STATUS;
    /// <summary>
    /// Index of the last entry in CharaDatas. With _currentPage it decides which page-turn
    /// shortcuts UpdatePaginationButton registers.
    /// </summary>
    int _pageMaxNum;
    int _currentPage;
    #endregion

    /// <summary>
    /// Position of the shown character in RestViewData.CharaDatas, and the value handed to the
    /// bookshelf in TouchSelected. NextChara changes it only after a neighbour passes its bounds
    /// check.
    /// </summary>
    int _charaIndex { get; set; }

    UnityEngine.Events.UnityEvent _unityEvent;
    UnityEngine.Events.UnityEvent _unityEvent_UI;

    MagicMaster _magicMaster;

    bool bkLacrimaSelfacriv;
    GameObject _bDUISystemMessage;
    BDUISystemMessage _systemMessage;

    Tweener _bookTween;
    EBOOKPOS _bookPos;
    /// <summary>
    /// One entry per character of the view data, rebuilt on each Initialized call. Only CharaData
    /// is filled in here.
    /// </summary>
    List<BDUICharadeta> bDUICharadetas = new List<BDUICharadeta>();

    /// <summary>
    /// Holds the hold-progress subscriptions made in SetShortCut, so the next SetShortCut call can
    /// dispose them before it wires a new hold shortcut.
    /// </summary>
    CompositeDisposable _disposables = new CompositeDisposable();
    /// <summary>
    /// Six stat increments, all set back to zero by Init.
    /// </summary>
    public class StatusUpValue {
        public int Hp;
        public int Mp;
        public int Atk;
        public int Def;
        public int Spd;
        public int Luc;
        public void Init() {
            Hp = 0;
            Mp = 0;
            Atk = 0;
            Def = 0;
            Spd = 0;
            Luc = 0;
        }
    }

    /// <summary>
    /// Selects how the screen behaves. EDITMODE and SALEMODE open on the ability matrix, cache the
    /// overlay references in SetShortCut and hide the lacrima object on close. SELECTED_MODE and
    /// VIEWMODE open on the magic list. NONE takes no focus and gets no mode-specific shortcuts.
    /// </summary>
    public enum EVIEW_MODE {
        NONE,
        EDITMODE,
        VIEWMODE,
        SELECTED_MODE,
        SALEMODE,
    }
    public EVIEW_MODE ViewMode {
        get;set;
    }

    public enum REST_SCREEN_STATUS {
        NONE,
        STATUS,
        ABILITY
    }

    /// <summary>
    /// Input handed to Initialized by the opener. CharaIndex must be a valid index into CharaDatas.
    /// EndEvent may be null, while EndEvent_UI and SelectedEvent start as new empty events.
    /// </summary>
    public class RestViewData {
        public EVIEW_MODE ViewMode;
        public int CharaIndex;
        public UnityEngine.Events.UnityEvent EndEvent;
        public UnityEngine.Events.UnityEvent EndEvent_UI = new UnityEvent();
        public UnityEngine.Events.UnityEvent SelectedEvent = new UnityEngine.Events.UnityEvent();
        public List<CharaData> CharaDatas = new List<CharaData>();
        public CUT.ECUTID TUTORIAL_CUTID;
        /// <summary>
        /// どの画面から遷移してきたか
        /// 関係しているのはキャラ切り替え時のブックのアニメ
        /// 現状デフォルトはキャラ選択画面にしており、
        /// 開発の条件でクエスト選択画面からも遷移できる
        /// </summary>
        public COMDATA.ESCREEN PARENTSCREEN = COMDATA.ESCREEN.CHARASELECT;
        /// <summary>
        /// Passed unchanged to the ability matrix's Init, together with the view mode.
        /// </summary>
        public float sale = 1f;
        /// <summary>
        /// ジャイアントキラーのバフのために
        /// バトルシーンから開いたのか確認する
        /// </summary>
        public bool Battle = false;
        /// <summary>
        /// Only MULTI changes anything here: ShowBDUICharaStatsu then puts the lacrima canvas back
        /// to its default sorting order.
        /// </summary>
        public QUEST.EQUESTTYPE qUESTTYPE;
    }
    RestViewData _restViewData;
    /// <summary>
    /// Pairs a character from the view data with an overlay object.
    /// </summary>
    public class BDUICharadeta {
        public CharaData CharaData;
        public GameObject BDUIobj;
    }
    /// <summary>
    /// Caches the game masters and save data from GameManager. It hides the character-select
    /// buttons and the selected button by alpha only, so those objects stay active. It also hides
    /// the deck bonus panel until Initialized decides what to show.
    /// </summary>
    void Awake() {
        SingletonMonoBehaviour<UtilityManager>.Ins.BookPos = EBOOKPOS.NONE;
        _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
        _restVariable = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenRest.restVariable;
        _statusTableMaster = SingletonMonoBehaviour<GameManager>.Ins.statusTableMaster;
        _lacrimaMaster = SingletonMonoBehaviour<GameManager>.Ins.lacrimaMaster;
        _abilityMaster = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster;
        _abirityTableMaster = SingletonMonoBehaviour<GameManager>.Ins.abilityTableMaster;
        _magicMaster = SingletonMonoBehaviour<GameManager>.Ins.magicMaster;
        _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        _panelCharaSelectButton.GetComponent<CanvasGroup>().alpha = 0;
        _buttonSelected.GetComponent<CanvasGroup>().alpha = 0;
        _deckBonusPanel.SetActive(false);
    }
    /// <summary>
    /// Sets up the screen for one character. It stores the view data, derives the page range,
    /// builds the per-character panels through OpenStatus, wires the buttons and shortcut
    /// callbacks, then places the first focus by view mode. The tutorial checks and the tutorial
    /// cut scene run last, after the screen is fully built.
    /// </summary>
    public void Initialized(RestViewData restViewData) {
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.NONE);
        _restViewData = restViewData;
        _charaIndex = restViewData.CharaIndex;
        // Each page is one character, so the page number is the character index itself.
        _currentPage = _charaIndex;
        // For three characters this gives 2, which is the last valid index and so the last page.
        _pageMaxNum = restViewData.CharaDatas.Count - 1;
        ViewMode = restViewData.ViewMode;
        _charaData_ORG
            = restViewData.CharaDatas[_charaIndex];

        // Find returns null when no table carries the character's status table ID.
        _statusTable = _statusTableMaster.STATUSTABLES.Find((ST) => {
            return ST.ID == _charaData_ORG.PlayerData.ESTATUSTABLEID;
        });

        this.bDUICharadetas.Clear();
        restViewData.CharaDatas.ForEach((ca) => {
            BDUICharadeta bDUICharadeta = new BDUICharadeta();
            bDUICharadeta.CharaData = ca;
            bDUICharadetas.Add(bDUICharadeta);
        });

        _screenBDUI = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();

        // The character status overlay is looked up only when a BDUI screen exists. Otherwise both
        // references stay null, and the overlay show and restore methods do nothing.
        if (_screenBDUI != null) {
            _bDUiCharaStatus = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS);
        }

        // A single character has nowhere to page to, so the select buttons are hidden.
        if (restViewData.CharaDatas.Count == 1) {
            _panelCharaSelectButton.SetActive(false);
        } else {
            _panelCharaSelectButton.SetActive(true);
        }
        // Deck bonus icons are not built during the tutorial, so the panel stays hidden as Awake
        // left it.
        if(!SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial()){
            SetDeckBonus();
        }
        SetText();

        _unityEvent = restViewData.EndEvent;
        _unityEvent_UI = restViewData.EndEvent_UI;
        _charaData_TMP = _charaData_ORG.Clone();
        _statusUpValue.Init();

        // The next and previous buttons step one character forward or back through NextChara.
        ButtonExt.RemoveAllAndAddListener(GetButton(_nextCharaButton), () => {
            NextChara(true);
        });
        ButtonExt.RemoveAllAndAddListener(GetButton(_prevCharaButton), () => {
            NextChara(false);
        });

        ButtonExt.RemoveAllAndAddListener(GetButton(_buttonSelected), () => {
            TouchSelected();
        });

        // OpenStatus builds the magic list and ability matrix first, because the focus methods
        // below select icons from them.
        OpenStatus();

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
        ShowBDUICharaStatsu();
        _MagicList.GetComponent<MagicListManager>().InitTextLabel(
            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, 
            ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TITLE_REST_MAGIC_LIST_TITLE)
            );

        _textRightTitle.GetComponent<TextMeshProUGUI>().text 
            = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,
            ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SELECTABILITY);
        // The focus buttons switch between the ability matrix and the magic list, and the close
        // button runs CloseScreen.
        _buttonFocusMagic.GetComponent<ButtonIndicatorController>().SetCallback(()=>FocusMagic());
            
        _buttonFocusAbility.GetComponent<ButtonIndicatorController>().SetCallback(() => FocusAbility());
            
        _buttonClose.GetComponent<ButtonIndicatorController>().SetCallback(()=>CloseScreen());

        // フォーカスにお邪魔して、選択状態にならないように。
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        //暫定
        switch (ViewMode) {
            // EDITMODE and SALEMODE open on the ability matrix, and SELECTED_MODE and VIEWMODE on
            // the magic list. NONE leaves focus where AwayPointer put it.
            case EVIEW_MODE.EDITMODE:
                FocusAbility();
                break;
            case EVIEW_MODE.SELECTED_MODE:
                FocusMagic();
                break;
            case EVIEW_MODE.VIEWMODE:
                FocusMagic();
                break;
            case EVIEW_MODE.SALEMODE:
                FocusAbility();
                break;
        }
        if (ViewMode == EVIEW_MODE.EDITMODE) {
            CheckTutorial();
        }

        //アビリティ解放時の演出カットシーンためのテンポラリ
        if (restViewData.TUTORIAL_CUTID != 0) {
            // A non-zero cut ID plays the tutorial cut scene over the freshly built screen.
            OpenTutorialCut();
        }
    }

    [SerializeField]GameObject _textRightTitle;


    [SerializeField] GameObject _textBattlDeck;
    [SerializeField] GameObject _darkCard;
    [SerializeField] GameObject _deckBonusPanel;
    [SerializeField] GameObject _deckBonusIconPanel;
    [SerializeField] GameObject _deckBonusIconPrefab;
    [SerializeField] GameObject _textDeckBonus;
    /// <summary>
    /// Icons built by SetDeckBonus. SetMagicList and SetMagicListBattle append them after the magic
    /// icons in one navigation grid.
    /// </summary>
    [SerializeField] List<GameObject> _deckBonusIcons;
    /// <summary>
    /// Rebuilds the deck bonus icons for the current character from the character master's
    /// DECKBONUSs. Each icon is marked active when the current lacryma holds enough magics, and is
    /// wired to show its description board when selected.
    /// </summary>
    void SetDeckBonus() {
        _deckBonusPanel.SetActive(true);
        _textDeckBonus.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
            ESTRINGTABLE.INPUT,
            ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECK_BONUS);

        //リセット
        foreach (Transform transform in _deckBonusIconPanel.transform) {
            // Old icons are destroyed and the list is cleared, so the navigation grid takes only
            // the icons made below.
            GameObject.Destroy(transform.gameObject);
        }
        _deckBonusIcons.Clear();
        // Number of magics in the current lacryma, compared against each bonus's card count.
        var currentMagicsNum = _charaData_ORG.PlayerData.currentLacryma.MagicList.Count();
        foreach (var deckBonus in SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(
            (chara) => {
                return chara.ID == _charaData_ORG.PlayerData.eCHARAID;
            }).DECKBONUSs) {
            GameObject icon = Instantiate(_deckBonusIconPrefab);
            var deckbonusMaster = SingletonMonoBehaviour<GameManager>.Ins.deckBonusMaster.DBs.Find(
                (dec) => {
                    return dec.ID == deckBonus.eDECKBONUSID;
                });
            var deckBonusIconIn = new DeckBonusIconManager.
                DeckBonusIcon_In();
            deckBonusIconIn.lv = deckBonus.Lv;
            deckBonusIconIn.Icon = deckbonusMaster.ICON;
            // A bonus needing 10 cards is active with 12 magics and inactive with 9. When the
            // condition fails, Active keeps its default.
            if (deckBonus.CardCount <= currentMagicsNum) {
                deckBonusIconIn.Active = true;
            }
            icon.GetComponent<DeckBonusIconManager>().Initialize(deckBonusIconIn);
            icon.transform.SetParent(_deckBonusIconPanel.transform);
            
            // Pointing at an icon selects it, so pointer hover and controller selection both reach
            // the select listener below.
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(icon, (_) => {
                // カーソルを落としたら選択する
                icon.GetComponent<Button>().Select();
            });
            // The captured bonus data and active state are passed to TouchRankBonus each time the
            // icon is selected.
            icon.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(()=> {
                TouchRankBonus(deckbonusMaster, deckBonus.CardCount, deckBonusIconIn.Active);
            });
            _deckBonusIcons.Add(icon);
        }

    }
    /// <summary>
    /// Fills a description board for one deck bonus: the localized name by bonus ID, an active
    /// label only when active, and an effect text made of the condition line, a blank line, then
    /// the effect line. The board is placed beside the magic list at the left board position.
    /// </summary>
    void TouchRankBonus(DECK.DeckBonus deckBonus, int CardCount, bool active=false) {
        DBOARD.DescriptionBoardViewData dbvd
            = new DBOARD.DescriptionBoardViewData();
        dbvd.Type = COMDATA.EBOARD.MAGIC;

        dbvd.Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT,
            deckBonus.ID.ToString());
        string deckBonusActive = "";
        if (active) {
            deckBonusActive = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECK_BONUS_ACTIVE);
        }
        dbvd.Desc = deckBonusActive;
        // One StringConv is reused. The condition format gets the card count as VALUE. The effect
        // format then replaces format and sets either VALUE_F or VALUE, so for percentage types
        // VALUE still holds the card count.
        StringConv stringConv = new StringConv();
        stringConv.format = 
            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECK_BONUS_CONDITION);
        stringConv.VALUE = CardCount.ToString();
        var conditionName =SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv,false);

        stringConv.format 
            = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(ESTRINGTABLE.INPUT,
            deckBonus.ID.ToString());
        if (deckBonus.TYPE == DECK.EDECKBONUSTYPE.RELOAD
            || deckBonus.TYPE == DECK.EDECKBONUSTYPE.CHAIN
            ) {
            // RELOAD and CHAIN values are shown as percentages, so a fractional value such as 0.25
            // becomes 25 followed by %.
            stringConv.VALUE_F = (deckBonus.VALUE * 100).ToString() + "%";
        } else {
            stringConv.VALUE = deckBonus.VALUE.ToString();
        }
        var effectName = 
            SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv, false);
        dbvd.Effect = conditionName + Environment.NewLine + Environment.NewLine + effectName;
        dbvd.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
        dbvd.Episode = "";

        SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(dbvd, _MagicList,
            SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_LEFT);
    }
    /// <summary>
    /// Plays the cut scene named by TUTORIAL_CUTID. It first locks the rest screen's navigation and
    /// closes any open cut screen with no BGM. The cut scene's end event has no listeners.
    /// </summary>
    void OpenTutorialCut() {
        //チュートリアルカットを開くときは矢印を消しておく
        Tutorial_Open();

        //アビリティ解放時の演出カットシーン
        //現在そのまま開くとゲートのブックを超えついやしまAから始まるので一回BGMを閉じる。
        SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen(null, false, EBGM.NONE);
        CutSceneManager_in cutSceneManager_In = new CutSceneManager_in();
        cutSceneManager_In.eCUTID1 = _restViewData.TUTORIAL_CUTID;
        cutSceneManager_In.cUT_MASTER_TYPE = CUT_MASTER_TYPE.TUTORIAL;
        UnityEvent _endEvent = new UnityEvent();
        cutSceneManager_In.EndEvent = _endEvent;
        SingletonMonoBehaviour<GameManager>.Ins.OpenCutScene(cutSceneManager_In);
    }
    /// <summary>
    /// Rebuilds every shortcut for the current state: back, the mode-specific entries, the two
    /// focus shortcuts and the REST screen tag. With getabi in EDITMODE or SALEMODE it also creates
    /// a hold shortcut whose progress is driven by abihold and mirrored onto abiicon.
    /// </summary>
    public void SetShortCut(bool getabi = false, bool setStar = false, ButtonIndicatorHoldController abihold = null, GameObject abiicon = null) {

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();


        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonClose, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R
            , SingletonMonoBehaviour<UtilityManager>.Ins.
            GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString())
            , false, false, "", false, false, false, 1f, () => {
                CloseScreen();
            });

        // Hold progress from any earlier selection is cleared on every ability icon before new
        // hold wiring is set up.
        foreach (var icon in _abilityMatrix.GetComponent<AbilityMatrixManager>().GetIcons()) {
            icon.gameObject.GetComponent<AbilityIconManager>().GetProgressImage().fillAmount = 0f;
        }
                    // Stops the progress handlers of the previous hold shortcut, so they no longer
                    // write to the icons or to the old shortcut button.
                    foreach (var d in _disposables) {
                        d.Dispose();
                    }
        switch (_restViewData.ViewMode) {
            case RestManager.EVIEW_MODE.EDITMODE:
            case RestManager.EVIEW_MODE.SALEMODE:
                /////////////////////////////
                /// アビリティを変える
                //////////////////////////////
                if (getabi) {
                    // The previous hold shortcut object is destroyed before a new one is
                    // registered, so only one release shortcut exists at a time.
                    Destroy(_shortcutHoldButton);
                    _shortcutHoldButton = null;
                    _shortcutHoldButton = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonGetAbi,
                     CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                         ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_RELEASE.ToString()),
                false, false, "", true, false, false, 1f, null, false, true);


                    // The handler uses abiicon without a check, so a caller passing abihold must
                    // also pass abiicon.
                    if (_shortcutHoldButton != null && abihold != null) {

                        //ホールドボタン長押し演出
                        abihold.Init(_shortcutHoldButton);
                        abihold.RestElpsed();
                        // Each elapsed value x sets both fills to x / holdTime, so with holdTime
                        // 1.5 and x 0.75 both bars are half full. Vibration starts for any
                        // non-zero fill. At exactly full the vibration stops and both bars punch
                        // and fade out.
                        abihold.elapsed.Subscribe(x => {
                            if (_shortcutHoldButton != null) {
                                //ショートカットアイコンの　＼みょ〜ん／
                                _shortcutHoldButton
                                    .GetComponent<ShortCutIconManager>()
                                    .ProgressImage
                                    .GetComponent<Image>()
                                    .fillAmount = x / abihold.holdTime;
                                if (_shortcutHoldButton
                                        .GetComponent<ShortCutIconManager>()
                                        .ProgressImage
                                        .GetComponent<Image>()
                                        .fillAmount != 0) {
                                    SingletonMonoBehaviour<Common.VibrationManager>.Ins.StartVibration(
                                        AudioManager.EVIBERATION.SUPER_LOW.ToString(), new CancellationToken());
                                }
                                //アビリティアイコンの進捗もショートカットアイコンに合わせる
                                abiicon.GetComponent<AbilityIconManager>().GetProgressImage().fillAmount = x / abihold.holdTime;
                                if (_shortcutHoldButton
                                         .GetComponent<ShortCutIconManager>()
                                         .ProgressImage
                                         .GetComponent<Image>()
                                         .fillAmount == 1f) {
                                    SingletonMonoBehaviour<Common.VibrationManager>.Ins.StopVibration();
                                //ショートカットボタンの演出
                                _shortcutHoldButton
                                    .GetComponent<ShortCutIconManager>()
                                    .ProgressImage
                                    .transform
                                    .DOPunchScale(new Vector3(1.2f, 1.2f), 0.2f, 10, 1)
                                    .SetEase(Ease.OutCirc);
                                _shortcutHoldButton
                                    .GetComponent<ShortCutIconManager>()
                                    .ProgressImage
                                    .DOFade(0f, 0.2f)
                                    .SetEase(Ease.OutCirc);
                                    //アビリティアイコン
                                    abiicon
                                        .GetComponent<AbilityIconManager>()
                                        .GetProgressImage()
                                        .transform
                                        .DOPunchScale(new Vector3(1.2f, 1.2f), 0.2f, 10, 1)
                                        .SetEase(Ease.OutCirc);
                                    abiicon
                                        .GetComponent<AbilityIconManager>()
                                        .GetProgressImage()
                                        .DOFade(0f, 0.2f)
                                        .SetEase(Ease.OutCirc);
                                }
                            }
                        }).AddTo(_disposables);
                    }
                }


                // Caches the overlay, lacrima and status prefab references that CloseScreen and
                // UpdateMagicList use. In these two modes it runs on every SetShortCut call.
                SetBDUI();
                _buttonSelected.GetComponent<CanvasGroup>().interactable = false;
                UpdatePaginationButton();
                break;
            // Outside EDITMODE and SALEMODE, no overlay references are cached and only the page
            // shortcuts are set.
            case RestManager.EVIEW_MODE.SELECTED_MODE:
                _buttonSelected.GetComponent<CanvasGroup>().interactable = false;
                UpdatePaginationButton();
                break;
            case RestManager.EVIEW_MODE.VIEWMODE:
                _buttonSelected.GetComponent<CanvasGroup>().interactable = false;
                UpdatePaginationButton();
                break;
        }

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonFocusMagic, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_L
            , SingletonMonoBehaviour<UtilityManager>.Ins.
            GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SELECTMAGIC.ToString()),
            false, false, "", false, false, false, 1f);

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonFocusAbility, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_L
            , SingletonMonoBehaviour<UtilityManager>.Ins.
            GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SELECTABILITY.ToString()), false,
            false, "", false, false, false, 1f);

        // Tells the shortcut UI which screen is active, once all entries are registered.
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetScreen(COMDATA.ESCREEN.REST);
    }
    /// <summary>
    /// Confirms the shown character: opens the bookshelf, hands it the current index, hides the
    /// page shortcuts and closes the rest screen. It does not fire the end events that CloseScreen
    /// fires.
    /// </summary>
    void TouchSelected() {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.OK, true);
        SingletonMonoBehaviour<GameManager>.Ins.GetBookShelfManager().SetActive(true);
        SingletonMonoBehaviour<BookShelfManager>.Ins.LoadSelect(_charaIndex);
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetRestNP(false);
        SingletonMonoBehaviour<GameManager>.Ins.CloseRestScreen();
    }
    enum ESELECTPANEL {
        NONE,
        ABILITY,
        MAGIC,
    }
    [SerializeField]
    GameObject _buttonGetAbi;
    [SerializeField]
    GameObject _buttonSetStar;
    [SerializeField]
    GameObject _buttonFocusMagic;
    [SerializeField]
    GameObject _buttonFocusAbility;

    /// <summary>
    /// Selection saved when a tutorial opens and reselected by CloseTutorial, so it must carry a
    /// Button.
    /// </summary>
    GameObject _prevSelectedObj;
    ESELECTPANEL _currentPanel;
    /// <summary>
    /// The current hold-to-release shortcut object. SetShortCut destroys and replaces it, and the
    /// hold handlers check it for null before writing to it.
    /// </summary>
    GameObject _shortcutHoldButton;
    /// <summary>
    /// Moves focus to the ability matrix. It clears the shortcut hooks on both panels, refreshes
    /// the page shortcuts, then selects and touches icon 12, which in the five-column grid from
    /// SetAbilityMatrix is the third icon of the third row. The matrix must hold at least 13 icons.
    /// </summary>
    void FocusAbility() {
        _currentPanel = ESELECTPANEL.ABILITY;

        _abilityMatrix.GetComponent<AbilityMatrixManager>().ClearShortCutEvent();
        _MagicList.GetComponent<MagicListManager>().ClearShortCutEvent();
        UpdatePaginationButton();
        _abilityMatrix.GetComponent<AbilityMatrixManager>().GetIcons()[12].GetComponent<Button>().Select();
        _abilityMatrix.GetComponent<AbilityMatrixManager>().Touch(_abilityMatrix.GetComponent<AbilityMatrixManager>().GetIcons()[12]);
    }
    /// <summary>
    /// Moves focus to the first magic icon and rebuilds all shortcuts. The magic list must not be
    /// empty, since index 0 is read directly.
    /// </summary>
    void FocusMagic() {
        _currentPanel = ESELECTPANEL.MAGIC;
        _MagicList.GetComponent<MagicListManager>().ClearShortCutEvent();
        _abilityMatrix.GetComponent<AbilityMatrixManager>().ClearShortCutEvent();

        _MagicList.GetComponent<MagicListManager>().GetIcons()[0].GetComponent<Button>().Select();
        SetShortCut();
    }
    /// <summary>
    /// Switches to the previous character (Flg false) or the next one (Flg true). Out-of-range or
    /// null entries are logged and ignored without wrapping, so going back from index 0 does
    /// nothing. Otherwise it plays the page-turn animation, swaps the character, refilters the
    /// overlay, rebuilds the bonuses and panels, updates the index and reapplies the mode's focus.
    /// </summary>
    void NextChara(bool Flg) {
        int tempindex = _charaIndex;

        if (Flg) {
            tempindex++;
        } else {
            tempindex--;
        }

        if (tempindex < 0 || _restViewData.CharaDatas.Count <= tempindex) {

            UnityEngine.Debug.Log("Index Over tempindex: " + tempindex);
            return;
        }
        CharaData tempcharadata = _restViewData.CharaDatas[tempindex];

        if (tempcharadata == null) {
            UnityEngine.Debug.Log("Index none");
            return;

        }
        if (Flg) {
            SingletonMonoBehaviour<UtilityManager>.Ins.ResetTriggers(_ftd_book_animation.GetComponent<Animator>());
            _ftd_book_animation.GetComponent<Animator>().SetTrigger("next");
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN, true);
        } else {
            SingletonMonoBehaviour<UtilityManager>.Ins.ResetTriggers(_ftd_book_animation.GetComponent<Animator>());
            _ftd_book_animation.GetComponent<Animator>().SetTrigger("prev");
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN, true);
        }
        _charaData_ORG = tempcharadata;

        // All overlay entries are re-enabled first. ShowBDUICharaStatsu then hides the ones that
        // do not match the new character's SEQ.
        ShowBDUICharaStatsuRest();
        ShowBDUICharaStatsu();
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.SELECT, true);
        // The bonus icons are rebuilt before OpenStatus, whose magic list navigation takes them in.
        SetDeckBonus();
        OpenStatus();
        // The index and page are updated after the panels are rebuilt but before SetShortCut. Its
        // pagination step reads _currentPage to choose the page shortcuts.
        _charaIndex = tempindex;
        _currentPage = tempindex;
        SetShortCut();
        switch (ViewMode) {
            case EVIEW_MODE.EDITMODE:
                FocusAbility();
                break;
            case EVIEW_MODE.SELECTED_MODE:
                FocusMagic();
                break;
            case EVIEW_MODE.VIEWMODE:
                FocusMagic();
                break;
            case EVIEW_MODE.SALEMODE:
                FocusAbility();
                break;
        }
    }
    /// <summary>
    /// Shows the character status overlay for the rest screen. It records the overlay's prior
    /// active state, activates it, applies the rest sorting order, and hides the status entries of
    /// every other character.
    /// </summary>
    void ShowBDUICharaStatsu() {
        Debug.Log("ShowBDUICharaStatsu ");
        if (_screenBDUI != null && _bDUiCharaStatus != null) {
            BackUp_bDUiCharaStatusAcrive = _bDUiCharaStatus.activeSelf;
            _bDUiCharaStatus.SetActive(true);
            SingletonMonoBehaviour<BDUIManager>.Ins.
                SetBDUIOrderInLayer(_restVariable.customOrderInLayerPrm);
            // For MULTI quests the lacrima canvas goes back to its default BDUI sorting order
            // after the rest order is applied. SOLO and MUGEN keep whatever the rest order set.
            switch (_restViewData.qUESTTYPE) {
                case QUEST.EQUESTTYPE.MULTI:
                    SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(
                        EUIOBJ.LACRIMA
                        ).GetComponent<Canvas>().sortingOrder
                        = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.
                        ScreenBDUI.DefaultOrderInLayerPrm.BDUILacrima;
                    Debug.Log("ShowBDUICharaStatsu sortingOrder " + string.Format("{0}"
                        , SingletonMonoBehaviour<GameManager>.Ins.
                        systemVariableMaster.ScreenBDUI.DefaultOrderInLayerPrm.BDUILacrima));
                    break;
                case QUEST.EQUESTTYPE.SOLO:
                    break;
                case QUEST.EQUESTTYPE.MUGEN:
                    break;
            }
            // 他キャラはNONにして　＼みょ〜ん／エフェクトをさせなようにする。
            foreach (Transform item in
                _bDUiCharaStatus.GetComponentInChildren<Transform>()) {

                // GetComponentInChildren finds the overlay's own Transform first, so this loop
                // walks its direct children. An entry with a BDUIStatusManager is hidden when its
                // CharaSEQ differs from the shown character. The matching entry is left as it is,
                // not forced on.
                if (item.gameObject.gameObject.GetComponent<BDUIStatusManager>() != null) {
                    if (item.gameObject.GetComponent<BDUIStatusManager>().CharaSEQ != _charaData_ORG.SEQ) {
                        item.gameObject.SetActive(false);
                    }
                } else {
                    // Children without a status manager are always made visible.
                    item.gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Reactivates every direct child of the status overlay, undoing the filtering done by
    /// ShowBDUICharaStatsu. It runs before a character switch and on close.
    /// </summary>
    void ShowBDUICharaStatsuRest() {
        if (_screenBDUI != null && _bDUiCharaStatus != null) {
            foreach (Transform item in _bDUiCharaStatus.transform) {

                item.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Fetches the BDUI screen again and caches its manager, system message, lacrima object (made
    /// active) and status prefabs, then applies the rest sorting order. It requires the BDUI screen
    /// to exist.
    /// </summary>
    void SetBDUI() {
        _screenBDUI = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();

        _bDUIManager = _screenBDUI.GetComponent<BDUIManager>();
        _bDUISystemMessage = _bDUIManager.GetUIObject(EUIOBJ.SYSTEMMESSAGE);
        _systemMessage = _bDUISystemMessage.GetComponent<BDUISystemMessage>();

        _bDUIManager.SetBDUIOrderInLayer(_restVariable.customOrderInLayerPrm);

        _lacrimaObject = _bDUIManager.GetUIObject(EUIOBJ.LACRIMA);
        _lacrimaObject.SetActive(true);
        _lacrimaManager = _lacrimaObject.GetComponent<BDUILacrimaManager>();
        _bDUIStatusPrefabs = _bDUIManager.GetBDUIStatusPrefabs();
    }

    /// <summary>
    /// Moves the book panel to the given position through UtilityManager.
    /// </summary>
    public void MoveBook(EBOOKPOS eBOOKPOSTION) {
        SingletonMonoBehaviour<UtilityManager>.Ins.MoveBookPosition(_panelBook, eBOOKPOSTION);
    }

    /// <summary>
    /// Builds the magic list from the current lacryma, one view entry per slot. Each entry clones
    /// the master magic with the slot's extra magic. CalcPower computes its power from the
    /// character, the magic, the slot value and the character's Mp. Every slot's magic ID must
    /// exist in the master, because the Find result is used directly.
    /// </summary>
    public void SetMagicList() {

        List<MagicCommandManager.MagicViewData> viewDatas = new List<MagicCommandManager.MagicViewData>();
        _charaData_ORG.PlayerData.currentLacryma.MagicList.ForEach((ml) => {
            MagicCommandManager.MagicViewData viewdata = new MagicCommandManager.MagicViewData();
            Magic magic = _magicMaster.MAGICs.Find((mg) => {
                return mg.ID == ml.EMAGICID;
            }).CloneMagic(ml.ExMagic);
            viewdata.MagicPosition = COMDATA.COMMANDID.NONE;
            viewdata.Magic = magic;
            CalcDamageData calcDamageData = new CalcDamageData();
            calcDamageData.charaData = _charaData_ORG;
            calcDamageData.magicdata = magic;
            calcDamageData.exvalue = ml.Value;
            calcDamageData.MpCost = _charaData_ORG.Mp;
            calcDamageData.exMagic = ml.ExMagic;
            viewdata.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(calcDamageData);
            viewdata.Cost = magic.MPCOST;
            viewdata.CurrentMaxMp = _charaData_ORG.Mp;
            viewdata.SEQ = ml.UID;
            viewdata.UID = ml.UID;
            viewdata.SortingOder = gameObject.GetComponent<Canvas>().sortingOrder;
            viewdata.magicSlotData = ml;
            viewDatas.Add(viewdata);
            viewdata.NewFlg = ml.NewFlg;
            // The slot's new flag is shown once: it is read into the view data, then cleared on
            // the slot itself.
            ml.NewFlg = false;
        });
        bool parentIsCharaSelect = false;

        // Only the default parent screen, character select, sets this flag for the list's book
        // handling.
        if (_restViewData.PARENTSCREEN == COMDATA.ESCREEN.CHARASELECT) {
            parentIsCharaSelect = true;
        }
        _MagicList.GetComponent<MagicListManager>().Init(viewDatas, _charaData_ORG,
            _panelBook, EBOOKPOS.LEFT, parentIsCharaSelect, COMDATA.ESCREEN.REST, gameObject);

        var iorg = new List<GameObject>();
        foreach (var item in _MagicList.GetComponent<MagicListManager>().GetIcons()) {
            iorg.Add(item);
        }
        foreach (var item in _deckBonusIcons) {
            iorg.Add(item);
        }
        // The magic icons and then the deck bonus icons form one four-wide grid that wraps. For
        // example, 6 magics and 3 bonuses give rows of 4, 4 and 1.
        SelectableUtility.SetGridNavigationSideToSide(iorg.
            Select(x => GetButton(x))
            , 4, SelectableUtility.SelectionWrapMode.Repeat);
    }
    /// <summary>
    /// Battle variant of SetMagicList. Entries come from TmpDeck instead of the lacryma, icons
    /// whose UID and magic ID pair is not in CurrentDeck are shown disabled, and the dark card and
    /// battle deck label are shown.
    /// </summary>
    public void SetMagicListBattle() {

        List<MagicCommandManager.MagicViewData> viewDatas = new List<MagicCommandManager.MagicViewData>();
        _charaData_ORG.PlayerData.TmpDeck.ForEach((ml) => {
            MagicCommandManager.MagicViewData viewdata = new MagicCommandManager.MagicViewData();
            Magic magic = _magicMaster.MAGICs.Find((mg) => {
                return mg.ID == ml.EMAGICID;
            }).CloneMagic(ml.ExMagic);
            viewdata.MagicPosition = COMDATA.COMMANDID.NONE;
            viewdata.Magic = magic;
            CalcDamageData calcDamageData = new CalcDamageData();
            calcDamageData.charaData = _charaData_ORG;
            calcDamageData.magicdata = magic;
            calcDamageData.exvalue = ml.Value;
            calcDamageData.MpCost = _charaData_ORG.Mp;
            calcDamageData.exMagic = ml.ExMagic;
            viewdata.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(calcDamageData);
            viewdata.Cost = magic.MPCOST;
            viewdata.CurrentMaxMp = _charaData_ORG.Mp;
            viewdata.SEQ = ml.UID;
            viewdata.UID = ml.UID;
            viewdata.SortingOder = gameObject.GetComponent<Canvas>().sortingOrder;
            viewdata.magicSlotData = ml;
            viewDatas.Add(viewdata);
            viewdata.NewFlg = ml.NewFlg;
            ml.NewFlg = false;
        });
        bool parentIsCharaSelect = false;

        if (_restViewData.PARENTSCREEN == COMDATA.ESCREEN.CHARASELECT) {
            parentIsCharaSelect = true;
        }
        _MagicList.GetComponent<MagicListManager>().Init(viewDatas, _charaData_ORG,
            _panelBook, EBOOKPOS.LEFT, parentIsCharaSelect, COMDATA.ESCREEN.REST, gameObject);
        foreach (GameObject mIcon in _MagicList.GetComponent<MagicListManager>().GetIcons()) {
            MagicCommandManager.MagicViewData viewdata = mIcon.GetComponent<MagicCommandManager>().ViewData;
            // A match needs both the UID and the magic ID. FindIndex returns -1 when no entry in
            // CurrentDeck has both.
            if (_charaData_ORG.PlayerData.CurrentDeck.FindIndex(
                (c) => {
                    return c.UID == viewdata.UID && c.EMAGICID == viewdata.Magic.ID;
                }
                ) == -1) {
                mIcon.GetComponent<MagicCommandManager>().SetMagicIconDisable();
            }
        }
        var iorg = new List<GameObject>();
        foreach (var item in _MagicList.GetComponent<MagicListManager>().GetIcons()) {
            iorg.Add(item);
        }
        foreach (var item in _deckBonusIcons) {
            iorg.Add(item);
        }
        SelectableUtility.SetGridNavigationSideToSide(iorg.
            Select(x => GetButton(x))
            , 4, SelectableUtility.SelectionWrapMode.Repeat);
        _darkCard.SetActive(true);
        _textBattlDeck.SetActive(true);
        _textBattlDeck.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
            ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CARD_DARK);
    }
    /// <summary>
    /// Glows the magic commands affected by an ability and, on request, the HP and MP of the
    /// current character's status prefab. It indexes the prefabs cached by SetBDUI with the
    /// character's SEQ, so SetBDUI must have run first.
    /// </summary>
    public void UpdateMagicList(bool hp, bool mp, ABILITY.Ability abi) {
        _MagicList.GetComponent<MagicListManager>().GlowCommand(abi);
        if (hp) {
            _bDUIStatusPrefabs[_charaData_ORG.SEQ].GetComponent<BDUIStatusManager>().GlowHp();
        }
        if (mp) {
            _bDUIStatusPrefabs[_charaData_ORG.SEQ].GetComponent<BDUIStatusManager>().GlowMp();
        }
    }

    /// <summary>
    /// Initializes the ability matrix hidden at alpha 0 with the character, view mode and sale
    /// value, then links its icons in a five-wide wrapping grid. SetFade makes the matrix visible
    /// later.
    /// </summary>
    void SetAbilityMatrix() {
        _abilityMatrix.GetComponent<CanvasGroup>().alpha = 0;
        _abilityMatrix.GetComponent<AbilityMatrixManager>().Init(_charaData_ORG, gameObject, _restViewData.ViewMode, _restViewData.sale);
        var iorg = _abilityMatrix.GetComponent<AbilityMatrixManager>().GetIcons();
        SelectableUtility.SetGridNavigationSideToSide(iorg.Select(x => GetButton(x))
            , 5, SelectableUtility.SelectionWrapMode.Repeat);
    }
    #region Common functions

    //Button Utilities
    Button GetButton(GameObject obj) {
        // Returns null when obj is null, otherwise its Button.
        return obj?.GetComponent<UnityEngine.UI.Button>();
    }

    #endregion
    /// <summary>
    /// Registers the page-turn shortcuts and marks them visible. A single character gets none.
    /// Otherwise previous is added unless on page 0, and next unless on the last page. With three
    /// characters, page 0 gets only next, page 1 gets both and page 2 gets only previous.
    /// </summary>
    void UpdatePaginationButton() {
        if (_restViewData.CharaDatas.Count == 1) {

        } else {
            if (_currentPage != 0) {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_prevCharaButton, CALBETEC.UI.ESHORTCUTLAYOUT.TOP_L
                    , SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                        ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_PREVIOUSPAGE.ToString()),
                        false, false, "", false, false, false, 1f, () => {
                            NextChara(false);
                        });
            }
            if (_currentPage != _pageMaxNum) {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_nextCharaButton, CALBETEC.UI.ESHORTCUTLAYOUT.TOP_R
                    , SingletonMonoBehaviour<UtilityManager>.Ins.
                    GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NEXTPAGE.ToString())
                    , false, false, "", false, false, false, 1f, () => {
                        NextChara(true);
                    });
            }

            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetRestNP(true);
        }
    }

    /// <summary>
    /// Resets the book to its status layout. The tab masking is set, the rest, commit and page
    /// buttons and the ability and status panels are hidden, and the left status, magic list and
    /// matrix are shown. It then rebuilds the magic list (the battle deck when opened from battle),
    /// the matrix and the fade.
    /// </summary>
    void OpenStatus() {
        _buttonStatusTab.GetComponent<Image>().maskable = false;
        _buttonAbilityTab.GetComponent<Image>().maskable = true;
        _buttonRest.SetActive(false);
        _buttonClose.SetActive(true);
        _buttonCommit.SetActive(false);
        _buttonNextPage.SetActive(false);
        _buttonPreviousPage.SetActive(false);

        _textAbilityPage.SetActive(false);
        _panelAbility.SetActive(false);
        _panelStatus.SetActive(false);
        _panelStatusLeft.SetActive(true);
        _MagicList.SetActive(true);


        _abilityMatrix.SetActive(true);

        if (_restViewData.Battle) {
            SetMagicListBattle();
        } else {
            SetMagicList();
        }
        SetAbilityMatrix();
        SetFade();

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN, true);
    }
    /// <summary>
    /// Fades the fade panel from 0 to 1 over FadeTime with InExpo easing. The matrix hidden by
    /// SetAbilityMatrix becomes visible only when this tween completes.
    /// </summary>
    void SetFade() {
        _fadePanel.GetComponent<CanvasGroup>().alpha = 0;
        _fadePanel.GetComponent<CanvasGroup>()
            .DOFade(1, _restVariable.FadeTime)
            .SetEase(Ease.InExpo)
            .OnComplete(ShowAbilityMatrix);
    }

    void ShowAbilityMatrix() {
        _abilityMatrix.GetComponent<CanvasGroup>().alpha = 1;
    }


    /// <summary>
    /// Fills the tab and button labels from the localized input table.
    /// </summary>
    void SetText() {
        _textButtonStatusTab.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_STATUS);
        _textButtonAbilityTab.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ABIRITY);
        _textButtonClose.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RETURN);
        _textButtonRest.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RESET);
        _textButtonCommit.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_STATUS_COMMIT);
        _textButtonNextPage.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NEXTPAGE);
        _textPreviousPage.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_PREVIOUSPAGE);
       
    }

    /// <summary>
    /// Leaves the rest screen. It runs any pending tutorial close action, restores the status
    /// overlay, and hides the lacrima object in EDITMODE and SALEMODE. It then fires the end event,
    /// clears the shortcuts, fires the UI end event and hands closing to GameManager.
    /// </summary>
    public void CloseScreen() {
        Debug.Log("==> CloseScreen");
        _tutorialClose?.Invoke();

        SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false); //オプション画面、ショートカット用

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, true);
        ShowBDUICharaStatsuRest();
        // _lacrimaObject is cached by SetBDUI, which runs only in these two modes, so the hide is
        // limited to them.
        switch (_restViewData.ViewMode) {
            case EVIEW_MODE.EDITMODE:
            case EVIEW_MODE.SALEMODE:
                _lacrimaObject.SetActive(false);
                break;
        }
        // Runtime listeners are removed right after the call, so a reused event object will not
        // run them again.
        if (_unityEvent != null) {
            _unityEvent.Invoke();
            _unityEvent.RemoveAllListeners();
        }
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        // The UI end event runs after ClearShortCut, so any shortcuts it sets up are kept.
        if (_unityEvent_UI != null) {

            _unityEvent_UI.Invoke();
        }

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetRestNP(false);
        SingletonMonoBehaviour<GameManager>.Ins.CloseRestScreen();
    }

    /// <summary>
    /// In EDITMODE, shows the dungeon tutorials not yet seen. It stops early when both are already
    /// obtained, when no dungeon screen exists, or while the tutorial itself is running.
    /// TR_DUNGEON_007 is queued when missing. TR_DUNGEON_010 is queued only when it is missing and
    /// CheckEventSkill also passes for the shown character. Both queued IDs are registered, but
    /// only the first is opened.
    /// </summary>
    void CheckTutorial() {

        //両方のチュートリアルを取得済みならばスキップ
        if(SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_DUNGEON_007)
            &&SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_DUNGEON_010)) {
            return;
        }
        if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon() == null) { return; }//ダンジョン以外からは開かない
        List<TUT.TUTORIALID> tUTORIALIDs = new List<TUT.TUTORIALID>();
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial() == false) {
            TUT.TUTORIALID tUTORIALID = TUT.TUTORIALID.TR_NONE;
            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_DUNGEON_007) == false) {
                tUTORIALID = TUT.TUTORIALID.TR_DUNGEON_007;
                tUTORIALIDs.Add(TUT.TUTORIALID.TR_DUNGEON_007);
            }
            if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_DUNGEON_010) == false) {
                if (SingletonMonoBehaviour<UtilityManager>.Ins.CheckEventSkill(_charaData_ORG)) {
                    if (tUTORIALID == TUT.TUTORIALID.TR_NONE) {
                        tUTORIALID = TUT.TUTORIALID.TR_DUNGEON_010;
                    }
                    tUTORIALIDs.Add(TUT.TUTORIALID.TR_DUNGEON_010);
                }
            }
            // With 007 seen and 010 unseen, and the event skill check passing, only 010 is added
            // and opened. With both unseen and the check passing, both are added and 007 is
            // opened.
            if (tUTORIALID != TUT.TUTORIALID.TR_NONE) {
                if (tUTORIALIDs.Count > 0) {
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(tUTORIALIDs);
                }
                OpenTutorial(tUTORIALID);
            }
        }
    }


    /// <summary>
    /// Opens a tutorial over the screen. It clears the description board and shortcuts, hides the
    /// character status overlay, remembers the selected object, and blocks this canvas until
    /// CloseTutorial runs as the tutorial's end event.
    /// </summary>
    void OpenTutorial(TUT.TUTORIALID tUTORIALID) {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
        // フォーカスにお邪魔して、選択状態にならないように。
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI().GetComponent<BDUIManager>().GetUIObject(EUIOBJ.CHARASTATUS).SetActive(false);
        _prevSelectedObj = EventSystem.current.currentSelectedGameObject;
        UnityEvent unityEvent = new UnityEvent();
        unityEvent.AddListener(CloseTutorial);
        GetComponent<CanvasGroup>().interactable = false;
        SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, unityEvent);

    }
    /// <summary>
    /// Undoes OpenTutorial: shows the status overlay, re-enables this canvas, reselects the saved
    /// object if there is one, and rebuilds the shortcuts.
    /// </summary>
    void CloseTutorial() {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE);
        // フォーカスにお邪魔して、選択状態にならないように。
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI().GetComponent<BDUIManager>().GetUIObject(EUIOBJ.CHARASTATUS).SetActive(true);
        GetComponent<CanvasGroup>().interactable = true;
        if (_prevSelectedObj != null) {
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
            _prevSelectedObj.GetComponent<Button>().Select();
        }
        SetShortCut();
    }

    /// <summary>
    /// Returns null when the object is null, otherwise its CanvasGroup.
    /// </summary>
    CanvasGroup GetCanvasGroup(GameObject @object){
        return @object?.GetComponent<CanvasGroup>();
    }
    /// <summary>
    /// Prepares the screen for the tutorial cut. The sub canvas takes input, the close, focus and
    /// page buttons and the magic list are disabled, and the ability icons lose their navigation
    /// links.
    /// </summary>
    void Tutorial_Open() {
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).interactable = true;
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).blocksRaycasts = true;
        TutorialCleanNavi(false);
        _abilityMatrix.GetComponent<AbilityMatrixManager>().GetIcons().Select(x => GetButton(x)).SetCleanNavigation();
    }
    /// <summary>
    /// Enables (Flg true) or disables the screen's own buttons and the magic list together. Callers
    /// handle the ability matrix separately.
    /// </summary>
    void TutorialCleanNavi(bool Flg) {
        GetButton(_buttonClose).interactable = Flg;
        GetButton(_buttonFocusAbility).interactable = Flg;
        GetButton(_buttonFocusMagic).interactable = Flg;
        GetButton(_buttonNextPage).interactable = Flg;
        GetButton(_buttonPreviousPage).interactable = Flg;
        GetCanvasGroup(_MagicList).blocksRaycasts = Flg;
        GetCanvasGroup(_MagicList).interactable = Flg;
    }
    /// <summary>
    /// Event raised when the step 3 hold completes. Both the icon hold and the shortcut hold invoke
    /// it.
    /// </summary>
    UnityEvent _tutorial_Step03;
    /// <summary>
    /// Tutorial step 3. It locks every control except ability icon 7, selects that icon, and
    /// replaces its select listeners with a hold action that commits the ability. Its progress bar
    /// follows the hold time, and a full bar raises the step event, stops vibration and fades the
    /// bar. Step03ShortCut sets up the matching shortcut hold.
    /// </summary>
    public void Tutorial_Step03(UnityEvent @event) {
        _tutorial_Step03 = @event;
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).interactable = true;
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).blocksRaycasts = true;
        TutorialCleanNavi(false);
        _abilityMatrix.GetComponent<AbilityMatrixManager>().GetIcons().Select(x => GetButton(x)).SetCleanNavigation();
        var icons = _abilityMatrix.GetComponent<AbilityMatrixManager>().GetIcons();

        foreach (var icon in icons) {
            GetCanvasGroup(icon).blocksRaycasts = false;
            GetCanvasGroup(icon).interactable = false;
        }

        // Only icon 7 gets raycasts and interaction back, so it is the one control the player can
        // use.
        GetCanvasGroup(icons[7]).blocksRaycasts = true;
        GetCanvasGroup(icons[7]).interactable = true;
        _abilityMatrix.GetComponent<AbilityMatrixManager>().GetIcons().Select(x => GetButton(x)).SetCleanNavigation();
        GetButton(icons[7]).Select();


        //Agility(Luck)に強制フォーカス
        //でもなければSTEP03進まない
        icons[7].GetComponent<CustomButton>().RemoveAllListenerOnSelect();
        var ioh = icons[7].GetComponent<ButtonIndicatorControllerCustomClick>();


        ioh.Init(icons[7]);
        
        ioh.RegisterHoldAction(() => {
            _abilityMatrix.GetComponent<AbilityMatrixManager>().TouchCommit(icons[7]);
        },false);
        // Fill is x / holdTime, so 0.5 seconds of a 1-second hold fills half the bar. Vibration
        // runs until the bar is exactly full.
        ioh.elapsed.Subscribe(x => {
            var abi = icons[7].gameObject.GetComponent<ABILITYICON.AbilityIconManager>().GetProgressImage();
            abi.fillAmount = x / ioh.holdTime;
            if (abi.fillAmount != 1f) {
                SingletonMonoBehaviour<Common.VibrationManager>.Ins.StartVibration(
                    AudioManager.EVIBERATION.SUPER_LOW.ToString(), new CancellationToken());
            }
            if (abi.fillAmount == 1f) {

                _tutorial_Step03.Invoke();
                SingletonMonoBehaviour<Common.VibrationManager>.Ins.StopVibration();
                abi.DOFade(0f, 0.2f)
                    .SetEase(Ease.OutCirc);
            }
        });
        Step03ShortCut(icons[7].GetComponent<AbilityIconManager>().GetAbiIndicatorHold());
    }

    /// <summary>
    /// Registers a single hold-to-release shortcut for step 3 and ties abihold to it. When the
    /// shortcut's bar is full it punches, fades and raises the step 3 event if one is set.
    /// </summary>
    void Step03ShortCut(ButtonIndicatorHoldController abihold) {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
         _shortcutHoldButton = 
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                _buttonGetAbi,
                CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                         ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_RELEASE.ToString()),
                false, false, "", true, false, false, 1f, null, false, true);
        
        if (abihold != null) {
            abihold.Init(_shortcutHoldButton);

            abihold.elapsed.Subscribe(x => {
                if (_shortcutHoldButton != null) {
                    _shortcutHoldButton.
                            GetComponent<ShortCutIconManager>().ProgressImage.
                            GetComponent<Image>()
                            .fillAmount = x / abihold.holdTime;
                    if (_shortcutHoldButton
                        .GetComponent<ShortCutIconManager>()
                        .ProgressImage
                        .GetComponent<Image>()
                        .fillAmount == 1f) {
                        //ショートカットボタンの演出
                        _shortcutHoldButton
                            .GetComponent<ShortCutIconManager>()
                            .ProgressImage
                            .transform
                            .DOPunchScale(new Vector3(1.2f, 1.2f), 0.2f, 10, 1)
                            .SetEase(Ease.OutCirc);
                        _shortcutHoldButton
                            .GetComponent<ShortCutIconManager>()
                            .ProgressImage
                            .DOFade(0f, 0.2f)
                            .SetEase(Ease.OutCirc);
                        if (_tutorial_Step03 != null) {
                            _tutorial_Step03.Invoke();
                        }
                    }
                }
            });
        }
    }
    /// <summary>
    /// Overload taking a UnityEvent: returns input to the sub canvas and rebuilds the normal
    /// shortcuts.
    /// </summary>
    public void Tutorial_Step04(UnityEvent @event) {
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).interactable = true;
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).blocksRaycasts = true;
        SetShortCut();
    }
    /// <summary>
    /// One-shot action run at the start of CloseScreen. The tutorial steps set it, and
    /// TutorialCloseAction clears it before the action runs.
    /// </summary>
    System.Action _tutorialClose;
    /// <summary>
    /// Action overload of step 4. It leaves only the back shortcut and arranges for the given
    /// action to run once when the screen closes.
    /// </summary>
    public void Tutorial_Step04(System.Action @event) {
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).interactable = true;
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).blocksRaycasts = true;
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonClose, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R
            , SingletonMonoBehaviour<UtilityManager>.Ins.
            GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString())
            , false, false, "", false, false, false, 1f, () => CloseScreen());
        _tutorialClose = () => {
            TutorialCloseAction(@event);
        };


    }
    /// <summary>
    /// Tutorial step before the book closes. It restores the shortcuts and the screen's own buttons
    /// except the ability focus, keeps every ability icon locked, and arranges for the action to
    /// run once on close.
    /// </summary>
    public void Tutorial_SetBookClose(System.Action @event) {
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).interactable = true;
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas()).blocksRaycasts = true;
        SetShortCut();
        TutorialCleanNavi(true);
        GetButton(_buttonFocusAbility).interactable = false;
        foreach (var icon in _abilityMatrix.GetComponent<AbilityMatrixManager>().GetIcons()) {
            GetCanvasGroup(icon).blocksRaycasts = false;
            GetCanvasGroup(icon).interactable = false;
        }
            _tutorialClose = () => {TutorialCloseAction(@event);};
    }
    /// <summary>
    /// Clears _tutorialClose before calling the action, so a later CloseScreen does not run it
    /// again.
    /// </summary>
    void TutorialCloseAction(System.Action action) {
        _tutorialClose = null;
        action();
    }
}
