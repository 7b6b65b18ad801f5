/*
 * Inspector-set bonfire cost text colours: white normally, red while a cost is selected.
 */
using UnityEngine;

public partial class CutSceneManager : MonoBehaviour
{
    [Header("焚火選択コストの文字色(通常)")]
    [SerializeField] private Color _colorCostComon = Color.white;
    [Header("焚火選択コストの文字色(コスト選択中)")]
    [SerializeField] private Color _colorCostRed = Color.red;
}
