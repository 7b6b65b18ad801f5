/*
 * Draws one reward magic for a character. A rarity is picked by weight from the system reward
 * lots, and a quest-specific lot replaces the system lot of the same rarity. The magic master is
 * then scanned for eligible magic of that rarity, stepping down through rarities via GetNewERARITY
 * when none qualify, and one candidate is picked by weight. When a difficulty is supplied, its
 * singular entries are copied, narrowed by SelectSingular to those that suit the picked magic, and
 * handed to SetExMagic together with the result.
 */
using System.Collections.Generic;
using System.Linq;
using MAGIC;
using QUEST;
using SYS;
using UnityEngine;

/// <summary>
/// ユーティリティ運営
/// プロジェクト全体に使用するユーティリティ処理を管理する
/// </summary>
public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>
{

    /// <summary>
    /// Returns null when no rarity, down to and including COMMON, yields any candidate. Otherwise
    /// it returns a new MagicSlotData whose EMAGICID is the picked magic. The rewardMagicDiff,
    /// NOTMAGICs and difficulty parameters are all optional and are null-checked before use.
    /// </summary>
    public MagicSlotData CheckMagicList(CHAR.CharaData charaData,EQUESTID eQUESTID,RewardMagicDiff rewardMagicDiff=null, List<EMAGICID> NOTMAGICs = null,DIFF.Difficulty difficulty = null)
    {
        var tmpq = GameManager.Ins.questMaster.Quests.Find(mg => mg.ID == eQUESTID);

        MagicSlotData result = new MagicSlotData();

        ExMagic exResult = new ExMagic();

        List<RarityLot> rarityLots = new();
        // Keeps the order and length of the system rarity lots, so the index that Choose returns
        // lines up with rarityLots. When rewardMagicDiff holds several lots for one rarity, Find
        // takes the first.
        _systemVariableMaster.ScreenReward.rarityLots.ForEach(r =>
        {
            RarityLot no = null;
            if (rewardMagicDiff != null)
            {
                no = rewardMagicDiff.RARITY_Lots.Find(a => a.RARITY == r.RARITY);
            }

            if (no != null)
            {
                Debug.Log("@-----クエストマスタのRARITY_Lotsが追加されました"+no.RARITY);
                rarityLots.Add(no);
            }
            else
            {
                Debug.Log("@-----システムマスタのRARITY_Lotsが追加されました" + r.RARITY);
                rarityLots.Add(r);
            }
        });


        List<float> mtable = new();
        // Each lot's weight is the PROB of the systemLotProbs entry whose eLOT matches, so every
        // eLOT used here is expected to have an entry there.
        rarityLots.ForEach(it =>
        {
            var fprob = _systemVariableMaster.ScreenReward.systemLotProbs.Find(sl => sl.eLOT == it.eLOT).PROB;
            mtable.Add(fprob);
        });
        var cresult = SingletonMonoBehaviour<UtilityManager>.Ins.Choose(mtable);
        var eRarity = rarityLots[cresult].RARITY;
        Debug.Log("@-----eRARITYが確定しました"+ eRarity);

        List<MagicLot> SELECTMAGICs = new List<MagicLot>();

        // Holds the rarity actually scanned in this pass, because eRarity may already have been
        // lowered for the next pass when the loop condition is tested.
        ERARITY scanned;
        do
        {
            scanned = eRarity;
            // SELECTMAGICs is never cleared between passes, but a new pass only runs while it is
            // still empty.
            foreach (var magic in _magicMaster.MAGICs)
            {
                if (magic.RARITY == eRarity)
                {
                    // Keeps only magic that belongs to this character or to no character
                    // (CH_None).
                    if (magic.eCHARAID != charaData.PlayerData.eCHARAID && magic.eCHARAID != CHAR.ECHARAID.CH_None)
                    {
                        Debug.Log("*-----キャラのでもないし、ノンでもないで除外されました"+magic.ID);
                        continue;
                    }
                    if (rewardMagicDiff != null && rewardMagicDiff.NOT_REWARDs.FindIndex(q => q == magic.ID) != -1)
                    {
                        Debug.Log("@-----NOT_REWARDsで除外されました"+magic.ID);
                        continue;
                    }

                    if (Is_RankRewardMagic(magic.ID))
                    {
                        Debug.Log("@-----Rank Reward未解放魔法として除外されました"+magic.ID);
                        continue;
                    }
                    if (Is_MagicClearCut(magic))
                    {
                        Debug.Log("@-----シナリオクリア系として除外されました" + magic.ID);
                        continue;
                    }
                    if (magic.ID == EMAGICID.MG_ShitienRyuNoChikara_1 && Is_SeventhMagic())
                    {
                        Debug.Log("@-----七炎竜の力の魔法として除外されました" + magic.ID);
                        continue;
                    }
                    if (Is_Mode(magic.ID))
                    {
                        Debug.Log("@-----モード系の魔法として除外されました" + magic.ID);
                        continue;
                    }

                    if (NOTMAGICs != null && NOTMAGICs.FindIndex(q => q == magic.ID) != -1)
                    {
                        Debug.Log("@-----NOT_REWARDsで除外されました"+magic.ID);
                        continue;
                    }
                    // Counts the copies of this magic already held in the character's current
                    // MagicList.
                    int num = charaData.PlayerData.currentLacryma.MagicList.Count(mg => mg.EMAGICID == magic.ID);

                    // A limit of 0 means unlimited. For example, with a limit of 2 and 2 copies
                    // held, the magic is skipped.
                    if (magic.ACQUISITION_LIMIT_NUM != 0 && num >= magic.ACQUISITION_LIMIT_NUM)
                    {
                        Debug.Log("入手数をオーバーしている");
                        continue;
                    }

                    MagicLot ml = new MagicLot();
                    ml.MAGICID = magic.ID;
                    // Every candidate starts with weight 1. A boosted one adds its lot's system
                    // PROB; with a PROB of 4 it weighs 5 against 1 for each of the others.
                    ml.PROB = 1;
                    if (rewardMagicDiff != null)
                    {
                        var onRewardMagic = rewardMagicDiff.MAGIC_Lots.Find(m => m.MAGICID == magic.ID);
                        if (onRewardMagic != null)
                        {
                            Debug.Log("@-----rewardMagicDiffのMAGIC_Lotsで確率アップしました"+magic.ID);
                            ml.PROB += _systemVariableMaster.ScreenReward.systemLotProbs.Find(sl => sl.eLOT == onRewardMagic.eLOT).PROB;
                        }
                    }

                    SELECTMAGICs.Add(ml);

                }
            }

            // For example, LEGEND with no candidates falls to ULTRARARE, then SUPERRARE, RARE and
            // COMMON. After a COMMON pass the loop ends even if nothing was found, because scanned
            // is then COMMON.
            if (SELECTMAGICs.Count == 0 && eRarity != ERARITY.COMMON)
            {

                Debug.Log("現在のレアリティで魔法が発見できなかったのでレアリティを下げて、再試行します "+ eRarity);
                eRarity = GetNewERARITY(eRarity);
            }

        }
        while (SELECTMAGICs.Count == 0 && scanned != ERARITY.COMMON);

        if (SELECTMAGICs.Count == 0)
        {
            return null;
        }
        else
        {
            // Weights follow SELECTMAGICs order, so cresult indexes straight into that list.
            List<float> ftable = new();
            SELECTMAGICs.ForEach(it =>
            {
                var fprob = it.PROB;
                ftable.Add(fprob);
            });

            cresult = SingletonMonoBehaviour<UtilityManager>.Ins.Choose(ftable);
            if (difficulty != null)
            {

                Magic magic = GameManager.Ins.magicMaster.MAGICs.Find(mg => mg.ID == SELECTMAGICs[cresult].MAGICID);
                // Copies each singular into a new list, because SelectSingular removes entries in
                // place and difficulty.Singular must keep its full set for later draws.
                List<DIFF.Singular> newSingulars = new();
                foreach (var singular in difficulty.Singular)
                {
                    DIFF.Singular newSingular = new();
                    newSingular.eSINGULAR = singular.eSINGULAR;
                    newSingular.Prob = singular.Prob;
                    newSingular.MaxExValue = singular.MaxExValue;
                    newSingular.MinExValue = singular.MinExValue;
                    newSingulars.Add(newSingular);
                }

                SingletonMonoBehaviour<UtilityManager>.Ins.SelectSingular(newSingulars, magic);

                // SetExMagic is skipped when filtering left no singular that applies to this
                // magic.
                if (!(newSingulars.Count == 0))
                {
                    SetExMagic(newSingulars, result, magic,false, difficulty.SingularRate);
                }

            }
            // Set after any SetExMagic call, so the ID is present on every non-null result.
            result.EMAGICID = SELECTMAGICs[cresult].MAGICID;
        }

        return result;
    }

    /// <summary>
    /// Maps LEGEND to ULTRARARE, ULTRARARE to SUPERRARE, SUPERRARE to RARE, and every other value,
    /// RARE included, to COMMON.
    /// </summary>
    private ERARITY GetNewERARITY(ERARITY currentERARITY)
    {
        if (currentERARITY == ERARITY.LEGEND)
        {
            return ERARITY.ULTRARARE;
        }else if (currentERARITY == ERARITY.ULTRARARE)
        {
            return ERARITY.SUPERRARE;
        }
        else if (currentERARITY == ERARITY.SUPERRARE)
        {
            return ERARITY.RARE;
        }
        return ERARITY.COMMON;
    }

    /// <summary>
    /// Removes, in place, every singular kind that does not apply to the given magic. Because each
    /// step only removes entries and RemoveAll on an absent kind does nothing, the order of the
    /// checks does not change the outcome.
    /// </summary>
    public void SelectSingular(List<DIFF.Singular> singulars, Magic magic)
    {


        // Magic with a power calculation kind other than NONE cannot take the GAIN or hit-bonus
        // singulars.
        if (magic.EMAGIC_POWER_CALC_KIND != EMAGIC_POWER_CALC_KIND.NONE)
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.GAIN);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.FIRST_HIT_BONUS);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.LAST_HIT_BONUS);
        }
     
        if (magic.TYPE == EMAGICTYPE.SPCIAL)
        {

            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.GAIN);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.FIRST_HIT_BONUS);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.LAST_HIT_BONUS);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_BLOCK);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_MAGIC);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_NORMAL);
        }
        // EX_ACTION_MAGIC survives only for magic with a sub kind that adds cards to the top of
        // the deck. Such magic loses EX_ACTION_BLOCK and EX_ACTION_NORMAL instead.
        if (magic.MAGICKINDs.Count(s => s.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT) != 0
            ||(magic.MAGICKINDs.Count(s => s.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND) != 0
            || (magic.MAGICKINDs.Count(s => s.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP) != 0)))
        {

            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_BLOCK);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_NORMAL);
        }
        else
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_MAGIC);
        }
        // Magic that already has an extra action gets no EX_ACTION singular of any kind.
        if (magic.EXACTION != MAGIC.EEXACTION.NONE)
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_BLOCK);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_MAGIC);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_NORMAL);
        }

        // Until the CLEAR_FLG_M00 cut is cleared, all three EX_ACTION kinds are withheld.
        if (!IsCLEARCUT(CUT.ECUTID.CLEAR_FLG_M00))
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_BLOCK);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_MAGIC);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.EX_ACTION_NORMAL);
        }

        // Support magic other than heals loses the POWER, GAIN and hit-bonus singulars.
        if (magic.TYPE == EMAGICTYPE.SUPPORT && magic.MAIN_MAGICKIND!=EMAGICKIND.HEAL)
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.POWER);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.GAIN);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.FIRST_HIT_BONUS);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.LAST_HIT_BONUS);
        }

        // For the listed main kinds, POWER is kept only when specialMagic uses PowerAddition.
        // Other kinds, such as BLOCK and NONE, skip this check and never read specialMagic.
        switch (magic.MAIN_MAGICKIND)
        {
            case EMAGICKIND.DMG:
            case EMAGICKIND.HEAL:
            case EMAGICKIND.RECORVER:
            case EMAGICKIND.BUFF:
            case EMAGICKIND.DEBUFF:
            case EMAGICKIND.SPECIAL:
            case EMAGICKIND.FIELD_EFFECT_FOR_ALL_CHARA:
            case EMAGICKIND.FIELD_EFFECT_FOR_PLAYER:
            case EMAGICKIND.FIELD_EFFECT_FOR_ENEMY:
            case EMAGICKIND.MP_RECORVER_FOR_ALL_CHARA:
            case EMAGICKIND.MP_RECORVER_FOR_PLAYER:
            case EMAGICKIND.MP_RECORVER_FOR_ENEMY:
                if (magic.specialMagic.cALCTYPE != ECALCTYPE.PowerAddition)
                {
                    singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.POWER);
                }
                break;

        }

        
   
        // A cost of 1 removes the MP singular, while a cost of 2 keeps it unless the power is
        // derived from the MP value.
        if (magic.MPCOST<2 || magic.EMAGIC_POWER_CALC_KIND== EMAGIC_POWER_CALC_KIND.DAMAGE_BY_MP_VALUE)
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.MP);
        }

        // The block-related buff singulars stay only on BLOCK magic.
        if (magic.MAIN_MAGICKIND != EMAGICKIND.BLOCK)
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.BUFF_BLOCK);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.BUFF_HEAL);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.BUFF_DODGE);

        }
        // These flags record whether any buff or debuff attached to the magic has a value type
        // that the BUFF, DEBUFF and DEBUFF_PROB singulars can modify.
        bool buffFlg=false;
        bool debuffFlg = false;
        bool stunProbFlg = false;
        foreach (var subKind in magic.MAGICKINDs)
        {
            switch (subKind.eMAGIC_SUB_KIND)
            {
                case EMAGIC_SUB_KIND.BUFF:
                case EMAGIC_SUB_KIND.SELF_BUFF:
                    if (subKind.BUFFDEBUFFIDs != null 
                        && subKind.BUFFDEBUFFIDs.Count >0 )
                    {
                        foreach (var buffIndDate in subKind.BUFFDEBUFFIDs)
                        {
                            // Looks up the master buff or debuff record by ID to read its value
                            // type.
                            var mDATE = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(b=>b.ID==buffIndDate.EBUFFDEBUFFID);
                            switch (mDATE.vALUTYPE)
                            {
                        case   BU.EVALUTYPE_BUFFDEBUFF.ATK:
                        case    BU.EVALUTYPE_BUFFDEBUFF.DEF:
                        case    BU.EVALUTYPE_BUFFDEBUFF.BLOCK:
                        case    BU.EVALUTYPE_BUFFDEBUFF.CRITICAL:
                        case    BU.EVALUTYPE_BUFFDEBUFF.DODGE:
                        case    BU.EVALUTYPE_BUFFDEBUFF.CHAINFX:
                        case    BU.EVALUTYPE_BUFFDEBUFF.CRITICALFX:
                                    buffFlg = true;
                                    break;


                            }
                        }

                    }

                    break;
                // Debuffs count ATKRATE and DEFRATE as well as the flat stats, whereas buffs
                // instead count CHAINFX and CRITICALFX.
                case EMAGIC_SUB_KIND.DEBUFF:
                    if (subKind.BUFFDEBUFFIDs != null
                        && subKind.BUFFDEBUFFIDs.Count > 0)
                    {
                        foreach (var buffIndDate in subKind.BUFFDEBUFFIDs)
                        {
                            var mDATE = GameManager.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == buffIndDate.EBUFFDEBUFFID);
                            switch (mDATE.vALUTYPE)
                            {
                                case BU.EVALUTYPE_BUFFDEBUFF.ATK:
                                case BU.EVALUTYPE_BUFFDEBUFF.DEF:
                                case BU.EVALUTYPE_BUFFDEBUFF.BLOCK:
                                case BU.EVALUTYPE_BUFFDEBUFF.CRITICAL:
                                case BU.EVALUTYPE_BUFFDEBUFF.DODGE:
                                case BU.EVALUTYPE_BUFFDEBUFF.ATKRATE:
                                case BU.EVALUTYPE_BUFFDEBUFF.DEFRATE:
                                    debuffFlg = true;
                                    break;
                                // A DAMAGE_RATE or STUN_PROB debuff allows the DEBUFF_PROB
                                // singular but does not by itself allow the DEBUFF_TURN or
                                // DEBUFF_VALUE singulars.
                                case BU.EVALUTYPE_BUFFDEBUFF.DAMAGE_RATE:
                                case BU.EVALUTYPE_BUFFDEBUFF.STUN_PROB:
                                    stunProbFlg = true;
                                    break;


                            }
                        }

                    }
                    break;

            }


        }
        // Without a qualifying buff, the singulars for buff duration and buff value are dropped.
        if (!buffFlg)
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.BUFF_TURN);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.BUFF_VALUE);
        }
        if (!debuffFlg)
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.DEBUFF_TURN);
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.DEBUFF_VALUE);
        }
        if (!stunProbFlg)
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.DEBUFF_PROB);
        }

        // Magic with no main kind cannot take the CRITICAL singular.
        if (magic.MAIN_MAGICKIND == EMAGICKIND.NONE)
        {
            singulars.RemoveAll(sg => sg.eSINGULAR == ESINGULAR.CRITICAL);
        }

    }


}
