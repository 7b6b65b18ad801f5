/*
 * Drives one modal confirm dialog. Msg locks the main and sub screens and registers the OK button,
 * plus the Cancel button unless okonly is set, with ShortCutUIManager so their shortcuts call
 * OnDialogOK and OnDialogCancel. It then focuses OK and fills in the texts. Callers attach
 * behaviour through SetOkEvent and SetCancelEvent, or through the Button,
 * ButtonIndicatorController or fresh EventTrigger that the getters return. Either handler plays a
 * sound, invokes the stored main event and then its end event, unlocks the screens and hides
 * GameManager's DialogContainer.
 */
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CALBETEC.UI;


public class DialogContainerManager : SingletonMonoBehaviour<DialogContainerManager>
{
    [SerializeField]
    private GameObject _textDiscription;
    [SerializeField]
    private GameObject _text_OK;
    [SerializeField]
    private GameObject _text_Cancel;
    [SerializeField]
    private GameObject _button_OK;
    [SerializeField]
    private GameObject _image_OK;
    [SerializeField]
    private GameObject _button_Cancel;
    [SerializeField]
    private GameObject _image_Cancel;
    [SerializeField]
    private GameObject _image_Background;

    [SerializeField] 
    private Sprite _sprite_OK;
    [SerializeField]
    private Sprite _sprite_Cancel;

    [SerializeField]
    private ButtonIndicatorController _button_OK_C;
    [SerializeField]
    private ButtonIndicatorController _button_Cancel_C;

    [SerializeField]
    private Button _button_OK_B;
    [SerializeField]
    private Button _button_Cancel_B;

    /// <summary>
    /// Stored by SetOkEvent and invoked by OnDialogOK, which then removes its listeners, so a
    /// listener added to it fires for at most one OK press.
    /// </summary>
    UnityEvent _okEvent;
    UnityEvent _okEnddEvent;

    /// <summary>
    /// Stored by SetCancelEvent; unlike the OK event, OnDialogCancel does not clear its listeners
    /// after invoking it.
    /// </summary>
    UnityEvent _cancelEvent;
    UnityEvent _cancelEndEvent;

    void Awake()
    {

    }

