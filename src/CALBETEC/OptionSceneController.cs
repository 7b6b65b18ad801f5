/*
 * Sets up and runs the options screen. Initialize takes the caller's input, builds the option list
 * from scene arguments, and wires the close, return-to-title and retire buttons plus controller
 * shortcuts. Two conditions decide which buttons show and which shortcuts exist: whether the
 * screen was opened from the title, and whether the save data's DungeonFlg is set. Closing saves
 * system data, clears shortcuts, fires the end event and has GameManager close the screen. Other
 * screens call ScreenControlAwayScreen and ScreenControlReturnScreen to block and restore input
 * here.
 */
using System;
using Common;
using CALBETEC.Option;
using CALBETEC.UI;
using COMDATA;
using TMPro;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Cysharp.Threading.Tasks;
using CALBETEC;
using UniRx;

namespace CALBETEC
{
	/// <summary>
	/// Input for Initialize. EndEvent is invoked on close, and TITLEOP set to true hides the
	/// return-to-title and retire buttons and skips their shortcuts.
	/// </summary>
	public class OptionSceneController_In
    {
        public COMDATA.EOPTAB eOPTAB = 0;
        public UnityEvent EndEvent = new UnityEvent();
        public bool TITLEOP = false;
    }

    public class OptionSceneController : SingletonMonoBehaviour<OptionSceneController>
    {
        [SerializeField]
        private OptionListController _optionList;
        [SerializeField] private ButtonIndicatorController _closeButton;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private ButtonIndicatorController _buttonReturnTitle;
        [SerializeField] private ButtonIndicatorController _buttonRetire_ind;

        [SerializeField] private GameObject _buttonReturn;
        [SerializeField] private GameObject _buttonClose;
        [SerializeField] private GameObject _buttonDefault;
        [SerializeField] private GameObject _buttonRetire;

        [SerializeField] private GameObject _debugCanvas;
        [SerializeField] private GameObject _debugEnableButton;

        public UnityEngine.UI.Image ProgressImage;
        private GameObject _returnShortCut;
        private OptionSceneController_In _optionManager_In;

        /// <summary>
        /// Scene arguments looked up through Common.SceneManager. Their context is handed to the
        /// option list.
        /// </summary>
        public class Args : Common.SceneManager.ISceneArgs
        {
            public Action onClose;
            public CALBETEC.Option.OptionListController.Context context = new OptionListController.Context();
        }

        public SceneNames sceneName { get; }

        // タイトルに戻るか
        public bool ResetTitle
        {
            get;
            set;
        }

        /// <summary>
        /// Falls back to a new T when SceneManager holds no arguments, so Initialize always has a
        /// context to set up.
        /// </summary>
        protected T GetArgs<T>() where T : class, Common.SceneManager.ISceneArgs, new()
        {
            var args = SingletonMonoBehaviour<Common.SceneManager>.Ins.GetArgs<T>(sceneName);
            if (args == null)
            {
                args = new T();
            }

            return args;
        }

        public void Initialize(OptionSceneController_In optionManager_In)
        {
            var args = GetArgs<Args>();

            _optionManager_In = optionManager_In;

            // The title flag from the input overrides whatever the scene arguments carried.
            args.context.isFromTitle = optionManager_In.TITLEOP;

            _optionList.Setup(args.context);
            // The canvas group follows the list's interactable stream, so the whole screen locks
            // while the list reports itself non-interactable.
            _optionList.interactable
                .Subscribe(x => { _canvasGroup.interactable = x; });

            _closeButton.SetCallback(async () =>
            {
                // A close while the current option element is busy is ignored entirely: nothing is
                // saved and the screen stays open.
                if (_optionList.currentElement.isBusy) return;
                // System data is saved before the end event runs and the screen closes.
                SingletonMonoBehaviour<SystemSaveDataManager>.Ins.SaveSystemData();

                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
                if (_optionManager_In.EndEvent != null) _optionManager_In.EndEvent.Invoke();
                SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(1);
                SingletonMonoBehaviour<GameManager>.Ins.CloseOptionScreen();
            });

            if (!_optionManager_In.TITLEOP)
            {
                _buttonReturnTitle.SetCallback(() =>
                {
                    _optionList.ReturnTitleDialog();
                });

                // Retire is offered only when save data exists and DungeonFlg is set. Otherwise
                // its button is hidden.
                var _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
                if (_saveData != null && _saveData.DungeonFlg)
                {
                    _buttonRetire_ind.SetCallback(() =>
                    {
                        onRetire();
                    });
                }
                else
                {
                    _buttonRetire.gameObject.SetActive(false);
                }
            }
            else
            {
                _buttonReturn.gameObject.SetActive(false);
                _buttonRetire.gameObject.SetActive(false);
            }

            // Shortcuts are registered after the buttons are configured, because SetShortCut reads
            // the same TITLEOP and DungeonFlg conditions.
            SetShortCut();

            // In beta builds, clicking the debug button opens the debug canvas.
            if (SingletonMonoBehaviour<GameManager>.Ins.SwitchBeta)
            {
                AddEventListenerOnButton(_debugEnableButton,_ => OnDebugEnabled());
            }
        }

