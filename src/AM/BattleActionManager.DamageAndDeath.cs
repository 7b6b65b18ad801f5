/*
 * Resolves one hit of the current magic and a character's death in battle. CalcDamage picks the
 * target, builds a CalcDamageData from this character's state, adds a critical bonus on the last
 * hit, rolls a dodge on the first hit, and hands the power to ApplyMagicKind. On the last hit it
 * also applies the sub-kinds and injury ticks; ApplyInjury can call DoDeath on the target. DoDeath
 * clears buffs and refreshes BattleManager's live lists, which decide loss, enemy link deaths or
 * target order. ShakeFLG on BattleManager is shared so that shakes do not overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Cysharp.Threading.Tasks;
using DamageNumbersPro;

namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {
        /// <summary>
        /// 属性倍率計算
        /// </summary>
        public float ElmentMath(List<COMDATA.WeakElement> tWEAKELEMENTs, COMDATA.EELEMENT element, float WRper)
        {
            // The last entry whose element matches decides the weakness, because the loop
            // overwrites eweak on each match. No match leaves NO, so the rate is unchanged.
            // Example: WRper 100 with a WEAK entry gives 120.
            float ret = 0.0f;
            COMDATA.EWEAK eweak = COMDATA.EWEAK.NO;
            tWEAKELEMENTs.ForEach(twe =>
            {
                if (twe.eELEMNT == element)
                {
                    eweak = twe.eWEAK;
                }
            });

            switch (eweak)
            {
                case COMDATA.EWEAK.NO:
                    ret = WRper * 1.0f;
                    break;

                // All three resist grades give the same 0.8 factor.
                case COMDATA.EWEAK.REGIST:
                    ret = WRper * 0.8f;
                    break;

                case COMDATA.EWEAK.MID_REGIST:
                    ret = WRper * 0.8f;
                    break;

                case COMDATA.EWEAK.HIGH_REGIST:
                    ret = WRper * 0.8f;
                    break;

                // An invalid element gives a rate of 0.
                case COMDATA.EWEAK.INVAILD:
                    ret = WRper * 0.0f;
                    break;

                // All three weak grades give the same 1.2 factor.
                case COMDATA.EWEAK.WEAK:
                    ret = WRper * 1.2f;
                    break;

                case COMDATA.EWEAK.MID_WEAK:
                    ret = WRper * 1.2f;
                    break;

                case COMDATA.EWEAK.HIGH_WEAK:
                    ret = WRper * 1.2f;
                    break;

                default:
                    ret = WRper * 1.0f;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// デス時フェード処理
        /// </summary>
        public void DeathFade(GameObject C)
        {
            // Fades the sprite to transparent over 0.1 seconds, then DeathVisibleoff disables it.
            // The object needs a SpriteRenderer.
            C.GetComponent<SpriteRenderer>().DOFade(0f, 0.1f).OnComplete(() => DeathVisibleoff(C));
        }

        /// <summary>
        /// デス時フェード処理
        /// </summary>
        public void DeathVisibleoff(GameObject C)
        {
            // Also needs a CanvasGroup on the object; turning off interactable and blocksRaycasts
            // stops the dead character from taking input.
            C.GetComponent<SpriteRenderer>().enabled = false;
            C.GetComponent<CanvasGroup>().interactable = false;
            C.GetComponent<CanvasGroup>().blocksRaycasts = false;
        }

        /// <summary>
        /// ダメージ点滅用フェード
        /// </summary>
        public IEnumerator Fade(GameObject C)
        {
            var waitmin = new WaitForSeconds(0.1f);

            // Four steps, 0.1 seconds apart, set a grey tint at alpha 1, 2/3, 1/3 and then 0, so
            // the sprite ends fully transparent.
            for (int i = 3; i >= 0; i--)
            {
                C.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, i / 3f);
                yield return waitmin;
            }
            yield break;
        }

        /// <summary>
        /// 嘘スロー
        /// </summary>
        public IEnumerator HitStop(GameObject C, float wait)
        {
            // Keeps the enemy's blnAction true for the given seconds, then sets it back to false.
            // The null check runs again after the wait because the object may be destroyed
            // meanwhile.
            var tempC = C;
            if (tempC != null)
                tempC.GetComponent<BattleEnemyManager>().blnAction = true;
            yield return new WaitForSeconds(wait);
            if (tempC != null)
                tempC.GetComponent<BattleEnemyManager>().blnAction = false;
        }

        /// <summary>
        /// ターン開始時フラグクリア
        /// </summary>
        public void SetOnDamageCancel()
        {
            _blnOnDamageCancelFlg = false;
        }

        /// <summary>
        /// BuffDebuffリストクリア
        /// </summary>
        public void ClearDBDeath()
        {
            // Setting every TURN to 0 makes the RemoveAll below empty the whole list.
            charaData.BuffDEBuffs.ForEach(bd =>
            {
                bd.TURN = 0;
            });
            charaData.TurnSkipFlg = false;
            charaData.BuffDEBuffs.RemoveAll(bd => bd.TURN == 0);
        }

        /// <summary>
        /// BuffDebuffリストクリア
        /// </summary>
        public void ClearDBD(CHAR.CharaData C, BU.EVALUTYPE_BUFFDEBUFF eVALUTYPE = BU.EVALUTYPE_BUFFDEBUFF.NONE)
        {
            // Entries whose vALUTYPE equals the given type keep their TURN and survive. With the
            // default NONE, only entries typed NONE survive. A kept entry whose TURN is already 0
            // is still removed.
            C.BuffDEBuffs.ForEach(bd =>
            {
                if (eVALUTYPE != bd.vALUTYPE)
                {
                    bd.TURN = 0;
                }
            });
            C.TurnSkipFlg = false;
            C.BuffDEBuffs.RemoveAll(bd => bd.TURN == 0);
        }

        /// <summary>
        /// HPリーサル句
        /// </summary>
        public void DoDeath(bool Self = false, bool linkdeath = false)
        {
            Debug.Log($"=> Call DoDeath Self {Self} linkDeath {linkdeath}");
            // Both branches mark the character dead. The player branch plays the death animation.
            // The enemy branch runs the vanish effects and may kill the other enemies.
            BackFlg = true;
            charaData.blockPrm.Init();
            if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                charaData.DeathFlg = true;
                ResetTriggers(GetComponent<Animator>());
                GetComponent<Animator>().SetTrigger("death");
                Debug.Log("DoDeath 味方死んじゃったよ！！@@@@@");
                _onDamage = false;
                ClearDBDeath();
                // The live lists must be refreshed before they are counted. When no party member
                // is alive the battle is lost.
                GetComponentInParent<BattleManager>().UPDLiveSEQ();
                if (GetComponentInParent<BattleManager>().LivePartySEQs.Count == 0)
                {
                    GetComponentInParent<BattleManager>().Lose();
                }
                else
                {
                    // Only a self-caused death with an action still set moves on to the next
                    // action. The linkdeath argument is only logged.
                    if (Self && _currentMagic.ACT != "")
                    {
                        Event_NextAction();
                    }
                }
            }
            else
            {
                Debug.Log("DoDeath 敵死んじゃったよ！！@@@@@");
                Destroy(_gimmikFX);
                SingletonMonoBehaviour<GameManager>.Ins.SetSpecialFadeVolume(0.4f, 0.9f);
                ShadowObject.SetActive(false);
                // DeathFlg is set before the link-death loop below, so recursive DoDeath calls
                // skip this enemy and every enemy already dead, and the recursion ends.
                charaData.DeathFlg = true;
                ActionFlg = false;
                GetComponent<BattleEnemyManager>().blnAction = true;
                GameObject gameObject = Instantiate(_enemyDeathEffect);
                gameObject.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);
                // Places the vanish particle left of centre by a quarter of the width and lower by
                // height / ShadowWinth, then raises it 100. Example: size 400x300 with ShadowWinth
                // 3 moves it 100 left and leaves y unchanged.
                gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x - (this.gameObject.GetComponent<RectTransform>().sizeDelta.x / 4), this.gameObject.transform.localPosition.y - (this.gameObject.GetComponent<RectTransform>().sizeDelta.y / charaData.enemyData.ShadowWinth) + 100);
                gameObject.GetComponent<ParticleSystem>().Play();
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_vanish);
                GetComponent<RectTransform>().DOPunchPosition(new Vector3(30, 1, charaData.Pos.z), 0.3f, 10, 1f);
                SingletonMonoBehaviour<BattleManager>.Ins.EnemyStatusDestroy(charaData.SEQ);
                DeathFade(this.gameObject);
                GetComponentInParent<BattleManager>().UPDLiveSEQ();
                if (GetComponentInParent<BattleManager>().LiveEnemySEQs.Count > 0)
                {
                    // With link death, every living enemy gets HP 0 and dies as well. Otherwise
                    // the remaining live enemies are sorted by POSX from high to low.
                    if (charaData.Enemy_Link_Death_Flg)
                    {
                        SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs.ForEach(ben =>
                        {
                            if (ben.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
                            {
                                ben.GetComponent<BattleActionManager>().charaData.currentHp = 0;
                                ben.gameObject.GetComponent<BattleActionManager>().DoDeath(false, true);
                            }

                        });
                    }
                    else
                    {
                        SingletonMonoBehaviour<BattleManager>.Ins.LiveEnemySEQs.Sort((a, b) =>
                        {
                            return b.POSX.CompareTo(a.POSX);
                        });
                    }
                }
            }
        }


        /// <summary>
        /// シェイククリアフラグ
        /// </summary>
        public IEnumerator CancelbShakeCamera(float wait)
        {
            yield return new WaitForSeconds(wait);
            SingletonMonoBehaviour<BattleManager>.Ins.ShakeFLG = false;
        }

        /// <summary>
        /// シェイク
        /// </summary>
        public void ShakeCamera(float dur, float str, int vib = 10)
        {
            // ShakeFLG lets only one shake run at a time; CancelbShakeCamera clears it once the
            // shake's duration has passed. The vibration request below still happens when the
            // shake is skipped.
            if (!SingletonMonoBehaviour<BattleManager>.Ins.ShakeFLG)
            {
                SingletonMonoBehaviour<BattleManager>.Ins.ShakeFLG = true;
                SingletonMonoBehaviour<BattleManager>.Ins.transform.DOShakePosition(dur, str, vib, 0, false);
                StartCoroutine(CancelbShakeCamera(dur));
            }
            SingletonMonoBehaviour<AudioManager>.Ins.TaskVibe(0.2f, str);
        }

        /// <summary>
        /// ダメージ計算
        /// </summary>
        public string CalcDamage(COMDATA.ECHARATYPE TARGETCHARATYPE, int SEQ, ref string WR, ref string DEBUFF_STR, ref MAGIC.EDAMGETYPE eDAMGETYPE)
        {
            Debug.Log($"=> Call CalcDamage() ECHARATYPE {TARGETCHARATYPE} SEQ {SEQ}");
            float power_value = 0f;
            string ret = "";
            // Clears the attacker's own BreakTurn each time a hit is calculated.
            charaData.BreakTurn = 0;
            List<MAGIC.CmdFieldMagicData> cmdFieldMagicDatas = default;
            GameObject targetCharaObj;
            CHAR.CharaData targetCharaData;
            // Target type PLAYER indexes BCHARs; any other type indexes BCHARENEMYs. SEQ must be a
            // valid index into that list.
            switch (TARGETCHARATYPE)
            {
                case COMDATA.ECHARATYPE.PLAYER:
                    targetCharaData = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[SEQ].GetComponent<BattleActionManager>().charaData;
                    targetCharaObj = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[SEQ];
                    break;
                default:
                    targetCharaData = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().charaData;
                    targetCharaObj = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ];
                    break;
            }

            CalcDamageData calcDamageData = new();

            if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                int exvalue = 0;
                if (_magicSlotData != null)
                {
                    exvalue = _magicSlotData.Value;
                }
                List<MAGIC.SpecialMagicEx> specialMagicIces = null;
                int COValue = 0;
                int ElapsedTurn = 0;
                int MpCost = 0;
                int BattleValue = 0;
                int SelectNum = 0;
                int TotalSelectNum = 0;
                MAGIC.ExMagic exMagic = new();

                // Reads the current action's entry at _actionControllCount - 1, so that counter
                // has to be at least 1 whenever ASEQ has entries. With ASEQ empty, every value
                // stays at its default.
                if (ActionCoSEQ.ASEQ.Count != 0)
                {
                    specialMagicIces = ActionCoSEQ.ASEQ[_actionControllCount - 1].specialMagicIces; //特殊演出
                    COValue = ActionCoSEQ.ASEQ[_actionControllCount - 1].ComboValue;
                    ElapsedTurn = ActionCoSEQ.ASEQ[_actionControllCount - 1].ElapsedTurn;
                    BattleValue = ActionCoSEQ.ASEQ[_actionControllCount - 1].BattleValue;
                    cmdFieldMagicDatas = ActionCoSEQ.ASEQ[_actionControllCount - 1].cmdFieldMagicDatas;
                    MpCost = ActionCoSEQ.ASEQ[_actionControllCount - 1].MpCost;
                    SelectNum = ActionCoSEQ.ASEQ[_actionControllCount - 1].SelectNum;
                    TotalSelectNum = ActionCoSEQ.ASEQ[_actionControllCount - 1].TotalSelectNum;
                    exMagic = ActionCoSEQ.ASEQ[_actionControllCount - 1].exMagic;
                }
                calcDamageData.charaData = charaData;
                calcDamageData.magicdata = _currentMagic;
                calcDamageData.exvalue = exvalue;
                calcDamageData.combovalue = COValue;
                calcDamageData.specialMagicIces = specialMagicIces; //特殊演出
                calcDamageData.Trun = ElapsedTurn;
                calcDamageData.MpCost = MpCost;
                calcDamageData.BattleDamageValue = BattleValue;
                calcDamageData.BattleDamageFlg = true; // バトル中の動作
                calcDamageData.CmdFieldMagicDatas = cmdFieldMagicDatas;
                calcDamageData.TotalSelectNum = TotalSelectNum;
                calcDamageData.SelectNum = SelectNum;
                calcDamageData.TargetCharaData = targetCharaData;
                calcDamageData.exMagic = exMagic;

                // The MG_Item00 item uses only its base power; every other magic goes through
                // CalcPowerBattle for the current hit number.
                if (_currentMagic.ID == MAGIC.EMAGICID.MG_Item00)
                {//回復水
                    power_value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBasePower(_currentMagic);
                }
                else
                {
                    power_value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPowerBattle(calcDamageData, _cosHit);
                }
                // MAXDAMAGE is computed without the hit number and, after any critical bonus is
                // added, is reported to the gimmick counter as the card's maximum damage.
                int MAXDAMAGE = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPowerBattle(calcDamageData);
                // A critical is rolled only on the last hit of a DMG magic, and never for
                // MG_MAGIC_SELF_HARM.
                if (_currentMagic.TOTALHIT == _cosHit && _currentMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
                {
                    if (_currentMagic.ID != MAGIC.EMAGICID.MG_MAGIC_SELF_HARM)
                    {
                        int criticalpower = CalcDamageCritical(calcDamageData);
                        power_value = power_value + criticalpower;
                        MAXDAMAGE = MAXDAMAGE + criticalpower;
                    }
                }
                SingletonMonoBehaviour<GIMMICK.BattleGimmickManager>.Ins.GimmickCount(GIMMICK.ESPATTACK_CANCELE_TYPE.MAX_CARD_DAMAGE, MAXDAMAGE, targetCharaData, COMDATA.EELEMENT.NONE);

            }
            else
            {
                // Enemy attackers build only the attacker, magic and target, with combo 0. They
                // skip the item and self-harm cases and the gimmick report.
                calcDamageData.combovalue = 0;
                calcDamageData.charaData = charaData;
                calcDamageData.magicdata = _currentMagic;
                calcDamageData.TargetCharaData = targetCharaData;
                power_value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPowerBattle(calcDamageData, _cosHit);

                if (_currentMagic.TOTALHIT == _cosHit && _currentMagic.MAIN_MAGICKIND == MAGIC.EMAGICKIND.DMG)
                {

                    int criticalpower = CalcDamageCritical(calcDamageData);
                    power_value = power_value + criticalpower;

                }
            }
            //魔法のパラメータがHP100%削りの場合、威力に表示HPを採用する。
            if (_currentMagic.PER_FLG)
            {
                // PER_FLG replaces the power, including any critical bonus, with a percentage of
                // the target's Hp. Example: Hp 2000 with base power 25 gives 500.
                int BasePower = 0;
                BasePower = _utilityManager.CalcBasePower(_currentMagic);
                power_value = (float)targetCharaData.Hp * BasePower / 100f;

            }



            //回避の計算
            if (_cosHit == 1)
            {
                // Dodge is rolled only on the first hit. The flag stays on the target, so later
                // hits of the same action return early as well.
                targetCharaData.dodgePrm.DodgeFlg = CheckDodgeAction(targetCharaData, _currentMagic.IGNORE_GUARD_DODGE);
                if (targetCharaData.dodgePrm.DodgeFlg)
                {
                    eDAMGETYPE = MAGIC.EDAMGETYPE.DODGE;
                    Battle_Effect_Dodge(targetCharaObj, targetCharaData);
                    ClearFastBuff(BU.EVALUTYPE_BUFFDEBUFF.DODGE, targetCharaData);
                    targetCharaData.actionData.DodgeFlg = true;
                }
            }
            if (targetCharaData.dodgePrm.DodgeFlg)
            {
                // A dodged hit returns an empty string, which ApplyInjury does not treat as "0".
                return ret;
            }

            ret = ApplyMagicKind(TARGETCHARATYPE, SEQ, ref WR, ref DEBUFF_STR, ref eDAMGETYPE, power_value, _currentMagic.MAIN_MAGICKIND);
            if (_criticalFlg)
            {
                Battle_Effect_Critical(targetCharaObj);
            }


            // Final-hit work: self FX, ActionCheck, the sub magic kinds and the injury ticks. It
            // also runs on every hit when TOTALHIT is 0.
            if (_cosHit == _currentMagic.TOTALHIT || _currentMagic.TOTALHIT == 0)
            {
                if (_currentMagic.SUB_KIND_SELF_FX.Fx != null)
                {
                    SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(_currentMagic.SUB_KIND_SELF_FX.Fx, this.gameObject.transform, _currentMagic.SUB_KIND_SELF_FX.Vector3);
                }
                ActionCheck(targetCharaData, calcDamageData.combovalue);

                ApplyMagicKindSub(TARGETCHARATYPE, SEQ, ref WR, ref DEBUFF_STR, ref eDAMGETYPE, power_value, _currentMagic.MAGICKINDs);

                ApplyInjury(targetCharaData, targetCharaObj, ret);
            }

            if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                Debug.Log("ヘイト値更新: キャラ:" + charaData.PlayerData.eCHARAID + "ヘイト値:" + charaData.Hate);
            }
            return ret;
        }

        /// <summary>
        /// 継続ダメージ加算
        /// </summary>
        private void ApplyInjury(CHAR.CharaData targetCharaData, GameObject targetCharaObj, string ret)
        {
            Debug.Log($"=> Call ApplyInjury() eCHARATYPE {targetCharaData.eCHARATYPE} ret {ret}");
            // Injury is skipped when the target is the attacker itself, when it dodged, or when
            // the result is "0".
            if (targetCharaData == charaData) return;
            if (targetCharaData.dodgePrm.DodgeFlg) return;
            if (ret == "0") return; //威力が0の魔法では適用できないように
            targetCharaData.BuffDEBuffs.ForEach(bd =>
            {
                // Looks up each buff's master entry by ID to see whether it is an injury buff.
                // Each injury buff on the target ticks once per call.
                if (SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(b => b.ID == bd.ID).vALUTYPE == BU.EVALUTYPE_BUFFDEBUFF.INJURY)
                {//継続ダメージ
                    // HP is floored at 0. Example: HP 50 with an injury value of 30 becomes 20; a
                    // second tick of 30 takes it to 0.
                    if (targetCharaData.currentHp > (int)bd.Value)
                    {
                        targetCharaData.currentHp -= (int)bd.Value;
                    }
                    else
                    {
                        targetCharaData.currentHp = 0;
                    }
                    StartCoroutine(WaitPopDamage(targetCharaObj, bd.Value.ToString(), MAGIC.EMAGICKIND.DMG_INJURY, 0.15f, true));
                    SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(_battleActionManagerVariable.InjuryFX, targetCharaObj.transform, _battleActionManagerVariable.DebuffBlockPosOffset);
                }
            });

            // A target whose injury ticks take HP to 0 and that is not yet dead dies here. An
            // enemy death sets _targetChangeFlg.
            if (!targetCharaData.DeathFlg && targetCharaData.currentHp == 0)
            {//継続ダメージで消滅
                if (targetCharaData.eCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
                    _targetChangeFlg = true;
                targetCharaObj.GetComponent<BattleActionManager>().DoDeath();
                SingletonMonoBehaviour<BattleManager>.Ins.UPDLiveSEQ();


                // When no enemy is left and the current wave is the last, this attacker's animator
                // is reset to "ready" after the slow-down starts, so its death motion does not
                // repeat.
                if (SingletonMonoBehaviour<BattleManager>.Ins.LiveEnemySEQs.Count == 0 && SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.WaveCount == SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.WaveAll)
                {//アリアナの繰り返し死亡モーション不具合対策
                    Debug.Log("Call Ready");
                    StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.WaitSlow(true, 0.1f));
                    ResetTriggers(GetComponent<Animator>());
                    gameObject.GetComponent<Animator>().SetTrigger("ready");
                }
            }
        }


        /// <summary>
        /// クリティカル演出。
        /// </summary>
        private int CalcDamageCritical(CalcDamageData calcDamageData)
        {
            int criticalpower = 0;
            int BasePower = 0;
            // The chance is the magic's rate plus the character's bonus; a total of 1 or more
            // always crits, and a total of exactly 0 never does.
            float currentrnd = _currentMagic.CRITICAL_PROB + charaData.GetCriticalProb();
            float rnd = FTDRandom.Range(0f, 1f);
            Debug.Log($"クリティカル CriticalBuffProb {currentrnd}rnd :{rnd} GetCriticalProb :{charaData.GetCriticalProb()}CRITICAL_PROB {_currentMagic.CRITICAL_PROB}");

            if (currentrnd != 0 && rnd <= currentrnd)
            {
                BasePower = SingletonMonoBehaviour<UtilityManager>.Ins.CalcPower(calcDamageData);
                // When CheckMaxBlock holds, the hit is marked critical but adds no extra power.
                if (SingletonMonoBehaviour<UtilityManager>.Ins.CheckMaxBlock(calcDamageData))
                {
                    _criticalFlg = true;
                    charaData.actionData.CriticalFlg = true;
                }
                else
                {
                    float criticalvalue = SingletonMonoBehaviour<UtilityManager>.Ins.CalcCriticalUp(_systemVariableMaster.SystemPrm.CriticalDamageMultiplier,charaData);
                    // The bonus is the multiplied base power rounded up, minus the base. Example:
                    // base 100 with multiplier 1.5 gives 150 - 100 = 50. A bonus of 0 is not
                    // marked critical.
                    criticalpower = (int)System.Math.Ceiling(BasePower * criticalvalue);
                    criticalpower -= BasePower;
                    Debug.Log($"クリティカルダメージ :{criticalpower} 元ダメージ:{BasePower}");
                    if (criticalpower != 0)
                    {
                        _criticalFlg = true;
                        charaData.actionData.CriticalFlg = true;
                    }
                }
            }
            return criticalpower;
        }
    }
}
