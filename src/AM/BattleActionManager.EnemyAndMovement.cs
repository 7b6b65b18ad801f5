/*
 * Runs an enemy's attack movement and then the turn-end steps that bring any battle character
 * back. DoEnemyAction resolves the previous target and starts the BattleManager fade. It then
 * moves the enemy's RectTransform with DOTween in one of three ways: a jump, a step-by-step
 * sequence taken from the magic's ENEMY_ACTION_SEQs, or a default dash-and-return path. Custom
 * steps call ActionSEQ, PlayEnemySubFX (whose FX paths are built point by point by SetPost) and
 * the camera zoom and shake as the sequence plays. WaitBack and WaitBackEnemy end an action and
 * hand control to BattleManager.TurnEndProgress, with Back resetting animator triggers and enemy
 * fading, while ProgressBuffDebuff ages and removes buffs and debuffs by end type. Shared instance
 * state such as _prevSEQ, _ePREVCHARATYPE, _fxSeq, ActionFlg, _blnCancelFlgEnd and _doAssistFlg
 * links these steps.
 */
using DG.Tweening;
using CALBETEC;
using AUDIO;
using BU;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace AM
{
  /// <summary>
  /// バトル時の行動管理
  /// </summary>
  public partial class BattleActionManager : MonoBehaviour
  {
    /// <summary>
    /// 敵のアクション
    /// </summary>
    private void DoEnemyAction()
    {
      SingletonMonoBehaviour<BattleManager>.Ins.SwitchCharaStatus(true);
      // The message text is looked up by the magic's ID, and an empty result means no enemy action
      // message is shown.
      string str = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, this._currentMagic.ID.ToString());
      if (str != "")
        SingletonMonoBehaviour<BattleManager>.Ins.ShowActionMessageEnemy(str);
      // Both forced-target flags stay false unless the magic is ranged; for a ranged magic
      // FORCEPARTYTARGET sets only the party flag, FORCEENEMYTARGET only the enemy flag, and any
      // other value leaves both false.
      bool blnForceParty = false;
      bool blnForceEnemy = false;
      if (this._currentMagic.RANGE)
      {
        switch (this._currentMagic.eFORCETARGET)
        {
          case MAGIC.EFORCETARGET.FORCEPARTYTARGET:
            blnForceParty = true;
            break;
          case MAGIC.EFORCETARGET.FORCEENEMYTARGET:
            blnForceEnemy = true;
            break;
        }
      }
      // SpecialFade receives _fxSeq as it stood before this call, because _fxSeq is only
      // reassigned from _prevSEQ further below.
      this.StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.SpecialFade(this.charaData.SEQ, this._fxSeq, blnForceParty, blnForceEnemy, this._currentMagic.MSGWITEDURATION, this._currentMagic.eFORCETARGET, this._currentMagic.EFADEEFFECT, this.gameObject, COMDATA.ECHARATYPE.ENEMY));
      // The previous target comes from the player list when _ePREVCHARATYPE is PLAYER and from the
      // enemy list otherwise; if _prevSEQ is not below that list's Count, prevTarget stays null
      // and every target-relative move below is skipped.
      GameObject prevTarget = null;
      if (this._ePREVCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
      {
        if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARs.Count > this._prevSEQ)
          prevTarget = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[this._prevSEQ];
      }
      else if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs.Count > this._prevSEQ)
        prevTarget = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[this._prevSEQ];
      // The FX target type, index and FX position are copied from the previous target and the
      // magic.
      this._eFXTARGETCHARATYPE = this._ePREVCHARATYPE;
      this._fxSeq = this._prevSEQ;
      this._fxPos = this._currentMagic.EFXPOS;
      this.gameObject.GetComponent<BattleEnemyManager>().blnAction = true;
      // The Animator is disabled only when a controller is assigned; the movement below is done by
      // DOTween tweens on rect.
      if (this.gameObject.GetComponent<Animator>().runtimeAnimatorController != null)
        this.gameObject.GetComponent<Animator>().enabled = false;
      // These are defaults: the JUMP and default branches overwrite duration with 80% of
      // ENEMYEFFECTWAIT, the default branch sets offsetX to 20 or 80, and the CUSTOM branch uses
      // neither.
      float offsetX = 10f;
      float duration = 0.5f;
      // cY records the local y of the RectTransform before any tween moves it.
      this.cY = this.GetComponent<RectTransform>().localPosition.y;
      switch (this._currentMagic.EENMYACTIONTYPE)
      {
        case MAGIC.EENEMYACTIONTYPE.JUMP:
          this.ActionFlg = true;
          // Example: ENEMYEFFECTWAIT 1.5 gives duration 1.2, so CoWaitFade gets 0.4, the jump home
          // takes 0.6 and the jump toward the target 0.4.
          duration = this._currentMagic.ENEMYEFFECTWAIT * 0.8f;
          this.StartCoroutine(this.CoWaitFade(this.gameObject, 0.0f, 0.2f, duration / 3f));
          this.Event_DashFX(true, COMDATA.EDASHTYPE.L, COMDATA.ECHARATYPE.ENEMY, 0f, 100f);
          this.rect.DOLocalJump(this.charaData.Pos, 240f, 1, duration / 2f).SetEase<Sequence>(Ease.OutCirc).OnComplete<Sequence>(new TweenCallback(this.Landing));
          // The jump toward the target lands 20 units below it and 1 unit lower on z in three
          // hops; it is started right after the jump home on the same rect, and both tweens call
          // Landing on completion.
          if (prevTarget != null)
            this.rect.DOLocalJump(new Vector3(prevTarget.transform.localPosition.x, prevTarget.transform.localPosition.y - 20f, prevTarget.transform.localPosition.z - 1f), 240f, 3, duration / 3f).SetEase<Sequence>(Ease.InOutCirc).OnComplete<Sequence>(new TweenCallback(this.Landing));
          break;
        case MAGIC.EENEMYACTIONTYPE.CUSTOM:
          // Each step of ENEMY_ACTION_SEQs is appended to one DOTween Sequence in list order;
          // nothing moves until Play is called after the loop, so callbacks, moves and intervals
          // run in the order they were appended.
          Sequence sequence = DOTween.Sequence();
          bool zoomFlg = false;
          using (List<MAGIC.EnemyActionSequence>.Enumerator enumerator = this._currentMagic.ENEMY_ACTION_SEQs.GetEnumerator())
          {
            while (enumerator.MoveNext())
            {
              // eac is declared inside the loop body, so each lambda captures its own iteration's
              // step rather than the last one.
              MAGIC.EnemyActionSequence eac = enumerator.Current;
              sequence.AppendCallback(() =>
              {
                this.ActionFlg = eac.ACTION_FLG;
              });
              // Move points are computed while the sequence is built, not when the step plays:
              // SELF adds MOVE_TO_POS to the enemy's position at build time, TARGET adds it to
              // prevTarget's position and is skipped without a target, and DEFAULT uses the home
              // position charaData.Pos with no offset.
              List<Vector3> vector3List = new List<Vector3>();
              if (eac.enemyTargetPOS != null)
              {
                foreach (MAGIC.EnemyTargetPOS enemyTargetPos in eac.enemyTargetPOS)
                {
                  switch (enemyTargetPos.eENEMYACTION_OFFSETPOS)
                  {
                    case MAGIC.EENEMYACTION_OFFSETPOS.SELF:
                      Vector3 localPosition = this.gameObject.transform.localPosition;
                      Vector3 selfPos = localPosition + enemyTargetPos.MOVE_TO_POS;
                      vector3List.Add(selfPos);
                      continue;
                    case MAGIC.EENEMYACTION_OFFSETPOS.TARGET:
                      if (prevTarget == null)
                        continue;
                      Vector3 targetLocalPosition = prevTarget.transform.localPosition;
                      Vector3 targetPos = targetLocalPosition + enemyTargetPos.MOVE_TO_POS;
                      vector3List.Add(targetPos);
                      continue;
                    case MAGIC.EENEMYACTION_OFFSETPOS.DEFAULT:
                      Vector3 defaultPos = new Vector3(this.charaData.Pos.x, this.charaData.Pos.y, this.charaData.Pos.z);
                      Vector3 item = defaultPos;
                      vector3List.Add(item);
                      continue;
                    default:
                      continue;
                  }
                }
              }
              // Zooming on self needs the step's ZOOM flag, camera data and the BattleCamera
              // option; the enemy camera is reset right before the zoom.
              if (eac.ZOOM && eac.PROCAMERADATA != null && SingletonMonoBehaviour<SystemSaveDataManager>.Ins.optionData.BattleCamera)
              {
                // zoomFlg is set while the sequence is built, so later steps can append the zoom
                // reset.
                zoomFlg = true;
                sequence.AppendCallback(() =>
                {
                  SingletonMonoBehaviour<BattleManager>.Ins.ResetEnemyCamera();
                  SingletonMonoBehaviour<BattleManager>.Ins.ZoomCameraSelf(this.gameObject, eac.PROCAMERADATA, this.charaData.enemyData.eSIZE);
                });
              }
              switch (eac.TYPE)
              {
                case MAGIC.EENEMYACTIONSEQTYPE.RETURN:
                  // A RETURN step tweens back to charaData.Pos and then waits another
                  // MOVE_DURATION, so it takes twice MOVE_DURATION in all; e.g. 0.3 gives 0.6
                  // seconds.
                  sequence.Append((Tween) this.rect.DOLocalMove(this.charaData.Pos, eac.MOVE_DURATION, false).SetEase<Tweener>(eac.MOVE_TO_EASE));
                  sequence.AppendInterval(eac.MOVE_DURATION);
                  // The zoom reset is appended only if this step or an earlier one turned zoomFlg
                  // on during building.
                  if (zoomFlg)
                  {
                    sequence.AppendCallback(() => this._cameraManager.ResetZoomRate(this.charaData.enemyData.eSIZE));
                    break;
                  }
                  break;
                case MAGIC.EENEMYACTIONSEQTYPE.MAIN:
                  // A MAIN step runs ActionSEQ and holds for DURATION; with ZOOM_CHANGE and the
                  // camera option on, the camera then zooms onto prevTarget using size M.
                  sequence.AppendCallback(() => this.ActionSEQ());
                  sequence.AppendInterval(eac.DURATION);
                  if (eac.ZOOM_CHANGE && SingletonMonoBehaviour<SystemSaveDataManager>.Ins.optionData.BattleCamera)
                  {
                    sequence.AppendCallback(() => SingletonMonoBehaviour<BattleManager>.Ins.ZoomCameraSelf(prevTarget, eac.PROCAMERADATA, ENEMY.ESIZE.M));
                    break;
                  }
                  break;
                case MAGIC.EENEMYACTIONSEQTYPE.SUB:
                  if (vector3List != null)
                  {
                    // A single point gives a straight DOLocalMove; several points give one
                    // CatmullRom path through them in order over MOVE_DURATION.
                    if (vector3List.Count == 1)
                      sequence.Append((Tween) this.rect.DOLocalMove(vector3List[0], eac.MOVE_DURATION, false).SetEase<Tweener>(eac.MOVE_TO_EASE));
                    else
                      sequence.Append((Tween) this.rect.DOLocalPath(vector3List.ToArray(), eac.MOVE_DURATION, PathType.CatmullRom).SetEase<DG.Tweening.Core.TweenerCore<Vector3, DG.Tweening.Plugins.Core.PathCore.Path, DG.Tweening.Plugins.Options.PathOptions>>(eac.MOVE_TO_EASE));
                  }
                  // After the move, FX_DURATION passes before the sub FX; FX_MOVE decides whether
                  // the FX travels along FXTargetPOS relative to prevTarget or sits on the enemy.
                  // An optional camera shake and a DURATION hold follow.
                  sequence.AppendInterval(eac.FX_DURATION);
                  sequence.AppendCallback(() =>
                  {
                    if (eac.FX_MOVE)
                      this.PlayEnemySubFX(eac.FX, eac.SE, eac.FXTargetPOS, prevTarget, eac.SE_DEFAULT);
                    else
                      this.PlayEnemySubFX(eac.FX, eac.SE, null, null, eac.SE_DEFAULT);
                  });
                  if (eac.CAMERA_SHAKE)
                    sequence.AppendCallback(() => this.ShakeCamera(eac.CAMERA_SHAKE_DURATION, eac.CAMERA_SHAKE_STRENGTH, eac.CAMERA_SHAKE_VIBERATION));
                  sequence.AppendInterval(eac.DURATION);
                  break;
                case MAGIC.EENEMYACTIONSEQTYPE.SUB_JUMP:
                  // A SUB_JUMP step jumps only to the first collected point using JUMP_POWER,
                  // JUMP_COUNT and JUMP_DURATION; with no points the jump is skipped but the FX,
                  // shake and hold are still appended.
                  if (vector3List != null && vector3List.Count > 0)
                    sequence.Append((Tween) this.rect.DOLocalJump(vector3List[0], eac.JUMP_POWER, eac.JUMP_COUNT, eac.JUMP_DURATION, false).SetEase<Sequence>(eac.MOVE_TO_EASE));
                  sequence.AppendInterval(eac.FX_DURATION);
                  sequence.AppendCallback(() =>
                  {
                    if (eac.FX_MOVE)
                      this.PlayEnemySubFX(eac.FX, eac.SE, eac.FXTargetPOS, prevTarget, eac.SE_DEFAULT);
                    else
                      this.PlayEnemySubFX(eac.FX, eac.SE, null, null, eac.SE_DEFAULT);
                  });
                  if (eac.CAMERA_SHAKE)
                    sequence.AppendCallback(() => this.ShakeCamera(eac.CAMERA_SHAKE_DURATION, eac.CAMERA_SHAKE_STRENGTH, eac.CAMERA_SHAKE_VIBERATION));
                  sequence.AppendInterval(eac.DURATION);
                  break;
              }
            }
          }
          sequence.Play<Sequence>();
          break;
        default:
          // When OUT is set the enemy only swings 20 units right of its home and back over half
          // the duration, never reaching the target.
          duration = this._currentMagic.ENEMYEFFECTWAIT * 0.8f;
          if (this._currentMagic.OUT)
          {
            offsetX = 20f;
            this.rect.DOLocalPath(new Vector3[2]
            {
              new Vector3(this.charaData.Pos.x + offsetX, this.charaData.Pos.y, this.charaData.Pos.z),
              new Vector3(this.charaData.Pos.x, this.charaData.Pos.y, this.charaData.Pos.z)
            }, duration / 2f, PathType.CatmullRom).SetEase<DG.Tweening.Core.TweenerCore<Vector3, DG.Tweening.Plugins.Core.PathCore.Path, DG.Tweening.Plugins.Options.PathOptions>>(Ease.OutCirc);
            this.StartCoroutine(this.WaitAction(duration / 2f));
            break;
          }
          // Otherwise it dashes to 80 units left of the target's home position and returns home
          // along one CatmullRom path over the full duration; e.g. ENEMYEFFECTWAIT 1 gives 0.8
          // seconds, with WaitAction started at 0.4.
          if (SingletonMonoBehaviour<SystemSaveDataManager>.Ins.optionData.BattleCamera)
            SingletonMonoBehaviour<BattleManager>.Ins.ResetEnemyCamera();
          offsetX = 80f;
          // Without a previous target no path is played, but WaitAction still starts.
          if (prevTarget != null)
          {
            this.rect.DOLocalPath(new Vector3[2]
            {
              new Vector3(prevTarget.GetComponent<BattleActionManager>().charaData.Pos.x - offsetX, prevTarget.GetComponent<BattleActionManager>().charaData.Pos.y, prevTarget.GetComponent<BattleActionManager>().charaData.Pos.z),
              new Vector3(this.charaData.Pos.x, this.charaData.Pos.y, this.charaData.Pos.z)
            }, duration, PathType.CatmullRom).SetEase<DG.Tweening.Core.TweenerCore<Vector3, DG.Tweening.Plugins.Core.PathCore.Path, DG.Tweening.Plugins.Options.PathOptions>>(Ease.InOutCirc);
          }
          this.StartCoroutine(this.WaitAction(duration / 2f));
          break;
      }
    }

    /// <summary>
    /// 敵FXをプレイ
    /// </summary>
    /// <param name="fx"></param>
    /// <param name="se"></param>
    /// <param name="enemyFXTargetPOS"></param>
    /// <param name="targetobj"></param>
    public void PlayEnemySubFX(
      GameObject fx,
      AudioClip se,
      MAGIC.EnemyFXTargetPOS enemyFXTargetPOS = null,
      GameObject targetobj = null,
      ESE se_default = ESE.NONE)
    {
      // With no fx prefab only the sound part runs.
      if (fx != null)
      {
        GameObject fxObject = UnityEngine.Object.Instantiate<GameObject>(fx);
        // A moving FX is parented to the BattleManager transform and follows a path of two or
        // three points: the start from FX_OFFSETPOS_FROM, a center when FX_OFFSETPOS_CENTER is not
        // NONE, and the end; it is placed on the first point before the path tween starts.
        if (enemyFXTargetPOS != null)
        {
          fxObject.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform);
          List<Vector3> path = new List<Vector3>();
          this.SetPost(ref path, targetobj, enemyFXTargetPOS.FX_OFFSETPOS_FROM, enemyFXTargetPOS.MOVE_FROM_POS);
          fxObject.GetComponent<Transform>().localPosition = path[0];
          if (enemyFXTargetPOS.FX_OFFSETPOS_CENTER != MAGIC.EENEMYACTION_OFFSETPOS.NONE)
            this.SetPost(ref path, targetobj, enemyFXTargetPOS.FX_OFFSETPOS_CENTER, enemyFXTargetPOS.MOVE_CENTER_POS, enemyFXTargetPOS.MOVE_CENTER_RANDOM);
          this.SetPost(ref path, targetobj, enemyFXTargetPOS.FX_OFFSETPOS_TO, enemyFXTargetPOS.MOVE_TO_POS);
          fxObject.GetComponent<Transform>().DOLocalPath(path.ToArray(), enemyFXTargetPOS.DURATION, PathType.CatmullRom).SetEase<DG.Tweening.Core.TweenerCore<Vector3, DG.Tweening.Plugins.Core.PathCore.Path, DG.Tweening.Plugins.Options.PathOptions>>(enemyFXTargetPOS.MOVE_TO_EASE);
        }
        else
        {
          // A fixed FX is parented to the enemy and placed at its local origin.
          fxObject.transform.SetParent(this.gameObject.transform);
          fxObject.transform.localPosition = Vector3.zero;
        }
        fxObject.GetComponent<ParticleSystem>().Play();
      }
      // When se_default is NONE the given clip is played; otherwise the clip whose ID matches
      // se_default is looked up in the audio master, and nothing plays when no entry matches.
      if (se_default == ESE.NONE)
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(se, 1f);
      else if (SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count<AudioSEClips>((Func<AudioSEClips, bool>) (c => c.ID == se_default)) > 0)
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find((Predicate<AudioSEClips>) (c => c.ID == se_default)).CLIP, 1f);
    }

    /// <summary>
    /// Pos設定
    /// </summary>
    /// <param name="path"></param>
    /// <param name="target"></param>
    /// <param name="eENEMYACTION_OFFSETPOS"></param>
    /// <param name="offset"></param>
    /// <param name="centerrondam"></param>
    public void SetPost(
      ref List<Vector3> path,
      GameObject target,
      MAGIC.EENEMYACTION_OFFSETPOS eENEMYACTION_OFFSETPOS,
      Vector3 offset,
      float centerrondam = 0.0f)
    {
      // Appends at most one point: the base is the enemy's current position (SELF), the target's
      // current position (TARGET) or the home charaData.Pos (DEFAULT), plus the offset's x and y;
      // any other value adds nothing. The offset's z is dropped, so the base z is kept.
      switch (eENEMYACTION_OFFSETPOS)
      {
        case MAGIC.EENEMYACTION_OFFSETPOS.SELF:
          Vector3 localPosition = this.gameObject.transform.localPosition;
          // The FTDRandom.Range term is added to y only; with centerrondam 0 both of its arguments
          // are 0.
          Vector3 selfPos = localPosition + new Vector3(offset.x, offset.y + FTDRandom.Range(Mathf.Abs(centerrondam), centerrondam));
          path.Add(selfPos);
          break;
        case MAGIC.EENEMYACTION_OFFSETPOS.TARGET:
          Vector3 targetLocalPosition = target.transform.localPosition;
          Vector3 targetPos = targetLocalPosition + new Vector3(offset.x, offset.y + FTDRandom.Range(Mathf.Abs(centerrondam), centerrondam));
          path.Add(targetPos);
          break;
        case MAGIC.EENEMYACTION_OFFSETPOS.DEFAULT:
          Vector3 defaultPos = new Vector3(this.charaData.Pos.x, this.charaData.Pos.y, this.charaData.Pos.z);
          Vector3 item = defaultPos + new Vector3(offset.x, offset.y + FTDRandom.Range(Mathf.Abs(centerrondam), centerrondam));
          path.Add(item);
          break;
      }
    }

    /// <summary>
    /// バフデバフ進める
    /// </summary>
    /// <param name="eENDTYPE"></param>
    public void ProgressBuffDebuff(BU.EENDTYPE eENDTYPE)
    {
      UnityEngine.Debug.Log((object) string.Format("=>Call ProgressBuffDebuff eENDTYPE {0}", (object) eENDTYPE));
      // When no party member is alive, nothing is aged, ended or removed.
      if (this.GetComponentInParent<BattleManager>().LivePartySEQs.Count == 0)
      {
        UnityEngine.Debug.Log((object) "ProgressBuffDebuff 全滅");
      }
      else
      {
        // Only entries whose ENDTYPE matches the argument are aged: TURNSTARTCLEAR drops to 0 at
        // once, while other end types except NONE lose one turn, never going below 0, and are
        // reported to the gimmick manager.
        foreach (COMDATA.BUFFDEBUFF buffDEbuff in this.charaData.BuffDEBuffs)
        {
          if (buffDEbuff.ENDTYPE == eENDTYPE)
          {
            if (buffDEbuff.ENDTYPE == BU.EENDTYPE.TURNSTARTCLEAR)
              buffDEbuff.TURN = 0;
            else if (buffDEbuff.ENDTYPE != BU.EENDTYPE.NONE)
            {
              if (0 < buffDEbuff.TURN)
                --buffDEbuff.TURN;
              SingletonMonoBehaviour<GIMMICK.BattleGimmickManager>.Ins.GimmickTurnCount(buffDEbuff, this.charaData);
            }
          }
        }
        // This pass runs end effects for every entry at 0 turns, including entries the first pass
        // did not touch; it has to come before RemoveAll, which drops those entries.
        foreach (COMDATA.BUFFDEBUFF buffDEbuff in this.charaData.BuffDEBuffs)
        {
          if (buffDEbuff.TURN == 0)
          {
            switch (buffDEbuff.vALUTYPE)
            {
              case BU.EVALUTYPE_BUFFDEBUFF.TURN_SKIP:
                this.charaData.TurnSkipFlg = false;
                continue;
              case BU.EVALUTYPE_BUFFDEBUFF.TAKE_AWAY:
                this.StopTakeAwasy(this.gameObject);
                continue;
              default:
                continue;
            }
          }
        }
        // Entries at 0 turns are removed unless PermanenceFlg or GimickFinish is set; e.g. a
        // matching entry at TURN 1 goes to 0 above and is removed here.
        this.charaData.BuffDEBuffs.RemoveAll((Predicate<COMDATA.BUFFDEBUFF>) (bd => bd.TURN == 0 && !bd.PermanenceFlg && !bd.GimickFinish));
      }
    }

    /// <summary>
    /// ターゲットＹ調整取得
    /// </summary>
    /// <param name="eSIZE"></param>
    /// <param name="movepos"></param>
    /// <returns></returns>
    public float GetTargetYAdjust(ENEMY.ESIZE eSIZE, bool movepos = false)
    {
      float targetYadjust = 0.0f;
      ENEMY.ESIZE esize = eSIZE;
      // With movepos, sizes whose underlying enum value is 1 or 2 are treated as L: subtracting 1
      // and casting to uint turns 1 and 2 into 0 and 1, while 0 wraps to a very large number and
      // fails the test.
      if (movepos && (uint) (esize - 1) <= 1U)
        esize = ENEMY.ESIZE.L;
      // Examples: SS gives -80, S and M give 30, L and OBJ give 5, LAV gives 500; any size not
      // listed gives 0.
      switch (esize)
      {
        case ENEMY.ESIZE.SS:
          targetYadjust = -80f;
          break;
        case ENEMY.ESIZE.S:
        case ENEMY.ESIZE.M:
          targetYadjust = 30f;
          break;
        case ENEMY.ESIZE.L:
        case ENEMY.ESIZE.OBJ:
          targetYadjust = 5f;
          break;
        case ENEMY.ESIZE.LL:
          targetYadjust = -13f;
          break;
        case ENEMY.ESIZE.XLL:
          targetYadjust = 150f;
          break;
        case ENEMY.ESIZE.LAV:
          targetYadjust = 500f;
          break;
        default:
          targetYadjust = 0.0f;
          break;
      }
      return targetYadjust;
    }

    /// <summary>
    /// ターゲットＸ調整取得
    /// </summary>
    /// <param name="eSIZE"></param>
    /// <param name="movepos"></param>
    /// <returns></returns>
    public float GetTargetXAdjust(ENEMY.ESIZE eSIZE, bool movepos = false)
    {
      // Only L, LL, XLL and LAV get an x shift; every other size returns 0.
      switch (eSIZE)
      {
        case ENEMY.ESIZE.L:
          return 10f;
        case ENEMY.ESIZE.XLL:
          return 120f;
        case ENEMY.ESIZE.LL:
          return 20f;
        case ENEMY.ESIZE.LAV:
          return 150f;
        default:
          return 0.0f;
      }
    }

    /// <summary>
    /// GoDash
    /// </summary>
    /// <returns></returns>
    public IEnumerator GoDash()
    {
      // The pending triggers are cleared before dash is set, so dash is the only trigger left;
      // short 0.02-second waits come before and after.
      yield return (object) new WaitForSeconds(0.02f);
      this.ResetTriggers(this.GetComponent<Animator>());
      this.gameObject.GetComponent<Animator>().SetTrigger("dash");
      yield return (object) new WaitForSeconds(0.02f);
    }

    /// <summary>
    /// 歩く
    /// </summary>
    /// <param name="count"></param>
    /// <param name="wait"></param>
    /// <returns></returns>
    public IEnumerator CoSteps(int count = 2, float wait = 0.2f)
    {
      // One step sound plays per iteration, each followed by the wait; the defaults give two
      // sounds over 0.4 seconds, and a count of 0 plays none.
      for (int i = 0; i < count; ++i)
      {
        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.STEP_A);
        yield return (object) new WaitForSeconds(wait);
      }
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void Back()
    {
      UnityEngine.Debug.Log((object) "Call Back");
      // Only player characters restore the enemies' fading when coming back.
      if (this.charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
        this.SetEnemyFade();
      this.BackFlg = true;
      this.ActionFlg = false;
      // Triggers are cleared in both branches; a guarding character then gets guard_n, a living
      // one ready, and a dead one no trigger.
      if (this.charaData.GuardFlg)
      {
        this.ResetTriggers(this.GetComponent<Animator>());
        this.GetComponent<Animator>().SetTrigger("guard_n");
      }
      else
      {
        this.ResetTriggers(this.GetComponent<Animator>());
        if (!this.charaData.DeathFlg)
        {
          UnityEngine.Debug.Log((object) "Call Ready");
          this.GetComponent<Animator>().SetTrigger("ready");
        }
      }
      this.ActionFlg_DODGE = false;
    }

    /// <summary>
    /// 仮の敵フェードを設定
    /// </summary>
    private void SetEnemyHalfFade()
    {
      // Runs only while _goDashFlg is set; the reference enemy is the one at _prevSEQ.
      if (!this._goDashFlg)
        return;
      CHAR.CharaData targetData = GetBattleActionManager(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[this._prevSEQ]).charaData;
      foreach (GameObject bcharenemyObj in SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs)
      {
        CHAR.CharaData otherData = GetBattleActionManager(bcharenemyObj).charaData;
        // The reference enemy is drawn fully opaque; enemies whose home y is below its home y are
        // dimmed to grey at alpha 0.2 and flagged FadeHalf_FLG, and the rest keep their colour.
        if (targetData.SEQ == otherData.SEQ)
        {
          bcharenemyObj.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
          bcharenemyObj.GetComponent<BattleActionManager>().FadeHalf_FLG = false;
        }
        else if ((double) targetData.Pos.y > (double) otherData.Pos.y)
        {
          bcharenemyObj.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 0.2f);
          bcharenemyObj.GetComponent<BattleActionManager>().FadeHalf_FLG = true;
        }
      }
    }

    /// <summary>
    /// 敵のフェードを設定
    /// </summary>
    private void SetEnemyFade()
    {
      // FadeHalf_FLG is cleared on every enemy, but only living enemies are reset to opaque white,
      // so dead ones keep their current colour.
      foreach (GameObject bcharenemyObj in SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs)
      {
        bcharenemyObj.GetComponent<BattleActionManager>().FadeHalf_FLG = false;
        if (!GetBattleActionManager(bcharenemyObj).charaData.DeathFlg)
          bcharenemyObj.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
      }
    }

    /// <summary>
    /// アクション終了
    /// </summary>
    public void ActionEnd()
    {
      UnityEngine.Debug.Log((object) "=> Call ActionEnd ");
      // The turn is handed to BattleManager first, and the cancel flag is cleared only after that
      // call returns.
      SingletonMonoBehaviour<BattleManager>.Ins.TurnEndProgress(this.gameObject);
      this._blnCancelFlgEnd = false;
    }

    /// <summary>
    /// 待機バック
    /// </summary>
    public void WaitBack()
    {
      UnityEngine.Debug.Log((object) "=> Call WaitBack");
      // The sprite goes back to the player default sorting order before any return move.
      this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = this._systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.PlayersortingOrderDef;
      // A dead character ends the action at once without moving back.
      if (this.charaData.DeathFlg)
      {
        this._blnCancelFlgEnd = false;
        this.ActionEnd();
      }
      else
      {
        if (this._doAssistFlg)
          this._doAssistFlg = false;
        // When no enemy is alive on the last wave, the action also ends without the return move.
        if (SingletonMonoBehaviour<BattleManager>.Ins.LiveEnemySEQs.Count == 0 && SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.WaveCount == SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.WaveAll)
        {
          this._blnCancelFlgEnd = false;
          this.ActionEnd();
        }
        else if (this._blnCancelFlgEnd)
        {
          // A cancelled action snaps back to battlePOS in 0.01 seconds without the back animation,
          // then calls Back and TurnEndProgress.
          this._blnCancelFlgEnd = false;
          this.rect.DOLocalMove(this.battlePOS, 0.01f, false).SetEase<Tweener>(Ease.InSine).OnComplete<Tweener>(() =>
          {
            this.Back();
            SingletonMonoBehaviour<BattleManager>.Ins.TurnEndProgress(this.gameObject);
          });
        }
        else
        {
          this._blnCancelFlgEnd = false;
          // A normal return sets the back trigger, plays the swish, and tweens to battlePOS; Back
          // and TurnEndProgress run in OnComplete, so the turn advances only once the character is
          // home.
          this.ResetTriggers(this.GetComponent<Animator>());
          this.gameObject.GetComponent<Animator>().SetTrigger("back");
          SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.BACK_SWISH);
          if (this._doAssistFlg)
            this.rect.DOLocalMove(this.battlePOS, 0.01f, false).SetEase<Tweener>(Ease.InQuad).OnComplete<Tweener>(() =>
            {
              this.Back();
              SingletonMonoBehaviour<BattleManager>.Ins.TurnEndProgress(this.gameObject);
            });
          else
            this.rect.DOLocalMove(this.battlePOS, 0.5f, false).SetEase<Tweener>(Ease.InQuad).OnComplete<Tweener>(() =>
            {
              this.Back();
              SingletonMonoBehaviour<BattleManager>.Ins.TurnEndProgress(this.gameObject);
            });
        }
      }
    }

    /// <summary>
    /// 待機バック敵
    /// </summary>
    public void WaitBackEnemy()
    {
      UnityEngine.Debug.Log((object) "=> Call WaitBackEnemy");
      // An assisting enemy only has its assist flag cleared and does not advance the turn;
      // otherwise TurnEndProgress is called. In both cases ActionFlg is cleared and the sprite
      // trail is switched off.
      if (this._doAssistFlg)
        this._doAssistFlg = false;
      else
        SingletonMonoBehaviour<BattleManager>.Ins.TurnEndProgress(this.gameObject);
      this.ActionFlg = false;
      this.gameObject.GetComponent<Trail2D.SpriteTrail>().enabled = false;
    }
  }
}
