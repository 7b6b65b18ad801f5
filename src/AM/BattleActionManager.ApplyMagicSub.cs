/*
 * Applies a spell's secondary effects after its main effect, and lets a character steal an item.
 * ApplyMagicKindSub finds the target from a type and slot index, then runs each listed sub-kind.
 * These include debuffs and buffs, clearing them, block breaks, adding cards to the deck, queuing
 * extra actions, hate, HP drain, steals and reinforcements. It then adds any singular
 * buff-probability bonus from the spell slot and runs the death check. It reads and writes shared
 * battle state: the action queue ActionCoSEQ.ASEQ at _actionControllCount, _saveData, the caster's
 * charaData and the target's charaData. ApplyMagicKindSubSelf handles buffs that the caster puts
 * on itself. ActionStealItem moves one random item from the save data into the battle's steal
 * records.
 */
using Cysharp.Threading.Tasks;
using DamageNumbersPro;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {
        /// <summary>
        /// Runs every sub-effect in magicSubKindDatas against the character at index SEQ, whose
        /// side is given by TARGETCHARATYPE. iret is the amount the drain effect scales from.
        /// Afterwards it checks whether the target has reached 0 HP and, if so, kills it.
        /// </summary>
        string ApplyMagicKindSub(
            COMDATA.ECHARATYPE TARGETCHARATYPE,
            int SEQ,
            ref string WR,
            ref string DEBUFF_STR,
            ref MAGIC.EDAMGETYPE eDAMGETYPE,
            float iret,
            List<MAGIC.MagicSubKindData> magicSubKindDatas)
        {
            string ret = "";

            //ガードはく奪ターン
            int BreakTurn = 0;

            // The local BreakTurn is 0, so every call resets the caster's BreakTurn to 0 before
            // any sub-effect runs.
            charaData.BreakTurn = BreakTurn;
            List<COMDATA.WeakCrush> CrushWeakList = new List<COMDATA.WeakCrush>();
            List<COMDATA.WeakElement> ElementWeakList = new List<COMDATA.WeakElement>();

            //--------------------------------------
            //以下、専用の追記効果処理
            CHAR.CharaData TargetcharaData;
            GameObject targetGameObject;
            // SEQ indexes BCHARs for players and BCHARENEMYs for any other type. The data and the
            // GameObject come from the same entry, so later effects and the death check act on one
            // character.
            if (TARGETCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                TargetcharaData = BattleManager.Ins.BCHARs[SEQ].GetComponent<BattleActionManager>().charaData;
                targetGameObject = BattleManager.Ins.BCHARs[SEQ];
            }
            else
            {
                TargetcharaData = BattleManager.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().charaData;
                targetGameObject = BattleManager.Ins.BCHARENEMYs[SEQ];
            }

            COMDATA.ECRUSH eCRUSH = _currentMagic.CRUSH;
            COMDATA.EELEMENT eELEMENT = _currentMagic.ELEMENT;

            List<COMDATA.WeakCrush> TargetCrushWeakList = TargetcharaData.WEAKCRUSHs;
            List<COMDATA.WeakElement> TargetElementWeakList = TargetcharaData.WEAKELEMENTs;

            // Sub-kinds run in list order, so a later entry sees state changed by an earlier one.
            // Fourteen cases skip a target whose DeathFlg is set. BLOCK_BREAK, the two random
            // deck-add kinds, DRAIN and STEAL_ITEM run without that check.
            foreach (MAGIC.MagicSubKindData subKindData in magicSubKindDatas)
            {
                switch (subKindData.eMAGIC_SUB_KIND)
                {
                    case MAGIC.EMAGIC_SUB_KIND.DEBUFF:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            // The base debuff duration comes from the caster's abilities, not the
                            // target's. Each buff ID starts from this same base, because the
                            // lambda copies it before adding any singular bonus.
                            int abiturnDEBUFF = SingletonMonoBehaviour<UtilityManager>.Ins.GetAbilityDebuffTurn(
                                gameObject.GetComponent<BattleActionManager>().charaData);
                            // Pop-up texts stack vertically: the first is at PopTextAjustY and
                            // each next one adds PopTextAjustYNext. For example, with 0 and 20
                            // three debuffs pop at 0, 20 and 40.
                            var buf_text_posy_offset = _battleActionManagerVariable.PopTextAjustY;
                            subKindData.BUFFDEBUFFIDs.ForEach(bf =>
                            {
                                var abithturnD = abiturnDEBUFF;
                                var val = 0f;
                                // A slot's singular trait can add MAG_SINGULARG_BUFFDEBUFF_TURN to
                                // the duration or set a bonus value. Without a slot, val stays 0
                                // and the base turn is used.
                                if (_magicSlotData != null)
                                {
                                    switch (_magicSlotData.ExMagic.eSINGULAR)
                                    {
                                        case MAGIC.ESINGULAR.DEBUFF_TURN:
                                            abithturnD += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_TURN;
                                            break;
                                        case MAGIC.ESINGULAR.DEBUFF_VALUE:
                                            // The bonus depends on the master entry's value type.
                                            // ATK, DEF and BLOCK share one bonus; RELOAD_DOWN, the
                                            // FX types and DAMAGE_RATE have their own. Any other
                                            // value type leaves val at 0.
                                            switch (
                                                SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bf.EBUFFDEBUFFID).vALUTYPE)
                                            {
                                                case BU.EVALUTYPE_BUFFDEBUFF.ATK:
                                                case BU.EVALUTYPE_BUFFDEBUFF.DEF:
                                                case BU.EVALUTYPE_BUFFDEBUFF.BLOCK:
                                                    val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE;
                                                    break;
                                                case BU.EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN:
                                                    val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_R;
                                                    break;
                                                case BU.EVALUTYPE_BUFFDEBUFF.CHAINFX:
                                                case BU.EVALUTYPE_BUFFDEBUFF.CRITICALFX:
                                                    val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_F;
                                                    break;
                                                case BU.EVALUTYPE_BUFFDEBUFF.DAMAGE_RATE:
                                                    val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_DAMAGE;
                                                    break;
                                            }

                                            break;
                                    }
                                }

                                SetBuffDebuff(bf, targetGameObject, buf_text_posy_offset,
                                    _currentMagic.BUFF_DEBUFF_POP_TEXT_OFFSET, abithturnD, val);

                                buf_text_posy_offset += _battleActionManagerVariable.PopTextAjustYNext;
                            });
                        }

                        break;
                    // Removes only debuff-category effects from the target and passes EX_VALUE
                    // through to ClearDebuffBuff unchanged.
                    case MAGIC.EMAGIC_SUB_KIND.DEBUFF_CLEAR:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            //DEBUFFのみ解除
                            SingletonMonoBehaviour<UtilityManager>.Ins.ClearDebuffBuff(
                                BU.EBUFFCATEGORY.DEBUFF,
                                subKindData.EX_VALUE,
                                TargetcharaData);

                            UnityEngine.Debug.Log($"{targetGameObject.GetComponent<BattleActionManager>().charaData.SEQ}はステータスダウンこうかをかいふく！");
                        }

                        break;
                    // Removes only the poison debuff, passing EX_VALUE through to ClearDebuff.
                    case MAGIC.EMAGIC_SUB_KIND.DEBUFF_CLEAR_POISON:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            //DEBUFFの毒を除去する効果
                            SingletonMonoBehaviour<UtilityManager>.Ins.ClearDebuff(
                                BU.EBUFFDEBUFFID.BD_POISON,
                                subKindData.EX_VALUE,
                                TargetcharaData);

                            UnityEngine.Debug.Log($"{targetGameObject.GetComponent<BattleActionManager>().charaData.SEQ}は毒をかいふく！");
                        }

                        break;
                    // Removes only buff-category effects. It also pops the localized buff-clear
                    // message over the target after a 0.2 second wait.
                    case MAGIC.EMAGIC_SUB_KIND.BUFF_CLEAR:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            //BUFFのみ解除
                            SingletonMonoBehaviour<UtilityManager>.Ins.ClearDebuffBuff(
                                BU.EBUFFCATEGORY.BUFF,
                                subKindData.EX_VALUE,
                                TargetcharaData);

                            UnityEngine.Debug.Log($"{targetGameObject.GetComponent<BattleActionManager>().charaData.SEQ}はステータスダウンこうかをかいふく！");

                            string sys_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                                COMDATA.ESTRINGTABLE.INPUT,
                                COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BUFF_CLEAR);
                            StartCoroutine(PopOther(TARGETCHARATYPE, SEQ, sys_text, MAGIC.EMAGICKIND.NONE,
                                wait: .2f));
                        }

                        break;
                    // Calls ForceClearDebuffBuff with only the target and no count. Unlike the
                    // other clear cases, this case shows no message.
                    case MAGIC.EMAGIC_SUB_KIND.FORCE_BD_CLEAR:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            SingletonMonoBehaviour<UtilityManager>.Ins.ForceClearDebuffBuff(
                                TargetcharaData);
                        }
                        
                        break;
                    // Mirrors the DEBUFF case, but the base turns come from the caster's buff
                    // ability. The value bonus covers CRITICAL and DODGE instead of DAMAGE_RATE.
                    case MAGIC.EMAGIC_SUB_KIND.BUFF:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            var buf_text_posy_offset = _battleActionManagerVariable.PopTextAjustY;

                            var abiturnBUFF = SingletonMonoBehaviour<UtilityManager>.Ins.GetAbilityBuffTurn(
                                gameObject.GetComponent<BattleActionManager>().charaData);
                            
                            subKindData.BUFFDEBUFFIDs.ForEach(bf =>
                            {
                                var abithturnB = abiturnBUFF;
                                var val = 0f;
                                if(_magicSlotData != null) {
                                    switch (_magicSlotData.ExMagic.eSINGULAR) {
                                        case MAGIC.ESINGULAR.BUFF_TURN:
                                            abithturnB += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_TURN;
                                            break;
                                        case MAGIC.ESINGULAR.BUFF_VALUE:
                                            switch (
                                                SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bf.EBUFFDEBUFFID).vALUTYPE) {
                                                case BU.EVALUTYPE_BUFFDEBUFF.ATK:
                                                case BU.EVALUTYPE_BUFFDEBUFF.DEF:
                                                case BU.EVALUTYPE_BUFFDEBUFF.BLOCK:
                                                    val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE;
                                                    break;
                                                case BU.EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN:
                                                    val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_R;
                                                    break;
                                                case BU.EVALUTYPE_BUFFDEBUFF.CHAINFX:
                                                case BU.EVALUTYPE_BUFFDEBUFF.CRITICALFX:
                                                    val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_F;
                                                    break;
                                                case BU.EVALUTYPE_BUFFDEBUFF.CRITICAL:
                                                case BU.EVALUTYPE_BUFFDEBUFF.DODGE:
                                                    val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_PROB;
                                                    break;
                                            }
                                            break;
                                    }
                                }

                                SetBuffDebuff(bf, targetGameObject, buf_text_posy_offset,
                                    _currentMagic.BUFF_DEBUFF_POP_TEXT_OFFSET, abithturnB, val);

                                buf_text_posy_offset += _battleActionManagerVariable.PopTextAjustYNext;
                            });
                        }

                        break;
                    // Acts on the caster's own block, not the target's. It has no death check, and
                    // the effect and sound play only when the caster has a nonzero BlockValue.
                    case MAGIC.EMAGIC_SUB_KIND.BLOCK_BREAK:
                        if (charaData.blockPrm.BlockValue != 0)
                        {
                            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BATTLE_GUARD_BREAK);
                            var obj = Instantiate(_blockBreakFxPrefab);
                            obj.transform.SetParent(this.gameObject.transform);
                            obj.transform.localPosition = Vector3.zero;
                            obj.GetComponent<ParticleSystem>().Play();
                            // Setting BlockValue to 0 and BlockFlg to false together removes the
                            // block completely.
                            charaData.blockPrm.BlockValue = 0;
                            charaData.blockPrm.BlockFlg = false;
                        }                        
                        break;
                    // Always pops the sub-kind's localized label over a living target. The key is
                    // the label prefix plus the enum name. The break itself happens only if the
                    // target's BlockValue is nonzero.
                    case MAGIC.EMAGIC_SUB_KIND.BLOCK_BREAK_TARAGET:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            string sys_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                                COMDATA.ESTRINGTABLE.INPUT,
                                COMDATA.ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_TEXTINDEX_MAGIC_SUB_KIND_ + subKindData.eMAGIC_SUB_KIND.ToString());
                            StartCoroutine(PopOther(TARGETCHARATYPE, SEQ, sys_text, MAGIC.EMAGICKIND.NONE,
                                wait: .2f));

                            if (TargetcharaData.blockPrm.BlockValue != 0)
                            {
                                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BATTLE_GUARD_BREAK);
                                // The effect is parented to the target so it appears at the
                                // target's position. BlockBreakFlg is set on the caster's action
                                // data only when a block was actually broken.
                                var obj = Instantiate(_blockBreakFxPrefabE);
                                obj.transform.SetParent(targetGameObject.transform);
                                obj.transform.localPosition = Vector3.zero;
                                obj.GetComponent<ParticleSystem>().Play();
                                TargetcharaData.blockPrm.BlockValue = 0;
                                TargetcharaData.blockPrm.BlockFlg = false;
                                charaData.actionData.BlockBreakFlg = true;
                            }
                        }

                        break;
                    // Queues a self-harm action aimed at the caster. EX_VALUE goes into the first
                    // MAGLISTs slot of the master MG_MAGIC_SELF_HARM entry found by Find.
                    case MAGIC.EMAGIC_SUB_KIND.SELF_HARM:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            var mag = _magicMaster.MAGICs.Find(mg => mg.ID == MAGIC.EMAGICID.MG_MAGIC_SELF_HARM);
                            mag.MAGLISTs[0] = subKindData.EX_VALUE;

                            COMDATA.SelectMagic cph_ = new COMDATA.SelectMagic();
                            cph_.magic = mag;
                            // Both the party and enemy target indexes are set to the caster's SEQ,
                            // so the queued action hits the caster whichever side it is on.
                            cph_.currentTarget = charaData.eCHARATYPE;
                            cph_.CTPartySEQ = charaData.SEQ;
                            cph_.CTEnemySEQ = charaData.SEQ;
                            cph_.magicSlotData = new MAGIC.MagicSlotData();
                            cph_.SelfHarmFlg = true;

                            // Inserting at _actionControllCount puts the self-harm entry at the
                            // current queue position.
                            ActionCoSEQ.ASEQ.Insert(_actionControllCount, cph_);
                        }

                        break;
                    // Only a player target gets cards. Each ID in EX_MAGIC_LISTs is inserted at
                    // index 0, so the last ID in the list ends up on top of CurrentDeck.
                    case MAGIC.EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            if (TargetcharaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
                            {
                                foreach (var exMagicId in subKindData.EX_MAGIC_LISTs)
                                {
                                    MAGIC.MagicSlotData mds = new MAGIC.MagicSlotData();
                                    // The new card's UID is the player's GetMagicUid() result plus
                                    // 1000. Its sequence, count, turn and value start at 0.
                                    mds.UID = TargetcharaData.PlayerData.GetMagicUid() + 1000;
                                    mds.EMAGICID = exMagicId;
                                    mds.Seq = 0;
                                    mds.Count = 0;
                                    mds.Turn = 0;
                                    mds.Value = 0;
                                    TargetcharaData.PlayerData.CurrentDeck.Insert(0, mds);
                                }
                            }
                            else
                            {
                                UnityEngine.Debug.Log("カード追加効果の適応対象がEnemyになっています。Masterの設定を見直して下さい");
                            }
                        }

                        break;
                    // Uses the caster's own data, not the target's, and has no death check.
                    // Candidates are cards in the caster's currentLacryma.MagicList whose master
                    // entry has the element EX_ADD_ELEMENT and main kind NONE.
                    case MAGIC.EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT:
                        //同じ属性カードを追加する
                        List<MAGIC.MagicSlotData> SameElementCards = new List<MAGIC.MagicSlotData>();
                        foreach (MAGIC.MagicSlotData sd in charaData.PlayerData.currentLacryma.MagicList)
                        {
                            MAGIC.Magic mg = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAGICs.Find(m => m.ID == sd.EMAGICID);
                            if (mg.ELEMENT == subKindData.EX_ADD_ELEMENT && mg.MAIN_MAGICKIND == MAGIC.EMAGICKIND.NONE)
                            {
                                UnityEngine.Debug.Log("ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT" + sd.EMAGICID.ToString());
                                SameElementCards.Add(sd);
                            }
                        }

                        // With no candidates nothing is added. Otherwise each pick is removed from
                        // the candidate list, so one slot entry is never chosen twice.
                        if (SameElementCards.Count() > 0)
                        {
                            int cnt = SameElementCards.Count;
                            if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
                            {
                                // The loop stops at EX_ADD_NUM cards or when candidates run out.
                                // For example, with 3 candidates and EX_ADD_NUM 5, exactly 3 cards
                                // are added.
                                for (int i = 0; i < subKindData.EX_ADD_NUM && cnt > 0; i++)
                                {
                                    int rnd = FTDRandom.Range(0, cnt);
                                    MAGIC.MagicSlotData mds = new MAGIC.MagicSlotData();
                                    mds.UID = charaData.PlayerData.GetMagicUid() + 1000;
                                    mds.EMAGICID = SameElementCards[rnd].EMAGICID;
                                    mds.Seq = 0;
                                    mds.Count = 0;
                                    mds.Turn = 0;
                                    // Unlike the other deck-add cases, the copy keeps the source
                                    // slot's Value and ExMagic, so its singular trait carries
                                    // over.
                                    mds.Value = SameElementCards[rnd].Value;
                                    mds.ExMagic = SameElementCards[rnd].ExMagic;
                                    UnityEngine.Debug.Log("ADD_CARDS_TO_DECK_TOP_RAND_ELEMENT RESULT" + mds.EMAGICID.ToString());
                                    charaData.PlayerData.CurrentDeck.Insert(0, mds);
                                    SameElementCards.RemoveAt(rnd);
                                    cnt--;
                                }
                            }
                            else
                            {
                                UnityEngine.Debug.Log("カード追加効果の適応対象がEnemyになっています。Masterの設定を見直して下さい");
                            }
                        }

                        break;
                    case MAGIC.EMAGIC_SUB_KIND.ADD_CARDS_TO_DECK_TOP_RAND:
                        // Copies EX_MAGIC_LISTs so the picks below can remove IDs without changing
                        // the sub-kind data itself.
                        List<MAGIC.EMAGICID> EMAGICIDs = new List<MAGIC.EMAGICID>(subKindData.EX_MAGIC_LISTs);
                        int tmpCnt = subKindData.EX_MAGIC_LISTs.Count;

                        if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
                        {
                            // Picks up to EX_ADD_NUM distinct IDs at random. For example, with a
                            // 4-entry list and EX_ADD_NUM 2, two different IDs go on top of the
                            // deck.
                            for (int i = 0; i < subKindData.EX_ADD_NUM && tmpCnt > 0; i++)
                            {
                                int rnd = FTDRandom.Range(0, tmpCnt);
                                MAGIC.MagicSlotData mds = new MAGIC.MagicSlotData();
                                mds.UID = charaData.PlayerData.GetMagicUid() + 1000;
                                mds.EMAGICID = EMAGICIDs[rnd];
                                mds.Seq = 0;
                                mds.Count = 0;
                                mds.Turn = 0;
                                mds.Value = 0;
                                charaData.PlayerData.CurrentDeck.Insert(0, mds);
                                //カード追加を登録
                                SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().SetMagicADD_CARDS(mds);
                                EMAGICIDs.RemoveAt(rnd);
                                tmpCnt--;
                            }
                        }
                        else
                        {
                            UnityEngine.Debug.Log("カード追加効果の適応対象がEnemyになっています。Masterの設定を見直して下さい");
                        }

                        break;
                    // Attaches a field-magic record to the hand card whose cOMMANDID matches the
                    // queue entry just before _actionControllCount. This needs
                    // _actionControllCount of at least 1.
                    case MAGIC.EMAGIC_SUB_KIND.CMD_FIELD_MAGIC:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            if (TargetcharaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
                            {
                                MAGIC.MagicSlotData handSlot = TargetcharaData.PlayerData.HandCard.Find(hc =>
                                    hc.cOMMANDID == ActionCoSEQ.ASEQ[_actionControllCount - 1].cOMMANDID);

                                MAGIC.CmdFieldMagicData cfCPdt = new MAGIC.CmdFieldMagicData();
                                cfCPdt.fieldMagicData = subKindData.fieldMagicData;
                                cfCPdt.Magic = _currentMagic;
                                // The record keeps the current spell, its field data and the base
                                // power from CalcBasePower, calculated at this moment.
                                cfCPdt.EX_VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBasePower(_currentMagic);
                                handSlot.cmdFieldMagicDatas.Add(cfCPdt);
                            }
                            else
                            {
                                UnityEngine.Debug.Log("カード追加効果の適応対象がEnemyになっています。Masterの設定を見直して下さい");
                            }
                        }

                        break;
                    // Runs again the queue entry two places before the current position, but only
                    // when that entry's special-magic calc type is ATK.
                    case MAGIC.EMAGIC_SUB_KIND.MAGIC_COPY:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            if (2 <= ActionCoSEQ.ASEQ.Count &&
                                2 <= _actionControllCount &&
                                ActionCoSEQ.ASEQ[_actionControllCount - 2].magic.specialMagic.cALCTYPE == MAGIC.ECALCTYPE.ATK)
                            {
                                // With _actionControllCount 3, the entry at index 1 is inserted at
                                // index 3. The same SelectMagic object is then queued twice.
                                ActionCoSEQ.ASEQ.Insert(_actionControllCount, ActionCoSEQ.ASEQ[_actionControllCount - 2]);
                            }
                        }

                        break;
                    // Sets Hate on every saved character: the one whose SEQ matches the caster's
                    // gets EX_VALUE and all others get 0. Only SEQ is compared, not the character
                    // type.
                    case MAGIC.EMAGIC_SUB_KIND.PROVOKE:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            foreach (CHAR.CharaData cd in _saveData.charaDatas)
                            {
                                if (charaData.SEQ == cd.SEQ)
                                {
                                    cd.Hate = subKindData.EX_VALUE;
                                }
                                else
                                {
                                    cd.Hate = 0;
                                }
                            }
                        }

                        break;
                    // Heals the caster, not the target, by a share of iret. For example, iret 10
                    // with EX_VALUE_F 0.3 gives 3 HP. Mathf.RoundToInt rounds exact halves to the
                    // even integer.
                    case MAGIC.EMAGIC_SUB_KIND.DRAIN:
                        //--------------------------------------------
                        //ドレイン系効果
                        // 格納したiretを倍値する
                        int Absorb_Health = Mathf.RoundToInt((float)iret * subKindData.EX_VALUE_F );

                        //マジックドレインはiretが1以上なら回復値倍率を、1以下なら1を強制適用
                        if (iret >= 1 && Absorb_Health == 0)
                        {
                            Absorb_Health = 1;
                        }

                        // ドレイン値が0以上ならそのままドレイン
                        // 0以下であればPopナシ
                        if (Absorb_Health > 0)
                        {
                            // ドレイン値を今の値に加算
                            // 今の値 + ドレイン値 < HPならそのまま加算
                            if (gameObject.GetComponent<BattleActionManager>().charaData.Hp >
                                gameObject.GetComponent<BattleActionManager>().charaData.currentHp + Absorb_Health)
                            {
                                gameObject.GetComponent<BattleActionManager>().charaData.currentHp +=
                                    Absorb_Health;
                            }
                            else
                            {
                                //今の値 + ドレイン値 >= HPだと、HPを超えてしまう。
                                //必要なのは、ドレイン値 - ( 今の値+ドレイン値 - HP )の差分なのでこれを反映する。
                                Absorb_Health =
                                    gameObject.GetComponent<BattleActionManager>().charaData.Hp -
                                    gameObject.GetComponent<BattleActionManager>().charaData.currentHp;

                                gameObject.GetComponent<BattleActionManager>().charaData.currentHp =
                                    gameObject.GetComponent<BattleActionManager>().charaData.Hp;
                            }
                            
                            // Checked again because capping can reduce the heal to 0 when the
                            // caster is already at full HP. In that case no heal number pops.
                            if (Absorb_Health > 0)
                            {
                                //ドレインPOP
                                StartCoroutine(WaitPopDamage(gameObject, Absorb_Health.ToString(), MAGIC.EMAGICKIND.HEAL,
                                    1f, false));
                            }
                        }
                        break;
                    // Has no death check. It steals only when _saveData.itemDatas is non-empty,
                    // which ActionStealItem needs for its random index. Otherwise it pops the
                    // failure text under the spell's name.
                    case MAGIC.EMAGIC_SUB_KIND.STEAL_ITEM:
                        if (_saveData.itemDatas.Count != 0)
                        {
                            ActionStealItem();
                        }
                        else
                        {
                            SingletonMonoBehaviour<GIMMICK.BattleGimmickManager>.Ins.GimmickTextPop(
                                SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _currentMagic.ID.ToString()),
                                SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                                    COMDATA.ESTRINGTABLE.INPUT,
                                    COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_STEAL_FAILURE));
                        }
                        break;
                    case MAGIC.EMAGIC_SUB_KIND.STEAL_MAGIC:
                        // Steals only when the target's TmpDeck has more than one card. With one
                        // card or none, the same failure pop appears.
                        if (TargetcharaData.DeathFlg == false)
                        {
                            if (TargetcharaData.PlayerData.TmpDeck.Count > 1)
                            {
                                ActionStealMagic(TargetcharaData);
                            }
                            else
                            {
                                SingletonMonoBehaviour<GIMMICK.BattleGimmickManager>.Ins.GimmickTextPop(
                                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _currentMagic.ID.ToString()),
                                    SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                                        COMDATA.ESTRINGTABLE.INPUT,
                                        COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_STEAL_FAILURE));
                            }
                        }

                        break;
                    // Passes the group ID through to BattleManager.Reinforcements while the target
                    // is alive.
                    case MAGIC.EMAGIC_SUB_KIND.REINFORCEMENTS:
                        if (TargetcharaData.DeathFlg == false)
                        {
                            Reinforcements(subKindData.eENEMYGROUPID);
                        }
                        break;
                    default:

                        break;
                }
            }

            // Runs once per call, after every sub-kind. A slot with the BUFF_PROB or DEBUFF_PROB
            // trait adds the matching MAG_SINGULARG_BUFFs entry to the target.
            if (_magicSlotData != null)
            {
                switch (_magicSlotData.ExMagic.eSINGULAR)
                {
                    case MAGIC.ESINGULAR.BUFF_PROB:
                    case MAGIC.ESINGULAR.DEBUFF_PROB:
                        var buf_text_posy_offset = _battleActionManagerVariable.PopTextAjustY;
                        // The duration base comes from the caster's buff ability in both the buff
                        // and debuff variants.
                        var abiturnBUFF = SingletonMonoBehaviour<UtilityManager>.Ins.GetAbilityBuffTurn(
                            gameObject.GetComponent<BattleActionManager>().charaData);
                        // Builds a one-off buff record from the singular entry's ID, Turn and
                        // Value, because that entry is not a BuffDebuffIndividualData itself.
                        var ms = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFs.Find(sb => sb.eSINGULAR == _magicSlotData.ExMagic.eSINGULAR);
                        var tmpbf = new BU.BuffDebuffIndividualData();
                        tmpbf.EBUFFDEBUFFID = ms.eBUFFDEBUFFID;
                        tmpbf.TURN = ms.Turn;
                        tmpbf.VALUE = ms.Value;
                        // The spell's pop offset keeps only its x and y. The extra Vector3(5, 10)
                        // argument is passed only on this path.
                        SetBuffDebuff(tmpbf, targetGameObject, buf_text_posy_offset,
                            new Vector3(_currentMagic.BUFF_DEBUFF_POP_TEXT_OFFSET.x, _currentMagic.BUFF_DEBUFF_POP_TEXT_OFFSET.y), abiturnBUFF,
                            0f, new Vector3(5f, 10f));

                        buf_text_posy_offset += _battleActionManagerVariable.PopTextAjustYNext;
                        break;

                }
            }

            //--------------------------------------
            //死亡チェック
            if (TargetcharaData.DeathFlg == false && TargetcharaData.currentHp == 0)
            {
                if (TargetcharaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
                {
                    UnityEngine.Debug.Log(TargetcharaData.PlayerData.eCHARAID.ToString() + "はちからつきた！");
                }
                else
                {
                    UnityEngine.Debug.Log(TargetcharaData.enemyData.Name + "をたおした！");

                    // Only an enemy's death sets _targetChangeFlg. A player's death only logs.
                    _targetChangeFlg = true;
                }

                bool selfdeathflg = false;
                // The reference comparison tells DoDeath whether the caster killed itself, for
                // example through self-inflicted damage.
                if (charaData == TargetcharaData)
                {
                    selfdeathflg = true;
                }

                targetGameObject.GetComponent<BattleActionManager>().DoDeath(selfdeathflg);
                // UPDLiveSEQ runs after DoDeath so LiveEnemySEQs reflects the death before the
                // end-of-battle test.
                BattleManager.Ins.UPDLiveSEQ();
                
                // The battle-end sequence starts only when no enemies are alive and the current
                // wave is the last one. Clearing an earlier wave does not trigger it.
                if(BattleManager.Ins.LiveEnemySEQs.Count == 0 && SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.WaveCount == SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.WaveAll)
                {
                    UnityEngine.Debug.Log("Call Ready");
                    // Starts BattleManager's slow-motion coroutine, then resets the caster's
                    // Animator triggers so that only the ready trigger fires.
                    StartCoroutine(BattleManager.Ins.WaitSlow(true , 0.1f , 0.2f , 0.1f));
                    ResetTriggers(GetComponent<Animator>());
                    gameObject.GetComponent<Animator>().SetTrigger("ready");
                }
            }

            return ret;
        }

        /// <summary>
        /// Self-only counterpart of ApplyMagicKindSub. It handles only SELF_BUFF and ignores other
        /// sub-kinds. Each buff lands on the caster's own GameObject, using the caster's buff-turn
        /// ability and the same singular bonuses as the BUFF case.
        /// </summary>
        string ApplyMagicKindSubSelf(List<MAGIC.MagicSubKindData> magicSubKindDatas)
        {
            string ret = "";

            foreach (MAGIC.MagicSubKindData subKindData in magicSubKindDatas)
            {
                switch (subKindData.eMAGIC_SUB_KIND)
                {
                    case MAGIC.EMAGIC_SUB_KIND.SELF_BUFF:
                        var buf_text_posy_offset = _battleActionManagerVariable.PopTextAjustY;
                        var abiturnSELFBUFF = SingletonMonoBehaviour<UtilityManager>.Ins.GetAbilityBuffTurn(
                            gameObject.GetComponent<BattleActionManager>().charaData);

                        subKindData.BUFFDEBUFFIDs.ForEach(bf =>
                        {
                            var abithturnSB = abiturnSELFBUFF;
                            var val = 0f;
                            if (_magicSlotData != null)
                            {
                                switch (_magicSlotData.ExMagic.eSINGULAR)
                                {
                                    case MAGIC.ESINGULAR.BUFF_TURN:
                                        abithturnSB += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_TURN;
                                        break;
                                    case MAGIC.ESINGULAR.BUFF_VALUE:
                                        switch (
                                            SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bf.EBUFFDEBUFFID).vALUTYPE)
                                        {
                                            case BU.EVALUTYPE_BUFFDEBUFF.ATK:
                                            case BU.EVALUTYPE_BUFFDEBUFF.DEF:
                                            case BU.EVALUTYPE_BUFFDEBUFF.BLOCK:
                                                val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE;
                                                break;
                                            case BU.EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN:
                                                val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_R;
                                                break;
                                            case BU.EVALUTYPE_BUFFDEBUFF.CHAINFX:
                                            case BU.EVALUTYPE_BUFFDEBUFF.CRITICALFX:
                                                val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_F;
                                                break;
                                            case BU.EVALUTYPE_BUFFDEBUFF.CRITICAL:
                                            case BU.EVALUTYPE_BUFFDEBUFF.DODGE:
                                                val = SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_VALUE_PROB;
                                                break;
                                        }
                                        break;
                                }
                            }

                            // Passing null as the pop-text offset tells SetBuffDebuff that no
                            // per-spell offset applies here, unlike the target buff cases.
                            SetBuffDebuff(bf, gameObject, buf_text_posy_offset, null, abithturnSB, val);

                            buf_text_posy_offset += _battleActionManagerVariable.PopTextAjustYNext;
                        });

                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// 増援
        /// </summary>
        /// <param name="eENEMYGROUPID"></param>
        void Reinforcements(ENEMY.EENEMYGROUPID eENEMYGROUPID)
        {
            // Forwards the group ID to the battle manager's reinforcement handling.
            BattleManager.Ins.Reinforcements(eENEMYGROUPID);
        }

        /// <summary>
        /// 道具を1つ盗む
        /// </summary>
        void ActionStealItem()
        {
            // The caller calls this only when itemDatas is non-empty. One item is picked at random
            // from the saved inventory.
            var rnd = FTDRandom.Range(0, _saveData.itemDatas.Count);

            StringConv strConv = new StringConv();
            strConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(
                COMDATA.ESTRINGTABLE.INPUT,
                COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_STEAL_SUCCESS);

            strConv.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(
                COMDATA.ESTRINGTABLE.INPUT,
                _saveData.itemDatas[rnd].eITEMID.ToString());

            // Fills the localized success format with the item's localized name. The text pops
            // under the current spell's name.
            string stealText = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(strConv, false);

            SingletonMonoBehaviour<GIMMICK.BattleGimmickManager>.Ins.GimmickTextPop(
                SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(
                    COMDATA.ESTRINGTABLE.INPUT,
                    _currentMagic.ID.ToString()),
                stealText);

            // The steal record stores the item together with the stealer's charaData, in the field
            // named EnemyData.
            StealClass sc1 = new StealClass();
            sc1.eSTEAL_TYPE = ESTEAL_TYPE.ITEM;
            sc1.itemData = _saveData.itemDatas[rnd];
            sc1.EnemyData = charaData;

            // The item reference is captured into sc1 before RemoveAt. After removal, index rnd
            // would point to a different item, or past the end of the list.
            _saveData.tmpBattleData.StealDatas.Add(sc1);
            _saveData.itemDatas.RemoveAt(rnd);
        }
    }
}
