/*
 * Drives the in-game item bag for both the dungeon and battle screens: it shows the party's held
 * items as buttons, lets the player pick, use or discard one, and applies the item's effect to one
 * or all characters. Opening the bag goes through OpenItemBag, which rebuilds the buttons with
 * UpdateBag. Picking an item runs SelectItem, and confirming it runs SubmitItem, which hands the
 * choice to a character-status picker, a use/discard box or a yes/no dialog. All of these end in
 * UseItem or UseItemCancel. UseItem validates the target, applies the effect and removes the item
 * from the save data. _itemDatas, _items and _saveData.itemDatas are indexed in parallel, so a
 * slot index means the same item in all three. Optional tutorial hooks are fired at the end of
 * opening, item submit, character use and closing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections;
using DamageNumbersPro;
using UnityEngine.Events;
using System.Linq;
using System;
using Coffee.UIExtensions;
using UnityEngine.EventSystems;
using COMDATA;
using CALBETEC;
using System.Text.RegularExpressions;





/// <summary>
/// Singleton UI controller for the item bag. BugStatusFlg is the open/closed state, and most public
/// entry points return early or toggle based on it.
/// </summary>
public class BDUIItemManager : SingletonMonoBehaviour<BDUIItemManager>
{

    //inspectorでオブジェクト取得関連非公開
    [SerializeField] private GameObject _imageBackGround;
    /// <summary>
    /// Bag icon whose sprite is swapped between _imageBagClose and _imageBagOpen as the bag opens
    /// and closes.
    /// </summary>
    [SerializeField] private GameObject _imageBag;
    [SerializeField] private Sprite _imageBagClose;
    [SerializeField] private Sprite _imageBagOpen;
    [SerializeField] private GameObject _textItemNum;
    [SerializeField] private GameObject _textMaxItemNum;
    /// <summary>
    /// Trash box shown only while the bag is open outside battle. OpenTrashBox is attached as its
    /// click handler when the bag opens.
    /// </summary>
    [SerializeField] private GameObject _imageTrashBox;
    [SerializeField] private Sprite _imageTrashBoxClose;
    [SerializeField] private Sprite _imageTrashBoxOpen;
    [SerializeField] private GameObject _imageTrashIndicatorIcon;
    /// <summary>
    /// Bag button; Init routes its clicks to BDUIManager.OnBDUIItemBag rather than calling this
    /// class directly.
    /// </summary>
    [SerializeField] private GameObject _buttonBug;
    /// <summary>
    /// Open and close variants are toggled in opposite pairs by ButtonInteractable, so exactly one
    /// of them is active at a time.
    /// </summary>
    [SerializeField] private GameObject _buttonBugOpne;
    [SerializeField] private GameObject _buttonBugClose;
    /// <summary>
    /// These three buttons are never clicked directly here; they are handed to
    /// ShortCutUIManager.SetConsole as anchors for the cancel, select and submit shortcuts.
    /// </summary>
    [SerializeField] private GameObject _buttonCancel;
    [SerializeField] private GameObject _buttonSelectItem;
    [SerializeField] private GameObject _buttonSubmit;

    /// <summary>
    /// Instantiated once per held item in UpdateBag. The prefab is expected to carry Image, Button,
    /// CustomButton and ITEM.ItemObjManager components.
    /// </summary>
    [SerializeField] private GameObject _itemObjPrefab;
    [SerializeField] private GameObject _selectBoxPrefab;
    /// <summary>
    /// The current use/discard box created by OnItemObjectUseSelect, or null; DestorySelectBox
    /// destroys it before any new one is made.
    /// </summary>
    private GameObject _selectBox;
    [SerializeField] private GameObject _gridLayoutItem;

    ITEM.ItemMaster _itemMaster;
    BU.BuffDebuffMaster _buffDebuffMaster;
    SYS.SystemVariableMaster _systemVariableMaster;
    /// <summary>
    /// Set from _saveData.itemDatas in ReadSaveData. UseItem and DropItem remove through
    /// _saveData.itemDatas and then read counts through _itemDatas, so both names must refer to one
    /// list.
    /// </summary>
    List<ItemData> _itemDatas;
    GameManager _gameManager;
    UtilityManager _utilityManager;
    GameObject _bDUISystemMessage;
    BDUISystemMessage _systemMessage;
    SYS.BDUIItemVariable _bDUIItemVariable;
    /// <summary>
    /// Cached in Init from GameManager.GetSaveData, whereas Update re-reads GetSaveData on every
    /// frame.
    /// </summary>
    SaveData _saveData;
    OptionData _optionData;
    BDUIManager _bDUIManager;

    /// <summary>
    /// Live item button objects, kept in the same order as _itemDatas so that _items[i] is the
    /// button for _itemDatas[i]. UpdateBag and CloseItemBag destroy and clear them.
    /// </summary>
    private List<GameObject> _items = new List<GameObject>();
    /// <summary>
    /// Party data from the save. UseItem indexes it with a character SEQ, so SEQ values must match
    /// positions in this list.
    /// </summary>
    private List<CHAR.CharaData> _charaDatas = new List<CHAR.CharaData>();
    /// <summary>
    /// True while the bag is open. OpenItemBag sets it and CloseItemBag clears it, and
    /// SelectItemAuto, UpdateBag and CloseItemBag do nothing while it is false.
    /// </summary>
    public bool BugStatusFlg { get; set; } = false;
    private int _itemslot;
    /// <summary>
    /// Last item count Update saw; a change in the save list's count triggers ItemSlotUpdate on the
    /// next frame.
    /// </summary>
    private int _currentItemNum;
    /// <summary>
    /// Duration of the background resize tween in UpdateBag.
    /// </summary>
    private float waittime = 0.1f;
    /// <summary>
    /// Slot index of the item last selected, submitted or offered for discard. It stays -1 until
    /// the first such action, and OpenTrashBox does nothing while it is -1.
    /// </summary>
    private int _selectItemSlot = -1;
    /// <summary>
    /// Object focused before the bag opened; CloseItemBag restores focus to it.
    /// </summary>
    private GameObject _saveTarget;
    /// <summary>
    /// Guards the empty-bag shake so repeated clicks do not stack tweens; the tween's OnComplete
    /// clears it.
    /// </summary>
    private bool BagShakeFlg = false;
    private GameObject _shortButtonCancel;
    private GameObject _shortButtonSubmit;
    /// <summary>
    /// Character slot index and SEQ last focused in the status picker. onTouchStetus uses them when
    /// the player confirms through the shortcut instead of clicking a status.
    /// </summary>
    private int _statusSelectIndex = -1;
    private int _statusSelectSEQ = -1;
    /// <summary>
    /// Tutorial callbacks, set by the Tutorial* methods. Each one fires at the end of OpenItemBag,
    /// SubmitItem, UseItem or CloseItemBag respectively, and its *End handler nulls it so it runs
    /// once.
    /// </summary>
    private Action _tutorialActionOpenBag;
    private Action _tutorialActionItemSelect;
    private Action _tutorialActionCharaSelect;
    private Action _tutorialActionCloseBag;
    /// <summary>
    /// When true, SelectItem and SubmitItem skip registering the close/back shortcut, so the
    /// tutorial cannot be left early.
    /// </summary>
    private bool _hiddenCancelButton;

    // 正規表現による置換準備（繰り返し生成がないように）
    private static Regex re_d = new Regex("<D>");
    /// <summary>
    /// The Regex instances are used because Regex.Replace accepts a replacement count;
    /// StringFormatting replaces one placeholder per buff entry, which string.Replace cannot limit.
    /// </summary>
    private static Regex re_t = new Regex("<T>");
    private static Regex re_p = new Regex("<P>");
    private static Regex re_g = new Regex("<G>");
    #region unity

    //====================================================
    /// <summary>
    /// Awake:初期化前処理
    /// </summary>
    //====================================================
    private void Awake()
    {

        // Starts with the trash box and its indicator hidden and the close button disabled,
        // matching the closed-bag state.
        _imageTrashBox.SetActive(false);
        _imageTrashIndicatorIcon.SetActive(false);
        ButtonInteractable(_buttonBugClose, false);
    }


    //====================================================
    /// <summary>
    /// Update:毎フレーム毎に呼ばれる
    /// </summary>
    //====================================================
    private void Update()
    {
        // Save data may not have an item list yet (before loading), so polling is skipped until it
        // exists.
        if (SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().itemDatas == null)
        {
            return;
        }
        // Comparing counts lets any code that adds or removes items from the save refresh the
        // counter text without calling this class.
        if (_currentItemNum != SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().itemDatas.Count)
        {
            ItemSlotUpdate();
            _currentItemNum = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().itemDatas.Count;
        }
    }
    /// <summary>
    /// Must run before the bag is used: it caches managers and masters and binds _itemDatas and
    /// _charaDatas through ReadSaveData.
    /// </summary>
    public void Init()
    {
        _gameManager = SingletonMonoBehaviour<GameManager>.Ins;
        _utilityManager = _gameManager.transform.GetComponent<UtilityManager>();
        _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        _bDUIManager = SingletonMonoBehaviour<BDUIManager>.Ins;
        _itemMaster = _gameManager.itemMaster;
        _buffDebuffMaster = _gameManager.buffDebuffMaster;
        _systemVariableMaster = _gameManager.systemVariableMaster;
        _bDUIItemVariable = _gameManager.systemVariableMaster.ScreenBDUI.bDUIItem;
        _bDUISystemMessage = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.SYSTEMMESSAGE);
        _systemMessage = _bDUISystemMessage.GetComponent<BDUISystemMessage>();


        // ReadSaveData has to run before ItemSlotUpdate, because ItemSlotUpdate reads
        // _itemDatas.Count and _saveData.itemSlot.
        ReadSaveData();
        ItemSlotUpdate();
        _buttonBug.GetComponent<Button>().RemoveAllAndAddListener(SingletonMonoBehaviour<BDUIManager>.Ins.OnBDUIItemBag);
        _imageBackGround.GetComponent<Image>().enabled = false;
        // Seeding the count here keeps Update from redrawing the counter again on the next frame.
        _currentItemNum = _saveData.itemDatas.Count;
    }

    #endregion

    #region private
    /// <summary>
    /// Shows the held-item count against the slot capacity, e.g. "3" and "8" for three items in an
    /// eight-slot bag.
    /// </summary>
    public void ItemSlotUpdate()
    {
        _textItemNum.GetComponent<TextMeshProUGUI>().text = _itemDatas.Count.ToString();
        _textMaxItemNum.GetComponent<TextMeshProUGUI>().text = _saveData.itemSlot.ToString();
    }


    //============================================================
    /// <summary>
    /// アイテムを開く
    /// </summary>
    //============================================================
    public void touchBag()
    {
        if (BugStatusFlg)
        {
            CloseItemBag();
            return;
        }
        _saveTarget = EventSystem.current.currentSelectedGameObject;
        OpenItemBag();
    }

    //============================================================
    /// <summary>
    /// ボタンのインタラクタブルを
    /// </summary>
    //============================================================
    private void ButtonInteractable(GameObject obj, bool Flg)
    {
        // Sets CanvasGroup interaction and active state together, so a hidden button can never
        // keep focus or receive input.
        obj.GetComponent<CanvasGroup>().interactable = Flg;
        obj.SetActive(Flg);
    }
    //============================================================
    /// <summary>
    /// アイテムを開く
    /// </summary>
    //============================================================
    void OpenItemBag()
    {
        // Opening an already open bag is ignored.
        if (BugStatusFlg)
        {
            return;
        }
        // With no items the bag does not open; the background shakes instead, at most once at a
        // time.
        if (_itemDatas.Count == 0)
        {
            Debug.Log("_imageBag DOShakePosition");
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();

            if (!BagShakeFlg)
            {
                BagShakeFlg = true;
                _imageBackGround.transform.DOShakePosition(0.5f, 20, 20, 90).OnComplete(() => { BagShakeFlg = false; });
            }
            BugStatusFlg = false;
            return;
        }
        // In battle, any open command menu and character change panel are removed so they do not
        // overlap the bag.
        if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) != -1)
        {
            SingletonMonoBehaviour<BattleManager>.Ins.DelCommandPrefab();
            SingletonMonoBehaviour<BattleManager>.Ins.DelCharacterChangePanel();
        }
        Debug.Log("Open Bag");
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BAG_OPEN, true);
        BugStatusFlg = true;
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.NONE);
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).interactable = true;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).blocksRaycasts = true;
        ButtonInteractable(_buttonBugOpne, false);
        ButtonInteractable(_buttonBugClose, true);
        // UpdateBag needs BugStatusFlg already true, and it must run before SelectItemAuto(0) so
        // that _items has a button to select.
        UpdateBag();
        _imageBag.GetComponent<Image>().sprite = _imageBagOpen;
        // The trash box is only active outside battle (UpdateBag decides this), so its click
        // handler is only attached then.
        if (_imageTrashBox.activeSelf)
        {
            _imageTrashBox.GetComponent<Button>().RemoveAllAndAddListener(OpenTrashBox);
        }
        SelectItemAuto(0);
        if (SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen() != null)
        {
            SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().IsShopAndBlock(false);
        }
        // Fires the tutorial's open-bag step if one is registered.
        _tutorialActionOpenBag?.Invoke();
    }

    //============================================================
    /// <summary>
    /// アイテムを自動選択する
    /// </summary>
    //============================================================
    public void SelectItemAuto(int i)
    {
        // Focuses item button i. The caller must pass an index within _items; when the bag is
        // closed or empty, nothing happens.
        Debug.Log("==> Call SelectItemAuto");
        if (!BugStatusFlg)
        {
            return;
        }
        if (_items.Count != 0)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
            _items[i].GetComponent<Button>().Select();
        }
    }

    //============================================================
    /// <summary>
    /// ゴミ箱を開く
    /// </summary>
    //============================================================
    public void OpenTrashBox()
    {
        // Resets all item tints before discarding. With nothing selected the sprite still changes,
        // but no drop is requested.
        setColor(_bDUIItemVariable.ColorDefault);
        _imageTrashBox.GetComponent<Image>().sprite = _imageTrashBoxOpen;


        if (_items.Count == 0 || _selectItemSlot == -1)
        {
            return;
        }
        // BDUIManager handles the discard confirmation; it is expected to call back into
        // SelectDropItem, DropItem and CloseTrashBox.
        SingletonMonoBehaviour<BDUIManager>.Ins.OnDropItemObject(_selectItemSlot);
    }



    //============================================================
    /// <summary>
    /// ゴミ箱を閉じる
    /// </summary>
    //============================================================
    public void CloseTrashBox(int index = 0)
    {
        Debug.Log("==> Call CloseTrashBox");
        UpdateBag();
        SelectItemAuto(index);
    }


    //============================================================
    /// <summary>
    /// アイテムを捨てる前に確認ウィンドウを表示
    /// </summary>
    //============================================================
    public string SelectDropItem(int index)
    {
        Debug.Log("==> Call SelectDropItem");
        ITEM.Item item = _itemMaster.Items.Find(im => im.ID == _itemDatas[index].eITEMID);
        _selectItemSlot = index;
        StringConv conv = new StringConv();
        conv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DROP_CONFIRM);
        conv.ITEM = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, item.ID.ToString());
        return SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(conv, false);
    }




    //============================================================
    /// <summary>
    /// 画面コントロール
    /// </summary>
    //============================================================
    void ScreenControl(bool Flg)
    {
        var gameobject = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle();
        if (gameobject != null)
        {
            if (gameobject.activeSelf)
            {
                gameobject.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                gameobject.GetComponent<CanvasGroup>().interactable = Flg;
            }
        }
        // The option button is switched even when no screen is active.
        SingletonMonoBehaviour<OptionButtonManager>.Ins.ForceSwitchOptionButton(Flg);
        //外すとあえ発生する
        gameobject = SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon();
        if (gameobject != null)
        {
            if (gameobject.activeSelf)
            {
                gameobject.GetComponent<CanvasGroup>().interactable = Flg;
                gameobject.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
            }
        }
        gameobject = SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen();
        if (gameobject != null)
        {
            if (gameobject.activeSelf)
            {
                gameobject.GetComponent<CanvasGroup>().interactable = Flg;
                gameobject.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
            }

            var cutUIObject = gameobject.GetComponent<CutSceneManager>().GetCutUIObject();
            if (cutUIObject.activeSelf)
            {
                cutUIObject.GetComponent<CanvasGroup>().interactable = Flg;
                cutUIObject.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
            }
        }
        gameobject = SingletonMonoBehaviour<GameManager>.Ins.GetRewardScreen();
        if (gameobject != null)
        {
            if (gameobject.activeSelf)
            {
                gameobject.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                gameobject.GetComponent<CanvasGroup>().interactable = Flg;
            }
        }
        //BDUIするとき固定したいので
        gameobject = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
        // On the BDUI screen only the help, menu, navi and reward sub-objects are locked, not the
        // whole screen, because the bag itself lives on it.
        if (gameobject != null)
        {
            if (gameobject.activeSelf)
            {
                var help = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.HELP);
                help.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                help.GetComponent<CanvasGroup>().interactable = Flg;
            }

            if (gameobject.activeSelf)
            {
                var menu = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.MENU);
                menu.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                menu.GetComponent<CanvasGroup>().interactable = Flg;
            }

            if (gameobject.activeSelf)
            {
                var navi = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.NAVI);
                navi.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                navi.GetComponent<CanvasGroup>().interactable = Flg;
            }

            if (gameobject.activeSelf)
            {
                var reward = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.REWARD);
                reward.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                reward.GetComponent<CanvasGroup>().interactable = Flg;
            }
        }


    }

    //============================================================
    /// <summary>
    /// アイテムを閉じる
    /// </summary>
    //============================================================
    public void CloseItemBag()
    {
        // The description board and background image are hidden even when the bag is already
        // closed.
        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
        _imageBackGround.GetComponent<Image>().enabled = false;
        if (!BugStatusFlg)
        {
            return;
        }
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BAG_CLOSE, true);
        SingletonMonoBehaviour<BDUIManager>.Ins.ResetBDUIOrderInLayer();
        BugStatusFlg = false;

        float offset = _bDUIItemVariable.itemBagStartWidthOffset;
        // Shrinks the background back to its base width (itemBagStartWidthOffset), the reverse of
        // the growth in UpdateBag.
        _imageBackGround.GetComponent<RectTransform>().DOSizeDelta(new Vector2(offset, _bDUIItemVariable.itemBagHight), 0.2f); ;

        _items.ForEach(id => Destroy(id));
        _items.Clear();
        _imageBag.GetComponent<Image>().sprite = _imageBagClose;
        _imageTrashBox.GetComponent<Image>().DOFade(0, 0.1f);
        // The trash box is deactivated only after its slide-out tween completes, so the fade and
        // move stay visible.
        _imageTrashBox.transform.DOLocalMove(_bDUIItemVariable.itemTrashBoxClosePos, 0.1f).OnComplete(() =>
        {
            _imageTrashIndicatorIcon.SetActive(false);
            _imageTrashBox.SetActive(false);
        });
        RemoveCharaStatusButtanAction();
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
        EventSystem.current.SetSelectedGameObject(null);
        SingletonMonoBehaviour<BDUIManager>.Ins.DisablePanelBlackOut();
        SingletonMonoBehaviour<BDUIManager>.Ins.DestroyItemDescriptionBox();
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(0);
        // In battle, control goes back either to the battle screen (if its PAN camera is active)
        // or to the command menu.
        if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) != -1)
        {

            var battle = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle();
            if (battle.GetComponent<BattleManager>().PANCameraFlg)
            {
                battle.GetComponent<BattleManager>().OnBattleScreen();
            }
            else
            {
                SingletonMonoBehaviour<BattleManager>.Ins.UpdateCommand(false, true, false);
            }
        }
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        // Restores the focus saved in touchBag; it may be null if nothing was focused at the time.
        EventSystem.current.SetSelectedGameObject(_saveTarget);

        ButtonInteractable(_buttonBugOpne, true);
        ButtonInteractable(_buttonBugClose, false);
        if (SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen() != null)
        {
            SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().IsShopAndBlock(true);
        }

        _tutorialActionCloseBag?.Invoke();
    }


    //============================================================
    /// <summary>
    /// アイテムリスト更新
    /// </summary>
    //============================================================
    public void UpdateBag()
    {
        if (!BugStatusFlg)
        {
            return;
        }
        setColor(_bDUIItemVariable.ColorDefault);
        _imageTrashBox.GetComponent<Image>().sprite = _imageTrashBoxClose;
        _items.ForEach(id => Destroy(id));
        _items.Clear();


        // An empty bag closes itself, for example after the last item has been used or dropped.
        if (_itemDatas.Count == 0)
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            CloseItemBag();
            return;
        }

        // Discarding is only offered outside battle, so the trash box is shown only when no BATTLE
        // screen is in CURRENT_SCREENs.
        if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) == -1)
        {

            _imageTrashBox.SetActive(true);
            _imageTrashIndicatorIcon.SetActive(true);
            _imageTrashBox.GetComponent<Image>().DOFade(1, 0.1f);
            _imageTrashBox.transform.DOLocalMove(_bDUIItemVariable.itemTrashBoxOpenPos, 0.1f);
        }
        else
        {
            _imageTrashIndicatorIcon.SetActive(false);
            _imageTrashBox.SetActive(false);
        }
        RemoveCharaStatusButtanAction();
        GetComponent<CanvasGroup>().interactable = true;

        _imageBackGround.GetComponent<Image>().enabled = true;
        float offset = _bDUIItemVariable.itemBagStartWidthOffset;
        // Width grows with the item count: for example, a base of 100, an item width of 80 and
        // three items give 100 + 240 + 50 = 390.
        offset += _bDUIItemVariable.itemWidth * _itemDatas.Count + 50;
        _imageBackGround.GetComponent<RectTransform>().DOSizeDelta(new Vector2(offset, _bDUIItemVariable.itemBagHight), waittime);

        var cnt = 0;
        foreach (ItemData id in _itemDatas)
        {
            // Copies the loop counter so each closure captures its own slot; capturing cnt would
            // leave every button reporting the final count.
            int index = cnt;
            var itemobj = Instantiate(_itemObjPrefab);
            ITEM.Item item = _itemMaster.Items.Find(im => im.ID == id.eITEMID);

            itemobj.transform.SetParent(_gridLayoutItem.transform, false);

            itemobj.GetComponent<Image>().sprite = item.ITEMICON;
            itemobj.GetComponent<Image>().color = new Color(1, 1, 1);
            itemobj.GetComponent<CustomButton>().
                        RemoveAllAndAddListenerOnSelect(() =>
                            {
                                SingletonMonoBehaviour<BDUIManager>.Ins.OnSelectItemObject(index, itemobj);

                            });

            itemobj.GetComponent<Button>().
            RemoveAllAndAddListener(() =>
            {
                SingletonMonoBehaviour<BDUIManager>.Ins.OnSubmitItem(index, itemobj);

            });

            //タッチ操作対応
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(itemobj, (PointerEventData _) =>
            {
                SingletonMonoBehaviour<BDUIManager>.Ins.OnSelectItemObject(index, itemobj);
            });

            // Items that cannot be used on the current screen are grayed: BATTLE_ONLY outside
            // battle, DUNGEON_ONLY in battle, and EVENT_ITEM always. They are still built so they
            // can be selected and described.
            switch (item.eITEMTYPE)
            {
                case ITEM.EITEMTYPE.BATTLE_ONLY:
                    if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) == -1)
                    {
                        itemobj.GetComponent<Image>().color = _bDUIItemVariable.ColorGrayScale;
                    }
                    break;
                case ITEM.EITEMTYPE.DUNGEON_ONLY:
                    if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) != -1)
                    {
                        itemobj.GetComponent<Image>().color = _bDUIItemVariable.ColorGrayScale;
                    }
                    break;
                case ITEM.EITEMTYPE.EVENT_ITEM:
                    itemobj.GetComponent<Image>().color = _bDUIItemVariable.ColorGrayScale;
                    break;
                default:
                    break;
            }

            _items.Add(itemobj);
            cnt++;
        }


        //ボタン間のナビゲーション反転
        _items.Reverse();
        _items.Select(GetObjButton).ToArray().SetHorizontalNavigation();
        _items.Reverse();


        // Locks all other screens while the bag is open.
        ScreenControl(false);
        Debug.Log("SetModalPanelCloseBag");
        SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIOrderInLayer(_bDUIItemVariable.statusClose);
        SingletonMonoBehaviour<BDUIManager>.Ins.SetModalPanelCloseBag();
    }

    //============================================================
    /// <summary>
    /// アイテムを選択した時の処理
    /// </summary>
    //============================================================
    public void SelectItem(int index)
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.SELECT, true);
        Debug.Log("==> Call SelectItem + index" + index);


        foreach (var itemData in _itemDatas)
        {
            Debug.Log("==> Call SelectItem + eITEMID" + itemData.eITEMID);
        }
        // Clears every pointer marker first, so only the selected slot shows one.
        foreach (var itemObj in _items)
        {
            itemObj.GetComponent<ITEM.ItemObjManager>().SetPointer(false);
        }

        _selectItemSlot = index;

        _items[index].GetComponent<ITEM.ItemObjManager>().SetPointer(true);

        ITEM.Item item = _itemMaster.Items.Find(im => im.ID == _itemDatas[index].eITEMID);

        DestorySelectBox();
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
        if (!_hiddenCancelButton)
        {
            SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonBugClose, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_CLOSE.ToString()), false, false, "", false, false, false, 1f, () =>
                {
                    SingletonMonoBehaviour<BDUIManager>.Ins.OnBDUIItemBag();
                });
        }

        // ALLUSE and BATTLE_ONLY in battle are labelled "use", while other usable types are
        // labelled "submit". Types unusable on the current screen get no submit shortcut at all.
        switch (item.eITEMTYPE)
        {
            case ITEM.EITEMTYPE.ALLUSE:
                SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonSubmit, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_USE.ToString()), false, false, "", false, false, false, 1f, () =>
                {
                    onTouchSubmit();
                });
                break;
            case ITEM.EITEMTYPE.BATTLE_ONLY:
                if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) != -1)
                {
                    SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonSubmit, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_USE.ToString()), false, false, "", false, false, false, 1f, () =>
                                   {
                                       onTouchSubmit();
                                   });
                }
                else
                {
                    SetSelectShortCut();
                    return;
                }
                break;
            case ITEM.EITEMTYPE.DUNGEON_ONLY:
                SetSelectShortCut();
                return;
            case ITEM.EITEMTYPE.EVENT_ITEM:
                SetSelectShortCut();
                return;
            default:
                SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonSubmit, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SUBMIT.ToString()), false, false, "", false, false, false, 1f, () =>
                  {
                      onTouchSubmit();
                  });
                break;
        }
        SetSelectShortCut();
    }



    /// <summary>
    /// Submits whatever slot SelectItem last recorded; it is bound to the submit shortcut.
    /// </summary>
    void onTouchSubmit()
    {

        SubmitItem(_selectItemSlot);

    }
    private void SetSelectShortCut()
    {
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonSelectItem, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SELECTITEM.ToString()), false, false, "", false, false, false, 1f, null);
    }
    //============================================================
    /// <summary>
    /// アイテムを使いたい時のアクション
    /// </summary>
    //============================================================
    public void SubmitItem(int index)
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
        Debug.Log("==> Call SelectedItem");
        SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
        ITEM.Item item = _itemMaster.Items.Find(im => im.ID == _itemDatas[index].eITEMID);
        _selectItemSlot = index;



        switch (item.eITEMTYPE)
        {
            case ITEM.EITEMTYPE.BATTLE_ONLY:
                if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) == -1)
                {
                    GetObjButton(_items[index]).Select();
                    return;
                }
                break;
            case ITEM.EITEMTYPE.DUNGEON_ONLY:
                if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) != -1)
                {
                    GetObjButton(_items[index]).Select();
                    return;
                }
                break;
            case ITEM.EITEMTYPE.EVENT_ITEM:
                GetObjButton(_items[index]).Select();
                return;
            default:
                break;
        }


        // Grays everything, then setColorSelect restores the usable items and the chosen one is
        // forced to white, so the selection stands out.
        setColor(_bDUIItemVariable.ColorGrayScale);
        setColorSelect();

        _items[index].GetComponent<Image>().color = new Color(1, 1, 1);


        switch (item.eTARGET)
        {
            // For party-targeted items, the item grid and trash box are locked and input moves to
            // the character status panel. The system message shows whether the item hits all
            // characters (RANGE) or one.
            case ITEM.ETARGET.PALYER:

                ITEM.Item singleitem = _itemMaster.Items.Find(im => im.ID == _itemDatas[index].eITEMID);
                _items[index].GetComponent<ITEM.ItemObjManager>().SetPointer(false);
                if (singleitem.RANGE)
                {
                    _systemMessage.SetSystemMessage(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ALL_USE), ETEXTTYPE.NOMAL);
                }
                else
                {
                    _systemMessage.SetSystemMessage(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_USE), ETEXTTYPE.NOMAL);

                }
                _gridLayoutItem.GetComponent<CanvasGroup>().interactable = false;
                _imageTrashBox.GetComponent<CanvasGroup>().interactable = false;
                SetPlayerNavi(index);
                SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
                if (!_hiddenCancelButton)
                {
                    SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonCancel.gameObject, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false, "", false, false, false, 1f, () =>
                    {
                        UseItemCancel(_items[index], index);
                    });
                }
                // Confirming through the shortcut uses the status last focused, recorded by
                // onSelectStetus, rather than a click.
                SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonSubmit, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SET.ToString()), false, false, "", false, false, false, 1f, () =>
                    {
                        onTouchStetus();
                    });
                SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonSelectItem, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SELECTCHARA.ToString()), false, false, "", false, false, false, 1f, null);

                // Raises the BDUI layer order to statusOpen so the status panel sits above the bag
                // while picking.
                SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIOrderInLayer(_bDUIItemVariable.statusOpen);

                break;
            case ITEM.ETARGET.ENEMY:
                _imageTrashBox.GetComponent<CanvasGroup>().interactable = false;
                _gridLayoutItem.GetComponent<CanvasGroup>().interactable = false;
                SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
                if (!_hiddenCancelButton)
                {
                    SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonCancel.gameObject, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false, "", false, false, false, 1f, () =>
                    {
                        UseItemCancel(_items[index], index);
                    });
                }
                OnItemObjectUseSelect(index, _items[index]);
                SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIOrderInLayer(_bDUIItemVariable.statusClose);
                break;
            case ITEM.ETARGET.OTHER:
                // Escape-type items are refused while NotEscapeBattleFlg is set, and the bag
                // returns to item selection through UseItemCancel.
                if (SingletonMonoBehaviour<BattleManager>.Ins.NotEscapeBattleFlg)
                {
                    string msg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_NOT_ESCAPE_DESC.ToString());
                    SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(msg, ETEXTTYPE.WARNING, 2.0f);
                    UseItemCancel(_items[index], index);
                    return;
                }

                _imageTrashBox.GetComponent<CanvasGroup>().interactable = false;
                _gridLayoutItem.GetComponent<CanvasGroup>().interactable = false;
                OnItemObjectUseDialog(index, _items[index]);
                SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIOrderInLayer(_bDUIItemVariable.statusClose);
                break;

        }
        // Tutorial item-select step; it is not reached when the item is refused or the escape is
        // blocked, because those paths return early.
        _tutorialActionItemSelect?.Invoke();
    }



    //============================================================
    /// <summary>
    /// 「はい」
    /// </summary>
    //============================================================
    public void OnItemObjectUseDialog(int index, GameObject itemobject)
    {
        Debug.Log("==> Call OnItemObject");
        DestorySelectBox();
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
        UnityEvent okAction = new UnityEvent();
        UnityEvent cancelAction = new UnityEvent();
        okAction.AddListener(() =>
        {
            UseItem(index, 0);
        });

        cancelAction.AddListener(() =>
        {
            UseItemCancel(_items[index], index);
        });
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ESCAPE_DESC), okAction, false, null, cancelAction);



    }

    //============================================================
    /// <summary>
    /// 使うか捨てるかウィンドウ選択
    /// </summary>
    //============================================================
    public void OnItemObjectUseSelect(int index, GameObject itemobject)
    {
        Debug.Log("==> Call OnItemObject");

        DestorySelectBox();
        _selectBox = Instantiate(_selectBoxPrefab);
        _selectBox.transform.SetParent(gameObject.transform);

        _selectBox.transform.localScale = new Vector3(1, 1, 1);
        _selectBox.transform.localPosition = new Vector3(0, 50, 0);
        _selectBox.GetComponent<SelectBoxManager>().SetSelectBox(null, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_USE), null, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DROP));
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_selectBox.GetComponent<SelectBoxManager>().UiButtonSelect.gameObject, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SUBMIT.ToString()), false, false, "", false, false, false, 1f, null);

        _selectBox.GetComponent<SelectBoxManager>().UiButtonSelect.RemoveAllAndAddListener(() =>
        {
            UseItem(index, 0);
        });

    }
    private void DestorySelectBox()
    {
        if (_selectBox != null)
        {
            Destroy(_selectBox);
            _selectBox = null;
        }

    }

    /// <summary>
    /// Records the focused status's slot and SEQ for onTouchStetus, and moves UI focus onto that
    /// status button.
    /// </summary>
    private void onSelectStetus(int index, int SEQ, GameObject @object)
    {
        _statusSelectIndex = index;
        _statusSelectSEQ = SEQ;
        GetObjButton(@object).Select();
    }

    private void onTouchStetus()
    {
        UseItem(_statusSelectIndex, _statusSelectSEQ);
    }

    //============================================================
    /// <summary>
    /// プレイヤーナビ
    /// </summary>
    //============================================================
    private void SetPlayerNavi(int index)
    {
        var statuss = SingletonMonoBehaviour<BDUIManager>.Ins.GetBDUIStatusPrefabs();

        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).blocksRaycasts = true;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).interactable = true;


        // Listeners are replaced, not added, so reopening the picker never stacks duplicate use
        // handlers.
        foreach (var id in statuss)
        {
            //ユーザーがボタンを押したら
            int SEQ = id.GetComponent<BDUIStatusManager>().CharaSEQ;

            var eventobj = id.GetComponent<BDUIStatusManager>().GetButtonObject();
            eventobj.GetComponent<Image>().raycastTarget = true;
            GetObjButton(eventobj).RemoveAllAndAddListener(() =>
            {
                UseItem(index, SEQ);
            });

            //ユーザーがカーソルを押したら
            GetCustomButton(eventobj).RemoveAllAndAddListenerOnSelect(() =>
                   {
                       onSelectStetus(index, SEQ, eventobj);
                   });
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(eventobj, (PointerEventData _) =>
            {
                onSelectStetus(index, SEQ, eventobj);
            });

        }

        //ステータスウィンドウのナビゲーションを作る
        statuss.Select(GetObjButtonChild).ToArray().SetHorizontalNavigation(CALBETEC.SelectableUtility.SelectionWrapMode.Clamp);

        GetObjButtonChild(statuss[0]).Select();
    }
    private void StopUiShiny(GameObject ob)
    {
        ob.GetComponent<UIShiny>().Stop(true);
    }

    //============================================================
    /// <summary>
    /// ４はじき・取得不可に色を設定する
    /// </summary>
    //============================================================
    private void setColorSelect()
    {
        int index = 0;
        _itemDatas.ForEach(id =>
        {
            ITEM.EITEMTYPE type = _itemMaster.Items.Find(im => im.ID == id.eITEMID).eITEMTYPE;

            switch (type)
            {
                case ITEM.EITEMTYPE.ALLUSE:
                    _items[index].GetComponent<Image>().color = _bDUIItemVariable.ColorDefault;
                    break;
                case ITEM.EITEMTYPE.BATTLE_ONLY:
                    if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) != -1)
                    {
                        _items[index].GetComponent<Image>().color = _bDUIItemVariable.ColorDefault;
                    }
                    break;
                case ITEM.EITEMTYPE.DUNGEON_ONLY:
                    if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) == -1)
                    {
                        _items[index].GetComponent<Image>().color = _bDUIItemVariable.ColorDefault;
                    }
                    break;
                default:
                    break;
            }
            index++;
        });
    }

    //============================================================
    /// <summary>
    /// アイテムのオンオフ
    /// </summary>
    //============================================================
    void setColor(Color color)
    {
        Debug.Log("==> Call setColor");
        foreach (Transform child in _gridLayoutItem.transform)
        {
            if (child.gameObject.GetComponent<Image>() != null)
            {
                child.gameObject.GetComponent<Image>().color = color;
            }
        }

        foreach (Transform child in _imageBackGround.transform)
        {
            if (child.gameObject.GetComponent<Image>() != null)
            {
                child.gameObject.GetComponent<Image>().color = color;
            }
        }
    }


    //============================================================
    /// <summary>
    /// CanvasGroupの扱いを簡略化
    /// </summary>
    //============================================================
    private CanvasGroup GetCanvasGroup(GameObject obj)
    {
        // Returns null when obj is null; callers that set properties on the result still need the
        // object to exist.
        return obj?.GetComponent<CanvasGroup>();
    }

    //============================================================
    /// <summary>
    /// 解除
    /// </summary>
    //============================================================
    private void RemoveCharaStatusButtanAction()
    {
        SingletonMonoBehaviour<BDUIManager>.Ins.SetBDUIOrderInLayer(_bDUIItemVariable.statusClose);
        var statuss = SingletonMonoBehaviour<BDUIManager>.Ins.GetBDUIStatusPrefabs();
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).blocksRaycasts = false;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).interactable = false;

        foreach (var id in statuss)
        {
            //ユーザーがボタンを押したら
            var eventobj = id.GetComponent<BDUIStatusManager>().GetButtonObject();

            //クリックができないようにしておく
            eventobj.GetComponent<Image>().raycastTarget = false;
            GetObjButton(eventobj).onClick.RemoveAllListeners();
            GetCustomButton(eventobj).RemoveAllListenerOnSelect();
        }
        statuss.Select(GetObjButtonChild).ToArray().SetCleanNavigation();

        _gridLayoutItem.GetComponent<CanvasGroup>().interactable = true;
        _imageTrashBox.GetComponent<CanvasGroup>().interactable = true;
        _systemMessage.SetCleanMessage();
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
    }


    //============================================================
    /// <summary>
    /// 使用中止
    /// </summary>
    //============================================================
    private void UseItemCancel(GameObject obj, int index)
    {
        Debug.Log("==> Call UseItemCancel");

        RemoveCharaStatusButtanAction();

        if (obj != null)
        {
            Debug.Log("==> Call UseItemCancel obj");
            obj.GetComponent<ITEM.ItemObjManager>().SetPointer(true);

            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
            obj.GetComponent<Button>().Select();
            SelectItem(index);
        }
    }


    //============================================================
    /// <summary>
    /// 決定
    /// </summary>
    //============================================================
    public void UseItem(int index, int Seq)
    {
        RemoveCharaStatusButtanAction();
        ITEM.Item item = _itemMaster.Items.Find(im => im.ID == _itemDatas[index].eITEMID);
        Debug.Log("==> Call UseItem Name:" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, item.ID.ToString()) + "SEQ" + Seq);


        bool use = false;

        string msg = "";
        //アイテム適用可能の判定
        if (!item.RANGE)
        {
            CHAR.CharaData chara = _charaDatas[Seq];
            use = ItemUserCheck(item, chara, ref msg);
            if (use)
            {
                ItemEffect(item, chara);
            }
        }
        else
        {
            use = ItemUserCheckRang(item, ref msg);
            if (use)
            {
                // Range items skip dead members for HP_HEAL outside battle. In battle every member
                // is passed on to ItemEffect and then to BattleManager.
                _charaDatas.ForEach(cd =>
                {
                    if (cd.DeathFlg && item.ITEMVALUE.EITEM_CATEGORY == EITEM_CATEGORY.HP_HEAL && SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) == -1)
                    {
                        return;
                    }
                    ItemEffect(item, cd);
                });
            }

        }
        // On failure the item stays and focus returns to the same slot, with the check's message
        // in a two-second warning pop-up.
        if (!use)
        {
            Debug.Log("no use item");
            UpdateBag();
            SelectItemAuto(index);
            SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(msg, ETEXTTYPE.WARNING, 2.0f);
        }
        else
        {
            Debug.Log("use item");

            // Only the save list is changed here; the counter text is refreshed right away instead
            // of waiting for Update.
            _saveData.itemDatas.RemoveAt(index);
            ItemSlotUpdate();


            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.DECISION, false);

            // Outside battle the bag is rebuilt at once. In battle the WaitUseItem coroutine
            // started by ItemEffectSelect rebuilds it after the effect wait (except for ESCAPE
            // items).
            if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) == -1)
            {
                UpdateBag();
                SelectItemAuto(0);

            }
        }

        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();



        // Tutorial character-select step; it runs whether or not the item was used.
        _tutorialActionCharaSelect?.Invoke();
    }

    /// <summary>
    /// Whole-party check: the item is usable if at least one member qualifies. HP/MP heals need a
    /// living member below max, revival needs a dead member, and ANTI needs a member carrying one
    /// of the listed statuses. Other categories pass unless the buff list lookup fails.
    /// </summary>
    private bool ItemUserCheckRang(ITEM.Item item, ref string ErrorMsg)
    {
        switch (item.ITEMVALUE.EITEM_CATEGORY)
        {
            case EITEM_CATEGORY.HP_HEAL:
                List<bool> check = new List<bool>();
                _charaDatas.ForEach(cd =>
                {
                    bool f = true;
                    if (cd.DeathFlg)
                    {
                        Debug.Log("死んでるから使用できない（）");
                        f = false;
                    }
                    if (cd.Hp == cd.currentHp)
                    {
                        Debug.Log("HP全快アイテム使用不可");
                        f = false;
                    }
                    check.Add(f);
                });

                // Stays true only if no member qualified; for example, a party of three with two
                // dead and one at full HP gives [false, false, false], so the item is refused.
                bool errcheck = true;
                check.ForEach(ck =>
                {
                    if (ck)
                    {
                        errcheck = false;
                    }
                });
                if (errcheck)
                {
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_ALL);
                    return false;
                }
                break;
            case EITEM_CATEGORY.MP_HEAL:
                List<bool> checkMP = new List<bool>();
                _charaDatas.ForEach(cd =>
                {
                    bool f = true;
                    if (cd.DeathFlg)
                    {
                        Debug.Log("死んでるから使用できない（）");
                        f = false;
                    }
                    if (cd.Mp == cd.currentMp)
                    {
                        Debug.Log("HP全快アイテム使用不可");
                        f = false;
                    }
                    checkMP.Add(f);
                });

                bool errcheckMP = true;
                checkMP.ForEach(ck =>
                {
                    if (ck)
                    {
                        errcheckMP = false;
                    }
                });
                if (errcheckMP)
                {
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_ALL);
                    return false;
                }
                break;
            case EITEM_CATEGORY.BUFF_DEBUFF:
                // BUFF_DEBUFF is refused only when the item's magic data has no BUFF, DEBUFF or
                // ANTI sub-kind list.
                List<BU.BuffDebuffIndividualData> eBUFFDEBUFFIDs = GetEBUFFDEBUFFIDs(item.ITEMMAGIC.eMAGICKINDs);
                if (eBUFFDEBUFFIDs == null)
                {
                    Debug.Log("■■■■■■■■■■■マスターデータ設定ミス■■■■■■■■■■■■■■■■■■■■■■■■■■■■■");
                    Debug.Log("■■■■■■■■■■■eMAGICKINDs■■■■■■■■■■■■■■■■■■■■■■■");
                    return false;
                }
                break;
            case EITEM_CATEGORY.RESURRECTION:
                List<bool> ressurectionCheck = new List<bool>();
                _charaDatas.ForEach(cd =>
                {
                    bool f = true;
                    if (!cd.DeathFlg)
                    {
                        Debug.Log("生きているから使用できない（）");
                        f = false;
                    }
                    ressurectionCheck.Add(f);
                });

                bool ressurectionErrcheck = true;
                ressurectionCheck.ForEach(ck =>
                {
                    if (ck)
                    {
                        ressurectionErrcheck = false;
                    }
                });
                if (ressurectionErrcheck)
                {
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_ALL);
                    return false;
                }
                break;
            case EITEM_CATEGORY.ANTI:
                check = new List<bool>();

                eBUFFDEBUFFIDs = GetEBUFFDEBUFFIDs(item.ITEMMAGIC.eMAGICKINDs);
                if (eBUFFDEBUFFIDs == null)
                {
                    Debug.Log("■■■■■■■■■■■マスターデータ設定ミス■■■■■■■■■■■■■■■■■■■■■■■■■■■■■");
                    Debug.Log("■■■■■■■■■■■eMAGICKINDs■■■■■■■■■■■■■■■■■■■■■■■");
                    return false;
                }

                //ステータス異常にかかっている
                eBUFFDEBUFFIDs = item.ITEMMAGIC.eMAGICKINDs.Find(mg => mg.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.ANTI).BUFFDEBUFFIDs;
                //全ての対象キャラに対してチェック
                _charaDatas.ForEach(cd =>
                {
                    bool f = false;
                    foreach (var bds in eBUFFDEBUFFIDs)
                    {
                        //ステータス異常で合致している
                        if (cd.BuffDEBuffs.FindIndex(bd => bd.ID == bds.EBUFFDEBUFFID) != -1)
                        {
                            f = true;
                        }
                    }
                    check.Add(f);
                });


                bool antiErrcheck = true;
                check.ForEach(ck =>
                {
                    if (ck)
                    {
                        antiErrcheck = false;
                    }
                });
                if (antiErrcheck)
                {
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_ALL);
                    return false;
                }

                break;
            default:
                break;
        }
        return true;


    }



    /// <summary>
    /// Single-target check. It rejects items that do not fit the current screen, then applies
    /// per-category rules to this one character. On refusal, ErrorMsg carries the localized reason.
    /// </summary>
    private bool ItemUserCheck(ITEM.Item item, CHAR.CharaData chara, ref string ErrorMsg)
    {
        //BATTLE_ONLY使用確認（ダンジョン画面:WARN・戦闘:通常）
        if (item.eITEMTYPE == ITEM.EITEMTYPE.BATTLE_ONLY)
        {
            if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) == -1)
            {
                Debug.Log("戦闘中ではない為使用できません");

                ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_USEITEM_NOT_BATTLE);
                return false;
            }
        }
        //DUNGEON_ONLY使用確認（戦闘画面:WARN・ダンジョン:通常）
        if (item.eITEMTYPE == ITEM.EITEMTYPE.DUNGEON_ONLY)
        {
            if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) != -1)
            {
                Debug.Log("ダンジョンじゃないので使用できません。");
                ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_USEITEM_NOT_DUNGEON);
                return false;
            }
        }

        switch (item.ITEMVALUE.EITEM_CATEGORY)
        {
            case EITEM_CATEGORY.HP_HEAL:


                // The full-HP test comes before the death test, so a dead character at full HP
                // gets the HP-max message.
                if (chara.Hp == chara.currentHp)
                {
                    Debug.Log("HP全快アイテム使用不可");
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_USEITEM_HPMAX);
                    return false;
                }
                if (chara.DeathFlg)
                {
                    Debug.Log("キャラ死亡アイテム使用不可");
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_USEITEM_DEATH);
                    return false;
                }

                break;
            case EITEM_CATEGORY.MP_HEAL:
                if (chara.Mp == chara.currentMp)
                {
                    Debug.Log("HP全快アイテム使用不可");
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_USEITEM_MPMAX);
                    return false;
                }
                if (chara.DeathFlg)
                {
                    Debug.Log("キャラ死亡アイテム使用不可");
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_USEITEM_DEATH);
                    return false;
                }

                break;
            case EITEM_CATEGORY.BUFF_DEBUFF:

                if (chara.DeathFlg)
                {
                    Debug.Log("キャラ死亡アイテム使用不可");
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_USEITEM_DEATH);
                    return false;
                }
                // A DEBUFF_CLEAR sub-kind decides the result on its own: usable only if the
                // character has at least one DEBUFF-category effect. It returns at once and skips
                // the later buff-list check.
                foreach (MAGIC.MagicSubKindData id in item.ITEMMAGIC.eMAGICKINDs)
                {

                    if (id.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.DEBUFF_CLEAR)
                    {
                        int debufcnt = 0;
                        foreach (BUFFDEBUFF bd in chara.BuffDEBuffs)
                        {
                            if (bd.CATEGORY == BU.EBUFFCATEGORY.DEBUFF)
                            {
                                debufcnt++;
                            }
                        }
                        if (debufcnt == 0)
                        {
                            ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MSG_ITEM_WARN_USEITEM_NOTDEBUFF);
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }

                if (GetEBUFFDEBUFFIDs(item.ITEMMAGIC.eMAGICKINDs) == null)
                {
                    Debug.Log("■■■■■■■■■■■マスターデータ設定ミス■■■■■■■■■■■■■■■■■■■■■■■■■■■■■");
                    Debug.Log("■■■■■■■■■■■eMAGICKINDs■■■■■■■■■■■■■■■■■■■■■■■");
                    return false;
                }

                break;
            case EITEM_CATEGORY.RESURRECTION:
                if (!chara.DeathFlg)
                {
                    Debug.Log("キャラ生存アイテム使用不可");
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN_USEITEM_LIVE);
                    return false;
                }

                break;
            case EITEM_CATEGORY.ANTI:


                if (GetEBUFFDEBUFFIDs(item.ITEMMAGIC.eMAGICKINDs) == null)
                {
                    Debug.Log("■■■■■■■■■■■マスターデータ設定ミス■■■■■■■■■■■■■■■■■■■■■■■■■■■■■");
                    Debug.Log("■■■■■■■■■■■eMAGICKINDs■■■■■■■■■■■■■■■■■■■■■■■");
                    return false;
                }

                //ステータス異常にかかっている
                List<BU.BuffDebuffIndividualData> eBUFFDEBUFFIDs = item.ITEMMAGIC.eMAGICKINDs.Find(mg => mg.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.ANTI).BUFFDEBUFFIDs;
                bool f = false;
                foreach (var bds in eBUFFDEBUFFIDs)
                {
                    //ステータス異常で合致している
                    if (chara.BuffDEBuffs.FindIndex(bd => bd.ID == bds.EBUFFDEBUFFID) != -1)
                    {
                        f = true;
                    }
                }
                if (!f)
                {
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN);
                    return false;
                }
                break;
            case EITEM_CATEGORY.ESCAPE:
                // Escape items are refused in battles flagged as not escapable.
                if (SingletonMonoBehaviour<BattleManager>.Ins.NotEscapeBattleFlg)
                {
                    ErrorMsg = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SYSTEM_MSG_ITEM_WARN);
                    return false;
                }
                break;
            default:
                break;
        }
        return true;
    }


    /// <summary>
    /// Applies one item to one character. Outside battle, HP heals and revival are applied here
    /// directly with a "+amount" pop-up; everything else, and all in-battle effects, go through
    /// ItemEffectSelect.
    /// </summary>
    private void ItemEffect(ITEM.Item item, CHAR.CharaData chara)
    {
        int sa = 0;
        string diff;
        List<GameObject> statuss = SingletonMonoBehaviour<BDUIManager>.Ins.GetBDUIStatusPrefabs();
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(item.SE, 1f);
        switch (item.ITEMVALUE.EITEM_CATEGORY)
        {
            case EITEM_CATEGORY.HP_HEAL:

                // sa is clamped to the missing HP by GetValue, so currentHp cannot exceed Hp.
                sa = GetValue(item.ITEMVALUE, chara.currentHp, chara.Hp);

                diff = "+" + sa.ToString();
                if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) != -1)
                {
                    // In battle HP is not changed here; BattleManager applies it via
                    // ItemEffectSelect.
                    ItemEffectSelect(item, chara);
                }
                else
                {
                    chara.currentHp += sa;
                    ItemEffectSelect(item, chara);
                    // Status objects are indexed by SEQ, so their list order must match party SEQ.
                    statuss[chara.SEQ].GetComponent<BDUIStatusManager>().SetPopText(diff, _bDUIItemVariable.ColorUseItemHpHeal);
                }

                break;
            // Reroll: each ability slot in the current lacryma whose ID is not in AbilityIds may
            // be swapped for another ability of the same level from the character's master ability
            // list.
            case EITEM_CATEGORY.RESET:


                ItemEffectSelect(item, chara);
                //アビリティ入れ替え
                foreach (var abm in chara.PlayerData.currentLacryma.AbilityMatrices)
                {
                    //装備していないなら
                    ABILITY.EABILITID abid = ABILITY.EABILITID.AB_NONE;

                    // Slots whose ability is already listed in AbilityIds are left alone.
                    if (chara.PlayerData.currentLacryma.AbilityIds.Count(id => id == abm.ID) <= 0)
                    {
                        ABILITY.Ability abilitybefor = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(a => a.ID == abm.ID);
                        if (abilitybefor == null)
                        {
                            continue;
                        }
                        CHAR.Chara charastator = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(c => c.ID == chara.PlayerData.eCHARAID);

                        //50%の確率で前から抽選

                        if (FTDRandom.Range(0f, 1f) > 0.5f)
                        {
                            foreach (var la in charastator.eABILITIEs)
                            {
                                abid = GetChangeID(chara, la, abilitybefor);
                                if (abid != ABILITY.EABILITID.AB_NONE)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (var la in Enumerable.Reverse(charastator.eABILITIEs))
                            {
                                abid = GetChangeID(chara, la, abilitybefor);
                                if (abid != ABILITY.EABILITID.AB_NONE)
                                {
                                    break;
                                }
                            }
                        }
                        //アビリティ入れ替え
                        if (abid != ABILITY.EABILITID.AB_NONE)
                        {
                            // The change is applied right away, so later slots in this loop
                            // already see this ID in GetChangeID's duplicate check.
                            abm.ID = abid;
                        }
                    }
                }
                break;
            case EITEM_CATEGORY.MP_HEAL:
                ItemEffectSelect(item, chara);
                break;
            case EITEM_CATEGORY.RESURRECTION:
                sa = GetValue(item.ITEMVALUE, chara.currentHp, chara.Hp);
                diff = "+" + sa.ToString();
                if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) != -1)
                {
                    ItemEffectSelect(item, chara);
                }
                else
                {

                    chara.DeathFlg = false;
                    chara.currentHp += sa;
                    ItemEffectSelect(item, chara);
                    statuss[chara.SEQ].GetComponent<BDUIStatusManager>().SetPopText(diff, _bDUIItemVariable.ColorUseItemHpHeal);
                }

                break;
            case EITEM_CATEGORY.BUFF_DEBUFF:
                ItemEffectSelect(item, chara);
                break;
            case EITEM_CATEGORY.ANTI:
                ItemEffectSelect(item, chara);
                break;

            default:
                ItemEffectSelect(item, chara);
                break;
        }


    }

    /// <summary>
    /// Accepts candidate ab as a replacement only if it has the same level as the current ability,
    /// is not already in a slot and is not in AbilityIds, and then only with 60% probability.
    /// Otherwise it returns AB_NONE. The level-4 checks only add log output.
    /// </summary>
    private ABILITY.EABILITID GetChangeID(CHAR.CharaData chara, ABILITY.EABILITID ab, ABILITY.Ability abilitybefor)
    {
        ABILITY.Ability abilityafter = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(a => a.ID == ab);


        //アビリティのレベルが異なる
        if (abilityafter.LV != abilitybefor.LV)
        {
            if (abilitybefor.LV == 4)
            {
                Debug.Log(abilityafter.ID + "は除外された");
            }


            return ABILITY.EABILITID.AB_NONE;
        }

        //すでに同じアビリティがあるばあい
        if (chara.PlayerData.currentLacryma.AbilityMatrices.Count(id => id.ID == abilityafter.ID) > 0)
        {
            if (abilitybefor.LV == 4)
            {
                Debug.Log(abilityafter.ID + "はすでに存在するので除外された");
            }
            return ABILITY.EABILITID.AB_NONE;
        }

        //解放済みである
        if (chara.PlayerData.currentLacryma.AbilityIds.Count(id => id == abilityafter.ID) > 0)
        {
            if (abilitybefor.LV == 4)
            {
                Debug.Log(abilityafter.ID + "は解放済みのため除外された");
            }
            return ABILITY.EABILITID.AB_NONE;
        }


        if (FTDRandom.Range(0f, 1f) < 0.6f)
        {
            return abilityafter.ID;
        }
        else
        {
            return ABILITY.EABILITID.AB_NONE;
        }
    }

    /// <summary>
    /// 半角は現在値から半角切り捨て。MaxHPを越えそうな場合は誤差を吸収。
    /// </summary>
    private int GetValue(MAGIC.ItemValue itemValue, int currentvalue, int MaxValue)
    {
        int sa = 0;
        if (itemValue.FIXED_VALUE_FLG)
        {
            if (MaxValue < (currentvalue + itemValue.VALUE))
            {
                sa = MaxValue - currentvalue;
            }
            else
            {
                sa = (int)itemValue.VALUE;
            }
        }
        else
        {
            int wariai = Mathf.RoundToInt(MaxValue * itemValue.VALUE);
            //HPを越えてないかチェック
            if (MaxValue < (wariai + currentvalue))
            {
                sa = MaxValue - currentvalue;
            }
            else
            {
                sa = wariai;
            }

        }
        return sa;
    }
    /// <summary>
    /// Hides the bag for the item's effect wait, then shows it again, rebuilds it and focuses the
    /// first item. Alpha hides it without changing any input or bag state.
    /// </summary>
    private IEnumerator WaitUseItem(float wait)
    {

        gameObject.GetComponent<CanvasGroup>().alpha = 0;

        SingletonMonoBehaviour<BDUIManager>.Ins.DisablePanelBlackOut();
        SingletonMonoBehaviour<BDUIManager>.Ins.DestroyItemDescriptionBox();

        Debug.Log("==> call WaitUseItem");
        yield return new WaitForSeconds(wait);

        gameObject.GetComponent<CanvasGroup>().alpha = 1;
        UpdateBag();
        SelectItemAuto(0);
    }

    //============================================================
    /// <summary>
    /// アイテム効果を発揮する
    /// </summary>
    //============================================================

    public void ItemEffectSelect(ITEM.Item item, CHAR.CharaData chara)
    {

        Debug.Log("==> Call ItemEffectSelect");
        if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.FindIndex(cs => cs == ESCREEN.BATTLE) == -1)
        {
            ItemEffectDungeon(item, chara);
            return;
        }
        if (item.ITEMVALUE.EITEM_CATEGORY != EITEM_CATEGORY.ESCAPE)//逃げてたらウェイトしないように
        {
            StartCoroutine(WaitUseItem(item.ITEMMAGIC.ITEM_EFFECT_WAIT));
        }
        ItemEffectBattle(item, chara);
    }

    //============================================================
    /// <summary>
    /// アイテム効果を発揮する戦闘中
    /// </summary>
    //============================================================

    public void ItemEffectBattle(ITEM.Item item, CHAR.CharaData chara)
    {
        Debug.Log("==> Call ItemEffectBattle");

        // BattleManager applies the item to the character at SEQ.
        _gameManager.GetScreenBattle().GetComponent<BattleManager>().UseItem(item, chara.SEQ);
    }
    //============================================================
    /// <summary>
    /// アイテム効果を発揮するダンジョン中
    /// </summary>
    //============================================================

    public void ItemEffectDungeon(ITEM.Item item, CHAR.CharaData chara)
    {

        Debug.Log("==> Call ItemEffectDungeon");
        // Outside battle, the only effect applied here is the item's volume parameters on the main
        // camera; any stat changes are made earlier in ItemEffect.
        _gameManager.SetProcessing(item.ITEMMAGIC.VOLUMEPARM.VOLUMEPARMS, GameManager.ECAMERATYPE.EMAINCAMERA);
    }


    //============================================================
    /// <summary>
    /// アイテムを捨てる
    /// </summary>
    //============================================================
    public void DropItem(int index)
    {
        Debug.Log("==> Call DropItem");

        _saveData.itemDatas.RemoveAt(index);
        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
        ItemSlotUpdate();
    }

    /// <summary>
    /// Looks up the master record for the item in slot index.
    /// </summary>
    public ITEM.Item GetItem(int index)
    {
        ITEM.Item item = _itemMaster.Items.Find(im => im.ID == _itemDatas[index].eITEMID);
        return item;
    }
    /// <summary>
    /// Builds the slot's item name plus description with its placeholders filled in.
    /// </summary>
    public string GetDiscription(int index)
    {
        ITEM.Item item = _itemMaster.Items.Find(im => im.ID == _itemDatas[index].eITEMID);
        return StringFormatting(SingletonMonoBehaviour<UtilityManager>.Ins.MakeItemDesc(item.ID), item);
    }



    /// <summary>
    /// Picks the buff/debuff list from the first sub-kind found in priority order BUFF, then
    /// DEBUFF, then ANTI; returns null if the input is null or none is present.
    /// </summary>
    private List<BU.BuffDebuffIndividualData> GetEBUFFDEBUFFIDs(List<MAGIC.MagicSubKindData> magicSubKindDatas)
    {
        if (magicSubKindDatas == null)
        {
            return null;
        }

        if (magicSubKindDatas.FindIndex(mg => mg.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.BUFF) != -1)
        {
            return magicSubKindDatas.Find(mg => mg.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.BUFF).BUFFDEBUFFIDs;
        }
        else if (magicSubKindDatas.FindIndex(mg => mg.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.DEBUFF) != -1)
        {
            return magicSubKindDatas.Find(mg => mg.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.DEBUFF).BUFFDEBUFFIDs;
        }
        else if (magicSubKindDatas.FindIndex(mg => mg.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.ANTI) != -1)
        {
            return magicSubKindDatas.Find(mg => mg.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.ANTI).BUFFDEBUFFIDs;
        }
        return null;
    }

    /// <summary>
    /// Fills &lt;T&gt;, &lt;D&gt;, &lt;P&gt; and &lt;G&gt; in descriptiontext, prefixes the item
    /// name and, for BATTLE_ONLY items, appends the battle-only note. For BUFF_DEBUFF items the
    /// values come from the buff master; for other items they come from ITEMVALUE.
    /// </summary>
    private string StringFormatting(string descriptiontext, ITEM.Item item)
    {
        if (item.ITEMVALUE.EITEM_CATEGORY == EITEM_CATEGORY.BUFF_DEBUFF)
        {
            List<BU.BuffDebuffIndividualData> eBUFFDEBUFFIDs = GetEBUFFDEBUFFIDs(item.ITEMMAGIC.eMAGICKINDs);
            if (eBUFFDEBUFFIDs == null)
            {
                Debug.Log("■■■■■■■■■■■マスターデータ設定ミス■■■■■■■■■■■■■■■■■■■■■■■■■■■■■");
                Debug.Log("■■■■■■■■■■■eMAGICKINDs■■■■■■■■■■■■■■■■■■■■■■■");
                // When the buff list is missing, an empty description is returned, without the
                // name line.
                return "";
            }
            // Each buff entry fills only the first remaining occurrence of each placeholder, so
            // with two entries the first <T> gets the first entry's TURN and the second <T> gets
            // the second entry's.
            foreach (var bdid in eBUFFDEBUFFIDs)
            {
                BU.BuffDebuff bd = _buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bdid.EBUFFDEBUFFID);
                if (descriptiontext.Contains("<T>"))
                {
                    descriptiontext = re_t.Replace(descriptiontext, $"{bd.TURN}", 1);  // "1"はステータスの置き換え回数
                }
                if (descriptiontext.Contains("<D>"))
                {
                    descriptiontext = re_d.Replace(descriptiontext, $"{bd.VALUE}", 1);  // "1"はステータスの置き換え回数
                }
                if (descriptiontext.Contains("<P>"))
                {
                    // <P> shows VALUE as a percentage and <G> as its complement: VALUE 0.25 gives
                    // 25 for <P> and 75 for <G>.
                    int value = (int)(bd.VALUE * 100);
                    descriptiontext = re_p.Replace(descriptiontext, $"{value}", 1);  // "1"はステータスの置き換え回数
                }

                if (descriptiontext.Contains("<G>"))
                {
                    int value = (int)(bd.VALUE * 100);
                    value = 100 - value;
                    descriptiontext = re_g.Replace(descriptiontext, $"{value}", 1);  // "1"はステータスの置き換え回数
                }
            }


        }
        else
        {
            if (descriptiontext.Contains("<T>"))
            {
                // Here string.Replace fills every occurrence with the same value.
                descriptiontext = descriptiontext.Replace("<T>", item.ITEMVALUE.VALUE.ToString());
            }

            if (item.ITEMVALUE.FIXED_VALUE_FLG)
            {
                if (descriptiontext.Contains("<D>"))
                {
                    descriptiontext = descriptiontext.Replace("<D>", item.ITEMVALUE.VALUE.ToString());
                }
            }
            else
            {
                // <D> shows the raw VALUE for fixed items and a percentage otherwise: for example,
                // 0.3 becomes 30.
                int value = (int)(item.ITEMVALUE.VALUE * 100);
                if (descriptiontext.Contains("<D>"))
                {
                    descriptiontext = descriptiontext.Replace("<D>", value.ToString());
                }
            }


            if (descriptiontext.Contains("<P>"))
            {
                int value = (int)(item.ITEMVALUE.VALUE * 100);
                descriptiontext = descriptiontext.Replace("<P>", value.ToString());
            }

            if (descriptiontext.Contains("<G>"))
            {
                int value = (int)(item.ITEMVALUE.VALUE * 100);
                value = 100 - value;
                descriptiontext = descriptiontext.Replace("<G>", value.ToString());
            }

        }
        descriptiontext = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, item.ID.ToString()) + "\n" + descriptiontext;
        if (item.eITEMTYPE == ITEM.EITEMTYPE.BATTLE_ONLY)
        {


            descriptiontext = descriptiontext + "\n" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ITEM_NOTE);
        }
        return descriptiontext;
    }

    //============================================================
    /// <summary>
    /// アイテムを付加する
    /// </summary>
    //============================================================
    public void GetItem(ref List<ItemData> itemDatas, ItemData getitem, int itemslot)
    {
        ITEM.Item item = _itemMaster.Items.Find(it => it.ID == getitem.eITEMID);
        List<ItemData> iManager = new List<ItemData>();

        if (getitem.Number > item.POSSESSION_LIMIT)
        {
            Debug.Log("ERROR：取得数異常");
            Debug.Log("所持限界を超えた数を一度に取得している。データの見直しをしてください。");
            Debug.Log("アイテム名" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, item.ID.ToString()) + "取得数 " + getitem.Number);
            return;
        }
        //すでに所持しているか調べる
        foreach (var id in itemDatas)
        {
            if (id.eITEMID == getitem.eITEMID)
            {
                iManager.Add(id);
            }
        }
        // existingItem tracks what is left to place; -1 marks that everything fit into an existing
        // stack.
        int existingItem = getitem.Number;


        //最大まで入る場所があればそっちに入れる
        foreach (var id in iManager)
        {
            // With a limit of 10, a stack of 7 plus 2 gives 9, which fits, so the stack becomes 9.
            // Plus 5 gives 12, so the stack is capped at 10 and 2 carry over to the next stack or
            // a new slot.
            if (id.Number + existingItem < item.POSSESSION_LIMIT)
            {
                id.Number += existingItem;
                existingItem = -1;
                break;
            }
            else
            {
                //アイテムが最大を超える場合はアイテムのあまりを-1できる
                existingItem = id.Number + existingItem - item.POSSESSION_LIMIT;
                id.Number = item.POSSESSION_LIMIT;
            }
        }
        //-1（切り上げ）か0（余り無し）以外で終了した
        if (existingItem < 0)
        {
            Debug.Log("アイテム所持数の更新完了");
            UpdateBag();
            return;
        }
        // The remainder becomes the count of the new stack.
        getitem.Number = existingItem;

        //アイテムスロットに追加する
        if (_saveData.itemSlot > itemDatas.Count)
        {
            Debug.Log("アイテムスロットの更新完了");
            itemDatas.Add(getitem);
            ItemSlotUpdate();
            UpdateBag();
            return;
        }
    }

    /// <summary>
    /// Finds a Button on obj or its children, as needed for status prefabs whose button is nested.
    /// </summary>
    private Button GetObjButtonChild(GameObject obj)
    {
        return obj?.GetComponentInChildren<Button>();
    }

    private Button GetObjButton(GameObject obj)
    {
        return obj?.GetComponent<Button>();
    }



    private CustomButton GetCustomButton(GameObject obj)
    {
        return obj?.GetComponent<CustomButton>();
    }
    /// <summary>
    /// Binds the item list, options, slot count and party list from the cached save data.
    /// </summary>
    private void ReadSaveData()
    {

        _itemDatas = _saveData.itemDatas;
        _optionData = _saveData.optionData;
        _itemslot = _saveData.itemSlot;
        _charaDatas = _saveData.charaDatas;



    }

    /// <summary>
    /// Clears shortcuts and disables the trash box so the tutorial controls what can be pressed.
    /// </summary>
    public void TutorialAccessControl()
    {
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
        GetCanvasGroup(_imageTrashBox).interactable = false;
        GetCanvasGroup(_imageTrashBox).blocksRaycasts = false;
    }

    /// <summary>
    /// チュートリアル用アイテムを開いて指定のアクションを行う
    /// </summary>
    public void TutorialOpenBag(Action action)
    {
        //画面を全開にする
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(false);

        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins._canvasSub).interactable = true;
        GetCanvasGroup(SingletonMonoBehaviour<GameManager>.Ins._canvasSub).blocksRaycasts = true;


        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).interactable = true;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM)).blocksRaycasts = true;
        _tutorialActionOpenBag = () =>
            {
                TutorialOpenBagEnd(action);
            };
        _hiddenCancelButton = true;
        SingletonMonoBehaviour<BDUIManager>.Ins.DisableCommonEventFlg = true;
    }

    /// <summary>
    /// チュートリアルアイテムを開いた場合終了アクション
    /// </summary>
    private void TutorialOpenBagEnd(Action action)
    {
        _tutorialActionOpenBag = null;
        GetCanvasGroup(_buttonBug).blocksRaycasts = false;
        GetCanvasGroup(_buttonBug).interactable = false;
        GetCanvasGroup(_imageTrashBox).interactable = false;
        GetCanvasGroup(_imageTrashBox).blocksRaycasts = false;
        GetCanvasGroup(_imageTrashBox).alpha = 0.2f;
        foreach (var item in _items)
        {
            GetCanvasGroup(item).interactable = false;
            GetCanvasGroup(item).blocksRaycasts = false;
        }

        action();
    }

    /// <summary>
    /// チュートリアルでアイテムのセレクトを可能にする
    /// </summary>
    public void TutorialSelectItem(Action action)
    {
        foreach (var item in _items)
        {
            GetCanvasGroup(item).interactable = true;
            GetCanvasGroup(item).blocksRaycasts = true;
        }
        _tutorialActionItemSelect = () =>
        {
            TutorialSelectItemEnd(action);
        };
    }


    /// <summary>
    /// チュートリアルアイテムを開いた場合終了アクション
    /// </summary>
    private void TutorialSelectItemEnd(Action action)
    {
        _tutorialActionItemSelect = null;
        GetCanvasGroup(_imageTrashBox).interactable = false;
        GetCanvasGroup(_imageTrashBox).blocksRaycasts = false;
        GetCanvasGroup(_imageTrashBox).alpha = 0.2f;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).blocksRaycasts = false;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).interactable = false;
        action();
    }

    /// <summary>
    /// チュートリアルでアイテムのキャラ選択を可能にする
    /// </summary>
    public void STutorialelectChara(Action action)
    {
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).blocksRaycasts = true;
        GetCanvasGroup(SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.CHARASTATUS)).interactable = true;
        _tutorialActionCharaSelect = () =>
        {

            TutorialSelectCharaEnd(action);
        };
    }

    /// <summary>
    /// チュートリアルアイテムを開いた場合終了アクション
    /// </summary>
    private void TutorialSelectCharaEnd(Action action)
    {
        _tutorialActionCharaSelect = null;
        GetCanvasGroup(_imageTrashBox).interactable = false;
        GetCanvasGroup(_imageTrashBox).blocksRaycasts = false;
        GetCanvasGroup(_imageTrashBox).alpha = 0.2f;
        UpdateBag();
        action();
    }

    /// <summary>
    /// チュートリアルアイテムを開いて指定のアクションを行う
    /// </summary>
    public void TutorialCloseBag(Action action)
    {
        GetCanvasGroup(_imageTrashBox).interactable = false;
        GetCanvasGroup(_imageTrashBox).blocksRaycasts = false;
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(_buttonBugClose, CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_CLOSE.ToString()), false, false, "", false, false, false, 1f, () =>
        {
            SingletonMonoBehaviour<BDUIManager>.Ins.OnBDUIItemBag();
        });
        _tutorialActionCloseBag = () =>
            {
                TutorialCloseBagEnd(action);
            };
    }

    /// <summary>
    /// チュートリアルアイテムを閉じた場合終了アクション
    /// </summary>
    private void TutorialCloseBagEnd(Action action)
    {
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(false);
        _tutorialActionCloseBag = null;
        GetCanvasGroup(_imageTrashBox).interactable = true;
        GetCanvasGroup(_imageTrashBox).blocksRaycasts = true;
        GetCanvasGroup(_imageTrashBox).alpha = 1f;
        _hiddenCancelButton = false;
        SingletonMonoBehaviour<BDUIManager>.Ins.DisableCommonEventFlg = false;
        action();
    }

    #endregion
}
