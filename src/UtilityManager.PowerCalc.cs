/*
 * Computes battle numbers for magic cards and manages buffs and debuffs on characters. CalcPower
 * builds one card's power in a fixed order: base power from the level table, an adjustment by
 * calculation kind, flat bonuses, special-effect additions and multipliers, field magic, player
 * deck and ability bonuses, and for damage magic the user's attack and the target's defence,
 * damage rate and weakness. CalcPowerBattle scales that by the hit multiplier and caps it with any
 * max-block on the target. The buff removal methods and the deck bonus methods change CharaData
 * directly, then refresh the battle UI when a BattleManager is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AM;
using BU;
using CHAR;
using COMDATA;
using MAGIC;

public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{
    #region 威力計算

    /// <summary>
    /// 魔法の基礎威力。MAGLISTsの魔法レベルの値（レベル分の値が無い場合は最後の値）
    /// </summary>
    public int CalcBasePower(MAGIC.Magic magic)
    {
        // A null or empty table gives 0. The level is clamped to the last entry: with MAGLISTs
        // {10, 15, 20} and LEVEL 5, the index is min(5, 2) = 2, so the result is 20.
        if (magic.MAGLISTs == null || magic.MAGLISTs.Count == 0) return 0;
        return magic.MAGLISTs[Mathf.Min((int)magic.LEVEL, magic.MAGLISTs.Count - 1)];
    }

    /// <summary>
    /// カード1枚の威力。
    /// 基礎威力＋強化値＋コンボ値＋威力算出種別の補正＋特効＋戦場魔法＋デッキボーナス＋アビリティ、
    /// ダメージ魔法は使用者の攻撃力と攻撃バフ、対象がいれば対象の防御力・防御バフ・被ダメージ率・武器種と属性の相性を掛ける。
    /// </summary>
    public int CalcPower(CalcDamageData calcDamageData)
    {
        CharaData charaData = calcDamageData.charaData;
        Magic magic = calcDamageData.magicdata;
        int basePower = CalcBasePower(magic);
        // Power is kept as a float through every step and only truncated to int at the end.
        float power = basePower;

        //威力算出種別
        switch (magic.EMAGIC_POWER_CALC_KIND)
        {
            case EMAGIC_POWER_CALC_KIND.TURN_PROGRESS_EFFECT:
                // With basePower 10, POWER_CALC_VALUE 3 and Trun 2, power is 10 + 6 = 16. With the
                // GAIN singular and a master factor of 0.25, it also gains Ceiling(10 × 0.25 × 2)
                // = 5.
                power += calcDamageData.Trun * magic.POWER_CALC_VALUE;
                if (calcDamageData.exMagic != null && calcDamageData.exMagic.eSINGULAR == ESINGULAR.GAIN)
                {
                    power += (int)Math.Ceiling(basePower * SingletonMonoBehaviour<GameManager>.Ins.magicMaster.SINGULAR_TURN_PROGRESS_EFFECT * calcDamageData.Trun);
                }
                break;
            case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_BLOCK_VALUE:
                power += GetBlockValue(calcDamageData);
                break;
            case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_BLOCK_VALUE_HARF:
                // Integer division rounds down, so a block value of 7 adds 3.
                power += GetBlockValue(calcDamageData) / 2;
                break;
            case EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE:
                List<int> weighting = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_DAMAGE_WEIGHTING;
                if (weighting != null && weighting.Count > 0)
                {
                    // This replaces power instead of adding to it, and MpCost is clamped to the
                    // table. With weighting {0, 1, 2, 3} and MpCost 5, the index is 3, so power =
                    // basePower × 3. A null or empty table leaves basePower.
                    power = basePower * weighting[Mathf.Clamp(calcDamageData.MpCost, 0, weighting.Count - 1)];
                }
                break;
            case EMAGIC_POWER_CALC_KIND.FIRST_HIT_BONUS:
                // The bonus applies only when SelectNum is 0.
                if (calcDamageData.SelectNum == 0)
                {
                    power += magic.POWER_CALC_VALUE;
                    if (calcDamageData.exMagic != null && calcDamageData.exMagic.eSINGULAR == ESINGULAR.FIRST_HIT_BONUS)
                        power += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.SINGULAR_MAG_FIRST_HIT_BOUNUS;
                }
                break;
            case EMAGIC_POWER_CALC_KIND.LAST_HIT_BONUS:
                // The bonus applies only when SelectNum equals TotalSelectNum.
                if (calcDamageData.SelectNum == calcDamageData.TotalSelectNum)
                {
                    power += magic.POWER_CALC_VALUE;
                    if (calcDamageData.exMagic != null && calcDamageData.exMagic.eSINGULAR == ESINGULAR.LAST_HIT_BONUS)
                        power += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.SINGULAR_MAG_LAST_HIT_BOUNUS;
                }
                break;
            case EMAGIC_POWER_CALC_KIND.SELECTION_ORDER_BONUS:
                // This grows with selection order: SelectNum 2 with value 5 adds 10, and SelectNum
                // 0 adds nothing.
                power += magic.POWER_CALC_VALUE * calcDamageData.SelectNum;
                break;
            case EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT:
                // Enemies get no bonus here, since only players have a hand. The bonus counts
                // cards in the hand whose element is in POWER_CALC_ELEMENTs.
                if (charaData.eCHARATYPE != ECHARATYPE.ENEMY)
                {
                    power += CountElement(charaData.PlayerData.HandCard, magic) * magic.POWER_CALC_VALUE;
                }
                break;
            case EMAGIC_POWER_CALC_KIND.POWER_BY_ELEMENT_COUNT_DECK:
                power += CalcElementDeckPower(charaData, magic);
                break;
            case EMAGIC_POWER_CALC_KIND.POWER_BY_CARD_COUNT_DECK:
                if (charaData.eCHARATYPE != ECHARATYPE.ENEMY)
                {
                    // Counts the deck cards whose id is POWER_CALC_CARD: 3 copies with value 4 add
                    // 12.
                    power += charaData.PlayerData.currentLacryma.MagicList.Count(ml => ml.EMAGICID == magic.POWER_CALC_CARD) * magic.POWER_CALC_VALUE;
                }
                break;
        }

        //強化値・コンボ
        power += calcDamageData.exvalue;
        // These flat values are added after the kind step, so the MP weighting does not scale
        // them, but the special-effect multiplier below does.
        power += calcDamageData.combovalue;

        //特効
        float doubling = 1f;
        if (calcDamageData.specialMagicIces != null)
        {
            foreach (SpecialMagicEx se in calcDamageData.specialMagicIces)
            {
                // PowerAddition entries add their magic's base power, and PowerDoubling entries
                // multiply a shared factor. Factors 2 and 3 give ×6, and a doubling magic with an
                // empty table makes the factor 0.
                if (!CheckSpCondition(magic, se.sPCommandConditions)) continue;
                switch (se.cALCTYPE)
                {
                    case ECALCTYPE.PowerAddition:
                        power += CalcBasePower(se.magic);
                        break;
                    case ECALCTYPE.PowerDoubling:
                        doubling *= CalcBasePower(se.magic);
                        break;
                }
            }
        }

        //戦場魔法
        if (calcDamageData.CmdFieldMagicDatas != null)
        {
            foreach (CmdFieldMagicData cmd in calcDamageData.CmdFieldMagicDatas)
            {
                // Each field magic whose conditions match adds its EX_VALUE once.
                if (CheckSpCondition(magic, cmd.fieldMagicData.FieldMagicCommandConditions))
                {
                    power += cmd.EX_VALUE;
                }
            }
        }

        //デッキボーナス・アビリティ（プレイヤーのみ）
        if (charaData.eCHARATYPE != ECHARATYPE.ENEMY)
        {
            // Enemies skip deck and ability bonuses, because those need PlayerData.
            power += CalcDeckBonusPower(charaData, magic);
            power += CalcAbilityPower(charaData, magic);
        }

        // The multiplier is applied before attack and defence, so the user's attack is not
        // multiplied.
        power *= doubling;

        if (magic.MAIN_MAGICKIND == EMAGICKIND.DMG)
        {
            //攻撃力
            power += charaData.Atk + CalcBuffDebuff(charaData, EVALUTYPE_BUFFDEBUFF.ACT_ATK);
            // Traced: power 20 with Atk 10 and ACT_ATK 0 gives 30; an ATK total of +50 gives 30 ×
            // 150 / 100 = 45.
            power = power * (100 + CalcBuffDebuff(charaData, EVALUTYPE_BUFFDEBUFF.ATK)) / 100f;

            //防御側
            CharaData target = calcDamageData.TargetCharaData;
            if (target != null)
            {
                // Continuing the trace: Def 5 gives 40; a DEF total of 20 gives 32; a DAMAGE_RATE
                // of 0 leaves 32; a weakness rate of 1.5 gives 48. A DEF debuff is counted
                // negative, so it raises damage.
                power -= target.Def + CalcBuffDebuff(target, EVALUTYPE_BUFFDEBUFF.ACT_DEF);
                power = power * (100 - CalcBuffDebuff(target, EVALUTYPE_BUFFDEBUFF.DEF)) / 100f;
                power = power * (100 - SumBuffDebuffValue(target, EVALUTYPE_BUFFDEBUFF.DAMAGE_RATE)) / 100f;
                power *= CalcWeakRate(target, magic);
            }
        }

        // Negative results become 0, and the cast truncates, so 48.9 returns 48.
        if (power < 0) power = 0;
        return (int)power;
    }

    /// <summary>
    /// 戦闘中の1ヒット分の威力。hit(1～)のFXEXがあればそのMAG、無ければ魔法のMAGを掛ける。
    /// hitを省略すると全ヒット分のMAGを掛けた威力（カードの最大ダメージ）。
    /// 対象にブロック上限(MAX_BLOCK)がかかっている場合はその値で止める。
    /// </summary>
    public int CalcPowerBattle(CalcDamageData calcDamageData, int hit = 0)
    {
        Magic magic = calcDamageData.magicdata;
        float power = CalcPower(calcDamageData);
        if (hit == 0)
        {
            // A hit of 0 gives the card's whole damage across all hits. For hit n, the FXEX whose
            // ExHitNumber is n supplies MAG, or else magic.MAG is used.
            power *= GetTotaDMGlMag(magic);
        }
        else
        {
            FXEX ex = magic.FXEXs == null ? null : magic.FXEXs.Find(fx => fx.ExHitNumber == hit);
            power *= ex != null ? ex.MAG : magic.MAG;
        }

        if (magic.MAIN_MAGICKIND == EMAGICKIND.DMG && CheckMaxBlock(calcDamageData))
        {
            // The cap is the smallest Value among the target's matching max-block entries.
            // CheckMaxBlock has just found at least one, so Min never runs on an empty sequence.
            // Only damage magic is capped.
            float max = calcDamageData.TargetCharaData.BuffDEBuffs.Where(bd => IsMaxBlock(bd, magic)).Min(bd => bd.Value);
            if (power > max) power = max;
        }
        return (int)power;
    }

    /// <summary>
    /// 対象にブロック上限(MAX_BLOCK、魔法の属性が対象のMAX_BLOCK_ELEMENT)がかかっているか
    /// </summary>
    public bool CheckMaxBlock(CalcDamageData calcDamageData)
    {
        CharaData target = calcDamageData.TargetCharaData;
        // With no target or no buff list, no cap applies.
        if (target == null || target.BuffDEBuffs == null) return false;
        return target.BuffDEBuffs.Any(bd => IsMaxBlock(bd, calcDamageData.magicdata));
    }

    private bool IsMaxBlock(COMDATA.BUFFDEBUFF bd, Magic magic)
    {
        // MAX_BLOCK caps every element. MAX_BLOCK_ELEMENT caps only when its gimmick's element
        // list contains the magic's element.
        if (bd.vALUTYPE == EVALUTYPE_BUFFDEBUFF.MAX_BLOCK) return true;
        return bd.vALUTYPE == EVALUTYPE_BUFFDEBUFF.MAX_BLOCK_ELEMENT && bd.battleGimmick != null
            && bd.battleGimmick.eELEMENTs != null && bd.battleGimmick.eELEMENTs.Contains(magic.ELEMENT);
    }

    /// <summary>
    /// バフデバフの合計値（バフは加算・デバフは減算）。ATK/DEF/SPD/LUCは%、MPGAINなどは実数。
    /// </summary>
    public int CalcBuffDebuff(CharaData charaData, EVALUTYPE_BUFFDEBUFF eVALUTYPE)
    {
        if (charaData.BuffDEBuffs == null) return 0;
        float value = 0;
        foreach (COMDATA.BUFFDEBUFF bd in charaData.BuffDEBuffs)
        {
            if (bd.vALUTYPE != eVALUTYPE) continue;
            // Buffs add and debuffs subtract: buffs of 30 and 20 with a debuff of 10 give 40. The
            // sum is truncated to int.
            value += bd.CATEGORY == EBUFFCATEGORY.BUFF ? bd.Value : -bd.Value;
        }
        return (int)value;
    }

    /// <summary>
    /// 符号付きで持つ値（被ダメージ率など）の合計
    /// </summary>
    private float SumBuffDebuffValue(CharaData charaData, EVALUTYPE_BUFFDEBUFF eVALUTYPE)
    {
        if (charaData.BuffDEBuffs == null) return 0;
        // Values are summed as stored, with no buff or debuff sign, so the entry's own sign
        // decides the direction.
        return charaData.BuffDEBuffs.Where(bd => bd.vALUTYPE == eVALUTYPE).Sum(bd => bd.Value);
    }

    /// <summary>
    /// 対象の武器種・属性相性の倍率（BattleActionManagerのCrushMath/ElmentMath）
    /// </summary>
    private float CalcWeakRate(CharaData target, Magic magic)
    {
        // The scene is searched on every call. Without a BattleActionManager the rate is 1. The
        // crush rate is then passed on into the element calculation, so both adjustments combine.
        BattleActionManager bam = FindObjectOfType<BattleActionManager>();
        if (bam == null) return 1f;
        float rate = 1f;
        if (target.WEAKCRUSHs != null) rate = bam.CrushMath(target.WEAKCRUSHs, magic.CRUSH, rate);
        if (target.WEAKELEMENTs != null) rate = bam.ElmentMath(target.WEAKELEMENTs, magic.ELEMENT, rate);
        return rate;
    }

    private int GetBlockValue(CalcDamageData calcDamageData)
    {
        // In battle damage, the user's current block value is used; otherwise the precomputed
        // TotalBlockValue is used.
        return calcDamageData.BattleDamageFlg ? calcDamageData.charaData.blockPrm.BlockValue : calcDamageData.TotalBlockValue;
    }

    /// <summary>
    /// デッキ内の指定属性(POWER_CALC_ELEMENTs)のカード枚数×POWER_CALC_VALUE
    /// </summary>
    public int CalcElementDeckPower(CharaData charaData, Magic magic)
    {
        // Enemies return 0 before PlayerData is touched.
        if (charaData.eCHARATYPE == ECHARATYPE.ENEMY) return 0;
        return CountElement(charaData.PlayerData.currentLacryma.MagicList, magic) * magic.POWER_CALC_VALUE;
    }

    private int CountElement(List<MagicSlotData> slots, Magic magic)
    {
        if (slots == null || magic.POWER_CALC_ELEMENTs == null) return 0;
        var magics = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs;
        // Each slot's magic is looked up in the master, and slots whose id is not there are not
        // counted.
        return slots.Count(sl =>
        {
            Magic m = magics.Find(mg => mg.ID == sl.EMAGICID);
            return m != null && magic.POWER_CALC_ELEMENTs.Contains(m.ELEMENT);
        });
    }

    /// <summary>
    /// 特効・戦場魔法の条件判定。絞り込み条件(魔法ID・魔法タイプ・メイン効果)のいずれかに合えば適用、
    /// 絞り込み条件が無ければ全ての魔法に適用
    /// </summary>
    public bool CheckSpCondition(Magic magic, List<SPCommandCondition> sPCommandConditions)
    {
        // A null list and a list with no filter conditions both apply to every magic. Once any
        // filter is present, at least one of them must match, or the result is false.
        if (sPCommandConditions == null) return true;
        bool filtered = false;
        foreach (SPCommandCondition condition in sPCommandConditions)
        {
            switch (condition.eSPCONDITIONTYPE)
            {
                case ESPCONDITIONTYPE.MAGICID:
                    filtered = true;
                    if (magic.ID == condition.eMAGICID) return true;
                    break;
                case ESPCONDITIONTYPE.EMAGICTYPE:
                    filtered = true;
                    if (magic.TYPE == condition.eMAGICTYPE) return true;
                    break;
                case ESPCONDITIONTYPE.MAIN_KIND:
                    filtered = true;
                    if (magic.MAIN_MAGICKIND == condition.MAINKIND) return true;
                    break;
            }
        }
        return !filtered;
    }

    /// <summary>
    /// 経過ターンで威力が変わる魔法か（ターン経過が1以上）
    /// </summary>
    public bool CheckCalcTurnValue(Magic magic, int turn)
    {
        // Turn 0 returns false even for turn-progress magic.
        return magic.EMAGIC_POWER_CALC_KIND == EMAGIC_POWER_CALC_KIND.TURN_PROGRESS_EFFECT && turn > 0;
    }

    #endregion

    #region バフデバフ解除

    /// <summary>
    /// 指定カテゴリのバフ(デバフ)を付与順に最大num個解除する（解除不可は残す）
    /// </summary>
    public void ClearDebuffBuff(EBUFFCATEGORY eBUFFCATEGORY, int num, CharaData charaData, bool updateFlg = true)
    {
        RemoveBuffDebuff(charaData, bd => bd.CATEGORY == eBUFFCATEGORY, num);
        if (updateFlg) UpdateBuffDebuffIcon(charaData);
    }

    /// <summary>
    /// 指定IDのバフデバフを最大num個解除する（解除不可は残す）
    /// </summary>
    public void ClearDebuff(EBUFFDEBUFFID eBUFFDEBUFFID, int num, CharaData charaData)
    {
        RemoveBuffDebuff(charaData, bd => bd.ID == eBUFFDEBUFFID, num);
        UpdateBuffDebuffIcon(charaData);
    }

    /// <summary>
    /// 解除不可を含め全てのバフデバフを解除する
    /// </summary>
    public void ForceClearDebuffBuff(CharaData charaData)
    {
        // Unlike the other clear methods, this also removes entries marked CAN_NOT_CANCELED_FLG.
        charaData.BuffDEBuffs.Clear();
        UpdateBuffDebuffIcon(charaData);
    }

    private void RemoveBuffDebuff(CharaData charaData, Func<COMDATA.BUFFDEBUFF, bool> match, int num)
    {
        // Entries are taken in list order, and protected ones are skipped without counting toward
        // num. ToList finishes the selection before any removal. A num of 0 or less removes
        // nothing.
        List<COMDATA.BUFFDEBUFF> targets = charaData.BuffDEBuffs.Where(bd => match(bd) && !bd.CAN_NOT_CANCELED_FLG).Take(num).ToList();
        targets.ForEach(bd => charaData.BuffDEBuffs.Remove(bd));
    }

    private void UpdateBuffDebuffIcon(CharaData charaData)
    {
        // Outside battle no BattleManager is found, so only the data changes. A party member's
        // status is refreshed only when SEQ is inside BCHARs.
        BattleManager battleManager = FindObjectOfType<BattleManager>();
        if (battleManager == null) return;
        if (charaData.eCHARATYPE == ECHARATYPE.ENEMY)
        {
            battleManager.UpdateEnemyBuffDebuff(charaData.SEQ);
        }
        else if (charaData.SEQ < battleManager.BCHARs.Count)
        {
            GameObject status = battleManager.BCHARs[charaData.SEQ].GetComponent<BattleActionManager>().BCUIStatus;
            if (status != null) status.GetComponent<BDUIStatusManager>().ShowBUFFDEBUFF(false);
        }
    }

    #endregion

    #region デッキボーナス

    /// <summary>
    /// カード追加後：ちょうど必要枚数に達したデッキボーナス(HP/MP)を加える
    /// </summary>
    public void SetDeckBonusStatus(CharaData charaData)
    {
        // Only bonuses whose CardCount equals the new deck size are added. This relies on being
        // called after each single card is added, or counts passed over are missed.
        ApplyDeckBonus(charaData, charaData.PlayerData.currentLacryma.MagicList.Count, 1);
    }

    /// <summary>
    /// カード削除後：必要枚数を割ったデッキボーナス(HP/MP)を外し、ステータス表示を更新する
    /// </summary>
    public void DelDeckBonusStatus(CharaData charaData, GameObject bDUIStatus)
    {
        // Count + 1 is the deck size before the removal. Going from 10 cards to 9 removes the
        // bonus whose CardCount is 10.
        ApplyDeckBonus(charaData, charaData.PlayerData.currentLacryma.MagicList.Count + 1, -1);
        bDUIStatus.GetComponent<BDUIStatusManager>().SetStatus();
    }

    private void ApplyDeckBonus(CharaData charaData, int cardCount, int sign)
    {
        Chara chara = SearchCharaList(charaData.PlayerData.eCHARAID);
        // A character that is not in the master gets no bonus change.
        if (chara == null) return;
        foreach (DeckBosnuTable db in chara.DECKBONUSs)
        {
            if (db.CardCount != cardCount) continue;
            DECK.DeckBonus bonus = SingletonMonoBehaviour<GameManager>.Ins.deckBonusMaster.DBs.Find(de => de.ID == db.eDECKBONUSID);
            // The sign turns the same table entry into an add or a remove.
            int value = (int)bonus.VALUE * sign;
            switch (bonus.TYPE)
            {
                case DECK.EDECKBONUSTYPE.HP:
                    charaData.Hp += value;
                    // A dead character's current HP is not touched. Otherwise it is clamped to
                    // between 1 and Hp: adding 20 to Hp 100 and current 80 gives 120 and 100, and
                    // removing 20 from a current 15 leaves 1.
                    if (!charaData.DeathFlg) charaData.currentHp = Mathf.Clamp(charaData.currentHp + value, 1, charaData.Hp);
                    break;
                case DECK.EDECKBONUSTYPE.MP:
                    charaData.Mp += value;
                    // Current MP is clamped to between 0 and the new Mp, so removing a bonus can
                    // bring it down to 0.
                    charaData.currentMp = Mathf.Clamp(charaData.currentMp + value, 0, charaData.Mp);
                    break;
            }
        }
    }

    /// <summary>
    /// キャラマスターからキャラを探す（いなければnull）
    /// </summary>
    public Chara SearchCharaList(ECHARAID eCHARAID)
    {
        return SingletonMonoBehaviour<GameManager>.Ins.charaMaster.Charas.Find(c => c.ID == eCHARAID);
    }

    #endregion
}
