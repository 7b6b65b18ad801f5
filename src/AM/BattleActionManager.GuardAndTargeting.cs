/*
 * Decides, for one battler, whether an opposing guard intercepts a damaging magic, switches that
 * battler's own guard stance on and off, picks the target sequence number for enemy-driven and
 * player-driven actions, and then moves the battler toward that target or casts in place.
 * Targeting writes _prevSEQ and _ePREVCHARATYPE, and CheckGuardMagic and DoPlayerAction read them
 * afterwards. The live lists on BattleManager.Ins are refreshed by UPDLiveSEQ and sorted in place,
 * so any later reader sees the order that one call left behind. DoPlayerAction always ends in
 * ActionSEQ, either directly or as a tween completion callback, and flags such as _goDashFlg and
 * _partyAttackFlg carry state from one call to the next.
 */
using UnityEngine;
using CHAR;
using COMDATA;
using MAGIC;
using UniRx;
using DG.Tweening;
using DamageNumbersPro;
using SYS;
using UnityEngine.UI;

namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {

        /// <summary>
        /// ガード チェック
        /// </summary>
        /// <returns></returns>
        private bool CheckGuardMagic()
        {
            // Both results are cleared on every call, so a guard found for an earlier action
            // cannot carry over into this one; each early return below reports false.
            _guardMagicSuccessFlg = false;
            _guardMagicGameObject = null;
            // Only damage-kind magic can be guarded; heals, buffs and every other kind skip the
            // check.
            if (_currentMagic.MAIN_MAGICKIND != EMAGICKIND.DMG)
            {
                return _guardMagicSuccessFlg;
            }

            // Magic flagged to ignore guard and dodge bypasses interception entirely.
            if (_currentMagic.IGNORE_GUARD_DODGE)
            {
                return _guardMagicSuccessFlg;
            }

            // An enemy caster is checked against the player party (BCHARs); a player caster is
            // checked against the enemy list (BCHARENEMYs).
            if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
            {
                BattleManager.Ins.BCHARs.ForEach(bc =>
                {
                    // Validation receives the attacked sequence number _prevSEQ and the guard
                    // magic itself, and its result alone decides whether this battler can cover
                    // the target.
                    if (bc.GetComponent<BattleActionManager>().charaData.GuardMagic.Validation(_prevSEQ, bc.GetComponent<BattleActionManager>().charaData.GuardMagic))
                    {
                        if (bc.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
                        {
                            //まず剣士MG 後衛を守る（前衛にかばう：アビリティ 他アビリティはキャラのステータスに含む 法術防御力UP）
                            _magicMaster.MAGICs.Find(mg => mg.ID == bc.GetComponent<BattleActionManager>().charaData.GuardMagic.ID);
                            // The loop does not stop at the first match, so when several living
                            // battlers pass validation, the last one in list order ends up as
                            // _guardMagicGameObject.
                            _guardMagicSuccessFlg = true;
                            _guardMagicGameObject = bc;

                            // For a single-target guard, the guarded sequence is rewritten to the
                            // living party member with the lowest HP ratio; for example, HPper
                            // values 0.3, 0.8 and 0.5 sort with 0.3 first, and that member's SEQ
                            // becomes GuardSeq.
                            if (bc.GetComponent<BattleActionManager>().charaData.GuardMagic.eGUARDEFFECTRANGE == COMDATA.EGUARDEFFECTRANGE.SOLOGUARD)
                            {

                                // The live lists are refreshed before sorting, and the sort works
                                // in place, so LivePartySEQs stays in ascending HP order for later
                                // readers.
                                BattleManager.Ins.UPDLiveSEQ();
                                // 敵側一人が単体ガードをした場合 パーティーのHPが小さい方
                                if (BattleManager.Ins.LivePartySEQs.Count > 0)
                                {
                                    BattleManager.Ins.LivePartySEQs.Sort((a, b) => a.HPper.CompareTo(b.HPper));
                                    bc.GetComponent<BattleActionManager>().charaData.GuardMagic.GuardSeq = BattleManager.Ins.LivePartySEQs[0].SEQ;
                                }
                            }
                        }
                    }
                });

            }
            else
            {
                // Mirrors the branch above for a player caster: enemies act as guards, and
                // LiveEnemySEQs supplies the lowest-HP guarded target.
                BattleManager.Ins.BCHARENEMYs.ForEach(bc =>
                {
                    if (bc.GetComponent<BattleActionManager>().charaData.GuardMagic.Validation(_prevSEQ, bc.GetComponent<BattleActionManager>().charaData.GuardMagic))
                    {
                        if (bc.GetComponent<BattleActionManager>().charaData.DeathFlg == false)
                        {
                            //まず剣士MG 後衛を守る（前衛にかばう：アビリティ 他アビリティはキャラのステータスに含む 法術防御力UP）
                            _magicMaster.MAGICs.Find(mg => mg.ID == bc.GetComponent<BattleActionManager>().charaData.GuardMagic.ID);
                            _guardMagicSuccessFlg = true;
                            _guardMagicGameObject = bc;

                            if (bc.GetComponent<BattleActionManager>().charaData.GuardMagic.eGUARDEFFECTRANGE == COMDATA.EGUARDEFFECTRANGE.SOLOGUARD)
                            {

                                BattleManager.Ins.UPDLiveSEQ();
                                // 敵側一人が単体ガードをした場合 パーティーのHPが小さい方
                                if (BattleManager.Ins.LiveEnemySEQs.Count > 0)
                                {
                                    BattleManager.Ins.LiveEnemySEQs.Sort((a, b) => a.HPper.CompareTo(b.HPper));
                                    bc.GetComponent<BattleActionManager>().charaData.GuardMagic.GuardSeq = BattleManager.Ins.LiveEnemySEQs[0].SEQ;
                                }
                            }
                        }
                    }

                });
            }

            // True when at least one living opponent passed validation.
            return _guardMagicSuccessFlg;
        }

        /// <summary>
        /// ガードアクション
        /// </summary>
        public void DoGuardAction()
        {

            // The guard flag alone marks the stance, and the battler is snapped back to its stored
            // home position.
            charaData.GuardFlg = true;
            gameObject.transform.localPosition = charaData.Pos;

            Debug.Log("キャラID：" + charaData.PlayerData.eCHARAID + "実行アクション　: ガード");
        }

        /// <summary>
        /// ガード解除
        /// </summary>
        public void CancelGuardAction()
        {
            // Calling this while not guarding returns at once, so repeated calls leave the
            // position and animator untouched.
            if (!charaData.GuardFlg)
            {
                return;
            }

            charaData.GuardFlg = false;

            // The battler returns to its home position and pending animator triggers are cleared
            // before ready fires, so an earlier queued trigger cannot override the return to idle.
            gameObject.transform.localPosition = charaData.Pos;
            ResetTriggers(GetComponent<Animator>());
            Debug.Log("Call Ready");
            GetComponent<Animator>().SetTrigger("ready");
            Debug.Log("キャラID：" + charaData.PlayerData.eCHARAID + "ガード解除");
        }

        /// <summary>
        /// 敵側のターゲットを決める
        /// </summary>
        private void TargetCheckEnemy()
        {


            //挑発相手を探す
            switch (_currentMagic.eFORCETARGET)
            {
                // The switch maps the magic's forced target to the side being acted on: PLAYER
                // means the enemy strikes the party, and ENEMY means it targets its own side,
                // either allies or itself.
                case EFORCETARGET.FORCEENEMYTARGET:
                    _ePREVCHARATYPE = COMDATA.ECHARATYPE.PLAYER;
                    break;
                case EFORCETARGET.FORCEPARTYTARGET:
                    _ePREVCHARATYPE = COMDATA.ECHARATYPE.ENEMY;
                    break;
                case EFORCETARGET.FORCESELFTARGET:
                    _ePREVCHARATYPE = COMDATA.ECHARATYPE.ENEMY;
                    break;
                // Any unlisted force setting falls back to targeting the party.
                default:
                    Debug.Log("missing FORCE Setting");
                    _ePREVCHARATYPE = COMDATA.ECHARATYPE.PLAYER;
                    break;
            }


            if (_ePREVCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                //やられていない人を取得
                BattleManager.Ins.UPDLiveSEQ();
                if (BattleManager.Ins.LivePartySEQs.Count > 0)
                {
                    //ヘイトが一番高い人を優先
                    BattleManager.Ins.LivePartySEQs.Sort((a, b) => b.HATE.CompareTo(a.HATE));

                    // When the FTDRandom value is above 10, the highest-HATE member is taken;
                    // otherwise a random living member is picked, so the hate ordering only
                    // decides the target on the first branch.
                    if (FTDRandom.Range(0, 11) > 10)
                    {
                        _prevSEQ = BattleManager.Ins.LivePartySEQs[0].SEQ;
                        Debug.Log("ヘイト ノーマルターゲット: キャラ:" + BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<BattleActionManager>().charaData.PlayerData.eCHARAID + "ヘイト値:" + BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<BattleActionManager>().charaData.Hate);
                    }
                    else
                    {
                        _prevSEQ = BattleManager.Ins.LivePartySEQs[FTDRandom.Range(0, BattleManager.Ins.LivePartySEQs.Count)].SEQ;
                        Debug.Log("ヘイト ランダムターゲット: キャラ:" + BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<BattleActionManager>().charaData.PlayerData.eCHARAID + "ヘイト値:" + BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<BattleActionManager>().charaData.Hate);
                    }


                    //Debug
                    BattleManager.Ins.BCHARs.ForEach(bc =>
                    {
                        // Logging only; it prints every party member's hate and does not affect
                        // the chosen target.
                        Debug.Log("ヘイト情報: キャラ:" + bc.GetComponent<BattleActionManager>().charaData.PlayerData.eCHARAID + "ヘイト値:" + bc.GetComponent<BattleActionManager>().charaData.Hate);
                    });
                }
            }
            else
            {
                switch (_currentMagic.eFORCETARGET)
                {
                    case EFORCETARGET.FORCESELFTARGET:
                        //prevSEQはキャラ側の対象という事でSEQで管理
                        _prevSEQ = charaData.SEQ;
                        break;
                    default:

                        // Other own-side magic goes to the living enemy with the lowest HP ratio;
                        // if none is alive, _prevSEQ keeps its previous value.
                        BattleManager.Ins.UPDLiveSEQ();
                        if (BattleManager.Ins.LiveEnemySEQs.Count > 0)
                        {
                            //とりあえずHPの少ない物から狙う
                            BattleManager.Ins.LiveEnemySEQs.Sort((a, b) => a.HPper.CompareTo(b.HPper));
                            _prevSEQ = BattleManager.Ins.LiveEnemySEQs[0].SEQ;
                        }
                        break;
                }

                //ActionCoSEQを設定して敵はやろうかと思ったが、味方も状況に応じてターゲット変更をするようになったので別管理で挙動をさせる

            }
        }

        /// <summary>
        /// プレイヤー側のターゲットを決める
        /// </summary>
        private void TargetCheckPlayer()
        {
            //バフ、デバフは直前のコマンド

            _ePREVCHARATYPE = ActionCoSEQ.ASEQ[_actionControllCount - 1].currentTarget;

            // The side is read from the command entry just before _actionControllCount, so that
            // count must be at least 1 here. Only player-type battlers take their sequence from
            // that entry; for any other type, _prevSEQ keeps its earlier value.
            if (charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                _prevSEQ = ActionCoSEQ.ASEQ[_actionControllCount - 1].CTPartySEQ;

                if (_ePREVCHARATYPE != COMDATA.ECHARATYPE.PLAYER)
                {
                    // The enemy-side sequence replaces the party-side one read just above whenever
                    // the stored side is not PLAYER.
                    _prevSEQ = ActionCoSEQ.ASEQ[_actionControllCount - 1].CTEnemySEQ;


                    // An enemy index at or beyond the list count is replaced by 0; for example,
                    // SEQ 4 with three enemies becomes 0.
                    if (BattleManager.Ins.BCHARENEMYs.Count <= _prevSEQ)
                    {
                        Debug.Log("不正ターゲット:" + _prevSEQ);

                        _prevSEQ = 0;
                    }



                    // If the chosen enemy is dead, the first entry of the refreshed live list is
                    // used, and _targetChangeFlg is set so DoPlayerAction can dash to the new
                    // target.
                    if (BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<BattleActionManager>().charaData.DeathFlg)
                    {
                        BattleManager.Ins.UPDLiveSEQ();
                        if (BattleManager.Ins.LiveEnemySEQs.Count > 0)
                        {
                            _prevSEQ = BattleManager.Ins.LiveEnemySEQs[0].SEQ;
                            _targetChangeFlg = true;
                        }
                    }
                }
                else
                {
                    // A dead party target is only retargeted for resurrection, which takes the
                    // lowest-HPper entry of LivePartySEQs; heal returns early, and any other kind
                    // keeps the dead member's SEQ.
                    if (BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<BattleActionManager>().charaData.DeathFlg)
                    {
                        //回復系の場合は味方に使うためフラグチェック

                        // 回復
                        if (_currentMagic.MAIN_MAGICKIND == EMAGICKIND.HEAL ||
                            _currentMagic.MAIN_MAGICKIND == EMAGICKIND.RESURRECTION)
                        {
                            //次の味方を取得
                            //パターン
                            //1)やられていない人を取得
                            //2)HPの最も少ない人
                            //3)そのアクションに有効な人がいなくなるまで行う

                            if (_currentMagic.MAIN_MAGICKIND == EMAGICKIND.RESURRECTION)
                            {
                                //復活 対象がいないなら次の人を対象にすべき
                                BattleManager.Ins.LivePartySEQs.Sort((a, b) => a.HPper.CompareTo(b.HPper));
                                _prevSEQ = BattleManager.Ins.LivePartySEQs[0].SEQ;
                            }
                            else
                            {
                                //回復は誰も死んでいなければ対応不要
                                return;
                            }



                        }

                    }
                }
            }
        }


        /// <summary>
        /// プレイヤー側のアクション
        /// </summary>
        private void DoPlayerAction()
        {
            //対象がいるかチェック
            if (BattleManager.Ins.LiveEnemySEQs.Count == 0)
            {
                // With no living enemy, the action ends at once through the end trigger, before
                // any movement or targeting.
                ResetTriggers(GetComponent<Animator>());
                GetComponent<Animator>().SetTrigger("end");
                return;
            }

            // Party targets are approached at a fixed 60 units to the right of their home
            // position, while enemy targets get an offset built from their width and size
            // adjustments.
            if (_ePREVCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
            {
                _nextTargetPOS = BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<BattleActionManager>().charaData.Pos;
                _nextTargetWidth = BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<RectTransform>().sizeDelta.x;
                _nextTargetHight = BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<RectTransform>().sizeDelta.y;

                targetPOS = new Vector3(_nextTargetPOS.x + 60, _nextTargetPOS.y, _nextTargetPOS.z);
            }
            else
            {
                _nextTargetPOS = BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<BattleActionManager>().charaData.Pos;
                _nextTargetWidth = BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<RectTransform>().sizeDelta.x;
                _nextTargetHight = BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<RectTransform>().sizeDelta.y;

                // For example, an enemy 200 wide at x = -300 gives -300 + 50 + 40 = -210 before
                // the size adjustment; y only adds the Y adjustment.
                targetPOS = new Vector3(
                    _nextTargetPOS.x + _nextTargetWidth / 4 + 40 + GetTargetXAdjust(BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<BattleActionManager>().charaData.enemyData.eSIZE, false),
                    _nextTargetPOS.y + GetTargetYAdjust(BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<BattleActionManager>().charaData.enemyData.eSIZE, true));

                //敵の場合は回数分フェードアウトする
                SetEnemyHalfFade();
            }

            // The effect side and sequence are copied here, so ActionSEQ aims its effect at the
            // target chosen now.
            _eFXTARGETCHARATYPE = _ePREVCHARATYPE;
            _fxSeq = _prevSEQ;



            _fxPos = _currentMagic.EFXPOS;


            // Branch order matters, because each later case assumes the earlier ones failed.
            // Ranged (OUT) magic cast without an active dash fires in place.
            if (_currentMagic.OUT && !_goDashFlg)
            {
                //移動をしない魔法の場合
                ActionSEQ();//eFXTARGETCHARATYPEで飛んでいくターゲットを決めているのでActionSEQのままでOK
            }
            else if (_goDashFlg && _targetChangeFlg && _ePREVCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
            {
                // If the battler has already dashed and its enemy target changed, a short 0.2 s
                // move to the new position runs first, and ActionSEQ runs from the tween's
                // completion.
                _partyAttackFlg = false;

                //ターゲットがやられていた場合はターゲット変更
                _targetChangeFlg = false;
                ActionFlg = false;

                float dashTime = 0.2f;
                StartCoroutine(CoSteps(1, 0.2f));

                rect.DOLocalMove(targetPOS, dashTime, false).SetEase(Ease.InSine).OnComplete(ActionSEQ);
            }
            else
            if (_goDashFlg && _currentMagic.OUT)
            {
                //ターゲットがやられていた場合はターゲット変更
                _targetChangeFlg = false;
                // If the battler is already out on a dash but now casts ranged magic, the action
                // fires from its current spot.
                ActionSEQ();
            }
            else
            if (_ePREVCHARATYPE == COMDATA.ECHARATYPE.PLAYER && !_currentMagic.OUT && charaData.SEQ != _prevSEQ)
            {

                // Moving to another party member sets _partyAttackFlg, so a later call whose
                // target is the caster's own SEQ takes the step-back branch below.
                float dashTime = 0.15f;

                //ターゲットがやられていた場合はターゲット変更
                _targetChangeFlg = false;
                ActionFlg = false;


                _goDashFlg = false;
                _partyAttackFlg = true;

                ResetTriggers(GetComponent<Animator>());
                GetComponent<Animator>().SetTrigger("partymove");
                rect.DOLocalMove(targetPOS, dashTime, false).SetEase(Ease.InSine).OnComplete(ActionSEQ);
            }
            else if (_ePREVCHARATYPE == COMDATA.ECHARATYPE.PLAYER &&
                        !_currentMagic.OUT && charaData.SEQ == _prevSEQ && _partyAttackFlg)
            {

                // Targeting itself after a party move steps the battler back to 20 units left of
                // home and clears _partyAttackFlg.
                float dashTime = 0.15f;

                //ターゲットがやられていた場合はターゲット変更
                _targetChangeFlg = false;
                ActionFlg = false;


                _goDashFlg = false;
                _partyAttackFlg = false;

                rect.DOLocalMove(new Vector3(charaData.Pos.x - 20, charaData.Pos.y, charaData.Pos.z), dashTime, false).SetEase(Ease.InSine).OnComplete(ActionSEQ);
            }
            else
            if (!_goDashFlg && _ePREVCHARATYPE == COMDATA.ECHARATYPE.ENEMY && !_currentMagic.OUT)
            {
                //ターゲットがやられていた場合はターゲット変更

                _targetChangeFlg = false;
                ActionFlg = false;

                // First melee dash toward an enemy; _goDashFlg stays true, so later calls in the
                // same action take the retarget or ranged branches instead of dashing again.
                _goDashFlg = true;
                ResetTriggers(GetComponent<Animator>());
                GetComponent<Animator>().SetTrigger("go");
                GetComponent<Animator>().SetTrigger("dash");

                float dashTime = 0.45f;
                if (_partyAttackFlg)
                {
                    // Dash time scales with distance: the absolute target x plus the caster's
                    // world x, times 0.0008 after a party move or 0.0014 otherwise, then
                    // multiplied by the sheet value DashMoveTime; for example, target x -400 and
                    // position x 100 give 500 * 0.0014 = 0.7 s before that scaling.
                    dashTime = (Mathf.Abs(targetPOS.x) + gameObject.GetComponent<RectTransform>().position.x) * 0.0008f;
                }
                else
                {
                    dashTime = (Mathf.Abs(targetPOS.x) + gameObject.GetComponent<RectTransform>().position.x) * 0.0014f;
                }

                //dashTime　シートから調整可能
                dashTime = dashTime * _battleActionManagerVariable.DashMoveTime;

                // The step coroutine and dash effect start together with the tween, so they play
                // during the movement rather than after it.
                StartCoroutine(CoSteps(3, 0.15f));

                //dash FX
                gameObject.GetComponent<BattleActionManager>()
                    .Event_DashFX(false, COMDATA.EDASHTYPE.S, COMDATA.ECHARATYPE.PLAYER, 0f, 40f);

                _partyAttackFlg = false;


                if (_doAssistFlg)
                {
                    rect.DOLocalMove(targetPOS, dashTime, false).SetEase(Ease.InSine).OnComplete(ActionSEQ);
                }
                else
                {
                    rect.DOLocalMove(targetPOS, dashTime, false).SetEase(Ease.InSine).OnComplete(ActionSEQ);
                }

            }
            else
            {
                // Any remaining combination of flags runs the action immediately, with no
                // movement.
                _targetChangeFlg = false;

                ActionSEQ();
            }

            //敵の場合は回数分フェードアウトする
            if (_ePREVCHARATYPE == COMDATA.ECHARATYPE.ENEMY)
            {
                // For enemy targets the fade is applied here too, after any movement tween has
                // been started and before its completion runs ActionSEQ.
                SetEnemyHalfFade();
            }
        }
    }
}
