/*
 * Builds the player-facing text for the battle, stage and tutorial UI from localized templates,
 * and runs small UI helpers for lantern-change costs, timed system popups and tutorial spotlight
 * masks. MakeBuffDebuffDesc and the other text builders put values into a StringConv and hand it
 * to StringFormattingConv, which swaps each bracketed placeholder in the template for the matching
 * field. The lantern helpers read and change the current dungeon in the save data. The popup and
 * spotlight helpers create and destroy UI objects and track them in this manager's fields
 * (_systemPopUI with the poplimit flag, and _spotPanel with _spotObjects), so show and hide calls
 * must be paired through this one instance.
 */
using AUDIO;
using BU;
using COMDATA;
using CUT;
using DIFF;
using CALBETEC;
using MAGIC;
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using DamageNumbersPro;
using ENEMY;
using GIMMICK;
using CHAR;
using QUEST;
using UnityEngine.Events;
using TUT;
public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager> {

    /// <summary>
    /// Returns the description for one buff or debuff ID. SP_ATTACK_CHARGE and SP_COUNTERATTACK
    /// build a template from the gimmick's cancel type and fill it. Every other value type returns
    /// one localized description without placeholder filling. When bdiconflg is set, the two
    /// special-attack kinds begin with a localized heading line. When outturn is set, turn counts
    /// are kept out of the formatted text.
    /// </summary>
    public string MakeBuffDebuffDesc(EBUFFDEBUFFID id,int currentGimmickValue =0,bool outturn = false,CharaData charaData = null, bool bdiconflg = false)
    {
        string ret = "";
        StringConv conv = new StringConv();
        // The ID is looked up in the buff/debuff master list; the code below reads bd right away,
        // so the ID is expected to exist there.
        BuffDebuff bd = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == id);
        SaveData data = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
        
        // Joins the localized names of the gimmick's elements with "/". NONE entries add no name
        // of their own.
        bd.battleGimmick.eELEMENTs.ForEach(e =>
        {
            if (conv.ELEMENT != "")
            {
                conv.ELEMENT += "/";
            }
            if (e != COMDATA.EELEMENT.NONE)
            {
                conv.ELEMENT += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_EELEMENT_ + e.ToString());
            }
        });

        // A currentGimmickValue of 0 means "use the master value", so a live value of 0 cannot be
        // shown. For example, passing 5 shows "5", and passing 0 shows bd.battleGimmick.VALUE.
        if (currentGimmickValue != 0)
        {
            conv.BATTLE_GIMMICK_V = currentGimmickValue.ToString();
        }else
        {
            conv.BATTLE_GIMMICK_V = bd.battleGimmick.VALUE.ToString();
        }

        switch (bd.vALUTYPE)
        {
            case EVALUTYPE_BUFFDEBUFF.SP_ATTACK_CHARGE:
                // The heading line is added before the formatted body, so it shows on top,
                // separated by a newline.
                if (bdiconflg)
                {
                    ret += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SPATTACK_CHARGE_DESC) + Environment.NewLine;
                }
                
                // The shown turn count is one less than the master TURN. For example, TURN 3 shows
                // as "2".
                conv.TURN = (bd.TURN - 1).ToString();
                // In MUGEN and MULTI quests, an enemy whose master entry has GIMMICK_SHORT_FLG
                // uses the shared GimmickShortTurn, also minus one. SOLO keeps the master turn.
                switch (data.currentDungeon.eQUESTTYPE)
                {
                    case EQUESTTYPE.MUGEN:
                        // MUGEN uses the short turn only when the save holds at least two
                        // characters. MULTI below has no such count check. The enemy lookup runs
                        // only when charaData is non-null, because && stops evaluating early.
                        if (charaData != null && 2 <= data.charaDatas.Count && SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(e=>e.ID == charaData.enemyData.eENEMYID).GIMMICK_SHORT_FLG)
                        {
                            conv.TURN = (_systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickShortTurn - 1).ToString();
                        }
                        break;
                    case EQUESTTYPE.MULTI:
                        if (charaData != null && SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(e => e.ID == charaData.enemyData.eENEMYID).GIMMICK_SHORT_FLG)
                        {
                            conv.TURN = (_systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickShortTurn - 1).ToString();
                        }
                        break;
                    case EQUESTTYPE.SOLO:
                        break;
                }

                // VALUE_TYPE fills the [VALUE_TYPE] placeholder. The cancel type then chooses
                // which template text is appended to conv.format. A cancel type not listed here
                // appends nothing.
                conv.VALUE_TYPE = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_VALUE_TYPE_SPATTACK);
                switch (bd.battleGimmick.eSPATTACK_CANCELE_TYPE)
                {
                    case ESPATTACK_CANCELE_TYPE.DAMAGE:
                        conv.format += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_GIMMIK_SPATTACK_DAMAGE);
                        break;
                    case ESPATTACK_CANCELE_TYPE.CARD_NUM:
                        conv.format += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_GIMMIK_SPATTACK_CARD);
                        break;
                    case ESPATTACK_CANCELE_TYPE.MAGIC_CHAIN:
                        conv.format += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_GIMMIK_SPATTACK_MAGICCHAIN);
                        break;
                    case ESPATTACK_CANCELE_TYPE.HIT_NUM:
                        conv.format += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_GIMMIK_SPATTACK_HIT);
                        break;
                    case ESPATTACK_CANCELE_TYPE.ELEMENT:
                        conv.format += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_GIMMIK_SPATTACK_ELEMENT);
                        break;
                }
                // StringFormattingConv fills [TURN], [ELEMENT], [BATTLE_GIMMICK_VALUE] and the
                // other placeholders from conv. The result is appended after any heading.
                ret += StringFormattingConv(conv, outturn);
                break;
            case EVALUTYPE_BUFFDEBUFF.SP_COUNTERATTACK:
                if (bdiconflg)
                {
                    ret += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SPATTACK_COUNTER_DESC) + Environment.NewLine;
                }
                
                // The counterattack branch always takes the master gimmick value, replacing
                // whatever was set from currentGimmickValue above.
                conv.BATTLE_GIMMICK_V = bd.battleGimmick.VALUE.ToString();
                conv.TURN = (bd.TURN - 1).ToString();
                switch (data.currentDungeon.eQUESTTYPE)
                {
                    case EQUESTTYPE.MUGEN:
                        if (charaData != null && 2 <= data.charaDatas.Count && SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(e => e.ID == charaData.enemyData.eENEMYID).GIMMICK_SHORT_FLG)
                        {
                            conv.TURN = (_systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickShortTurn - 1).ToString();
                        }
                        break;
                    case EQUESTTYPE.MULTI:
                        if (charaData != null && SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(e => e.ID == charaData.enemyData.eENEMYID).GIMMICK_SHORT_FLG)
                        {
                            conv.TURN = (_systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickShortTurn - 1).ToString();
                        }
                        break;
                    case EQUESTTYPE.SOLO:
                        break;
                }
                
                // The counterattack cancel types (max card damage, element, max MP cost) differ
                // from the charge branch's set, so a type that is valid only for the other branch
                // leaves the template empty here.
                conv.VALUE_TYPE = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_VALUE_TYPE_COUNTER);
                switch (bd.battleGimmick.eSPATTACK_CANCELE_TYPE)
                {
                    case ESPATTACK_CANCELE_TYPE.MAX_CARD_DAMAGE:
                        conv.format += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_GIMMIK_COUNTER_MAX_CARD_DAMAGE);
                        break;
                    case ESPATTACK_CANCELE_TYPE.ELEMENT:
                        conv.format += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_GIMMIK_COUNTER_ELEMENT);
                        break;
                    case ESPATTACK_CANCELE_TYPE.MAX_MP_COST:
                        conv.format += GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFDEBUFF_GIMMIK_COUNTER_MP);
                        break;
                }
                ret += StringFormattingConv(conv, outturn);
                break;

            // The plain branch assigns ret rather than appending to it, and it ignores conv,
            // outturn and bdiconflg.
            default:
                string t ="";
                // HP_DAMAGE and HP_DAMAGE_PER debuffs get a "D" suffix on the key, so they read
                // different text from a buff of the same value type.
                if((bd.vALUTYPE == EVALUTYPE_BUFFDEBUFF.HP_DAMAGE || bd.vALUTYPE == EVALUTYPE_BUFFDEBUFF.HP_DAMAGE_PER) && bd.CATEGORY == EBUFFCATEGORY.DEBUFF)
                {
                    t = "D";
                }
                // The key is the list key's name plus the value type's name plus the suffix. For
                // example, an HP_DAMAGE debuff reads SYSTEM_BUFFDEBUFF_TYPE_DESC_HP_DAMAGED.
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_BUFFDEBUFF_TYPE_DESC_+ bd.vALUTYPE.ToString()+t);
                break;
        }
        return ret;
    }

    /// <summary>
    /// Builds the source label for an ability. A volume of 0 gives one line: the episode label,
    /// then the "all" label. Any other volume gives two lines: the volume label with its number,
    /// then the episode label with either the numeric episode or, when SOURCE_OTHER_FLG is set, the
    /// free-text episode string. For example, volume 2 and episode 5 gives "&lt;volume&gt; 2", a
    /// newline, then "&lt;episode&gt; 5".
    /// </summary>
    public string MakeVolumeAndEpisode(int SOURCE_VOLUME, bool SOURCE_OTHER_FLG, int SOURCE_EPISODE, string SOURCE_EPISODE_STRING)
    {
        // return 表示文字列を決定
        string ret = "";

        // 始まり
        if (SOURCE_VOLUME == 0)
        {
            ret = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_EPISODE) + " " + SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_SOURCE_ALL);
        }
        else
        {
            // ボリューム
            ret = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_VOLUME) + " " + SOURCE_VOLUME + Environment.NewLine;

            // エピソード
            if (SOURCE_OTHER_FLG == false)
            {
                ret += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_EPISODE) + " " + SOURCE_EPISODE;
            }
            else
            {
                ret += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_ABILITY_EPISODE) + " " + SOURCE_EPISODE_STRING;
            }
        }

        return ret;
    }

    /// <summary>
    /// Maps a difficulty ID to its localized label through a fixed switch. An ID not listed returns
    /// an empty string.
    /// </summary>
    public string MakeDifficultyString(EDEFFID dEFFID)
    {
        string ret = "";
        StringConv conv = new StringConv();

        switch (dEFFID)
        {
            case EDEFFID.DF_S_EASY:
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_DF_S_EASY);
                break;
            case EDEFFID.DF_S_NOMAL:
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_DF_S_NOMAL);
                break;
            case EDEFFID.DF_S_HARD:
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_DF_S_HARD);
                break;
            case EDEFFID.DF_G_EASY:
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_DF_S_EASY);
                break;
            case EDEFFID.DF_G_NOMAL:
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_DF_S_NOMAL);
                break;
            case EDEFFID.DF_G_HARD:
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_DF_S_HARD);
                break;
            case EDEFFID.DF_M_EASY:
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_DF_M_EASY);
                break;
            case EDEFFID.DF_M_NOMAL:
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_DF_M_NOMAL);
                break;
            case EDEFFID.DF_M_HARD:
                ret = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_DIFFICULTY_DF_M_HARD);
                break;
        }

        return ret;
    }

    /// <summary>
    /// Fills a template by replacing each known bracketed placeholder with the matching StringConv
    /// field. Each check looks at the original format rather than the partly built result, so a
    /// placeholder that only appears inside a substituted value is still replaced if the template
    /// itself also held it, because Replace works on the whole current string.
    /// </summary>
    public string StringFormattingConv(StringConv stringConv, bool outturn = false)
    {
        string ret = stringConv.format;
        // If a field is null, .NET's string.Replace removes the placeholder instead of failing.
        if (stringConv.format.Contains("[VALUE]"))
        {
            ret = ret.Replace("[VALUE]", stringConv.VALUE);
        }
        if (stringConv.format.Contains("[MAGIC_A]"))
        {
            ret = ret.Replace("[MAGIC_A]", stringConv.MAGIC_A);
        }
        if (stringConv.format.Contains("[MAGIC_B]"))
        {
            ret = ret.Replace("[MAGIC_B]", stringConv.MAGIC_B);
        }
        // When outturn is set, [TURN] is left in the text unreplaced. [TURN_B] below is removed
        // instead.
        if (stringConv.format.Contains("[TURN]") && !outturn)
        {
            ret = ret.Replace("[TURN]", stringConv.TURN);
        }
        if (stringConv.format.Contains("[TURN_B]"))
        {
            if (outturn)
            {
                ret = ret.Replace("[TURN_B]", "");
            }
            else
            {
                // [TURN_B] expands to the turn count plus the localized turn unit, in parentheses.
                // For example, TURN_B "3" gives "(3<unit>)".
                ret = ret.Replace("[TURN_B]", "(" + stringConv.TURN_B +GetString(COMDATA.ESTRINGTABLE.INPUT,COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_MAGIC_DESC_TURN)+ ")");
            }
        }
        if (stringConv.format.Contains("[VALUE_B]"))
        {
            // [VALUE_B] is wrapped in parentheses around the raw value.
            ret = ret.Replace("[VALUE_B]", "(" + stringConv.VALUE_B + ")");
        }
        if (stringConv.format.Contains("[BUFFDEBUFF_NAME]"))
        {
            ret = ret.Replace("[BUFFDEBUFF_NAME]", stringConv.BUFFDEBUFF_NAME);
        }
        if (stringConv.format.Contains("[CRITICAL_DMG]"))
        {
            ret = ret.Replace("[CRITICAL_DMG]", stringConv.CRITICAL_DMG );
        }
        // [VALUE_I] is filled by formatting the injury-damage template through this same method,
        // with VALUE_I as its [VALUE], and the result is wrapped in parentheses. The inner call
        // passes outturn as false.
        if (stringConv.format.Contains("[VALUE_I]"))
        {
            StringConv statusStringConv = new StringConv();
            statusStringConv.format = GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_INJURY_DAMAGE);
            statusStringConv.VALUE = (stringConv.VALUE_I);
            ret = ret.Replace("[VALUE_I]", "(" + SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(statusStringConv, false) + ")");
        }

        if (stringConv.format.Contains("[CHARA_NAME]"))
        {
            ret = ret.Replace("[CHARA_NAME]", stringConv.CHARA_NAME);
        }
        if (stringConv.format.Contains("[CARD]"))
        {
            ret = ret.Replace("[CARD]", stringConv.CARD);
        }
        if (stringConv.format.Contains("[ITEM]"))
        {
            ret = ret.Replace("[ITEM]", stringConv.ITEM);
        }
        if (stringConv.format.Contains("[SKILL_NAME]"))
        {
            ret = ret.Replace("[SKILL_NAME]", stringConv.SKILL_NAME);
        }
        if (stringConv.format.Contains("[VALUE_F]"))
        {
            ret = ret.Replace("[VALUE_F]", stringConv.VALUE_F);
        }
        if (stringConv.format.Contains("[VALUE_F_G]"))
        {
            ret = ret.Replace("[VALUE_F_G]", stringConv.VALUE_F_G);
        }
        if (stringConv.format.Contains("[DIFFICULTY]"))
        {
            ret = ret.Replace("[DIFFICULTY]", stringConv.DIFFICULTY);
        }
        if (stringConv.format.Contains("[BATTLE_GIMMICK_VALUE]"))
        {
            ret = ret.Replace("[BATTLE_GIMMICK_VALUE]", stringConv.BATTLE_GIMMICK_V);
        }
        if (stringConv.format.Contains("[ELEMENT]"))
        {
            ret = ret.Replace("[ELEMENT]", stringConv.ELEMENT);
        }
        if (stringConv.format.Contains("[VALUE_TYPE]"))
        {
            ret = ret.Replace("[VALUE_TYPE]", stringConv.VALUE_TYPE);
        }
        if (stringConv.format.Contains("[ITEM_NAME]"))
        {
            ret = ret.Replace("[ITEM_NAME]", stringConv.ITEM_NAME);
        }
        if (stringConv.format.Contains("[MAGICTYPE]"))
        {
            ret = ret.Replace("[MAGICTYPE]", stringConv.MAGICTYPE);
        }
        //value_hpheal
        if (stringConv.format.Contains("[VALUE_HPHEAL]"))
        {
            // [VALUE_HPHEAL], [VALUE_LOSLANTAN], [VALUE_LOSTHP] and the lacrima/item-gain
            // placeholders all take the generic VALUE field, so the caller sets VALUE for these
            // templates.
            ret = ret.Replace("[VALUE_HPHEAL]", stringConv.VALUE);
        }
        if (stringConv.format.Contains("[VALUE_HPHEAL]"))
        {
            ret = ret.Replace("[VALUE_HPHEAL]", stringConv.VALUE_F);
        }
        if (stringConv.format.Contains("[VALUE_LOSLANTAN]"))
        {
            ret = ret.Replace("[VALUE_LOSLANTAN]", stringConv.VALUE);
        }
        if (stringConv.format.Contains("[VALUE_LOSTHP]"))
        {
            ret = ret.Replace("[VALUE_LOSTHP]", stringConv.VALUE);
        }
        if (stringConv.format.Contains("[VALUE_LOSTHP]"))
        {
            ret = ret.Replace("[VALUE_LOSTHP]", stringConv.VALUE_F);
        }
        if (stringConv.format.Contains("[VALUE_GETLACRIMA]"))
        {
            ret = ret.Replace("[VALUE_GETLACRIMA]", stringConv.VALUE);
        }
        if (stringConv.format.Contains("[VALUE_LOSTLACRIMA]"))
        {
            ret = ret.Replace("[VALUE_LOSTLACRIMA]", stringConv.VALUE);
        }
        if (stringConv.format.Contains("[VALUE_GETITEM_LACRIMA]"))
        {
            ret = ret.Replace("[VALUE_GETITEM_LACRIMA]", stringConv.VALUE);
        }
        if (stringConv.format.Contains("[VALUE_GETITEM_ITEM]"))
        {
            ret = ret.Replace("[VALUE_GETITEM_ITEM]", stringConv.VALUE);
        }
        return ret;
    }
    // 預かり証あり判定
    public bool CheckLanternAbility()
    {
        // return 預かり証あり=true or なし=false
        return false;
    }

    // カンテラチェンジの初期化
    public void LanatanCostInit()
    {
        // Resets the lantern-change state for the current dungeon: the selection cost goes back to
        // 1 and the count of changes made goes back to 0. LantanCost depends on these starting
        // values.
        SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.SelectCost = 1;
        SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.LanternCnvNum = 0;
    }

    // カンテラチェンジ
    public void LantanCost()
    {
        //カンテラ残数確認
        if (SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.CurrentLantan <= 0)
        {
            // With no lanterns left, a warning popup is shown and no state changes.
            SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_WARN_LANTAN_COST) , COMDATA.ETEXTTYPE.WARNING, 2.0f, null);
            return;
        }

        //回数を超えていたらとめる
        if (_systemVariableMaster.SystemPrm.BonfireLantanConvNum <= SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.LanternCnvNum)
        {
            // Once the number of changes reaches the system limit BonfireLantanConvNum, a warning
            // is shown and no state changes. For example, with a limit of 3, the fourth call after
            // a reset is refused.
            SingletonMonoBehaviour<UtilityManager>.Ins.SetSystemMessagePop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_WARN_CNV_COST) , COMDATA.ETEXTTYPE.WARNING, 2.0f, null);
            return;
        }

        //カンテラを変更
        SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.LanternCnvNum++;
        //カンテラ残数を変更
        SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.CurrentLantan--;
        //消費を増やす
        int temp = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.SelectCost;
        // Each successful change uses one lantern and raises the selection cost by one. After a
        // reset and two changes, LanternCnvNum is 2 and SelectCost is 3.
        SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().currentDungeon.SelectCost++;
    }

    /// <summary>
    /// Spawns a plain text popup through TextPrefab_Normal. Calls are not rate-limited, so several
    /// can be on screen together.
    /// </summary>
    public void SetSystemMessagePop(string msg, float wait = 2f, Vector3? adjustpos = null)
    {
        Color color = Color.black;
        float size = 0f;

        Vector3 position;
        // Without adjustpos, the popup appears at the configured Popposition. With it, the given
        // position is used as is.
        if (!adjustpos.HasValue)
        {
            position = _systemVariableMaster.Utility.Popposition;
        }
        else
        {
            position = adjustpos.Value;
        }

        TextPrefab_Normal.SetFontMaterial(SingletonMonoBehaviour<CALBETEC.FontManager>.Ins.currentMainFont);
        TextPrefab_Normal.Spawn(position, msg);
    }
    /// <summary>
    /// Shows a styled system message, but only one at a time. While poplimit is false, further
    /// calls are dropped, not queued.
    /// </summary>
    public void SetSystemMessagePop(string msg,ETEXTTYPE eTEXTTYPE,float wait = 2f,Vector3? adjustpos = null, bool popup = true)
    {
        Color color = Color.black;
        float size = 0f;

        Vector3 position = _systemVariableMaster.Utility.Popposition;
        if (!adjustpos.HasValue)
        {
            adjustpos = Vector3.zero;
        }
        var temp = position + adjustpos;

        // poplimit works as a gate. It is cleared here and set again only by LimitWait after the
        // wait time.
        if (poplimit)
        {
            // A popup container is created and placed under the sub canvas, and the message text
            // is spawned inside it.
            _systemPopUI = Instantiate(_systemPopUIPrefab);
            _systemPopUI.transform.localPosition = position;
            _systemPopUI.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins.GetSubCanvas().transform);
            poplimit = false;
        // Sets the text color and size from the message type. Types that GetTextFont does not
        // handle keep black.
        GetTextFont( eTEXTTYPE, ref color, ref size);

            TextPrefab.SetColor(color);
            TextPrefab.SetFontMaterial(SingletonMonoBehaviour<CALBETEC.FontManager>.Ins.currentMainFont);
            // The text is spawned at the origin, then parented to the container and put at local
            // origin, so it sits at the container's position.
            var t = TextPrefab.Spawn(new Vector3(0, 0), msg);
            t.transform.SetParent(_systemPopUI.transform);
            t.transform.localPosition = new Vector3(0, 0);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.MAGIC_CANCEL);
            // Starts the timer that removes this popup and opens the gate again.
            StartCoroutine(LimitWait(wait));
        }
    }

    /// <summary>
    /// Waits the given seconds, then destroys the current popup container and sets poplimit again
    /// so the next message can show.
    /// </summary>
    IEnumerator LimitWait(float wait)
    {
        yield return new WaitForSeconds(wait);
        Destroy(_systemPopUI);
        _systemPopUI = null;
        poplimit = true;
    }

    /// <summary>
    /// Writes the color and size set up for NOMAL and WARNING into the caller's variables. Other
    /// types leave them unchanged.
    /// </summary>
    void GetTextFont(ETEXTTYPE tEXTTYPE, ref Color color, ref float size)
    {
        switch (tEXTTYPE)
        {
            case ETEXTTYPE.NOMAL:
                color = _systemVariableMaster.SystemColor.SystemColorTextDefult;
                size = _systemVariableMaster.Utility.textSizeNomal;
                break;
            case ETEXTTYPE.WARNING:
                color = _systemVariableMaster.SystemColor.SystemColoerWarning;
                size = _systemVariableMaster.Utility.textSizeWarning;
                break;
        }
    }

    // チュートリアル用マスク表示
    public void ShowSpot(Tutorial_SpotShow tutorial_SpotShow, ref Behavior b)
    {
        // One spotlight panel is shared by all masks. It is created under the tutorial canvas only
        // when none exists.
        if(_spotPanel == null)
        {
            _spotPanel = Instantiate(_spotPanelPrefab);
            _spotPanel.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins.GetTutorialCanvas().transform);
        }

        // The panel's dim color comes from the spot definition's alpha, and each call reapplies
        // it.
        _spotPanel.GetComponent<TutorialMaskManager>().SetColor(tutorial_SpotShow.PANEL_ALPHA);

        CutSceneManager.SpotObject s = new CutSceneManager.SpotObject();
        s.SEQ = tutorial_SpotShow.SPOT_SEQ;
        s.SpotOBJ = Instantiate(_spotMaskPrefab);
        s.SpotOBJ.transform.SetParent(_spotPanel.transform);
        s.SpotOBJ.GetComponent<SpotManager>().Initialize(b.SPOT_SHOW,"");
        // This overload adds a BehaviorUpdateManager to the mask and hands it the given Behavior,
        // and initializes the mask from b.SPOT_SHOW. The mask list is not cleared, so masks add up
        // until HideSpot.
        s.SpotOBJ.AddComponent<BehaviorUpdateManager>();
        s.SpotOBJ.GetComponent<BehaviorUpdateManager>().b = b;
        // SetAsFirstSibling puts the newest mask first among the panel's children.
        s.SpotOBJ.transform.SetAsFirstSibling();
        _spotObjects.Add(s);
    }

    // マスク表示
    public void ShowSpot(Tutorial_SpotShow tutorial_SpotShow,string msg = "",GameObject parent = null)
    {
        // This overload clears the tracked list before adding its single mask.
        _spotObjects.Clear();

        // A new panel is parented to the given parent, so parent must be supplied whenever no
        // panel exists yet.
        if (_spotPanel == null)
        {
            _spotPanel = Instantiate(_spotPanelPrefab);
            _spotPanel.transform.SetParent(parent.transform);
        }
        _spotPanel.GetComponent<TutorialMaskManager>().SetColor(tutorial_SpotShow.PANEL_ALPHA);


        CutSceneManager.SpotObject s = new CutSceneManager.SpotObject();
        s.SEQ = tutorial_SpotShow.SPOT_SEQ;
        s.SpotOBJ = Instantiate(_spotMaskPrefab);
        s.SpotOBJ.transform.SetParent(_spotPanel.transform);
        s.SpotOBJ.GetComponent<SpotManager>().Initialize(tutorial_SpotShow, msg);
        s.SpotOBJ.transform.SetAsFirstSibling();
        _spotObjects.Add(s);
    }

    // マスク削除
    public void HideSpot(int seq)
    {
        // A seq of 0 clears everything: the list is emptied and the panel is destroyed, which in
        // Unity also destroys the masks parented to it.
        if (seq == 0)
        {
            _spotObjects.Clear();
            Destroy(_spotPanel);
            _spotPanel = null;
            return;
        }
        CutSceneManager.SpotObject spot;
        // Otherwise the first mask with that SEQ is found, and its mask and optional arrow objects
        // are destroyed.
        spot = _spotObjects.Find(s=>s.SEQ == seq);

        if (spot != null)
        {
            Destroy(spot.SpotOBJ);
            if (spot.ArrowOBJ != null)
            {
                Destroy(spot.ArrowOBJ);
            }
            // Every list entry with that SEQ is then removed.
            _spotObjects.RemoveAll(s => s.SEQ == seq);
        }
    }
    /// <summary>
    /// Returns a mask by its position in the list, not by SEQ, unlike HideSpot.
    /// </summary>
    public GameObject GetSpotObj(int seq)
    {
        return _spotObjects[seq].SpotOBJ;
    }

    /// <summary>
    /// Opens the tutorial screen at the requested tutorial. An ID that has not been registered in
    /// the save data (see AddTutorial) is replaced with TR_NONE before the screen opens. endEvent
    /// is passed on with the request.
    /// </summary>
    public void OpenTutorial(TUTORIALID tUTORIALID,UnityEvent endEvent)
    {
        if(tUTORIALID != TUTORIALID.TR_NONE)
        {
            // A registered ID is used whether or not it has already been read.
            if (SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().tutorials.Find(t => t.ID == tUTORIALID) == null)
            {
                tUTORIALID = TUTORIALID.TR_NONE;
            }
        }
        
        TutorialManager_in tutorialManager_In = new TutorialManager_in();
        tutorialManager_In.STARTID = tUTORIALID;
        tutorialManager_In.EndEvent = endEvent;
        // チュートリアル画面へ
        SingletonMonoBehaviour<GameManager>.Ins.OpenTutorialScreen(tutorialManager_In);
    }

    /// <summary>
    /// Registers tutorial IDs in the save data as unread. A null list is ignored, and IDs already
    /// present are skipped.
    /// </summary>
    public void AddTutorial(List<TUTORIALID> tUTORIALIDs)
    {
        if (tUTORIALIDs != null)
        {
            foreach (TUTORIALID tUTORIALID in tUTORIALIDs)
            {
                // The presence check runs again on each loop step, after earlier Adds, so an ID
                // that appears twice in the input is added only once.
                if (SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().tutorials.Count(t => t.ID == tUTORIALID) == 0)
                {
                    SaveData.TutorialState tutorialState = new SaveData.TutorialState();
                    tutorialState.ID = tUTORIALID;
                    tutorialState.Read = false;
                    SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().tutorials.Add(tutorialState);
                }

            }
        }
    }
}
