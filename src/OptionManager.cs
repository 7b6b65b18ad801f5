/*
 * Drives an options screen whose General tab holds BGM and SE volume sliders, a graphic toggle and
 * two vibration toggles, plus Language and key-config tabs. Awake finds the GameManager and reads
 * its SaveData. It shows the saved option values in the controls, then attaches listeners that
 * write each change back into that SaveData's optionData. Initialize must then be called with an
 * OptionManager_In, which picks the tab, says whether return-to-title is offered and supplies the
 * event run on close. Shortcut hints are rebuilt through ShortCutUIManager whenever focus moves
 * between General controls or a sub-dialog closes.
 */
using System.Collections.Generic;
using System.Linq;
using COMDATA;
using CALBETEC;
using CALBETEC.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EventTrigger = UnityEngine.EventSystems.EventTrigger;


/// <summary>
/// Caller settings read by Initialize, SetShortCut and CloseOption: eOPTAB picks the visible tab,
/// TITLEOP true hides the return-to-title button and its shortcut, and EndEvent is invoked when the
/// screen closes.
/// </summary>
public class OptionManager_In
{
    public EOPTAB eOPTAB;
    /// <summary>
    /// Starts as an empty event, so CloseOption's null check passes and invokes nothing unless
    /// listeners are added.
    /// </summary>
    public UnityEngine.Events.UnityEvent EndEvent = new UnityEngine.Events.UnityEvent();
    public bool TITLEOP=false;
}

