/*
 * Drives one cost entry: Initialized records the ID, sets the icon sprite and shows the amount as
 * text. The two colour methods can then restyle the text and the icon separately.
 */
using LA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class RestCostManager : MonoBehaviour
{
    [SerializeField] private GameObject _imageStatusIcon;
    [SerializeField] private GameObject _textCostNum;
    /// <summary>
    /// Public so other code can read which ID this entry shows.
    /// </summary>
    public LA.ELACRIMAID _eLACRIMAID { get; set; }

    private LacrimaMaster _lacrimaMaster;

    /// <summary>
    /// Call this first; both colour methods change the same components this sets.
    /// </summary>
    public void Initialized(LA.ELACRIMAID eLACRIMAID, Sprite sprite, int num)
    {
        _eLACRIMAID = eLACRIMAID;
        _imageStatusIcon.GetComponent<Image>().sprite = sprite;
        _textCostNum.GetComponent<TextMeshProUGUI>().text = num.ToString();
    }

    public void ChangeCostTextColor(Color color)
    {
        _textCostNum.GetComponent<TextMeshProUGUI>().color = color;
    }

    public void ChangeIconColor(Color color)
    {
        _imageStatusIcon.GetComponent<Image>().color = color;
    }
}
