/*
 * Runs a scripted cut scene by building a private list of behaviors from a master table and
 * stepping through them. Initialized gathers references from the GameManager and BDUI singletons,
 * picks the master table by type, resets camera and UI, and then calls AwakeCutScene.
 * AwakeCutScene copies the chosen cut, splices in saved choice branches when resuming, activates
 * scene objects and starts playback. NextBehavior plays behaviors from BehaviorIndex until one
 * sets BehaviorWait, and the touch handlers, WaitBehavior and TouchSkip clear that flag and call
 * it again. Sub cut scenes keep their own list and index and dispatch all their behaviors at once.
 */
using UnityEngine.UI;
using DamageNumbersPro;
using System;
using System.Collections;
using System.Collections.Generic;
using AUDIO;
using CHAR;
using CUTFX;
using CUTOBJ;
using CUT;
using ENEMY;
using MAGIC;
using SYS;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using ITEM;
using AMULET;
using CALBETEC.UI;
using COMDATA;
using CINEMA;
using DUN;
using LA;
using System.Security.Cryptography;
using TMPro;
using UnityEngine.SceneManagement;

using CALBETEC;


public partial class CutSceneManager : MonoBehaviour
{
    [SerializeField]
    GameObject _buttonNextCut;

    [SerializeField]
    GameObject _buttonEvent;

    /// <summary>
    /// Hold-style indicator on the next-cut button; AwakeCutScene gives it TouchSkip as its
    /// callback when the cut allows skipping.
    /// </summary>
    [SerializeField]
    ButtonIndicatorHoldController _buttonNextCut_C;

    [SerializeField]
    ButtonIndicatorController _buttonEvent_C;

    [SerializeField]
    ButtonIndicatorController _skipButton_C;


    //var
    [SerializeField]
    GameObject CUTIN;

    [SerializeField]
    GameObject AREALIGHT;

    [SerializeField]
    GameObject CUTFADE;


    [SerializeField]
    GameObject _fukidashiPrefab;

    /// <summary>
    /// Reparented under the GameManager's sub canvas each time AwakeCutScene runs.
    /// </summary>
    [SerializeField]
    GameObject _cutUiObjectGroup;

    [SerializeField]
    GameObject _buttonClose;

    [SerializeField]
    GameObject _buttonOK;

    [SerializeField]
    GameObject _buttonGlow;

    [SerializeField]
    GameObject _buttonRest;

    [SerializeField]
    GameObject _bonfireGroup;

    [SerializeField]
    GameObject _buttonBonfireRest;

    [SerializeField]
    GameObject _buttonBonfireEnhance;

    [SerializeField]
    GameObject _buttonBonfireRemove;

    [SerializeField]
    GameObject _buttonBonfireTalk;

    [SerializeField]
    GameObject _buttonBonfireRestText;

    [SerializeField]
    GameObject _buttonBonfireEnhanceText;

    [SerializeField]
    GameObject _buttonBonfireRemoveText;

    [SerializeField]
    GameObject _buttonBonfireTalkText;

    [SerializeField]
    GameObject _textBonfireSelectCountTitle;

    [SerializeField]
    GameObject _textBonfireSelectLantanText;

    [SerializeField]
    GameObject _textBonfireSelectCount;

    [SerializeField]
    Image _bonfireProgressImage;

    [SerializeField]
    private ButtonIndicatorHoldController _buttonBonfirebuttonLantern;

    [SerializeField]
    GameObject _textRestCost;

    [SerializeField]
    GameObject _maskWindow;

    [SerializeField]
    GameObject _qaButtonPrefab;

    [SerializeField]
    GameObject _qaButtonTimingPrefab;

    [SerializeField]
    GameObject _buttonLayoutTop;

    [SerializeField]
    GameObject _buttonLayoutBottom;

    [SerializeField]
    GameObject _buttonLayoutRight;

    [SerializeField]
    GameObject _buttonLayoutLeft;

    [SerializeField]
    GameObject _buttonLayoutCenter;

    [SerializeField]
    GameObject _spriteMask;

    [SerializeField]
    GameObject _cutTitle;

    [SerializeField]
    GameObject _textTitle;

    [SerializeField]
    GameObject _buttonShopBuy;

    [SerializeField]
    GameObject _buttonShopClose;

    [SerializeField]
    Material _spriteUnli;

