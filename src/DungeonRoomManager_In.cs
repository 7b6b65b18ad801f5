using UnityEngine;
using Cysharp.Threading.Tasks;
using DUN;
using ITEM;

/**
* @file DungeonRoomManager_In.cs
* @brief 部屋内の初期化処理
* @date 2026/02/12
*/
public class DungeonRoomManager_In
{
	/// <summary>
	/// Starts at zero, so entering a room adds no wait until a caller sets it.
	/// </summary>
	public float wait = 0f;/**< 部屋へ入る時のウエイト */
	public EDUNGEONID eDUNGEONID;/**< ダンジョンの選択ID */
	public RoomData roomData;	/**< 部屋データ */
	public bool RoomCreateBgmFlg = true;/**< 部屋に入るたびにBGMを再生するかのフラグ */

	#region UniTask
	/**
	 * @brief UniTaskにてマップだけ呼ぶようにし戻り値としてUniTaskを返す 
	 */
	public UniTaskCompletionSource uniTaskCompletion = null!;/**< UniTask用の変数 */
	#endregion
}
