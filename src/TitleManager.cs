/*
 * Drives the title screen from startup to the main menu. Start runs LodingData, which loads
 * controller icons, saved system data, audio and vibration settings, then localization, and only
 * then calls ShowTitle. ShowTitle sets up the camera and labels, starts BGM, and starts two
 * coroutines: PlayTitleCut opens the title cutscene, and DelayTouch fades the canvas in and then
 * sets _delayFlg. An any-button input action calls Touch, which does nothing until that flag is
 * set. Touch then reveals the menu and wires its buttons, and either opens language selection or
 * selects START.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using CALBETEC;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.Localization;
using UnityEngine.InputSystem;
using UniRx;
using UniRx.Triggers;
using TMPro;
using COMDATA;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using SAVELOAD;
using CINEMA;
using CUT;
using SYS;
using SteamAchivement;


public class TitleManager : SingletonMonoBehaviour<TitleManager>
{

    [SerializeField] private GameObject _textVersion;
    [SerializeField] private GameObject _titleCanvas;
    public GameObject titleCanvas { get { return _titleCanvas; } }
    /// <summary>
    /// Set by DelayTouch about 1.75 s after ShowTitle, and cleared by the first Touch that acts, so
    /// later presses leave the menu alone.
    /// </summary>
    bool _delayFlg = false;
    GameObject _mainCameraObject;
    GameObject _uiCameraObject;
    /// <summary>
    /// Cached in ShowTitle before PlayTitleCut starts, because CameraInit reads UICameraPrm from
    /// it.
    /// </summary>
    SystemVariableMaster _systemVariableMaster;
    [SerializeField] VolumeProfile _titleProfile;
    [SerializeField] GameObject _mainMenu;
    [SerializeField] private Button _mainMenu_START;
    [SerializeField] private Button _mainMenu_OPTION;
    [SerializeField] private Button _mainMenu_CREDIT;
    [SerializeField] private Button _mainMenu_QUIT;
    [SerializeField] GameObject _panelLogo;
    [SerializeField] GameObject _logo_K;
    [SerializeField] GameObject _logo_G;
    [SerializeField] TextMeshProUGUI _textTapStart;
    [SerializeField] TextMeshProUGUI _textCopyright;
    [SerializeField] TextMeshProUGUI _TextNameStart;
    [SerializeField] TextMeshProUGUI _textNameOption;
    [SerializeField] TextMeshProUGUI _TextNameExit;
    [SerializeField] GameObject _lodingPanel;
    [SerializeField] GameObject _imageLogo;
    [SerializeField] Sprite _JaLogo;
    [SerializeField] Sprite _KoLogo;
    [SerializeField] Sprite _ChTLogo;
    [SerializeField] Sprite _ChSLogo;
    [SerializeField] Sprite _ThLogo;
    void Start()
    {
        // LodingData is async void and is not awaited, so Steam initialization runs as soon as
        // LodingData reaches its first pending await, before loading finishes.
        LodingData();
        
        SteamAchievementManager.Ins.Initialize();
    }
    /// <summary>
    /// LoadData must finish before LoadLocalizationData, and ShowTitle runs only after both. The
    /// switch picks a logo sprite per language: Japanese, Korean and both Chinese variants scale to
    /// 0.8, Thai to 0.7. Any other language keeps the sprite set in the scene at 0.7. The
    /// two-argument Vector3 constructor sets z to 0.
    /// </summary>
    async void LodingData()
    {
        _lodingPanel.SetActive(true);
        await LoadData();
        await LoadLocalizationData();
        _lodingPanel.SetActive(false);
       
        ShowTitle();
        Debug.Log("LoadData completed");
        switch(LocalizationManager.Ins.CurrentLang)
        {
            case ELANG.JAPANESE:
            _imageLogo.GetComponent<Image>().sprite=_JaLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f);
            break;
            case ELANG.KOREAN:
            _imageLogo.GetComponent<Image>().sprite=_KoLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f);
            break;
            case ELANG.CHINESE_SIMPLIFIED:
            _imageLogo.GetComponent<Image>().sprite=_ChSLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f);
            break;
            case ELANG.CHINESE_TRADITIONAL:
            _imageLogo.GetComponent<Image>().sprite=_ChTLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f);
            break;
            case ELANG.THAI:
            _imageLogo.GetComponent<Image>().sprite=_ThLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.7f,0.7f);
            break;
            default:
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.7f,0.7f);
            break;
        }
    }
    public void ShowTitle()
    {
        // Replaces the serialized reference with this object, so titleCanvas returns this
        // GameObject from here on.
        _titleCanvas = this.gameObject;
        this.gameObject.SetActive(true);
        _textTapStart.gameObject.SetActive(true);
        _mainMenu.SetActive(false);
        // The menu starts transparent so the DOFade in Touch fades it in from 0 to 1.
        _mainMenu.GetComponent<CanvasGroup>().alpha = 0;
        _systemVariableMaster = GameManager.Ins.systemVariableMaster;
        _mainCameraObject = GameManager.Ins.mainCameraObject;
        _uiCameraObject = GameManager.Ins.uiCameraObject;
        _mainCameraObject.GetComponent<Volume>().profile = _titleProfile;
        _mainCameraObject.GetComponent<Volume>().enabled = true;
        // The canvas starts transparent; DelayTouch later fades it to 1.
        this.gameObject.GetComponent<CanvasGroup>().alpha = 0;
        _textVersion.GetComponent<TextMeshProUGUI>().text = "Ver." + Application.version;
        Debug.Log("DBG" + UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.Locales.Count);
        SetText();
        AudioManager.Ins.PlayBGM(AUDIO.EBGM.TITLE, false);
        StartCoroutine(PlayTitleCut());
        StartCoroutine(DelayTouch());

        InputAction pressAnyKeyAction = new InputAction(type: InputActionType.PassThrough, binding: "*/<Button>", interactions: "Press");
        pressAnyKeyAction.Enable();
        // Polled every frame; triggered is true only in the frame the action fired, and Touch
        // ignores it until _delayFlg is set.
        this.UpdateAsObservable().Where(_ => pressAnyKeyAction.triggered).Subscribe(_ =>
        {
            Touch();
        });
    }
    /// <summary>
    /// Called after localization loads, in ShowTitle and again in Touch, so the labels follow
    /// whatever language is current at each point.
    /// </summary>
    public void SetText()
    {
        _textTapStart.text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TITLE_01_PRESSANYKEY.ToString());
        _textCopyright.text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TITLE_05_COPYWRIGHT.ToString());
        _TextNameStart.text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TITLE_02_START.ToString());
        _textNameOption.text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TITLE_03_OPTION.ToString());
        _TextNameExit.text = UtilityManager.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TITLE_04_QUIT.ToString());
    }

    private async UniTask LoadData()
    {
        // Controller icons are awaited before system data, audio and vibration are read.
        await UniTask.WhenAll(
        GameControllerIconsManager.Ins.Load()
        );
        SystemSaveDataManager.Ins.LoadSystemData();
        AudioManager.Ins.Init();
        // Reads each stored volume and writes it straight back, which applies the saved level
        // after Init.
        float volume = AudioManager.Ins.GetBGMVoluem();
        AudioManager.Ins.SetBGMVolume(volume);
        volume = AudioManager.Ins.GetSEVoluem();
        AudioManager.Ins.SetSEVolume(volume);
        Common.VibrationManager.Ins.SetEnableVibration(SystemSaveDataManager.Ins.optionData.vibration);
        Debug.Log("LoadData1");
    }
    private async UniTask LoadLocalizationData()
    {
        await UniTask.WhenAll(
          UniTask.Create(async () =>
          {
           
              // The current language must be resolved before CreateLocalizationData builds data
              // for it; SetText then refreshes the labels.
              await LocalizationManager.Ins.InitCurrentLang();
              LocalizationManager.Ins.CreateLocalizationData();
          })
        );
        SetText();
    }
    
    public IEnumerator PlayTitleCut()
    {
        // Resets the main camera, then CameraInit turns off its follow components so the cutscene
        // framing is not overridden.
        _mainCameraObject.GetComponent<ProCamera2D>().Reset(true, true, true);
        CameraInit();
        CutSceneManager_in Event = new CutSceneManager_in();
        Event.eCUTID1 = ECUTID.TITLECUT;
        Event.eADDRES = EADDRES.Guild;
        // Waits 0.25 s before opening the TITLECUT cutscene at the Guild address.
        yield return new WaitForSeconds(0.25f);
        GameManager.Ins.OpenTitleCutScene(Event);
    }
    async public void Touch()
    {
        // Acts only once _delayFlg is set; clearing it below makes this block run once per
        // ShowTitle.
        if (_delayFlg)
        {
            SetText();
            _textTapStart.gameObject.SetActive(false);
            _mainMenu.SetActive(true);
            _mainMenu.GetComponent<CanvasGroup>().DOFade(1, .5f);
            _delayFlg = false;
            AudioManager.Ins.PlaySE(AUDIO.ESE.START, true, 0, 1f);

            _mainMenu_START.RemoveAllAndAddListener(TouchStart);
            _mainMenu_OPTION.RemoveAllAndAddListener(TouchOption);
            _mainMenu_CREDIT.RemoveAllAndAddListener(TouchCredit);
            _mainMenu_QUIT.RemoveAllAndAddListener(TouchQuit);
            // Each pointer listener selects its button through TouchEnter, so pointer and keyboard
            // or pad share one selected button.
            UtilityManager.Ins.AddEventListenerOnPointer(_mainMenu_START.gameObject, _ =>
            {
                TouchEnter(_mainMenu_START);
            });
            UtilityManager.Ins.AddEventListenerOnPointer(_mainMenu_OPTION.gameObject, _ =>
            {
                TouchEnter(_mainMenu_OPTION);
            });
            UtilityManager.Ins.AddEventListenerOnPointer(_mainMenu_CREDIT.gameObject, _ =>
            {
                TouchEnter(_mainMenu_CREDIT);
            });
            UtilityManager.Ins.AddEventListenerOnPointer(_mainMenu_QUIT.gameObject, _ =>
            {
                TouchEnter(_mainMenu_QUIT);
            });

            // CREDIT is left out of the navigation chain, so vertical navigation cycles START,
            // OPTION, QUIT, and Repeat wraps from QUIT back to START.
            SelectableUtility.SetVerticalNavigation(new Button[]{
             _mainMenu_START,
            _mainMenu_OPTION,
            _mainMenu_QUIT,
        }, SelectableUtility.SelectionWrapMode.Repeat);
            // Without system data, input is turned off and the language select screen opens.
            // Otherwise the cancel sound is set and START gets focus.
            if (!GameManager.Ins.IsSystemData())
            {
                ScreenControl(false);
                GameManager.Ins.OpenLanguageSelectScreen();
            }
            else
            {
                AudioManager.Ins.SetCancelSE(AUDIO.ESE.SELECT);
                _mainMenu_START.Select();
            }
        }
    }
    public void ScreenControl(bool Flg)
    {
        // Changes only input, not alpha, so the title stays visible while it is disabled.
        GetComponent<CanvasGroup>().interactable = Flg;
        GetComponent<CanvasGroup>().blocksRaycasts = Flg;
    }
    public void CoSelectTitle()
    {
        // Turns input back on, redoes the logo choice from LodingData for the current language,
        // and selects START after a delay.
        ScreenControl(true);
        switch(LocalizationManager.Ins.CurrentLang)
        {
            case ELANG.JAPANESE:
            _imageLogo.GetComponent<Image>().sprite=_JaLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f);
            break;
            case ELANG.KOREAN:
            _imageLogo.GetComponent<Image>().sprite=_KoLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f);
            break;
            case ELANG.CHINESE_SIMPLIFIED:
            _imageLogo.GetComponent<Image>().sprite=_ChSLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f);
            break;
            case ELANG.CHINESE_TRADITIONAL:
            _imageLogo.GetComponent<Image>().sprite=_ChTLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.8f,0.8f);
            break;
            case ELANG.THAI:
            _imageLogo.GetComponent<Image>().sprite=_ThLogo;
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.7f,0.7f);
            break;
            default:
            _imageLogo.GetComponent<RectTransform>().localScale=new Vector3(0.7f,0.7f);
            break;
        }
        StartCoroutine(SelectTitle());
    }

    IEnumerator SelectTitle()
    {
        // The 0.3 s wait comes before START takes focus and the cancel sound is set.
        yield return new WaitForSeconds(0.3f);
        AudioManager.Ins.SetCancelSE(AUDIO.ESE.SELECT);
        _mainMenu_START.Select();
    }
    public void TouchEnter(Button button)
    {
        button.Select();

    }
    public void TouchStart()
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.START, true, 0, 1f);
        UnityEvent EndEvent = new UnityEvent();
        EndEvent.AddListener(() =>
        {
            GameManager.Ins.OpenTitleScreen();
        });
        SaveLoadManager_in Event = new SaveLoadManager_in();
        Event.eSAVELOAD = ESAVELOAD.LOAD;
        Event.EndEvent = EndEvent;
        GameManager.Ins.OpenSaveLoadScreen(Event);
    }
    public void TouchOption()
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.START, true, 0, 1f);
        GameManager.Ins.OpenOptionScreen(true);
    }
    public void TouchCredit()
    {
        // Plays the start sound only.
        AudioManager.Ins.PlaySE(AUDIO.ESE.START, true, 0, 1f);
    }

    public void TouchQuit()
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.START, true, 0, 1f);
        // Application.Quit has no effect when running in the Unity editor.
        Application.Quit();
    }
    IEnumerator DelayTouch()
    {
        // Timeline: wait 1.25 s, fade the canvas to 1 over 0.25 s, wait 0.5 s, then allow Touch.
        // The flag is set 1.75 s after this starts.
        CinematicUiManager.Ins.SetChinematic(false);
        yield return new WaitForSeconds(1.25f);
        gameObject.GetComponent<CanvasGroup>().DOFade(1, .25f);
        yield return new WaitForSeconds(.5f);
        _delayFlg = true;
    }

    public void CameraInit()
    {
        // Both cameras have follow-to-fit and ProCamera2D turned off so their size and position
        // stay fixed for the title.
        _mainCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().enabled = false;
        _mainCameraObject.GetComponent<ProCamera2D>().enabled = false;

        _mainCameraObject.GetComponent<Volume>().enabled = true;

        _uiCameraObject.GetComponent<ProCamera2DZoomToFitTargets>().enabled = false;
        // Restores the UI camera's orthographic size to the configured default.
        _uiCameraObject.GetComponent<Camera>().orthographicSize = _systemVariableMaster.UICameraPrm.DefalutCameraSize;
        _uiCameraObject.GetComponent<ProCamera2D>().enabled = false;
    }

}
