/*
 * Runs one battler's action turn: an optional assist entry, the start of a player-side (Go) or
 * enemy-side (GoE) action sequence, the wrap-up in Return, the swap of the current magic for a
 * hit-count "extra" variant, action sounds, and floating battle and ability texts. Go resolves the
 * first target from ActionCoSEQ.ASEQ and hands control to Event_NextAction, often from a DOTween
 * move's completion callback. Return clears that sequence and sends the character back. Battle
 * texts and ability notices each go through a FIFO queue with a "showing" flag, and each shown
 * item triggers the next one. Small helpers compute capped restore amounts and crush multipliers.
 */
using ABILITY;
using ABILITYICON;
using COMDATA;
using DG.Tweening;
using DamageNumbersPro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using TMPro;

namespace AM
{
    /// <summary>
    /// 戦闘時のアクション制御クラス
    /// </summary>
    public partial class BattleActionManager : MonoBehaviour
    {
        /// <summary>
        /// Coroutine for an assist entry. It marks the action as an assist and swaps in the assist
        /// sequence. It then plays the assist effect and the "start_3" trigger under the focus
        /// effect, and about 0.5 s later switches to "ready". The camera is re-aimed at this
        /// character and every enemy whose DeathFlg is not true, then Go is called directly, so the
        /// assist runs through the normal action path.
        /// </summary>
        public IEnumerator GoAssist()
        {
            _doAssistFlg = true;
            // Must happen before Go, because Go reads its first magic and target from
            // ActionCoSEQ.ASEQ.
            ActionCoSEQ = AssistActionCoSEQ;
            GameObject effect = Instantiate(_assistEffect);
            // Parented with worldPositionStays false, so the localPosition set next is in
            // BattleManager's space.
            effect.transform.SetParent(BattleManager.Ins.transform, false);
            effect.transform.localPosition = charaData.Pos;
            ResetTriggers(GetComponent<Animator>());
            gameObject.GetComponent<Animator>().SetTrigger("start_3");
            _gameManager.PlayFocusFX(true);
            _gameManager.SetProcessing(_assistVolume);
            _cameraManager.AddZoomCameraTargetOne(this.gameObject);
            // 0.4 s after the trigger the particles start, and 0.1 s later the focus effect is
            // turned off.
            yield return new WaitForSeconds(0.4f);
            effect.GetComponent<ParticleSystem>().Play();
            yield return new WaitForSeconds(0.1f);
            _gameManager.PlayFocusFX(false);
            Debug.Log("Call Ready");
            ResetTriggers(GetComponent<Animator>());
            gameObject.GetComponent<Animator>().SetTrigger("ready");
            // Started as its own coroutine and not awaited, so the camera reset and Go run while
            // it is still going.
            StartCoroutine(BattleManager.Ins.WaitSlow(0.01f, 0.1f));
            //カメラ追従を戻す
            _cameraManager.ReSetCamera();
            // This character goes first in the camera target list, then each enemy whose DeathFlg
            // is not true.
            List<GameObject> cameraTargetObjs = new List<GameObject>();
            cameraTargetObjs.Add(this.gameObject);
            foreach (GameObject e in BattleManager.Ins.BCHARENEMYs)
            {
                if (e.GetComponent<BattleActionManager>().charaData.DeathFlg != true)
                {
                    cameraTargetObjs.Add(e);
                }
            }
            _cameraManager.AddZoomCameraTarget(cameraTargetObjs);
            Go();
        }



