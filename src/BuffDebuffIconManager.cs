/*
 * Shows one buff or debuff icon and builds the description board for it. Init finds the master
 * entry with the same ID as the given BUFFDEBUFF, then sets the frame, a sub icon coloured by
 * category, the turn count, the permanent effect and the value text. It then wires the select and
 * description listeners. OnBuffDebuffIcon places the pointer on the main or normal canvas, builds
 * the name and effect text through StringConv and UtilityManager, opens the detail board and
 * registers BDUIManager's common event. GetDiscription builds a plainer text by filling <T>, <D>,
 * <P> and <G>. Both read data stored by Init, so Init must run first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using TMPro;
using System;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;
using System.Linq;

public class BuffDebuffIconManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _textBuffDebuffTrun;
    [SerializeField]
    private GameObject _imageBaseIcon;
    [SerializeField]
    private GameObject _imageSubIcon;
    [SerializeField]
    private GameObject _touchEvent;
    [SerializeField]
    private GameObject _textValue;
    [SerializeField]
    private GameObject _BDUIDescriptionBoxPrefab;

    private GameManager _gameManager;
    private BU.BuffDebuffMaster _buffDebuffMaster;
    private BU.BuffDebuff _currentbuffMasterData;
    private COMDATA.BUFFDEBUFF _currentbuff;
    [SerializeField]
    public float _pointerPosX;
    [SerializeField]
    public float _pointerPosY;

    [SerializeField]
    private GameObject _permanenceBuffFx;

    public Action TutorialAction = null;

    private bool _mainCanvasFlg;
    private bool _rightFlg;

    private void Awake()
    {
        // Each part starts hidden, and Init turns it on only when the data needs it. Icons with no
        // BaseICON, or with a category that is neither BUFF nor DEBUFF, keep that part hidden.
        _textBuffDebuffTrun.SetActive(false);
        _imageBaseIcon.SetActive(false);
        _imageSubIcon.SetActive(false);
    }

    public void Init(COMDATA.BUFFDEBUFF buffdebuff, bool MainCanvasFlg = false ,bool noturnflg = false,bool gimmicknoturn = false,bool right = false)
    {
        // リファクタ 今後のためにManager持っておこう
        _gameManager = SingletonMonoBehaviour<GameManager>.Ins;
        _buffDebuffMaster = _gameManager.buffDebuffMaster;

        _currentbuff = buffdebuff;
        // Every buff ID passed in must exist in the master: Find returns null for a missing ID,
        // and the BaseICON read below then throws.
        _currentbuffMasterData = _buffDebuffMaster.BuffDebuffs.Find(bd => bd.ID == buffdebuff.ID);

        if (_currentbuffMasterData.BaseICON != null)
        {//Iconデータがあったら外枠を設定
            _imageBaseIcon.SetActive(true);
            _imageBaseIcon.GetComponent<Image>().sprite = _currentbuffMasterData.BaseICON;
        }

        switch (_currentbuffMasterData.CATEGORY)
        {
            case BU.EBUFFCATEGORY.BUFF:
                _imageSubIcon.SetActive(true);
                _imageSubIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemBUFF;
                break;
            case BU.EBUFFCATEGORY.DEBUFF:
                _imageSubIcon.SetActive(true);
                // Only debuffs turn the sub icon about its X axis, so they show it upside down
                // compared with buffs, which keep the prefab's rotation.
                _imageSubIcon.transform.localRotation = new Quaternion(180f, 0f, 0f, 0f);
                _imageSubIcon.GetComponent<Image>().color = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemDEBUFF;
                break;

        }

        // The turn count is shown only when the buff is not permanent and the caller has not asked
        // to hide gimmick turns.
        if ((!buffdebuff.PermanenceFlg) && (!gimmicknoturn))
        {
            _textBuffDebuffTrun.SetActive(true);
            _textBuffDebuffTrun.GetComponent<TextMeshProUGUI>().text = buffdebuff.TURN.ToString();
        }

        // The null check lets prefabs without the permanent effect object skip this part.
        if ((buffdebuff.PermanenceFlg) && (_permanenceBuffFx != null))
        {
            _permanenceBuffFx.SetActive(true);
            _permanenceBuffFx.GetComponent<ParticleSystem>().Play();
        }

        // When ValueViewFlg is false the value text keeps whatever the prefab holds.
        if (buffdebuff.ValueViewFlg)
        {
            _textValue.GetComponent<TextMeshProUGUI>().text = buffdebuff.Value.ToString();
        }

        _gameManager.GetScreenBDUI();

        // The lambda reads _pointerPosX and _pointerPosY when it runs, not at Init, so changes
        // made to those fields later still take effect.
        GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() =>
        {
            OnBuffDebuffIcon(this.gameObject, _currentbuff.vALUTYPE, _pointerPosX, _pointerPosY,MainCanvasFlg,right);
        });

        // These are stored because the description callback gets no parameters and must reuse the
        // same canvas and side choice that Init received.
        _mainCanvasFlg = MainCanvasFlg;
        _rightFlg = right;

        // Init leaves the icon in description mode; AddEventListenerOnPointer switches it to
        // pointer mode.
        AddEventListenerOnDescription();
    }

    public void AddEventListenerOnDescription()
    {
        GetComponent<CustomButton>().EnableIndividualOnSelect(false);
        // The first callback opens the board without moving the pointer (showPointer false), and
        // the second removes the board.
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnDescription(gameObject, _ =>
        {
            OnBuffDebuffIcon(gameObject, _currentbuff.vALUTYPE, _pointerPosX, _pointerPosY, _mainCanvasFlg, _rightFlg, false);
        }, _ =>
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.DelDescriptionBoard();
        });
    }

    public void AddEventListenerOnPointer()
    {
        GetComponent<CustomButton>().EnableIndividualOnSelect(true);
        // In pointer mode the callback only selects this object's Button through SetTarget.
        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(gameObject, _ => {
            SetTarget();
        });
    }

    /// <summary>
    /// ボタンにTargetをセットする
    /// </summary>
    private void SetTarget()
    {
        GetComponent<Button>().Select();
    }

    public void OnBuffDebuffIcon(GameObject game,BU.EVALUTYPE_BUFFDEBUFF eVALUTYPE,float posx, float posy, bool MainCanvasFlg = false,bool Right = false, bool showPointer = true)
    {
        // The common BDUIManager call runs before anything else, ahead of building the new board.
        SingletonMonoBehaviour<BDUIManager>.Ins.onCallCommonEventCall();

        // リファクタ
        // ポインターの設定
        if (showPointer)
        {
            // Only one pointer is left showing: the main canvas case moves the normal pointer away
            // and sets the main one, and the other case does the reverse.
            if (MainCanvasFlg)
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointer();
                SingletonMonoBehaviour<UtilityManager>.Ins.SetPointerMain(game, posx, posy, true, true, false, false, 1f);
            }
            else
            {
                SingletonMonoBehaviour<UtilityManager>.Ins.AwayPointerMain();
                SingletonMonoBehaviour<UtilityManager>.Ins.SetPointer(game, posx, posy, true, true, false, false, false);
            }
        }
        Debug.Log("==> Call OnBuffDebuffIcon");
        _gameManager.GetScreenBattle();
        // リファクタ
        var bdm = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster;
        // The data comes from the given GameObject, not from this instance, so game must carry a
        // BuffDebuffIconManager that has run Init.
        var bufdeb = game.GetComponent<BuffDebuffIconManager>().GetBUffDebuff();
        var bm = bdm.BuffDebuffs.Find(bm => bm.ID == bufdeb.ID);
        //説明文を作る
        DBOARD.DescriptionBoardViewData descriptionBoardViewData = new DBOARD.DescriptionBoardViewData();

        //バフ名
        var descriptiontext = "";
        var _convert = new StringConv();
        // NONE, SP_ATTACK_CHARGE and SP_COUNTERATTACK use the buff's own localized name looked up
        // by ID. Other types use a shared name whose key joins the SYSTEM_BUFFDEBUFF_TYPE_NAME_
        // key, the type name and "D" for a debuff of either stigma-block type. For example, a
        // DEBUFF of SP_ATTACK_BLOCK_STIGMA ends its key with "SP_ATTACK_BLOCK_STIGMAD".
        switch (bm.vALUTYPE)
        {
            case BU.EVALUTYPE_BUFFDEBUFF.NONE:
            case BU.EVALUTYPE_BUFFDEBUFF.SP_ATTACK_CHARGE:
            case BU.EVALUTYPE_BUFFDEBUFF.SP_COUNTERATTACK:
                _convert.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, bm.ID.ToString()); // バフデバフ名はNオブジェクトへ移行
                break;
            default:
                var kind = "";
                switch (bm.vALUTYPE)
                {
                    case BU.EVALUTYPE_BUFFDEBUFF.SP_ATTACK_BLOCK_STIGMA:
                    case BU.EVALUTYPE_BUFFDEBUFF.SP_COUNTERATTACK_BLOCK_STIGMA:
                        if (bm.CATEGORY == BU.EBUFFCATEGORY.DEBUFF)
                        {
                            kind = "D";
                        }
                        break;
                }
                _convert.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_BUFFDEBUFF_TYPE_NAME_ + bm.vALUTYPE.ToString() + kind);
                break;
        }
        // The name carries no numbers, so the value fields are set to empty strings before
        // formatting.
        _convert.VALUE = "";
        _convert.VALUE_F = "";
        _convert.VALUE_F_G = "";
        descriptiontext = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(_convert);

        // Every '+' and '-' is stripped from the name, wherever it appears, so a name "ATK+" shows
        // as "ATK".
        if (descriptiontext.Contains("+"))
        {
            descriptiontext = descriptiontext.Replace("+", "");
        }
        if (descriptiontext.Contains("-"))
        {
            descriptiontext = descriptiontext.Replace("-", "");
        }
        descriptionBoardViewData.Name = descriptiontext;

        descriptionBoardViewData.Type = COMDATA.EBOARD.DETAIL;


        //効果値
        var eff_convert = new StringConv();
        var n = 0;
        var refreshNumberFlg = false;
        // A buff tied to a battle gimmick passes VALUE minus TMP_VALUE along with the refresh
        // flag. For example, VALUE 5 and TMP_VALUE 2 pass 3 and true. Other buffs pass 0 and
        // false.
        if (bufdeb.battleGimmick != null)
        {
            n = bufdeb.battleGimmick.VALUE - bufdeb.battleGimmick.TMP_VALUE;
            refreshNumberFlg = true;
        }
        eff_convert.format = SingletonMonoBehaviour<UtilityManager>.Ins.MakeBuffDebuffDesc(bm.ID, n, refreshNumberFlg);
        // A TURN of -1 means no end: "[TURN]T" is replaced by the localized infinity text. If the
        // format has no "[TURN]T", nothing changes and TURN stays unset.
        if (bufdeb.TURN == -1)
        {
            eff_convert.format = eff_convert.format.Replace("[TURN]T", SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INFINIT));
        }
        else
        {
            eff_convert.TURN = bufdeb.TURN.ToString();
        }

        eff_convert.VALUE = bufdeb.Value.ToString();

        // VALUE_F is the value times 100 with a percent sign, so 0.25 becomes "25%".
        if (eff_convert.format.Contains("[VALUE_F]"))
        {
            var value_f = bufdeb.Value * 100;
            eff_convert.VALUE_F = value_f.ToString() + "%";
        }

        if (eff_convert.format.Contains("[VALUE_F_G]"))
        {
            // VALUE_F_G uses the absolute value without scaling, so -15 becomes "15%".
            eff_convert.VALUE_F_G = (Math.Abs(bufdeb.Value)).ToString() + "%";
        }

        descriptionBoardViewData.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(eff_convert);

        descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemAlphaDefult;

        //ボードを開く
        if (Right)
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(descriptionBoardViewData, SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI(), SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_DETAIL);
        }
        else
        {
            SingletonMonoBehaviour<UtilityManager>.Ins.SetDescriptionBoard(descriptionBoardViewData, SingletonMonoBehaviour<GameManager>.Ins.GetScreenBDUI(), SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_DETAIL);
        }

        // After the board opens, BDUIManager's common handler is added to its UnityEvent and the
        // flag is raised.
        SingletonMonoBehaviour<BDUIManager>.Ins.GetUnityEvent().AddListener(SingletonMonoBehaviour<BDUIManager>.Ins.common);
        SingletonMonoBehaviour<BDUIManager>.Ins.unityEventFlg = true;

        // The tutorial hook runs last, once the board is open; when no hook is set it is skipped.
        TutorialAction?.Invoke();
    }

    /// <summary>
    /// Plays the select sound, then builds the text from the master ID. For a gimmick buff it
    /// passes TMP_VALUE minus VALUE, and 0 for any other buff.
    /// </summary>
    public string GetDiscription()
    {
        AudioManager.Ins.PlaySE(AUDIO.ESE.SELECT);

        var gimmickValue = 0;
        if (_currentbuff.battleGimmick != null)
        {
            gimmickValue = _currentbuff.battleGimmick.TMP_VALUE - _currentbuff.battleGimmick.VALUE;
        }
        var descriptionText = SingletonMonoBehaviour<UtilityManager>.Ins.MakeBuffDebuffDesc(_currentbuffMasterData.ID, gimmickValue);
        return StringFormatting(descriptionText);
    }

    private string StringFormatting(string descriptiontext)
    {

        // <T> is the turn count and <D> the raw value. <P> is the value times 100, cut toward
        // zero, and <G> is 100 minus that. For example, Value 0.3 gives <P> "30" and <G> "70".
        if (descriptiontext.Contains("<T>"))
        {
            descriptiontext = descriptiontext.Replace("<T>", _currentbuff.TURN.ToString());
        }

        if (descriptiontext.Contains("<D>"))
        {
            descriptiontext = descriptiontext.Replace("<D>", _currentbuff.Value.ToString());
        }

        if (descriptiontext.Contains("<P>"))
        {
            int value_f = (int)(_currentbuff.Value * 100);
            descriptiontext = descriptiontext.Replace("<P>", value_f.ToString());
        }

        if (descriptiontext.Contains("<G>"))
        {
            int value_f = (int)(_currentbuff.Value * 100);
            value_f = 100 - value_f;
            descriptiontext = descriptiontext.Replace("<G>", value_f.ToString());
        }

        // Nオブジェクト対応
        descriptiontext = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _currentbuff.ID.ToString()) + "\n" + descriptiontext ;

        return descriptiontext;
    }

    /// <summary>
    /// Debuffデータを返す
    /// </summary>
    /// <returns></returns>
    public COMDATA.BUFFDEBUFF GetBUffDebuff()
    {
        return _currentbuff;
    }
}
