/*
 * Shows a shop item's name and description in two TextMeshPro labels, overwriting the previous
 * text.
 */
using UnityEngine;
using TMPro;

public class CutShopTextManager : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _itemName;
    [SerializeField] private TextMeshProUGUI _description;
    
    public void SetText(string name,string desc)
    {
        _itemName.text = name;
        _description.text = desc;
    }
}
