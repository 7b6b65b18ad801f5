/*
 * Runs a bookshelf screen that shows one character's stored memory slots as a row of book objects,
 * in SAVE, LOAD or VIEWMODE. Initialized stores the input, finds the matching character in the
 * save data, and calls SetMode, which sets up the texts and buttons and builds one book per
 * storage slot. Selecting a book records _selectBookShelfSlot and fills the detail panel from that
 * slot. SAVE copies the main character's current lacryma into the chosen slot, while LOAD hands
 * the slot to CharaSelectManager; both then close through FinishResultScreen. Dialogs, rest
 * screens and the tutorial are each wrapped in SubScreenInitialize(true) and
 * SubScreenInitialize(false), which lock input and later restore the previous focus.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using COMDATA;
using DG.Tweening;
using CALBETEC;
using CALBETEC.UI;
using SYS;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ABILITY;
using UnityEngine.EventSystems;
using TUT;

/// <summary>
/// Singleton screen controller. Awake caches the save data and master tables that Initialized and
/// every later method read, so Awake must have run before Initialized is called.
/// </summary>
public class BookShelfManager : SingletonMonoBehaviour<BookShelfManager>
{
    #region ScreenParts

    [SerializeField]
    GameObject _fadePanelA;
    [SerializeField]
    GameObject _audioSE;
    [SerializeField]
    GameObject _textTitle; //タイトル
    [SerializeField]
    GameObject _textPrompt; //説明文
    /// <summary>
    /// Scroll view that holds the shelf.
    /// </summary>
    [SerializeField]
    GameObject _scroll_View_sAVE_LOAD; //棚
    /// <summary>
    /// Parent of every instantiated book; MemorySave walks its children to make each book
    /// non-interactable.
    /// </summary>
    [SerializeField]
    GameObject _content; //棚
    [SerializeField]
    GameObject _imageAbilityPanel; //アビリティウィンドウ
    [SerializeField]
    GameObject _imageDetail; //ボタンウィンドウ
    [SerializeField]
    GameObject _textDetailTitle;//ボタンアチーブメント
    [SerializeField]
    GameObject _iconHp;//アイコンHP
    [SerializeField]
    GameObject _textHP;//HP
    [SerializeField]
    GameObject _iconMp;//アイコンMP
    [SerializeField]
    GameObject _textMp;//MP
    /// <summary>
    /// Parent for the magic command objects that SetBookDetail creates and ClearBookDetail
    /// destroys.
    /// </summary>
    [SerializeField]
    GameObject _imageMagicPanel;//マジックウィンドウ
    /// <summary>
    /// Parent for the ability icons that SetBookDetail creates and ClearBookDetail destroys.
    /// </summary>
    [SerializeField]
    GameObject _imageAbiltyPanel;//アビリティウィンドウ
    /// <summary>
    /// MemorySave turns off the interactable flag of this panel's CanvasGroup while a save is
    /// finishing.
    /// </summary>
    [SerializeField]
    GameObject _fadePanelB;
    [SerializeField]
    GameObject _button_Cancel;
    [SerializeField]
    GameObject _button_OK;
    /// <summary>
    /// Made fully transparent in Awake and set active only in SAVE mode.
    /// </summary>
    [SerializeField]
    GameObject _button_NewDetail;
    [SerializeField]
    GameObject _magicCommandPrefab;
    [SerializeField]
    GameObject _abilityIconPrefab;
    [SerializeField]
    GameObject _bookShelfPrefab;
    /// <summary>
    /// Registered as the detail shortcut whenever the selected slot holds a memory; it opens
    /// OpenRestScreen.
    /// </summary>
    [SerializeField]
    ButtonIndicatorController _buttonDetail_C;

    #endregion

    /// <summary>
    /// Every book created by CreateMemoryLacrimaSlot. MemorySave strips their on-select listeners
    /// so that selection changes during the closing wait no longer call SelectMemory.
    /// </summary>
    List<GameObject> _bookObjes = new List<GameObject>();

    /// <summary>
    /// -1 means no book is selected yet. SelectedMemoryCommit warns and TouchMemorySaveLoad does
    /// nothing in that state.
    /// </summary>
    int _selectBookShelfSlot = -1;
    /// <summary>
    /// Reused as the EndEvent of every rest screen opened from here. Its listeners are cleared
    /// before each opening so CloseRestScreen and BDUISetUp are registered only once.
    /// </summary>
    UnityEvent _unityEvent = new UnityEvent();

    GameManager _gameManager;
    UtilityManager _utilityManager;
    SYS.SystemVariableMaster _systemVariableMaster;
    DUNRANK.DungeonRankTableMaster _dungeonRankTableMaster;
    TextMassage _textMassage;
    SaveData _saveData;

    BU.BuffDebuffMaster _buffDebuffMaster;
    MAGIC.MagicMaster _magicMaster;
    CHAR.CharaData _charaData;
    QUEST.QuestMaster _questMaster;
    CHAR.CharaMaster _charaMaster;
    QUEST.Quest _questdata;
    SYS.ScreenResultVariable _resultVariable;

    //画面制御 
    BookShelfManager_in _bookShelfManager_In;

    GameObject _selectBookShelfObj;
    /// <summary>
    /// Focus remembered by SubScreenInitialize(true) and reselected by SubScreenInitialize(false).
    /// </summary>
    GameObject _prevSelectedObj;//サブ画面表示に伴うボタンSelect退避用

    /// <summary>
    /// Pairs a slot number with its book object. Books are added for slot 0 upward, so when the
    /// list starts empty, bookShelves[slot] is the book for that slot, as Initialized relies on.
    /// </summary>
    public class BookShelf
    {
        public int slot;
        public GameObject obj;
    }

    List<BookShelf> bookShelves = new List<BookShelf>();
    List<GameObject> _magicCommands = new List<GameObject>();
    List<GameObject> _abilityLists = new List<GameObject>();

    /// <summary>
    /// Caches references from GameManager. _questdata is the first quest whose ID equals the
    /// current dungeon's quest ID, or null if none matches.
    /// </summary>
    void Awake()
    {
        _saveData = GameManager.Ins.GetSaveData();
        _systemVariableMaster = GameManager.Ins.systemVariableMaster;
        _resultVariable = _systemVariableMaster.ScreenResult;

        _textMassage = GameManager.Ins.systemVariableMaster.TextMassage;
        _buffDebuffMaster = GameManager.Ins.buffDebuffMaster;
        _magicMaster = GameManager.Ins.magicMaster;
        _questMaster = GameManager.Ins.questMaster;
        _dungeonRankTableMaster = GameManager.Ins.dungeonRankTableMaster;
        _questdata = _questMaster.Quests.Find(qu => qu.ID == _saveData.currentDungeon.qUESTID);
        _charaMaster = GameManager.Ins.charaMaster;

        // The new-detail button starts invisible.
        _button_NewDetail.GetComponent<CanvasGroup>().alpha = 0;
    }

    //BDUIセットアップ
    private void BDUISetUp()
    {
        // Only SAVE mode needs this. It is called from SetMode, and again through _unityEvent
        // after a rest screen closes, to restore the layer order, the dungeon background and an
        // active, clickable MENU object.
        if (_bookShelfManager_In.EBook == EBookShelfMode.SAVE)
        {
            SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIOrderInLayer(_systemVariableMaster.ScreenBookShelf.customOrderSave);

            //ダンジョン背景表示に切り替え
            UtilityManager.Ins.DungeonScreenControl(false);

            var obj = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.MENU);
            obj.SetActive(true);
            obj.GetComponent<CanvasGroup>().interactable = true;
            obj.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }

    /// <summary>
    /// Entry point after Awake. The input is stored before SetMode because the slot builder and
    /// SlotEventRegister read its EBook and GrowCharaData. PlayableCharacters is expected to
    /// contain that character; otherwise _charaData stays null and later slot lookups fail.
    /// </summary>
    public void Initialized(BookShelfManager_in bookShelfManager_In)
    {
        UtilityManager.Ins.DungeonScreenControl(false);

        // Enables input on this screen's CanvasGroup.
        BookShelfScreenControl(true);

        _bookShelfManager_In = bookShelfManager_In;

        _charaData = _saveData.PlayableCharacters.Find((CHAR.CharaData cd) =>
        {
            return cd.PlayerData.eCHARAID == _bookShelfManager_In.GrowCharaData.PlayerData.eCHARAID;
        });

        SetMode(_bookShelfManager_In.EBook);

        // Links the books left and right in slot order. The Repeat wrap mode makes moving right
        // from the last book go to the first.
        SelectableUtility.SetHorizontalNavigation(bookShelves.Select(GetButton), SelectableUtility.SelectionWrapMode.Repeat, 1);

        // Focus goes to the book at the input's slot when one is given (slot 2 focuses the third
        // book), otherwise to slot 0; on an empty shelf nothing is focused.
        if (bookShelves.Count() > 0)
        {
            var slot = 0;
            if (bookShelfManager_In.slot != -1)
            {
                slot = bookShelfManager_In.slot;
                SetSelectBook(slot);
            }
            // The same sound setting is made just before a programmatic Select in
            // SubScreenInitialize.
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
            bookShelves[slot].obj.GetComponent<Button>().Select();
        }

        //▼チュートリアルの処理 MOD START
        CheckTutorial(TUT.TUTORIALID.TR_QUEST_001);
        //▲チュートリアルの処理 MOD END
    }

    /// <summary>
    /// Marks a book through its BookShelfMemoryManager. The index must be a valid position in
    /// bookShelves; it is not range checked.
    /// </summary>
    private void SetSelectBook(int index)
    {
        bookShelves[index].obj.GetComponent<BookShelfMemoryManager>().SetSelectBook();
    }
    /// <summary>
    /// Registers the bottom-right shortcut prompts for a mode. SetDetailButton calls it after
    /// clearing the bar, and so does SubScreenInitialize(false).
    /// </summary>
    public void SetShortCut(EBookShelfMode eBook)
    {
        switch (eBook)
        {
            case EBookShelfMode.SAVE:
                // Matches SetMode: the skip-saving shortcut exists only when at least one memory
                // is already stored. It opens a confirmation dialog instead of closing directly.
                if (_charaData.PlayerData.memoryLacrymas.Count != 0)
                {
                    ShortCutUIManager.Ins.SetConsole(_button_Cancel, ESHORTCUTLAYOUT.BOTTOM_R, UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_NEXT.ToString()), false, false, "", false, false, false, 1, () => { CanselDaialog(); }, false, false);
                }
                // Saves into the currently selected slot through TouchMemorySaveLoad.
                ShortCutUIManager.Ins.SetConsole(_button_OK, ESHORTCUTLAYOUT.BOTTOM_R, UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BOOKSAVE.ToString()), false, false, "", false, false, false, 1, () => { TouchMemorySaveLoad(); },false,false);
                break;
            case EBookShelfMode.LOAD:
                ShortCutUIManager.Ins.SetConsole(_button_Cancel, ESHORTCUTLAYOUT.BOTTOM_R, UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false,"",false,false,false,1, () => { FinishResultScreen(); },false,false);
                ShortCutUIManager.Ins.SetConsole(_button_OK, ESHORTCUTLAYOUT.BOTTOM_R, UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SET.ToString()), false, false, "", false, false, false, 1, () => { SelectedMemoryCommit(); },false,false);
                break;
            // View mode has only the back shortcut.
            case EBookShelfMode.VIEWMODE:
                ShortCutUIManager.Ins.SetConsole(_button_Cancel, ESHORTCUTLAYOUT.BOTTOM_R, UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false,"",false,false,false,1, () => { FinishResultScreen(); },false,false);
                break;
        }
    }
    /// <summary>
    /// Converts a shelf entry to its Button for navigation setup; a null entry gives null.
    /// </summary>
    private Button GetButton(BookShelf obj)
    {
        if (obj == null)
        {
            return null;
        }
        else
        {
            return obj.obj.GetComponent<Button>();
        }
    }


    CanvasGroup GetCanvasGroup(GameObject obj)
    {
        return obj.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// ClearBookDetail runs first, so detail objects left from any earlier state are destroyed. The
    /// books are created last, after the mode's buttons and listeners are in place.
    /// </summary>
    void SetMode(EBookShelfMode eBook)
    {
        ClearBookDetail();
        switch (eBook)
        {
            case EBookShelfMode.SAVE:
                BDUISetUp();

                _textTitle.GetComponent<TextMeshProUGUI>().text = "";
                _textPrompt.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_SAVE_SLOT_SELECT);
                _button_OK.SetActive(false);
                _button_NewDetail.SetActive(true);
                _imageDetail.SetActive(true);

                // In SAVE mode the MENU button opens the growth character's rest screen in view
                // mode.
                BDUIManager.Ins.GetUIObject(EUIOBJ.MENU).GetComponent<Button>().RemoveAllAndAddListener(() => { OpenGlowRestScreen(); });

                UtilityManager.Ins.AddEventListenerOnButton(_button_OK, _ => { SelectedMemoryCommit(); });
                // With no stored memory, the cancel button is hidden, so the player cannot leave
                // the shelf without saving.
                if (_charaData.PlayerData.memoryLacrymas.Count == 0)
                {
                    _button_Cancel.SetActive(false);
                }
                else
                {
                    _button_Cancel.SetActive(true);
                    _button_Cancel.GetComponent<Button>().RemoveAllAndAddListener(() => { CanselDaialog(); });
                }
                _imageDetail.SetActive(false);

                break;

            case EBookShelfMode.LOAD:
                _textTitle.GetComponent<TextMeshProUGUI>().text = "";
                _textPrompt.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_LOAD_SLOT_SELECT);
                _imageDetail.SetActive(true);
                _button_OK.SetActive(true);
                _button_Cancel.SetActive(true);
                _button_NewDetail.SetActive(false);
                UtilityManager.Ins.AddEventListenerOnButton(_button_OK, _ => { SelectedMemoryCommit(); });
                UtilityManager.Ins.AddEventListenerOnButton(_button_Cancel, _ => { FinishResultScreen(); });
                // RemoveAllAndAddListener leaves FinishResultScreen as the cancel button's click
                // listener.
                _button_Cancel.GetComponent<Button>().RemoveAllAndAddListener(() => { FinishResultScreen(); });
                _imageDetail.SetActive(true);

                break;
            case EBookShelfMode.VIEWMODE:

                _textTitle.GetComponent<TextMeshProUGUI>().text = "";
                _textPrompt.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_LOAD_SLOT_SELECT);
                _imageDetail.SetActive(true);
                _button_OK.SetActive(false);
                _button_Cancel.SetActive(true);
                _button_NewDetail.SetActive(false);

                // View mode offers only the way back.
                _button_Cancel.GetComponent<Button>().RemoveAllAndAddListener(() => { FinishResultScreen(); });
                _imageDetail.SetActive(true);

                break;
        }
        //記憶の選択スロットをつくる
        CreateMemoryLacrimaSlot();
    }

    /// <summary>
    /// Asks whether to leave without saving. Input is locked first. FinishResultScreen is passed
    /// where MemorySaveLoad passes its overwrite action, and SubScreenInitialize(false) where it
    /// passes its restore action, so only the second path unlocks this screen.
    /// </summary>
    void CanselDaialog()
    {
        SubScreenInitialize(true);

        var cancelEvent = new UnityEvent();
        cancelEvent.AddListener(() => FinishResultScreen());
        var callBackEvent = new UnityEvent();
        callBackEvent.AddListener(() => SubScreenInitialize(false));

        UtilityManager.Ins.AddEventListenerOnDialog(
        UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_DONT_SAVE_SLOT)
        , cancelEvent, false, null, callBackEvent, false);
    }

    //保管用のスロットを生成する
    void CreateMemoryLacrimaSlot()
    {
        for (int i = 0; i < _charaData.PlayerData.StorageLacryma; i++)
        {
            var memoryLacrymas = _charaData.PlayerData.memoryLacrymas.Find(ms =>
                {
                    return ms.slotNo == i;
                });

            GameObject obj = Instantiate(_bookShelfPrefab);//フォーカスが当たるオブジェクトを生成し
            obj.transform.SetParent(_content.transform);

            BookShelfMemoryManager.BookShelfMemory_In bookMemory_in =
                new BookShelfMemoryManager.BookShelfMemory_In();
            bookMemory_in.eBOOKTYPE = BookShelfMemoryManager.EBOOKTYPE.BOOKSHELF;

            // A missing memory gives an empty book; otherwise the book shows that memory's cover.
            if (memoryLacrymas == null)
            {
                bookMemory_in.EmptyFlg = true;
            }
            else
            {
                bookMemory_in.EmptyFlg = false;
                bookMemory_in.bookCover = memoryLacrymas.bookCover;
            }
            obj.GetComponent<BookShelfMemoryManager>().Initialized(bookMemory_in);//初期化する

            //objをタッチできるようにしている
            SlotEventRegister(obj, i);

            _bookObjes.Add(obj);
        }
    }

    /// <summary>
    /// Fills the detail panel from a stored memory. CallS ClearBookDetail first so old objects do
    /// not pile up. A character is rebuilt from the memory's slot to supply the max MP and the
    /// damage calculation input for each magic.
    /// </summary>
    void SetBookDetail(MemoryLacryma memoryLacryma)
    {
        _imageDetail.SetActive(true);
        _textDetailTitle.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_DETAILE);
        _iconHp.SetActive(true);
        _textHP.SetActive(true);
        _iconMp.SetActive(true);
        _textMp.SetActive(true);
        _textHP.GetComponent<TextMeshProUGUI>().text = memoryLacryma.Hp.ToString();
        _textMp.GetComponent<TextMeshProUGUI>().text = memoryLacryma.Mp.ToString();

        CHAR.CharaData charaData = CreateCharaData(memoryLacryma.slotNo);

        List<MagicCommandManager.MagicViewData> magicViewDates = new List<MagicCommandManager.MagicViewData>();

        foreach (var magicData in memoryLacryma.MagicList)
        {
            MagicCommandManager.MagicViewData magicViewData = new MagicCommandManager.MagicViewData();

            // Looks up the master magic by ID and clones it with the stored extra data. An ID
            // missing from the master would leave Magic null.
            magicViewData.Magic = GameManager.Ins.magicMaster.MAGICs.Find(mg => mg.ID == magicData.EMAGICID).CloneMagic(magicData.ExMagic);

            magicViewData.MagicPosition = COMMANDID.NONE;
            magicViewData.Cost = magicViewData.Magic.MPCOST;
            magicViewData.CurrentMaxMp = charaData.Mp;
            magicViewData.magicSlotData = magicData;
            // Uses this screen's canvas sorting order so the commands draw at the screen's own
            // layer.
            magicViewData.SortingOder = gameObject.GetComponent<Canvas>().sortingOrder;

            var cal = new CalcDamageData();
            cal.charaData = charaData;
            cal.magicdata = magicViewData.Magic;
            cal.exvalue = magicData.Value;
            cal.MpCost = charaData.Mp;
            cal.exMagic = magicData.ExMagic;
            // The displayed value is the calculated power, not the stored raw value.
            var damage = UtilityManager.Ins.CalcPower(cal);

            magicViewData.Value = damage;

            magicViewDates.Add(magicViewData);
        }

        // Display order is by TYPE, then SEQ, then RARITY.
        foreach (var mg in magicViewDates.OrderBy(v => v.Magic.TYPE).ThenBy(v => v.Magic.SEQ).ThenBy(v=>v.Magic.RARITY))
        {
            var mstableDataobj = GameObject.Instantiate(_magicCommandPrefab);
            mstableDataobj.GetComponent<MagicCommandManager>().Init(mg, null);
            mstableDataobj.transform.SetParent(_imageMagicPanel.transform);
            _magicCommands.Add(mstableDataobj);

            mstableDataobj.GetComponent<MagicCommandManager>().SetCoverView();
        }

        int index = 0;

        var abilityDate = new List<Ability>();

        // Ability IDs missing from the ability master are skipped, not shown as blanks.
        foreach (EABILITID abilityid in memoryLacryma.AbilityIds)
        {
            var abmaster = GameManager.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == abilityid);
            if (abmaster == null)
            {
                continue;
            }

            abilityDate.Add(abmaster);
        }

        // Icons are ordered by EVENT_SKILL, then ID. MatrixID is a running position in that order:
        // 0, 1, 2 and so on.
        foreach (Ability ab in abilityDate.OrderBy(a => a.EVENT_SKILL).ThenBy(a => a.ID))
        {
            GameObject abilityObject = GameObject.Instantiate(_abilityIconPrefab);
            abilityObject.transform.SetParent(_imageAbiltyPanel.transform);
            _abilityLists.Add(abilityObject);

            ABILITYICON.AbilityIconViewData abilityIconViewData =
                new ABILITYICON.AbilityIconViewData();

            abilityIconViewData.AbilityData = GameManager.Ins.abilityMaster.ABILITIES.Find(abi => abi.ID == ab.ID);
            abilityIconViewData.MatrixID = index;
            abilityIconViewData.eVIEW_MODE = RestManager.EVIEW_MODE.VIEWMODE;

            abilityObject.GetComponent<ABILITYICON.AbilityIconManager>().Init(
                abilityIconViewData, null);

            index++;

            abilityObject.GetComponent<ABILITYICON.AbilityIconManager>().SetCoverView();
        }
    }

    /// <summary>
    /// Resets the panel to blank. Texts are emptied, the HP and MP icons and texts are hidden, and
    /// every magic command and ability icon is destroyed and removed from its list.
    /// </summary>
    void ClearBookDetail()
    {
        _imageDetail.SetActive(true);
        _textDetailTitle.GetComponent<TextMeshProUGUI>().text = "";
        _textHP.SetActive(true);
        _textMp.SetActive(true);
        _textHP.GetComponent<TextMeshProUGUI>().text = "";
        _textMp.GetComponent<TextMeshProUGUI>().text = "";

        _iconHp.SetActive(false);
        _textHP.SetActive(false);
        _iconMp.SetActive(false);
        _textMp.SetActive(false);

        _magicCommands.ForEach(mc => Destroy(mc));
        _magicCommands.Clear();
        _abilityLists.ForEach(al => Destroy(al));
        _abilityLists.Clear();
    }

    /// <summary>
    /// Selecting a book always calls SelectMemory. A pointer event on the book selects it, so touch
    /// and mouse move focus in the same way as the keys. The click action depends on the mode, and
    /// every mode adds a shelf entry.
    /// </summary>
    void SlotEventRegister(GameObject obj, int slot)
    {
        var memoryLacrymas = _charaData.PlayerData.memoryLacrymas.Find(ms =>
        {
            return ms.slotNo == slot;
        });

        obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => { SelectMemory(slot, obj); });
        //選択された際にオブジェクトザ推しながらも対応をする
        UtilityManager.Ins.AddEventListenerOnPointer(obj, _ =>
        {
            obj.GetComponent<Button>().Select();
        });

        switch (_bookShelfManager_In.EBook)
        {
            case EBookShelfMode.SAVE:
                {
                    // In SAVE mode, clicking a book saves into that book's slot.
                    obj.GetComponent<Button>().RemoveAllAndAddListener(() => { MemorySaveLoad(slot); });//Saveを実行するビヘイビアで処理をする
                    var r = new UnityEvent();

                    r.AddListener(() => OpenRestScreen());
                    //Runに反映する
                    BookShelf bookShelf = new BookShelf();
                    bookShelf.slot = slot;
                    bookShelf.obj = obj;
                    bookShelves.Add(bookShelf);
                }
                break;
            case EBookShelfMode.LOAD:
                {
                    // In LOAD mode, clicking commits the already selected slot. Selection runs
                    // SelectMemory first, so _selectBookShelfSlot matches the clicked book.
                    obj.GetComponent<Button>().RemoveAllAndAddListener(() => SelectedMemoryCommit());

                    _button_OK.GetComponent<Button>().RemoveAllAndAddListener(() => SelectedMemoryCommit());

                    //Runに反映する
                    BookShelf bookShelf = new BookShelf();
                    bookShelf.slot = slot;
                    bookShelf.obj = obj;
                    bookShelves.Add(bookShelf);
                }
                break;
            case EBookShelfMode.VIEWMODE:
                {
                    // In view mode, clicking a book does nothing. The OK listener is rebound once
                    // per book, always to the same commit action.
                    _button_OK.GetComponent<Button>().RemoveAllAndAddListener(() => SelectedMemoryCommit());
                    //Runに反映する
                    BookShelf bookShelf = new BookShelf();
                    bookShelf.slot = slot;
                    bookShelf.obj = obj;
                    bookShelves.Add(bookShelf);
                }
                break;
        }
    }
    /// <summary>
    /// Records the focused slot and rebuilds the detail panel and shortcuts. An empty slot leaves
    /// the panel blank with no detail shortcut; a filled slot shows its data and adds the detail
    /// shortcut.
    /// </summary>
    void SelectMemory(int slot, GameObject selectobj)
    {
        _selectBookShelfSlot = slot;
        _selectBookShelfObj = selectobj;

        var memoryLacrymas = _charaData.PlayerData.memoryLacrymas.Find((ml) =>
        {
            return ml.slotNo == _selectBookShelfSlot;
        });

        if (memoryLacrymas == null)
        {
            ClearBookDetail();
            SetDetailButton(false);
        }
        else
        {
            SetDetailButton(true);
            ClearBookDetail();
            SetBookDetail(memoryLacrymas);
        }
    }

    /// <summary>
    /// Rebuilds the shortcut bar from scratch on each selection: it is cleared, the mode's prompts
    /// are added, and the detail prompt is added only when enableFlg is true.
    /// </summary>
    void SetDetailButton(bool enableFlg)
    {
        if (enableFlg)
        {
            ShortCutUIManager.Ins.ClearShortCut();

            SetShortCut(_bookShelfManager_In.EBook);

            ShortCutUIManager.Ins.SetConsole(_buttonDetail_C.gameObject, ESHORTCUTLAYOUT.BOTTOM_R, UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_DETAIL.ToString()), false, false, "", false, false, false, 1, () => { OpenRestScreen(); }, false, false);
        }
        else
        {
            ClearBookDetail();
            ShortCutUIManager.Ins.ClearShortCut();

            SetShortCut(_bookShelfManager_In.EBook);
        }
    }

    /// <summary>
    /// Rejects with the same warning and error sound whether no slot is selected or the selected
    /// slot is empty. Otherwise it locks input and loads the slot.
    /// </summary>
    void SelectedMemoryCommit()
    {
        if (_selectBookShelfSlot == -1)
        {
            UtilityManager.Ins.SetSystemMessagePop(
                UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_LOAD_SLOT_EMPTY),
                                ETEXTTYPE.WARNING, 2f, _systemVariableMaster.ScreenRest.restVariable.MSG_ADJUST);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.ERROR, true);
        }
        else if (
            _charaData.PlayerData.memoryLacrymas.Find(ml =>
            {
                return ml.slotNo == _selectBookShelfSlot;
            }
        ) == null)
        {
            UtilityManager.Ins.SetSystemMessagePop(
                UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_LOAD_SLOT_EMPTY),
                                ETEXTTYPE.WARNING, 2f, _systemVariableMaster.ScreenRest.restVariable.MSG_ADJUST);

            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.ERROR, true);
        }
        else
        {
            BookShelfScreenControl(false);
            LoadSelect(_selectBookShelfSlot);
        }
    }

    /// <summary>
    /// Used by the SAVE-mode OK shortcut; it does nothing until a book has been selected.
    /// </summary>
    void TouchMemorySaveLoad()
    {
        if (_selectBookShelfSlot != -1)
        {
            MemorySaveLoad(_selectBookShelfSlot);
        }
    }

    /// <summary>
    /// Acts only in SAVE mode. An empty slot is saved immediately. An occupied slot asks for
    /// confirmation, showing a 1-based number (slot 0 appears as 1). Agreement calls
    /// MemorySaveOverride; refusal calls SubScreenInitialize(false), which enables input again.
    /// </summary>
    void MemorySaveLoad(int slot)
    {
        UnityEngine.Debug.Log("MemorySaveLoad" + slot.ToString());

        var callBackEvent = new UnityEvent();

        if (_bookShelfManager_In.EBook == EBookShelfMode.SAVE)
        {
            gameObject.GetComponent<CanvasGroup>().interactable = false;

            var memoryLacrymaData = _charaData.PlayerData.memoryLacrymas.Find((ml) =>
            {
                return ml.slotNo == slot;
            });
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.DECISION, true);

            if (memoryLacrymaData == null)
            {
                UnityEngine.Debug.Log("スロット" + slot.ToString() + "へそのまま保存 ");
                StartCoroutine(MemorySave(slot));
            }
            else
            {
                SubScreenInitialize(true);

                var cancelEvent = new UnityEvent();
                cancelEvent.AddListener(() => SubScreenInitialize(false));
                callBackEvent.AddListener(() => MemorySaveOverride(slot));

                UtilityManager.Ins.AddEventListenerOnDialog(UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_SELECT_SLOT) +
                (slot + 1).ToString() + "\n" + UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_SAVESLOT_OVERRIDE),
                callBackEvent, false, null, cancelEvent, false);
            }
        }
    }

    /// <summary>
    /// Removes every memory with this slot number, duplicates included, so the slot holds only the
    /// new save.
    /// </summary>
    void MemorySaveOverride(int slot) //指定したスロットのデータをすべて上書きする
    {
        _charaData.PlayerData.memoryLacrymas.RemoveAll((ml) =>
        {
            return ml.slotNo == slot;
        });

        StartCoroutine(MemorySave(slot));
    }

    /// <summary>
    /// Coroutine that saves and then closes the screen. Input is locked first: book select
    /// listeners are removed, MENU is hidden, shortcuts are cleared, and the screen, fade panel and
    /// each book are made non-interactable, so nothing can start a second save during the wait.
    /// </summary>
    IEnumerator MemorySave(int slot)
    {
        foreach (var bookObj in _bookObjes)
        {
            bookObj.GetComponent<CustomButton>().RemoveAllListenerOnSelect();
        }

        SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.MENU).SetActive(false);

        ShortCutUIManager.Ins.ClearShortCut();
        BookShelfScreenControl(false);
        GetCanvasGroup(_fadePanelB).interactable = false;

        foreach (Transform obj in _content.transform)
        {
            obj.gameObject.GetComponent<CanvasGroup>().interactable = false;
        }

        UtilityManager.Ins.EnableEventListener(gameObject, false);

        // The new memory copies the main character's stats and appends every element of each
        // current lacryma list. Only Dsteps and dPoints entries are duplicated with Clone.
        MemoryLacryma memoryLacryma = new MemoryLacryma();

        var currentCharaData = _saveData.GetMainCharaData();

        memoryLacryma.slotNo = slot;

        memoryLacryma.Hp = currentCharaData.Hp;
        memoryLacryma.Mp = currentCharaData.Mp;
        memoryLacryma.MpGain = currentCharaData.MpGain;

        memoryLacryma.Atk = currentCharaData.Atk;
        memoryLacryma.Def = currentCharaData.Def;
        memoryLacryma.Spd = currentCharaData.Spd;
        memoryLacryma.Luc = currentCharaData.Luc;

        foreach (var id in currentCharaData.PlayerData.currentLacryma.AbilityIds)
        {
            memoryLacryma.AbilityIds.Add(id);
        }

        foreach (var ability in currentCharaData.PlayerData.currentLacryma.AbilityMatrices)
        {
            memoryLacryma.AbilityMatrices.Add(ability);
        }

        foreach (var magic in currentCharaData.PlayerData.currentLacryma.MagicList)
        {
            // Each magic entry has NewFlg cleared as it is added.
            magic.NewFlg = false;
            memoryLacryma.MagicList.Add(magic);
        }

        foreach (var crush in currentCharaData.PlayerData.currentLacryma.WEAKCRUSHs)
        {
            memoryLacryma.WEAKCRUSHs.Add(crush);
        }

        foreach (var element in currentCharaData.PlayerData.currentLacryma.WEAKELEMENTs)
        {
            memoryLacryma.WEAKELEMENTs.Add(element);
        }

        foreach (var bookIds in currentCharaData.PlayerData.currentLacryma.bookCover.eMAGICIDs)
        {
            memoryLacryma.bookCover.eMAGICIDs.Add(bookIds);
        }
        foreach (var bookAbilityIds in currentCharaData.PlayerData.currentLacryma.bookCover.EABILITIDs)
        {
            memoryLacryma.bookCover.EABILITIDs.Add(bookAbilityIds);
        }

        memoryLacryma.bookCover.color = currentCharaData.PlayerData.currentLacryma.bookCover.color;

        foreach (DSteps steps in currentCharaData.PlayerData.currentLacryma.Dsteps)
        {
            memoryLacryma.Dsteps.Add(steps.Clone());
        }

        foreach (DUNRANK.DPointCountr dpoint in currentCharaData.PlayerData.currentLacryma.dPoints)
        {
            memoryLacryma.dPoints.Add(dpoint.Clone());
        }

        // The memory goes to the playable character whose eCHARAID matches the main character,
        // with a UID taken from that character's PlayerData.
        var saveData = _saveData.PlayableCharacters.Find(cd =>
        {
            return cd.PlayerData.eCHARAID == currentCharaData.PlayerData.eCHARAID;
        });

        memoryLacryma.UID = saveData.PlayerData.GetMemoryLacrymaUid();
        saveData.PlayerData.memoryLacrymas.Add(memoryLacryma);

        // Re-initializes the saved slot's book as filled, with a cover, so the shelf shows the new
        // state before it closes.
        BookShelf bookShelf = bookShelves.Find(bs => bs.slot == slot);
        BookShelfMemoryManager.BookShelfMemory_In bookMemory_in =
              new BookShelfMemoryManager.BookShelfMemory_In();
        bookMemory_in.bookCover = _charaData.PlayerData.currentLacryma.bookCover;
        bookMemory_in.EmptyFlg = false;
        bookMemory_in.eBOOKTYPE = BookShelfMemoryManager.EBOOKTYPE.BOOKSHELF;

        bookShelf.obj.GetComponent<BookShelfMemoryManager>().Initialized(bookMemory_in);//初期化する
        //保存後の演出コール

        UtilityManager.Ins.SetSystemMessagePop(UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BS_SYSTEM_MSG_SAVE_BOOK_SHELF), ETEXTTYPE.NOMAL, 2f, _systemVariableMaster.ScreenRest.restVariable.MSG_ADJUST);
        // The panel shows the saved memory during the END_WAIT delay, and then the screen closes.
        ClearBookDetail();
        SetBookDetail(memoryLacryma);

        gameObject.GetComponent<CanvasGroup>().interactable = false;
        yield return new WaitForSeconds(_resultVariable.END_WAIT);

        FinishResultScreen();
    }

    /// <summary>
    /// サブ画面出現時に実行すると、帰ってきたときに以前選択していたレディボタンを選択状態にしてくれます
    /// </summary>
    public void SubScreenInitialize(bool flg)
    {
        // true locks the screen before a sub screen opens: shortcuts are cleared, the pointer is
        // moved away, input is disabled and the current focus is stored. false reverses this and
        // reselects the stored object if there is one. Calls are expected in pairs.
        if (flg)
        {
            ShortCutUIManager.Ins.ClearShortCut();
            UtilityManager.Ins.AwayPointer();
            BookShelfScreenControl(false);
            _prevSelectedObj = EventSystem.current.currentSelectedGameObject;
        }
        else
        {
            BookShelfScreenControl(true);
            ShortCutUIManager.Ins.ClearShortCut();
            SetShortCut(_bookShelfManager_In.EBook);
            if (_prevSelectedObj != null)
            {
                SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                _prevSelectedObj.GetComponent<Button>().Select();
            }

        }

    }

    /// <summary>
    /// Opens the growth character's rest screen in view mode from the MENU button. Closing its UI
    /// restores this screen's input. Its EndEvent reactivates this object and redoes the SAVE-mode
    /// MENU setup. This object is deactivated after the rest screen opens.
    /// </summary>
    void OpenGlowRestScreen()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        Debug.Log("OpenGlowRestScreen");

        RestManager.RestViewData restViewData = new RestManager.RestViewData();
        SubScreenInitialize(true);

        restViewData.EndEvent_UI.AddListener(() => SubScreenInitialize(false));

        restViewData.ViewMode = RestManager.EVIEW_MODE.VIEWMODE;
        restViewData.PARENTSCREEN = ESCREEN.BOOKSHELF;

        restViewData.CharaDatas.Add(_bookShelfManager_In.GrowCharaData);

        _unityEvent.RemoveAllListeners();
        _unityEvent.AddListener(() => CloseRestScreen());
        _unityEvent.AddListener(() => BDUISetUp());

        restViewData.EndEvent = _unityEvent;

        SingletonMonoBehaviour<GameManager>.Ins.OpenRestScreen(restViewData);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The slot is copied into a local before the sub screen opens, so the lambdas keep the cursor
    /// slot.
    /// </summary>
    void OpenRestScreen()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        Debug.Log("OpenRestScreen" + _selectBookShelfSlot);
        int slot = _selectBookShelfSlot;
        RestManager.RestViewData restViewData = new RestManager.RestViewData();

        SubScreenInitialize(true);

        restViewData.EndEvent_UI.AddListener(() => SubScreenInitialize(false));

        // SAVE mode shows only the selected slot's rebuilt character, and nothing is added if that
        // slot is empty.
        if (_bookShelfManager_In.EBook == EBookShelfMode.SAVE)
        {
            #region 閲覧モード

            CHAR.CharaData charaData = CreateCharaData(slot);

            restViewData.ViewMode = RestManager.EVIEW_MODE.VIEWMODE;
            restViewData.PARENTSCREEN = ESCREEN.BOOKSHELF;
            if (charaData != null)
            {
                restViewData.CharaDatas.Add(charaData);
            }

            #endregion
        }
        else
        {
            #region Load

            UnityEvent selectedevent = new UnityEvent();
            selectedevent.AddListener(() => LoadSelect(slot));

            // Choosing in the rest screen loads the slot that had the cursor when the screen was
            // opened.
            restViewData.SelectedEvent = selectedevent;

            if (_bookShelfManager_In.EBook == EBookShelfMode.VIEWMODE)
            {
                restViewData.ViewMode = RestManager.EVIEW_MODE.VIEWMODE;
            }
            else
            {
                restViewData.ViewMode = RestManager.EVIEW_MODE.SELECTED_MODE;
            }
            restViewData.PARENTSCREEN = ESCREEN.BOOKSHELF;

            // Lists every filled slot in order. CharaIndex counts the filled slots before the
            // cursor. For example, with slot 0 empty, slots 1 and 2 filled and the cursor on slot
            // 2, the list is [1, 2] and CharaIndex is 1.
            int charaIndex = 0;

            for (int i = 0; i < _charaData.PlayerData.StorageLacryma; i++)
            {
                var temp = CreateCharaData(i);
                if (i == slot)
                {//カーソルのあるとこまで実行する
                    restViewData.CharaIndex = charaIndex;
                }
                if (temp != null)
                {
                    restViewData.CharaDatas.Add(temp);
                    charaIndex++;
                }
            }

            #endregion
        }

        // With no character to show, it returns without opening the rest screen.
        if (restViewData.CharaDatas.Count == 0)
        {
            Debug.Log("キャラ情報が設定された魔導書が存在しない");
            return;
        }

        _unityEvent.RemoveAllListeners();
        _unityEvent.AddListener(() => CloseRestScreen());
        _unityEvent.AddListener(() => BDUISetUp());

        restViewData.EndEvent = _unityEvent;

        SingletonMonoBehaviour<GameManager>.Ins.OpenRestScreen(restViewData);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reactivates this object, which was deactivated when the rest screen opened, passes the slot
    /// to the character select screen and closes.
    /// </summary>
    public void LoadSelect(int slot)
    {
        gameObject.SetActive(true);
        //キャラ選択スクリーンにもsaveデータを送りたい
        SingletonMonoBehaviour<CharaSelectManager>.Ins.ReturnBookShelf(slot);
        FinishResultScreen();
    }

    void CloseRestScreen()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns null for an empty slot. Otherwise it builds a new character that uses the stored
    /// memory as its current lacryma, takes its ability and status table IDs from the master entry
    /// matching the growth character, and its position and SEQ from _charaData, then lets
    /// InitPlayerStatus derive the stats.
    /// </summary>
    CHAR.CharaData CreateCharaData(int slot)//スロットから適した状態のキャラデータを作成する
    {
        //魔導書はスロットで管理する
        var memoryLacrymas = _charaData.PlayerData.memoryLacrymas.Find(ml => ml.slotNo == slot);

        if (memoryLacrymas == null)
        {
            Debug.Log("Empty Slot " + slot);
            return null;
        }

        CHAR.CharaData charaData = new CHAR.CharaData();

        //同じIDのキャラを探す
        CHAR.Chara chara = _charaMaster.Charas.Find(ch => ch.ID == _bookShelfManager_In.GrowCharaData.PlayerData.eCHARAID);
        CHAR.PlayerData playerData = new CHAR.PlayerData();

        playerData.eCHARAID = chara.ID;
        playerData.currentLacryma = memoryLacrymas;
        playerData.EABILITYTABLEID = chara.EABILITYTABLEID;
        playerData.ESTATUSTABLEID = chara.ESTATUSTABLEID;

        charaData.InitPlayerStatus(playerData, _charaData.ePOS, _charaData.SEQ);

        return charaData;
    }

    /// <summary>
    /// Single exit path: shortcuts are cleared, the caller's optional EndEventUI runs, the close
    /// sound plays and GameManager closes this screen with the same input.
    /// </summary>
    void FinishResultScreen()
    {
        ShortCutUIManager.Ins.ClearShortCut();
        if (_bookShelfManager_In.EndEventUI != null)
        {
            _bookShelfManager_In.EndEventUI.Invoke();
        }
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE, true);
        GameManager.Ins.CloseBookShelfScreen(_bookShelfManager_In);
    }

    /// <summary>
    /// Switches both interactable and raycast blocking, so a false value stops pointer input as
    /// well as selection.
    /// </summary>
    public void BookShelfScreenControl(bool Flg)
    {
        GetComponent<CanvasGroup>().interactable = Flg;
        GetComponent<CanvasGroup>().blocksRaycasts = Flg;
    }
    //▼チュートリアルの処理 MOD START
    /// <summary>
    /// チュートリアル表示チェックと未取得だった場合の保存処理です
    /// </summary>
    /// <param name="tUTORIALID"></param>
    private void CheckTutorial(TUTORIALID tUTORIALID)
    {
        // The tutorial is recorded as seen before it opens, so it appears only once even if it is
        // closed early.
        if (UtilityManager.Ins.IsGotTutorial(tUTORIALID))
        {
            return;
        }
        else
        {
            List<TUTORIALID> tutorialIDs = new List<TUTORIALID>();
            tutorialIDs.Add(tUTORIALID);
            UtilityManager.Ins.AddTutorial(tutorialIDs);

            OpenTutorial(tUTORIALID);
        }
    }
    /// <summary>
    /// チュートリアル画面表示
    /// </summary>
    private void OpenTutorial(TUTORIALID tUTORIALID)
    {
        // Input is locked while the tutorial shows. CloseTutorial unlocks it through the callback.
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
        SubScreenInitialize(true);

        UnityEvent callBackEvent = new UnityEvent();
        callBackEvent.AddListener(() => CloseTutorial());
        //CloseTutorialメソッドをコールバックで返却する
        SingletonMonoBehaviour<UtilityManager>.Ins.OpenTutorial(tUTORIALID, callBackEvent);
    }
    /// <summary>
    /// チュートリアル画面を閉じる
    /// </summary>
    private void CloseTutorial()
    {
        // Restores input and the previous focus.
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE);
        SubScreenInitialize(false);
    }
    //▲チュートリアルの処理 MOD END
}
