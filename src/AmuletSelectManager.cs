/*
 * Runs the amulet selection screen. A caller fills an AmuletSelectManager_In and passes it to
 * Initialized, which builds a grid of icons. The grid starts with a cancel icon at index 0,
 * followed by the acquired amulets ordered by character id. Selecting an icon shows its
 * description board. Submitting goes through TouchCommit, which writes the chosen amulet into the
 * CharaSelectManager slot, or clears the slot through LongTouchCansel when the cancel icon is
 * chosen. Every exit goes through CloseScreen. Awake must run before any filter use, because it
 * loads the save data holding the filter flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using AMURETICON;
using CALBETEC;
using CALBETEC.UI;

public class AmuletSelectManager : SingletonMonoBehaviour<AmuletSelectManager>
{
    /// <summary>
    /// The icon most recently selected or touched. Touch and TouchCansel set it, and TouchCommit
    /// reads it; TouchCommit does nothing while it is null.
    /// </summary>
    public GameObject SelectedAmulet { get; set; }


    /// <summary>
    /// The cancel icon created at the head of _amuletIcons on each rebuild. TouchCommit compares
    /// SelectedAmulet with it to choose the clear-slot path.
    /// </summary>
    private GameObject _canselObj;
    /// <summary>
    /// Icons in display order. After AmuletViewInit, index 0 is the cancel icon, and ButtonSetting
    /// skips it by position.
    /// </summary>
    private List<GameObject> _amuletIcons = new List<GameObject>();

    [SerializeField] /// <summary>背景画像</summary>
    private GameObject _imageBackGround;
    [SerializeField] /// <summary>効果音</summary>
    private GameObject _audioSE;
    [SerializeField] /// <summary>戻るボタン</summary>
    private GameObject _buttonBack;
    [SerializeField] /// <summary>セットボタン</summary>
    private GameObject _buttonSubmit;
    [SerializeField] /// <summary>アミュレット選択タイトル</summary>
    private GameObject _textTitle;
    [SerializeField] /// <summary>アミュレットスクロールビュー</summary>
    private GameObject _amluletScrollView;
    [SerializeField] /// <summary>アミュレットスクロールビュー</summary>
    private GameObject _amluletScrollContent;
    [SerializeField] /// <summary>アミュレットスクロールバー縦</summary>
    private GameObject _scrollbarVertical;
    [SerializeField] /// <summary>アミュレットアイコンプレハブ</summary>
    private GameObject _amuletIconPrefab;
    [SerializeField] /// <summary>アミュレット説明ふきだしプレハブ</summary>
    private GameObject _descriptionFukidashiPrefab;
    [SerializeField] /// <summary>アミュレット説明ふきだしプレハブ</summary>
    private GameObject _descriptionBoardPrefab;
    [SerializeField] /// <summary>選択アイコンプレハブ</summary>
    private GameObject _selectIconPrefab;
    [SerializeField] /// <summary>タイトル右ボタン</summary>
    private GameObject _textTitleRight;
    [SerializeField] /// <summary>タイトル右ボタン</summary>
    private GameObject _buttonFilter;

    GameManager _gameManager;
    SaveData _savedata;
    UtilityManager _utilityManager;
    CHAR.CharaData _charaData;
    MemoryLacryma _memoryLacryma;
    SYS.SystemVariableMaster _systemVariable;
    GameObject _restManager;
    GameObject _descriptionFukidashi;
    GameObject _selectIcon;

    /// <summary>
    /// Caller input stored by Initialized. AmuletViewInit, ButtonSetting and both commit paths read
    /// it, so none of them may run before Initialized.
    /// </summary>
    private AmuletSelectManager_In _amuletSelectManager_In;
    Tweener _selectIconTweener;

    bool boxFlag = true;

    /// <summary>
    /// Caches save data and system variables from GameManager first, because SetShourtCut reads the
    /// saved filter flag.
    /// </summary>
    void Awake()
    {
        //　ゲームマネージャから情報を取得
        _savedata = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        _systemVariable = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;

        SetShourtCut();

    }

    /// <summary>
    /// Clears every shortcut, then registers back, set and filter on the bottom-right layout.
    /// Calling it again after a filter toggle therefore replaces the entries instead of adding to
    /// them.
    /// </summary>
    void SetShourtCut()
    {
        string filter = "";
        // The filter label names the action the next press takes: with the filter on it shows the
        // filter-off key, and with it off, the filter-on key.
        if (_savedata.ScreenData.ScreenAmuletSelected.SelectedFilter)
        {
            filter = COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_FILTER_OFF.ToString();
        }
        else
        {
            filter = COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_FILTER_ON.ToString();
        }
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonBack, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()), false, false, "", false, false, false, 1f, () => { TouchReturn(); });
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonSubmit, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SET.ToString()), false, false, "", false, false, false, 1f, () => { TouchCommit(); });
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonFilter, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, filter), false, false, "", false, false, false, 1f, () => { TouchFilterButton(); });

    }


    /// <summary>
    /// Stores the input, rebuilds the grid, then focuses an icon: the cancel icon when no amulet is
    /// given, otherwise the icon whose amulet id matches. The title text is set last.
    /// </summary>
    public void Initialized(AmuletSelectManager_In amuletSelectManager_In)
    {
        _amuletSelectManager_In = amuletSelectManager_In;
        AmuletViewInit();
        SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);

        // AM_NONE means the slot is empty, so focus starts on the cancel icon.
        if (amuletSelectManager_In.AmuletID == AMULET.EAMULETID.AM_NONE)
        {
            _amuletIcons[0].GetComponent<Button>().Select();
        }
        else
        {
            var selectflg = false;
            // The scan never stops early, so if several icons matched, the last one selected would
            // keep focus. The cancel icon's empty Amulet is compared as well.
            _amuletIcons.ForEach(ai =>
            {
                if (ai.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData.ID == amuletSelectManager_In.AmuletID)
                {
                    ai.GetComponent<Button>().Select();
                    selectflg = true;

                }
            });
            // Falls back to the cancel icon when the given amulet was filtered out or is not among
            // the acquired ones.
            if (selectflg == false)
            {
                _amuletIcons[0].GetComponent<Button>().Select();
            }
        }
        SetText();
    }

    void SetText()
    {
        _textTitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.
                GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULETSELECT_LIST_TITLE);
    }

    /// <summary>
    /// Flips the filter flag held in save data, relabels the shortcut, rebuilds the grid and moves
    /// focus to index 0, which is the cancel icon.
    /// </summary>
    void TouchFilterButton()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, false);
        Debug.Log("Filter設定" + _savedata.ScreenData.ScreenAmuletSelected.SelectedFilter);
        _savedata.ScreenData.ScreenAmuletSelected.SelectedFilter = !_savedata.ScreenData.ScreenAmuletSelected.SelectedFilter;
        SetShourtCut();
        AmuletViewInit();
        if (_amuletIcons.Count != 0)
        {
            SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);
            GetButton(_amuletIcons[0]).Select();
        }
    }

    /// <summary>
    /// アイコンの生成
    /// </summary>
    void AmuletViewInit()
    {
        //リストビューを初期化
        _amuletIcons.ForEach(ai => Destroy(ai));
        // Unity's Destroy takes effect at the end of the frame, so the list is emptied at once.
        // This keeps later code in this frame from reaching the old icons through it.
        _amuletIcons.Clear();

        //キャンセルアイコンの生成
        _canselObj = Instantiate(_amuletIconPrefab);
        _canselObj.transform.SetParent(_amluletScrollContent.transform);
        _amuletIcons.Add(_canselObj);
        //装着状態を設定
        AmuletIconViewData canselAmuletIconManagerSetData = new AmuletIconViewData();
        // No = -1 marks the cancel entry. Shown amulets get 0, 1, 2… from the loop counter below.
        canselAmuletIconManagerSetData.No = -1;  //　キャンセルだよ
        // An empty Amulet gives the cancel icon amulet data, so code that reads AmuletData.ID on
        // every icon, such as the id match in Initialized, works on it too.
        canselAmuletIconManagerSetData.AmuletData = new AMULET.Amulet();
        canselAmuletIconManagerSetData.eVIEW_MODE = _amuletSelectManager_In.eVIEW_MODE;

        //アイコンのアイコンのビュー設定
        _canselObj.GetComponent<Button>().RemoveAllAndAddListener(() => { TouchCansel(_canselObj); });

        // Merely selecting the cancel icon calls TouchCansel, which removes any open description
        // board.
        _canselObj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => { TouchCansel(_canselObj); });
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(_canselObj, (_) => { TouchTarget(_canselObj); });

        _canselObj.transform.SetParent(_amluletScrollContent.transform);
        // SetParent keeps world scale by default, so local scale is reset to 1 after reparenting
        // under the scroll content.
        _canselObj.transform.localScale = new Vector3(1, 1, 1);
        _canselObj.GetComponent<AmuletIconManager>().CanselInit(canselAmuletIconManagerSetData);
        _canselObj.GetComponent<AmuletIconManager>().OpendView();

        ///所持アミュレットからIDリスト生成
        var AcquiredAmulets = new List<AMULET.EAMULETID>(_savedata.AcquiredAmulets);

        ///所持IDを使ってマスターからデータの並び替え(キャラ、IDで並び替え)
        var SortedAmulets =
            (from amu in SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets
             where AcquiredAmulets.Contains(amu.ID)
             orderby (int)amu.eCHARAID ascending
             select amu).ToList();

        ///IDリストを作る
        var idlist = new List<AMULET.EAMULETID>();
        foreach (var su in SortedAmulets)
        {
            idlist.Add(su.ID);
        }

        //アミュレットアイコンメッシュの生成
        int i = 0;
        foreach (var amuID in idlist)
        {
            // Each id is looked up in the master again to get the full Amulet used by the filter
            // and the icon data.
            AMULET.Amulet selectedAmulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(amu => amu.ID == amuID);

            //　フィルタがかかっていたら表示するかの判定
            if (_savedata.ScreenData.ScreenAmuletSelected.SelectedFilter && _amuletSelectManager_In.SelectedCharaDatas.Count!=0 && _amuletSelectManager_In.eCHARAID != selectedAmulet.eCHARAID && selectedAmulet.eCHARAID != CHAR.ECHARAID.CH_None)
            {
                //　フィルタによる除外
                Debug.Log("フィルタにより除外" + selectedAmulet.ID);
                // An amulet is dropped only when the filter is on, at least one character was
                // passed in, and the amulet belongs to a character other than eCHARAID. Shared
                // CH_None amulets always stay. For example, with the filter on and eCHARAID A, an
                // amulet of B is skipped and i does not advance, so the No values stay contiguous.
                continue;
            }

            GameObject amuIcon = Instantiate(_amuletIconPrefab);
            _amuletIcons.Add(amuIcon);

            //アイコンのビュー設定
            amuIcon.transform.SetParent(_amluletScrollContent.transform);
            amuIcon.transform.localScale = new Vector3(1, 1, 1);

            //装着状態を設定
            AmuletIconViewData amuletIconSetData = new AmuletIconViewData();
            // No counts only the icons actually shown, starting from 0.
            amuletIconSetData.No = i;
            amuletIconSetData.eVIEW_MODE = _amuletSelectManager_In.eVIEW_MODE;
            amuletIconSetData.AmuletData = selectedAmulet;

            UnityEvent mouseEvent = new UnityEvent();
            // amuIcon is declared inside the loop, so each listener captures its own icon.
            mouseEvent.AddListener(() => { Touch(amuIcon); });
            amuletIconSetData.OnMouseEvent = mouseEvent;
            amuIcon.GetComponent<AmuletIconManager>().Init(amuletIconSetData);

            i += 1;
        }
        // ButtonSetting wires click, select and pointer handlers and stars for every icon after
        // index 0. Navigation is then rebuilt as a 13-column grid over all icons, including the
        // cancel icon, using the Repeat wrap mode.
        ButtonSetting();
        SelectableUtility.SetCleanNavigation(_amuletIcons.Select(o => GetButton(o)));
        SelectableUtility.SetGridNavigationSideToSide(_amuletIcons.Select(o => GetButton(o)), 13, SelectableUtility.SelectionWrapMode.Repeat);
    }


    /// <summary>
    /// Moves selection to the pointed icon, which triggers that icon's select handler.
    /// </summary>
    private void TouchTarget(GameObject obj)
    {
        GetButton(obj).Select();
    }

    /// <summary>
    /// ボタンの設定を行います
    /// </summary>
    public void ButtonSetting()
    {
        int i = 0;

        // Icon 0, the cancel icon, keeps the listeners AmuletViewInit gave it; every other icon is
        // rewired here on each rebuild.
        foreach (var obj in _amuletIcons)
        {
            //　Index0は除外
            if (i == 0) {
                i++;
                continue;
            }

            //　キャラとの紐づき処理
            if (_amuletSelectManager_In.SelectedCharaDatas.Count!=0)
            {
                // Only the first selected character decides which icons open and commit on click.
                CHAR.ECHARAID setChara = _amuletSelectManager_In.SelectedCharaDatas[0].PlayerData.eCHARAID;
                AMULET.Amulet amulet = obj.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData;
                // An amulet bound to that character, or a shared CH_None amulet, opens its view
                // and commits on click. Selecting it shows its description.
                if (setChara == amulet.eCHARAID || amulet.eCHARAID == CHAR.ECHARAID.CH_None)
                {
                    obj.GetComponent<AmuletIconManager>().OpendView();
                    //アイコンのアイコンのビュー設定
                    obj.GetComponent<Button>().RemoveAllAndAddListener(() => { TouchCommit(); });

                    obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => {
                        Touch(obj);
                    });
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(obj, (_) => { TouchTarget(obj); });

                }
                else 
                {
                    //紐つかないものはアイコンのビュー設定を閉じ
                    obj.GetComponent<AmuletIconManager>().ClosedView();
                    // An amulet bound to another character is closed and has no click listener, so
                    // it cannot be committed by clicking, though selecting it still shows the
                    // board.
                    obj.GetComponent<Button>().onClick.RemoveAllListeners();
                    obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => {
                        Touch(obj);
                    });
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(obj, (_) => { TouchTarget(obj); });
                }
            }
            else
            {
                // With no characters passed in, every amulet is open and commits on click.
                obj.GetComponent<Button>().RemoveAllAndAddListener(() => { TouchCommit(); });

                obj.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => {
                    Touch(obj);
                });

                SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(obj, (_) => { TouchTarget(obj); });
                obj.GetComponent<AmuletIconManager>().OpendView();
            }



            // Stars are cleared on each real icon before the slot pass below re-marks the equipped
            // ones.
            obj.GetComponent<AmuletIconManager>().ClearStar();
            i++;
        }


        //装備中に☆を付ける
        foreach (var amulet in SingletonMonoBehaviour<CharaSelectManager>.Ins.AmuletSlots)
        {
            // Marks the icon of each amulet currently in a CharaSelectManager slot. A slot whose
            // amulet has no shown icon, for example because it was filtered out, is skipped.
            if (_amuletIcons.Where(obj => obj.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData.ID == amulet.eAMULETID).Count() > 0)
            {
                _amuletIcons.Find(obj => obj.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData.ID == amulet.eAMULETID).GetComponent<AmuletIconManager>().SetStar(false);
            }
        }

        //未装着生成アイコン（空アイコン）の☆整理
        _amuletIcons[0].GetComponent<AmuletIconManager>().ClearStar();
    }


    private Button GetButton(GameObject obj)
    {
        // Returns null instead of throwing when obj is null.
        return obj?.GetComponent<Button>();
    }


    /// <summary>
    /// 何も装着せずトップへ
    /// </summary>
    public void TouchCansel(GameObject Amuleticon)
    {
        // In SELECTED_MODE, selecting the cancel icon replaces its click listener, so a later
        // click clears the slot through LongTouchCansel.
        SelectedAmulet = Amuleticon;
        if (_amuletSelectManager_In.eVIEW_MODE == EVIEW_MODE.SELECTED_MODE)
        {
            SelectedAmulet.GetComponent<Button>().RemoveAllAndAddListener(() => { LongTouchCansel(Amuleticon); });
        }
        // The cancel icon has no amulet to describe, so any open board is removed.
        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
    }

    /// <summary>
    /// アミュレットのタッチ
    /// </summary>
    /// <param name="num"></param>
    public void Touch(GameObject Amuleticon)
    {
        // Remembers the icon for TouchCommit, then builds a description board from its amulet
        // data.
        SelectedAmulet = Amuleticon;
        AMULET.Amulet amulet = SelectedAmulet.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData;
        /////説明ボード
        var amuletName = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, amulet.ID.ToString());
        string amuletDescription = "";
        // Desc gets text only when the first value is a MAGIC_CHANGE, and that text is the changed
        // magic's name wrapped in dashes. For any other amulet, or one with no values, Desc stays
        // empty.
        if (amulet.AMULETVALUES.Count > 0 && amulet.AMULETVALUES[0].eAMULETYTYPE == AMULET.EAMULETYTYPE.MAGIC_CHANGE)
        {
            amuletDescription = "-" + 
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, amulet.AMULETVALUES[0].MagicChange.ChangeMagic.ToString())
                + "-";
        }
        var effect = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffect(amulet);
        var episode = SingletonMonoBehaviour<UtilityManager>.Ins.MakeVolumeAndEpisode(amulet.SOURCE_VOLUME, amulet.SOURCE_OTHER_FLG, amulet.SOURCE_EPISODE, amulet.SOURCE_EPISODE_STRING);

        DBOARD.DescriptionBoardViewData descriptionBoardViewData = new DBOARD.DescriptionBoardViewData()
        {
            Type = COMDATA.EBOARD.AMULET,
            Name = amuletName,
            Desc = amuletDescription,
            Effect = effect,
            EffectColor = SingletonMonoBehaviour<UtilityManager>.Ins.MakeAmuletEffectColor(amulet),
            Episode = episode,
            Amulet = amulet,
        };

        // The board is anchored to this screen's GameObject at the system-configured bottom-right
        // position.
        SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(descriptionBoardViewData, this.gameObject, _systemVariable.Utility.BOARD_BOTTOMRIGHT);
    }

    /// <summary>
    /// 装備中の☆を消す
    /// </summary>
    public void ClearStar()
    {
        // Walks the scroll content's child transforms rather than _amuletIcons, so it also reaches
        // icons whose Destroy is still pending. Every child must carry an AmuletIconManager, and
        // only children with EARNED status are cleared.
        foreach (Transform tran in _amluletScrollContent.transform)
        {
            if (tran.gameObject.GetComponent<AmuletIconManager>().AmuletIconView.Status == EABILITYICONSTATUS.EARNED)
            {
                tran.gameObject.GetComponent<AmuletIconManager>().ClearStar();
            }
        }
    }
    /// <summary>
    /// 選択したアイコンのデータをセットし前画面へ
    /// </summary>
    public void TouchCommit()
    {
        // Nothing has been selected yet, so the screen stays open.
        if (SelectedAmulet == null)
        {
            return;
        }
        //　キャンセルを呼びbreak
        if (_canselObj == SelectedAmulet)   //キャンセル
        {
            // For the cancel icon, TouchCansel runs first and then LongTouchCansel clears the slot
            // and closes the screen.
            TouchCansel(SelectedAmulet);
            LongTouchCansel(SelectedAmulet);
            return;
        }

        //装着中記憶
        if (SelectedAmulet.GetComponent<AmuletIconManager>().AmuletIconView.Status == EABILITYICONSTATUS.EARNED)
        {
            // An EARNED icon is not committed, and the screen stays open.
            return;
        }

        AMULET.Amulet amulet = SelectedAmulet.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData;

        // In each of these guard cases the screen stays open with only a log entry.
        if (amulet == null)
        {
            Debug.Log("amulet Null");
            return;
        }
        // Rejects an amulet bound to a character other than eCHARAID. For example, an amulet of A
        // is rejected while eCHARAID is B; a CH_None amulet passes for any character.
        if (amulet.eCHARAID != CHAR.ECHARAID.CH_None && _amuletSelectManager_In.eCHARAID != amulet.eCHARAID)
        {
            Debug.Log("対象外アミュレット");
            return;
        }

        //　既存の装着アミュレットを調査
        AmuletData ad = SingletonMonoBehaviour<CharaSelectManager>.Ins.GetAmuletData(_amuletSelectManager_In.slot);
        // Without slot data for the given slot there is nothing to replace, so the method aborts
        // without closing.
        if (ad == null)
        {
            Debug.Log("System Error ありえないルート");
            return;
        }

        //　既存の装着アミュレットの☆を消す
        if (ad.eAMULETID != AMULET.EAMULETID.AM_NONE)
        {
            // Removes the star from the amulet previously in this slot, so that after
            // SetStar(true) only the new amulet carries one. Icons with null AmuletData are
            // skipped.
            foreach (var iconData in _amuletIcons)
            {
                if (iconData.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData == null)
                {
                    // 飾りアイコン等は除外 
                    continue;
                }

                if (iconData.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData.ID == ad.eAMULETID)
                {
                    iconData.GetComponent<AmuletIconManager>().ClearStar();
                }
            }
        }

        //　装着アミュレットを更新
        SingletonMonoBehaviour<CharaSelectManager>.Ins.SetAmuletSlot(_amuletSelectManager_In.slot, SelectedAmulet.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData, false,_amuletSelectManager_In.eCHARAID);

        //装着音鳴らすよ
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.AMULET_EQUIP, true);

        //装着したやつに☆やで
        SelectedAmulet.GetComponent<AmuletIconManager>().SetStar(true);

        //前の画面閉じるよ
        CloseScreen();
    }


    /*
     * 
     * アミュレット選択　説明ボード周り
     * 
     */
    #region アミュレット選択　説明ボード周り

    /// <summary>
    /// 長押しキャンセルボタン
    /// </summary>
    /// <param name="guard"></param>
    public void LongTouchCansel(GameObject Amuleticon)
    {
        //装着中記憶
        if (Amuleticon.GetComponent<AmuletIconManager>().AmuletIconView.Status == EABILITYICONSTATUS.EARNED)
        {
            ///　何もしないで戻る
            return;
        }
        // The EARNED check above returns without closing, just as TouchCommit does.
        Debug.Log("タッチコミット");

        if (Amuleticon == null)
        {
            return;
        }
        // 保存にキャンセルを同期
        AmuletData amuletData = SingletonMonoBehaviour<CharaSelectManager>.Ins.GetAmuletData(_amuletSelectManager_In.slot);
        // No slot data means nothing to clear, so the method returns and the screen stays open.
        if (amuletData == null)
        {
            Debug.Log("キャンセル対象なし");
            //キャンセルが対象がなかった場合はなしで終了
            return;
        }
        // Finds the master entry for the id now in the slot, which is null if the master has no
        // such id. It is passed to SetAmuletSlot with the third argument true, the opposite of
        // TouchCommit's false.
        AMULET.Amulet nullAmulet = SingletonMonoBehaviour<GameManager>.Ins.amuletMaster.Amulets.Find(am => am.ID == amuletData.eAMULETID);

        //　装着アミュレットのアイコンの☆を消す
        if(amuletData.eAMULETID != AMULET.EAMULETID.AM_NONE)
        {
            // Removes the star from the icon of the amulet being cleared, matching by id and
            // skipping icons with null data.
            foreach (var iconData in _amuletIcons)
            {
                if (iconData.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData != null && 
                    iconData.GetComponent<AmuletIconManager>().AmuletIconView.AmuletData.ID == amuletData.eAMULETID)
                {
                    iconData.GetComponent<AmuletIconManager>().ClearStar();
                }
            }
        }

        SingletonMonoBehaviour<CharaSelectManager>.Ins.SetAmuletSlot(_amuletSelectManager_In.slot, nullAmulet, true, _amuletSelectManager_In.eCHARAID);

        //前の画面閉じるよ
        CloseScreen();

    }


    #endregion アミュレット選択　説明ボード周り

    /*
     * 
     * その他UI
     * 
     */
    #region　その他UI
    void TouchReturn()
    {
        //音鳴らしてからの前の画面に戻る
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL, true);
        //前の画面閉じるよ
        CloseScreen();
    }

    /// <summary>
    /// Clears shortcuts so this screen's keys no longer fire, then invokes the caller's EndEvent
    /// before asking GameManager to close the screen.
    /// </summary>
    void CloseScreen()
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        // EndEvent starts non-null, but a caller may assign null.
        if (_amuletSelectManager_In.EndEvent != null)
        {
            _amuletSelectManager_In.EndEvent.Invoke();
        }

        SingletonMonoBehaviour<GameManager>.Ins.CloseAmuletSelectScreen();
    }

    #endregion　その他UI
}

