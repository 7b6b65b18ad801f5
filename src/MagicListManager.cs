/*
 * Builds a list of magic command entries for one page of a book view and reacts when one is
 * selected. Init destroys any previous entries, sorts the view data and instantiates one entry per
 * magic. It wires each entry so selection reaches TouchMagic, and marks the entry with a star if
 * its ID is in the current book cover's list. TouchMagic moves the book to the other side, fills
 * the name, MP cost pips and description board, and then records the selection in the public
 * properties. The star methods use that recorded selection to keep one starred magic in
 * bookCover.eMAGICIDs. The Update methods and GlowCommand disable or highlight entries after Init
 * has built them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.Linq;
using COMDATA;

using MAGIC;
using CHAR;
using DIFF;
using MAGICSELECT;
using ABILITY;
using AUDIO;


public class MagicListManager : MonoBehaviour
{

    #region serializefield

    /// <summary>
    /// Right and left title label pairs; InitTextLabel shows one pair and hides the other.
    /// </summary>
    [SerializeField] GameObject _cehck_fude_Right;
    [SerializeField] GameObject _textTitleRight;
    [SerializeField] GameObject _cehck_fude_left;
    [SerializeField] GameObject _textTitleLeft;
    /// <summary>
    /// Instantiated once per view data in Init; it must carry MagicCommandManager, Button and
    /// CustomButton components, which Init fetches from it.
    /// </summary>
    [SerializeField] GameObject _magicCommandPrefab;

    [SerializeField] GameObject _magicListPanel;

    [SerializeField] GameObject _textName;
    [SerializeField] GameObject _textDescription;
    [SerializeField] GameObject _currentMPLayout;

    /// <summary>
    /// One copy is created per point of MP cost of the selected magic.
    /// </summary>
    [SerializeField] GameObject _magicIconPrefab;

    [SerializeField] UnityEngine.UI.Image _progressImage;

    [SerializeField] CALBETEC.UI.ButtonIndicatorHoldController _buttonLanternAbility_C;
    #endregion

    #region localfield

    CharaData _charaData;
    GameManager _gameManager;
    MAGIC.MagicMaster _magicMaster;
    UtilityManager _utilityManager;
    GameObject _parentOBJ;

    /// <summary>
    /// Set by Init. It decides which way TouchMagic moves the book and which board anchor is used,
    /// and RIGHT turns the star methods into no-ops.
    /// </summary>
    EBOOKPOS _magicLitsPos;


    bool _charaSelect;
    private ESCREEN _parentEscreen;
    private GameObject _parentScreenObj;


    /// <summary>
    /// Rebuilt on each selection by CreMPCoStIcon.
    /// </summary>
    List<GameObject> _currentMpIcons = new List<GameObject>();
    /// <summary>
    /// Entries created by the last Init; GetIcons hands out this same list instance, so callers see
    /// later rebuilds.
    /// </summary>
    List<GameObject> _currentMagicCommand = new List<GameObject>();

    #endregion

    #region publicarea

    /// <summary>
    /// Stays -1 until the first TouchMagic, then holds the selected view data's UID.
    /// </summary>
    public int SelectMagicUID { get; private set; } = -1;

    #endregion

    #region event

    private void AddEventListenerOnButton(GameObject game, Action<PointerEventData> action)
    {
        if (game.GetComponent<EventTrigger>() != null)
        {
            Destroy(game.GetComponent<EventTrigger>());
        }

        game.AddComponent<EventTrigger>().AddPointerClickListener(action);
    }


    /// <summary>
    /// Called by each entry's select listener registered in Init; forwards to TouchMagic.
    /// </summary>
    public void onTouchMagic(GameObject obj, MagicCommandManager.MagicViewData mv)
    {
        Debug.Log("==> Call onTouchMagic");
        TouchMagic(obj, mv);
    }

    #endregion

    #region property

    public GameObject SelectedMagicCommand { get; private set; }
    public MAGIC.MagicSlotData SelectMagicSlotData { get; private set; }
    public Magic SelectedMagic { get; private set; }



    #endregion

    private void Awake()
    {
        // Requires a scene object named "GameManager" carrying both GameManager and
        // UtilityManager; the book position is reset to NONE each time this wakes.
        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        _utilityManager = GameObject.Find("GameManager").GetComponent<UtilityManager>();
        _utilityManager.BookPos = COMDATA.EBOOKPOS.NONE;
        _magicMaster = _gameManager.magicMaster;
    }


    /// <summary>
    /// If both flags are true, the left block runs last and hides the right pair, so the left label
    /// wins; with neither flag nothing changes.
    /// </summary>
    public void InitTextLabel(string text, bool LeftLable = false, bool RightLable = false)
    {
        if (RightLable)
        {
            _cehck_fude_left.SetActive(false);
            _textTitleLeft.SetActive(false);
            _cehck_fude_Right.SetActive(true);
            _textTitleRight.SetActive(true);
            _textTitleRight.GetComponent<TMP_Text>().text = text;
        }
        if (LeftLable)
        {
            _cehck_fude_Right.SetActive(false);
            _textTitleRight.SetActive(false);
            _cehck_fude_left.SetActive(true);
            _textTitleLeft.SetActive(true);
            _textTitleLeft.GetComponent<TMP_Text>().text = text;
        }
    }

    public List<GameObject> GetIcons()
    {
        return _currentMagicCommand;
    }


    /// <summary>
    /// Can be called repeatedly; each call replaces the whole list. The context stored here (side,
    /// parent screen, chara-select flag) drives TouchMagic, SetStarEvent and GlowCommand later.
    /// </summary>
    public void Init(List<MagicCommandManager.MagicViewData> viewDatas, CharaData charaData, GameObject parentobj = null, EBOOKPOS eBOOKPOS = EBOOKPOS.NONE, bool charaselect = false, ESCREEN parentEscreen = ESCREEN.TITLE, GameObject parentScreenObj = null, bool noRaritySort = false)
    {
        _charaData = charaData;
        _parentOBJ = parentobj;

        _magicLitsPos = eBOOKPOS;

        _charaSelect = charaselect;

        _parentEscreen = parentEscreen;

        _parentScreenObj = parentScreenObj;

        // Destroying earlier entries before clearing the list keeps repeated Init calls from
        // stacking old entries under the panel.
        _currentMagicCommand.ForEach(mi =>
        {
            Destroy(mi);
        });

        _currentMagicCommand.Clear();

        IOrderedEnumerable<MagicCommandManager.MagicViewData> ret;

        // Sorted by TYPE, then SEQ, then RARITY; e.g. two magics with equal TYPE and SEQ are
        // ordered by rarity.
        ret = viewDatas.OrderBy(v => v.Magic.TYPE).ThenBy(v => v.Magic.SEQ).ThenBy(v => v.Magic.RARITY);

        // Replaces the ordering without the rarity key; since OrderBy is stable, ties then keep
        // their order in viewDatas.
        if (noRaritySort) ret = viewDatas.OrderBy(v => v.Magic.TYPE).ThenBy(v => v.Magic.SEQ);

        ret.ForEach(vd =>
        {

            GameObject mc = Instantiate(_magicCommandPrefab);
            mc.GetComponent<MagicCommandManager>().Init(vd);
            // Parenting keeps the world transform, which is why the scale is forced to 1.05 at the
            // end of this iteration.
            mc.transform.SetParent(_magicListPanel.transform);

            // Pointer input only selects the Button instead of calling onTouchMagic directly; the
            // select listener set on the next line handles the selection.
            SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(mc, _ => {
                mc.GetComponent<Button>().Select();
            });

            // The lambda captures this iteration's mc and vd, so each entry reports its own data.
            mc.GetComponent<CustomButton>().RemoveAllAndAddListenerOnSelect(() => onTouchMagic(mc, vd));

            _currentMagicCommand.Add(mc);

            // The star shows when this magic's ID appears at least once in the current book
            // cover's ID list.
            if (_charaData.PlayerData.currentLacryma.bookCover.eMAGICIDs.Count(em => em == vd.Magic.ID) > 0)
            {
                mc.GetComponent<MagicCommandManager>().InitStar(true);
            }
            else
            {
                mc.GetComponent<MagicCommandManager>().InitStar(false);
            }

            mc.transform.localScale = new Vector3(1.05f, 1.05f);
        });
    }

    private UnityEngine.UI.Button GetButton(GameObject obj)
    {
        return obj.GetComponent<UnityEngine.UI.Button>();

    }

    /// <summary>
    /// Wires the selected entry's star toggle to TouchSetStar and TouchRemoveStar. It does nothing
    /// on the right page or on the SELECTMAGIC screen. On REST it first updates the RestManager
    /// shortcut, and in chara-select mode it stops there without wiring. Reaching the last line
    /// needs SelectedMagicCommand set by an earlier TouchMagic.
    /// </summary>
    public void SetStarEvent()
    {

        if (_magicLitsPos == EBOOKPOS.RIGHT) return;

        switch (_parentEscreen)
        {
            case ESCREEN.SELECTMAGIC:
                return;

            case ESCREEN.REST:
                if (_charaSelect)
                {
                    _parentScreenObj.GetComponent<RestManager>().SetShortCut(false, false);
                    return;
                }
                else
                {
                    _parentScreenObj.GetComponent<RestManager>().SetShortCut(false);
                }
                break;
            default:
                break;
        }

        SelectedMagicCommand.GetComponent<MagicCommandManager>().SetStarChange(_charaData.PlayerData.currentLacryma.bookCover.eMAGICIDs, TouchSetStar, TouchRemoveStar);
    }

    /// <summary>
    /// Hides the star on every entry of the list; a right-side list is left untouched.
    /// </summary>
    public void ClearStar()
    {
        if (_magicLitsPos == EBOOKPOS.RIGHT) return;
        _currentMagicCommand.ForEach(mc =>
        {
            mc.GetComponent<MagicCommandManager>().SetStar(false);
        });
    }

    /// <summary>
    /// Keeps at most one starred magic: every star is hidden, the selected one is shown, and the ID
    /// list is reduced to that single ID.
    /// </summary>
    public void TouchSetStar()
    {
        if (SelectedMagicCommand == null) return;

        ClearStar();

        SelectedMagicCommand.GetComponent<MagicCommandManager>().SetStar(true);

        // Clear empties the old list instance for anything else still holding it before a fresh
        // list replaces it.
        _charaData.PlayerData.currentLacryma.bookCover.eMAGICIDs.Clear();

        _charaData.PlayerData.currentLacryma.bookCover.eMAGICIDs = new List<EMAGICID>();

        _charaData.PlayerData.currentLacryma.bookCover.eMAGICIDs.Add(SelectedMagicCommand.GetComponent<MagicCommandManager>().CurrentMagic.ID);

        // The selected entry's MagicCommandManager component is disabled after the change, as it
        // also is in TouchRemoveStar.
        SelectedMagicCommand.GetComponent<MagicCommandManager>().enabled = false;

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.ABILITY_COMMIT_STAR);
    }

    /// <summary>
    /// Empties the starred ID list, then calls SetStarEvent to wire the selected entry's star
    /// toggle again under the same screen rules.
    /// </summary>
    public void TouchRemoveStar()
    {
        if (SelectedMagicCommand == null) return;

        SelectedMagicCommand.GetComponent<MagicCommandManager>().SetStar(false);

        _charaData.PlayerData.currentLacryma.bookCover.eMAGICIDs.Clear();

        SelectedMagicCommand.GetComponent<MagicCommandManager>().enabled = false;

        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.ABILITY_COMMIT_STAR);

        SetStarEvent();
    }

    /// <summary>
    /// Shows the level-up view on entries whose eNEXTLVID is nonzero and exists in the magic
    /// master; an eNEXTLVID of 0 is skipped without a lookup.
    /// </summary>
    public void UpdateFx()
    {
        _currentMagicCommand.ForEach(mi =>
        {
            var NEXTID = mi.GetComponent<MagicCommandManager>().CurrentMagic.eNEXTLVID;
            if (NEXTID != 0)
            {
                if (_magicMaster.MAGICs.Find(mg => mg.ID == NEXTID) != null)
                {
                    mi.GetComponent<MagicCommandManager>().SetLvUpView();
                }
            }
        });
    }

    /// <summary>
    /// Disables entries whose magic has NOT_ENHANCE set; nothing here enables the others again.
    /// </summary>
    public void UpdateEnhance()
    {
        _currentMagicCommand.ForEach(mi =>
        {
            if (mi.GetComponent<MagicCommandManager>().ViewData.Magic.NOT_ENHANCE)
            {
                mi.GetComponent<MagicCommandManager>().SetMagicIconDisable();
            }
        });
    }

    /// <summary>
    /// Each check below can disable the entry on its own, so an entry stays enabled only if it
    /// passes all of them. An entry may be disabled more than once, and none is enabled again. For
    /// example, with CARDTYPE and ATTACK every non-attack entry is disabled and eRARITY is ignored;
    /// with NONE only the first three checks apply.
    /// </summary>
    public void UpdateSingulaIcon(List<Singular> singulars, ESELECTMAGICMODE_SUB eSELECTMAGICMODE_SUB = ESELECTMAGICMODE_SUB.NONE, ERARITY eRARITY = ERARITY.COMMON, EMAGICTYPE eMAGICTYPE = EMAGICTYPE.NONE)
    {
        foreach (var mi in _currentMagicCommand)
        {
            if (mi.GetComponent<MagicCommandManager>().ViewData.Magic.NOT_ENHANCE)
            {
                mi.GetComponent<MagicCommandManager>().SetMagicIconDisable();
            }

            if (mi.GetComponent<MagicCommandManager>().ViewData.magicSlotData.ExMagic.eSINGULAR != ESINGULAR.NONE)
            {
                mi.GetComponent<MagicCommandManager>().SetMagicIconDisable();
            }

            if (!SingletonMonoBehaviour<UtilityManager>.Ins.CheckSelectSingular(singulars, mi.GetComponent<MagicCommandManager>().CurrentMagic))
            {
                mi.GetComponent<MagicCommandManager>().SetMagicIconDisable();
            }

            switch (eSELECTMAGICMODE_SUB)
            {
                case ESELECTMAGICMODE_SUB.RARITY:
                    if (mi.GetComponent<MagicCommandManager>().CurrentMagic.RARITY != eRARITY)
                    {
                        mi.GetComponent<MagicCommandManager>().SetMagicIconDisable();
                    }
                    break;

                case ESELECTMAGICMODE_SUB.CARDTYPE:
                    if (mi.GetComponent<MagicCommandManager>().CurrentMagic.TYPE != eMAGICTYPE)
                    {
                        mi.GetComponent<MagicCommandManager>().SetMagicIconDisable();
                    }
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Removes every onClick listener from each entry's star button, which undoes the wiring done
    /// by SetStarEvent.
    /// </summary>
    public void ClearShortCutEvent()
    {
        _currentMagicCommand.ForEach(mb =>
        {
            mb.GetComponent<MagicCommandManager>().GetSetStarButton().onClick.RemoveAllListeners();
        });
    }

    /// <summary>
    /// The book moves to the side opposite this list's page; a NONE position leaves it in place.
    /// </summary>
    private void TouchMagic(GameObject obj, MagicCommandManager.MagicViewData vd)
    {
        switch (_magicLitsPos)
        {
            case COMDATA.EBOOKPOS.LEFT:
                SingletonMonoBehaviour<UtilityManager>.Ins.MoveBookPosition(_parentOBJ, COMDATA.EBOOKPOS.RIGHT);
                break;
            case COMDATA.EBOOKPOS.RIGHT:
                SingletonMonoBehaviour<UtilityManager>.Ins.MoveBookPosition(_parentOBJ, COMDATA.EBOOKPOS.LEFT);
                break;
            default:
                break;
        }

        _textName.GetComponent<TMP_Text>().text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, vd.Magic.ID.ToString());

        // Old pips are destroyed first, so the layout shows only the new magic's cost.
        CreMPCoStIcon(ref _currentMpIcons, _currentMPLayout, vd.Magic);

        DBOARD.DescriptionBoardViewData descriptionBoardViewData = new DBOARD.DescriptionBoardViewData();
        descriptionBoardViewData.Type = EBOARD.MAGIC;
        descriptionBoardViewData.Name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, vd.Magic.ID.ToString());
        descriptionBoardViewData.Desc = "";

        string tmp = "";
        // && binds tighter than ||, so this is true for a magic tied to a specific character (not
        // CH_None or CH_Other) or for any magic with an element.
        if (vd.Magic.eCHARAID != ECHARAID.CH_None && vd.Magic.eCHARAID != ECHARAID.CH_Other || vd.Magic.ELEMENT != EELEMENT.NONE)
        {
            // A non-elemental character blow attack gets the formatted character-only text and an
            // elemental magic gets its element description. Anything else, such as a non-elemental
            // character support magic, leaves Desc empty.
            if (vd.Magic.ELEMENT == EELEMENT.NONE && vd.Magic.TYPE == EMAGICTYPE.ATTACK && vd.Magic.MAIN_MAGICKIND == EMAGICKIND.BLOW)
            {
                var strConv = new StringConv();
                strConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAGIC_CHARACTER_ONLY_NONE.ToString());
                strConv.CHARA_NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, vd.Magic.eCHARAID.ToString());

                tmp = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(strConv);
            }
            else if (vd.Magic.ELEMENT != EELEMENT.NONE)
            {
                tmp = SingletonMonoBehaviour<UtilityManager>.Ins.ElementDiscription(vd.Magic);
            }
        }

        descriptionBoardViewData.Desc = tmp;
        descriptionBoardViewData.Effect = SingletonMonoBehaviour<UtilityManager>.Ins.GetMagicDiscription(vd.Magic.ID, vd.magicSlotData, false, _charaData);
        descriptionBoardViewData.EffectColor = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult;
        descriptionBoardViewData.Episode = "";
        // The board is anchored on this list's own side; with NONE no board is set.
        switch (_magicLitsPos)
        {
            case COMDATA.EBOOKPOS.LEFT:
                _utilityManager.SetDescriptionBoard(descriptionBoardViewData, this.gameObject, SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_LEFT);
                break;
            case COMDATA.EBOOKPOS.RIGHT:
                _utilityManager.SetDescriptionBoard(descriptionBoardViewData, this.gameObject, SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.Utility.BOARD_RIGHT);
                break;
            default:
                break;
        }

        // The selection is stored after the UI update, and TouchEvent is invoked last, so its
        // handler already sees the new SelectedMagic and SelectMagicUID.
        SelectedMagicCommand = obj;
        SelectedMagic = vd.Magic;
        SelectMagicSlotData = vd.magicSlotData;
        SelectMagicUID = vd.UID;
        Debug.Log("SelectMagicUID" + SelectMagicUID.ToString());

        vd.TouchEvent?.Invoke();
    }

    /// <summary>
    /// Destroys the current pips and creates one per MPCOST point, e.g. cost 3 gives 3 pips, while
    /// a cost of 0 or less leaves the layout empty.
    /// </summary>
    private void CreMPCoStIcon(ref List<GameObject> icons, GameObject pearent, Magic magic)
    {
        icons.ForEach(rm => Destroy(rm));
        icons.Clear();

        for (int i = 0; i < magic.MPCOST; i++)
        {
            GameObject mc = Instantiate(_magicIconPrefab);
            mc.transform.SetParent(pearent.transform);
            icons.Add(mc);
        }
    }

    /// <summary>
    /// First calls RestManager.SetMagicList on the parent screen, so _parentScreenObj must hold a
    /// RestManager. Each entry is then tested against the ability type and made to glow if it
    /// matches. The sound plays at most once per call no matter how many entries glow. HP and any
    /// unlisted types make nothing glow.
    /// </summary>
    public void GlowCommand(Ability abi)
    {
        bool se = false;

        _parentScreenObj.GetComponent<RestManager>().SetMagicList();

        _currentMagicCommand.ForEach(cm =>
            {
                bool isGlow = false;
                var card = cm.GetComponent<MagicCommandManager>().CurrentMagic;

                switch (abi.eVALUTYPE)
                {
                    case EABILITYTYPE.ATTACK:
                        // For example, an ATTACK ability lights blow-kind attack cards that commit
                        // the ATK status.
                        if (card.MAIN_MAGICKIND == EMAGICKIND.BLOW && card.TYPE == EMAGICTYPE.ATTACK)
                        {
                            if (card.STATUSCOMMITs.Count(sc => sc.STATUS == ESPSTATUS.ATK) > 0)
                            {
                                isGlow = true;
                            }
                        }
                        break;
                    case EABILITYTYPE.DEFENSE:
                        if (card.MAIN_MAGICKIND == EMAGICKIND.BLOCK && card.TYPE == EMAGICTYPE.DEFFENSE)
                        {
                            if (card.STATUSCOMMITs.Count(sc => sc.STATUS == ESPSTATUS.DEF) > 0)
                            {
                                isGlow = true;
                            }
                        }
                        break;
                    case EABILITYTYPE.HEAL:
                        if (card.TYPE == EMAGICTYPE.SUPPORT)
                        {
                            if (card.STATUSCOMMITs.Count(sc => sc.STATUS == ESPSTATUS.LUC) > 0)
                            {
                                isGlow = true;
                            }
                        }
                        break;
                    case EABILITYTYPE.MP:
                        // MP abilities light cards whose power is calculated from the MP value.
                        if (card.EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE)
                        {
                            isGlow = true;
                        }
                        break;
                    case EABILITYTYPE.MAGIC_ENHANCE:
                        if (card.ID == abi.ENHANCE_MAGICID)
                        {
                            isGlow = true;
                        }
                        break;
                    case EABILITYTYPE.ATTACK_NO_ELEMENT:
                        if (card.ELEMENT == EELEMENT.NONE && card.MAIN_MAGICKIND == EMAGICKIND.BLOW && card.TYPE == EMAGICTYPE.ATTACK)
                        {
                            isGlow = true;
                        }
                        break;
                    case EABILITYTYPE.BUFF_TURN:
                        // A card glows if any of its kinds is a buff or self-buff.
                        if (card.MAGICKINDs.Count(mk => mk.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.BUFF || mk.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.SELF_BUFF) > 0)
                        {
                            isGlow = true;
                        }
                        break;
                    case EABILITYTYPE.DEBUFF_TURN:
                        if (card.MAGICKINDs.Count(mk => mk.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.DEBUFF) > 0)
                        {
                            isGlow = true;
                        }
                        break;
                    case EABILITYTYPE.HP:
                        break;
                    default:
                        break;
                }


                if (isGlow)
                {
                    cm.GetComponent<MagicCommandManager>().ShowGlow();

                    if (!se)
                    {
                        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.MAGIC_GROW, false);
                        se = true;
                    }
                }

            });
    }
}
