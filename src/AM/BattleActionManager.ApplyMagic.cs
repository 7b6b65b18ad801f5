/*
 * Applies one hit or effect of the current magic to one target and returns the text to display for
 * it. ApplyMagicKind finds the target by side and SEQ, then branches on the magic kind to deal
 * damage, restore HP or MP, revive, add block points, pop text only, or charge a gimmick. The
 * damage path runs in a fixed order: weakness feedback, guard-magic halving, block absorption, hit
 * counter, animation and camera shake, HP update, gimmick counts, and finally death and battle-end
 * checks. DamageAnimation and GetBUFFDEBUFFID are helpers for that method, while CheckDodgeAction
 * separately rolls a dodge from the target's DODGE buff. State is shared through instance fields
 * such as _currentMagic, _cosHit, _criticalFlg, _totalDmg and charaData, so these must be set for
 * the current action before each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using UnityEngine.UI;
using COMDATA;
using MAGIC;
using DG.Tweening;
using SYS;
using BU;
using CHAR;
using GIMMICK;
using TMPro;
using DG.Tweening.Core;
using UniRx;
using static UnityEngine.Animator;
using System.Runtime.CompilerServices;
using UnityEngine.Rendering.Universal;


namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {
        /// <summary>
        /// 魔法適用
        /// </summary>
        string ApplyMagicKind(COMDATA.ECHARATYPE TARGETCHARATYPE, int SEQ, ref string WR, ref string DEBUFF_STR, ref MAGIC.EDAMGETYPE eDAMGETYPE, float iret, MAGIC.EMAGICKIND eMAGICKIND = MAGIC.EMAGICKIND.DMG)
        {
            // iret arrives as the raw amount for this hit and is changed along the way (halved by
            // guard, cut by block, clipped by healing caps) before it is written to _str. WR and
            // eDAMGETYPE are ref results the caller reads back: WR gets the weakness label, and
            // eDAMGETYPE gets the magic's damage type or GURD.
            Debug.Log($"=> Call ApplyMagicKind() eMAGICKIND {eMAGICKIND} TARGETCHARATYPE {TARGETCHARATYPE}");

            int _gurdFlg = 0;
            string _str = "";
            bool _blnGurdFlg = false;
            // The caster's BreakTurn is reset to zero on every call, whatever the magic kind.
            charaData.BreakTurn = _gurdFlg;

            // A multiplier of 1 is neutral; the weakness checks below move it away from 1.
            float _crushEv = 1.0f;

            CharaData _targetCharaData = null;
            GameObject _targetGameObject = null;
            // PLAYER targets are taken from BCHARs and any other side from BCHARENEMYs, with SEQ
            // used as the index into that list.
            if (TARGETCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                _targetCharaData = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[SEQ].GetComponent<BattleActionManager>().charaData;
                _targetGameObject = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[SEQ];
            }
            else
            {
                _targetCharaData = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().charaData;
                _targetGameObject = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ];
            }
            // The crush and element of the current magic are matched against the target's weakness
            // lists below.
            var _crush = _currentMagic.CRUSH;
            var _element = _currentMagic.ELEMENT;

            List<WeakCrush> _WeakCrushs = new List<WeakCrush>();
            List<WeakElement> _WeakElements = new List<WeakElement>();
            _WeakCrushs = _targetCharaData.WEAKCRUSHs;
            _WeakElements = _targetCharaData.WEAKELEMENTs;

            //攻撃対象が死んでいなかったら
            float _guardMagicMagValue = -1f;
            // _guardMagicMagValue stays at -1 unless a guard magic covers this hit, so -1 works as
            // the "not guarded" marker.
            switch (eMAGICKIND)
            {
                case EMAGICKIND.DMG:
                    // A target that is already dead skips the whole damage branch, so _str stays
                    // empty and iret is left unchanged.
                    if (_targetCharaData.DeathFlg == false)
                    {
                        eDAMGETYPE = _currentMagic.EDAMGETYPE;
                        _crushEv = 1;
                        // The value passes through CrushMath and then ElmentMath. After both
                        // steps, 0 means invalid, above 1 means weak, below 1 means resist, and
                        // exactly 1 means no feedback. Here the value only picks the label, effect
                        // and sound; iret is not scaled by it in this method.
                        _crushEv = CrushMath(_WeakCrushs, _crush, _crushEv);
                        _crushEv = ElmentMath(_WeakElements, _element, _crushEv);
                        if (!_crushEv.Equals(1))
                        {
                            string seName = "";
                            GameObject wrEff = null;
                            // Only an exact 0 counts as invalid, so a small value such as 0.1
                            // falls into the resist branch.
                            if (_crushEv.Equals(0f))
                            {
                                WR = "INVAILD";
                                wrEff = Instantiate(_invalidEffect);
                                seName = "PlayInvaildSE";
                            }
                            else if (_crushEv > 1)
                            {
                                WR = "WEAK"; //参考情報（属性不利に対するメッセージ）
                                wrEff = Instantiate(_weakEffect);
                                seName = "PlayWeakSE";
                            }
                            else if (_crushEv < 1)
                            {
                                WR = "RESIST"; //参考情報（属性有利に対するメッセージ）
                                wrEff = Instantiate(_registEffect);
                                seName = "PlayRegistSE";
                            }

                            // The effect is parented with worldPositionStays false, so it sits in
                            // the target's local space. The sound coroutine is started by method
                            // name on this component.
                            if (wrEff != null)
                            {
                                wrEff.transform.SetParent(_targetGameObject.GetComponent<Transform>(), false);
                                StartCoroutine(seName);
                                wrEff.GetComponent<ParticleSystem>().Play();
                            }
                        }

                        // With SOLOGUARD, a ranged magic (RANGE true) is guarded only when it
                        // lands on the chosen GuardSeq, while a single-target magic is always
                        // guarded. MULUTGUARD guards every hit. The guard magic's ID must exist in
                        // _magicMaster, because MAG is read straight from the Find result.
                        if (_guardMagicSuccessFlg == true)
                        {
                            var _gurdMagic = _guardMagicGameObject.GetComponent<BattleActionManager>().charaData.GuardMagic;
                            if (_gurdMagic.eGUARDEFFECTRANGE == COMDATA.EGUARDEFFECTRANGE.SOLOGUARD)
                            {
                                //グリッドマジックならば
                                if (_currentMagic.RANGE == true)
                                {
                                    //ターゲットが選ばれたガード対象キャラなら
                                    if (_gurdMagic.GuardSeq == SEQ)
                                    {
                                        eDAMGETYPE = MAGIC.EDAMGETYPE.GURD;
                                        _guardMagicMagValue = _magicMaster.MAGICs.Find(mg => (mg.ID == _guardMagicGameObject.GetComponent<BattleActionManager>().charaData.GuardMagic.ID)).MAG;
                                    }
                                }
                                else
                                {
                                    eDAMGETYPE = MAGIC.EDAMGETYPE.GURD;
                                    _guardMagicMagValue = _magicMaster.MAGICs.Find(mg => (mg.ID == _guardMagicGameObject.GetComponent<BattleActionManager>().charaData.GuardMagic.ID)).MAG;
                                }
                            }
                            else if (_gurdMagic.eGUARDEFFECTRANGE == COMDATA.EGUARDEFFECTRANGE.MULUTGUARD)
                            {
                                eDAMGETYPE = MAGIC.EDAMGETYPE.GURD;
                                _guardMagicMagValue = _magicMaster.MAGICs.Find(mg => (mg.ID == _guardMagicGameObject.GetComponent<BattleActionManager>().charaData.GuardMagic.ID)).MAG;
                            }

                            // Any matching guard halves the hit, for example 300 becomes 150. The
                            // MAG value itself only marks that a guard matched.
                            if (_guardMagicMagValue != -1)
                            {
                                iret /= 2;
                            }
                        }

                        // Block absorbs damage unless the magic penetrates it. For example, with
                        // block 100 and iret 150, block becomes -50 and iret becomes 50, so the
                        // block breaks. With block 200 and iret 150, block becomes 50 and iret
                        // becomes -50, which is raised to 0, so the block holds.
                        if (_currentMagic.BLOCK_PENETRATION_FLG == false && _targetCharaData.blockPrm.BlockValue != 0)
                        {
                            var _tmpBlockValue = _targetCharaData.blockPrm.BlockValue;
                            // The old block value is saved first because iret has to be reduced by
                            // the pre-hit block, not by what is left afterwards.
                            _targetCharaData.blockPrm.BlockValue -= (int)iret;
                            _targetCharaData.blockPrm.BlockValueFlg = true;
                            iret -= _tmpBlockValue; //通常ダメージはブロック値以下になる
                            if (iret < 0) //マイナスなら計算結果をゼロに
                            {
                                iret = 0;
                            }
                            if (_targetCharaData.blockPrm.BlockValue <= 0)
                            {
                                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BATTLE_GUARD_BREAK);
                                GameObject breakBlockFx;
                                // Enemies and players use different break effect prefabs.
                                if (_targetCharaData.eCHARATYPE == ECHARATYPE.ENEMY)
                                {
                                    breakBlockFx = Instantiate(_blockBreakFxPrefabE);
                                }
                                else
                                {
                                    breakBlockFx = Instantiate(_blockBreakFxPrefab);
                                }
                                breakBlockFx.transform.SetParent(_targetGameObject.transform);
                                breakBlockFx.transform.localPosition = new Vector3(0, 0);
                                breakBlockFx.GetComponent<ParticleSystem>().Play();
                                // The block is set back to 0 so that a negative leftover does not
                                // carry over into later hits.
                                _targetCharaData.blockPrm.BlockValue = 0;
                            }
                            else
                            {
                                //魔法カットで☆ブロック！
                                StartCoroutine(_targetGameObject.GetComponent<BattleActionManager>().PopOther(TARGETCHARATYPE, SEQ, SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_BLCOK), MAGIC.EMAGICKIND.BLOCK, 0f, _battleActionManagerVariable.PopTextAjustY));
                                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.BATTLE_GUARD);
                                _targetGameObject.GetComponent<BattleActionManager>().Event_DashFX(false, EDASHTYPE.S, ECHARATYPE.PLAYER, 20f, 40f);
                                GameObject blockFx = Instantiate(_blockFxPrefab);
                                blockFx.transform.SetParent(_targetGameObject.transform);
                                blockFx.transform.localPosition = new Vector3(0, 0);
                                blockFx.GetComponent<ParticleSystem>().Play();
                            }
                        }

                        // The display value is truncated, so 149.7 shows as "149".
                        _str = ((int)iret).ToString();

                        // _totalDmg builds up across every hit of the action.
                        _totalDmg += (int)iret;

                        //発動者がプレイヤーならば 発動キャラクターのバトルベースの魔法チェーンカウントを消費する
                        if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER &&
                            BUIHitCounter != null)
                        {
                            // The hit counter reads ASEQ[_actionControllCount - 1], so
                            // _actionControllCount must be at least 1 when a player casts with a
                            // counter shown.
                            var flg = SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.magicChainCounter.HasOtherCounts(charaData.PlayerData.eCHARAID);
                            BUIHitCounter.GetComponent<BUIHitCounterManager>().UpdateHitcounter((int)iret, ActionCoSEQ.ASEQ[_actionControllCount - 1].ComboSuccessFlag, _criticalFlg, flg);
                        }

                        // This runs before HP is reduced. A single-target magic skips the
                        // animation when the target's HP is already 0, but a ranged magic always
                        // plays it.
                        if (_currentMagic.RANGE == false)
                        {
                            if (_targetCharaData.currentHp != 0)
                            {
                                DamageAnimation(_targetCharaData, _targetGameObject);
                            }
                        }
                        else
                        {
                            DamageAnimation(_targetCharaData, _targetGameObject);
                        }

                        //死に近しい攻撃が敵に来たら
                        if (TARGETCHARATYPE == COMDATA.ECHARATYPE.PLAYER && iret > 0)
                        {
                            // Shakes are checked against pre-hit HP, and only when a player is
                            // hit. A lethal hit gives one strong shake. Otherwise, a hit above 30%
                            // of max Hp gives two shakes: with Hp 1000, currentHp 800 and iret
                            // 350, the ratio is 0.35, so both shakes run.
                            if (_targetCharaData.currentHp <= iret)
                            {
                                ShakeCamera(0.6f, 70f, 60);
                            }
                            else if ((iret / _targetCharaData.Hp) > 0.3f)
                            {
                                ShakeCamera(0.5f, 80f, 50);
                                ShakeCamera(0.5f, 50f, 30);
                            }
                        }

                        //切断魔法かどうかを判定をしていない＋魔法指定のHit回数-1が実行中のHit数より大きい時はとどめは刺さないため、１の状態で止める
                        if (_currentMagic.TOTALHIT > _cosHit)
                        {
                            // While more hits remain (TOTALHIT > _cosHit), a lethal hit leaves HP
                            // at 1 and sets DEATHFLG on the target, so death waits for the final
                            // hit. For example, with TOTALHIT 3, _cosHit 1, HP 50 and iret 80, HP
                            // becomes 1.
                            if (_targetCharaData.currentHp > (int)iret)
                            {
                                _targetCharaData.currentHp -= (int)iret;
                            }
                            else
                            {
                                _targetGameObject.GetComponent<BattleActionManager>().DEATHFLG = true;
                                _targetCharaData.currentHp = 1;
                                Debug.Log("オーバーキル！");
                            }
                        }
                        else
                        {
                            // On the final hit, HP is floored at 0 instead of going negative.
                            if (_targetCharaData.currentHp > (int)iret)
                            {
                                _targetCharaData.currentHp -= (int)iret;
                            }
                            else
                            {
                                _targetCharaData.currentHp = 0;
                            }
                        }
                        //ギミックカウント
                        SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.HIT_NUM, 1, _targetCharaData);
                        // Gimmick counters get one hit and the damage after block, truncated to an
                        // int.
                        SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickCount(ESPATTACK_CANCELE_TYPE.DAMAGE, (int)iret, _targetCharaData);



                        //本来、とどめ時は強制的に0としたい
                        //※ブロック発生時はdeathFLgで管理
                        if (_targetGameObject.GetComponent<BattleActionManager>().DEATHFLG)
                        {
                            // If an earlier hit set DEATHFLG, the final hit forces HP to 0 even
                            // when its own damage is 0, for example after a block absorbed all of
                            // it.
                            if (_currentMagic.TOTALHIT == _cosHit)
                            {
                                _targetCharaData.currentHp = 0;
                            }
                        }

                        // The log reads PlayerData or enemyData depending on the target's side.
                        if (_targetCharaData.eCHARATYPE == ECHARATYPE.PLAYER)
                        {
                            Debug.Log("攻撃されたキャラ :" + _targetCharaData.PlayerData.eCHARAID.ToString() + " ダメージ量" + (_str).ToString() + "ヒット数" + _cosHit.ToString());
                        }
                        else
                        {
                            Debug.Log("攻撃されたキャラ :" + _targetCharaData.enemyData.eENEMYID.ToString() + " ダメージ量" + (_str).ToString() + "ヒット数" + _cosHit.ToString());
                        }
                    }
                    break;

                case EMAGICKIND.HEAL:
                    if (_targetCharaData.DeathFlg == false)
                    {
                        // Healing is capped at max Hp. When the cap applies, iret is rewritten to
                        // the amount actually restored: with Hp 100, current 90 and iret 25, HP
                        // becomes 100 and "10" is returned.
                        if (_targetCharaData.Hp > _targetCharaData.currentHp + (int)iret)
                        {
                            _targetCharaData.currentHp += (int)iret;
                        }
                        else
                        {
                            iret = _targetCharaData.Hp - _targetCharaData.currentHp;
                            _targetCharaData.currentHp = _targetCharaData.Hp;
                        }
                        _str = ((int)iret).ToString();
                    }
                    break;

                case EMAGICKIND.HEAL_MP:
                    if (_targetCharaData.DeathFlg == false)
                    {
                        // MP uses a fixed cap of 20 and is clipped the same way: current 15 with
                        // iret 8 gives MP 20 and iret 5.
                        if (20 > _targetCharaData.currentMp + (int)iret)
                        {
                            _targetCharaData.currentMp += (int)iret;
                        }
                        else
                        {
                            iret = 20 - _targetCharaData.currentMp;
                            _targetCharaData.currentMp = 20;
                        }
                        _str = ((int)iret).ToString();
                    }
                    break;
                case MAGIC.EMAGICKIND.RESURRECTION:
                    // The revive amount is clamped to 0..9999. DeathFlg is cleared and the ready
                    // trigger fires without checking the previous state. Unlike HEAL, iret is not
                    // rewritten when HP hits the cap, and _str stays empty.
                    if (iret < 0)
                    {
                        iret = 0;
                    }
                    if (iret > 9999)
                    {
                        iret = 9999;
                    }
                    _targetCharaData.DeathFlg = false;
                    _targetGameObject.GetComponent<Animator>().SetTrigger("ready");

                    if (_targetCharaData.Hp > _targetCharaData.currentHp + (int)iret)
                    {
                        _targetCharaData.currentHp += (int)iret;
                    }
                    else
                    {
                        _targetCharaData.currentHp = _targetCharaData.Hp;
                    }

                    //蘇生直後の警戒や防御状態を解除する
                    CancelGuardAction();

                    // Terrain effects are applied again through the revived target's own manager.
                    var _battleActionManager = GetBattleActionManager(_targetGameObject);
                    SingletonMonoBehaviour<BattleManager>.Ins.ApplyTerrainEffect(_battleActionManager);
                    break;
                case MAGIC.EMAGICKIND.BLOCK:
                    // Points are added to any existing block. Two texts pop: "+amount" and then
                    // the block label, raised by PopTextAjustYNext so they stack. The amount uses
                    // float formatting, so 30f shows as "+30".
                    if (_targetCharaData.DeathFlg == false)
                    {
                        _targetCharaData.blockPrm.BlockValue += (int)iret;
                        _targetCharaData.blockPrm.BlockFlg = true;
                        _str = "+" + iret.ToString();

                        //「ブロック:」テキスト
                        StartCoroutine(
                            PopOther(
                                _targetCharaData.eCHARATYPE,
                                _targetCharaData.SEQ,
                                _str,
                                _currentMagic.MAIN_MAGICKIND,
                                0f,
                                _battleActionManagerVariable.PopTextAjustY
                            )
                        );

                        //「E_ブロック:」テキスト
                        _str = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_E_BLCOK);
                        // _str now holds the localized label, and that label is the value this
                        // call returns for BLOCK.
                        StartCoroutine(
                            PopOther(
                                _targetCharaData.eCHARATYPE,
                                _targetCharaData.SEQ,
                                _str,
                                _currentMagic.MAIN_MAGICKIND,
                                0f,
                                _battleActionManagerVariable.PopTextAjustY + _battleActionManagerVariable.PopTextAjustYNext
                            )
                        );
                    }
                    break;
                case EMAGICKIND.TEXT_ONLY:
                    // The camera shakes only when an enemy caster targets a player and the magic's
                    // shake flag is set. The pop text is looked up by the magic ID and drawn on
                    // the target with the magic's offset.
                    if (charaData.eCHARATYPE == ECHARATYPE.ENEMY && TARGETCHARATYPE == ECHARATYPE.PLAYER && _currentMagic.ESHAKEFLG == true)
                    {
                        ShakeCamera(_currentMagic.ESHAKEDURATION, _currentMagic.ESHAKESTRENTGH, _currentMagic.ESHAKEVIBRATION);
                    }
                    if (_currentMagic.TEXT_ONLY_POP_TEXT_FLG == true)
                    {
                        string _popStr = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, _currentMagic.ID.ToString());
                        StartCoroutine(
                           _targetGameObject.GetComponent<BattleActionManager>().PopOther(
                               TARGETCHARATYPE,
                               SEQ,
                               _popStr,
                               MAGIC.EMAGICKIND.NONE,
                               0,
                               0,
                               PopOffset: _currentMagic.TEXT_ONLY_POP_OFFSET
                               )
                           );
                    }
                    break;
                case MAGIC.EMAGICKIND.GIMMICK:
                    //ギミック集中魔法の場合はギミックゲージを上昇
                    if (SingletonMonoBehaviour<GameManager>.Ins.gimmickMaster.GIMICKS.Find(gi => gi.ID == _currentMagic.eGIMICKID) != null)
                    {
                        var _buffDebuffId = GetBUFFDEBUFFID(_currentMagic);
                        var _bd = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find(bd => bd.ID == _buffDebuffId);
                        if (_buffDebuffId != EBUFFDEBUFFID.BD_NONE)
                        {
                            Destroy(_gimmikFX);
                            charaData.GimmikFireFLG = false;
                            _gimmikFX = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickChargeFx);
                            _gimmikFX.transform.SetParent(gameObject.transform);
                            _gimmikFX.transform.localPosition = new Vector3(0, charaData.enemyData.FXadjustY / 2);
                            _gimmikFX.GetComponent<ParticleSystem>().Play();
                            var _str_tmp = "";
                            // Sprite 1 marks an SP attack charge and sprite 0 marks any other
                            // buff/debuff; the localized name is appended after it.
                            if (_bd.vALUTYPE == EVALUTYPE_BUFFDEBUFF.SP_ATTACK_CHARGE)
                            {
                                _str_tmp = "<sprite=1>";
                            }
                            else
                            {
                                _str_tmp = "<sprite=0>";
                            }
                            _str_tmp = _str_tmp + SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, _buffDebuffId.ToString());
                            SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickTextPop(_str_tmp, SingletonMonoBehaviour<UtilityManager>.Ins.MakeBuffDebuffDesc(_buffDebuffId, 0, false, charaData, false));

                            SingletonMonoBehaviour<BattleManager>.Ins.TutorialFirstBossFlg = true;
                        }
                        else
                        {
                            Debug.Log("ギミック魔法のサブカインドにバフデバフ未設定");
                        }
                    }
                    break;
            }


            // The caster's Hate grows by the truncated iret whenever it is positive. This covers
            // damage, clipped heals, block and revive amounts, and the raw iret when a DMG target
            // was already dead. An iret of 0.9 adds nothing.
            if (0 < (int)iret)
            {
                this.charaData.Hate += (int)iret;
            }


            if (_blnGurdFlg == true)
            {
                eDAMGETYPE = MAGIC.EDAMGETYPE.GURD;


                if (_targetCharaData.eCHARATYPE == ECHARATYPE.PLAYER && _targetCharaData.currentHp > 0)
                {
                    StartCoroutine(_targetGameObject.GetComponent<BattleActionManager>().Gurd(true));
                }
                else if (charaData.eCHARATYPE == ECHARATYPE.PLAYER && charaData.currentHp == 0)
                {
                    StartCoroutine(_targetGameObject.GetComponent<BattleActionManager>().Gurd(false));
                }
            }

            // This fires only for a target whose flag still says alive but whose HP is 0. The hold
            // at HP 1 keeps it from firing mid-combo. _isMine compares CharaData references, so it
            // is true only when the target is the caster itself.
            if (_targetCharaData.DeathFlg == false && _targetCharaData.currentHp == 0)
            {
                if (_targetCharaData.eCHARATYPE == ECHARATYPE.PLAYER)
                {
                    Debug.Log(_targetCharaData.PlayerData.eCHARAID.ToString() + "はちからつきた！");
                }
                else
                {
                    Debug.Log(_targetCharaData.enemyData.Name + "をたおした！");
                    _targetChangeFlg = true;
                }
                bool _isMine = false;
                if (_targetCharaData == this.charaData)
                {
                    _isMine = true;
                }

                _targetGameObject.GetComponent<BattleActionManager>().DoDeath(_isMine);

                // The live lists are refreshed before the check. With no live enemies on the last
                // wave, slow motion starts and the caster goes back to ready.
                SingletonMonoBehaviour<BattleManager>.Ins.UPDLiveSEQ();

                if (SingletonMonoBehaviour<BattleManager>.Ins.LiveEnemySEQs.Count == 0 && SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.WaveCount == SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.WaveAll)
                {
                    Debug.Log("Call Ready");
                    StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.WaitSlow(true, 0.1f, 0.2f, 0.1f));
                    ResetTriggers(this.GetComponent<Animator>());
                    gameObject.GetComponent<Animator>().SetTrigger("ready");
                }
            }
            // Returns the damage or heal number for DMG, HEAL and HEAL_MP, and the block label for
            // BLOCK. The other kinds, and a DMG hit on a dead target, return an empty string.
            return _str;
        }

        /// <summary>
        /// 渡された魔法クラスから魔法クラスが持つ魔法種別マスタデータ（Magic Sub Kind Data）から
        /// 指定された EBUFFDEBUFFID を持つ EBUFFDEBUFFID を返す。
        /// </summary>
        BU.EBUFFDEBUFFID GetBUFFDEBUFFID(Magic _magic)
        {
            // Returns the first ID of the first BUFF sub-kind. Each missing or empty level,
            // including null lists, falls back to BD_NONE.
            BU.EBUFFDEBUFFID _BUFFDEBUFFID = BU.EBUFFDEBUFFID.BD_NONE;
            if (_magic.MAGICKINDs != null && _magic.MAGICKINDs.Count > 0)
            {
                var _magicSubKind = _magic.MAGICKINDs.Find(m => m.eMAGIC_SUB_KIND == MAGIC.EMAGIC_SUB_KIND.BUFF);
                if (_magicSubKind != null)
                {
                    if (_magicSubKind.BUFFDEBUFFIDs != null && _magicSubKind.BUFFDEBUFFIDs.Count > 0)
                    {
                        _BUFFDEBUFFID = _magicSubKind.BUFFDEBUFFIDs[0].EBUFFDEBUFFID;
                    }
                }
            }
            return _BUFFDEBUFFID;
        }

        /// <summary>
        /// 指定ターゲットのダメージモーション処理
        /// </summary>
        void DamageAnimation(CharaData targetCharaData, GameObject targetGameObject)
        {
            // Hit stop, jump and spin apply to enemies only. The hit stop lasts the jump duration
            // plus 0.1 seconds. During the jump, _blnOnDamageCancelFlg stays true until OnComplete
            // calls SetOnDamageCancel. FastBeyond360 lets the rotation go past a full turn.
            if(targetCharaData.eCHARATYPE == ECHARATYPE.ENEMY)
            {
                StartCoroutine(HitStop(targetGameObject, _currentMagic.EJUMPDURATION + 0.1f));
                if(_currentMagic.EJUMPFLG)
                {
                    GetBattleActionManager(targetGameObject)._blnOnDamageCancelFlg = true;
                    targetGameObject.GetComponent<RectTransform>().DOLocalJump(targetCharaData.Pos, _currentMagic.EJUMPY, 1, _currentMagic.EJUMPDURATION).SetEase(Ease.Linear).OnComplete(targetGameObject.GetComponent<BattleActionManager>().SetOnDamageCancel);
                }
                if(_currentMagic.EROTEFLG)
                {
                    targetGameObject.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, _currentMagic.EROTEZ), _currentMagic.EROTEDURATION, RotateMode.FastBeyond360);
                }
            }
            // Critical hits add 20 to the shake strength, so 30 becomes 50. The shake runs for any
            // target side when ESHAKEFLG is set.
            var _tmpShakeStrength = _currentMagic.ESHAKESTRENTGH;
            if (_criticalFlg)
            {
                _tmpShakeStrength = _tmpShakeStrength + 20;
            }
            if (_currentMagic.ESHAKEFLG == true)
            {
                ShakeCamera(_currentMagic.ESHAKEDURATION, _tmpShakeStrength, _currentMagic.ESHAKEVIBRATION);
            }
        }


        /// <summary>
        /// 回避バフ抽選処理
        /// </summary>
        bool CheckDodgeAction(CharaData targetCharaData, bool IGNORE_GUARD_DODGE = false)
        {
            // No roll happens when the magic ignores dodge, when caster and target are on the same
            // side, or when the target has no DODGE buff; each of these returns false.
            var _flg = false;

            //回避を判定しない魔法の場合
            if (IGNORE_GUARD_DODGE == true)
            {
                Debug.Log("回避：対象の魔法ではない:");
                return _flg;
            }
            //攻撃対象が同陣営か
            if (charaData.eCHARATYPE == targetCharaData.eCHARATYPE)
            {
                Debug.Log("回避：敵→敵 or 味方→味方のアクションなので回避の対象ではない:");
                return _flg;
            }
            //回避の抽選を行うための回避バフがあるか確認する。
            var _bd = targetCharaData.BuffDEBuffs.Find(dg => dg.vALUTYPE == EVALUTYPE_BUFFDEBUFF.DODGE);
            if (_bd == null)
            {
                Debug.Log("回避：回避バフなし:");
                return _flg;
            }

            //回避抽選の実施
            var _randomValue = FTDRandom.Range(0f, 1f);
            Debug.Log("回避：抽選 ランダム値:" + _randomValue.ToString() + " マスタ側設定の確率:" + _bd.Value);
            if (_randomValue <= _bd.Value)
            {
                _flg = true;
            }

            Debug.Log("回避結果:" + _flg);

            return _flg;
        }
    }
}
