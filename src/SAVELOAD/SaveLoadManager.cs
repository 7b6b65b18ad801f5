/*
 * Drives the save/load menu: it builds one UI entry per save slot and routes a slot press to
 * saving, loading or deleting, depending on the mode it was opened in. Init must run first. It
 * fills the title text, builds the slots through SaveLoadSlotInit and wires each slot's click,
 * select and pointer-enter events. Selecting a slot records it in _selectsaveLoadSlot and
 * _selectSlotNum and rebuilds the bottom shortcut bar, including a hold-to-delete shortcut for
 * slots that hold data. Deletion goes through one or two confirmation dialogs. Each dialog
 * disables the menu's CanvasGroup, and SubWindowInitialize(false) re-enables it, rewires the slots
 * and reselects _prevTarget.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using COMDATA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DUNGEON;
using UnityEngine.Events;
using CALBETEC;
using CALBETEC.UI;
using DG.Tweening;
using UniRx;
using Common;
namespace SAVELOAD
{
    public class SaveLoadManager : MonoBehaviour
    {
        [SerializeField] GameObject _textSaveLoadTitle;
        [SerializeField] GameObject _buttonReturnTitle;
        [SerializeField] GameObject _buttonSubmit;
        [SerializeField] GameObject _slotPleatPrefab;
        [SerializeField] GameObject _gridLayout;
        [SerializeField] GameObject _buttonDelete;
        [SerializeField] ButtonIndicatorController _buttonReturnTitle_C;
        [SerializeField] ButtonIndicatorHoldController _buttonDeleteMode_C;
        [SerializeField] GameObject _textDeleteSelect;
        [SerializeField] GameObject _deleteShortCutButton;
        /// <summary>
        /// 1-based number of the slot selected last; the non-mobile delete path deletes this slot.
        /// </summary>
        private int _selectSlotNum = 1;
        private List<SaveLoadSlot> _slots = new List<SaveLoadSlot>();
        /// <summary>
        /// 1-based slot last passed to DeleteSaveSlot; SaveLoadSlotInit uses it to choose
        /// _prevTarget, so after a rebuild focus returns to the slot just deleted (slot 1 by
        /// default).
        /// </summary>
        private int _deleteSelectSlotNum = 1;
        private SaveLoadSlot _selectsaveLoadSlot;
        /// <summary>
        /// Number of slot entries built, numbered 1 to 3, each backed by its own file FTD{n}.es3.
        /// </summary>
        private const int SaveSlotNUM = 3;
        private GameManager _gameManager;
        private SaveLoadManager_in _saveLoadManager_In;
        /// <summary>
        /// True while the mobile delete mode is on; TouchSlot then starts deletion instead of
        /// saving or loading.
        /// </summary>
        private bool _deleteModeFlg = false;
        /// <summary>
        /// Stays false for 0.5 seconds after Awake, and TouchSlot ignores presses until then.
        /// </summary>
        private bool _delayFlg = false;
        /// <summary>
        /// Object to reselect when a dialog closes; set by SubWindowInitialize(true) and by
        /// SaveLoadSlotInit.
        /// </summary>
        private GameObject _prevTarget;
        private GameObject _shortCutButton;
        /// <summary>
        /// Hold-to-delete shortcut icon for the selected slot; it is destroyed and recreated on
        /// each selection of a slot with data.
        /// </summary>
        private GameObject _deleteShortCut;
        private void Awake()
        {
            // Looks up GameManager by object name here; Init later replaces it with the singleton
            // instance.
            _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            StartCoroutine(DelayTouch());
        }
        private void Update()
        {
        }
        public void Init(SaveLoadManager_in saveLoadManager_In)
        {
            // Setup order matters: TextInit and onChemgeNomalMode need _saveLoadManager_In and the
            // text objects, and the listener loop below needs the slots SaveLoadSlotInit creates.
            SingletonMonoBehaviour<OptionButtonManager>.Ins.Initialize();
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(true);
            _saveLoadManager_In = saveLoadManager_In;
            _gameManager = SingletonMonoBehaviour<GameManager>.Ins;
            _gameManager.CloseTitleScreen();
            TextInit();
            _buttonReturnTitle_C.SetCallback(() =>
            {
                onTouchReturn();
            });
            onChemgeNomalMode();
            SaveLoadSlotInit();
            foreach (var sl in _slots)
            {
                //押した手とき、このゲームオブジェクトのsaveLoadSlot.obje
                GetSlotButton (sl.obj).RemoveAllAndAddListener (() =>
                {
                    TouchSlot(sl);
                });
                // On select, the slot becomes the target of the decision shortcut (onTouchSlot)
                // and of the non-mobile delete, and the shortcut bar is rebuilt for it.
                GetSlotButton(sl.obj).GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
                {
                    Debug.Log("==> Call OnSelect Save Slot SlotNO" + sl.Slot.ToString());
                    _selectsaveLoadSlot = sl;
                    _selectSlotNum = sl.Slot;
                    SetShortCut(sl);
                });
                // Hovering with the pointer selects the slot's button, so mouse and
                // keyboard/controller share one selection.
                SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(sl.obj, (PointerEventData _) => TouchEnter(GetSlotButton(sl.obj)));
            }
            // 縦方向に移動できるようにする
            SelectableUtility.SetVerticalNavigation(_slots.Select(GetSlotButton), SelectableUtility.SelectionWrapMode.Repeat);
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
            // Starts keyboard/controller focus on slot 1.
            _slots.First().obj.GetComponent<UnityEngine.UI.Button>().Select();
            if (!SingletonMonoBehaviour<GameManager>.Ins.IsMobile())
            {
                // Outside mobile the separate delete button is hidden and not interactable;
                // deletion there goes through each slot's hold shortcut instead.
                _buttonDelete.GetComponent<CanvasGroup>().alpha = 0;
                _buttonDelete.GetComponent<CanvasGroup>().interactable = false;
            }
        }
        public void TouchEnter(Button button)
        {
            button.Select();
        }
        /// <summary>
        /// Rebuilds the shortcut bar for the selected slot: a back and a decision shortcut, plus a
        /// bottom-left hold-to-delete shortcut when the slot has data.
        /// </summary>
        private void SetShortCut(SaveLoadSlot sd)
        {
            Debug.Log("==> Call SetShortCut");



            // While _shortCutButton is null, the bar is cleared and the back and decision
            // shortcuts are registered again on each call.
            if (_shortCutButton == null)
            {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole
                (
                    _buttonReturnTitle,
                    ESHORTCUTLAYOUT.BOTTOM_R,
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
                    false,
                    false,
                    "",
                    bA: () =>
                    {
                        onTouchReturn();
                    }
                );

                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole
                (
                    _buttonSubmit,
                    ESHORTCUTLAYOUT.BOTTOM_R,
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECISION.ToString()),
                    false,
                    false,
                    "",
                    bA: () =>
                    {
                        // The decision shortcut acts on the last selected slot, not on a slot
                        // passed in.
                        onTouchSlot();
                    }
                );
            }


            // Slots flagged as new game have nothing to delete, so they get no delete shortcut.
            if (!sd.obj.GetComponent<SaveLoadSlotManager>().GetNewGameFlg())
            {
                //　UI設定 ② 削除シュートカットの設定
                Destroy(_deleteShortCut);
                _deleteShortCut = null;
                _deleteShortCut = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole
                (
                        sd.obj.GetComponent<SaveLoadSlotManager>().GetDeleteButton(),
                        ESHORTCUTLAYOUT.BOTTOM_L,
                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_DELETESAVE.ToString()),
                        false,
                        false,
                        "",
                        true,
                        false,
                        false,
                        1f,
                        null,
                        true
                );
                // UI設定で作ったプレファブから_deleteShortCutが生成されているので、下記の設定を入れる
                sd.obj.GetComponent<SaveLoadSlotManager>().GetDeleteButton().GetComponent<ButtonIndicatorHoldController>().Init(_deleteShortCut.GetComponent<ShortCutIconManager>().ProgressImage.gameObject);
                sd.obj.GetComponent<SaveLoadSlotManager>().GetDeleteButton().GetComponent<ButtonIndicatorHoldController>().SetCallback(() =>
                {
                    onChangeDeleteMode();
                });
                sd.obj.GetComponent<SaveLoadSlotManager>().GetDeleteButton().GetComponent<ButtonIndicatorHoldController>().Init(_deleteShortCut);
                // プログレスバーの更新
                sd.obj.GetComponent<SaveLoadSlotManager>().GetDeleteButton().GetComponent<ButtonIndicatorHoldController>().elapsed.Subscribe(x =>
                {
                    // Guards against a notification arriving after the icon was destroyed by a
                    // later selection or a new-game slot.
                    if (_deleteShortCut != null)
                    {
                        _deleteShortCut.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().fillAmount = x / sd.obj.GetComponent<SaveLoadSlotManager>().GetDeleteButton().GetComponent<ButtonIndicatorHoldController>().holdTime;
                        if (_deleteShortCut.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().fillAmount != 0)
                        {
                            SingletonMonoBehaviour<VibrationManager>.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString());
                        }
                        if (_deleteShortCut.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().fillAmount == 1)
                        {
                            //振動止める
                            SingletonMonoBehaviour<VibrationManager>.Ins.StopVibration();
                            _deleteShortCut.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().DOFade(0, 0.2f).SetEase(DG.Tweening.Ease.OutCirc);
                        }
                    }
                });
            }
            else
            {    //　UI設定 ② 削除シュートカットの設定
                if (_deleteShortCut != null)
                {
                    Destroy(_deleteShortCut);
                    _deleteShortCut = null;
                }
            }
        }
        /// <summary>
        /// Detaches the hold-complete callback from every slot's delete button, so a finished hold
        /// no longer toggles delete mode.
        /// </summary>
        public void ClearShortCutEvent()
        {
            foreach (var sl in _slots)
            {
                sl.obj.GetComponent<SaveLoadSlotManager>().GetDeleteButton().GetComponent<ButtonIndicatorHoldController>().RemoveCallback();
            }
        }
        /// <summary>
        /// The title depends on whether the menu was opened to save or to load; any other mode
        /// leaves the title text unchanged.
        /// </summary>
        private void TextInit()
        {
            switch (_saveLoadManager_In.eSAVELOAD)
            {
                case ESAVELOAD.SAVE:
                    _textSaveLoadTitle.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_E_SAVE_DATA);
                    break;
                case ESAVELOAD.LOAD:
                    _textSaveLoadTitle.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_E_SELECT_DATA);
                    break;
            }
            _textDeleteSelect.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_DELETE_TEXT);
        }
        /// <summary>
        /// Leaves delete mode by hiding the delete prompt, restoring the default title colour and
        /// rebuilding wrap-around vertical navigation over the current slots.
        /// </summary>
        private void onChemgeNomalMode()
        {
            _textDeleteSelect.SetActive(false);
            _textSaveLoadTitle.GetComponent<TMPro.TextMeshProUGUI>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
            SelectableUtility.SetVerticalNavigation(_slots.Select(GetSlotButton), wrapMode: SelectableUtility.SelectionWrapMode.Repeat);
            _deleteModeFlg = false;
        }
        /// <summary>
        /// Called when a delete hold completes. Outside mobile it opens the confirm dialog for the
        /// selected slot at once. On mobile it toggles delete mode and colours the title red while
        /// the mode is on, and the next slot press then starts deletion.
        /// </summary>
        private void onChangeDeleteMode()
        {
            if (!SingletonMonoBehaviour<GameManager>.Ins.IsMobile())
            {
                DirectDeleteSaveData();

            }
            else
            {
                if (_deleteModeFlg)
                {
                    onChemgeNomalMode();
                }
                else
                {
                    _textDeleteSelect.SetActive(true);
                    _textSaveLoadTitle.GetComponent<TMPro.TextMeshProUGUI>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColor_CheckRed;
                    _deleteModeFlg = true;
                }
            }
        }
        /// <summary>
        /// Final step of every delete path, run when a confirm dialog is submitted. For slot 2 it
        /// checks file FTD2.es3 for key "2".
        /// </summary>
        private void DeleteSaveSlot(int slot)
        {
            _deleteSelectSlotNum = slot;
            // Deletion only happens when both the file and the slot key exist; otherwise nothing
            // is deleted, the list is not rebuilt and delete mode stays on.
            if (ES3.FileExists("FTD" + slot.ToString() + ".es3"))
            {
                if (ES3.KeyExists(slot.ToString(), "FTD" + slot.ToString() + ".es3"))
                {
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, false);
                    _gameManager.DeleteSaveData(slot);
                    // Rebuilds the slot entries so the deleted slot shows as empty; this also
                    // points _prevTarget at the deleted slot.
                    SaveLoadSlotInit();
                    onChemgeNomalMode();
                }
            }
            // Runs whether or not anything was deleted, restoring listeners, interaction and
            // selection after the dialog.
            SubWindowInitialize(false);


        }
        /// <summary>
        /// true prepares for a dialog: it moves the pointer away, clears shortcuts, disables menu
        /// input and remembers the focused object. false undoes this: it rewires the slot events
        /// (needed after a rebuild, since the new slot objects have no listeners), re-enables input
        /// and reselects the remembered object.
        /// </summary>
        private void SubWindowInitialize(bool flg)
        {
            if (flg)
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
                gameObject.GetComponent<CanvasGroup>().interactable = false;
                _prevTarget = EventSystem.current.currentSelectedGameObject;
            }
            else
            {
                foreach (var sl in _slots)
                {
                    GetSlotButton(sl.obj).RemoveAllAndAddListener(() =>
                    {
                        TouchSlot(sl);
                    });
                    GetSlotButton(sl.obj).GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
                    {
                        // In this path the shortcut bar is rebuilt before the selected slot fields
                        // are updated.
                        SetShortCut(sl);
                        _selectSlotNum = sl.Slot;
                        _selectsaveLoadSlot = sl;
                    });
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(sl.obj, (PointerEventData _) => TouchEnter(GetSlotButton(sl.obj)));
                }
                gameObject.GetComponent<CanvasGroup>().interactable = true;
                if (_prevTarget != null)
                {
                    SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                    _prevTarget.GetComponent<UnityEngine.UI.Button>().Select();
                }
            }

        }
        /// <summary>
        /// Does nothing until a slot has been selected at least once.
        /// </summary>
        private void onTouchSlot()
        {
            if (_selectsaveLoadSlot != null)
                TouchSlot(_selectsaveLoadSlot);
        }
        /// <summary>
        /// Non-mobile delete path: a single confirmation, and its cancel restores the menu through
        /// SubWindowInitialize(false).
        /// </summary>
        private void DirectDeleteSaveData()
        {
            gameObject.GetComponent<CanvasGroup>().interactable = false;
            DirectDeleteSaveDataConfirm(_selectSlotNum);
        }
        private void DirectDeleteSaveDataConfirm(int slot)
        {
            SubWindowInitialize(true);

            UnityEvent OnSubmit = new UnityEvent();
            UnityEvent OnCancel = new UnityEvent();
            OnSubmit.AddListener(() => DeleteSaveSlot(slot));
            OnCancel.AddListener(() => SubWindowInitialize(false));
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_CHECK_DELETE_SLOT),
                OnSubmit,
                false,
                OnCancel);
        }
        /// <summary>
        /// Second, final confirmation in the mobile delete path; only its submit has a listener and
        /// it deletes the slot.
        /// </summary>
        private void ReCheckDeleteSaveData(int slot)
        {
            UnityEvent OnSubmit = new UnityEvent();
            OnSubmit.AddListener(() => DeleteSaveSlot(slot)); // Delete SaveData
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_REALLY__WANT_TO_DELETE_THIS),
                OnSubmit,
                true);
        }
        /// <summary>
        /// First confirmation in the mobile delete path. Submit opens the second dialog, and cancel
        /// refocuses the slot's entry. The slot number is 1-based, so slot 2 refocuses _slots[1].
        /// </summary>
        private void CheckDeleteSaveData(int slot)
        {
            UnityEvent OnSubmit = new UnityEvent();
            OnSubmit.AddListener(() => ReCheckDeleteSaveData(slot)); // ReCheck DeleteSaveData
            UnityEvent OnCancel = new UnityEvent();
            OnCancel.AddListener(() => ReturnInit(_slots[slot - 1].obj));
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SL_CHECK_DELETE_SLOT),
                OnSubmit,
                false,
                OnCancel);
            GetComponent<CanvasGroup>().interactable = false;
        }
        /// <summary>
        /// Restores focus to the given slot entry and re-enables the menu after a cancelled delete.
        /// </summary>
        private void ReturnInit(GameObject obj)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
            obj.GetComponent<UnityEngine.UI.Button>().Select();
            GetComponent<CanvasGroup>().interactable = true;
        }
        /// <summary>
        /// Destroys and recreates all slot entries from the save files, so it is safe to call again
        /// after a deletion.
        /// </summary>
        private void SaveLoadSlotInit()
        {
            SaveData save = new SaveData();

            //オブジェクトの削除
            foreach (SaveLoadSlot sd in _slots)
            {
                Destroy(sd.obj);
            }
            _slots.Clear();

            // 一次情報保存
            _gameManager.Save(999);

            for (int i = 1; i <= SaveSlotNUM; i++)
            {
                SaveLoadSlot saveLoadSlot = new SaveLoadSlot();
                saveLoadSlot.Slot = i;
                SaveLoadSlotManager_in saveLoadSlotManager_In = new SaveLoadSlotManager_in();
                //Slot生成
                saveLoadSlot.obj = Instantiate(_slotPleatPrefab) as GameObject;
                saveLoadSlot.obj.transform.SetParent(_gridLayout.transform);

                //Slot情報 入力
                saveLoadSlotManager_In.Slot = i;

                // A slot is shown as data only when both file FTD{i}.es3 and key "{i}" exist. A
                // missing file marks it new game, and a file without the key sets neither flag.
                if (ES3.FileExists("FTD" + i.ToString() + ".es3"))
                {

                    if (ES3.KeyExists(i.ToString(), "FTD" + i.ToString() + ".es3"))
                    {

                        // Reads the slot's data straight from the file into a local SaveData,
                        // leaving the game manager's state untouched.
                        save = ES3.Load<SaveData>(i.ToString(), "FTD" + i.ToString() + ".es3");

                        saveLoadSlotManager_In.NewGameFlg = false;

                        // データ入力
                        saveLoadSlotManager_In.Rank = save.Rank;
                        // The play time is cast to int, so any fractional part is dropped.
                        saveLoadSlotManager_In.PlayTime = (int)save.archiverecord.PlyaTime;

#region AchiveCount処理
                        // achiveCount = archiveRecodeで取得可能になったAchiveの数
                        var achiveCount = save.AcquiredAchieveRecods.Sum(acquiredAchieve => acquiredAchieve.ACHIVE_LEVEL);

                        // 総取得可能Achive数
                        var allAchiveCount = _gameManager.achieveMaster.Achieves.Sum(achieve => achieve.RankValue.Count);

                        saveLoadSlotManager_In.AchiveCount = achiveCount;
#endregion
                        foreach (CHAR.CharaData chara in save.PlayableCharacters)
                        {
                            // Each playable character's face sprite is taken from the character
                            // master by matching ID.
                            Sprite sprite = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(ca => ca.ID == chara.PlayerData.eCHARAID).IMGFACE;
                            saveLoadSlotManager_In.Sprites.Add(sprite);
                        }
                    }

                }
                else
                {
                    saveLoadSlotManager_In.NewGameFlg = true;
                }

                //Slot情報　入力
                saveLoadSlot.obj.GetComponent<SaveLoadSlotManager>().initialized(saveLoadSlotManager_In);
                // Appends the slot number to the instance name, giving each entry a distinct name.
                saveLoadSlot.obj.name = saveLoadSlot.obj.name + i.ToString();


                _slots.Add(saveLoadSlot);
            }

            // _deleteSelectSlotNum is 1-based, hence the -1 when indexing the list.
            _prevTarget = _slots[_deleteSelectSlotNum - 1].obj;


            //データ復帰
            _gameManager.Load(999);
            _gameManager.DeleteSaveData(999);
        }
        /// <summary>
        /// Ignored until DelayTouch has run. Otherwise it plays the OK sound, then starts the
        /// delete confirmation in delete mode, or saves or loads the slot according to the menu
        /// mode.
        /// </summary>
        public void TouchSlot(SaveLoadSlot saveLoadSlot)
        {
            if (_delayFlg == true)
            {
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
                if (_deleteModeFlg)
                {
                    CheckDeleteSaveData(saveLoadSlot.Slot);
                }
                else
                {
                    switch (_saveLoadManager_In.eSAVELOAD)
                    {
                        case ESAVELOAD.SAVE:
                            SaveGameData(saveLoadSlot.Slot);
                            break;
                        case ESAVELOAD.LOAD:
                            LoadGameData(saveLoadSlot.Slot);
                            break;
                    }
                }
            }
        }
        private IEnumerator DelayTouch()
        {
            yield return new WaitForSeconds(0.5f);
            _delayFlg = true;
        }
        /// <summary>
        /// Records the play time before writing the slot, then closes the menu.
        /// </summary>
        private void SaveGameData(int slot)
        {
            SingletonMonoBehaviour<TimerManager>.Ins.SavePlayTime();
            _gameManager.Save(slot);
            _gameManager.CloseSaveLoad();
        }
        /// <summary>
        /// Loads the slot into the game manager first, so that GetSaveData below returns the loaded
        /// data.
        /// </summary>
        public void LoadGameData(int slot)
        {
            _gameManager.Load(slot);
            // Any resume type other than GUILD (nothing to resume) means the save was made with progress to pick up.
            // The dialog offers resuming the dungeon on submit or going to the guild with the
            // special button. Cancel has no listener.
            if (SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().eRESUME_TYPE != ERESUME_TYPE.GUILD)
            {
                //コンソールを表示していて、キーボードでのナビゲート禁止する
                SubWindowInitialize(true);

                UnityEvent OnSubmit = new UnityEvent();
                UnityEvent OnCancel = new UnityEvent();
                UnityEvent OnSpecial = new UnityEvent();

                OnSubmit.AddListener(() => OpenDungeon());
                OnSpecial.AddListener(() => OpenGuildScreen());

                SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LOAD_RESUME),
                    OnSubmit,
                    false,
                    OnCancel,
                    OnSpecial);
            }
            else
            {
                OpenGuildScreen();
            }
        }
        /// <summary>
        /// Treats the loaded save as not in a dungeon, setting its resume type to GUILD before
        /// opening the guild screen and closing the title and save/load screens.
        /// </summary>
        private void OpenGuildScreen()
        {
            SaveData saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            saveData.DungeonFlg = false;
            saveData.eRESUME_TYPE = ERESUME_TYPE.GUILD;
            _gameManager.OpenGuildScrean();
            _gameManager.CloseCutTitleScreen();
            _gameManager.CloseSaveLoad();
        }
        /// <summary>
        /// Back action: closes the menu, then runs the caller's EndEvent if one was supplied.
        /// </summary>
        public void onTouchReturn()
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL);
            CloseSaveLoad();
            if (_saveLoadManager_In.EndEvent != null)
                _saveLoadManager_In.EndEvent.Invoke();
        }
        /// <summary>
        /// Undoes the depth switch made in Init before closing the screens.
        /// </summary>
        public void CloseSaveLoad()
        {
            SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut(); //ここ重要こいつ消さないとBDUIがやられる
            SingletonMonoBehaviour<GameManager>.Ins.CloseCutTitleScreen();
            SingletonMonoBehaviour<GameManager>.Ins.CloseSaveLoad();
        }
        /// <summary>
        /// Null-safe lookup of a Button on the slot object itself; this overload is used for the
        /// slot event wiring.
        /// </summary>
        Button GetSlotButton(GameObject slot) => slot?.GetComponent<Button>();
        Button GetSlotButton(SaveLoadSlot slot) => slot?.obj.GetComponentInChildren<Button>();
        /// <summary>
        /// Resumes the saved dungeon from the loaded save's current quest and floor. The menus and
        /// cut screens are closed first, then the BDUI screen opens before the dungeon screen.
        /// </summary>
        private void OpenDungeon()
        {
            //ここで、データを入力しないとスタートできない
            //　ここで、DungeonSceneに移動させる
            SaveData saveData = _gameManager.GetSaveData();

            // データ構築
            DungeonManager_In in_data = new DungeonManager_In();
            in_data.eQUESTID = saveData.currentDungeon.qUESTID;
            in_data.eDEFFID = saveData.currentDungeon.eDEFFID;
            in_data.startfloor = saveData.currentDungeon.CurrentFloor;
            in_data.Resume = true;

            // 画面を消す
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            SingletonMonoBehaviour<GameManager>.Ins.CloseCutTitleScreen();
            SingletonMonoBehaviour<GameManager>.Ins.CloseSaveLoad();
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();
            SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen(null, false);
            // 画面を表示
            _gameManager.OpenBDUIScreen();
            _gameManager.OpenDungeonScreen(in_data);
        }
    }
    /// <summary>
    /// Settings passed to Init: whether the menu saves or loads, and an optional event run when the
    /// player backs out.
    /// </summary>
    public class SaveLoadManager_in
    {
        public ESAVELOAD eSAVELOAD;
        public ES3AutoSaveMgr eS3AutoSaveMgr;
        public UnityEvent EndEvent = null;
    }
    /// <summary>
    /// One slot entry: its instantiated UI object and its 1-based slot number, which is also used
    /// in the file name and key.
    /// </summary>
    public class SaveLoadSlot
    {
        public GameObject obj;
        public int Slot;
    }
}
