/*
 * Drives one on-screen shortcut hint: an icon bound to an input action through
 * ButtonIndicatorController, a label, an optional hold progress base and particle blinker, and a
 * base image whose CanvasGroup alpha is toggled. Awake hides the base, and Initialize then binds
 * the action, sizes the icon for the device and key, and sets the label and hold visuals.
 * Initialize also subscribes to two streams for this object's lifetime. A main-player input press
 * calls ChangeBase(true), which shows the base only when Initialize got ba, and a device icon
 * change calls ChangeBase(), which hides it off keyboard.
 */
using System;
using System.Linq;
using Controller;
using COMDATA;
using DG.Tweening;
using CALBETEC;
using CALBETEC.UI;
using Common;
using SYS;
using CHAR;
using System.Text.Json;
using Encoding = System.Text.Encoding;
using CUT;
using Cysharp.Threading.Tasks;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;
using TMPro;
using UnityEngine.InputSystem;
using UniRx;
using UniRx.Triggers;


public class ShortCutIconManager : MonoBehaviour
{
    [SerializeField]
    private Image _shortCutIcon;
    [SerializeField]
    private TextMeshProUGUI _shortCutName;
    [SerializeField]
    private ButtonIndicatorController _indicator;

    public SYS.ESHORTCUT eSHORTCUT;

    /// <summary>
    /// ProgressImage
    /// </summary>
    public Image ProgressImage;

    /// <summary>
    ///  ProgressImage
    /// </summary>
    [SerializeField]
    private Image ProgressImageBase;

    /// <summary>
    /// パーティクル
    /// </summary>
    [SerializeField]
    private GameObject _holdBlinker;

    [SerializeField]
    private InputActionReference _checkSubmit;

    [SerializeField]
    private GameObject _buttonImage;

    [SerializeField]
    private Image _imageFream;

    [SerializeField]
    private InputActionReference _mainPlayerInput;

    //ベース画像切り替えフラグ
    private bool _bAflg = false;

    public void Awake()
    {
        //表示を消しておく
        _buttonImage.GetComponent<CanvasGroup>().alpha = 0.0f;
    }

    /// <summary>
    /// ベース画像の表示
    /// </summary>
    public void SetBGImage()
    {
        //表示を出現
        _buttonImage.GetComponent<CanvasGroup>().alpha = 1.0f;
    }

    /// <summary>
    /// ベース画像の非表示
    /// </summary>
    public void HideBGImage()
    {
        //表示を消しておく
        _buttonImage.GetComponent<CanvasGroup>().alpha = 0.0f;
    }

    /// <summary>
    /// アイコンの非表示
    /// </summary>
    public void HideIcon()
    {
        //表示を消しておく
        _imageFream.enabled = false;
        _shortCutIcon.enabled = false;
    }

    /// <summary>
    /// True only when the indicator's current action is the same reference as _checkSubmit.
    /// </summary>
    public bool IsAbutton()
    {
        bool bCheck = false;

        if (_indicator.GetAction() == _checkSubmit)
        {
            bCheck = true;
        }

        return bCheck;
    }

