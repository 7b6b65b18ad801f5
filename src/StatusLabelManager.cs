/*
 * Shows one stat requirement for a character: an icon for the stat type, the required number, and
 * a text colour that tells whether the character's current stat reaches it. Awake finds the
 * GameManager object by name to get the system variable master, so Init must run after Awake. Init
 * keeps the character, type and value so that ChangeColorText can be called again later.
 */
using CHAR;
using COMDATA;
using SYS;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatusLabelManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _imageStatusIcon;
    [SerializeField]
    private GameObject _textStatusValue;

    private GameManager _gameManager;
    private SystemVariableMaster _systemVariableMaster;
    private CharaData _charaData;
    private EVALUTYPE _valueType;
    private int _value;

    private void Awake()
    {
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _systemVariableMaster = _gameManager.systemVariableMaster;
    }

    public void Init(CharaData charaData, EVALUTYPE eVALUTYPE, int value)
    {
        _charaData = charaData;
        _valueType = eVALUTYPE;
        _value = value;

        // Prefers an icon entry for this character; otherwise it uses the generic CH_None entry
        // for the type, which must exist.
        if (_systemVariableMaster.SystemImage.SystemStatusIcons.Find(ic => ic.ID == eVALUTYPE && ic.CHARAID == charaData.PlayerData.eCHARAID) != null)
        {
            _imageStatusIcon.GetComponent<Image>().sprite = _systemVariableMaster.SystemImage.SystemStatusIcons.Find(ic => ic.ID == eVALUTYPE && ic.CHARAID == charaData.PlayerData.eCHARAID).ICONIMAGE;
        }
        else
        {
            _imageStatusIcon.GetComponent<Image>().sprite = _systemVariableMaster.SystemImage.SystemStatusIcons.Find(ic => ic.ID == eVALUTYPE && ic.CHARAID == ECHARAID.CH_None).ICONIMAGE;
        }

        ChangeColorText();
        _textStatusValue.GetComponent<TextMeshProUGUI>().text = value.ToString();
    }


    public void ChangeColorText()
    {

        bool statuscheck = false;

        // The requirement is met when the stat is at least the value: Atk 50 against 50 uses the
        // default colour, and Atk 40 the shortage colour. Types not listed keep false and get the
        // shortage colour.
        switch (_valueType)
        {
            case EVALUTYPE.ATK:
                if (_charaData.Atk >= _value)
                    statuscheck = true;
                break;
            case EVALUTYPE.DEF:
                if (_charaData.Def >= _value)
                    statuscheck = true;
                break;
            case EVALUTYPE.SPD:
                if (_charaData.Spd >= _value)
                    statuscheck = true;
                break;
            case EVALUTYPE.LUC:
                if (_charaData.Luc >= _value)
                    statuscheck = true;
                break;
        }

        if (!statuscheck)
        {
            _textStatusValue.GetComponent<TextMeshProUGUI>().color = _systemVariableMaster.SystemColor.SystemColorCostShortage;
        }
        else
        {
            _textStatusValue.GetComponent<TextMeshProUGUI>().color = _systemVariableMaster.SystemColor.SystemColorTextDefult;
        }

    }


}
