/*
 * Shows the total cost of the selected magic during a battle UI. Awake hides the panel. SetCost
 * shows it only while at least one magic is selected, and either counts the number up or down from
 * the value currently shown (READY) or sets it at once (BATTLE). InitMessage sets the localized
 * title, and Finish destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using COMDATA;
using DG.Tweening;

public class MessageBattleInfoManager : MonoBehaviour
{

    [SerializeField] GameObject _textTitle;
    [SerializeField] GameObject _MagicCost;

    [SerializeField] OptionData _option;

    SYS.SystemVariableMaster _systemVariableMaster;

    private void Awake()
    {
        this.gameObject.SetActive(false);
        _systemVariableMaster = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster;
    }

    /// <summary>
    /// The same localized title is used whatever msgtype is passed.
    /// </summary>
    public void InitMessage(EMESSAGETYPE msgtype)
    {
        _textTitle.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BDUI_SELECTCOMMAND.ToString());
    }

    public void SetCost(EMESSAGETYPE msgtype, int cost, int selectmagiccount)
    {
        // A count of zero hides the panel, but the cost text below is still updated.
        if (selectmagiccount == 0)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }

        int currentCost = 0;

        // If the shown text is not an integer, TryParse leaves currentCost at 0, so the count
        // starts from 0. For example, text "3" and cost 5 counts 3 to 5 over 0.2 seconds.
        int.TryParse(_MagicCost.GetComponent<TMPro.TextMeshProUGUI>().text, out currentCost);

        switch (msgtype)
        {
            case EMESSAGETYPE.READY:
                _MagicCost.GetComponent<TMPro.TextMeshProUGUI>().DOCounter(currentCost, cost, 0.2f).SetEase(Ease.OutCirc);
                break;
            case EMESSAGETYPE.BATTLE:
                _MagicCost.GetComponent<TMPro.TextMeshProUGUI>().text = cost.ToString();
                break;
            default:
                break;
        }
    }

    public void Finish()
    {
        Destroy(this.gameObject);
    }
}
