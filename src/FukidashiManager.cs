/*
 * Shows a speech bubble: it picks a floating animation, types a message into a TextMeshPro label
 * and, for a normal talk, destroys its own object after a delay that grows with the message
 * length. TalkStart and TalkKeep both run setAnimation, which waits 0.25 s and then calls Talk.
 * They differ only in whether Talk schedules TalkEnd, so a kept bubble stays until something else
 * removes it.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;

/*!
	@file		FukidashiManager.cs
	@brief		ナレーションのみ独自通知として使われる
	@date		2026/02/16
*/
public class FukidashiManager : MonoBehaviour
{
	[SerializeField] GameObject _fukidasiAnime = default;//!<吹き出し
	[SerializeField] GameObject _textFukidasi = default;//!<テキスト吹き出し
	[SerializeField] RuntimeAnimatorController _animetor_Fukidashi_E = default;//!<アニメーター
	[SerializeField] RuntimeAnimatorController _animetor_Fukidashi_M = default;//!<アニメーター
	[SerializeField] RuntimeAnimatorController _animetor_Fukidashi_N = default;//!<アニメーター
	/// <summary>
	/// Passed to DOText as the whole typing duration, not as a per-character interval.
	/// </summary>
	private float _textwait = 0.2f;//!<何秒間隔でテキストを表示していくか
	public bool StayFLG { get; set; } = false;//!<trueの時吹き出しが消えない

	private void Awake()
	{
		//テキストメッシュのテキストクリア
		_textFukidasi.GetComponent<TextMeshProUGUI>().text = "";
	}

	//吹き出しが残っているとき表示
	public void TalkKeep(COMDATA.TalkPrm talkPrm)
	{
		// Zero counts as unset, so the prefab's own orders stay. Otherwise the text canvas goes
		// one above the bubble sprite so the text draws over it.
		if(talkPrm.SORTINGORDER != 0)//ソートオーダーの値が入っていれば
		{
			_textFukidasi.GetComponent<Canvas>().sortingOrder = talkPrm.SORTINGORDER + 1;
			_fukidasiAnime.GetComponent<SpriteRenderer>().sortingOrder = talkPrm.SORTINGORDER	;
		}
		//コルーチン呼び出し
		StartCoroutine(setAnimation(talkPrm.eTALK_ANIME_TYPE, talkPrm, true));
	}

	//吹き出しを左右反転させる処理
	public void FukidashiFlip(bool flipFlg)
	{
		// Passing false leaves any earlier flip in place rather than clearing it.
		if(flipFlg)
		{
			_fukidasiAnime.GetComponent<SpriteRenderer>().flipX = flipFlg;
		}
	}

	//チュートリアルのキャラセリフを表示するためにSortingOrderをキャラと同じにする
	public void TalkStart(COMDATA.TalkPrm talkPrm)
	{
		if(talkPrm.SORTINGORDER != 0)//ソートオーダーの値が入っていれば
		{
			_textFukidasi.GetComponent<Canvas>().sortingOrder = talkPrm.SORTINGORDER	+ 1;
			_fukidasiAnime.GetComponent<SpriteRenderer>().sortingOrder = talkPrm.SORTINGORDER	;
		}
		StartCoroutine(setAnimation(talkPrm.eTALK_ANIME_TYPE, talkPrm,false));
	}

	/// <summary>
	/// 吹き出し消去のための時間待機処理
	/// </summary>
	/// <param name="wait"></param>
	/// <returns></returns>
	IEnumerator TalkEnd(float wait)
	{
		//指定時間経過後消去
		yield return new WaitForSeconds(wait);
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// 吹き出しが徐々に消えていく処理
	/// </summary>
	/// <param name="fade"></param>
	/// <returns></returns>
	public IEnumerator FadeAndSelfDestruct(float fade)
	{
		// Fades the root CanvasGroup with InQuart and yields one extra second, so a caller waiting
		// on this coroutine resumes after the fade has ended.
		_ = this.GetComponent<CanvasGroup>().DOFade(0,fade).SetEase(Ease.InQuart);
		yield return new WaitForSeconds(fade + 1f);
	}

	/// <summary>
	/// テキスト表示をする処理
	/// </summary>
	/// <param name="talkPrm"></param>
	private void Talk(COMDATA.TalkPrm talkPrm,bool keepflg = false)
	{
		//一文ずついれていくように
		if(keepflg)
		{
			// Kept bubbles type the message and return without scheduling TalkEnd.
			_ = _textFukidasi.GetComponent<TextMeshProUGUI>().DOText(talkPrm.MSG, _textwait, true, ScrambleMode.None);
			return;
		}

		 _ = _textFukidasi.GetComponent<TextMeshProUGUI>().DOText(talkPrm.MSG, _textwait, true, ScrambleMode.None).OnComplete(() =>
		 {
			// Display time after typing is WITE plus 0.05 s per character; e.g. WITE 1 and a
			// 20-character message give 2 s before the object is destroyed.
			StartCoroutine(TalkEnd(talkPrm.WITE + talkPrm.MSG.Length * 0.05f));
		});
	}

	/// <summary>
	/// 吹き出しのふわふわアニメーションを変更
	/// </summary>
	/// <param name="eTALK_ANIME_"></param>
	/// <param name="talkPrm"></param>
	/// <returns></returns>
	IEnumerator setAnimation(COMDATA.ETALK_ANIME_TYPE eTALK_ANIME_,COMDATA.TalkPrm talkPrm,bool keepflg)
	{
		Animator anim = _fukidasiAnime.GetComponent<Animator>();
		switch (eTALK_ANIME_)
		{
		case COMDATA.ETALK_ANIME_TYPE.Fukidashi_E:
			anim.runtimeAnimatorController = _animetor_Fukidashi_E;
			break;
		case COMDATA.ETALK_ANIME_TYPE.Fukidashi_M:
			anim.runtimeAnimatorController = _animetor_Fukidashi_M;
			break;
		case COMDATA.ETALK_ANIME_TYPE.Fukidashi_N:
			anim.runtimeAnimatorController = _animetor_Fukidashi_N;
			break;
		// Unknown types fall back to the N controller.
		default:
			anim.runtimeAnimatorController = _animetor_Fukidashi_N;
			break;
		}
		// Typing therefore begins 0.25 s after TalkStart or TalkKeep is called.
		yield return new WaitForSeconds(0.25f);
		//アニメーション変更をしてからテキスト表示する
		Talk(talkPrm, keepflg);
	}
}
