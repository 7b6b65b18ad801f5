/*
 * Drains a slider from 1 to 0 over a set duration measured from a given start time, and runs a
 * callback once when it empties.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

///ラッシュゲージ（行動猶予ゲージ）_プレイヤーキャラ行動へ移行するまでの猶予ゲージ		
public class BDUIRashGaugeManager : MonoBehaviour
{
	public Slider gauge;
	private float startTime;		// 開始時刻
	private float duration;			// 総時間
	private Action timeElapsedAction;   // 制限時間が過ぎたら実行する処理
	private bool isTimeElapsedActionExecuted = false;   // 制限時間経過時の処理を実行済みか

	public void Init(float _startTime, float value, Action action)
	{
		Debug.Log($"=> Call BDUIRashGaugeManager Init() _startTime = {_startTime} Value = {value}");
		startTime = _startTime;
		timeElapsedAction = action;
		// Resetting the flag arms the callback for one more run on each Init.
		isTimeElapsedActionExecuted = false;
		if(gauge != null)
		{
			gauge.value = 1;
		}
		duration = value;
	}
	private void Update() 	{
		if(gauge == null)
		{
			return;
		}
		// A duration of 0 stops all updates, so the gauge stays at 1 and the callback never fires.
		if(duration == 0)
		{
			return;
		}
		// 経過時間（秒）
		float nowTime = Time.time - startTime;
	
		// 残り時間（秒）
		float limitTime = duration - nowTime;
	
		// Example: duration 10 with 4 seconds since startTime gives limitTime 6 and a value of
		// 0.6.
		gauge.value = Mathf.Clamp01(limitTime / duration);
	
		// 残り時間（秒）がゼロを下回るなら該当処理を実行し終了
		if (limitTime <= 0 && !isTimeElapsedActionExecuted) // ゲージが0になったら実行する
		{
			timeElapsedAction?.Invoke();
			isTimeElapsedActionExecuted = true;
		}

	}
}