    [SerializeField]
    GameObject _scrollBackPanel;

    [SerializeField]
    GameObject _scrollObject;

    [SerializeField]
    GameObject _resetCameraObject;

    [SerializeField]
    GameObject _panCameraTargetR;

    [SerializeField]
    GameObject _panCameraTargetL;

    /// <summary>
    /// Together with the start marker, speed and flag used in Update, these fields drive the
    /// frame-by-frame lerp of _scrollObject toward _scrollendMarker.
    /// </summary>
    private Vector3 _scrollDirectionAndSpeed;
    private Vector3 _scrollendMarker;

    private float _scrollStartTime;
    /// <summary>
    /// Total start-to-end distance; Update divides distance covered by it to get the lerp fraction,
    /// so it must be non-zero while scrolling runs.
    /// </summary>
    private float _scrollJourneyLength;

    private GameObject _shortCutBDUINavigate;

    /// <summary>
    /// Chooses between the horizontal and vertical parallax calls in Update.
    /// </summary>
    private ESCROLLDIRECTION _eSCROLLDIRECTION;

    private CUT.EENVIROMENTFX ENVIROMENTFX_STATE;

    /// <summary>
    /// Advanced by one on each NextTalk call.
    /// </summary>
    private int TALKINDEX;

    private GameObject _bDUiItem;

    private GameObject _screenBDUI;
    //システムメッセージ
    private BDUIManager _bDUIManager;
    public GameObject FadePrefab;
    private GameObject _bDUIMessageBattleInfoCanvas;
    private GameObject _bDUIMessageLeftCanvas;
    private GameObject _bUienemyStausDetail;
    private GameObject _bUIActionOrderList;
    private BattleCameraManager _battleCamera;

    /// <summary>
    /// Reset to zero on every Initialized call.
    /// </summary>
    private int _battleCutCount;

    [SerializeField]
    private GameObject BcharPrefab;

    //var
    private SaveData _saveData;

    private GameManager _gameManager;

    private CHAR.CharaMaster _charaMaster;

    private ENEMY.EnemyMaster _enemyMaster;

    /// <summary>
    /// Table that cut IDs are looked up in, chosen in Initialized from the cUT_MASTER_TYPE of the
    /// input.
    /// </summary>
    private CUT.CutSceneMaster _cutSceneMaster;

    private CUTOBJ.CutObjMaster _cutObjMaster;

    private CUTFX.CutFxMaster _cutFxMaster;

    private MAGIC.MagicMaster _magicMaster;

    private ITEM.ItemMaster _itemMaster;

    private AMULET.AmuletMaster _amuletMaster;

    private LA.LacrimaMaster _lacrimaMaster;

    private SystemVariableMaster _systemVariableMaster;

    private BattleManagerVariable _battleManagerVariable;

    private ScreenCutVariable _screenCutVariable;

    private List<CharaData> _playerDatas;

    private GameObject _SpecialFadefx;

    private GameObject _NomalFadeUp;

    private GameObject _NomalFadeDown;

    [SerializeField]
    private GameObject DTARGETFXprefab;

    private GameObject DTARGETFX;

    private GameObject Fukidashi;

    public GameObject ShadowPrefab;

    private GameObject _messageWindow;

    private GameObject _bDUISystemMessage;

    private BDUISystemMessage _systemMessage;

    [SerializeField]
    private GameObject _messageBattleinfoPrefab;

    private GameObject _messageBattleinfo;

    [SerializeField]
    private GameObject _messageBattleActionPrefab;


    [SerializeField]
    private GameObject _messageAssistActionPrefab;

    public DamageNumber numberPrefab;
    public DamageNumber TextPrefab;

    [SerializeField]
    private GameObject _messageBattleActionEnemyPrefab;

    private GameObject _messageBattleActionEnemy;

    //var
    private CutScene CUTDATA;

    private GameObject _buttonOption;

    private bool MINIMALFLG;

    /// <summary>
    /// Behavior list for a sub cut scene, built by AwakeCutSubEvent and played by StartCutSub.
    /// </summary>
    public CutScene CUTDATASUB;

    /// <summary>
    /// Position in CUTDATASUB's behavior list; reset to zero by AwakeCutSubEvent and advanced once
    /// per played sub behavior.
    /// </summary>
    private int SubBehaviorIndex;

    private int SUDDENGATE_LV;

