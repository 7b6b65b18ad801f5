/*
 * Drives a scrollable options menu whose entries are element controllers for sound, vibration,
 * battle camera, window mode, resolution, vsync, fps and language. Setup gathers the active
 * elements in hierarchy order and wires the up and down buttons and pointer clicks to one reactive
 * index. Each change of that index deselects the old element and selects the new one. Each element
 * is filled from SystemSaveDataManager option data, and its callback writes back to that data and
 * applies the effect at once, while fps and vsync reach the engine through observers on the data.
 * Setup must run before Change or currentElement are used, since both read _elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using CALBETEC.UI;
using TMPro;
using CALBETEC.Option.Element;
using Common;
using Cysharp.Threading.Tasks;

namespace CALBETEC.Option
{
    /// <summary>
    /// Inspector fields hold the element controllers, the label arrays and the fixed texts, while
    /// the private fields hold the navigation and dialog state that Setup builds.
    /// </summary>
    public class OptionListController : SingletonMonoBehaviour<OptionListController>
    {
        [SerializeField] private ButtonIndicatorController _upButton;
        [SerializeField] private ButtonIndicatorController _downButton;
        [SerializeField] private ButtonIndicatorController _restoreDefaultButton;
        [SerializeField] private ButtonIndicatorController _backButton;

        [SerializeField] private OptionSliderController _BGMSoundSliderSlider = default;
        [SerializeField] private OptionSliderController _SESoundSliderSlider = default;
        [SerializeField] private OptionSwitchController _vibrationSwitch = default;
        [SerializeField] private OptionSwitchController _battleCameraSwitch = default;
        [SerializeField] private OptionSwitchController _windowSizeSwitch = default;
        [SerializeField] private OptionWindowSizeDropdownController _displayDropdown = default;
        [SerializeField] private OptionSwitchController _vsyncSwitch = default;
        [SerializeField] private OptionSwitchController _fpsSwitch = default;
        [SerializeField] private ScrollRect _scrollRect = default;
        [SerializeField] private OptionButtonController _languageButton = default;

        /// <summary>
        /// Index 0 of each on/off switch maps to true and index 1 to false, through
        /// ConvOnOffOptionToIndex and ConvIndexToOnOffOption, so this array must list the "on"
        /// entry first.
        /// </summary>
        [SerializeField] private OptionSwitchController.OptionData[] _languageOptions = default;
        [SerializeField] private OptionSwitchController.OptionData[] _onOffOptions = default;
        /// <summary>
        /// The window size switch callback treats index 0 as full screen and index 1 as windowed,
        /// so the entries must stay in that order.
        /// </summary>
        [SerializeField] private OptionSwitchController.OptionData[] _windowSizeOptions = default;
        /// <summary>
        /// Each entry is both the text shown on the fps switch and the value stored in option
        /// data.fps.
        /// </summary>
        [SerializeField] private int[] _fpsOptions = default;

        #region [表示文字]

        [SerializeField] private TextMeshProUGUI _optionTitle = default;
        [SerializeField] private TextMeshProUGUI _buttonIndicator_Default = default;
        [SerializeField] private TextMeshProUGUI _buttonIndicator_Back = default;
        [SerializeField] private TextMeshProUGUI _buttonIndicator_returnTitle = default;

        #endregion

        /// <summary>
        /// Navigation list in on-screen order, holding only the elements that were active when
        /// Setup ran.
        /// </summary>
        private OptionElementControllerBase[] _elements = default;
        /// <summary>
        /// Change keeps this value in the range 0 to Length-1 with Mathf.Repeat, and a click sets
        /// it straight to the element's position in _elements.
        /// </summary>
        private IntReactiveProperty _currentIndex = new IntReactiveProperty();
        /// <summary>
        /// Set to false while a confirmation dialog is open so listeners can block menu input, and
        /// set back to true once the dialog closes.
        /// </summary>
        private BoolReactiveProperty _interactable = new BoolReactiveProperty();
        private Context _context = default;
        /// <summary>
        /// Selection saved when the return-to-title popup opens, and selected again if that popup
        /// is cancelled.
        /// </summary>
        private GameObject _prevTarget = default;

        public ScrollRect scrollRect => _scrollRect;
        /// <summary>
        /// ElementAtOrDefault gives null instead of throwing when the index lies outside the array.
        /// </summary>
        public OptionElementControllerBase currentElement => _elements.ElementAtOrDefault(_currentIndex.Value);
        public IObservable<bool> interactable => _interactable;

        private void Awake()
        {
        }

        public void Setup(Context context)
        {
            _context = context;

            // Inactive elements are dropped and the rest are sorted by sibling index, so
            // navigation skips hidden options and follows the hierarchy, not the order of this
            // array.
            _elements = new OptionElementControllerBase[]
                {
                    _BGMSoundSliderSlider, _SESoundSliderSlider, _vibrationSwitch, _battleCameraSwitch,
                    _windowSizeSwitch, _displayDropdown, _vsyncSwitch, _fpsSwitch, _languageButton
                }.Where(x => x.gameObject.activeSelf)
                .OrderBy(x => x.transform.GetSiblingIndex())
                .ToArray();

            _elements.ForEach(x => x.optionListController = this);

            // Up moves one element back and down one forward, and Change wraps past either end.
            _upButton.SetCallback(() => Change(-1));
            _downButton.SetCallback(() => Change(+1));
            _restoreDefaultButton.SetCallback(OnRestoreDefaultButton);

            AudioManager.Ins.SetCancelSE(AUDIO.ESE.SELECT);

            // Each index change gets the old and new values as a pair, and both are wrapped into
            // range again before the old element is deselected and the new one selected.
            _currentIndex
                .AsOldAndNew()
                .Subscribe(x =>
                {
                    int oldIndex = x.Item1.Wrap(0, _elements.Length);
                    int newIndex = x.Item2.Wrap(0, _elements.Length);
                    _elements[oldIndex].Deselect();
                    _elements[newIndex].Select();
                });

            //クリックでインデックスを変更できるように、イベントトリガー設定
            _elements.ForEach((x, i) => x.gameObject.AddComponent<EventTrigger>().AddCallback(EventTriggerType.PointerClick, _ => _currentIndex.Value = i));
            // The fps and vsync observers are registered before the views are built, so the engine
            // gets the saved values even if no switch is touched.
            SetupOnValueChanged();
            SetupOptionView();
            // The first element is selected directly because _currentIndex is already 0, and a
            // ReactiveProperty does not notify when it is set to the same value. With no active
            // elements, FirstOrDefault gives null and nothing is selected.
            _elements.FirstOrDefault()?.Select();

            _interactable.Value = true;

            // Labels are set after the views are built, and ChangeText calls the same method again
            // after a language change.
            SetText();
        }

        /// <summary>
        /// テキストの更新
        /// </summary>
        private void SetText()
        {
            // Every label is looked up in the INPUT string table by its localization key, so the
            // texts follow the language that is current when this runs.
            _BGMSoundSliderSlider.SetTextMain(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_01));
            _SESoundSliderSlider.SetTextMain(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_02));
            _vibrationSwitch.SetTextMain(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_03));
            _windowSizeSwitch.SetTextMain(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_04));
            _displayDropdown.SetTextMain(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_05));
            _vsyncSwitch.SetTextMain(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_06));
            _fpsSwitch.SetTextMain(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_07));
            _languageButton.SetTextMain(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_08));

            _buttonIndicator_Default.text = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_DEFAULT_E); //デフォルトに戻す
            _buttonIndicator_Back.text = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_BACK);  //戻る
            _buttonIndicator_returnTitle.text = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_TITLE); //タイトルへ戻る

            _battleCameraSwitch.SetTextMain(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_09));

            _optionTitle.text = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_TITLE); //OPTIONタイトル
        }

        /// <summary>
        /// リストのテキスト更新
        /// </summary>
        public void ChangeText()
        {
            SetText();
            // The Select query is lazy, so it looks up strings again in the current language each
            // time a switch enumerates it. The same list feeds all three on/off switches, and the
            // fps switch is left alone because its labels are plain numbers.
            IEnumerable<string> list = _onOffOptions.Select(x => UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, x.localizedText.ToString()));  //振動、バトルカメラ、垂直同期　共通
            _vibrationSwitch.SetStringList(list);
            _battleCameraSwitch.SetStringList(list);
            _vsyncSwitch.SetStringList(list);
            IEnumerable<string> resolutionList = _windowSizeOptions.Select(x => UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, x.localizedText.ToString())); //ウィンドウサイズ
            _windowSizeSwitch.SetStringList(resolutionList);
            // Rebuilds the language button so it shows the newly chosen language.
            SetupLanguageOption();
        }

        /// <summary>
        /// システムセーブデータ変更時処理登録
        /// </summary>
        private void SetupOnValueChanged()
        {
            // ObserveEveryValueChanged checks the value every frame and also emits the current
            // value when subscribed, so the saved fps is applied at once and again after each
            // change. AddTo ends both observers when this component is destroyed.
            SystemSaveDataManager.Ins.optionData.ObserveEveryValueChanged(x => x.fps)
                          .Subscribe(x => Application.targetFrameRate = x)
                          .AddTo(this);
            // A saved vsync of true sets vSyncCount to 1, for example, and false sets it to 0.
            SystemSaveDataManager.Ins.optionData.ObserveEveryValueChanged(x => x.vsync)
                          .Subscribe(x => QualitySettings.vSyncCount = x ? 1 : 0)
                          .AddTo(this);
        }

        /// <summary>
        /// Called from Setup and again from RestoreDefaultSetting, so every element is filled again
        /// from whatever the option data holds at that moment.
        /// </summary>
        private void SetupOptionView()
        {
            SetupGameModeOption();
            SetupCinematicOption();
            SetupClassicOption();
            Setup_BGMSoundSliderVolumeOption();
            Setup_SESoundSliderVolumeOption();
            SetupVibrationOption();   //振動設定
            SetupIllustOption();
            SetupAutoCharaSelectOption();
            SetupWindowSizeOption();
            SetupLanguageOption();
            SetupResolutionOption();
            SetupVsyncOption();
            SetupFpsSettingOption();
            SetupBattleCameraOption();
        }

        private void SetupGameModeOption()
        {

        }

        private void SetupCinematicOption()
        {

        }

        private void SetupClassicOption()
        {

        }

        /// <summary>
        /// BGM音量スピンコントローラーセットアップ
        /// </summary>
        private void Setup_BGMSoundSliderVolumeOption()
        {
            // The slider works from 0 to 100 while the save data holds 0 to 1. A saved 0.4 shows
            // as 40, and moving the slider to 75 stores 0.75 and applies it to the BGM at once,
            // with an OK sound as feedback.
            _BGMSoundSliderSlider.Setup(new OptionSliderController.SetupData
            {
                initValue = SystemSaveDataManager.Ins.optionData.BgmVolume * 100f,
                maxValue = 100f,
                onValueChange = x =>
                {
                    DebugLog.Log($"volume : {x}", DebugLog.LogColors.cyan);
                    SystemSaveDataManager.Ins.optionData.BgmVolume = x / 100f;
                    AudioManager.Ins.PlaySE(AUDIO.ESE.OK,false, 0, 1);
                    AudioManager.Ins.SetBGMVolume(SystemSaveDataManager.Ins.optionData.BgmVolume);
                }
            });
        }

        /// <summary>
        /// SE音量スピンコントローラーセットアップ
        /// </summary>
        private void Setup_SESoundSliderVolumeOption()
        {
            // This uses the same 0 to 100 slider against a 0 to 1 stored value as the BGM slider,
            // but the value is applied to sound effects.
            _SESoundSliderSlider.Setup(new OptionSliderController.SetupData
            {
                initValue = SystemSaveDataManager.Ins.optionData.SeVolume * 100f,
                maxValue = 100f,
                onValueChange = x =>
                {
                    DebugLog.Log($"volume : {x}", DebugLog.LogColors.cyan);
                    SystemSaveDataManager.Ins.optionData.SeVolume = x / 100f;
                    AudioManager.Ins.PlaySE(AUDIO.ESE.OK, false, 0, 1);
                    AudioManager.Ins.SetSEVolume(SystemSaveDataManager.Ins.optionData.SeVolume);
                }
            });
        }

        private void SetupVibrationOption()
        {
            // The vibration manager is brought in line with the saved flag before the switch is
            // built, so it is right even if the switch is never changed.
            VibrationManager.Ins.SetEnableVibration(SystemSaveDataManager.Ins.optionData.vibration);
            _vibrationSwitch.Setup(new OptionSwitchController.SetupData()
            {
                options = _onOffOptions.Select(x => UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, x.localizedText.ToString())),
                initIndex = ConvIndexToOnOffOption(SystemSaveDataManager.Ins.optionData.vibration),
                callback = x =>
                {
                    // Switch index 0 gives true and index 1 gives false. Turning vibration on also
                    // plays a sample vibration right away.
                    bool option = ConvOnOffOptionToIndex(x);
                    DebugLog.Log($"vibration : {option}", DebugLog.LogColors.cyan);
                    SystemSaveDataManager.Ins.optionData.vibration = option;
                    VibrationManager.Ins.SetEnableVibration(option);
                    AudioManager.Ins.PlaySE(AUDIO.ESE.OK, false, 0, 1);

                    if(option)
                        VibrationManager.Ins.StartVibration("System_001").Forget();
                }
            });
        }

        /// <summary>
        /// バトルカメラ設定
        /// </summary>
        private void SetupBattleCameraOption()
        {
            // This only stores the flag and plays the OK sound, so the setting takes effect
            // wherever BattleCamera is read.
            _battleCameraSwitch.Setup(new OptionSwitchController.SetupData()
            {
                options = _onOffOptions.Select(x => UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, x.localizedText.ToString())),
                initIndex = ConvIndexToOnOffOption(SystemSaveDataManager.Ins.optionData.BattleCamera),
                callback = x =>
                {
                    bool option = ConvOnOffOptionToIndex(x);
                    DebugLog.Log($"vibration : {option}", DebugLog.LogColors.cyan);
                    SystemSaveDataManager.Ins.optionData.BattleCamera = option;
                    AudioManager.Ins.PlaySE(AUDIO.ESE.OK, false, 0, 1);
                }
            });
        }

        private void SetupIllustOption()
        {

        }

        private void SetupAutoCharaSelectOption()
        {

        }

        private void SetupWindowSizeOption()
        {
            // Takes the largest target resolution by area that the display reports in
            // Screen.resolutions. For example, with targets of 1280x720, 1920x1080 and 2560x1440
            // on a display that goes up to 1920x1080, the result is 1920x1080. If nothing matches,
            // the default (0,0) is replaced by 1920x1080, and the value is fixed at setup and
            // captured by the callback.
            Vector2Int maxTargetReso = SystemSaveDataManager.Ins.targetResolutions.OrderByDescending(x => x.x * x.y).FirstOrDefault(x => Screen.resolutions.Any(r => r.width == x.x && r.height == x.y));

            if (maxTargetReso == default)
                maxTargetReso = new Vector2Int(1920,1080);

            _windowSizeSwitch.Setup(new OptionSwitchController.SetupData()
            {
                options = _windowSizeOptions.Select(x => UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, x.localizedText.ToString())),
                initIndex = Screen.fullScreen ? 0 : 1,
                callback = ((int _val) =>
                {
                    switch (_val)
                    {
                        //フルスクリーン
                        case 0:
                            // Going full screen also sets the largest supported resolution and
                            // updates the dropdown without firing its callback. The scroll view
                            // then centers the switch again on each of the next five Update
                            // frames.
                            Screen.SetResolution(maxTargetReso.x,maxTargetReso.y, true);
                            _displayDropdown.SetValueWithoutNotify(maxTargetReso);
                            this.UpdateAsObservable().Take(5).Subscribe(_ =>
                            {
                                _scrollRect.ScrollToCentering(_windowSizeSwitch.gameObject);
                            });
                            AudioManager.Ins.PlaySE(AUDIO.ESE.OK,false, 0, 1);
                            break;
                        //ウィンドウ
                        case 1:
                            // Windowed mode keeps the current width and height.
                            Screen.fullScreen = false;
                            AudioManager.Ins.PlaySE(AUDIO.ESE.OK, false, 0, 1);
                            break;
                    }
                }),
            });
            // Screen.fullScreen is polled every frame, and the property notifies only on a real
            // change, so the switch follows mode changes made outside this menu without running
            // its callback. The property starts at false and notifies on subscribe, so the switch
            // shows windowed first and moves to full screen on the first Update if the screen is
            // full screen.
            var isFullScreen = new BoolReactiveProperty();
            this.UpdateAsObservable().Subscribe(_ => isFullScreen.Value = Screen.fullScreen);
            isFullScreen.Subscribe( x => _windowSizeSwitch.ChangeValueWithoutNotify(x ? 0 : 1));
        }

        private void SetupLanguageOption()
        {
            // The button shows the current language and opens the language screen when it is
            // pressed.
            _languageButton.SetOptions(GameManager.Ins.LANG, () => OpenLangeScreen());
        }

        private void OpenLangeScreen()
        {
            // The option screen is moved away first, and then the language selection screen is
            // opened.
            OptionSceneController.Ins.ScreenControlAwayScreen();
            GameManager.Ins.OpenLanguageSelectScreen();
        }

        /// <summary>
        /// Calls Deselect and then Select, so the language button runs its selection handling again
        /// even if it is already the current element.
        /// </summary>
        public void SelectLangageButton()
        {
            _languageButton.Deselect();
            _languageButton.Select();
        }

        private void SetupResolutionOption()
        {
            // The dropdown starts on the real screen size instead of a saved value.
            var crntVec = new Vector2Int(Screen.width, Screen.height);
            _displayDropdown.SetOptions(
                SystemSaveDataManager.Ins.targetResolutions,
                crntVec,
                new UnityAction<int>(x =>
                {
                    // An index outside targetResolutions gives (0,0) and throws. A valid index
                    // applies its size and keeps the current full screen mode.
                    Vector2Int targetReso = SystemSaveDataManager.Ins.targetResolutions.ElementAtOrDefault(x);
                    DebugLog.Log($"{targetReso.x} x {targetReso.y}", DebugLog.LogColors.cyan);
                    if (targetReso == default)
                        throw new Exception("[OptionListController] No assumed resolution");
                    Screen.SetResolution(targetReso.x, targetReso.y, Screen.fullScreen);
                })
            );
            // Width and height are polled every frame, and CombineLatest sends the dropdown a new
            // size whenever either one changes, without firing its callback. Width is set first,
            // so a change from 1920x1080 to 1280x720 sends (1280,1080) and then (1280,720).
            var onWidth = new IntReactiveProperty(Screen.width);
            var onHeight = new IntReactiveProperty(Screen.height);
            this.UpdateAsObservable().Subscribe(_ =>
            {
                onWidth.Value = Screen.width;
                onHeight.Value = Screen.height;
            });
            Observable.CombineLatest(onWidth, onHeight, (w, h) => new Vector2Int(w, h))
                        .Subscribe(_displayDropdown.SetValueWithoutNotify);
        }

        private void SetupVsyncOption()
        {
            _vsyncSwitch.Setup(new OptionSwitchController.SetupData
            {
                options = _onOffOptions.Select(x => UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, x.localizedText.ToString())),
                initIndex = ConvIndexToOnOffOption(SystemSaveDataManager.Ins.optionData.vsync),
                callback = x =>
                {
                    bool option = ConvOnOffOptionToIndex(x);
                    DebugLog.Log($"vsync : {option}", DebugLog.LogColors.cyan);
                    // Only the save data is changed here, and the vsync observer from
                    // SetupOnValueChanged sets QualitySettings.vSyncCount.
                    SystemSaveDataManager.Ins.optionData.vsync = option;
                    // The fps switch is locked while vsync is on, because Unity ignores
                    // Application.targetFrameRate when vSyncCount is not zero.
                    _fpsSwitch.interactable = !option;
                }
            });
        }

        private void SetupFpsSettingOption()
        {
            // The lock is taken from the saved vsync, which the engine follows, so it is also correct
            // right after a restore to defaults.
            _fpsSwitch.interactable = !SystemSaveDataManager.Ins.optionData.vsync;
            _fpsSwitch.Setup(new OptionSwitchController.SetupData()
            {
                options = _fpsOptions.Select(x => $"{x}"),
                initIndex = _fpsOptions.IndexOfAsEnumerable(x => x == SystemSaveDataManager.Ins.optionData.fps),
                callback = x =>
                {
                                      AudioManager.Ins.PlaySE(AUDIO.ESE.OK, true, 0, 1);
                    // The chosen value goes into option data, and the fps observer sets
                    // Application.targetFrameRate. With options {30, 60, 120}, index 1 sets 60.
                    SystemSaveDataManager.Ins.optionData.fps = _fpsOptions[x];
                }
            });
        }

        public void OnRestoreDefaultButton()
        {
            // Input stays disabled while the confirmation dialog is open. Cancel re-enables it;
            // the OK path re-enables it after the restore.
            _interactable.Value = false;

            // On OK, the defaults are restored first and input is enabled afterwards, so elements
            // are not used while they are being filled again.
            var onOk = new UnityEvent();
            onOk.AddListener(() =>
            {
                RestoreDefaultSetting();
                _interactable.Value = true;
            });

            var onCancel = new UnityEvent();
            onCancel.AddListener(()=> _interactable.Value = true);

            // The confirmation text comes from the localized string table, and onCancel is passed
            // as the cancel handler.
            string str = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_DEFAULT);
            UtilityManager.Ins.AddEventListenerOnDialog(str, onOk, false, onCancel, null, false);

            _interactable.Value = false;
        }

        /// <summary>
        /// The order matters: the save data is reset first, the screen then goes full screen at the
        /// largest supported target resolution (chosen as in SetupWindowSizeOption), and only then
        /// does SetupOptionView fill the elements from the restored values. The fps and vsync
        /// observers pick up the restored values on a later frame.
        /// </summary>
        private void RestoreDefaultSetting()
        {
            /** セーブデータのオプションを初期化 **/
            SystemSaveDataManager.Ins.RestoreDefaultOptionSetting();

            Vector2Int targetReso = SystemSaveDataManager.Ins.targetResolutions.OrderByDescending(x => x.x * x.y).FirstOrDefault(x => Screen.resolutions.Any(r => r.width == x.x && r.height == x.y));
            if (targetReso == default)
                targetReso = new Vector2Int(1920, 1080);
            Screen.SetResolution(targetReso.x, targetReso.y, true);

            SetupOptionView();
        }

        private void LangChangeWarning()
        {
            // Shows the language change message in a dialog whose OK event has no listeners.
            string str = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CHANGE_LANGUAGE_MSG);

            var cc = new UnityEvent();
            UtilityManager.Ins.AddEventListenerOnDialog(str, cc, false, null, null, true);
        }

        public void ReturnTitleDialog()
        {
            // The panel is disabled and the current selection is saved before the dialog opens, so
            // the cancel path can restore both.
            SubWindowInitialize(true);

            AudioManager.Ins.PlaySE(AUDIO.ESE.OK, true, 0, 1);

            var onOk = new UnityEvent();
            var onCancel = new UnityEvent();
            // OK reloads the scene, while cancel turns the panel and its shortcuts back on.
            onOk.AddListener(() =>
            {
                ReturnTitle();
            });
            onCancel.AddListener(() =>
            {
                SubWindowInitialize(false);
            });
            UtilityManager.Ins.AddEventListenerOnDialog(UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_CONFIRM_RETURN_TITLE.ToString()), onOk, false, null, onCancel, false);
        }

        // ポップアップ表示開始/終了
        private void SubWindowInitialize(bool flg)
        {
            // Opening the popup moves the pointer away, clears the shortcut bar, blocks this
            // panel's CanvasGroup and remembers the selected object. A CanvasGroup must be on the
            // same GameObject.
            if (flg)
            {
                UtilityManager.Ins.AwayPointer();
                ShortCutUIManager.Ins.ClearShortCut();
                gameObject.GetComponent<CanvasGroup>().interactable = false;
                _prevTarget = EventSystem.current.currentSelectedGameObject;
            }
            else
            {
                // Closing the popup brings back the shortcuts through the OptionSceneController on
                // this GameObject and turns the CanvasGroup back on.
                gameObject.GetComponent<OptionSceneController>().SetShortCut(COMDATA.EUITYPE.CHECK, COMDATA.ESLIDER.BGM);
                gameObject.GetComponent<CanvasGroup>().interactable = true;
                // Only a saved Button or Slider is selected again, and any other selectable stays
                // unselected.
                if (_prevTarget != null)
                {
                    if (_prevTarget.GetComponent<Button>() != null)
                        _prevTarget.GetComponent<Button>().Select();
                    if (_prevTarget.GetComponent<Slider>() != null)
                        _prevTarget.GetComponent<Slider>().Select();
                }
            }
        }

        public void ReturnTitle()
        {
            // Reloads the active scene by name, so all state built by Setup is dropped and built
            // again when the scene loads.
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Index 0 gives true and any other index gives false, for example 0 becomes true and 1
        /// becomes false.
        /// </summary>
        private bool ConvOnOffOptionToIndex(int i)
        {
            bool op;
            if (i == 0)
            {
                op = true;
            }
            else
            {
                op = false;
            }
            return op;
        }

        /// <summary>
        /// The inverse of ConvOnOffOptionToIndex: true gives 0 and false gives 1, so the two
        /// helpers round-trip.
        /// </summary>
        private int ConvIndexToOnOffOption(bool source)
        {
            if (!source)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Available from the inspector context menu, and Unity also runs it through Reset. It
        /// fills _elements with every child element, active or not, but Setup replaces that list at
        /// runtime.
        /// </summary>
        [ContextMenu("リスト要素取得")]
        private void ResetElements() => _elements = GetComponentsInChildren<OptionElementControllerBase>();
        private void Reset()
        {
            ResetElements();
        }

        /// <summary>
        /// Input is ignored while the current element reports isBusy. Otherwise Mathf.Repeat wraps
        /// the index: with 5 elements, 0 - 1 becomes 4 and 4 + 1 becomes 0.
        /// </summary>
        private void Change(int add)
        {
            if (currentElement.isBusy)
                return;

            _currentIndex.Value = (int)Mathf.Repeat(_currentIndex.Value + add, _elements.Length);
        }

        /// <summary>
        /// Data passed in by the caller of Setup and stored in _context.
        /// </summary>
        public class Context
        {
            public bool isFromTitle = false;
        }

    }
}
