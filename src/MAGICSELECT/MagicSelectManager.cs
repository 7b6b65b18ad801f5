/*
 * Runs a screen on which one character's current spell list is shown and a spell is added,
 * replaced, deleted, enhanced or given a singular trait, chosen by the mode passed to Initialize.
 * Awake gathers the empty slot markers. Initialize caches the game singletons, saves and changes
 * the battle UI visibility, then builds the book. Pressing the change button or any spell icon
 * calls TouchChange, which checks the choice and opens a confirmation dialog. Its confirm listener
 * starts a Commit routine that edits the save data, plays an effect and calls CloseScreen, which
 * restores the saved UI states and passes on the end events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CALBETEC;
using CALBETEC.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MAGICSELECT
{
/// <summary>
/// Scene singleton for the selection screen. Initialize must run before any button, shortcut or the
/// ADD-mode polling in Update is used, because all of them read references that Initialize caches.
/// </summary>
public class MagicSelectManager : SingletonMonoBehaviour<MAGICSELECT.MagicSelectManager>
{
	/// <summary>
	/// Awake runs before Initialize, so the empty slot markers are already collected when
	/// CommitAddMagic later asks GetEmptySlot for a target position.
	/// </summary>
	private void Awake()
	{
		SetEmptySlot();
	}

	private void SetEmptySlot()
	{
		// GetComponentInChildren searches the object itself first, so this returns the base
		// object's own Transform, and the loop below walks its direct children in hierarchy order.
		var temp = _currentMagicIconBaseDesigne.GetComponentInChildren<Transform>();

		// With no children the list stays empty, and any later GetEmptySlot call would have no
		// position to index into.
		if(temp.childCount == 0)
		{
			return;
		}

		foreach (Transform a in temp)
		{
			// Child order is the slot order: the child at position N marks where the (N+1)th spell
			// of the list is placed, as GetEmptySlot indexes this list by the current spell count.
			_EmptyCmdObjPoint.Add(a.gameObject);
		}
	}

	// Update is called once per frame
	private void Update()
	{
		// Only ADD mode polls. When the list's selected UID differs from the one last seen,
		// UpdateCheck runs for the selected character and the new UID is stored, so the check runs
		// once per selection change instead of every frame.
		if (_eSELECTMAGICMODE == ESELECTMAGICMODE.ADD)
		{
			if(_magicListManager.SelectMagicUID!= _selectUID)
			{
				UpdateCheck(_selectCharaData);
				_selectUID = _magicListManager.SelectMagicUID;
			}
		}
	}

	void UpdateCheck(CHAR.CharaData charaData)
	{
	}

	[SerializeField] GameObject _textTitleLeft;
	[SerializeField] GameObject _rewardMagicIcon;
	[SerializeField] GameObject _textRewardMagicDescription;
	[SerializeField] GameObject _textRewardMagicTextName;
	[SerializeField] GameObject _buttonClose;
	[SerializeField] GameObject _textClose;
	[SerializeField] GameObject _buttonChange;
	[SerializeField] GameObject _textChange;
	[SerializeField] GameObject _magicIconPrefab;
	[SerializeField] GameObject _rewardMPLayout;
	[SerializeField] GameObject _magicGetFXPrefab;
	/// <summary>
	/// Filled by SetEmptySlot in Awake, not in the Inspector; indexed by spell count in
	/// GetEmptySlot.
	/// </summary>
	List<GameObject> _EmptyCmdObjPoint = new List<GameObject>();
	[SerializeField] GameObject _MagicList;
	[SerializeField] GameObject _panelBook;
	[SerializeField] GameObject _currentMagicIconBaseDesigne;
	[SerializeField] GameObject _magicRewardPanel;
	[SerializeField] GameObject _custmizePanel;
	[SerializeField] GameObject _custmizePromptText;
	[SerializeField] GameObject _enhancePanel;
	[SerializeField] GameObject _imageCurrentMagicDescription;
	[SerializeField] GameObject _textEnhanceValue;
	[SerializeField] GameObject _imageCost;
	[SerializeField] GameObject _textCost;
	[SerializeField] GameObject _textCostData;
	MagicListManager _magicListManager;
	/// <summary>
	/// Input record for this opening of the screen: mode, reward, character position, enhance cost,
	/// singular filters, and the cancel and end events that TouchReturn and CloseScreen pass on.
	/// </summary>
	MAGICSELECT.MagicSelectManager_In _magicSelectManager_In;
	SaveData _saveData;
	GameObject _screenBDUI;
	BDUIManager _bDUIManager;
	GameObject _bDUISystemMessage;
	BDUISystemMessage _systemMessage;
	SYS.SystemVariableMaster _systemVariableMaster;
	SYS.ScreenSelectMagicVariable _selectMagicVariable;
	SYS.TextMassage _textMassage;
	BU.BuffDebuffMaster _buffDebuffMaster;
	MAGIC.MagicMaster _magicMaster;
	List<CHAR.CharaData> _charaDatas;
	/// <summary>
	/// Character whose spell list is shown; changed by NextChara and captured by TouchChange when a
	/// confirmation dialog is opened.
	/// </summary>
	CHAR.CharaData _selectCharaData;
	GameObject _selectedMagicCommand;
	MAGIC.Magic _selectedMagic;
	int _selectCommandSeq;
	/// <summary>
	/// Spell built from the reward slot by SetRewardMagic; AddMagic copies its ID into the new
	/// slot, and the ADD, replace and UPDATE dialogs show its name.
	/// </summary>
	MAGIC.Magic _rewardMagic;
	/// <summary>
	/// One shared event for every confirmation dialog; each TouchChange branch clears it before
	/// adding its own Commit listener, so a confirm starts only the routine for the latest request.
	/// </summary>
	UnityEvent _unityEvent_dialog = new UnityEvent();
	[SerializeField] GameObject _nextCharaButton;
	[SerializeField] GameObject _prevCharaButton;
	GameObject _bDUiCharaStatus;
	GameObject _bDUiItem;
	GameObject _bDUiMenu;
	/// <summary>
	/// Position of _selectCharaData in _charaDatas, used by UpdatePaginationButton to decide which
	/// page shortcuts to show.
	/// </summary>
	int _charaIndex;
	/// <summary>
	/// Must be true for the UPDATE branch of TouchChange to go past the warning; it is initialised
	/// to false.
	/// </summary>
	bool _updateFlg = false;
	/// <summary>
	/// Pip objects spawned under _rewardMPLayout, one per MP cost point of the reward spell;
	/// destroyed and refilled by CreMagicIcon.
	/// </summary>
	List<GameObject> _rewardMagicIcons = new List<GameObject>();
	[SerializeField] GameObject _fadePanel;
	ESELECTMAGICMODE _eSELECTMAGICMODE;

	public void Initialize(MAGICSELECT.MagicSelectManager_In magicSelectManager_In)
	{
		// Paired with SwithcDepth(false) in CloseScreen; whatever depth change GameManager makes
		// here stays in effect until the screen closes.
		SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);

		_magicSelectManager_In = magicSelectManager_In;
		_systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
		_selectMagicVariable = _systemVariableMaster.ScreenSelectMagic;
		_magicMaster = SingletonMonoBehaviour<GameManager>.Ins.magicMaster;
		_screenBDUI = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
		_saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
		_bDUIManager = _screenBDUI.GetComponent<BDUIManager>();
		_bDUISystemMessage = _bDUIManager.GetUIObject(EUIOBJ.SYSTEMMESSAGE);
		_systemMessage = _bDUISystemMessage.GetComponent<BDUISystemMessage>();
		_buffDebuffMaster = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster;
		_textMassage = _systemVariableMaster.TextMassage;
		_charaDatas = _saveData.charaDatas;
		_selectedMagicCommand = null;
		_selectedMagic = null;
		_magicListManager = _MagicList.GetComponent<MagicListManager>();
		// The mode is read once here; every switch in this class branches on this cached copy, not
		// on the input record.
		_eSELECTMAGICMODE = _magicSelectManager_In.eSELECTMAGICMODE;

		_bDUiCharaStatus = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS);
		_bDUiItem = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM);
		_bDUiMenu = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.MENU);

		// ADD mode opens on the character whose list position is given by the input's SEQ and
		// stays there, because NextChara returns early in ADD mode. Every other mode starts on the
		// first character. An out-of-range SEQ makes the list indexer throw.
		if (_eSELECTMAGICMODE == ESELECTMAGICMODE.ADD)
		{
			_selectCharaData = _charaDatas[_magicSelectManager_In.SEQ];
			_charaIndex = _magicSelectManager_In.SEQ;
		}
		else
		{
			_selectCharaData = _charaDatas[0];
			_charaIndex = 0;
		}

		// Order matters: all status children are activated first, then the current active states
		// are stored for CloseScreen, then status panels of other characters are hidden. Storing
		// after the reset means CloseScreen restores the three root objects, not the per-character
		// children.
		ShowBDUICharaStatsuRest();
		BackUPBDUIStatus();
		ShowBDUICharaStatsu();


		TextInitialize();

		_buttonClose.GetComponent<Button>().RemoveAllAndAddListener(() => TouchReturn());
		// The change button label starts grey; nothing in this class sets it back to another
		// color.
		_textChange.GetComponent<TextMeshProUGUI>().color = Color.grey;


		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN, false);
		// The fade panel is forced fully transparent before the DOTween fade to 1 over 0.6
		// seconds, so the fade-in starts from zero even if the panel was left visible.
		_fadePanel.GetComponent<CanvasGroup>().alpha = 0;
		_fadePanel.GetComponent<CanvasGroup>().DOFade(1, 0.6f);

		_textTitleLeft.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TITLE_SELECT_REWARD_MAGIC);
		_magicListManager.InitTextLabel(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TITLE_SELECT_MAGIC_LIST_TITLE));

		//button
		GetButton(_nextCharaButton).RemoveAllAndAddListener(() => NextChara(true));
		// Both page buttons call NextChara, which ignores the press in ADD mode and at either end
		// of the list.
		GetButton(_prevCharaButton).RemoveAllAndAddListener(() => NextChara(false));
		_buttonChange.GetComponent<Button>().RemoveAllAndAddListener(() => TouchChange());
		// SetMagicBook builds the reward panel, the spell list and the shortcuts; it runs after
		// the listeners above are set, and is run again on every page change.
		SetMagicBook();

		// Only the SINGULA mode checks its first-time tutorial; CheckTutorial opens it just once
		// per save.
		if (_eSELECTMAGICMODE == ESELECTMAGICMODE.SINGULA)
		{
			CheckTutorial(TUT.TUTORIALID.TR_DUNGEON_008);
		}
	}

	/// <summary>
	/// Each call rebuilds the reward area and the list for _selectCharaData, then resets the
	/// shortcuts.
	/// </summary>
	private void SetMagicBook()
	{
		MagicSetting(_magicSelectManager_In.magicReward, _selectCharaData);
		SetShortCut();
		// The icons get grid navigation four per row, wrapping with Repeat, and the first icon
		// receives focus. Indexing [0] needs the list to hold at least one icon.
		_MagicList.GetComponent<MagicListManager>().GetIcons()
			.Select(GetButton).SetGridNavigationSideToSide(4, SelectableUtility.SelectionWrapMode.Repeat);
		_MagicList.GetComponent<MagicListManager>().GetIcons()[0].GetComponent<Button>().Select();
	}

	/// <summary>
	/// Moves one character forward (true) or back (false), with no wrap. With three characters,
	/// pressing back on the first gives index -1, which is logged and ignored. _charaIndex is set
	/// before the null check on the entry.
	/// </summary>
	void NextChara(bool Flg)
	{
		if (_eSELECTMAGICMODE == ESELECTMAGICMODE.ADD)
		{
			return;
		}

		// The current position is found again by SEQ rather than taken from _charaIndex, so the
		// step starts from the character actually displayed.
		int tempindex = _charaDatas.FindIndex(cd => cd.SEQ == _selectCharaData.SEQ);
		if (Flg == true)
		{
			tempindex++;
		}
		else
		{
			tempindex--;
		}

		if (tempindex < 0 || _charaDatas.Count <= tempindex)
		{
			Debug.Log("Index Over tempindex: " + tempindex);
			return;
		}

		CHAR.CharaData selectedChara = _charaDatas[tempindex];
		_charaIndex = tempindex;

		if (selectedChara == null)
		{
			Debug.Log("Index none");
			return;
		}

		if (Flg == true)
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
		}
		else
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
		}

		// Rebuilding follows the same steps as Initialize except the backup: the reset and show
		// pair hides every other character's status panel, then the book and the shortcuts are
		// rebuilt.
		_selectCharaData = selectedChara;
		ShowBDUICharaStatsuRest();
		ShowBDUICharaStatsu();
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.SELECT);
		SetMagicBook();
		// SetMagicBook has already selected the first icon. Indexing [0] still needs a non-empty
		// list; the null test covers only a destroyed or missing first entry.
		if (_MagicList.GetComponent<MagicListManager>().GetIcons()[0] != null)
		{
			_MagicList.GetComponent<MagicListManager>().GetIcons()[0].GetComponent<Button>().Select();
		}

		SetShortCut();
	}

	/// <summary>
	/// Activates every direct child of the battle status UI. Used before hiding other characters'
	/// panels and before CloseScreen restores the saved states.
	/// </summary>
	private void ShowBDUICharaStatsuRest()
	{
		foreach (Transform tf in _bDUiCharaStatus.GetComponentInChildren<Transform>())
		{
			tf.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Active states of the status, item and menu roots, taken once in Initialize and put back in
	/// CloseScreen.
	/// </summary>
	bool _backupBduiActie_Status;
	bool _backupBduiActie_Item;
	bool _backupBduiActie_Menu;
	/// <summary>
	/// Records activeInHierarchy for the three roots, then forces the status UI visible and hides
	/// item and menu while this screen is open. A root whose parent is inactive is recorded as
	/// false.
	/// </summary>
	private void BackUPBDUIStatus()
	{
		_backupBduiActie_Status = _bDUiCharaStatus.activeInHierarchy;
		_backupBduiActie_Item = _bDUiItem.activeInHierarchy;
		_backupBduiActie_Menu = _bDUiMenu.activeInHierarchy;

		if (_backupBduiActie_Status == false)
		{
			_bDUiCharaStatus.SetActive(true);
		}

		if (_backupBduiActie_Item == true)
		{
			_bDUiItem.SetActive(false);
		}

		if (_backupBduiActie_Menu == true)
		{
			_bDUiMenu.SetActive(false);
		}
	}

	private void ShowBDUICharaStatsu()
	{
		// Sorting order 90 puts the status canvas at a fixed layer for this screen; the value is
		// not restored by CloseScreen.
		_bDUiCharaStatus.GetComponent<Canvas>().sortingOrder = 90;

		foreach (Transform tf in _bDUiCharaStatus.GetComponentInChildren<Transform>())
		{
			// A child carrying BDUIStatusManager is a per-character panel and stays visible only
			// when its CharaSEQ matches the selected character; any other child is forced visible.
			if (tf.gameObject.gameObject.GetComponent<BDUIStatusManager>() != null)
			{
				if (tf.gameObject.GetComponent<BDUIStatusManager>().CharaSEQ != _selectCharaData.SEQ)
				{
					tf.gameObject.SetActive(false);
				}
			}
			else
			{
				tf.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Null-conditional: a missing GameObject gives a null Button instead of throwing.
	/// </summary>
	Button GetButton(GameObject obj) => obj?.GetComponent<Button>();

	private int _selectUID; // アップデート処理の為、どの魔法を選択状態なのかのデータ
	/// <summary>
	/// Object that had UI focus when a dialog or tutorial opened; SubScreenInitialize(false) gives
	/// the focus back to it.
	/// </summary>
	GameObject _prevSelectedObj;

	//ShortCut
	public void SubScreenInitialize(bool flg)
	{
		// true locks this screen while a dialog or tutorial sits on top: shortcuts, pointer and
		// description board are cleared, input is disabled and the focused object is remembered.
		// false reverses the lock, rebuilds the shortcuts and gives the focus back. Every
		// confirmation and tutorial path calls true first, and its cancel callback calls false.
		if (flg == true)
		{
			ShortCutUIManager.Ins.ClearShortCut();
			SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
			SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
			gameObject.GetComponent<CanvasGroup>().interactable = false;
			gameObject.GetComponent<GraphicRaycaster>().SetEnable(false);
			_prevSelectedObj = EventSystem.current.currentSelectedGameObject;
		}
		else
		{
			gameObject.GetComponent<CanvasGroup>().interactable = true;
			gameObject.GetComponent<GraphicRaycaster>().SetEnable(true);
			SetShortCut();
			if (_prevSelectedObj != null)
			{
				// The remembered object must carry a Button; a focused object without one would
				// make this throw.
				_prevSelectedObj.GetComponent<Button>().Select();
			}
		}
	}

	/// <summary>
	/// Rebuilds the shortcut bar from scratch: Back on the bottom right always, then the change
	/// button with a label that depends on the mode, both calling the same handlers as the
	/// on-screen buttons.
	/// </summary>
	public void SetShortCut()
	{
		ShortCutUIManager.Ins.ClearShortCut();
		ShortCutUIManager.Ins.SetConsole(_buttonClose, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false, "", false, false, false, 1,  (() => TouchReturn()  ));
		switch (_eSELECTMAGICMODE)
		{
			case ESELECTMAGICMODE.ADD:
				ShortCutUIManager.Ins.SetConsole(_buttonChange, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_MAGICREPLACE.ToString()), false, false, "", false, false, false, 1, (() => TouchChange()));
				break;
			case ESELECTMAGICMODE.DEL:
				ShortCutUIManager.Ins.SetConsole(_buttonChange, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_MAGICDEL.ToString()), false, false, "", false, false, false, 1, (() => TouchChange()));
				break;
			case ESELECTMAGICMODE.ENHANCE:
				ShortCutUIManager.Ins.SetConsole(_buttonChange, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_MAGICENHANCE.ToString()), false, false, "", false, false, false, 1, (() => TouchChange()));
				break;
			case ESELECTMAGICMODE.UPDATE:
				ShortCutUIManager.Ins.SetConsole(_buttonChange, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_MAGICUPDATE.ToString()), false, false, "", false, false, false, 1, (() => TouchChange()));
				break;
			case ESELECTMAGICMODE.SINGULA:
				ShortCutUIManager.Ins.SetConsole(_buttonChange, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECISION.ToString()), false, false, "", false, false, false, 1, (() => TouchChange()));
				break;
		}

		// Page shortcuts are added last, after the mode action shortcut.
		UpdatePaginationButton();
	}

	/// <summary>
	/// Adds page shortcuts only where a move is possible. With three characters, index 0 gets only
	/// Next, index 2 only Previous, index 1 both. ADD mode and a single character return before
	/// SetRestNP, so the flag is set to true only when paging applies; CloseScreen sets it to false
	/// again.
	/// </summary>
	private void UpdatePaginationButton()
	{
		if (_eSELECTMAGICMODE == ESELECTMAGICMODE.ADD)
		{
			return;
		}

		if (_charaDatas.Count == 1)
		{
			return;
		}

		if (_charaIndex != 0)
		{
			ShortCutUIManager.Ins.SetConsole(_prevCharaButton, ESHORTCUTLAYOUT.TOP_L, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_PREVIOUSPAGE.ToString()), false, false, "", false, false, false, 1, (() => NextChara(false)));
		}

		if (_charaIndex + 1 != _charaDatas.Count)
		{
			ShortCutUIManager.Ins.SetConsole(_nextCharaButton, ESHORTCUTLAYOUT.TOP_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NEXTPAGE.ToString()), false, false, "", false, false, false, 1, (() => NextChara(true)));
		}
		ShortCutUIManager.Ins.SetRestNP(true);
	}


	/// <summary>
	/// Arranges the top panels for the mode, then always rebuilds the list via SetCurrentMagic.
	/// UPDATE and DEL clear the reward area; ADD shows the reward; ENHANCE and SINGULA hide the
	/// reward and show the customise prompt.
	/// </summary>
	private void MagicSetting(MAGICSELECT.MagicReward magicReward, CHAR.CharaData charaData)
	{
		Debug.Log("新規魔法");

		//フラグに応じ、挙動を変更する
		switch (_eSELECTMAGICMODE)
		{
			case ESELECTMAGICMODE.UPDATE:
				SetRewardMagic(charaData, null, false);
				break;
			case ESELECTMAGICMODE.DEL:
				//魔法の破棄
				SetRewardMagic(charaData, null, false);
				_magicRewardPanel.SetActive(false);
				_custmizePanel.SetActive(true);
				_custmizePromptText.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SELECT_MAGIC_DELETE);
				break;
			case ESELECTMAGICMODE.ADD:
				//魔法の追加
				SetRewardMagic(charaData, magicReward);
				break;
			case ESELECTMAGICMODE.ENHANCE:
				_imageCurrentMagicDescription.SetActive(false);
				_rewardMagicIcon.SetActive(false);
				_enhancePanel.SetActive(true);
				// The enhance cost is filled in from the input's enhanceData. A cost type other
				// than LACRIMA or JWALE hides both the cost icon and the cost number.
				_textCost.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_COST);
				_textCostData.GetComponent<TextMeshProUGUI>().text = _magicSelectManager_In.enhanceData.CostNum.ToString();
				switch (_magicSelectManager_In.enhanceData.eCOSTTYPE)
				{
					case ECOSTTYPE.LACRIMA:
						// Find on the icon list must match an entry for this value type; a missing
						// entry makes the ICONIMAGE access throw.
						_imageCost.GetComponent<Image>().sprite = _systemVariableMaster.SystemImage.SystemStatusIcons.Find(ss => ss.ID == COMDATA.EVALUTYPE.LACRIMA).ICONIMAGE;
						break;
					case ECOSTTYPE.JWALE:
						_imageCost.GetComponent<Image>().sprite = _systemVariableMaster.SystemImage.SystemStatusIcons.Find(ss => ss.ID == COMDATA.EVALUTYPE.JEWEL).ICONIMAGE;
						break;
					default:
						_imageCost.SetActive(false);
						_textCostData.SetActive(false);
						break;

				}
				_enhancePanel.SetActive(false);
				_magicRewardPanel.SetActive(false);
				_custmizePanel.SetActive(true);
				_custmizePromptText.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SELECT_MAGIC_ENHANCE);
				break;
			case ESELECTMAGICMODE.SINGULA:
				// SINGULA shares the ENHANCE layout and prompt text, without the cost setup.
				_imageCurrentMagicDescription.SetActive(false);
				_rewardMagicIcon.SetActive(false);
				_enhancePanel.SetActive(true);
				_enhancePanel.SetActive(false);
				_magicRewardPanel.SetActive(false);
				_custmizePanel.SetActive(true);
				_custmizePromptText.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SELECT_MAGIC_ENHANCE);
				break;
		}
		// Runs for every mode so the left page always lists the character's current spells.
		SetCurrentMagic(charaData);
	}

	/// <summary>
	/// Sets the fixed button labels and empties the reward name and description, so the reward area
	/// is blank until SetRewardMagic fills it.
	/// </summary>
	private void TextInitialize()
	{
		_textChange.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECISION);
		_textClose.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RETURN);

		_textRewardMagicTextName.GetComponent<TextMeshProUGUI>().text = "";
		_textRewardMagicDescription.GetComponent<TextMeshProUGUI>().text = "";
	}

	#region 設定処理 SET
	/// <summary>
	/// With viewFlg true it shows the reward: the spell comes from the master by the reward's ID,
	/// cloned with the reward's extra data, and is stored in _rewardMagic. A null reward or an ID
	/// missing from the master falls back to the clearing branch and logs. With viewFlg false it
	/// destroys the cost pips, hides the icon and empties both texts.
	/// </summary>
	private void SetRewardMagic(CHAR.CharaData charaData, MAGICSELECT.MagicReward magicReward = null, bool viewFlg = true)
	{
		if (viewFlg == true)
		{
			if (magicReward == null)
			{
				SetRewardMagic(charaData, null, false);
				Debug.Log("MagicMaster 設定エラー: IDに指定されたMagicが登録されていません ID");
				return;
			}

			MAGIC.Magic magic = _magicMaster.MAGICs.Find(mg => mg.ID == magicReward.magicSlotData.EMAGICID)?.CloneMagic(magicReward.magicSlotData.ExMagic);
			if (magic == null)
			{
				SetRewardMagic(charaData, null, false);
				Debug.Log("MagicMaster 設定エラー: IDに指定されたMagicが登録されていません ID" + magicReward.magicSlotData.EMAGICID);
				return;
			}

			_rewardMagicIcon.SetActive(true);

			CreMagicIcon(_rewardMagicIcons, _rewardMPLayout, magic);

			_textRewardMagicTextName.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, magic.ID.ToString()); ;
			_textRewardMagicDescription.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetMagicDiscription(magic.ID, magicReward.magicSlotData, false, charaData);
			_rewardMagic = magic;

			MagicCommandManager.MagicViewData magicViewData = new MagicCommandManager.MagicViewData();
			magicViewData.MagicPosition = COMDATA.COMMANDID.NONE;
			magicViewData.Magic = magic;
			// The icon takes this screen's canvas sorting order so it draws at the same layer as
			// the screen.
			magicViewData.SortingOder = gameObject.GetComponent<Canvas>().sortingOrder;

			CalcDamageData _calcDamageData = new CalcDamageData();
			_calcDamageData.charaData = charaData;
			_calcDamageData.magicdata = magic;
			// The power shown is computed for this character, with MpCost set to the character's
			// Mp value, and with the reward's extra data.
			_calcDamageData.MpCost = charaData.Mp;
			_calcDamageData.exMagic = magicReward.magicSlotData.ExMagic;
			magicViewData.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(_calcDamageData);
			magicViewData.Cost = magic.MPCOST;
			magicViewData.CurrentMaxMp = charaData.Mp;
			magicViewData.magicSlotData = magicReward.magicSlotData;


			// The reward icon displays only; it cannot be clicked or focused.
			_rewardMagicIcon.GetComponent<CanvasGroup>().interactable = false;
			_rewardMagicIcon.GetComponent<MagicCommandManager>().Init(magicViewData);
		}
		else
		{
			DelMagicIcon(_rewardMagicIcons);
			_rewardMagicIcon.SetActive(false);
			_textRewardMagicTextName.GetComponent<TextMeshProUGUI>().text = "";
			_textRewardMagicDescription.GetComponent<TextMeshProUGUI>().text = "";
		}
	}

	/// <summary>
	/// Destroys every object in the list, then empties it, so the list never keeps references to
	/// destroyed objects.
	/// </summary>
	private void DelMagicIcon(List<GameObject> icons)
	{
		icons.ForEach(rm => Destroy(rm));
		icons.Clear();
	}

	/// <summary>
	/// Replaces the previous pips with one new prefab instance per MP cost point under pearent. A
	/// cost of 3 gives 3 pips; a cost of 0 or less gives none.
	/// </summary>
	private void CreMagicIcon(List<GameObject> icons, GameObject pearent, MAGIC.Magic magic)
	{
		DelMagicIcon(icons);
		for (int i = 0; i < magic.MPCOST; i++)
		{
			var temp = GameObject.Instantiate(_magicIconPrefab);
			temp.transform.SetParent(pearent.transform);
			icons.Add(temp);
		}
	}

	/// <summary>
	/// Enhance bonus: ceiling of base power times 1.1, divided by 10, at least 1, then floored.
	/// Base power 45 gives 49.5, ceiling 50, 5.0, so 5. Base power 8 gives 8.8, ceiling 9, 0.9,
	/// raised to 1. CommitEnhanceMagic adds this amount to the slot's Value.
	/// </summary>
	private int GetEnhanceValue(MAGIC.Magic magic)
	{
		//メリットがない。
		float temp = Mathf.Ceil(SingletonMonoBehaviour<UtilityManager>.Ins.CalcBasePower(magic) * 1.1f) / 10;
		if (temp <= 1)
		{
			temp = 1;
		}

		return Mathf.FloorToInt(temp);
	}

	/// <summary>
	/// Touch handler attached to each icon in ENHANCE mode. It shows the not-enhanceable text, or
	/// the effect label followed by "+" and the bonus from GetEnhanceValue.
	/// </summary>
	private void UpdateEnhanceValue(MAGIC.Magic magic)
	{
		if (magic.NOT_ENHANCE == true)
		{
			_textEnhanceValue.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NOT_ENHANCE);
			return;
		}

		int temp_int = GetEnhanceValue(magic);
		Debug.Log(magic.ID.ToString() + "VALUE " + temp_int);
		_textEnhanceValue.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SELECTMAGIC_EFFECT_VALUE) + "+" + temp_int.ToString();
	}

	/// <summary>
	/// 同一エレメントの魔法IDを取得する
	/// </summary>
	/// <param name="eMAGICID"></param>
	/// <returns></returns>
	private List<MAGIC.EMAGICID> GetAllLevelMagic(MAGIC.EMAGICID eMAGICID)
	{
		//同一エレメントの魔法IDを取得する
		List<MAGIC.EMAGICID> temp_list = new List<MAGIC.EMAGICID>();
		var findtemp = _magicMaster.MAGICs.Find(mg => mg.ID == eMAGICID);
		string strTemp = eMAGICID.ToString(); ;
		// The prefix is the enum name up to and including the first underscore, so a name such as
		// X_2 gives X_, which is then looked up with the suffixes 1, 2 and 3. Without an
		// underscore IndexOf is -1 and the prefix is empty, so the lookups are for names "1", "2"
		// and "3".
		int index = strTemp.IndexOf("_");
		string tempstrmagic = strTemp.Substring(0, index + 1);
		Debug.Log("抽出Magic ID" + tempstrmagic);
		MAGIC.Magic temp_magic = null;
		// The IDs are added in level order 1, 2, 3, and a level with no master entry is left out,
		// so the result holds between zero and three IDs.
		temp_magic = GetMagic(tempstrmagic, "1");
		if (temp_magic != null)
		{
			temp_list.Add(temp_magic.ID);
		}

		temp_magic = GetMagic(tempstrmagic, "2");
		if (temp_magic != null)
		{
			temp_list.Add(temp_magic.ID);
		}

		temp_magic = GetMagic(tempstrmagic, "3");
		if (temp_magic != null)
		{
			temp_list.Add(temp_magic.ID);
		}

		Debug.Log("対象魔法検索結果" + temp_list.Count.ToString());
		return temp_list;
	}

	private MAGIC.Magic GetMagic(string strmagic, string lv)
	{
		// Compares the enum's name text with prefix plus level, so it matches only when the enum
		// member name is exactly that string.
		return _magicMaster.MAGICs.Find(mg => mg.ID.ToString() == strmagic + lv);
	}

	/// <summary>
	/// 現在の魔法をセットする
	/// </summary>
	private void SetCurrentMagic(CHAR.CharaData charaData, bool noRaritySort = false)
	{
		// Builds one view entry per slot of the current lacryma, in list order. Each slot's ID
		// must be in the magic master, and the spell is cloned with the slot's extra data. The
		// slot's Value is passed as exvalue, so enhancements already applied change the power
		// shown.
		int tempindex = 0;
		List<MagicCommandManager.MagicViewData> magicViewDatas = new List<MagicCommandManager.MagicViewData>();
		foreach (MAGIC.MagicSlotData ml in charaData.PlayerData.currentLacryma.MagicList)
		{
			{
				MagicCommandManager.MagicViewData magicViewData = new MagicCommandManager.MagicViewData();
				MAGIC.Magic magic = _magicMaster.MAGICs.Find(mg => mg.ID == ml.EMAGICID).CloneMagic(ml.ExMagic);
				magicViewData.MagicPosition = COMDATA.COMMANDID.NONE;
				magicViewData.Magic = magic;

				CalcDamageData _calcDamageData = new CalcDamageData();
				_calcDamageData.charaData = charaData;
				_calcDamageData.magicdata = magic;
				_calcDamageData.exvalue = ml.Value;
				_calcDamageData.MpCost = charaData.Mp;
				_calcDamageData.exMagic = ml.ExMagic;
				magicViewData.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(_calcDamageData);
				magicViewData.Cost = magic.MPCOST;
				magicViewData.CurrentMaxMp = charaData.Mp;
				magicViewData.SortingOder = gameObject.GetComponent<Canvas>().sortingOrder;
				magicViewData.magicSlotData = ml;

				// In ENHANCE mode each icon also carries a touch event that shows the bonus for
				// that spell, using the magic captured in this iteration.
				if (_eSELECTMAGICMODE == ESELECTMAGICMODE.ENHANCE)
				{
					UnityEvent TouchEvent = new UnityEvent();
					TouchEvent.AddListener(() => UpdateEnhanceValue(magic));
					magicViewData.TouchEvent = TouchEvent;
				}

				magicViewDatas.Add(magicViewData);

				{
					// Both SEQ and UID take the slot UID. This is the value the list manager
					// returns as SelectMagicUID, which DelMagic, CommitEnhanceMagic and CommitFx
					// use to find the slot again.
					magicViewData.SEQ = ml.UID;
					magicViewData.UID = ml.UID;
				}

				tempindex++;
			}
		}

		// noRaritySort is passed on to the list manager; CommitFx sets it to true when it rebuilds
		// after a singular is applied.
		_MagicList.GetComponent<MagicListManager>().Init(magicViewDatas, charaData, _panelBook, COMDATA.EBOOKPOS.LEFT, false, COMDATA.ESCREEN.SELECTMAGIC, gameObject, noRaritySort);
		foreach (GameObject temp in _MagicList.GetComponent<MagicListManager>().GetIcons())
		{
			// After Init, every icon's click is rebound to TouchChange, so clicking a spell icon
			// confirms just as the change button does.
			temp.GetComponent<Button>().RemoveAllAndAddListener(() => TouchChange());
		}

		// The mode-specific refresh runs after Init, so it works on the icons just created.
		switch (_eSELECTMAGICMODE)
		{
			case ESELECTMAGICMODE.UPDATE:
				_MagicList.GetComponent<MagicListManager>().UpdateFx();
				break;
			case ESELECTMAGICMODE.ENHANCE:
				_MagicList.GetComponent<MagicListManager>().UpdateEnhance();
				break;
			case ESELECTMAGICMODE.SINGULA:
				_MagicList.GetComponent<MagicListManager>().UpdateSingulaIcon(_magicSelectManager_In.Singulars, _magicSelectManager_In.eSELECTMAGICMODE_SUB, _magicSelectManager_In.eRARITY, _magicSelectManager_In.eMAGICTYPE);
				break;
		}
	}

	#endregion 設定処理 SET

	#region 決定処理制御
	/// <summary>
	/// Checks the request for the current mode and opens a confirmation dialog. A failed check pops
	/// a two-second warning and leaves the screen open. Success locks the screen with
	/// SubScreenInitialize(true). Cancel unlocks it, and confirm starts the Commit routine for the
	/// character captured at this moment.
	/// </summary>
	public void TouchChange()
	{
		string tempstring = "";
		CHAR.CharaData charaData = _selectCharaData;
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
		Debug.Log("==> Call TouchChange");
		StringConv stringConv = new StringConv();

		UnityEvent cancelEvent = new UnityEvent();
		cancelEvent.AddListener(() => SubScreenInitialize(false));

		switch (_eSELECTMAGICMODE)
		{
			case ESELECTMAGICMODE.UPDATE:

				// UPDATE continues only when _updateFlg is true.
				if (_updateFlg == false)
				{
					SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_DONT_UPDATE), COMDATA.ETEXTTYPE.WARNING, 2f);
					break;
				}

				SubScreenInitialize(true);

				tempstring = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _rewardMagic.ID.ToString()) + "\n" +
									  SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_LEVELUP);
				_unityEvent_dialog.RemoveAllListeners();
				_unityEvent_dialog.AddListener(() => StartCoroutine(CommitChangeMagic(charaData)));
				SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(tempstring, _unityEvent_dialog, false, cancelEvent: cancelEvent);
				break;
			case ESELECTMAGICMODE.DEL:
				//魔法の破棄
				if ((_magicListManager.SelectedMagicCommand == null))
				{
					SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_DONT_SELECT), COMDATA.ETEXTTYPE.WARNING, 2f);
					break;
				}

				// Deleting needs more spells than the configured minimum: with a minimum of 10, a
				// list of 10 spells is refused and the minimum is shown in the warning.
				if (charaData.PlayerData.currentLacryma.MagicList.Count <= _systemVariableMaster.ScreenSelectMagic.MagicDelMin)
				{
					stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MSG_SELECT_MAGIC_DEL_MIN);
					stringConv.VALUE = _systemVariableMaster.ScreenSelectMagic.MagicDelMin.ToString();
					var msg = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);

					SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(msg, COMDATA.ETEXTTYPE.WARNING, 2f);
					break;
				}

				SubScreenInitialize(true);

				_unityEvent_dialog.RemoveAllListeners();
				_unityEvent_dialog.AddListener(() => StartCoroutine(CommitDeleteMagic(charaData)));
				stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_DEL);
				stringConv.CARD = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _magicListManager.SelectedMagic.ID.ToString());
				tempstring = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);
				SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(tempstring, _unityEvent_dialog, false, cancelEvent: cancelEvent);
				break;
			case ESELECTMAGICMODE.ADD:
				//魔法の追加
				if (charaData.PlayerData.currentLacryma.MagicList.Count == 20 || _magicSelectManager_In.ReplaceCard == true)
				{
					if (_magicListManager.SelectedMagic == null)
					{
						SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_DONT_SELECT), COMDATA.ETEXTTYPE.WARNING, 2f);
						break;
					}

					SubScreenInitialize(true);

					stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CHANGECONFIRMATION);
					stringConv.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _magicListManager.SelectedMagic.ID.ToString());
					stringConv.CARD = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _rewardMagic.ID.ToString());
					tempstring = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);
					_unityEvent_dialog.RemoveAllListeners();
					_unityEvent_dialog.AddListener(() => StartCoroutine(CommitChangeMagic(charaData)));
					SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(tempstring, _unityEvent_dialog, false,cancelEvent: cancelEvent);
					break;
				}
				else if (charaData.PlayerData.currentLacryma.MagicList.Count < 20)
				{
					SubScreenInitialize(true);
					stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_ADD);
					stringConv.CARD = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _rewardMagic.ID.ToString());
					tempstring = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);
					_unityEvent_dialog.RemoveAllListeners();
					_unityEvent_dialog.AddListener(() => StartCoroutine(CommitAddMagic(charaData)));
					SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(tempstring, _unityEvent_dialog, false, cancelEvent: cancelEvent);
					break;
				}

				break;
			case ESELECTMAGICMODE.ENHANCE:
				if (_magicListManager.SelectedMagic == null)
				{
					SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_DONT_SELECT), COMDATA.ETEXTTYPE.WARNING, 2f);
					break;
				}

				// The cost is only checked here; CommitEnhanceMagic subtracts it after the dialog
				// is confirmed. A shortfall returns straight away, with the same effect as break,
				// since nothing follows the outer switch.
				switch (_magicSelectManager_In.enhanceData.eCOSTTYPE)
				{
					case ECOSTTYPE.LACRIMA:
						// The LACRIMA cost is paid from the LIFE entry of the save's lacrima list,
						// which Find must locate.
						if (_saveData.lacrimaDatas.Find(la => la.eLACRIMAID == LA.ELACRIMAID.LIFE).Number < _magicSelectManager_In.enhanceData.CostNum)
						{
							SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_REST_COST_SHORTAGE), COMDATA.ETEXTTYPE.WARNING, 2f);
							return;
						}
						break;
					case ECOSTTYPE.JWALE:
						if (_saveData.JEWEL < _magicSelectManager_In.enhanceData.CostNum)
						{
							SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SHOP_WARN_LEAK_OF_MONEY), COMDATA.ETEXTTYPE.WARNING, 2f);
							return;
						}
						break;
				}


				if (_magicListManager.SelectedMagic.NOT_ENHANCE == true)
				{
					SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NOT_ENHANCE), COMDATA.ETEXTTYPE.WARNING, 2f);
					break;
				}

				SubScreenInitialize(true);
				stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_ENHANCE);
				stringConv.CARD = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _magicListManager.SelectedMagic.ID.ToString());
				tempstring = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);
				_unityEvent_dialog.RemoveAllListeners();
				_unityEvent_dialog.AddListener(() => StartCoroutine(CommitEnhanceMagic(charaData)));
				SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(tempstring, _unityEvent_dialog, false,cancelEvent: cancelEvent);
				break;
			case ESELECTMAGICMODE.SINGULA:
				if (_magicListManager.SelectedMagic == null)
				{
					SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_DONT_SELECT), COMDATA.ETEXTTYPE.WARNING, 2f);
					break;
				}

				// A slot that already has a singular trait is refused, so each slot gets at most
				// one.
				if (_magicListManager.SelectMagicSlotData.ExMagic.eSINGULAR != MAGIC.ESINGULAR.NONE)
				{
					SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NOT_ENHANCE), COMDATA.ETEXTTYPE.WARNING, 2f);
					break;
				}

				// The sub-mode narrows the allowed targets: RARITY requires the input's rarity,
				// CARDTYPE requires the input's spell type. Any other sub-mode applies no filter
				// here.
				switch (_magicSelectManager_In.eSELECTMAGICMODE_SUB)
				{
					case ESELECTMAGICMODE_SUB.RARITY:
						if (_magicListManager.SelectedMagic.RARITY != _magicSelectManager_In.eRARITY)
						{
							SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NOT_ENHANCE), COMDATA.ETEXTTYPE.WARNING, 2f);
							return;
						}
						break;
					case ESELECTMAGICMODE_SUB.CARDTYPE:
						if (_magicListManager.SelectedMagic.TYPE != _magicSelectManager_In.eMAGICTYPE)
						{
							SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NOT_ENHANCE), COMDATA.ETEXTTYPE.WARNING, 2f);
							return;
						}
						break;
				}

				// The utility's own check on the offered singulars against the selected spell; a
				// false result shows the same not-enhanceable warning as the other refusals.
				if (SingletonMonoBehaviour<UtilityManager>.Ins.CheckSelectSingular(_magicSelectManager_In.Singulars, _magicListManager.SelectedMagic) == false)
				{
					SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NOT_ENHANCE), COMDATA.ETEXTTYPE.WARNING, 2f);
					break;
				}

				if (_magicListManager.SelectedMagic.NOT_ENHANCE == true)
				{
					SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NOT_ENHANCE), COMDATA.ETEXTTYPE.WARNING, 2f);
					break;
				}

				SubScreenInitialize(true);
				stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_SELECT_MAGIC_ENHANCE);
				stringConv.CARD = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _magicListManager.SelectedMagic.ID.ToString());
				tempstring = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);
				_unityEvent_dialog.RemoveAllListeners();
				// Unlike the other modes, the confirm calls CommitSingulaMagic directly; that
				// method then starts the CommitFx coroutine itself.
				_unityEvent_dialog.AddListener(() => CommitSingulaMagic(charaData));
				SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(tempstring, _unityEvent_dialog, false, cancelEvent: cancelEvent);
				break;
		}
	}

	/// <summary>
	/// 魔法を追加する
	/// </summary>
	/// <returns></returns>
	private IEnumerator CommitAddMagic(CHAR.CharaData charaData)
	{
		// Appends the reward to the character's list, animates the reward icon into the next empty
		// slot, and closes the screen.
		Debug.Log("=> Call CommitAddMagic()");

		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
		// Input is shut off first (raycaster, change button, shortcuts, canvas group, icon
		// navigation), so no second confirm can start while the animation plays.
		gameObject.GetComponent<GraphicRaycaster>().SetEnable(false);
		_buttonChange.GetComponent<Button>().onClick.RemoveAllListeners();
		ShortCutUIManager.Ins.ClearShortCut();
		StopControl();
		_MagicList.GetComponent<MagicListManager>().GetIcons().Select(GetButton).SetCleanNavigation();

		// The target slot must be taken before AddMagic: GetEmptySlot indexes by the current spell
		// count, so with 7 spells it returns marker 7, the slot the new eighth spell fills. After
		// adding it would return marker 8.
		var selobj = GetEmptySlot(charaData);
		Debug.Log("■移動ポジション" + selobj.transform.position);
		AddMagic(charaData);

		Vector3[] path = { _rewardMagicIcon.transform.position, selobj.transform.position };
		// The target slot fades out while the icon flies along a two-point Catmull-Rom path; both
		// take EffectWait seconds, and the particle effect starts on the slot when the move
		// completes.
		selobj.GetComponent<CanvasGroup>().DOFade(0, _selectMagicVariable.EffectWait);
		_rewardMagicIcon.transform.DOScale(new Vector3(0.98f, 0.98f), _selectMagicVariable.EffectWait );
		_rewardMagicIcon.transform.DOPath(path, _selectMagicVariable.EffectWait, PathType.CatmullRom, PathMode.Full3D, 10)
			.SetEase(_selectMagicVariable.MoveIconEase).OnComplete(
				() =>
				{
					Debug.Log(_rewardMagicIcon.transform.position);
					SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.MAGIC_INSERT);
					var tempObj = GameObject.Instantiate(_magicGetFXPrefab);
					tempObj.transform.SetParent(selobj.transform);
					tempObj.transform.localPosition = Vector3.zero;
					tempObj.GetComponent<ParticleSystem>().Play();
				});

		// Waiting twice EffectWait lets the move finish before closing: with EffectWait 0.5 the
		// icon lands at 0.5 seconds and the screen closes at 1.0.
		yield return new WaitForSeconds(_selectMagicVariable.EffectWait * 2);

		CloseScreen();
	}

	/// <summary>
	/// Returns the empty slot marker whose index equals the current spell count. A count equal to
	/// or above the number of markers makes the list indexer throw.
	/// </summary>
	private GameObject GetEmptySlot(CHAR.CharaData charaData)
	{
		Debug.Log(_EmptyCmdObjPoint[charaData.PlayerData.currentLacryma.MagicList.Count].name);
		return _EmptyCmdObjPoint[charaData.PlayerData.currentLacryma.MagicList.Count];
	}

	/// <summary>
	/// 魔法を強化する
	/// </summary>
	/// <returns></returns>
	private IEnumerator CommitEnhanceMagic(CHAR.CharaData charaData)
	{
		// Raises the selected slot's Value by GetEnhanceValue, pays the cost, plays the effect on
		// the selected icon, rebuilds the list after one EffectWait so the new power is shown, and
		// closes after another.
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
		gameObject.GetComponent<GraphicRaycaster>().SetEnable(false);
		_buttonChange.GetComponent<Button>().onClick.RemoveAllListeners();
		ShortCutUIManager.Ins.ClearShortCut();
		StopControl();
		_MagicList.GetComponent<MagicListManager>().GetIcons().Select(GetButton).SetCleanNavigation();

		GameObject selectObj = _magicListManager.SelectedMagicCommand;
		var UID = _MagicList.GetComponent<MagicListManager>().SelectMagicUID;
		// The slot is found again by the UID the list reports as selected, and the bonus is
		// computed from a clone that includes the slot's extra data.
		MAGIC.MagicSlotData magicData = charaData.PlayerData.currentLacryma.MagicList.Find(mg => mg.UID == UID);
		var tempMagic = _magicMaster.MAGICs.Find(mg => mg.ID == magicData.EMAGICID).CloneMagic(magicData.ExMagic);
		magicData.Value += GetEnhanceValue(tempMagic);
		Debug.Log(string.Format("=> Call CommitEnhanceMagic() charaID {0} MagicID {1}", charaData.PlayerData.eCHARAID, tempMagic.ID));

		switch (_magicSelectManager_In.enhanceData.eCOSTTYPE)
		{
			case ECOSTTYPE.LACRIMA:
				// The cost checked in TouchChange is paid here; no other cost type takes anything.
				_saveData.lacrimaDatas.Find(la => la.eLACRIMAID == LA.ELACRIMAID.LIFE).Number -= _magicSelectManager_In.enhanceData.CostNum;
				break;
			case ECOSTTYPE.JWALE:
				_saveData.JEWEL -= _magicSelectManager_In.enhanceData.CostNum;
				break;
		}

		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.MAGIC_INSERT);
		var tempObj = GameObject.Instantiate(_magicGetFXPrefab);
		tempObj.transform.SetParent(selectObj.transform);
		tempObj.transform.localPosition = Vector3.zero;
		tempObj.GetComponent<ParticleSystem>().Play();
		yield return new WaitForSeconds(_selectMagicVariable.EffectWait * 1);
		SetCurrentMagic(charaData);
		yield return new WaitForSeconds(_selectMagicVariable.EffectWait * 1);
		CloseScreen();
	}

	/// <summary>
	/// 特性を作る
	/// </summary>
	/// <returns></returns>
	private void CommitSingulaMagic(CHAR.CharaData charaData)
	{
		// Applies a singular trait to the selected slot and hands off to CommitFx for the effect
		// and result dialog. Unlike the other commits it leaves the raycaster on, but StopControl
		// still blocks the canvas group.
		Debug.Log("=> Call CommitSingulaMagic()");

		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
		_buttonChange.GetComponent<Button>().onClick.RemoveAllListeners();
		ShortCutUIManager.Ins.ClearShortCut();
		_MagicList.GetComponent<MagicListManager>().GetIcons().Select(GetButton).SetCleanNavigation();
		StopControl();
		GameObject selectedObj = _magicListManager.SelectedMagicCommand;
		var UID = _MagicList.GetComponent<MagicListManager>().SelectMagicUID;
		MAGIC.MagicSlotData magicData = charaData.PlayerData.currentLacryma.MagicList.Find(mg => mg.UID == UID);
		var tempMagic = _magicMaster.MAGICs.Find(mg => mg.ID == magicData.EMAGICID).CloneMagic(magicData.ExMagic);
		// The utility receives the offered singulars and the spell; the emptiness check below runs
		// on that same list after this call.
		SingletonMonoBehaviour<UtilityManager>.Ins.SelectSingular(_magicSelectManager_In.Singulars, tempMagic);
		Debug.Log(string.Format("=> Call CommitSingulaMagic() charaID {0} MagicID {1} UID {2}", charaData.PlayerData.eCHARAID, tempMagic.ID, UID));

		// An empty list ends here with input already stopped and no dialog or CloseScreen call.
		if (_magicSelectManager_In.Singulars.Count == 0)
		{
			Debug.LogError("特性が一つも選ばれなかった。マスターの設定ミス");
			return;
		}

		int temp_int = 0;
		// SetExMagic writes the trait into the slot and returns a number, which CommitFx shows as
		// the bonus when the trait is POWER.
		temp_int = SingletonMonoBehaviour<UtilityManager>.Ins.SetExMagic(_magicSelectManager_In.Singulars, magicData, tempMagic);
		StartCoroutine(CommitFx(charaData, 0.3f, temp_int));
	}

	/// <summary>
	/// Plays the effect on the selected icon, waits EffectWait, rebuilds the list with
	/// noRaritySort, waits the extra delay, then reads the slot back by its UID to build the result
	/// message. The dialog's cancel event closes the screen; its confirm event has no listener.
	/// </summary>
	private IEnumerator CommitFx(CHAR.CharaData charaData, float wait = 0f, int value = 0)
	{
		Debug.Log("=> Call CommitFx()");
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
		var selectedObj = _magicListManager.SelectedMagicCommand;
		//エフェクト再生
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.MAGIC_INSERT);
		var tempObj = GameObject.Instantiate(_magicGetFXPrefab);
		tempObj.transform.SetParent(selectedObj.transform);
		tempObj.transform.localPosition = Vector3.zero;
		tempObj.GetComponent<ParticleSystem>().Play();
		yield return new WaitForSeconds(_selectMagicVariable.EffectWait * 1);
		SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
		SetCurrentMagic(charaData, true);

		yield return new WaitForSeconds(wait);
		// The slot is read again after the rebuild, so the message reflects the trait SetExMagic
		// actually stored.
		var UID = _MagicList.GetComponent<MagicListManager>().SelectMagicUID;
		MAGIC.MagicSlotData magicData = charaData.PlayerData.currentLacryma.MagicList.Find(mg => mg.UID == UID);
		var tempMagic = _magicMaster.MAGICs.Find(mg => mg.ID == magicData.EMAGICID).CloneMagic(magicData.ExMagic);
		UnityEvent dEvent = new UnityEvent();
		UnityEvent dCEvent = new UnityEvent();
		dCEvent.AddListener(() => CloseScreen());
		StringConv stringConv = new StringConv();
		stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SELECT_MAIGC_GET_SINGULAR);
		stringConv.MAGIC_A = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, tempMagic.ID.ToString());
		// The trait name comes from a localization key made of the list prefix plus the singular
		// enum name; the suffix built below is appended to it.
		stringConv.MAGIC_B = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ESINGULAR_.ToString() + magicData.ExMagic.eSINGULAR.ToString());
		var tempstring = "";
		switch (magicData.ExMagic.eSINGULAR)
		{
			case MAGIC.ESINGULAR.MP:
				// Each suffix shows the master's fixed step for that trait: MP shows a minus, turn
				// traits a plus, and CRITICAL scales the probability by 100, so 0.05 appears as
				// (+5%).
				tempstring = "(-" + SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_MP + ")";
				break;
			case MAGIC.ESINGULAR.POWER:
				tempstring = "(+" + value + ")";
				break;
			case MAGIC.ESINGULAR.BUFF_TURN:
			case MAGIC.ESINGULAR.DEBUFF_TURN:
				tempstring = "(+" + SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_TURN + ")";
				break;
			case MAGIC.ESINGULAR.CRITICAL:
				tempstring = "(+" + (SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_CRITICAL_PROB * 100) + "%)";
				break;
			case MAGIC.ESINGULAR.BUFF_VALUE:
			case MAGIC.ESINGULAR.DEBUFF_VALUE:
			case MAGIC.ESINGULAR.DEBUFF_PROB:
				// Buff and debuff traits list every matching effect of the spell's kinds inside
				// one pair of brackets, in kind and entry order.
				var temp = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(mg => mg.ID == magicData.EMAGICID);
				var tempcount = 0;
				tempstring = "(";
				foreach (var magicKind in temp.MAGICKINDs)
				{
					foreach (var buffDebuffData in magicKind.BUFFDEBUFFIDs)
					{
						var bd = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(bdm => bdm.ID == buffDebuffData.EBUFFDEBUFFID);
						// Filters by category: DEBUFF_VALUE and DEBUFF_PROB skip buff entries,
						// BUFF_VALUE skips debuff entries. The continue moves on to the next buff
						// or debuff entry, not out of the switch.
						switch (bd.CATEGORY)
						{
							case BU.EBUFFCATEGORY.BUFF:
								if (magicData.ExMagic.eSINGULAR == MAGIC.ESINGULAR.DEBUFF_VALUE)
								{
									continue;
								}
								else if (magicData.ExMagic.eSINGULAR == MAGIC.ESINGULAR.DEBUFF_PROB)
								{
									continue;
								}
								break;
							case BU.EBUFFCATEGORY.DEBUFF:
								if (magicData.ExMagic.eSINGULAR == MAGIC.ESINGULAR.BUFF_VALUE)
								{
									continue;
								}
								break;
						}

						var append = "";
						// A DODGE_DOWN or BLOCK_DOWN debuff uses the name key with a trailing D.
						if ((bd.vALUTYPE == BU.EVALUTYPE_BUFFDEBUFF.DODGE_DOWN || bd.vALUTYPE == BU.EVALUTYPE_BUFFDEBUFF.BLOCK_DOWN) && bd.CATEGORY == BU.EBUFFCATEGORY.DEBUFF)
						{
							append = "D";
						}

						// tempvalue is declared inside the loop and starts at zero for every
						// entry, so each += yields that single master step, not a running total.
						var tempvalue = 0f;
						// The separator is added whenever an earlier entry matched a listed value
						// type, so two matched effects read as (A/B). An entry whose type has no
						// case below still gets the separator and its name.
						if (tempcount > 0)
						{
							tempstring = tempstring + "/";
						}

						var tempstringconv = new StringConv();
						tempstringconv.format += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_BUFFDEBUFF_TYPE_NAME_.ToString() + bd.vALUTYPE.ToString() + append);
						var probstring = "";
						switch (bd.CATEGORY)
						{
							case BU.EBUFFCATEGORY.BUFF:
								switch (bd.vALUTYPE)
								{
									case BU.EVALUTYPE_BUFFDEBUFF.ATK:
									case BU.EVALUTYPE_BUFFDEBUFF.DEF:
									case BU.EVALUTYPE_BUFFDEBUFF.BLOCK:
										tempcount++;
										tempvalue += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE;
										tempstringconv.VALUE = tempvalue.ToString();
										break;
									case BU.EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN:
										tempcount++;
										tempvalue = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_R;
										// Fractional steps become whole percentages: 0.1 shows as
										// 10%.
										tempstringconv.VALUE_F = Mathf.RoundToInt(tempvalue * 100) + "%";
										break;
									case BU.EVALUTYPE_BUFFDEBUFF.CHAINFX:
									case BU.EVALUTYPE_BUFFDEBUFF.CRITICALFX:
										tempcount++;
										tempvalue = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_F;
										tempstringconv.VALUE_F = Mathf.RoundToInt(tempvalue * 100) + "%";
										break;
									case BU.EVALUTYPE_BUFFDEBUFF.CRITICAL:
									case BU.EVALUTYPE_BUFFDEBUFF.DODGE:
										tempcount++;
										tempvalue += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_PROB;
										tempstringconv.VALUE_F = Mathf.RoundToInt(tempvalue * 100) + "%";
										break;
								}
								break;
							case BU.EBUFFCATEGORY.DEBUFF:
								switch (bd.vALUTYPE)
								{
									case BU.EVALUTYPE_BUFFDEBUFF.DODGE_DOWN:
									case BU.EVALUTYPE_BUFFDEBUFF.BLOCK_DOWN:
										tempcount++;
										tempvalue += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE;
										tempstringconv.VALUE = tempvalue.ToString();
										break;
									case BU.EVALUTYPE_BUFFDEBUFF.DAMAGE_RATE:
										tempcount++;
										tempvalue += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_DAMAGE;
										// Shown as an absolute value, so a step of -10 shows as
										// 10%.
										tempstringconv.VALUE_F_G = Mathf.Abs(tempvalue) + "%";
										break;
									case BU.EVALUTYPE_BUFFDEBUFF.STUN_PROB:
										// Stun probability is appended after the formatted name as
										// a separate +N% string, not through the converter fields.
										probstring += "+";
										tempcount++;
										tempvalue += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_PROB;
										probstring += Mathf.RoundToInt(tempvalue * 100) + "%";
										break;
								}
								break;
						}

						tempstring = tempstring + SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(tempstringconv) + probstring;
					}
				}

				tempstring += ")";
				break;
		}

		stringConv.MAGIC_B += tempstring;
		var msgString = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(stringConv);

		// The screen is locked before the result dialog opens; closing the dialog triggers
		// CloseScreen.
		SubScreenInitialize(true);
		SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(msgString, dEvent, false, dCEvent, null, true);
	}

	/// <summary>
	/// 魔法を変更する
	/// </summary>
	/// <returns></returns>
	private IEnumerator CommitChangeMagic(CHAR.CharaData charaData)
	{
		// Swaps the selected spell for the reward in the same list position, flies the reward icon
		// onto the swapped slot, then hides the dialog container and closes.
		Debug.Log("=> Call CommitChangeMagic()");

		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
		gameObject.GetComponent<GraphicRaycaster>().SetEnable(false);
		_buttonChange.GetComponent<Button>().onClick.RemoveAllListeners();
		ShortCutUIManager.Ins.ClearShortCut();
		_MagicList.GetComponent<MagicListManager>().GetIcons().Select(GetButton).SetCleanNavigation();

		StopControl();

		// The selected object is read before ChangeMagic alters the save data, so the flight
		// target is the icon that was chosen.
		GameObject selectedObj = _magicListManager.SelectedMagicCommand;
		ChangeMagic(charaData);
		_magicListManager.SelectedMagicCommand.GetComponent<MagicCommandManager>().SelectImgage();
		Vector3[] path = { _rewardMagicIcon.transform.position, selectedObj.transform.position };
		Debug.Log("CommitChangeMagic path[0]:" + path[0]);
		Debug.Log("CommitChangeMagic path[1]:" + path[1]);
		Debug.Log("CommitChangeMagic cmd:" + selectedObj.transform.position);
		selectedObj.GetComponent<CanvasGroup>().DOFade(0, _selectMagicVariable.EffectWait);
		// The reward icon is moved under the list's container with its world position kept, so it
		// can travel to the slot without jumping.
		_rewardMagicIcon.transform.SetParent(selectedObj.transform.parent.transform, true);
		_rewardMagicIcon.transform.DOScale(new Vector3(0.98f, 0.98f), _selectMagicVariable.EffectWait);

		_rewardMagicIcon.transform.DOPath(path, _selectMagicVariable.EffectWait, PathType.CatmullRom, PathMode.Full3D, 10)
			.SetEase(_selectMagicVariable.MoveIconEase).OnComplete(
				() =>
				{
					Debug.Log("CommitChangeMagic rwd:" + _rewardMagicIcon.transform.position);
					SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.MAGIC_INSERT);
					var tempObj = GameObject.Instantiate(_magicGetFXPrefab);
					tempObj.transform.SetParent(selectedObj.transform);
					tempObj.transform.localPosition = Vector3.zero;
					tempObj.GetComponent<ParticleSystem>().Play();
				});

		// Two EffectWait intervals: one for the flight, then the landing effect, before the dialog
		// container is hidden and the screen closed.
		yield return new WaitForSeconds(_selectMagicVariable.EffectWait * 2);

		SingletonMonoBehaviour<GameManager>.Ins.DialogContainer.SetActive(false);

		CloseScreen();
	}

	/// <summary>
	/// Turns off clicks and interaction for the whole canvas group. None of the Commit routines
	/// turn them back on; each ends by closing the screen, except the singular path when no trait
	/// is chosen.
	/// </summary>
	private void StopControl()
	{
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		GetComponent<CanvasGroup>().interactable = false;
	}

	/// <summary>
	/// 魔法を削除
	/// </summary>
	/// <returns></returns>
	private IEnumerator CommitDeleteMagic(CHAR.CharaData charaData)
	{
		// Removes the selected slot, recalculates the deck bonus on the character's status panel,
		// fades the slot and plays the effect, then closes after two EffectWait intervals.
		Debug.Log("=> Call CommitDeleteMagic()");

		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
		gameObject.GetComponent<GraphicRaycaster>().SetEnable(false);
		_buttonChange.GetComponent<Button>().onClick.RemoveAllListeners();
		ShortCutUIManager.Ins.ClearShortCut();
		StopControl();
		_MagicList.GetComponent<MagicListManager>().GetIcons().Select(GetButton).SetCleanNavigation();

		GameObject selectObj = _magicListManager.SelectedMagicCommand;
		Debug.Log(selectObj.transform.position);
		DelMagic(charaData);
		// The status prefab is chosen by the character's SEQ used as a list index, so SEQ must be
		// within that list.
		SingletonMonoBehaviour<UtilityManager>.Ins.DelDeckBonusStatus(charaData, _screenBDUI.GetComponent<BDUIManager>().GetBDUIStatusPrefabs()[charaData.SEQ]);
		selectObj.GetComponent<MagicCommandManager>().SelectImgage();
		// Subtracting (0, -1000) adds 1000 on y: a slot at y 200 gives an end point at y 1200, so
		// the path runs straight up from the slot.
		Vector3[] path = { selectObj.transform.position, (selectObj.transform.position - new Vector3(0, -1000)) };
		selectObj.GetComponent<CanvasGroup>().DOFade(0, _selectMagicVariable.EffectWait);
		_rewardMagicIcon.transform.DOPath(path, _selectMagicVariable.EffectWait, PathType.CatmullRom, PathMode.Full3D, 10)
			.SetEase(_selectMagicVariable.MoveIconEase).OnComplete(
				() =>
				{
					Debug.Log(_rewardMagicIcon.transform.position);
					_rewardMagicIcon.transform.SetParent(selectObj.transform.parent.transform, true);
					SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.MAGIC_INSERT);
					var tempObj = GameObject.Instantiate(_magicGetFXPrefab);
					tempObj.transform.SetParent(selectObj.transform);
					tempObj.transform.localPosition = Vector3.zero;
					tempObj.GetComponent<ParticleSystem>().Play();
				});
		yield return new WaitForSeconds(_selectMagicVariable.EffectWait * 2);
		CloseScreen();
	}

	/// <summary>
	/// The slot keeps its place. A spell at index 4 is removed, and the new slot is inserted at
	/// index 4. If the UID is not found, DelMagic returns -1 and AddMagic takes its append path
	/// instead.
	/// </summary>
	private void ChangeMagic(CHAR.CharaData charaData)
	{
		var temp = DelMagic(charaData);
		AddMagic(charaData, temp);
	}

	/// <summary>
	/// Builds a new slot holding the reward's ID and a fresh UID from the player data. An index of
	/// -1 hands it to SetMagic; any other index marks it NewFlg and inserts it there through
	/// SetMagicInsart.
	/// </summary>
	private void AddMagic(CHAR.CharaData charaData, int index = -1)
	{
		Debug.Log("=> Call AddMagic()");
		MAGIC.MagicSlotData Tempmagicdatda = new MAGIC.MagicSlotData();
		Tempmagicdatda.EMAGICID = _rewardMagic.ID;
		Tempmagicdatda.UID = charaData.PlayerData.GetMagicUid();

		if (index == -1)
		{
			SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().SetMagic(charaData.PlayerData.currentLacryma, Tempmagicdatda);
		}
		else
		{
			Tempmagicdatda.NewFlg = true;

			SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().SetMagicInsart(charaData.PlayerData.currentLacryma, Tempmagicdatda, index);
		}
	}

	/// <summary>
	/// Finds the position first, then removes every slot with the selected UID, and returns that
	/// position, or -1 when nothing matched.
	/// </summary>
	private int DelMagic(CHAR.CharaData charaData)
	{
		Debug.Log("=> Call DelMagic()");
		var UID = _MagicList.GetComponent<MagicListManager>().SelectMagicUID;
		var tempIndex = charaData.PlayerData.currentLacryma.MagicList.FindIndex(mg => mg.UID == UID);
		charaData.PlayerData.currentLacryma.MagicList.RemoveAll(mg => mg.UID == UID);
		return tempIndex;
	}
	#endregion 決定処理制御

	/// <summary>
	/// Leaves without changing any spells: the input's cancel event runs if set, and the end
	/// event's listeners are cleared so that CloseScreen passes an empty end event to GameManager.
	/// </summary>
	private void TouchReturn()
	{
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL);
		//魔法設定せずに終了
		//==> 最初の状態に戻しておく

		if (_magicSelectManager_In.CancelEvent != null)
		{
			_magicSelectManager_In.CancelEvent.Invoke();
		}

		_magicSelectManager_In.EndEvent.RemoveAllListeners();
		CloseScreen();
	}

	/// <summary>
	/// Shared exit for every path. The per-character hiding is undone, the three roots are set back
	/// to their saved states, paging and depth are reset, and GameManager closes the screen with
	/// the input's end events.
	/// </summary>
	void CloseScreen()
	{
		ShowBDUICharaStatsuRest();
		_bDUiCharaStatus.SetActive(_backupBduiActie_Status);
		_bDUiMenu.SetActive(_backupBduiActie_Menu);
		_bDUiItem.SetActive(_backupBduiActie_Item);
		ShortCutUIManager.Ins.SetRestNP(false);
		SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
		SingletonMonoBehaviour<GameManager>.Ins.CloseSelectMagicScreen(_magicSelectManager_In.EndEvent, _magicSelectManager_In.EndEvent_UI);
	}

	GameObject GetCommand(COMDATA.COMMANDID cOMMANDID)
	{
		return null;
	}

	/// <summary>
	/// Delegates moving the book panel to the utility manager.
	/// </summary>
	public void MoveBook(COMDATA.EBOOKPOS eBOOKPOSTION)
	{
		SingletonMonoBehaviour<UtilityManager>.Ins.MoveBookPosition(_panelBook, eBOOKPOSTION);
	}

	#region 初回チュートリアル
	/// <summary>
	/// Opens a tutorial only the first time: its ID is recorded as seen before the tutorial opens,
	/// so a second visit returns early.
	/// </summary>
	private void CheckTutorial(TUT.TUTORIALID tUTORIALID)
	{
		if (SingletonMonoBehaviour<UtilityManager>.Ins.IsGotTutorial(tUTORIALID) == true)
		{
			return;
		}

		List<TUT.TUTORIALID> GotID = new List<TUT.TUTORIALID>();
		GotID.Add(tUTORIALID);
		SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(GotID);
		OpenTutorial(tUTORIALID);
	}

	/// <summary>
	/// Clears the description board, hides the battle UI through the cut screen, plays the open
	/// sound and locks this screen before the tutorial opens; the tutorial's cancel event calls
	/// CloseTutorial.
	/// </summary>
	private void OpenTutorial(TUT.TUTORIALID tUTORIALID)
	{
		SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
		SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().HIDEN_BDUIP();
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN, false);
		SubScreenInitialize(true);
		UnityEvent cancelEvent = new UnityEvent();
		cancelEvent.AddListener(() => CloseTutorial());
		SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, cancelEvent);
	}

	/// <summary>
	/// Shows the status and lantern UI through the cut screen again and unlocks this screen, giving
	/// the focus back to the object remembered when the tutorial opened.
	/// </summary>
	private void CloseTutorial()
	{
		SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE, false);
		SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().DisplayBDUi(EUIOBJ.CHARASTATUS);
		SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().DisplayBDUi(EUIOBJ.LANTERN);

		SubScreenInitialize(false);
	}

	#endregion
}
}
