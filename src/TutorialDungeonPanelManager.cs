/*
 * Runs a tutorial carousel of room panels. Initialize highlights the first panel and shows its
 * description board. It also hooks the left and right indicators to Prev and Next and gives each
 * panel's button a click handler for Select. Every move un-highlights all panels, highlights the
 * chosen one and rebuilds the board from that panel's room type. Next and Prev wrap around the
 * list ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DBOARD;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using COMDATA;
using UnityEngine.EventSystems;
using UniRx;
using EV;
using CALBETEC;
using CALBETEC.UI;

public class TutorialDungeonPanelManager : MonoBehaviour
{
    //---------------------------------------------------------
    //  Component
    //---------------------------------------------------------
    [SerializeField] private List<GameObject> _panels;
    [SerializeField] private ButtonIndicatorController _buttonIndicatorL;
    [SerializeField] private ButtonIndicatorController _buttonIndicatorR;
    //---------------------------------------------------------
    //  Valiable
    //---------------------------------------------------------
    private int _index;

    /// <summary>
    /// _panels must hold at least one entry, since index 0 is read directly.
    /// </summary>
    public void Initialize()
    {
        _index = 0;

        _panels[_index].GetComponent<TutorialPanelManager>().Set();
        SetBoard(_panels[_index].GetComponent<TutorialPanelManager>().GetType());

        _buttonIndicatorL.SetCallback(() => { Prev(); });
        _buttonIndicatorR.SetCallback(() => { Next(); });

        int index = 0;
        foreach (GameObject obj in _panels)
        {
            // Copies the loop counter so each closure keeps its own index; capturing index itself
            // would give every button the final count.
            int ret = index;
            GetButton(obj).RemoveAllAndAddListener(() => Select(ret, obj));
            index++;
        }
    }
    //---------------------------------------------------------
    //  Board移動
    //---------------------------------------------------------
    public void Select(int index, GameObject obj)
    {
        Debug.Log(" => Call Select");
        // Sets _index to the clicked panel so later Next and Prev continue from it.
        _index = index;
        AudioManager.Ins.PlaySE(AUDIO.ESE.SELECT, false, 0, 1f);
        _panels.ForEach(p => p.GetComponent<TutorialPanelManager>().UnSet());
        obj.GetComponent<TutorialPanelManager>().Set();
        SetBoard(obj.GetComponent<TutorialPanelManager>().GetType());

    }

    private Button GetButton(GameObject obj)
    {
        // Returns null when obj is null.
        return obj?.GetComponent<Button>();
    }
    //---------------------------------------------------------
    //  次へ移動
    //---------------------------------------------------------
    public void Next()
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.SELECT, false, 0, 1f);

        _panels.ForEach(p => p.GetComponent<TutorialPanelManager>().UnSet());

        _index++;

        // Wraps past the end: with 3 panels, index 2 goes to 3 and becomes 0.
        if (_index >= _panels.Count)
        {
            _index = 0;
        }
        _panels[_index].GetComponent<TutorialPanelManager>().Set();
        SetBoard(_panels[_index].GetComponent<TutorialPanelManager>().GetType());
    }
    //---------------------------------------------------------
    //  Prev移動
    //---------------------------------------------------------
    public void Prev()
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.SELECT, false, 0, 1f);

        _panels.ForEach(p => p.GetComponent<TutorialPanelManager>().UnSet());

        _index--;

        // Wraps below zero: with 3 panels, index 0 goes to -1 and becomes 2.
        if (_index < 0)
        {
            _index = _panels.Count - 1;
        }

        _panels[_index].GetComponent<TutorialPanelManager>().Set();
        SetBoard(_panels[_index].GetComponent<TutorialPanelManager>().GetType());
    }
    //---------------------------------------------------------
    //  部屋名再表示
    //---------------------------------------------------------
    private void SetBoard(EROOMTYPE eROOMTYPE)
    {

        Debug.Log(" => Call SetBoard eROOMTYPE:" + eROOMTYPE);
        DescriptionBoardViewData viewData = new DescriptionBoardViewData();
        viewData.Type = COMDATA.EBOARD.OTHER;
        // The name and effect text both come from the key "RM_" plus the room type, through the N
        // and D lookups; Desc and Episode stay empty.
        viewData.Name = UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, "RM_" + eROOMTYPE);
        viewData.Desc = "";
        viewData.Effect = UtilityManager.Ins.GetString_D(ESTRINGTABLE.INPUT, "RM_" + eROOMTYPE);
        viewData.EffectColor = GameManager.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
        viewData.Episode = "";
        // Puts the board under this object's parent, so the parent must exist.
        UtilityManager.Ins.SetDescriptionBoard(viewData, gameObject.transform.parent.gameObject, GameManager.Ins.systemVariableMaster.Utility.BOARD_ROOM);
    }

}
