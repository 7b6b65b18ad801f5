/*
 * Builds the interactive and visual pieces of a cut scene: choice buttons, spawned sprite objects,
 * spawned player characters, the hold-to-skip control, and a character joining the dungeon party.
 * The two dungeon-select handlers rewrite the current behavior's data from the dungeon-select
 * master, then hand it to CreateObject or QAButton. QAButton fills _qaButtnList, routes every
 * press to onTouchQAButton, and sets BehaviorWait so the scene holds until a choice is made.
 * CreateObject and InstantiatePlayer parent new objects under _maskWindow, attach a shadow, and
 * register an ObjList keyed by the behavior's BSEQ. PlayerAddDungeon later looks up that ObjList
 * by BSEQ.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using CALBETEC;
using CALBETEC.UI;
using COMDATA;
using AUDIO;
using UniRx;
using TMPro;
using System.Linq;
using UnityEngine.InputSystem;
using DG.Tweening;

public partial class CutSceneManager : MonoBehaviour
{
    #region 特殊演出仕様

    /// <summary>
    /// Swaps the behavior's OBJID for the door object of the dungeon floor in the cut-in data, then
    /// spawns it through CreateObject. The behavior object is changed in place, so anything reading
    /// b afterwards sees the door ID.
    /// </summary>
    private void SelectDungeon(CUT.Behavior b)
    {
        var dsi = _cutSceneManager_In.cutInData.DungeonSelectIF;

        var ds = GameManager.Ins.dungeonSelectMaster.DSDs.Find(co => co.ID == dsi.e_DUNGEON_FLOOR);

        b.INSTANTIATE_ID.OBJID = ds.DOOR_OBJ;

        Debug.Log($"==> Call SelectDungeon() FLOOR {dsi.e_DUNGEON_FLOOR} ");

        CreateObject(b);

    }

    /// <summary>
    /// Fills button texts before QAButton builds the buttons. A button whose sub-cut list has a
    /// DUNGEON_SELECT_EX entry gets the selected floor's door label and description. Every other
    /// button gets the NORMAL floor's label and description.
    /// </summary>
    private void SelectDungeonQaButton(CUT.Behavior b)
    {
        var dsi = _cutSceneManager_In.cutInData.DungeonSelectIF;

        var ds = GameManager.Ins.dungeonSelectMaster.DSDs.Find(co => co.ID == dsi.e_DUNGEON_FLOOR);
        // The NORMAL entry is looked up even when no button needs it, because both texts are
        // assigned in one pass below.
        var dsNom = GameManager.Ins.dungeonSelectMaster.DSDs.Find(co => co.ID == DS.E_DUNGEON_FLOOR_TYPE.NORMAL);

        foreach (var cbd in b.CUTQABUTTONDATAS)
        {
            // Count(...) > 0 only tests whether any sub-cut entry of this button has that ID.
            if (cbd.SUBCUTPROBs.Count(bs => bs.SUBCUTID == CUT.ECUTID.DUNGEON_SELECT_EX) > 0)
            {
                cbd.TEXT_BUTTON_COMMENT = ds.DOOR_TEXT;
                cbd.TEXT_MESSAGE = ds.DOOR_DESC;
            }
            else
            {
                cbd.TEXT_BUTTON_COMMENT = dsNom.DOOR_TEXT;
                cbd.TEXT_MESSAGE = dsNom.DOOR_DESC;
            }
        }

        QAButton(b);
    }

    #endregion

    #region QAButton

    /// <summary>
    /// Builds the choice buttons for a behavior and blocks the cut from advancing. With RANDOM_QA
    /// at 0 every entry is shown in list order. Otherwise a weighted random subset is shown, plus
    /// at most one entry that is always shown. The finished list gets wrap-around keyboard
    /// navigation, and its first button is selected.
    /// </summary>
    private void QAButton(CUT.Behavior b)
    {
        // While skipping, event sound effects are muted, the name board is sent away and any
        // playing SE is stopped. The shortcut bar is cleared in both paths.
        if (_skipFLG)
        {
            _eventActionSE_MuteFLG = true;
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            SingletonMonoBehaviour<AudioManager>.Ins.StopSE();
        }
        else
        {
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        }

        if(b.QAFADE)
        {
            _qaFadePanel.SetActive(true);
        }

        // The next-cut button is switched off and BehaviorWait is set, so the scene only moves on
        // through a button press. Old buttons are cleared before any new ones are added to
        // _qaButtnList.
        SwitchNextCutButton(false);
        BehaviorWait = true;
        QaButtonClean();

        // The title is reset to an empty string when no key is given, so a title from an earlier
        // question does not remain on screen.
        if (b.TEXT_QATITLE != ESYSTEM_TEXT_LOCALIZATION_KEY.EMPTY)
        {
            _textQATitle.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, b.TEXT_QATITLE);
        }
        else
        {
            _textQATitle.GetComponent<TextMeshProUGUI>().text = "";
        }

        // RANDOM_QA 0 means no sampling: one button per entry, in the order of CUTQABUTTONDATAS.
        if (b.RANDOM_QA == 0)
        {
            foreach (var item in b.CUTQABUTTONDATAS)
            {
                var data = item;
                var button = Instantiate(_qaButtonPrefab);
                if(b.WIDEBUTTON)
                {
                    button.GetComponent<CutButtonManager>().SetWideView();
                }
                button.GetComponent<CutButtonManager>().Initialize(item);
                // With BUTTON_POS_FLG the button takes BUTTONPOS as its local position and is not
                // parented to a layout group. Otherwise it goes into the layout group named by
                // EBUTTONPOS. A value outside the five cases leaves the button unparented.
                if(data.BUTTON_POS_FLG)
                {
                    button.transform.localPosition = data.BUTTONPOS;
                }
                else
                {
                    switch (data.EBUTTONPOS)
                    {
                        case (CUT.BUTTONPOS.TOP): button.transform.SetParent(_buttonLayoutTop.transform); break;
                        case (CUT.BUTTONPOS.RIGHT): button.transform.SetParent(_buttonLayoutRight.transform); break;
                        case (CUT.BUTTONPOS.LEFT): button.transform.SetParent(_buttonLayoutLeft.transform); break;
                        case (CUT.BUTTONPOS.BOTTOM): button.transform.SetParent(_buttonLayoutBottom.transform); break;
                        case (CUT.BUTTONPOS.CENTER): button.transform.SetParent(_buttonLayoutCenter.transform); break;
                    }
                }

                // Each listener is replaced rather than stacked, so one press raises one
                // onTouchQAButton call. Hovering the pointer selects the button, so mouse and key
                // highlighting match.
                GetButton(button).RemoveAllAndAddListener(() => onTouchQAButton(data));
                SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(button, (x) => GetButton(button).Select());
                _qaButtnList.Add(button);
            }
        }
        else
        {
            // reserved becomes 1 only when exactly one entry has PROB 1.0; that entry is always
            // shown, after the random ones. The copy step below drops every entry with PROB 1. So
            // if two or more entries have PROB 1, reserved stays 0 and none of them appears.
            var reserved = 0;

            if (b.CUTQABUTTONDATAS.Count(q => q.PROB == 1.0f) == 1)
            {
                reserved = 1;
            }

            List<CUT.CutButtonData> work = new List<CUT.CutButtonData>();

            // Copies the candidate entries into work, so the removals below leave
            // b.CUTQABUTTONDATAS unchanged. Only PROB, the button text, EBUTTONPOS, the sub-cut
            // list and PROBT_EXT_FLG are copied. BUTTON_POS_FLG, BUTTONPOS and TEXT_MESSAGE keep
            // the values a new CutButtonData starts with.
            b.CUTQABUTTONDATAS.ForEach(c =>
            {
                if (c.PROB != 1)
                {
                    var cd = new CUT.CutButtonData();
                    {
                        cd.PROB = c.PROB;
                        cd.TEXT_BUTTON_COMMENT = c.TEXT_BUTTON_COMMENT;
                        cd.EBUTTONPOS = c.EBUTTONPOS;
                        cd.SUBCUTPROBs = new List<CUT.SubCutProb>();
                        cd.PROBT_EXT_FLG = c.PROBT_EXT_FLG;
                        c.SUBCUTPROBs.ForEach(sb =>
                        {
                            var scp = new CUT.SubCutProb();
                            scp.SUBCUTID = sb.SUBCUTID;
                            scp.PROB = sb.PROB;
                            cd.SUBCUTPROBs.Add(scp);
                        });
                    }
                    work.Add(cd);

                }
            });

            // Draws RANDOM_QA minus reserved buttons without replacement. Example: RANDOM_QA 3,
            // one certain entry and four candidates give two random picks plus the certain one,
            // three buttons in total. With RANDOM_QA 5 and only two candidates, the loop ends
            // early after two picks.
            for (int i = 0; i < b.RANDOM_QA - reserved; i++)
            {
                if(work.Count == 0)
                {
                    break;
                }

                // The weight list is rebuilt on each pass because work shrinks. p lines up element
                // for element with work, so the chosen index a selects from work directly.
                var p = new List<float>();
                work.ForEach(sp => p.Add(sp.PROB));

                var a = SingletonMonoBehaviour<UtilityManager>.Ins.Choose(p);

                var button = Instantiate(_qaButtonPrefab);
                if (b.WIDEBUTTON)
                {
                    button.GetComponent<CutButtonManager>().SetWideView();
                }
                var data = work[a];

                button.GetComponent<CutButtonManager>().Initialize(data);
                if (data.BUTTON_POS_FLG)
                {
                    button.transform.localPosition = data.BUTTONPOS;
                }
                else
                {
                    switch (data.EBUTTONPOS)
                    {
                        case (CUT.BUTTONPOS.TOP): button.transform.SetParent(_buttonLayoutTop.transform); break;
                        case (CUT.BUTTONPOS.RIGHT): button.transform.SetParent(_buttonLayoutRight.transform); break;
                        case (CUT.BUTTONPOS.LEFT): button.transform.SetParent(_buttonLayoutLeft.transform); break;
                        case (CUT.BUTTONPOS.BOTTOM): button.transform.SetParent(_buttonLayoutBottom.transform); break;
                        case (CUT.BUTTONPOS.CENTER): button.transform.SetParent(_buttonLayoutCenter.transform); break;
                    }
                }
                GetButton(button).RemoveAllAndAddListener(() => onTouchQAButton(data));
                SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(button, (x) => GetButton(button).Select());
                _qaButtnList.Add(button);
                // Removing the picked entry keeps it from being drawn twice.
                work.RemoveAt(a);
            }

            // The certain button is created last, so it ends up last in _qaButtnList and last in
            // navigation order.
            if (reserved == 1)
            {
                var button = Instantiate(_qaButtonPrefab);
                if (b.WIDEBUTTON)
                {
                    button.GetComponent<CutButtonManager>().SetWideView();
                }
                // Taken from the original list rather than a copy, so this button keeps all its
                // fields, including BUTTON_POS_FLG and BUTTONPOS.
                var data = b.CUTQABUTTONDATAS.Find(q => q.PROB == 1.0f);

                button.GetComponent<CutButtonManager>().Initialize(data);
                if (data.BUTTON_POS_FLG)
                {
                    button.transform.localPosition = data.BUTTONPOS;
                }
                else
                {
                    switch (data.EBUTTONPOS)
                    {
                        case (CUT.BUTTONPOS.TOP): button.transform.SetParent(_buttonLayoutTop.transform); break;
                        case (CUT.BUTTONPOS.RIGHT): button.transform.SetParent(_buttonLayoutRight.transform); break;
                        case (CUT.BUTTONPOS.LEFT): button.transform.SetParent(_buttonLayoutLeft.transform); break;
                        case (CUT.BUTTONPOS.BOTTOM): button.transform.SetParent(_buttonLayoutBottom.transform); break;
                        case (CUT.BUTTONPOS.CENTER): button.transform.SetParent(_buttonLayoutCenter.transform); break;
                    }
                }
                GetButton(button).RemoveAllAndAddListener(() => onTouchQAButton(data));
                SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(button, (x) => GetButton(button).Select());
                _qaButtnList.Add(button);
            }
        }

        // Button animators keep their state when disabled. The button that gets the initial
        // selection is the first entry of _qaButtnList, i.e. the first one created.
        foreach(var q in _qaButtnList)
        {
            q.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
        }

        // 上下キーで選択可能にする
        if (b.HORIZONTAL_NAVI_FLG)
        {
            // HORIZONTAL_NAVI_FLG chooses left/right navigation instead of up/down. Repeat wrap
            // mode moves from the last button back to the first.
            SelectableUtility.SetHorizontalNavigation(_qaButtnList.Select(GetButton), SelectableUtility.SelectionWrapMode.Repeat);
        }
        else
        {
            SelectableUtility.SetVerticalNavigation(_qaButtnList.Select(GetButton), SelectableUtility.SelectionWrapMode.Repeat);
        }

        // 動かないマウスがボタン上で固定されて上記権利を奪われ続ける不具合への対処
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();

        // キャンセル音を確定のものに変更
        SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(ESE.SELECT);

        // 現在選択状態にあるボタンを選択中と表示させるための対処
        // 画面上では選択されていてもUnity内部では未選択になっているため、選択済みにすることでハイライト表示と固定と同じ挙動を起こす
        GetButton(_qaButtnList[0]).Select();
    }

    #endregion

    #region 演出オブジェクト周り

    /// <summary>
    /// Spawns a master-defined sprite object for a behavior and registers it in OBJLISTs under the
    /// behavior's BSEQ. If the master entry has no prefab, it only logs and returns. The object's
    /// CutSceneActionManager is disabled here, whereas InstantiatePlayer initializes it.
    /// </summary>
    private void CreateObject(CUT.Behavior b)
    {
        CUT.ObjList objList = null;
        GameObject _c_S = null;

        var cutObj = _cutObjMaster.CFOBJ.Find(co => co.ID == b.INSTANTIATE_ID.OBJID);
        if (cutObj.OBJ == null)
        {
            Debug.Log("オブジェクトが配置されていません");
            return;
        }

        objList = new CUT.ObjList();
        objList.BSEQ = b.BSEQ;
        objList.OBJTYPE = CUT.EOBJTYPE.SPRITE;
        objList.OBJIDTYPE = b.INSTANTIATE_ID.OBJIDTYPE;
        objList.ID = (int)b.INSTANTIATE_ID.OBJID;
        objList.eBHAVIORTYPE = b.TYPE;
        objList.OBJ = UnityEngine.Object.Instantiate(cutObj.OBJ);
        objList.OBJ.name = ("CUT_OBJECT_" + b.INSTANTIATE_ID.OBJID.ToString());
        objList.OBJ.GetComponent<CAM.CutSceneActionManager>().enabled = false;

        // Example: SORTINGORDER 10 with ORDER_OFFSET 2 gives order 12, and either shadow branch
        // below then draws at 11.
        objList.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER + b.ORDER_OFFSET;

        // Passing false keeps local transform values, so the positions set below are relative to
        // _maskWindow.
        objList.OBJ.GetComponent<Transform>().SetParent(_maskWindow.transform,false);

        // A duration of zero skips the fade. Otherwise the renderer is set to the start color and
        // tweened to the end color over the given time.
        if (b.INSTANTIATE_FADE_DURATION != 0.0f)
        {
            objList.OBJ.GetComponent<SpriteRenderer>().color = b.INSTANTIATE_FADE_START_COLOR;
            objList.OBJ.GetComponent<SpriteRenderer>().DOColor(b.INSTANTIATE_FADE_END_COLOR, b.INSTANTIATE_FADE_DURATION);
        }

        // DIRECTPOSFLG uses DIRECTPOS as it is; otherwise the position comes from PositionManager
        // for the slot in b.POS.
        if (b.DIRECTPOSFLG)
        {
            objList.OBJ.transform.localPosition = b.DIRECTPOS;
        }
        else
        {
            objList.OBJ.transform.localPosition = PositionManager.GetPOS(b.POS);
        }

        // With a custom shadow sprite, a plain child SpriteRenderer is built from the behavior's
        // shadow fields. Otherwise the shadow prefab is used: it is tracked in C_SHADOWs, driven
        // by CutSceneShadowManager and linked to the object's action manager as ShadowObject.
        if(b.SHADOW_SPRITE != null)
        {
            _c_S = new GameObject();
            _c_S.AddComponent<SpriteRenderer>();
            _c_S.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
            _c_S.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
            _c_S.GetComponent<Transform>().localScale = b.SHADOW_SIZE;
            _c_S.transform.SetParent(objList.OBJ.transform, false);
            _c_S.GetComponent<SpriteRenderer>().sortingOrder = objList.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
            _c_S.transform.localPosition = b.SHADOW_POS;
            objList.SHADOW = _c_S;
        }
        else
        {
            var c_s = Instantiate(ShadowPrefab);
            C_SHADOWs.Add(c_s);
            c_s.transform.SetParent(objList.OBJ.transform,false);
            c_s.transform.localPosition = b.SHADOW_POS;
            c_s.GetComponent<CutSceneShadowManager>().BChara = objList.OBJ;
            c_s.GetComponent<SpriteRenderer>().sortingOrder = objList.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
            c_s.GetComponent<CutSceneShadowManager>().Init(false, true,b.SHADOW_SIZE.x, b.SHADOW_SIZE.y);
            c_s.GetComponent<CutSceneShadowManager>().ShadowPosOffset = b.SHADOW_POS_OFFSET;
            objList.OBJ.GetComponent<CAM.CutSceneActionManager>().ShadowObject = c_s;
            objList.SHADOW = c_s;
        }


        // INSTANTIATE_FLIP replaces the local rotation with _quaternion_X_reversal, mirroring the
        // object.
        if (b.INSTANTIATE_FLIP)
        {
            objList.OBJ.transform.localRotation = _quaternion_X_reversal;
        }

        OBJLISTs.Add(objList);

        // 初期トリガー指定するよ
        if (b.TRIGGER != "")
        {
            objList.OBJ.GetComponent<Animator>().SetTrigger(b.TRIGGER);
        }

        // Initial FX and light states come from the behavior even though the action manager
        // component is disabled.
        objList.OBJ.GetComponent<CAM.CutSceneActionManager>().SwitchFX(b.OBJECT_INIT_FX_SWITCH);
        objList.OBJ.GetComponent<CAM.CutSceneActionManager>().SwitchLight(b.OBJECT_INIT_LIGHT_SWITCH);
    }


    #region カットシーンスキップ

    /// <summary>
    /// Only acts when CUTDATA.SKIP_OK is set. It enables the next-cut button and replaces the
    /// previous hold shortcut icon with a new skip icon. It then drives that icon's progress fill
    /// from the hold time.
    /// </summary>
    private void SetSkip()
    {
        if(CUTDATA.SKIP_OK)
        {
            _buttonNextCut_C.SetEnable( true);

            if (CUTDATA.SKIP_OK)
            {
                Destroy(_holdshortcht);
                _holdshortcht = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonNextCut, ESHORTCUTLAYOUT.TOP_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SKIP.ToString()), false, false, CUTDATA.NAME, true, false, false, 1f, null, true, true);
                // Fill is elapsed divided by holdTime; for example, 0.5 seconds held of a 1 second
                // holdTime gives 0.5. Any nonzero fill starts a low vibration. A fill of exactly
                // 1.0 stops the vibration and fades the progress image out over 0.2 seconds.
                _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().elapsed.Subscribe(x =>
                {
                    _holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().fillAmount = x / _buttonNextCut.GetComponent<ButtonIndicatorHoldController>().holdTime;
                    if(_holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().fillAmount != 0.0f)
                    {
                        SingletonMonoBehaviour<Common.VibrationManager>.Ins.StartVibration(AudioManager.EVIBERATION.SUPER_LOW.ToString());
                    }

                    if (_holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().fillAmount == 1.0f)
                    {
                        SingletonMonoBehaviour<Common.VibrationManager>.Ins.StopVibration();
                        _holdshortcht.GetComponent<ShortCutIconManager>().ProgressImage.GetComponent<Image>().DOFade(0.0f, 0.2f).SetEase(Ease.OutCirc);
                    }
                });
            }
        }
    }
    #endregion

    #region プレイヤー

    /// <summary>
    /// Works out which character to show, spawns the shared character prefab for it, and registers
    /// it in OBJLISTs under BSEQ. SWICH_CHARAID uses the character from the cut-in data. CH_PTSEQ_1
    /// and CH_PTSEQ_2 map to party slots 1 and 2 in the save data, and an empty slot ends the
    /// method without spawning. Any other ID is used directly.
    /// </summary>
    private void InstantiatePlayer(CUT.Behavior b)
    {
        var memberuId = 0;
        CHAR.Chara chara = null;
        CUT.ObjList objList = null;
        GameObject _c_S = null;
        CHAR.Chara ptmenber1 = null;


        // Sets both the master record (ptmenber1) and the entry from UtilityManager's chara list.
        // Only the latter is checked before continuing.
        void getCharaId(CHAR.ECHARAID eCHARAID)
        {
            ptmenber1 = _charaMaster.Charas.Find(c => c.ID == eCHARAID);
            chara = SingletonMonoBehaviour<UtilityManager>.Ins.SearchCharaList(eCHARAID);
        }

        if (b.SWICH_CHARAID)
        {
            getCharaId(_cutSceneManager_In.cutInData.eCHARAID);
        }
        else
        {
            switch (b.INSTANTIATE_ID.CHARAID)
            {
                case CHAR.ECHARAID.CH_PTSEQ_1: memberuId = 1; break;
                case CHAR.ECHARAID.CH_PTSEQ_2: memberuId = 2; break;
            }

            if (memberuId == 0)
            {
                getCharaId(b.INSTANTIATE_ID.CHARAID);
            }
            else
            {
                var c = _saveData.GetCharaData(memberuId);
                if (c == null) { return; }
                getCharaId(c.PlayerData.eCHARAID);
            }
        }

        if (chara == null)
        {
            return;
        }

        // The spawned character gets a new PlayerData carrying only the master ID and initialized
        // with EPOS.PT_ONLY. It does not use the save data's PlayerData for that character.
        var charaData = new CHAR.CharaData();

        var pd = new CHAR.PlayerData();

        pd.eCHARAID = ptmenber1.ID;

        charaData.InitPlayerStatus(pd, EPOS.PT_ONLY);

        objList = new CUT.ObjList();
        objList.OBJTYPE = CUT.EOBJTYPE.SPRITE;
        objList.BSEQ = b.BSEQ;
        objList.OBJIDTYPE = b.INSTANTIATE_ID.OBJIDTYPE;
        objList.ID = (int)charaData.PlayerData.eCHARAID;
        objList.OBJ = UnityEngine.Object.Instantiate(BcharPrefab);
        // The string is appended to the instantiated object's name rather than replacing it,
        // unlike CreateObject.
        objList.OBJ.name += ("CUT_PLAYER_" + charaData.PlayerData.eCHARAID.ToString());
        // Init must come before AwakeCut, since AwakeCut runs on the component that Init has just
        // set up.
        objList.OBJ.GetComponent<CAM.CutSceneActionManager>().Init(this, charaData);

        objList.OBJ.GetComponent<CAM.CutSceneActionManager>().AwakeCut();

        objList.OBJ.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
        // The tag is the character ID text. Unity only accepts tags defined in the project's tag
        // list, so each such ID must exist there.
        objList.OBJ.tag = charaData.PlayerData.eCHARAID.ToString();
        objList.OBJ.GetComponent<Transform>().SetParent(_maskWindow.transform, false);
        // Unlike CreateObject, no ORDER_OFFSET is added to the sorting order.
        objList.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER;

        if (b.INSTANTIATE_FADE_DURATION != 0.0f)
        {
            objList.OBJ.GetComponent<SpriteRenderer>().color = b.INSTANTIATE_FADE_START_COLOR;
            objList.OBJ.GetComponent<SpriteRenderer>().DOColor(b.INSTANTIATE_FADE_END_COLOR, b.INSTANTIATE_FADE_DURATION);
        }

        objList.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.eCHARATYPE = ECHARATYPE.PLAYER;
        // The UI Image is turned off, so the character is drawn only by its SpriteRenderer.
        objList.OBJ.GetComponent<Image>().enabled = false;



        SetAnimation(objList.OBJ, charaData);



        // The position is stored both on the transform and in charaData.Pos. The default shadow
        // branch reads charaData.Pos.y into cY, so this must run before the shadow is built.
        if (b.DIRECTPOSFLG)
        {
            objList.OBJ.transform.localPosition = b.DIRECTPOS;
            objList.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos = b.DIRECTPOS;
        }
        else
        {
            objList.OBJ.transform.localPosition = PositionManager.GetPOS(b.POS);
            objList.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos = PositionManager.GetPOS(b.POS);
        }
        // The trigger is set unconditionally and remembered as PrevTrigger on the action manager.
        objList.OBJ.GetComponent<Animator>().SetTrigger(b.TRIGGER);
        objList.OBJ.GetComponent<CAM.CutSceneActionManager>().PrevTrigger = b.TRIGGER;
        if(b.SHADOW_SPRITE != null)
        {
            _c_S = new GameObject();
            _c_S.AddComponent<SpriteRenderer>();
            _c_S.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
            _c_S.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
            _c_S.GetComponent<Transform>().localScale = b.SHADOW_SIZE;
            _c_S.transform.SetParent(objList.OBJ.transform,false);
            _c_S.GetComponent<SpriteRenderer>().sortingOrder = objList.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
            _c_S.transform.localPosition = b.SHADOW_POS;
            objList.SHADOW = _c_S;
            
        }
        else
        {
            // The default shadow is parented to _maskWindow, not to the character, and follows it
            // through BChara. It uses a fixed 100 by 25 size instead of SHADOW_SIZE, and draws one
            // order below SORTINGORDER.
            var c_s = Instantiate(ShadowPrefab);
            c_s.transform.SetParent(_maskWindow.transform, false);
            c_s.GetComponent<CutSceneShadowManager>().BChara = objList.OBJ;
            objList.OBJ.GetComponent<CAM.CutSceneActionManager>().cY = objList.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos.y;
            C_SHADOWs.Add(c_s);
            c_s.GetComponent<CutSceneShadowManager>().Init(false,false, 100f, 25f);
            objList.OBJ.GetComponent<CAM.CutSceneActionManager>().ActionFlg = true;
            objList.OBJ.GetComponent<CAM.CutSceneActionManager>().ShadowObject = c_s;
            c_s.GetComponent<CutSceneShadowManager>().ShadowPosOffset = b.SHADOW_POS_OFFSET;
            objList.SHADOW = c_s;

            c_s.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER - 1;
        }

        // The display name is looked up in the string table by the character's ID.
        objList.NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, chara.ID.ToString());

        OBJLISTs.Add(objList);


        if (b.INSTANTIATE_FLIP)
        {
            objList.OBJ.transform.localRotation = _quaternion_X_reversal;
        }

        // DeathFlg is set only for the exact trigger DEATH; any other trigger clears it.
        if (b.TRIGGER == "DEATH")
        {
            objList.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.DeathFlg = true;
        }
        else
        {
            objList.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.DeathFlg = false;
        }
        
    }
    #endregion

    #region ダンジョン専用

    /// <summary>
    /// Adds the character spawned by an earlier behavior with the same BSEQ to the dungeon party.
    /// It expects that ObjList to exist, and turns its stored ID back into a character ID. A full
    /// player record is built from the master data, boosted, given the current amulet's pre-effect,
    /// and appended to the save data. All characters are then re-initialized and the dungeon status
    /// canvas is set up for the new character's SEQ.
    /// </summary>
    private void PlayerAddDungeon(CUT.Behavior b)
    {
        var charaData = new CHAR.CharaData();
        var objList = OBJLISTs.Find(ol => ol.BSEQ == b.BSEQ);
        // Works because InstantiatePlayer stores the character ID as the ObjList ID.
        var eCHARAID = (CHAR.ECHARAID)objList.ID;
        var chara = _charaMaster.Charas.Find(ch => ch.ID == eCHARAID);

        // A new MemoryLacryma is assigned before PlayerDataInit and MakeAbilityMatrix run. Status
        // is initialized at EPOS.DF_CENTER and boosted before the amulet pre-effect is applied.
        charaData.PlayerData.currentLacryma = new MemoryLacryma();
        charaData.PlayerData.PlayerDataInit(chara);
        charaData.PlayerData.MakeAbilityMatrix(chara);
        charaData.InitPlayerStatus(charaData.PlayerData, EPOS.DF_CENTER);
        BoostCharaStatus(ref charaData);

        SingletonMonoBehaviour<AMULET.AmuletEffectManager>.Ins.AmuletEffectPre(_saveData.currentAmulet, ref charaData, true);

        // CharaInit runs over the whole list after the append. InitBcUICharaStatusCanvas is only
        // called after it, using the new character's SEQ.
        _saveData.charaDatas.Add(charaData);
        SingletonMonoBehaviour<UtilityManager>.Ins.CharaInit(_saveData.charaDatas);
        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.InitBcUICharaStatusCanvas(charaData.SEQ);
    }

    #endregion

    #endregion
}
