/*
 * Applies, advances and removes buffs and debuffs on battle characters, and runs the "take away"
 * effect that pulls a character out of the fight. SetBuffDebuff resolves the master definition,
 * rolls debuff chance, applies the duplication and block rules, and builds a COMDATA.BUFFDEBUFF
 * whose turn and value are adjusted by quest type and difficulty. It appends that entry to the
 * target's BuffDEBuffs, then runs ImmediatelyDebuffEffect, which either keeps the entry and shows
 * a localized label or has it removed again. BuffDebuffEffect is a coroutine run at a turn phase;
 * it ticks every entry with the matching end type through TurnDebuffEffect and paces their effects
 * using shared flags and the effect list in _battleActionManagerVariable. StartTakeAway hides the
 * target, marks it dead and records it in the battle save data, and StopTakeAwasy brings it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYS;
using COMDATA;
using DamageNumbersPro;
using BU;
using MAGIC;
using QUEST;
using CHAR;
using CALBETEC;

namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {
        /// <summary>
        /// Adds one buff or debuff to the character on GameObject C, with this instance acting as
        /// the one who applies it (its charaData decides the difficulty adjustment). The turn and
        /// value arguments are added on top of the base turn and value. The individual data uses -1
        /// as "take the master default". Each early return leaves the target's list unchanged.
        /// </summary>
        public void SetBuffDebuff(BuffDebuffIndividualData buffDebuffIndividual, GameObject C, float buf_text_posy_offset = 0f, Vector3? buff_text_pos_offset = null, int turn = 0, float value = 0f, Vector3? adjustPos = null)
        {
            // The individual data's ID must exist in the master list, because the result is used
            // without a null check.
            var master = _buffDebuffMaster.BuffDebuffs.Find(bf => bf.ID == buffDebuffIndividual.EBUFFDEBUFFID);
            var _targetCharaData = GetBattleActionManager(C).charaData;
            var saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();
            //デバフだったらデバフ抽選
            if (master.CATEGORY == EBUFFCATEGORY.DEBUFF)
            {
                // A failed roll means the debuff is resisted: nothing is added and no text pops
                // up.
                if (Debuffottery(master) == false)
                {
                    Debug.Log("デバフ回避");
                    return;
                }
                Debug.Log("デバフ付与" + master.ID.ToString());
                // Stun-probability debuffs ignore the caller's extra turns, so only the base turn
                // count applies.
                if (master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.STUN_PROB)
                {
                    turn = 0;
                }
            }
            //NODUPLICATIONFLG == true で既にかかっている場合はスキップ
            if (master.NODUPLICATIONFLG && _targetCharaData.BuffDEBuffs.Find(b => b.ID == master.ID) != null)
            {
                // The debuff roll above has already been spent even when the entry is skipped here
                // as a duplicate.
                Debug.Log("既にかかっているのでスキップ");
                return;
            }
            //ここでデバフブロックの判定
            if (master.CATEGORY == EBUFFCATEGORY.DEBUFF)
            {
                // Any DEBUFF_BLOCK entry on the target stops every debuff. The blocking entry
                // itself is left in the list here.
                var index = _targetCharaData.BuffDEBuffs.FindIndex(h => h.vALUTYPE == EVALUTYPE_BUFFDEBUFF.DEBUFF_BLOCK);
                if (index != -1)
                {
                    Debug.Log("DEBUFF_BLOCKバフによるデバフブロック");
                    SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(_battleActionManagerVariable.DebuffBlockFx, C.transform, _battleActionManagerVariable.DebuffBlockPosOffset);
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(_battleActionManagerVariable.DebuffBlockSE, false);
                    var string_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DEBUFF_BLOCK.ToString());
                    // The block notice is shown through the target's own manager so that it
                    // appears over the target.
                    StartCoroutine(GetBattleActionManager(C).PopOther_wait(_targetCharaData.eCHARATYPE, _targetCharaData.SEQ, string_text, EMAGICKIND.NONE, 0f, 0f, 26f));
                    return;
                }
            }
            //NO_DUPLICATION_TURNUPDATEがtrueでターンの更新を行う場合は、それを先に行ってreturnしておく
            if (master.NO_DUPLICATION_TURNUPDATE)
            {
                // When the debuff is already present, only its TURN is overwritten, not added to
                // what remains, and its Value stays as it was. Example: master TURN 3, individual
                // TURN -1, turn 1 sets the existing entry to 4, even if it had 1 turn left.
                if (_targetCharaData.BuffDEBuffs.Find(b => b.ID == master.ID) != null)
                {
                    int new_turn = 0;
                    if (buffDebuffIndividual.TURN == -1)
                    {
                        new_turn = master.TURN;
                    }
                    else
                    {
                        new_turn = buffDebuffIndividual.TURN;
                    }
                    new_turn += turn;
                    _targetCharaData.BuffDEBuffs.Find(b => b.ID == master.ID).TURN = new_turn;
                    return;
                }
            }
            // The new entry copies the classification flags from the master. battleGimmick is
            // taken through Clone() instead of using the master's object directly.
            COMDATA.BUFFDEBUFF bd = new COMDATA.BUFFDEBUFF();
            bd.ID = master.ID;
            bd.CATEGORY = master.CATEGORY;
            bd.ENDTYPE = master.ENDTYPE;
            bd.vALUTYPE = master.vALUTYPE;
            bd.battleGimmick = master.battleGimmick.Clone();
            bd.PermanenceFlg = master.PERMANENCE_FLG;
            bd.CAN_NOT_CANCELED_FLG = master.CAN_NOT_CANCELED_FLG;
            // Example: individual TURN -1, master TURN 3, turn argument 2 gives bd.TURN 5.
            if (buffDebuffIndividual.TURN == -1)
            {
                bd.TURN = master.TURN;
            }
            else
            {
                bd.TURN = buffDebuffIndividual.TURN;
            }
            bd.TURN += turn;
            EQUESTTYPE equestType = _saveData.currentDungeon.eQUESTTYPE;
            switch (equestType)
            {
                case EQUESTTYPE.MULTI:
                    // In MULTI quests, a gimmick-bearing effect on an enemy flagged
                    // GIMMICK_SHORT_FLG gets a fixed turn count from the system variables. This
                    // replaces the computed turn, including the caller's extra turns.
                    if (_targetCharaData.eCHARATYPE == ECHARATYPE.ENEMY && master.battleGimmick.eGIMICKID != GIMMICK.EGIMICKID.GIMMICK_NONE)
                    {
                        if (SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(e => e.ID == _targetCharaData.enemyData.eENEMYID).GIMMICK_SHORT_FLG == true)
                        {
                            bd.TURN = _systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickShortTurn;
                        }
                    }
                    break;
                case EQUESTTYPE.MUGEN:
                    // MUGEN applies the same replacement, but only when the save holds at least 2
                    // characters. Other quest types keep the computed turn.
                    if (2 <= saveData.charaDatas.Count && _targetCharaData.eCHARATYPE == ECHARATYPE.ENEMY && master.battleGimmick.eGIMICKID != GIMMICK.EGIMICKID.GIMMICK_NONE)
                    {
                        if (SingletonMonoBehaviour<GameManager>.Ins.enemyMaster.ENEMYs.Find(e => e.ID == _targetCharaData.enemyData.eENEMYID).GIMMICK_SHORT_FLG == true)
                        {
                            bd.TURN = _systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickShortTurn;
                        }
                    }
                    break;
            }
            // Example: master VALUE 10, individual VALUE -1, value argument 5 gives bd.Value 15.
            if (buffDebuffIndividual.VALUE == -1)
            {
                bd.Value = master.VALUE;
            }
            else
            {
                bd.Value = buffDebuffIndividual.VALUE;
            }
            bd.Value += value;
            //敵付与の場合は難易度による調整を行う
            if (this.charaData.eCHARATYPE == ECHARATYPE.ENEMY)
            {
                // The adjustment applies only when this applier is an enemy. An enemy buffing an
                // enemy with ACT_ATK, ACT_DEF or BLOCK adds EnemyBUFF. An enemy debuffing a player
                // with ACT_ATK or ACT_DEF adds EnemyDEBUFF. Every other combination keeps the
                // value unchanged.
                if ((master.CATEGORY == EBUFFCATEGORY.BUFF && _targetCharaData.eCHARATYPE == ECHARATYPE.ENEMY && (master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.ACT_ATK || master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.ACT_DEF || master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.BLOCK)))
                {
                    bd.Value += _saveData.tmpQuestData.Difficulty.EnemyBUFF;
                }
                else if ((master.CATEGORY == EBUFFCATEGORY.DEBUFF && _targetCharaData.eCHARATYPE == ECHARATYPE.PLAYER && (master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.ACT_ATK || master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.ACT_DEF)))
                {
                    bd.Value += _saveData.tmpQuestData.Difficulty.EnemyDEBUFF;//ENEMY側のデバフのみ難易度による調整
                }
            }
            // The entry is appended before the immediate effect runs. If that effect fails, the
            // entry is removed as the last element of the list, which assumes nothing else was
            // appended in between.
            _targetCharaData.BuffDEBuffs.Add(bd);
            //実行時効果を発揮させる
            if (ImmediatelyDebuffEffect(bd, C) == true)
            {
                Vector3 text_pos_offset;
                if (buff_text_pos_offset == null)
                {
                    text_pos_offset = Vector3.zero;
                }
                else
                {
                    text_pos_offset = buff_text_pos_offset.Value;
                }
                var bD = _buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bd.ID); 
                var string_text = "";
                var debuff_suffix = "";
                // The "D" suffix selects the debuff wording for ACT_ATK and ACT_DEF. For example,
                // the key becomes SYSTEM_BUFFDEBUFF_TYPE_NAME_ + ACT_ATK + D.
                if ((master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.ACT_ATK || master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.ACT_DEF) && master.CATEGORY == EBUFFCATEGORY.DEBUFF)
                {
                    debuff_suffix = "D";
                }
                // Counterattack and attack-charge effects use their own per-ID text instead of the
                // shared type-name key.
                if (master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.SP_COUNTERATTACK || master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.SP_ATTACK_CHARGE)
                {
                    string_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, bD.ID.ToString());
                }
                else
                {
                    string_text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_BUFFDEBUFF_TYPE_NAME_.ToString() + master.vALUTYPE.ToString() + debuff_suffix);
                }
                //数値格納
                StringConv conv = new StringConv();
                // Every value placeholder is filled with an empty string, so the popup shows the
                // effect name without numbers. The [VALUE_I] token is stripped explicitly before
                // formatting.
                conv.format = string_text;
                conv.VALUE = "";
                conv.VALUE_F = "";
                conv.VALUE_F_G = "";
                conv.VALUE_I = "";
                if (conv.format.Contains("[VALUE_I]"))
                {
                    conv.format = conv.format.Replace("[VALUE_I]", "");
                }
                string_text = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(conv, false);
                // French keeps the sign characters only for ACT_ATK and ACT_DEF. All other
                // languages strip every '+' and '-' from the label, because Replace removes every
                // occurrence.
                if (SingletonMonoBehaviour<GameManager>.Ins.LANG == ELANG.FRENCH)
                {
                    //ACT_ATK,ACT_DEF以外は+-記載を消しておく。
                    if (!(master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.ACT_ATK || master.vALUTYPE == EVALUTYPE_BUFFDEBUFF.ACT_DEF))
                    {
                        if (string_text.Contains("+"))
                        {
                            string_text = string_text.Replace("+", "");
                        }
                        if (string_text.Contains("-"))
                        {
                            string_text = string_text.Replace("-", "");
                        }
                    }
                }
                else
                {
                    //日本語版の元数値の+-記載を消しておく。
                    if (string_text.Contains("+"))
                    {
                        string_text = string_text.Replace("+", "");
                    }
                    if (string_text.Contains("-"))
                    {
                        string_text = string_text.Replace("-", "");
                    }
                }
                // The label is shown over the target, using the caller's vertical offset and the
                // resolved position offsets.
                StartCoroutine(GetBattleActionManager(C).PopOther_wait(_targetCharaData.eCHARATYPE, _targetCharaData.SEQ, string_text,  EMAGICKIND.NONE, 0f, buf_text_posy_offset , 26f, null, text_pos_offset,adjustPos));
            }
            else
            {
                // Removes the entry appended above, because ImmediatelyDebuffEffect reported that
                // the effect did not take hold.
                _targetCharaData.BuffDEBuffs.RemoveAt(_targetCharaData.BuffDEBuffs.Count - 1);
            }
        }

        /// <summary>
        /// Removes only the first entry with this ID, so duplicates stay in the list. It does
        /// nothing when the ID is absent. Removing BD_STONE also refreshes the command UI.
        /// </summary>
        public void delBufDebuff(EBUFFDEBUFFID id, GameObject C)
        {
            var index = C.GetComponent<BattleActionManager>().charaData.BuffDEBuffs.FindIndex(bd => bd.ID == id);
            if (-1 != index)
            {
                var _buffdebuff = C.GetComponent<BattleActionManager>().charaData.BuffDEBuffs.Find(bd => bd.ID == id);
                C.GetComponent<BattleActionManager>().charaData.BuffDEBuffs.RemoveAt(index);
                if (_buffdebuff.ID == EBUFFDEBUFFID.BD_STONE)
                {
                    SingletonMonoBehaviour<BattleManager>.Ins.UpdateCommand(false,true,false);
                }
            }
        }
        /// <summary>
        /// Coroutine that ticks every entry whose ENDTYPE matches the phase. The entries are first
        /// copied into a separate list so that iteration does not run over charaData.BuffDEBuffs
        /// itself. Effects are paced through TurnEffectFuchiFlg and onFxList, which are shared with
        /// other code through _battleActionManagerVariable.
        /// </summary>
        public IEnumerator BuffDebuffEffect(EENDTYPE eNDTYPE)
        {
            Debug.Log("▼ランダム値乱数チェック.BuffDebuffEffect");
            // Reading UnityEngine.Random.value for the log advances Unity's random state.
            Debug.Log("ランダム値：" + UnityEngine.Random.value);
            //戦闘不能のキャラクターはターン経過を行わない
            if (charaData.DeathFlg == true)
            {
                // A character who cannot fight skips the whole phase, so its turn counts are not
                // advanced.
                yield break;
            }

            //毒減算有効化
            CheckPoison();
            
            List<COMDATA.BUFFDEBUFF> list = new List<COMDATA.BUFFDEBUFF>();
            foreach (COMDATA.BUFFDEBUFF bUFFDEBUFF in charaData.BuffDEBuffs)
            {
                if (bUFFDEBUFF.ENDTYPE == eNDTYPE)
                {
                    list.Add(bUFFDEBUFF);
                }
            }

            TurnBosFxInitter();
            var loop_cnt = 0;
            foreach (COMDATA.BUFFDEBUFF item in list)
            {
                // Waiting begins only after loop_cnt has grown. That happens when the effect list
                // reaches 3 * (loop_cnt + 1) entries, for example at least 3 entries before the
                // first wait.
                if (loop_cnt != 0)
                {
                    //ターンの最初でない場合は、最後の演出が終わるまで待機
                    while (_battleActionManagerVariable.TurnEffectFuchiFlg == true)
                    {
                        // TurnEffectFuchiFlg is cleared outside this loop. Once it clears, it is
                        // set again to claim the next effect slot.
                        yield return null;
                    }

                    _battleActionManagerVariable.TurnEffectFuchiFlg = true;
                    // Also waits until this particular effect name has left onFxList.
                    while (_battleActionManagerVariable.onFxList.Contains("eff_jk_boss_0001") == true)
                    {
                        yield return null;
                    }
                }
                TurnDebuffEffect(item);

                if (_battleActionManagerVariable.onFxList.Count >= (3 * (loop_cnt + 1)))
                {
                    Debug.Log("_battleActionManagerVariable.TurnEffectFxListUpdater" + loop_cnt.ToString());
                    StartCoroutine(TurnBosFxListUpdater(_battleActionManagerVariable.onFxList.Count));
                    loop_cnt++;
                }
            }
            // A final list update runs for whatever effects were started after the last threshold
            // was crossed. The flag is then reset so that the next phase does not block.
            StartCoroutine(TurnBosFxListUpdater(_battleActionManagerVariable.onFxList.Count));
            //一応返しておく
            _battleActionManagerVariable.TurnEffectFuchiFlg = false;
            
        }

        /// <summary>
        /// Sets PoisonFlg when a TURNEND damage-over-time entry with a poison ID meets the
        /// poison-resistance skill. It checks only TURNEND entries, whatever phase is running. It
        /// only ever sets the flag to true; TurnDebuffEffect clears it. A null list returns at
        /// once.
        /// </summary>
        public void CheckPoison()
        {
            List<COMDATA.BUFFDEBUFF> list = new List<COMDATA.BUFFDEBUFF>();
            if (charaData.BuffDEBuffs == null)
            {
                return;
            }
            foreach (COMDATA.BUFFDEBUFF bUFFDEBUFF in charaData.BuffDEBuffs)
            {
                if (bUFFDEBUFF.ENDTYPE == EENDTYPE.TURNEND)
                {
                    list.Add(bUFFDEBUFF);
                }
            }
            foreach (COMDATA.BUFFDEBUFF item in list)
            {
                //毒耐性スキルありで毒系の継続ダメージなら減算対象
                if (item.vALUTYPE == EVALUTYPE_BUFFDEBUFF.DAMAGE_OVER_TIME && SingletonMonoBehaviour<UtilityManager>.Ins.CheckPoisonSkill(charaData) == true
                    && (item.ID == EBUFFDEBUFFID.BD_POISON || item.ID == EBUFFDEBUFFID.BD_POISON_STRONG || item.ID == EBUFFDEBUFFID.DB_TERRAIN_EFFECT_POISON))
                {
                    charaData.actionData.PoisonFlg = true;
                }
            }
        }

        /// <summary>
        /// Applies one entry's per-turn effect to this character. The string a holds the popup
        /// text, and an empty string means no popup. Dflg is false only for value types without a
        /// case below, which then also play no effect or sound.
        /// </summary>
        private void TurnDebuffEffect(COMDATA.BUFFDEBUFF bUFFDEBUFF)
        {
            int dMG = 0;
            string a = "";
            string MestxtIndex = "";
            EMAGICKIND _eMAGICKIND = EMAGICKIND.NONE;
            Vector2 _offset = new Vector2();
            bool Dflg = true;
            bool DamageFlg = true; //ダメージならtrue、回復ならfalse
            BuffDebuff source_buffdebuff = _buffDebuffMaster.BuffDebuffs.Find(bf => bf.ID == bUFFDEBUFF.ID);

            switch (bUFFDEBUFF.vALUTYPE)
            {
                case EVALUTYPE_BUFFDEBUFF.DAMAGE_OVER_TIME:
                    {
                        // With the poison-resistance skill, poison IDs deal no damage and clear
                        // PoisonFlg. Damage-over-time entries without a poison ID also deal no
                        // damage while the skill is present, because damage is applied only in the
                        // else branch.
                        dMG = (int)bUFFDEBUFF.Value;

                        if (SingletonMonoBehaviour<UtilityManager>.Ins.CheckPoisonSkill(this.charaData) == true)
                        {
                            if (bUFFDEBUFF.ID == EBUFFDEBUFFID.BD_POISON || bUFFDEBUFF.ID == EBUFFDEBUFFID.BD_POISON_STRONG || bUFFDEBUFF.ID == EBUFFDEBUFFID.DB_TERRAIN_EFFECT_POISON)
                            {
                                //回避状態になるので表示なし
                                a = "";
                                charaData.actionData.PoisonFlg = false;
                            }
                        }
                        else
                        {
                            //5045 プレイヤー側に対しても守備を減らすように変更
                            if (source_buffdebuff.BLOCK_PENETRATION_FLG == false)
                            {
                                if (0 != charaData.blockPrm.BlockValue)
                                {
                                    MestxtIndex = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, source_buffdebuff.ID.ToString());
                                    if (charaData.blockPrm.BlockValue - dMG <= 0)
                                    {
                                        dMG -= charaData.blockPrm.BlockValue;
                                        charaData.blockPrm.BlockValue = 0;
                                        charaData.blockPrm.BlockFlg = false;
                                    }
                                    else
                                    {
                                        charaData.blockPrm.BlockValue -= dMG;
                                        a = dMG.ToString();
                                        dMG = 0;
                                    }
                                }
                            }
                            // HP is clamped at 0. No death handling happens here.
                            if (charaData.currentHp > dMG)
                            {
                                charaData.currentHp -= dMG;
                            }
                            else
                            {
                                charaData.currentHp = 0;
                            }
                            a = dMG.ToString();
                        }
                        break;
                    }
                case EVALUTYPE_BUFFDEBUFF.BLOCK_BLEAK:
                    {
                        // Reduces only block and never touches HP. Example: block 3 with value 5
                        // shows 3 and empties the block. With no block, nothing is shown.
                        dMG = (int)bUFFDEBUFF.Value;
                        if (0 != charaData.blockPrm.BlockValue)
                        {
                            MestxtIndex = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, source_buffdebuff.ID.ToString());
                            if (charaData.blockPrm.BlockValue - dMG <= 0)
                            {
                                dMG = charaData.blockPrm.BlockValue;
                                a = dMG.ToString();
                                charaData.blockPrm.BlockValue = 0;
                                charaData.blockPrm.BlockFlg = false;
                            }
                            else
                            {
                                charaData.blockPrm.BlockValue -= dMG;
                                a = dMG.ToString();
                            }
                        }
                        break;
                    }
                case EVALUTYPE_BUFFDEBUFF.BLOCK:
                    {
                        // Adds the value to block and shows "+value" as heal-style text, raised by
                        // 20. Setting a to a space still triggers the popup.
                        MestxtIndex = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, source_buffdebuff.ID.ToString());
                        charaData.blockPrm.BlockValue += (int)bUFFDEBUFF.Value;
                        charaData.blockPrm.BlockFlg = true;
                        _eMAGICKIND = EMAGICKIND.BLOCK;
                        DamageFlg = false;
                        a = " ";
                        MestxtIndex = "+" + bUFFDEBUFF.Value.ToString();
                        _offset = new Vector2(0f, 20f);
                        break;
                    }
                case EVALUTYPE_BUFFDEBUFF.PROVOK:
                    {
                        // Raises Hate by the value. a stays empty, so only the effect and sound
                        // play.
                        MestxtIndex = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, source_buffdebuff.ID.ToString());
                        charaData.Hate += (int)bUFFDEBUFF.Value;
                        break;
                    }
                case EVALUTYPE_BUFFDEBUFF.MP:
                    {
                        //5092 回復差分更新
                        if (20 > charaData.currentMp + (int)(source_buffdebuff.VALUE))
                        {

                            charaData.currentMp += (int)source_buffdebuff.VALUE;
                            dMG = (int)source_buffdebuff.VALUE;
                        }
                        else if (0 > charaData.currentMp + (int)source_buffdebuff.VALUE)
                        {
                            charaData.currentMp = 0;
                        }
                        else
                        {
                            dMG = 20 - charaData.currentMp;
                            charaData.currentMp = 20;
                        }
                        _eMAGICKIND = EMAGICKIND.HEAL_MP;
                        a = dMG.ToString();
                        DamageFlg = false;
                        break;
                    }
                case EVALUTYPE_BUFFDEBUFF.HP:
                    {
                        //5092 回復差分更新
                        if (charaData.Hp > charaData.currentHp + (int)(source_buffdebuff.VALUE))
                        {
                            charaData.currentHp += (int)source_buffdebuff.VALUE;
                            dMG = (int)source_buffdebuff.VALUE;
                        }
                        else
                        {
                            dMG = ((int)charaData.Hp - (int)charaData.currentHp);
                            charaData.currentHp = (int)charaData.Hp;
                        }

                        _eMAGICKIND = EMAGICKIND.HEAL;
                        DamageFlg = false;
                        a = dMG.ToString();
                        break;
                    }
                case EVALUTYPE_BUFFDEBUFF.TURN:
                    {
                        // Extends every non-debuff entry by Value, including this TURN entry
                        // itself. Nothing pops up.
                        foreach (var target_item in charaData.BuffDEBuffs)
                        {
                            if (target_item.CATEGORY != EBUFFCATEGORY.DEBUFF)
                            {
                                target_item.TURN += (int)bUFFDEBUFF.Value;
                            }
                        }
                        break;
                    }
                default:
                    {
                        Dflg = false;
                        break;
                    }
            }

            //演出/ターンはここで演出
            if (Dflg == true)
            {
                // The effect and sound play even when no popup follows, as with PROVOK.
                SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(source_buffdebuff.EFFECT, this.gameObject.transform);
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(source_buffdebuff.SE, 1f);

            }

            //エフェクト→実値変更
            if (a != "")
            {
                PopDamge(this.gameObject, a, _eMAGICKIND, MestxtIndex, DamageFlg, false, _offset);
            }
        }

        /// <summary>
        /// Rolls a LIMITING_ACTION entry, treating the master VALUE as the chance: for example, 0.3
        /// succeeds when the draw is below 0.3. It only writes on success, so the caller must
        /// initialise both refs. When the caller checks several entries, a later success replaces
        /// outbuf.
        /// </summary>
        private void BeforeActionDebuffEffectCheck(COMDATA.BUFFDEBUFF bUFFDEBUFF, ref bool LimitingFlg, ref COMDATA.BUFFDEBUFF outbuf)
        {
            BuffDebuff bF = _buffDebuffMaster.BuffDebuffs.Find(bf => bf.ID == bUFFDEBUFF.ID);
            if (bF.vALUTYPE == EVALUTYPE_BUFFDEBUFF.LIMITING_ACTION && FTDRandom.Range(0f, 1f) < bF.VALUE)
            {
                LimitingFlg = true;
                outbuf = bUFFDEBUFF;
            }
        }
        /// <summary>
        /// Plays the limited-action reaction: the damage animation, the label, the effect and the
        /// sound. It waits 0.3 s, returns to the guard or ready pose, and then hands control on
        /// through Event_NextAction(false).
        /// </summary>
        private IEnumerator BeforeActionDebuffEffect(COMDATA.BUFFDEBUFF bUFFDEBUFF)
        {
            BuffDebuff buffdebuff = _buffDebuffMaster.BuffDebuffs.Find(bf => bf.ID == bUFFDEBUFF.ID);

            //本人演出
            var mestxtIndex = "";
            ResetTriggers(GetComponent<Animator>());
            this.gameObject.GetComponent<Animator>().SetTrigger("damage_1");
            mestxtIndex = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, buffdebuff.ID.ToString());
            if (mestxtIndex != "")
            {
                yield return StartCoroutine(PopOther(charaData.eCHARATYPE, charaData.SEQ, mestxtIndex, EMAGICKIND.NONE, 0.2f, 0.0f, 1.8f, 26f, 0.05f));
            }

            //エフェクトの再生
            if (buffdebuff.EFFECT != null)
            {
                // The spawned effect is parented to this character and is not destroyed here.
                GameObject psObject = (GameObject)Instantiate(buffdebuff.EFFECT);
                psObject.transform.SetParent(this.gameObject.transform, false);
                psObject.GetComponent<ParticleSystem>().Play();
            }
            if (buffdebuff.SE != null)
            {
                audioSource.PlayOneShot(buffdebuff.SE, _optionData.SeVolume);
            }
            yield return new WaitForSeconds(0.3f);

            ResetTriggers(GetComponent<Animator>());
            if (charaData.GuardFlg == true)
            {
                this.gameObject.GetComponent<Animator>().SetTrigger("guard_n");
            }
            else if (charaData.DeathFlg == false)
            {
                Debug.Log("Call Ready");
                this.gameObject.GetComponent<Animator>().SetTrigger("ready");
            }

            Event_NextAction(false);
        }

        /// <summary>
        /// Runs the on-apply part of a newly added entry. It returns false only when STUN_PROB
        /// fails through ProbStun. Value types not listed return true and do nothing.
        /// </summary>
        private bool ImmediatelyDebuffEffect(COMDATA.BUFFDEBUFF bUFFDEBUFF, GameObject C)
        {
            bool ret = true;
            BuffDebuff BF = _buffDebuffMaster.BuffDebuffs.Find(bf => bf.ID == bUFFDEBUFF.ID);
            switch (BF.vALUTYPE)
            {
                case EVALUTYPE_BUFFDEBUFF.TURN_SKIP://操作キャラの行動をスキップする。1回のみ
                    {
                        SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(BF.EFFECT, C.transform);
                        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(BF.SE, 1f);

                        // The skip flag is set on the target, not on the applier.
                        GetBattleActionManager(C).charaData.TurnSkipFlg = true;
                        SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(BF.EFFECT, C.transform);
                        break;
                    }
                case EVALUTYPE_BUFFDEBUFF.STUN_PROB:
                    {
                        if (ProbStun(bUFFDEBUFF, C) == false)
                        {
                            ret = false;
                        }
                        break;
                    }
                case EVALUTYPE_BUFFDEBUFF.COMMAND_DISABLED:
                    {
                        //演出
                        SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(BF.EFFECT, C.transform);
                        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(BF.SE, 1f);

                        //抽選（既に無効のコマンドは引き直し）
                        for (int i = 0; i < bUFFDEBUFF.Value;)
                        {
                            int rand = FTDRandom.Range(1, 5);
                            COMMANDID _COMMANDID = (COMMANDID)rand;
                            if (bUFFDEBUFF.DISABLECOMMANDIDs.FindIndex(dc => dc == _COMMANDID) == -1)
                            {
                                bUFFDEBUFF.DISABLECOMMANDIDs.Add(_COMMANDID);
                                i += 1;
                            }
                        }
                        break;
                    }
                case EVALUTYPE_BUFFDEBUFF.TAKE_AWAY:
                    {
                        SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(BF.EFFECT, C.transform);
                        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(BF.SE, 1f);

                        StartTakeAway(C, BF.vALUTYPE);
                        break;
                    }

                //実行時効果がないバフデバフ種は演出のみ
                case EVALUTYPE_BUFFDEBUFF.HPMAX:
                case EVALUTYPE_BUFFDEBUFF.ATK:
                case EVALUTYPE_BUFFDEBUFF.DEF:
                case EVALUTYPE_BUFFDEBUFF.MPGAIN:
                case EVALUTYPE_BUFFDEBUFF.CRITICAL:
                case EVALUTYPE_BUFFDEBUFF.DODGE:
                case EVALUTYPE_BUFFDEBUFF.RELOAD_ZERO:
                case EVALUTYPE_BUFFDEBUFF.RELOAD_DOWN:
                case EVALUTYPE_BUFFDEBUFF.CHAINFX:
                case EVALUTYPE_BUFFDEBUFF.CRITICALFX:
                    SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(BF.EFFECT, C.transform);
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(BF.SE, 1f);
                    break;
                case EVALUTYPE_BUFFDEBUFF.TURN:
                    SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(BF.EFFECT, C.transform);
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(BF.SE, 1f);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Returns true when the draw does not exceed the master PROB. Example: PROB 0.4 plus a 0.2
        /// bonus from a DEBUFF_PROB singular on the magic slot gives 0.6, so any draw up to 0.6
        /// lands the debuff. The total is clamped to 1.
        /// </summary>
        private bool Debuffottery(BuffDebuff bDMasterData)
        {
            bool ret = false;
            float rand = FTDRandom.Range(0f, 1f);
            Debug.Log("デバフ抽選 ランダム値:" + rand + " マスタ側設定の確率:" + bDMasterData.PROB);
            float DataProb = bDMasterData.PROB;

            // 付加によるデバフ発生率増
            if (_magicSlotData != null)
            {
                if (_magicSlotData.ExMagic.eSINGULAR == ESINGULAR.DEBUFF_PROB)
                {
                    DataProb += SingletonMonoBehaviour<GameManager>.Ins.magicMaster.MAG_SINGULARG_BUFFDEBUFF_PROB;
                    Debug.Log("付加:発動率+" + DataProb);
                }
            }

            if (DataProb > 1f)
            {
                DataProb = 1f;
            }

            if (rand <= DataProb)
            {
                ret = true;
            }
            Debug.Log("デバフ抽選結果:" + ret);
            return ret;
        }

        /// <summary>
        /// Removes the target from the fight. It clears the target's block, records this enemy and
        /// the target in tmpBattleData.takeAwayDatas, marks the target dead, and hides its sprite
        /// and shadow. It clears its effects through ClearDBD and refreshes the living party list.
        /// When no party member is left alive, it calls Lose.
        /// </summary>
        private void StartTakeAway(GameObject target, EVALUTYPE_BUFFDEBUFF eVALUTYPE)
        {
            CharaData _targetCharaData = GetBattleActionManager(target).charaData;
            _targetCharaData.blockPrm.Init();
            var takes = new TakeAwayData();
            takes.ENEMY_BCHARA = this.gameObject;
            takes.TakaAway_BCHARA = target;
            _saveData.tmpBattleData.takeAwayDatas.Add(takes);
            _targetCharaData.DeathFlg = true;
            GetBattleActionManager(target).ResetTriggers(target.GetComponent<Animator>());
            target.GetComponent<SpriteRenderer>().enabled = false;
            Debug.Log("味方連れ去り！！@@@@@");
            GetBattleActionManager(target).ShadowObject.SetActive(false);
            _onDamage = false;
            ClearDBD(_targetCharaData, eVALUTYPE);
            GetComponentInParent<BattleManager>().UPDLiveSEQ();
            if (GetComponentInParent<BattleManager>().LivePartySEQs.Count == 0)
            {
                GetComponentInParent<BattleManager>().Lose();
            }
        }
        /// <summary>
        /// Reverses StartTakeAway for the target: it shows the sprite, returns the target to the
        /// ready pose, shows the return message, and plays the dodge effect and sound. The
        /// takeAwayDatas record is not removed here.
        /// </summary>
        public void StopTakeAwasy(GameObject target)
        {
            CharaData _targetCharaData = GetBattleActionManager(target).charaData;
            target.GetComponent<SpriteRenderer>().enabled = true;
            GetBattleActionManager(target).ResetTriggers(target.GetComponent<Animator>());
            target.GetComponent<Animator>().SetTrigger("ready");
            StartCoroutine(PopOther(ECHARATYPE.PLAYER, _targetCharaData.SEQ, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_TAKE_AWAY_RETURN), EMAGICKIND.NONE, 0f, 0f, 1.8f, 26f, 0.05f));
            SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(_battleActionManagerVariable.DodgeFx, target.transform, _battleActionManagerVariable.DodgeFxPosOffset);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(_battleActionManagerVariable.DodgeSE, false);

            // MP is set to MpGain rather than restored to its value before the target was taken.
            // DeathFlg is cleared last, after the visuals are back.
            _targetCharaData.currentMp = _targetCharaData.MpGain;
            GetBattleActionManager(target).ShadowObject.SetActive(true);
            _targetCharaData.DeathFlg = false;
        }
    }
}
