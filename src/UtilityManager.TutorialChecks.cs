using Cysharp.Threading.Tasks;
using DUNGEON;
using MAGIC;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public partial class UtilityManager : SingletonMonoBehaviour<UtilityManager>{
	//ネームボードの位置を合わせるときのリスト
	List<GameObject> _nameBoards = new List<GameObject> ();

	#region 関数
	/// <summary>
	/// ダンジョン攻略中のチュートリアル管理を行っているかチェックする（チュートリアルの場合はパワーUP等の恩恵を受けられない）
	/// </summary>
	/// <returns></returns>
	public bool IsTutorial() {
		//null参照回避暫定対応
		if (SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon() == null) { return false; }
		// Only reached when a dungeon screen exists, so the dungeon manager is queried only while
		// in a dungeon.
		return SingletonMonoBehaviour<DungeonManager>.Ins.IsTutorial();
	}

	/// <summary>
	/// チュートリアル完了判定
	/// チュートリアルボタンの表示等で使用
	/// </summary>
	/// <param name="tUTORIALID"></param>
	/// <returns></returns>
	public bool IsGotTutorial(TUT.TUTORIALID tUTORIALID) {
		bool flg = false;

		// CLEARCUTがついてたらそのカット見たかもチェック
		var clearcutId = SingletonMonoBehaviour<GameManager>.Ins.tutorialMaster.Tutorials.Find(t => t.ID == tUTORIALID).CLEARCUTID;
		// A tutorial with no clear cut, or whose clear cut was seen, also needs a save entry to
		// count as got; otherwise this returns false.
		if (IsCLEARCUT(clearcutId) || clearcutId == CUT.ECUTID.NONE) {
			// Any number of save entries with this ID counts; duplicates are not an error.
			if (SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().tutorials.Count(t => t.ID == tUTORIALID ) > 0) {
				flg = true;
			}
		} else {
			flg = false;
		}

		return flg;
	}

	/// <summary>
	/// チュートリアルを既読したか判定
	/// </summary>
	/// <param name="tUTORIALID"></param>
	/// <returns></returns>
	public bool IsReadTutorial(TUT.TUTORIALID tUTORIALID) {
		bool flg = false;
		if (SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().tutorials.Count(t => t.ID == tUTORIALID) > 0) {
			// Find runs only after Count confirms a matching entry, so it never falls back to the
			// default value here.
			flg = SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().tutorials.Find(t => t.ID == tUTORIALID).Read;
		}
		return flg;
	}

	/// <summary>
	/// インジケーターONOFF
	/// </summary>
	public void SwitchIndicator() {		
		// The coroutine runs on this manager, so it stops if this object is disabled or destroyed.
		StartCoroutine(SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle().GetComponent<BattleManager>().CustomIndicatorOn());
	}

	private bool EnableDungeonPointerFlg = true;

	private bool poplimit = true;

	private List<CutSceneManager.SpotObject> _spotObjects = new List<CutSceneManager.SpotObject>();

	/// <summary>
	/// Static, so each placeholder pattern is built once and shared by every caller.
	/// </summary>
	private static Regex re_d = new Regex("<D>");
	private static Regex re_t = new Regex("<T>");
	private static Regex re_p = new Regex("<P>");
	private static Regex re_g = new Regex("<G>");

	/// <summary>
	/// 指定位置以降の報酬の確率範囲から除外した範囲分を差し引く
	/// </summary>
	/// <param name="rewards"></param>
	/// <param name="excludedProbRange"></param>
	/// <param name="startIndex"></param>
	internal static void ExcludeRewardProb(List<RoomRewardType> rewards, float excludedProbRange, int startIndex) {
		// Min and max shift by the same amount, so each range keeps its width: 0.3-0.5 with 0.1
		// excluded becomes 0.2-0.4. A startIndex at or past Count changes nothing.
		for (int i = startIndex; i < rewards.Count; i++) {
			rewards[i].room_prob_min -= excludedProbRange;
			rewards[i].room_prob_max -= excludedProbRange;
		}
	}

	public struct s_GuildRank {
		public GUILD.EGUILDID ID;
		public int Rank;
	}

	public struct s_MagicRank {
		public EMAGICID ID;
		public int Rank;
	}
	#endregion
}
