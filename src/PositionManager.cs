/*
 * Looks up the coordinate of a character position type in the system variable master's list, and
 * returns the origin when no entry matches.
 */
using UnityEngine;
using SYS;

/// <summary>
/// キャラクターのポジション座標を返す
/// </summary>
public static class PositionManager
{
    /// <summary>
    /// ポジションタイプの座標(システム変数のキャラポジション)を返す。未登録のポジションは原点。
    /// </summary>
    public static Vector3 GetPOS(COMDATA.EPOS ePOS)
    {
        // Find returns the first match, so a duplicated ePOS uses its first entry.
        CharacterPositionVarivable position = SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.CharacterPositionPrm.characterPositions.Find(p => p.ePOS == ePOS);
        if (position == null)
        {
            return Vector3.zero;
        }
        return position.POS;
    }
}
