/*
 * Makes the character this component sits on the current battle target when SetTarget is called.
 * It records the target's sequence number and side in the battle manager's temporary data. For an
 * enemy it moves the main pointer to that enemy's status panel. It then runs an optional tutorial
 * callback.
 */
using System;
using UnityEngine;

public class BattleTargetManager : MonoBehaviour
{
	[SerializeField]
	private AudioSource _audioSource;

	[SerializeField]
	private AudioClip _taragetSE;

	[SerializeField]
	private GameObject _cursolprefab;

	private Action _tutorialSelectAction;

	public void SetTarget(bool range = false)
	{
		Debug.Log("Call SetTarget");
		// Unless range is set, the current target effect's particles are stopped and its object is
		// switched off and on again before the new target is recorded.
		if (SingletonMonoBehaviour<BattleManager>.Ins.CurrentTargetEffect != null && !range)
		{
			SingletonMonoBehaviour<BattleManager>.Ins.CurrentTargetEffect.GetComponent<ParticleSystem>().Stop();
			SingletonMonoBehaviour<BattleManager>.Ins.CurrentTargetEffect.SetActive(false);
			SingletonMonoBehaviour<BattleManager>.Ins.CurrentTargetEffect.SetActive(true);
			Debug.Log("ParticleSystem stop");
		}
		if (gameObject.GetComponent<AM.BattleActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER)
		{
			SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CurrentTargetSEQ = gameObject.GetComponent<AM.BattleActionManager>().charaData.SEQ;
			SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CurrentTarget = COMDATA.ECHARATYPE.PLAYER;
			SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CTPartySEQ = gameObject.GetComponent<AM.BattleActionManager>().charaData.SEQ;
		}
		else
		{
			// Enemies fill CTEnemySEQ and players fill CTPartySEQ, so the last target on each side
			// is stored separately. CurrentTargetSEQ and CurrentTarget hold whichever target was
			// set last.
			SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CurrentTargetSEQ = gameObject.GetComponent<AM.BattleActionManager>().charaData.SEQ;
			SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CurrentTarget = COMDATA.ECHARATYPE.ENEMY;
			SingletonMonoBehaviour<BattleManager>.Ins.TempBattleData.CTEnemySEQ = gameObject.GetComponent<AM.BattleActionManager>().charaData.SEQ;
			// Targeting an enemy hides the selection marker on every enemy status panel.
			SingletonMonoBehaviour<BattleManager>.Ins.BUiEnmeyStatusPrefabs.ForEach(delegate(GameObject b)
			{
				b.GetComponent<BUIEnemyStatusManager>().uiSelect.SetActive(value: false);
			});
		}
		SpriteRenderer component = GetComponent<SpriteRenderer>();
		component.bounds.size.x.ToString();
		component.bounds.size.y.ToString();
		// The lookup is in the enemy list, so it is made only for an enemy character; a player
		// character, or an enemy with no matching entry, has no status panel to point at.
		EnemyDataGroup enemyData = (gameObject.GetComponent<AM.BattleActionManager>().charaData.eCHARATYPE == COMDATA.ECHARATYPE.PLAYER) ? null : SingletonMonoBehaviour<BattleManager>.Ins.GetEnemyDatas().Find((EnemyDataGroup ed) => ed.charaData.SEQ == base.gameObject.GetComponent<AM.BattleActionManager>().charaData.SEQ);
		GameObject statusObject = enemyData?.B_STATUS;
		// The pointer moves and the cursor prefab becomes the current target effect only when a
		// status panel is found.
		if (statusObject != null)
		{
			SingletonMonoBehaviour<UtilityManager>.Ins.SetPointerMain(statusObject, 40f, 20f);
			Debug.Log("ParticleSystem Play");
			SingletonMonoBehaviour<BattleManager>.Ins.CurrentTargetEffect = _cursolprefab;
		}
		// Runs on every SetTarget call, whichever side is targeted.
		_tutorialSelectAction?.Invoke();
	}

	/// <summary>
	/// Replaces any earlier action. Passing null means no callback runs.
	/// </summary>
	public void SetTutorialAction(Action action)
	{
		_tutorialSelectAction = action;
	}
}
