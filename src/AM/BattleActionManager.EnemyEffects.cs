/*
 * Runs an enemy's magic effect in battle. Event_Effect_Enemy spawns and places particle effects,
 * picks the action sound clips, calculates damage and pops damage text, either on one target or on
 * every living member of a side. Unless the hit is a chained non-final one, it then uses up a
 * guard-magic charge and moves on to the next action. CoEnemyChain repeats that coroutine once per
 * hit of the current magic and re-rolls the target between chained hits through
 * CheckEnemyChainSEQ. _currentMagic, _fxSeq, _eFXTARGETCHARATYPE, _fxPos and the guard-magic
 * fields must be set before these run. The rest are small helpers for boss and guard particles,
 * sound coroutines, speech bubbles and buff clearing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AUDIO;
using BU;
using CHAR;
using COMDATA;
using DG.Tweening;
using MAGIC;
using TMPro;
using UniRx;
using UnityEngine;

namespace AM
{
	public partial class BattleActionManager : MonoBehaviour
	{
		/// <summary>
		/// The wait argument is the delay before Event_NextAction. With next set, the hit is part
		/// of a chain, so the guard bookkeeping and the next-action step at the end are skipped.
		/// With first also set, the chained hit still starts the finish-wait timer. Called with
		/// defaults, the method runs the full sequence.
		/// </summary>
		public IEnumerator Event_Effect_Enemy(float wait, bool next = false, bool first = false)
		{
			// charDataTarget is the single target passed to Event_GuardMagicFx. addPosX and
			// addPosY are per-enemy effect offsets and stay 0 when the party is the target.
			GameObject charDataTarget;
			float addPosX = 0f;
			float addPosY = 0f;
			if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
			{
				charDataTarget = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq];
			}
			else
			{
				charDataTarget = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq];
				addPosX = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustX;
				addPosY = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().charaData.enemyData.FXadjustY;
			}
			// The finish-wait timer starts once per sequence: on a standalone hit, or on the first
			// hit of a chain.
			if (!next)
			{
				StartCoroutine(CoEffectFinishWait(_currentMagic.MSGWITEDURATION));
			}
			else if (first)
			{
				StartCoroutine(CoEffectFinishWait(_currentMagic.MSGWITEDURATION));
			}
			// _cosHit counts every hit, and _hitCounter counts only damage hits. ChangeEX gets the
			// running count, so on the third damage hit it receives 3.
			_cosHit++;
			if (_currentMagic.MAIN_MAGICKIND == EMAGICKIND.DMG)
			{
				_hitCounter++;
				if (_currentMagic.FXEXs.Count > 0)
				{
					ChangeEX(_cosHit);
				}
			}
			// When SE_DEFAULT is NONE, the magic's own clip is used. Otherwise the clip is looked
			// up by ID in the audio table, and the sub clip is set only if its ID is also found.
			// If SE_DEFAULT is not in the table, only the sub clip is cleared and _actClip keeps
			// its earlier value.
			if (_currentMagic.SE_DEFAULT == ESE.NONE)
			{
				_actClip = _currentMagic.SE;
			}
			else if (SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count((AudioSEClips c) => c.ID == _currentMagic.SE_DEFAULT) > 0)
			{
				_actClip = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find((AudioSEClips c) => c.ID == _currentMagic.SE_DEFAULT).CLIP;
				if (SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Count((AudioSEClips c) => c.ID == _currentMagic.SE_DEFAULT_SUB) > 0)
				{
					_actClipSub = SingletonMonoBehaviour<GameManager>.Ins.audioMaster.AUDIO.AUDIO_SE_CLIPs.Find((AudioSEClips c) => c.ID == _currentMagic.SE_DEFAULT_SUB).CLIP;
				}
				else
				{
					_actClipSub = null;
				}
			}
			else
			{
				_actClipSub = null;
			}
			// Non-range magic spawns at most one effect and hits only the target at _fxSeq.
			if (!_currentMagic.RANGE)
			{
				if (_currentMagic.FX == null)
				{
					_mainEffect = null;
				}
				else
				{
					_mainEffect = UnityEngine.Object.Instantiate(_currentMagic.FX);
					_mainEffect.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform, false);
				}
				// The effect is null when the magic has no FX, so every use of gameObject below
				// checks for it first.
				GameObject gameObject = _mainEffect;
				if (gameObject != null)
				{
					gameObject.GetComponent<EffectManager>().EnemyInit();
				}
				// NEAR places the effect 100 units right of the caster, SELF_FOOT_STAY drops it by
				// the caster's RectTransform height, and TARGET_OVER raises it 100 above the
				// target. Enemy offsets are added only for enemy targets. Example: caster x 300
				// with addPosX 20 under NEAR gives x 420.
				switch (_fxPos)
				{
				case EFXPOS.NEAR:
					if (gameObject != null) gameObject.transform.localPosition = new Vector3(GetComponent<Transform>().position.x + 100f + addPosX, GetComponent<Transform>().position.y + addPosY, 0f);
					break;
				case EFXPOS.SELF:
					if (gameObject != null) gameObject.transform.localPosition = new Vector3(GetComponent<Transform>().position.x + addPosX, GetComponent<Transform>().position.y + addPosY, 0f);
					break;
				case EFXPOS.SELF_FOOT_STAY:
					if (gameObject != null) gameObject.transform.localPosition = new Vector3(GetComponent<Transform>().position.x + addPosX, GetComponent<Transform>().position.y - GetComponent<RectTransform>().sizeDelta.y + addPosY, 0f);
					break;
				case EFXPOS.TARGET:
					if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
					{
						if (gameObject != null) gameObject.transform.localPosition = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>().position.x, SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>().position.y, 0f);
					}
					else
					{
						if (gameObject != null) gameObject.transform.localPosition = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>().position.x + addPosX, SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>().position.y + addPosY, 0f);
						// DamageCount is reset here only when an enemy is the target; party
						// targets leave it unchanged.
						DamageCount = 0;
					}
					break;
				case EFXPOS.TARGET_WITH:
					if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
					{
						if (gameObject != null) gameObject.transform.localPosition = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>().position.x, SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>().position.y, 0f);
					}
					else
					{
						if (gameObject != null) gameObject.transform.localPosition = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>().position.x + addPosX, SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>().position.y + addPosY, 0f);
						DamageCount = 0;
					}
					break;
				case EFXPOS.TARGET_OVER:
					if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
					{
						if (gameObject != null) gameObject.transform.localPosition = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>().position.x, SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<Transform>().position.y + 100f, 0f);
					}
					else
					{
						if (gameObject != null) gameObject.transform.localPosition = new Vector3(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>().position.x + addPosX, SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<Transform>().position.y + 100f + addPosY, 0f);
						DamageCount = 0;
					}
					break;
				// Parenting the effect to the caster makes the local position relative to the
				// caster. The reparent below uses the default worldPositionStays, so the effect
				// keeps that spot.
				case EFXPOS.SELF_WITH:
					if (gameObject != null) gameObject.transform.SetParent(GetComponent<Transform>());
					if (gameObject != null) gameObject.transform.localPosition = new Vector3(0f + addPosX, 0f + addPosY, 0f);
					break;
				}
				// Apart from TARGET_WITH, every placed effect ends up parented to BattleManager's
				// transform.
				if (gameObject != null && _fxPos != EFXPOS.TARGET_WITH)
				{
					gameObject.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform);
				}
				if (gameObject != null) gameObject.GetComponent<ParticleSystem>().Play();
				StartCoroutine(PlayActionSE(false));
				Event_GuardMagicFx(charDataTarget);
				// CalcDamage fills the weak/resist and debuff texts and may change the damage type
				// through the refs. PopDamge runs on the target's own manager with a delay of
				// ENEMYEFFECTWAIT / 3, so a wait of 1.5 gives 0.5 seconds.
				string weakResistText = "";
				string debuffText = "";
				EDAMGETYPE eDAMGETYPE = _currentMagic.EDAMGETYPE;
				string damageText = CalcDamage(_eFXTARGETCHARATYPE, _fxSeq, ref weakResistText, ref debuffText, ref eDAMGETYPE);
				if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
				{
					if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq] != null)
					{
						StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.BCHARs[_fxSeq].GetComponent<BattleActionManager>().PopDamge(_eFXTARGETCHARATYPE, _currentMagic, _fxSeq, damageText, _currentMagic.ELEMENT, _currentMagic.TYPE, _currentMagic.MAGICKINDs, weakResistText, debuffText, 0f, eDAMGETYPE, _currentMagic.ENEMYEFFECTWAIT / 3f, false, _currentMagic.CRACKTYPE));
					}
				}
				else if (SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq] != null)
				{
					StartCoroutine(SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs[_fxSeq].GetComponent<BattleActionManager>().PopDamge(_eFXTARGETCHARATYPE, _currentMagic, _fxSeq, damageText, _currentMagic.ELEMENT, _currentMagic.TYPE, _currentMagic.MAGICKINDs, weakResistText, debuffText, 0f, eDAMGETYPE, _currentMagic.ENEMYEFFECTWAIT / 3f, false, _currentMagic.CRACKTYPE));
				}
			}
			else
			{
				// Range magic plays the shared _mainEffectRange at x 200 for the party side or x
				// -200 for the enemy side. It then spawns one FX instance per member and computes
				// damage per member.
				Vector3 vector;
				if (_eFXTARGETCHARATYPE == ECHARATYPE.PLAYER)
				{
					if (_currentMagic.RANGE && _mainEffectRange != null)
					{
						vector = new Vector3(200f, 0f, 0f);
						_mainEffectRange.transform.localPosition = vector;
						StartCoroutine(PlayActionSE(false));
						_mainEffectRange.GetComponent<ParticleSystem>().Play();
					}
					DamageCount = 0;
					float num = 0f;
					List<GameObject> bCHARs = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs;
					foreach (GameObject partyChara in bCHARs)
					{
						CharaData charaData = GetBattleActionManager(partyChara).charaData;
						// Dead members are skipped unless the magic is a resurrection.
						if (charaData.DeathFlg && _currentMagic.MAIN_MAGICKIND != EMAGICKIND.RESURRECTION)
						{
							continue;
						}
						// With a successful guard, SOLOGUARD shows the guard effect only on the
						// member whose SEQ matches GuardSeq. MULUTGUARD shows it on every member
						// processed.
						if (_guardMagicSuccessFlg)
						{
							GuardMagic guardMagic = GetBattleActionManager(_guardMagicGameObject).charaData.GuardMagic;
							if (guardMagic.eGUARDEFFECTRANGE == EGUARDEFFECTRANGE.SOLOGUARD)
							{
								if (guardMagic.GuardSeq == charaData.SEQ)
								{
									Event_GuardMagicFx(partyChara);
								}
							}
							else if (guardMagic.eGUARDEFFECTRANGE == EGUARDEFFECTRANGE.MULUTGUARD)
							{
								Event_GuardMagicFx(partyChara);
							}
						}
						GameObject partyFx = UnityEngine.Object.Instantiate(_currentMagic.FX);
						partyFx.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);
						partyFx.transform.localPosition = new Vector3(partyChara.GetComponent<Transform>().localPosition.x, partyChara.GetComponent<Transform>().localPosition.y, 0f);
						// Each member's effect starts 0.1 seconds after the previous one, so the
						// fourth living member plays 0.3 seconds after the first.
						StartCoroutine(PlayRangeFX(partyFx, num));
						num += 0.1f;
						string partyWeakResistText = "";
						string partyDebuffText = "";
						EDAMGETYPE eDAMGETYPE2 = _currentMagic.EDAMGETYPE;
						// Damage is calculated per member by its own SEQ, not by _fxSeq.
						string partyDamageText = CalcDamage(ECHARATYPE.PLAYER, charaData.SEQ, ref partyWeakResistText, ref partyDebuffText, ref eDAMGETYPE2);
						if (partyChara != null)
						{
							StartCoroutine(partyChara.GetComponent<BattleActionManager>().PopDamge(ECHARATYPE.PLAYER, _currentMagic, charaData.SEQ, partyDamageText, _currentMagic.ELEMENT, _currentMagic.TYPE, _currentMagic.MAGICKINDs, partyWeakResistText, partyDebuffText, 0f, eDAMGETYPE2, _currentMagic.ENEMYEFFECTWAIT / 3f, false, _currentMagic.CRACKTYPE));
						}
					}
				}
				else
				{
					if (_currentMagic.RANGE && _mainEffectRange != null)
					{
						vector = new Vector3(-200f, 0f, 0f);
						_mainEffectRange.transform.localPosition = vector;
						vector.x += addPosX;
						vector.y += addPosY;
						StartCoroutine(PlayActionSE(false));
						_mainEffectRange.GetComponent<ParticleSystem>().Play();
					}
					float num2 = 0f;
					List<GameObject> bCHARENEMYs = SingletonMonoBehaviour<BattleManager>.Ins.BCHARENEMYs;
					foreach (GameObject enemyChara in bCHARENEMYs)
					{
						CharaData charaData2 = GetBattleActionManager(enemyChara).charaData;
						if (charaData2.DeathFlg && _currentMagic.MAIN_MAGICKIND != EMAGICKIND.RESURRECTION)
						{
							continue;
						}
						if (_guardMagicSuccessFlg)
						{
							GuardMagic guardMagic2 = _guardMagicGameObject.GetComponent<BattleActionManager>().charaData.GuardMagic;
							if (guardMagic2.eGUARDEFFECTRANGE == EGUARDEFFECTRANGE.SOLOGUARD)
							{
								if (guardMagic2.GuardSeq == charaData2.SEQ)
								{
									Event_GuardMagicFx(enemyChara);
								}
							}
							else if (guardMagic2.eGUARDEFFECTRANGE == EGUARDEFFECTRANGE.MULUTGUARD)
							{
								Event_GuardMagicFx(enemyChara);
							}
						}
						// Enemy-side instances are not given a parent here and are placed at the
						// enemy's world position plus the enemy offsets.
						GameObject enemyFx = UnityEngine.Object.Instantiate(_currentMagic.FX);
						enemyFx.transform.localPosition = new Vector3(enemyChara.GetComponent<Transform>().position.x + addPosX, enemyChara.GetComponent<Transform>().position.y + addPosY, 0f);
						StartCoroutine(PlayRangeFX(enemyFx, num2));
						num2 += 0.1f;
						string enemyWeakResistText = "";
						string enemyDebuffText = "";
						EDAMGETYPE eDAMGETYPE3 = _currentMagic.EDAMGETYPE;
						string enemyDamageText = CalcDamage(ECHARATYPE.ENEMY, enemyChara.GetComponent<BattleActionManager>().charaData.SEQ, ref enemyWeakResistText, ref enemyDebuffText, ref eDAMGETYPE3);
						if (enemyChara != null)
						{
							StartCoroutine(enemyChara.GetComponent<BattleActionManager>().PopDamge(ECHARATYPE.ENEMY, _currentMagic, charaData2.SEQ, enemyDamageText, _currentMagic.ELEMENT, _currentMagic.TYPE, _currentMagic.MAGICKINDs, enemyWeakResistText, enemyDebuffText, 0f, eDAMGETYPE3, _currentMagic.ENEMYEFFECTWAIT / 3f, false, _currentMagic.CRACKTYPE));
						}
					}
				}
			}
			// This bookkeeping runs only for non-chained hits. It takes one use off the guard,
			// takes one turn off the guard buff, drops expired buffs and refreshes the guard
			// owner's status icons. Then it checks guard magic, applies Battle_Effect, waits and
			// starts the next action.
			if (!next)
			{
				if (_guardMagicSuccessFlg)
				{
					BattleActionManager battleActionManager = _guardMagicGameObject.GetComponent<BattleActionManager>();
					battleActionManager.charaData.GuardMagic.GuardCount--;
					// Expects a BD_GUARD entry on the guard owner whenever the guard succeeded,
					// because the result of Find is used directly.
					BUFFDEBUFF bUFFDEBUFF = battleActionManager.charaData.BuffDEBuffs.Find((BUFFDEBUFF bd) => bd.ID == EBUFFDEBUFFID.BD_GUARD);
					// TURN is only decremented while positive. RemoveAll then drops every entry at
					// 0, not just this one.
					if (0 < bUFFDEBUFF.TURN)
					{
						bUFFDEBUFF.TURN--;
					}
					battleActionManager.charaData.BuffDEBuffs.RemoveAll((BUFFDEBUFF bd) => bd.TURN == 0);
					battleActionManager.BCUIStatus.GetComponent<BDUIStatusManager>().ShowBUFFDEBUFF(false);
				}
				CheckGuardMagic();
				Battle_Effect();
				yield return new WaitForSeconds(wait);
				Event_NextAction(false);
			}
		}

		/// <summary>
		/// Refreshes the live party list and sorts it by HATE in descending order, so index 0 holds
		/// the highest hate. If the roll exceeds 10, that top entry becomes the target; otherwise a
		/// random live member does. With no live members, _fxSeq is left as it was.
		/// </summary>
		public void CheckEnemyChainSEQ()
		{
			SingletonMonoBehaviour<BattleManager>.Ins.UPDLiveSEQ();
			if (SingletonMonoBehaviour<BattleManager>.Ins.LivePartySEQs.Count > 0)
			{
				SingletonMonoBehaviour<BattleManager>.Ins.LivePartySEQs.Sort((TARGETLIST a, TARGETLIST b) => b.HATE.CompareTo(a.HATE));
				if (FTDRandom.Range(0, 11) > 10)
				{
					_fxSeq = SingletonMonoBehaviour<BattleManager>.Ins.LivePartySEQs[0].SEQ;
				}
				else
				{
					_fxSeq = SingletonMonoBehaviour<BattleManager>.Ins.LivePartySEQs[FTDRandom.Range(0, SingletonMonoBehaviour<BattleManager>.Ins.LivePartySEQs.Count)].SEQ;
				}
			}
		}

		/// <summary>
		/// Hits that have an option entry start with that entry's Next and First flags, then
		/// re-target and wait 0.4 seconds. Event_Effect_Enemy with next set never yields, so each
		/// hit has already used _fxSeq before CheckEnemyChainSEQ changes it for the following hit.
		/// Hits beyond the option list start with defaults and no wait. Example: with TOTALHIT 5
		/// and 3 options, hits 0 to 2 start 0.4 seconds apart, and hits 3 and 4 start together in
		/// the same frame.
		/// </summary>
		public IEnumerator CoEnemyChain()
		{
			for (int i = 0; i < _currentMagic.TOTALHIT; i++)
			{
				if (_currentMagic.ENEMYA_CTION_OPTIONs != null && i < _currentMagic.ENEMYA_CTION_OPTIONs.Count)
				{
					StartCoroutine(Event_Effect_Enemy(_currentMagic.ENEMYEFFECTWAIT, _currentMagic.ENEMYA_CTION_OPTIONs[i].Next, _currentMagic.ENEMYA_CTION_OPTIONs[i].First));
					CheckEnemyChainSEQ();
					yield return new WaitForSeconds(0.4f);
				}
				else
				{
					StartCoroutine(Event_Effect_Enemy(_currentMagic.ENEMYEFFECTWAIT));
				}
			}
			yield return new WaitForSeconds(0f);
		}

		public void PlayBOSSFX()
		{
			// The boss effect is a child of this character, 60 units above its origin, so it
			// follows the character.
			BFx = UnityEngine.Object.Instantiate(BossFx);
			BFx.transform.SetParent(base.gameObject.transform, false);
			BFx.transform.localPosition = new Vector3(0f, 60f, 0f);
			BFx.GetComponent<ParticleSystem>().Play();
		}

		/// <summary>
		/// Waits one frame first. With anim set, it clears the animator triggers and fires "gurd".
		/// Otherwise it spawns the guard particle directly through Event_GURD.
		/// </summary>
		public IEnumerator Gurd(bool anim = false)
		{
			yield return null;
			if (anim)
			{
				ResetTriggers(GetComponent<Animator>());
				base.gameObject.GetComponent<Animator>().SetTrigger("gurd");
			}
			else
			{
				Event_GURD();
			}
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
		}

		public IEnumerator Event_Jumping_SE()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
			yield return null;
		}

		public IEnumerator Event_Dodge_Landing_SE()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
			yield return null;
		}

		public IEnumerator Event_Down_SE()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
			yield return null;
		}

		public IEnumerator Event_Down_SLIP_SE()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
			// Plays two sounds 0.3 seconds apart.
			yield return new WaitForSeconds(0.3f);
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
		}

		public IEnumerator Event_Parry_SE()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
			yield return null;
		}

		public IEnumerator PlayDeathSE()
		{
			yield return null;
		}

		public void PlayInSoul()
		{
			StartCoroutine(PlayInSoulC());
		}

		public IEnumerator PlayInSoulC()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
			yield return null;
		}

		public IEnumerator PlayWeakSE()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
			yield return null;
		}

		public IEnumerator PlayRegistSE()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
			yield return null;
		}

		public IEnumerator PlayInvaildSE()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
			yield return null;
		}

		public IEnumerator SEPlayChangeSPReload()
		{
			// A random delay of 0 to 0.2 seconds offsets the sound from others started at the same
			// moment.
			yield return new WaitForSeconds(FTDRandom.Range(0f, 0.2f));
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
		}

		public void Event_SEPlayDASH()
		{
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
		}

		public void Event_GURD()
		{
			StartCoroutine(PlayGurd());
		}

		public IEnumerator PlayGurd()
		{
			// Waits one frame before spawning. The guard particle is parented to this character
			// and sits 50 units left in its local space.
			yield return null;
			_gurdFx = UnityEngine.Object.Instantiate(_gurdFxPrefab);
			_gurdFx.transform.SetParent(GetComponent<Transform>(), false);
			_gurdFx.transform.localPosition = new Vector3(-50f, 0f);
			_gurdFx.GetComponent<ParticleSystem>().Play();
			SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.NONE);
		}

		public void TalkStart()
		{
			// Both the system master flag and the player's option flag must allow speech bubbles;
			// either one turned off logs a message and returns. A magic with no talk lines shows
			// nothing.
			if (!_systemVariableMaster.ScreenBattle.Fukidashi.BattleFukidasiFlg)
			{
				Debug.Log("システムマスタで吹き出し無効化中");
				return;
			}
			if (!_optionData.BattleFukidasiFlg)
			{
				Debug.Log("オプションで吹き出し無効化中");
				return;
			}
			if (_currentMagic.MAGICTALK.Count == 0)
			{
				return;
			}
			_fukidashi = UnityEngine.Object.Instantiate(_fukidashiPrefab);
			_fukidashi.transform.SetParent(base.gameObject.transform, false);
			// Picks one talk line at random. The bubble is first placed relative to this
			// character, 50 units up plus the master offset. It is then reparented to
			// BattleManager with worldPositionStays true, so it keeps its screen spot but no
			// longer follows the character.
			int index = FTDRandom.Range(0, _currentMagic.MAGICTALK.Count);
			TalkPrm prm = _currentMagic.MAGICTALK[index];
			_fukidashi.GetComponent<FukidashiManager>().TalkStart(prm);
			_fukidashi.transform.localPosition = new Vector3(0f + _systemVariableMaster.ScreenBattle.Fukidashi.FukidashiPos.x, 50f + _systemVariableMaster.ScreenBattle.Fukidashi.FukidashiPos.y, 0f + _systemVariableMaster.ScreenBattle.Fukidashi.FukidashiPos.z);
			_fukidashi.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.gameObject.transform, worldPositionStays: true);
		}

		public void ClearFastBuff(EVALUTYPE_BUFFDEBUFF eVALUTYPE, CharaData C)
		{
			// The loop stops at the first buff with a matching value type, so the list holds at
			// most one entry. That entry's TURN is set to 0. Example: with two attack buffs at 3
			// and 1 turns, in that order, the 3-turn buff is the one cleared.
			List<BUFFDEBUFF> list = new List<BUFFDEBUFF>();
			foreach (BUFFDEBUFF buffDEBuff in C.BuffDEBuffs)
			{
				if (buffDEBuff.vALUTYPE == eVALUTYPE)
				{
					list.Add(buffDEBuff);
					break;
				}
			}
			if (list.Count != 0)
			{
				int num2 = list.Min((BUFFDEBUFF bd) => bd.TURN);
				foreach (BUFFDEBUFF item in list)
				{
					if (item.TURN == num2)
					{
						item.TURN = 0;
						break;
					}
				}
			}
			// Runs even when nothing matched, so any entries already at 0 turns are also removed.
			C.BuffDEBuffs.RemoveAll((BUFFDEBUFF bd) => bd.TURN == 0);
		}
	}
}
