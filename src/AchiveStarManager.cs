using AMURETICON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Cysharp.Threading.Tasks;
/// <summary>
/// Holds the equipped-star icon and its base; only the star itself is hidden by SetDisable.
/// </summary>
public class AchiveStarManager : MonoBehaviour
{
    [SerializeField]
    public GameObject ImageIcon;
    [SerializeField]
    public GameObject ImageIconBase;
    public void SetDisable()
    {
        ImageIcon.SetActive(false);
    }
}
