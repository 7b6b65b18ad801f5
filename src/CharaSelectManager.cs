/*
 * Drives the flow before a dungeon starts: the player picks a quest from a guild's quest board,
 * chooses the party and amulets, and then launches the dungeon. Initialized builds the quest icons
 * and per-quest entry data. Focusing an icon (TouchQuestInfo) fills the description board and the
 * difficulty state, and pressing it (CharaSelectInit) switches to character panels borrowed from
 * the cut screen. SOLO and MUGEN quests take one character and then open an amulet window, while
 * MULTI quests fill up to MUlTI_ENTRY_NUM members through the book shelf screen. The party list,
 * amulet slots, selected quest and difficulty positions are fields shared by these handlers, and
 * sub-screens opened from here are bracketed by SubScreenInitialize(true) and a matching
 * SubScreenInitialize(false, screen) callback.
 */
using CUT;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using CALBETEC;
using CALBETEC.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

#pragma warning disable CS0108
public class CharaSelectManager : SingletonMonoBehaviour<CharaSelectManager>
{
	[SerializeField] private GameObject _characterSelect = default;
	[SerializeField] private GameObject _imageBackGround = default;
	[SerializeField] private GameObject _audioSE = default;
	[SerializeField] private GameObject _textTitle = default;
	[SerializeField] private GameObject _dungeonInfo = default;
	[SerializeField] private GameObject _dungeonSelectPanel = default;
	[SerializeField] private GameObject _dungeonSelectR = default;
	[SerializeField] private GameObject _dungeonSelectL = default;
	[SerializeField] private GameObject _panelDungeonIcon = default;
	[SerializeField] private GameObject _dungeonIconPrefab = default;
	[SerializeField] private GameObject _modePanel = default;
	[SerializeField] private GameObject _textMode = default;
	[SerializeField] private GameObject _imageDoor = default;
	[SerializeField] private GameObject _dungeonModeSelectR = default;
	/// <summary>
	/// Each _C controller pairs with the GameObject above it. Its click handler is replaced with
	/// SetCallback or cleared with RemoveCallback as the screen moves between quest, character and
	/// amulet views.
	/// </summary>
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _dungeonModeSelectR_C = default;
	[SerializeField] private GameObject _dungeonModeSelectL = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _dungeonModeSelectL_C = default;
	[SerializeField] private GameObject _textInfo = default;
	[SerializeField] private GameObject _buttonBack = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonBack_C = default;
	[SerializeField] private GameObject _buttonSubmit = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonSubmit_C = default;
	[SerializeField] private GameObject _buttonAmuletMode = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonAmuletMode_C = default;
	[SerializeField] private GameObject _scrollViewChara = default;
	[SerializeField] private GameObject _charaContent = default;
	[SerializeField] private GameObject _textAmuletTitle = default;
	[SerializeField] private GameObject _amuletPanel = default;
	[SerializeField] private GameObject _buttonDungeonStart = default;
	/// <summary>
	/// Hold-to-press controller for starting the dungeon. Its elapsed stream and holdTime drive the
	/// fill of the shortcut's progress image in ShowAmulet and CharaSelectInit.
	/// </summary>
	[SerializeField] private CALBETEC.UI.ButtonIndicatorHoldController _buttonDungeonStart_C = default;
	/// <summary>
	/// Holds the elapsed subscription of the hold button. It is disposed when leaving the character
	/// view (ShowCharaInfo, TouchQuestSelectBack) and in OnDestroy.
	/// </summary>
	private IDisposable _buttonDungeonStartsubscription = default;
	/// <summary>
	/// Replaced at runtime by the object that ShortCutUIManager.SetConsole returns for the start
	/// shortcut. The progress-image lambdas read it through GetShortCutIconManager, so it has to be
	/// set before the hold button reports progress.
	/// </summary>
	[SerializeField] private GameObject _DungeonStart_Shortcut = default;
	[SerializeField] private GameObject _textButtonDungeonStart = default;
	[SerializeField] private GameObject _amuletButtonPrefab = default;
	[SerializeField] private GameObject _characterSelectPanelPrefab = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonCharaArea_C = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonAmuletArea_C = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonCharaDetail_C = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonDifficultyRight = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonDifficultyLeft = default;
	[SerializeField] private GameObject _buttonCharaSelectCancel = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonCharaSelectCancel_C = default;
	/// <summary>
	/// Used only as the anchor object for the difficulty-cycling shortcut that
	/// SetShortCutQuestSelect registers.
	/// </summary>
	[SerializeField] private GameObject _dummyButtonLeftStick = default;
	[SerializeField] private CALBETEC.UI.ButtonIndicatorController _buttonCutScreenTalkSkip = default;
	/// <summary>
	/// Board decorations. ShowDungeonInfo turns each one on only when its CrearCUTID has been
	/// cleared.
	/// </summary>
	[SerializeField] private List<ShowObject> _showObjects = default;
	[SerializeField] private GameObject _amuletWindow = default;
	[SerializeField] private TextMeshProUGUI _textTitleLabel = default;
	[SerializeField] private TextMeshProUGUI _textCharaSelect = default;
	[SerializeField] private TextMeshProUGUI _textAmuletTitle_ = default;
	public object ProgressImage { get; private set; }

	private UnityEvent _unityEvent = new UnityEvent();
	/// <summary>
	/// The party in entry order. CharaPopPush appends to it and, when the party is full, drops the
	/// last member first. DungeonEntry stores this list into the save data.
	/// </summary>
	public List<CHAR.CharaData> _selectedCharaDatas = new List<CHAR.CharaData>();
	/// <summary>
	/// One entry per playable character. The Object is the character's cut-screen object, not a new
	/// instance. After CharaSelectInit the list is sorted by x position so horizontal navigation
	/// runs left to right.
	/// </summary>
	private List<CharaPanel> _charaPanel = new List<CharaPanel>();
	/// <summary>
	/// One AmuletData per amulet slot created by CreateAmuletSlot, each with its own Slot index.
	/// eAMULETID is AM_NONE while a slot is empty.
	/// </summary>
	public List<AmuletData> AmuletSlots { get; set; } = new List<AmuletData>();
	/// <summary>
	/// Slot GameObjects instantiated from the prefab. They are destroyed before each rebuild and in
	/// OnDestroy.
	/// </summary>
	private List<GameObject> _amuretPanels = new List<GameObject>();
	/// <summary>
	/// One entry per quest icon, in the order GetSelectedQuest returned. NextQuest uses _questIndex
	/// as a position in this list.
	/// </summary>
	private List<SelectQuest> _selectQuests = new List<SelectQuest>();
	/// <summary>
	/// Decides which branch OpenDeck takes. FocusChara and ShowCharaInfo set it to CHARA, and
	/// FocusAmulet sets it to AMULET.
	/// </summary>
	ESELECTPANEL CURRENTPANEL = ESELECTPANEL.CHARA;
	enum ESELECTPANEL
	{
		NONE,
		CHARA,
		AMULET
	}
	/// <summary>
	/// Per-quest difficulty and talk-skip choices, looked up by quest ID. QuestUpdate fills it, the
	/// difficulty handlers change eDEFFID, TouchTalkSkipButton toggles TalkSkip, and DungeonEntry
	/// reads both.
	/// </summary>
	private List<QuestEntryData> _questEntryDatas = new List<QuestEntryData>();

	/// <summary>
	/// Caches the master tables from the GameManager singleton, which must already exist, and hides
	/// the character view so the screen opens on the quest board.
	/// </summary>
	private void Awake()
	{
		_gameManager = SingletonMonoBehaviour<GameManager>.Ins;
		_saveData = _gameManager.GetSaveData();
		_systemVariableMaster = _gameManager.systemVariableMaster;
		_charaSelecVariable = _systemVariableMaster.ScreenCharaSelect;
		_textMassage = _gameManager.systemVariableMaster.TextMassage;
		_buffDebuffMaster = _gameManager.buffDebuffMaster;
		_questMaster = _gameManager.questMaster;
		_charaMaster = _gameManager.charaMaster;
		_dungeonRankTableMaster = _gameManager.dungeonRankTableMaster;
		_guildMaster = _gameManager.guildMaster;
		_characterSelect.SetActive(false);
		// The dungeon info panel is shown here, before Initialized has run. At this point
		// _selectedCharaDatas is empty, so only the _showObjects visibility pass does any work.
		ShowDungeonInfo(false);
		// The resting position is captured before any tween moves the panel. TouchQuestInfo
		// computes every later target as an offset from this saved value.
		_dungeonInfoPosBK = _dungeonInfo.transform.localPosition;
		_dungeonSelectPanel.SetActive(false);
	}
	private GameManager _gameManager;
	private UtilityManager _utilityManager;
	private SYS.SystemVariableMaster _systemVariableMaster;
	private DUNRANK.DungeonRankTableMaster _dungeonRankTableMaster;
	private SYS.TextMassage _textMassage;
	private SaveData _saveData;
	private BU.BuffDebuffMaster _buffDebuffMaster;
	private CHAR.CharaData _charaData;
	private QUEST.QuestMaster _questMaster;
	private CHAR.CharaMaster _charaMaster;
	private GUILD.GuildMaster _guildMaster;
	private GUILD.Guild _guild;
	private List<QUEST.EQUESTID> EQUESTIDs;
	private SYS.ScreenCharaSelectVariable _charaSelecVariable;
	private CharaSelectManager_in _charaSelectManager_In;
	/// <summary>
	/// Index into _selectQuests of the quest NextQuest steps from. QuestUpdate resets it to 0.
	/// </summary>
	private int _questIndex = 0;
	/// <summary>
	/// Party size limit for the selected quest. CharaSelectInit sets it to 1 for SOLO and MUGEN,
	/// and to MUlTI_ENTRY_NUM for MULTI.
	/// </summary>
	private int _entryMaxNum = 0;
	/// <summary>
	/// Current party size. CharaPopPush raises it, while SelectCharacter, CharaSelectCansel and
	/// CharaPopPush lower it. It always moves together with _selectedCharaDatas.
	/// </summary>
	private int _entryNum = 0;
	/// <summary>
	/// Star count shown by ChangeDifficulty, kept in the range 0.._maxDifficulty. QuestInfoUpdate
	/// resets it to 0.
	/// </summary>
	private int _currentifficulty;
	private int _maxDifficulty;

	//選択中のクエストData
	private SelectQuest _selectQuest = new SelectQuest();
	//選択中のキャラ
	private CHAR.CharaData _selectCharaData;
	//選択中のキャラポジション
	private int _selectCharaIndex;
	//選択中のアミュレット
	private int _selectAmuletSlot = 0;
	/// <summary>
	/// Remembers what had focus when a sub-screen opened, so SubScreenInitialize(false, ...) can
	/// select it again on return.
	/// </summary>
	private GameObject _prevSelectedObj = default;
	/// <summary>
	/// Kept so a new focus change can kill the running move before it starts another; this stops
	/// two moves from fighting over the panel position.
	/// </summary>
	Tweener _dungeonInfoMovetweener = default;
	Vector3 _dungeonInfoPosBK;
	/// <summary>
	/// Button of the character last focused or sent to the book shelf. ShowCharaInfo and the
	/// CHARASELECT return path select it again.
	/// </summary>
	private Button _selectedChara = default;
	/// <summary>
	/// Number of unlocked difficulties for the focused quest.
	/// </summary>
	private int _questDifficultyTotal;
	/// <summary>
	/// Position of the chosen difficulty among the unlocked ones, where 0 stands for the quest's
	/// DEFAULT_DIFFICULTY. TouchQuestInfo, SetDifficulty and SerialChaangeDifficulty all share
	/// these two counters.
	/// </summary>
	private int _questDifficultyCurrent;
	/// <summary>
	/// Spotlight that SetShortCutAmulet shows over the start shortcut while GameManager.EntrySpot
	/// is set.
	/// </summary>
	[SerializeField] CUT.Tutorial_SpotShow _dungeonEntrySpot;
	#region 共通処理

