/*
 * Controls the option button. Initialize wires the on-screen button, the button indicator and a
 * shortcut console entry so that each one opens the option screen through OnOpenOption. Before
 * opening the screen, OnOpenOption runs and then clears any listeners queued on unityEvent. The
 * switch methods show or hide the shortcut object that SetIcon creates, based on tutorial state
 * and per-screen lists from the system variable master.
 */
using System;
using System.Linq;
using CALBETEC.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class OptionButtonManager : SingletonMonoBehaviour<OptionButtonManager> {
    [SerializeField]
    private GameObject _option;

    [SerializeField]
    private ButtonIndicatorController _option_C;

    private GameObject _optionShortCutObject;
    /// <summary>
    /// Listeners added here run once, on the next option open, and are then removed. Setting
    /// unityEventFlg alongside them makes that call report true.
    /// </summary>
    public UnityEvent unityEvent { get; set; } = new UnityEvent();

    public bool unityEventFlg;
    /// <summary>
    /// Returns null for a null object instead of throwing.
    /// </summary>
    private CanvasGroup GetCanvasGroup(GameObject obj) => obj?.GetComponent<CanvasGroup>();

    public void Initialize()
    {
        Debug.Log("Opetionmanager.initialize1");

        // ボタンのクリックイベントリスナーを登録
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnButton(this._option, delegate (PointerEventData _) {
            OnOpenOption();
        });
        Debug.Log("Opetionmanager.initialize2");

        this._option_C.SetCallback(delegate {
            OnOpenOption();
        });
        Debug.Log("Opetionmanager.initialize2");

        this.SetIcon();
        Debug.Log("Opetionmanager.initialize3");

    }

    /// <summary>
    /// Acts on the _option button itself, not on the shortcut object that the switch methods
    /// toggle.
    /// </summary>
    public void HideIcon()
    {
        _option.GetComponent<CanvasGroup>().alpha = 0f;
        GetCanvasGroup(_option).blocksRaycasts = false;
        GetCanvasGroup(_option).interactable = false;
    }

    public void SetIcon()
    {
        Debug.Log("SetIcon1");

        // Destroying the previous shortcut first keeps repeated SetIcon calls from leaving several
        // option shortcuts on screen.
        if (_optionShortCutObject != null)
        {
            GameObject.Destroy(_optionShortCutObject);
            _optionShortCutObject = null;
        }
        _optionShortCutObject = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_option, ESHORTCUTLAYOUT.OPTION, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_OPTION.ToString()), false, false, "", false, false, false, 1f, delegate
        {
            OnOpenOption();
        }, false, false);
        Debug.Log("SetIcon2");

        // A newly created shortcut always starts hidden; a later SwitchOptionButton or
        // ForceSwitchOptionButton(true) call must reveal it.
        ForceSwitchOptionButton(false);
    }
    /// <summary>
    /// Invokes whatever is registered, then removes the listeners so each registration fires only
    /// once. It returns unityEventFlg and clears it, so only one call reports true.
    /// </summary>
    public bool onCallCommonEventCall()
    {
        var c = unityEvent.GetPersistentEventCount();

        unityEvent.Invoke();
        unityEvent.RemoveAllListeners();

        if (unityEventFlg)
        {
            unityEventFlg = false;
            return true;
        }
        return false;
    }

   public void OnOpenOption()    {
        onCallCommonEventCall();
        Debug.Log("==> Call OnOptionButton");
        OpenOption();
                                    }

    private void OpenOption() {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK, true, 0, 1f);
        SingletonMonoBehaviour<GameManager>.Ins.OpenOptionScreen(false);
    }

    public void SwitchOptionButton(COMDATA.ESCREEN eSCREEN)
    {
        // The checks run in a fixed order. The tutorial always hides the shortcut; a screen in
        // InactiveScreens leaves the current state untouched; a null shortcut does nothing.
        // Otherwise the shortcut is shown only when SHOWOPTIONs contains the screen. For example,
        // a screen listed in both InactiveScreens and SHOWOPTIONs keeps whatever visibility it
        // already had.
        if(SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial()){
            _optionShortCutObject.GetComponent<CanvasGroup>().alpha = 0f;
            _optionShortCutObject.GetComponent<CanvasGroup>().interactable = false;
            _optionShortCutObject.GetComponent<CanvasGroup>().blocksRaycasts = false;                
            return;
        }
        SYS.SystemVariableMaster systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
        if(systemVariableMaster.OptionButtonPrm.InactiveScreens.Contains(eSCREEN))
        {
            return;
        }
        if(_optionShortCutObject == null)
        {
            return;
        }
        if (systemVariableMaster.OptionButtonPrm.SHOWOPTIONs.Count((COMDATA.ESCREEN o) => o == eSCREEN) > 0)
        {
            Debug.Log("SwitchOptionButton true" + eSCREEN.ToString());
            _optionShortCutObject.GetComponent<CanvasGroup>().alpha = 1f;
            _optionShortCutObject.GetComponent<CanvasGroup>().interactable = true;
            _optionShortCutObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            return;
        }
        Debug.Log("SwitchOptionButton false" + eSCREEN.ToString());
        _optionShortCutObject.GetComponent<CanvasGroup>().alpha = 0f;
        _optionShortCutObject.GetComponent<CanvasGroup>().interactable = false;
        _optionShortCutObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void ForceSwitchOptionButton(bool flg)
    {
        if (SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
        {
            flg = false;
        }

        Debug.Log("ForceSwitchOptionButton Flg" + flg.ToString());

        if (_optionShortCutObject == null)
        {
            return;
        }

        // Only the showing branch touches this manager's own CanvasGroup, making it interactable;
        // hiding leaves it as it was.
        if (flg)
        {
            GetCanvasGroup(base.gameObject).interactable = true;
            _optionShortCutObject.GetComponent<CanvasGroup>().alpha = 1f;
            _optionShortCutObject.GetComponent<CanvasGroup>().interactable = true;
            _optionShortCutObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
        else
        {
            _optionShortCutObject.GetComponent<CanvasGroup>().alpha = 0f;
            _optionShortCutObject.GetComponent<CanvasGroup>().interactable = false;
            _optionShortCutObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }
}