    private EBGM DUNGEONBGMBK;

    private float ADJUSTPOSY;

    private Vector3 BKCUTDCHARA_POS;

    private Quaternion BKCUTDCHARA_ROTATE;

    private string ReadyMotion;

    private GameObject _activeFukidashi;

    private ShopData _shopData;

    /// <summary>
    /// Input passed to Initialized; its resume flag decides whether behaviors go through
    /// ResumePlayCut or PlayCut.
    /// </summary>
    private CutSceneManager_in _cutSceneManager_In;
    [SerializeField]
    private GameObject _CreditUIPrefab;

    [SerializeField]
    private GameObject _EndCreditUIPrefab;

    private GameObject _CreditUI;

    [SerializeField]
    private GameObject _ComicFramePrefab;

    private GameObject _ComicFrame;

    [SerializeField]
    private GameObject _StoryUIPrefab;

    private GameObject _StoryUI;

    /// <summary>
    /// When set, NextBehavior ignores BehaviorWait and runs to the end of the list; set by
    /// TouchSkip and cleared at the start of AwakeCutScene.
    /// </summary>
    private bool _skipFLG;

    private bool _eventActionSE_MuteFLG;

    private bool _storyUI;

    private GameObject _holdshortcht;
    [SerializeField]
    private List<EUIOBJ> ShopAccseceUIOBJs;

    [SerializeField]
    private GameObject _halfBlackPanel;

    /// <summary>
    /// TouchSkip raises this panel's sorting order to 80 while skipping.
    /// </summary>
    [SerializeField]
    private GameObject _blackPanel;

    /// <summary>
    /// Shown with a loading text while NextBehavior replays behaviors in resume mode.
    /// </summary>
    [SerializeField]
    private GameObject _loadPanel;

    [SerializeField]
    private GameObject _loadText;

    [SerializeField]
    private GameObject _cutInTextPrefab;

    [SerializeField]
    private GameObject _textQATitle;

    [SerializeField]
    private GameObject _qaFadePanel;

    /// <summary>
    /// Replaced with a new empty instance each time AwakeCutScene starts a cut.
    /// </summary>
    private CutScrreenSave _cutScrreenSave;

    private bool _abyssTalkSkipFlg;

    [SerializeField]
    private GameObject _buttonCutSceneShop;

    [SerializeField]
    private GameObject _ShopButtonPos1;

    [SerializeField]
    private GameObject _ShopButtonPos2;

    [SerializeField]
    private GameObject _ShopButtonPos3;

    [SerializeField]
    private GameObject _ShopButtonPos4;

    [SerializeField]
    private GameObject _ShopButtonPos5;

    [SerializeField]
    private GameObject _ShopButtonPos6;

    [SerializeField]
    private GameObject _shopTextPrefab;

    private GameObject _shopText;

    #region private method.


    private SaleData _selectSale;

    /// <summary>
    /// Removes any EventTrigger already on the object before adding a new one, so earlier click
    /// listeners set through this method are not kept alongside the new action.
    /// </summary>
    private void AddEventListenerOnButton(GameObject game, Action<PointerEventData> action)
    {
        if (game.GetComponent<EventTrigger>() != null)
        {
            Object.Destroy(game.GetComponent<EventTrigger>());
        }

        game.AddComponent<EventTrigger>().AddPointerClickListener(action);
    }

    #endregion

    private BDUILacrimaManager _bDUILacrimaManager;


    [SerializeField]
    private List<EUIOBJ> _accseceDetailScreenUIOBJs;
    /**
     * @brief
     * Glow画面のCharaButtonをタッチしたときの処理.
     */
    public void OnTouchGlow(CharaData charaData)
    {
        Debug.Log("==> Call OnTouchGlow");
        TouchGlow(charaData);
    }

    /**
     * @brief
     * Nextボタンをタッチしたときの処理.
     */
    public void onTouchNextBehavior()
    {
        Debug.Log("==> Call onTouchNextBehavior");
        TouchNextBehavior();
    }

    /**
     * @brief
     * QAButtonをタッチしたときの処理.
     */
    public void onTouchQAButton(CutButtonData cutButtonData)
    {
        Debug.Log("==> Call onQAButton");
        TouchQAButton(cutButtonData);
    }