        /// <summary>
        /// 戦闘時の演出開始
        /// </summary>
        public void Go()
        {
            BackFlg = false;

            _cosHit = 0;
            _hitCounter = 0;
            _totalDmg = 0;

            // Called before the LivePartySEQs and LiveEnemySEQs lists are read below for target
            // fallback.
            BattleManager.Ins.UPDLiveSEQ();
            fxI = 0;

            //アクション回数初期化
            _actionControllCount = 0;
            _goDashFlg = false;
            _partyAttackFlg = false;
            _targetChangeFlg = false;

            UnityEngine.Debug.Log("Call Ready");
            ResetTriggers(GetComponent<Animator>());
            GetComponent<Animator>().ResetTrigger("ready");
            if (ActionCoSEQ.ASEQ.Count == 0)
            {
                _blnCancelFlgEnd = true;
                Event_NextAction();
                return;
            }

            // _actionControllCount was just set to 0, so this reads the first step of the
            // sequence.
            _currentMagic = ActionCoSEQ.ASEQ[_actionControllCount].magic;
            // Stays 1 unless ChangeEX later finds a matching extra entry and sets its multiplier.
            _exORMag = 1;
            _ePREVCHARATYPE = ActionCoSEQ.ASEQ[_actionControllCount].currentTarget;
            if (_ePREVCHARATYPE == ECHARATYPE.PLAYER)
            {
                _prevSEQ = ActionCoSEQ.ASEQ[_actionControllCount].CTPartySEQ;
                // If the chosen ally is dead, the target becomes the living ally with the lowest
                // HPper (ascending sort, index 0). If no ally is alive, the dead index is kept.
                // The sort reorders the shared list in place.
                if (BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<BattleActionManager>().charaData.DeathFlg == true)
                {
                    if (BattleManager.Ins.LivePartySEQs.Count > 0)
                    {
                        BattleManager.Ins.LivePartySEQs.Sort(
                         (TARGETLIST a, TARGETLIST b) => a.HPper.CompareTo(b.HPper));
                        _prevSEQ = BattleManager.Ins.LivePartySEQs[0].SEQ;
                    }
                }
            }
            else
            {
                _prevSEQ = ActionCoSEQ.ASEQ[_actionControllCount].CTEnemySEQ;
                // An enemy index past the end of BCHARENEMYs falls back to 0; for example, with 3
                // enemies an index of 5 becomes 0.
                if (BattleManager.Ins.BCHARENEMYs.Count <= _prevSEQ)
                {
                    Debug.Log("不正ターゲット:" + _prevSEQ);
                    _prevSEQ = 0;
                }
                // A dead enemy target is replaced by the living enemy with the largest POSX
                // (descending sort). For example, POSX values 120 and 300 pick the one at 300.
                if (BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<BattleActionManager>().charaData.DeathFlg == true)
                {
                    if (BattleManager.Ins.LiveEnemySEQs.Count > 0)
                    {
                        BattleManager.Ins.LiveEnemySEQs.Sort(
                         (TARGETLIST a, TARGETLIST b) => b.POSX.CompareTo(a.POSX));
                        _prevSEQ = BattleManager.Ins.LiveEnemySEQs[0].SEQ;
                    }
                }
            }

            ActionFlg = false;

            if (_ePREVCHARATYPE == ECHARATYPE.PLAYER)
            {
                // PARTYMOVE plays only when the magic is not OUT and the target is a different
                // ally than this character.
                if (_currentMagic.OUT != true && charaData.SEQ != _prevSEQ)
                {
                    ResetTriggers(GetComponent<Animator>());
                    gameObject.GetComponent<Animator>().SetTrigger("PARTYMOVE");
                }
            }
            //すべての敵のオブジェクトに y　座標とアクションフラグを格納します
            BattleManager.Ins.BCHARENEMYs.ForEach(delegate (GameObject C)
            {
                // Every enemy caches its current y in cY and gets ActionFlg true. Return clears
                // those flags again after a player-side action.
                C.GetComponent<BattleActionManager>().cY = C.GetComponent<RectTransform>().localPosition.y;
                C.GetComponent<BattleActionManager>().ActionFlg = true;
            });
            if (_ePREVCHARATYPE == ECHARATYPE.PLAYER)
            {
                //にPOSので、Vector3のBCHARs内取得 [_prevSEQ] 
                _nextTargetPOS = BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<BattleActionManager>().charaData.Pos;
                // Width and height of the target are read from its RectTransform sizeDelta.
                _nextTargetWidth = BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<RectTransform>().sizeDelta.x;
                _nextTargetHight = BattleManager.Ins.BCHARs[_prevSEQ].GetComponent<RectTransform>().sizeDelta.y;
                // An ally target's stand point is 60 units to its right and 5 units lower on z.
                targetPOS = new Vector3(_nextTargetPOS.x + 60f, _nextTargetPOS.y, _nextTargetPOS.z - 5f);
            }
            else
            {
                _nextTargetPOS = BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<BattleActionManager>().charaData.Pos;
                _nextTargetWidth = BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<RectTransform>().sizeDelta.x;
                _nextTargetHight = BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<RectTransform>().sizeDelta.y;
                // An enemy target's stand point is x + width/4 + 40 plus a size-based x adjust,
                // for example x + 90 for a 200-wide enemy with zero adjust. The y gets a
                // size-based adjust, and z is lowered by 1.
                targetPOS = new Vector3(_nextTargetPOS.x +
                    (_nextTargetWidth / 4) +
                    40 + GetTargetXAdjust(BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<BattleActionManager>().charaData.enemyData.eSIZE),
                    _nextTargetPOS.y +
                    GetTargetYAdjust(BattleManager.Ins.BCHARENEMYs[_prevSEQ].GetComponent<BattleActionManager>().charaData.enemyData.eSIZE),
                    _nextTargetPOS.z - 1f);
            }
            _actionStartPos = targetPOS;

            ResetTriggers(GetComponent<Animator>());

            float WAIT;

            if (_ePREVCHARATYPE == ECHARATYPE.ENEMY)
            {
                if (_currentMagic.OUT != true)
                {
                    ActionFlg = false;
                    _goDashFlg = true;
                    StartCoroutine(GoDash());
                    WAIT = 0.45f;
                    // The dash time actually used grows with distance: (|target x| + own world x)
                    // * 0.0012, scaled by DashMoveTime. For example, 300 and 200 give 0.6 s with
                    // DashMoveTime 1.
                    WAIT = (Mathf.Abs(targetPOS.x) + gameObject.GetComponent<RectTransform>().position.x) * 0.0012f;
                    WAIT *= _battleActionManagerVariable.DashMoveTime;
                    // The step animation runs alongside the tween and is not awaited.
                    StartCoroutine(CoSteps(3, 0.15f));
                    if (_doAssistFlg == true)
                    {
                        rect.DOLocalMove(targetPOS, WAIT).SetEase(Ease.InSine).OnComplete(() => { Event_NextAction(); });
                    }
                    else
                    {
                        rect.DOLocalMove(targetPOS, WAIT).SetEase(Ease.InSine).OnComplete(() => { Event_NextAction(); });
                    }
                    return;
                }
            }
            else
            {
                if (_currentMagic.OUT != true)
                {
                    // A quick 0.15 s move applies only to a non-OUT magic aimed at another ally,
                    // and _partyAttackFlg marks that case.
                    if (charaData.SEQ != _prevSEQ)
                    {
                        WAIT = 0.15f;
                        _partyAttackFlg = true;
                        rect.DOLocalMove(targetPOS, WAIT).SetEase(Ease.InSine).OnComplete(() => { Event_NextAction(); });
                        return;
                    }
                }
            }
            //少し後ろに下がる
            WAIT = 0.10f;
            // Reached for OUT magic on either side and for an ally action aimed at this character
            // itself. The character moves 60 units left over 0.1 s before the sequence continues.
            StartCoroutine(CoSteps(1, 0.2f));
            rect.DOLocalMove(new Vector3(gameObject.transform.localPosition.x - 60, gameObject.transform.localPosition.y,
                gameObject.transform.localPosition.z), WAIT).SetEase(Ease.InSine).OnComplete(() => { Event_NextAction(); });
        }
        /// <summary>
        /// 戦闘時の終了処理
        /// </summary>
        public void Return()
        {
            gameObject.GetComponent<BattleEnemyManager>().blnAction = false;
            BattleManager.Ins.UPDLiveSEQ();
            ActionFlg = false;
            ActionCoSEQ.ASEQ.Clear();
            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
            {
                BattleManager.Ins.BCHARENEMYs.ForEach(delegate (GameObject C)
                {
                    C.GetComponent<BattleActionManager>().ActionFlg = false;
                });
                WaitBack();
            }
            else
            {
                if (gameObject.GetComponent<Animator>().runtimeAnimatorController != null)
                    gameObject.GetComponent<Animator>().enabled = true;
                WaitBackEnemy();
            }
        }
        /// <summary>
        /// Enemy-side start. It resets a smaller set of counters than Go, does not move the enemy
        /// or resolve a target, and hands the first step straight to Event_NextAction. An empty
        /// sequence goes to Return rather than Event_NextAction.
        /// </summary>
        public void GoE()
        {
            BackFlg = false;
            _hitCounter = 0;
            _totalDmg = 0;

            BattleManager.Ins.UPDLiveSEQ();
            fxI = 0;

            //アクション回数初期化
            _actionControllCount = 0;
            _goDashFlg = false;

            if (ActionCoSEQ.ASEQ.Count == 0)
            {
                _blnCancelFlgEnd = true;
                Return();
                return;
            }

            _exORMag = 1;
            UnityEngine.Debug.Log(charaData.enemyData.Name + "がおそいかかる！");
            ActionFlg = false;

            UnityEngine.Debug.Log("GoE()敵初回ActionSEQ実行");
            if (ActionCoSEQ.ASEQ.Count != 0)
            {
                Event_NextAction();
            }
            else
            {
                Return();
            }
        }
        #region エクストラ