        /// <summary>
        /// Shortcut version of the close button. When ResetTitle is true, it goes back to the title
        /// through OptionListController instead of closing the option screen.
        /// </summary>
        private void CloseButtn()
        {
            if (_optionList.currentElement.isBusy) return;
            SingletonMonoBehaviour<SystemSaveDataManager>.Ins.SaveSystemData();

            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true);
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            if (_optionManager_In.EndEvent != null) _optionManager_In.EndEvent.Invoke();
            if (ResetTitle)
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(1);
                SingletonMonoBehaviour<OptionListController>.Ins.ReturnTitle();
            }
            else
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.DungeonShourtCutControl(1);
                SingletonMonoBehaviour<GameManager>.Ins.CloseOptionScreen();
            }
        }


        /// <summary>
        /// Opens a confirm dialog with the localized retire message. Its two OK listeners are added
        /// in this order: close the option screen, then open the guild screen through
        /// DungeonManager. Cancel gets an empty event.
        /// </summary>
        private void onRetire()
        {
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, false);
            UnityEvent unityEventOk = new UnityEvent();
            UnityEvent unityEventCancel = new UnityEvent();
            unityEventOk.AddListener(() =>
            {
                ScreenClose();
            });
            unityEventOk.AddListener(() =>
            {
                var dungeonManager = SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins;
                dungeonManager.OpenGuildScreen();
            });
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDialog(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_RETIRE_MESSAGE.ToString()),
                unityEventOk, false, unityEventCancel, null, false);
        }

        private void ScreenClose()
        {
            GameManager gameManager = SingletonMonoBehaviour<GameManager>.Ins;
            gameManager.CloseOptionScreen();
        }

        private Button GetButton(GameObject obj)
        {
            return obj.GetComponent<Button>();
        }

        /// <summary>
        /// Clears every shortcut and then registers the following. Finish and restore-defaults go
        /// bottom right. Return-to-title goes bottom left unless the screen was opened from the
        /// title. Retire goes bottom right only while DungeonFlg is set. Called again from the
        /// language screen when it closes back to the options.
        /// </summary>
        public void SetShortCut(EUITYPE eUITYPE = EUITYPE.CHECK, ESLIDER eSLIDER = ESLIDER.BGM)
        {
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.ClearShortCut();
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonClose, ESHORTCUTLAYOUT.BOTTOM_R,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,
                    ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_OPTIONFINISH.ToString()), false,
                false, "", false, false,
                false, 1f, () => CloseButtn());

            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonDefault, ESHORTCUTLAYOUT.BOTTOM_R,
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,
                    ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OPTION_DEFAULT_E.ToString()), false,
                false, "", false, false,
                false, 1f, () =>
                {
                    SingletonMonoBehaviour<OptionListController>.Ins.OnRestoreDefaultButton();
                });

            if (!_optionManager_In.TITLEOP)
            {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonReturn, ESHORTCUTLAYOUT.BOTTOM_L,
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,
                        ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_TITLE
                            .ToString()), false, false, "", false, false, false, 1f, () =>
                    {
                        SingletonMonoBehaviour<OptionListController>.Ins.ReturnTitleDialog();
                    });
            }

            var _saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

            if (_saveData != null && _saveData.DungeonFlg)
            {
                SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_buttonRetire, ESHORTCUTLAYOUT.BOTTOM_R,
                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT,
                        ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_RETIRE
                            .ToString()), false, false,
                    "", false, false, false, 1f,
                    () =>
                    {
                        onRetire();
                    });
            }
        }

        public void ChangeText()
        {
            SingletonMonoBehaviour<OptionListController>.Ins.ChangeText();
        }

        /// <summary>
        /// Any existing EventTrigger is destroyed and a fresh one added, so repeated calls leave
        /// only this click listener on the object.
        /// </summary>
        private void AddEventListenerOnButton(GameObject game, Action<PointerEventData> action)
        {
            if (game.GetComponent<EventTrigger>() != null)
            {
                Destroy(game.GetComponent<EventTrigger>());
            }
            game.AddComponent<EventTrigger>().AddPointerClickListener(action);
        }

        public void OnDebugEnabled()
        {
            Debug.Log("==> Call OnDebugEnabled");
            _debugCanvas.SetActive(true);
        }

        public void ScreenControlAwayScreen()
        {
            GetComponent<CanvasGroup>().interactable = false;
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        /// <summary>
        /// Besides restoring input, it reselects the language button, since it is called when the
        /// language screen closes back to the options.
        /// </summary>
        public void ScreenControlReturnScreen()
        {
            GetComponent<CanvasGroup>().interactable = true;
            GetComponent<CanvasGroup>().blocksRaycasts = true;

            SingletonMonoBehaviour<OptionListController>.Ins.SelectLangageButton();
        }
    }
}
