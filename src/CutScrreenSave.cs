/*
 * Serializable state for resuming a dungeon cut scene partway through.
 */
using System.Collections.Generic;
using CUT;

/// <summary>
/// ダンジョン中のカットシーンを途中から再開するためのデータ
/// </summary>
[System.Serializable]
public class CutScrreenSave
{
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public List<ECUTID> ResumeCutIDs = new List<ECUTID>();
    public int BattleCutCount;
    public CutSceneManager_in cutSceneManager_In;
}