        /// <summary>
        /// Builds the "extra" variant of the current magic for a given hit count. It clones the
        /// magic and instantiates the default FX into _mainEffect. The first FXEXs entry whose
        /// ExHitNumber equals the argument then overrides the clone's effect, sound and motion
        /// values, and sets _exORMag. With no match, the clone keeps the default FX and _exORMag
        /// stays 1. The parameter hides the _cosHit field inside this method.
        /// </summary>
        public void ChangeEX(int _cosHit)
        {
            MAGIC.Magic ExMagic = _currentMagic.Clone();
            _exORMag = 1;
            _mainEffect = Instantiate(_currentMagic.FX) as GameObject;
            bool MacthFLG = false;
            _currentMagic.FXEXs.ForEach(delegate (MAGIC.FXEX ex)
            {
                // ForEach cannot break, so MacthFLG limits the changes to the first matching
                // entry.
                if (MacthFLG == false)
                {
                    if (ex.ExHitNumber == _cosHit)
                    {
                        //オーブ属性になるために
                        MacthFLG = true;
                        // Type, element, status commits, crush, crack type, damage type and range
                        // always come from the current magic, so an extra entry cannot change
                        // them.
                        ExMagic.TYPE = _currentMagic.TYPE;
                        ExMagic.ELEMENT = _currentMagic.ELEMENT;
                        ExMagic.STATUSCOMMITs = _currentMagic.STATUSCOMMITs;
                        ExMagic.CRUSH = _currentMagic.CRUSH;
                        ExMagic.CRACKTYPE = _currentMagic.CRACKTYPE;
                        ExMagic.EDAMGETYPE = _currentMagic.EDAMGETYPE;
                        ExMagic.RANGE = _currentMagic.RANGE;

                        ExMagic.OUT = ex.OUT;
                        // Kinds are replaced only when the entry's list is non-null and non-empty;
                        // otherwise the clone's kinds stay.
                        if (ex.MAGICKINDs != null)
                        {
                            if (ex.MAGICKINDs.Count != 0)
                            {
                                ExMagic.MAGICKINDs = ex.MAGICKINDs;
                            }
                        }

                        //エフェクト変更
                        Destroy(_mainEffect);
                        // The default effect made above is destroyed and replaced by the entry's
                        // own FX.
                        _mainEffect = Instantiate(ex.FX) as GameObject;

                        //SE変更
                        if (ex.SE_DEFAULT == AUDIO.ESE.NONE)
                        {
                            // With SE_DEFAULT set to NONE, the entry's clip is used directly and
                            // _actClipSub is left as it was.
                            ExMagic.SE = ex.SE;
                            _actClip = ex.SE;
                        }
                        else
                        {
                            // Otherwise the clips are looked up by ID in the audio master. A
                            // missing main ID nulls both clips, and a missing sub ID nulls only
                            // the sub clip.
                            ExMagic.SE_DEFAULT = ex.SE_DEFAULT;
                            ExMagic.SE_DEFAULT_SUB = ex.SE_DEFAULT_SUB;
                            if (SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count(c => c.ID == ex.SE_DEFAULT) > 0)
                            {
                                _actClip = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find(c => c.ID == ex.SE_DEFAULT).CLIP;
                                if (SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count(c => c.ID == ex.SE_DEFAULT_SUB) > 0)
                                {
                                    _actClipSub = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find(c => c.ID == ex.SE_DEFAULT_SUB).CLIP;
                                }
                                else
                                {
                                    _actClipSub = null;
                                }
                            }
                            else
                            {
                                _actClip = null;
                                _actClipSub = null;
                            }
                        }
                        ExMagic.EFXPOS = ex.EFXPOS;
                        ExMagic.HITSTOPFLG = ex.HITSTOPFLG;
                        ExMagic.EJUMPFLG = ex.EJUMPFLG;
                        ExMagic.EJUMPY = ex.EJUMPY;
                        ExMagic.EJUMPDURATION = ex.EJUMPDURATION;
                        ExMagic.EROTEFLG = ex.EROTEFLG;
                        ExMagic.EROTEZ = ex.EROTEZ;
                        ExMagic.EROTEDURATION = ex.EROTEDURATION;
                        ExMagic.ESHAKEFLG = ex.ESHAKEFLG;
                        ExMagic.ESHAKEDURATION = ex.ESHAKEDURATION;
                        ExMagic.ESHAKESTRENTGH = ex.ESHAKESTRENTGH;
                        ExMagic.ESHAKEVIBRATION = ex.ESHAKEVIBRATION;
                        // The entry's multiplier replaces the 1 set at the start of this method.
                        _exORMag = ex.ExORMag;
                    }
                }
            });
            _currentMagic = ExMagic;
        }
        #endregion

