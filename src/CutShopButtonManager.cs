/*
 * Drives one shop item button in a cut scene. Awake caches the GameManager found by name, its save
 * data and its system variables; Initialize and the color methods use these later, so Awake must
 * run first. Initialize hides every part, then shows the icon, price and sold-out label. By item
 * type it then shows either a count or a magic command preview built from the magic master and the
 * owning character. Later calls reflect what happens to the item: BUY dims it and shows a check,
 * UpdateBUYC animates a price change, and the shortage methods recolor the price or shake the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using CHAR;
using MAGIC;
using COMDATA;
using DG.Tweening;
using AUDIO;
using QUEST;
using TMPro;

public class CutShopButtonManager : MonoBehaviour
{
    [SerializeField] private GameObject _magicCommand;       //本棚マジックコマンド
    [SerializeField] private GameObject _textSoldOut;           //売切れ
    [SerializeField] private GameObject _imageIcon;             //アイテムのアイコン
    [SerializeField] private GameObject _textMessage;           //アイテム説明
    [SerializeField] private GameObject _textCost;              //値段
    [SerializeField] private GameObject _imageCost;             //LACRIMA
    [SerializeField] private GameObject _textNum;               //アイテム数
    [SerializeField] private GameObject _imageCheck;            //購入後チェック
    [SerializeField] private Image _imageFace;             //本棚表示のCHARA
    private SaveData _saveData;
    private CHAR.CharaData _charaData;
    private GameManager _gameManager;

    public SaleData CurrentSaleData;
    private SYS.SystemVariableMaster _systemVariable;
    [SerializeField] private GameObject _pointer;

    public void Awake()
    {
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _saveData = _gameManager.GetSaveData();
        _systemVariable = _gameManager.systemVariableMaster;
    }

    public void Initialize(SaleData saleData)
    {
        // Every part is switched off first so a reused button keeps nothing from its previous
        // SaleData; the common parts are then switched back on.
        _imageFace.enabled = false;
        CurrentSaleData = saleData;
        _imageCheck.SetActive(false);
        _textSoldOut.SetActive(false);
        _imageIcon.SetActive(false);
        _textMessage.SetActive(false);
        _textCost.SetActive(false);
        _imageCost.SetActive(false);
        _textNum.SetActive(false);
        _magicCommand.SetActive(false);

        _imageIcon.SetActive(true);
        _imageIcon.GetComponent<Image>().sprite = CurrentSaleData.Icon;

        _imageCost.SetActive(true);
        _textCost.SetActive(true);
        _textCost.GetComponent<TextMeshProUGUI>().text = CurrentSaleData.BUYC.ToString();
        // The sold-out label is added on top; the price stays visible.
        if (CurrentSaleData.SOLDOUT) { _textSoldOut.SetActive(true); }

        switch (CurrentSaleData.TYPE)
        {
            case ESHOPLIST.LACRIMA:
                {
                    _textNum.SetActive(true);
                    _textNum.GetComponent<TextMeshProUGUI>().text = CurrentSaleData.Num.ToString();
                    break;
                }
            case ESHOPLIST.MAGIC:
                {
                    // Magic items replace the icon with a magic command preview.
                    _imageIcon.SetActive(false);
                    _magicCommand.SetActive(true);
                    // In MUGEN quests the owner is the party member whose ID matches the slot's
                    // character ID, and its face is shown only when the party has more than one
                    // member. Other quests always use the first character.
                    if (_saveData.currentDungeon.eQUESTTYPE == EQUESTTYPE.MUGEN)
                    {
                        _charaData = _saveData.charaDatas.Find(cd => cd.PlayerData.eCHARAID == saleData.magicSlotData.eCHARAID);
                        if(_saveData.charaDatas.Count > 1)
                        {
                            _imageFace.enabled = true;
                            var chara = SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(ch => ch.ID == _charaData.PlayerData.eCHARAID);
                            _imageFace.sprite = chara.IMGPIECE;
                        }
                    }
                    else
                    {
                        _charaData = _saveData.GetCharaData(0);
                    }
                    var magicViewData = new MagicCommandManager.MagicViewData();
                    magicViewData.MagicPosition = COMMANDID.NONE;
                    // The master magic found by ID is cloned with the slot's ExMagic, and that
                    // clone drives both the power calculation and the displayed cost.
                    magicViewData.Magic = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(mg => mg.ID == saleData.magicSlotData.EMAGICID).CloneMagic(saleData.magicSlotData.ExMagic);
                    CalcDamageData cdd = new CalcDamageData();
                    cdd.charaData = _charaData;
                    cdd.magicdata = magicViewData.Magic;
                    cdd.MpCost = _charaData.Mp;
                    cdd.exMagic = saleData.magicSlotData.ExMagic;
                    magicViewData.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(cdd);
                    magicViewData.Cost = magicViewData.Magic.MPCOST;
                    magicViewData.CurrentMaxMp = _charaData.Mp;
                    magicViewData.SEQ = 0;
                    magicViewData.SortingOder = 100;
                    magicViewData.magicSlotData = saleData.magicSlotData;
                    _magicCommand.transform.localPosition = new Vector3(0f, 0f, 0f);
                    _magicCommand.GetComponent<RectTransform>().SetWidth(0f);
                    _magicCommand.GetComponent<RectTransform>().SetHeight(0f);
                    _magicCommand.GetComponent<MagicCommandManager>().Init(magicViewData, null);
                    break;
                }
            default:
                break;
        }
        // Runs for every item type, so the cost icon always follows the current quest type.
        _imageCost.GetComponent<Image>().sprite = SetLacrima();
    }

    public void UpdateBUYC(int PreBUYC, int BUYC)
    {
        // Counts from PreBUYC up to CurrentSaleData.BUYC over 0.5 seconds, so the caller must
        // update the sale data before calling.
        _textCost.GetComponent<TextMeshProUGUI>().DOCounter(PreBUYC, CurrentSaleData.BUYC, 0.5f);
    }

    /// <summary>
    /// Returns the red lacrima icon when the current dungeon's quest is MULTI, and the normal one
    /// otherwise.
    /// </summary>
    public Sprite SetLacrima()
    {
        var sprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageLacrimaIcon;
        var saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        var quest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(qu => qu.ID == saveData.currentDungeon.qUESTID);
        if (quest.eQUESTTYPE == EQUESTTYPE.MULTI)
        {
            sprite = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemImage.ImageLacrimaREDIcon;
        }

        return sprite;
    }
    public Button GetMagicIcon()
    {
        return _magicCommand.GetComponent<Button>();
    }
    public void SetPointer(bool flg)
    {
        _pointer.SetActive(flg);
    }
    public void BUY()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.SHOP_PURCHASE);
        gameObject.GetComponent<CanvasGroup>().alpha = 0.3f;
        _imageCheck.SetActive(true);
    }

    public void SOLDOUT()
    {
        // Sets the same shortage color as CostShortageText; nothing else changes.
        _textCost.GetComponent<TextMeshProUGUI>().color = _systemVariable.SystemColor.SystemColorCostShortage;
    }

    public void CostShortageText()
    {
        _textCost.GetComponent<TextMeshProUGUI>().color = _systemVariable.SystemColor.SystemColorCostShortage;
    }

    /// <summary>
    /// Set while a shake runs so that repeated taps do not stack shakes; the error sound still
    /// plays on every call. The shake lasts 0.3 seconds with strength 3 and vibrato 20, and
    /// OnComplete clears the flag.
    /// </summary>
    private bool _shakeFlg = false;
    public void CostShortageCost()
    {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.ERROR);
        if(_shakeFlg==false){
            _shakeFlg = true;
            gameObject.transform.DOShakePosition(0.3f, 3f, 20, 90, false, true).OnComplete(() =>
            {
                _shakeFlg = false;
            });
        }
    }
}
