/*
 * Builds localized description text for items, magic and buff/debuff effects. Each method fetches
 * a template or label from the INPUT string table, often by joining a key-prefix enum name with
 * another enum value's name. It then fills placeholder fields on a StringConv and expands it with
 * StringFormattingConv. Item and buff/debuff records are looked up in master lists on the
 * GameManager singleton, and a per-entry TURN or VALUE of -1 falls back to the master record's
 * value. The magic helpers each return one labelled fragment of a description.
 */
using MAGIC;
using System;
using System.Linq;
using UnityEngine;

public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{
    /// <summary>
    /// アイテムの説明文を生成します
    /// </summary>
    /// <param name="eITEMID"></param>
    /// <returns></returns>
    public string MakeItemDesc(ITEM.EITEMID eITEMID)
    {
        string RETSTR = "";
        // List.Find returns null when no item has this ID, and the next line then dereferences
        // item, so eITEMID must exist in the item master.
        ITEM.Item item = SingletonMonoBehaviour<GameManager>.Ins.itemMaster.Items.Find(i => i.ID == eITEMID);

        StringConv sconv = new StringConv();

        // Default template: the key is the prefix's enum name followed by the category's name, so
        // the table needs one entry for each category. Some cases below replace this template.
        sconv.format = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ITEM_TYPE_.ToString() + item.ITEMVALUE.EITEM_CATEGORY.ToString());
        switch (item.ITEMVALUE.EITEM_CATEGORY)
        {
            // Fixed heals show the raw amount through VALUE. Ratio heals switch to the "_F"
            // variant of the key and show a percentage: VALUE 0.5 gives "50%".
            case EITEM_CATEGORY.HP_HEAL:
                //固定かどうかの
                if (item.ITEMVALUE.FIXED_VALUE_FLG)
                {
                    sconv.VALUE = item.ITEMVALUE.VALUE.ToString();

                }
                else
                {
                    sconv.format = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ITEM_TYPE_.ToString() + item.ITEMVALUE.EITEM_CATEGORY.ToString()+"_F");
                    sconv.VALUE_F = (item.ITEMVALUE.VALUE * 100.0f).ToString() + "%";
                }
                break;
            case EITEM_CATEGORY.MP_HEAL:
                sconv.VALUE = item.ITEMVALUE.VALUE.ToString();
                break;
            // The value is treated as a ratio and shown as a percentage, so a VALUE of 0.25
            // displays as "25%".
            case EITEM_CATEGORY.RESURRECTION:
                sconv.VALUE_F = (item.ITEMVALUE.VALUE * 100).ToString() + "%";
                break;
            // Only the first sub-kind entry of the item's magic is examined, so eMAGICKINDs must
            // hold at least one entry.
            case EITEM_CATEGORY.BUFF_DEBUFF:
                string work = "";
                // Debuff-clearing items reuse the ANTI category's template and skip the per-buff
                // lines entirely.
                if (item.ITEMMAGIC.eMAGICKINDs[0].eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.DEBUFF_CLEAR)
                {
                    sconv.format = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ITEM_TYPE_.ToString() + EITEM_CATEGORY.ANTI.ToString());
                }
                else
                {
                    // Builds one line per buff/debuff entry and places a newline only between
                    // lines. The separator check looks at the accumulated text, so an entry that
                    // formats to an empty string adds no separator before the next one.
                    foreach (BU.BuffDebuffIndividualData bd in item.ITEMMAGIC.eMAGICKINDs[0].BUFFDEBUFFIDs)
                    {
                        if (work != "")
                        {
                            work += Environment.NewLine;
                        }

                        int turn = 0;
                        float value = 0.0f;
                        // Fetches the master record for this entry. It supplies the default turn
                        // and value, and its value type selects the display name.
                        BU.BuffDebuff bm = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(bm => bm.ID == bd.EBUFFDEBUFFID);
                        // A TURN of -1 means "use the master default". For example, entry TURN -1
                        // with master TURN 3 shows 3 turns, while entry TURN 5 shows 5.
                        if (bd.TURN == -1)
                        {
                            turn = bm.TURN;
                        }
                        else
                        {
                            turn = bd.TURN;
                        }
                        // VALUE uses the same -1 sentinel, so an actual value of -1 cannot be
                        // given per entry and always resolves to the master value.
                        if (bd.VALUE == -1)
                        {
                            value = bm.VALUE;
                        }
                        else
                        {
                            value = bd.VALUE;
                        }

                        // First formatting pass: the template chosen by the sub kind gets the buff
                        // name and turn count. The resulting text still carries the value
                        // placeholders, which the second StringConv fills.
                        StringConv sc = new StringConv();
                        sc.format = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_.ToString() + item.ITEMMAGIC.eMAGICKINDs[0].eMAGIC_SUB_KIND.ToString());
                        sc.BUFFDEBUFF_NAME = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_BUFFDEBUFF_TYPE_NAME_.ToString() + bm.vALUTYPE.ToString());
                        sc.TURN_B = turn.ToString();
                        StringConv sc2 = new StringConv();
                        sc2.format = StringFormattingConv(sc);
                        sc2.VALUE = value.ToString();
                        // Value fields are set only for the placeholders the expanded template
                        // contains. VALUE_F scales a ratio to percent (0.2 becomes "20%").
                        // VALUE_F_G shows the absolute value unscaled (-15 becomes "15%"). VALUE_I
                        // is the plain number.
                        if (sc2.format.Contains("[VALUE_F]"))
                        {
                            sc2.VALUE_F = (value*100.0f).ToString() + "%";
                        }
                        if (sc2.format.Contains("[VALUE_F_G]"))
                        {
                            sc2.VALUE_F_G = Math.Abs(value).ToString() + "%";
                        }
                        if (sc2.format.Contains("[VALUE_I]"))
                        {
                            sc2.VALUE_I = value.ToString();
                        }


                        work += StringFormattingConv(sc2);
                    }
                    // The finished multi-line text becomes the outer template and is expanded
                    // again by the shared call after the switch.
                    sconv.format = work;

                }

                break;
            // ANTI and ESCAPE set no values, so their text is the category template alone.
            case EITEM_CATEGORY.ANTI:
                break;
            case EITEM_CATEGORY.ESCAPE:
                break;
        }

        RETSTR += StringFormattingConv(sconv);
        // Items that affect every target get the "all" label appended in parentheses.
        if (item.RANGE)
        {
            RETSTR += "(" + GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ALL) + ")";
        }
        return RETSTR;
    }

    /// <summary>
    /// Resolves one buff/debuff entry with the same -1 fallbacks as MakeItemDesc. It uses
    /// MakeBuffDebuffDesc's text for the master ID as the template and expands it in a single pass,
    /// filling TURN rather than TURN_B.
    /// </summary>
    private string MakeBuffDebuffConv(BU.BuffDebuffIndividualData buff)
    {
        string RETSTR = "";

        BU.BuffDebuff bm = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(bm => bm.ID == buff.EBUFFDEBUFFID);
        StringConv sc = new StringConv();

        int turn = 0;
        float value = 0.0f;
        if (buff.TURN == -1)
        {
            turn = bm.TURN;
        }
        else
        {
            turn = buff.TURN;
        }
        if (buff.VALUE == -1)
        {
            value = bm.VALUE;
        }
        else
        {
            value = buff.VALUE;
        }

        sc.format =  MakeBuffDebuffDesc(bm.ID,0,false);

        sc.TURN = turn.ToString();
        sc.VALUE = value.ToString();
        if (sc.format.Contains("[VALUE_F]"))
        {
            // As in MakeItemDesc, VALUE_F is percent-scaled, while VALUE_F_G is the absolute value
            // without scaling.
            sc.VALUE_F = (value*100).ToString() + "%";
        }
        if (sc.format.Contains("[VALUE_F_G]"))
        {
            sc.VALUE_F_G = Math.Abs(value).ToString() + "%";
        }

        RETSTR += StringFormattingConv(sc);
        return RETSTR;
    }

    /// <summary>
    /// 魔法のMP関連の説明文を返します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string MpDiscription(MAGIC.Magic magic)
    {
        string retStr = "";

        //mp価格
        retStr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MP_COST_DESC) + ":";
        // Magic whose damage is calculated from MP shows the "all MP" text instead of a number,
        // because MPCOST is not what it spends.
        if(magic.EMAGIC_POWER_CALC_KIND == MAGIC.EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE)
        {
            retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MP_COST_ALLMP);
        }
        else
        {
            retStr += magic.MPCOST.ToString();
        }

        return retStr;
    }

    /// <summary>
    /// 効果内容の説明文を返します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string SingularDiscription(MAGIC.ExMagic exMagic)
    {
        string retStr = "";
        // Writes a log line on every call, naming the singular effect being described.
        Debug.Log("==>Call SingularDiscription" + exMagic.eSINGULAR.ToString());
        //追加効果
        retStr = "<color=#FFFF00>" + UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SINGULAR_EFFECT) + ":";

        retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_ESINGULAR_.ToString() + exMagic.eSINGULAR.ToString());

        retStr += "</color>";
        return retStr;
    }

    /// <summary>
    /// 魔法の射程を表示します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string TypeDiscription(MAGIC.Magic magic)
    {
        string retStr = "";
        // The type text is looked up by its enum name, and area magic gets "(all)" appended. The
        // trailing newline lets a caller append the next section directly.
        retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_MAGICTYPEs_.ToString() + magic.TYPE.ToString());

        if (magic.RANGE)
        {
            retStr += "(" + UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ALL) + ")";
        }

        retStr += Environment.NewLine;
        return retStr;
    }

    /// <summary>
    /// 魔法の属性を表示します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    public string ElementDiscription(MAGIC.Magic magic)
    {
        string retStr = "";

        // The returned value is only the element's display name, with no label or separator.
        retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EELEMENT_.ToString() + magic.ELEMENT.ToString());

        return retStr;
    }

    /// <summary>
    /// 魔法の威力表記を返します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string PowerDiscription(MAGIC.Magic magic,MAGIC.MagicSlotData magicSlotData, CHAR.CharaData charaData)
    {
        StringConv sc = new StringConv();
        int power = 0;

        // Only DMG and BLOCK pick a template here. Other main kinds assign no format in this
        // method.
        switch (magic.MAIN_MAGICKIND)
        {
            case MAGIC.EMAGICKIND.DMG:
                sc.format = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DAMAGE);
                break;
            case MAGIC.EMAGICKIND.BLOCK:
                sc.format = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BLOCK);
                break;
            default:
                break;
        }

        string addpower_str = "";

        // With a character, the figure comes from CalcPower using the slot's value and extra
        // magic, so magicSlotData must be non-null in that case. The character's current Mp is
        // passed as MpCost. Without a character, only the magic's base power is used.
        if (charaData != null)
        {
            CalcDamageData calcDamageData = new CalcDamageData();
            calcDamageData.charaData = charaData;
            calcDamageData.magicdata = magic;
            calcDamageData.exvalue = magicSlotData.Value;
            calcDamageData.MpCost = charaData.Mp;
            calcDamageData.exMagic = magicSlotData.ExMagic;
            power = CalcPower(calcDamageData);
        }
        else
        {
            power = CalcBasePower(magic);
        }

        if (charaData == null)
        {
            sc.VALUE +=  power.ToString();
        }
        else
        {
            // For deck-count power kinds, the deck bonus is subtracted from the total and shown
            // separately. If CalcPower returns 120 and the bonus is 20, the text shows 100
            // followed by "(+20)".
            switch (magic.EMAGIC_POWER_CALC_KIND)
            {
                case MAGIC.EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT_DECK:
                    int addpower = 0;

                    addpower += CalcElementDeckPower(charaData, magic);
                    sc.VALUE +=(power - addpower).ToString();
                    addpower_str = "(+"+ addpower.ToString() + ")";

                    break;
                case MAGIC.EMAGIC_POWER_CALC_KIND.POWER_BY_CARD_COUNT_DECK:
                    int addpower_02 = 0;

                    addpower_02 += CalcDeckBonusPower(charaData, magic);

                    sc.VALUE +=(power - addpower_02).ToString();
                    addpower_str = "(+" + addpower_02.ToString() + ")";
                    break;
                default:
                    sc.VALUE +=  power.ToString();
                    break;
            }
        }

        // The bonus suffix is appended after formatting, so it stays outside the template text.
        return StringFormattingConv(sc)+ addpower_str;
    }



    /// <summary>
    /// 魔法の回復威力表記を返します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string HealPowerDiscription(MAGIC.Magic magic, MAGIC.MagicSlotData magicSlotData, CHAR.CharaData charaData)
    {

        StringConv sc = new StringConv();
        // Non-heal magic yields an empty string, so a caller can append the result
        // unconditionally.
        if (magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.HEAL)
        {
            return "";
        }

        int power = 0;
        sc.format = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_HEAL);

        string addpower_str = "";

        // Same power path as PowerDiscription, but with the heal template.
        if (charaData != null)
        {
            CalcDamageData calcDamageData = new CalcDamageData();
            calcDamageData.charaData = charaData;
            calcDamageData.magicdata = magic;
            calcDamageData.exvalue = magicSlotData.Value;
            calcDamageData.MpCost = charaData.Mp;
            calcDamageData.exMagic = magicSlotData.ExMagic;
            power = CalcPower(calcDamageData);
        }
        else
        {
            power = CalcBasePower(magic);
        }

        if (charaData == null)
        {
            sc.VALUE += power.ToString();
        }
        else
        {
            switch (magic.EMAGIC_POWER_CALC_KIND)
            {
                case MAGIC.EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT_DECK:
                    int addpower = 0;

                    addpower += CalcElementDeckPower(charaData, magic);
                    sc.VALUE +=(power - addpower).ToString();
                    addpower_str = "(+"+addpower.ToString()+")";
                    break;
                case MAGIC.EMAGIC_POWER_CALC_KIND.POWER_BY_CARD_COUNT_DECK:
                    int addpower_02 = 0;

                    addpower_02 += CalcDeckBonusPower(charaData, magic);
                    sc.VALUE +=(power - addpower_02).ToString();
                    addpower_str= "(+" + addpower_02.ToString() + ")";
                    break;
                default:
                    sc.VALUE +=  power.ToString();
                    break;
            }
        }

        return StringFormattingConv(sc)+ addpower_str;

    }

    /// <summary>
    /// 魔法の付加効果表記を返します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string SpDiscription(MAGIC.Magic magic)
    {
        string msg = "";
        int index = 0;
        // Only BUFF and DEBUFF sub kinds that have entries produce text. Each such sub kind
        // reassigns msg with "=", so a later qualifying sub kind replaces the text built by an
        // earlier one.
        foreach (MAGIC.MagicSubKindData subMagic in magic.MAGICKINDs)
        {
            switch (subMagic.eMAGIC_SUB_KIND)
            {
                case MAGIC.EMAGIC_SUB_KIND.BUFF:
                case MAGIC.EMAGIC_SUB_KIND.DEBUFF:
                    if (subMagic.BUFFDEBUFFIDs.Count > 0)
                    {

                        msg = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SPECIALEFFECTS) + ":";


                        subMagic.BUFFDEBUFFIDs.ForEach(bd =>
                        {
                            string bifName = "";
                            // Shows the master record's VALUE, not any per-entry override. The
                            // name is looked up with GetString_N, using the buff ID's enum name as
                            // the key.
                            BU.BuffDebuff bm = _buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bd.EBUFFDEBUFFID);
                            bifName = UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, bm.ID.ToString()) + bm.VALUE.ToString();
                            msg += bifName;
                            // index is declared outside the loop over sub kinds. A "/" follows a
                            // name whenever the incremented count differs from the current list's
                            // count.
                            if (++index != subMagic.BUFFDEBUFFIDs.Count)
                                msg += "/";

                        });
                    }
                    break;

            }
        }
        return msg;
    }

    /// <summary>
    /// 魔法の対象を返します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string TargetDiscription(MAGIC.Magic magic)
    {
        string retStr = "";

        retStr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TARGET) + ":";
        // The side comes first, then the range word, with no separator between them.
        switch (magic.eFORCETARGET)
        {
            case MAGIC.EFORCETARGET.FORCEENEMYTARGET:
            retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ENEMY);
                break;
            case MAGIC.EFORCETARGET.FORCEPARTYTARGET:
            retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_PARTY);
                break;
            case MAGIC.EFORCETARGET.FORCESELFTARGET:
            retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SELF);
                break;
            default:
            retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ENEMY);
                //未入力の場合は敵
                break;
        }

        if (magic.RANGE)
        {
            retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ALL);
        }
        else
        {
            retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SINGLE);
        }


        return retStr;
    }

    /// <summary>
    /// 魔法の対象を返します(ガード)
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string GuardTargetDiscription(MAGIC.Magic magic)
    {
        string retStr = "";

        retStr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TARGET) + ":";

        // Guard targets are always the party. SOLOGUARD gives "party single", and every other
        // range value gives "party all".
        if(magic.GUARDPARM.EGUARDEFFECTRANGE==COMDATA.EGUARDEFFECTRANGE.SOLOGUARD)
        {
            retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_PARTY) + UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SINGLE);
        }
        else
        {
            retStr += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_PARTY) + UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ALL);
        }
        return retStr;
    }

    /// <summary>
    /// 魔法の種類を返します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string KindDescription(MAGIC.Magic magic)
    {
        string msg = "";
        // Only BLOCK_BREAK sub kinds produce text, and msg is reassigned on each match. The result
        // is empty when no BLOCK_BREAK entry exists.
        magic.MAGICKINDs.ForEach(mk =>
        {
            if (mk.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.BLOCK_BREAK)
            {
                msg = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ADDEFFECT);
                msg += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_MAGIC_SUB_KIND_.ToString() + mk.eMAGIC_SUB_KIND.ToString());
            }
        });
        return msg;
    }

    /// <summary>
    /// 魔法の補助表記を返します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string AssistDiscription(MAGIC.Magic magic)
    {
        //未使用
        return "";
    }



    /// <summary>
    /// 魔法のガード回数表記を返します
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string GuardNumDiscription(MAGIC.Magic magic)
    {
        // Format: guard-count label, a colon, the count, then the unit word.
        string msg = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_GUARDNUM) + ":" + magic.GUARDPARM.GUARDCOUNT.ToString()+UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_UNIT_NUM);
        return msg;
    }

    /// <summary>
    /// ガード時のダメージ軽減説明をまとめたもの
    /// </summary>
    /// <param name="magic"></param>
    /// <returns></returns>
    private string DumageCutDiscription(MAGIC.Magic magic)
    {
        // MAG is the share of damage that still gets through, so the text shows the cut
        // percentage. MAG 0.25 displays 75.
        string msg = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DAMAGECUTPROV) + ":" + (100.0f - magic.MAG*100.0f).ToString();
        return msg ;
    }

    private string GetBuffDebuff_str(BU.BuffDebuff buffDebuff)
    {
        string Retstr = "";
        // The four stat types add a value-and-direction suffix. Action limit, turn skip and
        // damage-over-time show only their label. Any other value type returns an empty string.
        switch (buffDebuff.vALUTYPE)
        {
            case BU.EVALUTYPE_BUFFDEBUFF.ATK:
                Retstr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ATK);
                StetausBuffDebuff_str(ref Retstr, buffDebuff);
                break;
            case BU.EVALUTYPE_BUFFDEBUFF.DEF:
                Retstr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DEF);
                StetausBuffDebuff_str(ref Retstr, buffDebuff);
                break;
            case BU.EVALUTYPE_BUFFDEBUFF.SPD:
                Retstr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SPD);
                StetausBuffDebuff_str(ref Retstr, buffDebuff);
                break;
            case BU.EVALUTYPE_BUFFDEBUFF.LUC:
                Retstr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_LUC);
                StetausBuffDebuff_str(ref Retstr, buffDebuff);
                break;
            case BU.EVALUTYPE_BUFFDEBUFF.LIMITING_ACTION:
                Retstr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_ACTION);
                break;
            case BU.EVALUTYPE_BUFFDEBUFF.TURN_SKIP:
                Retstr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TURN_SKIP);

                break;
            case BU.EVALUTYPE_BUFFDEBUFF.DAMAGE_OVER_TIME:
                Retstr = UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DAMAGE_OVER_TIME);

                break;
        }
        return Retstr;
    }

    //StetausBuffDebuff_str
    private void StetausBuffDebuff_str(ref string RETSTR,BU.BuffDebuff buffDebuff)
    {
        RETSTR += buffDebuff.VALUE.ToString();
        RETSTR += "%";
        if (buffDebuff.CATEGORY == BU.EBUFFCATEGORY.BUFF)
        {
            RETSTR += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_UP);
            return;
        }
        RETSTR += UtilityManager.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DOWN);
    }

    private int GetTotaDMGlMag(MAGIC.Magic magic)
    {
        float TOTALMAG = 0;

        // Hits without their own effect entry use the base MAG, and each FXEXs entry adds its own
        // MAG. MAG 1.5 with TOTALHIT 4 and effects of 2.0 and 3.0 gives 1.5×2 + 5 = 8.
        TOTALMAG += magic.MAG * (magic.TOTALHIT - magic.FXEXs.Count);
        magic.FXEXs.ForEach(Fx => {
            TOTALMAG += Fx.MAG;
        });

        // The int cast truncates toward zero, so a total of 3.75 returns 3.
        return (int)TOTALMAG;
    }
}