        #region 実行時処理

        /// <summary>
        /// Plays the main and sub action clips through AudioManager and then yields one frame.
        /// Nothing plays when _actClip is null. With range true, both clips get a -0.10 offset,
        /// which by the inline note lowers the volume away from the center.
        /// </summary>
        public System.Collections.IEnumerator PlayActionSE(bool range = false)
        {
            if (_actClip == null)
            {
                yield break;
            }
            if (range == true)
            {
                // centerから離れると音量小さく
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(_actClip, -0.10f);
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(_actClipSub, -0.10f);
            }
            else
            {
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(_actClip);
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(_actClipSub);
            }
            yield return null;
        }
        #endregion

        #region その他Pop
        /// <summary>
        /// After the delay, pops a text such as a damage value over a battler, colored by magic
        /// kind, and spawns it immediately from the shared TextPrefab. Allies use their local x and
        /// y - 40 + posy + DamageCount*18, then DamageCount is reset to 0; for example, y 100 with
        /// two counts gives 96. Enemies use battlePOS.x + FXadjustX and y - 40 + posy + FXadjustY.
        /// A given sbbonus object overrides this with its world position + (80, 40). PopOffset is
        /// added last.
        /// </summary>
        public IEnumerator PopOther(
            ECHARATYPE eCHARATYPE, int SEQ, string Dmg, MAGIC.EMAGICKIND tYPE,
            float wait = 0.2f, float posy = 0f, float scale = 1.8f, float textwidth = 26, float popupspeed = 0.05f,
            GameObject sbbonus = null, Vector3? PopOffset = null)
        {
            yield return new WaitForSeconds(wait);

            Color col = _systemVariableMaster.SystemColor.SystemColorTextDefult;

            Vector3 placepos = new Vector3();
            //属性で色変更
            col = SingletonMonoBehaviour<UtilityManager>.Ins.GetBattleTextFontColor(tYPE);

            if (eCHARATYPE == ECHARATYPE.PLAYER)
            {
                placepos = new Vector3(
                BattleManager.Ins.BCHARs[SEQ].GetComponent<Transform>().localPosition.x,
                gameObject.GetComponentInParent<BattleManager>().BCHARs[SEQ].GetComponent<Transform>().localPosition.y - 40 + posy + (DamageCount * 18),
                1);
                DamageCount = 0;
            }
            else
            {
                float failoverpopy = 0;

                placepos = new Vector3(
                          BattleManager.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().battlePOS.x +
                          BattleManager.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustX,
                          BattleManager.Ins.BCHARENEMYs[SEQ].transform.localPosition.y - 40 + posy + failoverpopy +
                          BattleManager.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustY,
                          1);
            }

            if (sbbonus != null)
            {
                placepos = new Vector3(sbbonus.transform.position.x + 80, sbbonus.transform.position.y + 40, 1);
            }
            // The color is set on the shared prefab for this spawn and restored to the default
            // afterwards, so later spawns do not inherit it.
            BattleManager.Ins.TextPrefab.SetColor(col);
            if (PopOffset != null)
            {
                placepos += (Vector3)PopOffset;
            }

            BattleMassageData battleMassageData = new BattleMassageData();
            battleMassageData.ETEXT_PREFAB_TYPE = ETEXT_PREFAB_TYPE.BATTLE;
            battleMassageData.PopPos = placepos;
            battleMassageData.PopTextColor = col;
            battleMassageData.PopText = Dmg;
            BattleManager.Ins.TextPrefab.SetFontMaterial(CALBETEC.FontManager.Ins.currentMainFont);
            BattleManager.Ins.TextPrefab.Spawn(placepos, Dmg);
            BattleManager.Ins.TextPrefab.SetColor(_systemVariableMaster.SystemColor.SystemColorTextDefult);
        }

