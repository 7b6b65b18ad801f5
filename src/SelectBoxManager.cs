/*
 * Fills a two-part selection box with a top and a bottom image and text, and exposes both panels
 * and the select button to callers.
 */
using COMDATA;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class SelectBoxManager : MonoBehaviour
{

    [SerializeField]
    private GameObject _panelTop;
    // テキストObj
    [SerializeField]
    private GameObject _textTop;
    // パネルObj
    [SerializeField]
    private GameObject _panelBelow;
    // テキストObj
    [SerializeField]
    private GameObject _textBelow;

    [SerializeField]
    public Button UiButtonSelect;


    /// <summary>
    /// A null sprite or empty string leaves that part as it was. With nouse, the top panel and text
    /// are hidden after being set.
    /// </summary>
    public void SetSelectBox(Sprite topsprite,string topstring, Sprite belowsprite, string belowtext,bool nouse = false)
    {
        // 上半分Obj画像
        if(topsprite != null)
            _panelTop.GetComponent<Image>().sprite = topsprite;

        // 上半分Objテキスト
        if(topstring != "")
            _textTop.GetComponent<TextMeshProUGUI>().text = topstring;

        // 下半分Obj画像
        if(belowsprite != null)
            _panelBelow.GetComponent<Image>().sprite = belowsprite;
        // 下半分Objテキスト
        if(belowtext != "")
            _textBelow.GetComponent<TextMeshProUGUI>().text = belowtext;

        if (nouse)
        {
            _panelTop.SetActive(false);
            _textTop.SetActive(false);
        }
    }

    public GameObject GetPanelBelow()
    {
        return _panelBelow;
    }

    public GameObject GetPanelTop()
    {
        return _panelTop;
    }
}
