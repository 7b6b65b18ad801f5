using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ランクボーナスクラス
/// </summary>
public class RankBonusManager_In
{
    /// <summary>
    /// 終了時のイベント
    /// </summary>
    public UnityEvent EndEvent = new UnityEvent();
}
