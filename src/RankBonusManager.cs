/*
 * Builds and runs the rank bonus screen: it reads the player's rank and rank points from the save
 * data, fills a progress slider and a points-to-next-rank count, shows the next reward's image,
 * and lays out one icon for each rank that has a row in the dungeon rank reward table. Initialized
 * is the entry point. It takes a RankBonusManager_In whose EndEvent is invoked when the screen
 * closes, builds the screen through OpenResult, binds the OK button and shortcut to
 * FinishResultScreen, and may then open a one-time tutorial. Clicking or selecting an icon shows a
 * description board for that rank's reward, or a locked message for ranks not yet in reach. While
 * the tutorial is open, SubScreenInitialize disables this canvas and remembers the selected icon
 * so it can be reselected afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using COMDATA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static CALBETEC.SelectableUtility;

/// <summary>
/// ランク報酬クラス
/// </summary>
public class RankBonusManager : SingletonMonoBehaviour<RankBonusManager>
{
    /// <summary>
    /// Panel switched on by OpenResult together with the OK button.
    /// </summary>
    [SerializeField] private GameObject _fadePanelB;

    /// <summary>
    /// ダイアログ本体
    /// </summary>
    [SerializeField] private GameObject _image_DialogBody;

    /// <summary>
    /// 宝箱アイコン名表示テキスト
    /// </summary>
    [SerializeField] private GameObject _textPointName;

    /// <summary>
    /// スクロールビュー
    /// </summary>
    [SerializeField] private GameObject _scrollView;

    /// <summary>
    /// スクロールビューコンテンツ
    /// </summary>
    [SerializeField] private GameObject _scrollViewContent;

    /// <summary>
    /// ランクラベルテキスト 
    /// </summary>
    [SerializeField] private GameObject _textRankLabel;

    /// <summary>
    /// ランクテキスト
    /// </summary>
    [SerializeField] private GameObject _textRank;

    /// <summary>
    /// タイトル
    /// </summary>
    [SerializeField] private GameObject _textTitle;

    /// <summary>
    /// OKボタン
    /// </summary>
    [SerializeField] private GameObject _button_OK;

    /// <summary>
    /// UIDPスライダー
    /// </summary>
    [SerializeField] private Slider _uiDPSlider;

    /// <summary>
    /// 獲得報酬
    /// </summary>
    [SerializeField] private GameObject _imageRankReward;

    /// <summary>
    /// 獲得報酬サブ
    /// </summary>
    [SerializeField] private GameObject _imageRankReward_Sub;

    /// <summary>
    /// 獲得報酬魔法外枠
    /// </summary>
    [SerializeField] private GameObject _imageRankReward_Magi;

    /// <summary>
    /// 獲得報酬魔法外枠(上のレイヤ)
    /// </summary>
    [SerializeField] private GameObject _imageRankReward_Magi_Back;

    /// <summary>
    /// 次のランクまでテキスト
    /// </summary>
    [SerializeField] private GameObject _textNext;

    /// <summary>
    /// 次のランクまでのラベル
    /// </summary>
    [SerializeField] private GameObject _textNextRankPintLabel;

    /// <summary>
    /// 次のランクまでに必要なポイント
    /// </summary>
    [SerializeField] private GameObject _textNextRankPoint;

    /// <summary>
    /// アイコンプレハブ
    /// </summary>
    [SerializeField] private GameObject _RankBonusIconPrefab;

    /// <summary>
    /// 獲得報酬フレーム
    /// </summary>
    [SerializeField] private GameObject _imageRewartFlame;

    private GameManager _gameManager;
    private UtilityManager _utilityManager;
    private SYS.SystemVariableMaster _systemVariableMaster;
    private DUNRANK.DungeonRankTableMaster _dungeonRankTableMaster;
    private SYS.TextMassage _textMassage;

    private SaveData _saveData;
    private QUEST.QuestMaster _questMaster;

    /// <summary>
    /// Points earned since the current rank's threshold. OpenResult sets it only when the rank is
    /// below 100, and uses it as the slider value.
    /// </summary>
    private int _currentDPoint;
    private int _totalPoint;

    /// <summary>
    /// Input given to Initialized. FinishResultScreen invokes its EndEvent, so Initialized must run
    /// before the OK button or the shortcut can close the screen.
    /// </summary>
    private RankBonusManager_In _rankBonusManager_In;
    /// <summary>
    /// Object that was selected when SubScreenInitialize(true) disabled the screen.
    /// SubScreenInitialize(false) reselects it, and it stays null if nothing was selected.
    /// </summary>
    private GameObject _prevSelectedObj;

    /// <summary>
    /// Pairs a rank with its instantiated icon and reward type. Each icon's click and select
    /// callbacks receive their own instance of this class.
    /// </summary>
    public class RewardObject
    {
        public int Rank;
        public GameObject RankObject;
        public DUNRANK.RANK_REWARD_TYPE RANK_REWARD_TYPE;
    }

    /// <summary>
    /// Filled by OpenResult in ascending rank order, with one entry for each rank from 2 to 101
    /// that has a reward table row. OpenResult appends to it without clearing it first.
    /// </summary>
    private List<RewardObject> _rewardObjects = new List<RewardObject>();

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake()
    {
        // Caches the save data and master tables from GameManager so that OpenResult and the
        // lookup helpers can read them. GameManager's instance must already exist when this
        // component awakes.
        _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
        _textMassage = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.TextMassage;

        _questMaster = SingletonMonoBehaviour<GameManager>.Ins.questMaster;

        _dungeonRankTableMaster = SingletonMonoBehaviour<GameManager>.Ins.dungeonRankTableMaster;

        // The reward image stays hidden until OpenResult switches it on.
        _imageRankReward.SetActive(false);

        setText();

    }

    /// <summary>
    /// Fills the title and the next-rank label from the input string table. Awake calls this once,
    /// so both texts are set before Initialized opens the screen.
    /// </summary>
    private void setText()
    {
        _textTitle.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RB_RANKBONUS);
        _textNextRankPintLabel.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NEXT_RANK);
    }

    /// <summary>
    /// The order matters. OpenResult first builds the icon list and selects an icon, then the
    /// button and shortcut callbacks are pointed at FinishResultScreen. CheckTutorial runs last, so
    /// if it opens a tutorial, SubScreenInitialize(true) records the icon that OpenResult just
    /// selected.
    /// </summary>
    public void Initialized(RankBonusManager_In rankBonusManager_In)
    {
        // Paired with SwithcDepth(false) in FinishResultScreen.
        SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);

        _rankBonusManager_In = rankBonusManager_In;

        OpenResult();

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnButton(_button_OK, (PointerEventData _) => FinishResultScreen());
        // The same FinishResultScreen is registered both for pointer clicks and for the button's
        // ButtonIndicatorController callback, so either route closes the screen.
        _button_OK.GetComponent<CALBETEC.UI.ButtonIndicatorController>().SetCallback(() => FinishResultScreen());
        SetShortCut();
        CheckTutorial(TUT.TUTORIALID.TR_QUEST_002);
    }

    /// <summary>
    /// When true, clears shortcuts, the pointer and any description board, disables this screen's
    /// canvas group and remembers the selected object. When false, re-enables the canvas group,
    /// restores the shortcut and reselects the remembered object.
    /// </summary>
    public void SubScreenInitialize(bool flg)
    {
        if (flg)
        {
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
            this.gameObject.GetComponent<CanvasGroup>().interactable = false;
            _prevSelectedObj = EventSystem.current.currentSelectedGameObject;
        }
        else
        {
            this.gameObject.GetComponent<CanvasGroup>().interactable = true;

            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
            SetShortCut();

            if (_prevSelectedObj != null)
            {
                SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                // The remembered object must carry a Button component. The reward icons do, since
                // OpenResult selects them through it.
                _prevSelectedObj.GetComponent<Button>().Select();
            }
        }

    }

    /// <summary>
    /// Clears every registered shortcut, registers the OK button as the bottom-right back shortcut
    /// that calls FinishResultScreen, and marks the current screen as RANKBONUS.
    /// SubScreenInitialize(false) calls it to restore the shortcut after a tutorial.
    /// </summary>
    public void SetShortCut()
    {

        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(
        _button_OK, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
        false, false, "", false, false, false, 1.0f, () => FinishResultScreen());

        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetScreen(ESCREEN.RANKBONUS);
    }

    /// <summary>
    /// レザルト画面を開く
    /// </summary>
    private void OpenResult()
    {
        _button_OK.SetActive(true);
        _fadePanelB.SetActive(true);

        _imageRankReward.SetActive(true);

        // The large image shows the reward for the next rank, not the current one, because
        // SetRankRewardSprite looks up Rank + 1.
        SetRankRewardSprite(_saveData.Rank);

        // PointformT is the cost returned for the current rank and PointformF the cost for the
        // rank below, with 0 used for rank 1. The slider covers the span between the two.
        var PointformT = _dungeonRankTableMaster.RankCostCheck(_saveData.Rank);
        var PointformF = _saveData.Rank == 1 ? 0 : _dungeonRankTableMaster.RankCostCheck(_saveData.Rank - 1);

        // Rank 100 is treated as the top: the slider is full, the remaining points read 0 and
        // RankPoint is not consulted.
        if (_saveData.Rank == 100)
        {
            PointformF = 100;
            _uiDPSlider.maxValue = 1;
            _uiDPSlider.value = 1;

            _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().text = "0";

            _textRank.GetComponent<TMPro.TextMeshProUGUI>().text = "100";
        }
        else
        {
            // Example: at rank 5, if RankCostCheck gives 500 for rank 5 and 300 for rank 4 and
            // RankPoint is 420, the slider runs from 0 to 200 with a value of 120, and the text
            // shows 80 points to go.
            _currentDPoint = _saveData.RankPoint - PointformF;
            _uiDPSlider.maxValue = PointformT - PointformF;
            _uiDPSlider.value = _currentDPoint;

            _textNextRankPoint.GetComponent<TMPro.TextMeshProUGUI>().text = (PointformT - _saveData.RankPoint).ToString();

            _textRank.GetComponent<TMPro.TextMeshProUGUI>().text = _saveData.Rank.ToString();
        }

        //リストの生成
        for (int i = 2; i <= 101; i++)
        {
            //ランクリスト登録

            DUNRANK.RewadTable rewardTable = _dungeonRankTableMaster.RewadTable.Find(rt => rt.RANK == i);
            // Ranks without a reward table row get no icon, so _rewardObjects can skip ranks and
            // may hold fewer than 100 entries.
            if (rewardTable == null) continue;

            var rankObject = new RewardObject();
            rankObject.RANK_REWARD_TYPE = rewardTable.rANK_REWARD_TYPEl;
            rankObject.Rank = i;
            rankObject.RankObject = Instantiate(_RankBonusIconPrefab);

            ICON.IconViewData iconData = new ICON.IconViewData();

            rankObject.RankObject.transform.SetParent(_scrollViewContent.transform);
            iconData.No = i;
            iconData.eVIEW_MODE = EVIEW_MODE.VIEWMODE;
            iconData.IconSprite = GetRankRewardSprite(i);

            // Only amulet rewards carry an Amulet in the view data, because GetRankRewardAmulet
            // returns null for every other type.
            if (rewardTable.rANK_REWARD_TYPEl == DUNRANK.RANK_REWARD_TYPE.AMULET)
            {
                iconData.amulet = GetRankRewardAmulet(i);
            }

            // Example: at rank 5, the icons for ranks 2 to 5 are OPEND, rank 6 is EARNED and ranks
            // 7 and above are LOCKED. Only the rank directly after the current one can be EARNED.
            if (i <= _saveData.Rank)
            {
                iconData.Status = ICON.EICONSTATUS.OPEND;
            }
            else if (i == _saveData.Rank + 1)
            {
                iconData.Status = ICON.EICONSTATUS.EARNED;
            }
            else
            {
                iconData.Status = ICON.EICONSTATUS.LOCKED;
            }

            // The status and sprite are fixed when the list is built. TouchIcon and the initial
            // selection below read this status back through IconViewData.
            rankObject.RankObject.GetComponent<ICON.IconManager>().Initialized(iconData);

            //onClickUMEvent
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnButton(rankObject.RankObject, (PointerEventData _) => TouchIcon(rankObject));
            //onSelectUMEvent
            rankObject.RankObject.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => TouchIcon(rankObject));
            // Each loop iteration declares a new rankObject, so the click and select callbacks
            // registered above each pass their own icon to TouchIcon. Selecting an icon therefore
            // shows its description just as clicking it does.
            _rewardObjects.Add(rankObject);
        }

        // アイコンの左右繋ぎ込み
        CALBETEC.SelectableUtility.SetGridNavigationSideToSide(_rewardObjects.Select(GetButton), 13, SelectionWrapMode.Repeat);

        SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
        // Selects the single EARNED icon if there is one. If the next rank has no row, for example
        // at rank 100 with no rank 101 row, the first icon in the list is selected instead, so the
        // table needs at least one row between ranks 2 and 101.
        bool findIconTrg = false;
        foreach (RewardObject rewardObject in _rewardObjects)
        {
            //次くるやつを探して選択
            if (rewardObject.RankObject.GetComponent<ICON.IconManager>().IconViewData.Status == ICON.EICONSTATUS.EARNED)
            {
                rewardObject.RankObject.GetComponent<Button>().Select();
                findIconTrg = true;
                break;
            }
        }
        //次くるやつを見つけられなければ最初のを選択
        if (!findIconTrg)
            _rewardObjects[0].RankObject.GetComponent<Button>().Select();
    }

    /// <summary>
    /// Null-conditional on the entry itself. OpenResult uses it to pass every icon's Button to
    /// SetGridNavigationSideToSide.
    /// </summary>
    Button GetButton(RewardObject obj)
    {
        return obj?.RankObject.GetComponent<Button>();
    }

    /// <summary>
    /// The status that OpenResult set decides the board: LOCKED icons get the locked text, while
    /// OPEND and EARNED icons get the full reward description.
    /// </summary>
    private void TouchIcon(RewardObject obj)
    {
        if (obj.RankObject.GetComponent<ICON.IconManager>().IconViewData.Status == ICON.EICONSTATUS.LOCKED)
        {
            GetLockedRankRewardDiscription(obj.Rank);
            return;
        }
        GetRankRewardDiscription(obj.Rank);
    }

    /// <summary>
    /// 完了する
    /// </summary>
    private void FinishResultScreen()
    {
        // Clears the shortcuts, plays the cancel sound and invokes the caller's EndEvent. It then
        // undoes the SwithcDepth(true) from Initialized and asks GameManager to close the screen,
        // so EndEvent listeners run before the close call.
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, true, 0, 1f);

        // EndEvent starts non-null in RankBonusManager_In, but it is a public field, so a caller
        // may have set it to null.
        if (_rankBonusManager_In.EndEvent != null)
        {
            _rankBonusManager_In.EndEvent.Invoke();
        }

        SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
        SingletonMonoBehaviour<GameManager>.Ins.CloseRanBonusScreen();
    }



    /// <summary>
    /// ランク報酬詳細
    /// </summary>
    /// <param name="Rank"></param>
    private void GetRankRewardDiscription(int Rank)
    {
        //マスタリスト取得
        DUNRANK.RewadTable rewardTable = _dungeonRankTableMaster.RewadTable.Find(rt => rt.RANK == Rank);

        // Builds a description board for an unlocked reward, chosen by reward type, and places it
        // at the bottom right via SetDescriptionBoard.
        DBOARD.DescriptionBoardViewData descriptionBoardViewData = new DBOARD.DescriptionBoardViewData();
        Sprite retsprite = null;

        // With no table row for the rank, this only clears the main reward image and shows no
        // board.
        if (rewardTable == null)
        {
            _imageRankReward.GetComponent<Image>().sprite = retsprite;
            return;
        }

        string name;
        string desc;
        string eft;

        StringConv strings = new StringConv();

        // The title key is the SYSTEM_RANK_TYPE_TITLE_ prefix joined with the reward type's name,
        // so an AMULET reward reads the key ending in TITLE_AMULET.
        name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_TITLE_ + rewardTable.rANK_REWARD_TYPEl.ToString());

        switch (rewardTable.rANK_REWARD_TYPEl)
        {
            case DUNRANK.RANK_REWARD_TYPE.AMULET:
                // Find returns null when no amulet has this ID, and A_amulet.ID below then throws.
                // Every amulet row in the rank table must therefore name an existing amulet; the
                // same holds for the magic and guild lookups.
                var A_amulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == rewardTable.eAMULETID);

                desc = "";
                strings.format = name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_TITLE_ + rewardTable.rANK_REWARD_TYPEl.ToString());
                // For amulet, magic and guild rewards, the effect text is the SYSTEM_RANK_TYPE_
                // format string for the type. Its VALUE is the ID-keyed string from GetString_N,
                // and StringFormattingConv merges the two.
                strings.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_ + rewardTable.rANK_REWARD_TYPEl.ToString());
                strings.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, A_amulet.ID.ToString());
                eft = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(strings, false);
                descriptionBoardViewData.Type = EBOARD.OTHER;
                descriptionBoardViewData.Name = name;
                descriptionBoardViewData.Desc = desc;
                descriptionBoardViewData.Effect = eft;
                // Only the amulet case takes its effect colour from the amulet and attaches the
                // Amulet to the board. The other cases use the default text colour.
                descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffectColor(A_amulet);
                descriptionBoardViewData.Episode = "";

                descriptionBoardViewData.Amulet = A_amulet;
                break;
            case DUNRANK.RANK_REWARD_TYPE.MAGIC:
                var M_magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(am => am.ID == rewardTable.eMAGICID);

                strings.format = name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_TITLE_ + rewardTable.rANK_REWARD_TYPEl.ToString());
                desc = "";
                strings.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_ + rewardTable.rANK_REWARD_TYPEl.ToString());
                strings.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, M_magic.ID.ToString());
                eft = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(strings, false);
                descriptionBoardViewData.Type = EBOARD.OTHER;
                descriptionBoardViewData.Name = name;
                descriptionBoardViewData.Desc = desc;
                descriptionBoardViewData.Effect = eft;
                descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
                descriptionBoardViewData.Episode = "";

                break;
            case DUNRANK.RANK_REWARD_TYPE.GUILD:
                var G_guild = SingletonMonoBehaviour<GameManager>.Ins.guildMaster.Guilds.Find(am => am.ID == rewardTable.eGUILDID);

                strings.format = name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_TITLE_ + rewardTable.rANK_REWARD_TYPEl.ToString());
                desc = "";
                strings.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_RANK_TYPE_ + rewardTable.rANK_REWARD_TYPEl.ToString());
                strings.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, G_guild.ID.ToString());
                eft = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(strings, false);
                descriptionBoardViewData.Type = EBOARD.OTHER;
                descriptionBoardViewData.Name = name;
                descriptionBoardViewData.Desc = desc;
                descriptionBoardViewData.Effect = eft;
                descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
                descriptionBoardViewData.Episode = "";
                break;
            case DUNRANK.RANK_REWARD_TYPE.SLOT:
                // Slot rewards use fixed keys for both name and effect instead of the type-based
                // keys.
                name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_SLOT_ADD);

                desc = "";
                eft = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_SLOT_ADD_DESC);
                descriptionBoardViewData.Type = EBOARD.OTHER;
                descriptionBoardViewData.Name = name;
                descriptionBoardViewData.Desc = desc;
                descriptionBoardViewData.Effect = eft;
                descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
                descriptionBoardViewData.Episode = "";
                break;
        }

        // Reward types that have no case in the switch, such as CHARA, reach this call with only
        // the defaults of a new DescriptionBoardViewData.
        SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(descriptionBoardViewData, this.gameObject, _systemVariableMaster.Utility.BOARD_BOTTOMRIGHT);
    }

    /// <summary>
    /// ランク報酬詳細
    /// </summary>
    /// <param name="Rank"></param>
    private void GetLockedRankRewardDiscription(int Rank)
    {
        //マスタリスト取得
        DUNRANK.RewadTable rewardTable = _dungeonRankTableMaster.RewadTable.Find(rt => rt.RANK == Rank);

        // Uses the same table lookup as GetRankRewardDiscription, but the board does not depend on
        // the reward. The locked text goes into both Name and Effect, with the board type set to
        // AMULET.
        DBOARD.DescriptionBoardViewData descriptionBoardViewData = new DBOARD.DescriptionBoardViewData();
        Sprite retsprite = null;

        if (rewardTable == null)
        {
            _imageRankReward.GetComponent<Image>().sprite = retsprite;
            return;
        }

        descriptionBoardViewData.Type = EBOARD.AMULET;
        descriptionBoardViewData.Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LOCKD_DESCRIPTION);
        descriptionBoardViewData.Desc = "";
        descriptionBoardViewData.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LOCKD_DESCRIPTION);
        descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
        descriptionBoardViewData.Episode = "";

        SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(descriptionBoardViewData, this.gameObject, _systemVariableMaster.Utility.BOARD_BOTTOMRIGHT);
    }

    /// <summary>
    /// ランク報酬の画像取得
    /// </summary>
    /// <param name="Rank"></param>
    /// <returns></returns>
    private Sprite GetRankRewardSprite(int Rank)
    {
        //マスタリスト取得
        DUNRANK.RewadTable rewardTable = _dungeonRankTableMaster.RewadTable.Find(rt => rt.RANK == Rank);

        // Returns the icon sprite for one list entry: the amulet's ICON, the shared slot image,
        // the magic's SPRITE_ICONA or the guild's RANKBONUS_ICON. Types with no case, such as
        // CHARA, return null.
        Sprite retsprite = null;

        // OpenResult calls this only for ranks where it found a row, so this branch, which also
        // hides the reward frame and clears the main image, is not reached from there.
        if (rewardTable == null)
        {
            _imageRewartFlame.GetComponent<CanvasGroup>().alpha = 0;
            _imageRankReward.GetComponent<Image>().sprite = retsprite;
            return retsprite;
        }

        switch (rewardTable.rANK_REWARD_TYPEl)
        {
            case DUNRANK.RANK_REWARD_TYPE.AMULET:
                var A_amulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == rewardTable.eAMULETID);
                retsprite = A_amulet.ICON;

                break;
            case DUNRANK.RANK_REWARD_TYPE.SLOT:
                retsprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageAmuletSlot;
                break;
            case DUNRANK.RANK_REWARD_TYPE.MAGIC:
                var M_magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(am => am.ID == rewardTable.eMAGICID);
                retsprite = M_magic.SPRITE_ICONA;
                break;
            case DUNRANK.RANK_REWARD_TYPE.GUILD:
                var G_guild = SingletonMonoBehaviour<GameManager>.Ins.guildMaster.Guilds.Find(am => am.ID == rewardTable.eGUILDID);
                retsprite = G_guild.RANKBONUS_ICON;
                break;
        }

        return retsprite;
    }

    /// <summary>
    /// ランク報酬のアミュレット取得
    /// </summary>
    /// <param name="Rank"></param>
    /// <returns></returns>
    private AMULET.Amulet GetRankRewardAmulet(int Rank)
    {
        //マスタリスト取得
        DUNRANK.RewadTable rewardTable = _dungeonRankTableMaster.RewadTable.Find(rt => rt.RANK == Rank);

        // Returns the amulet for an AMULET reward and null for the other listed types. rewardTable
        // is read without a null check, so callers must pass a rank that has a row, as OpenResult
        // does.
        AMULET.Amulet retAmulet = null;

        switch (rewardTable.rANK_REWARD_TYPEl)
        {
            case DUNRANK.RANK_REWARD_TYPE.AMULET:
                retAmulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == rewardTable.eAMULETID);
                break;
            case DUNRANK.RANK_REWARD_TYPE.CHARA:
                break;
            case DUNRANK.RANK_REWARD_TYPE.SLOT:
                break;
            case DUNRANK.RANK_REWARD_TYPE.MAGIC:
                break;
            case DUNRANK.RANK_REWARD_TYPE.GUILD:
                break;
        }

        return retAmulet;
    }

    /// <summary>
    /// ランク報酬の画像セット
    /// </summary>
    /// <param name="Rank"></param>
    private void SetRankRewardSprite(int Rank)
    {
        //マスタリスト取得
        DUNRANK.RewadTable rewardTable = _dungeonRankTableMaster.RewadTable.Find(rt => rt.RANK == Rank + 1);

        // Sets the large reward image for the reward at Rank + 1, the one the player earns next.
        var retType = false;
        Sprite retsprite = null;
        // With no row for the next rank, for example at rank 100 when the table has no rank 101
        // row, the image is cleared and the frame is hidden by setting its alpha to 0.
        if (rewardTable == null)
        {
            _imageRankReward.GetComponent<Image>().sprite = retsprite;
            _imageRewartFlame.GetComponent<CanvasGroup>().alpha = 0;
            return;
        }

        switch (rewardTable.rANK_REWARD_TYPEl)
        {
            case DUNRANK.RANK_REWARD_TYPE.AMULET:
                var A_amulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == rewardTable.eAMULETID);
                retsprite = A_amulet.ICON;

                // An amulet that has values but no ICON of its own is drawn by the type of its
                // first value. For MAGIC_CHANGE, it shows the SPRITE_ICONA of the magic named by
                // MagicChange.ChangeMagic, with magic styling; MAGIC_HOLDER and other types keep
                // the null ICON.
                if (A_amulet.AMULETVALUES != null &&
                    A_amulet.ICON == null)
                {
                    var eMagicId = A_amulet.AMULETVALUES[0].eAMULETYTYPE;

                    switch (eMagicId)
                    {
                        case AMULET.EAMULETYTYPE.MAGIC_HOLDER:
                            break;

                        case AMULET.EAMULETYTYPE.MAGIC_CHANGE:
                            {
                                retType = true;

                                var changemagicId = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.
                                    Find(am => am.ID == rewardTable.eAMULETID).AMULETVALUES[0].MagicChange.ChangeMagic;

                                retsprite = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == changemagicId).SPRITE_ICONA;

                                _ = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == changemagicId).SPRITE_ICONB;
                            }
                            break;

                    }
                }

                break;
            case DUNRANK.RANK_REWARD_TYPE.SLOT:
                retsprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageAmuletSlot;
                break;
            case DUNRANK.RANK_REWARD_TYPE.MAGIC:
                var M_magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(am => am.ID == rewardTable.eMAGICID);
                retsprite = M_magic.SPRITE_ICONA;
                break;
            case DUNRANK.RANK_REWARD_TYPE.GUILD:
                var G_guild = SingletonMonoBehaviour<GameManager>.Ins.guildMaster.Guilds.Find(am => am.ID == rewardTable.eGUILDID);
                retsprite = G_guild.RANKBONUS_ICON;
                break;
        }

        // The same sprite is passed as both the main and the sub image, so when retType is true
        // both layers show it.
        SetRankRewardImage(retsprite, retType, retsprite);
    }

    /// <summary>
    /// Every call first hides the sub image and both magic frames. When magi is true, it shows the
    /// frames, tints the main image with SystemMgaiColor and scales it to 0.9, and does the same
    /// for the sub image if one is given.
    /// </summary>
    public void SetRankRewardImage(Sprite retsprite, bool magi = false, Sprite retspritesub = null)
    {
        _imageRankReward.GetComponent<Image>().sprite = retsprite;
        _imageRankReward_Sub.SetActive(false);
        _imageRankReward_Magi.SetActive(false);
        _imageRankReward_Magi_Back.SetActive(false);

        if (magi == true)
        {
            _imageRankReward_Magi.SetActive(true);
            _imageRankReward_Magi_Back.SetActive(true);
            _imageRankReward.GetComponent<Image>().sprite = retsprite;
            _imageRankReward.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;
            _imageRankReward.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f);

            if (retspritesub != null)
            {
                _imageRankReward_Sub.SetActive(true);
                _imageRankReward_Sub.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemMgaiColor;
                _imageRankReward_Sub.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f);
                _imageRankReward_Sub.GetComponent<Image>().sprite = retspritesub;
            }
        }
    }

    /// <summary>
    /// Opens the given tutorial only if IsGotTutorial reports it as not yet seen. It records the
    /// tutorial with AddTutorial before opening it.
    /// </summary>
    void CheckTutorial(TUT.TUTORIALID tUTORIALID)
    {
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(tUTORIALID))
        {
            return;
        }

        List<TUT.TUTORIALID> lisytStr = new List<TUT.TUTORIALID>();

        lisytStr.Add(tUTORIALID);

        SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(lisytStr);

        OpenTutorial(tUTORIALID);
    }

    /// <summary>
    /// チュートリアル開く
    /// </summary>
    private void OpenTutorial(TUT.TUTORIALID tUTORIALID)
    {
        // Disables this screen through SubScreenInitialize(true) before the tutorial opens, and
        // hands the tutorial an end event that calls CloseTutorial to re-enable it. The two steps
        // must stay paired, or the screen stays non-interactive.
        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN, false, 0, 1f);
        SubScreenInitialize(true);

        var endEvent = new UnityEngine.Events.UnityEvent();
        endEvent.AddListener(() => CloseTutorial());

        SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, endEvent);
    }

    /// <summary>
    /// チュートリアル閉じる
    /// </summary>
    private void CloseTutorial()
    {
        // Runs from the tutorial's end event. SubScreenInitialize(false) restores interaction, the
        // back shortcut and the icon that was selected when the tutorial opened.
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE, false, 0, 1f);
        SubScreenInitialize(false);
    }
}