    /**
     * @brief
     * タイミングボタンが押された.
     */
    public void onTouchTimingButton(TimingButtonData cutTimingButtonData, GameObject button)
    {
        Debug.Log("==> Call onTimingButton");
        TouchTimingButton(cutTimingButtonData, button);
    }

    /**
     * @brief
     * ショップボタンが押された.
     */
    public void onTouchShop(GameObject obj)
    {
        Debug.Log("==> Call onTouchShop");
        TouchShop(obj);
    }

    /**
     * @brief
     * 購入ボタンが押された.
     */
    public void onTouchBuy()
    {
        Debug.Log("==> Call onTouchShop");
        TouchBuy();
    }
    #region private method.
    private GameObject _bDUINavigate;

    private GameObject _bDUIMenu;


    /// <summary>
    /// Shows the shared dialog with the given message and hooks OK and Cancel, which both just hide
    /// the dialog container.
    /// </summary>
    private void AddEventListenerOnDialog(string dialogMsg)
    {

        SingletonMonoBehaviour<DialogContainerManager>.Ins.Msg(dialogMsg, "", "", false, false);
        SingletonMonoBehaviour<DialogContainerManager>.Ins.GetEventListenerOK().AddPointerClickListener(_ => OnDialogOK());
        SingletonMonoBehaviour<DialogContainerManager>.Ins.GetEventListenerCancel().AddPointerClickListener(_ => OnDialogCancel());
        _gameManager.DialogContainer.SetActive(true);
    }

    public void OnDialogOK()
    {
        _gameManager.DialogContainer.SetActive(false);
        Debug.Log("==> Call OnDialogOK");
        return;
    }

    public void OnDialogCancel()
    {
        Debug.Log("==> Call OnDialogCancel");
        _gameManager.DialogContainer.SetActive(false);
    }

    private GameObject _escapeNaviTarget;
    #endregion

    /**
     * @brief
     * 初期化処理.
     */
    public void Initialized(CutSceneManager_in cutSceneManager_In)
    {
        // Setup order matters: references and the cut master must be set before AwakeCutScene runs
        // at the end, because it may start playing behaviors at once.
        SingletonMonoBehaviour<GameManager>.Ins.SwithcDepth(false);
        Debug.Log("PlayCut CutID" + cutSceneManager_In.eCUTID1.ToString());
        _cutSceneManager_In = cutSceneManager_In;
        _shopData = cutSceneManager_In.ShopData;
        _gameManager = SingletonMonoBehaviour<GameManager>.Ins;
        // Without a battle screen, the camera gets its reset and pan targets and the lights are
        // turned off; during a battle these steps are skipped.
        if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle() == null)
        {
            SingletonMonoBehaviour<BattleCameraManager>.Ins.InitFocasCameraObject(_resetCameraObject, _panCameraTargetR, _panCameraTargetL);
            LightEnable(false);
        }

