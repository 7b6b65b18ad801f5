/*
 * Decides which rarity kinds (singulars) can apply to a magic, draws one by weight into a magic
 * slot's ExMagic, and answers unlock and progress questions from the save data and master tables.
 * CheckSelectSingular filters a copy of the candidate list against the magic's type, main kind,
 * sub kinds, MP cost, power calculation kind and a clear flag, and only reports whether anything
 * survives. SetExMagic builds a weight list from each Singular.Prob, draws an index, and hands the
 * chosen kind to a per-kind setter that checks the magic again before writing to the slot. The Is_
 * helpers return true when a magic is still locked. All game state is read through
 * GameManager.Ins, and Start caches several of its masters in fields.
 */
using System;
using DIFF;
using UnityEngine;
using BU;
using UnityEngine.Localization.Settings;
using System.Linq;
using System.Collections.Generic;
using COMDATA;
using DUNRANK;
using ACH;

public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{

    /// <summary>
    /// 種別リストのうち、この魔法で出現し得るものが残るかを判定する
    /// </summary>
    /// <param name="singulars"></param>
    /// <param name="magic"></param>
    /// <returns></returns>
    public bool CheckSelectSingular(List<Singular> singulars, MAGIC.Magic magic)
    {
        // The filter works on a copy so the caller's list is left as it was; the result depends
        // only on whether any entry survives.
        var searchSigulars = new List<Singular>(singulars);
        if(magic.EMAGIC_POWER_CALC_KIND != MAGIC.EMAGIC_POWER_CALC_KIND.NONE)
        {
            //独自計算の場合はPOWER確定、そのため種別はもちろん、回復依存のレアも出さない
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.GAIN);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.FIRST_HIT_BONUS);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.LAST_HIT_BONUS);
        }

        if (magic.TYPE == MAGIC.EMAGICTYPE.SPCIAL)
        {
            //SPECIALの場合は種別しか出ない
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.GAIN);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.FIRST_HIT_BONUS);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.LAST_HIT_BONUS);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_BLOCK);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_MAGIC);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_NORMAL);
        }

        //デッキトップ魔法がある場合、アクション付きレアは出現しない
        if (magic.MAGICKINDs.Count(s => s.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT)
            != 0 || magic.MAGICKINDs.Count(
                s => s.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND)
            != 0 || magic.MAGICKINDs.Count(s => s.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP) !=
            0)
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_BLOCK);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_NORMAL);
        }
        else
        {
            // Without a deck-top sub kind only EX_ACTION_MAGIC is removed, so EX_ACTION_MAGIC can
            // survive only for deck-top magics and the block and normal action kinds only for the
            // others.
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_MAGIC);
        }

        // A magic that already has an EXACTION loses all three extra-action kinds, whatever the
        // deck-top check above kept.
        if (magic.EXACTION != MAGIC.EEXACTION.NONE)
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_BLOCK);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_MAGIC);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_NORMAL);
        }

        // The extra-action kinds also need the CLEAR_FLG_M00 clear cut in the save, checked
        // through IsCLEARCUT.
        if (!IsCLEARCUT(CUT.ECUTID.CLEAR_FLG_M00))
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_BLOCK);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_MAGIC);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.EX_ACTION_NORMAL);
        }

        if (magic.TYPE == MAGIC.EMAGICTYPE.SUPPORT && magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.HEAL)
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.POWER);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.GAIN);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.FIRST_HIT_BONUS);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.LAST_HIT_BONUS);
        }
        //回復,攻撃,BLOCK以外のものはPOWERが出ない場合がある。
        if (magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.HEAL && magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.DMG && magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.BLOCK && magic.specialMagic.cALCTYPE != MAGIC.ECALCTYPE.PowerAddition)
        {
            // POWER survives only for HEAL, DMG and BLOCK main kinds, or when the special magic's
            // calc type is PowerAddition. SetExMagicForPower also accepts DODGE, but at this point
            // a DODGE magic keeps POWER only through PowerAddition.
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.POWER);
        }
        // RemoveAll on kinds that are already gone removes nothing, so repeating earlier removals
        // here and below does not change the result.
        if (magic.TYPE == MAGIC.EMAGICTYPE.SPCIAL)
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.GAIN);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.FIRST_HIT_BONUS);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.LAST_HIT_BONUS);
        }
        if (magic.TYPE == MAGIC.EMAGICTYPE.SUPPORT && magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.HEAL)
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.GAIN);
        }
        // BUFF_BLOCK, BUFF_HEAL and BUFF_DODGE are kept only when the main kind is BLOCK.
        if (magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.BLOCK)
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.BUFF_BLOCK);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.BUFF_HEAL);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.BUFF_DODGE);
        }
     
        // Uses the same rule as SetExMagicForMp. For example, a cost of 1 drops MP, and so does
        // any cost when power is DAMAGE_BY_MP_VALUE.
        if (magic.MPCOST < 2 || magic.EMAGIC_POWER_CALC_KIND == MAGIC.EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE)
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.MP);
        }

        //----- 2025/04/21 魔法効果にバフVALUE、残存VALUEレアが追加されたので効果があるものだけ表示するように修正
        var isBuff = false;
        // Each flag starts false and is set only when a matching buff or debuff value type turns
        // up in the sub-kind scan below.
        var isDeBuff = false;
        var isStanProb = false;

        // Only BUFF, SELF_BUFF and DEBUFF sub kinds affect the flags; all other sub kinds pass
        // through the switch without effect.
        foreach (var k in magic.MAGICKINDs)
        {
            switch (k.eMAGIC_SUB_KIND)
            {   
                case MAGIC.EMAGIC_SUB_KIND.BUFF:
                case MAGIC.EMAGIC_SUB_KIND.SELF_BUFF:
                    // Guards against a missing or empty ID list, so such a buff entry leaves
                    // isBuff false.
                    if (k.BUFFDEBUFFIDs != null && k.BUFFDEBUFFIDs.Count > 0)
                    {
                       
                        foreach (var bd in k.BUFFDEBUFFIDs)
                        {
                            // Find returns the first master entry whose ID matches, and its value
                            // type decides whether the buff counts.
                            var ev = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bd.EBUFFDEBUFFID);
                            //確率バフの設定一覧はここに追加していく
                            switch (ev.vALUTYPE)
                            {
                                case EVALUTYPE_BUFFDEBUFF.ATK:
                                case EVALUTYPE_BUFFDEBUFF.DEF:
                                case EVALUTYPE_BUFFDEBUFF.BLOCK:
                                case EVALUTYPE_BUFFDEBUFF.CRITICAL:
                                case EVALUTYPE_BUFFDEBUFF.DODGE:
                                case EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN:
                                case EVALUTYPE_BUFFDEBUFF.CHAINFX:
                                case EVALUTYPE_BUFFDEBUFF.CRITICALFX:
                                    // One qualifying buff anywhere in the magic is enough. Value
                                    // types not listed leave the flag unchanged.
                                    isBuff = true;
                                    break;
                            }
                        }
                    }

                    break;

                case MAGIC.EMAGIC_SUB_KIND.DEBUFF:

                    // Debuffs split into two groups: turn-based value types set isDeBuff, while
                    // STUN_PROB and DAMAGE_RATE set isStanProb.
                    foreach (var bd in k.BUFFDEBUFFIDs)
                    {
                        var ev = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bd.EBUFFDEBUFFID);
                        //確率デバフの設定一覧はここに追加していく
                        switch (ev.vALUTYPE)
                        {
                            // ターンはここに入る
                            case EVALUTYPE_BUFFDEBUFF.ATK:
                            case EVALUTYPE_BUFFDEBUFF.DEF:
                            case EVALUTYPE_BUFFDEBUFF.BLOCK:
                            case EVALUTYPE_BUFFDEBUFF.CRITICAL:
                            case EVALUTYPE_BUFFDEBUFF.DODGE:
                            case EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN:
                                isDeBuff = true;
                                break;
                            // 確率はここ
                            case EVALUTYPE_BUFFDEBUFF.STUN_PROB:
                            case EVALUTYPE_BUFFDEBUFF.DAMAGE_RATE:
                                isStanProb = true;
                                break;
                        }
                    }
                    break;
            }
        }
        

        // Without a qualifying buff, the buff turn and value rarities have nothing to act on and
        // are removed.
        if (!isBuff)
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.BUFF_TURN);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.BUFF_VALUE);
        }
        if (!isDeBuff)
        {
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.DEBUFF_TURN);
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.DEBUFF_VALUE);
        }

        if (!isStanProb)
        {
            // DEBUFF_PROB stays only when a debuff carries STUN_PROB or DAMAGE_RATE.
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.DEBUFF_PROB);
        }


        if (magic.MAIN_MAGICKIND != MAGIC.EMAGICKIND.DMG)
        {
            // CRITICAL is offered only for damage magics.
            searchSigulars.RemoveAll(sg => sg.eSINGULAR == MAGIC.ESINGULAR.CRITICAL);
        }
       

        // An empty or null-free but empty input list also ends here and returns false.
        if (searchSigulars.Count == 0)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// EXスロットにレア属性を与える。
    /// </summary>
    /// <param name="singulars">種別リスト</param>
    /// <param name="magicSlotData">対象マジックスロット</param>
    /// <param name="NoMiss">ミス抽選無しのフラグ</param>
    /// <param name="missrate">ミス確率</param>
    public int SetExMagic(List<Singular> singulars, MAGIC.MagicSlotData magicSlotData, MAGIC.Magic BaseMagic,bool NoMiss = false, float missrate = 0)
    {
        // Stays 0 unless the POWER branch runs; it is the only path that returns the added value.
        var randomvalue = 0;
        Debug.Log("==> Call SetExMagic Singular");
        //種別がなければ何もしないで戻る
        if (singulars == null || singulars.Count == 0)
        {
            // Nothing is drawn and the slot is left untouched for a null or empty list.
            return randomvalue;
        }
        // Weights are built in list order, so the index returned by the draw maps straight back
        // into singulars.
        var probs = new List<float>();

        foreach (var item in singulars)
        {
            var prob = item.Prob;
            probs.Add(prob);
        }

        var choiceindex = -1;
        // ここから先、抽選行程
        if (NoMiss) 
        {
            // With NoMiss the draw uses Choose with no miss slot, and missrate is not used.
            choiceindex = Choose(probs);
        }
        else 
        {
            // ChooseWithMiss is given missrate and may return -1, which the next check treats as a
            // miss.
            choiceindex = ChooseWithMiss(probs, missrate);
        }
        // ミス枠であればはずれ
        if(choiceindex == -1)
        {
            Debug.Log("==> Call SetExMagic　抽選はずれ");
            return randomvalue;
        }
        // The chosen entry decides the dispatch. Setters for GAIN, MP, POWER and the hit bonuses
        // re-check the base magic and may leave the slot unchanged.
        var singular = singulars[choiceindex];
        Debug.Log("==> Call Singular ID + " + singular.eSINGULAR.ToString());
        switch (singular.eSINGULAR)
        {
            case MAGIC.ESINGULAR.GAIN:
                SetExMagicForGain(magicSlotData,BaseMagic);
                break;
            case MAGIC.ESINGULAR.MP:
                SetExMagicForMp(magicSlotData, BaseMagic);
                break;
            case MAGIC.ESINGULAR.POWER:
                randomvalue = SetExMagicForPower(magicSlotData,BaseMagic,singular);
                break;
            case MAGIC.ESINGULAR.FIRST_HIT_BONUS:
                SetExMagicForFIRST_HIT_BOUNUS(magicSlotData, BaseMagic);
                break;
            case MAGIC.ESINGULAR.LAST_HIT_BONUS:
                SetExMagicForLAST_HIT_BOUNUS(magicSlotData, BaseMagic);
                break;

            // NONE is a valid draw that writes nothing.
            case MAGIC.ESINGULAR.NONE:
                break;

            default:
                // Every other kind, such as the buff, debuff and action kinds, is written as is,
                // with no eligibility check here.
                magicSlotData.ExMagic.eSINGULAR = singular.eSINGULAR;
                break;
        }
        
        return randomvalue;
    }

    /// <summary>
    /// Writes FIRST_HIT_BONUS only when the magic has no custom power calculation and its main kind
    /// is DMG. Otherwise it only logs.
    /// </summary>
    void SetExMagicForFIRST_HIT_BOUNUS(MAGIC.MagicSlotData magicSlotData, MAGIC.Magic BaseMagic)
    {
        if (BaseMagic.EMAGIC_POWER_CALC_KIND != MAGIC.EMAGIC_POWER_CALC_KIND.NONE)
        {
            Debug.Log("==> Call Singular POWER_CALC設定ずみ対象外");
            return;
        }
        if (BaseMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
        {
            Debug.Log("==> Call Singular FIRST_HIT_BOUNUS :" + BaseMagic.ID);
            magicSlotData.ExMagic.eSINGULAR = MAGIC.ESINGULAR.FIRST_HIT_BONUS;
        }
        else
        {
            Debug.Log("==> Call Singular FIRST_HIT_BOUNUS対象外");
        }
    }
    /// <summary>
    /// Same rule as the first-hit setter: no custom power calculation and a DMG main kind,
    /// otherwise the slot is unchanged.
    /// </summary>
    void SetExMagicForLAST_HIT_BOUNUS(MAGIC.MagicSlotData magicSlotData, MAGIC.Magic BaseMagic)
    {
        if (BaseMagic.EMAGIC_POWER_CALC_KIND != MAGIC.EMAGIC_POWER_CALC_KIND.NONE)
        {
            Debug.Log("==> Call Singular POWER_CALC設定ずみ対象外");
            return;
        }
        if (BaseMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
        {
            Debug.Log("==> Call Singular LAST_HIT_BOUNUS :" + BaseMagic.ID);
            magicSlotData.ExMagic.eSINGULAR = MAGIC.ESINGULAR.LAST_HIT_BONUS;
        }
        else
        {
            Debug.Log("==> Call Singular LAST_HIT_BOUNUS対象外");
        }
    }
    /// <summary>
    /// Writes GAIN only for DMG or BLOCK main kinds without a custom power calculation.
    /// </summary>
    void SetExMagicForGain(MAGIC.MagicSlotData magicSlotData, MAGIC.Magic BaseMagic)
    {
        if(BaseMagic.EMAGIC_POWER_CALC_KIND != MAGIC.EMAGIC_POWER_CALC_KIND.NONE)
        {
            Debug.Log("==> Call Singular POWER_CALC設定ずみ対象外");
            return;
        }
        //種別が攻撃かBLOCK以外は種別割増を得られない
        if (BaseMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG|| BaseMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.BLOCK)
        {
            Debug.Log("==> Call Singular GAIN MAGICID :" + BaseMagic.ID);
            magicSlotData.ExMagic.eSINGULAR = MAGIC.ESINGULAR.GAIN;
        }
        else
        {
            Debug.Log("==> Call Singular MAIN_MAGICKIND対象外");
        }
    }
    void SetExMagicForMp(MAGIC.MagicSlotData magicSlotData, MAGIC.Magic BaseMagic)
    {
        // For example, an MP cost of 2 with normal power calculation qualifies, while a cost of 1
        // or a DAMAGE_BY_MP_VALUE magic only logs.
        if (2 <= BaseMagic.MPCOST && BaseMagic.EMAGIC_POWER_CALC_KIND != MAGIC.EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE)
        {
            Debug.Log("==> Call Singular Mp MAGICID :" + BaseMagic.ID + " MPCOST : " + BaseMagic.MPCOST);
            magicSlotData.ExMagic.eSINGULAR = MAGIC.ESINGULAR.MP;
        }
        else
        {
            Debug.Log("==> Call Singular MPCOST対象外");
        }
    }
    /// <summary>
    /// Unlike the other setters, this one also stores a numeric bonus and returns it. It returns 0
    /// when the main kind is not DMG, BLOCK, HEAL or DODGE.
    /// </summary>
    int SetExMagicForPower(MAGIC.MagicSlotData magicSlotData,MAGIC.Magic BaseMagic, Singular singular)
    {
        int randomvalue = 0;
        //POWERが出る種別のみ
        if (BaseMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG || BaseMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.BLOCK
            || BaseMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.HEAL || BaseMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DODGE)
        {
            Debug.Log("==> Call Singular GAIN MAGICID :" + BaseMagic.ID);
           
            var BaseValue = CalcBasePower(BaseMagic);
            var magicAdd = FTDRandom.Range(singular.MinExValue, singular.MaxExValue);
            // The bonus is the base power scaled by a random factor between the singular's min and
            // max, rounded up. For example, base 10 with a factor of 0.25 gives Ceiling(2.5) = 3.
            var MAGICDEMAGE = (int)Math.Ceiling(BaseValue * magicAdd);
            Debug.Log("==> Call Singular POWER Value + " + MAGICDEMAGE);
            //ゲレフレハンドパワー(存在はしていない)
            if(BaseMagic.ID == MAGIC.EMAGICID.MG_N_EX_01)
            {
                // This one magic ID gets one extra point, so the example above would give 4.
                MAGICDEMAGE += 1;
            }
            randomvalue = MAGICDEMAGE;
           
            magicSlotData.ExMagic.VALUE = MAGICDEMAGE;
            magicSlotData.ExMagic.eSINGULAR = MAGIC.ESINGULAR.POWER;
            // ExMagic.VALUE is overwritten, but the slot's Value is increased, so running this
            // twice on the same slot adds both bonuses to Value.
            magicSlotData.Value += magicSlotData.ExMagic.VALUE;
        }
        else
        {
            Debug.Log("==> Call Singular MAIN_MAGICKIND対象外");
        }
        return randomvalue;
    }

    /// <summary>
    /// Returns true when the magic is a rank reward the save's rank has not yet reached. Magics
    /// absent from the reward table return false.
    /// </summary>
    bool Is_RankRewardMagic(MAGIC.EMAGICID ID)
    {
        // Collects only MAGIC-type reward rows, each paired with the rank that unlocks it.
        var ranklist = new List<s_MagicRank>();
        var returnflg = false;
        var sd = GameManager.Ins.GetSaveData();

        foreach (var list in GameManager.Ins.dungeonRankTableMaster.RewadTable)
        {
            if (list.rANK_REWARD_TYPEl == DUNRANK.RANK_REWARD_TYPE.MAGIC)
            {
                var magicrank = new s_MagicRank();
                magicrank.ID = list.eMAGICID;
                magicrank.Rank = list.RANK;
                ranklist.Add(magicrank);
            }
        }

        // Only the first matching reward row is used if a magic appears more than once.
        var index = ranklist.FindIndex(mk => mk.ID == ID);
        // For example, a reward at rank 5 with save rank 3 is locked, while save rank 5 unlocks
        // it.
        if (index != -1 && sd.Rank < ranklist[index].Rank)
        {
            Debug.Log("未解放な魔法");
            returnflg = true;
        }

        return returnflg;

    }

    // クリアカットが必要か
    bool Is_MagicClearCut(MAGIC.Magic magic)
    {
        var returnflg = false;

        // 必要でなければ戻る
        if (magic.REWARD_CLEARCUT == CUT.ECUTID.NONE)
        {
            return returnflg;
        }
        // A magic that names a clear cut is locked until that cut is recorded in the save. NONE
        // means no requirement, handled above.
        if (!IsCLEARCUT(magic.REWARD_CLEARCUT))
        {
            Debug.Log("未解放な魔法");
            returnflg = true;
        }

        return returnflg;
    }

    /// <summary>
    /// 特殊開放魔法が開放済みか調べる。
    /// </summary>
    /// <returns></returns>
    bool Is_SeventhMagic()
    {
        bool returnflg = false;

        var sd = GameManager.Ins.GetSaveData();
        
        // Locked (true) until at least one AC_SEVENTH record exists among the acquired
        // achievements.
        var archive = sd.AcquiredAchieveRecods.Count(a => a.eACHIEVE == ACH.EACHIEVE.AC_SEVENTH);
        if(archive == 0)
        {
            Debug.Log("未解放な魔法");
            returnflg = true;
        }

        
        return returnflg;
    }

    /// <summary>
    /// Relies on the integer order of the enum: IDs from MG_NM_05 to MG_NM_07 and from MG_NM_09 to
    /// MG_NM_10, both ends included, report true. Every other ID reports false.
    /// </summary>
    bool Is_Mode(MAGIC.EMAGICID ID) 
    {
                   
        bool returnflg = false;
        //前進号令
        
        if((int)ID >= (int)MAGIC.EMAGICID.MG_NM_05 && (int)ID <= (int)MAGIC.EMAGICID.MG_NM_07)
        {
            Debug.Log("未解放な魔法");
            returnflg = true;
        }
        if((int)ID >= (int)MAGIC.EMAGICID.MG_NM_09 && (int)ID <= (int)MAGIC.EMAGICID.MG_NM_10)
        {
            Debug.Log("未解放な魔法");
            returnflg = true;
        }

        return returnflg;
    }

    /// <summary>
    /// 保持しているクリアカットがギルドイベントの最新のもの以外かを判定する
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public bool IsRankBonusGuildEventCheck(CUT.ECUTID ID)
    {
        // Gathers event cuts from every guild in the rank reward table and, separately, from the
        // guilds whose rank is already reached. It returns true only for a cut in the first set
        // but not the second.
        List<s_GuildRank> ranklist = new List<s_GuildRank>();
        List<GUILD.EGUILDID> RankGuild = new List<GUILD.EGUILDID>();
        List<CUT.ECUTID> hactivecut = new List<CUT.ECUTID>();
        List<GUILD.EGUILDID> AllGuild = new List<GUILD.EGUILDID>();
        List<CUT.ECUTID> allcut = new List<CUT.ECUTID>();
        bool ret = false;

        var sd = GameManager.Ins.GetSaveData();

        foreach (var list in GameManager.Ins.dungeonRankTableMaster.RewadTable)
        {
            if (list.rANK_REWARD_TYPEl == DUNRANK.RANK_REWARD_TYPE.GUILD)
            {
                var eguildrank = new s_GuildRank();
                eguildrank.ID = list.eGUILDID;
                eguildrank.Rank = list.RANK;
                ranklist.Add(eguildrank);
            }
        }

        //今開放されているギルドのIDを保持する
        foreach(var list in ranklist)
        {

            // A guild counts as open when the save rank is at least its reward rank, the same
            // threshold Is_RankRewardMagic uses.
            if (list.Rank <= sd.Rank)
            {
                RankGuild.Add(list.ID);
            }
                // Every GUILD reward row goes into AllGuild, whether or not it is open.
                AllGuild.Add(list.ID);
        }

        //開放済みギルドのギルド名に紐づいたギルドイベントを保持
        foreach (var list in RankGuild)
        {
            // Looks up the guild master entry by ID and adds all of its event cuts, so a cut
            // shared by several guilds is added more than once. FindIndex below only needs one
            // occurrence.
            var guilds = GameManager.Ins.guildMaster.Guilds.Find(gm => gm.ID == list);
            hactivecut.AddRange(guilds.EVENT_CUT_LISTs);

        }

        //全ギルドイベントを保持
        foreach (var list in AllGuild)
        {
            var guilds = GameManager.Ins.guildMaster.Guilds.Find(gm => gm.ID == list);
            allcut.AddRange(guilds.EVENT_CUT_LISTs);

        }
        //全ギルドにクリアカットIDが含まれていて、開放済のギルドにクリアカットIDが含まれていない。
        if (allcut.FindIndex(ac => ac == ID) != -1 && hactivecut.FindIndex(oc => oc == ID) == -1)
        {
            // For example, a cut listed only under a rank 8 guild while the save is at rank 4
            // gives true. Once any open guild lists it, the result is false.
            ret = true;
        }

        return ret;

    }

    public EBOOKPOS BookPos { get; set; }
    // Start is called before the first frame update
    void Start()
    {
        // Copies master references from the GameManager singleton into fields, so those fields
        // hold nothing until Unity runs Start.
        _systemVariableMaster = GameManager.Ins.systemVariableMaster;
        _textMassage = GameManager.Ins.systemVariableMaster.TextMassage;
        _buffDebuffMaster = GameManager.Ins.buffDebuffMaster;
        _magicMaster = GameManager.Ins.magicMaster;
    }

    // クリアフラグがあるか
    public bool IsCLEARCUT(CUT.ECUTID cUTID)
    {
        var returnbool = false;
        // True when the save's clear-cut list has at least one entry equal to the given ID.
        var count = GameManager.Ins.GetSaveData().archiverecord.eCLREARCUTIDs.Count(cid => cid == cUTID);
        if (count > 0)
        {
            returnbool = true;
        }

        return returnbool;
    }

    // クリアフラグが含まれているか
    public bool IsCLEARCUT(List<CUT.ECUTID> cUTIDs)
    {
        var returnbool = false;
        // True when any saved clear cut appears in the given list. An empty list gives false.
        var count = GameManager.Ins.GetSaveData().archiverecord.eCLREARCUTIDs.Any(cid => cUTIDs.Contains(cid));
        if (count)
        {
            returnbool = true;
        }

        return returnbool;
    }

    public bool IsKeyAmulet()
    {
        // Starts true and turns false at the first key amulet the current amulets lack, so an
        // empty key list gives true.
        var returnbool = true;
        var carrntamulet = GameManager.Ins.GetSaveData().currentAmulet;
      
        foreach(var id in GameManager.Ins.systemVariableMaster.ScreenDungeon.KeyAmuletIDs)
        {
            var count = carrntamulet.Count(a => a.eAMULETID == id);
            if(count == 0)
            {
                returnbool = false;
                break;
            }
        }
        return returnbool;
    }

    public int IsLinkAmulet()
    {
        // Counts LINK value entries over all current amulets. An amulet with two LINK entries adds
        // 2, and duplicate amulets are each counted.
        var count = 0;
        var carrntamulet = GameManager.Ins.GetSaveData().currentAmulet;

        foreach(var list in carrntamulet)
        {
            var gmpamulet = GameManager.Ins.amuletMaster.Amulets.Find(a => a.ID == list.eAMULETID);
            foreach(var value in gmpamulet.AMULETVALUES)
            {
                if(value.eAMULETYTYPE == AMULET.EAMULETYTYPE.LINK)
                {
                    count += 1;
                }
            }
        }

        return count ;
    }

    public int IsMageAmulet()
    {
        // Same counting as IsLinkAmulet, but for MAGE value entries.
        var count = 0;
        var carrntamulet = GameManager.Ins.GetSaveData().currentAmulet;

        foreach (var list in carrntamulet)
        {
            var gmpamulet = GameManager.Ins.amuletMaster.Amulets.Find(a => a.ID == list.eAMULETID);
            foreach (var value in gmpamulet.AMULETVALUES)
            {
                if (value.eAMULETYTYPE == AMULET.EAMULETYTYPE.MAGE)
                {
                    count += 1;
                }
            }
        }

        return count;
    }

    /// <summary>
    /// 死んでいないキャラのHpがフルかどうかを判断する
    /// </summary>
    /// <param name="charaDatas"></param>
    /// <returns></returns>
    public bool PlayerHpMaxCheck(List<CHAR.CharaData> charaDatas)
    {
        // Each character gets a flag that is true only when it is alive and its Hp differs from
        // currentHp.
        var check = new List<bool>();
        charaDatas.ForEach(cd =>
        {
            var bl = true;
            if (cd.DeathFlg)
            {
                bl = false;
            }
            if (cd.Hp == cd.currentHp)
            {
                bl = false;
            }

            check.Add(bl);
        });

        // Returns true when no flag is true, meaning every character is dead or has Hp equal to
        // currentHp. An empty list also gives true.
        var errcheck = true;
        check.ForEach(ck => {
            if (ck) 
            {
                errcheck = false;
            }
        });

        return errcheck;
    }

    
}
