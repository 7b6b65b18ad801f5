/*
 * Plays a screen transition in which thirteen panel objects slide off screen vertically,
 * optionally combined with or replaced by a full-screen black fade on a CanvasGroup. Fade is the
 * entry point: it picks the black-only path, the panels-only path or both. It then rotates the
 * line object by the transition type and starts tweens with random durations. Both paths end by
 * starting SelfDestruct, which destroys this whole object, so each instance plays a single
 * transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/**
	@file		FadeManager.cs
	@brief		黒フェード
	@date 		2025/1/19
*/
public class FadeManager : MonoBehaviour
{
	//////////////////////////////////////////////
	/// <summary>
	//エフェクトのオブジェクトのプレハブの数だけenum
	/// </summary>
	//////////////////////////////////////////////
	public enum EFADETYPE
	{
		/// <summary>
		/// Only the angle applied to LINE and, for DUNGEONMOVE, the slide durations depend on the
		/// chosen value.
		/// </summary>
		BATTLEIN,	
		BATTLEOUT,
		EVENTIN,
		EVENTOUT,	
		DUNGEONMOVE,
	}

	/// <summary>
	/// Seven upper and six lower panels; Fade keeps each panel's x and slides the upper ones down
	/// and the lower ones up.
	/// </summary>
	[SerializeField] public GameObject upper_1;//上段のプレハブ
	[SerializeField] public GameObject upper_2;
	[SerializeField] public GameObject upper_3;
	[SerializeField] public GameObject upper_4;
	[SerializeField] public GameObject upper_5;
	[SerializeField] public GameObject upper_6;
	[SerializeField] public GameObject upper_7;
	[SerializeField] public GameObject under_1;//下段のプレハブ
	[SerializeField] public GameObject under_2;
	[SerializeField] public GameObject under_3;
	[SerializeField] public GameObject under_4;
	[SerializeField] public GameObject under_5;
	[SerializeField] public GameObject under_6;
	[SerializeField] public GameObject GATE_DELETED;// ゲートボスAグレーオブジェクト
	[SerializeField] public GameObject BOSS_DELETED;// ダンジョン最終ボスグレーオブジェクト
	/// <summary>
	/// Fade rotates this relative to its current angle, so the final angle also depends on the
	/// prefab's starting rotation.
	/// </summary>
	[SerializeField] public GameObject LINE;//フェードラインオブジェクト
	[SerializeField] public AudioClip FadeInSE;//フェードインのサウンド
	[SerializeField] public GameObject BlackPanel;//黒フェードオブジェクト
	/// <summary>
	/// GameObject holding the Canvas component whose sorting FadeBlack raises.
	/// </summary>
	[SerializeField] public GameObject Canvas;

	//////////////////////////////////////////////
	private void Awake()
	{
		//黒フェードの透明度を0にして開始
		BlackPanel.GetComponent<CanvasGroup>().alpha = 0f;
	}