        /// <summary>
        /// Uses the same color and position rules as PopOther, but queues the text through
        /// PopBattleextMessage, so pops show one at a time. The target battler is stored as PopObj,
        /// and ShowNextMessage places the text at adjustPOS relative to it.
        /// </summary>
        public IEnumerator PopOther_wait(
            ECHARATYPE eCHARATYPE, int SEQ, string Dmg, MAGIC.EMAGICKIND tYPE,
            float wait = 0.2f, float posy = 0f, float textwidth = 26,
            GameObject sbbonus = null, Vector3? PopOffset = null,
             Vector3? adjustPos = null

            )
        {
            yield return new WaitForSeconds(wait);
            GameObject target = null;

            Color col = _systemVariableMaster.SystemColor.SystemColorTextDefult;

            Vector3 placepos = new Vector3();
            //属性で色変更
            col = SingletonMonoBehaviour<UtilityManager>.Ins.GetBattleTextFontColor(tYPE);
            if (eCHARATYPE == ECHARATYPE.PLAYER)
            {
                target = BattleManager.Ins.BCHARs[SEQ];
                placepos = new Vector3(
                target.transform.localPosition.x,
                target.transform.localPosition.y - 40 + posy + (DamageCount * 18),
                1);
                DamageCount = 0;
            }
            else
            {
                float failoverpopy = 0;
                target = BattleManager.Ins.BCHARENEMYs[SEQ];
                placepos = new Vector3(
                          target.GetComponent<BattleActionManager>().battlePOS.x +
                          target.GetComponent<BattleActionManager>().charaData.enemyData.FXadjustX,
                          target.transform.localPosition.y - 40 + posy + failoverpopy +
                          target.GetComponent<BattleActionManager>().charaData.enemyData.FXadjustY,
                          1);
            }

            BattleManager.Ins.TextPrefab.SetColor(col);
            if (PopOffset != null)
            {
                placepos += (Vector3)PopOffset;
            }

            BattleMassageData battleMassageData = new BattleMassageData();
            battleMassageData.ETEXT_PREFAB_TYPE = ETEXT_PREFAB_TYPE.BATTLE;
            battleMassageData.PopPos = placepos;
            battleMassageData.PopTextColor = col;
            battleMassageData.PopText = Dmg;
            battleMassageData.PopObj = target;
            if (adjustPos != null)
            {
                battleMassageData.adjustPOS = (Vector3)adjustPos;
            }

            PopBattleextMessage(battleMassageData);

        }
        /// <summary>
        /// The display chain starts only when nothing is showing; otherwise the item waits until
        /// the current text is destroyed.
        /// </summary>
        public void PopBattleextMessage(BattleMassageData battleMassageData)
        {
            messageQueue.Enqueue(battleMassageData); // キューにメッセージを追加
            if (!isShowingMessage) // メッセージが表示中でない場合、次のメッセージを表示開始
            {
                ShowNextMessage();
            }
        }
        /// <summary>
        /// Takes one queued message, spawns it at the origin, reparents it under PopObj and sets
        /// its local position to adjustPOS. Its destroy event calls this method again, so the queue
        /// drains one text per lifetime. An empty queue clears isShowingMessage, and the next
        /// PopBattleextMessage restarts the chain.
        /// </summary>
        private void ShowNextMessage()
        {
            if (messageQueue.Count > 0)
            {
                BattleMassageData battleMassageData = messageQueue.Dequeue(); // キューから次のメッセージを取り出す
                DamageNumber hozon2 = BattleManager.Ins.TextPrefab;
                BattleManager.Ins.TextPrefab.SetFontMaterial(CALBETEC.FontManager.Ins.currentMainFont);
                DamageNumber hozon = hozon2.Spawn(Vector3.zero, battleMassageData.PopText, battleMassageData.PopTextColor);
                hozon.transform.SetParent(battleMassageData.PopObj.transform);
                hozon.transform.localPosition = battleMassageData.adjustPOS;
                hozon.SetDestroyEvent(() =>
                {
                    ShowNextMessage(); // 現在のメッセージの寿命が終わったら次のメッセージを表示
                });
                isShowingMessage = true; // メッセージ表示中フラグを設定
            }
            else
            {
                isShowingMessage = false; // 全てのメッセージを表示し終えたらフラグをリセット
            }
        }