//  場面遷移用
public class AmuletSelectManager_In
{
    /// <summary>
    /// Invoked by CloseScreen on every exit: back, commit and cancel.
    /// </summary>
    public UnityEvent EndEvent = new UnityEvent();
    /// <summary>
    /// Amulet to focus on open; AM_NONE focuses the cancel icon.
    /// </summary>
    public AMULET.EAMULETID AmuletID;
    /// <summary>
    /// SELECTED_MODE changes the cancel icon's click into a slot clear, and the value is also
    /// copied into each icon's view data.
    /// </summary>
    public EVIEW_MODE eVIEW_MODE;
    /// <summary>
    /// Passed unchanged to CharaSelectManager.GetAmuletData and SetAmuletSlot; the default is -1.
    /// </summary>
    public int slot = -1;
    /// <summary>
    /// Has no initializer, so callers must assign it. Its Count gates the filter and ButtonSetting,
    /// and element 0's character decides which icons open.
    /// </summary>
    public List<CHAR.CharaData> SelectedCharaDatas;
    public QUEST.EQUESTTYPE eQUESTTYPE;
    /// <summary>
    /// Character used by the filter and by TouchCommit to reject amulets bound to another
    /// character.
    /// </summary>
    public CHAR.ECHARAID eCHARAID;

}
