/*
 * Controls one room panel in the tutorial carousel. Awake hides the selection highlight and fills
 * the name label from the "RM_" string for its room type. Set and UnSet show and hide the
 * highlight.
 */
using DBOARD;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using COMDATA;
using UnityEngine.EventSystems;
using UniRx;
using EV;
public class TutorialPanelManager : MonoBehaviour
{
    //---------------------------------------------------------
    //  Component
    //---------------------------------------------------------
    [SerializeField] private GameObject _select;
    [SerializeField] private GameObject _nameText;
    //---------------------------------------------------------
    //  Valiable
    //---------------------------------------------------------
    [SerializeField]private EROOMTYPE _roomtype;

    private void Awake()
    {
        _select.SetActive(false);
        // The label is set once in Awake, so a later language change does not update it here.
        _nameText.GetComponent<TextMeshProUGUI>().text = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, "RM_"+_roomtype);
    }
    public void Set()
    {
        _select.SetActive(true);
    }

    public void UnSet()
    {
        _select.SetActive(false);
    }

    /// <summary>
    /// Hides object.GetType; calls through a TutorialPanelManager reference resolve here and return
    /// the room type, not a System.Type.
    /// </summary>
    public EROOMTYPE GetType()
    {
        return _roomtype;
    }
}