        /// <summary>
        /// Same queue pattern as the battle texts, with a separate queue and flag for ability
        /// notices.
        /// </summary>
        public void PopAbilityMessage(ShowAbiltyData showAbiltyData)
        {
            messageQueue_ability.Enqueue(showAbiltyData); // キューにメッセージを追加
            if (!isShowingMessage_ability) // メッセージが表示中でない場合、次のメッセージを表示開始
            {
                ShowAbilityMessage();
            }
        }

        /// <summary>
        /// Shows one queued ability notice on the given status UI. The first notice
        /// (AbilityMessageWait false) calls SwitchCharaStatus(true). AbilityMessageWait is then set
        /// true and never reset here. The ability is found by ID, and its icon jumps from (-50, 0)
        /// to (-50, 110) over 0.5 s before FadeAndDestoroy. A string-table label and a delayed
        /// activation effect are added.
        /// </summary>
        public void ShowAbilityMessage()
        {
            if (messageQueue_ability.Count > 0)
            {
                if (BattleManager.Ins.AbilityMessageWait == false)
                {
                    BattleManager.Ins.SwitchCharaStatus(true);
                }

                BattleManager.Ins.AbilityMessageWait = true;
                ShowAbiltyData showAbiltyData = messageQueue_ability.Dequeue(); // キューから次のメッセージを取り出す
                Ability ability = SingletonMonoBehaviour<GameManager>.Ins.abilityMaster.ABILITIES.Find(ab => ab.ID == showAbiltyData.eABILITID);
                GameObject obj = Instantiate(_systemVariableMaster.generalPrefab.AbilityIcon);
                obj.transform.SetParent(showAbiltyData.bcuistatus.transform);
                obj.transform.localPosition = new Vector3(-50f, 0f, 0f);
                obj.transform.localScale = new Vector3(0.8f, 0.8f, 0f);
                obj.transform.DOLocalJump(new Vector3(-50f, 110f, 0f), 20f, 1, 0.5f).SetEase(Ease.OutQuad).SetLink(obj).OnComplete(obj.GetComponent<AbilityIconManager>().FadeAndDestoroy);
                AbilityIconViewData abilityIconViewData = new AbilityIconViewData();
                abilityIconViewData.AbilityData = ability;
                abilityIconViewData.eVIEW_MODE = RestManager.EVIEW_MODE.NONE;
                // While isShowingMessage_ability is set, the next queued notice appears only when
                // this callback runs.
                abilityIconViewData.UA = () =>
                {
                    ShowAbilityMessage();
                };
                obj.GetComponent<AbilityIconManager>().Init(abilityIconViewData);
                obj.GetComponent<AbilityIconManager>().EarnedView(true, false);

                DamageNumber hozon2 = BattleManager.Ins.TextPrefabUI;
                string Message = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, ability.ID.ToString());
                hozon2.SetFontMaterial(CALBETEC.FontManager.Ins.currentMainFont);
                // Spawned from the UI text prefab, then reparented under the status UI at (-54,
                // -20).
                Component hozon = hozon2.Spawn(new Vector3(0f, 64f), Message, SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.SystemColor.SystemColorTextDefult);
                hozon.transform.SetParent(showAbiltyData.bcuistatus.transform);
                hozon.transform.localPosition = new Vector3(-54f, -20f);
                isShowingMessage_ability = true; // メッセージ表示中フラグを設定
                StartCoroutine(ShowActivateFX(showAbiltyData.bcuistatus.transform));
            }
            else
            {
                isShowingMessage_ability = false; // 全てのメッセージを表示し終えたらフラグをリセット
            }
        }
        /// <summary>
        /// After 0.25 s, plays the ability activation particles at (-60, -20) under the given
        /// transform, together with a fire charge sound.
        /// </summary>
        public System.Collections.IEnumerator ShowActivateFX(Transform t)
        {
            yield return new WaitForSeconds(0.25f);
            GameObject activeFX = Instantiate(BattleManager.Ins.AbilityActivateFXPrefab);
            activeFX.transform.SetParent(t);
            activeFX.transform.localPosition = new Vector3(-60f, -20f);
            activeFX.GetComponent<ParticleSystem>().Play();
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_charge_fire_s);
        }

        #endregion

        /// <summary>
        /// Returns how much to add so that currentvalue + result does not exceed MaxValue. A fixed
        /// entry uses VALUE truncated to int; otherwise VALUE is a rate of MaxValue, rounded. For
        /// example, max 500, current 450 and rate 0.2 give 100, which is capped to 50. A current
        /// value already above the max yields a negative result.
        /// </summary>
        int GetValue(MAGIC.ItemValue itemValue, int currentvalue, int MaxValue)
        {
            int value = 0;
            if (itemValue.FIXED_VALUE_FLG)
            {
                if (MaxValue < currentvalue + itemValue.VALUE)
                {
                    value = MaxValue - currentvalue;
                }
                else
                {
                    value = (int)itemValue.VALUE;
                }
            }
            else
            {
                int rvalue = Mathf.RoundToInt(MaxValue * itemValue.VALUE);
                if (MaxValue < currentvalue + rvalue)
                {
                    value = MaxValue - currentvalue;
                }
                else
                {
                    value = rvalue;
                }
            }
            return value;
        }

        /// <summary>
        /// Scales WRper by how the target reacts to the crush kind. The three resist levels give
        /// 0.8, INVAILD gives 0, the three weak levels give 1.2, and NO or no matching entry gives
        /// 1.0; for example, 50 on a WEAK entry returns 60.
        /// </summary>
        public float CrushMath(List<COMDATA.WeakCrush> tWEAKCRUSHs, COMDATA.ECRUSH cRush, float WRper)
        {
            float value = 0f;

            EWEAK cw = EWEAK.NO;
            // The return inside the delegate only ends that one iteration, so if several entries
            // match, the last one wins.
            tWEAKCRUSHs.ForEach(delegate (COMDATA.WeakCrush twc)
            {
                if (twc.eCRUSH == cRush)
                {
                    cw = twc.eWEAK;
                    return;
                }
            });
            switch (cw)
            {
                default:
                    value = WRper * 1f;
                    break;
                case EWEAK.REGIST:
                    value = WRper * 0.8f;
                    break;
                case EWEAK.MID_REGIST:
                    value = WRper * 0.8f;
                    break;
                case EWEAK.HIGH_REGIST:
                    value = WRper * 0.8f;
                    break;
                case EWEAK.INVAILD:
                    value = WRper * 0.0f;
                    break;
                case EWEAK.WEAK:
                    value = WRper * 1.2f;
                    break;
                case EWEAK.MID_WEAK:
                    value = WRper * 1.2f;
                    break;
                case EWEAK.HIGH_WEAK:
                    value = WRper * 1.2f;
                    break;
            }
            return value;
        }
    }
}
