/*
 * Sets up a tutorial spotlight from a Tutorial_SpotShow record. This object's Image becomes the
 * mask sprite, placed and sized from the data, with optional pulsing arrow circles, a caption and
 * a panel of input-hint icons. Awake hides every part, so Initialize switches on only what the
 * data and the current device ask for. The panel and caption are moved under this object's parent
 * and made the last sibling, so they draw above the other children there. Position adjustments
 * start from the panel's current position, so a second Initialize on the same object applies them
 * again.
 */
using System;
using System.Linq;
using CHAR;
using COMDATA;
using CUT;
using DG.Tweening;
using CALBETEC.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

public class SpotManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _interfacePanel;
    [SerializeField]
    private GameObject _arrowCircle;
    [SerializeField]
    private GameObject _arrowCircle_sub;
    [SerializeField]
    private GameObject _pressIcon;
    [SerializeField]
    private GameObject _pressNaviIcon;
    [SerializeField]
    private ButtonIndicatorController _pressIconIndicator;
    [SerializeField]
    private GameObject _longPressIcon;
    [SerializeField]
    private ButtonIndicatorController _longPressIconIndicator;
    [SerializeField]
    private GameObject _leftClickIcon;
    [SerializeField]
    private GameObject _longLeftClickIcon;
    [SerializeField]
    private GameObject _rightClickIcon;
    [SerializeField]
    private GameObject _caption;
    [SerializeField]
    private GameObject _arrow;

    private void Awake()
    {
        _caption.SetActive(false);
        _interfacePanel.SetActive(false);
        _arrowCircle.SetActive(false);
        _arrowCircle_sub.SetActive(false);
        _pressIcon.SetActive(false);
        _longPressIcon.SetActive(false);
        _longLeftClickIcon.SetActive(false);
        _leftClickIcon.SetActive(false);
        _rightClickIcon.SetActive(false);
    }

    /// <summary>
    /// スポット初期化
    /// </summary>
    /// <param name="tutorial_Spot"> 反映データ </param>
    /// <param name="spotmsg"> キャプションメッセージ </param>
    public void Initialize(Tutorial_SpotShow tutorial_Spot, string spotmsg = "")
    {
        //イメージ初期化
        gameObject.GetComponent<Image>().sprite = tutorial_Spot.MaskImage;
        //位置初期化
        gameObject.transform.localPosition = tutorial_Spot.POS;
        //UIを逆側へ表示
        if (gameObject.transform.localPosition.y >= 210f)
            _interfacePanel.transform.localPosition = new Vector3(_interfacePanel.transform.localPosition.x, -_interfacePanel.transform.localPosition.y);
        // Runs after the position check, which negates the panel's local y when the spot sits at y
        // 210 or above (a panel at -120 moves to 120), so the hints land on the other side.
        gameObject.GetComponent<RectTransform>().sizeDelta = tutorial_Spot.SIZE;
        // Wide spots (width 250 or more) push the panel a further 90 up. This adds to any flip, so
        // a flipped panel at 120 ends at 210.
        if (gameObject.GetComponent<RectTransform>().sizeDelta.x >= 250)
            _interfacePanel.transform.localPosition = new Vector3(_interfacePanel.transform.localPosition.x, _interfacePanel.transform.localPosition.y + 90f);

        //アニメーション矢印活性化
        if (tutorial_Spot.ARROW_FLG)
        {
            _arrowCircle.SetActive(true);
            _arrowCircle_sub.SetActive(true);
            // A nonzero DURATION makes both circles start 25% larger and shrink to the spot size
            // with an InQuad ease; a SIZE of (200, 100) starts at (250, 125). Zero sets the final
            // size at once.
            if (tutorial_Spot.DURATION != 0)
            {
                _arrowCircle.GetComponent<RectTransform>().sizeDelta = tutorial_Spot.SIZE * 1.25f;
                _arrowCircle_sub.GetComponent<RectTransform>().sizeDelta = tutorial_Spot.SIZE * 1.25f;
                _arrowCircle.GetComponent<RectTransform>().DOSizeDelta(tutorial_Spot.SIZE, tutorial_Spot.DURATION).SetEase(Ease.InQuad);
                _arrowCircle_sub.GetComponent<RectTransform>().DOSizeDelta(tutorial_Spot.SIZE, tutorial_Spot.DURATION).SetEase(Ease.InQuad);
            }
            else
            {
                _arrowCircle.GetComponent<RectTransform>().sizeDelta = tutorial_Spot.SIZE;
                _arrowCircle_sub.GetComponent<RectTransform>().sizeDelta = tutorial_Spot.SIZE;
            }
        }

        //アイコンサイズをセット
        _pressNaviIcon.GetComponent<RectTransform>().transform.localScale = tutorial_Spot.INTERFACE_ICON_SCALE;

        //メッセージセット
        if (spotmsg != "")
        {
            // Caption and arrow appear only for a non-empty message; the hold cases below can
            // still turn on the caption without the arrow.
            _caption.SetActive(true);
            _arrow.SetActive(true);
            _caption.GetComponent<TextMeshProUGUI>().text = spotmsg;
        }

        //アイコン表記
        if (tutorial_Spot.INTERFACEs != null && tutorial_Spot.INTERFACEs.Count > 0)
        {
            //インターフェイスアイコンパネルを活性化
            _interfacePanel.SetActive(true);
            // Reached only when INTERFACEs has entries; otherwise the panel stays hidden from
            // Awake. SetParent with one argument keeps the panel's world position, so its place on
            // screen does not change.
            _interfacePanel.transform.SetParent(gameObject.transform.parent.transform);
            _interfacePanel.transform.SetAsLastSibling();
            // Each listed interface switches on its own icon. A repeated entry repeats the same
            // setup, and an interface with no case is ignored.
            tutorial_Spot.INTERFACEs.ForEach(e =>
            {
                switch (e)
                {
                    case EINTERFACE.PRESS:
                        _pressIcon.SetActive(true);

                        // The indicator is bound only when the data provides an action, and the
                        // key override is applied only when it is not None; otherwise the
                        // indicator keeps its previous setting.
                        if (tutorial_Spot.BUTTON_ACTION != null)
                        {
                            _pressIconIndicator.SetAction(tutorial_Spot.BUTTON_ACTION);
                        }
                        if (tutorial_Spot.UTTON_ACTION_OVERRIDE != Controller.ControllerObjectBase.ActionKeyName.None)
                        {
                            _pressIconIndicator.SetOverRideKey(tutorial_Spot.UTTON_ACTION_OVERRIDE);
                        }

                        if (!SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("Keyboard", StringComparison.OrdinalIgnoreCase)
                            && tutorial_Spot.UTTON_ACTION_OVERRIDE == Controller.ControllerObjectBase.ActionKeyName.TabL1R1)
                        {
                            _pressNaviIcon.transform.localScale = new Vector3(2.0f, 2.0f);
                        }
                        break;
                    case EINTERFACE.LONG_PRESS:
                        _caption.SetActive(true);
                        // Replaces any spotmsg text with the localized hold string and lifts the
                        // caption above the spot like the panel.
                        _caption.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HOLD.ToString());
                        _caption.transform.SetParent(gameObject.transform.parent.transform);
                        _caption.transform.SetAsLastSibling();
                        _longPressIcon.SetActive(true);
                        if (tutorial_Spot.BUTTON_ACTION != null)
                        {
                            _longPressIconIndicator.SetAction(tutorial_Spot.BUTTON_ACTION);
                        }
                        if (tutorial_Spot.UTTON_ACTION_OVERRIDE != Controller.ControllerObjectBase.ActionKeyName.None)
                        {
                            _longPressIconIndicator.SetOverRideKey(tutorial_Spot.UTTON_ACTION_OVERRIDE);
                        }
                        break;
                    case EINTERFACE.LEFT_CLICK:
                        // Mouse icons are shown only when the device name contains Keyboard; on
                        // other devices these entries do nothing.
                        if (SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("Keyboard", StringComparison.OrdinalIgnoreCase))
                        {
                            _leftClickIcon.SetActive(true);
                        }
                        break;
                    case EINTERFACE.RIGHT_CLICK:
                        if (SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("Keyboard", StringComparison.OrdinalIgnoreCase))
                        {
                            _rightClickIcon.SetActive(true);
                        }
                        break;
                    case EINTERFACE.LONG_LEFT_CLICK:
                        if (SingletonMonoBehaviour<GameControllerIconsManager>.Ins.GetDevice().Contains("Keyboard", StringComparison.OrdinalIgnoreCase))
                        {
                            // Same caption handling as LONG_PRESS, but only on keyboard devices.
                            _caption.GetComponent<TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HOLD.ToString());
                            _caption.SetActive(true);
                            _caption.transform.SetParent(gameObject.transform.parent.transform);
                            _caption.transform.SetAsLastSibling();
                            _longLeftClickIcon.SetActive(true);
                        }
                        break;
                }
            });
        }

    }
}
