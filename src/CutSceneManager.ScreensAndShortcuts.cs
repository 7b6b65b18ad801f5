/*
 * Part of the cut-scene controller that holds battle and cut-scene state flags and counters, and
 * handles the screens and console shortcuts reached from a cut scene. Battle end, magic selection,
 * rest and tutorial screens each hand control back by clearing BehaviorWait and calling
 * NextBehavior, which resumes the behavior sequence. Rest and tutorial screens are opened with a
 * UnityEvent whose listeners close the sub screen and resume when the child screen finishes.
 * CutSceneShortCut binds console buttons for bonfire and shop behaviors, CutScreenControl toggles
 * input on the cut UI, and GetLabiCutID picks a talk cut scene by weighted roll.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using TMPro;
using UnityEngine.Events;
using DG.Tweening;
using CALBETEC.UI;
using AUDIO;
using COMDATA;
using CUT;
using CHAR;






public partial class CutSceneManager : MonoBehaviour
{
    private bool _scrollFlg
    {
        get;
        set;
    } = false;

    /// <summary>
    /// Public and settable, with a default of 200 until something assigns it.
    /// </summary>
    public float _scrollSpeed
    {
        get;
        set;
    } = 200.0f;

    private Vector3 _tmpCameraPosition
    {
        get;
        set;
    }

    private float _tmpOrthographicSize
    {
        get;
        set;
    }

    private int _allCharCount
    {
        get;
        set;
    } = 0;

    public int WaveCount
    {
        get;
        set;
    } = 0;

    public int WaveAll
    {
        get;
        set;
    } = 0;

    private int _trunCount
    {
        get;
        set;
    } = 0;

    public int TurnEndCharCount
    {
        get;
        set;
    } = 0;

    private int _cosCount
    {
        get;
        set;
    } = 0;

    public int CurrentTargetSEQ
    {
        get;
        set;
    } = 0;

    public int CTPartySEQ
    {
        get;
        set;
    } = 0;

    public int CTEnemySEQ
    {
        get;
        set;
    } = 0;

    public bool StartActionFlg
    {
        get;
        set;
    } = false;

    public bool ShakeFLG
    {
        get;
        set;
    } = false;

    public bool RestartFLG
    {
        get;
        set;
    } = false;

    public bool WINFLG
    {
        get;
        set;
    } = false;

    private bool _loseFlg
    {
        get;
        set;
    } = false;

    
    public GameObject CurrentTargetEffect
    {
        get;
        set;
    } = null;

    /// <summary>
    /// The flags with private setters can only be changed by code inside this class.
    /// </summary>
    public bool CutSceneFLG
    {
        get;
        private set;
    } = false;

    public bool MobileShootingFLG
    {
        get;
        private set;
    } = false;

    public int BehaviorIndex
    {
        get;
        private set;
    } = 0;

    public int BehaviorIndexBK
    {
        get;
        private set;
    } = 0;

    public GameObject DCHARA
    {
        get;
        private set;
    }

    public bool CUTSUB_FLG
    {
        get;
        private set;
    } = false;

    public bool SGATE_FLG
    {
        get;
        set;
    } = false;

    public int totalstep
    {
        get;
        set;
    } = 0;

    public bool DUNGEONTALK
    {
        get;
        private set;
    }

    public bool CUTNOW
    {
        get;
        private set;
    }

    /// <summary>
    /// When true, BattleEnd keeps the cut scene running and moves to the next behavior; when false,
    /// it tears the cut UI down and leaves through the guild or dungeon finish.
    /// </summary>
    public bool BattleResuleFLG
    {
        get;
        set;
    } = false;
    /// <summary>
    /// Ends a battle. Both paths hide the BDUI, re-initialise the battle camera and clear
    /// BehaviorWait first, and only then branch on BattleResuleFLG.
    /// </summary>
    public void BattleEnd()
    {

        HiddenBDUI();


        _battleCamera.CameraInit();


        BehaviorWait = false;
        //勝利時レジュレインのときはリザルトを続行
        if (BattleResuleFLG) {
            // Clearing the shortcut type makes a later CutSceneShortCut call do nothing beyond
            // clearing the shortcuts.
            ESHORT_CUT_eBHAVIORTYPE = EBHAVIORTYPE.NONE;
            // An empty list means CutScreenControl only re-enables this object's and the cut
            // group's CanvasGroups and touches no BDUI object.
            var nonscreenlist = new List<EUIOBJ>();
            _cutUiObjectGroup.SetActive(true);
            CutScreenControl(true,nonscreenlist);

            NextBehavior();

            //シネマティックをリセットする
            if (CUTDATA.CINEMATIC) {
                // Cinematic mode is set again from CUTDATA so that the battle leaves no other
                // setting behind.
                SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(true);
            }
            else {
                SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);
            }
            return;
        }

        // On the leaving path the point lights are turned back on and the camera is reset by force
        // before the cut UI group is destroyed.
        LightEnable(true);
        HIDEN_BDUIP();//すべてのBDUIPICKUPを非表示にする

        _battleCamera.CameraInit();

        _battleCamera.CameraResetforce();

        // Unity's Destroy takes effect at the end of the frame, so the group object still exists
        // for the rest of this call.
        Destroy( _cutUiObjectGroup);

        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false);
        SingletonMonoBehaviour<GameManager>.Ins.CloseCutScreen();
        // SkipBattleLoseResult picks where control goes: straight to the guild screen, or
        // FinishDungeon(false).
        if (_cutSceneManager_In.SkipBattleLoseResult)
        {
            //ギルドへ
            SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.OpenGuildScreen();
        }
        else {
            SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.FinishDungeon(false);
        }

    }

    /// <summary>
    /// Called when magic selection closes; it resets the camera and resumes the behavior sequence.
    /// </summary>
    public void SelectMagicEnd()
    {
        _battleCamera.CameraInit();

        BehaviorWait = false;

        NextBehavior();

    }


    /// <summary>
    /// Opens the rest screen in edit mode over the cut scene, with this save's character data.
    /// </summary>
    private void OpenRestScreen()
    {

        // The listeners run in the order they were added, so the behavior sequence resumes before
        // the sub screen is closed.
        UnityEvent backEvent = new UnityEvent();
        backEvent.AddListener(() => { RestScreenEnd(); });
        backEvent.AddListener(() => { SubScreenInitialize(false); });

        // SubScreenInitialize(true) here is paired with the SubScreenInitialize(false) listener
        // that runs when the rest screen ends.
        SubScreenInitialize(true);
        RestManager.RestViewData sendata = new RestManager.RestViewData();
        sendata.CharaDatas = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().charaDatas;
        sendata.EndEvent = backEvent;
        sendata.ViewMode = RestManager.EVIEW_MODE.EDITMODE;
        sendata.PARENTSCREEN = ESCREEN.CUT;
        SingletonMonoBehaviour<GameManager>.Ins.OpenRestScreen(sendata);
    }

    /// <summary>
    /// Same flow as OpenRestScreen but in sale mode. The sale factor is passed on unchanged and
    /// defaults to 1.0.
    /// </summary>
    private void OpenRestSaleScreen(float sale = 1.0f)
    {

        UnityEvent backEvent = new UnityEvent();
        backEvent.AddListener(() => { RestScreenEnd(); });
        backEvent.AddListener(() => { SubScreenInitialize(false); });

        SubScreenInitialize(true);
        RestManager.RestViewData sendata = new RestManager.RestViewData();
        sendata.CharaDatas = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().charaDatas;
        sendata.EndEvent = backEvent;
        sendata.ViewMode = RestManager.EVIEW_MODE.SALEMODE;
        sendata.sale = sale;
        sendata.PARENTSCREEN = ESCREEN.CUT;
        SingletonMonoBehaviour<GameManager>.Ins.OpenRestScreen(sendata);
    }

    /// <summary>
    /// End handler for both rest screens. It clears the console shortcuts set for the cut scene
    /// before resuming, so the next behavior starts with no stale bindings.
    /// </summary>
    public void RestScreenEnd()
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        _battleCamera.CameraInit();
        BehaviorWait = false;
        HiddenBDUI();

        NextBehavior();

    }

    /// <summary>
    /// Opens the tutorial book from a behavior. The shortcut offset is 0 when NOT_SELECT is false
    /// and 1 when it is true, and it is passed to DungeonShourtCutControl when the book closes.
    /// </summary>
    private void OpenTutorialBook(Behavior behavior)
    {
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonScreenControl(false, EUIOBJ.TUTORIAL);
        int offset = 0; // コンソールは戻るしかない
        if (behavior.NOT_SELECT)
        {
            offset = 1;
        }

        // The end listeners run in order: close the sub screen, resume through TutorialBookEnd,
        // then rebind the event button so that a touch advances to the next behavior.
        UnityEvent backEvent = new UnityEvent();
        backEvent.AddListener(() => { SubScreenInitialize(false); });
        backEvent.AddListener(() => { TutorialBookEnd(offset); });
        backEvent.AddListener(() => {
           ButtonExt.RemoveAllAndAddListener(GetButton(_buttonEvent), new UnityAction(()=>TouchNextBehavior()));

        });
        SubScreenInitialize(true);
        TUT.TutorialManager_in tutorialManager_In = new TUT.TutorialManager_in();
        tutorialManager_In.STARTID = behavior.START_TUTORIALID;
        tutorialManager_In.NOT_SELECT = behavior.NOT_SELECT;
        tutorialManager_In.EndEvent = backEvent;
        // For a NOT_SELECT tutorial the forced sub-screen control is switched on. It is switched
        // back off on close only when no battle screen exists.
        if (behavior.NOT_SELECT)
        {
            SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Sub(true);

            if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle() == null)
            {
                // This listener is added after backEvent was stored in EndEvent. Because it is the
                // same UnityEvent object it still fires, and it fires last.
                backEvent.AddListener(() => { SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Sub(false); });
            }
        }
        SingletonMonoBehaviour<GameManager>.Ins.OpenTutorialScreen(tutorialManager_In);
    }


    /// <summary>
    /// Applies the shortcut offset from OpenTutorialBook, then clears BehaviorWait and resumes the
    /// behavior sequence.
    /// </summary>
    public void TutorialBookEnd(int offset = 0)
    {

        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(offset);

        BehaviorWait = false;

        NextBehavior();
    }

    /// <summary>
    /// Goes through every Light2D that FindObjectsOfType returns and sets enabled only on
    /// Point-type lights that are active in the hierarchy. Other light types are left as they are,
    /// and the name of each active light is logged.
    /// </summary>
    private void LightEnable(bool flg)
    {
        foreach (UnityEngine.Object obj in FindObjectsOfType(typeof(Light2D)))
        {

            Light2D temp = (Light2D)obj;
            if (temp.gameObject.activeInHierarchy)
            {
                if (temp.gameObject.GetComponent<UnityEngine.Rendering.Universal.Light2D>().lightType == UnityEngine.Rendering.Universal.Light2D.LightType.Point)
                {
                    temp.gameObject.GetComponent<UnityEngine.Rendering.Universal.Light2D>().enabled = flg;
                }

                Debug.Log(temp.gameObject.name);
            }
        }
    }

    /// <summary>
    /// Coroutine form of closing. It hides the name board, pointer, shortcuts and cut UI group at
    /// once, waits the given seconds, and then starts Terminate(false).
    /// </summary>
    IEnumerator TouchClose(float wait)
    {
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        _cutUiObjectGroup.SetActive(false);
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.CANCEL);

        //ギルド戻るときにBGMボリュームダウンに戻す
        SingletonMonoBehaviour<AudioManager>.Ins.InitBGMVolume(2.5f);

        yield return new WaitForSeconds(wait);
        StartCoroutine(Terminate(false));
    }

    /// <summary>
    /// Immediate close used by the bonfire and shop back shortcuts. It also removes the description
    /// board, but leaves the cut UI group and shortcuts as they are before starting
    /// Terminate(false).
    /// </summary>
    private void TouchClose()
    {
        SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();
        SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.CANCEL);
        //ギルド戻るときにBGMボリュームダウンに戻す
        SingletonMonoBehaviour<AudioManager>.Ins.InitBGMVolume(2.5f);
        StartCoroutine(Terminate(false));
    }

    /// <summary>
    /// Rebuilds the console shortcuts for the current ESHORT_CUT_eBHAVIORTYPE. Any other type,
    /// including NONE, only clears the shortcuts.
    /// </summary>
    public void CutSceneShortCut()
    {
        Debug.Log(" ==> Call CutSceneShortCut()");

        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        switch (ESHORT_CUT_eBHAVIORTYPE)
        {
            case EBHAVIORTYPE.QABUTTON:

                // For a QA button behavior only input on the cut UI group is restored; no
                // shortcuts are bound.
                GetCanvasGroup(_cutUiObjectGroup).interactable = true;
                GetCanvasGroup(_cutUiObjectGroup).blocksRaycasts = true;
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
                break;
            case EBHAVIORTYPE.BONFIRE:


                // Input is re-enabled on the shop and access UI objects before the bonfire's
                // decision and back buttons are bound.
                CutScreenControl(true, ShopAccseceUIOBJs);


                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
                // The decision button sends to TouchBonfire, which works out the action from the
                // name of the currently selected object.
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonOK,
                                                                         ESHORTCUTLAYOUT.BOTTOM_R,
                                                                         SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DECISION.ToString()),
                                                                         false,
                                                                           false,
                                                                           "",
                                                                           false,
                                                                           false,
                                                                           false,
                                                                           1f,
                                                                         () => { TouchBonfire(); });
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonClose,
                                                                         ESHORTCUTLAYOUT.BOTTOM_R,
                                                                         SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
                                                                         false,
                                                                           false,
                                                                           "",
                                                                           false,
                                                                           false,
                                                                           false,
                                                                           1f,
                                                                         () => { TouchClose(); });
                break;
            case EBHAVIORTYPE.SHOP:
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonShopClose,
                                                                        ESHORTCUTLAYOUT.BOTTOM_R,
                                                                         SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK.ToString()),
                                                                            false,
                                                                            false,
                                                                            "",
                                                                            false,
                                                                            false,
                                                                            false,
                                                                            1f,
                                                                        () => { TouchClose(); });
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonShopBuy,
                                                                         ESHORTCUTLAYOUT.BOTTOM_R,
                                                                         SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SHOPBUY.ToString()),
                                                                         false,
                                                                           false,
                                                                           "",
                                                                           false,
                                                                           false,
                                                                           false,
                                                                           1f,
                                                                         () => { onTouchBuy(); });

                // The navigate object is cached in _bDUINavigate, and its open button gets a
                // detail shortcut only when at least one amulet is held.
                _bDUINavigate = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.NAVI);

                if (_saveData.currentAmulet.Count > 0)
                {
                    SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_bDUINavigate.GetComponent<NAVI.BDUINavigateManager>().GetOpenNaviButtonObject(),
                                                                             ESHORTCUTLAYOUT.BOTTOM_L,
                                                                             SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_DETAIL.ToString()),
                                                                             false,
                                                                               false,
                                                                               "",
                                                                               false,
                                                                               false,
                                                                               false,
                                                                               1f,
                                                                             () => { OpenBDUINavigate(-1); });
                }

                // After the bindings, input is restored and the pickup list is cleared. The BDUI
                // objects named by the first DISPLAY_BDUI behavior in CUTDATA are then shown
                // again; with no such behavior nothing is shown.
                CutScreenControl(true, ShopAccseceUIOBJs);
                _bDUIPickUps.Clear();
                var h = CUTDATA.BEHAVIORs.Find(bh => bh.TYPE == EBHAVIORTYPE.DISPLAY_BDUI);
                if (h != null)
                {
                    HiddenBDUI();
                    h.EUIOBJs.ForEach(eo => DisplayBDUi(eo));

                }


                break;
        }
    }


    /// <summary>
    /// Dispatches on the name of the selected GameObject. Only "REST", "SINGULA", "DEL" and "TALK"
    /// do anything; any other name falls through with no action.
    /// </summary>
    private void TouchBonfire()
    {
        switch (EventSystem.current.currentSelectedGameObject.name)
        {
            case "REST":

                TouchRest(ESCREENCUT.BONFIRE);


                break;
            case "SINGULA":

                OpenMagicSelectScreenBonfier(MAGICSELECT.ESELECTMAGICMODE.SINGULA);

                break;
            case "DEL":

                OpenMagicSelectScreenBonfier(MAGICSELECT.ESELECTMAGICMODE.DEL);

                break;
            case "TALK":

                OpenSubCutScreenCostCheck();


                break;

        }

    }



    // 操作制限

    private void CutScreenControl(bool Flg, List<EUIOBJ> eUIOBJs)
    {

        // This object's and the cut group's CanvasGroups are always switched to Flg, whatever the
        // list holds.
        this.gameObject.GetComponent<CanvasGroup>().interactable = Flg;
        this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
        _cutUiObjectGroup.GetComponent<CanvasGroup>().interactable = Flg;
        _cutUiObjectGroup.GetComponent<CanvasGroup>().blocksRaycasts = Flg;


        GameObject bdui = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();

        // The listed BDUI objects change only when the BDUI screen exists and is active itself.
        // When it is inactive they keep their previous interactable and raycast state, and objects
        // that GetUIObject cannot find are skipped.
        if (bdui != null)
        {
            foreach (EUIOBJ e in eUIOBJs)
            {
                GameObject g = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(e);
                if (g != null)
                {
                    if (bdui.activeSelf)
                    {
                        g.GetComponent<CanvasGroup>().interactable = Flg;
                        g.GetComponent<CanvasGroup>().blocksRaycasts = Flg;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Picks a talk cut scene for the current quest by weighted roll, or NONE if the quest is
    /// missing or nothing is picked. A talk is eligible only when every ECUTID in its CONDITIONs is
    /// among the cleared cut IDs in the archive record; a talk with no conditions is always
    /// eligible.
    /// </summary>
    ECUTID GetLabiCutID()
    {
        ECUTID cutid = ECUTID.NONE;

        List<QUEST.QuestTalk> list = new List<QUEST.QuestTalk>();
        int totalprob = 0;

        QUEST.Quest quest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(qm => qm.ID == _saveData.currentDungeon.qUESTID);
        if (quest == null)
        {
            Debug.Log("Error : QuestID取得失敗　カットシーンマスターの設定ミスかセーブデータを正しく設定できていない");
            return cutid;
        }
        // The list is new, but the QuestTalk entries are the quest's own objects, so the band
        // bounds written below are stored on those entries.
        var talk = new List<QUEST.QuestTalk>(quest.QUEST_LABI_TALK);

        foreach (QUEST.QuestTalk q in talk)
        {


            // 挿入対象か確認
            bool inserthanteifrag = true;
            foreach (ECUTID condition in q.CONDITIONs)
            {


                if (_saveData.archiverecord.eCLREARCUTIDs.Count(ec => ec == condition) == 0)
                {
                    inserthanteifrag = false;
                }
            }


            //挿入可能なカットシーンのみ確率計算
            if (inserthanteifrag)
            {

                // Each eligible talk gets the band [min, max) on a running total. With PROB 30, 50
                // and 20 the bands are [0,30), [30,80) and [80,100), totalprob is 100, and a roll
                // of 45 picks the second talk. A PROB of 0 gives an empty band that no roll can
                // match.
                q.room_prob_min = totalprob;
                totalprob += q.PROB;
                q.room_prob_max = totalprob;



                Debug.Log("GetLabiCutID ECUTID " + q.eCUTID.ToString() + " CUTID PROB min: " + q.room_prob_min.ToString() + " CUTID PROB max " + q.room_prob_max.ToString());

                list.Add(q);
            }
        }

        int roomprob = FTDRandom.Range(0, totalprob);

        // Find returns null when no band contains the roll, for instance when no talk passes its
        // conditions and totalprob stays 0, and the id then stays NONE.
        var picked = list.Find(ql => ql.room_prob_min <= roomprob && ql.room_prob_max > roomprob);
        if (picked != null)
        {
            cutid = picked.eCUTID;
        }

        Debug.Log("GetLabiCutID roomprob " + roomprob.ToString() + "  TotalProb " + totalprob.ToString() + " ECUTID" + cutid.ToString());

        return cutid;
    }



    /// <summary>
    /// Maps a requested character ID for the current quest. The input comes back unchanged when
    /// there is no save data, in a guild cut, with no dungeon screen, or when the quest is not
    /// found.
    /// </summary>
    public ECHARAID GetCharaID(ECHARAID eCHARAID)
    {
        ECHARAID returnECHARAID = eCHARAID;
        if (_saveData == null)
        {

            return returnECHARAID;
        }

        if (_cutSceneManager_In.GUILDCUT_FLG)
        {
            return returnECHARAID;
        }

        if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon() == null)
        {
            return returnECHARAID;
        }

        var questid = SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon().GetComponent<DUNGEON.DungeonManager>().GetQUESTID();


        QUEST.Quest quest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(qu => qu.ID == questid);

        if (quest == null)
        {
            return returnECHARAID;
        }
        switch (quest.eQUESTTYPE)
        {
            // Only SOLO quests substitute an ID, and only for the one pairing of main character
            // and requested ID checked here. SUB and TALK quests, like any other type, return the
            // input.
            case QUEST.EQUESTTYPE.SOLO:
                //ウェンディは戦闘シーンいい感じの調整されてない
                if (_saveData.GetMainCharaData().PlayerData.eCHARAID == ECHARAID.CH_Wendy &&
                     eCHARAID == ECHARAID.CH_Happy)
                {
                    returnECHARAID = ECHARAID.CH_Charles;
                }
                break;
            case QUEST.EQUESTTYPE.SUB:
            case QUEST.EQUESTTYPE.TALK:


                break;
        }
        return returnECHARAID;
    }

    /// <summary>
    /// Read-only views of the skip flag, the action SE mute flag and the resume flag from the input
    /// data.
    /// </summary>
    public bool IsSkip()
    {
        return _skipFLG;
    }
    public bool IsMute()
    {
        return _eventActionSE_MuteFLG;
    }

    public bool Is_CutResume()
    {

        return _cutSceneManager_In.ResumeFlg;
    }
}