    /// <summary>
    /// ショートカットのセットアップ
    /// </summary>
    /// <param name="inputAction"></param>
    /// <param name="shortcutname"></param>
    public void Initialize(InputActionReference inputAction, string shortcutname = "XXXX", bool hold = false, bool holdblink = false, ControllerObjectBase.ActionKeyName keyName = ControllerObjectBase.ActionKeyName.None, float size = 1.0f, bool ba = false)
    {
        _bAflg = ba;

        _indicator.SetAction(inputAction);
        // The size argument scales the icon only when the current device layout is not derived
        // from the keyboard layout. The device checks below run afterwards and can overwrite this
        // scale.
        if (!InputSystem.IsFirstLayoutBasedOnSecond(SingletonMonoBehaviour<GameControllerIconsManager>.Ins.DeviceLayoutName, GameControllerIconsManager.keyboardName))
        {
            _shortCutIcon.transform.localScale = new Vector3(size, size);
        }

        if (SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("Keyboard", StringComparison.OrdinalIgnoreCase))
        {
            // On keyboard, the three listed keys get a fixed 1.5 scale and a -42 x offset,
            // replacing any size argument; other keys keep their current transform.
            switch (keyName)
            {
                case ControllerObjectBase.ActionKeyName.TargetH:
                case ControllerObjectBase.ActionKeyName.TabL1R1:
                case ControllerObjectBase.ActionKeyName.PartyV:
                    _shortCutIcon.transform.localScale = new Vector3(1.5f, 1.5f);
                    _shortCutIcon.transform.localPosition = new Vector3(-42.0f, 0.0f);
                    break;
                default:
                    break;
            }
        }
        else
        {
            if (keyName == ControllerObjectBase.ActionKeyName.TabL1R1)
            {
                _shortCutIcon.transform.localScale = new Vector3(2.0f, 2.0f);
                _shortCutIcon.transform.localPosition = new Vector3(-42.0f, 0.0f);
            }
        }

        // Runs after the key checks, so on devices whose name contains switch it sets the final
        // scale for these actions. Shoulder buttons get 1.5 scale and a -45 offset, and triggers
        // get 1.25 scale with position unchanged. Matching uses the reference's string form.
        if(SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("switch", StringComparison.OrdinalIgnoreCase))
        {
            if (inputAction != null)
            {
                if (inputAction.ToString() == "FTD_Default:UI/RB" || inputAction.ToString() == "FTD_Default:UI/LB")
                {
                    _shortCutIcon.transform.localScale = new Vector3(1.5f, 1.5f);
                    _shortCutIcon.transform.localPosition = new Vector3(-45.0f, 0.0f);
                }
                else if (inputAction.ToString() == "FTD_Default:UI/RT" || inputAction.ToString() == "FTD_Default:UI/LT")
                {
                    _shortCutIcon.transform.localScale = new Vector3(1.25f, 1.25f);        
                }
            }
        }

        _shortCutName.text = shortcutname;

        _indicator.SetOverRideKey(keyName);

        //長押し？？
        if (hold)
        {
            // Under hold, the base image is shown only for keyboard devices; elsewhere it keeps
            // the alpha it already had. Without hold, the else branch hides the progress base
            // instead.
            if (SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("Keyboard", StringComparison.OrdinalIgnoreCase))
            {
                //表示を出しておく
                _buttonImage.GetComponent<CanvasGroup>().alpha = 1.0f;
            }
        }
        else
        {
            //表示を消しておく
            ProgressImageBase.GetComponent<CanvasGroup>().alpha = 0.0f;
        }

        //自機長押し中？
        if (holdblink)
        {
            //パーティクル再生
            _holdBlinker.GetComponent<ParticleSystem>().Play();
        }

         // Polls each frame whether the main player action triggered in that frame and passes on
         // only true frames. Each Initialize call adds this subscription and the one below again,
         // and AddTo disposes them with this object.
         this.UpdateAsObservable()
            .Select(_ => _mainPlayerInput.action.triggered)
            .Where((x) => x).Subscribe((x) =>
            {
                DebugLog.Log($"InputMonitoring Enable PlayerInput: {x}");

                //ベース変更
                ChangeBase(true);
            }).AddTo(this);

        SingletonMonoBehaviour<GameControllerIconsManager>.Ins.onChangeIcon
                      .Subscribe((_) =>
                      {

                          ChangeBase();

                      }).AddTo(this);

        //ショートカット＝長押し＝メニュー拡張
        if (SingletonMonoBehaviour<GameManager>.Ins.ShortCutHidden && hold)
        {
            // Reached only when the game hides shortcuts and this is a hold shortcut. The whole
            // widget goes transparent unless a SAVELOAD screen is among the current screens.
            if (SingletonMonoBehaviour<GameManager>.Ins.CURRENT_SCREENs.Count(sc => sc == ESCREEN.SAVELOAD) == 0)
            {
                //自身を非表示に
                this.gameObject.GetComponent<CanvasGroup>().alpha = 0.0f;
            }
        }
    }

    /// <summary>
    /// Only hides: on a keyboard device the base keeps its current alpha, and on any other device
    /// it is hidden.
    /// </summary>
    private void ChangeBase()
    {
        DebugLog.Log("_mainPlayerInput: " + SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice());

        if (!SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains(GameControllerIconsManager.keyboardName, StringComparison.OrdinalIgnoreCase))
        {
            //ベース非表示
            HideBGImage();
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="flg"></param>
    public void ChangeBase(bool flg)
    {
        // Both conditions must hold to show the base; for example, with ba false a player input
        // press still hides it.
        if (_bAflg && flg)
        {
            //ベース表示
            SetBGImage();
        }
        else
        {
            //表示を消しておく
            _buttonImage.GetComponent<CanvasGroup>().alpha = 0.0f;
        }
    }

}