    public void Msg(string msg, string ok = "", string cancel = "", bool ReverseFlg = false, bool okonly = false)
    {
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(false);

        _textDiscription.GetComponent<TextMeshProUGUI>().lineSpacing = 40;

        // On a device whose name contains "switch" in any case, OK and Cancel trade places when OK
        // sits left of Cancel, which puts OK on the right; the position check makes the swap
        // happen once and not flip back on later calls.
        if (SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("switch", System.StringComparison.OrdinalIgnoreCase))
        {
            if(_button_OK.transform.localPosition.x < _button_Cancel.transform.localPosition.x)
            {
                Vector3 tempPos = _button_Cancel.transform.localPosition;

                _button_Cancel.transform.localPosition = _button_OK.transform.localPosition;
                _button_OK.transform.localPosition = tempPos;
            }
        }

        // SetConsole returns the object to focus, and its bottom-right shortcut with the localized
        // submit label calls OnDialogOK.
        GameObject selectContent = SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_button_OK, ESHORTCUTLAYOUT.BOTTOM_R, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_SUBMIT.ToString()),
            true, false, "", false, false, false, 1, () => { OnDialogOK(); });

        // 決定ボタンにフォーカスをセットする
        EventSystem.current.SetSelectedGameObject(selectContent);

        // キャンセルボタン有効化
        if (!okonly)
        {
            SingletonMonoBehaviour<ShortCutUIManager>.Ins.SetConsole(_button_Cancel, ESHORTCUTLAYOUT.BOTTOM_L, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_CANCEL.ToString()),
            true, false, "", false, false, false, 1, () => { OnDialogCancel(); });
        }
        else
        {
            // With no Cancel button, the OK button is centred horizontally and keeps its height.
            selectContent.transform.localPosition = new Vector3(0, selectContent.transform.localPosition.y);
        }

        // ボタンを逆転させるか
        if (!ReverseFlg)
        {
            // ReverseFlg only swaps the sprites of the two images; the button positions and the
            // callbacks tied to each button stay as they are.
            _image_OK.GetComponent<Image>().sprite = _sprite_OK;
            _image_Cancel.GetComponent<Image>().sprite = _sprite_Cancel;
        }
        else
        {
            _image_OK.GetComponent<Image>().sprite = _sprite_Cancel;
            _image_Cancel.GetComponent<Image>().sprite = _sprite_OK;
        }


        // An empty string leaves the text from the previous dialog in place, so msg, ok and cancel
        // each overwrite their text only when given.
        if (msg != "")
        {
            _textDiscription.GetComponent<TextMeshProUGUI>().text = msg;
        }

        if (ok != "")
        {
            _text_OK.GetComponent<TextMeshProUGUI>().text = ok;
        }

        if (cancel != "")
        {
            _text_Cancel.GetComponent<TextMeshProUGUI>().text = cancel;
        }

    }

    public void SetOKOnly()
    {
        // Replaces every listener on the Cancel Button with an empty method, so clicking it does
        // nothing.
        GetButtonCancel().RemoveAllAndAddListener(() => { Dummy(); });      // gにコールバックをセットし直すしかない
    }

    public void SetNormal()
    {

    }

    private void Dummy()
    {

    }

    public Button GetButtonOK()
    {
        Debug.Log("==> Call GetButtonOK");
        return _button_OK_B;
    }

    public Button GetButtonCancel()
    {
        Debug.Log("==> Call GetButtonCancel");
        return _button_Cancel_B;
    }

    /// <summary>
    /// Both controller getters clear the controller's existing callback before returning it, so the
    /// callback the caller sets next is the only one.
    /// </summary>
    public ButtonIndicatorController GetButtonControllerOK()
    {
        Debug.Log("==> Call GetButtonControllerOK");
        _button_OK_C.RemoveCallback();
        return _button_OK_C;
    }
    public ButtonIndicatorController GetButtonControllerCancel()
    {
        Debug.Log("==> Call GetButtonControllerCancel");
        _button_Cancel_C.RemoveCallback();
        return _button_Cancel_C;
    }

    /// <summary>
    /// Destroys any EventTrigger already on the background and returns a newly added one, so
    /// entries from a previous dialog are not kept; the OK and Cancel getters below follow the same
    /// pattern.
    /// </summary>
    public EventTrigger GetEventListenerBackGround()
    {
        Debug.Log("==> Call GetEventListenerBackGround");
        if (_image_Background.GetComponent<EventTrigger>() != null)
        {
            Destroy(_image_Background.GetComponent<EventTrigger>());
        }

        return _image_Background.AddComponent<EventTrigger>();
    }

    public EventTrigger GetEventListenerOK()
    {
        Debug.Log("==> Call GetEventListenerOK");
        if (_button_OK.GetComponent<EventTrigger>() != null)
        {
            Destroy(_button_OK.GetComponent<EventTrigger>());
        }

        return _button_OK.AddComponent<EventTrigger>();
    }

    public EventTrigger GetEventListenerCancel()
    {
        Debug.Log("==> Call GetEventListenerCancel");
        if (_button_Cancel.GetComponent<EventTrigger>() != null)
        {
            Destroy(_button_Cancel.GetComponent<EventTrigger>());
        }

        return _button_Cancel.AddComponent<EventTrigger>();
    }


    public void SetOkEvent(UnityEvent OkEvent, UnityEvent unityEventEnd)
    {
        _okEvent = OkEvent;
        _okEnddEvent = unityEventEnd;
    }

    public void SetCancelEvent(UnityEvent cancelEvent, UnityEvent unityEvent)
    {
        _cancelEvent = cancelEvent;
        _cancelEndEvent = unityEvent;
    }

    private void OnDialogOK()
    {
        Debug.Log("==> Call OnDialogOK");

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.OK);

        // The main event runs before the end event, and either one is skipped if it was never set.
        if (_okEvent != null)
        {
            _okEvent.Invoke();
            _okEvent.RemoveAllListeners();
        }

        if (_okEnddEvent != null)
        {
            _okEnddEvent.Invoke();
        }

        // Releases the screen lock taken at the start of Msg before the container is hidden.
        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(true);

        // 非表示
        SingletonMonoBehaviour<GameManager>.Ins.DialogContainer.SetActive(false);
    }

    private void OnDialogCancel()
    {
        Debug.Log("==> Call OnDialogCancel");

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.CANCEL);

        if (_cancelEvent != null)
        {
            _cancelEvent.Invoke();
        }

        if (_cancelEndEvent != null)
        {
            _cancelEndEvent.Invoke();
        }

        SingletonMonoBehaviour<GameManager>.Ins.FoceScreenControl_Main_Sub(true);

        // 非表示
        SingletonMonoBehaviour<GameManager>.Ins.DialogContainer.SetActive(false);
    }
}
