/*
 * Resolves one hit of the current magic on its targets and drives the effects around it. The code
 * spawns particle effects, computes damage, pops floating numbers and text, shakes the characters
 * that were hit, changes the global time scale and records stolen magic. Event_Effect is the hub:
 * it positions the effect for the single target at _fxSeq, or for every eligible member of one
 * side when the magic has RANGE set. It then calls CalcDamage and starts the coroutine PopDamge of
 * each target's BattleActionManager. The shared fields _currentMagic, _fxSeq, _eFXTARGETCHARATYPE
 * and _fxPos must be set before any Event_ method runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CHAR;
using AUDIO;
using COMDATA;
using DamageNumbersPro;
using DG.Tweening;
using CALBETEC;
using MAGIC;
using TMPro;
using GIMMICK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

namespace AM {
public partial class BattleActionManager:MonoBehaviour {
  void ActionStealMagic(CharaData targetcharaData) {
    // Picks one random slot of the target's TmpDeck. The deck must not be empty, because
    // TmpDeck[rnd] is read right after.
    int rnd = FTDRandom.Range(0, targetcharaData.PlayerData.TmpDeck.Count());

    // Builds the popup text by filling VALUE in the localized steal-success format with the stolen
    // magic's localized name. The popup is titled with the current magic's name.
    StringConv tmpConv = new StringConv();
    tmpConv.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_STEAL_SUCCESS);
    tmpConv.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, targetcharaData.PlayerData.TmpDeck[rnd].EMAGICID.ToString());
    string popText = SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(tmpConv);
    SingletonMonoBehaviour<BattleGimmickManager>.Ins.GimmickTextPop(SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, _currentMagic.ID.ToString()), popText);

    // Records the steal in the temporary battle save data, together with this character as
    // EnemyData.
    StealClass tmpSc = new StealClass();
    tmpSc.eSTEAL_TYPE = ESTEAL_TYPE.MAGIC;
    tmpSc.MagicSlotData = targetcharaData.PlayerData.TmpDeck[rnd];
    tmpSc.EnemyData = this.charaData;
    _saveData.tmpBattleData.StealDatas.Add(tmpSc);

    // The hand card is matched by UID before RemoveAt, because after removal the index rnd would
    // point at a different slot. A matching card is flagged empty rather than removed.
    var targetCard = targetcharaData.PlayerData.HandCard.Find(hc => (hc.UID == targetcharaData.PlayerData.TmpDeck[rnd].UID));
    if (targetCard != null) {
      targetCard.EmptyFlg = true;
    }

    targetcharaData.PlayerData.TmpDeck.RemoveAt(rnd);
  }

  void ActionCheck(CharaData targetCharaData, int ComboValue) {
    // Any nonzero combo value, including a negative one, marks this attacker as chaining.
    if (ComboValue != 0) {
      this.charaData.actionData.CombChainFlg = true;
    }

    // The block checks apply only to physical magic against a target whose block is active and has
    // a value.
    if (_currentMagic.MAIN_MAGICKIND != EMAGICKIND.PHYSICAL) {
      return;
    }

    if (targetCharaData.blockPrm.BlockFlg == false) {
      return;
    }

    if (targetCharaData.blockPrm.BlockValueFlg == false) {
      return;
    }

    // The two checks are independent. A zero _totalDmg marks the target as having blocked, and a
    // BlockValue of zero marks this attacker as having broken the block, so both flags can be set
    // on one hit.
    if (_totalDmg == 0) {
      targetCharaData.actionData.BlockFlg = true;
    }

    if (targetCharaData.blockPrm.BlockValue == 0) {
      this.charaData.actionData.BlockBreakFlg = true;
    }
  }

  /// <summary>
  /// Starts a per-target range effect after its stagger delay. WaitForSeconds runs on scaled time,
  /// so an active slow-down stretches the delay.
  /// </summary>
  public IEnumerator PlayRangeFX(GameObject fx, float wait) {
    yield return new WaitForSeconds(wait);
    StartCoroutine(this.PlayActionSE(true));
    if (fx != null) {
      var ps = fx.GetComponent<ParticleSystem>();
      ps.Play();
    }
  }

  /// <summary>
  /// These three handlers set the global Time.timeScale. A slow-down affects every scaled wait,
  /// animation and tween until Event_TimeNormal restores 1.0.
  /// </summary>
  public void Event_TimeSlow_ALT() {
    Time.timeScale = 0.2f;
  }

  public void Event_TimeSlow() {
    Time.timeScale = 0.1f;
  }

  public void Event_TimeNormal() {
    Time.timeScale = 1.0f;
  }

  public void Event_ComboFade() {
    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.COMBO_HIT, false, 0, 1f);
    // The fade lasts as long as the current magic's MSGWITEDURATION value.
    StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.ComboFade(_currentMagic.MSGWITEDURATION));
  }

  public void Event_UnisonFade() {
    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_charge_fire_l, false, 0, 1f);
    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_twinkl, false, 0, 1f);
    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.COMBO_HIT, false, 0, 1f);
    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_adv_zoomin, false, 0, 1f);
    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.DUNGEON_ENTRY, false, 0, 1f);

    // Five sound effects are layered at once before the unison fade starts.
    StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.UnisonFade(_currentMagic.MSGWITEDURATION));
  }

  public void Event_NomalFade() {
    StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.NomalFade(0.7f));
  }

  public void Event_SpecialFade() {
    // Both flags stay false unless the magic has RANGE set and forces a party or enemy target.
    var _partyFlg = false;
    var _enemyFlg = false;

    if(_currentMagic.RANGE == true) {
      switch(_currentMagic.eFORCETARGET) {
        case EFORCETARGET.FORCEPARTYTARGET: {
            _partyFlg = true;
            break;
          }
        case EFORCETARGET.FORCEENEMYTARGET: {
            _enemyFlg = true;
            break;
          }
      }
    }

    var magicDuration = _currentMagic.MSGWITEDURATION;

    // ECHARATYPE.PLAYER is passed whatever side this character is on.
    StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.SpecialFade(charaData.SEQ, _fxSeq, _partyFlg, _enemyFlg, magicDuration, _currentMagic.eFORCETARGET, _currentMagic.EFADEEFFECT, gameObject, ECHARATYPE.PLAYER));
  }

  /// <summary>
  /// Pauses for 0.1 s, then slows time to 0.1. Since the wait is also scaled, the default 0.05 s
  /// lasts about 0.5 s of real time before the scale returns to 1.
  /// </summary>
  public IEnumerator CoHitStop(float wait = 0.05f) {

    yield return new WaitForSeconds(0.1f);

    Time.timeScale = 0.1f;
    yield return new WaitForSeconds(wait);
    Time.timeScale = 1f;

    yield break;
  }

  public void Event_Pick() {
    // Slides the targeted enemy to 120 units left of this object's local x over 0.4 s. Player
    // targets are ignored.
    if (this._eFXTARGETCHARATYPE == ECHARATYPE.ENEMY) {
      // The null test uses Unity's overloaded equality, so a destroyed enemy object also counts as
      // null.
      if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq] != null) {
        SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].transform.
          DOLocalMove(new Vector3(gameObject.transform.localPosition.x - 120f, gameObject.transform.localPosition.y), 0.4f).
          SetEase(Ease.OutSine);
      }
    }
  }

  public void Event_Pick_Back() {
    if (this._eFXTARGETCHARATYPE == ECHARATYPE.ENEMY) {
      if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq] != null) {
        // Returns the enemy to its stored charaData.Pos, the counterpart of Event_Pick, in 0.35 s.
        SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].transform.
          DOLocalMove(new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.Pos.x,
              SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.Pos.y), 0.35f).
          SetEase(Ease.OutCirc);
      }
    }
  }

  /// <summary>
  /// Delayed pop without a status text and without the damage shake, because ondamage is passed as
  /// false.
  /// </summary>
  public IEnumerator WaitPopDamage(GameObject C, string Dmg, EMAGICKIND eMAGICKIND, float wait = 1f, bool injury = false) {
    yield return new WaitForSeconds(wait);
    PopDamge(C, Dmg, eMAGICKIND, "", false, injury);
  }

  /// <summary>
  /// Pops a number above C with a colour chosen by magic kind. Players are offset 25 units down and
  /// others 40, with z set to 1. C must carry a BattleActionManager.
  /// </summary>
  public void PopDamge(GameObject C, string Dmg, EMAGICKIND eMAGICKIND, string DS = "", bool ondamage = true, bool injury = false, Vector3? PopOffset = default) {
    Color fontColor;
    Vector3 PopPos = new();
    fontColor = SingletonMonoBehaviour<UtilityManager>.Ins.GetBattleTextFontColor(eMAGICKIND);
    if (C.GetComponent<BattleActionManager>().charaData.eCHARATYPE == ECHARATYPE.PLAYER) {
      PopPos = new Vector3(C.GetComponent<Transform>().localPosition.x, C.GetComponent<Transform>().localPosition.y - 25, 1);
    } else {
      PopPos = new Vector3(C.GetComponent<Transform>().localPosition.x, C.GetComponent<Transform>().localPosition.y - 40, 1);
    }


    // The colour and font are applied to numberPrefab even when the injury prefab is spawned. That
    // prefab instead receives fontColor directly at Spawn.
    SingletonMonoBehaviour<BattleManager>.Ins.numberPrefab.SetColor(fontColor);
    SingletonMonoBehaviour<BattleManager>.Ins.numberPrefab.SetFontMaterial(FontManager.Ins.currentMainFont);

    if (injury == true) {
      SingletonMonoBehaviour<BattleManager>.Ins.numberInjuryPrefab.Spawn(PopPos, Dmg, fontColor);
    } else {
      SingletonMonoBehaviour<BattleManager>.Ins.numberPrefab.Spawn(PopPos, Dmg);
    }

    if (ondamage == true) {
      C.GetComponent<BattleActionManager>().OnDamageEffect(EDAMGETYPE.DEBUFF, 0.2f, ECRACKTYPE.NO);
    }

    var targetCharaData = C.GetComponent<BattleActionManager>().charaData;

    // An empty DS means no status text. PopOffset is only forwarded to PopOther.
    if (DS != "") {
      StartCoroutine(PopOther(targetCharaData.eCHARATYPE, targetCharaData.SEQ, DS, eMAGICKIND, 0.2f, 0f, 1.8f, 26, 0.05f, null, PopOffset));
    }
  }

  /// <summary>
  /// Coroutine pop for one target. The instance it runs on is the one whose DamageCount stacks the
  /// numbers, and Event_Effect invokes it on the target's own BattleActionManager.
  /// </summary>
  public IEnumerator PopDamge(ECHARATYPE eCHARATYPE, Magic magic, int SEQ, string Dmg, EELEMENT eELEMNT, EMAGICTYPE tYPE, List<MagicSubKindData> sUB_KINDs, string WR, string DS, float wait = 0f, EDAMGETYPE eDAMGETYPE = EDAMGETYPE.NOMAL, float shakewait = 0.1f, bool shooting = false, ECRACKTYPE cracktype = ECRACKTYPE.NO) {
    yield return new WaitForSeconds(wait);
    Color fontColor;
    Vector3 PopPos = new();
    fontColor = SingletonMonoBehaviour<UtilityManager>.Ins.GetBattleTextFontColor(magic.MAIN_MAGICKIND);

    if (eCHARATYPE == ECHARATYPE.PLAYER) {
      // A player's number sits 20 units below its BCHARs transform. Enemy numbers use the stored
      // Pos plus the enemy's FX adjustments.
      PopPos = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[SEQ].GetComponent<Transform>().localPosition.x, SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[SEQ].GetComponent<Transform>().localPosition.y - 20, 1);
    } else {
      var popOffY = 0f;
      int popStackOffset;
      // Cycles the stack height every ten pops: the offset is (DamageCount mod 10) × 15. For
      // example, DamageCount 13 gives 13 − 10 = 3, so 45 units; 7 gives 105. The eleventh number
      // therefore starts back at the base height.
      if (DamageCount >= 10) {
        popStackOffset = (int)(DamageCount - Mathf.Floor(DamageCount / 10) * 10) * 15;
      } else {
        popStackOffset = DamageCount * 15;
      }

      PopPos = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().charaData.Pos.x
          + SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustX,
          SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ].transform.localPosition.y - 20 + popStackOffset + popOffY
          + SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustY,
          1);
    }

    SingletonMonoBehaviour<BattleManager>.Ins.numberPrefab.SetColor(fontColor);
    SingletonMonoBehaviour<BattleManager>.Ins.numberPrefab.SetFontMaterial(FontManager.Ins.currentMainFont);
    SingletonMonoBehaviour<BattleManager>.Ins.numberPrefab.Spawn(PopPos, Dmg);
    // Incremented after the spawn, so the first pop after a reset sits at offset 0.
    DamageCount++;

    if (magic.MAIN_MAGICKIND == EMAGICKIND.PHYSICAL) {
      // No shake for a "0" damage string or for the status literal compared here. For enemies,
      // magic flagged EROTEFLG or EJUMPFLG also skips the shake.
      if (Dmg != "0" && DS != "ガード") {
        if (eCHARATYPE == ECHARATYPE.PLAYER) {
          SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[SEQ].GetComponent<BattleActionManager>().OnDamageEffect(eDAMGETYPE, shakewait, cracktype);
        } else {
          if (!magic.EROTEFLG && !magic.EJUMPFLG) {
            SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().OnDamageEffect(eDAMGETYPE, 0.2f, cracktype);
          }
        }
      }
    }

    // Waits the same wait a second time, so debuff handling follows the number by another delay of
    // equal length.
    yield return new WaitForSeconds(wait);

    if (sUB_KINDs != null) {
      // A DEBUFF sub-kind shakes the target again. Players keep the hit's damage type and enemies
      // always use DEBUFF. In this overload, DS text is shown only for debuff magic.
      if (sUB_KINDs.FindIndex(sk => sk.eMAGIC_SUB_KIND == EMAGIC_SUB_KIND.DEBUFF) != -1) {
        if (eCHARATYPE == ECHARATYPE.PLAYER) {
          SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[SEQ].GetComponent<BattleActionManager>().OnDamageEffect(eDAMGETYPE, 0.2f, ECRACKTYPE.NO);
        } else {
          SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[SEQ].GetComponent<BattleActionManager>().OnDamageEffect(EDAMGETYPE.DEBUFF, 0.2f, ECRACKTYPE.NO);
        }

        if (DS != "") {
          StartCoroutine(PopOther(eCHARATYPE, SEQ, DS, magic.MAIN_MAGICKIND, 0.2f, 0f, 1.8f, 26, 0.05f));
        }
      }
    }
  }

  public void Event_Effect() {
    var DS = "";
    var WR = "";
    Debug.Log("------Event_EffectPOS" + gameObject.transform.localPosition.x.ToString());

    Debug.Log(_currentMagic.ACT + "アニメーションからエフェクトが呼ばれたよ@@@@@");
    List<AudioSEClips> audioSEClips ;
    // _cosHit counts calls to this method and is passed to ChangeEX for physical magic that has
    // extra effects.
    _cosHit++;

    // The magic's own SE is used when SE_DEFAULT is DEFAULT. Otherwise clips are looked up in the
    // audio master. When the main clip is missing, _actClip keeps its previous value and the sub
    // clip is not looked at.
    if (_currentMagic.SE_DEFAULT == ESE.DEFAULT) {
      _actClip = _currentMagic.SE;
    } else {
      audioSEClips =
          SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Where(c => c.ID == _currentMagic.SE_DEFAULT).ToList();
      if (audioSEClips.Count() > 0) {
        _actClip = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find(c => c.ID == _currentMagic.SE_DEFAULT).CLIP;

        audioSEClips =
          SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Where(c => c.ID == _currentMagic.SE_DEFAULT_SUB).ToList();
        if (audioSEClips.Count() > 0) {
          _actClipSub = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find(c => c.ID == _currentMagic.SE_DEFAULT_SUB).CLIP;
        } else {
          _actClipSub = null;
        }
      }
    }

    var posAdjY = 0f;
    var posAdjX = 0f;

    // Enemy targets carry FX offsets that shift effect placement. For player targets both stay 0.
    if (_eFXTARGETCHARATYPE == ECHARATYPE.ENEMY) {
      posAdjY = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustY;
      posAdjX = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustX;
    }

    if (!_currentMagic.RANGE) {
      // Physical magic always counts a hit and needs an FX prefab when it has no FXEXs.
      // Non-physical magic without FX still deals damage below.
      if (_currentMagic.MAIN_MAGICKIND == EMAGICKIND.PHYSICAL) {
        _hitCounter++;

        if (_currentMagic.FXEXs.Count > 0) {
          ChangeEX(_cosHit);
        } else {
          _mainEffect = Instantiate(_currentMagic.FX);
          _mainEffect.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform, false);
        }
      } else {
        if (_currentMagic.FX == null) {
          _mainEffect = null;
        } else {
          _mainEffect = Instantiate(_currentMagic.FX);
          _mainEffect.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform, false);
        }
      }

      var FX = _mainEffect;
      var Draw = false;
      // A dead enemy target gets neither an effect nor damage. Player targets are always
      // processed.
      if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER) {
        Draw = true;
      } else {
        if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.DeathFlg == false) {
          Draw = true;
        }
      }

      if (Draw) {
        if (FX != null) {
          switch (_fxPos) {
            case EFXPOS.NEAR : {
                // Parenting with worldPositionStays false puts the effect in this character's
                // local space, 60 units to its left.
                FX.transform.SetParent(GetComponent<Transform>(), false);
                FX.transform.localPosition = new Vector3(-60, 0);

                break;
              }
            case EFXPOS.SELF : {
                FX.transform.SetParent(GetComponent<Transform>(), false);
                break;
              }
            case EFXPOS.SELF_FOOT_STAY : {
                // Places the effect 1.2 × this object's RectTransform height below it, in the
                // parent space the effect already has.
                FX.transform.localPosition = new Vector3(GetComponent<Transform>().localPosition.x, GetComponent<Transform>().localPosition.y - GetComponent<RectTransform>().sizeDelta.y * 1.2f, 0);

                break;
              }
            case EFXPOS.TARGET : {
                if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER) {
                  FX.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>(), false);
                  FX.transform.localPosition = new Vector3(0, 0);
                  // For player targets DamageCount on this instance is reset here. Enemy stacking
                  // reads the target's own counter.
                  DamageCount = 0;
                } else {
                  // Enemy targets use the stored Pos plus the FX offsets, not the live transform.
                  FX.transform.localPosition = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.Pos.x + posAdjX,
                      SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.Pos.y + posAdjY);
                }

                break;
              }
            case EFXPOS.TARGET_WITH : {
                if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER) {
                  FX.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].transform);
                  FX.transform.localPosition = new Vector3(0, 0);
                  DamageCount = 0;
                } else {
                  FX.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].transform);
                  FX.transform.localPosition = new Vector3(0 + posAdjX, 0 + posAdjY);
                }

                break;
              }
            case EFXPOS.TARGET_RANDOM : {
                if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER) {
                  FX.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>(), false);
                  DamageCount = 0;
                  // Random jitter of ±10 units around the adjusted point. For example, with
                  // posAdjX 5 the x value is drawn between −5 and 15.
                  FX.transform.localPosition = new Vector3(FTDRandom.Range(-10 + posAdjX, 10 + posAdjX), FTDRandom.Range(-10 + posAdjY, 10 + posAdjY));
                } else {
                  FX.transform.localPosition = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.Pos.x + FTDRandom.Range(-10 + posAdjX, 10 + posAdjX),
                      SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.Pos.y + FTDRandom.Range(-10 + posAdjY, 10 + posAdjY));
                }

                break;
              }
            case EFXPOS.TARGET_OVER : {
                if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER) {
                  FX.transform.localPosition = new Vector3(GetComponent<Transform>().localPosition.x, GetComponent<Transform>().localPosition.y);
                } else {
                  FX.transform.localPosition = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>().localPosition.x + posAdjX,
                      SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>().localPosition.y + posAdjY);
                }

                break;
              }
            case EFXPOS.SELF_TO_TARGET :
            case EFXPOS.SELF_TO_TARGET_HORMING : {
                Vector2 STARTPOS;
                if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER) {
                  STARTPOS = new Vector2(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<RectTransform>().position.x, SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<RectTransform>().position.y);


                  var cha = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq];
                } else {
                  STARTPOS = new Vector2(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<RectTransform>().position.x + posAdjX, SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<RectTransform>().position.y + posAdjY);

                  var cha = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq];
                }

                break;
              }
            case EFXPOS.SELF_WITH : {
                FX.transform.SetParent(GetComponent<Transform>());
                FX.transform.localPosition = new Vector3(0, 0, 0);

                break;
              }
            case EFXPOS.NEAR_STAY :
            case EFXPOS.RANGE :
            case EFXPOS.SELF_RANGE : {
                break;
              }
          }

          // The default SetParent keeps the world placement computed above while moving the effect
          // under BattleManager, then flattens z to 0. TARGET_WITH effects stay attached to the
          // target and are reset to its origin, so they follow it.
          if (_fxPos != EFXPOS.TARGET_WITH) {
            FX.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform);
            var tmpPos = FX.transform.localPosition;
            tmpPos.z = 0;
            FX.transform.localPosition = tmpPos;
          } else {
            FX.transform.localPosition = new Vector3(0, 0);
          }

          FX.GetComponent<ParticleSystem>().Play();

          StartCoroutine(PlayActionSE(false));
        }

        DS = "";
        WR = "";
        // CalcDamage may rewrite WR, DS and the damage type through ref. Its string result is what
        // PopDamge displays.
        var damagetype = _currentMagic.EDAMGETYPE;
        var damage = CalcDamage(_eFXTARGETCHARATYPE, _fxSeq, ref WR, ref DS, ref damagetype);

        if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER) {
          if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq] != null) {
            // The enumerator belongs to the target's component, but StartCoroutine is called on
            // this component. The coroutine's lifetime is therefore tied to this attacker.
            StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<BattleActionManager>().PopDamge(_eFXTARGETCHARATYPE, _currentMagic, _fxSeq, damage, _currentMagic.ELEMENT, _currentMagic.TYPE,
                _currentMagic.MAGICKINDs, WR,
                DS,
                0,
                damagetype, 0.1f, false, _currentMagic.CRACKTYPE));
          }
        } else {
          if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq] != null) {
            StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().PopDamge(_eFXTARGETCHARATYPE, _currentMagic, _fxSeq, damage, _currentMagic.ELEMENT, _currentMagic.TYPE,
                _currentMagic.MAGICKINDs, WR,
                DS,
                0,
                damagetype, 0.1f, false, _currentMagic.CRACKTYPE));
          }
        }
      }
    } else {
      // Range path: the shared range effect, if present, is placed using the target's world
      // position. Then every character on that side is handled.
      var PosAdjust = new Vector3(0, 0);
      if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER) {
        if (_mainEffectRange != null) {
          PosAdjust = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>().position;
          _mainEffectRange.transform.localPosition = PosAdjust;
          StartCoroutine(PlayActionSE(false));
          var ps = _mainEffectRange.GetComponent<ParticleSystem>();
          ps.Play();
        }

        DamageCount = 0;
        var fxWait = 0f;
        foreach (var PC in SingletonMonoBehaviour<BattleManager>.Ins.BCHARs) {
          var CHARA = GetBattleActionManager(PC).charaData;
          // Dead characters are skipped unless the magic is RESURRECTION.
          if (CHARA.DeathFlg == false || _currentMagic.MAIN_MAGICKIND == EMAGICKIND.RESURRECTION) {
            Debug.Log($"DBGDBGDBG CHARA{CHARA.PlayerData.eCHARAID.ToString()}");
            var FX = Instantiate(_currentMagic.FX);
            FX.transform.SetParent(PC.GetComponent<Transform>(), false);
            FX.transform.localPosition = new Vector3(0, 0);

            // Staggers the per-character effects by 0.1 s each: the first plays at 0, the second
            // at 0.1 and the third at 0.2. Each one also starts its own action SE.
            StartCoroutine(PlayRangeFX(FX, fxWait));
            fxWait += 0.1f;

            DS = "";
            WR = "";
            var damagetype = _currentMagic.EDAMGETYPE;
            // Damage is computed separately for each character, with fresh WR, DS and damage type.
            var damage = CalcDamage(ECHARATYPE.PLAYER, CHARA.SEQ, ref WR, ref DS, ref damagetype);
            if (PC != null) {
              StartCoroutine(GetBattleActionManager(PC).PopDamge(ECHARATYPE.PLAYER, _currentMagic, CHARA.SEQ, damage, _currentMagic.ELEMENT, _currentMagic.TYPE,
                  _currentMagic.MAGICKINDs, WR, DS,
                  0,
                  damagetype, 0.1f, false, _currentMagic.CRACKTYPE));
            }
          }
        }
      } else {
        if (_mainEffectRange != null) {
          PosAdjust = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>().position;
          PosAdjust.x += posAdjX;
          PosAdjust.y += posAdjY;

          _mainEffectRange.transform.localPosition = PosAdjust;
          StartCoroutine(PlayActionSE(false));
          var ps = _mainEffectRange.GetComponent<ParticleSystem>();
          ps.Play();
        }

        var fxWait = 0f;
        foreach (var EC in SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs) {
          var CHARA = GetBattleActionManager(EC).charaData;
          if (CHARA.DeathFlg == false || _currentMagic.MAIN_MAGICKIND == EMAGICKIND.RESURRECTION) {
            // Enemy range effects sit under BattleManager at each enemy's stored Pos plus this
            // target's FX offsets.
            var FX = Instantiate(_currentMagic.FX);
            FX.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform);
            FX.transform.localPosition = new Vector3(CHARA.Pos.x + posAdjX, CHARA.Pos.y + posAdjY, 0);

            StartCoroutine(PlayRangeFX(FX, fxWait));
            fxWait += 0.1f;

            DS = "";
            WR = "";
            var damagetype = _currentMagic.EDAMGETYPE;
            var damage = CalcDamage(ECHARATYPE.ENEMY, CHARA.SEQ, ref WR, ref DS, ref damagetype);
            if (EC != null) {
              StartCoroutine(EC.GetComponent<BattleActionManager>().PopDamge(ECHARATYPE.ENEMY, _currentMagic, CHARA.SEQ, damage, _currentMagic.ELEMENT, _currentMagic.TYPE,
                  _currentMagic.MAGICKINDs, WR, DS,
                  0,
                  damagetype, 0.1f, false, _currentMagic.CRACKTYPE));
            }
          }
        }
      }
    }

    // After every hit, either the assist effect or the hit-stop runs, never both.
    if (_doAssistFlg) {
      Assist_Effect();
    } else {
      Battle_Effect_HITSTOP();
    }

    if (ActionCoSEQ.ASEQ != null) {
      if (ActionCoSEQ.ASEQ.Count > 0) {
        // A self-harm step whose magic has an empty ACT chains straight to the next action.
        // _actionControllCount must be at least 1 here, because it indexes ASEQ after subtracting
        // one.
        if (ActionCoSEQ.ASEQ[_actionControllCount - 1].SelfHarmFlg && _currentMagic.ACT == "") {
          Event_NextAction();
        }
      }
    }
  }
}
}
