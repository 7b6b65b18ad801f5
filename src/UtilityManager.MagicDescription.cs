/*
 * Builds the multi-line description text shown for a magic card, from its master entry plus
 * optional slot upgrade data and character data. GetMagicDiscription fetches a copy of the magic,
 * optionally upgraded by the slot's ExMagic, and collects sections in a fixed order into a list:
 * element, type and power lines, a combined block of conditions, sub-kind effects, upgrade buffs,
 * critical and guard notes, then extra-action, auto-drop and upgrade lines. The list is joined
 * with "\n" and MP text goes last. Most text comes from localized templates whose keys are an
 * enum-name prefix plus an enum value name. Placeholders are filled through StringConv and
 * StringFormattingConv, sometimes in two passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CHAR;
using COMDATA;
using Cysharp.Threading.Tasks;
using MAGIC;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{
    /// <summary>
    /// Result order is element, type, power and assist, then a block holding the conditions,
    /// sub-kinds, upgrade buff, critical and guard text, then slot and extra-action lines,
    /// auto-drop, singular upgrade, and MP cost last. magicSlotData adds the card's upgrade effects
    /// and charaData adds character ability bonuses. Either can be null, and then that part is
    /// skipped or a base value is used. elementinclude turns the first element line on or off.
    /// </summary>
    public string GetMagicDiscription(EMAGICID ID, MagicSlotData magicSlotData = null, bool elementinclude = false, CharaData charaData = null)
    {
        // The magic master is fetched from GameManager on first use and cached in the field for
        // later calls.
        if (_magicMaster == null)
        {
            _magicMaster = GameManager.Ins.magicMaster;
        }

        // magicdata holds the copy that every section below reads.
        Magic magicdata;
        string explain = "";
        List<string> explainlist = new List<string>();

        // With a slot, CloneMagic is given the slot's ExMagic, so later sections read values with
        // the upgrade applied. Without a slot, a plain Clone of the master entry is used.
        if(magicSlotData != null)
        {
            magicdata = _magicMaster.MAGICs.Find(mg => mg.ID == ID).CloneMagic(magicSlotData.ExMagic);
        }
        else
        {
            magicdata = _magicMaster.MAGICs.Find(mg => mg.ID == ID).Clone();
        }

        //属性
        if (elementinclude)
        {
            // An element line is added for real elements, meaning anything other than NONE and
            // OTHER. An element of NONE only gets a line when the magic is an ATTACK, so
            // non-attack neutral magic shows nothing here. OTHER never gets a line.
            if (magicdata.ELEMENT != COMDATA.EELEMENT.NONE && magicdata.ELEMENT != COMDATA.EELEMENT.OTHER)
            {
                // Environment.NewLine is appended here, so the element entry ends with a blank
                // line once the list is joined with "\n" below.
                explainlist.Add(ElementDiscription(magicdata) + System.Environment.NewLine);
            }
            else if (magicdata.ELEMENT == COMDATA.EELEMENT.NONE && magicdata.TYPE == EMAGICTYPE.ATTACK)
            {
                explainlist.Add(ElementDiscription(magicdata) + System.Environment.NewLine);
            }
        }

        //種類
        switch (magicdata.TYPE)
        {
            case EMAGICTYPE.ATTACK:
                explainlist.Add(TypeDiscription(magicdata));
                // Power text gets the slot and character data so it can reflect upgrades and
                // abilities. Those values are passed on unchanged.
                explainlist.Add(PowerDiscription(magicdata, magicSlotData, charaData));
                //アシスト属性
                explainlist.Add(AssistDiscription(magicdata));                
                break;
            case EMAGICTYPE.DEFFENSE:
                explainlist.Add(TypeDiscription(magicdata));
                explainlist.Add(PowerDiscription(magicdata, magicSlotData, charaData));
                break;
            case EMAGICTYPE.DEBUFF:
                explainlist.Add(TypeDiscription(magicdata));
                break;
            case EMAGICTYPE.SUPPORT:
                explainlist.Add(TypeDiscription(magicdata));
                // SUPPORT shows heal power instead of damage power, through a separate helper with
                // the same arguments.
                explainlist.Add(HealPowerDiscription(magicdata, magicSlotData, charaData));
                break;
            case EMAGICTYPE.SPCIAL:
                explainlist.Add(TypeDiscription(magicdata));
                break;
            case EMAGICTYPE.SPATTAK:
                explainlist.Add(TypeDiscription(magicdata));
                // SPATTAK is treated like ATTACK: type, then power, then assist.
                explainlist.Add(PowerDiscription(magicdata, magicSlotData, charaData));
                //アシスト属性
                explainlist.Add(AssistDiscription(magicdata));
                break;
        }

        // textcontent builds up one combined block. It becomes a single list entry, so its inner
        // line breaks do not count toward the joining logic further down.
        string textcontent = "";

        //必殺技発動条件
        if (magicdata.specialMagic.sPCommandConditions != null && magicdata.specialMagic.sPCommandConditions.Count > 0 &&
            magicdata.MAGLISTs != null && magicdata.MAGLISTs.Count > 0 && magicdata.specialMagic.sPCommandConditions != null && 
            magicdata.specialMagic.sPCommandConditions.Count > 0)
        {
            // This block is entered only when the magic has special-command conditions and at
            // least one MAGLISTs value. If cALCTYPE is neither OVER nor UNDER, the empty
            // StringConv is still formatted and appended.
            StringConv format = new StringConv();
            switch (magicdata.specialMagic.cALCTYPE)
            {
                case ECALCTYPE.OVER:
                case ECALCTYPE.UNDER:
                    // The template key is the calc-type prefix plus OVER or UNDER, so each
                    // direction has its own sentence.
                    format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_SPECIAL_MAGIC_CALCTYPE_.ToString() + magicdata.specialMagic.cALCTYPE.ToString());
                    // The threshold is the first MAGLISTs value plus the slot upgrade value when a
                    // slot exists. For example, MAGLISTs[0] = 3 and ExMagic.VALUE = 1 give "4".
                    // Without a slot it is just "3".
                    format.VALUE = (magicdata.MAGLISTs[0] + (magicSlotData != null ? magicSlotData.ExMagic.VALUE : 0)).ToString();
                    foreach (var condition in magicdata.specialMagic.sPCommandConditions)
                    {
                        // The names of the required magic types are joined with "/". For two
                        // conditions, ATTACK then DEFFENSE, the result is the localized ATTACK
                        // name, a slash, then the localized DEFFENSE name.
                        if(format.MAGICTYPE != "")
                        {
                            format.MAGICTYPE += "/";
                        }
                        format.MAGICTYPE += GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_SPECIAL_MAGIC_EMAGICTYPE_.ToString() + condition.eMAGICTYPE.ToString());
                    }
                    break;
            }
            textcontent += StringFormattingConv(format);
        }

        //威力算出条件
        switch (magicdata.EMAGIC_POWER_CALC_KIND)
        {
            case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_BLOCK_VALUE:
            case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE:
            case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_BLOCK_VALUE_HARF:
                // These three kinds share one key pattern and have no placeholders, so the text is
                // appended as it comes.
                textcontent += GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EMAGIC_POWER_CALC_KIND_.ToString() + magicdata.EMAGIC_POWER_CALC_KIND.ToString());
                break;
            case EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT:
                // Element-count kinds need at least one entry in POWER_CALC_ELEMENTs. Only the
                // first element is named in the text, and if the list is empty nothing is
                // appended.
                if (magicdata.POWER_CALC_ELEMENTs != null && magicdata.POWER_CALC_ELEMENTs.Count() > 0)
                {
                    StringConv format = new StringConv();
                    format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EMAGIC_POWER_CALC_KIND_.ToString() + magicdata.EMAGIC_POWER_CALC_KIND.ToString());
                    // The element name is localized through the EELEMENT prefix plus the element's
                    // enum name, and POWER_CALC_VALUE fills VALUE.
                    format.ELEMENT = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EELEMENT_.ToString() + magicdata.POWER_CALC_ELEMENTs[0].ToString());
                    format.VALUE = magicdata.POWER_CALC_VALUE.ToString();
                    textcontent += StringFormattingConv(format);
                }
                break;
            case EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT_DECK:
                if (magicdata.POWER_CALC_ELEMENTs != null && magicdata.POWER_CALC_ELEMENTs.Count() > 0)
                {
                    StringConv format = new StringConv();
                    format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EMAGIC_POWER_CALC_KIND_.ToString() + magicdata.EMAGIC_POWER_CALC_KIND.ToString());
                    format.ELEMENT = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EELEMENT_.ToString() + magicdata.POWER_CALC_ELEMENTs[0].ToString());
                    format.VALUE = magicdata.POWER_CALC_VALUE.ToString();
                    textcontent += StringFormattingConv(format);
                }
                break;
            case EMAGIC_POWER_CALC_KIND.POWER_BY_CARD_COUNT_DECK:
                // The card-count kind still requires POWER_CALC_ELEMENTs to be non-empty before it
                // writes anything, even though it names no element.
                if (magicdata.POWER_CALC_ELEMENTs != null && magicdata.POWER_CALC_ELEMENTs.Count() > 0)
                {
                    StringConv format = new StringConv();
                    format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EMAGIC_POWER_CALC_KIND_.ToString() + magicdata.EMAGIC_POWER_CALC_KIND.ToString());
                    // CARD is the magic's own localized name, looked up with GetString_N by its
                    // ID, so the text refers to copies of this card.
                    format.CARD = GetString_N(ESTRINGTABLE.INPUT, magicdata.ID.ToString());
                    format.VALUE = magicdata.POWER_CALC_VALUE.ToString();
                    textcontent += StringFormattingConv(format);
                }
                break;
        }

        // Sub-kind effects are gathered in a separate string, additional, which is appended to
        // textcontent only after the loop. The single newline above separates them from any
        // condition text.
        if ((magicdata.MAGICKINDs != null && magicdata.MAGICKINDs.Count > 0))
        {

            if (textcontent != "")
            {
                textcontent += System.Environment.NewLine;
            }

            //その他追加コード
            string additional = "";

            // Each sub-kind entry puts a newline before its text when additional is already
            // non-empty, so entries end up one per line with no trailing break.
            foreach (MagicSubKindData mg in magicdata.MAGICKINDs)
            {
                switch (mg.eMAGIC_SUB_KIND)
                {
                    case EMAGIC_SUB_KIND.REINFORCEMENTS:
                        {
                            
                            // REINFORCEMENTS appends a fixed literal, with no localization lookup
                            // and no newline check before it.
                            additional += "魔物を召喚する";
                            
                            break;
                        }

                    // A DEBUFF sub-kind can list several buff or debuff IDs, and each one produces
                    // its own line. Each line gets its base turn and value from the buff/debuff
                    // master entry with the same ID.
                    case EMAGIC_SUB_KIND.DEBUFF:
                        {
                            if (mg.BUFFDEBUFFIDs != null && mg.BUFFDEBUFFIDs.Count > 0)
                            {
                                foreach (var item in mg.BUFFDEBUFFIDs)
                                {
                                    if (additional != "")
                                    {
                                        additional += System.Environment.NewLine;
                                    }
                                    //ターン数と効果値に特別処理
                                    int updateTurn = 0;
                                    float updateValue = 0f;
                                    var temp = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(bm => bm.ID == item.EBUFFDEBUFFID);
                                    if (item.TURN == -1)
                                    {
                                        updateTurn = temp.TURN;
                                    }
                                    else
                                    {
                                        updateTurn = item.TURN;
                                    }
                                    if (item.VALUE == -1)
                                    {
                                        updateValue = temp.VALUE;
                                    }
                                    else
                                    {
                                        updateValue = item.VALUE;
                                    }
                                    if (charaData != null)
                                    {
                                        // The character's debuff-turn ability bonus is added on
                                        // top of the chosen turn count. The buff branch below uses
                                        // the buff-turn bonus instead.
                                        updateTurn += GetAbilityDebuffTurn(charaData);
                                    }
                                    if (magicSlotData != null)
                                    {
                                        // Slot upgrades change the numbers only when the singular
                                        // type is DEBUFF_TURN or DEBUFF_VALUE. DEBUFF_PROB is
                                        // handled later, only for stun entries.
                                        switch (magicSlotData.ExMagic.eSINGULAR)
                                        {
                                            case ESINGULAR.DEBUFF_TURN:
                                                updateTurn += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_TURN;
                                                break;
                                            case ESINGULAR.DEBUFF_VALUE:
                                                // The value bonus depends on the kind of value the
                                                // debuff changes. ATK, DEF and BLOCK share one
                                                // bonus. RELOAD_DOWN, the CHAINFX and CRITICALFX
                                                // pair, and DAMAGE_RATE each use their own master
                                                // constant. Other value types get no bonus.
                                                switch (temp.vALUTYPE)
                                                {
                                                    case BU.EVALUTYPE_BUFFDEBUFF.ATK:
                                                    case BU.EVALUTYPE_BUFFDEBUFF.DEF:
                                                    case BU.EVALUTYPE_BUFFDEBUFF.BLOCK:
                                                        updateValue += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE;
                                                        break;
                                                    case BU.EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN:
                                                        updateValue += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_R;
                                                        break;
                                                    case BU.EVALUTYPE_BUFFDEBUFF.CHAINFX:
                                                    case BU.EVALUTYPE_BUFFDEBUFF.CRITICALFX:
                                                        updateValue += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_F;
                                                        break;
                                                    case BU.EVALUTYPE_BUFFDEBUFF.DAMAGE_RATE:
                                                        updateValue += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_DAMAGE;
                                                        break;
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }


                                    // The base template comes from the sub-kind. The stun IDs
                                    // below replace it with a stun-specific template keyed by the
                                    // exact buff/debuff ID.
                                    StringConv format = new StringConv();
                                    format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + mg.eMAGIC_SUB_KIND.ToString()); 
                                    string debufcheck = "";
                                    // CRITICAL and DODGE entries in the DEBUFF category add a "D"
                                    // suffix to the name key, so the lowered versions get
                                    // different names from the buff versions that share the value
                                    // type.
                                    switch (temp.vALUTYPE)
                                    {
                                        case BU.EVALUTYPE_BUFFDEBUFF.CRITICAL:
                                        case BU.EVALUTYPE_BUFFDEBUFF.DODGE:
                                            if (temp.CATEGORY == BU.EBUFFCATEGORY.DEBUFF)
                                            {
                                                debufcheck = "D";
                                            }
                                            break;
                                    }
                                    format.BUFFDEBUFF_NAME = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_BUFFDEBUFF_TYPE_NAME_.ToString() + temp.vALUTYPE.ToString() + debufcheck);
                                    // TURN_B is set before the template is chosen, so both the
                                    // stun path and the default path fill the same turn
                                    // placeholder.
                                    format.TURN_B = updateTurn.ToString();
                                    //特殊な書式の対応--------------------
                                    switch (item.EBUFFDEBUFFID)
                                    {
                                        case BU.EBUFFDEBUFFID.FWD_STUN_PROB:
                                        case BU.EBUFFDEBUFFID.FWD_STUN_PROB2:
                                        case BU.EBUFFDEBUFFID.BWD_STUN_PROB:
                                        case BU.EBUFFDEBUFFID.BWD_STUN_PROB2:
                                        case BU.EBUFFDEBUFFID.FWD_STUN_PROB3:
                                        case BU.EBUFFDEBUFFID.FWD_STUN_PROB4:
                                        case BU.EBUFFDEBUFFID.BWD_STUN_PROB3:
                                        case BU.EBUFFDEBUFFID.BWD_STUN_PROB4:
                                            format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_STUN_.ToString() + item.EBUFFDEBUFFID.ToString());
                                            // The stun chance starts at the master PROB, gets the
                                            // DEBUFF_PROB upgrade bonus when the slot has it, and
                                            // is capped at 1. For example, 0.8 + 0.3 = 1.1 is
                                            // clamped to 1 and shown as "100%", and 0.45 with no
                                            // bonus shows "45%".
                                            float tempprob = temp.PROB;
                                            if (magicSlotData != null && magicSlotData.ExMagic.eSINGULAR == ESINGULAR.DEBUFF_PROB)
                                            {
                                                tempprob += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_PROB;
                                            }
                                            if (tempprob > 1f)
                                            {
                                                tempprob = 1f;
                                            }
                                            format.VALUE_F = (Mathf.RoundToInt(tempprob * 100).ToString() + "%");
                                            additional += StringFormattingConv(format, true);
                                            break;
                                        default:
                                            // Two-pass formatting: the first pass fills the name
                                            // and turn into the sub-kind template, and its output
                                            // becomes the template for a second StringConv that
                                            // fills the value placeholders.
                                            StringConv buff = new StringConv();
                                            buff.format = StringFormattingConv(format);
                                            buff.VALUE = updateValue.ToString();
                                            // VALUE_F is filled only when the template asks for it
                                            // and shows the value as a rounded percent. For
                                            // example, 0.25 becomes "25%" and 0.333 becomes "33%".
                                            if (buff.format.Contains("[VALUE_F]"))
                                            {
                                                float percent = updateValue * 100f;
                                                buff.VALUE_F = Mathf.RoundToInt(percent).ToString() + "%";
                                            }
                                            if (buff.format.Contains("[VALUE_F_G]"))
                                            {
                                                // VALUE_F_G uses the absolute value as it is,
                                                // without multiplying by 100. For example, -15
                                                // becomes "15%", which fits templates whose stored
                                                // value is already in percent units.
                                                buff.VALUE_F_G = Math.Abs(updateValue).ToString() + "%";
                                            }
                                            if (buff.format.Contains("[VALUE_I]"))
                                            {
                                                // VALUE_I is the unformatted value, filled only when
                                                // the template contains its token. The buff branch
                                                // below does not set this field.
                                                buff.VALUE_I = updateValue.ToString();
                                            }


                                            additional += StringFormattingConv(buff);
                                            break;
                                    }
                                    // Entries whose master flags block stacking, or that only
                                    // refresh their turns, get an extra line of overwrite text. In
                                    // this debuff branch, the STUN_PROB value type skips that
                                    // line.
                                    if (temp.NO_DUPLICATION_TURNUPDATE || temp.NODUPLICATIONFLG)
                                    {
                                        if(temp.vALUTYPE != BU.EVALUTYPE_BUFFDEBUFF.STUN_PROB)
                                        {
                                            additional += System.Environment.NewLine + GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OVERRITE_CARD.ToString());
                                        }                                       
                                    }

                                }
                            }
                            break;
                        }
                    // BUFF and SELF_BUFF share this branch. It mirrors the debuff branch, but uses
                    // the buff-turn ability bonus and the BUFF_TURN and BUFF_VALUE upgrades, and
                    // it has no special stun-probability path.
                    case EMAGIC_SUB_KIND.BUFF:
                    case EMAGIC_SUB_KIND.SELF_BUFF:
                        {
                            if (mg.BUFFDEBUFFIDs != null && mg.BUFFDEBUFFIDs.Count > 0)
                            {
                                foreach (var item in mg.BUFFDEBUFFIDs)
                                {
                                    if (additional != "")
                                    {
                                        additional += System.Environment.NewLine;
                                    }

                                    //ターン数と効果値に特別処理
                                    int updateTurn = 0;
                                    float updateValue = 0f;
                                    var temp = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(bm => bm.ID == item.EBUFFDEBUFFID);
                                    if (item.TURN == -1)
                                    {
                                        updateTurn = temp.TURN;
                                    }
                                    else
                                    {
                                        updateTurn = item.TURN;
                                    }
                                    if (item.VALUE == -1)
                                    {
                                        updateValue = temp.VALUE;
                                    }
                                    else
                                    {
                                        updateValue = item.VALUE;
                                    }
                                    if (charaData != null)
                                    {
                                        // The buff-turn ability bonus is added when character data
                                        // is given. For example, a master TURN of 3 with a bonus
                                        // of 1 shows 4, before any BUFF_TURN upgrade.
                                        updateTurn += GetAbilityBuffTurn(charaData);
                                    }
                                    if(magicSlotData != null)
                                    {
                                        switch (magicSlotData.ExMagic.eSINGULAR)
                                        {
                                            case ESINGULAR.BUFF_TURN:
                                                updateTurn += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_TURN;
                                                break;
                                            case ESINGULAR.BUFF_VALUE:
                                                // The BUFF_VALUE bonus table differs from the debuff
                                                // one. It adds a probability bonus for CRITICAL and
                                                // DODGE, and it has no DAMAGE_RATE case.
                                                switch (temp.vALUTYPE)
                                                {
                                                    case BU.EVALUTYPE_BUFFDEBUFF.ATK:
                                                    case BU.EVALUTYPE_BUFFDEBUFF.DEF:
                                                    case BU.EVALUTYPE_BUFFDEBUFF.BLOCK:
                                                        updateValue += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE;
                                                        break;
                                                    case BU.EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN:
                                                        updateValue += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_R;
                                                        break;
                                                    case BU.EVALUTYPE_BUFFDEBUFF.CHAINFX:
                                                    case BU.EVALUTYPE_BUFFDEBUFF.CRITICALFX:
                                                        updateValue += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_F;
                                                        break;
                                                    case BU.EVALUTYPE_BUFFDEBUFF.CRITICAL:
                                                    case BU.EVALUTYPE_BUFFDEBUFF.DODGE:
                                                        updateValue += GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_PROB;
                                                        break;
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }

                                    StringConv format = new StringConv();
                                    format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + mg.eMAGIC_SUB_KIND.ToString());
                                    string debufcheck = "";
                                    switch (temp.vALUTYPE)
                                    {
                                        case BU.EVALUTYPE_BUFFDEBUFF.CRITICAL:
                                        case BU.EVALUTYPE_BUFFDEBUFF.DODGE:
                                            if(temp.CATEGORY == BU.EBUFFCATEGORY.DEBUFF)
                                            {
                                                debufcheck = "D";
                                            }
                                            break;
                                    }
                                    // SP_COUNTERATTACK and SP_ATTACK_CHARGE are named after the
                                    // magic itself, with the buff's own description in
                                    // parentheses. TURN_B is left unset in this case.
                                    if (temp.vALUTYPE == BU.EVALUTYPE_BUFFDEBUFF.SP_COUNTERATTACK || temp.vALUTYPE == BU.EVALUTYPE_BUFFDEBUFF.SP_ATTACK_CHARGE)
                                    {
                                        //特殊付与は一律で専用のテキストを使う
                                        format.BUFFDEBUFF_NAME = GetString_N(COMDATA.ESTRINGTABLE.INPUT, ID.ToString());
                                        // MakeBuffDebuffDesc is called with the buff ID, 0 and
                                        // false, and its text is wrapped in parentheses after the
                                        // magic's name.
                                        format.BUFFDEBUFF_NAME += "(" + MakeBuffDebuffDesc(temp.ID, 0,false) + ")";
                                    }
                                    else
                                    {
                                        format.BUFFDEBUFF_NAME = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_BUFFDEBUFF_TYPE_NAME_.ToString() + temp.vALUTYPE.ToString() + debufcheck);
                                        format.TURN_B = updateTurn.ToString();
                                    }
                                    StringConv buff = new StringConv();
                                    // Same two-pass formatting as in the debuff branch. The name
                                    // and turn are filled first, then that output is filled with
                                    // VALUE, VALUE_F and VALUE_F_G.
                                    buff.format = StringFormattingConv(format);

                                    buff.VALUE = updateValue.ToString();
                                    //パーセント表記対応
                                    if (buff.format.Contains("[VALUE_F]"))
                                    {
                                        float percent = updateValue * 100f;
                                        buff.VALUE_F = Mathf.RoundToInt(percent).ToString() + "%";
                                    }
                                    if (buff.format.Contains("[VALUE_F_G]"))
                                    {
                                        buff.VALUE_F_G = Math.Abs(updateValue).ToString() + "%";
                                    }

                                    additional += StringFormattingConv(buff);
                                    // Unlike the debuff branch, the overwrite line here is added
                                    // for every buff with a no-stacking or turn-refresh flag, with
                                    // no value-type exception.
                                    if (temp.NO_DUPLICATION_TURNUPDATE || temp.NODUPLICATIONFLG)
                                    {
                                        additional += System.Environment.NewLine + GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OVERRITE_CARD.ToString());
                                    }

                                }                                
                            }

                            break;
                        }
                    case EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT:
                        // The random-element deck-top kind is described only when EX_MAGIC_LISTs
                        // is non-null. Its text uses EX_ADD_NUM as the card count and
                        // EX_ADD_ELEMENT as the localized element name.
                        if (mg.EX_MAGIC_LISTs != null)
                        {

                            if (additional != "")
                            {
                                additional += System.Environment.NewLine;
                            }

                            StringConv format = new StringConv();
                            format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + mg.eMAGIC_SUB_KIND.ToString());

                            format.VALUE = mg.EX_ADD_NUM.ToString();
                            format.ELEMENT = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EELEMENT_.ToString() + mg.EX_ADD_ELEMENT.ToString());

                            additional += StringFormattingConv(format);

                        }
                        break;
                    case EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND:
                        // Same null check as the element version, but the text has only the count,
                        // EX_ADD_NUM.
                        if (mg.EX_MAGIC_LISTs != null)
                        {

                            if (additional != "")
                            {
                                additional += System.Environment.NewLine;
                            }

                            StringConv format = new StringConv();
                            format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + mg.eMAGIC_SUB_KIND.ToString()); ;
                            format.VALUE = mg.EX_ADD_NUM.ToString();

                            additional += StringFormattingConv(format);
                        }
                        break;
                    case EMAGIC_SUB_KIND.SELF_HARM:
                        {
                            if(additional != "")
                            {
                                additional += System.Environment.NewLine;
                            }

                            StringConv format = new StringConv();
                            format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + mg.eMAGIC_SUB_KIND.ToString());
                            // SELF_HARM shows its amount from EX_VALUE through the VALUE
                            // placeholder.
                            format.VALUE = mg.EX_VALUE.ToString();

                            additional += StringFormattingConv(format);
                            break;
                        }
                    case EMAGIC_SUB_KIND.PROVOKE:
                        {
                            if (additional != "")
                            {
                                additional += System.Environment.NewLine;
                            }

                            // PROVOKE has no parameters, so its localized sentence is appended
                            // directly.
                            additional += GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + mg.eMAGIC_SUB_KIND.ToString()); ;
                            break;
                        }
                    // These clear and break kinds take no parameters and produce the same output
                    // as the default branch. They are listed separately without changing the
                    // result.
                    case EMAGIC_SUB_KIND.DEBUFF_CLEAR:
                    case EMAGIC_SUB_KIND.BLOCK_BREAK:
                    case EMAGIC_SUB_KIND.BLOCK_BREAK_TARAGET:
                    case EMAGIC_SUB_KIND.BUFF_CLEAR:
                    case EMAGIC_SUB_KIND.DEBUFF_CLEAR_POISON:
                        {
                            if (additional != "")
                            {
                                additional += System.Environment.NewLine;
                            }
                            //移動しない系はここに記載する
                            additional += GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + mg.eMAGIC_SUB_KIND.ToString()); ;
                            break;
                        }
                    default:
                        if (additional != "")
                        {
                            additional += System.Environment.NewLine;
                        }
                        //移動しない系はここに記載する
                        additional += GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + mg.eMAGIC_SUB_KIND.ToString()); ;
                        break;
                }
            }

            textcontent += additional;
        }

        //カード強化対応
        if (magicSlotData != null)
        {
            // Of the slot upgrade types, only RISK_TURN and BLOOD_TURN add a buff line to this
            // block. The other singular types are described later or not at all here.
            switch (magicSlotData.ExMagic.eSINGULAR)
            {
                case ESINGULAR.RISK_TURN:
                case ESINGULAR.BLOOD_TURN:     
                    {
                        if (textcontent != "")
                        {
                            textcontent += System.Environment.NewLine;
                        }
                        int updateTurn = 0;
                        float updateValue = 0f;

                        // The upgrade's own buff is found in two steps. First the
                        // MAG_SINGULARG_BUFFs entry matching the singular type, then the
                        // buff/debuff master entry named by its eBUFFDEBUFFID.
                        var singularBuff = GameManager.Ins.magicMaster.MAG_SINGULARG_BUFFs.Find(sb => sb.eSINGULAR == magicSlotData.ExMagic.eSINGULAR);
                        var buffdata = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(bm => bm.ID == singularBuff.eBUFFDEBUFFID);

                        // -1 again means "use the master default" for both turn and value, as in
                        // the sub-kind branches. Only the buff-turn ability bonus is added, with
                        // no upgrade bonus.
                        if (singularBuff.Turn == -1)
                        {
                            updateTurn = buffdata.TURN;
                        }
                        else
                        {
                            updateTurn = singularBuff.Turn;
                        }
                        if (singularBuff.Value == -1)
                        {
                            updateValue = buffdata.VALUE;
                        }
                        else
                        {
                            updateValue = singularBuff.Value;
                        }

                        if (charaData != null)
                        {
                            updateTurn += GetAbilityBuffTurn(charaData);
                        }

                        StringConv format = new StringConv();
                        // The BUFF sub-kind template is used regardless of which of the two
                        // singular types triggered this branch.
                        format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + EMAGIC_SUB_KIND.BUFF.ToString());
                        string debufcheck = "";
                        switch (buffdata.vALUTYPE)
                        {
                            case BU.EVALUTYPE_BUFFDEBUFF.CRITICAL:
                            case BU.EVALUTYPE_BUFFDEBUFF.DODGE:
                                if (buffdata.CATEGORY == BU.EBUFFCATEGORY.DEBUFF)
                                {
                                    debufcheck = "D";
                                }
                                break;
                        }
                        format.BUFFDEBUFF_NAME = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_BUFFDEBUFF_TYPE_NAME_.ToString() + buffdata.vALUTYPE.ToString() + debufcheck);
                        format.TURN_B = updateTurn.ToString();                            
                        StringConv buff = new StringConv();
                        buff.format = StringFormattingConv(format);                            
                        buff.VALUE = updateValue.ToString();
                        if (buff.format.Contains("[VALUE_F]"))
                        {
                            float percent = updateValue * 100f;
                            // Unlike the sub-kind branches, this percent is not rounded to an
                            // integer, so a fractional result keeps its decimal part.
                            buff.VALUE_F = percent.ToString() + "%";
                        }
                        if (buff.format.Contains("[VALUE_F_G]"))
                        {
                            buff.VALUE_F_G = Math.Abs(updateValue).ToString() + "%";
                        }

                        textcontent += StringFormattingConv(buff);
                        break;
                    }

            }
        }

        //クリティカル威力表記対応
        if (magicdata.CRITICAL_PROB != 0f)
        {
            if (textcontent != "")
            {
                textcontent += System.Environment.NewLine;
            }

            StringConv format = new StringConv();
            format.format = GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_CRITICAL_PROB.ToString());
            // The probability is scaled by 100 without rounding. For example, 0.1 becomes "10%".
            format.VALUE_F = (magicdata.CRITICAL_PROB * 100f).ToString() + "%";



            int temppower = 0;
            int temppowercri = 0;
            float cripowup = 0;
            // With character data, the power comes from CalcPower using the character, the
            // upgraded magic, the slot's upgrade values and the character's MP. The multiplier is
            // adjusted by CalcCriticalUp. Without character data, the base power and the raw
            // system multiplier are used.
            if (charaData != null)
            {
                var calcdata = new CalcDamageData();
                calcdata.charaData = charaData;
                calcdata.magicdata = magicdata;
                // Upgrade values are filled in only when a slot is given.
                if (magicSlotData != null)
                {
                    calcdata.exvalue = magicSlotData.Value;
                    calcdata.exMagic = magicSlotData.ExMagic;
                }
                // MpCost is set from the character's current Mp, so the critical damage shown
                // depends on the character's MP at the time.
                calcdata.MpCost = charaData.Mp;
                temppower = CalcPower(calcdata);
                cripowup = SingletonMonoBehaviour<UtilityManager>.Ins.CalcCriticalUp(_systemVariableMaster.SystemPrm.CriticalDamageMultiplier, charaData);
                // The extra damage is the rounded-up critical damage minus the normal damage. For
                // example, power 100 with multiplier 1.5 gives 150 - 100 = 50, and power 101 gives
                // ceil(151.5) = 152, so 152 - 101 = 51.
                temppowercri = (int)(Math.Ceiling(temppower * cripowup));
                temppowercri -= temppower;
            }
            else
            {
                temppower = CalcBasePower(magicdata);
                cripowup = _systemVariableMaster.SystemPrm.CriticalDamageMultiplier;
                temppowercri = (int)(Math.Ceiling(temppower * cripowup));
                temppowercri -= temppower;
            }
            

            format.CRITICAL_DMG = temppowercri.ToString();
            textcontent += StringFormattingConv(format);
        }

        //ガード表記について
        if (magicdata.GUARDPARM != null && magicdata.GUARDPARM.GUARDID != MAGIC.EMAGICID.NONE)
        {
            if (textcontent != "")
            {
                textcontent += System.Environment.NewLine;
            }

            if(magicdata.GUARDPARM.EGUARDEFFECTRANGE == EGUARDEFFECTRANGE.SOLOGUARD)
            {
                textcontent += GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_GUARDPARAM_SOLOGUARD.ToString());
            }
        }

        //最後に行がつながってしまうため、()外で追加すること
        if (textcontent != "")
        {
            // The whole combined block becomes one list entry, and it is skipped when empty so no
            // blank line is left in its place.
            explainlist.Add(textcontent);
        }

        //短縮系
        if (magicSlotData != null)
        {
            // Extra-action upgrades and GAIN add one fixed localized line each, from the slot's
            // singular type.
            switch (magicSlotData.ExMagic.eSINGULAR)
            {
                case ESINGULAR.EX_ACTION_NORMAL:
                    explainlist.Add(GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EEXACTION_NORMAL.ToString()));
                    break;
                case ESINGULAR.EX_ACTION_MAGIC:
                    explainlist.Add(GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EEXACTION_MAGIC.ToString()));
                    break;
                case ESINGULAR.EX_ACTION_BLOCK:
                    explainlist.Add(GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EEXACTION_BLOCK.ToString()));
                    break;
                case ESINGULAR.GAIN:
                    explainlist.Add(GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ESINGULAR_DESC_GAIN.ToString()));
                    break;
            }
        }
        //EXACTIONについて
        if(magicdata.EXACTION != EEXACTION.NONE)
        {
            // The magic's own extra action adds a line keyed by its EEXACTION name. It is separate
            // from the slot-given extra actions above, so both can appear.
            explainlist.Add(GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EEXACTION_.ToString() + magicdata.EXACTION.ToString()));
        }

        //自動消滅について追加対応
        if (magicdata.AUTO_DROP)
        {
            // Auto-dropping magic always gets a fixed localized note.
            explainlist.Add(GetString(ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AUTO_DROP_DESC));
        }

        //カード強化対応
        if (magicSlotData != null)
        {
            // Any slot upgrade other than NONE also gets its general description from
            // SingularDiscription. For RISK_TURN and BLOOD_TURN this adds to the buff line written
            // earlier.
            if (magicSlotData.ExMagic.eSINGULAR != ESINGULAR.NONE)
            {
                    explainlist.Add(SingularDiscription(magicSlotData.ExMagic));
            }
        }


        // Entries are joined with "\n" and empty strings are skipped. A separator follows each
        // written entry unless the count of written entries equals the total list count, so three
        // non-empty entries a, b, c give "a\nb\nc".
        int readcounter = 0;
        foreach (string line in explainlist)
        {
            if (line != "")
            {
                explain += line;

                readcounter++;
                if (readcounter != explainlist.Count)
                {
                    explain += "\n";
                }
            }
        }

        // MP cost always ends the text. HEAL and BLOCK main kinds get a blank line before it.
        // Other kinds get one line break, plus one extra for SPCIAL magic.
        switch (magicdata.MAIN_MAGICKIND)
        {
            case EMAGICKIND.HEAL:
            case EMAGICKIND.BLOCK:
                explain += System.Environment.NewLine + System.Environment.NewLine + MpDiscription(magicdata);
                //第一系統だけ間隔を開ける
                break;
            default:
                if(magicdata.TYPE == EMAGICTYPE.SPCIAL)
                {
                    explain += System.Environment.NewLine;
                }

                explain += System.Environment.NewLine + MpDiscription(magicdata);
                break;
        }

        return explain;
    }
}