//SoundUIの操作
public class OptionManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _buttonReturnTitle;
    [SerializeField]
    private GameObject _buttonCloseOption;

    #region General系
    [SerializeField] 
    private GameObject _sliderBGM;
    [SerializeField] 
    private GameObject _sliderSE;
    [SerializeField] 
    private GameObject _buttonVolume;
    [SerializeField] 
    private GameObject _buttonTapViberation;
    [SerializeField] 
    private GameObject _buttonBattleViberation;

    #endregion

    #region Language

    [SerializeField] private GameObject _listLanguage;

    #endregion

    private GameManager _gameManager;

    private SaveData _saveData;

    private SYS.SystemVariableMaster _systemVariableMaster;

    private OptionManager_In _optionManager_In;

    /// <summary>
    /// Holds the object returned by the last return-title SetConsole call; SetShortCut destroys it
    /// before creating a new one, so each call replaces it rather than adding another.
    /// </summary>
    private GameObject _returnShortCut;
    [SerializeField] private GameObject _debugEnableButton;
    [SerializeField] private GameObject _debugCanvas;
    [SerializeField] private GameObject _generalCanvas;
    [SerializeField] private GameObject _generalNaviButton_BGM;
    [SerializeField] private GameObject _generalNaviButton_SE;
    [SerializeField] private GameObject _generalNaviButton_GRAPICH;
    [SerializeField] private GameObject _generalNaviButton_VIBELATION;
    [SerializeField] private GameObject _languageCanvas;
    [SerializeField] private GameObject _keyConfigCanvas;
    [SerializeField] private List<GameObject> _generalCanvasObjects;
    [SerializeField] private List<GameObject> _languageCanvasObjects;
    [SerializeField] private List<GameObject> _keyConfigCanvasObjects;
    [SerializeField] private GameObject _sliderPlusButton;
    [SerializeField] private GameObject _sliderMinusButton;
    /// <summary>
    /// Remembers the selection when a sub-dialog opens, so SubWindowInitialize(false) can put focus
    /// back on it.
    /// </summary>
    [SerializeField] private GameObject _prevTarget;


    /// <summary>
    /// Removing any existing EventTrigger first means listeners from an earlier call on the same
    /// object are not kept alongside the new one.
    /// </summary>
    private void AddEventListenerOnButton(GameObject game, System.Action<PointerEventData> action)
    {
        if (game.GetComponent<EventTrigger>() != null)
            Destroy(game.GetComponent<EventTrigger>());
        game.AddComponent<EventTrigger>().AddPointerClickListener(action);
    }

    //リターンタイトル
    public void onTouchTitle()
    {
        // Awake attaches this to the return-title button's EventTrigger. When Initialize runs with
        // TITLEOP false it removes that trigger and uses ReturnTitleDialog instead, and with
        // TITLEOP true it hides the button.
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);

        Debug.Log($"==> Call TouchTitle");

        // Uses this class's own dialog path, whose OK reloads the scene and whose Cancel only
        // hides the dialog.
        AddEventListenerOnDialog(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CONFIRM_RETURN_TITLE));
    }

    //このオプションを抜ける
    public void onTouchClose()
    {
        Debug.Log($"==> Call TouchTitle");
        // All closing goes through CloseOption, so the close button and any other caller share the
        // same sound, shortcut clearing and EndEvent.
        CloseOption();
    }
    
    /// <summary>
    /// ダイアログ表示
    /// </summary>
    /// <param name="dialogMsg"></param>
    void AddEventListenerOnDialog(string dialogMsg)
    {
        // The message is filled in before the OK and Cancel listeners are attached and before the
        // container is made visible.
        SingletonMonoBehaviour<DialogContainerManager>.Ins.Msg(dialogMsg,"","",false,false);
        SingletonMonoBehaviour<DialogContainerManager>.Ins.GetEventListenerOK().AddPointerClickListener(_ =>
        {
            OnDialogOK();
        });
        SingletonMonoBehaviour<DialogContainerManager>.Ins.GetEventListenerCancel().AddPointerClickListener(_ =>
        {
            OnDialogCancel();
        });
        // The container is reached through the GameManager found in Awake, so Awake must have run
        // first.
        _gameManager.DialogContainer.SetActive(true);
    }
    /// <summary>
    /// ダイアログでOKを押した時
    /// </summary>
    public void OnDialogOK()
    {
        // The dialog is hidden before the scene reload starts.
        _gameManager.DialogContainer.SetActive(false);

        Debug.Log("==> Call OnDialogOK");
        ReturnTitle();
    }
    
    public void OnDebugEnabled()
    {
        Debug.Log("==> Call OnDebugEnabled");
        // Only shows the debug canvas. Nothing in this class hides it again.
        _debugCanvas.SetActive(true);
    }

    /// <summary>
    /// ダイアログでCancelを押した場合
    /// </summary>
    public void OnDialogCancel()
    {
        Debug.Log("==> Call OnDialogCancel");
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL);
        _gameManager.DialogContainer.SetActive(false);
    }


    /// <summary>
    /// The order matters. _gameManager must be found before the master and save data are read from
    /// it. LoadSaveDataOption also runs before the slider listeners are added, so setting the
    /// sliders to saved values does not fire ChangeBGMVolume or ChangeSEVolume.
    /// </summary>
    void Awake()
    {
        // Needs an object named exactly "GameManager" that carries a GameManager component;
        // otherwise the chained call throws.
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _systemVariableMaster             = _gameManager.systemVariableMaster;
        _saveData   = _gameManager.GetSaveData();
        
        LoadSaveDataOption();

        AddEventListenerOnButton(_buttonReturnTitle, _ =>
        {
            onTouchTitle();
        });
       
        AddEventListenerOnButton(_debugEnableButton, _ =>
        {
            OnDebugEnabled();
        });
        // Listener
        _sliderBGM.GetComponent<Slider>().onValueChanged.AddListener(ChangeBGMVolume);
        _sliderSE.GetComponent<Slider>().onValueChanged.AddListener(ChangeSEVolume);

        // Battle vibration is wired through an EventTrigger click. Graphic and tap vibration are
        // wired through Button onClick below.
        AddEventListenerOnButton(_buttonBattleViberation, _ =>
        {
            ChangeBattleVibration();
        });

        _buttonVolume.GetComponent<Button>().RemoveAllAndAddListener(() => { ChangeGraphicVolume(); });
        _buttonTapViberation.GetComponent<Button>().RemoveAllAndAddListener(() => { ChangeTapVibration(); });
    }
    
    
    /// <summary>
    /// Must run after Awake and before anything reads _optionManager_In; SetShortCut, CloseOption
    /// and InitTab all dereference it.
    /// </summary>
    public void Initialize(OptionManager_In optionManager_In)
    {
        _optionManager_In = optionManager_In;
        
        _buttonCloseOption.GetComponent<Button>().RemoveAllAndAddListener(() => { onTouchClose(); });

        // In-game (TITLEOP false), the click trigger from Awake is removed so the button only goes
        // through ReturnTitleDialog, which locks this UI while its dialog is open. From the title
        // screen the button is simply hidden.
        if (_optionManager_In.TITLEOP==false)
        {
            if (_buttonReturnTitle.GetComponent<EventTrigger>() != null)
                Destroy(_buttonReturnTitle.GetComponent<EventTrigger>());
            _buttonReturnTitle.GetComponent<Button>().RemoveAllAndAddListener(() => { ReturnTitleDialog(); });
        }
        else { _buttonReturnTitle.SetActive(false); }
        
        // Shows the chosen tab and sets its navigation before shortcuts are set, so the selection
        // made in InitGeneralNavi is already in place.
        InitTab();

        SetShortCut();
    }


    /// <summary>
    /// true enters a sub-dialog: it clears the shortcuts, makes this object's CanvasGroup
    /// non-interactable and records the current selection. false undoes this. Requires a
    /// CanvasGroup on this GameObject.
    /// </summary>
    void SubWindowInitialize(bool flg)
    {
        if (flg==true)
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            gameObject.GetComponent<CanvasGroup>().interactable = false;
            _prevTarget = EventSystem.current.currentSelectedGameObject;
        }
        else
        {
            // Restores the default CHECK layout even if a slider was focused before. The slider
            // hints come back only when focus moves to a slider button again.
            SetShortCut();
            gameObject.GetComponent<CanvasGroup>().interactable = true;
            // The remembered object must carry a Button, because Select is called on its Button
            // component.
            if (_prevTarget != null)
                _prevTarget.GetComponent<Button>().Select();
        }
    }

    /// <summary>
    /// GeneralControll制御
    /// </summary>
    private void InitGeneralNavi()
    {
        // Selecting the BGM or SE row switches the hints to the slider layout and binds the plus
        // and minus buttons to that slider. Selecting the graphic or tap-vibration toggle goes
        // back to the default layout.
        _generalNaviButton_BGM.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect((() =>
        {
            SetShortCut(EUITYPE.SLIDER, ESLIDER.BGM);
        }));
        
        _generalNaviButton_SE.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect((() =>
        {
            SetShortCut(EUITYPE.SLIDER, ESLIDER.SE);
        }));
        
        _buttonVolume.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect((() =>
        {
            SetShortCut();
        }));
        
        _buttonTapViberation.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect((() =>
        {
            SetShortCut();
        }));
        
        // The same vertical navigation is applied again by SetNavigate right after this, from
        // InitTab.
        var gridGeneralOrderList = _generalCanvasObjects.Select(GetButton).ToList();
        gridGeneralOrderList.SetVerticalNavigation(SelectableUtility.SelectionWrapMode.Repeat);
        
        // Initial focus goes to the BGM row, after its on-select listener has been attached above.
        _generalNaviButton_BGM.GetComponent<Button>().Select();
    }

    /// <summary>
    /// Every canvas is hidden first, so only the requested one ends up active. An eOPTAB value with
    /// no case leaves all three hidden and sets no navigation.
    /// </summary>
    private void InitTab()
    {
        ResetTab();
        switch (_optionManager_In.eOPTAB)
        {
            case EOPTAB.GENERAL:
                _generalCanvas.SetActive(true);
                InitGeneralNavi();
                SetNavigate(_generalCanvasObjects);
                break;
            case EOPTAB.LANGUAGE:
                _languageCanvas.SetActive(true);
                SetNavigate(_languageCanvasObjects);
                break;
            case EOPTAB.KEYCONFIG:
                _keyConfigCanvas.SetActive(true);
                SetNavigate(_keyConfigCanvasObjects);
                break;
            default:
                break;
        }
    }

    private void ResetTab()
    {
        _generalCanvas.SetActive(false);
        _languageCanvas.SetActive(false);
        _keyConfigCanvas.SetActive(false);
    }

    /// <summary>
    /// A null list entry yields null instead of throwing.
    /// </summary>
    private Button GetButton(GameObject obj) => obj?.GetComponent<Button>();
    
    private void SetNavigate(List<GameObject> gameObjects)
    {
        // The general canvas is shown only for the general tab.
        _generalCanvas.SetActive(gameObjects == _generalCanvasObjects);
        var gridOrderList = gameObjects.Select(GetButton).ToList();
        gridOrderList.SetVerticalNavigation(SelectableUtility.SelectionWrapMode.Repeat);
    }
    
    /// <summary>
    /// Each call first clears every hint, then adds the close hint at bottom right, and the
    /// return-title hint at bottom left when in game. It then adds either the slider plus/minus
    /// hints or the OPTION screen layout. The defaults give the CHECK layout; eSLIDER is only read
    /// in the SLIDER case.
    /// </summary>
    void SetShortCut(EUITYPE eUITYPE = EUITYPE.CHECK, ESLIDER eSLIDER = ESLIDER.BGM)
    {
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        
        var returnCloseOptionText = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,
                            ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_OPTIONFINISH.ToString());
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
            _buttonCloseOption, ESHORTCUTLAYOUT.BOTTOM_R, returnCloseOptionText
            , replaceflg: false, blockRaycast: false, name: "", hold: false, show: false, holdblink: false, size: 1f,
            bA: null, absBA: false, ForceFlameflg: false);
        
        if (_optionManager_In.TITLEOP==false)
        {
            Destroy(_returnShortCut);
            var obj = _buttonReturnTitle;
            var returnTitleText = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,
                ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_TITLE.ToString());
            _returnShortCut = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                obj, ESHORTCUTLAYOUT.BOTTOM_L, shortcutname: returnTitleText
                , replaceflg: false, blockRaycast: false, name: "", hold: false, show: false, holdblink: false,
                size: 1f,
                bA: () =>
                {
                    ReturnTitleDialog();
                }, absBA: false, ForceFlameflg: false);
        }
        
        // Indicator callbacks are removed on every call, before the SLIDER case sets the hints up
        // again, so leaving a slider row drops them.
        _sliderPlusButton.GetComponent<ButtonIndicatorController>().RemoveCallback();
        _sliderMinusButton.GetComponent<ButtonIndicatorController>().RemoveCallback();

        switch (eUITYPE)
        {
            case EUITYPE.SLIDER:
                {
                    var sliderPlusText = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,
                        ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SLIDERPLUS.ToString());
                    SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                        _sliderPlusButton, ESHORTCUTLAYOUT.BOTTOM_R, shortcutname: sliderPlusText
                        , replaceflg: false, blockRaycast: false, name: "", hold: false, show: false, holdblink: false,
                        size: 1f,
                        bA: null, absBA: false, ForceFlameflg: false);

                    var sliderMinusText = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,
                        ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SLIDERMINUS.ToString());
                    SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(
                        _sliderMinusButton, ESHORTCUTLAYOUT.BOTTOM_R, shortcutname: sliderMinusText
                        , replaceflg: false, blockRaycast: false, name: "", hold: false, show: false, holdblink: false,
                        size: 1f,
                        bA: null, absBA: false, ForceFlameflg: false);

                    switch (eSLIDER)
                    {
                        case ESLIDER.BGM:
                            // RemoveAllAndAddListener replaces the previous binding, so moving
                            // from the BGM row to the SE row makes the same plus and minus buttons
                            // act on the SE slider.
                            _sliderPlusButton.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                PlusSlider(_sliderBGM.GetComponent<Slider>());
                            });
                            _sliderMinusButton.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                MinusSlider(_sliderBGM.GetComponent<Slider>());
                            });
                            break;
                        case ESLIDER.SE:
                            _sliderPlusButton.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                PlusSlider(_sliderSE.GetComponent<Slider>());
                            });
                            
                            _sliderMinusButton.GetComponent<Button>().RemoveAllAndAddListener(() =>
                            {
                                MinusSlider(_sliderSE.GetComponent<Slider>());
                            });
                            break;
                    }
                }
                break;
            case EUITYPE.CHECK:
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetScreen(ESCREEN.OPTION);
                break;
        }
    }
    
    /// <summary>
    /// Each press adds 0.1 while the value is below 1. Setting the value fires onValueChanged, so
    /// ChangeBGMVolume or ChangeSEVolume stores and applies it. For example, 0.95 becomes 1.05,
    /// which Slider clamps to its maxValue.
    /// </summary>
    private void PlusSlider(Slider slider)
    {
        if (slider.value < 1)
            slider.value += 0.1f;
    }

    /// <summary>
    /// Each press subtracts 0.1 while the value is above 0. For example, 0.05 becomes -0.05, which
    /// Slider clamps to its minValue, and the change flows to the save data through the slider
    /// listener.
    /// </summary>
    private void MinusSlider(Slider slider)
    {
        if (slider.value > 0)
            slider.value -= 0.1f;
    }
    
    void ReturnTitleDialog()
    {
        // Locks this UI and records the focus before the dialog opens. The cancel listener below
        // restores both, while OK reloads the scene without restoring them.
        SubWindowInitialize(true);
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
        UnityEngine.Events.UnityEvent returnTitle = new UnityEngine.Events.UnityEvent();
        UnityEngine.Events.UnityEvent cancel = new UnityEngine.Events.UnityEvent();
        returnTitle.AddListener(() =>
        {
            ReturnTitle();
        });
         cancel.AddListener(() =>
        {
            SubWindowInitialize(false);
        });
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CONFIRM_RETURN_TITLE), returnTitle, false, null, cancel, false);
    }

    /// <summary>
    /// A toggle shows as checked with SystemColor_CheckRed and as unchecked with SystemAlphaZero.
    /// The Change* toggles use the same mapping, so the colour always matches the stored flag.
    /// </summary>
    void LoadSaveDataOption()
    {
        _sliderBGM.GetComponent<Slider>().value = _saveData.optionData.BgmVolume;
        _sliderSE.GetComponent<Slider>().value = _saveData.optionData.SeVolume;
        if (_saveData.optionData.Graphic_Cinematic)
        {
            _buttonVolume.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemColor_CheckRed;
        }
        else
        {
            _buttonVolume.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemAlphaZero;
        }

        if (_saveData.optionData.TapVibration)
        {
            _buttonTapViberation.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemColor_CheckRed;
        }
        else
        {
            _buttonTapViberation.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemAlphaZero;
        }

        if (_saveData.optionData.BattleVibration)
        {
            _buttonBattleViberation.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemColor_CheckRed;
        }
        else
        {
            _buttonBattleViberation.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemAlphaZero;
        }
    }
    /// <summary>
    /// このオプションを抜ける
    /// </summary>
    public void CloseOption()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
        SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
        if (_optionManager_In.EndEvent != null)
        {
            _optionManager_In.EndEvent.Invoke();
        }
        SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(1);
        SingletonMonoBehaviour<GameManager>.Ins.CloseOptionScreen();

    }

    private void ReturnTitle()
    {
        // Reloads the currently active scene by its name.
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Called on every slider change. It stores the value in the in-memory option data and applies
    /// it to the audio at once; nothing here writes the save to storage.
    /// </summary>
    private void ChangeBGMVolume(float value)
    {
        _saveData.optionData.BgmVolume = value;
        SingletonMonoBehaviour<AudioManager>.Ins.SetBGMVolume(value);
    }

    private void ChangeSEVolume(float value)
    {
        _saveData.optionData.SeVolume = value;
        SingletonMonoBehaviour<AudioManager>.Ins.SetSEVolume(value);
    }

    /// <summary>
    /// Flips Graphic_Cinematic and recolours its button to match, with the OK sound on every press.
    /// </summary>
    private void ChangeGraphicVolume()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
        if (_saveData.optionData.Graphic_Cinematic)
        {
            _saveData.optionData.Graphic_Cinematic = false;
            _buttonVolume.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemAlphaZero;
        }
        else
        {
            _saveData.optionData.Graphic_Cinematic = true;
            _buttonVolume.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemColor_CheckRed;
        }
    }

    /// <summary>
    /// Same toggle pattern as the graphic button, applied to TapVibration.
    /// </summary>
    private void ChangeTapVibration()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
        if (_saveData.optionData.TapVibration)
        {
            _saveData.optionData.TapVibration = false;
            _buttonTapViberation.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemAlphaZero;
        }
        else
        {
            _saveData.optionData.TapVibration = true;
            _buttonTapViberation.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemColor_CheckRed;
        }
    }

    /// <summary>
    /// Same toggle pattern, applied to BattleVibration. This is reached through the EventTrigger
    /// set in Awake.
    /// </summary>
    private void ChangeBattleVibration()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);
        if (_saveData.optionData.BattleVibration)
        {
            _saveData.optionData.BattleVibration = false;
            _buttonBattleViberation.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemAlphaZero;
        }
        else
        {
            _saveData.optionData.BattleVibration = true;
            _buttonBattleViberation.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemColor_CheckRed;
        }
    }
}
