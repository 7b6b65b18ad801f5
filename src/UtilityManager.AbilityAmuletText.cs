/*
 * Builds the localized description text for abilities and amulets. MakeAbilityEffect picks a
 * format string from the INPUT string table, using a key made from a prefix enum name plus the
 * ability's type name. It fills a StringConv with placeholder values and renders it through
 * StringFormattingConv. Buff and debuff abilities go through AbilityBuffText, which puts
 * AbilityConditionText's activation line first and then adds one line per buff/debuff entry.
 * MakeAmuletEffect walks an amulet's value entries with one shared StringConv and calls
 * AbilityBuffText for added skills. Magic, character, deck bonus, buff and ability data all come
 * from the master lists on the GameManager singleton.
 */
using System.Linq;
using System;
using System.Security.Permissions;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;

//--------------------
//説明:使い回しのためのマネージャー
//--------------------
public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{
    /// <summary>
    /// ボーナス抜きのスキルの効果の文章を作成する関数
    /// </summary>
    /// <param name="ability">スキルのデータ</param>
    /// <param name="charaData">do not input// キャラのデータ</param>
    /// <returns>スキルの効果説明の文章</returns>
    public string MakeAbilityEffect(ABILITY.Ability ability,CHAR.CharaData charaData = null,bool mpcheckflg = false)
    {
        // Stays empty and is returned as "" when a combo ability has fewer than two combo IDs, or
        // when MAGIC_ENHANCE has no target magic.
        string abilitystring = "";

        
        // Holds a format string with bracketed placeholders (such as [VALUE_F]) and the values
        // that StringFormattingConv puts into them.
        StringConv stringConv = new StringConv();
        switch (ability.eVALUTYPE)
        {
            case ABILITY.EABILITYTYPE.COMBO_PLUS:
                {
                    // The key is the ability-type prefix name followed by the type name. The two
                    // newlines leave a blank line after the rendered effect.
                    stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_TYPEs_.ToString() + ability.eVALUTYPE.ToString())) + Environment.NewLine + Environment.NewLine;
                    
                    // Only the first two entries of CONBOs are read. With fewer than two, no text
                    // is built.
                    if (ability.CONBOs.Count() >= 2)
                    {

                        // Total MP cost of both combo magics. It is only added to when mpcheckflg
                        // is set.
                        int mp = 0;     

              
        

                        // Both combo IDs need an entry in the magic master, because Find returns
                        // null when none matches and the next line reads its ID.
                        MAGIC.Magic combo_magic_1 = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == ability.CONBOs[0]);
                        stringConv.MAGIC_A = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, combo_magic_1.ID.ToString());
                        if (mpcheckflg)
                        {
                            mp += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == combo_magic_1.ID).MPCOST;
                            // The MP cost is appended right after the localized magic name with no
                            // separator, e.g. name plus "2".
                            stringConv.MAGIC_A += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == combo_magic_1.ID).MPCOST.ToString();
                        }

                        MAGIC.Magic combo_magic_2 = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == ability.CONBOs[1]);
                        stringConv.MAGIC_B = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, combo_magic_2.ID.ToString());
                        if (mpcheckflg)
                        {
                            mp += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == combo_magic_2.ID).MPCOST;
                            stringConv.MAGIC_B += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == combo_magic_2.ID).MPCOST.ToString();
                        }


                        // Extra value from CHAIN deck bonuses. It counts only when character data
                        // is passed and the character's current Lacryma holds at least each
                        // bonus's CardCount magics.
                        int chain_bonus = 0;
                        if (charaData != null)
                        {
                            // The character's ID must exist in the character master for its deck
                            // bonus list to be walked.
                            foreach (var deckbonus in SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(c => c.ID == charaData.PlayerData.eCHARAID).DECKBONUSs)
                            {
                                if (deckbonus.CardCount <= charaData.PlayerData.currentLacryma.MagicList.Count)
                                {
                                    DECK.DeckBonus db = SingletonMonoBehaviour<GameManager>.Ins.deckBonusMaster.DBs.Find(de => de.ID == deckbonus.eDECKBONUSID);

                                    if (db.TYPE == DECK.EDECKBONUSTYPE.CHAIN)
                                    {
                                        // Each qualifying bonus adds the ability value scaled by
                                        // the bonus value and rounded. For example, VALUE 10 and
                                        // db.VALUE 0.5 add 5, so 15 is shown. Mathf.RoundToInt
                                        // rounds halves to even.
                                        chain_bonus += Mathf.RoundToInt(ability.VALUE * db.VALUE);
                                    }
                                }
                            }
                        }
                        stringConv.VALUE = (ability.VALUE + chain_bonus).ToString();
                        abilitystring = StringFormattingConv(stringConv);

                        // The summed MP cost is shown in brackets only when it is above 3. Costs 2
                        // and 2 add "[4]"; costs 1 and 2 add nothing.
                        if (mpcheckflg && mp > 3)
                        {
                            abilitystring += "[" + mp.ToString() + "]";
                        }

                    }

                    break;
                }
            case ABILITY.EABILITYTYPE.COMBO_MULTI:
                {
                    // Same template lookup as COMBO_PLUS, but with no MP costs and no deck-bonus
                    // adjustment: the raw VALUE is shown.
                    stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_TYPEs_.ToString() + ability.eVALUTYPE.ToString())) + Environment.NewLine + Environment.NewLine;

                    if (ability.CONBOs.Count() >= 2)
                    {
                        MAGIC.Magic combo_magic_1 = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == ability.CONBOs[0]);
                        stringConv.MAGIC_A = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, combo_magic_1.ID.ToString());
                        MAGIC.Magic combo_magic_2 = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == ability.CONBOs[1]);
                        stringConv.MAGIC_B = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, combo_magic_2.ID.ToString());
                        stringConv.VALUE = ability.VALUE.ToString();
                        abilitystring = StringFormattingConv(stringConv);                
                     
                    }

                    break;
                }

            case ABILITY.EABILITYTYPE.MAGIC_ENHANCE:
                {
                    // NONE means there is no target magic, so no text is produced.
                    if (ability.ENHANCE_MAGICID != MAGIC.EMAGICID.NONE)
                    {
                        MAGIC.Magic combo_magic_1 = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == ability.ENHANCE_MAGICID);
                        // The key also gets "_" plus the target magic's main kind, so each magic
                        // kind can have its own wording.
                        stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_TYPEs_.ToString() + ability.eVALUTYPE.ToString() + "_" + combo_magic_1.MAIN_MAGICKIND.ToString())) + Environment.NewLine + Environment.NewLine;

                        stringConv.MAGIC_A = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, combo_magic_1.ID.ToString());
                        stringConv.VALUE = ability.VALUE.ToString();
                        abilitystring = StringFormattingConv(stringConv);

                    }

                    break;
                }
           
            case ABILITY.EABILITYTYPE.ATTACK_NO_ELEMENT:
                {
                    // Only VALUE is filled here; no magic names are used.
                    stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_TYPEs_.ToString() + ability.eVALUTYPE.ToString())) + Environment.NewLine + Environment.NewLine;
                    stringConv.VALUE = ability.VALUE.ToString();
                    abilitystring = StringFormattingConv(stringConv);
                    break;
                }

            case ABILITY.EABILITYTYPE.ENEMY_DEBUFF_ALL:
                {
                    // The true flag makes AbilityBuffText use the debuff-all template and add the
                    // overwrite note where it applies.
                    abilitystring = AbilityBuffText(ability, charaData,true);
                    break;
                }

            case ABILITY.EABILITYTYPE.BUFF:
                {
                    abilitystring = AbilityBuffText(ability, charaData);
                    break;
                }


            default:
                {
                    // Unlike the cases above, this format gets no trailing blank lines.
                    stringConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_TYPEs_.ToString() + ability.eVALUTYPE.ToString()));


                    stringConv.VALUE = ability.VALUE.ToString();
                    abilitystring = StringFormattingConv(stringConv);
                    break;
                }
        }

        return abilitystring;
    }


    #region スキル文章
    /// <summary>
    /// Returns the activation condition text, a newline, the general type text, and then one
    /// formatted line per buff/debuff entry. The debuffall flag switches each entry to the
    /// debuff-all template.
    /// </summary>
    private string AbilityBuffText(ABILITY.Ability ability, CHAR.CharaData charaData = null,bool debuffall = false)
    {
        string abilitystring = "";

        abilitystring += AbilityConditionText(ability);

        //区切り
        abilitystring += Environment.NewLine;

        //ボーナスなしのスキルの大まかな説明
        abilitystring += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_TYPEs_.ToString() + ability.eVALUTYPE.ToString()));

        // This one ability gets an extra poison-invalid line before the buff details.
        if(ability.ID == ABILITY.EABILITID.AB_MAGE_Cobra)
        {
            abilitystring += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_POISON_INVALID);
            abilitystring += Environment.NewLine;
        }


        //バフデバフのデータを詳しく
        foreach (BU.BuffDebuffIndividualData buff in ability.ABILITY_BUFF_DATAS.eBUFFDEBUFFIDs)
        {
            //バフデバフのマスターデータ取得
            BU.BuffDebuff bd = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(bm => bm.ID == buff.EBUFFDEBUFFID);

            //ターン数と数値を計算
            float value = 0;
            // A TURN or VALUE of -1 on the entry means the buff/debuff master's default is used
            // instead.
            int turn = 0;

            if (buff.TURN == -1)
            {
                turn = bd.TURN;
            }
            else
            {
                turn = buff.TURN;
            }

            if (buff.VALUE == -1f)
            {
                value = bd.VALUE;
            }
            else
            {
                value = buff.VALUE;
            }

            StringConv buffConv = new StringConv();


            //バフデバフの文章の準備
            if (debuffall)
            {
                // Debuff-all abilities and debuff-all amulet skills use their own sub-kind
                // template. All others use the BUFF sub-kind template.
                buffConv.format = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_DEBUFF_ALL.ToString());

            }
            else
            {
                buffConv.format = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_SUB_KIND_ + MAGIC.EMAGIC_SUB_KIND.BUFF.ToString());

            }
            // HP/MP fisever entries in the DEBUFF category get a "D" suffix on the name key, so
            // they show a separate name from the buff versions.
            string small = "";
            switch (bd.vALUTYPE)
            {
                case BU.EVALUTYPE_BUFFDEBUFF.HP_FISEVER:
                case BU.EVALUTYPE_BUFFDEBUFF.MP_FISEVER:
                    if (bd.CATEGORY == BU.EBUFFCATEGORY.DEBUFF)
                    {
                        small = "D";
                    }
                    break;

            }
            buffConv.BUFFDEBUFF_NAME = GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_BUFFDEBUFF_TYPE_NAME_.ToString() + bd.vALUTYPE.ToString() + small));
            buffConv.TURN_B = turn.ToString();


            // Formatting happens in two passes. The first pass fills the name and turn count, and
            // its output becomes the format for the second pass, which fills the values. The
            // Contains checks below look at that first-pass output.
            StringConv buffConvToo = new StringConv();
            buffConvToo.format = StringFormattingConv(buffConv);
            buffConvToo.VALUE = value.ToString();


            if (buffConvToo.format.Contains("[VALUE_F]"))
            {
                // The value is treated as a fraction: 0.25 is shown as "25%".
                float valueParsent = value * 100;
                buffConvToo.VALUE_F = valueParsent.ToString() + "%";
            }




            //////----パッシブ用---
            //判定
            if (buffConvToo.format.Contains("[VALUE_F_G]"))
            {
                // Passive wording shows the absolute value as is, without scaling by 100: -15 is
                // shown as "15%".
                buffConvToo.VALUE_F_G = Mathf.Abs(value).ToString() + "%";
            }

            abilitystring += StringFormattingConv(buffConvToo);


            if (debuffall)
            {
                // In debuff-all text, buffs flagged as non-stacking or turn-refreshing get a note
                // that they overwrite.
                if (bd.NO_DUPLICATION_TURNUPDATE || bd.NODUPLICATIONFLG)
                {
                    abilitystring += Environment.NewLine + GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_OVERRITE_SKILL.ToString());

                }
            }
            // Ends every buff/debuff entry, so each one takes its own line.
            abilitystring += "\n";


        }
        return abilitystring;
    }

    /// <summary>
    /// Returns "" for the NONE condition. For CRISIS it fills the condition threshold into VALUE.
    /// Any other condition gets its key text unchanged. Each non-empty result ends with a newline.
    /// </summary>
    private string AbilityConditionText(ABILITY.Ability ability)
    {
        string abilitystring = "";

        StringConv conditionString = new StringConv();


        string keyText = "";



        switch (ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION)
        {
            case ABILITY.EABILITY_ACTIVATION_CONDITION.NONE:
                {
                    //文章なし
                    break;

                }

            case ABILITY.EABILITY_ACTIVATION_CONDITION.CRISIS:
                {
                    // The key is the condition prefix name plus the condition's enum name.
                    keyText = ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_TYPEs_CONDITION_.ToString() + ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION.ToString());
                    conditionString.format = GetString(COMDATA.ESTRINGTABLE.INPUT, keyText);
                    conditionString.VALUE = ability.ABILITY_BUFF_DATAS.CONDITION_VALLUE.ToString();

                    abilitystring += StringFormattingConv(conditionString);

                    //区切り
                    abilitystring += "\n";
                    break;
                }


            default :
                {
                    keyText = ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_TYPEs_CONDITION_.ToString() + ability.ABILITY_BUFF_DATAS.eABILITY_ACTIVATION_CONDITION.ToString());
                    // Plain assignment is enough here because the result is still empty at this
                    // point.
                    abilitystring = GetString(COMDATA.ESTRINGTABLE.INPUT, keyText);

                    //区切り
                    abilitystring += "\n";


                    break;
                }


        }

        return abilitystring;

    }
    #endregion

    //スキルのデータから説明文を作るマンマシーン
    public string MakeAbilityDescription(CHAR.ECHARAID eCHARAID , ABILITY.Ability ability)
    {
        // Puts the character's name directly before the category text for the ability, with no
        // separator.
        string AbilityDescription = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, eCHARAID.ToString()) + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_CATEGORYs_.ToString() + ability.eABILITYCATEGORY.ToString()));

        return AbilityDescription;
    }

    public string MakeAmuletEffect(AMULET.Amulet amulet)
    {
        string amuletString = "";

        StringConv amuletConv = new StringConv();

        // A character-restricted amulet starts with a line naming that character.
        if (amulet.eCHARAID != CHAR.ECHARAID.CH_None)
        {
            amuletConv.format = GetString(COMDATA.ESTRINGTABLE.INPUT, "" + COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_AMULET_CHARACTER_ONLY.ToString());
            amuletConv.CHARA_NAME = GetString_N(COMDATA.ESTRINGTABLE.INPUT, amulet.eCHARAID.ToString());
            amuletString += StringFormattingConv(amuletConv);
            amuletString += "\n";
        }

        // Every value entry adds its own lines. amuletConv is shared by all entries, so fields set
        // by an earlier entry stay set for later ones.
        foreach (var amuletValue in amulet.AMULETVALUES)
        {


            switch (amuletValue.eAMULETYTYPE)
            {
                case AMULET.EAMULETYTYPE.MAGIC_HOLDER:
                    {

                        // Produces one line for each magic ID, all from the same template.
                        foreach (var magicId in amuletValue.eX_MAGIC_LIST)
                        {
                            amuletConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_AMULET_TYPEs_.ToString() + amuletValue.eAMULETYTYPE.ToString()));
                            amuletConv.MAGIC_A = GetString_N(COMDATA.ESTRINGTABLE.INPUT, magicId.ToString());

                            amuletString += StringFormattingConv(amuletConv);
                            amuletString += "\n";

                        }

                        break;
                    }
                case AMULET.EAMULETYTYPE.MAGIC_CHANGE:
                    {
                        amuletConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_AMULET_TYPEs_.ToString() + amuletValue.eAMULETYTYPE.ToString()));
                        // MAGIC_A holds the name of the magic being replaced, and MAGIC_B holds
                        // the name of the magic that replaces it.
                        amuletConv.MAGIC_A = GetString_N(COMDATA.ESTRINGTABLE.INPUT, amuletValue.MagicChange.BaseMagic.ToString());
                        amuletConv.MAGIC_B = GetString_N(COMDATA.ESTRINGTABLE.INPUT, amuletValue.MagicChange.ChangeMagic.ToString());

                        amuletString += StringFormattingConv(amuletConv);
                        amuletString += "\n";

                        break;
                    }

                case AMULET.EAMULETYTYPE.MAGIC_ENHANCE:
                    {
                        foreach (var ex_mag in amuletValue.eX_MAGVALUE)
                        {
                            amuletConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_AMULET_TYPEs_.ToString() + amuletValue.eAMULETYTYPE.ToString()));
                            // One line per enhanced magic, with that magic's name and its bonus
                            // value.
                            amuletConv.MAGIC_A = GetString_N(COMDATA.ESTRINGTABLE.INPUT, ex_mag.eMAGICID.ToString());
                            amuletConv.VALUE = ex_mag.Value.ToString();

                            amuletString += StringFormattingConv(amuletConv);
                            amuletString += "\n";

                        }

                        break;
                    }
                case AMULET.EAMULETYTYPE.MAGIC_ENHANCE_ELEMENT:
                    {
                        foreach (var Ex_Mag_Ele in amuletValue.eX_MAG_ELEMENT_VALUEs)
                        {
                            amuletConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_AMULET_TYPEs_.ToString() + amuletValue.eAMULETYTYPE.ToString()));

                            // MAGIC_A holds the element name here, not a magic name.
                            amuletConv.MAGIC_A = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, "" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EELEMENT_.ToString() + Ex_Mag_Ele.eELEMENT.ToString());

                            amuletConv.VALUE = Ex_Mag_Ele.Value.ToString();

                            amuletString += StringFormattingConv(amuletConv);
                            amuletString += "\n";

                        }

                        break;
                    }

                case AMULET.EAMULETYTYPE.ITEM_ADD:
                    {
                        amuletConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_AMULET_TYPEs_.ToString() + amuletValue.eAMULETYTYPE.ToString()));

                        string itemDescription = "";

                        // Item names are joined with commas, while itemDescription keeps only the
                        // description of the last item. For items A and B, the text shows "A,B"
                        // and then B's description.
                        var count = 0;
                        foreach (var item in amuletValue.EITEMIDs)
                        {
                            if (count != 0)
                            {
                                // ITEM_NAME is appended to, so any name already in the shared
                                // StringConv stays in front.
                                amuletConv.ITEM_NAME += ",";
                            }

                            amuletConv.ITEM_NAME +=  SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, item.eITEMID.ToString());
                            itemDescription = MakeItemDesc(item.eITEMID);
                            count++;

                        }

                        amuletString += StringFormattingConv(amuletConv);
                        amuletString += "\n";

                        // After the rendered line, the joined item names are repeated after a
                        // newline, followed by the item description.
                        amuletString += Environment.NewLine + amuletConv.ITEM_NAME;
                        amuletString += "\n";
                        amuletString += itemDescription;

                        break;
                    }

                case AMULET.EAMULETYTYPE.SKILL_ADD:
                    {
                        amuletConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_AMULET_TYPEs_.ToString() + amuletValue.eAMULETYTYPE.ToString()));

                        amuletConv.SKILL_NAME = GetString_N(COMDATA.ESTRINGTABLE.INPUT, amuletValue.ADD_SKILL.ToString());

                        amuletString += StringFormattingConv(amuletConv);
                        amuletString += "\n\n";

                        // Looks up the added skill in the ability master; its buff details are
                        // then rendered the same way as for abilities.
                        ABILITY.Ability ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(a => a.ID == amuletValue.ADD_SKILL);

                        // This amulet's skill is rendered with the debuff-all template.
                        if (amulet.ID == AMULET.EAMULETID.AM_ACHIVE_19)
                        {
                            amuletString += AbilityBuffText(ability, null, true);
                        }
                        else
                        {
                            amuletString += AbilityBuffText(ability);
                        }


                        amuletString += "\n";

                        break;
                    }
                // These two types share one template that fills only the integer VALUE.
                case AMULET.EAMULETYTYPE.NO_ITEM_ADD:
                case AMULET.EAMULETYTYPE.ELEMENT_CHANGE:
                    {
                        amuletConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_AMULET_TYPEs_.ToString() + amuletValue.eAMULETYTYPE.ToString()));
                        amuletConv.VALUE = amuletValue.VALUE.ToString();

                        amuletString += StringFormattingConv(amuletConv);
                        amuletString += "\n";
                        break;
                    }
                case AMULET.EAMULETYTYPE.HPMAX:
                case AMULET.EAMULETYTYPE.LACRIMA_ADD:
                case AMULET.EAMULETYTYPE.TEMP_MAGIC:
                default:
                    {
                        amuletConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, ("" + COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_AMULET_TYPEs_.ToString() + amuletValue.eAMULETYTYPE.ToString()));
                        // F_VALUE is treated as a fraction (0.1 shows as "10%"). Both VALUE_F and
                        // VALUE are set, so the template chosen for each type decides which one
                        // appears.
                        float valueParsent = amuletValue.F_VALUE * 100;
                        amuletConv.VALUE_F = valueParsent.ToString() + "%";
                        amuletConv.VALUE = amuletValue.VALUE.ToString();

                        amuletString += StringFormattingConv(amuletConv);
                        amuletString += "\n";
                        break;

                    }

            }

        }
        return amuletString;
    }
}
