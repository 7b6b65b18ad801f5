/*
 * Drives one choice button on the cut scene screen in two modes. The CutButtonData overload of
 * Initialize hides every part, then shows the comment, icon, cost and probability or QA text the
 * data asks for, and greys the base when the save data cannot pay the cost. ChangeQaText fills the
 * QA message placeholders from the cut scene master and the save data. The TimingButtonData
 * overload turns the button into a transparent area with a slider gauge, which ActivateGage and
 * CoTimingGage cycle until Stop returns its value. Awake must run first, because the CutButtonData
 * path reads the save data and system variables it caches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using COMDATA;
using CUT;
using LA;
using SYS;
using UnityEngine;
using UnityEngine.UI;

public class CutButtonManager : MonoBehaviour
{
    [SerializeField] GameObject _imageButtonBase;
    [SerializeField] GameObject _imageButtonBGLine;
    [SerializeField] GameObject _textButtonCommit;
    [SerializeField] GameObject _imageIcon;
    [SerializeField] GameObject _textMessage;
    [SerializeField] GameObject _textCost;
    [SerializeField] GameObject _imageCost;
    [SerializeField] GameObject _textProb;
    [SerializeField] Sprite _iCON_JEWEL;
    [SerializeField] Sprite _iCON_LANTAN;

    [SerializeField] GameObject _timingGage;
    [SerializeField] Slider _timingSlider;
    [SerializeField] bool _timingGageActive = false;
    private GameManager _gameManager;
    private SYS.SystemVariableMaster _systemVariable;
    /// <summary>
    /// Loop condition of CoTimingGage; ActivateGage sets it and Stop clears it, which ends the loop
    /// at its next wake-up.
    /// </summary>
    private bool _timingActive = false;
    private float _time = 0.0f;
    private float _timingWait = 0.1f;
    private float _timingSpeed = 0.1f;

    /// <summary>
    /// Caches the save data and system variable master from the object named GameManager;
    /// Initialize(CutButtonData) and ChangeQaText read these, so they fail if called before this
    /// runs.
    /// </summary>
    public void Awake()
    {
        //Save
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _saveData = _gameManager.GetSaveData();
        _systemVariable = _gameManager.systemVariableMaster;
    }
    // セーブデータ
    private SaveData _saveData;

    /// <summary>
    /// Every part is hidden first and the probability text cleared, so only the parts this data
    /// enables are shown; the Thai layout check at the end relies on that cleared text to tell
    /// whether any probability or message text was set.
    /// </summary>
    public void Initialize(CutButtonData cutButtonData)
    {
        _timingGage.SetActive(false);

        _textButtonCommit.SetActive(false);
        _imageIcon.SetActive(false);
        _textMessage.SetActive(false);

        _textCost.SetActive(false);
        _imageCost.SetActive(false);

        _textProb.SetActive(false);
        _textProb.GetComponent<TMPro.TextMeshProUGUI>().text = "";

        if (cutButtonData.TEXT_BUTTON_COMMENT != COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.none)
        {
            _textButtonCommit.SetActive(true);
            _textButtonCommit.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, cutButtonData.TEXT_BUTTON_COMMENT);
        }

        if (cutButtonData.ICON != null)
        {

            _imageIcon.SetActive(true);
            _imageIcon.GetComponent<Image>().sprite = cutButtonData.ICON;
        }

        var costType = cutButtonData.ECOST;
        // An ITEM cost with an empty item list falls back to a LACRIMA cost, so the ITEM case
        // below can read itemDatas[0].
        if (costType == CUT.ECOST.ITEM)
        {
            if (SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().itemDatas.Count() == 0)
            {
                costType = CUT.ECOST.LACRIMA;
            }
        }

        // An unaffordable JEWEL, LANTAN or LACRIMA cost only changes colours: the base goes to the
        // disable colour, and for LACRIMA the cost text also turns red. The ITEM case sets only
        // the sprite, so its count stays blank.
        if (costType != CUT.ECOST.NONE)
        {
            _imageCost.SetActive(true);
            _textCost.SetActive(true);
            _textCost.GetComponent<TMPro.TextMeshProUGUI>().text = "";
            // 所持数クリア
            switch (costType)
            {
                case CUT.ECOST.JEWEL:
                    _imageCost.GetComponent<Image>().sprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageJwaleIcon;
                    // Example: 3 jewels owned against COST_VALUE 5 greys the base, and the cost
                    // still reads x5.
                    if (_saveData.JEWEL < cutButtonData.COST_VALUE)
                    {
                        _imageButtonBase.GetComponent<Image>().color = _systemVariable.SystemColor.SystemColorDisable;
                    }
                    _textCost.GetComponent<TMPro.TextMeshProUGUI>().text = "x" + cutButtonData.COST_VALUE.ToString();
                    break;
                case CUT.ECOST.LANTAN:
                    _imageCost.GetComponent<Image>().sprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageLantanIcon;
                    if (_saveData.currentDungeon.CurrentLantan < cutButtonData.COST_VALUE)
                    {
                        _imageButtonBase.GetComponent<Image>().color = _systemVariable.SystemColor.SystemColorDisable;
                    }
                    // Besides setting the icon, a LANTAN cost asks the cut scene screen to display
                    // its LACRIMA UI object.
                    SingletonMonoBehaviour<GameManager>.Ins.GetCutScreen().GetComponent<CutSceneManager>().DisplayBDUi(EUIOBJ.LACRIMA);

                    _textCost.GetComponent<TMPro.TextMeshProUGUI>().text = "x" + cutButtonData.COST_VALUE.ToString();
                    break;
                case CUT.ECOST.LACRIMA:
                    _imageCost.GetComponent<Image>().sprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageLacrimaIcon;
                    // Affordability is checked against the LIFE lacrima entry only; if the save
                    // has no LIFE entry, the check is skipped and the button keeps its colour.
                    if (_saveData.lacrimaDatas.Count(l => l.eLACRIMAID == ELACRIMAID.LIFE) > 0)
                    {
                        if (_saveData.lacrimaDatas.Find(l => l.eLACRIMAID == ELACRIMAID.LIFE).Number < cutButtonData.COST_VALUE)
                        {
                            _textCost.GetComponent<TMPro.TextMeshProUGUI>().color = _systemVariable.SystemColor.SystemColor_CheckRed;
                            _imageButtonBase.GetComponent<Image>().color = _systemVariable.SystemColor.SystemColorDisable;
                        }
                    }
                    _textCost.GetComponent<TMPro.TextMeshProUGUI>().text = "x" + cutButtonData.COST_VALUE.ToString();
                    break;
                case CUT.ECOST.ITEM:
                    // Shows the master icon of the first owned item; itemDatas is non-empty here
                    // because of the fallback to LACRIMA above.
                    _imageCost.GetComponent<Image>().sprite = SingletonMonoBehaviour<GameManager>.Ins.itemMaster.Items.Find(i => i.ID == SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().itemDatas[0].eITEMID).ITEMICON;
                    break;
            }

        }

        if (cutButtonData.PROBT_EXT_FLG)
        {
            // With two or more outcomes, the first entry is shown as success and the second as
            // failure; entries after the second are not shown. The rate is floored, so PROB 0.756
            // shows as 75%.
            if (cutButtonData.SUBCUTPROBs.Count > 1)
            {
                var successRatio = " (";
                successRatio += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SUCCESS_RATE);
                successRatio += Mathf.FloorToInt((cutButtonData.SUBCUTPROBs[0].PROB) * 100).ToString() + "%)";
                _textButtonCommit.GetComponent<TMPro.TextMeshProUGUI>().text += successRatio;
                var text = "";
                text += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_QA_SUCCSESS);
                text += " ";
                text += ChangeQaText(cutButtonData.SUBCUTPROBs[0].SUBCUTID);
                text += "  <color=#ff0000>";
                text += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_QA_FAILURE);
                text += " ";
                text += ChangeQaText(cutButtonData.SUBCUTPROBs[1].SUBCUTID);
                _textProb.GetComponent<TMPro.TextMeshProUGUI>().text = text;
            }
            else
            {
                // A single outcome shows just its QA text; SUBCUTPROBs must hold at least one
                // entry when PROBT_EXT_FLG is set, or indexing [0] throws.
                _textProb.GetComponent<TMPro.TextMeshProUGUI>().text = ChangeQaText(cutButtonData.SUBCUTPROBs[0].SUBCUTID);
            }
            _textProb.SetActive(true);
        }

        // These four gamble messages replace any probability text set above and show the field
        // even when PROBT_EXT_FLG is off.
        switch (cutButtonData.TEXT_MESSAGE)
        {
            case COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.system_gamble_resume_1_1:
            case COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.system_gamble_atk_up_1_1:
            case COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.system_gamble_noah_nothing_1_1:
            case COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.system_gamble_noah_gamble_1_1:
                _textProb.GetComponent<TMPro.TextMeshProUGUI>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, cutButtonData.TEXT_MESSAGE);
                _textProb.SetActive(true);
                break;
        }

        // In Thai, a filled probability line moves the commit text to local position (0, 5);
        // otherwise its position is left unchanged.
        if (SingletonMonoBehaviour<GameManager>.Ins.LANG == ELANG.THAI)
        {
            if (_textProb.GetComponent<TMPro.TextMeshProUGUI>().text != "")
            {
                _textButtonCommit.GetComponent<RectTransform>().localPosition = new Vector3(0, 5);
            }
        }

    }
    /// <summary>
    /// The format comes from the localized key named SYSTEM_QA_MESSAGE_ plus the cut ID's enum
    /// name. Each placeholder found in it fills sc.VALUE, and because every block writes the same
    /// VALUE, a format with several placeholders keeps only the last one filled. Each lookup
    /// expects the cut and its matching behavior or reward in the master; otherwise Find returns
    /// null and the member access throws.
    /// </summary>
    private string ChangeQaText(ECUTID eCUTID)
    {
        var sc = new StringConv();
        sc.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_QA_MESSAGE_.ToString() + eCUTID.ToString());

        CHAR.CharaData charaData = _saveData.GetMainCharaData();

        if (sc.format.Contains("VALUE_HPHEAL"))
        {
            var healRatio = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == CUT.EBHAVIORTYPE.HP_HEAL).HEAL_VALUE_F;
            // With a single character, the heal is shown as an absolute amount from GetHealValue
            // using current and max HP; with a party, it is the ratio floored to a percent, e.g.
            // 0.35 becomes 35%.
            if (_saveData.charaDatas.Count == 1)
            {
                var healValue = SingletonMonoBehaviour<UtilityManager>.Ins.GetHealValue(false, healRatio, charaData.currentHp, charaData.Hp);
                sc.VALUE = healValue.ToString();
            }
            else
            {
                sc.VALUE = Mathf.FloorToInt(healRatio * 100).ToString() + "%";
            }
        }
        if (sc.format.Contains("VALUE_LOSTHP"))
        {
            var lostRatio = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == CUT.EBHAVIORTYPE.LOST_HP).LOST_VALUE_F;
            if (_saveData.charaDatas.Count == 1)
            {
                // Rounds half away from zero, e.g. currentHp 45 × 0.5 = 22.5 becomes 23. A loss
                // that would leave 0 HP or less is capped at currentHp - 1, e.g. 10 × 1.0 = 10
                // becomes 9.
                var lostHpValue = (int)Float_Ex.Round(charaData.currentHp * lostRatio, 0, MidpointRounding.AwayFromZero);
                if ((charaData.currentHp - lostHpValue) <= 0)
                {
                    lostHpValue = charaData.currentHp - 1;
                }
                sc.VALUE = lostHpValue.ToString();

            }
            else
            {
                sc.VALUE = Mathf.FloorToInt(lostRatio * 100).ToString() + "%";
            }
        }

        if (sc.format.Contains("VALUE_LOSTLACRIMA"))
        {
            var lostRatio = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == CUT.EBHAVIORTYPE.LOST_LACRIMA).LOST_VALUE_F;
            // Uses the first lacrima entry's count, not the LIFE entry checked in Initialize; e.g.
            // 7 × 0.5 = 3.5 becomes 4.
            var lostLacrimaValue = (int)Float_Ex.Round(_saveData.lacrimaDatas[0].Number * lostRatio, 0, MidpointRounding.AwayFromZero);
            sc.VALUE = lostLacrimaValue.ToString();
        }

        if (sc.format.Contains("VALUE_GETITEM_LACRIMA"))
        {
            const QUEST.EREWARDTYPE rewardType = QUEST.EREWARDTYPE.LACRIMA;
            var lacrimaNum = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == CUT.EBHAVIORTYPE.GETITEM).REWARD.REWARD_DATA.Find(r => r.eREWARDTYPE == rewardType).NUMMIN;
            sc.VALUE = lacrimaNum.ToString();
        }

        // Unlike the other checks, this one matches the bracketed token; the item name is looked
        // up with the item ID's enum name as the key.
        if (sc.format.Contains("[VALUE_GETITEM_ITEM]"))
        {
            const QUEST.EREWARDTYPE rewardType = QUEST.EREWARDTYPE.ITEM;
            var itemID = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == CUT.EBHAVIORTYPE.GETITEM).REWARD.REWARD_DATA.Find(r => r.eREWARDTYPE == rewardType).eITEMID;
            sc.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, itemID.ToString());
        }

        return SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(sc, false);
    }

    /// <summary>
    /// Widens the base and its line to 600 and the three text areas to 550, keeping each height,
    /// and sets the CustomButton offsets to 280 and 0; Initialize(TimingButtonData) overwrites the
    /// base size set here.
    /// </summary>
    public void SetWideView()
    {
        _imageButtonBase.GetComponent<RectTransform>().sizeDelta = new Vector2(600, _imageButtonBase.GetComponent<RectTransform>().sizeDelta.y);
        _imageButtonBGLine.GetComponent<RectTransform>().sizeDelta = new Vector2(600, _imageButtonBGLine.GetComponent<RectTransform>().sizeDelta.y);
        _textButtonCommit.GetComponent<RectTransform>().sizeDelta = new Vector2(550, _textButtonCommit.GetComponent<RectTransform>().sizeDelta.y);
        _textMessage.GetComponent<RectTransform>().sizeDelta = new Vector2(550, _textMessage.GetComponent<RectTransform>().sizeDelta.y);
        _textProb.GetComponent<RectTransform>().sizeDelta = new Vector2(550, _textProb.GetComponent<RectTransform>().sizeDelta.y);
        this.gameObject.GetComponent<CustomButton>()._posX = 280;
        this.gameObject.GetComponent<CustomButton>()._posY = 0;
    }

    /// <summary>
    /// Makes the base 2000 by 1000 and fully transparent, and shows the gauge; the Vector3 is
    /// converted to the Vector2 sizeDelta, dropping z. Texts are plain strings here, and an empty
    /// string keeps that part hidden. GAGEWAIT becomes the slider maximum and GAGESPEED the seconds
    /// per step.
    /// </summary>
    public void Initialize(TimingButtonData cutButtonData)
    {
        _imageButtonBase.GetComponent<RectTransform>().sizeDelta = new Vector3(2000, 1000);
        _imageButtonBase.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        _timingGage.SetActive(true);
        _timingSlider.value = 0;
        _timingGageActive = true;

        _textButtonCommit.SetActive(false);
        _imageIcon.SetActive(false);
        _textMessage.SetActive(false);

        _textCost.SetActive(false);
        _imageCost.SetActive(false);

        _textProb.SetActive(false);

        if (cutButtonData.TEXT_BUTTON_COMMENT != "")
        {
            _textButtonCommit.SetActive(true);
            _textButtonCommit.GetComponent<TMPro.TextMeshProUGUI>().text = cutButtonData.TEXT_BUTTON_COMMENT;
        }


        if (cutButtonData.TEXT_MESSAGE != "")
        {
            _textMessage.SetActive(true);
            _textMessage.GetComponent<TMPro.TextMeshProUGUI>().text = cutButtonData.TEXT_MESSAGE;
        }

        if (cutButtonData.ICON != null)
        {

            _imageIcon.SetActive(true);
            _imageIcon.GetComponent<Image>().sprite = cutButtonData.ICON;
        }

        StartCoroutine(this.ActivateGage(cutButtonData.GAGEWAIT, cutButtonData.GAGESPEED));

    }
    public IEnumerator ActivateGage(float wait = 0.1f, float speed = 0.1f)
    {
        _timingSlider.value = 0;
        _timingActive = true;
        _timingWait = wait;
        _timingSpeed = speed;
        _time = Time.time;
        StartCoroutine(CoTimingGage(wait, speed));
        yield return null;
    }

    /// <summary>
    /// Raises the slider by 1 every speed seconds until it reaches max, then drops it to 0 and
    /// climbs again, while _timingActive holds. Example: max 10 and speed 0.1 take it from 0 to 10
    /// in about one second, then back to 0. The flag is only checked after each wait, so after Stop
    /// the loop ends within one more interval.
    /// </summary>
    public IEnumerator CoTimingGage(float max, float speed)
    {
        var waitmin = new WaitForSeconds(speed);
        _timingSlider.value = 0;
        _timingSlider.maxValue = max;
        for (; _timingActive;)
        {
            if (_timingSlider.value < _timingSlider.maxValue)
            {
                _timingSlider.GetComponent<Slider>().value++;
                yield return waitmin;

            }
            else
            {
                _timingSlider.value = 0;
                yield return waitmin;
            }

        }
        ;
    }
    /// <summary>
    /// Returns the slider value at this moment, between 0 and the maximum set by CoTimingGage; the
    /// slider is not reset, so it keeps showing that value.
    /// </summary>
    public float Stop()
    {
        _timingActive = false;
        _timingGageActive = false;
        return _timingSlider.value;
    }
}