        _SpecialFadefx = GameObject.Find("FxSpecialFade");
        _NomalFadeUp = GameObject.Find("ImageNomalFadeUp");
        _NomalFadeDown = GameObject.Find("ImageNomalFadeUp");
        //ここからBDUI参照
        _screenBDUI = SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI();
        // BDUI references are filled only when the BDUI screen exists; otherwise these fields stay
        // unset and code using them must check.
        if (_screenBDUI != null)
        {
            _bDUIManager = SingletonMonoBehaviour<BDUIManager>.Ins;

            _bDUiItem = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.ITEM);
            _bDUIMessageLeftCanvas = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.LEFT_MESSAGE);
            _bDUIMessageBattleInfoCanvas = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.RIGHT_MESSAGE);
            _bDUIMenu = SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.MENU);
        }

        _charaMaster = _gameManager.charaMaster;
        _enemyMaster = _gameManager.enemyMaster;
        _cutObjMaster = _gameManager.cutObjMaster;
        _cutFxMaster = _gameManager.cutFxMaster;
        _systemVariableMaster = _gameManager.systemVariableMaster;
        _itemMaster = _gameManager.itemMaster;
        _lacrimaMaster = _gameManager.lacrimaMaster;
        _amuletMaster = _gameManager.amuletMaster;
        _battleManagerVariable = _gameManager.systemVariableMaster.ScreenBattle.battleManagerVariable;
        _screenCutVariable = _gameManager.systemVariableMaster.ScreenCut;
        _battleCutCount = 0;

        // Any type not listed leaves _cutSceneMaster unchanged, and every later lookup of cut IDs
        // goes to whichever table is set here.
        switch (_cutSceneManager_In.cUT_MASTER_TYPE)
        {
            case CUT_MASTER_TYPE.NOMAL:
                _cutSceneMaster = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster;
                break;
            case CUT_MASTER_TYPE.LABI:
                _cutSceneMaster = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster_Labi;
                break;
            case CUT_MASTER_TYPE.TUTORIAL:
                _cutSceneMaster = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster_Tutorial;
                break;
            case CUT_MASTER_TYPE.CUTID_Var1_1:
                _cutSceneMaster = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster_ver_1_1;
                break;
            default:
                break;
        }

        //_information初期化
        if (_screenBDUI != null)
        {
            _bUienemyStausDetail = GameObject.Find("BDUIEnemyStausDetail");
            _bDUISystemMessage = _bDUIManager.GetUIObject(EUIOBJ.SYSTEMMESSAGE);
            _systemMessage = _bDUISystemMessage.GetComponent<BDUISystemMessage>();
        }

        //セーブデータ取得
        _saveData = _gameManager.GetSaveData();

        _battleCamera = SingletonMonoBehaviour<BattleCameraManager>.Ins;


        //初期化
        _cutTitle.SetActive(false);

        _gameManager.DialogContainer.transform.localScale = new Vector3(1, 1);
        // The entry fade plays only for a fresh cut that is neither the title cut nor from the
        // tutorial table; resumed cuts skip it.
        if (cutSceneManager_In.eCUTID1 != CUT.ECUTID.TITLECUT && !_cutSceneManager_In.ResumeFlg && cutSceneManager_In.cUT_MASTER_TYPE != CUT_MASTER_TYPE.TUTORIAL)
        {
            StartFade(FadeManager.EFADETYPE.BATTLEIN);
        }

        // As with the focus targets above, the camera is reset and initialized only when no battle
        // screen is present.
        if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle() == null)
        {
            _battleCamera.ReSetCamera();
            _battleCamera.CameraInit();
            _battleCamera.CameraResetforce();
        }

        HiddenBDUI();

        // Replaces every listener on the event button so that pressing it always advances through
        // TouchNextBehavior.
        GetButton(_buttonEvent).RemoveAllAndAddListener(() => TouchNextBehavior());
        // The title cut turns off interaction on this object's CanvasGroup, so its buttons take no
        // input.
        if (cutSceneManager_In.eCUTID1 == CUT.ECUTID.TITLECUT)
        {
            this.gameObject.GetComponent<CanvasGroup>().interactable = false;
        }

        //================================================ AWAKE
        AwakeCutScene(_cutSceneManager_In.eCUTID1);
    }

    private void Update()
    {
        if(_scrollFlg)
        {
            // Worked example: with speed 2, journey length 10 and 2.5 seconds elapsed, distCovered
            // is 5 and fracJourney 0.5, so the object sits halfway; Vector3.Lerp clamps the
            // fraction to 1, so once arrived it stays on the end marker while the flag stays set.
            float distCovered = (Time.time - _scrollStartTime) * _scrollSpeed;

            float fracJourney = distCovered / _scrollJourneyLength;
            _scrollObject.transform.position = Vector3.Lerp(_scrollstartMarker, _scrollendMarker, fracJourney);

            // The parallax background follows the scroll object's local position, on the X path
            // for horizontal scrolling and the Y path otherwise.
            if(_eSCROLLDIRECTION==ESCROLLDIRECTION.HORIZON)
            {
                _scrollBackPanel.GetComponent<ParallaxBackgroundManager>().StartScroll(_scrollObject.transform.localPosition);
            }
            else
            {
                _scrollBackPanel.GetComponent<ParallaxBackgroundManager>().StartScrollY(_scrollObject.transform.localPosition);
            }
        }
    }

    #region private method.

    /**
     * @brief
     * 実行するシーン構成情報.
     */
    public void AwakeCutScene(ECUTID eCATID)
    {
        //途中終了クリアー
        _cutScrreenSave = new CutScrreenSave();
        //===============================================
        _storyUI = false;
        // Scale and parent are reset on every call, since this method can run again for a chained
        // cut on the same manager.
        this.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        _cutUiObjectGroup.transform.SetParent(_gameManager._canvasSub.transform);

        //初期設定
        _buttonClose.SetActive(false);
        _buttonOK.SetActive(false);
        _buttonGlow.SetActive(false);
        _buttonRest.SetActive(false);
        _buttonShopBuy.SetActive(false);
        _buttonShopClose.SetActive(false);

        _loadPanel.SetActive(false);

        // Only metadata is copied here; behaviors are added to CUTDATA's own list by CutMake, so
        // later inserts never change the master entry's list.
        CUTDATA = new CutScene();
        CutScene cutScene = _cutSceneMaster.CSs.Find(obj => obj.ID == eCATID);
        CUTDATA.ID = cutScene.ID;
        CUTDATA.NAME = cutScene.NAME;
        CUTDATA.CHAINCID = cutScene.CHAINCID;
        CUTDATA.eADDRES = cutScene.eADDRES;
        CUTDATA.ONCE = cutScene.ONCE;
        CUTDATA.CINEMATIC = cutScene.CINEMATIC;
        CUTDATA.SKIP_OK = cutScene.SKIP_OK;
        CUTDATA.TALKZOOM = cutScene.TALKZOOM;

        //未初期化対策　レジュームの時しか使わないフラグなのだが、未初期化だとレジュームしたときに動具合になることがある。とりあえず初期化してみる。
        _skipFLG = false;
        // On resume, each saved choice is spliced in right after the branching behavior that
        // produced it. Example: behaviors [A, QA, B] and saved IDs [X] where X holds [x1, x2]; A
        // is passed, QA matches with insertIndex 1, x1 goes in at 2 and x2 at 3, giving [A, QA,
        // x1, x2, B].
        if (_cutSceneManager_In.ResumeFlg)
        {
            //ここでシーンを作る。
            CutMake(eCATID);

            //保存された選択済みのCutIDを該当する位置に挿入する
            int resumeIndex = 0;
            int Cutid = 0;
            Debug.Log("===ResumeCutIDs" + _saveData.currentDungeon.cutScrreenSave.ResumeCutIDs.Count.ToString());
            // The scan keeps moving forward through spliced behaviors too, so a branching behavior
            // inside an inserted choice takes the next saved ID, matching choices in the order
            // they were saved.
            while (_saveData.currentDungeon.cutScrreenSave.ResumeCutIDs.Count > resumeIndex)
            {
                CUT.Behavior beha = CUTDATA.BEHAVIORs[Cutid];
                CUT.EBHAVIORTYPE beh = beha.TYPE;
                if (beh == CUT.EBHAVIORTYPE.EVENT_BATTLE || beh == CUT.EBHAVIORTYPE.TALKBUTTONQA
                    || beh == CUT.EBHAVIORTYPE.EVENT_TIMING)
                {
                    Debug.Log("===" + beha.TYPE.ToString() + "が見つかりました。");
                    int insertOffset = 1;
                    Debug.Log("===" + _saveData.currentDungeon.cutScrreenSave.ResumeCutIDs[resumeIndex].ToString() + "を追加します");
                    CUT.ECUTID id = _saveData.currentDungeon.cutScrreenSave.ResumeCutIDs[resumeIndex];
                    List<CUT.Behavior> behaviors = _cutSceneMaster.CSs.Find(obj => obj.ID == id).BEHAVIORs;
                    int insertIndex = Cutid;
                    foreach (CUT.Behavior b in behaviors)
                    {
                        Behavior Clone_be = b.Clone();
                        // Branch taken only when the list is shorter than insertIndex; otherwise
                        // each behavior goes one place after the previous one, keeping the
                        // choice's own order.
                        if (CUTDATA.BEHAVIORs.Count < insertIndex)
                        {
                            CUTDATA.BEHAVIORs.Add(Clone_be);
                            Debug.Log("===Add" + Clone_be.TYPE.ToString() + "を追加します");
                        }
                        else
                        {
                            Debug.Log("===Insert" + Clone_be.TYPE.ToString() + "を追加します");
                            CUTDATA.BEHAVIORs.Insert(insertIndex + insertOffset, Clone_be);
                        }
                        insertIndex++;
                    }
                    resumeIndex++;
                }
                Cutid++;
            }
        }
        else
        {
            //ここでシーンを作る。
            CutMake(eCATID);
        }

        BehaviorWait = false;
        // In mobile-shooting mode particles just play and other objects are shown and sent the
        // "ready" trigger only while a sub cut is active; otherwise every object is shown and
        // particles start.
        OBJLISTs.ForEach(obj =>
        {
            if (MobileShootingFLG)
            {
                if (obj.OBJTYPE == EOBJTYPE.PARTICLE)
                {
                    obj.OBJ.GetComponent<ParticleSystem>().Play();
                }

                else
                {
                    if (CUTSUB_FLG)
                    {
                        if (obj.OBJ != null)
                        {
                            obj.OBJ.SetActive(true);
                        }
                        if (obj.SHADOW != null)
                        {
                            obj.SHADOW.SetActive(true);
                        }
                        if (obj.OBJ.GetComponent<Animator>() != null)
                        {
                            obj.OBJ.GetComponent<Animator>().SetTrigger("ready");
                        }
                    }
                }
            }

            else
            {
                obj.OBJ.SetActive(true);
                if (obj.OBJTYPE == EOBJTYPE.PARTICLE)
                {
                    obj.OBJ.GetComponent<ParticleSystem>().Play();
                }
            }
        }
        );

        C_SHADOWs.ForEach(s =>
        {
            if (s != null)
            {
                s.SetActive(true);
            }
        }
        );

        // The mode flag is cleared after one use, so the next AwakeCutScene shows all objects
        // normally.
        MobileShootingFLG = false;

        SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

        // Skippable cuts hand TouchSkip to the hold button; cuts without SKIP_OK leave its
        // callback as it was.
        if (CUTDATA.SKIP_OK)
        {
            Action skipAction = delegate
            {
                TouchSkip();
            };

            _buttonNextCut_C.SetCallback(skipAction);
        }

        //ここからスタート
        if (BehaviorIndex == 0)
        {
            if (CUTDATA.CINEMATIC == true)
            {
                SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(true);
            }

            NextBehavior();
        }
    }

    private void CutMake(ECUTID eCUTID)
    {
        // Appends clones of the master cut's behaviors to CUTDATA, after anything already in its
        // list.
        CutScene cutscene = _cutSceneMaster.CSs.Find(obj => obj.ID == eCUTID);
        foreach (CUT.Behavior b in cutscene.BEHAVIORs)
        {
            Behavior Clone_b = b.Clone();
            CUTDATA.BEHAVIORs.Add(Clone_b);
        }
    }

    #endregion

    #region サブカットシーン
    public void AwakeCutSubEvent(ECUTID cutid)
    {
        // ECUTID.NONE is ignored, leaving any current sub cut untouched.
        if (cutid != ECUTID.NONE)
        {
            CUTDATASUB = new CutScene();
            CUTDATASUB.ID = cutid;
            CutScene cutScene = _cutSceneMaster.CSs.Find(obj => obj.ID == cutid);
            foreach (CUT.Behavior b in cutScene.BEHAVIORs)
            {
                Behavior Clone_b = b.Clone();

                CUTDATASUB.BEHAVIORs.Add(Clone_b);
            }

            SubBehaviorIndex = 0;
            CUTSUB_FLG = true;

            // Sub playback starts through a coroutine, so it begins on a later frame, not inside
            // this call.
            StartCoroutine(AwakeCutSubInit());
        }
    }

    public IEnumerator AwakeCutSubInit(float wait = 0f)
    {
        // The target effect and speech bubble are destroyed before the optional wait, then the sub
        // behaviors are dispatched.
        Destroy(DTARGETFX);
        Destroy(Fukidashi);
        yield return new WaitForSeconds(wait);
        StartCutSub();
    }
    #endregion

    /// <summary>
    /// The flag is never set inside this loop, so each pass plays the behavior at SubBehaviorIndex
    /// and advances it; starting from zero, every sub behavior is dispatched in order within this
    /// one call, with no stop on BehaviorWait.
    /// </summary>
    public void StartCutSub()
    {
        bool cut = false;
        foreach (Behavior b in CUTDATASUB.BEHAVIORs)
        {
            if (cut == false)
            {
                if (_cutSceneManager_In.ResumeFlg)
                {
                    ResumePlayCut(CUTDATASUB.BEHAVIORs[SubBehaviorIndex]);
                }
                else
                {
                    PlayCut(CUTDATASUB.BEHAVIORs[SubBehaviorIndex]);
                }

                SubBehaviorIndex++;
            }
        }
    }


    /// <summary>
    /// Holds the cut for the given seconds with BehaviorWait set, then clears it and resumes
    /// playback from the current index.
    /// </summary>
    public IEnumerator WaitBehavior(float wait = 1f)
    {
        BehaviorWait = true;
        yield return new WaitForSeconds(wait);
        BehaviorWait = false;
        NextBehavior();
    }

    /// <summary>
    /// Only waits for the given seconds; a coroutine yielding on it is delayed by that time.
    /// </summary>
    public IEnumerator WaitNextButtonLock(float wait = 1f)
    {
        yield return new WaitForSeconds(wait);
    }



    /// <summary>
    /// Skipping locks input, hides cinematic bars and shortcuts, skips the camera, and sets
    /// _skipFLG so the NextBehavior call below runs through every remaining behavior instead of
    /// stopping on waits.
    /// </summary>
    public void TouchSkip()
    {
        this.gameObject.GetComponent<CanvasGroup>().interactable = false;
        _blackPanel.GetComponent<SpriteRenderer>().sortingOrder = 80;
        SingletonMonoBehaviour<CinematicUiManager>.Ins.SetChinematic(false);
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.OK);
        _battleCamera.CameraSkip();
        BehaviorWait = false;
        _skipFLG = true;
        NextBehavior();
    }


    /// <summary>
    /// Clears the wait set by the behavior that paused playback, then continues from the next
    /// behavior.
    /// </summary>
    public void TouchNextBehavior()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SELECT);
        BehaviorWait = false;
        NextBehavior();
    }

    /// <summary>
    /// Keeps talkwait false for 0.25 seconds, then sets it to true.
    /// </summary>
    public IEnumerator CowaitTalk()
    {
        talkwait = false;
        yield return new WaitForSeconds(0.25f);
        talkwait = true;
    }

    /// <summary>
    /// Plays behaviors from BehaviorIndex on, advancing the index after each one, and stops at the
    /// end of the list or when a played behavior set BehaviorWait (unless skipping). Example: with
    /// [talk that sets the wait, move, talk], one call plays the first talk and stops at index 1;
    /// the next call plays move and then the second talk.
    /// </summary>
    public void NextBehavior()
    {
        Debug.Log("$=> Call NextBehavior");

        //cutin終了
        EndTalk();

        _buttonEvent.SetActive(false);
        while (CUTDATA.BEHAVIORs.Count > BehaviorIndex)
        {
            // Resume mode shows the loading panel and replays each behavior through ResumePlayCut
            // instead of PlayCut.
            if (_cutSceneManager_In.ResumeFlg)
            {
                _loadPanel.SetActive(true);
                _loadText.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_RESUME_NOWLOADING);
                ResumePlayCut(CUTDATA.BEHAVIORs[BehaviorIndex]);
            }
            else
            {
                PlayCut(CUTDATA.BEHAVIORs[BehaviorIndex]);
            }
            BehaviorIndex++;
            if (CUTDATA.BEHAVIORs.Count <= BehaviorIndex)
            {
                break;
            }

            if (BehaviorWait == true && _skipFLG == false)
            {
                break;
            }
        }
    }

    private void SetDungeonSelectCut()
    {
        if (_cutSceneManager_In.cutInData.DungeonSelectIF.EnableDungeonSelect == false)
        {
            return;
        }
    }

    /// <summary>
    /// Marks the cut as no longer running before starting Terminate, so state read during teardown
    /// already sees it ended.
    /// </summary>
    protected void SkipTerminate()
    {
        CUTNOW = false;
        StartCoroutine(Terminate());
    }

    public void NextTalk()
    {
        TALKINDEX++;
    }

    public IEnumerator CutIn(GameObject C)
    {
        // Creates a CUTIN instance under the mask window with its own sorting order, places it at
        // local (2000, 400) and destroys it after three seconds.
        var CI = Instantiate(CUTIN);
        CI.transform.SetParent(_maskWindow.transform);
        ((CI.transform).GetComponent<Canvas>()).overrideSorting = true;
        CI.transform.localPosition = new Vector3(2000, 400);

        yield return new WaitForSeconds(3f);
        Destroy(CI);
    }


    public void UpdateEnvCut(Behavior b, bool firstflg = false, bool nochagebg = false)
    {
    }
}