	//////////////////////////////////////////////
	//フェード開始　eFADETYPE:フェードの種類,fadeblackflg:黒フェードさせるか
	public void Fade(EFADETYPE eFADETYPE = EFADETYPE.BATTLEIN, bool fadeblackflg = false, float wait = 0.2f, bool forceblack = false,bool blackandfade = false)
	{
		var line = LINE.transform;
		var move = DG.Tweening.Ease.Linear;
		// Each panel draws its own duration between these bounds, so the panels arrive at
		// different times; DUNGEONMOVE narrows them to 0.3 to 0.6 s.
		var time_min = 0.5f;
		var time_max = 0.9f;

		// Black-only path: the panels never move, and FadeBlack itself later starts SelfDestruct.
		if (fadeblackflg && blackandfade == false)
		{
			StartCoroutine(FadeBlack(wait, forceblack));
			return;
		}
		// With blackandfade the black fade runs alongside the panel slides, whatever fadeblackflg
		// is.
		if(blackandfade)
		{
			StartCoroutine(FadeBlack(wait, forceblack));
		}

		switch (eFADETYPE)
		{
			case EFADETYPE.BATTLEIN:
				// Rotate adds to the current z angle; the IN types turn the line -45 degrees and
				// the OUT types +45.
				line.Rotate(0, 0, -45);
				break;
			case EFADETYPE.BATTLEOUT:
				line.Rotate(0, 0, 45);
				break;
			case EFADETYPE.EVENTIN:
				line.Rotate(0, 0, -45);
				break;
			case EFADETYPE.EVENTOUT:
				line.Rotate(0, 0, 45);
				break;
			case EFADETYPE.DUNGEONMOVE:
				line.Rotate(0, 0, 90);
				time_min = 0.3f;
				time_max = 0.6f;
				break;
			default:
				break;
		}

		//上段
		upper_1.transform.DOLocalMove(new Vector3(upper_1.transform.localPosition.x, -2800), UnityEngine.Random.Range(time_min, time_max));
		// The two-argument Vector3 sets z to 0; each upper panel goes to local y -2800. upper_1
		// above and under_5 below set no ease, so they use DOTween's default.
		upper_2.transform.DOLocalMove(new Vector3(upper_2.transform.localPosition.x, -2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(DG.Tweening.Ease.InCirc);
		upper_3.transform.DOLocalMove(new Vector3(upper_3.transform.localPosition.x, -2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(move );
		upper_4.transform.DOLocalMove(new Vector3(upper_4.transform.localPosition.x, -2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(move );
		upper_5.transform.DOLocalMove(new Vector3(upper_5.transform.localPosition.x, -2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(DG.Tweening.Ease.InCirc);
		upper_6.transform.DOLocalMove(new Vector3(upper_6.transform.localPosition.x, -2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(move );
		upper_7.transform.DOLocalMove(new Vector3(upper_7.transform.localPosition.x, -2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(move );

		//下段
	    under_1.transform.DOLocalMove(new Vector3(under_1.transform.localPosition.x, +2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(move );
		// Lower panels mirror the upper ones, ending at local y +2800.
		under_2.transform.DOLocalMove(new Vector3(under_2.transform.localPosition.x, +2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(DG.Tweening.Ease.OutCirc);
		under_3.transform.DOLocalMove(new Vector3(under_3.transform.localPosition.x, +2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(move );
		under_4.transform.DOLocalMove(new Vector3(under_4.transform.localPosition.x, +2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(move );
		under_5.transform.DOLocalMove(new Vector3(under_5.transform.localPosition.x, +2800), UnityEngine.Random.Range(time_min, time_max));
		under_6.transform.DOLocalMove(new Vector3(under_6.transform.localPosition.x, +2800), UnityEngine.Random.Range(time_min, time_max)).SetEase(DG.Tweening.Ease.OutCirc);
		
		// Schedules destruction of the whole fade object 0.5 s after this call.
		StartCoroutine(SelfDestruct());
	}

	//////////////////////////////////////////////
	/// <summary>
	///黒フェードのコルーチン
	/// </summary>
	//////////////////////////////////////////////
	/// <param name="wait">黒フェードインを待機する時間</param>
	/// <param name="forceblack">加速度をつけて黒を速くするかどうか</param>
	/// <returns></returns>
	public IEnumerator FadeBlack(float wait = 0.2f, bool forceblack = false)
	{
		// overrideSorting must be on for a nested canvas's sortingOrder to apply; 5 draws the fade
		// in front.
		Canvas.GetComponent<Canvas>().overrideSorting = true;
		Canvas.GetComponent<Canvas>().sortingOrder = 5;//一番手前に

		if (forceblack)//黒速く見せる
	    {
			// forceblack skips the fade-in and shows full black at once.
			BlackPanel.GetComponent<CanvasGroup>().alpha = 1;
		}
		else
		{
			BlackPanel.GetComponent<CanvasGroup>().alpha = 0;
			BlackPanel.GetComponent<CanvasGroup>().DOFade(1, 0.10f);
		}
		// With the default wait of 0.2, the panel is black by 0.1 s and held until 0.25 s. It is
		// clear again by 0.35 s. After the 0.5 s wait here, SelfDestruct adds its own 0.5 s, so
		// the object is destroyed at 1.25 s.
		yield return new WaitForSeconds(wait + 0.05f);
		BlackPanel.GetComponent<CanvasGroup>().DOFade(0, 0.10f);
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(SelfDestruct());
	}

	// <summary>
	// 黒フェードの自己破壊
	// </summary>
	// <returns></returns>
	public IEnumerator SelfDestruct()
	{
		// Shared last step of both paths in Fade.
		yield return new WaitForSeconds(0.5f);
		Destroy(this.gameObject);
	}
}