	#endregion
	#region クエスト処理
	/// <summary>
	/// Links a quest to the board icon created for it.
	/// </summary>
	private class SelectQuest
	{
		public GameObject Iconobj;
		public QUEST.Quest quest;
	}
	/// <summary>
	/// Puts the quest-board title into the shared title label. The character and amulet text
	/// setters overwrite the same label.
	/// </summary>
	private void SetQuestText()
	{
		_textTitleLabel.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_QUEST_TITLE);
	}
	/// <summary>
	/// Inspector entry pairing a board object with the cut ID that must be cleared before the
	/// object is shown.
	/// </summary>
	[System.Serializable]
	private class ShowObject
	{
		[SerializeField]
		public GameObject Object;
		[SerializeField]
		public CUT.ECUTID CrearCUTID;
	}
	/// <summary>
	/// ダンジョン情報表示
	/// </summary>
	/// <param name="back"></param>
	void ShowDungeonInfo(bool back = false)
	{
		// Each time the board is shown, the book pose of every party member is lowered.
		SetQuestText();
		_selectedCharaDatas.ForEach(c => { SetBook(c.PlayerData.eCHARAID, false); });
		_dungeonInfo.SetActive(true);
		SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
		// back is true when returning from the character view. In that case the previously focused
		// quest icon is selected again and the back button is pointed at TouchBack. Otherwise only
		// the decorations are refreshed.
		if (back)
		{
			//前の画面からのきている場合
			SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);

			// GetButton(_selectQuest) reads the icon of the quest TouchQuestInfo stored last, so
			// this path needs a quest to have been focused before.
			GetButton(_selectQuest).Select();
			_buttonBack_C.SetCallback(() => { TouchBack(); });
			SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();
		}
		else
		{
			//ダンジョン情報の初期化の処理
			_showObjects.ForEach(s =>
			{
				if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(s.CrearCUTID))
				{
					s.Object.SetActive(true);
				}
				else
				{
					s.Object.SetActive(false);
				}
			});
		}
	}
	/// <summary>
	/// キャラインフォ表示
	/// </summary>
	void ShowCharaInfo()
	{
		// Returns from the amulet window to the character view. Cut-screen characters take input
		// again, and this canvas stops blocking raycasts so clicks reach them.
		CutScreenCanvasContolor(true);
		GetCanvasGroup(gameObject).blocksRaycasts = false;
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL);
		CURRENTPANEL = ESELECTPANEL.CHARA;
		_amuletWindow.SetActive(false);
		_characterSelect.SetActive(true);
		SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
		_buttonBack_C.RemoveCallback();
		_buttonBack_C.SetCallback(() => { TouchQuestSelectBack(); });
		_buttonCharaDetail_C.RemoveCallback();
		_buttonDungeonStart_C.RemoveCallback();
		_buttonCharaSelectCancel_C.RemoveCallback();
		// For SOLO and MUGEN the start button is only reachable from the amulet window, so its
		// listeners are removed here. For MULTI the start and cancel buttons are rebound and the
		// entry counter text is redrawn.
		switch (_selectQuest.quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MUGEN:
				_buttonDungeonStart_C.button.onClick.RemoveAllListeners();
				_buttonCharaSelectCancel_C.RemoveCallback();
				SetCharaSoloText();
				break;
			case QUEST.EQUESTTYPE.MULTI:
				_buttonDungeonStart_C.SetCallback(() => { DungeonEntry(); });
				_buttonCharaSelectCancel_C.SetCallback(() => { CharaSelectCansel(); });
				SetCharaMultiText();
				TextDungeonEntry();
				break;
		}
		SetShortCutCharaSelect();
		// Ends the hold-progress subscription made by ShowAmulet. Without this the amulet-window
		// vibration and fade logic would keep running in the character view.
		_buttonDungeonStartsubscription?.Dispose();
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
		SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
		// Requires _selectedChara to be set. TouchChara or OpenBookShelf sets it before this view
		// can be left.
		_selectedChara.Select();

	}
	/// <summary>
	/// アミュレット情報表示
	/// </summary>
	void ShowAmulet()
	{
		// Opens the amulet window for a SOLO or MUGEN character. Cut-screen input is turned off,
		// this canvas takes raycasts again, and back now leads to ShowCharaInfo.
		CutScreenCanvasContolor(false);
		GetCanvasGroup(gameObject).blocksRaycasts = true;
		SetAmuletText();
		_amuletWindow.SetActive(true);
		_characterSelect.SetActive(false);
		SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
		_buttonBack_C.SetCallback(() => { ShowCharaInfo(); });
		_buttonDungeonStart_C.SetCallback(() => { DungeonEntry(); });
		SetShortCutAmulet();
		// Maps the hold time onto the start shortcut's fill. For example, with holdTime 2 and
		// elapsed 1 the fill is 0.5, and a weak vibration runs on each tick until the fill reaches
		// exactly 1.
		_buttonDungeonStartsubscription = _buttonDungeonStart_C.elapsed.Subscribe(x =>
			{
				GetShortCutIconManager(_DungeonStart_Shortcut).ProgressImage.GetComponent<Image>().fillAmount = (float)x / _buttonDungeonStart_C.holdTime;

				if (GetShortCutIconManager(_DungeonStart_Shortcut).ProgressImage.GetComponent<Image>().fillAmount != 1)
				{
					_ = SingletonMonoBehaviour<Common.VibrationManager>.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString(), CancellationToken.None);
				}
				if (GetShortCutIconManager(_DungeonStart_Shortcut).ProgressImage.GetComponent<Image>().fillAmount == 1)
				{
					//イメージを消す
					SingletonMonoBehaviour<Common.VibrationManager>.Ins.StopVibration();
					// At a full hold the vibration stops and the progress image fades out over 0.2
					// s.
					GetShortCutIconManager(_DungeonStart_Shortcut).ProgressImage.GetComponent<Image>().DOFade(0f, 0.2f).SetEase(Ease.OutCirc);

				}
			});
		//チュートリアル処理
		CheckTutorial(TUT.TUTORIALID.TR_QUEST_003, true);
	}
	#endregion
	#region ガイルド情報・クエスト情報

	/// <summary>
	/// ギルド情報・クエスト情報初期化処理
	/// </summary>
	/// <param name="charaSelectManager_In"></param>
	public void Initialized(CharaSelectManager_in charaSelectManager_In)
	{
		// Entry point called by the opener after Awake. It resolves the guild from the input's
		// eGUILDID, builds the board through QuestUpdate, and then runs the tutorial checks.
		_charaSelectManager_In = charaSelectManager_In;

		//ギルド情報取得
		_guild = _guildMaster.Guilds.Find(gi => gi.ID == _charaSelectManager_In.eGUILDID);
		//クエスト絞込み
		QuestUpdate();
		_buttonBack_C.SetCallback(() => { TouchBack(); });




		#region チュートリアル処理
		//各チュートリアル条件チェック
		// 高難易度の追加
		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(CUT.ECUTID.CHAPTER_3_3_FM))
		{
			// The checks run in this order, and each one opens a tutorial only if it has not been
			// seen yet. Several unlocked cuts can therefore stack tutorials in one visit.
			CheckTutorial_Difficulty();
		}
		// 夜鎌来訪
		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(ECUTID.CLEAR_FLG_S00))
		{
			CheckTutorial(TUT.TUTORIALID.TR_QUEST_005_0);
		}
		// 怪光来訪
		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(ECUTID.CLEAR_FLG_G00))
		{
			CheckTutorial(TUT.TUTORIALID.TR_QUEST_005);
		}
		// 師匠登場
		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(ECUTID.CHAPTER_4_3))
		{
			CheckTutorial(TUT.TUTORIALID.TR_QUEST_011);
		}
		// 魔霧拡散
		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(ECUTID.CLEAR_FLG_A00))
		{
			CheckTutorial(TUT.TUTORIALID.TR_QUEST_013);
		}
		#endregion

	}

	/// <summary>
	/// クエスト情報を作成更新する
	/// </summary>
	private void QuestUpdate()
	{
		// Collects the guild's SOLO quest IDs first and MULTI IDs second. GetSelectedQuest then
		// filters them against the save data, and the result decides the icons and their order.
		EQUESTIDs = new List<QUEST.EQUESTID>();
		//ソロクエストを、リストに追加
		_guild.SOLOQUEST.ForEach(sq => EQUESTIDs.Add(sq));
		//マルチクエストを、リストに追加
		_guild.MULTIQUEST.ForEach(mq => EQUESTIDs.Add(mq));
		//選択しているダンジョンリスト初期化
		_questIndex = 0;

		var result = SingletonMonoBehaviour<UtilityManager>.Ins.GetSelectedQuest(EQUESTIDs, _saveData);
		//クエストIDリストが空の場合、処理を終了。抜ける。
		if (result.Count == 0)
		{
			// With no selectable quests the board stays empty and no icon is selected. Handlers
			// that read _selectQuests[0] or _selectQuest would then have nothing to work on.
			Debug.Log("Guild Master Misss Setting No setting QuestID");
			return;
		}

		// Every icon is created from the prefab and placed at the quest's QUEST_BOARD_POS on the
		// board panel.
		foreach (var q in result)
		{
			SelectQuest Collqu = new SelectQuest();
			Collqu.Iconobj = Instantiate(_dungeonIconPrefab);
			Collqu.quest = q;
			Collqu.Iconobj.transform.SetParent(_panelDungeonIcon.transform);
			Collqu.Iconobj.transform.localPosition = q.QUEST_BOARD_POS;
			// Pressing the icon opens the character view for that quest. Focusing it, through the
			// CustomButton select listener, only updates the info panel and difficulty state.
			Collqu.Iconobj.GetComponent<Button>().RemoveAllAndAddListener(() => { CharaSelectInit(Collqu); });
			Collqu.Iconobj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => { TouchQuestInfo(Collqu); });

			DungeonIconManager_in dungeonIconManager_In = new DungeonIconManager_in();
			dungeonIconManager_In.UiIconImage = q.QUESTPAPER;
			// QuestIcon and QuestAC are optional per quest. When one is null, the
			// DungeonIconManager input keeps its own default for that field.
			if (q.QuestIcon != null)
			{
				dungeonIconManager_In.IconImage = q.QuestIcon;
			}
			if (q.QuestAC != null)
			{
				dungeonIconManager_In.animatorController = q.QuestAC;
			}
			Collqu.Iconobj.GetComponent<DungeonIconManager>().Initialize(dungeonIconManager_In);

			_selectQuests.Add(Collqu);
		}
		// Guarantees one QuestEntryData per listed quest. A quest with no stored data gets
		// TalkSkip off and its DEFAULT_DIFFICULTY, and that object is also registered with
		// QuestEntryDataManager.
		_questEntryDatas.Clear();

		foreach (var q in result)
		{
			var entryData = SingletonMonoBehaviour<QuestEntryDataManager>.Ins.GetQuestEntryData(q.ID);
			if (entryData == null)
			{
				entryData = new QuestEntryData();
				entryData.ID = q.ID;
				entryData.TalkSkip = false;
				entryData.eDEFFID = q.DEFAULT_DIFFICULTY;
				SingletonMonoBehaviour<QuestEntryDataManager>.Ins.SetQuestEntryData(entryData);
			}
			_questEntryDatas.Add(entryData);
		}

		// Links the icons for up and down navigation in list order. Selecting the first icon then
		// opens the board on that quest.
		_selectQuests.Select(GetButton).SetVerticalNavigation();
		SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
		_selectQuests[0].Iconobj.GetComponent<Button>().Select();
	}
	/// <summary>
	/// クエスト情報タッチ時処理
	/// </summary>
	/// <param name="selectQuest"></param>
	private void TouchQuestInfo(SelectQuest selectQuest)
	{
		// Runs when a quest icon gains focus. It records the quest as _selectQuest, slides the
		// info panel next to the icon, builds the description board, and works out the difficulty
		// counters.
		var quest = selectQuest.quest;

		_selectQuest = selectQuest;
		if (_dungeonInfoMovetweener != null)
		{
			_dungeonInfoMovetweener.Kill(false);
		}
		// The panel's y is moved against the icon's y. For example, with a saved y of 100 and an
		// icon at y 200, the target y is 100 - 200 - 50 = -150.
		Vector3 move = new Vector3(_dungeonInfoPosBK.x, _dungeonInfoPosBK.y - selectQuest.Iconobj.transform.localPosition.y - 50f);
		// The pointer is moved onto the icon only after the 0.1 s move finishes.
		_dungeonInfoMovetweener = _dungeonInfo.transform.DOLocalMove(move, 0.1f).SetEase(Ease.OutQuad).OnComplete(() => { SingletonMonoBehaviour<UtilityManager>.Ins.SetPointer(selectQuest.Iconobj); });
		_dungeonInfoMovetweener.Play();




		DBOARD.DescriptionBoardViewData d = new DBOARD.DescriptionBoardViewData();
		// クエスト名
		d.Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, quest.ID.ToString());
		// クエスト情報
		d.Effect = GetDungeonInfo(quest);
		d.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
		d.Type = COMDATA.EBOARD.QUEST;

		Vector3 descriptionBoardPos = _systemVariableMaster.ScreenCharaSelect.DescriptionBoardPos;
		// Both counters are reset to 0. They stay 0, meaning the default difficulty, when
		// difficulty selection is not yet unlocked.
		_questDifficultyCurrent = 0;
		_questDifficultyTotal = 0;
		var entryData = _questEntryDatas.Find(qe => qe.ID == quest.ID);

		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenCharaSelect.DifficultyReleasID))
		{
			// Counts the unlocked entries of eDEFFIDs in order and records where the saved choice
			// sits, counting from 1. For example, with [A, B, C] where A and C are unlocked and C
			// is saved, the result is total 2 and current 2, and C's description is added.
			foreach (var dEFFID in quest.eDEFFIDs)
			{
				var diff = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys.Find(df => df.ID == dEFFID);
				if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(diff.CLEAR_CUTs))
				{
					if (dEFFID == entryData.eDEFFID)
					{
						_questDifficultyCurrent = _questDifficultyTotal + 1;
						d.Effect += System.Environment.NewLine + System.Environment.NewLine + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, entryData.eDEFFID.ToString());
					}
					_questDifficultyTotal++;
				}
			}
			// If no difficulty is unlocked, the saved choice falls back to the default and both
			// arrows are disabled.
			if (_questDifficultyTotal == 0)
			{
				//表示できる難易度が無い場合
				entryData.eDEFFID = quest.DEFAULT_DIFFICULTY;
				GetCanvasGroup(_buttonDifficultyRight.gameObject).interactable = false;
				GetCanvasGroup(_buttonDifficultyLeft.gameObject).interactable = false;
			}
			else
			{
				// If the saved difficulty is not among the unlocked ones, current stays 0 and the
				// saved choice falls back to the default.
				if (_questDifficultyCurrent == 0)
				{
					entryData.eDEFFID = quest.DEFAULT_DIFFICULTY;
				}
				//1つ以上表示可能な難易度がある場合
				GetCanvasGroup(_buttonDifficultyRight.gameObject).interactable = true;
				GetCanvasGroup(_buttonDifficultyLeft.gameObject).interactable = true;
				d.DifficultyCurrent = _questDifficultyCurrent;
				d.DifficultyTotal = _questDifficultyTotal;

				// The arrows capture this quest, so they act on the quest that was focused when
				// the callbacks were bound.
				_buttonDifficultyRight.SetCallback(() => { SetDifficulty(true, quest); });
				_buttonDifficultyLeft.SetCallback(() => { SetDifficulty(false, quest); });
			}
		}

		switch (quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MULTI:
				break;
			case QUEST.EQUESTTYPE.MUGEN:
				// MUGEN quests also show the maximum level: the FloorCount recorded for this quest
				// at the selected difficulty.
				string buff = "\n\n";
				buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAXIMUM_LEVEL.ToString());
				buff += GetDungeonLevel(quest, entryData.eDEFFID).ToString();
				d.Effect += buff;
				break;
		}
		SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(d, gameObject,descriptionBoardPos);
		SetShortCutQuestSelect(quest);
		//Skipボタン
		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenCharaSelect.TalkSkipReleasID))
		{
			// The skip toggle is bound only once the talk-skip release cut has been cleared.
			_buttonCutScreenTalkSkip.SetCallback(() => { TouchTalkSkipButton(quest); });
		}
	}

	/// <summary>
	/// Returns the FloorCount of the first clear record that matches both quest and difficulty, or
	/// 0 when there is none.
	/// </summary>
	private int GetDungeonLevel(QUEST.Quest quest, DIFF.EDEFFID eDEFFID)
	{
		int level = 0;
		var clearInfoData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().archiverecord.clearInfoDatas.Find(ci =>
		ci.eQUESTID == quest.ID && ci.eDEFFID == eDEFFID);
		if (clearInfoData != null)
		{
			level = clearInfoData.FloorCount;
		}
		return level;
	}

	/// <summary>
	/// Arrow handler. Flg true steps to the next unlocked difficulty and false steps to the
	/// previous one. Position 0 is the default difficulty and positions 1..total pick unlocked
	/// entries through GetUnlockedDifficulty.
	/// </summary>
	private void SetDifficulty(bool Flg, QUEST.Quest quest)
	{
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
		var entryData = _questEntryDatas.Find(qe => qe.ID == quest.ID);
		// With nothing unlocked, the saved choice is set to the default and the board is left
		// unchanged.
		if (_questDifficultyTotal == 0)
		{
			entryData.eDEFFID = quest.DEFAULT_DIFFICULTY;
			//選択可能な難易度がない
			return;
		}
		// Stepping right stops at the total but still redraws. For example, with total 3 and
		// current 3 it stays at 3. Stepping left from 1 reaches 0, the default.
		if (Flg)
		{
			if (_questDifficultyCurrent < _questDifficultyTotal)
			{
				_questDifficultyCurrent++;
			}
		}
		else if (0 < _questDifficultyCurrent)
		{
			_questDifficultyCurrent--;
		}
		else
		{
			// Stepping left at position 0 changes nothing and skips the redraw.
			return;
		}
		string buff = GetDungeonInfo(quest);
		if (_questDifficultyCurrent == 0)
		{
			entryData.eDEFFID = quest.DEFAULT_DIFFICULTY;
		}
		else
		{
			// Position 0 means the quest's default difficulty. Position n maps to the n-th
			// unlocked entry of eDEFFIDs.
			entryData.eDEFFID = GetUnlockedDifficulty(quest, _questDifficultyCurrent);
		}
		// The difficulty description is added only when the string table has a non-empty entry for
		// it.
		if (SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, entryData.eDEFFID.ToString()) != "")
		{
			buff += System.Environment.NewLine + System.Environment.NewLine + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, entryData.eDEFFID.ToString());
		}
		SingletonMonoBehaviour<UtilityManager>.Ins.UpdateDescriptionBoardDifficulty(_questDifficultyTotal, _questDifficultyCurrent, buff);
	}

	/// <summary>
	/// Returns the eDEFFIDs entry whose unlocked count reaches position. For example, with [A, B,
	/// C] where only B and C are unlocked, position 2 returns C.
	/// </summary>
	private DIFF.EDEFFID GetUnlockedDifficulty(QUEST.Quest quest, int position)
	{
		int count = 0;
		foreach (var dEFFID in quest.eDEFFIDs)
		{
			var diff = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys.Find(df => df.ID == dEFFID);
			if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(diff.CLEAR_CUTs))
			{
				count++;
				if (count == position)
				{
					return dEFFID;
				}
			}
		}
		// Returned when position is 0 or larger than the unlocked count.
		return quest.DEFAULT_DIFFICULTY;
	}

	/// <summary>
	/// Returns the difficulty stored in the first saved entry for this quest, or DEFAULT_DIFFICULTY
	/// when the save has none.
	/// </summary>
	private DIFF.EDEFFID LoadPreDungeonDataDifficulty(QUEST.Quest quest)
	{
		DIFF.EDEFFID _currentDifficulty = quest.DEFAULT_DIFFICULTY;

		EntryDungeonData entryDungeon = _saveData.EntryDungeonDatas.Find(ed => ed.qUESTID == quest.ID);
		if (entryDungeon != null)
		{
			_currentDifficulty = entryDungeon.eDEFFID;
		}

		return _currentDifficulty;
	}

	/// <summary>
	/// キャラ表示
	/// </summary>
	/// <param name="selectQuest"></param>
	private void CharaSelectInit(SelectQuest selectQuest)
	{
		// Opens the character view for the pressed quest. It resets the party and amulet slots,
		// borrows the cut-screen characters as panels, and restores the last party used for this
		// quest.
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
		SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
		_characterSelect.SetActive(true);
		_dungeonInfo.SetActive(false);
		SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);

		QUEST.Quest quest = selectQuest.quest;
		// Difficulty arrows are disabled while characters are being chosen. TouchQuestSelectBack
		// turns them back on.
		GetCanvasGroup(_buttonDifficultyRight.gameObject).interactable = false;
		GetCanvasGroup(_buttonDifficultyLeft.gameObject).interactable = false;
		CutScreenCanvasContolor(true);

		GetCanvasGroup(gameObject).blocksRaycasts = false;
		// This switch reads _selectQuest, which TouchQuestInfo set when the icon gained focus.
		// _selectQuest is then reassigned from the argument just below.
		switch (_selectQuest.quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
				SetCharaSoloText();
				_entryMaxNum = 1;
				break;
			case QUEST.EQUESTTYPE.MULTI:
				SetCharaMultiText();
				_entryMaxNum = quest.MUlTI_ENTRY_NUM;
				break;
			case QUEST.EQUESTTYPE.MUGEN:
				SetCharaSoloText();
				_entryMaxNum = 1;
				break;
		}
		// Clearing the count and the lists together keeps _entryNum equal to the party size.
		_entryNum = 0;
		_selectQuest = selectQuest;
		AmuletSlots.Clear();
		_selectedCharaDatas.Clear();

		//クエストに応じたCutScreenのキャラを表示
		CreateChara(_saveData.PlayableCharacters);
		// Must come after CreateChara, because it selects _charaPanel[0]. Selecting that panel
		// runs TouchChara, which for SOLO and MUGEN already puts that character in the party.
		FocusChara();
		// Panels are sorted by on-screen x so left and right navigation matches the layout rather
		// than the save order.
		_charaPanel.Sort((a, b) => a.Object.transform.localPosition.x.CompareTo(b.Object.transform.localPosition.x));
		_charaPanel.Select(GetCharaPanelButton).SetHorizontalNavigation();
		//アミュレットスロットの作成
		CreateAmuletSlot();
		// Runs after CreateAmuletSlot has refilled AmuletSlots, which was cleared above.
		AmuletSlots.Select(GetButton).SetHorizontalNavigation();

		_buttonBack_C.SetCallback(() => { TouchQuestSelectBack(); });
		_buttonCharaDetail_C.button.onClick.RemoveAllListeners();
		SetShortCutCharaSelect();
		// Only MULTI quests can start from the character view, so only they get the start and
		// cancel callbacks and a hold-progress subscription here.
		if (_selectQuest.quest.eQUESTTYPE == QUEST.EQUESTTYPE.MULTI)
		{
			_buttonDungeonStart_C.SetCallback(() => { DungeonEntry(); });
			_buttonCharaSelectCancel_C.SetCallback(() => { CharaSelectCansel(); });
			_buttonDungeonStartsubscription = _buttonDungeonStart_C.elapsed.Subscribe(x =>
				{
					var pr = (float)x / _buttonDungeonStart_C.holdTime;
					GetShortCutIconManager(_DungeonStart_Shortcut).ProgressImage.GetComponent<Image>().fillAmount = pr;
					if (pr == 1)
					{
						//イメージを消す
						GetShortCutIconManager(_DungeonStart_Shortcut).ProgressImage.GetComponent<Image>().DOFade(0f, 0.2f).SetEase(Ease.OutCirc);
					}
				});
		}
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();

		// For MULTI this shows "label 0/max". For other quest types it clears the start text.
		TextDungeonEntry();
		// The most recent saved entry for this quest is replayed, so the previous party and books
		// come back without further input.
		EntryDungeonData lastentry = _saveData.EntryDungeonDatas.LastOrDefault(ed => ed.qUESTID == quest.ID);
		if (lastentry != null)
		{
            LoadPreDungeonData(lastentry);
		}
	}

	void TouchTalkSkipButton(QUEST.Quest quest)
	{
		var entryData = _questEntryDatas.Find(qe => qe.ID == quest.ID);
		// TalkSkip lives in this quest's entry data. DungeonEntry passes it to the dungeon as
		// talkSkipFlg.
		entryData.TalkSkip = !entryData.TalkSkip;
		SetShortCutQuestSelect(quest);
	}

	/// <summary>
	/// Registers the skip toggle as a bottom-left shortcut whose label shows the current ON or OFF
	/// state.
	/// </summary>
	void LoadTalkSkipButton(QUEST.Quest quest)
	{
		var entryData = _questEntryDatas.Find(qe => qe.ID == quest.ID);
		Debug.Log("Skipボタン設定" + entryData.TalkSkip.ToString());
		string textkey = "";
		if (entryData.TalkSkip)
		{
			textkey = COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DUNGEON_TALK_SELECT_ON.ToString();
		}
		else
		{
			textkey = COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DUNGEON_TALK_SELECT_OFF.ToString();
		}
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
			_buttonCutScreenTalkSkip.gameObject, ESHORTCUTLAYOUT.BOTTOM_L,
			SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, textkey),
			false, false, "", false, false, false, 1f,
			() => { TouchTalkSkipButton(quest); }, false);
	}

	private ShortCutIconManager GetShortCutIconManager(GameObject obj)
	{
		return obj?.GetComponent<ShortCutIconManager>();
	}
	private CanvasGroup GetCanvasGroup(GameObject obj)
	{
		return obj?.GetComponent<CanvasGroup>();
	}



	/// <summary>
	/// ダンジョンロード処理
	/// </summary>
	private void LoadPreDungeonData(EntryDungeonData entryDungeonData)
	{
		// Replays a saved entry. SOLO and MUGEN only move focus to the recorded character. MULTI
		// rebuilds the party by running each saved book through ReturnBookShelf.
		if (entryDungeonData == null) return;

		// An entry with no saved books leaves the default focus from FocusChara in place.
		if (entryDungeonData.bookSelectDatas.Count == 0)
		{
			//前回参加したメンバーが存在しないので抜ける
			return;
		}
		int buffNum = 0;
		foreach (BookSelectData bookSelectData in entryDungeonData.bookSelectDatas)
		{
			buffNum++;
			CHAR.ECHARAID parentID = bookSelectData.eCHARAID;
			switch (_selectQuest.quest.eQUESTTYPE)
			{
				case QUEST.EQUESTTYPE.SOLO:
				case QUEST.EQUESTTYPE.MUGEN:
					// Falls back to the first panel when the recorded character has no panel. This
					// selection repeats once for each saved book.
					var targetCharaPanel = _charaPanel.Find(cp => cp.ECHARAID == entryDungeonData.eCHARAID);
					if (targetCharaPanel != null)
					{
						SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
						targetCharaPanel.Object.GetComponent<Button>().Select();
					}
					else
					{
						_charaPanel[0].Object.GetComponent<Button>().Select();
					}
					break;
				// Each saved book names its owner and a lacryma UID. A book is replayed only if
				// its owner still holds a lacryma with that UID.
				case QUEST.EQUESTTYPE.MULTI:
					SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.OK);
					CHAR.CharaData charaData = _saveData.PlayableCharacters.Find(ml => ml.PlayerData.eCHARAID == parentID);
					MemoryLacryma memory = charaData.PlayerData.memoryLacrymas.Find(ml => ml.UID == bookSelectData.BookUID);
					if (memory != null)
					{
						_selectCharaData = charaData;
						_selectCharaIndex = _saveData.PlayableCharacters.FindIndex(ml => ml.PlayerData.eCHARAID == parentID);
						// ReturnBookShelf relies on _selectCharaData and _selectCharaIndex, so
						// they are set first. It loads the lacryma slot and adds the character to
						// the party through SelectCharacter.
						ReturnBookShelf(memory.slotNo);
						var targetCharaPanel1 = _charaPanel.Find(cp => cp.ECHARAID == _selectCharaData.PlayerData.eCHARAID);
						if (targetCharaPanel1 != null)
						{
							targetCharaPanel1.Object.GetComponent<Button>().Select();
						}
					}
					break;
			}
		}
	}

	#endregion

	// クエストボード =============================================================

	//クエストボードのタッチ処理
	private void TouchQuest()
	{
		// Submit shortcut on the board. It opens the character view for whichever quest is
		// currently focused.
		Debug.Log("==>Call TouchQuest");
		// クエスト選択直後のキャラインフォの表示
		CharaSelectInit(_selectQuest);
	}

	// ショートカットセッティング ===========================================================
	/// <summary>
	/// クエストボードのショートカットセッティング
	/// </summary>
	/// <param name="quest"></param>
	public void SetShortCutQuestSelect(QUEST.Quest quest)
	{
		// Rebuilds the board shortcuts from scratch: back, decide, and, when at least one
		// difficulty of this quest is unlocked, a difficulty shortcut that cycles through the
		// choices.
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
			_buttonBack, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
			false, false, "", false, false, false, 1f, () => { TouchBack(); });
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
			_buttonSubmit, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECISION.ToString()),
			false, false, "", false, false, false, 1f, () => { TouchQuest(); });

		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenCharaSelect.DifficultyReleasID))
		{
			// result turns true as soon as any entry of eDEFFIDs has its clear cuts cleared.
			bool result = false;
			foreach (var dEFFID in quest.eDEFFIDs)
			{
				var diff = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys.Find(df => df.ID == dEFFID);
				if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(diff.CLEAR_CUTs))
				{
					result = true;
				}
			}
			if (result)
			{
				SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
					_dummyButtonLeftStick, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICUTY_SELECT.ToString()),
				false, false, "", false, false, false, 1f, () => { SerialChaangeDifficulty(); });
			}
		}
	}
	/// <summary>
	/// キャラクター選択のショートカットセッティング
	/// </summary>
	public void SetShortCutCharaSelect()
	{
		// Rebuilds the character-view shortcuts and disables the talk-skip button, which belongs
		// to the board.
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();

		GetButton(_buttonCutScreenTalkSkip.gameObject).enabled = false;
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
			_buttonBack, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
			false, false, "", false, false, false, 1f, () => { TouchQuestSelectBack(); });
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
			_buttonSubmit, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECISION.ToString()),
			false, false, "", false, false, false, 1f, () => { TouchCharaSelect(); });
		if (_selectQuest.quest.eQUESTTYPE == QUEST.EQUESTTYPE.MULTI)
		{
			// The book-off shortcut appears only when the focused character is already in the
			// party. This needs _selectCharaData to be set.
			if (_selectedCharaDatas.FindIndex(ch => ch.PlayerData.eCHARAID == _selectCharaData.PlayerData.eCHARAID) != -1)
			{
				SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
				_buttonCharaSelectCancel, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BOOK_OFF.ToString()),
				false, false, "", false, false, false, 1f, () => { CharaSelectCansel(); });
			}
			// The start shortcut object is kept so the hold-progress lambdas can reach its
			// progress image. The hold controller is then initialised with that object.
			_DungeonStart_Shortcut = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
				_buttonDungeonStart, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_DUNGEONENTRYSOLO.ToString()),
				false, false, "", true, false, true, 1f, null, false, true);
			_buttonDungeonStart.GetComponent<CALBETEC.UI.ButtonIndicatorHoldController>().Init(_DungeonStart_Shortcut);
		}
	}

	/// <summary>
	/// アミュレット選択のショートカットセッティング
	/// </summary>
	public void SetShortCutAmulet()
	{
		// Amulet-window shortcuts: back to characters, decide on the focused slot, open the deck
		// preview, and hold-to-start.
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
			_buttonBack, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
			false, false, "", false, false, false, 1f, () => { ShowCharaInfo(); });
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
			_buttonSubmit, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECISION.ToString()),
			false, false, "", false, false, false, 1f, () => { TouchAmulet(); });
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
			_buttonCharaDetail_C.gameObject, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECK_DETEAIL.ToString()),
			false, false, "", false, false, false, 1f, () => { OpenDeck(); });
		_DungeonStart_Shortcut = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
			_buttonDungeonStart, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_DUNGEONENTRYSOLO.ToString()),
			false, false, "", true, false, true, 1f, null, false, true);
		_buttonDungeonStart.GetComponent<CALBETEC.UI.ButtonIndicatorHoldController>().Init(_DungeonStart_Shortcut);

		//ダンジョン開始ショートカットのチュートリアル
		if (SingletonMonoBehaviour<GameManager>.Ins.EntrySpot)
		{
			// Shows the start-dungeon spotlight while EntrySpot is set. CheckTutorial sets it for
			// TR_QUEST_003 and DungeonEntry clears it.
			SingletonMonoBehaviour<UtilityManager>.Ins.ShowSpot(_dungeonEntrySpot, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TIPS_START_DUNGEON), _DungeonStart_Shortcut);
		}
	}
	/// <summary>
	/// サブスクリーン展開時の初期化処理
	/// </summary>
	/// <param name="flg">true:展開 false:格納</param>
	/// <param name="eSCREEN"></param>
	public void SubScreenInitialize(bool flg, COMDATA.ESCREEN eSCREEN = COMDATA.ESCREEN.CHARASELECT, bool tutorialflg = false)
	{
		// flg true prepares for a sub-screen: shortcuts are removed, this canvas stops taking
		// input, and the current selection is remembered. flg false restores input and shortcuts
		// for the view named by eSCREEN.
		if (flg)
		{
			SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
			SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
			// ポインターを外す
			SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
			GetComponent<CanvasGroup>().interactable = false;
			// Read from the EventSystem before the sub-screen takes focus, so the return path can
			// select the same object again.
			_prevSelectedObj = EventSystem.current.currentSelectedGameObject;
			_textButtonDungeonStart.GetComponent<TextMeshProUGUI>().text = "";
			SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
		}
		else
		{
			SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
			GetComponent<CanvasGroup>().interactable = true;
			switch (eSCREEN)
			{
				case COMDATA.ESCREEN.CHARA_AMULET:
					SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
					SetShortCutAmulet();
					_buttonCharaDetail_C.SetCallback(() => { OpenDeck(); });
					// tutorialflg true comes from tutorial and dialog closes. FocusAmulet waits
					// one frame and then selects the current slot, instead of the remembered
					// object.
					if (tutorialflg)
					{
						StartCoroutine(FocusAmulet());
					}
					else if (_prevSelectedObj != null)
					{
						SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);

						_prevSelectedObj.GetComponent<Button>().Select();

					}
					SetAmuletText();

					break;
				// Default return path. It needs _selectedChara to be set and always writes the
				// solo prompt text.
				case COMDATA.ESCREEN.CHARASELECT:
					_buttonCharaDetail_C.button.onClick.RemoveAllListeners();
					SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
					SetShortCutCharaSelect();
					SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
					_selectedChara.Select();
					SetCharaSoloText();
					break;
				// Return path from the book shelf and MULTI dialogs. It restores the remembered
				// selection, reopens cut-screen input and writes the multi texts.
				case COMDATA.ESCREEN.CHARA_MULTI:
					SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
					SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
					SetShortCutCharaSelect();
					if (_prevSelectedObj != null)
					{
						SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);

						_prevSelectedObj.GetComponent<Button>().Select();
					}
					CutScreenCanvasContolor(true);
					SetCharaMultiText();
					break;
			}
		}
	}
	/// <summary>
	/// Deck preview for the focused character. Nothing happens if no character has been focused
	/// yet.
	/// </summary>
	private void OpenDeck()
	{
		// キャラがいるかのチェック
		if (_selectCharaData == null) return;
		int index = 0;
		CharaSelectManager_recv charaSelectManager_Recv = null;
		// In the character view, SOLO and MUGEN open the rest screen on the real character data
		// and MULTI opens the book shelf. In the amulet view a preview built by PreCharaData is
		// shown, and the return goes back to the amulet window.
		switch (CURRENTPANEL)
		{
			case ESELECTPANEL.CHARA:
				SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
				SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
				SubScreenInitialize(true, COMDATA.ESCREEN.CHARASELECT);
				var selected = EventSystem.current.currentSelectedGameObject;
				index = _saveData.PlayableCharacters.FindIndex(pc => pc.PlayerData.eCHARAID == _selectCharaData.PlayerData.eCHARAID);
				switch (_selectQuest.quest.eQUESTTYPE)
				{
					case QUEST.EQUESTTYPE.SOLO:
					case QUEST.EQUESTTYPE.MUGEN:
						charaSelectManager_Recv = new CharaSelectManager_recv();
						charaSelectManager_Recv.CharaData = _selectCharaData;
						OpenRest(_selectCharaData, index, () => { SubScreenInitialize(false); });
						break;
					case QUEST.EQUESTTYPE.MULTI:
						// The book shelf is handed the character's cut-screen object, the same
						// object that serves as its panel.
						var bookObj = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().GetObj(_selectCharaData.PlayerData.eCHARAID);
						OpenBookShelf(_selectCharaData, index, bookObj);
						break;
				}
				break;
			case ESELECTPANEL.AMULET:
				SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
				SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
				SubScreenInitialize(true, COMDATA.ESCREEN.CHARASELECT);
				var prevselect = EventSystem.current.currentSelectedGameObject;
				index = _saveData.PlayableCharacters.FindIndex(pc => pc.PlayerData.eCHARAID == _selectCharaData.PlayerData.eCHARAID);
				charaSelectManager_Recv = new CharaSelectManager_recv();
				// The preview is a fresh CharaData with the current amulet slots applied. The
				// saved character is not changed by this path.
				charaSelectManager_Recv.CharaData = PreCharaData(_selectCharaData);
				OpenRest(charaSelectManager_Recv.CharaData, index, () => { SubScreenInitialize(false, COMDATA.ESCREEN.CHARA_AMULET); });
				break;
		}
	}

	/// <summary>
	/// Builds a throwaway character from the master data, resets its current lacryma, and applies
	/// the slotted amulets. If a slotted amulet has a DEFAULT_ABILITY, that ability is swapped into
	/// the matrix entry with MATRIX_ID 13.
	/// </summary>
	CHAR.CharaData PreCharaData(CHAR.CharaData charaData)
	{
		bool slotcheck = false;
		CHAR.CharaData chara = new CHAR.CharaData();
		var Pocharacter = _charaMaster.Charas.Find(ch => ch.ID == charaData.PlayerData.eCHARAID);
		CHAR.PlayerData playerdatabuff = new CHAR.PlayerData();
		playerdatabuff.PlayerDataInit(Pocharacter);
		chara.InitPlayerStatus(playerdatabuff, COMDATA.EPOS.DF_CENTER);
		
		// Gives the temporary character the same starting lacryma that CreateChara gives the real
		// ones, so the preview starts from the same base.
		InitCurrentLacrima(chara);

		// chara is passed by ref, so AmuletEffectPre can modify it or replace it with another
		// object.
		SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.AmuletEffectPre(AmuletSlots, ref chara);
		AmuletSlots.ForEach(a =>
		{
			if (a.eAMULETID != AMULET.EAMULETID.AM_NONE)
			{
				slotcheck = true;
			}
		});
		// Abilities whose enum name has "MA" at characters 3 and 4 are kept aside, because
		// AbilityIds is cleared below and these are added back afterwards.
		List<ABILITY.EABILITID> Unknownabilitie = new List<ABILITY.EABILITID>();
		foreach(var ability in chara.PlayerData.currentLacryma.AbilityIds)
		{
			if(ability.ToString().Substring(3, 2) == "MA")
			{
				Unknownabilitie.Add(ability);
			}
		}

		// Only the first slotted amulet with a DEFAULT_ABILITY is applied, because of the break at
		// the end of the block.
		if (slotcheck)
		{
			ABILITY.EABILITID targetabilityval = ABILITY.EABILITID.AB_NONE;
			foreach (var am in AmuletSlots)
			{
				if (am.eAMULETID != AMULET.EAMULETID.AM_NONE)
				{
					var amValue = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(a => a.ID == am.eAMULETID);
					if (amValue.DEFAULT_ABILITY != ABILITY.EABILITID.AB_NONE)
					{
						// The lacryma's abilities are replaced by the amulet's default ability.
						chara.PlayerData.currentLacryma.AbilityIds.Clear();
						SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().SetAbility(chara.PlayerData.currentLacryma, amValue.DEFAULT_ABILITY);
						targetabilityval = amValue.DEFAULT_ABILITY;
						//置き換えるマトリックスを探す
						int findindex = 0;
						ABILITY.EABILITID swapAbilityid = ABILITY.EABILITID.AB_NONE;
						// Finds the matrix entry with MATRIX_ID 13 and remembers its current
						// ability, so that ability can be handed to whichever entry already held
						// the new one.
						for (int i = 0; i < chara.PlayerData.currentLacryma.AbilityMatrices.Count; i++)
						{
							if (chara.PlayerData.currentLacryma.AbilityMatrices[i].MATRIX_ID == 13)
							{
								swapAbilityid = chara.PlayerData.currentLacryma.AbilityMatrices[i].ID;
								findindex = i;
								break;
							}
						}
						// The found entry is removed here and added again below with the new
						// ability.
						chara.PlayerData.currentLacryma.AbilityMatrices.RemoveAt(findindex);
						// チェックの取りやめ
						for (int i = 0; i < chara.PlayerData.currentLacryma.AbilityMatrices.Count; i++)
						{
							// Swap step. For example, with matrices {13: X, 20: D} and an amulet
							// default ability of D, entry 20 becomes X and a new 13: D is added,
							// so no ability appears twice.
							if (chara.PlayerData.currentLacryma.AbilityMatrices[i].ID == targetabilityval)
							{
								Debug.Log("--初期アビリティ置き換え発生！:" + chara.PlayerData.currentLacryma.AbilityMatrices[i].ID.ToString() + "/matrixindex = " + chara.PlayerData.currentLacryma.AbilityMatrices[i].MATRIX_ID.ToString());
								chara.PlayerData.currentLacryma.AbilityMatrices[i].ID = swapAbilityid;
								break;
							}
						}
						var abilitymatrix = new ABILITY.AbilityMatrix();
						abilitymatrix.ID = targetabilityval;
						abilitymatrix.MATRIX_ID = 13;
						chara.PlayerData.currentLacryma.AbilityMatrices.Add(abilitymatrix);
						// The list is sorted again by MATRIX_ID because the new entry was appended
						// at the end.
						chara.PlayerData.currentLacryma.AbilityMatrices.Sort((a, b) => a.MATRIX_ID - b.MATRIX_ID);
						foreach (var ability in Unknownabilitie)
						{
							chara.PlayerData.currentLacryma.AbilityIds.Add(ability);
						}
						break;
					}
				}
			}
		}
		return chara;
	}

	private UnityEngine.UI.Button GetCharaPanelButton(CharaPanel obj)
	{
		return obj.Object.GetComponent<Button>();
	}
	private UnityEngine.UI.Button GetButton(GameObject obj)
	{
		return obj?.GetComponent<Button>();
	}
	/// <summary>
	/// Returns the icon's Button, or null when no quest is given.
	/// </summary>
	private UnityEngine.UI.Button GetButton(SelectQuest obj)
	{
		if (obj == null) return null;
		return obj.Iconobj.GetComponent<Button>();
	}
	private UnityEngine.UI.Button GetButton(AmuletData slot)
	{
		if (slot == null) return null;
		return slot.AmuletObject.GetComponent<Button>();
	}

	/// <summary>
	/// After 0.1 s, chooses the first playable character for SOLO and MUGEN quests. MULTI quests
	/// are left unchanged.
	/// </summary>
	private IEnumerator Cocharaselect()
	{
		yield return new WaitForSeconds(0.1f);
		CharaSelectManager_recv charaSelectManager = new CharaSelectManager_recv();
		var charaLocalData = _saveData.PlayableCharacters; ;
		switch (_selectQuest.quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MUGEN:
				charaSelectManager.CharaData = charaLocalData[0];
				charaSelectManager.index = 0;
				SelectCharacter(charaSelectManager);
				break;
		}
	}
	/// <summary>
	/// Links a character ID to its cut-screen object, which acts as that character's panel button.
	/// </summary>
	private class CharaPanel
	{
		public CHAR.ECHARAID ECHARAID;
		public GameObject Object;
	}

	/// <summary>
	/// フォーカスキャラ設定
	/// </summary>
	public void FocusChara()
	{
		// Requires at least one panel. It also marks the character view as the one OpenDeck
		// serves.
		CURRENTPANEL = ESELECTPANEL.CHARA;
		_charaPanel[0].Object.GetComponent<Button>().Select();
	}
	/// <summary>
	/// フォーカスアミュレット設定
	/// </summary>
	/// 
	public IEnumerator FocusAmulet()
	{
		// Waits one frame before choosing the slot, so the amulet window activated by the caller
		// can take the selection.
		yield return null;
		CURRENTPANEL = ESELECTPANEL.AMULET;
		AmuletSlots[_selectAmuletSlot].AmuletObject.GetComponent<Button>().Select();
	}
	/// <summary>
	/// Writes the character-view texts for MULTI quests. Unlike the solo version, it also sets the
	/// amulet title.
	/// </summary>
	private void SetCharaMultiText()
	{
		_textCharaSelect.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CHARASELECT_PROMPT);
		_textTitleLabel.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CHARASELECT_TITLE);
		_textTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_CHARA_SELECTTITLE);
		_textAmuletTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_AMULET);
		TextDungeonEntry();
	}
	private void SetCharaSoloText()
	{
		_textCharaSelect.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CHARASELECT_PROMPT);
		_textTitleLabel.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CHARASELECT_TITLE);
		_textTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_CHARA_SELECTTITLE);
		TextDungeonEntry();
	}
	private void SetAmuletText()
	{
		_textAmuletTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULETSELECT_PROMPT);
		_textTitleLabel.text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULETSELECT_TITLE);
		TextDungeonEntry();
	}
	/// <summary>
	/// Sets the start button label. For MULTI it shows the entry count, for example "label 2/3"
	/// with two of three members chosen. For other quest types it is blank.
	/// </summary>
	private void TextDungeonEntry()
	{
		_textButtonDungeonStart.GetComponent<TextMeshProUGUI>().text = "";
		if (_selectQuest.quest.eQUESTTYPE == QUEST.EQUESTTYPE.MULTI)
		{
			_textButtonDungeonStart.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_NUMBER_OF_ENTRIES)
				+ " " + _entryNum.ToString() + "/" + _entryMaxNum.ToString();
		}
	}

	/// <summary>
	/// 前後のクエストへ切り替える
	/// </summary>
	/// <param name="Flg">true:次 false:前</param>
	private void NextQuest(bool Flg)
	{
		// Moves to the next quest (Flg true) or the previous one (false). For example, with three
		// quests and index 2, stepping forward gives 3, which is out of range: it is logged and
		// nothing changes.
		int tempindex = _questIndex;
		if (Flg)
		{
			tempindex++;
		}
		else
		{
			tempindex--;
		}
		if (tempindex < 0 || _selectQuests.Count <= tempindex)
		{
			Debug.Log("Index Over tempindex: " + tempindex.ToString());
			return;
		}
		QUEST.Quest quest = _selectQuests[tempindex].quest;
		if (quest == null)
		{
			Debug.Log("Index none");
			return;
		}
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.SELECT, true);
		QuestInfoUpdate(quest);
		// The index is updated only after the info panel has been redrawn for the new quest.
		_questIndex = tempindex;
	}

	/// <summary>
	/// ダンジョン情報文字列生成
	/// </summary>
	/// <param name="quest"></param>
	/// <returns></returns>
	private string GetDungeonInfo(QUEST.Quest quest)
	{
		// Builds the quest description followed by the party size: 1 for SOLO and MUGEN, and
		// MUlTI_ENTRY_NUM for MULTI.
		string buff = "";
		//クエスト名
		buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, quest.ID.ToString()) + "\n\n";

		switch (quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MUGEN:
				buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_NUMBER_OF_ENTRIES) + ":"
					+ 1.ToString();
				break;
			case QUEST.EQUESTTYPE.MULTI:
				buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_NUMBER_OF_ENTRIES) + ":"
					+ quest.MUlTI_ENTRY_NUM.ToString();
				break;
		}

		return buff;
	}

	/// <summary>
	/// Lists the difficulty fields whose values differ from the default difficulty. For example, if
	/// only HP and ATK differ, the result is "\n&lt;adjust&gt;:&lt;hp&gt;/&lt;atk&gt;". It returns
	/// an empty string when none differ.
	/// </summary>
	private string GetDungeonDifficultyText(DIFF.EDEFFID DefultID, DIFF.EDEFFID CurrentID)
	{
		string buff = "";
		string result = "";
		DIFF.Difficulty defaultDifficulty = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys.Find(df => df.ID == DefultID);
		DIFF.Difficulty selectDifficulty = SingletonMonoBehaviour<GameManager>.Ins.difficultyMaster.Difficultys.Find(df => df.ID == CurrentID);

		result = "\n";
		result += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_ADJUST.ToString());
		result += ":";
		// result keeps the bare header, so the check below can tell whether any field name was
		// added.
		buff = result;
		if (defaultDifficulty.EnemyHP != selectDifficulty.EnemyHP)
		{
			buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_ENEMY_HP.ToString()) + "/";
		}
		if (defaultDifficulty.EnemyATK != selectDifficulty.EnemyATK)
		{
			buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_ENEMY_ATK.ToString()) + "/";
		}
		if (defaultDifficulty.EnemyDEF != selectDifficulty.EnemyDEF)
		{
			buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_ENEMY_DEF.ToString()) + "/";
		}
		if (defaultDifficulty.ItemBag != selectDifficulty.ItemBag)
		{
			buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_ITEM_BAG.ToString()) + "/";
		}
		if (defaultDifficulty.Lantern != selectDifficulty.Lantern)
		{
			buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DESCRIPTION_LANTAN.ToString()) + "/";
		}
		if (defaultDifficulty.Rest != selectDifficulty.Rest)
		{
			buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_REST.ToString()) + "/";
		}
		if (!AreSingularListsEqual(defaultDifficulty.Singular, selectDifficulty.Singular))
		{
			buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_SINGULAR.ToString()) + "/";
		}
		if (defaultDifficulty.ResuluBonus != selectDifficulty.ResuluBonus)
		{
			buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_RESULUBONUS.ToString()) + "/";
		}
		// Removes the trailing separator that follows the last field name.
		if (buff.EndsWith("/"))
		{
			buff = buff.Substring(0, buff.Length - 1);
		}
		if (buff == result)
		{
			return "";
		}
		return buff;
	}

	/// <summary>
	/// Compares the lists in order, element by element. The same singulars in a different order
	/// count as different.
	/// </summary>
	private bool AreSingularListsEqual(List<DIFF.Singular> list1, List<DIFF.Singular> list2)
	{
		if (list1.Count != list2.Count)
			return false;

		for (int i = 0; i < list1.Count; i++)
		{
			if (!AreSingularsEqual(list1[i], list2[i]))
				return false;
		}

		return true;
	}
	private bool AreSingularsEqual(DIFF.Singular singular1, DIFF.Singular singular2)
	{
		if (singular1.eSINGULAR != singular2.eSINGULAR)
			return false;

		if (singular1.Prob != singular2.Prob)
			return false;
		// The extra value range is compared only for POWER singulars. For other singular types
		// only the type and Prob matter.
		if (singular1.eSINGULAR == MAGIC.ESINGULAR.POWER)
		{
			if (singular1.MaxExValue != singular2.MaxExValue)
				return false;

			if (singular1.MinExValue != singular2.MinExValue)
				return false;
		}
		return true;
	}

	/// <summary>
	/// クエスト情報更新
	/// </summary>
	/// <param name="quest"></param>
	private void QuestInfoUpdate(QUEST.Quest quest)
	{
		// Redraws the older info text and mode panel for a quest and resets the star count. The
		// entry count text is 1 for SOLO and MUGEN and the literal 3 for MULTI.
		_currentifficulty = 0;
		string buff = "";
		//クエスト名
		buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, quest.ID.ToString()) + "\n";

		switch (quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MUGEN:
				buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_NUMBER_OF_ENTRIES) + ":"
					+ 1.ToString() + "\n";
				break;
			case QUEST.EQUESTTYPE.MULTI:
				buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_NUMBER_OF_ENTRIES) + ":"
					+ 3.ToString() + "\n";
				break;
		}
		buff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, quest.ID.ToString());
		_textInfo.GetComponent<TextMeshProUGUI>().text = buff;

		// The mode panel is shown only once the difficulty release cut appears in the save's
		// cleared cuts.
		if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(ec => ec == _systemVariableMaster.ScreenCharaSelect.DifficultyReleasID) != -1)
		{
			ModePanelView(quest);
		}
		else
		{
			_modePanel.SetActive(false);
		}
	}
	#region 難易度選択機能
	/// <summary>
	/// Returns the stored entry data for a quest. If there is none, it returns a new DF_NONE,
	/// skip-off object that is not registered with the manager.
	/// </summary>
	public QuestEntryData GetquestEntryData(QUEST.EQUESTID eQUESTID)
	{
		var entryData = SingletonMonoBehaviour<QuestEntryDataManager>.Ins.GetQuestEntryData(eQUESTID);
		if (entryData == null)
		{
			entryData = new QuestEntryData();
			entryData.eDEFFID = DIFF.EDEFFID.DF_NONE;
			entryData.TalkSkip = false;
		}
		return entryData;
	}
	/// <summary>
	/// 選択している難易度をクリア済みデータから計算して表示
	/// </summary>
	/// <param name="quest"></param>
	private void ModePanelView(QUEST.Quest quest)
	{
		// Hides the panel when this quest has no clear records. Otherwise it shows the panel and
		// binds the arrows.
		List<ACH.ClearInfoData> clearInfoDatas = _saveData.archiverecord.clearInfoDatas.FindAll(cq => cq.eQUESTID == quest.ID);

		if (clearInfoDatas == null || clearInfoDatas.Count == 0)
		{
			this._modePanel.SetActive(false);
		}
		else
		{
			this._modePanel.SetActive(true);

			// _maxDifficulty is then set to 1, so the clamp below can lower it only when
			// EQUESTRANK has no members. ChangeDifficulty then moves in the range 0..1.
			_maxDifficulty = (int)clearInfoDatas.Select(cq => cq.eDEFFID).Max();

			_maxDifficulty = 1;
			if (System.Enum.GetValues(typeof(QUEST.EQUESTRANK)).Length < _maxDifficulty)
			{
				_maxDifficulty = System.Enum.GetValues(typeof(QUEST.EQUESTRANK)).Length;
			}

			// Listeners are added through UtilityManager every time this runs.
			SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnButton(_dungeonModeSelectR, _ => ChangeDifficulty(true));
			SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnButton(_dungeonModeSelectL, _ => ChangeDifficulty(false));
		}
	}

	/// <summary>
	/// Difficulty shortcut handler. It cycles the position through 0..total and wraps around: with
	/// total 2 it goes 0, 1, 2, 0. It uses the same mapping and redraw as SetDifficulty.
	/// </summary>
	private void SerialChaangeDifficulty()
	{
		var quest = _selectQuest.quest;
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
		var entryData = _questEntryDatas.Find(qe => qe.ID == quest.ID);
		if (_questDifficultyTotal == 0)
		{
			entryData.eDEFFID = quest.DEFAULT_DIFFICULTY;
			//選択可能な難易度がない
			return;
		}
		if (_questDifficultyCurrent < _questDifficultyTotal)
		{
			_questDifficultyCurrent++;
		}
		else
		{
			_questDifficultyCurrent = 0;
		}
		string buff = GetDungeonInfo(quest);
		if (_questDifficultyCurrent == 0)
		{
			entryData.eDEFFID = quest.DEFAULT_DIFFICULTY;
		}
		else
		{
			entryData.eDEFFID = GetUnlockedDifficulty(quest, _questDifficultyCurrent);
		}
		if (SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, entryData.eDEFFID.ToString()) != "")
		{
			buff += System.Environment.NewLine + System.Environment.NewLine + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_D(COMDATA.ESTRINGTABLE.INPUT, entryData.eDEFFID.ToString());
		}
		SingletonMonoBehaviour<UtilityManager>.Ins.UpdateDescriptionBoardDifficulty(_questDifficultyTotal, _questDifficultyCurrent, buff);
	}

	/// <summary>
	/// Moves the star count one step and redraws the mode text. Steps outside 0.._maxDifficulty are
	/// logged and ignored.
	/// </summary>
	void ChangeDifficulty(bool Flg)
	{
		int tempindex = _currentifficulty;
		if (Flg)
		{
			tempindex++;
		}
		else
		{
			tempindex--;
		}
		if (tempindex < 0 || _maxDifficulty < tempindex)
		{
			Debug.Log("Index Over tempindex: " + tempindex.ToString());
			return;
		}

		this._textMode.GetComponent<TextMeshProUGUI>().text = "";
		string difubuff = "";
		// The text is the SYSTEM_CS_HOSHI string repeated tempindex times, for example three
		// copies for tempindex 3.
		for (int i = 0; i < tempindex; i++)
		{
			difubuff += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_HOSHI);
		}
		this._textMode.GetComponent<TextMeshProUGUI>().text = difubuff;
		_currentifficulty = tempindex;
	}
	#endregion
	#region アミュレット機能
	/// <summary>
	/// アミュレットスロット作成
	/// </summary>
	private void CreateAmuletSlot()
	{
		// 作成済みのアミュレットスロットの消去
		foreach (GameObject obj in _amuretPanels)
		{
			// Slot objects from an earlier quest are destroyed before new ones are made. The
			// caller has already cleared AmuletSlots.
			GameObject.Destroy(obj);
		}
		_amuretPanels.Clear();
		// アミュレットスロットの生成
		for (int i = 0; i < _saveData.AmuletSlot; i++)
		{
			// プレハブから生成して、各コンポーネントに値を入れる
			GameObject buffobj = Instantiate(_amuletButtonPrefab);
			// Creates _saveData.AmuletSlot slots numbered 0..n-1. SetAmuletSlot's bounds check
			// depends on that numbering.
			buffobj.transform.SetParent(this._amuletPanel.transform);
			SetAmuletButton(buffobj, i);
			_amuretPanels.Add(buffobj);
		}
	}
	/// <summary>
	/// アミュレットの初期化処理
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="slot"></param>
	private void SetAmuletButton(GameObject obj, int slot)
	{
		// 各種初期化
		obj.GetComponent<CharaSelectAmuletSlotManager>().Initialized(slot);
		// Focusing a slot records it as the current slot. Pressing it opens the amulet picker for
		// that slot.
		obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => OnSelectAmulet(slot));
		obj.GetComponent<Button>().RemoveAllAndAddListener(() => OpenSelectAmulet(slot, obj));

		// Pointer hover selects the slot, which in turn runs the focus handler above.
		SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(obj, _ => TouchTargetAmuletSlot(obj));

		// AmuletDataをセットして終了
		AmuletData am = new AmuletData();
		// The data starts with no amulet. LoadAmuletSlot fills it afterwards.
		am.AmuletObject = obj;
		am.Slot = slot;
		AmuletSlots.Add(am);
	}

	/// <summary>
	/// カーソルがアミュレットのオブジェクトにあった時の処理
	/// </summary>
	/// <param name="slot"></param>
	private void OnSelectAmulet(int slot)
	{
		// Keeps _selectAmuletSlot in step with focus, so the decide shortcut and FocusAmulet act
		// on the slot the player last looked at.
		_selectAmuletSlot = slot;
		GetCustomButton(AmuletSlots.Find(am => am.Slot == _selectAmuletSlot).AmuletObject).SetPointer();
	}

	private void TouchTargetAmuletSlot(GameObject obj)
	{
		GetButton(obj).Select();
	}

	private void TouchAmulet()
	{
		// Guard for a slot value of -1. Once a slot has been focused, the current slot is opened.
		if (_selectAmuletSlot == -1)
		{
			Debug.Log("アミュレットが未選択");
			return;
		}
		else
		{
			OpenSelectAmulet(_selectAmuletSlot, AmuletSlots.Find(am => am.Slot == _selectAmuletSlot).AmuletObject);
		}
	}

	/// <summary>
	/// アミュレット選択画面を開く
	/// </summary>
	/// <param name="slot"></param>
	private void OpenSelectAmulet(int slot, GameObject obj)
	{
		// Opens the amulet picker for one slot. It passes the slot's amulet, the party, the first
		// party member's ID and the quest type, so the party must not be empty.
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
		AmuletSelectManager_In amuletSelectManager_In = new AmuletSelectManager_In();
		amuletSelectManager_In.eVIEW_MODE = EVIEW_MODE.SELECTED_MODE;
		amuletSelectManager_In.AmuletID = obj.GetComponent<CharaSelectAmuletSlotManager>().ID;
		amuletSelectManager_In.slot = slot;
		amuletSelectManager_In.SelectedCharaDatas = _selectedCharaDatas;
		amuletSelectManager_In.eCHARAID = _selectedCharaDatas[0].PlayerData.eCHARAID;
		amuletSelectManager_In.eQUESTTYPE = _selectQuest.quest.eQUESTTYPE;
		_buttonCharaDetail_C.SetCallback(() => OpenDeck());

		// The sub-screen is prepared before the picker opens. The picker's EndEvent returns to the
		// amulet window.
		SubScreenInitialize(true, COMDATA.ESCREEN.CHARASELECT);
		amuletSelectManager_In.EndEvent.AddListener(() => SubScreenInitialize(false, COMDATA.ESCREEN.CHARA_AMULET));
		_gameManager.OpenmuletSelectScreen(amuletSelectManager_In);
	}
	/// <summary>
	/// アミュレットをロードする
	/// </summary>
	/// <param name="playerData"></param>
	private void LoadAmuletSlot(CHAR.PlayerData playerData)
	{
		// Empties every slot, then fills slots 0, 1, 2, … from the amulets saved with this quest
		// for this character. Without such a saved entry it uses the character's owned amulets.
		CleanAmuletSlot();
		EntryDungeonData prevEntryData = _saveData.EntryDungeonDatas.Find(et => et.qUESTID == _selectQuest.quest.ID && et.eCHARAID == playerData.eCHARAID);
		// リストにデータがない場合は所持アミュレットすべてを東西南北に配置
		if (prevEntryData == null)
		{
			int index = 0;
			// Iterates over a copy of the ID list. If there are more amulets than slots, the extra
			// indexes are rejected by SetAmuletSlot's bounds check.
			foreach (AMULET.EAMULETID playerAmulet in new List<AMULET.EAMULETID>(playerData.EAMULETIDs))
			{
				var am = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == playerAmulet);
				SetAmuletSlot(index, am, false);
				index++;
			}
		}
		else
		{
			int index = 0;
			foreach (AMULET.EAMULETID playerAmulet in new List<AMULET.EAMULETID>(prevEntryData.eAMULETIDs))
			{
				var am = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == playerAmulet);
				SetAmuletSlot(index, am, false);
				index++;
			}
		}

	}

	/// <summary>
	/// アミュレットスロットをクリアする
	/// </summary>
	private void CleanAmuletSlot()
	{
		// Clears each slot through SetAmuletSlot in remove mode. No character ID is passed, so no
		// save-side amulet list is changed.
		foreach (var amuletslot in AmuletSlots)
		{
			// Looks up the first slot holding the same amulet ID. When several slots share an ID,
			// for example AM_NONE, the same slot can be found and cleared more than once.
			var setter = AmuletSlots.Find(am => am.eAMULETID == amuletslot.eAMULETID);
			var amulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == amuletslot.eAMULETID);
			SetAmuletSlot(setter.Slot, amulet, true);
		}
	}

	/// <summary>
	/// アミュレットオブジェクトのセット
	/// </summary>
	/// <param name="slot"></param>
	/// <param name="amulet"></param>
	public void SetAmuletSlot(int slot, AMULET.Amulet amulet, bool removeFlg, CHAR.ECHARAID eCHARAID = CHAR.ECHARAID.CH_None)
	{
		// Valid slots are 0..Count-1. For example, with 4 slots, slot 4 is logged and ignored.
		if (slot < 0 || AmuletSlots.Count < slot + 1)
		{
			Debug.Log("System Error: " + slot.ToString());
			return;
		}
		// Looks up the slot by its Slot field, which matches its list position for slots made by
		// CreateAmuletSlot.
		AmuletData am = AmuletSlots.Find(amus => amus.Slot == slot);
		string eftxt = "";

		if (removeFlg)
		{
			// チュートリアル用
			if(eCHARAID != CHAR.ECHARAID.CH_None)
			{
				// When a character ID is given, the amulet being removed is also taken out of that
				// character's owned list in the save data.
				_saveData.PlayableCharacters.Find(cd => cd.PlayerData.eCHARAID == eCHARAID).PlayerData.EAMULETIDs.RemoveAll(em => em == am.eAMULETID);
			}
			am.eAMULETID = AMULET.EAMULETID.AM_NONE;
			am.AmuletObject.GetComponent<CharaSelectAmuletSlotManager>().SetAmulet(null, AMULET.EAMULETID.AM_NONE, eftxt, false, null, null);
		}
		else
		{
			// Before placing, the target slot is emptied, and any other slot already holding this
			// amulet is emptied too. An amulet therefore sits in at most one slot and moves
			// instead of being duplicated.
			if (AmuletSlots.FindIndex(a => a.Slot == slot) != -1)
			{
				var alreadyAmulet = AmuletSlots.Find(k => k.Slot == slot);
				SetAmuletSlot(alreadyAmulet.Slot, amulet, true, eCHARAID);
			}
			if (AmuletSlots.FindIndex(a => a.eAMULETID == amulet.ID) != -1)
			{
				var alreadyAmulet = AmuletSlots.Find(k => k.eAMULETID == amulet.ID);
				SetAmuletSlot(alreadyAmulet.Slot, amulet, true, eCHARAID);
			}
			eftxt = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffect(amulet);
			am.Slot = slot;
			am.eAMULETID = amulet.ID;
			// 変身アイコンの有無チェック
			bool issprite = false;
			Sprite iconA = null;
			Sprite iconB = null;
			Sprite iconSprite = null;
			// Falls back to the icon of the magic that the first amulet value changes to, but only
			// when the amulet has no icon of its own and that value is a MAGIC_CHANGE with data.
			iconSprite = amulet.ICON;
			if (amulet.AMULETVALUES != null && amulet.ICON == null)
			{
				if (amulet.AMULETVALUES[0].eAMULETYTYPE == AMULET.EAMULETYTYPE.MAGIC_CHANGE)
				{
					if (amulet.AMULETVALUES[0].MagicChange != null)
					{
						issprite = true;
						iconA = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == amulet.AMULETVALUES[0].MagicChange.ChangeMagic).SPRITE_ICONA;
						iconSprite = iconA;
						if (SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == amulet.AMULETVALUES[0].MagicChange.ChangeMagic).SPRITE_ICONB != null)
						{
							iconB = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == amulet.AMULETVALUES[0].MagicChange.ChangeMagic).SPRITE_ICONB;
						}
					}
				}
			}
			// issprite tells the slot view that iconA, and iconB when present, come from the
			// changed magic.
			am.AmuletObject.GetComponent<CharaSelectAmuletSlotManager>().SetAmulet(iconSprite, amulet.ID, eftxt, issprite, iconA, iconB);
			// チュートリアル用
			if (eCHARAID != CHAR.ECHARAID.CH_None)
			{
				// When a character ID is given, the placed amulet is also added to that
				// character's owned list in the save data.
				_saveData.PlayableCharacters.Find(cd => cd.PlayerData.eCHARAID == eCHARAID).PlayerData.EAMULETIDs.Add(am.eAMULETID);
			}

		}
	}

	/// <summary>
	/// Returns the slot data with that Slot number, or null when there is none.
	/// </summary>
	public AmuletData GetAmuletData(int slot)
	{
		return AmuletSlots.Find(amus => amus.Slot == slot);
	}
	#endregion


	#region キャラ機能
	/// <summary>
	/// キャラ画面の生成
	/// </summary>
	/// <param name="charaDatas"></param>
	private void CreateChara(List<CHAR.CharaData> charaDatas)
	{
		// キャラ画面を消す
		_charaPanel.Clear();
		// Creates no new objects: each playable character's existing cut-screen object becomes its
		// panel. The character's current lacryma is reset before the panel is wired.
		GameObject obj = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen();
		// 生成
		int index = 0;
		foreach (CHAR.CharaData data in charaDatas)
		{
			InitCurrentLacrima(data);
			GameObject cobj = obj.GetComponent<CutSceneManager>().GetObj(data.PlayerData.eCHARAID);
			SetCharaButton(cobj, data, index);
			var charaPanel = new CharaPanel();
			charaPanel.Object = cobj;
			charaPanel.ECHARAID = data.PlayerData.eCHARAID;
			index++;
			_charaPanel.Add(charaPanel);
		}
	}

	private CustomButton GetCustomButton(GameObject obj)
	{
		return obj.GetComponent<CustomButton>();
	}
	private UnityEngine.UI.Button GetButton(Button obj)
	{
		return obj.GetComponent<Button>();
	}
	/// <summary>
	/// キャラボタンセット
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="C"></param>
	/// <param name="index"></param>
	private void SetCharaButton(GameObject obj, CHAR.CharaData C, int index)
	{
		// The button is enabled again on every visit. It binds focus to TouchChara and binds
		// pressing according to the quest type.
		obj.GetComponent<Button>().enabled = true;
		GameObject CutSceneObj = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen();
		GameObject targetChara = CutSceneObj.GetComponent<CutSceneManager>().GetObj(C.PlayerData.eCHARAID);
		obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => TouchChara(targetChara, C, obj));
		//キャラ選択時
		switch (_selectQuest.quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MUGEN:
				var charaManagerRecv = new CharaSelectManager_recv();
				charaManagerRecv.CharaData = C;
				charaManagerRecv.index = index;
				charaManagerRecv.EndEvent.AddListener(() => SubScreenInitialize(false));
				// SOLO and MUGEN: pressing selects the character directly and opens the amulet
				// window.
				obj.GetComponent<Button>().RemoveAllAndAddListener(() => SelectCharacter(charaManagerRecv));
				break;
			case QUEST.EQUESTTYPE.MULTI:
				// MULTI: pressing opens the book shelf to pick a lacryma. The party entry is added
				// when ReturnBookShelf calls back.
				obj.GetComponent<Button>().RemoveAllAndAddListener(() => OpenBookShelf(C, index, obj));
				break;
		}
	}

	/// <summary>
	/// キャラボタンタッチ時処理
	/// OpenBookShelfに流れを変える
	/// </summary>
	private void TouchCharaSelect()
	{
		// Decide shortcut in the character view. It does the same as pressing the focused
		// character's panel.
		if (_selectCharaData == null)
		{
			Debug.Log("キャラが選択されていません");
			return;
		}

		switch (_selectQuest.quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MUGEN:
				var charaManagerRecv = new CharaSelectManager_recv();
				charaManagerRecv.CharaData = _selectCharaData;
				charaManagerRecv.index = _selectCharaIndex;
				charaManagerRecv.EndEvent.AddListener(() => SubScreenInitialize(false));
				SelectCharacter(charaManagerRecv);
				break;
			case QUEST.EQUESTTYPE.MULTI:
				var targetCharaPanel = _charaPanel.Find(cp => cp.ECHARAID == _selectCharaData.PlayerData.eCHARAID);
				OpenBookShelf(_selectCharaData, _selectCharaIndex, targetCharaPanel.Object);
				break;
		}
	}

	/// <summary>
	/// 位置情報を持ってくる
	/// 現在未使用
	/// </summary>
	/// <param name="eCHARAID"></param>
	/// <returns></returns>
	private Vector3 GetCharaPos(CHAR.ECHARAID eCHARAID)
	{
		// Returns the world position of the object tagged with the character ID, or Vector3.zero
		// when there is no such object.
		Vector3 vector = Vector3.zero;
		if (GameObject.FindWithTag(eCHARAID.ToString()) != null)
		{
			vector = GameObject.FindWithTag(eCHARAID.ToString()).GetComponent<Transform>().position;
		}
		return vector;
	}

	private void InitCurrentLacrima(CHAR.CharaData charaData)
	{
		// Resets a character's current lacryma from the master data. It rebuilds the ability
		// matrix, equips the first master ability with LV 0, and recomputes status.
		var eCHARAID = charaData.PlayerData.eCHARAID;
		var chara = _charaMaster.Charas.Find(ch => ch.ID == eCHARAID);
		// Takes a copy of the owned amulet IDs and writes it back after PlayerDataInit, so the
		// list stays as it was before that call.
		var listbuff = new List<AMULET.EAMULETID>(charaData.PlayerData.EAMULETIDs);
		charaData.PlayerData.currentLacryma = new MemoryLacryma();
		charaData.PlayerData.PlayerDataInit(chara);
		charaData.PlayerData.EAMULETIDs.Clear();
		charaData.PlayerData.EAMULETIDs.AddRange(listbuff);
		charaData.PlayerData.MakeAbilityMatrix(chara);
		ABILITY.EABILITID targetabilityval = ABILITY.EABILITID.AB_NONE;
		// Stops at the first ability with LV 0. If there is none, no ability is set.
		foreach (var aid in SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(c => c.ID == charaData.PlayerData.eCHARAID).eABILITIEs)
		{
			var abilityvalue = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == aid);
			if (abilityvalue.LV == 0)
			{
				targetabilityval = aid;
				break;
			}
		}

		if (targetabilityval != ABILITY.EABILITID.AB_NONE)
		{
			SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().SetAbility(charaData.PlayerData.currentLacryma, targetabilityval);
		}

		// Status is recomputed last, after the lacryma and abilities are in place.
		charaData.InitPlayerStatus(charaData.PlayerData, charaData.ePOS, charaData.SEQ);
	}

	// ダンジョン開始 クエスト名/仲間メンバー決定/シーン降下
	/// <summary>
	/// クエストに入る
	/// </summary>
	private void DungeonEntry()
	{
		// There are three outcomes. With no member chosen, a warning pops up. A MULTI party below
		// its size opens a dialog. Otherwise the party is committed and the dungeon opens.
		SingletonMonoBehaviour<GameManager>.Ins.EntrySpot = false;
		SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
		// Checked first, so an empty party always gets the warning, whatever the quest type.
		if (_entryNum == 0)
		{
			SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(
				SingletonMonoBehaviour<UtilityManager>.Ins.GetString
				(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CS_SYSTEM_MSG_WARNING_NO_ENTRY),
				COMDATA.ETEXTTYPE.WARNING, 2,
				_systemVariableMaster.ScreenRest.restVariable.MSG_ADJUST);
		}
		else if (_selectQuest.quest.eQUESTTYPE == QUEST.EQUESTTYPE.MULTI && _entryNum < _entryMaxNum)
		{
			// The dialog shows how many members are missing. For example, with a limit of 3 and 1
			// chosen, it shows 2. Closing it returns to the MULTI character view with tutorialflg
			// set.
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.ERROR, true);
			SubScreenInitialize(true);
			var buffevent = new UnityEvent();
			var buffevent2 = new UnityEvent();
			//メッセージウィンドウを開いたとき
			buffevent2.AddListener(() =>
			{
				// マルチクエストへ
				SubScreenInitialize(false, COMDATA.ESCREEN.CHARA_MULTI, true);
			});

			StringConv stringConv = new StringConv();
			//人数が足りない
			stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MESSAGE_ENTRY_NUM);
			stringConv.VALUE = (_entryMaxNum - _entryNum).ToString();
			string str = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);
			SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(str, buffevent, false, buffevent2);
		}
		else
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.DUNGEON_ENTRY, true);
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.DUNGEON_ENTRY);
			// Party initialisation runs before the amulet ability swap and the lacryma cloning
			// below.
			SingletonMonoBehaviour<UtilityManager>.Ins.CharaInit(_selectedCharaDatas);
			// マルチクエストの場合は全体MEMOへの反映をする
			switch (_selectQuest.quest.eQUESTTYPE)
			{
				case QUEST.EQUESTTYPE.SOLO:
				case QUEST.EQUESTTYPE.MUGEN:
					ApplyAmuletEffect();
					break;
				case QUEST.EQUESTTYPE.MULTI:
					// Each MULTI member gets cloned copies of its current lacryma, magic slots and
					// magic IDs before entering the dungeon.
					foreach (CHAR.CharaData chara in _selectedCharaDatas)
					{
						chara.PlayerData.currentLacryma = chara.PlayerData.currentLacryma.Clone();
						chara.PlayerData.currentLacryma.MagicList = chara.PlayerData.currentLacryma.MagicSlotDataClone();
						chara.PlayerData.currentLacryma.EMAGICIDs = chara.PlayerData.currentLacryma.EMAGICIDClone();
					}
					break;
			}
			// アミュレットのセーブ
			_saveData.currentAmulet.Clear();
			// Only filled slots are saved, and they are renumbered without gaps. For example,
			// slots [A, empty, B] are saved as A in slot 0 and B in slot 1. The Slot field of
			// these AmuletSlots entries is changed in place.
			int slotno = 0;
			AmuletSlots.ForEach(am =>
			{
				if (am.eAMULETID != AMULET.EAMULETID.AM_NONE)
				{
					am.Slot = slotno;
					_saveData.currentAmulet.Add(am);
					slotno++;
				}
			});
			// エントリーしたデータの保存
			_saveData.charaDatas = _selectedCharaDatas;

			QUEST.Quest quest = _selectQuest.quest;
			// クエスト入場データの作成
			var Difficultydata = _questEntryDatas.Find(qe => qe.ID == _selectQuest.quest.ID);
			// The dungeon receives the quest, the difficulty and talk-skip choice from the quest's
			// entry data, and the quest's StartFloor.
			DUNGEON.DungeonManager_In dungeonManager_Recv = new DUNGEON.DungeonManager_In();
			dungeonManager_Recv.eQUESTID = _selectQuest.quest.ID;
			dungeonManager_Recv.eDEFFID = Difficultydata.eDEFFID;
			// questMasterテーブルのスタートフロアデータをセットする StargetFlor
			dungeonManager_Recv.startfloor = quest.StartFloor;
			dungeonManager_Recv.talkSkipFlg = Difficultydata.TalkSkip;

			// ショートカットの初期化(忘れたときのバグ取り)
			SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
			// 情報窓の消去
			SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();
			SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
			// クエスト画面画面へ移動
			_gameManager.CloseCutScreen(null);
			// Screens switch in this order: close the cut screen, open the BD UI, open the
			// dungeon, close this screen.
			_gameManager.OpenBDUIScreen();
			_gameManager.OpenDungeonScreen(dungeonManager_Recv);
			_gameManager.CloseCharaSelectScreen();
		}
	}

	private void ApplyAmuletEffect()
	{
		// Applies the amulet ability swap to the first party member, using the same MATRIX_ID 13
		// exchange as PreCharaData. Only the first slotted amulet with a DEFAULT_ABILITY is
		// applied.
		bool slotcheck = false;
		AmuletSlots.ForEach(a =>
		{
			if (a.eAMULETID != AMULET.EAMULETID.AM_NONE)
			{
				slotcheck = true;
			}
		});

		if (slotcheck)
		{
			ABILITY.EABILITID targetabilityval = ABILITY.EABILITID.AB_NONE;
			foreach (var am in AmuletSlots)
			{
				// The master lookup runs even for empty slots. The AM_NONE test is done first in
				// the condition below, so amValue is only read for filled slots.
				var amValue = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(a => a.ID == am.eAMULETID);
				if (am.eAMULETID != AMULET.EAMULETID.AM_NONE && amValue.DEFAULT_ABILITY != ABILITY.EABILITID.AB_NONE)
				{
					_selectedCharaDatas[0].PlayerData.currentLacryma.AbilityIds.Clear();
					SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().SetAbility(_selectedCharaDatas[0].PlayerData.currentLacryma, amValue.DEFAULT_ABILITY);
					targetabilityval = amValue.DEFAULT_ABILITY;
					//置き換えるマトリックスを探す
					int findindex = 0;
					ABILITY.EABILITID swapAbilityid = ABILITY.EABILITID.AB_NONE;
					for (int i = 0; i < _selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices.Count; i++)
					{
						if (_selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices[i].MATRIX_ID == 13)
						{
							swapAbilityid = _selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices[i].ID;
							findindex = i;
							break;
						}
					}
					_selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices.RemoveAt(findindex);
					// チェックの取りやめ
					for (int i = 0; i < _selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices.Count; i++)
					{
						if (_selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices[i].ID == targetabilityval)
						{
							Debug.Log("--初期アビリティ置き換え発生！:" + _selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices[i].ID.ToString() + "/matrixindex = " + _selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices[i].MATRIX_ID.ToString());
							_selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices[i].ID = swapAbilityid;
							break;
						}
					}
					var abilitymatrix = new ABILITY.AbilityMatrix();
					abilitymatrix.ID = targetabilityval;
					abilitymatrix.MATRIX_ID = 13;
					_selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices.Add(abilitymatrix);
					_selectedCharaDatas[0].PlayerData.currentLacryma.AbilityMatrices.Sort((a, b) => a.MATRIX_ID - b.MATRIX_ID);
					// Stops after the first amulet that was applied.
					break;
				}
			}
		}
	}

	private void CutScreenCanvasContolor(bool Flg)
	{
		// Turns input on or off for the whole cut screen, which holds the character panels.
		GameObject obj = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen();
		GetCanvasGroup(obj).interactable = Flg;
		GetCanvasGroup(obj).blocksRaycasts = Flg;
	}
	#endregion
	#region TOUCH

	/// <summary>
	/// クエスト選択画面へ戻る処理
	/// </summary>
	private void TouchQuestSelectBack()
	{
		// Returns from the character view to the quest board. It turns off cut-screen input, ends
		// the hold subscription, turns the difficulty arrows back on, and shows the board on the
		// path that selects the last quest again.
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
		CutScreenCanvasContolor(false);
		GetCanvasGroup(gameObject).blocksRaycasts = true;
		_textButtonDungeonStart.GetComponent<TextMeshProUGUI>().text = "";
		_buttonDungeonStartsubscription?.Dispose();
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, true);
		GetCanvasGroup(_buttonDifficultyRight.gameObject).interactable = true;
		GetCanvasGroup(_buttonDifficultyLeft.gameObject).interactable = true;
		_characterSelect.SetActive(false);
		ShowDungeonInfo(true);
	}

	/// <summary>
	/// 前画面に戻る
	/// </summary>
	private void TouchBack()
	{
		// Leaves the screen. It runs the opener's EndEvent when one was supplied and then closes
		// this screen.
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
		SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
		SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, true);
		if (_charaSelectManager_In.EndEvent != null)
		{
			_charaSelectManager_In.EndEvent.Invoke();
		}
		_gameManager.CloseCharaSelectScreen();
	}

	private ENAMEBOARD GetNameboardLR(CHAR.ECHARAID eCHARAID)
	{
		// Picks the side of the name board: three character IDs go right, two go left, and any
		// other ID defaults to right.
		ENAMEBOARD result = ENAMEBOARD.RIGHT;
		switch (eCHARAID)
		{
			// 右
			case CHAR.ECHARAID.CH_Natsu:
			case CHAR.ECHARAID.CH_Erza:
			case CHAR.ECHARAID.CH_Wendy:
				result = ENAMEBOARD.RIGHT;
				break;

			// 左
			case CHAR.ECHARAID.CH_Lucy:
			case CHAR.ECHARAID.CH_Gray:
				result = ENAMEBOARD.LEFT;
				break;
		}
		return result;
	}
	/// <summary>
	/// キャラタッチ時
	/// </summary>
	/// <param name="obj"></param>
	/// <param name="C"></param>
	/// <param name="btn"></param>
	private void TouchChara(GameObject obj, CHAR.CharaData C, GameObject btn)
	{
		// Runs when a character panel gains focus. It records the character, shows its name board,
		// and zooms the camera on it. For SOLO and MUGEN it also makes this character the party
		// member.
		_selectedChara = btn.GetComponent<Button>();
		GetCustomButton(obj).SetPointer();
		_selectCharaData = C;
		SingletonMonoBehaviour<UtilityManager>.Ins.SetNameBoard(C.PlayerData.eCHARAID, GetNameboardLR(C.PlayerData.eCHARAID), ENEMY.EENEMYID.EN_ID000, ENAMEBOARDTYPE.CHARA);

		Debug.Log("キャラ選択解除:" + _selectCharaData.PlayerData.eCHARAID.ToString());

		// For SOLO and MUGEN the limit is 1, so CharaPopPush first drops the previous member.
		// Moving focus alone therefore swaps the party member.
		switch (_selectQuest.quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MUGEN:   // 特殊処理
				CharaPopPush(C);
				break;
		}
		// The camera zoom settings are 0.1 s duration, a 0.125 y offset and a rate of 148.
		var ProCameraData = new ProCameraData();
		ProCameraData.ZoomDuration = 0.1f;
		ProCameraData.ZoomOffsetY = 0.125f;
		ProCameraData.ZoomRate = 148f;
		SingletonMonoBehaviour<BattleCameraManager>.Ins.AddZoomCameraTargetOne(obj, ProCameraData);
		SetShortCutCharaSelect();
		// Blocks input on every character panel for 0.1 s after each focus change.
		StartCoroutine(CoAccessControl());
	}

	private IEnumerator CoAccessControl()
	{
		foreach (var cp in _charaPanel)
		{
			GetCanvasGroup(cp.Object).interactable = false;
		}
		yield return new WaitForSeconds(0.1f);
		foreach (var cp in _charaPanel)
		{
			GetCanvasGroup(cp.Object).interactable = true;
		}
	}

	/// <summary>
	/// ブックシェルフ開始処理
	/// データとセーブデータとの対応
	/// </summary>
	private void OpenRest(CHAR.CharaData charaData, int index, UnityAction action)
	{
		// Opens the rest screen in view mode for this one character at list index 0. The given
		// action runs through EndEvent_UI when that screen closes.
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
		RestManager.RestViewData restViewData = new RestManager.RestViewData();
		UnityEvent unityEvent = new UnityEvent();
		var charaDatas = new List<CHAR.CharaData>();
		SubScreenInitialize(true);
		restViewData.EndEvent = unityEvent;
		restViewData.EndEvent_UI.AddListener(action);
		restViewData.ViewMode = RestManager.EVIEW_MODE.VIEWMODE;
		restViewData.PARENTSCREEN = COMDATA.ESCREEN.CHARASELECT;

		charaDatas.Add(charaData);
		restViewData.CharaDatas = charaDatas;
		restViewData.CharaIndex = 0;
		restViewData.EndEvent = unityEvent;
		_gameManager.OpenRestScreen(restViewData);
	}

	/// <summary>
	/// キャラを選択状態にする
	/// </summary>


	private void SelectCharacter(CharaSelectManager_recv charaSelectManager_Recv)
	{
		// Commits a character choice. SOLO and MUGEN load the character's amulets and open the
		// amulet window. MULTI shows the character's book and adds it to the party, replacing any
		// earlier entry for the same character.
		CHAR.CharaData C = charaSelectManager_Recv.CharaData;

		// Requires that the character has a panel. Find returns null otherwise.
		GameObject obj = _charaPanel.Find(cp => cp.ECHARAID == C.PlayerData.eCHARAID).Object;
		CHAR.CharaData selectChara = _selectedCharaDatas.Find(cd => cd.PlayerData.eCHARAID == C.PlayerData.eCHARAID);
		SingletonMonoBehaviour<UtilityManager>.Ins.SetNameBoard(C.PlayerData.eCHARAID, GetNameboardLR(C.PlayerData.eCHARAID), ENEMY.EENEMYID.EN_ID000, ENAMEBOARDTYPE.CHARA);


		switch (_selectQuest.quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MUGEN:    // ソロクエストのキャラ選択処理
				SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
				SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, false);
				// Runs before ShowAmulet and CheckAmulet, so the slots hold this character's
				// amulets before they are shown and checked.
				LoadAmuletSlot(charaSelectManager_Recv.CharaData.PlayerData);
				ShowAmulet();
				StartCoroutine(FocusAmulet());
				CheckAmulet();
				break;
			case QUEST.EQUESTTYPE.MULTI:    // マルチクエストのキャラ選択処理
				// A character that is already in the party is removed first, with the count
				// lowered. Choosing it again with a new lacryma then counts only once.
				if (selectChara != null)
				{
					Debug.Log("キャラ選択解除:" + C.PlayerData.eCHARAID.ToString());
					_selectedCharaDatas.RemoveAll(cd => cd.PlayerData.eCHARAID == selectChara.PlayerData.eCHARAID);
					_entryNum--;
					BookShelfMemoryManager.BookShelfMemory_In bookShelfMemoryManager_In = new BookShelfMemoryManager.BookShelfMemory_In();
					bookShelfMemoryManager_In.EmptyFlg = true;
					bookShelfMemoryManager_In.eBOOKTYPE = BookShelfMemoryManager.EBOOKTYPE.CHARA_SELECT;
					SetBook(C.PlayerData.eCHARAID, false);
				}
				Debug.Log("キャラ選択:" + C.PlayerData.eCHARAID.ToString());
				SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
				// Raises the book and adds the character. If the party is full, CharaPopPush drops
				// the last member first.
				SetBook(C.PlayerData.eCHARAID, true);
				CharaPopPush(C);
				break;
		}
	}

	private void CharaSelectCansel()
	{
		// Removes the focused character from the party. Nothing happens if it is not in the party.
		if (_selectedCharaDatas.FindIndex(cd => cd.PlayerData.eCHARAID == _selectCharaData.PlayerData.eCHARAID) == -1)
		{
			Debug.Log("キャラ選択解除失敗:" + _selectCharaData.PlayerData.eCHARAID.ToString());
			return;
		}
		Debug.Log("キャラ選択解除:" + _selectCharaData.PlayerData.eCHARAID.ToString());
		_selectedCharaDatas.RemoveAll(cd => cd.PlayerData.eCHARAID == _selectCharaData.PlayerData.eCHARAID);
		// The count and label are updated together with the list, and the shortcuts are rebuilt so
		// the book-off entry disappears.
		_entryNum--;
		TextDungeonEntry();
		BookShelfMemoryManager.BookShelfMemory_In bookShelfMemoryManager_In = new BookShelfMemoryManager.BookShelfMemory_In();
		bookShelfMemoryManager_In.EmptyFlg = true;
		bookShelfMemoryManager_In.eBOOKTYPE = BookShelfMemoryManager.EBOOKTYPE.CHARA_SELECT;
		GameObject obj = _charaPanel.Find(cp => cp.ECHARAID == _selectCharaData.PlayerData.eCHARAID).Object;

		SetBook(_selectCharaData.PlayerData.eCHARAID, false);
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, true);
		SetShortCutCharaSelect();
	}

	private void SetBook(CHAR.ECHARAID eCHARAID, bool flg)
	{
		// Finds the cut-scene object by using the character ID as a tag. If no such object exists,
		// nothing happens.
		if (GameObject.FindWithTag(eCHARAID.ToString()) != null)
		{
			GameObject.FindWithTag(eCHARAID.ToString()).GetComponent<CAM.CutSceneActionManager>().SetBook(flg);
		}
	}

	private void CheckAmulet()
	{
		// For SOLO and MUGEN, empties every slot whose amulet belongs to a different character.
		// CH_None amulets stay. The removed amulet is also taken out of the chosen character's
		// owned list.
		switch (_selectQuest.quest.eQUESTTYPE)
		{
			case QUEST.EQUESTTYPE.SOLO:
			case QUEST.EQUESTTYPE.MUGEN:
				if (_selectedCharaDatas.Count == 0)
				{
					break;
				}
				foreach (AmuletData amuletdata in AmuletSlots)
				{
					AMULET.Amulet targetAmulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == amuletdata.eAMULETID);
					if (targetAmulet != null)
					{
						var targetecharaid = _selectedCharaDatas[0].PlayerData.eCHARAID;
						if (targetecharaid != targetAmulet.eCHARAID && targetAmulet.eCHARAID != CHAR.ECHARAID.CH_None)
						{
							SetAmuletSlot(amuletdata.Slot, targetAmulet, true, targetecharaid);
						}
					}
				}
				break;
			case QUEST.EQUESTTYPE.MULTI:
				break;
		}
	}
	private void CharaPopPush(CHAR.CharaData SelectChara)
	{
		CHAR.CharaData chara;

		// When the party is full, the last member added is dropped, its book is lowered, and its
		// animator gets the trigger stored in PrevTrigger. Then the new character is added. With a
		// limit of 1 this is a swap.
		if (_entryMaxNum == _entryNum)
		{
			chara = _selectedCharaDatas[_selectedCharaDatas.Count - 1];
			_selectedCharaDatas.RemoveAt(_selectedCharaDatas.Count - 1);
			_entryNum--;
			GameObject obj = _charaPanel.Find(cp => cp.ECHARAID == chara.PlayerData.eCHARAID).Object;
			BookShelfMemoryManager.BookShelfMemory_In bookShelfMemoryManager_In = new BookShelfMemoryManager.BookShelfMemory_In();
			bookShelfMemoryManager_In.EmptyFlg = true;
			bookShelfMemoryManager_In.eBOOKTYPE = BookShelfMemoryManager.EBOOKTYPE.CHARA_SELECT;

			SetBook(chara.PlayerData.eCHARAID, false);
			//過去にページをめくられているときはモーション遷移が変わるのでpreTriggerにモーションのトリガー名を記録しておく
			if (GameObject.FindWithTag(chara.PlayerData.eCHARAID.ToString()) != null)
			{
				GameObject.FindWithTag(chara.PlayerData.eCHARAID.ToString()).GetComponent<Animator>().SetTrigger(GameObject.FindWithTag(chara.PlayerData.eCHARAID.ToString()).GetComponent<CAM.CutSceneActionManager>().PrevTrigger);
			}
		}

		if (GameObject.FindWithTag(SelectChara.PlayerData.eCHARAID.ToString()) != null)
		{
			GameObject targetObj = GameObject.FindWithTag(SelectChara.PlayerData.eCHARAID.ToString());
			string animTri = "ready";
			if (targetObj.GetComponent<RectTransform>().position.x < 0)
			{
				animTri = animTri + "_r";
			}
		}
		GameObject targetObj1 = _charaPanel.Find(cp => cp.ECHARAID == SelectChara.PlayerData.eCHARAID).Object;
		BookShelfMemoryManager.BookShelfMemory_In bookShelfMemoryManager_In1 = new BookShelfMemoryManager.BookShelfMemory_In();
		bookShelfMemoryManager_In1.EmptyFlg = false;
		bookShelfMemoryManager_In1.eBOOKTYPE = BookShelfMemoryManager.EBOOKTYPE.CHARA_SELECT;
		bookShelfMemoryManager_In1.bookCover = SelectChara.PlayerData.currentLacryma.bookCover;

		// The character is appended and the count raised. The caller decides beforehand whether a
		// duplicate entry was removed.
		_selectedCharaDatas.Add(SelectChara);
		_entryNum++;
		TextDungeonEntry();
	}

	/// <summary>
	/// ブックシェルフ開始処理
	/// データとセーブデータとの対応
	/// </summary>
	private void OpenBookShelf(CHAR.CharaData charaData, int index, GameObject obj)
	{
		// Opens the book shelf for a character. If the character is already in the party, the
		// shelf starts on its current lacryma slot. This manager is passed along so the shelf can
		// call ReturnBookShelf.
		SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
		_selectedChara = obj.GetComponent<Button>();
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
		BookShelfManager_in buffrecv = new BookShelfManager_in();
		UnityEvent unityEvent = new UnityEvent();
		CharaSelectManager_recv charaSelectManager_Recv = new CharaSelectManager_recv();
		charaSelectManager_Recv.CharaData = charaData;
		charaSelectManager_Recv.index = index;
		var targetCharaData = _selectedCharaDatas.Find(cd => cd.PlayerData.eCHARAID == charaData.PlayerData.eCHARAID);
		if(targetCharaData != null)
		{
			buffrecv.slot = targetCharaData.PlayerData.currentLacryma.slotNo;
		}

		buffrecv.EBook = EBookShelfMode.LOAD;
		buffrecv.endEvent = unityEvent;
		SubScreenInitialize(true);
		// Closing the shelf returns to the MULTI character view and selects again what had focus
		// before.
		buffrecv.EndEventUI.AddListener(() => SubScreenInitialize(false, COMDATA.ESCREEN.CHARA_MULTI));
		buffrecv.GrowCharaData = charaData;
		buffrecv.charaSelectManager = gameObject.GetComponent<CharaSelectManager>();
		_gameManager.OpenBookShelfScreen(buffrecv);

		// Stored for ReturnBookShelf. It reads these fields instead of taking the character as an
		// argument.
		_selectCharaData = charaData;
		_selectCharaIndex = index;
	}

	/// <summary>
	/// ブックシェルフ終了処理
	/// </summary>
	public void ReturnBookShelf(int LacrimaIndex)
	{
		// Callback with the chosen lacryma slot. It loads that lacryma into the character recorded
		// by OpenBookShelf or LoadPreDungeonData, recomputes its status, and commits it through
		// SelectCharacter.
		CharaSelectManager_recv buffrecv = new CharaSelectManager_recv();
		_selectCharaData.PlayerData.LoadMemoryLacryma(LacrimaIndex);
		_selectCharaData.InitPlayerStatus(_selectCharaData.PlayerData, _selectCharaData.ePOS, _selectCharaData.SEQ);
		buffrecv.CharaData = _selectCharaData;
		buffrecv.index = _selectCharaIndex;

		SelectCharacter(buffrecv);
	}
	#endregion
	#region チュートリアル
	private void OnDestroy()
	{
		// Ends the hold subscription and destroys the slot objects this screen created.
		_buttonDungeonStartsubscription?.Dispose();
		foreach (GameObject obj in _amuretPanels)
		{
			GameObject.Destroy(obj);
		}
	}
	/// <summary>
	/// 他チュートリアルとして機能するかをチェックする
	/// </summary>
	/// <param name="tUTORIALID"></param>
	private void CheckTutorial(TUT.TUTORIALID tUTORIALID, bool amulet = false)
	{
		// Opens a tutorial unless it has already been seen. TR_QUEST_003 also sets EntrySpot,
		// which SetShortCutAmulet checks to show the start spotlight. amulet chooses which view is
		// restored on close.
		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(tUTORIALID)) return;
		if (tUTORIALID == TUT.TUTORIALID.TR_QUEST_003)
		{
			SingletonMonoBehaviour<GameManager>.Ins.EntrySpot = true;
		}
		List<TUT.TUTORIALID> tUTORIALIDs = new List<TUT.TUTORIALID>();
		tUTORIALIDs.Add(tUTORIALID);
		SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(tUTORIALIDs);
		if (amulet)
		{
			OpenTutorial_amulet(tUTORIALID);
		}else
		{
			OpenTutorial(tUTORIALID);
		}
	}

	private void CheckTutorial_Difficulty()
	{
		TUT.TUTORIALID targetTutorial = TUT.TUTORIALID.TR_NONE;
		var tUTORIALIDs = new List<TUT.TUTORIALID>();
		if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_QUEST_009))
		{
			tUTORIALIDs.Add(TUT.TUTORIALID.TR_QUEST_009);
			targetTutorial = TUT.TUTORIALID.TR_QUEST_009;
		}
		// Registers 009 and, when its cut is cleared, 010, skipping any already seen. Only one is
		// opened: 009 when it is unseen, otherwise 010.
		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(ECUTID.CLEAR_FLG_M00) && !SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(TUT.TUTORIALID.TR_QUEST_010))
		{
			tUTORIALIDs.Add(TUT.TUTORIALID.TR_QUEST_010);
			if (targetTutorial == TUT.TUTORIALID.TR_NONE)
			{
				targetTutorial = TUT.TUTORIALID.TR_QUEST_010;
			}
		}
		if (tUTORIALIDs.Count > 0)
		{
			SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(tUTORIALIDs);
		}
		if(targetTutorial != TUT.TUTORIALID.TR_NONE)
		{
			OpenTutorial(targetTutorial);
		}
	}

	private void OpenTutorial(TUT.TUTORIALID tUTORIALID)
	{
		//ポインターを切る
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
		// Opens a tutorial over the board with this screen's input suspended. Closing it runs
		// CloseTutorial through originEvent.
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
		// サブスクリーンを開く
		SubScreenInitialize(true);
		var originEvent = new UnityEvent();
		originEvent.AddListener(() => CloseTutorial());
		SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
		SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, originEvent);
	}
	private void OpenTutorial_amulet(TUT.TUTORIALID tUTORIALID)
	{
		//ポインターを切る
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
		// サブスクリーンを開く
		SubScreenInitialize(true);
		var originEvent = new UnityEvent();
		// Same as OpenTutorial, but closing restores the amulet window instead of the character
		// view.
		originEvent.AddListener(() => CloseTutorial_amulet());
		SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
		SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, originEvent);
	}

	private void CloseTutorial()
	{
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE);
		// Restores the MULTI character view with tutorialflg set. That path selects again the
		// object remembered when the tutorial opened.
		SubScreenInitialize(false, COMDATA.ESCREEN.CHARA_MULTI, true);
	}
	private void CloseTutorial_amulet()
	{
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE);
		// With tutorialflg set, the amulet return path starts FocusAmulet, which selects the
		// current slot after one frame.
		SubScreenInitialize(false, COMDATA.ESCREEN.CHARA_AMULET, true);
	}
	#endregion
}

#pragma warning restore CS0108
