/*
 * Holds a navigation direction valued None 0, Right 1, Left 2.
 */
using UnityEngine;

#region ナビゲーション(DungeonSceneScript)
public enum E_S_DIRECTION
{
    None,
    Right,
    Left
}
#endregion
