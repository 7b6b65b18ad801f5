/*
 * Drives the heads-up panels shown over the dungeon, battle, cut and result screens, and routes
 * clicks on item, trash box and bag objects to the item panel's BDUIItemManager. Most click
 * handlers first call onCallCommonEventCall, which runs and then clears the shared one-shot
 * unityEvent, so whatever listener other code queued there fires on the next tap. Screen-mode
 * methods switch fixed sets of serialized panels on and off. The order-in-layer methods write
 * Canvas.sortingOrder on fifteen panels from default or custom parameters and cache the last
 * custom set for ResetBDUIOrderInLayer. SaveUIObjectStates and RestoreUIObjectStates use
 * GetUIObject to snapshot and restore which panels are active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;
using QUEST;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Data.SqlTypes;
using CALBETEC.UI;
using LANTAN;

public class BDUIManager : SingletonMonoBehaviour<BDUIManager>
{
    #region Param
    /// <summary>
    /// Read and reset only by onCallCommonEventCall: if it is true when that method runs, that call
    /// returns true and the flag goes back to false, so a true value is reported once.
    /// </summary>
    public bool unityEventFlg = false;
    /// <summary>
    /// When true, onCallCommonEventCall returns false at once without invoking or clearing
    /// unityEvent, so the queued listeners stay registered until a later call made after the flag
    /// is cleared.
    /// </summary>
    public bool DisableCommonEventFlg { get; set; }
    /// <summary>
    /// Flushes the shared event: invokes every listener, then drops the runtime ones so each queued
    /// action runs once. The return value does not say whether anything ran; it is true only when
    /// unityEventFlg was set, and false when the flush is skipped.
    /// </summary>
    public bool onCallCommonEventCall()
    {
        //　ブラックアウトクローズイベントスキップチェック
        if (DisableCommonEventFlg == true)
        {
            return false;
        }

        int eventCount = unityEvent.GetPersistentEventCount();

        unityEvent.Invoke();
        // RemoveAllListeners removes only listeners added with AddListener; persistent listeners
        // set in the Inspector stay and fire on every flush.
        unityEvent.RemoveAllListeners();
        if (unityEventFlg == true)
        {
            unityEventFlg = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Shared queue of one-shot actions that other code fills through GetUnityEvent; every handler
    /// here that calls onCallCommonEventCall empties it.
    /// </summary>
    public UnityEvent unityEvent { get; set; } = new UnityEvent();
    public UnityEvent GetUnityEvent()
    {
        return unityEvent;
    }
    #endregion

    /// <summary>
    /// Only activates the blackout panel; no click listener is added to it here.
    /// </summary>
    public void SetModalPanelCloseBag()
    {
        _PanelBlackOut.SetActive(true);
    }

    /// <summary>
    /// Flushes the common event before closing the bag, so queued actions run while the bag is
    /// still open.
    /// </summary>
    public void OnPanelBlackOutCloseBag()
    {
        onCallCommonEventCall();
        Debug.Log($"==> Call OnPanelBlackOutCloseBag");

        _bDUIItem.GetComponent<BDUIItemManager>().CloseItemBag();
    }

    /// <summary>
    /// Only flushes the common event; the panel itself is left active.
    /// </summary>
    public void OnPanelBlackOut()
    {
        onCallCommonEventCall();
        Debug.Log($"==> Call OnPanelBlackOutCloseBag");
    }

    /// <summary>
    /// Deletes any previous EventTrigger before attaching a new one carrying the action. Destroy is
    /// deferred to the end of the frame, so the old component lingers briefly, but the listener
    /// goes only on the new one.
    /// </summary>
    private void AddEventListenerOnButton(GameObject game, Action<PointerEventData> action)
    {
        //　以前登録したイベントを削除する
        if (game.GetComponent<EventTrigger>() != null)
            Destroy(game.GetComponent<EventTrigger>());

        game.AddComponent<EventTrigger>().AddPointerClickListener(action);
    }

    /// <summary>
    /// Flushes the common event, then plays the OK sound and asks GameManager to open the option
    /// screen.
    /// </summary>
    public void OnOpenOption()
    {
        onCallCommonEventCall();
        Debug.Log($"==> Call OnOptionButton");
        OpenOption();
    }

    /// <summary>
    /// Removes the panel's EventTrigger before hiding it, so a later SetModalPanelCloseBag or
    /// SwitchBlackOutPanel(true) shows the panel without the old click handler.
    /// </summary>
    public void DisablePanelBlackOut()
    {
        Debug.Log($"==> Call DisablePanelBlackOut");
        if (_PanelBlackOut.GetComponent<EventTrigger>() != null)
            Destroy(_PanelBlackOut.GetComponent<EventTrigger>());

        _PanelBlackOut.SetActive(false);
    }

    /// <summary>
    /// _bDUIStatusPrefabs リストの各オブジェクトの EventTrigger を削除する処理
    /// </summary>
    public void DelCharaStatusTrigger()
    {
        Debug.Log($"==> Call DelCharaStatusTrigger");
        //　ボタンのイベントトリガー削除
        foreach (var statusPrefab in _bDUIStatusPrefabs)
        {
            var button = statusPrefab.GetComponent<BDUIStatusManager>().GetButtonObject();
            // Turning off raycastTarget stops the image from catching pointer events at once,
            // since the Destroy on the next line takes effect only at the end of the frame.
            button.GetComponent<Image>().raycastTarget = false;
            Destroy(button.GetComponent<EventTrigger>());
        }
    }

    [SerializeField]
    private GameObject _BDUIDescriptionBoxItemPrefab, _BDUIDescriptionBoxUIPrefab;
    [SerializeField]
    private GameObject _BDUIDescriptionBoxDefaulttPrefab;

    /// <summary>
    /// Single description box that common and OnBDUIScreenDestoryPrefab destroy when it is
    /// non-null.
    /// </summary>
    private GameObject _BDUIDescriptionBox;
    private GameObject _bDUIItemDescriptionBox;
    /// <summary>
    /// Setting the field to null after Destroy makes a second call in the same frame do nothing,
    /// because a destroyed object still compares non-null until the frame ends.
    /// </summary>
    public void DestroyItemDescriptionBox()
    {
        if (_bDUIItemDescriptionBox != null)
        {
            Destroy(_bDUIItemDescriptionBox);
            _bDUIItemDescriptionBox = null;
        }

    }
    /// <summary>
    /// Leaves the object with a fresh EventTrigger that has no entries, so any earlier handlers are
    /// gone and no new one is set.
    /// </summary>
    private void AddEventListenerOnDiscription(GameObject game)
    {
        Debug.Log($"==> Call OnBDUIScreen");
        //　以前登録したイベントを削除する
        if (game.GetComponent<EventTrigger>() != null)
            Destroy(game.GetComponent<EventTrigger>());

        game.AddComponent<EventTrigger>();
    }

    [SerializeField]
    private GameObject _bDUIItem;
    /// <summary>
    /// The lambda captures index and game as they are at registration, so an object registered with
    /// index 3 always submits item 3 when clicked, even if the caller later reuses its variables.
    /// </summary>
    public void AddEventListenerOnItemObject(GameObject game, int index)
    {
        Debug.Log($"==> Call AddEventListenerOnItemObject");
        //　以前登録したイベントを削除する
        if (game.GetComponent<EventTrigger>() != null)
            Destroy(game.GetComponent<EventTrigger>());

        game.AddComponent<EventTrigger>().AddPointerClickListener(_ => {
            OnSubmitItem(index, game);
        });
    }
    /// <summary>
    /// Same replace-then-attach pattern as AddEventListenerOnItemObject, but a click starts the
    /// drop confirmation in OnDropItemObject for the captured index.
    /// </summary>
    public void AddEventListenerOnDropItemObject(GameObject game, int index)
    {
        Debug.Log($"==> Call AddEventListenerOnDropItemObject");
        //　以前登録したイベントを削除する
        if (game.GetComponent<EventTrigger>() != null)
            Destroy(game.GetComponent<EventTrigger>());

        game.AddComponent<EventTrigger>().AddPointerClickListener(_ => {
            OnDropItemObject(index);
        });
    }

    /// <summary>
    /// Starts the drop confirmation: plays the select sound, flushes the common event, gets the
    /// dialog text from SelectDropItem, then shows a dialog carrying three new one-shot events. The
    /// item panel is made non-interactable while the dialog is open; OK, cancel and return each set
    /// interactable back to true. With index 2, OK drops item 2 and closes the trash box with 0,
    /// and cancel closes it with 2.
    /// </summary>
    public void OnDropItemObject(int index)
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.SELECT);

        Debug.Log($"==> Call OnDropItemObject");
        onCallCommonEventCall();

        string message = _bDUIItem.GetComponent<BDUIItemManager>().SelectDropItem(index);

        UnityEvent unity = new UnityEvent();
        unity.AddListener(() => {
            OnItemDialogOK(index);
        });

        UnityEvent unityCansel = new UnityEvent();
        unityCansel.AddListener(() => {
            OnItemDialogCancel(index);
        });

        UnityEvent retunEvent = new UnityEvent();
        retunEvent.AddListener(() => {
            ReturnInit();
        });

        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(message, unity, false, retunEvent, unityCansel, false);
        // Set after the dialog is requested; only the item panel's CanvasGroup is blocked, so
        // other panels still take input.
        _bDUIItem.GetComponent<CanvasGroup>().interactable = false;
    }

    private void CheckDeleteSaveData(int slot)
    {
        UnityEvent unity = new UnityEvent();
    }
    /// <summary>
    /// Return path of the drop dialog: re-enables the item panel without dropping or closing
    /// anything.
    /// </summary>
    private void ReturnInit()
    {
        _bDUIItem.GetComponent<CanvasGroup>().interactable = true;
    }

    /// <summary>
    /// Order matters: the panel is made interactable again before DropItem and CloseTrashBox run,
    /// so any UI they rebuild is clickable.
    /// </summary>
    public void OnItemDialogOK(int index)
    {
        onCallCommonEventCall();
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.DUST);
        Debug.Log($"==> Call OnItemDialogOK");
        _bDUIItem.GetComponent<CanvasGroup>().interactable = true;
        _bDUIItem.GetComponent<BDUIItemManager>().DropItem(index);
        _bDUIItem.GetComponent<BDUIItemManager>().CloseTrashBox(0);
    }
    /// <summary>
    /// Unlike the OK path, this passes the dropped item's index to CloseTrashBox instead of 0.
    /// </summary>
    public void OnItemDialogCancel(int index)
    {
        onCallCommonEventCall();
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL);
        _bDUIItem.GetComponent<CanvasGroup>().interactable = true;
        Debug.Log($"==> Call OnItemDialogCancel");
        _bDUIItem.GetComponent<BDUIItemManager>().CloseTrashBox(index);
    }

    /// <summary>
    /// Replaces any trigger on the close object with one that calls OnCloseTrashBox on click.
    /// </summary>
    public void AddEventListenerOnTrashBoxClose(GameObject game)
    {
        Debug.Log($"==> Call AddEventListenerOnTrashBoxClose");
        //　以前登録したイベントを削除する
        if (game.GetComponent<EventTrigger>() != null)
            Destroy(game.GetComponent<EventTrigger>());

        game.AddComponent<EventTrigger>().AddPointerClickListener(_ => {
            OnCloseTrashBox();
        });
    }

    /// <summary>
    /// Closes the trash box with 0, the same argument the OK path of the drop dialog uses.
    /// </summary>
    public void OnCloseTrashBox()
    {
        onCallCommonEventCall();
        Debug.Log($"==> Call OnPanelBlackOutCloseBag");

        _bDUIItem.GetComponent<BDUIItemManager>().CloseTrashBox(0);
    }

    /// <summary>
    /// Replaces any trigger on the bag object with one that calls OnBDUIItemBag, which flushes the
    /// common event and then calls touchBag.
    /// </summary>
    public void AddEventListenerOnBDUIItemBag(GameObject game)
    {
        Debug.Log($"==> Call AddEventListenerOnBDUIItemBag");
        //　以前登録したイベントを削除する
        if (game.GetComponent<EventTrigger>() != null)
            Destroy(game.GetComponent<EventTrigger>());

        game.AddComponent<EventTrigger>().AddPointerClickListener(_ => {
            OnBDUIItemBag();
        });
    }
    /// <summary>
    /// Only flushes the common event; lets a tap on the screen trigger whatever action was queued.
    /// </summary>
    public void OnBDUIScreen()
    {
        onCallCommonEventCall();
        Debug.Log($"==> Call OnBDUIScreen");
    }

    /// <summary>
    /// Drops the item directly, with no confirmation dialog and no change to interactable, unlike
    /// OnDropItemObject.
    /// </summary>
    public void OnDropItem(int index)
    {
        onCallCommonEventCall();
        Debug.Log($"==> Call OnDropItem");
        _bDUIItem.GetComponent<BDUIItemManager>().DropItem(index);
    }

    /// <summary>
    /// Accepts null: the destroy is skipped, but the bag is refreshed either way.
    /// </summary>
    public void OnTouchOther(GameObject game)
    {
        Debug.Log($"==> Call OnTouchOther");
        if (game != null)
            Destroy(game);

        _bDUIItem.GetComponent<BDUIItemManager>().UpdateBag();
    }

    /// <summary>
    /// Description boxes created while the battle command buttons are hidden; common turns the
    /// commands back on when it clears them.
    /// </summary>
    private List<GameObject> _BDUIDescriptionBoxs = new List<GameObject>();
    /// <summary>
    /// Cleanup runs in order: the single description box, then the box list, then the pointer, then
    /// the description board. If the list is non-empty but GetScreenBattle returns null, the method
    /// returns early, so the list, pointer and board are all left in place. With an empty list the
    /// battle screen is not looked up at all.
    /// </summary>
    public void common()
    {
        Debug.Log($"==> Call common");
        if (_BDUIDescriptionBox != null)
            Destroy(_BDUIDescriptionBox);

        if (_BDUIDescriptionBoxs.Count != 0)
        {
            // ボタンのコマンド Setactive 制御
            GameObject battle = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle();
            if (null == battle)
            {
                return;
            }

            // Turns the battle command prefabs back on before destroying the boxes in the list.
            battle.GetComponent<BattleManager>().CommandPrefabSetActive(true);
            _BDUIDescriptionBoxs.ForEach(Db => Destroy(Db));
            _BDUIDescriptionBoxs.Clear();
        }

        //ポインターを消す
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();

        //説明ボードを消す
        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
    }
    /// <summary>
    /// Flushes the common event, then clears the same description boxes as common, but does not
    /// turn the battle commands back on or remove the pointer or the board.
    /// </summary>
    public void OnBDUIScreenDestoryPrefab(GameObject game, EventTrigger.Entry entry)
    {
        onCallCommonEventCall();
        Debug.Log($"==> Call OnBDUIScreenDestoryPrefab");

        if (_BDUIDescriptionBox != null)
            Destroy(_BDUIDescriptionBox);

        if (_BDUIDescriptionBoxs.Count != 0)
        {
            _BDUIDescriptionBoxs.ForEach(Db => Destroy(Db));
            _BDUIDescriptionBoxs.Clear();
        }
    }

    public void OnBDUIItemBag()
    {
        onCallCommonEventCall();
        Debug.Log($"==> Call BDUIItemBag");
        _bDUIItem.GetComponent<BDUIItemManager>().touchBag();
    }

    /// <summary>
    /// Forwards the index to SubmitItem without flushing the common event and without playing a
    /// sound.
    /// </summary>
    public void OnSubmitItem(int index, GameObject itemobject, float wait = 0f)
    {
        Debug.Log($"==> Call OnSubmitItem");
        _bDUIItem.GetComponent<BDUIItemManager>().SubmitItem(index);
    }

    /// <summary>
    /// Selects the item, then fills a description board from its ID. The title comes from the INPUT
    /// string table keyed by the ID as text, the description is empty, and the effect comes from
    /// MakeItemDesc. For a battle-only item, a newline and the localized note are appended, so an
    /// effect "Heals" becomes "Heals" followed by the note on the next line.
    /// </summary>
    public void OnSelectItemObject(int index, GameObject itemobject, float wait = 0f)
    {
        Debug.Log($"==> Call OnItemObject");
        _bDUIItem.GetComponent<BDUIItemManager>().SelectItem(index);

        var item = _bDUIItem.GetComponent<BDUIItemManager>().GetItem(index);
        string title = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, $"{item.ID}");
        string desc = "";
        string effect = SingletonMonoBehaviour<UtilityManager>.Ins.MakeItemDesc(item.ID);

        DBOARD.DescriptionBoardViewData prm = new DBOARD.DescriptionBoardViewData();
        prm.Type = COMDATA.EBOARD.ITEM;
        prm.Name = title;
        prm.Desc = desc;
        prm.Effect = effect;

        // 戦闘内専用のため表示を追加
        if (item.eITEMTYPE == ITEM.EITEMTYPE.BATTLE_ONLY)
        {
            prm.Effect = prm.Effect + "\n" + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ITEM_NOTE);
        }

        prm.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
        // The board is placed on this manager's own GameObject at the BOARD_TOPRIGHT offset from
        // the system master data, not on the item object passed in.
        Vector3 bOARD_TOPRIGHT = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_TOPRIGHT;

        // 親が UIButtonの親であることを前提に、アイテムボードを表示
        SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(prm, gameObject, bOARD_TOPRIGHT);
    }

    [SerializeField]
    private GameObject _bDUILacrima;
    [SerializeField]
    private GameObject _bDUIDungeonInfo;
    [SerializeField]
    private GameObject _bDUILantern;
    [SerializeField]
    private GameObject _bDUIAmulet;
    [SerializeField]
    private GameObject _bDUIEnemyStausDetail;
    [SerializeField]
    private GameObject _bDUICharaStatus;
    [SerializeField]
    private GameObject _bUIActionOrderList;
    [SerializeField]
    private GameObject _bDUIMessageRight;
    [SerializeField]
    private GameObject _bDUIMessageLeft;
    [SerializeField]
    private GameObject _fxSpecialFade;
    [SerializeField]
    private GameObject _ImageNomalFadeUp;
    [SerializeField]
    private GameObject _imageNomalFadeDown;
    [SerializeField]
    private GameObject _BUIHitCounter;
    [SerializeField]
    private GameObject _BUIWaveCounter;
    [SerializeField]
    private GameObject _bdUINavigate;
    [SerializeField]
    private GameObject _bdUICameraControl;
    public GameObject BUiBattleCommand
    {
        get;
        set;
    }
    [SerializeField]
    private GameObject _bDUIReward;
    /// <summary>
    /// Shared blackout panel that SetModalPanelCloseBag, DisablePanelBlackOut, SwitchBlackOutPanel
    /// and every screen-mode method toggle.
    /// </summary>
    [SerializeField]
    private GameObject _PanelBlackOut;
    [SerializeField]
    private GameObject _tutorialUI_DungeonPanel;
    [SerializeField]
    private GameObject _helpButtonObject;
    [SerializeField]
    private GameObject _buttonCancel_shortCutDummy;
    [SerializeField]
    private GameObject _buttonSubmit_shortCutDummy;
    [SerializeField]
    private GameObject _selectBoxPrefab;
    [SerializeField]
    private GameObject _bDUIOption;
    [SerializeField]
    private GameObject _bDUIMenu;
    [SerializeField]
    private GameObject _bDUIMenuSub;
    [SerializeField]
    private GameObject _bDUIJewel;
    [SerializeField]
    private GameObject _bDUISystemMessage;

    //　Layer情報のバックアップ
    SYS.CustomOrderInLayerPrm Layerchash;

    SYS.SystemVariableMaster _systemVariableMaster;
    SYS.DefaultOrderInLayerPrm _defaultOrderInLayerPrm;
    SaveData _saveData;
    /// <summary>
    /// Requires the GameManager singleton to exist already, since master data and save data are
    /// read from it here. The tutorial help button is wired to OpenTutorial, and the lantern
    /// indicator and reward panel start hidden.
    /// </summary>
    private void Awake()
    {
        _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
        _defaultOrderInLayerPrm = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBDUI.DefaultOrderInLayerPrm;
        _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);

        _tutrialUI_RoomTypeHelp.GetComponent<Button>()
        .RemoveAllAndAddListener(() =>
        {
            OpenTutorial();
        });
        _bDUILantern.GetComponent<BDUILantanManager>().Button_Indicator.SetActive(false);
        _bDUIReward.SetActive(false);
    }

    private void OpenOption()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, false);
        SingletonMonoBehaviour<GameManager>.Ins.OpenOptionScreen();
    }

    /// <summary>
    /// Battle layout: item, amulet, character status, menu and navigation are shown; dungeon info,
    /// jewel, lacrima, lantern, reward and blackout are hidden. The action order list and enemy
    /// detail are left untouched.
    /// </summary>
    public void SetBDUIBattleScreen()
    {
        _bDUIItem.SetActive(true);
        _bDUIDungeonInfo.SetActive(false);
        _bDUIAmulet.SetActive(true);
        _bDUICharaStatus.SetActive(true);
        _PanelBlackOut.SetActive(false);
        _bDUIMenu.SetActive(true);
        _bDUIJewel.SetActive(false);
        _bDUILacrima.SetActive(false);
        _bdUINavigate.SetActive(true);

        _bDUILantern.SetActive(false);
        _bDUIReward.SetActive(false);
    }

    /// <summary>
    /// リザルト画面
    /// </summary>
    public void SetBDUIResult()
    {
        // Hides only the menu, lacrima and item panels; every other panel keeps its current state.
        _bDUIMenu.SetActive(false);
        _bDUILacrima.SetActive(false);

        _bDUIItem.SetActive(false);
    }

    /// <summary>
    /// 戦闘用BDUIの表示を切り替える
    /// </summary>
    /// <param name="eQUEST"></param>
    public void SetBDUIDungeonScreen(EQUESTID eQUEST)
    {
        Debug.Log($"=> Call SetBDUIDungeonScreen eQUEST {eQUEST}");
        _bDUIItem.SetActive(true);

        _bDUIDungeonInfo.SetActive(true);
        _bDUIAmulet.SetActive(true);
        _bDUICharaStatus.SetActive(true);
        _bUIActionOrderList.SetActive(false);
        _PanelBlackOut.SetActive(false);
        _bDUIMenu.SetActive(true);
        _bDUIJewel.SetActive(true);
        _bdUINavigate.SetActive(true);
        _bDUILantern.GetComponent<BDUILantanManager>().Button_Indicator.SetActive(false);

        // The quest ID must exist in questMaster: Find returns null when nothing matches, and
        // reading eQUESTTYPE on the next line would then throw.
        var quest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(qm => qm.ID == eQUEST);
        // 先にオーダーレイヤー再制御
        SetBDUIOrderInLayer();
        // SOLO shows lantern and lacrima and leaves the menu where it is. MULTI and MUGEN also
        // move the menu to MenuSubPos and set the sub menu's alpha to 0, which hides it while it
        // stays active. Any other quest type shows neither lantern nor lacrima here.
        switch (quest.eQUESTTYPE)
        {
            case EQUESTTYPE.SOLO:
                //　ランタンとラクリマの有無制御
                _bDUILantern.SetActive(true);
                _bDUILacrima.SetActive(true);
                break;
            case EQUESTTYPE.MULTI:
                // メニューの座標を変更
                _bDUIMenu.GetComponent<RectTransform>().anchoredPosition = _systemVariableMaster.ScreenBDUI.bDUIMenuVariable.MenuSubPos;
                _bDUIMenuSub.GetComponent<CanvasGroup>().alpha = 0;

                _bDUILantern.SetActive(true);
                _bDUILacrima.SetActive(true);
                break;
            case EQUESTTYPE.MUGEN:
                // メニューの座標を変更
                _bDUIMenu.GetComponent<RectTransform>().anchoredPosition = _systemVariableMaster.ScreenBDUI.bDUIMenuVariable.MenuSubPos;
                _bDUIMenuSub.GetComponent<CanvasGroup>().alpha = 0;

                _bDUILantern.SetActive(true);
                _bDUILacrima.SetActive(true);
                break;
        }

    }

    /// <summary>
    /// Hides every panel this class toggles for screen modes except the reward panel, which keeps
    /// its current state.
    /// </summary>
    public void SetBDUICutScreen()
    {
        _bDUIMenu.SetActive(false);
        _bDUILantern.SetActive(false);
        _bDUIItem.SetActive(false);

        _bDUIDungeonInfo.SetActive(false);
        _bDUIAmulet.SetActive(false);
        _bDUICharaStatus.SetActive(false);
        _bUIActionOrderList.SetActive(false);
        _PanelBlackOut.SetActive(false);

        _bDUIMenu.SetActive(false);
        _bDUIJewel.SetActive(false);
        _bDUILacrima.SetActive(false);
        _bdUINavigate.SetActive(false);
    }

    /// <summary>
    /// Maps each handled enum value to its serialized panel; values with no case return null, which
    /// SaveUIObjectStates uses to skip them.
    /// </summary>
    public GameObject GetUIObject(EUIOBJ eUIOBJ)
    {
        GameObject gameObject = null;
        switch (eUIOBJ)
        {
            case EUIOBJ.ITEM:
                gameObject = _bDUIItem;
                break;
            case EUIOBJ.AMULET:
                gameObject = _bDUIAmulet;
                break;
            case EUIOBJ.DUNGEONINFO:
                gameObject = _bDUIDungeonInfo;
                break;
            case EUIOBJ.HITCOUNTER:
                gameObject = _BUIHitCounter;
                break;
            case EUIOBJ.WAVECOUNTER:
                gameObject = _BUIWaveCounter;
                break;
            case EUIOBJ.BLACKOUT:
                gameObject = _PanelBlackOut;
                break;
            case EUIOBJ.OUDERLIST:
                gameObject = _bUIActionOrderList;
                break;
            case EUIOBJ.SYSTEMMESSAGE:
                gameObject = _bDUISystemMessage;
                break;
            case EUIOBJ.LACRIMA:
                gameObject = _bDUILacrima;
                break;
            case EUIOBJ.JEWEL:
                gameObject = _bDUIJewel;
                break;
            case EUIOBJ.MENU:
                gameObject = _bDUIMenu;
                break;
            case EUIOBJ.ENEMYSTATUS:
                gameObject = _bDUIEnemyStausDetail;
                break;
            case EUIOBJ.RIGHT_MESSAGE:
                gameObject = _bDUIMessageRight;
                break;
            case EUIOBJ.LEFT_MESSAGE:
                gameObject = _bDUIMessageLeft;
                break;
            case EUIOBJ.LANTERN:
                gameObject = _bDUILantern;
                break;
            case EUIOBJ.CHARASTATUS:
                gameObject = _bDUICharaStatus;
                break;
            case EUIOBJ.TUTORIAL:
                gameObject = _tutorialUI_DungeonPanel;
                break;
            case EUIOBJ.HELP:
                gameObject = _helpButtonObject;
                break;
            case EUIOBJ.NAVI:
                gameObject = _bdUINavigate;
                break;
            case EUIOBJ.CAMERA:
                gameObject = _bdUICameraControl;
                break;
            case EUIOBJ.REWARD:
                gameObject = _bDUIReward;
                break;
        }
        return gameObject;
    }

    /// <summary>
    /// UIの状態を保存する関数
    /// </summary>
    /// <param name="uiObjects"></param>
    /// <param name="uiObjectStates"></param>
    public void SaveUIObjectStates(Dictionary<EUIOBJ, GameObject> uiObjects, Dictionary<EUIOBJ, bool> uiObjectStates)
    {
        // Walks every enum value and writes through the indexer, so entries already in the
        // caller's dictionaries are overwritten rather than rejected. activeSelf records the
        // object's own flag, not whether its parents are active.
        foreach (EUIOBJ eUIOBJ in Enum.GetValues(typeof(EUIOBJ)))
        {
            GameObject uiObject = GetUIObject(eUIOBJ);
            if (uiObject != null)
            {
                uiObjects[eUIOBJ] = uiObject;
                uiObjectStates[eUIOBJ] = uiObject.activeSelf;
            }
        }
    }

    /// <summary>
    /// UIの状態を復元する関数
    /// </summary>
    /// <param name="uiObjects"></param>
    /// <param name="uiObjectStates"></param>
    public void RestoreUIObjectStates(Dictionary<EUIOBJ, GameObject> uiObjects, Dictionary<EUIOBJ, bool> uiObjectStates)
    {
        // Restores only keys present in both dictionaries, using the stored object references
        // rather than calling GetUIObject again.
        foreach (KeyValuePair<EUIOBJ, GameObject> pair in uiObjects)
        {
            EUIOBJ eUIOBJ = pair.Key;
            GameObject uiObject = pair.Value;

            if (uiObjectStates.TryGetValue(eUIOBJ, out bool state))
            {
                uiObject.SetActive(state);
            }
        }
    }
    /// <summary>
    /// GetBDUIStatusPrefabs returns this live list, not a copy, so entries callers add are the ones
    /// DelCharaStatusTrigger walks.
    /// </summary>
    private List<GameObject> _bDUIStatusPrefabs = new List<GameObject>();

    public List<GameObject> GetBDUIStatusPrefabs()
    {
        return _bDUIStatusPrefabs;
    }

    /// <summary>
    /// OrderLayer を再登録メソッド
    /// </summary>
    public void ResetBDUIOrderInLayer()
    {
        Debug.Log($"=> Call ResetBDUIOrderInLayer");

        // Looks at the last entry of CURRENT_SCREENs, so the list must not be empty. On the reward
        // screen the reward layer set is applied through the custom overload, which also stores it
        // in Layerchash, so the cache then holds the reward values.
        if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs[SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.Count - 1] == COMDATA.ESCREEN.REWARD)
        {
            Debug.Log($"ResetBDUIOrderInLayer REWARD ");
            SetBDUIOrderInLayer(_systemVariableMaster.ScreenReward.customOrderInLayerPrm);
        }
        else
        {
            Debug.Log($"ResetBDUIOrderInLayer no REWARD ");

            // Restores the fifteen canvases from the last custom set cached in Layerchash.
            _BUIHitCounter.GetComponent<Canvas>().sortingOrder = Layerchash.BUIHitCounter;
            _bDUIDungeonInfo.GetComponent<Canvas>().sortingOrder = Layerchash.BDUIDungeonInfo;
            _bDUIAmulet.GetComponent<Canvas>().sortingOrder = Layerchash.BDUIAmulet;
            _bDUIMenu.GetComponent<Canvas>().sortingOrder = Layerchash.BDUI_Button_MENU;
            _bDUIJewel.GetComponent<Canvas>().sortingOrder = Layerchash.BDUIJewel;
            _bDUIEnemyStausDetail.GetComponent<Canvas>().sortingOrder = Layerchash.BDUIEnemyStausDetail;
            _bUIActionOrderList.GetComponent<Canvas>().sortingOrder = Layerchash.BUIActionOrderList;
            _BUIWaveCounter.GetComponent<Canvas>().sortingOrder = Layerchash.BUIWaveCounter;
            _PanelBlackOut.GetComponent<Canvas>().sortingOrder = Layerchash.PanelBlackOut;
            _bDUICharaStatus.GetComponent<Canvas>().sortingOrder = Layerchash.BDUICharaStatus;
            _bDUIItem.GetComponent<Canvas>().sortingOrder = Layerchash.BDUIItem;
            _bDUILacrima.GetComponent<Canvas>().sortingOrder = Layerchash.BDUILacrima;
            _bDUISystemMessage.GetComponent<Canvas>().sortingOrder = Layerchash.BDUISystemMessage;
            _bDUILantern.GetComponent<Canvas>().sortingOrder = Layerchash.BDUILantan;
            _bDUIReward.GetComponent<Canvas>().sortingOrder = Layerchash.BDUIRewardBOX;

            Debug.Log($"ResetBDUIOrderInLayer _bDUILacrima sortingOrder {_bDUILacrima.GetComponent<Canvas>().sortingOrder}");
        }
    }
    /// <summary>
    /// OrderLayer の初期値セット
    /// </summary>
    public void SetBDUIOrderInLayer()
    {
        // Applies the default set to the same fifteen canvases but leaves Layerchash unchanged, so
        // a later ResetBDUIOrderInLayer still restores the last custom set, not these defaults.
        var v = _defaultOrderInLayerPrm;
        Debug.Log($"SetBDUIOrderInLayer Default");
        _BUIHitCounter.GetComponent<Canvas>().sortingOrder = v.BUIHitCounter;
        _bDUIDungeonInfo.GetComponent<Canvas>().sortingOrder = v.BDUIDungeonInfo;
        _bDUIAmulet.GetComponent<Canvas>().sortingOrder = v.BDUIAmulet;
        _bDUIMenu.GetComponent<Canvas>().sortingOrder = v.BDUI_Button_MENU;
        _bDUIJewel.GetComponent<Canvas>().sortingOrder = v.BDUIJewel;
        _bDUIEnemyStausDetail.GetComponent<Canvas>().sortingOrder = v.BDUIEnemyStausDetail;
        _bUIActionOrderList.GetComponent<Canvas>().sortingOrder = v.BUIActionOrderList;
        _BUIWaveCounter.GetComponent<Canvas>().sortingOrder = v.BUIWaveCounter;
        _PanelBlackOut.GetComponent<Canvas>().sortingOrder = v.PanelBlackOut;
        _bDUICharaStatus.GetComponent<Canvas>().sortingOrder = v.BDUICharaStatus;
        _bDUIItem.GetComponent<Canvas>().sortingOrder = v.BDUIItem;
        _bDUILacrima.GetComponent<Canvas>().sortingOrder = v.BDUILacrima;
        _bDUISystemMessage.GetComponent<Canvas>().sortingOrder = v.BDUISystemMessage;
        _bDUILantern.GetComponent<Canvas>().sortingOrder = v.BDUILantan;
        _bDUIReward.GetComponent<Canvas>().sortingOrder = v.BDUIRewardBOX;

        Debug.Log($"SetBDUIOrderInLayer _bDUILacrima sortingOrder {_bDUILacrima.GetComponent<Canvas>().sortingOrder}");
    }
    /// <summary>
    /// OrderLayer の初期値セット
    /// </summary>
    public void SetBDUIOrderInLayer(SYS.CustomOrderInLayerPrm customOrderInLayerPrm)
    {
        // Each of the fifteen panels must carry a Canvas, or GetComponent returns null and the
        // assignment throws.
        Debug.Log($"SetBDUIOrderInLayer");

        _BUIHitCounter.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BUIHitCounter;
        _bDUIDungeonInfo.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUIDungeonInfo;
        _bDUIAmulet.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUIAmulet;
        _bDUIMenu.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUI_Button_MENU;
        _bDUIJewel.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUIJewel;
        _bDUIEnemyStausDetail.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUIEnemyStausDetail;
        _bUIActionOrderList.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BUIActionOrderList;
        _BUIWaveCounter.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BUIWaveCounter;
        _PanelBlackOut.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.PanelBlackOut;
        _bDUICharaStatus.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUICharaStatus;
        _bDUIItem.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUIItem;
        _bDUILacrima.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUILacrima;
        _bDUISystemMessage.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUISystemMessage;
        _bDUILantern.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUILantan;
        _bDUIReward.GetComponent<Canvas>().sortingOrder = customOrderInLayerPrm.BDUIRewardBOX;

        // Cached after the canvases are written, so ResetBDUIOrderInLayer can reapply this set
        // later.
        Layerchash = customOrderInLayerPrm;

        Debug.Log($"SetBDUIOrderInLayer _bDUILacrima sortingOrder {_bDUILacrima.GetComponent<Canvas>().sortingOrder}");
    }


    /// <summary>
    /// Remembers the current selection so CloseTutorial can restore it, hands screen control to the
    /// tutorial, clears the shortcuts and hides character status. It then opens the tutorial screen
    /// with an end event that calls CloseTutorial.
    /// </summary>
    public void OpenTutorial()
    {
        //　現在アクティブな UI を格納
        _tutrialUI_prevSelectedObj = EventSystem.current.currentSelectedGameObject;

        //　戦闘中は余計なの自動操作を遮断するために別メソッドで
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.TUTORIAL);
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        var prm = new TUT.TutorialManager_in();
        var clickEvent = new UnityEvent();
        prm.EndEvent = new();

        clickEvent.AddListener(() =>
        {
            CloseTutorial();
        });

        _bDUICharaStatus.SetActive(false);

        // Replaces the empty event created above, so the end event carries the listener that calls
        // CloseTutorial.
        prm.EndEvent = clickEvent;
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_OPEN);
        SingletonMonoBehaviour<GameManager>.Ins.OpenTutorialScreen(prm);
    }

    /// <summary>
    /// Undoes OpenTutorial: shows character status, rebuilds shortcuts through
    /// DungeonShourtCutControl(0) and restores the selection saved on opening.
    /// </summary>
    public void CloseTutorial()
    {
        _bDUICharaStatus.SetActive(true);

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(0);
        // If nothing was selected when the tutorial opened, the saved value is null and this
        // clears the selection.
        EventSystem.current.SetSelectedGameObject(_tutrialUI_prevSelectedObj);
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BOOK_CLOSE);
    }
    [SerializeField]
    private GameObject _tutrialUI_RoomTypeHelp;
    [SerializeField]
    private GameObject _tutrialUI_RoomTypeBase;
    private GameObject _tutrialUI_prevSelectedObj;

    /// <summary>
    /// Registers the help object as a top-left shortcut only when not in tutorial mode; its action
    /// opens the tutorial, the same as clicking the help button.
    /// </summary>
    public void CreateHelpShortCut()
    {
        if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                _tutrialUI_RoomTypeHelp,
                ESHORTCUTLAYOUT.TOP_L,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_HELP.ToString()),
                false, false, "", false, false, false, 1, () => { OpenTutorial(); });
    }
    private Button GetButton(GameObject obj) => obj?.GetComponent<Button>();
    /// <summary>
    /// Defaults to showing the panel. Unlike DisablePanelBlackOut, hiding it here leaves any
    /// EventTrigger attached.
    /// </summary>
    public void SwitchBlackOutPanel(bool flg = true)
    {
        _PanelBlackOut.SetActive(flg);
    }
}
