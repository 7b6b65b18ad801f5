/*
 * Plays the visual and sound effects that a battle character's animation events request, and moves
 * that character on to its next action step. Most handlers read the active magic in _currentMagic.
 * Target-relative effects look up the target in the BattleManager lists by _fxSeq and
 * _eFXTARGETCHARATYPE. Particle prefabs are instantiated and placed by SetEffectPosition, and
 * sounds are queued by setting _actClip before starting PlayActionSE. Sub-effects walk several
 * parallel lists through the fxI cursor, one entry per call. The guard handler adds a guard buff
 * and records guard data on charaData. Event_NextAction advances _actionControllCount through
 * ActionCoSEQ.ASEQ, and it may stop early to wait for an assist or to end the turn.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MAGIC;
using SYS;
using CHAR;
using COMDATA;
using AUDIO;
using BU;
using ACH;
using DG.Tweening;

namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {
        /// <summary>
        /// Returns null when obj is null because of the null-conditional; otherwise returns
        /// whatever GetComponent finds.
        /// </summary>
        private BattleActionManager GetBattleActionManager(GameObject obj)
        {
            return obj?.GetComponent<BattleActionManager>();
        }

        /// <summary>
        /// アシストアクションを制御
        /// 必要な場合アシストしてシーケンシャルをずらす
        /// </summary>
        /// <returns></returns>
        private bool AssistAction()
        {
            // An assist is only considered when a player character hits a living enemy with a
            // HIT-kind magic. Each check below returns false, meaning the normal sequence
            // continues.
            if (charaData.eCHARATYPE == ECHARATYPE.ENEMY)
            {
                return false;
            }

            if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
            {
                return false;
            }

            // Indexing BCHARENEMYs with _fxSeq relies on the earlier check having ruled out a
            // player target. A dead target gets no assist.
            if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.DeathFlg)
            {
                return false;
            }

            if (_currentMagic.MAIN_MAGICKIND != EMAGICKIND.HIT)
            {
                return false;
            }

            // BattleManager picks the assisting character from the target index, this character's
            // SEQ and the current step count. It returns -1 when nobody assists.
            _assistSeq = SingletonMonoBehaviour<BattleManager>.Ins.ActionAssistAttack(_fxSeq, charaData.SEQ, _actionControllCount);

            if (_assistSeq == -1)
            {
                return false;
            }

            // Event_NextAction stores this result in _assistWaitFlg and returns without advancing
            // the step when it is true.
            return true;
        }

        /// <summary>
        /// EFFECTメイン
        /// アニメーションから呼ばれます
        /// </summary>
        void Battle_Effect()
        {
            // isSpecialFade is never changed in this method, so the S dash effect is always
            // requested with false.
            var isSpecialFade = false;

            //味方
            if (charaData.eCHARATYPE == ECHARATYPE.PLAYER)
            {
                //Ｓを表示
                Event_DashFX(
                    isSpecialFade,
                    EDASHTYPE.S, charaData.eCHARATYPE, 20f, 40f);

                // Only player attacks reach this fade choice. EFADEEFFECT.NONE, or any value other
                // than NOMAL and SPECIAL, skips both fades.
                var fade = _currentMagic.EFADEEFFECT;

                if (fade == EFADEEFFECT.NOMAL)
                {
                    Event_NomalFade();
                }
                else if (EFADEEFFECT.SPECIAL == fade)
                {
                    Event_SpecialFade();
                }
            }

            // ボリュームエフェクト
            if (_currentMagic.VOLUMEPARM.VOLUMEFLG)
            {
                // The third argument is true here, whereas Assist_Effect and Event_Effect_Sub pass
                // false for the same call.
                _gameManager.SetProcessing(_currentMagic.VOLUMEPARM.VOLUMEPARMS, GameManager.ECAMERATYPE.EMAINCAMERA, true);
            }

            // コンボ成功演出
            if (ActionCoSEQ.ASEQ[_actionControllCount - 1].ComboSuccessFlag)
            {
                // Reached when the running step ASEQ[_actionControllCount - 1] is flagged as a
                // combo success; a count of 1 reads element 0. The save data is fetched here for
                // the archive record below.
                var saveData = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData();

                // The chain counter is queried before this character's IncrementCount below. The
                // fade choice therefore reflects only counts recorded before this hit.
                if (SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.magicChainCounter.HasOtherCounts(
                    charaData.PlayerData.eCHARAID))
                {
                    Event_UnisonFade();
                }
                else
                {
                    Event_ComboFade();
                }
                //アーカイブレコードを追加
                SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.magicChainCounter.IncrementCount(charaData.PlayerData.eCHARAID);
                // Each combo success adds 1 to the magic-chain archive record.
                var an = new UpdateArchiveRecordData_in();
                an.eCONDITION = ECONDITION.MAGIC_CHAIN_RECODE;
                an.Value = 1;
                saveData.archiverecord.UpdateArchiveRecordData(an);
            }

            // ユニゾンコンボ成功SE再生
            if (ActionCoSEQ.ASEQ != null && ActionCoSEQ.ASEQ.Count > 0)
            {
                // This runs after the IncrementCount above, so the unison-or-normal sound choice
                // reads the counter with this character's new count already added.
                if (ActionCoSEQ.ASEQ[_actionControllCount - 1].ComboSuccessFlag)
                {
                    if (SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.magicChainCounter.HasOtherCounts(
                        charaData.PlayerData.eCHARAID))
                    {
                        // ユニゾンのSE再生
                        SingletonMonoBehaviour<GameManager>.Ins.SetProcessing(
                            _systemVariableMaster.ScreenBattle.ComboEffect.UNISON_COMBO_HIT_VolumeParms,
                            GameManager.ECAMERATYPE.EUICAMERA, false);
                    }
                    else
                    {
                        // 通常のSE再生
                        SingletonMonoBehaviour<GameManager>.Ins.SetProcessing(
                            _systemVariableMaster.ScreenBattle.ComboEffect.COMBO_HIT_VolumeParms,
                            GameManager.ECAMERATYPE.EUICAMERA, false);
                    }
                }
            }
        }
        void Battle_Effect_HITSTOP()
        {
            if (_currentMagic.HITSTOPFLG)
            {
                // A HITSTOPWAIT of 0 falls back to a 0.05 hit stop; any other value is passed to
                // CoHitStop unchanged.
                if (_currentMagic.HITSTOPWAIT == 0)
                {
                    StartCoroutine(CoHitStop(0.05f));
                }
                else
                {
                    StartCoroutine(CoHitStop(_currentMagic.HITSTOPWAIT));
                }
            }
        }
        /// <summary>
        /// Plays the critical presentation on target only while _criticalFlg is set: it sets the
        /// special fade volume, plays the critical fx with its offset, and layers five sound
        /// effects.
        /// </summary>
        void Battle_Effect_Critical(GameObject target)
        {
            //クリティカルフラグが経っていたらクリティカル用の処理

            if (_criticalFlg)
            {
                SingletonMonoBehaviour<GameManager>.Ins.SetSpecialFadeVolume(0.4f, 0.9f);

                SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(
                    _battleActionManagerVariable.CriticalFx,
                    target.transform,
                    _battleActionManagerVariable.CriticalFxPosOffset);
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(_battleActionManagerVariable.CriticalSE, false);
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_adv_zoomin, false, 0, 1f);
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_block_break, false, 0, 1f);
                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_ice_burst_s, false, 0, 1f);

                SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_dash, false, 0, 1f);

                // Clearing the flag makes one critical show once; a later hit needs the flag set
                // again to replay it.
                _criticalFlg = false;
            }
        }
        /// <summary>
        /// Pops the localized dodge text over the dodging target, using the target's own type and
        /// SEQ. It then plays the dodge fx at the target object and the dodge SE.
        /// </summary>
        void Battle_Effect_Dodge(GameObject targetObj, CharaData targetCharaData)
        {
            string dodgeStr = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_DODGE);
            StartCoroutine(PopOther(targetCharaData.eCHARATYPE, targetCharaData.SEQ, dodgeStr, EMAGICKIND.NONE, 0f, 0f, 1.8f, 26, 0.05f));
            SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(
                _battleActionManagerVariable.DodgeFx,
                targetObj.transform,
                _battleActionManagerVariable.DodgeFxPosOffset);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(_battleActionManagerVariable.DodgeSE, false);
        }
        /// <summary>
        /// Assist-side counterpart of Battle_Effect plus Battle_Effect_HITSTOP. The dash effect
        /// gets 0 instead of 20 for its fourth argument, the volume call passes false, and the hit
        /// stop uses the same 0.05 fallback.
        /// </summary>
        void Assist_Effect()
        {
            Event_DashFX(false, EDASHTYPE.S, charaData.eCHARATYPE, 0f, 40f);

            if (_currentMagic.VOLUMEPARM.VOLUMEFLG)
            {
                _gameManager.SetProcessing(_currentMagic.VOLUMEPARM.VOLUMEPARMS, GameManager.ECAMERATYPE.EMAINCAMERA, false);
            }

            // Unlike Battle_Effect, the fade here applies whatever the acting character's type.
            // Values outside the three listed cases do nothing.
            switch (_currentMagic.EFADEEFFECT)
            {
                case EFADEEFFECT.NOMAL:
                    {
                        Event_NomalFade();
                        break;
                    }
                case EFADEEFFECT.SPECIAL:
                    {
                        Event_SpecialFade();
                        break;
                    }
                case EFADEEFFECT.NONE:
                    {
                        break;
                    }
            }
            if (_currentMagic.HITSTOPFLG)
            {
                if (_currentMagic.HITSTOPWAIT == 0)
                {
                    StartCoroutine(CoHitStop(0.05f));
                }
                else
                {
                    StartCoroutine(CoHitStop(_currentMagic.HITSTOPWAIT));
                }
            }
        }

        #region サブエフェクトへの処理
        public void Event_Effect_Sub()
        {
            // fxI is a cursor into the parallel lists effect_subs_fx, effect_subs_se_default,
            // effect_subs_se, effect_subs_pos, effect_subs_selftotargetwait and
            // effect_subs_volume. Each call consumes one entry, so successive animation events
            // play entries 0, 1, 2 and so on. Only effect_subs_fx is bounds-checked, so the other
            // lists must be at least as long.
            Debug.Log(_currentMagic.ACT + "アニメーションからエフェクトが呼ばれたよ@@@@@");

            if (effect_subs_fx.Count <= fxI)
            {
                return;
            }

            // These offsets stay zero for player targets. For enemy targets they come from the
            // enemy's data and are added later only for the TARGET family of positions.
            var adjustX = 0f;
            var adjustY = 0f;

            if (_eFXTARGETCHARATYPE == ECHARATYPE.ENEMY)
            {
                adjustX = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustX;
                adjustY = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustY;
            }

            GameObject Target_goChild;

            Target_goChild = Instantiate(effect_subs_fx[fxI]);
            // ESE.NONE selects the directly assigned clip. Otherwise the clip is looked up by ID
            // in the audio master, and the Count check before Find guarantees Find returns an
            // entry whose CLIP can be read.
            if (effect_subs_se_default[fxI] == ESE.NONE)
            {
                _actClip = effect_subs_se[fxI];
                _actClipSub = null;
            }
            else
            {
                if (SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count(c => c.ID == effect_subs_se_default[fxI]) > 0)
                {
                    _actClip = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find(c => c.ID == effect_subs_se_default[fxI]).CLIP;
                    _actClipSub = null;
                }
            }

            // The effect is first parented to BattleManager in local space; SetEffectPosition and
            // the branches below may reparent and move it again.
            Target_goChild.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform, false);
            // Only the SELF_TO_TARGET and SELF_TO_TARGET_HORMING cases in SetEffectPosition fill
            // this destination; for every other position it stays at zero.
            Vector3 selfttotargetPOS = new Vector3();
            SetEffectPosition(effect_subs_pos[fxI], ref Target_goChild, ref selfttotargetPOS);

            // The particles start before the movement below is set up, so the path tweens move an
            // already playing system.
            Target_goChild.GetComponent<ParticleSystem>().Play();

            // Both branches are identical. The path starts 80 left of and 20 above this
            // character's world position and ends at the target, over
            // effect_subs_selftotargetwait[fxI] seconds. A character at (300,100) starts at
            // (220,120).
            if (effect_subs_pos[fxI] == EFXPOS.SELF_TO_TARGET)
            {
                if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
                {
                    Target_goChild.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);
                    Target_goChild.transform.position = new Vector3(gameObject.GetComponent<RectTransform>().position.x - 80, gameObject.GetComponent<RectTransform>().position.y + 20, 0);
                    Vector3[] path = new[] { new Vector3(gameObject.GetComponent<RectTransform>().position.x - 80, gameObject.GetComponent<RectTransform>().position.y + 20), selfttotargetPOS };
                    Target_goChild.transform.DOPath(path, effect_subs_selftotargetwait[fxI], PathType.CatmullRom, PathMode.Ignore);
                }
                else
                {
                    Target_goChild.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);
                    Target_goChild.transform.position = new Vector3(gameObject.GetComponent<RectTransform>().position.x - 80, gameObject.GetComponent<RectTransform>().position.y + 20, 0);
                    Vector3[] path = new[] { new Vector3(gameObject.GetComponent<RectTransform>().position.x - 80, gameObject.GetComponent<RectTransform>().position.y + 20), selfttotargetPOS };
                    Target_goChild.transform.DOPath(path, effect_subs_selftotargetwait[fxI], PathType.CatmullRom, PathMode.Ignore);
                }
            }
            else if (effect_subs_pos[fxI] == EFXPOS.SELF_TO_TARGET_HORMING)
            {
                // The start point is 50 left of this character for a player target and 50 right
                // for an enemy target. The path bends through a random waypoint right of the
                // target before ending near it.
                var initePosX = 0f;

                if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
                {
                    initePosX = -50;
                }
                else
                {
                    initePosX = 50;
                }

                Target_goChild.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform, false);
                Target_goChild.transform.position = new Vector3(gameObject.GetComponent<RectTransform>().position.x + initePosX, gameObject.GetComponent<RectTransform>().position.y + 20, 0);
                // Worked example: target at (500,200) with randomx 90 and randomy -20 puts the
                // waypoint at (590,180). The end point then gets a further offset drawn by
                // FTDRandom.Range(-30, 30) on each axis.
                var randomy = FTDRandom.Range(-50, 50);
                var randomx = FTDRandom.Range(60, 120);
                Vector3[] path = new[] { new Vector3(selfttotargetPOS.x + randomx, selfttotargetPOS.y + randomy, 0), new Vector3(selfttotargetPOS.x + FTDRandom.Range(-30, 30), selfttotargetPOS.y + FTDRandom.Range(-30, 30), 0) };
                Target_goChild.transform.DOPath(path, effect_subs_selftotargetwait[fxI], PathType.CatmullRom, PathMode.Ignore);
            }
            else if (effect_subs_pos[fxI] == EFXPOS.SELF_STAY)
            {
                // This reparents while keeping world position, then overwrites the position
                // computed in SetEffectPosition with this character's world x and y.
                Target_goChild.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform);
                Target_goChild.transform.position = new Vector3(gameObject.GetComponent<RectTransform>().position.x, gameObject.GetComponent<RectTransform>().position.y);
            }
            else if (effect_subs_pos[fxI] == EFXPOS.SELF_WITH)
            {
                // Parenting to this character makes the effect follow its movement, centred at
                // local zero.
                Target_goChild.transform.SetParent(gameObject.transform);
                Target_goChild.transform.localPosition = new Vector3(0, 0, 0);
            }
            else if (effect_subs_pos[fxI] == EFXPOS.TARGET_WITH)
            {
                // Parenting to the target object makes the effect follow the target, centred on
                // it.
                if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
                {
                    Target_goChild.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>(), false);
                }
                else
                {
                    Target_goChild.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>(), false);
                }
                Target_goChild.transform.localPosition = new Vector3(0, 0, 0);
            }

            #region エフェクト調査
            // Enemy-specific offsets are added to the local position for target-based placements.
            // For TARGET_WITH that local position is relative to the enemy; for the others it is
            // relative to BattleManager after SetEffectPosition's final reparent.
            if (_eFXTARGETCHARATYPE == ECHARATYPE.ENEMY)
            {
                switch (effect_subs_pos[fxI])
                {
                    case EFXPOS.TARGET:
                    case EFXPOS.TARGET_OVER:
                    case EFXPOS.TARGET_RANDOM:
                    case EFXPOS.TARGET_WITH:
                        Target_goChild.transform.localPosition = new Vector3(Target_goChild.transform.localPosition.x + adjustX, Target_goChild.transform.localPosition.y + adjustY);
                        break;
                    default:
                        break;
                }
            }
            #endregion

            // Sound plays only when a source exists: a non-null direct clip, or an ID present in
            // the audio master. _actClip was set for this entry above.
            if (effect_subs_se_default[fxI] == ESE.NONE)
            {
                if (effect_subs_se[fxI] != null)
                {
                    StartCoroutine(PlayActionSE());
                }
            }
            else
            {
                if (SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count(c => c.ID == effect_subs_se_default[fxI]) > 0)
                {
                    StartCoroutine(PlayActionSE());
                }
            }

            // ボリュームエフェクト
            if (effect_subs_volume[fxI].VOLUMEFLG)
            {
                // Each sub-effect entry can carry its own volume settings, applied with false like
                // Assist_Effect.
                _gameManager.SetProcessing(effect_subs_volume[fxI].VOLUMEPARMS, GameManager.ECAMERATYPE.EMAINCAMERA, false);
            }

            // The cursor advances only after a sub-effect has been spawned; calls past the end
            // return early and leave it unchanged.
            fxI++;
        }
        #endregion

        #region エフェクトのポジション
        /// <summary>
        /// エフェクトのポジション
        /// </summary>
        /// <param name="eFXPOS"></param>
        /// <param name="ef"></param>
        private void SetEffectPosition(EFXPOS eFXPOS, ref GameObject ef, ref Vector3 selfttotargetPOS, float adjusty = 0f)
        {
            // Every case either parents ef to this character and sets a local offset, sets a local
            // position without reparenting (the STAY cases and RANGE), or only computes
            // selfttotargetPOS. Afterwards every position except TARGET_WITH is moved under
            // BattleManager.
            switch (eFXPOS)
            {
                case EFXPOS.NEAR:
                    ef.transform.SetParent(GetComponent<Transform>(), false);
                    ef.transform.localPosition = new Vector3(-60, 0, 0);
                    break;
                case EFXPOS.NEAR_STAY:
                    // The -80/+20 offset from this character's world position matches the start
                    // point of the SELF_TO_TARGET path.
                    ef.transform.localPosition = new Vector3(GetComponent<Transform>().position.x - 80, GetComponent<Transform>().position.y + 20, 0);
                    break;
                case EFXPOS.SELF:
                    ef.transform.SetParent(GetComponent<Transform>(), false);
                    ef.transform.localPosition = new Vector3(0, 0, 0);
                    break;
                case EFXPOS.SELF_STAY:
                    ef.transform.localPosition = new Vector3(GetComponent<Transform>().localPosition.x, GetComponent<Transform>().localPosition.y, 0);
                    break;
                case EFXPOS.TARGET:
                    if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
                    {
                        ef.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>(), false);
                    }
                    else
                    {
                        ef.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>(), false);
                        // Only enemy targets have their scale set to x and y 1 at this point;
                        // player targets keep the prefab's scale until the final block below.
                        ef.transform.localScale = new Vector3(1, 1);
                    }
                    ef.transform.localPosition = new Vector3(0, 0, 0);
                    break;
                case EFXPOS.TARGET_WITH:
                    if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
                    {
                        ef.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>(), false);
                    }
                    else
                    {
                        ef.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>(), false);
                        ef.transform.localScale = new Vector3(1, 1);
                    }
                    ef.transform.localPosition = new Vector3(0, 0, 0);
                    break;
                case EFXPOS.SELF_FOOT:
                    ef.transform.SetParent(GetComponent<Transform>(), false);
                    ef.transform.localPosition = new Vector3(0, -80, 0);
                    break;
                case EFXPOS.SELF_FOOT_STAY:
                    // The effect is placed below this character by 1.5 times its RectTransform
                    // height; a height of 100 puts it 150 lower.
                    ef.transform.localPosition = new Vector3(GetComponent<Transform>().localPosition.x, GetComponent<Transform>().localPosition.y - GetComponent<RectTransform>().sizeDelta.y * 1.5f, 0);
                    break;
                case EFXPOS.SELF_LEFT:
                    ef.transform.SetParent(GetComponent<Transform>(), false);
                    ef.transform.localPosition = new Vector3(-60, 0, 0);
                    break;
                // ef itself is not moved here; only the path destination is set. An enemy
                // destination is raised by that enemy's FXadjustY.
                case EFXPOS.SELF_TO_TARGET:
                case EFXPOS.SELF_TO_TARGET_HORMING:
                    if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
                    {
                        selfttotargetPOS = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<RectTransform>().position.x, SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<RectTransform>().position.y, 0);
                    }
                    else
                    {
                        selfttotargetPOS = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<RectTransform>().position.x, SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<RectTransform>().position.y + SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustY, 0);
                    }
                    break;
                case EFXPOS.SELF_WITH:
                    ef.transform.SetParent(gameObject.transform);
                    ef.transform.localPosition = new Vector3(0, 0, 0);
                    break;
                case EFXPOS.RANGE:
                    ef.transform.localPosition = new Vector3(-200, 55, 0);
                    break;
            }

            // SetParent without false keeps the world position, so effects placed relative to a
            // character stay where they are. They are then re-expressed under BattleManager with x
            // and y scale 1 and local z 0.
            if (eFXPOS != EFXPOS.TARGET_WITH)
            {
                ef.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform);
                ef.transform.localScale = new Vector3(1, 1);
                var pos = ef.transform.localPosition;
                pos.z = 0;
                ef.transform.localPosition = pos;
            }
        }
        #endregion

        #region ガード
        #region エフェクトをコールする関数 エフェクトはここで呼ばれます。
        public void Event_Guard_Effect()
        {
            // Called from the guard animation. It spawns the guard magic's main fx, plays its SE,
            // adds a guard buff, refreshes the buff UI and records the guard on charaData.
            Debug.Log(_currentMagic.ACT + "アニメーションからエフェクトが呼ばれたよ@@@@@");

            //------------------------------------------
            //1.マジックにエフェクトが設定されているかどうか
            if (_currentMagic.FX == null)
            {
                // Clearing the field means no earlier effect object stays referenced when this
                // magic has no FX.
                _mainEffect = null;
            }
            else
            {
                //2.エフェクトをマジックからコピー
                _mainEffect = Instantiate(_currentMagic.FX);

                //3.位置調整が合ったら設定
                var selfttotargetPOS = new Vector3();
                SetEffectPosition(_currentMagic.EFXPOS, ref _mainEffect, ref selfttotargetPOS);

                //ON
                _mainEffect.GetComponent<ParticleSystem>().Play();
            }

            #region サウンド処理
            // This follows the same clip rule as the sub-effects: a direct clip when SE_DEFAULT is
            // NONE, otherwise the audio-master entry for that ID.
            if (_currentMagic.SE_DEFAULT == ESE.NONE)
            {
                //1.マジックにサウンドが設定されているかどうか
                if (_currentMagic.SE != null)
                {
                    _actClip = _currentMagic.SE;
                    StartCoroutine(PlayActionSE());
                }
            }
            else
            {
                if (SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count(c => c.ID == _currentMagic.SE_DEFAULT) > 0)
                {
                    _actClip = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find(c => c.ID == _currentMagic.SE_DEFAULT).CLIP;
                    StartCoroutine(PlayActionSE());
                }
            }
            #endregion

            #region ガードバフをつける
            var buffDebuff = new BUFFDEBUFF();
            // The BD_GUARD definition must exist in the buff master, because its fields are read
            // without a null check.
            var bd = _buffDebuffMaster.BuffDebuffs.Find(bf => bf.ID == EBUFFDEBUFFID.BD_GUARD);
            buffDebuff.ID = bd.ID;
            buffDebuff.CATEGORY = bd.CATEGORY;
            buffDebuff.ENDTYPE = bd.ENDTYPE;
            buffDebuff.vALUTYPE = bd.vALUTYPE;

            // The buff lasts GUARDCOUNT turns, the same value stored in GuardMagic.GuardCount
            // below. Its strength comes from CalcBasePower on the guard magic.
            buffDebuff.TURN = _currentMagic.GUARDPARM.GUARDCOUNT;
            buffDebuff.Value = SingletonMonoBehaviour<UtilityManager>.Ins.CalcBasePower(_currentMagic);
            buffDebuff.CAN_NOT_CANCELED_FLG = bd.CAN_NOT_CANCELED_FLG;
            charaData.BuffDEBuffs.Add(buffDebuff);

            //バフ表示
            var setStr = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, bd.ID.ToString());
            var offset = 40f;

            // The buff name pops over this guarding character, with the 40 offset passed as the
            // sixth argument.
            StartCoroutine(PopOther(charaData.eCHARATYPE, charaData.SEQ, setStr, EMAGICKIND.NONE, 0f, offset));

            BCUIStatus.GetComponent<BDUIStatusManager>().ShowBUFFDEBUFF(false);
            #endregion

            //ガードの設定
            charaData.GuardMagic.ID = _currentMagic.ID;
            charaData.GuardMagic.GuardCount = _currentMagic.GUARDPARM.GUARDCOUNT;
            charaData.GuardMagic.eGUARDEFFECTRANGE = _currentMagic.GUARDPARM.EGUARDEFFECTRANGE;
            // GuardSeq is taken from _prevSEQ rather than from this character's SEQ.
            charaData.GuardMagic.GuardSeq = _prevSEQ;
        }

        #endregion

        public void Event_Guard_Effect_Sub()
        {
            // Shares the fxI cursor and lists with attack sub-effects.
            Event_Effect_Sub();
        }

        /// <summary>
        /// Snaps the character back to charaData.Pos. It then clears animator triggers so a stale
        /// one cannot fire, and sets guard_n while GuardFlg holds, otherwise ready.
        /// </summary>
        public void Event_Guard_Effect_Sub_End()
        {
            //元の位置に戻す
            gameObject.transform.localPosition = charaData.Pos;

            if (charaData.GuardFlg)
            {
                ResetTriggers(GetComponent<Animator>());
                GetComponent<Animator>().SetTrigger("guard_n");
            }
            else
            {
                Debug.Log("Call Ready");
                ResetTriggers(GetComponent<Animator>());

                GetComponent<Animator>().SetTrigger("ready");
            }
        }

        public void Event_GuardMagicFx(GameObject game)
        {
            // This runs only after a successful guard. The guarding character's GuardMagic.ID
            // selects its magic, and that magic's GUARDPARM.GUARDID selects a second magic whose
            // FX and SE are played.
            if (!_guardMagicSuccessFlg)
            {
                return;
            }

            // The enum's default value means no guard magic is recorded, so nothing plays.
            if (_guardMagicGameObject.GetComponent<BattleActionManager>().charaData.GuardMagic.ID == default(MAGIC.EMAGICID)) { return; }
            var magic =
                _magicMaster.MAGICs.Find(mg => mg.ID == _guardMagicGameObject.GetComponent<BattleActionManager>().charaData.GuardMagic.ID);

            var magic_g =
                _magicMaster.MAGICs.Find(mg => mg.ID == magic.GUARDPARM.GUARDID);

            if (magic_g.FX != null)
            {
                GameObject gameObject_efc = Instantiate(magic_g.FX);
                gameObject_efc.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform);
                // The effect is placed at game's local position under BattleManager.
                gameObject_efc.transform.localPosition = game.transform.localPosition;
                gameObject_efc.GetComponent<ParticleSystem>().Play();
            }
            //カットイン・効果音を鳴らす
            if (magic_g.SE_DEFAULT == ESE.NONE)
            {
                if (magic_g.SE != null)
                {
                    _actClip = magic_g.SE;
                    StartCoroutine(PlayActionSE());
                }
            }
            else
            {
                if (SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count(c => c.ID == magic_g.SE_DEFAULT) > 0)
                {
                    _actClip = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find(c => c.ID == magic_g.SE_DEFAULT).CLIP;
                    StartCoroutine(PlayActionSE());
                }
            }
        }

        /// <summary>
        /// Has no body, so animation events calling it have no effect.
        /// </summary>
        public void Event_STARTTALK()
        {
        }

        public void Event_Jump()
        {
            // Jumping plays the jumping SE coroutine and JUMPING_A, plus the small dash fx 30
            // right of and 40 above this character.
            StartCoroutine(Event_Jumping_SE());
            var ef = Instantiate(_dash_S_FxPrefab);
            ef.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform, false);
            ef.transform.localPosition = new Vector3(gameObject.transform.localPosition.x + 30, gameObject.transform.localPosition.y + 40);
            ef.GetComponent<ParticleSystem>().Play();

            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.JUMPING_A, false);
        }

        public void Event_Landing()
        {
            // Landing plays the medium dash fx 40 above this character and the LANDING_A sound.
            var ef = Instantiate(_dash_M_FxPrefab);
            ef.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform, false);
            ef.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 40);
            ef.GetComponent<ParticleSystem>().Play();

            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.LANDING_A, false);
        }
        #endregion

        #region 次の行動へ 元の位置へ戻る
        /// <summary>
        /// シーケンスをとめるためのコール次の行動を取る
        /// </summary>
        public void Event_NextAction() { Event_NextAction(true); }
        /// <summary>
        /// 次の行動へ移動します
        /// </summary>
        /// <param name="canassistflg"></param>
        private void Event_NextAction(bool canassistflg = true)
        {
            // The order is: refresh live lists, end if the party is gone, apply self magic kinds,
            // realign, possibly wait for an assist, end if this character died, run extras, then
            // return or take the next step.
            Debug.Log($"call Event_NextAction eCHARATYPE {charaData.eCHARATYPE} SEQ : {charaData.SEQ}");

            //死亡などで生きているキャラリストを更新
            SingletonMonoBehaviour<BattleManager>.Ins.UPDLiveSEQ();

            // A wiped party ends the action at once, skipping magic kinds, assists and further
            // steps.
            if (SingletonMonoBehaviour<BattleManager>.Ins.LivePartySEQs.Count == 0)
            {
                ActionEnd();
                return;
            }

            //Ｔ行動 MAGICKINDをＳＥＬＦで適用 仲間対象id記入
            if (canassistflg)
            {
                // No magic yet (an enemy's first step), or MAGICKINDs null or empty: nothing extra is applied.
                if (_currentMagic?.MAGICKINDs != null)
                {
                    // Self-applied magic kinds run before Aligment_E, so the realignment sees
                    // their results.
                    if (_currentMagic.MAGICKINDs.Count > 0)
                    {
                        ApplyMagicKindSubSelf(_currentMagic.MAGICKINDs);
                    }
                }
            }

            //シーケンスしなおし
            SingletonMonoBehaviour<BattleManager>.Ins.Aligment_E();

            // No new assist is requested once _doAssistFlg is set. When AssistAction succeeds the
            // method returns with _actionControllCount unchanged, so this step is not advanced.
            if (canassistflg)
            {
                if (!_doAssistFlg)
                {
                    _assistWaitFlg = AssistAction();

                    if (_assistWaitFlg)
                    {
                        return;
                    }
                }
            }

            // This death check comes after the assist check, so an assist can still be requested
            // for a character that is already dead.
            if (charaData.DeathFlg)
            {
                Debug.Log("行動キャラが死亡");

                ActionEnd();

                return;
            }

            // Extra actions are skipped while no step has been taken yet, that is, while the count
            // is still 0.
            if (_actionControllCount != 0)
            {
                //追加処理
                DoExtraAction();
            }

            // With 3 steps in ASEQ, a count of 3 returns. A count of 1 becomes 2 and NextAction
            // runs the next step. Any count with no living enemies also returns.
            if ((ActionCoSEQ.ASEQ.Count == _actionControllCount) || SingletonMonoBehaviour<BattleManager>.Ins.LiveEnemySEQs.Count == 0)
            {
                Debug.Log("call Return");
                //全ての行動が取られたら
                Return();
            }
            else
            {
                //次の行動
                if (ActionCoSEQ.ASEQ.Count > _actionControllCount)
                {
                    _actionControllCount++;
                    NextAction();
                }
            }
        }

        #endregion
    }
}
